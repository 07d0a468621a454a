using System;
using Rhino.Geometry;

namespace EvroTra.Objects
{
	/// <summary>
	/// A document object that is a gem: its sizes, plane and girdle curve.
	/// </summary>
	public interface IGem
	{
		double GetUnitaryX();
		double GetUnitaryY();
		double GetUnitaryZ();
		double GetX();
		double GetY();
		double GetZ();
		double GetGirdleZ();
		double GetPavillionZ();
		double GetCrownZ();
		Plane GetPlane();
		Curve GetCurve();
		Guid GetId();
	}
}
