namespace EvroTra.Geometry.Pave
{
    /// <summary>
    /// Distance of a new node to its nearest node.
    /// </summary>
    public class DistanceAnalisys
    {
        public int Node;
        public double Distance;
    }
}
