/*
 * Owns the running game: the root Instance tree and a tag index over it, the active menu, the
 * scene used for line-of-sight tests, the pathfinder, scripts and sound. Each Frame runs onFrame
 * scripts over the root unless paused, then the menu's Frame, then the sound update. Load must run
 * before tag lookups, creation or destruction, because it builds the tag index and finds the
 * player by the tag "player".
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;

namespace Real
{
    public class Shell
    {
        private AbstractMenu _menu;

        private Draw _draw;

        private ScriptActivator _script;

        private IScene _scene = new CrossScene();

        private const string PATH_AUTOSAVE = "autosave.xml";

        private Pathfinding _path = new Pathfinding("path.xml");

        public void Autosave()
        {
            Save(PATH_AUTOSAVE);
        }

        /// <summary>
        /// All or nothing: when the straight segment is clear it moves the instance and returns
        /// path, otherwise it returns 0 without moving. From (1, 1) at angle 0 with path 2, the
        /// instance ends at (3, 1).
        /// </summary>
        public double MoveStraight(Instance instance, double angle, double path)
        {
            double ox = instance.Float["x"];
            double oy = instance.Float["y"];

            double x = ox + Math.Cos(angle) * path;
            double y = oy + Math.Sin(angle) * path;

            if (_scene.LineOfSight(ox, oy, x, y))
            {
                instance.Float["x"] = x;
                instance.Float["y"] = y;
                return path;
            }
            return 0;
        }

        /// <summary>
        /// With a clear line to the target it heads straight there, stopping on the target rather
        /// than past it; otherwise it steers toward a waypoint from the pathfinder.
        /// </summary>
        public double Move(Instance instance, double xto, double yto, double path)
        {
            double x = instance.Float["x"];
            double y = instance.Float["y"];

            if (_scene.LineOfSight(x, y, xto, yto))
            {
                // The distance is capped at the remaining gap, so moving from (0, 0) to (3, 4)
                // with path 10 covers 5 and returns 5.
                return MoveStraight(instance, Math.Atan2(yto - y, xto - x),
                    Math.Min(path, Math.Sqrt(Math.Pow(xto - x, 2) + Math.Pow(yto - y, 2))));
            }
            else
            {
                return MoveToWaypoint(instance, _path.FindPath(x, y, xto, yto), path);
            }
        }

        /// <summary>
        /// Walks up the Parent chain of the waypoint from FindPath until one is in sight. It then
        /// heads there through Move, which goes straight because the line is clear.
        /// </summary>
        private double MoveToWaypoint(Instance instance, Waypoint target, double path)
        {
            double x = instance.Float["x"];
            double y = instance.Float["y"];

            if (_scene.LineOfSight(x, y, target.X, target.Y))
            {
                return Move(instance, target.X, target.Y, path);
            }
            else
            {
                return MoveToWaypoint(instance, target.Parent, path);
            }
        }


        /// <summary>
        /// Hits the nearest other instance in the same container that is in sight, ahead (the
        /// cosine of the angle difference is positive) and within 0.5 of the firing line.
        /// </summary>
        public void Fire(Instance from, double orientation, double damage)
        {
            double posx = from.Float["x"];
            double posy = from.Float["y"];

            Instance to = null;
            double length = double.PositiveInfinity;

            foreach (Instance instance in from.Parent.Container)
            {
                if (instance == from)
                    continue;

                double dx = instance.Float["x"] - posx;
                double dy = instance.Float["y"] - posy;

                if (!_scene.LineOfSight(posx, posy, posx + dx, posy + dy))
                    continue;

                double diffangle = orientation - Math.Atan2(dy, dx);

                double d = Math.Sqrt(Math.Pow(dx, 2.0) + Math.Pow(dy, 2.0));

                // sin(diffangle) * d is the perpendicular distance from the firing line. Firing
                // along angle 0 at a target offset by (3, 0.4) gives 0.4, which is a hit.
                if (Math.Cos(diffangle) > 0 && Math.Abs(Math.Sin(diffangle) * d) < 0.5)
                {
                    if (d < length)
                    {
                        length = d;
                        to = instance;
                    }
                }
            }

            if (to != null)
            {
                // A target at or below 0 hp after the hit is destroyed, which runs its onDestroy
                // script.
                to.Float["hp"] -= damage;

                if (to.Float["hp"] <= 0)
                {
                    DestroyInstance(to);
                }
            }
        }

        public void Activate(Instance instance, string slot)
        {
            foreach (Instance item in instance.Container)
            {
                if (item.String["equipped"] == slot)
                {
                    item.Accept(new ScriptVisitor("onActivate", _script));
                }
            }
        }

        public void Play(string sound, Instance from)
        {
            // The source is bound to from, so it follows that instance while it plays. Buffers are
            // reused by sound name.
            _sound.FireForget(new InstanceSource(_sound.SelectBuffer(sound), from));
        }

        public void Frame(double ms)
        {
            if (!Pause)
            {
                // Pause stops only the scripts; the menu still draws and sound still updates.
                _root.Accept(new ScriptVisitor("onFrame", _script));
            }

            Menu.Frame(ms);

            _sound.Frame();
        }

        /// <summary>
        /// An empty root until Load replaces it, so Frame can run before any game is loaded.
        /// </summary>
        private Instance _root = new Instance(null, null);

        private Library _lib = new Library("resource.xml");

        private class ScriptVisitor : Visitor
        {
            private string _fire;
            private ScriptActivator _activator;

            public override void Visit(Instance instance)
            {
                // Runs the script that the instance stores under the event name, such as its
                // "onFrame" value.
                _activator.ExecuteScript(instance, instance.String[_fire]);
            }

            public ScriptVisitor(string fire, ScriptActivator activator)
            {
                _fire = fire;
                _activator = activator;
            }
        }

        public void Load(string name)
        {
            // A fresh index drops tags from any earlier world before the new tree is walked.
            _tag = new SortedDictionary<string, Instance>();
            _root = _lib.LoadInstance(name);
            Tag(_root);
            _player = GetInstance("player");

            // The listener follows the player. If no instance is tagged "player", it is bound to
            // null.
            _sound.Listener = new SoundSystem.InstanceListener(_player);
        }
        
        public void Save(string name)
        {
            _lib.SaveInstance(_root, name);
        }

        /// <summary>
        /// Only the root is replaced. The tag index and Player keep their old references until the
        /// next Load.
        /// </summary>
        public void Exit()
        {
            _root = new Instance(null, null);
        }

        private Instance _player;

        private SortedDictionary<string, Instance> _tag;

        /// <summary>
        /// Indexes top and all of its descendants, skipping null or empty tags. When tags repeat,
        /// the instance visited last wins.
        /// </summary>
        private void Tag(Instance top)
        {
            string tag = top.String["tag"];
            if (tag != null)
            {
                if (tag != "")
                {
                    _tag[tag] = top;
                }
            }
            foreach (Instance child in top.Container)
            {
                Tag(child);
            }
        }
        public Instance GetInstance(string tag)
        {
            Instance instance;
            // Returns null when the tag is unknown.
            _tag.TryGetValue(tag, out instance);
            return instance;
        }

        public Instance CreateInstance(string resref, Instance parent)
        {
            return CreateInstance(resref, parent, "");
        }

        /// <summary>
        /// Returns null when resref is not in the library. onCreate runs before indexing, so a tag
        /// set by that script gets indexed.
        /// </summary>
        public Instance CreateInstance(string resref, Instance parent, string tag)
        {
            Entity entity = _lib[resref];
            if (entity != null)
            {
                Instance instance = new Instance(entity, parent);

                // "" leaves the blueprint's own tag, if it has one.
                if (tag != "")
                {
                    instance.String["tag"] = tag;
                }

                instance.Accept(new ScriptVisitor("onCreate", _script));

                Tag(instance);
                return instance;
            }
            return null;
        }

        public void DestroyInstance(Instance instance)
        {
            if (instance != null)
            {
                // onDestroy runs while the instance still has its parent. Only this instance's own
                // tag is removed from the index, not its children's.
                instance.Accept(new ScriptVisitor("onDestroy", _script));
                instance.Parent = null;
                string tag = instance.String["tag"];
                if (tag != null)
                {
                    if (tag != "")
                    {
                        _tag.Remove(instance.String["tag"]);
                    }
                }
            }
        }

        private SoundManager _sound = new SoundManager();

        public Shell(Draw draw)
        {
            _draw = draw;
            _menu = new MainMenu(this);
            _script = new ScriptActivator(this);
        }

        public Draw Draw
        {
            get
            {
                return _draw;
            }
        }

        public AbstractMenu Menu
        {
            get
            {
                return _menu;
            }
            set
            {
                _menu = value;
            }
        }

        public Instance Player
        {
            get
            {
                return _player;
            }
        }

        public IScene Scene
        {
            get
            {
                return _scene;
            }
        }

        private bool _pause = false;

        public bool Pause
        {
            get
            {
                return _pause;
            }
            set
            {
                _pause = value;
            }
        }
    }
}
