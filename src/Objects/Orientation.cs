/*
 * Orientations; None comes first, so it is the default.
 */
namespace EvroTra.Objects
{
	public enum Orientation
	{
		None,
		Top,
		Front,
		Side
	}
}
