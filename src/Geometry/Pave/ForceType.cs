/*
 * Declares two kinds of force as enum values, EndPoint and Expanding.
 */
namespace EvroTra.Geometry.Pave
{
    public enum ForceType
    {
        EndPoint,
        Expanding
    }
}
