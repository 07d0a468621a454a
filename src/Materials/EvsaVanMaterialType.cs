namespace EvroTra.Materials
{
    /// <summary>
    /// Kind of a jewellery material.
    /// </summary>
    public enum EvsaVanMaterialType
    {
        Gem,
        Metal
    }
}
