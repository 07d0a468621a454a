/*
 * Builds a ring solid in two boolean steps and keeps it current. First, extrusions of the
 * SecondRing curve and of a circle of the set diameter give a band, with the circle solid
 * subtracted. Then the side curve is fitted, extruded and mirrored to cut both sides. The
 * constructor, the three setters and SecondRing's change event all rebuild, but only the event
 * path raises OnChange. The parameters object is held by reference, so that handler writes Top,
 * Lateral and Bottom into the caller's object.
 */
namespace EvroTra.Geometry
{
  using System;
  using System.Linq;
  using Rhino;
  using Rhino.Geometry;

  public class RingByCurve
  {
    SideCurve _sideCurve;

    SecondRing _secondRing;

    RingByCurveParameters _parameters;

    /// <summary>
    /// SecondRing gets its thicknesses before the handler is attached, so setting them cannot
    /// trigger the handler. Enable is set after subscribing, and the first solid is built last.
    /// </summary>
    public RingByCurve(SideCurve sideCurve, SecondRingProfile secondRingProfile, RingByCurveParameters param)
    {
      _sideCurve = sideCurve;
      _parameters = param;

      // **SECOND RING**:
      _secondRing = new SecondRing(_parameters.Diameter, secondRingProfile);
      this.SecondRing.Top = _parameters.Top;
      this.SecondRing.Mid = _parameters.Lateral;
      this.SecondRing.Bottom = _parameters.Bottom;
      // Mid maps back to Lateral, matching the forward mapping. The rebuild runs before notifying,
      // so listeners see the new BrepRing.
      this.SecondRing.OnChange += (s, e) =>
      {
        // Update params:
        _parameters.Top = this.SecondRing.Top;
        _parameters.Lateral = this.SecondRing.Mid;
        _parameters.Bottom = this.SecondRing.Bottom;

        // Update geometry:
        UpdateGeometry();

        if (OnChange != null)
          OnChange(this, null);
      };

      this.SecondRing.Enable = true;

      // Create first geometry:
      UpdateGeometry();
    }

    public Rhino.Geometry.Brep BrepRing { get; private set; }

    public SideCurve SideCurve
    {
      get
      {
        return _sideCurve;
      }

      set
      {
        _sideCurve = value;

        // Update geometry:
        UpdateGeometry();
      }
    }

    public SecondRingProfile SecondRingCurve
    {
      get
      {
        return this.SecondRing.SecondRingProfile;
      }

      set
      {
        this.SecondRing.SecondRingProfile = value;

        // Update geometry:
        UpdateGeometry();
      }
    }

    public string Region { get; set; }

    public string Size { get; set; }

    public event EventHandler OnChange;

    public RingByCurveParameters Parameters
    {
      get
      {
        return _parameters;
      }

      // Copies Diameter and the three thicknesses into SecondRing before rebuilding. This setter
      // does not itself raise OnChange.
      set
      {
        _parameters = value;

        // Update params:
        this.SecondRing.Top = _parameters.Top;
        this.SecondRing.Mid = _parameters.Lateral;
        this.SecondRing.Bottom = _parameters.Bottom;
        this.SecondRing.Diameter = _parameters.Diameter;

        // Update geometry:
        UpdateGeometry();
      }
    }

    public SecondRing SecondRing
    {
      get
      {
        return _secondRing;
      }
    }

    void UpdateGeometry()
    {
      // A zero or negative diameter skips the rebuild and keeps the previous solid.
      if (_parameters.Diameter < Double.Epsilon)
        return;

      // Both solids span twice the larger side width. For example, SideTop 50 and SideBottom 10
      // give an extrusion 100 long; shifting it back by 50 centres the circle solid on Y 0.
      double extrusionLengthHalfByWidth = Math.Max(_parameters.SideBottom, _parameters.SideTop);

      // Create outer hollow
      Circle extruCirc = new Circle(Plane.WorldZX, _parameters.Diameter / 2);
      Curve secondRing = this.SecondRing.CurveSecondRing;
      NurbsCurve extruCircCrv = extruCirc.ToNurbsCurve();
      Surface extruCircSrf = Surface.CreateExtrusion(extruCircCrv, Plane.WorldXY.YAxis * extrusionLengthHalfByWidth * 2);
      Brep extrudedCircle = extruCircSrf.ToBrep();
      // Uses the active document's tolerance. A failed cap returns null, which ends the rebuild.
      extrudedCircle = extrudedCircle.CapPlanarHoles(RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);

      if (extrudedCircle == null)
        return;

      if (extrudedCircle.SolidOrientation == BrepSolidOrientation.Inward)
        extrudedCircle.Flip();

      extrudedCircle.Translate(-Plane.WorldXY.YAxis * extrusionLengthHalfByWidth);

      // Create inner hollow
      Surface extruCrvSrf = Surface.CreateExtrusion(secondRing, Plane.WorldXY.YAxis * extrusionLengthHalfByWidth * 2);
      Brep extrudedCrv = extruCrvSrf.ToBrep();
      extrudedCrv = extrudedCrv.CapPlanarHoles(RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);

      if (extrudedCrv == null)
        return;

      if (extrudedCrv.SolidOrientation == BrepSolidOrientation.Inward)
        extrudedCrv.Flip();

      extrudedCrv.Translate(-Plane.WorldXY.YAxis * extrusionLengthHalfByWidth);

      // Result ring
      Brep[] result = Brep.CreateBooleanDifference(extrudedCrv, extrudedCircle, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
      if (result == null || result.Count() != 1)
        return;

      // Stored before the side cuts, so if those fail the uncut band remains.
      this.BrepRing = result[0];

      // Divide inferior and superior part:

      // Calcalate and perpendicular plane in gold ring middle
      BoundingBox BboxGold = this.BrepRing.GetBoundingBox(true);
      double lengthZ = Math.Abs(BboxGold.Min.Z - BboxGold.Max.Z) / 2;

      Point3d pointOnTop = new Point3d(BboxGold.Center);
      Point3d pointOnTopTop = new Point3d(BboxGold.Center);
      Point3d pointOnBottom = new Point3d(BboxGold.Center);
      Point3d pointOnBottomBottom = new Point3d(BboxGold.Center);

      // Calculate rotated profile direction
      pointOnTop.Transform(Transform.Translation(Plane.WorldXY.ZAxis * lengthZ));
      pointOnTopTop.Transform(Transform.Translation(Plane.WorldXY.ZAxis * lengthZ));
      pointOnBottom.Transform(Transform.Translation(-Plane.WorldXY.ZAxis * lengthZ));
      pointOnBottomBottom.Transform(Transform.Translation(-Plane.WorldXY.ZAxis * lengthZ));

      // For example, SideTop 50 puts pointOnTop 25 along Y at the top of the band, and SideBottom
      // 10 puts pointOnBottom 5 along Y at the bottom.
      pointOnTop.Transform(Transform.Translation(Plane.WorldXY.YAxis * _parameters.SideTop / 2));
      pointOnBottom.Transform(Transform.Translation(Plane.WorldXY.YAxis * _parameters.SideBottom / 2));

      // Align profile with plane **Move:
      Curve profileDupl = _sideCurve.Curve.DuplicateCurve();
      // Centres the profile and maps its XY plane onto YZ. Its former X now runs along world Y and
      // its former Y along world Z.
      profileDupl.Translate(Plane.WorldXY.Origin - profileDupl.GetBoundingBox(true).Center);
      profileDupl.Transform(Transform.PlaneToPlane(Plane.WorldXY, Plane.WorldYZ));

      // Scale profile with plane (plane transformation to scale 1D)
      var lengthSourceProfile = Math.Abs(profileDupl.GetBoundingBox(true).Max.Z - profileDupl.GetBoundingBox(true).Min.Z);
      var minLengthSourceProfile = 1 / lengthSourceProfile;
      profileDupl.Transform(Transform.Scale(Plane.WorldXY, 1, minLengthSourceProfile, minLengthSourceProfile));
      profileDupl.Translate(pointOnBottom - profileDupl.PointAtEnd);

      // Deformation to profile, rotating profile to point on superior side
      double angleProfile = (2 * Math.PI) - Vector3d.VectorAngle(profileDupl.PointAtStart - profileDupl.PointAtEnd, pointOnTop - profileDupl.PointAtEnd);
      profileDupl.Rotate(angleProfile, Plane.WorldXY.XAxis, profileDupl.PointAtEnd);

      // Deformation to profile, move rotation to RingByProfile plane of symmetry
      var deltaRotateProfileRotatePointExtrusion = profileDupl.PointAtStart - profileDupl.PointAtEnd;
      deltaRotateProfileRotatePointExtrusion.Unitize();
      Vector3d deltaRotateProfileMirrorRingByProfile = new Vector3d(Plane.WorldYZ.XAxis);
      double angleProfileToMove = Vector3d.VectorAngle(Plane.WorldYZ.YAxis, deltaRotateProfileRotatePointExtrusion, Plane.WorldYZ);
      deltaRotateProfileMirrorRingByProfile.Rotate(angleProfileToMove, Plane.WorldYZ.Normal);

      // Deformation to profile, create plane to deform it
      Plane profileDeformPlane = new Plane(profileDupl.PointAtEnd, deltaRotateProfileMirrorRingByProfile, deltaRotateProfileRotatePointExtrusion);

      // Deformation profile, scaling
      double vectorProfileV1 = profileDupl.PointAtStart.DistanceTo(profileDupl.PointAtEnd);
      double vectorProfileV2 = pointOnTop.DistanceTo(pointOnBottom);
      double profileZScale = vectorProfileV2 / vectorProfileV1;
      profileDupl.Transform(Transform.Scale(profileDeformPlane, profileZScale, profileZScale, 1));

      // Extrusion profile
      var lengthFinalProfileExtrusion = BboxGold.Max.X - BboxGold.Min.X;
      var lengthProfileExtrusion = Math.Abs(lengthFinalProfileExtrusion) * 1.1;
      Brep profileExtrusion = Surface.CreateExtrusion(profileDupl, Plane.WorldYZ.Normal * lengthProfileExtrusion).ToBrep();

      // Translation of profile to its symmetric position
      profileExtrusion.Translate(-Plane.WorldYZ.Normal * lengthProfileExtrusion / 2);
      profileExtrusion.Flip();

      // Duplicate profile
      Brep profileExtrusionDuplicated = profileExtrusion.DuplicateBrep();

      // Profile 2nd Symmetrical **Move to second symmetrical position
      profileExtrusionDuplicated.Transform(Transform.Mirror(Plane.WorldZX));
      profileExtrusionDuplicated.Flip();

      // Apply boolean
      Brep[] subtractParts = new Brep[] { this.BrepRing };
      // Subtracts both cutters in one call. A null result or several pieces leaves the uncut band.
      Brep[] result2 = Brep.CreateBooleanDifference(subtractParts, new Brep[] { profileExtrusion, profileExtrusionDuplicated }, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
      if (result2 == null)
        return;

      if (result2.Count() == 1)
        this.BrepRing = result2[0];
    }
  }
}
