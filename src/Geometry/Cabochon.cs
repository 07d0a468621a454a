/*
 * Builds a cabochon gem as a Rhino Brep from a shape kind and a parameter set, and places it on a
 * construction plane. Setting the kind, the parameters or the plane through SetPlane calls Update.
 * Update picks one of three builders, and that builder makes the solid in world XY. Update then
 * moves a newly built solid onto Plane and copies the parameters' outline curve into Curve. Each
 * builder shapes a unit crown, adds an optional girdle band and a bottom, and stretches the result
 * to X by Y. It then cuts the solid at z = 0 to store the girdle outline back into the shared
 * parameter object. The two Duplicate methods copy the state field by field without rebuilding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino;
using Rhino.Geometry;

namespace EvroTra.Geometry
{
    /// <summary>
    /// Holds the built solid together with the inputs that made it; every rebuild starts again from
    /// the inputs, never from the previous solid.
    /// </summary>
    [Serializable]
    public class Cabochon
    {
        /// <summary>
        /// Oval and Round both go through UpdateRound, and the X and Y stretch at the end of that
        /// builder makes the outline elliptical when X differs from Y.
        /// </summary>
        public enum CabochonType
        {
            Oval = 0,
            Round = 1,
            Square = 2,
            Navette = 3
        }

        #region Fields

        /// <summary>
        /// Result of the last successful build, already moved onto Plane. When a builder returns
        /// early it keeps the previous solid, so a failed rebuild leaves the older geometry in
        /// place.
        /// </summary>
        Brep _brep;
        /// <summary>
        /// The setter stores the caller's instance itself, and ExtractCurve later writes the
        /// outline into its Curve property, so the caller sees that change.
        /// </summary>
        CabochonPamaters _parameters;
        CabochonType _tipus;

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves every field at its default without building; the Duplicate methods rely on this
        /// and then fill the private fields directly.
        /// </summary>
        public Cabochon()
        { }

        /// <summary>
        /// Builds at once with a fresh default parameter set.
        /// </summary>
        public Cabochon(CabochonType tipus) : this(tipus, new CabochonPamaters())
        { }

        /// <summary>
        /// Tipus is set first, so its Update runs while _parameters is still null and every builder
        /// returns at once; the real build happens when Parameters is assigned.
        /// </summary>
        public Cabochon(CabochonType tipus, CabochonPamaters parameters)
        {
            Tipus = tipus;
            Parameters = parameters;
        }

        #endregion

        #region Properites

        public CabochonType Tipus
        {
            get { return _tipus; }
            // Any assignment rebuilds the solid, even when the value is unchanged.
            set
            {
                _tipus = value;
                Update();
            }
        }

        public CabochonPamaters Parameters
        {
            get { return _parameters; }
            // Assigning null skips building but keeps the previous solid; Update still resets the
            // plane and leaves Curve as it was.
            set
            {
                _parameters = value;
                Update();
            }
        }

        /// <summary>
        /// Assigning this directly does not move the existing solid; only SetPlane, or the next
        /// rebuild, places geometry on the new plane.
        /// </summary>
        public Plane Plane { get; set; }

        /// <summary>
        /// World copy of the parameters' outline curve, refreshed by each Update; the parameter
        /// object keeps the curve in world XY.
        /// </summary>
        public Curve Curve { get; set; }

        /// <summary>
        /// The setter swaps the solid without any rebuild or placement.
        /// </summary>
        public Brep Brep
        {
            get { return _brep; }
            set { _brep = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Stores a copy of the plane and rebuilds, so the solid is made again in world XY and then
        /// mapped onto this plane.
        /// </summary>
        public void SetPlane(Plane p)
        {
            Plane = new Plane(p);
            Update();
        }

        /// <summary>
        /// Copies by hand without calling Update, so the copy keeps the exact solid instead of
        /// regenerating it; the Curve property is not copied.
        /// </summary>
        public Cabochon Duplicate()
        {
            var nCaboc = new Cabochon();
            nCaboc._brep = _brep.DuplicateBrep();
            nCaboc._tipus = this._tipus;

            nCaboc._parameters = new CabochonPamaters
                {
                    BottomHeight = this._parameters.BottomHeight,
                    BottomAngle = this._parameters.BottomAngle,
                    GirdleHeight = this._parameters.GirdleHeight,
                    X = this._parameters.X,
                    Y = this._parameters.Y,
                    Z = this._parameters.Z
                };
            // The outline curve is duplicated so the two cabochons never share one curve object;
            // this line needs a non-null parameter curve.
            nCaboc._parameters.Curve = _parameters.Curve.DuplicateCurve();
            // Plane is a value type, so the copy is independent of this instance's plane.
            nCaboc.Plane = new Plane(Plane);

            return nCaboc;
        }

        /// <summary>
        /// Same field-by-field copy as Duplicate(), with t then applied to the solid, the outline
        /// curve and the plane, so all three stay in step.
        /// </summary>
        public Cabochon Duplicate(Transform t)
        {
            var nCaboc = new Cabochon();
            nCaboc._brep = _brep.DuplicateBrep();
            // The solid is duplicated before the transform so the original stays where it is.
            nCaboc._brep.Transform(t);
            nCaboc._tipus = this._tipus;

            nCaboc._parameters = new CabochonPamaters
            {
                BottomHeight = this._parameters.BottomHeight,
                BottomAngle = this._parameters.BottomAngle,
                GirdleHeight = this._parameters.GirdleHeight,
                X = this._parameters.X,
                Y = this._parameters.Y,
                Z = this._parameters.Z
            };
            nCaboc._parameters.Curve = _parameters.Curve.DuplicateCurve();
            // Transforming the parameter curve moves the copy's stored outline away from world XY,
            // unlike the outline that a rebuild would write.
            nCaboc._parameters.Curve.Transform(t);
            var plane = new Plane(Plane);
            // Transforming a copy of the plane keeps the source plane untouched.
            plane.Transform(t);
            nCaboc.Plane = plane;
            return nCaboc;
        }


        /// <summary>
        /// Rebuilds in world XY through the builder for the current kind, then places the new solid
        /// on Plane and refreshes Curve. Any enum value outside the four cases builds nothing and
        /// keeps the old solid.
        /// </summary>
        private void Update()
        {
            // The old reference is kept so a builder that failed, and so handed back the same
            // object, can be told apart from a fresh build.
            var previousBrep = _brep;
            switch (_tipus)
            {
                case CabochonType.Round:
                    UpdateRound(ref _brep);
                    break;
                // Oval shares the round builder; the final X/2, Y/2 scale inside it turns the unit
                // circle into an ellipse when X differs from Y.
                case CabochonType.Oval:
                    UpdateRound(ref _brep);
                    break;
                case CabochonType.Square:
                    UpdateSquare(ref _brep);
                    break;
                case CabochonType.Navette:
                    UpdateNavette(ref _brep);
                    break;
            }

            // A placement happens only for a valid plane that differs from world XY; a plane that
            // is unset, world XY or invalid is replaced by world XY.
            if (Plane != Plane.Unset && Plane != Plane.WorldXY && Plane.IsValid)
            {
                // An unchanged reference means the builder failed and the old solid is already
                // placed, so mapping it again would move it twice.
                if (_brep != null && !ReferenceEquals(_brep, previousBrep))
                    _brep.Transform(Rhino.Geometry.Transform.PlaneToPlane(Plane.WorldXY, Plane));
            }
            else
            {
                Plane = Plane.WorldXY;
            }
            // Even without a new solid the curve is recopied, so Curve follows the current plane
            // whenever a stored outline exists.
            if (_parameters != null && _parameters.Curve != null)
            {
                Curve = _parameters.Curve.DuplicateCurve();
                Curve.Transform(Rhino.Geometry.Transform.PlaneToPlane(Plane.WorldXY, Plane));
            }
        }

        /// <summary>
        /// Round and oval builder. It revolves a half circle into a unit crown of height Z minus
        /// GirdleHeight, adds a cylinder band for the girdle, and adds either a mirrored dome or a
        /// tapered loft as the bottom. It then scales by X/2 and Y/2 in plan. The result goes back
        /// through brepToChange only when every step succeeds.
        /// </summary>
        private void UpdateRound(ref Brep brepToChange)
        {
            if (_parameters == null) return;
            Brep outBrep;
            // Crown height is what remains after the girdle. For example, Z = 3 with GirdleHeight
            // = 0.5 gives a crown of 2.5.
            var z = _parameters.Z - _parameters.GirdleHeight;
            // The half of the unit circle from angle π/2 to 3π/2 runs from (0,1) through (-1,0) to
            // (0,-1), so its ends lie on the Y axis.
            var arcCurve = new ArcCurve(new Arc(new Circle(Plane.WorldXY, 1), new Interval(Math.PI / 2, 3 * Math.PI / 2)));

            // Revolving half a turn about the Y axis sweeps that half circle into a unit
            // hemisphere whose rim is the unit circle in world XY.
            var revSurface = RevSurface.Create(arcCurve, new Line(Point3d.Origin, new Point3d(Point3d.Origin.X, 1, Point3d.Origin.Z)), 0, Math.PI);
            if (revSurface == null) return;
            var surface = revSurface.ToNurbsSurface();

            // Stretches the unit-high dome to crown height z in Z only, so the base circle keeps
            // radius 1 until the final plan scale.
            var scaling = Rhino.Geometry.Transform.Scale(Plane.WorldXY, 1, 1, z);

            surface.Transform(scaling);

            outBrep = surface.ToBrep();
            if (outBrep == null) return;

            // Add girdle c en z > 0
            if (_parameters.GirdleHeight > 0)
            {
                // The crown is raised by the girdle height to sit on the band. With Z = 3 and
                // GirdleHeight = 0.5 the band covers 0 to 0.5 and the crown rises from 0.5 to 3,
                // so the top is at Z.
                outBrep.Translate(0, 0, _parameters.GirdleHeight);

                // The band is a unit-radius cylinder from z = 0 up to GirdleHeight, matching the
                // dome's rim before the plan scale.
                var girdleCurve = new Circle(Plane.WorldXY, 1);
                var girdleSurface = Surface.CreateExtrusion(
                    girdleCurve.ToNurbsCurve(),
                    Vector3d.ZAxis * _parameters.GirdleHeight);
                var girdleBrep = girdleSurface.ToBrep();
                var joinBreps = new List<Brep> { outBrep };
                if (girdleBrep != null)
                    joinBreps.Add(girdleBrep);

                var brepJoin = Brep.JoinBreps(joinBreps, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                // Joining must give exactly one piece; otherwise the build stops and the previous
                // solid stays.
                if (brepJoin == null || brepJoin.Length != 1) return;

                outBrep = brepJoin[0];
            }



            // setting bottom
            if (Math.Abs(_parameters.BottomHeight - 0) > Double.Epsilon)
            {
                // A non-zero BottomAngle gives a straight tapered bottom built by lofting; a zero
                // angle gives a mirrored dome instead.
                if (Math.Abs(_parameters.BottomAngle - 0) > Double.Epsilon)
                {
                    // c asimetric. Per corbar la cantonada
                    var asimmetricCurve = arcCurve.ToNurbsCurve();

                    // The taper's horizontal offset is height times the tangent of the angle in
                    // degrees. BottomHeight = 1 and BottomAngle = 45 give an offset of -1.
                    var offset = -_parameters.BottomHeight * Math.Tan(RhinoMath.ToRadians((_parameters.BottomAngle)));

                    // make ellipse
                    var curveToLift = asimmetricCurve.DuplicateCurve();
                    // The half circle is scaled to half-axes X/2 and Y/2 here, because this bottom
                    // is built at final size rather than unit size.
                    var scale = Rhino.Geometry.Transform.Scale(Plane.WorldXY, _parameters.X / 2, _parameters.Y / 2, 1);

                    curveToLift.Transform(scale);
                    var vmirror = curveToLift.DuplicateCurve();
                    // Mirroring in the YZ plane supplies the other half, so the two halves join
                    // into one closed outline X wide and Y deep.
                    vmirror.Transform(Rhino.Geometry.Transform.Mirror(Plane.WorldYZ));
                    var joinCurves = new List<Curve>(new[] { curveToLift, vmirror });

                    var a = Curve.JoinCurves(joinCurves);
                    Curve wholeCurve;
                    if (a != null && a.Length == 1)
                        wholeCurve = a[0];
                    else
                        return;

                    // corb visible
                    var curves = wholeCurve.Offset(Plane.WorldXY, offset, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance, CurveOffsetCornerStyle.Smooth);
                    if (curves == null || curves.Length != 1) return;

                    var hiddenCurve = curves[0];
                    // The offset outline drops by BottomHeight to become the lower edge of the
                    // taper.
                    hiddenCurve.Translate(0, 0, -_parameters.BottomHeight);
                    var hiddenSurface = revSurface.ToNurbsSurface();
                    hiddenSurface.Transform(
                        Rhino.Geometry.Transform.Rotation(Math.PI, Vector3d.YAxis,
                                                          Plane.WorldXY.Origin));
                    // A straight loft between the outline at z = 0 and the offset one below forms
                    // the sloping side; the planar caps added next close it into a solid.
                    var loft = Brep.CreateFromLoft(new List<Curve>() { wholeCurve, hiddenCurve },
                        Point3d.Unset, Point3d.Unset, LoftType.Straight, false);

                    if (loft == null || loft.Length != 1) return;
                    var bottomSurface = loft[0];
                    bottomSurface = bottomSurface.CapPlanarHoles(RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);

                    var lScale = Rhino.Geometry.Transform.Scale(Plane.WorldXY, _parameters.X / 2, _parameters.Y / 2, 1);
                    if (!lScale.IsValid) return;
                    // Only the crown still needs the plan scale here, since the bottom outline was
                    // already built at X by Y.
                    outBrep.Transform(lScale);
                    // brepToChange gets the capped crown before the union. If the union fails
                    // after that, the capped crown alone stays as the result.
                    brepToChange = outBrep.CapPlanarHoles(RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);

                    if (brepToChange == null) return;

                    var joinBrep = new List<Brep>();

                    // Both solids are turned to face outward before the boolean union, which works
                    // on closed solids.
                    if (brepToChange.SolidOrientation == BrepSolidOrientation.Inward) brepToChange.Flip();
                    if (bottomSurface.SolidOrientation == BrepSolidOrientation.Inward) bottomSurface.Flip();
                    joinBrep.Add(brepToChange);
                    joinBrep.Add(bottomSurface);

                    // The union has to yield exactly one solid; otherwise the capped crown from
                    // the earlier step is what remains.
                    var completeBrep = Brep.CreateBooleanUnion(joinBrep, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                    if (completeBrep == null || completeBrep.Length != 1) return;
                    brepToChange = completeBrep[0].DuplicateBrep();
                    ExtractCurve(brepToChange);

                    // Returns here because the plan scale at the end of the method was already
                    // applied in this branch.
                    return;
                }
                // For a zero angle the unit hemisphere is turned half a turn about Y to hang below
                // z = 0, then stretched in Z so its depth equals BottomHeight.
                var surface23 = revSurface.ToNurbsSurface();
                surface23.Transform(Rhino.Geometry.Transform.Rotation(Math.PI, Vector3d.YAxis, Plane.WorldXY.Origin));
                surface23.Transform(Rhino.Geometry.Transform.Scale(Plane.WorldXY, 1, 1, _parameters.BottomHeight));
                var joinBreps2 = new List<Brep> { outBrep, surface23.ToBrep() };
                // The dome shares the unit circle at z = 0 with the band or crown rim, so the two
                // can be joined directly into one closed Brep.
                var breps = Brep.JoinBreps(joinBreps2, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                if (breps == null || breps.Length != 1)
                    return;
                outBrep = breps[0];
            }
            else
                outBrep = outBrep.CapPlanarHoles(RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);

            // A single plan scale sizes the crown, band and dome bottom together. For example, X =
            // 8 and Y = 6 scale the unit circle to half-axes 4 and 3.
            var fixScale = Rhino.Geometry.Transform.Scale(Plane.WorldXY, _parameters.X / 2, _parameters.Y / 2, 1);
            if (!fixScale.IsValid) return;
            if (outBrep == null) return;
            outBrep.Transform(fixScale);

            // Without a girdle or a bottom the capped crown alone is the result.
            brepToChange = outBrep;
            ExtractCurve(brepToChange);
        }

        /// <summary>
        /// Cuts the finished solid with the world XY plane at tolerance 0.1 and joins the pieces.
        /// When exactly one loop results, it is stored as Parameters.Curve; any other count leaves
        /// the stored curve unchanged.
        /// </summary>
        private void ExtractCurve(Brep brepToChange)
        {
            Point3d[] f;
            Curve[] crossSections;
            // The cut at z = 0 falls where the crown or girdle meets the bottom, so it traces the
            // stone's outline.
            Rhino.Geometry.Intersect.Intersection.BrepPlane(brepToChange, Plane.WorldXY, 0.1, out crossSections, out f);
            var joinCurves = Rhino.Geometry.Curve.JoinCurves(crossSections);
            if (joinCurves == null) return;
            if (joinCurves.Length == 1)
            {
                var cur = joinCurves[0].DuplicateCurve().ToNurbsCurve();
                double t;
                // The point (4·X, 0, 0) lies well out along +X, so the seam moves to the outline's
                // +X extreme. For X = 8 it is (32, 0, 0).
                cur.ClosestPoint(new Point3d(Parameters.X * 4, 0, 0), out t);
                cur.ChangeClosedCurveSeam(t);
                // With a zero angle the loop is reversed, so the stored outline direction depends
                // on which bottom style built the solid.
                if (Parameters.BottomAngle == 0)
                    cur.Reverse();
                // This writes into the shared parameter object; Update then copies it into Curve
                // on the placement plane.
                Parameters.Curve = cur;
            }
        }

        /// <summary>
        /// Navette builder. It follows the same steps as the round one, but uses a circular arc
        /// through (0, 0.5), (-0.2, 0) and (0, -0.5) as the profile. It sizes each stage from
        /// measured bounding boxes rather than from known unit sizes.
        /// </summary>
        private void UpdateNavette(ref Brep brepToChange)
        {
            if (_parameters == null) return;
            Brep outBrep;

            // Crown height again equals Z minus GirdleHeight.
            var z = _parameters.Z - _parameters.GirdleHeight;
            // The circle passes through three points, and the two on the Y axis become the ends of
            // the profile arc.
            var c = new Circle(new Point3d(0, 0.5, 0), new Point3d(-0.2, 0, 0), new Point3d(0, -0.5, 0));

            double x, y;

            var circle = c.ToNurbsCurve();
            // The curve parameters of the two Y-axis points become the limits used to trim the
            // circle down to one arc.
            circle.ClosestPoint(new Point3d(0, 0.5, 0), out x);
            circle.ClosestPoint(new Point3d(0, -0.5, 0), out y);
            var c1 = circle.Trim(x, y);

            // Revolving that arc half a turn about the Y axis gives the crown, whose height is not
            // known in advance.
            var revSurface = RevSurface.Create(c1, new Line(Point3d.Origin, new Point3d(Point3d.Origin.X, 1, Point3d.Origin.Z)), 0, Math.PI);
            var surface = revSurface.ToNurbsSurface();
            if (surface == null) return;
            var bbox = surface.GetBoundingBox(true);
            // The crown is scaled by z over its measured height. A measured height of 0.2 with z =
            // 2 gives a factor of 10.
            var scale = Rhino.Geometry.Transform.Scale(Plane.WorldXY, 1, 1, z / (bbox.Max.Z - bbox.Min.Z));
            surface.Transform(scale);

            outBrep = surface.ToBrep();

            Curve wholeCurve = null;
            var translatedCurve = c1.DuplicateCurve().ToNurbsCurve();
            // Mirroring the arc across the plane through the origin with normal X gives the other
            // side, and joining the two gives the pointed closed outline.
            var mirror = Rhino.Geometry.Transform.Mirror(Plane.WorldXY.Origin, new Vector3d(1, 0, 0));
            translatedCurve.Transform(mirror);

            var joinCurves = new List<Curve>(new[] { c1, translatedCurve });
            var a = Curve.JoinCurves(joinCurves);
            if (a != null && a.Length != 1)
                return;
            wholeCurve = a[0].DuplicateCurve();

            // Add girdle c en z > 0
            if (Math.Abs(_parameters.GirdleHeight - 0) > double.Epsilon)
            {
                // Unlike the round and square builders, this check also lets a negative
                // GirdleHeight build a band.
                outBrep.Translate(0, 0, _parameters.GirdleHeight);

                var girdleCurve = c1.DuplicateCurve().ToNurbsCurve();
                // The band uses the same closed pointed outline, and wholeCurve follows it so that
                // the taper below starts from it.
                girdleCurve.Transform(Rhino.Geometry.Transform.Mirror(new Plane(
                                           Point3d.Origin,
                                           new Vector3d(1, 0, 0))));
                var joinCurvesGirdle = new List<Curve>(new[] { c1, girdleCurve });
                var joinGirdle = Curve.JoinCurves(joinCurvesGirdle);
                if (joinGirdle != null && joinGirdle.Length != 1)
                    return;
                if (joinGirdle != null)
                {
                    // With a band, wholeCurve is replaced by the joined band outline, which has
                    // the same shape as before.
                    wholeCurve = joinGirdle[0].DuplicateCurve();
                    var girdleSurface = Surface.CreateExtrusion(
                        joinGirdle[0],
                        Vector3d.ZAxis * _parameters.GirdleHeight);
                    var joinBreps = new List<Brep> { outBrep };
                    joinBreps.Add(girdleSurface.ToBrep());

                    // change Brep for the new one.
                    var brepJoin = Brep.JoinBreps(joinBreps, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                    if (brepJoin == null || brepJoin.Length != 1) return;
                    outBrep = brepJoin[0];
                }
            }

            // setting bottom
            if (Math.Abs(_parameters.BottomHeight - 0) > double.Epsilon)
            {
                if (Math.Abs(_parameters.BottomAngle - 0) > double.Epsilon)
                {
                    // The crown, with its band if any, is measured and scaled so its plan size
                    // becomes exactly X by Y before the bottom is added.
                    bbox = outBrep.GetBoundingBox(true);
                    var x2 = bbox.Max.X - bbox.Min.X;
                    var y2 = bbox.Max.Y - bbox.Min.Y;
                    // x2 and y2 are the measured widths. A width of 0.4 with X = 8 gives a factor
                    // of 20 in X.
                    var scale3 = Rhino.Geometry.Transform.Scale(Plane.WorldXY, _parameters.X / x2, _parameters.Y / y2, 1);
                    if (!scale3.IsValid)
                        return;
                    outBrep.Transform(scale3);

                    // hidden edge
                    if (wholeCurve == null) return;
                    var asimmetricCurve = wholeCurve.ToNurbsCurve();

                    // Offset
                    var offset = -_parameters.BottomHeight * Math.Tan(RhinoMath.ToRadians((_parameters.BottomAngle)));

                    var curveToLift = asimmetricCurve.DuplicateCurve();
                    var bbox2 = curveToLift.GetBoundingBox(true);
                    x2 = bbox2.Max.X - bbox2.Min.X;
                    y2 = bbox2.Max.Y - bbox2.Min.Y;

                    // The outline is scaled separately by its own measured box, so its size
                    // matches the crown footprint.
                    var scale4 = Rhino.Geometry.Transform.Scale(Plane.WorldXY, _parameters.X / x2, _parameters.Y / y2, 1);
                    curveToLift.Transform(scale4);

                    // As in the round builder, the offset is minus BottomHeight times the tangent
                    // of the angle.
                    var curves = curveToLift.Offset(Plane.WorldXY, offset, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance, CurveOffsetCornerStyle.Smooth);
                    if (curves == null || curves.Length != 1) return;

                    var hiddenCurve = curves[0];
                    // Lowering the offset outline by BottomHeight sets the depth of the tapered
                    // bottom.
                    hiddenCurve.Translate(0, 0, -_parameters.BottomHeight);

                    var loft = Brep.CreateFromLoft(new List<Curve>() { curveToLift, hiddenCurve },
                        Point3d.Unset, Point3d.Unset, LoftType.Straight, false);

                    if (loft == null || loft.Length != 1) return;
                    var bottomSurface = loft[0] as Brep;
                    bottomSurface = bottomSurface.CapPlanarHoles(RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                    // As in the round builder, the capped crown is stored before the union and
                    // remains the result if the union fails.
                    brepToChange = outBrep.CapPlanarHoles(RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);

                    var joinBrep = new List<Brep>();

                    if (brepToChange.SolidOrientation == BrepSolidOrientation.Inward) brepToChange.Flip();
                    if (bottomSurface.SolidOrientation == BrepSolidOrientation.Inward) bottomSurface.Flip();
                    joinBrep.Add(brepToChange);
                    joinBrep.Add(bottomSurface);
                    var completeBrep = Brep.CreateBooleanUnion(joinBrep, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);


                    if (completeBrep == null || completeBrep.Length != 1) return;
                    brepToChange = completeBrep[0].DuplicateBrep();
                    // Returns early because the crown was already scaled to X by Y in this branch.
                    ExtractCurve(brepToChange);

                    return;
                }

                // Hidden Path
                var nsurface23 = revSurface.ToNurbsSurface();
                // A copy of the crown surface turned half a turn about Y becomes the bottom dome.
                nsurface23.Transform(Rhino.Geometry.Transform.Rotation(Math.PI, Vector3d.YAxis, Plane.WorldXY.Origin));
                bbox = nsurface23.GetBoundingBox(true);
                // The dome's depth is set to BottomHeight by dividing by its measured height.
                nsurface23.Transform(Rhino.Geometry.Transform.Scale(Plane.WorldXY, 1, 1, _parameters.BottomHeight / (bbox.Max.Z - bbox.Min.Z)));
                var joinBreps2 = new List<Brep> { outBrep, nsurface23.ToBrep() };
                var breps = Brep.JoinBreps(joinBreps2, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                if (breps == null || breps.Length != 1)
                    return;
                outBrep = breps[0];
            }
            else
                outBrep = outBrep.CapPlanarHoles(RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);

            // The final size comes from the joined solid's own box, so it ends exactly X wide and
            // Y deep.
            bbox = outBrep.GetBoundingBox(true);
            var x1 = bbox.Max.X - bbox.Min.X;
            var y1 = bbox.Max.Y - bbox.Min.Y;
            var fixScale = Rhino.Geometry.Transform.Scale(Plane.WorldXY, _parameters.X / x1, _parameters.Y / y1, 1);
            if (!fixScale.IsValid) return;
            outBrep.Transform(fixScale);
            brepToChange = outBrep;

            ExtractCurve(brepToChange);
        }

        /// <summary>
        /// Square builder. Its profile is a control-point curve with eleven fixed points, and
        /// mirroring that curve gives the rounded-square outline. The steps follow the navette
        /// builder, but the offset sign differs, and some sizes come from boxes measured earlier
        /// rather than from the solid itself.
        /// </summary>
        private void UpdateSquare(ref Brep brepToChange)
        {
            if (_parameters == null) return;
            Brep outBrep;

            // Crown height is again Z minus GirdleHeight.
            var z = _parameters.Z - _parameters.GirdleHeight;
            Point3d ppal1 = new Point3d(0, -5, 0);
            Point3d ppal2 = new Point3d(-0.6988, -5, 0);
            Point3d ppal3 = new Point3d(-2.022, -5, 0);
            Point3d ppal4 = new Point3d(-4.163, -4.161, 0);
            Point3d ppal5 = new Point3d(-4.810, -2.032, 0);
            Point3d ppal6 = new Point3d(-5.095, 0, 0);
            Point3d ppal7 = new Point3d(-4.810, 2.032, 0);
            Point3d ppal8 = new Point3d(-4.163, 4.161, 0);
            Point3d ppal9 = new Point3d(-2.022, 5, 0);
            Point3d ppal10 = new Point3d(-0.6988, 5.005, 0);
            Point3d ppal11 = new Point3d(0, 5, 0);
            // A control-point curve through these points forms one half of the outline, running
            // from (0,-5) to (0,5) on the negative-X side.
            var c = Curve.CreateControlPointCurve(new List<Point3d>() { ppal1, ppal2, ppal3, ppal4, ppal5, ppal6, ppal7, ppal8, ppal9, ppal10, ppal11 });

            // ppal axis of rotation
            var revSurface = RevSurface.Create(c, new Line(Point3d.Origin, new Point3d(Point3d.Origin.X, 1, Point3d.Origin.Z)), 0, Math.PI);
            // The revolved surface is measured before scaling so that its height can be set to z.
            var surface = revSurface.ToNurbsSurface();
            if (surface == null) return;
            var bbox = surface.GetBoundingBox(true);
            // Crown height becomes z. A measured height of 5 with z = 3 gives a factor of 0.6.
            var scaling = Rhino.Geometry.Transform.Scale(Plane.WorldXY, 1, 1, z / (bbox.Max.Z - bbox.Min.Z));
            surface.Transform(scaling);

            outBrep = surface.ToBrep();


            // Add girdle c en z > 0
            if (_parameters.GirdleHeight > 0)
            {
                outBrep.Translate(0, 0, _parameters.GirdleHeight);

                var girdleCurve = c.DuplicateCurve().ToNurbsCurve();
                // Mirroring across the plane through the origin with normal X completes the closed
                // outline used for the band.
                girdleCurve.Transform(Rhino.Geometry.Transform.Mirror(Plane.WorldXY.Origin, new Vector3d(1, 0, 0)));
                var joinCurvesGirdle = new List<Curve>(new[] { c, girdleCurve });
                var joinGirdle = Curve.JoinCurves(joinCurvesGirdle);
                if (joinGirdle != null && joinGirdle.Length != 1)
                    return;
                if (joinGirdle != null)
                {
                    var girdleSurface = Surface.CreateExtrusion(
                        joinGirdle[0],
                        Vector3d.ZAxis * _parameters.GirdleHeight);
                    var joinBreps = new List<Brep> { outBrep };
                    joinBreps.Add(girdleSurface.ToBrep());

                    // change Brep for the new one.
                    var brepJoin = Brep.JoinBreps(joinBreps, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                    if (brepJoin == null || brepJoin.Length != 1) return;
                    outBrep = brepJoin[0];
                }
            }

            // setting bottom
            if (Math.Abs(_parameters.BottomHeight - 0) > double.Epsilon)
            {
                if (Math.Abs(_parameters.BottomAngle - 0) > double.Epsilon)
                {
                    // bbox here is still the crown surface's box from before the band was added,
                    // so the scale uses the crown's plan size.
                    var x2 = bbox.Max.X - bbox.Min.X;
                    var y2 = bbox.Max.Y - bbox.Min.Y;
                    var scale3 = Rhino.Geometry.Transform.Scale(Plane.WorldXY, _parameters.X / x2, _parameters.Y / y2, 1);
                    if (!scale3.IsValid)
                        return;
                    outBrep.Transform(scale3);

                    // aristilla visible
                    var asimmetricCurve = c.ToNurbsCurve();

                    // Offset
                    var offset = _parameters.BottomHeight * Math.Tan(RhinoMath.ToRadians((_parameters.BottomAngle)));

                    // Unlike the round and navette builders, the offset computed above has no
                    // minus sign.
                    var translatedCurve = c.ToNurbsCurve();
                    translatedCurve.Transform(Rhino.Geometry.Transform.Mirror(Plane.WorldYZ));

                    // The profile and its mirror in the YZ plane are joined into the closed
                    // outline that becomes the top edge of the taper.
                    var joinCurves = new List<Curve>(new[] { asimmetricCurve, translatedCurve });
                    var r = Curve.JoinCurves(joinCurves);
                    Curve brepEdgeVisible;
                    if (r != null && r.Length == 1)
                        brepEdgeVisible = r[0];
                    else
                        return;

                    // make ellipse
                    var curveToLift = brepEdgeVisible.DuplicateCurve();
                    var bbox2 = curveToLift.GetBoundingBox(true);
                    x2 = bbox2.Max.X - bbox2.Min.X;
                    y2 = bbox2.Max.Y - bbox2.Min.Y;

                    // The outline is scaled to X by Y using its own box, which makes it match the
                    // scaled crown footprint.
                    var scale4 = Rhino.Geometry.Transform.Scale(Plane.WorldXY, _parameters.X / x2, _parameters.Y / y2, 1);
                    curveToLift.Transform(scale4);

                    var curves = curveToLift.Offset(Plane.WorldXY, offset, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance, CurveOffsetCornerStyle.Smooth);
                    if (curves == null || curves.Length != 1) return;

                    var hiddenCurve = curves[0];
                    // The offset outline is lowered by BottomHeight to form the lower edge of the
                    // loft.
                    hiddenCurve.Translate(0, 0, -_parameters.BottomHeight);

                    var loft = Brep.CreateFromLoft(new List<Curve>() { curveToLift, hiddenCurve },
                        Point3d.Unset, Point3d.Unset, LoftType.Straight, false);

                    if (loft == null || loft.Length != 1) return;
                    var bottomSurface = loft[0];
                    bottomSurface = bottomSurface.CapPlanarHoles(RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                    brepToChange = outBrep.CapPlanarHoles(RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);

                    var joinBrep = new List<Brep>();

                    if (brepToChange.SolidOrientation == BrepSolidOrientation.Inward) brepToChange.Flip();
                    if (bottomSurface.SolidOrientation == BrepSolidOrientation.Inward) bottomSurface.Flip();
                    joinBrep.Add(brepToChange);
                    joinBrep.Add(bottomSurface);

                    var completeBrep = Brep.CreateBooleanUnion(joinBrep, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                    if (completeBrep == null || completeBrep.Length != 1) return;
                    brepToChange = completeBrep[0].DuplicateBrep();
                    ExtractCurve(brepToChange);

                    return;
                }

                // Hidden Path
                var directionAxis = new Line(new Point3d(0, 0, 0), new Point3d(0, -1, 0));
                // For the plain bottom the profile is revolved again, about an axis pointing along
                // -Y and from π to 0.
                var surface23 = RevSurface.Create(c, directionAxis, Math.PI, 0);
                var nsurface23 = surface23.ToNurbsSurface();
                // The half turn about Y puts this surface below z = 0, and the next scale sets its
                // depth to BottomHeight using its measured height.
                nsurface23.Transform(Rhino.Geometry.Transform.Rotation(Math.PI, Vector3d.YAxis, Plane.WorldXY.Origin));
                bbox = nsurface23.GetBoundingBox(true);
                nsurface23.Transform(Rhino.Geometry.Transform.Scale(Plane.WorldXY, 1, 1, _parameters.BottomHeight / (bbox.Max.Z - bbox.Min.Z)));
                var joinBreps2 = new List<Brep> { outBrep, nsurface23.ToBrep() };
                var breps = Brep.JoinBreps(joinBreps2, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                if (breps == null || breps.Length != 1)
                    return;
                outBrep = breps[0];
            }
            else
                outBrep = outBrep.CapPlanarHoles(RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);

            // x1 and y1 come from the last box measured, not from outBrep itself. That box belongs
            // to the crown surface, or to the bottom surface when the plain bottom was built.
            var x1 = bbox.Max.X - bbox.Min.X;
            var y1 = bbox.Max.Y - bbox.Min.Y;
            // If either measured width is zero the scale is invalid and the build stops, so the
            // previous solid is kept.
            var fixScale = Rhino.Geometry.Transform.Scale(Plane.WorldXY, _parameters.X / x1, _parameters.Y / y1, 1);
            if (!fixScale.IsValid) return;
            outBrep.Transform(fixScale);
            brepToChange = outBrep;
            ExtractCurve(brepToChange);
        }

        #endregion
    }
}
