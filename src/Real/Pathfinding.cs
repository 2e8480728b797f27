/*
 * Builds an undirected waypoint graph from an XML file and finds routes over it with A*. The
 * constructor reads "waypoint" elements in document order, then "link" elements that refer to them
 * by zero-based index, giving each link its straight-line length in both directions. FindPath
 * snaps both query points to their nearest waypoints and runs Astar, which keeps its G, H and
 * Parent bookkeeping on the Waypoint objects themselves, so each search overwrites the previous
 * one's values. The route is read backward from the returned goal by following Parent.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;

namespace Real
{
    public class Pathfinding
    {
        public Waypoint FindPath(double xfrom, double yfrom, double xto, double yto)
        {
            Waypoint nfrom = FindNearest(xfrom, yfrom);
            Waypoint nto = FindNearest(xto, yto);

            // Returns the goal waypoint, or null when it cannot be reached; the route is its
            // Parent chain back to the start.
            return Astar(nfrom, nto);
        }

        Waypoint Astar(Waypoint from, Waypoint to)
        {
            List<Waypoint> open_list = new List<Waypoint>();
            List<Waypoint> closed_list = new List<Waypoint>();

            from.G = 0;
            from.H = H(from.X, from.Y, to.X, to.Y);
            // The start points to itself, which marks the end of the Parent chain.
            from.Parent = from;

            open_list.Add(from);

            while (open_list.Count > 0)
            {
                // find node with lowest F
                Waypoint best_node = null;
                // Linear scan of the open list for the lowest G + H; the strict < keeps the
                // earliest entry on ties.
                double best_f = double.PositiveInfinity;

                foreach (var node in open_list)
                {
                    double m = node.G + node.H;

                    if (m < best_f)
                    {
                        best_f = m;
                        best_node = node;
                    }
                }

                // The goal is tested when picked, not when first added, so a cheaper route found
                // in between still replaces its Parent.
                if (best_node == to)
                    return best_node;

                open_list.Remove(best_node);
                closed_list.Add(best_node);

                foreach (var near in best_node.Near)
                {
                    // Closed waypoints are not revisited; since link lengths are the same
                    // straight-line distances that H uses, a waypoint's G is final once it is
                    // closed.
                    if (closed_list.Contains(near.To))
                        continue;

                    // E.g. a best node with G 3 and a link of length 4 gives g = 7.
                    double g = best_node.G + near.Distance;

                    if (open_list.Contains(near.To))
                    {
                        // An open waypoint is re-parented only for a strictly cheaper g.
                        if (near.To.G > g)
                        {
                            near.To.Parent = best_node;
                            near.To.G = g;
                        }
                    }
                    else
                    {
                        open_list.Add(near.To);
                        near.To.Parent = best_node;
                        near.To.G = g;
                        near.To.H = H(near.To.X, near.To.Y, to.X, to.Y);
                    }
                }
            }

            // The open list ran empty: the goal lies in a part of the graph not linked to the
            // start.
            return null;
        }

        double H(double sx, double sy, double dx, double dy)
        {
            // Straight-line distance: (0,0) to (3,4) gives 5.
            return Math.Sqrt(Math.Pow(sx - dx, 2) + Math.Pow(sy - dy, 2));
        }

        /// <summary>
        /// Linear scan; on equal distances the first waypoint in file order wins, and null comes
        /// back when there are no waypoints.
        /// </summary>
        Waypoint FindNearest(double x, double y)
        {
            Waypoint nearest = null;
            double distance = double.PositiveInfinity;

            foreach (var wp in _waypoints)
            {
                double m = H(x, y, wp.X, wp.Y);
                if (m < distance)
                {
                    distance = m;
                    nearest = wp;
                }
            }

            return nearest;
        }

        /// <summary>
        /// List position is the index that link elements use.
        /// </summary>
        List<Waypoint> _waypoints = new List<Waypoint>();

        public Pathfinding(string path)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(path);

            XmlElement xpathfinding = doc["pathfinding"];
            // GetElementsByTagName matches waypoint elements at any depth under the root, not only
            // its direct children.
            XmlNodeList waypoints = xpathfinding.GetElementsByTagName("waypoint");
            _waypoints = new List<Waypoint>(waypoints.Count);

            foreach (XmlNode node in waypoints)
            {
                XmlElement element = node as XmlElement;
                if (element == null)
                    continue;

                // Coordinates come from "x" and "y" child elements, parsed with a period as
                // decimal point whatever the system culture.
                _waypoints.Add(new Waypoint(
                    double.Parse(element["x"].InnerText, CultureInfo.InvariantCulture),
                    double.Parse(element["y"].InnerText, CultureInfo.InvariantCulture)));
            }

            foreach (XmlNode node in xpathfinding.GetElementsByTagName("link"))
            {
                XmlElement element = node as XmlElement;

                if (element == null)
                    continue;

                // "from" and "to" are zero-based positions in the waypoint list; an index outside
                // it throws.
                Waypoint from = _waypoints[Convert.ToInt32(element["from"].InnerText)];
                Waypoint to = _waypoints[Convert.ToInt32(element["to"].InnerText)];
                double distance =
                    Math.Sqrt(Math.Pow(from.X - to.X, 2) + Math.Pow(from.Y - to.Y, 2));

                // Adding the link at both ends makes the graph undirected; a link listed twice
                // adds duplicate entries.
                from.Near.Add(new Link(to, distance));
                to.Near.Add(new Link(from, distance));
            }
        }
    }

    /// <summary>
    /// One direction of a link: the target waypoint and the precomputed length Astar uses as step
    /// cost.
    /// </summary>
    public class Link
    {
        Waypoint _to;
        double _distance;

        public Link(Waypoint to, double distance)
        {
            _to = to;
            _distance = distance;
        }

        public Waypoint To
        {
            get
            {
                return _to;
            }
        }

        public double Distance
        {
            get
            {
                return _distance;
            }
        }
    }

    /// <summary>
    /// X and Y are fixed at construction; G (cost from the start), H (straight-line estimate to the
    /// goal) and Parent are scratch values written by Astar.
    /// </summary>
    public class Waypoint
    {
        double _x;
        double _y;
        double _g;
        double _h;
        Waypoint _parent;
        List<Link> _links = new List<Link>();

        public double X
        {
            get
            {
                return _x;
            }
        }

        public double Y
        {
            get
            {
                return _y;
            }
        }

        public double G
        {
            get
            {
                return _g;
            }
            set
            {
                _g = value;
            }
        }

        public double H
        {
            get
            {
                return _h;
            }
            set
            {
                _h = value;
            }
        }

        public Waypoint(double x, double y)
        {
            _x = x;
            _y = y;
        }

        public IList<Link> Near
        {
            get
            {
                return _links;
            }
        }

        public Waypoint Parent
        {
            get
            {
                return _parent;
            }
            set
            {
                _parent = value;
            }
        }
    }
}
