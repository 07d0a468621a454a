/*
 * Event data for a ring head: ring count, profile shape, diameter, orientation, profile factors
 * and position.
 */
using System;
namespace EvroTra.Geometry.Head
{
	public class HeadRingInfoArgs : EventArgs
	{
		public int RingsNum;

		public BaseCurves Shape;

		public double Diameter;

		public double Orient;

		public double XFactor;

		public double YFactor;

		public double Position;
	}
}
