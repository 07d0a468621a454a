/*
 * Builds a lofted prong solid from three closed profiles, table, girdle and pavillion, supplied by
 * a HeadProngParameters object. Compute duplicates each profile, makes it clockwise, scales it to
 * its radius, maps it from world XY onto the gem plane and moves it to the prong plane origin.
 * Each profile is then spun about that origin to its orientation, the table and pavillion are
 * shifted by their 2D points, and the three are lofted and optionally capped. Brep computes lazily
 * on first access, and the three curve properties stay null until Compute has run.
 */
using System;
using System.Collections.Generic;
using Rhino.Geometry;

namespace EvroTra.Geometry.Head.HeadProngs
{
	public class HeadProngGeometry
	{
		public HeadProngParameters Parameters
		{
			get { return _parameters; }
		}

		public Brep Brep
		{
			get
			{
				if (_brepProng == null)
					Compute();
				return _brepProng;
			}
		}

		public Curve ProngGCurve
		{
			get { return _prongGCurve; }
		}
		public Curve ProngTCurve
		{
			get { return _prongTCurve; }
		}
		public Curve ProngPCurve
		{
			get { return _prongPCurve; }
		}

		/// <summary>
		/// Used here only as an argument to the cap builder.
		/// </summary>
		public const double ScaleFactor = 0.07;
		private readonly HeadProngParameters _parameters;
		private Brep _brepProng;
		private Curve _prongGCurve;
		private Curve _prongPCurve;
		private Curve _prongTCurve;

		public HeadProngGeometry(HeadProngParameters p)
		{
			_parameters = p;
		}

		public void Compute()
		{
			// Refreshes PlaneProng from T before the plane is read and checked below.
			_parameters.RecalculateProngPlane(_parameters.T);

			if (Parameters == null)
				return;

			if (!Parameters.HasShapes)
				return;

			if (Parameters.PlaneProng == Plane.Unset)
				return;

			Curve table = Parameters.ShapeTable.Curve.DuplicateCurve();
			Curve girdle = Parameters.ShapeGirdle.Curve.DuplicateCurve();
			Curve pavillion = Parameters.ShapePavillion.Curve.DuplicateCurve();

			// Forces clockwise orientation in world XY so all three profiles run the same way for
			// the loft.
			if (girdle.ClosedCurveOrientation(Plane.WorldXY) == CurveOrientation.CounterClockwise)
				girdle.Reverse();

			if (table.ClosedCurveOrientation(Plane.WorldXY) == CurveOrientation.CounterClockwise)
				table.Reverse();

			if (pavillion.ClosedCurveOrientation(Plane.WorldXY) == CurveOrientation.CounterClockwise)
				pavillion.Reverse();

			Plane planeGem = Parameters.GemPlane;
			Transform transPlanePlane = Transform.PlaneToPlane(Plane.WorldXY, planeGem);

			BoundingBox bbTable = table.GetBoundingBox(true);
			// Scale comes from X width alone and is applied to X and Y, keeping proportions; a
			// profile 4 wide with RadiusTable 1 scales by 1/(4/2) = 0.5.
			double scaleTable = Parameters.RadiusTable/(((bbTable.Max.X - bbTable.Min.X))/2.0);

			BoundingBox bbGirdle = girdle.GetBoundingBox(true);
			double scaleGirdle = Parameters.RadiusGirdle/(((bbGirdle.Max.X - bbGirdle.Min.X))/2.0);

			BoundingBox bbPavillion = pavillion.GetBoundingBox(true);
			double scalePavillion = Parameters.RadiusPavillion/(((bbPavillion.Max.X - bbPavillion.Min.X))/2.0);

			table.Transform(Transform.Scale(Plane.WorldXY, scaleTable, scaleTable, 1));
			girdle.Transform(Transform.Scale(Plane.WorldXY, scaleGirdle, scaleGirdle, 1));
			pavillion.Transform(Transform.Scale(Plane.WorldXY, scalePavillion, scalePavillion, 1));

			table.Transform(transPlanePlane);
			girdle.Transform(transPlanePlane);
			pavillion.Transform(transPlanePlane);

			Plane shapesPlane = Parameters.PlaneProng;
			// Shift from the gem plane origin to the prong plane origin, applied to all three
			// profiles.
			Vector3d tvec = shapesPlane.Origin - planeGem.Origin;

			table.Transform(Transform.Translation(tvec));
			girdle.Transform(Transform.Translation(tvec));
			pavillion.Transform(Transform.Translation(tvec));

			Plane planeP = new Plane(shapesPlane.Origin, Parameters.GemPlane.Normal);

			// Turns planeP so its X axis points from the prong origin toward the gem origin.
			planeP.Transform(Transform.Rotation(planeP.XAxis, Parameters.GemPlane.Origin - shapesPlane.Origin, shapesPlane.Origin));

			Vector3d normal = new Vector3d(planeP.XAxis);
			normal.Unitize();

			// Any change of normal is answered with a half turn about the X axis, which reverses
			// the normal and keeps the X axis.
			if (planeP.Normal != Parameters.GemPlane.Normal)
				planeP.Transform(Transform.Rotation(Math.PI, planeP.XAxis, planeP.Origin));

			// ----------------Table ----------------------------
			Curve cirlcleUnderTable = new Circle(planeP, _parameters.RadiusTable).ToNurbsCurve();
			// The circle point on the X axis side, facing the gem origin; the circle also starts
			// there.
			Point3d farPoint0 = new Point3d(planeP.Origin);
			farPoint0.Transform(Transform.Translation(normal*_parameters.RadiusTable));

			double curveParameter;
			Point3d startTable = table.PointAtNormalizedLength(0);
			// Projecting the profile start onto the circle gives a direction to rotate from, so
			// after the next step the start faces the gem origin.
			cirlcleUnderTable.ClosestPoint(startTable, out curveParameter);

			startTable = cirlcleUnderTable.PointAt(curveParameter);
			table.Transform(Transform.Rotation(startTable - shapesPlane.Origin, farPoint0 - shapesPlane.Origin,
				planeP.Origin));

			// OrientationTable is a fraction of the circle's length: 0 adds no rotation, 0.5 a
			// half turn.
			Point3d orientationTable = cirlcleUnderTable.PointAtNormalizedLength(Parameters.OrientationTable);
			table.Transform(Transform.Rotation(farPoint0 - shapesPlane.Origin, orientationTable - shapesPlane.Origin,
				planeP.Origin));

			// ----------------Girdle ---------------------------------
			cirlcleUnderTable = new Circle(planeP, _parameters.RadiusGirdle).ToNurbsCurve();
			// Same alignment as the table, using the girdle radius and OrientationGirdle.
			farPoint0 = new Point3d(planeP.Origin);
			farPoint0.Transform(Transform.Translation(normal*_parameters.RadiusGirdle));

			Point3d startGirdle = girdle.PointAtNormalizedLength(0);
			cirlcleUnderTable.ClosestPoint(startGirdle, out curveParameter);

			startGirdle = cirlcleUnderTable.PointAt(curveParameter);

			girdle.Transform(Transform.Rotation(startGirdle - shapesPlane.Origin, farPoint0 - shapesPlane.Origin,
				planeP.Origin));

			Point3d orientationGirdle = cirlcleUnderTable.PointAtNormalizedLength(Parameters.OrientationGirdle);
			girdle.Transform(Transform.Rotation(farPoint0 - shapesPlane.Origin, orientationGirdle - shapesPlane.Origin,
				planeP.Origin));

			// ---------------- Pavillion --------------------------
			cirlcleUnderTable = new Circle(planeP, _parameters.RadiusPavillion).ToNurbsCurve();
			// Same alignment again, with the pavillion radius and OrientationPavillion.
			farPoint0 = new Point3d(planeP.Origin);
			farPoint0.Transform(Transform.Translation(normal*_parameters.RadiusPavillion));

			Point3d startPavillion = pavillion.PointAtNormalizedLength(0);
			cirlcleUnderTable.ClosestPoint(startPavillion, out curveParameter);
			startPavillion = cirlcleUnderTable.PointAt(curveParameter);

			pavillion.Transform(Transform.Rotation(startPavillion - shapesPlane.Origin, farPoint0 - shapesPlane.Origin,
				planeP.Origin));

			Point3d orientationPavillion = cirlcleUnderTable.PointAtNormalizedLength(Parameters.OrientationPavillion);
			pavillion.Transform(Transform.Rotation(farPoint0 - shapesPlane.Origin, orientationPavillion - shapesPlane.Origin,
				planeP.Origin));

			// Transform the UV
			Point2d tPoint = Parameters.TablePoint;
			// TablePoint is read as X and Y in the prong plane; the profile is tilted from the gem
			// normal toward that offset, then moved by it.
			Point3d pointTableLocation = shapesPlane.PointAt(tPoint.X, Parameters.TablePoint.Y);

			Vector3d tTablePoint = pointTableLocation - Parameters.PlaneProng.Origin;
			table.Transform(Transform.Rotation(planeGem.Normal, tTablePoint, shapesPlane.Origin));
			table.Transform(Transform.Translation(tTablePoint));

			Point2d tPrillionPoint = Parameters.PavillionPoint;
			Point3d pointPavillionLocation = shapesPlane.PointAt(tPrillionPoint.X, Parameters.PavillionPoint.Y);

			Vector3d tPavillionPoint = pointPavillionLocation - Parameters.PlaneProng.Origin;
			// The tilt uses the negated offset while the move uses the offset itself.
			pavillion.Transform(Transform.Rotation(planeGem.Normal, -tPavillionPoint, shapesPlane.Origin));
			pavillion.Transform(Transform.Translation(tPavillionPoint));

			// ------------------------ Prong Curves ---------------------
			_prongGCurve = girdle.DuplicateCurve();
			// Snapshots taken before lofting, exposed through the curve properties.
			_prongPCurve = pavillion.DuplicateCurve();
			_prongTCurve = table.DuplicateCurve();


			// ------------------------ Prong Geometry -------------------
			NurbsCurve curveGirdle = table.DuplicateCurve().ToNurbsCurve(); //table
			// The loft takes the table, girdle and pavillion profiles in that order, which sets
			// the section order of the solid.
			NurbsCurve curvePavillion = girdle.DuplicateCurve().ToNurbsCurve();
			NurbsCurve curveTable = pavillion.DuplicateCurve().ToNurbsCurve(); //pavillion

			List<Curve> curves = new List<Curve>();
			curves.Add(curveGirdle);
			curves.Add(curvePavillion);
			curves.Add(curveTable);

			// An open loft; a null or empty result is handled below.
			Brep[] breps = Brep.CreateFromLoft(curves, Point3d.Unset, Point3d.Unset, LoftType.Normal, false);

			// Prong origin moved by the table offset, which is where the table profile now sits.
			Point3d inverseTransform = new Point3d(shapesPlane.Origin);
			inverseTransform.Transform(Transform.Translation(tTablePoint));

			Brep capCurveBrep = null;

			// Only with SmoothCap is a cap built from the placed table curve and CapHeight; the
			// returned cap point is not used.
			if (Parameters.SmoothCap)
			{
				Point3d capPoint;
				capCurveBrep = CapPlannarCurve.DynamicCapCurve(_prongTCurve, Parameters.CapHeight, out capPoint,
					inverseTransform, ScaleFactor);
			}

			// If the loft fails, _brepProng keeps its previous value, so a null result makes the
			// next Brep access run Compute again.
			if (breps != null && breps.Length > 0)
			{
				_brepProng = breps[0];
				if (capCurveBrep != null)
					_brepProng.Join(capCurveBrep, Rhino.RhinoDoc.ActiveDoc.ModelAbsoluteTolerance, true);

				// Planar openings left after the join are closed at the active document's
				// tolerance; a null result keeps the brep as it was.
				Brep capBrep = _brepProng.CapPlanarHoles(Rhino.RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
				if (capBrep != null)
					_brepProng = capBrep;

				// Reverses the orientation of the finished brep's faces.
				_brepProng.Flip();
			}
		}
	}
}
