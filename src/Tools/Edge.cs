namespace EvroTra.Tools
{
    using System;

    /// <summary>
    /// Structure to hold an edge represented by two integers to an external vertex store.
    /// </summary>
    public class Edge : IEquatable<Edge>
    {
        public int StartPoint, EndPoint;      /* The edge */

        public Edge(int point1, int point2)
        {
            StartPoint = point1;
            EndPoint = point2;
        }

        public Edge()
            : this(0, 0)
        { }

        // class equals method 
        public bool Equals(Edge other)
        {
            return (StartPoint == other.EndPoint && EndPoint == other.StartPoint) || (StartPoint == other.StartPoint && EndPoint == other.EndPoint);
        }

        // order-independent hash, consistent with Equals
        public override int GetHashCode()
        {
            return StartPoint ^ EndPoint;
        }
    }
}
