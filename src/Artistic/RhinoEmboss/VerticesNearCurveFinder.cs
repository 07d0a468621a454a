using System.Collections.Concurrent;
using Rhino.Geometry;

namespace EvroTra.Artistic.RhinoEmboss
{
    /// <summary>
    /// Collects the vertices start..end (exclusive) of a mesh that lie within tolerance of a curve.
    /// </summary>
    public class VerticesNearCurveFinder
    {
        public Mesh mesh;
        public Curve curve;
        public double tolerance;
        public ConcurrentBag<int> selectedVertIDS;
        public int start;
        public int end;

        public void FindVertices()
        {
            for (int i = start; i < end; i++)
            {
                Point3d vertex = mesh.Vertices[i];
                double t;
                if (curve.ClosestPoint(vertex, out t) && curve.PointAt(t).DistanceTo(vertex) <= tolerance)
                    selectedVertIDS.Add(i);
            }
        }
    }
}
