/*
 * Builds milgrain as a row of spheres placed along a curve and boolean-joined into one brep, and
 * keeps that brep as a document object together with the curve, sphere radius, overlap and
 * end-adjust flag. ComputeSpheres divides the curve segment by segment into sphere centres, and
 * ComputeMillGrain unions the spheres. OnMotherModified runs both on the mother curve's new
 * geometry and returns a fresh object rather than changing this one. Transforms move the stored
 * curve with the brep, and Save writes the settings plus a curve ID into the geometry's user
 * dictionary.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Rhino;
using Rhino.Geometry;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Collections;
using Rhino.DocObjects.Custom;

namespace EvroTra.Objects
{
	/// <summary>
	/// This class holds all required data to create a millgrain on a curve.
	/// </summary>
	public class MillGrainObject: CustomBrepObject, IEvsaVanObject, ISave, IGetMother
	{
		#region Variables
		
		/// <summary>
		/// ID of the curve the milgrain was built on; Guid.Empty for the detached copies made by
		/// RGDuplicate.
		/// </summary>
		private Guid _motherID;
		
		// Variables that hold the overlappingDist of the spheres to be computed
		private double _overlappingDist;
		
		// Radius of the spheres to be computed
		private double _sphereRadius;
		
		// Define if the curve should be adjusted to avoid smaller or overlapped spheres
		private bool _adjust;
		
		// Curve that defines where are the millgrain holes located
		private Curve _curve;
		#endregion
		
		#region Empty Constructor
		/// <summary>
		/// Empty constructor
		/// </summary>
		public MillGrainObject()
		{
			
		}
		#endregion

		/// <summary>
		/// Default constructor.
		/// </summary>
		public MillGrainObject(Guid curveID, Curve curve, double radius,
		                       double overlapping, bool adjust, Brep b)
			: base(b)
		{
			_motherID = curveID;
			// A private copy, so later edits to the caller's curve do not move the stored one.
			_curve = curve.DuplicateCurve();
			_sphereRadius = radius;
			_overlappingDist = overlapping;
			Adjust = adjust;
		}
		
		#region Properties
		/// <summary>
		/// Getter for the overlapping dist between spheres
		/// </summary>
		public double OverlappingDist
		{
			get { return this._overlappingDist; }
		}
		
		/// <summary>
		/// Getter for the sphere radius
		/// </summary>
		public double SphereRadius
		{
			get { return this._sphereRadius; }
		}
		
		/// <summary>
		/// Getter and setter for the adjustment of the curve ends
		/// </summary>
		public bool Adjust
		{
			get { return this._adjust; }
			set { this._adjust = value; }
		}
		
		public Curve Curve
		{
			get { return this._curve; }
		}
		#endregion
		
		#region Overrided methods
		
		/// <summary>
		/// Overrided method to transform the MillGrainObject.
		/// </summary>
		protected override void OnTransform(Transform transform)
		{
			// Transform the curve
			_curve.Transform(transform);

			base.OnTransform(transform);
		}
		
		/// <summary>
		/// Overrided method to duplicate RhinoObjects.
		/// </summary>
		protected override void OnDuplicate(RhinoObject source)
		{
			// The as-cast gives null for other types, which then skip both the copy and the base
			// call.
			MillGrainObject millGrain = source as MillGrainObject;
			if (millGrain == null)
			{
				return;
			}
			
			_motherID = millGrain._motherID;
			_sphereRadius = millGrain.SphereRadius;
			_overlappingDist = millGrain.OverlappingDist;
			Adjust = millGrain.Adjust;
			// The curve is duplicated so the two objects never share one Curve instance that a
			// transform would move for both.
			_curve = millGrain._curve.DuplicateCurve();
			base.OnDuplicate(source);
		}
		
		/// <summary>
		/// Called when the mother has been modified.
		/// A new Brep is computed to fit it.
		/// </summary>
		public RhinoObject OnMotherModified(RhinoObject mother)
		{
			// Only curve mothers can be rebuilt; any other object type yields null.
			if (mother.ObjectType != ObjectType.Curve )
			{
				return null;
			}

			Curve mCurve = mother.Geometry as Curve;
			if (mCurve == null)
			{
				return null;
			}
			
			List<Brep> spheres = MillGrainObject.ComputeSpheres(mCurve, SphereRadius, OverlappingDist, Adjust);
			Brep brep = MillGrainObject.ComputeMillGrain(spheres);
			if (brep == null)
			{
				return null;
			}
			// The existing mother ID and settings are reused, and the new object holds a copy of
			// the mother's current curve.
			return new MillGrainObject(_motherID, mCurve, SphereRadius, OverlappingDist, Adjust, brep);
		}
		
		#endregion
		
		#region IEvsaVanObject
		/// <summary>
		/// Returns the ID of the mother the millgrain is associated
		/// </summary>
		public Guid GetMotherID()
		{
			return _motherID;
		}
		
		/// <summary>
		/// Sets the mother ID as Guid.Empty
		/// </summary>
		public void NoMother()
		{
			_motherID = Guid.Empty;
		}
		
		/// <summary>
		/// Sets the mother ID
		/// </summary>
		public void NewMother(Guid id, bool update = true)
		{
			// Unlike the prong version, the ID is taken as given without checking the document,
			// and nothing is rebuilt.
			_motherID = id;
		}

		/// <summary>
		/// Saves all variables to UserDictionary
		/// </summary>
		public void Save()
		{
			// general info
			Geometry.UserDictionary.Set(ObjectKeys.classname, ObjectKeys.type_Millgrain);
			Geometry.UserDictionary.Set(ObjectKeys.motherID, _motherID);

			// data
			Geometry.UserDictionary.Set(ObjectKeys.millgrainSphereRadius, SphereRadius);
			Geometry.UserDictionary.Set(ObjectKeys.millgrainOverlapping, OverlappingDist);
			Geometry.UserDictionary.Set(ObjectKeys.millgrainAdjust, Adjust);
			
			// With a mother and a curve, the stored curve is kept as an object of the active
			// document and that object's ID is saved: the object of an earlier save takes the curve,
			// else a new one is added. Otherwise the mother ID itself, possibly Guid.Empty, is saved
			// under the curve key.
			if (_motherID != Guid.Empty && _curve != null)
			{
				Guid curveID;
				if (!Geometry.UserDictionary.TryGetGuid(ObjectKeys.millgrainCurve, out curveID) || curveID == _motherID
				    || !RhinoDoc.ActiveDoc.Objects.Replace(curveID, _curve))
					curveID = RhinoDoc.ActiveDoc.Objects.Add(_curve);
				Geometry.UserDictionary.Set(ObjectKeys.millgrainCurve, curveID);
			}
			else
			{
				Geometry.UserDictionary.Set(ObjectKeys.millgrainCurve, _motherID);
			}
		}
		#endregion
		
		/// <summary>
		/// Returns a brep resulting from a boolean union of the spheres.
		/// </summary>
		public static Brep ComputeMillGrain(List<Brep> spheres)
		{
			Brep[] breps = Brep.CreateBooleanUnion(spheres,
			                                       RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
			// No result means the union failed, and more than one that the spheres form separate
			// groups; null is returned instead of a partial milgrain.
			if (breps == null || breps.Count() != 1)
			{
				// The union failed, or only some of the spheres overlap
				return null;
			}
			
			return breps[0];
		}
		
		/// <summary>
		/// Divides the curve and makes a sphere to each division point
		/// </summary>
		public static List<Brep> ComputeSpheres(Curve curve, double radius, double overlapping, bool adjustCurve)
		{
			// Precised division points get computed here
			List<Point3d> points = new List<Point3d>();
			// Trimming works on a copy, so the caller's curve is never changed.
			Curve workCurve = curve.DuplicateCurve();
			
			if(!curve.IsClosed)
			{
				// If the curve is not closed, it is trimmed at both ends when required.
				if (adjustCurve)
				{
					// Precision is curve length per unit of parameter. Example: length 20 on
					// domain [0,10] gives precision 2; with radius 0.5 the distance is 0.25 and the
					// curve is trimmed to [0.25,9.75].
					double precision = curve.GetLength()/curve.Domain.Length;
					// We want to shrink the curve at each side:
					double distance = radius / precision;
					// On a decreasing domain the sign flips so the trim still moves inward from
					// both ends.
					if (workCurve.Domain.IsDecreasing)
					{
						distance = -distance;
					}
					double t0 = workCurve.Domain.T0 + distance;
					double t1 = workCurve.Domain.T1 - distance;
					workCurve = workCurve.Trim(new Interval(t0, t1));
				}

			}
			
			// First, we duplicate all the acceptable curve segments (lines and arcs)
			Curve[] curveSegments = workCurve == null ? null : workCurve.DuplicateSegments();
			// An empty segment array falls back to the whole curve when it is valid; a null array,
			// also that of an open curve too short to trim by a radius at each end, skips division
			// and returns no spheres.
			if (curveSegments != null && !curveSegments.Any())
			{
				// Duplicate failed, but we have a valid polycurve
				// We set this polycurve as the unic segment of the curve
				if (workCurve.IsValid)
				{
					curveSegments = new []{workCurve};
				}
			}

			// For each segment, we take the division points
			if (curveSegments != null)
				foreach (Curve workingCurve in curveSegments)
				{
					// First, we compute the amount of spheres required to cover the curve, at least one
					// span for a segment shorter than one step:
					int spheresRequired = Math.Max(1, (int)(workingCurve.GetLength()/(radius*2-overlapping)));
				
					// Then, the t values of the division points are taken by count
					double[] parameters = workingCurve.DivideByCount(spheresRequired, true);
				
					// The distance between the first division points is taken, and if it's bigger than the
					// sphere radius, we add 1 to the number of spheres required and we take the division
					// points again (a closed segment of one span has a single point, and keeps it)
					if(parameters.Length > 1 && (workingCurve.PointAt(parameters[0]) - workingCurve.PointAt(parameters[1])).Length > radius)
					{
						// Example: length 10, radius 0.5, overlap 0.2 gives (int)(10/0.8) = 12
						// spans; adjacent points then lie about 0.83 apart, more than the radius,
						// so the segment is divided again into 13 spans.
						parameters = workingCurve.DivideByCount(spheresRequired+1, true);
					}
				
					foreach(double parameter in parameters)
					{
						// And we finally save the wordPlanePoint for the current parameter
						Point3d worldPlanePoint = workingCurve.PointAt(parameter);
						// Only exactly equal points are dropped, which removes the repeated point
						// where one segment ends and the next begins, so no two spheres share a
						// centre.
						if (!points.Contains(worldPlanePoint))
						{
							points.Add(worldPlanePoint);
						}
					}
				}
			
			// Once we got the division points, we create new breps (spheres) and return them
			List<Brep> spheres = new List<Brep>();
			foreach(Point3d point in points)
			{
				spheres.Add(new Sphere(point, radius).ToBrep());
			}
			return spheres;
		}
		
		/// <summary>
		/// Transformation required to all IEvsaVanObject
		/// </summary>
		public void RGTransform(Transform transform)
		{
			// Do nothing
		}

		/// <summary>
		/// Duplicate source MillGrainObject
		/// </summary>
		public IEvsaVanObject RGDuplicate()
		{
			Curve c = _curve.DuplicateCurve();
			Brep b = BrepGeometry.DuplicateBrep();

			MillGrainObject obj = new MillGrainObject
				(
				Guid.Empty,
				c,
				_sphereRadius,
				_overlappingDist,
				_adjust,
				b
				);
			return obj;
		}

		/// <summary>
		/// Duplicate source MillGrainObject with a transformation matrix
		/// </summary>
		public IEvsaVanObject RGDuplicate(Transform trans)
		{
			Curve c = _curve.DuplicateCurve();
			// Curve and brep get the same transform so the copy's curve still runs through its
			// spheres.
			c.Transform(trans);
			Brep b = BrepGeometry.DuplicateBrep();
			b.Transform(trans);

			MillGrainObject obj = new MillGrainObject
				(
				Guid.Empty,
				c,
				_sphereRadius,
				_overlappingDist,
				_adjust,
				b
				);
			return obj;
		}

		/// <summary>
		/// Returns the IEvsaVanObject type.
		/// </summary>
		public EvsaVanObjectTypes GetRGType()
		{
			return EvsaVanObjectTypes.Millgrain;
		}
	}
}
