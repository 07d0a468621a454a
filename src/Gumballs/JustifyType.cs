namespace EvroTra.Gumballs
{
    /// <summary>
    ///     Where the filled sector of a GumballRotationBig lies from its plane's Y axis.
    /// </summary>
    public enum JustifyType
    {
        Center,
        Right,
        Justify
    }
}
