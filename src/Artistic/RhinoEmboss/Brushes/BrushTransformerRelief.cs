/*
 * Scales a brush's profile curve to a given width (offset) and height, then reads it as a lookup
 * from distance to relief height. The constructor and the Offset and IsClosed setters rebuild the
 * scaled copy through Scale, and ComputeDelta intersects that copy with a vertical line.
 */
using System;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using Rhino;

namespace EvroTra.Artistic.RhinoEmboss.Brushes
{
	public class BrushTransformerRelief
	{


		public BrushTransformerRelief(bool isClosed, Brush brush, double offset, double height)
		{
			// With a null brush, m_CurveRelief stays null and ComputeDelta returns false.
			if (brush == null)
				return;
			this.m_Brush = brush;
			this.m_Distance = offset;
			this.m_Height = height;

			this.m_CurveRelief = brush.Curve.DuplicateCurve();

			this.m_IsClosed = isClosed;
			this.Scale();
		}

		public Brush Brush
		{
			get { return m_Brush; }
			set { m_Brush = value; }
		}

		public double Offset
		{
			get { return m_Distance; }
			set
			{
				m_Distance = value;
				Scale();
			}
		}

		public bool IsClosed
		{
			get { return m_IsClosed; }
			set
			{
				m_IsClosed = value;
				Scale();
			}
		}

		#region Private Methods

		private void Scale()
		{
			m_CurveRelief = m_Brush.Curve.DuplicateCurve();
			BoundingBox bb = m_CurveRelief.GetBoundingBox(true);
			double xDistance = Math.Abs(bb.Max.X - bb.Min.X); //larghezza
			double yDistance = Math.Abs(bb.Max.Y - bb.Min.Y); //altezza
			// Scaling is about the world origin; e.g. a 4 by 2 curve with offset 8 and height 1
			// gives scales 2 and 0.5.
			double xScale = m_Distance / xDistance; //Percentuale di scala asse X
			double yScale = m_Height / yDistance; //Percentuale di scala asse Y


			m_CurveRelief.Transform(Transform.Scale(Plane.WorldXY, xScale, yScale, 1));
			// Turning 180 degrees about an X-parallel axis through the box centre maps each y to
			// m_Height - y, flipping an open profile.
			if (!m_IsClosed)
			{
				Point3d orgn = new Point3d(m_Distance / 2, m_Height / 2, 0);
				m_CurveRelief.Rotate(RhinoMath.ToRadians(180), Plane.WorldXY.XAxis, orgn);
			}

		}

		#endregion

		public bool ComputeDelta(double distance, ref double delta)
		{
			if (m_CurveRelief == null) return false;
			// Open profiles give zero at or past the offset and full height within tolerance of
			// zero; closed profiles give full height past the offset.
			if (!m_IsClosed)
			{
				if (distance >= m_Distance)
				{
					delta = 0;
					return true;
				}
				if (distance < RhinoDoc.ActiveDoc.ModelAbsoluteTolerance)
				{
					delta = m_Height;
					return true;
				}
			}
			else
				if (distance >= m_Distance)
				{
					delta = m_Height;
					return true;
				}

			// The segment spans only 0 to m_Height at x = distance; the first hit's Y is the
			// delta, and no hit returns false.
			Point3d pA = new Point3d(distance, 0, 0);
			Point3d pB = new Point3d(distance, m_Height, 0);
			LineCurve ln = new LineCurve(new Line(pA, pB));
			CurveIntersections xPoint = Intersection.CurveCurve(m_CurveRelief, ln,
				RhinoDoc.ActiveDoc.ModelAbsoluteTolerance,
				RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
			if (xPoint.Count == 0)
				return false;

			var v = m_CurveRelief.PointAt(xPoint[0].ParameterA);
			delta = v.Y;
			return true;
		}

		private Brush m_Brush;
		private readonly double m_Height;
		private double m_Distance;
		private Curve m_CurveRelief;
		private bool m_IsClosed;
	}
}
