namespace EvroTra.Artistic.RhinoEmboss
{
    /// <summary>
    /// Kind of the operation that gives the heights of an emboss.
    /// </summary>
    public enum EmbossKind
    {
        Add,
        Union,
        BasedOnGeometry
    }
}
