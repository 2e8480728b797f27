/*
 * Holds one filter id, passed to Al.GenFilters in the protected constructor and to
 * Al.DeleteFilters in Dispose. Filters are made through subclasses such as LowpassFilter, which
 * sets its type right after the base constructor runs.
 */
using System;

using System.Windows.Forms;

namespace Real
{
    public class Filter : IDisposable
    {
        private uint[] _filter = new uint[1];

        public void Dispose()
        {
            Al.DeleteFilters(1, _filter);
        }

        public bool Valid
        {
            get
            {
                return Al.IsFilter(_filter[0]) == Al.TRUE;
            }
        }

        protected Filter()
        {
            Al.GenFilters(1, _filter);
        }

        internal uint Id
        {
            get
            {
                return _filter[0];
            }
        }
    }

    public class LowpassFilter : Filter
    {
        private const int FILTER_TYPE = 0x8001;
        private const int FILTER_LOWPASS = 0x0001;

        public LowpassFilter()
        {
            Al.Filter(Id, FILTER_TYPE, FILTER_LOWPASS);
        }
    }
}
