/*
 * Builds and previews the prongs that sit on a gem's border: a base plane comes from one gem, or
 * from the midpoint between two neighbouring gems, and each setter for offset, radius, heights,
 * base curve or Rotate rebuilds the prongs through UpdateTransform. The first prong stands at the
 * base plane's origin shifted by the stored X/Y offsets, and the second is its mirror across the
 * plane's X or Y axis, dropped when the two would overlap. While Enable is true, a plane gumball
 * and three one-axis gumballs drive these values live, and a display-pipeline hook draws the
 * meshes. Releasing a gumball with only Shift held raises an event so the owner can copy that
 * value to other prong sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Rhino;
using Rhino.Geometry;
using Rhino.Display;
using Rhino.Commands;
using Rhino.Input.Custom;
using EvroTra.Geometry.Prongs;
using EvroTra.Gumballs;
using EvroTra.Materials;

namespace EvroTra.Geometry
{
    public class ProngsInLineBorder
    {
        #region Private Fields

        /// <summary>
        /// Gem the prongs are built around; its plane, outline curve and sizes give the starting
        /// values.
        /// </summary>
        private readonly Gem _Gem;
        /// <summary>
        /// Outline of the gem, read only to measure the tooltip distance while the prongs are
        /// dragged.
        /// </summary>
        private Curve _GemCuve;
        /// <summary>
        /// Sixty percent of the girdle width, used only to derive the starting prong radius.
        /// </summary>
        private readonly double _Pavillion;
        private BaseCurves _BaseCurve;
        private DisplayMaterial _Mymat;
        private DisplayMaterial _Displaymat;
        private bool _enable;
        private Gumball1D _GbProngRadius;
        private Gumball1D _GbProngHeight;
        private Gumball1D _GbProngHeightUnderGirdle;
        /// <summary>
        /// Moves the prongs within the base plane; it exists only after Enable has first been set
        /// to true.
        /// </summary>
        private GumballOnPlane gumballOnPlane;
        /// <summary>
        /// Same axes as pInternal but with the origin moved by _x and _y; the first prong and the
        /// gumballs are placed on it.
        /// </summary>
        private Plane pInternalTransform;
        private Plane pInternal;
        /// <summary>
        /// Preview meshes: mProng1 comes from the first prong, and mProng2 is its mirrored copy,
        /// null when the prongs would overlap.
        /// </summary>
        private Mesh mProng1;
        private Mesh mProng2;
        /// <summary>
        /// Halved before it is passed to ProngParameters, and halved again for the overlap test and
        /// the tooltip distance.
        /// </summary>
        private double _prongRadius;
        private double _height;
        private double _howcloser;
        private List<Prong> _prongs;
        private bool _rotate;
        private bool _useprongcurve;
        /// <summary>
        /// Offsets along pInternal's X and Y axes, set by SetPosition or by dragging the plane
        /// gumball.
        /// </summary>
        private double _x;
        private double _y;
        /// <summary>
        /// Plane onto which the dragged point is projected for the inside/outside test against the
        /// gem outline.
        /// </summary>
        private Plane tmpPlaneGumball;

        #endregion

        #region Public Constructor, Properties and Events

        /// <summary>
        /// A null gem returns at once and leaves every field at its default. Starting values scale
        /// with the gem: with XGirdle 2.0, _Pavillion is 1.2 and _prongRadius 0.3.
        /// </summary>
        public ProngsInLineBorder(Gem gem1, bool rotate)
        {
            if (gem1 == null) return;
            _Gem = gem1;
            // The Rotate setter already runs UpdateTransform before pInternal is assigned; the
            // build that holds is the one at the end of this constructor.
            Rotate = rotate;
            _GemCuve = gem1.GetGemCurve();
            tmpPlaneGumball = _Gem.Plane;

            Vector3d x = new Vector3d(tmpPlaneGumball.XAxis);
            Vector3d y = new Vector3d(tmpPlaneGumball.YAxis);
            pInternal = new Plane(tmpPlaneGumball.Origin, x, y);

            _Pavillion = _Gem.GemSizes.XGirdle * .6;
            _prongRadius = _Pavillion / 4;
            _height = _Gem.GemSizes.ZCrown + _Gem.GemSizes.ZGirdle;
            _howcloser = _Gem.GemSizes.ZPavillion;
            EvsaVanMaterial material;
            Kernel.LibraryMaterial.GetDefaultMetalMaterial(out material);
            DisplayMaterial = material.DisplayMaterial;
            // Preview colour for display modes other than Wireframe and Shaded: the current layer
            // colour, or dark grey when that layer is black.
            _Displaymat = new DisplayMaterial((Rhino.RhinoDoc.ActiveDoc.Layers.CurrentLayer.Color == System.Drawing.Color.Black)
                                                  ? System.Drawing.Color.DarkGray
                                                  : Rhino.RhinoDoc.ActiveDoc.Layers.CurrentLayer.Color);

            // Starts equal to pInternal; UpdateTransform then shifts it by the current offsets,
            // zero at this point.
            pInternalTransform = new Plane(pInternal);

            UpdateTransform();
        }

        /// <summary>
        /// The prongs shared by two neighbouring gems of a row: on the middle of the line between their centres, X across
        /// the row; the second prong is the first one mirrored across the row.
        /// </summary>
        public ProngsInLineBorder(Gem gem0, Gem gem1)
            : this(gem0, true)
        {
            // Example: gem0 at (0,0,0) and gem1 at (4,0,0) with Z up give along (4,0,0) and across
            // (0,-4,0), so the plane sits at (2,0,0) with X pointing to -Y and Z still up.
            Vector3d along = gem1.Plane.Origin - gem0.Plane.Origin;
            Vector3d across = Vector3d.CrossProduct(along, gem0.Plane.ZAxis);
            pInternal = new Plane(gem0.Plane.Origin + along / 2, across, along);
            // The distance tooltip now projects onto this midpoint plane while still measuring
            // against gem0's outline.
            tmpPlaneGumball = pInternal;
            // Rebuilds with Rotate true, so the second prong mirrors the X offset; with _x at zero
            // the prongs coincide and only one is kept.
            UpdateTransform();
        }

        public bool Enable
        {
            get { return _enable; }

            set
            {
                _enable = value;
                if (_enable)
                {
                    DisplayPipeline.PostDrawObjects += DisplayPipeline_PostDrawObjects;
                    gumballOnPlane = new GumballOnPlane(pInternalTransform);
                    gumballOnPlane.Style = GumballOnPlaneStyle.Ball;
                    gumballOnPlane.OnDragging += GumballOnPlane_OnDragging;
                    gumballOnPlane.OnChange += GumballOnPlane_OnChange;
                    gumballOnPlane.EnableGumball = true;

                    // End of the radius handle: half of _prongRadius along pInternal's unit X,
                    // measured from the moved origin.
                    Point3d point = pInternalTransform.Origin;
                    Vector3d vx = pInternal.XAxis;
                    bool b = vx.Unitize();
                    point.Transform(Transform.Translation(vx * (_prongRadius / 2)));

                    _GbProngRadius = new Gumball1D(pInternalTransform.Origin, point);
                    _GbProngRadius.GumballMode = Gumball1D.Gumball1DMode.LengthFromMiddle;
                    _GbProngRadius.OnDragging += _GbProngRadius_OnDragging;
                    _GbProngRadius.OnChange += _GbProngRadius_OnChange;
                    _GbProngRadius.EnableGumball = true;
                    _GbProngRadius.SetValues(pInternalTransform.Origin, point);

                    _GbProngHeight = new Gumball1D(pInternalTransform, Gumball1D.Gumball1DMode.Length);
                    _GbProngHeight.Distance = _height;
                    _GbProngHeight.OnDragging += _GbProngHeight_OnDragging;
                    _GbProngHeight.OnChange += _GbProngHeight_OnChange;
                    _GbProngHeight.EnableGumball = true;
                    _GbProngHeight.ColorMode = Gumball1D.GumballColorMode.Blue;

                    // Plane is a struct, so this flips a copy; Flip swaps X and Y and reverses Z,
                    // pointing the under-girdle gumball below the girdle while pInternalTransform
                    // stays unchanged.
                    Plane pOpposite = pInternalTransform;
                    pOpposite.Flip();

                    _GbProngHeightUnderGirdle = new Gumball1D(pOpposite, Gumball1D.Gumball1DMode.Length);
                    _GbProngHeightUnderGirdle.Distance = _howcloser;
                    _GbProngHeightUnderGirdle.OnDragging += _GbProngHeightUnderGirdle_OnDragging;
                    _GbProngHeightUnderGirdle.OnChange += _GbProngHeightUnderGirdle_OnChange;
                    _GbProngHeightUnderGirdle.EnableGumball = true;

                    _GbProngHeightUnderGirdle.ColorMode = Gumball1D.GumballColorMode.Green;

                }
                else
                {
                    // Unhooks drawing and events and hides the gumballs but keeps the objects; the
                    // null checks cover an Enable that was never true.
                    DisplayPipeline.PostDrawObjects -= DisplayPipeline_PostDrawObjects;

                    if (gumballOnPlane != null)
                    {
                        gumballOnPlane.OnDragging -= GumballOnPlane_OnDragging;
                        gumballOnPlane.OnChange -= GumballOnPlane_OnChange;
                        gumballOnPlane.EnableGumball = false;
                    }
                    if (_GbProngRadius != null)
                    {
                        _GbProngRadius.OnDragging -= _GbProngRadius_OnDragging;
                        _GbProngRadius.EnableGumball = false;
                        _GbProngRadius.OnChange -= _GbProngRadius_OnChange;
                    }
                    if (_GbProngHeight != null)
                    {
                        _GbProngHeight.OnDragging -= _GbProngHeight_OnDragging;
                        _GbProngHeight.EnableGumball = false;
                        _GbProngHeight.OnChange -= _GbProngHeight_OnChange;
                    }
                    if (_GbProngHeightUnderGirdle != null)
                    {
                        _GbProngHeightUnderGirdle.OnDragging -= _GbProngHeightUnderGirdle_OnDragging;
                        _GbProngHeightUnderGirdle.OnChange -= _GbProngHeightUnderGirdle_OnChange;
                        _GbProngHeightUnderGirdle.EnableGumball = false;
                    }

                }
            }
        }

        /// <summary>
        /// Each of these setters keeps its gumball's distance in step, when the gumball exists, and
        /// rebuilds the prongs.
        /// </summary>
        public double ProngRadius
        {
            get { return _prongRadius; }
            set
            {
                _prongRadius = value;
                if (_GbProngRadius != null) _GbProngRadius.Distance = value;
                UpdateTransform();
            }
        }

        public double ProngHeight
        {
            get { return _height; }
            set
            {
                _height = value;
                if (_GbProngHeight != null) _GbProngHeight.Distance = value;
                UpdateTransform();
            }
        }

        public double ProngHeightUnderGirdle
        {
            get { return _howcloser; }
            set
            {
                _howcloser = value;
                if (_GbProngHeightUnderGirdle != null) _GbProngHeightUnderGirdle.Distance = value;
                UpdateTransform();
            }
        }

        /// <summary>
        /// Replaced by a new list on each rebuild, holding one or two prongs; a caller holding an
        /// earlier list keeps the old prongs.
        /// </summary>
        public List<Prong> Prongs
        {
            get { return _prongs; }
        }

        public BaseCurves BaseCurve
        {
            get { return _BaseCurve; }
            set
            {
                _BaseCurve = value;
                UpdateTransform();
            }
        }

        public bool Rotate
        {
            get { return _rotate; }
            set
            {
                _rotate = value;
                UpdateTransform();
            }
        }

        /// <summary>
        /// Write-only; the material used to draw the meshes in the Shaded display mode.
        /// </summary>
        public DisplayMaterial DisplayMaterial
        {
            set { _Mymat = value; }
        }

        private bool _showprongdistance;
        /// <summary>
        /// Read only while the plane gumball is dragged or released.
        /// </summary>
        public bool ShowProngDistance
        {
            get { return this._showprongdistance; }
            set { this._showprongdistance = value; }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Rebuilds the first prong from the offsets, mesh and all, then derives the second one and
        /// its mirrored preview mesh.
        /// </summary>
        private void UpdateTransform()
        {
            Point3d newOrigin = pInternal.Origin;
            Vector3d x = pInternal.XAxis;
            Vector3d y = pInternal.YAxis;

            bool b = x.Unitize();
            bool bb = y.Unitize();

            // Offsets are applied along unit axes, so _x and _y are model-unit distances.
            newOrigin.Transform(Transform.Translation(x * _x));
            newOrigin.Transform(Transform.Translation(y * _y));

            // Transform.Mirror reflects through the plane at the origin with the given normal: by
            // default the Y offset flips, placing the second prong at (_x, -_y); with Rotate the X
            // offset flips, giving (-_x, _y).
            Transform t = Transform.Mirror(pInternal.Origin, pInternal.YAxis);
            if (Rotate)
                t = Transform.Mirror(pInternal.Origin, pInternal.XAxis);

            pInternalTransform = new Plane(pInternal);
            pInternalTransform.Origin = newOrigin;

            // The origin is recomputed from pInternal's own axes, and this second result is the
            // one kept.
            Point3d newOrigin2 = pInternal.Origin;
            newOrigin2.Transform(Transform.Translation(pInternal.XAxis * _x));
            newOrigin2.Transform(Transform.Translation(pInternal.YAxis * _y));

            pInternalTransform.Origin = newOrigin2;

            _prongs = new List<Prong>();
            Prong p1;
            // Without a base curve the overload that takes no curve is used.
            if (_BaseCurve == null)
                p1 = new Prong(new ProngParameters(pInternalTransform, _height, _howcloser, _prongRadius / 2));
            else
                p1 = new Prong(new ProngParameters(pInternalTransform, _height, _howcloser, _prongRadius / 2, _BaseCurve));

            bool a = p1.ComputeMesh();
            mProng1 = p1.ProngMesh;
            _prongs.Add(p1);


            Point3d pOriginMirror = pInternalTransform.Origin;
            // The second preview mesh is a mirrored copy of the first rather than a separate
            // build.
            mProng2 = mProng1.DuplicateMesh();

            bool a1 = mProng2.Transform(t);
            pOriginMirror.Transform(t);

            // SolidOrientation -1 means normals point inward; mirroring reverses orientation, so
            // both meshes are checked and flipped outward.
            if (mProng1.SolidOrientation() == -1) mProng1.Flip(true, true, true);
            if (mProng2.SolidOrientation() == -1) mProng2.Flip(true, true, true);

            // Overlap test: with _prongRadius 0.3 the limit is 0.15; with Rotate and _x at 0.1 the
            // centres are 0.2 apart, less than the 0.3 diameter, so only the first prong is kept
            // and mProng2 is cleared.
            double d1 = Math.Abs(Rotate ? _x : _y);
            double xx = _prongRadius / 2;

            if (d1 < xx)
            {
                mProng2 = null;
                return;
            }

            // The second prong's plane sits at the mirrored origin, turned half a turn about its Z
            // axis; its mesh is not computed here, since the preview uses mProng2.
            Plane pInternalRot = pInternalTransform;
            pInternalRot.Origin = pOriginMirror;

            bool b1 = pInternalRot.Rotate(Math.PI, pInternalRot.ZAxis, pInternalRot.Origin);

            Prong p2;
            if (_BaseCurve == null)
                p2 = new Prong(new ProngParameters(pInternalRot, _height, _howcloser, _prongRadius / 2));
            else
                p2 = new Prong(new ProngParameters(pInternalRot, _height, _howcloser, _prongRadius / 2, _BaseCurve));

            _prongs.Add(p2);
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// Moves the gumballs to the new offsets, when enabled, then rebuilds.
        /// </summary>
        public void SetPosition(double x, double y)
        {
            _x = x;
            _y = y;
            if (gumballOnPlane != null)
            {
                gumballOnPlane.SetValues(x, y);
                if (_GbProngRadius != null)
                {
                    _GbProngRadius.Origin = gumballOnPlane.CurrentPlane.Origin;
                }
            }
            UpdateTransform();
        }

        /// <summary>
        /// Returns the stored offsets and also rebuilds the prongs.
        /// </summary>
        public void GetPosition(out double x, out double y)
        {
            x = _x;
            y = _y;
            UpdateTransform();
        }

        #endregion

        #region Event Handlers

        private void GumballOnPlane_OnDragging(object sender, EventArgs e)
        {
            if (gumballOnPlane != null)
            {
                // Offsets are read relative to the gumball's origin plane straight into the
                // fields.
                gumballOnPlane.GetValuesFromOriginPlane(out _x, out _y);
                if (_showprongdistance)
                {
                    Point3d pOrigin = new Point3d();
                    Point3d pTest = new Point3d();
                    double t;
                    double dist;

                    Plane plane1 = gumballOnPlane.CurrentPlane;
                    pOrigin = plane1.Origin;
                    pTest = pOrigin;

                    // Distance from the prong centre to the nearest point of the gem outline.
                    bool gg = _GemCuve.ClosestPoint(pOrigin, out t);
                    dist = _GemCuve.PointAt(t).DistanceTo(pOrigin);

                    // Projecting first lets a point above or below the gem's plane be tested
                    // against the outline. Inside, the tooltip shows centre distance plus prong
                    // radius; outside, radius minus distance, so with radius 0.15 and centre 0.05
                    // outside it shows 0.10.
                    pTest.Transform(Transform.PlanarProjection(tmpPlaneGumball));
                    var result = _GemCuve.Contains(pTest, tmpPlaneGumball);
                    if (result == PointContainment.Inside)
                        dist = dist + (_prongRadius / 2);
                    if (result == PointContainment.Outside)
                        dist = (_prongRadius / 2) - dist;

                    gumballOnPlane.TooltipText = string.Format("New Distance = {0}", dist);
                }
            }
            // Keeps the radius handle on the prong centre as it moves.
            if (_GbProngRadius != null)
                if (gumballOnPlane != null) _GbProngRadius.Origin = gumballOnPlane.CurrentPlane.Origin;

            UpdateTransform();
        }

        private void GumballOnPlane_OnChange(object sender, EventArgs e)
        {
            // Equality with Keys.Shift means Shift alone; Shift with Ctrl or Alt raises nothing.
            if (Control.ModifierKeys == Keys.Shift)
            {
                if (OnChangeAllPosition != null)
                    OnChangeAllPosition(this, null);
            }
            // Clears the distance tooltip once the drag ends.
            if (_showprongdistance)
                if (gumballOnPlane != null)
                    gumballOnPlane.TooltipText = string.Empty;
        }

        private void _GbProngHeightUnderGirdle_OnChange(object sender, EventArgs e)
        {
            if (Control.ModifierKeys == Keys.Shift)
            {
                if (OnChangeAllHeightUnderGirdle != null)
                    OnChangeAllHeightUnderGirdle(this, null);
            }
        }

        private void _GbProngHeightUnderGirdle_OnDragging(object sender, EventArgs e)
        {
            // The property setter writes the distance back to the gumball and rebuilds; the next
            // line rebuilds again.
            ProngHeightUnderGirdle = this._GbProngHeightUnderGirdle.Distance;
            UpdateTransform();
        }

        private void _GbProngHeight_OnChange(object sender, EventArgs e)
        {
            if (Control.ModifierKeys == Keys.Shift)
            {
                if (OnChangeAllHeight != null)
                    OnChangeAllHeight(this, null);
            }
        }

        private void _GbProngHeight_OnDragging(object sender, EventArgs e)
        {
            ProngHeight = this._GbProngHeight.Distance;
            UpdateTransform();
        }

        private void _GbProngRadius_OnChange(object sender, EventArgs e)
        {
            if (Control.ModifierKeys == Keys.Shift)
            {
                if (OnChangeAllDiameters != null)
                    OnChangeAllDiameters(this, null);
            }
        }

        private void _GbProngRadius_OnDragging(object sender, EventArgs e)
        {
            // Sets the field directly rather than through ProngRadius, so no distance is written
            // back to the gumball being dragged.
            _prongRadius = _GbProngRadius.Distance;
            UpdateTransform();
        }


        private void DisplayPipeline_PostDrawObjects(object sender, DrawEventArgs e)
        {
            // Chooses drawing by display mode name: wires in the layer colour, the metal material
            // for Shaded, and the layer-coloured material for any other mode.
            switch (e.Display.Viewport.DisplayMode.EnglishName)
            {
                case ("Wireframe"):

                    if (mProng1 != null)
                        e.Display.DrawMeshWires(mProng1, e.RhinoDoc.Layers.CurrentLayer.Color);
                    if (mProng2 != null)
                        e.Display.DrawMeshWires(mProng2, e.RhinoDoc.Layers.CurrentLayer.Color);
                    break;

                case ("Shaded"):

                    if (mProng1 != null)
                        e.Display.DrawMeshShaded(mProng1, _Mymat);
                    if (mProng2 != null)
                        e.Display.DrawMeshShaded(mProng2, _Mymat);
                    break;

                default:

                    if (mProng1 != null)
                        e.Display.DrawMeshShaded(mProng1, _Displaymat);
                    if (mProng2 != null)
                        e.Display.DrawMeshShaded(mProng2, _Displaymat);
                    break;
            }
        }

        /// <summary>
        /// Raised only from the OnChange handlers while Shift alone is held, with this as sender
        /// and null arguments.
        /// </summary>
        public event EventHandler OnChangeAllPosition;
        public event EventHandler OnChangeAllDiameters;
        public event EventHandler OnChangeAllHeight;
        public event EventHandler OnChangeAllHeightUnderGirdle;

        #endregion
    }
}
