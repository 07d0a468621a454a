using System;

namespace EvroTra.Geometry
{
	/// <summary>
	/// Sizes of a gem: width and length of the girdle, heights of crown, girdle and pavillion.
	/// </summary>
	[Serializable]
	public class GemSize
	{
		public GemSize()
		{
		}

		public GemSize(double xGirdle, double yGirdle, double zCrown, double zGirdle, double zPavillion)
		{
			XGirdle = xGirdle;
			YGirdle = yGirdle;
			ZCrown = zCrown;
			ZGirdle = zGirdle;
			ZPavillion = zPavillion;
		}

		public double XGirdle { get; set; }
		public double YGirdle { get; set; }
		public double ZCrown { get; set; }
		public double ZGirdle { get; set; }
		public double ZPavillion { get; set; }

		/// <summary>
		/// Scales every size so that the girdle width is size.
		/// </summary>
		public bool SetSize(double size)
		{
			if (size <= 0 || XGirdle <= 0)
				return false;

			double factor = size / XGirdle;
			XGirdle *= factor;
			YGirdle *= factor;
			ZCrown *= factor;
			ZGirdle *= factor;
			ZPavillion *= factor;
			return true;
		}

		public GemSize Duplicate()
		{
			return new GemSize(XGirdle, YGirdle, ZCrown, ZGirdle, ZPavillion);
		}
	}
}
