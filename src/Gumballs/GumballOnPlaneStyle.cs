namespace EvroTra.Gumballs
{
    /// <summary>
    ///     How a GumballOnPlane handle is drawn.
    /// </summary>
    public enum GumballOnPlaneStyle
    {
        Ball,
        Disk
    }
}
