/*
 * Base class of all game scripts: ScriptActivator sets Self and Shell before each Main call, and
 * Main does nothing unless a subclass overrides it.
 */
namespace Real
{
    public class Script
    {
        Instance _self;
        Shell _shell;

        public virtual void Main()
        {
        }

        public Instance Self
        {
            get
            {
                return _self;
            }
            set
            {
                _self = value;
            }
        }

        public Shell Shell
        {
            get
            {
                return _shell;
            }
            set
            {
                _shell = value;
            }
        }
    }
}
