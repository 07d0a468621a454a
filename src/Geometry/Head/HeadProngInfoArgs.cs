/*
 * Event data carrying prong head settings: three prong diameters, total height, cap options, the
 * GemInside and ProngsNum counts, and a base shape.
 */
using System;
namespace EvroTra.Geometry.Head
{
	public class HeadProngInfoArgs : EventArgs
	{
		public double DiameterProngGirdle;

		public double DiameterProngTable;

		public double DiameterProngPavillion;

		public double TotalHeigth;

		public double BelloGem;

		public bool SmoothCap;

		public double CapHeight;

		public int GemInside;

		public int ProngsNum;

		public BaseCurves Shape;
	}
}
