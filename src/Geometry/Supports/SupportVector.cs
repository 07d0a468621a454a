/*
 * Builds a support for a mesh: a vertical stem and one slanted branch for each picked point,
 * stored as lofted Breps in Breps. GetSupport() runs an interactive point prompt. Every pick and
 * option change ends in GetSupport(bool), which rebuilds all Breps from the shared fields: base
 * point, picked points, diameters, per-branch vectors and thicknesses. While the prompt runs, the
 * dynamic-draw handler previews the branch under the cursor by adding it briefly and then undoing
 * the list growth. After the prompt ends, gumballs for the stem top, stem base and base position
 * are created, and their drag handlers write the dragged value into a field and rebuild, so
 * EnableGumballs needs GetSupport() to have run first.
 */
using System;
using System.Collections.Generic;
using Rhino.Geometry;
using Rhino;
using Rhino.Display;
using Rhino.Input.Custom;
using EvroTra.Gumballs;
using EvroTra.Load;
using Rhino.Input;

namespace EvroTra.Geometry.Supports
{
    /// <summary>
    /// The mesh given to the constructor is the surface that picks start constrained to, and its
    /// bounding box sets the stem height when no pick is above zero.
    /// </summary>
    public class SupportVector : Support
    {
        public SupportVector(Mesh mesh)
        {
            this.Mesh = mesh;
        }
        /// <summary>
        /// A value of zero counts as unset, and GetSupport() replaces it with the defaults 1, 2 and
        /// 3.
        /// </summary>
        double _TopDiameter = default(double);
        /// <summary>
        /// Used as the diameter of the stem's top circle, and together with the bottom diameter it
        /// caps the size of each branch root circle.
        /// </summary>
        double _BocksHeigth = default(double);
        double _BottomDiameter = default(double);
        /// <summary>
        /// Last cursor position seen by the preview; frames with the cursor within model tolerance
        /// of it skip the rebuild.
        /// </summary>
        Point3d _toPoint;
        /// <summary>
        /// One diameter per branch, in the same order as _basePoints; new entries start at
        /// _TopDiameter.
        /// </summary>
        List<double> thicknesses;
        /// <summary>
        /// Per branch, the root on the stem (Key) and the picked tip (Value), recorded when the
        /// branch is first built and reused so later rebuilds keep its direction.
        /// </summary>
        List<KeyValuePair<Point3d, Point3d>> allVectors;
        Point3d _TopPoint;
        Point3d _basePoint;
        /// <summary>
        /// When true, each branch tip gets a sphere slightly smaller than the branch end.
        /// </summary>
        bool offset;
        bool swap;
        /// <summary>
        /// Indexed like _basePoints, as are _gumballsVector, allVectors and thicknesses, because
        /// all four grow together in GetSupport(bool).
        /// </summary>
        List<Gumball1D> _gumballsThicknesses;
        List<Gumball1D> _gumballsVector;
        Gumball1D _gumballBock;
        Gumball1D _gumballRod;
        GumballOnPlane _gumballBase;
        public event EventHandler OnBottomDiameterChange;
        public double BottomDiameter { get { return _BottomDiameter; } }
        public Point3d BasePoint { get { return _basePoint; } }
        /// <summary>
        /// Points picked for branch tips; the highest Z among them sets the stem top.
        /// </summary>
        List<Point3d> _basePoints = new List<Point3d>();

        /// <summary>
        /// Dereferences the three single gumballs without a check, so it needs GetSupport() to have
        /// created them.
        /// </summary>
        public override void EnableGumballs(bool enable)
        {
            if (_gumballsThicknesses != null)
                foreach (var item in _gumballsThicknesses)
                    item.EnableGumball = enable;
            if (_gumballsVector != null)
                foreach (var item in _gumballsVector)
                    item.EnableGumball = enable;
            _gumballBock.EnableGumball = enable;
            _gumballRod.EnableGumball = enable;
            _gumballBase.EnableGumball = enable;

        }

        public bool GetSupport()
        {
            // default(double) is 0, so a zero value gets the default here, and an explicit 0
            // cannot be kept.
            if (_TopDiameter == default(double))
                _TopDiameter = 1;
            if (_BocksHeigth == default(double))
                _BocksHeigth = 2;
            if (BottomDiameter == default(double))
                _BottomDiameter = 3;

            GetPoint getPoint = new GetPoint();
            getPoint.SetCommandPrompt(B.Get_String(839)
                );
            getPoint.Constrain(Mesh, false);

            OptionDouble topDiameter = new OptionDouble(_TopDiameter);
            OptionDouble BocksHeigth = new OptionDouble(_BocksHeigth);
            OptionDouble bottomDiam = new OptionDouble(BottomDiameter);
            OptionToggle tglGenerateBawling = new OptionToggle(offset, B.Get_String(864), B.Get_String(881));

            // Attached once, so the preview rebuilds on each cursor move for the whole prompt.
            getPoint.DynamicDraw += new EventHandler<GetPointDrawEventArgs>(get_DynamicDraw);
            while (true)
            {
                // Options are cleared and added again on each pass, and the returned indices
                // identify which option the user chose below.
                getPoint.ClearCommandOptions();
                int reset_index = getPoint.AddOption(B.Get_String(12978));
                int topDiameter_index = getPoint.AddOptionDouble(B.Get_String(929), ref topDiameter);
                int bocksHeight_index = getPoint.AddOptionDouble(B.Get_String(12997), ref BocksHeigth);
                int bottomDiam_index = getPoint.AddOptionDouble(B.Get_String(936), ref bottomDiam);


                int manegeBawlingFlow_index = getPoint.AddOptionToggle(B.Get_String(983), ref tglGenerateBawling);
                int delV_index = getPoint.AddOption(B.Get_String(949));
                // From here on, picks may also fall off the mesh, unlike the constraint set before
                // the loop.
                getPoint.Constrain(Mesh, true);
                GetResult res = getPoint.Get();
                if (res == GetResult.Point)
                {
                    // The pick is kept and the support rebuilt, so the new branch's gumball,
                    // vector and thickness entries stay.
                    Point3d tmp = getPoint.Point();
                    this._basePoints.Add(tmp);
                    GetSupport(false);
                    RhinoDoc.ActiveDoc.Views.Redraw();
                }
                // Cancel, or Enter with nothing picked, ends the loop after one last rebuild.
                if (res == GetResult.Cancel || res == GetResult.Nothing)
                {
                    bool tmp = GetSupport(false);
                    RhinoDoc.ActiveDoc.Views.Redraw();
                    break;
                }
                else if (res == GetResult.Option)
                {
                    CommandLineOption res_option = getPoint.Option();
                    int res_op_index = res_option.Index;
                    if (res_op_index == delV_index)
                    {
                        // Removes the most recent pick; does nothing when no point has been
                        // picked.
                        if (this._basePoints.Count > 0)
                            this._basePoints.RemoveAt(this._basePoints.Count - 1);
                    }
                    // Both values are read when either option changes, since the option objects
                    // hold the current values.
                    if (res_op_index == bocksHeight_index || res_op_index == bottomDiam_index)
                    {
                        _BottomDiameter = bottomDiam.CurrentValue;
                        _BocksHeigth = BocksHeigth.CurrentValue;
                    }
                    if (res_op_index == topDiameter_index)
                    {
                        // A new top diameter overwrites every branch's thickness, replacing any
                        // thickness set by dragging.
                        _TopDiameter = topDiameter.CurrentValue;
                        if (thicknesses != null)
                            for (int i = 0; i < thicknesses.Count; i++)
                                thicknesses[i] = _TopDiameter;

                    }
                    if (res_op_index == manegeBawlingFlow_index)
                    {
                        this.offset = tglGenerateBawling.CurrentValue;
                    }

                    if (res_op_index == reset_index)
                    {
                        // Asks for a new stem base point and writes it straight into _basePoint.
                        RhinoGet.GetPoint(B.Get_String(13004), false, out _basePoint);
                    }
                    bool tmp1 = GetSupport(false);
                    RhinoDoc.ActiveDoc.Views.Redraw();
                    ;
                }
            }
            // The handle sits at the stem top, offset along X by half of _BocksHeigth, so its
            // Distance reads as a radius; OnDrag_gumbalRight doubles it back.
            _gumballRod = new Gumball1D(_TopPoint, new Point3d(_TopPoint.X + _BocksHeigth / 2, _TopPoint.Y, _TopPoint.Z));
            _gumballRod.OnDragging += new EventHandler(OnDrag_gumbalRight);

            // Same scheme for the base: the handle is offset by half the bottom diameter, and its
            // drag handler doubles the Distance.
            _gumballBock = new Gumball1D(BasePoint, new Point3d(BasePoint.X + BottomDiameter / 2, BasePoint.Y, BasePoint.Z));
            _gumballBock.OnDragging += new EventHandler(gumballVectBase_OnDragging);
            _gumballBock.OnChange += new EventHandler(c_OnTopDiameterChange);

            // A world-XY plane centred on the base, so this gumball shifts the base horizontally.
            Plane pln = Plane.WorldXY;
            pln.Origin = BasePoint;

            _gumballBase = new GumballOnPlane(pln);
            _gumballBase.OnDragging += new EventHandler(basePoint_OnDragging);
            _gumballBase.OnChange += new EventHandler(c_OnBasePointChange);

            EnableGumballs(true);
            this.swap = true;
            return true;
        }

        /// <summary>
        /// Both change handlers raise OnBottomDiameterChange with null event args, whichever
        /// gumball fired.
        /// </summary>
        void c_OnBasePointChange(object sender, EventArgs e)
        {
            if (this.OnBottomDiameterChange != null)
            {
                this.OnBottomDiameterChange(this, null);
            }
        }

        void c_OnTopDiameterChange(object sender, EventArgs e)
        {
            if (this.OnBottomDiameterChange != null)
            {
                this.OnBottomDiameterChange(this, null);
            }
        }

        /// <summary>
        /// Raised while a branch vector gumball is dragged; the rebuild reads its Distance to place
        /// that branch tip.
        /// </summary>
        void c_OnChange(object sender, EventArgs e)
        {
            GetSupport(false);
            RhinoDoc.ActiveDoc.Views.Redraw();
            ;
        }

        /// <summary>
        /// The dragged gumball's index matches its branch index because both lists grow together,
        /// and its Distance is stored unchanged as that branch's thickness.
        /// </summary>
        void ThicknessSupport_OnDragging(object sender, EventArgs e)
        {
            if (thicknesses == null) return;
            Gumball1D gmb = sender as Gumball1D;
            int index = _gumballsThicknesses.IndexOf(gmb);
            thicknesses[index] = gmb.Distance;
            bool tmp1 = GetSupport(false);
            RhinoDoc.ActiveDoc.Views.Redraw();
        }

        void basePoint_OnDragging(object sender, EventArgs e)
        {
            // Offset from the old base to the dragged plane origin.
            Vector3d vc1 = _gumballBase.CurrentPlane.Origin - BasePoint;
            List<KeyValuePair<Point3d, Point3d>> points = new List<KeyValuePair<Point3d, Point3d>>();
            List<Point3d> supPoints = new List<Point3d>();

            // The branch vectors are copied unchanged, so existing branch roots and tips stay put
            // while the stem moves.
            foreach (var item in allVectors)
            {
                Point3d pt1 = new Point3d(item.Key);
                Point3d pt2 = new Point3d(item.Value);
                points.Add(new KeyValuePair<Point3d, Point3d>(pt1, pt2));
            }
            foreach (var item in this._basePoints)
            {
                Point3d point = new Point3d(item);
                point.Transform(Transform.Translation(vc1));
                supPoints.Add(point);
            }

            allVectors = points;
            _basePoint = _gumballBase.CurrentPlane.Origin;
            int indx = 0;
            // Needs _gumballsVector and allVectors to hold the same count in the same order.
            foreach (var item in _gumballsVector)
            {
                item.SetValues(allVectors[indx].Key, allVectors[indx].Value);
                indx++;
            }

            Point3d pt_ = BasePoint;
            // This local hides the field of the same name, so the preview's last-cursor field is
            // untouched; the point is the stem top straight above the new base.
            Point3d _toPoint = new Point3d(pt_.X, BasePoint.Y, _TopPoint.Z);
            _gumballRod.SetValues(_toPoint, new Point3d(_toPoint.X + _BocksHeigth / 2, _toPoint.Y, _toPoint.Z));
            _gumballBock.SetValues(BasePoint, new Point3d(BasePoint.X + BottomDiameter / 2, BasePoint.Y, BasePoint.Z));

            bool tmp1 = GetSupport(false);
            RhinoDoc.ActiveDoc.Views.Redraw();
        }

        void gumballVectBase_OnDragging(object sender, EventArgs e)
        {
            // Skips the rebuild when the handle has not moved. Example: with bottom diameter 3,
            // Distance 1.5 returns, while Distance 2 sets the diameter to 4.
            if (BottomDiameter / 2 == _gumballBock.Distance)
                return;
            _BottomDiameter = _gumballBock.Distance * 2;
            GetSupport(false);
        }

        void OnDrag_gumbalRight(object sender, EventArgs e)
        {
            // Same check for the stem top. Example: with _BocksHeigth 2, Distance 1 returns, while
            // 1.5 sets it to 3.
            if (_BocksHeigth / 2 == _gumballRod.Distance)
                return;
            _BocksHeigth = _gumballRod.Distance * 2;
            bool tmp2 = GetSupport(false);
            RhinoDoc.ActiveDoc.Views.Redraw();
            
        }

        /// <summary>
        /// Support's hook; forceClosed becomes the flag that caps and flips the stored Breps.
        /// </summary>
        internal override bool setBreps(bool forceClosed = false)
        {
            return GetSupport(forceClosed);
        }

        /// <summary>
        /// Rebuilds from the current fields: a capped loft from base circle to top circle, then a
        /// loft per branch. Returns false only when the stem loft fails; a failed branch loft stops
        /// the loop but still returns true.
        /// </summary>
        internal bool GetSupport(bool sende2Rhino)
        {
            List<Brep> joinSup = new List<Brep>();
            BoundingBox box = this.Mesh.GetBoundingBox(true);
            // An unset base point becomes the world origin.
            if (!_basePoint.IsValid)
                _basePoint = new Point3d(0, 0, 0);
            Point3d top = new Point3d(BasePoint);
            // Example: picks at Z 4 and 7 put the top at Z 7; with no picks, or all at or below Z
            // 0, the mesh bounding box top is used.
            double maxZ = 0;
            foreach (var item in _basePoints)
            {
                if (item.Z > maxZ)
                    maxZ = item.Z;
            }

            if (maxZ <= 0)
                top.Z = box.Max.Z;
            else
                top.Z = maxZ;


            _TopPoint = top;
            NurbsCurve c1 = null;
            NurbsCurve c2 = null;
            Point3d c = BasePoint;
            top.X = c.X;
            top.Y = BasePoint.Y;
            Circle r1 = new Circle(top, _BocksHeigth / 2);
            Circle r2 = new Circle(BasePoint, BottomDiameter / 2);


            c1 = r1.ToNurbsCurve();
            c2 = r2.ToNurbsCurve();
            Line l = new Line(top, BasePoint);

            List<Curve> curves = new List<Curve>();
            // The base circle goes first and the top circle second, which sets the loft direction.
            curves.Add(c2);
            curves.Add(c1);

            Brep surf = null;
            Tools.CreateLoftBrep(curves.ToArray(), ref surf);
            if (surf == null)
                return false;
            // Capping closes both ends of the stem.
            surf = surf.CapPlanarHoles(RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
            joinSup.Add(surf);

            int i = 0;
            foreach (var item in _basePoints)
            {
                // The root is the closest point on the stem segment, lowered by dist / tan 60°, so
                // the branch climbs 30° above horizontal. Example: a pick 10 units from the axis
                // lowers the root by about 5.77.
                Point3d p3 = l.ClosestPoint(item, false);
                double dist = l.DistanceTo(item, false);
                double hd = dist / Math.Tan(RhinoMath.ToRadians(60));
                Vector3d b2 = new Vector3d(0, 0, -1);
                p3.Transform(Transform.Translation(b2 * hd));
                Vector3d dir = new Vector3d(item - p3);

                // The plane normal runs along the branch, so both end circles are perpendicular to
                // it.
                Plane p = new Plane(item, dir);

                // Root circle diameter is the smaller of the bottom diameter and _BocksHeigth; for
                // example, 3 and 2 give 2.
                double maxD = _BocksHeigth;
                if (_BottomDiameter < _BocksHeigth)
                    maxD = _BottomDiameter;
                Circle stim = new Circle(p, p3, maxD / 2);
                Circle topp = new Circle(p, item, _TopDiameter / 2);
                if (_gumballsVector == null)
                {
                    this._gumballsVector = new List<Gumball1D>();
                    allVectors = new List<KeyValuePair<Point3d, Point3d>>();
                }
                // An index equal to the list count means a new branch, whose root and tip are
                // recorded as computed.
                if (_gumballsVector.Count == i)
                {
                    Gumball1D gumbVector = new Gumball1D(p3, item);
                    gumbVector.OnDragging += new EventHandler(c_OnChange);
                    _gumballsVector.Add(gumbVector);
                    allVectors.Add(new KeyValuePair<Point3d, Point3d>(p3, item));
                    topp = new Circle(p, item, _TopDiameter / 2);

                }
                else
                {
                    // For an existing branch, the tip lies along the stored direction, at the
                    // gumball's Distance from the stored root, with that branch's thickness.
                    KeyValuePair<Point3d, Point3d> vc = allVectors[i];
                    Vector3d dir1 = vc.Value - allVectors[i].Key;
                    dir1.Unitize();
                    Point3d bP = new Point3d(allVectors[i].Key);
                    bP.Transform(Transform.Translation(dir1 * _gumballsVector[i].Distance));
                    topp = new Circle(p, bP, thicknesses[i] / 2);

                }

                if (_gumballsThicknesses == null)
                {
                    _gumballsThicknesses = new List<Gumball1D>();
                    thicknesses = new List<double>();
                }
                // A new branch gets a thickness gumball at its tip, with its Z axis set to the
                // plane's X axis; it starts at half the top diameter while thicknesses stores the
                // full diameter.
                if (_gumballsThicknesses.Count == i)
                {
                    Plane pp = new Plane(p);
                    pp.Origin = item;
                    pp.ZAxis = pp.XAxis;
                    Gumball1D pte = new Gumball1D(pp, Gumball1D.Gumball1DMode.Diameter);
                    pte.OnDragging += new EventHandler(ThicknessSupport_OnDragging);
                    _gumballsThicknesses.Add(pte);
                    _gumballsThicknesses[_gumballsThicknesses.Count - 1].Distance = _TopDiameter / 2;
                    thicknesses.Add(_TopDiameter);

                }
                else
                {
                    // An existing thickness gumball moves to follow the tip circle's centre.
                    Plane pl = new Plane(p);
                    pl.Origin = topp.Center;
                    pl.ZAxis = pl.XAxis;
                    this._gumballsThicknesses[i].SetPlane(pl);

                }

                c1 = stim.ToNurbsCurve();
                c2 = topp.ToNurbsCurve();
                // A failed curve conversion skips this branch but still advances the index.
                if (c1 == null || c2 == null)
                {
                    i++;
                    continue;
                }
                curves = new List<Curve>();
                curves.Add(c1);
                curves.Add(c2);
                Brep surff = null;
                Tools.CreateLoftBrep(curves.ToArray(), ref surff);

                // A failed branch loft ends the loop, so later branches are left out of Breps.
                if (surff == null)
                    break;
                joinSup.Add(surff);
                if (this.offset)
                {
                    Sphere sp;
                    // The radius is 0.99 of half the branch thickness; a thickness of 1 gives
                    // 0.495.
                    if (_gumballsVector.Count == i)
                    sp = new Sphere(item, _TopDiameter / 2 * 0.99);
                    else
                        sp = new Sphere(item, thicknesses[i] / 2 * 0.99); 
                    NurbsSurface surf1 = sp.ToNurbsSurface();
                    joinSup.Add(surf1.ToBrep());
                }
                i++;
            }
            // With the flag set, the Breps already stored are capped, each kept as is when capping
            // returns null, and solids facing inward are flipped; joinSup is not stored in this
            // case.
            if (sende2Rhino)
            {
                List<Brep> nBreps = new List<Brep>();
                foreach (Brep item in Breps)
                {
                    Brep val = item.CapPlanarHoles(RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                    if (val != null)
                        nBreps.Add(val);
                    else
                        nBreps.Add(item);
                }
                foreach (Brep b in nBreps)
                    if (b.SolidOrientation == Rhino.Geometry.BrepSolidOrientation.Inward)
                        b.Flip();           
                Breps = nBreps.ToArray();
            }
            else
                Breps = joinSup.ToArray();
            return true;
        }

        void get_DynamicDraw(object sender, GetPointDrawEventArgs e)
        {
            // Rebuilds only when the cursor moved beyond model tolerance since the last frame;
            // otherwise the previous Breps are drawn again.
            if (_toPoint.DistanceTo(e.CurrentPoint) > RhinoDoc.ActiveDoc.ModelAbsoluteTolerance)
            {
                _basePoints.Add(e.CurrentPoint);
                bool sMeshes = GetSupport(false);
                // Undoes the temporary branch's growth of every per-branch list, so only committed
                // picks keep entries; this needs GetSupport(bool) to have added one entry to each.
                _basePoints.RemoveAt(_basePoints.Count - 1);
                _gumballsVector.RemoveAt(_gumballsVector.Count - 1);
                _gumballsThicknesses.RemoveAt(_gumballsThicknesses.Count - 1);
                allVectors.RemoveAt(allVectors.Count - 1);
                thicknesses.RemoveAt(thicknesses.Count - 1);
            }
            if (Breps == null)
                return;
            foreach (Brep brep in Breps)
            {
                // Each Brep is drawn shaded with the support material.
                e.Display.DrawBrepShaded(brep, Tools.MaterialSupport);
            }
            _toPoint = e.CurrentPoint;
        }
    }
}
