using System.Collections.Generic;

namespace EvroTra.Geometry.MeshDecimation
{
    /// <summary>
    /// An edge of the mesh as an unordered pair of vertex indices
    /// </summary>
    public class EdgeKey
    {
        private readonly int _min;
        private readonly int _max;

        /// <summary>
        /// Initializes a new instance of the <see cref="EdgeKey"/> class.
        /// An edge from a vertex to itself, or with a negative index, is invalid: GetMin and GetMax return -1.
        /// </summary>
        public EdgeKey(int a, int b)
        {
            if (a == b || a < 0 || b < 0)
            {
                _min = -1;
                _max = -1;
            }
            else
            {
                _min = a < b ? a : b;
                _max = a < b ? b : a;
            }
        }

        /// <summary>
        /// Gets the smaller vertex index.
        /// </summary>
        public int GetMin()
        {
            return _min;
        }

        /// <summary>
        /// Gets the larger vertex index.
        /// </summary>
        public int GetMax()
        {
            return _max;
        }

        /// <summary>
        /// Two keys are equal when they join the same two vertices, in either order
        /// </summary>
        public class EqualityComparer : IEqualityComparer<EdgeKey>
        {
            public bool Equals(EdgeKey x, EdgeKey y)
            {
                if (ReferenceEquals(x, y)) return true;
                if (x == null || y == null) return false;
                return x._min == y._min && x._max == y._max;
            }

            public int GetHashCode(EdgeKey obj)
            {
                return (obj._min * 397) ^ obj._max;
            }
        }
    }
}
