namespace EvroTra
{
    /// <summary>
    /// Meshing parameters of a meshing resolution.
    /// </summary>
    public class MeshingParams
    {
        public double Angle { get; set; }
        public double MaxEdgeLength { get; set; }
        public double MinEdgeLength { get; set; }
    }
}
