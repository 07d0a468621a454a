/*
 * Holds the sizes of a cabochon: X, Y and Z extents, girdle and bottom heights, a bottom angle
 * that every constructor sets to zero, and an optional curve.
 */
using Rhino.Geometry;

namespace EvroTra.Geometry
{
	[System.Serializable]
	public class CabochonPamaters
	{
		/// <summary>
		/// Shorter overloads chain down, filling missing values with zeros; the default gives 3 by
		/// 5 by 2.
		/// </summary>
		public CabochonPamaters() : this(3, 5, 2)
		{
		}

		public CabochonPamaters(double size) : this(size, size, size)
		{
		}

		public CabochonPamaters(double x, double y, double z) : this(x, y, z, 0)
		{
		}

		public CabochonPamaters(double x, double y, double z, double girdleHeight) : this(x, y, z, girdleHeight, 0)
		{
		}

		public CabochonPamaters(double x, double y, double z, double girdleHeight, double bottomHeight)
		{
			X = x;
			Y = y;
			Z = z;
			GirdleHeight = girdleHeight;
			BottomHeight = bottomHeight;
			BottomAngle = 0;
		}

		public double X { get; set; }
		public double Y { get; set; }
		public double Z { get; set; }

		public double GirdleHeight { get; set; }
		public double BottomHeight { get; set; }
		public double BottomAngle { get; set; }

		public Curve Curve { get; set; }

		public bool IsValid()
		{
			// Requires positive extents and a girdle below Z, so Z = 2 with GirdleHeight 2 fails.
			if (X > 0 & Y > 0 & Z > 0 & GirdleHeight < Z)
				return true;
			else
				return false;
		}
	}
}
