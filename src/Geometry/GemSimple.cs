/*
 * Builds a unit-sized gem mesh once by revolving a profile about the world Z axis, caches it, and
 * hands out scaled and placed copies. GetGemSimple triggers generation on first use and duplicates
 * the cache, so callers never change it.
 */
using System.Collections.Generic;
using Rhino.Geometry;

namespace EvroTra.Geometry
{
	public static class GemSimple
	{
		private static Mesh _simple;
		public static Mesh GetGemSimple(Plane plane, double diameter)
		{
			if (_simple == null)
				Generate();

			Mesh simple = _simple.DuplicateMesh();
			// The profile reaches x = -0.5, so the revolved width is 1 and scaling by diameter
			// makes the width equal the diameter.
			simple.Transform(Transform.Scale(Plane.WorldXY, diameter, diameter, diameter));
			simple.Transform(Transform.PlaneToPlane(Plane.WorldXY, plane));
			return simple;
		}

		private static void Generate()
		{
			List<Point3d> listPoints = new List<Point3d>();
			listPoints.Add(new Point3d(0, 0, 0.16));
			listPoints.Add(new Point3d(-0.285, 0, 0.16));
			listPoints.Add(new Point3d(-0.5, 0, 0.013));
			listPoints.Add(new Point3d(-0.5, 0, -0.013));
			listPoints.Add(new Point3d(0, 0, -0.44));			
			PolylineCurve curve = new PolylineCurve(listPoints);
			RevSurface surface = RevSurface.Create(curve, new Line(new Point3d(0, 0, 0), new Point3d(0, 0, 1)));

			Brep brep = surface.ToBrep();
			if (brep == null)
				return;

			Mesh[] meshes = Mesh.CreateFromBrep(brep, MeshingParameters.Default);
			if (meshes == null)
				return;

			Mesh allMesh = new Mesh();

			foreach (Mesh m in meshes)
			{
				allMesh.Append(m);
			}

			// A result of -1 means the normals point inward, so every face is reversed.
			if (allMesh.SolidOrientation() == -1)
				allMesh.Flip(true, true, true);

			_simple = allMesh.DuplicateMesh();
		}
	}
}
