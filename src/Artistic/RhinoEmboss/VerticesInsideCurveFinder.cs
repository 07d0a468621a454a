using System.Collections.Concurrent;
using Rhino.Geometry;

namespace EvroTra.Artistic.RhinoEmboss
{
    /// <summary>
    /// Collects the vertices start..end (exclusive) of a mesh that lie inside a closed curve.
    /// </summary>
    public class VerticesInsideCurveFinder
    {
        public Mesh mesh;
        public Curve curve;
        public ConcurrentBag<int> selectedVertIDS;
        public int start;
        public int end;

        public void FindVertices()
        {
            for (int i = start; i < end; i++)
            {
                if (curve.Contains(mesh.Vertices[i]) == PointContainment.Inside)
                    selectedVertIDS.Add(i);
            }
        }
    }
}
