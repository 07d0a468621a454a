using Rhino.Geometry;

namespace EvroTra.Objects
{
	/// <summary>
	/// A document object of the plug-in.
	/// </summary>
	public interface IEvsaVanObject
	{
		EvsaVanObjectTypes GetRGType();
		void RGTransform(Transform transform);
		IEvsaVanObject RGDuplicate();
		IEvsaVanObject RGDuplicate(Transform trans);
	}
}
