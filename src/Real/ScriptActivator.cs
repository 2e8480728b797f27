/*
 * Runs a script chosen by name. The name is matched case-insensitively against type names in the
 * executing assembly, and one instance per name is created and cached. That same instance is
 * reused on every later call, with Self and Shell reassigned just before Main runs.
 */
using System;
using System.Collections.Generic;

namespace Real
{
    public class ScriptActivator
    {
        Shell _shell;

        public void ExecuteScript(Instance self, string name)
        {
            // A null name is ignored, which also keeps it out of the dictionary lookup, which
            // would throw on a null key.
            if (name == null)
                return;

            Script script;

            // Names are cached exactly as given, so "Foo" and "foo" get separate instances of the
            // same type.
            _script.TryGetValue(name, out script);

            if (script == null)
            {
                var type = 
                    System.Reflection.Assembly.GetExecutingAssembly().
                    GetType(name, false, true);

                if (type != null)
                {
                    // A type that is not a Script yields null, which is cached and therefore
                    // looked up again by reflection on later calls.
                    script = Activator.CreateInstance(type) as Script;

                    _script[name] = script;
                }
            }

            if (script != null)
            {
                script.Self = self;
                script.Shell = _shell;
                script.Main();
            }
        }

        SortedDictionary<string, Script> _script = new SortedDictionary<string, Script>();

        public ScriptActivator(Shell shell)
        {
            _shell = shell;
        }
    }
}
