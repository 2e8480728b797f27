/*
 * Models walkable space as IScene implementations that answer two questions: whether a point is
 * passable and whether a straight segment has clear line of sight. EmptyScene is open everywhere,
 * CrossScene is a fixed shape, MergedScene combines two scenes, and GraphScene is a binary space
 * partition whose internal nodes split the plane along A*x + B*y + C = 0 and whose leaves hold a
 * SceneInfo. SceneLoader builds a GraphScene from XML, either from explicit "tree" and "leaf"
 * nodes or from a "section" of wall segments it partitions itself, and GraphScene.SaveXml writes
 * the tree and leaf form back.
 */
using System;
using System.Xml;
using System.Globalization;
using System.Collections.Generic;

namespace Real
{
    /// <summary>
    /// Point queries come from the first scene only, while line of sight must be clear in both.
    /// </summary>
    public sealed class MergedScene : IScene
    {
        IScene _first;
        IScene _second;

        public SceneInfo Get(double x, double y)
        {
            return _first.Get(x, y);
        }

        public bool LineOfSight(double xfrom, double yfrom, double xto, double yto)
        {
            return
                _first.LineOfSight(xfrom, yfrom, xto, yto) &&
                _second.LineOfSight(xfrom, yfrom, xto, yto);
        }

        public MergedScene(IScene first, IScene second)
        {
            _first = first;
            _second = second;
        }
    }

    public class SceneInfo
    {
        bool _passable;

        public SceneInfo(bool passable)
        {
            _passable = passable;
        }

        public bool Passable
        {
            get
            {
                return _passable;
            }
            set
            {
                _passable = value;
            }
        }

        /// <summary>
        /// Returns a new object each time, so leaves built from one SceneInfo never share its
        /// mutable flag.
        /// </summary>
        public SceneInfo Copy
        {
            get
            {
                return new SceneInfo(_passable);
            }
        }

        /// <summary>
        /// A fresh passable instance on every read.
        /// </summary>
        public static SceneInfo Empty
        {
            get
            {
                return new SceneInfo(true);
            }
        }
    }

    public class EmptyScene : IScene
    {
        // IScene

        public SceneInfo Get(double x, double y)
        {
            return SceneInfo.Empty;
        }

        public bool LineOfSight(double xfrom, double yfrom, double xto, double yto)
        {
            return true;
        }
    }

    public class CrossScene : IScene
    {
        /// <summary>
        /// Passable only inside the square where |x| and |y| are at most 40, and only where |x| or
        /// |y| lies strictly between 10 and 20, giving four strips crossing like a #. For example
        /// (15, 0) is passable, while (0, 0) and (45, 15) are not.
        /// </summary>
        bool GetIsPassable(double x, double y)
        {
            double ax = Math.Abs(x);
            double ay = Math.Abs(y);

            if (ax > 40)
                return false;

            if (ay > 40)
                return false;

            if (Math.Abs(ax - 15) < 5)
                return true;

            if (Math.Abs(ay - 15) < 5)
                return true;

            return false;
        }
        
        // IScene

        public SceneInfo Get(double x, double y)
        {
            return new SceneInfo(GetIsPassable(x, y));
        }

        public bool LineOfSight(double x1, double y1, double x2, double y2)
        {
            // Tests 50 evenly spaced points from one fiftieth of the way along up to the end
            // point; the start itself is not tested. From (15,-30) to (15,30) the step is (0,
            // 1.2).
            double dx = (x2 - x1) / 50, dy = (y2 - y1) / 50;

            for (int i = 1; i <= 50; ++i)
            {
                if (! GetIsPassable(x1 + dx * i, y1 + dy * i))
                    return false; 
            }

            return true;
        }
    }

    /// <summary>
    /// _A, _B and _C define the split line, _ge and _l are the children for points where A*x + B*y
    /// + C is &gt;= 0 and &lt; 0, and _final marks a leaf whose _info answers for its whole region;
    /// _parent is set by Split.
    /// </summary>
    public class GraphScene : IScene
    {
        double _A, _B, _C;
        bool _final = true;
        GraphScene _ge;
        GraphScene _l;
        GraphScene _parent;
        SceneInfo _info;

        /// <summary>
        /// A leaf with no SceneInfo, used as a node that Split later turns into an internal node.
        /// </summary>
        public GraphScene() : this(null)
        {
        }

        public GraphScene(SceneInfo info)
        {
            _final = true;
            _info = info;
        }

        public void Save(string path)
        {
            XmlDocument doc = new XmlDocument();

            doc.AppendChild(doc.CreateXmlDeclaration("1.0", null, null));
            // Writes the declaration, then a comment, then the root "scene" element that SaveXml
            // adds.
            doc.AppendChild(doc.CreateComment("Created by 'BLIND' at " + DateTime.Now.ToString()));
            SaveXml(doc);
            doc.Save(path);
        }

        /// <summary>
        /// Split nodes write node "tree" and their a, b and c coefficients, and leaves write node
        /// "leaf" and a "passable" element, in the form that SceneLoader reads. The children are
        /// nested in _ge then _l order.
        /// </summary>
        public void SaveXml(XmlNode to)
        {
            // Accepts the document itself or any node in it as the parent.
            XmlDocument doc = to as XmlDocument ?? to.OwnerDocument;
            XmlElement element = doc.CreateElement("scene");
            to.AppendChild(element);

            if (! _final)
            {
                // Written in the invariant culture, which SceneLoader parses, and round-trip exact.
                element.SetAttribute("node", "tree");
                element.SetAttribute("a", _A.ToString("R", CultureInfo.InvariantCulture));
                element.SetAttribute("b", _B.ToString("R", CultureInfo.InvariantCulture));
                element.SetAttribute("c", _C.ToString("R", CultureInfo.InvariantCulture));
            }
            else
            {
                element.SetAttribute("node", "leaf");
                element.AppendChild(doc.CreateElement("passable")).InnerText = Info.Passable ? "true" : "false";
            }

            if (_ge != null)
            {
                _ge.SaveXml(element);
            }

            if (_l != null)
            {
                _l.SaveXml(element);
            }
        }

        /// <summary>
        /// Turns this node into an internal node in place and returns it, so calls can be nested;
        /// any earlier Info stays, but GetScene no longer stops here.
        /// </summary>
        public GraphScene Split(double a, double b, double c, GraphScene ge, GraphScene l)
        {
            _final = false;
            _A = a;
            _B = b;
            _C = c;
            _ge = ge;
            _l = l;
            _ge._parent = this;
            _l._parent = this;

            return this;
        }

        /// <summary>
        /// A signed value, not a true distance, of which only the sign matters: with A=1, B=0, C=-5
        /// the point (7,0) gives 2.
        /// </summary>
        double Normal(double x, double y)
        {
            return _A * x + _B * y + _C;
        }

        /// <summary>
        /// Points exactly on the line count as the &gt;= side.
        /// </summary>
        bool Ge(double x, double y)
        {
            return _A * x + _B * y + _C >= 0;
        }

        public SceneInfo Info
        {
            get
            {
                return _info;
            }
            set
            {
                _info = value;
            }
        }

        // IScene

        public SceneInfo Get(double x, double y)
        {
            return GetScene(x, y).Info;
        }

        /// <summary>
        /// Walks down the tree until it reaches a leaf.
        /// </summary>
        public GraphScene GetScene(double x, double y)
        {
            if (! _final)
            {
                if (Ge(x, y))
                    return _ge.GetScene(x, y);
                else
                    return _l.GetScene(x, y);
            }
            return this;
        }

        /// <summary>
        /// A segment that stays on one side of the plane is handed down to that side. A segment
        /// that crosses it is cut where it crosses, and each side judges its own part.
        /// </summary>
        public bool LineOfSight(double x1, double y1, double x2, double y2)
        {
            // A leaf answers for the whole part of the segment that lies inside its region.
            if (_final)
                return _info.Passable;

            double m = Normal(x1, y1);
            double n = Normal(x2, y2);

            if (m >= 0)
            {
                if (n >= 0)
                    return _ge.LineOfSight(x1, y1, x2, y2);
                else
                {
                    // The fraction along the segment where the value reaches zero: m = 2 and n =
                    // -6 give t = 0.25. Here m - n is positive, so the division never divides by
                    // zero.
                    double t = m / (m - n);
                    double x = x1 + (x2 - x1) * t;
                    double y = y1 + (y2 - y1) * t;

                    return _ge.LineOfSight(x1, y1, x, y) && _l.LineOfSight(x, y, x2, y2);
                }
            }
            else if (n < 0)
            {
                return _l.LineOfSight(x1, y1, x2, y2);
            }

            // Only m < 0 with n >= 0 remains; swapping the ends sends it through the crossing
            // branch above, since sight along a segment is the same either way.
            return LineOfSight(x2, y2, x1, y1);
        }
    }

    public class SceneLoader
    {
        const string TAG_SCENE = "scene";
        const string TAG_SCENEINFO = "sceneinfo";
        const string TAG_SEGMENT = "segment";

        const string ATTRIBUTE_NODE = "node";
        const string ATTRIBUTE_SCENE_TYPE = "type";

        const string NODE_TYPE_LEAF = "leaf";
        const string NODE_TYPE_SECTION = "section";
        const string NODE_TYPE_TREE = "tree";

        const string SCENEINFO_PASSABLE = "passable";

        // Scene

        public static GraphScene Load(string path)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(path);

            // The root element must be named "scene".
            XmlElement root = doc[TAG_SCENE];

            return LoadScene(root);
        }

        static GraphScene LoadScene(XmlElement element)
        {
            // A missing attribute reads as an empty string and so reaches the throw below.
            switch (element.GetAttribute(ATTRIBUTE_NODE))
            {
                case NODE_TYPE_TREE:
                    {
                        GraphScene scene = new GraphScene();

                        double a = double.Parse(element.GetAttribute("a"), CultureInfo.InvariantCulture);
                        double b = double.Parse(element.GetAttribute("b"), CultureInfo.InvariantCulture);
                        double c = double.Parse(element.GetAttribute("c"), CultureInfo.InvariantCulture);
                        // The two child "scene" elements, in order, are the >= child and the <
                        // child.
                        XmlNodeList scenes = element.SelectNodes(TAG_SCENE);

                        scene.Split(
                            a,
                            b,
                            c,
                            LoadScene(scenes[0] as XmlElement),
                            LoadScene(scenes[1] as XmlElement));

                        return scene;
                    }

                case NODE_TYPE_SECTION:
                    {
                        // Segments are collected at any depth under the section, in document
                        // order, and each keeps its source element.
                        XmlNodeList segments = element.GetElementsByTagName(TAG_SEGMENT);
                        List<Segment> chain = new List<Segment>(segments.Count);

                        foreach (XmlElement xml in segments)
                        {
                            double xf = double.Parse(xml.GetAttribute("xfrom"), CultureInfo.InvariantCulture);
                            double yf = double.Parse(xml.GetAttribute("yfrom"), CultureInfo.InvariantCulture);
                            double xt = double.Parse(xml.GetAttribute("xto"), CultureInfo.InvariantCulture);
                            double yt = double.Parse(xml.GetAttribute("yto"), CultureInfo.InvariantCulture);

                            chain.Add(new Segment(new Vector(xf, yf), new Vector(xt, yt), xml));
                        }

                        // The section's own "sceneinfo" child supplies the region flag.
                        return LoadScene(chain, LoadSceneInfo(element[TAG_SCENEINFO]));
                    }

                case NODE_TYPE_LEAF:
                    // A leaf's "passable" element sits directly under the leaf element.
                    return new GraphScene(LoadSceneInfo(element));
            }

            // Reached for an unknown or missing node type.
            throw new Exception();
        }

        static SceneInfo LoadSceneInfo(XmlElement element)
        {
            // Only the exact text "true" counts as passable; "True" or any other text is
            // impassable.
            return new SceneInfo(element[SCENEINFO_PASSABLE].InnerText == "true");
        }

        /// <summary>
        /// Recursively builds a BSP from wall segments. The middle segment's line splits the rest
        /// into a ge list and an le list, and any segment that crosses the line is cut in two. A
        /// side left with no segments becomes a leaf, passable on the ge side and impassable on the
        /// le side. Recursion happens only on non-empty lists, so sceneinfo decides the region only
        /// when the section has no segments at all.
        /// </summary>
        static GraphScene LoadScene(List<Segment> chain, SceneInfo sceneinfo)
        {
            int count = chain.Count;

            if (count == 0)
                return new GraphScene(sceneinfo.Copy);

            GraphScene bnode = new GraphScene();
            // The middle element: 5 segments give index 2.
            int pivot = count / 2;
            Segment root = chain[pivot];
            double a, b, c;

            // For a root from (0,0) to (10,0), ToLine gives a = 0, b = -10, c = 0, so (5,-3)
            // scores 30 (ge, open) and (5,3) scores -30 (le, solid).
            root.ToLine(out a, out b, out c);

            List<Segment> ge = new List<Segment>();
            List<Segment> le = new List<Segment>();

            foreach (Segment segment in chain)
            {
                // A reference test, so only the pivot object itself is skipped; a segment lying on
                // the same line scores 0 at both ends and goes to ge.
                if (segment == root)
                    continue;

                double n1 = a * segment.From.X + b * segment.From.Y + c;
                double n2 = a * segment.To.X + b * segment.To.Y + c;

                if (n1 > 0)
                {
                    // a point in vertex is in ge
                    if (n2 < 0)
                    {
                        // a vertex is crossed, split and add
                        double ya = segment.From.Y - segment.To.Y;
                        double xa = segment.To.X - segment.From.X;
                        double xc = - segment.From.X * ya - segment.From.Y * xa;
                        double denom = a * xa - ya * b;
                        double xx = (b * xc - xa * c) / denom;
                        double yy = (c * ya - xc * a) / denom;

                        // The piece from the start stays on the start's side, and both pieces keep
                        // the source element.
                        ge.Add(new Segment(segment.From, new Vector(xx, yy), segment.Xml));
                        le.Add(new Segment(new Vector(xx, yy), segment.To, segment.Xml));
                    }
                    else
                    {
                        ge.Add(segment);
                    }
                }
                else if (n1 < 0)
                {
                    // a point in vertex is in le
                    if (n2 > 0)
                    {
                        // Same intersection as above, with the two pieces going to opposite lists.
                        double ya = segment.From.Y - segment.To.Y;
                        double xa = segment.To.X - segment.From.X;
                        double xc = - segment.From.X * ya - segment.From.Y * xa;
                        double denom = a * xa - ya * b;
                        double xx = (b * xc - xa * c) / denom;
                        double yy = (c * ya - xc * a) / denom;

                        le.Add(new Segment(segment.From, new Vector(xx, yy), segment.Xml));
                        ge.Add(new Segment(new Vector(xx, yy), segment.To, segment.Xml));
                    }
                    else
                    {
                        le.Add(segment);
                    }
                }
                else
                {
                    // line starts on root line
                    if (n2 < 0)
                    {
                        le.Add(segment);
                    }
                    else
                    {
                        ge.Add(segment);
                    }
                }
            }

            GraphScene s1, s2;

            // An empty ge side becomes free space and an empty le side becomes solid.
            if (ge.Count == 0)
                s1 = new GraphScene(new SceneInfo(true));
            else
                s1 = LoadScene(ge, sceneinfo);

            if (le.Count == 0)
                s2 = new GraphScene(new SceneInfo(false));
            else
                s2 = LoadScene(le, sceneinfo);

            // ge becomes the >= child, matching how GraphScene.Ge routes points.
            bnode.Split(a, b, c, s1, s2);

            return bnode;
        }
    }

    /// <summary>
    /// A directed wall segment, together with the XML element it came from.
    /// </summary>
    public class Segment
    {
        Vector _a;
        Vector _b;
        XmlElement _element;

        public void ToLine(out double a, out double b, out double c)
        {
            // (a, b) is the direction (dx, dy) turned to (dy, -dx), and c puts the line through
            // the end point _b, so both endpoints score 0.
            a = _b.Y - _a.Y;
            b = _a.X - _b.X;
            c = - (a * _b.X + b * _b.Y);
        }

        public Segment(Vector start, Vector finish, XmlElement element)
        {
            _a = start;
            _b = finish;
            _element = element;
        }

        public Vector From
        {
            get
            {
                return _a;
            }
        }

        public Vector To
        {
            get
            {
                return _b;
            }
        }

        public XmlElement Xml
        {
            get
            {
                return _element;
            }
        }
    }
}
