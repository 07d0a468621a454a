namespace EvroTra
{
    /// <summary>
    /// Meshing resolutions of the settings.
    /// </summary>
    public enum MeshingResolution
    {
        Low,
        Medium,
        High,
        VeryHigh,
        Custom
    }
}
