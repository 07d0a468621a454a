using System.Collections.Concurrent;
using System.Collections.Generic;
using Rhino.Geometry;

namespace EvroTra.Artistic.RhinoEmboss
{
    /// <summary>
    /// Splits the triangles start..end (inclusive; a face that two workers share is split once) of a mesh that a closed curve crosses: the corner alone on its side
    /// of the curve keeps a triangle (doneTriangles, by face index), the other two a quad (newMeshTriangles).
    /// </summary>
    public class CrossedTriangleSplitter
    {
        public Mesh meshInverted;
        public ConcurrentDictionary<int, List<Point3d>> doneTriangles;
        public ConcurrentBag<List<Point3d>> newMeshTriangles;
        public Curve curve;
        public int start;
        public int end;

        public void SplitTriangles()
        {
            for (int i = start; i <= end; i++)
            {
                MeshFace face = meshInverted.Faces[i];
                var points = new Point3d[]
                    {
                        meshInverted.Vertices[face.A],
                        meshInverted.Vertices[face.B],
                        meshInverted.Vertices[face.C]
                    };
                var inside = new bool[3];
                int count = 0;
                for (int k = 0; k < 3; k++)
                {
                    inside[k] = IsInside(points[k]);
                    if (inside[k])
                        count++;
                }
                if (count == 0 || count == 3)
                    continue;

                // the corner alone on its side, then the next two in the face's order
                int lone = 0;
                for (int k = 0; k < 3; k++)
                    if (inside[k] == (count == 1))
                        lone = k;
                Point3d pL = points[lone];
                Point3d pP = points[(lone + 1) % 3];
                Point3d pQ = points[(lone + 2) % 3];
                Point3d x = Crossing(pL, pP);
                Point3d y = Crossing(pL, pQ);

                if (doneTriangles.TryAdd(i, new List<Point3d> { pL, x, y }))
                    newMeshTriangles.Add(new List<Point3d> { x, pP, pQ, y });
            }
        }

        private bool IsInside(Point3d point)
        {
            return curve.Contains(point) == PointContainment.Inside;
        }

        /// <summary>The point of the edge where it goes through the curve (by halving).</summary>
        private Point3d Crossing(Point3d from, Point3d to)
        {
            bool fromInside = IsInside(from);
            double t0 = 0, t1 = 1;
            for (int k = 0; k < 30; k++)
            {
                double t = (t0 + t1) / 2;
                if (IsInside(from + (to - from) * t) == fromInside)
                    t0 = t;
                else
                    t1 = t;
            }
            return from + (to - from) * ((t0 + t1) / 2);
        }
    }
}
