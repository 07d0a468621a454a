/*
 * Object kinds returned by GetRGType; a custom gem returns CustomGem.
 */
namespace EvroTra.Objects
{
	public enum EvsaVanObjectTypes
	{
		Unset,
		Gem,
		CustomGem,
		Cabochon,
		Bezel,
		Prong,
		Millgrain,
		DynamicProfile,
		ShellCurve,
		RingByCurve,
		SignetRing
	}
}
