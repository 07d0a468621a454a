/*
 * Stores an unordered pair of distinct indices in ascending order, so (2, 5) and (5, 2) become the
 * same key in hashed collections through EqualityComparer.
 */
using System;
using System.Collections.Generic;

namespace EvroTra.Geometry.Pave
{
    public class SortedIndexPair
    {

        private readonly int second;
        private readonly int first;

        public SortedIndexPair(int p1, int p2)
        {
            if (p1 == p2)
            {
                throw new Exception("Trying to push in a pair of twice the same indices !");
            }

            first = (p1 < p2) ? p1 : p2;
            second = (p1 > p2) ? p1 : p2;
        }

        public int I
        {
            get { return first; }
        }

        public int J
        {
            get { return second; }
        }

        public class EqualityComparer : IEqualityComparer<SortedIndexPair>
        {
            public bool Equals(SortedIndexPair x, SortedIndexPair y)
            {
                return x.second == y.second &&
                       x.first == y.first;
            }

            /// <summary>
            /// XOR of the already sorted fields gives equal pairs equal hashes.
            /// </summary>
            public int GetHashCode(SortedIndexPair x)
            {
                return x.second ^ x.first;
            }
        }
    }
}
