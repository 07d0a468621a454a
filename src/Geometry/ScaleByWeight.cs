using System;
using System.Collections.Generic;

using Rhino.Geometry;
using Rhino.DocObjects;
using Rhino;
using EvroTra.Materials;

namespace EvroTra.Geometry
{
	public class ScaleByWeight
	{
		#region Constructors

		/// <summary>
		/// Constructor of class
		/// </summary>
		/// <param name="material">Material of mesh or brep</param>
		/// <param name="brep">Original geometry of gold</param>
		public ScaleByWeight(EvsaVanMaterial material, Brep brep)
		{
			m_density = material.Density;
			m_Brep = brep;
			m_Volume = Brep.GetVolume();
			m_Weigth = m_Volume * m_density / 1000;
			m_NewWeigth = m_Weigth;
		}

		/// <summary>
		/// Constructor of class
		/// </summary>
		/// <param name="material">Material of mesh or brep</param>
		/// <param name="mesh">Original geometry of gold</param>
		public ScaleByWeight(EvsaVanMaterial material, Mesh mesh)
		{
			m_density = material.Density;
			Mesh = mesh;
			m_Volume = VolumeMassProperties.Compute(mesh).Volume;
			m_Weigth = m_Volume * m_density / 1000;
			m_NewWeigth = m_Weigth;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Set the material
		/// </summary>
		public EvsaVanMaterial Material
		{
			set
			{
				if (value != null) m_density = value.Density;
				m_Weigth = m_Volume * m_density / 1000;
				ComputeScale();
			}
		}

		/// <summary>
		/// GetOld weigth
		/// </summary>
		public double Weigth
		{
			get { return m_Weigth; }
		}

		/// <summary>
		/// Set new weigth
		/// </summary>
		public double NewWeigth
		{
			get { return m_NewWeigth; }
			set
			{
				m_NewWeigth = value;
				ComputeScale();
			}
		}

		/// <summary>
		/// Get/set the brep
		/// </summary>
		public Brep Brep
		{
			get { return m_Brep; }
			set
			{
				m_NewMesh = null;
				m_Mesh = null;
				m_NewBrep = null;

				m_Brep = value;
				m_Volume = m_Brep.GetVolume();
				m_Weigth = m_Volume * m_density / 1000;

				ComputeScale();
			}
		}

		/// <summary>
		/// Get/set the Mesh
		/// </summary>
		public Mesh Mesh
		{
			get { return m_Mesh; }
			set
			{
				m_Brep = null;
				m_NewMesh = null;
				m_NewBrep = null;

				m_Mesh = value;
				m_Volume = VolumeMassProperties.Compute(m_Mesh).Volume;
				m_Weigth = m_Volume * m_density / 1000;

				ComputeScale();
			}
		}

		/// <summary>
		/// Get the new Brep
		/// </summary>
		public Brep NewBrep
		{
			get { return m_NewBrep; }
		}

		/// <summary>
		/// Get the NewMesh
		/// </summary>
		public Mesh NewMesh
		{
			get { return m_NewMesh; }
		}

		#endregion

		#region Private Methods

		private void ComputeScale()
		{
			if (m_Brep != null && m_Brep.IsSolid)
			{
				double volumeNeeded = NewWeigth / m_density * 1000;
				double rapporto = volumeNeeded / m_Volume;
				rapporto = Math.Pow(rapporto, 1.0 / 3);
				Brep copy = m_Brep.DuplicateBrep();
				BoundingBox bb = copy.GetBoundingBox(false);
				Transform tr = Transform.Scale(bb.Center, rapporto);
				bool ok = copy.Transform(tr);
				m_NewBrep = copy;
				return;
			}
			if (m_Mesh != null && m_Mesh.SolidOrientation() != 0)
			{
				double volumeNeeded = NewWeigth / m_density * 1000;
				double rapporto = volumeNeeded / m_Volume;
				rapporto = Math.Pow(rapporto, 1.0 / 3);
				Mesh copy = m_Mesh.DuplicateMesh();
				BoundingBox bb = copy.GetBoundingBox(false);
				Transform tr = Transform.Scale(bb.Center, rapporto);
				bool ok = copy.Transform(tr);
				m_NewMesh = copy;
				return;
			}
		}

		#endregion

		#region Public Static Methods

		/// <summary>
		/// Get the weigth of brep
		/// </summary>
		/// <param name="brep">Brep</param>
		/// <param name="material">Material of brep</param>
		/// <returns>double indicating weigth</returns>
		public static double GetWeigth(Brep brep, EvsaVanMaterial material)
		{
			if (brep == null) return 0;
			if (!brep.IsSolid) return 0;
			if (material == null) return 0;
			return VolumeMassProperties.Compute(brep).Volume * material.Density / 1000;
		}

		/// <summary>
		/// Get the weight of mesh
		/// </summary>
		/// <param name="mesh">Mesh</param>
		/// <param name="material">Material of mesh</param>
		/// <returns>double indicating the weigth</returns>
		public static double GetWeigth(Mesh mesh, EvsaVanMaterial material)
		{
			if (mesh == null) return 0;
			if (mesh.SolidOrientation() == 0) return 0;
			if (material == null) return 0;
			return VolumeMassProperties.Compute(mesh).Volume * material.Density / 1000;
		}

		/// <summary>
		/// Get the weight of objects
		/// </summary>
		/// <param name="ids">List of object ids</param>
		/// <param name="material">Material of objects</param>
		/// <returns>Weigth of objects</returns>
		public static double GetWeigth(List<Guid> ids, EvsaVanMaterial material)
		{
			if (material == null) return 0;
			if (ids == null || ids.Count == 0) return 0;
			double volume = 0;
			foreach (Guid id in ids)
			{
				RhinoObject ro = RhinoDoc.ActiveDoc.Objects.Find(id);
				if (ro == null) continue;
				GeometryBase gb = ro.Geometry;
				if (gb is Brep)
				{
					Brep b = gb as Brep;
					if (b.IsSolid) volume += VolumeMassProperties.Compute(gb as Brep).Volume;
				}
				else if (gb is Mesh)
				{
					Mesh mesh = gb as Mesh;
					if (mesh.SolidOrientation() != 0) volume += VolumeMassProperties.Compute(gb as Mesh).Volume;
				}
				else if (gb is Surface)
				{
					Surface srf = gb as Surface;
					if (srf.IsSolid) volume += VolumeMassProperties.Compute(gb as Surface).Volume;
				}
			}
			return volume * material.Density / 1000;
		}

		#endregion

		#region Private Members

		private Brep m_Brep;
		private Mesh m_Mesh;
		private Brep m_NewBrep;
		private Mesh m_NewMesh;
		private double m_Weigth;
		private double m_NewWeigth;
		private double m_Volume;
		private double m_density;

		#endregion
	}
}
