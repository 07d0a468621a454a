/*
 * Holds one mesh edge as a vertex index pair plus its two end points, all fixed at construction.
 * Length and MidPoint are recomputed from those points on each read; for example, ends (0,0,0) and
 * (2,0,0) give length 2 and midpoint (1,0,0).
 */
using Rhino.Geometry;
using IndexPair = EvroTra.Geometry.Pave.SortedIndexPair;

namespace EvroTra.Artistic.RhinoEmboss
{
    /// <summary>
    /// A mesh edge: its two vertex indices and its end points.
    /// </summary>
    public class Edge
    {
        private readonly IndexPair _pair;
        private readonly Point3d _start;
        private readonly Point3d _end;

        public Edge(IndexPair pair, Point3d start, Point3d end)
        {
            _pair = pair;
            _start = start;
            _end = end;
        }

        public IndexPair Pair
        {
            get { return _pair; }
        }

        public double Length
        {
            get { return _start.DistanceTo(_end); }
        }

        public Point3d MidPoint
        {
            get { return (_start + _end) / 2; }
        }
    }
}
