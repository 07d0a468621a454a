using Rhino.Geometry;

namespace EvroTra.Geometry.MeshDecimation
{
    /// <summary>
    /// A triangle of the mesh: its three vertex indices and its normal
    /// </summary>
    public class Face
    {
        /// <summary>
        /// The vertex indices; CollapseEdge changes them in place.
        /// </summary>
        public int[] Vertices;

        /// <summary>
        /// The face normal.
        /// </summary>
        public Vector3d Normal;

        /// <summary>
        /// Initializes a new instance of the <see cref="Face"/> class.
        /// </summary>
        public Face(int a, int b, int c, Vector3f normal)
        {
            Vertices = new int[] { a, b, c };
            Normal = new Vector3d(normal);
        }
    }
}
