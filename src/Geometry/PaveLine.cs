/*
 * Places a row of gems along a surface isocurve and lets the user edit it in the viewport. A
 * GumballOnSurface picks the surface point, and its V parameter chooses the isocurve. Optional end
 * gumballs trim that curve. A size gumball sets the gem diameter, and three pick buttons add a
 * gem, remove a gem or raise OnDelete. Every edit routes through FitStone, which rebuilds the
 * trimmed curve, the gem points and planes, fires OnChange and redraws. While Enable is true,
 * PostDrawObjects draws circles or simple gem meshes on those planes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Rhino.Geometry;
using Rhino.DocObjects;
using Rhino.Commands;
using Rhino.Input.Custom;
using Rhino.Display;
using EvroTra;
using EvroTra.Gumballs;

namespace EvroTra.Geometry
{
	public class PaveLine
	{
		#region Fields

		/// <summary>
		/// Surface the row lies on; every gem normal is taken from it.
		/// </summary>
		private Surface m_surface;
		private double m_U;
		/// <summary>
		/// V parameter of the surface gumball; FitStone takes the isocurve at this constant V.
		/// </summary>
		private double m_V;
		private double m_gemDiameter;
		List<Point3d> m_points;
		/// <summary>
		/// Full isocurve at m_V; the end gumballs slide along it and m_tstart/m_tend are its
		/// parameters.
		/// </summary>
		Curve m_curveCenter;
		/// <summary>
		/// Trimmed copy of m_curveCenter that is divided into gems and drawn.
		/// </summary>
		Curve m_curveSurface;
		GumballOnSurface m_gumball;
		/// <summary>
		/// Requested segment count for DivideByCount, changed by the buttons, double-click and
		/// Shift-drag.
		/// </summary>
		int m_gemNum;
		Gumball1D m_gumballGemSize;
		GumballPickButton m_gumballOk;
		GumballPickButton m_gumballPlus;
		GumballPickButton m_gumballMinus;
		GumballOnCurve m_gumballStart;
		GumballOnCurve m_gumballEnd;
		double m_tstart;
		double m_tend;

		public event EventHandler OnDelete;
		public event EventHandler OnChange;

		Plane m_gumballGemSizePlane;

		bool m_enabled;

		/// <summary>
		/// One plane per gem point, with its origin on the curve and its normal taken from the
		/// surface normal there.
		/// </summary>
		List<Plane> m_planes;

		bool m_drawGems;

		#endregion Fields

		#region Constructors

		/// <summary>
		/// Initial gem count is floor(length / diameter); e.g. an isocurve 10.5 long with diameter
		/// 1.5 gives 7.
		/// </summary>
		public PaveLine(Surface surface, double tU, double tV, double gemDiameter)
		{
			this.m_surface = surface;
			this.m_U = tU;
			this.m_V = tV;
			this.m_gemDiameter = gemDiameter;
			this.m_drawGems = false;

			m_gumball = new GumballOnSurface(surface, m_U, m_V);
			m_gumball.EnableGumball = true;

			m_curveCenter = m_surface.IsoCurve(0, m_V);
			double i_len = m_curveCenter.GetLength();
			this.m_gemNum = (int)Math.Floor(i_len / GemDiameter);

			// The three buttons share the gumball point and differ by screen offset: (20,20) adds
			// a gem, (-20,20) removes one, (-20,-20) raises OnDelete.
			m_gumballOk = new GumballPickButton(m_gumball.Point(), Resources.TOOLTIP_MES, Resources.TOOLTIP_MES_OVER, 20, 20);
			m_gumballOk.EnableGumball = true;
			m_gumballOk.OnClick += new EventHandler(m_gumballOk_OnClick);
			m_gumballPlus = new GumballPickButton(m_gumball.Point(), Resources.TOOLTIP_MENYS, Resources.TOOLTIP_MENYS_OVER, -20, 20);
			m_gumballPlus.EnableGumball = true;
			m_gumballPlus.OnClick += new EventHandler(m_gumballMinus_OnClick);
			m_gumballMinus = new GumballPickButton(m_gumball.Point(), Resources.TOOLTIP_CANCEL, Resources.TOOLTIP_CANCEL_OVER, -20, -20);
			m_gumballMinus.EnableGumball = true;
			m_gumballMinus.OnClick += new EventHandler(m_gumballCancel_OnClick);

			// End gumballs exist only for open isocurves; later code checks them for null.
			if (!m_curveCenter.IsClosed)
			{
				m_gumballStart = new GumballOnCurve(m_curveCenter, m_curveCenter.Domain.Min);
				m_gumballStart.OnDragging += new EventHandler(m_gumballStart_OnDragging);
				m_gumballStart.EnableGumball = true;
				m_gumballEnd = new GumballOnCurve(m_curveCenter, m_curveCenter.Domain.Max);
				m_gumballEnd.OnDragging += new EventHandler(m_gumballEnd_OnDragging);
				m_gumballEnd.EnableGumball = true;
				m_tstart = m_curveCenter.Domain.Min;
				m_tend = m_curveCenter.Domain.Max;
			}

			m_curveSurface = m_curveCenter.DuplicateCurve();

			// FitStone also creates m_gumballGemSize, which the Enable setter relies on, so it
			// must run before Enable is set.
			FitStone();
		}
		
		#endregion Constructors

		#region Events

		/// <summary>
		/// Both end handlers read both gumballs, so m_tstart and m_tend stay in step whichever end
		/// moves.
		/// </summary>
		void m_gumballEnd_OnDragging(object sender, EventArgs e)
		{
			m_tstart = m_gumballStart.T;
			m_tend = m_gumballEnd.T;
			FitStone();
		}

		void m_gumballStart_OnDragging(object sender, EventArgs e)
		{
			m_tstart = m_gumballStart.T;
			m_tend = m_gumballEnd.T;
			FitStone();
		}

		void m_gumballCancel_OnClick(object sender, EventArgs e)
		{
			if (OnDelete != null)
				OnDelete(this, null);
		}

		/// <summary>
		/// Reached from m_gumballPlus; the count is not clamped here, and a count below one leaves
		/// no division points.
		/// </summary>
		void m_gumballMinus_OnClick(object sender, EventArgs e)
		{
			m_gemNum--;
			FitStone();
		}

		void m_gumballOk_OnClick(object sender, EventArgs e)
		{
			m_gemNum++;
			FitStone();
		}
		
		void m_gumball_OnDragging(object sender, EventArgs e)
		{
			m_U = m_gumball.U;
			m_V = m_gumball.V;
			FitStone();
		}
		
		void m_gumball_OnChange(object sender, EventArgs e)
		{
			m_U = m_gumball.U;
			m_V = m_gumball.V;
			FitStone();
		}

		/// <summary>
		/// Hooks or unhooks display drawing and the surface-gumball events, and enables or disables
		/// every gumball and button together.
		/// </summary>
		public bool Enable
		{
			get
			{
				return m_enabled;
			}
			set
			{
				m_enabled = value;

				if (m_enabled)
				{
					DisplayPipeline.PostDrawObjects += new EventHandler<DrawEventArgs>(DisplayPipeline_PostDrawObjects);
					DisplayPipeline.CalculateBoundingBox += new EventHandler<CalculateBoundingBoxEventArgs>(DisplayPipeline_CalculateBoundingBox);
					DisplayPipeline.CalculateBoundingBoxZoomExtents += new EventHandler<CalculateBoundingBoxEventArgs>(DisplayPipeline_CalculateBoundingBoxZoomExtents);

					m_gumball.OnChange += new EventHandler(m_gumball_OnChange);
					m_gumball.OnDrag += new EventHandler(m_gumball_OnDragging);

					m_gumball.OnDoubleClick += new EventHandler(m_gumball_OnDoubleClick);

					m_gumball.EnableGumball = true;
					m_gumballGemSize.EnableGumball = true;
					m_gumballOk.EnableGumball = true;
					m_gumballPlus.EnableGumball = true;
					m_gumballMinus.EnableGumball = true;
					if (m_gumballStart != null)
						m_gumballStart.EnableGumball = true;
					if (m_gumballEnd != null)
						m_gumballEnd.EnableGumball = true;
				}
				else
				{
					DisplayPipeline.PostDrawObjects -= DisplayPipeline_PostDrawObjects;
					DisplayPipeline.CalculateBoundingBox -= DisplayPipeline_CalculateBoundingBox;
					DisplayPipeline.CalculateBoundingBoxZoomExtents -= DisplayPipeline_CalculateBoundingBoxZoomExtents;
					// Removing a newly built delegate works because delegate equality compares
					// target and method.
					m_gumball.OnChange -= new EventHandler(m_gumball_OnChange);
					m_gumball.OnDrag -= new EventHandler(m_gumball_OnDragging);
					m_gumball.OnDoubleClick -= new EventHandler(m_gumball_OnDoubleClick);
					
					m_gumball.EnableGumball = false;
					m_gumballGemSize.EnableGumball = false;
					m_gumballOk.EnableGumball = false;
					m_gumballPlus.EnableGumball = false;
					m_gumballMinus.EnableGumball = false;
					if (m_gumballStart != null)
						m_gumballStart.EnableGumball = false;
					if (m_gumballEnd != null)
						m_gumballEnd.EnableGumball = false;
				}
			}
		}

		void m_gumball_OnDoubleClick(object sender, EventArgs e)
		{
			// Sender carries a bool: true removes a gem, false adds one, and any other sender only
			// refits.
			if (sender is bool)
			{
				bool b = (bool)sender;
				if (b)
				{
					// remove one gem
					m_gemNum--;
				}
				else
				{
					// add one gem
					m_gemNum++;
				}
			}

			FitStone();
		}

		/// <summary>
		/// Counts built planes, which can differ from m_gemNum because DivideByCount includes both
		/// ends.
		/// </summary>
		public int GetGemNum()
		{
			if (m_planes == null)
				return 0;

			return m_planes.Count;
		}

		public List<Point3d> Point3Ds
		{
			get { return m_points; }
		}

		public bool DrawStones
		{
			get { return m_drawGems; }
			set
			{
				m_drawGems = value;
			}
		}

		public double GemDiameter
		{
			get
			{
				return m_gemDiameter;
			}
		}

		#endregion Events

		#region Methods

		/// <summary>
		/// Rebuilds all derived geometry from m_V, m_tstart, m_tend, m_gemNum and m_gemDiameter;
		/// each handler changes one of these and calls here.
		/// </summary>
		void FitStone()
		{
			m_curveCenter = m_surface.IsoCurve(0, m_V);

			// When Trim returns null, the full isocurve is used instead.
			m_curveSurface = m_curveCenter.Trim(m_tstart, m_tend);
			if(m_curveSurface == null)
				m_curveSurface = m_curveCenter.DuplicateCurve();

			if(m_gumballStart != null)
				m_gumballStart.SetCurve(m_curveCenter, m_tstart);
			if(m_gumballEnd != null)
				m_gumballEnd.SetCurve(m_curveCenter, m_tend);

			// obtain the plane from the point

			double u, v;
			m_surface.ClosestPoint(m_gumball.Point(), out u, out v);
			Vector3d n = m_surface.NormalAt(u, v);
			
			// Plane at the gumball point, normal to the surface, on which the size gumball and
			// buttons are placed.
			m_gumballGemSizePlane = new Plane(m_gumball.Point(), n);

			if (m_gumballGemSize == null)
			{
				m_gumballGemSize = new Gumball1D(m_gumballGemSizePlane, Gumball1D.Gumball1DMode.LengthFromMiddle);
				m_gumballGemSize.Distance = GemDiameter;
				m_gumballGemSize.EnableGumball = true;
				m_gumballGemSize.OnDragging += new EventHandler(m_gumballGemSize_OnDragging);
				m_gumballGemSize.ShowDistance = false;
			}
			else
			{
				bool r = m_gumballGemSize.SetPlane(m_gumballGemSizePlane);
				m_gumballGemSize.Distance = GemDiameter;
				m_gumballOk.Point3D = m_gumballGemSizePlane.Origin;
				m_gumballPlus.Point3D = m_gumballGemSizePlane.Origin;
				m_gumballMinus.Point3D = m_gumballGemSizePlane.Origin;
			}

			// On a closed curve the seam moves to the point nearest the gumball, so division
			// starts there.
			if (m_curveSurface.IsClosed)
			{
				Point3d m = m_gumball.Point();
				double tm;
				bool r = m_curveSurface.ClosestPoint(m, out tm);
				bool r2 = m_curveSurface.ChangeClosedCurveSeam(tm);
			}
			// Divides into m_gemNum equal-length segments with the ends included; on a null result
			// no points or planes are produced.
			double[] divs = m_curveSurface.DivideByCount(m_gemNum, true);

			if (m_points == null)
			{
				m_points = new List<Point3d>();
			}
			else
			{
				m_points.Clear();
			}

			if (divs != null)
			{
				foreach (double t in divs)
				{
					double dbl = (double)t;
					// get the points for the gems
					Point3d pt = m_curveSurface.PointAt(dbl);
					m_points.Add(pt);
				}
			}

			// Rebuilt on every call, so callers of GetGems and GetGemNum always see the latest
			// fit.
			m_planes = new List<Plane>();
			if (m_points != null)
			{
				foreach (Point3d p in m_points)
				{
					double u2, v2;
					bool r = m_surface.ClosestPoint(p, out u2, out v2);
					Vector3d n2 = m_surface.NormalAt(u2, v2);
					Plane plane = new Plane(p, n2);
					m_planes.Add(plane);
				}
			}

			// OnChange is raised after points and planes are complete.
			if (OnChange != null)
				OnChange(this, null);
			
			Rhino.RhinoDoc.ActiveDoc.Views.Redraw();
		}

		void m_gumballGemSize_OnDragging(object sender, EventArgs e)
		{
			// Snaps the diameter to steps of 0.05; e.g. 1.23 → 24.6 → 25 → 1.25. Math.Round rounds
			// halves to even, so 1.225 → 24.5 → 24 → 1.2.
			m_gemDiameter = Math.Round(m_gumballGemSize.Distance * 20) / 20;

			// With Shift held, the count is refitted to the trimmed curve at the new diameter,
			// e.g. length 9 and diameter 1.25 give floor(7.2) = 7.
			if(Control.ModifierKeys == Keys.Shift)
			{
				// if Shift is presses then Fit Band
				// How many stones will fit -> fraction?
				double len = m_curveSurface.GetLength();
				m_gemNum = (int) Math.Floor(len / GemDiameter);
			}

			FitStone();
		}
		
		/// <summary>
		/// Builds one Gem per plane from the library's default template, sized to the current
		/// diameter; returns false only while m_planes is null.
		/// </summary>
		public bool GetGems(out List<Gem> gems)
		{
			gems = new List<Gem>();

			if (m_planes == null)
			{
				// no gems on plane?
				return false;
			}

			GemTemplate template = Kernel.LibraryGemTemplates.GetDefaultTemplate();
			GemSize size;
			bool r = template.GetDefaultSizes(out size);
			bool r2 = size.SetSize(this.GemDiameter);
			foreach (Plane p in m_planes)
			{
				Gem g = new Gem(p, template, size);
				gems.Add(g);
			}

			return true;
		}

		void DisplayPipeline_CalculateBoundingBoxZoomExtents(object sender, CalculateBoundingBoxEventArgs e)
		{
			
		}

		void DisplayPipeline_CalculateBoundingBox(object sender, CalculateBoundingBoxEventArgs e)
		{
			
		}

		/// <summary>
		/// m_drawGems selects shaded simple gem meshes or purple circles of radius diameter/2.
		/// </summary>
		void DisplayPipeline_PostDrawObjects(object sender, DrawEventArgs e)
		{
			if (m_planes != null)
			{
				foreach (Plane p in m_planes)
				{
					if (m_drawGems)
					{
						Mesh m = GemSimple.GetGemSimple(p, GemDiameter);
						e.Display.DrawMeshShaded(m, new DisplayMaterial());
					}
					else
					{
						e.Display.DrawCircle(new Circle(p, GemDiameter / 2), System.Drawing.Color.Purple, 2);
					}
				}
			}

			if (m_curveSurface != null)
				e.Display.DrawCurve(m_curveSurface, System.Drawing.Color.Purple, 1);

			if (m_points != null)
			{
				if (m_points.Count > 0)
				{
					// The label is placed 20 pixels right of and above the first gem point in
					// screen space and formatted with the current diameter.
					Rhino.Geometry.Point2d pc = e.Viewport.WorldToClient(m_points[0]);
					Rhino.Geometry.Point2d np = new Point2d(pc.X + 20, pc.Y - 20);
					string s = string.Format(Resources.COL_GEM_DIAMETER_ERROR, GemDiameter);
					e.Display.Draw2dText(s, System.Drawing.Color.Red, np, false, 12);
				}
			}
		}

		#endregion Methods
	}
}
