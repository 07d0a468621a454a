/*
 * Keeps the PaveLine objects placed on one surface. Add projects a point to its closest UV, then
 * enables and subscribes to the new line. A line's delete event disables it and removes it from
 * the list, and its change event is re-raised as this object's OnChange. Replacing the surface
 * clears all lines.
 */
using System;
using System.Collections.Generic;

using Rhino.Geometry;

namespace EvroTra.Geometry
{
	public class PaveUV
	{
		private List<PaveLine> m_List;
		private Surface m_surface;
		public event EventHandler OnChange;

		public PaveUV(Surface surface)
		{
			PaveLines = new List<PaveLine>();
			this.m_surface = surface;
		}

		public Surface Surface
		{
			get { return m_surface; }
			set
			{
				m_surface = value;
				Clear();
			}
		}

		public List<PaveLine> PaveLines
		{
			get { return m_List; }
			set { m_List = value; }
		}

		public void Add(Point3d point, double gemDiameter)
		{
			// Without a surface the point is ignored and nothing is added.
			if (m_surface == null) return;
			double u, v;
			if (m_surface.ClosestPoint(point, out u, out v))
			{
				PaveLine pl = new PaveLine(m_surface, u, v, gemDiameter);
				pl.Enable = true;
				pl.OnDelete += new EventHandler(OnDelete);
				pl.OnChange += new EventHandler(pl_OnChange);
				PaveLines.Add(pl);
			}
		}

		void pl_OnChange(object sender, EventArgs e)
		{
			// The event is re-raised with this collection as sender and null event args.
			if (OnChange != null) OnChange(this, null);
		}

		private void OnDelete(object sender, EventArgs e)
		{
			if (sender is PaveLine)
			{
				PaveLine pl = sender as PaveLine;
				pl.Enable = false;
				bool remove=PaveLines.Remove(pl);

			}
		}

		public void SetDisplayInGems(bool b)
		{
			for (int i = 0; i < m_List.Count; i++)
			{
				m_List[i].DrawStones = b;
			}
		}

		public void Clear()
		{
			// Each line is disabled before the list is emptied, as OnDelete does for a single
			// line.
			for (int i = 0; i < PaveLines.Count; i++)
			{
				PaveLines[i].Enable = false;
			}
			PaveLines.Clear();
		}
	}
}
