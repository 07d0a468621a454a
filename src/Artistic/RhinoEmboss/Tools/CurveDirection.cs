namespace EvroTra.Artistic.RhinoEmboss.Tools
{
    /// <summary>
    /// Side of a closed curve toward which an emboss grows.
    /// </summary>
    public enum CurveDirection
    {
        None,
        Inside,
        Outside
    }
}
