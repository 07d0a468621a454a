namespace EvroTra.Materials
{
    /// <summary>
    /// Texture mapping of a jewellery material.
    /// </summary>
    public enum MappingType
    {
        PLANAR
    }
}
