using System.Collections.Generic;
using System.Xml;

namespace Real
{
    public class Dialog
    {
        public class Entry
        {
            string _text;

            public string Text
            {
                get
                {
                    return _text;
                }
            }

            public Entry(string text)
            {
                _text = text;
            }
        }

        SortedDictionary<string, Entry> _data;

        /// <summary>
        /// Throws KeyNotFoundException for an id the document did not define.
        /// </summary>
        public Entry this[string id]
        {
            get
            {
                return _data[id];
            }
        }

        /// <summary>
        /// Reads the dialog XML file at path. Each child element of the root "dialog" element
        /// becomes an entry keyed by its "id" attribute.
        /// </summary>
        public Dialog(string path)
        {
            _data = new SortedDictionary<string, Entry>();
            XmlDocument doc = new XmlDocument();

            doc.Load(path);

            foreach (XmlNode node in doc["dialog"])
            {
                XmlElement element = node as XmlElement;
                string id;

                if (element == null)
                    continue;

                id = element.GetAttribute("id");
                // A repeated id overwrites the earlier entry, so the last one in the document
                // wins.
                _data[id] = new Entry(element.InnerText);
            }
        }
    }
}
