/*
 * Builds an editable bezel solid around a gem. Six draggable profile points, plus up to three
 * optional bulge points, define a closed cross-section in a plane beside the gem. For each point,
 * the gem outline is copied, offset within the gem plane by the point's horizontal distance and
 * lifted along the gem normal by its vertical distance. Adjacent copies are lofted and joined into
 * one brep. Drag events reject moves that make the profile cross itself, apply snapping and redraw
 * the profile, while release events also rebuild the solid and raise OnChange. Parametric
 * templates store the point planes scaled to a unit gem, so one shape can be applied to gems of
 * other sizes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Rhino;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using EvroTra.Gumballs;
using EvroTra.Materials;
using EvroTra.Objects;

namespace EvroTra.Geometry
{
    /// <summary>
    /// Holds the profile gumballs, the section rings and brep derived from them, and the display
    /// materials. The brep is always rebuilt from the gumball positions rather than edited, so
    /// those positions define the shape.
    /// </summary>
    [Serializable]
    public class Bezel : IDisposable
    {
        #region "Private Properties"

        /// <summary>
        /// Colour of the layer that is current at construction, with black replaced by white; brep
        /// wires use it in Wireframe and Shaded modes, and later layer changes do not affect it.
        /// </summary>
        private readonly Color _currentLayerColor;

        /// <summary>
        /// Drawn in the overlay when set, and excluded from serialization.
        /// </summary>
        [NonSerialized] private Polyline[] _polylines;
        private Brep _bezelBrep;
        /// <summary>
        /// Section rings, one per main profile point: each is the gem curve offset and lifted by
        /// that point's position as returned by CalculateOffsets.
        /// </summary>
        private Curve _curve1, _curve2, _curve3, _curve4, _curve5, _curve6;
        /// <summary>
        /// Extra section rings for the bulge points; each is null whenever its bulge gumball is
        /// absent, and UpdateCurves uses the gumball fields to choose between a two-ring and a
        /// three-ring loft.
        /// </summary>
        private Curve _curveBottomBumping, _curveSideBumping, _curveTopBumping;
        private IGem _gem;
        /// <summary>
        /// Main profile points in order around the section: 1 at the plane origin, 2 above it, 3
        /// out along the plane X, 4 down, 5 back, 6 returning toward 1; the profile closes from 6
        /// to 1.
        /// </summary>
        private GumballOnPlane _gumballOnPlane1;
        private GumballOnPlane _gumballOnPlane2;
        private GumballOnPlane _gumballOnPlane3;
        private GumballOnPlane _gumballOnPlane4;
        private GumballOnPlane _gumballOnPlane5;
        private GumballOnPlane _gumballOnPlane6;
        /// <summary>
        /// Optional bulge points; a non-null field means the bulge is on and turns segment 4→5
        /// (bottom), 3→4 (side) or 2→3 (top) into a curve through that point.
        /// </summary>
        private GumballOnPlane _gumballOnPlaneBottomBumping;
        private GumballOnPlane _gumballOnPlaneSideBumping;
        private GumballOnPlane _gumballOnPlaneTopBumping;
        /// <summary>
        /// Last drag position that produced no self-crossing; a rejected drag puts the gumball back
        /// here.
        /// </summary>
        private Point3d _lastGoodPoint;
        /// <summary>
        /// Position of the gumball last checked for snapping; the viewport scale is sampled here to
        /// size the snap radius.
        /// </summary>
        private Point3d _currentGumballPoint;
        /// <summary>
        /// Snap radius in world units, refreshed on each PostDrawObjects call; it is 0 until the
        /// first draw, and while it is 0 no snap happens because no absolute coordinate is below
        /// it.
        /// </summary>
        private double _sensibilityDistance;
        /// <summary>
        /// Profile lengths; CreateProfile refreshes them from gumball distances, and within this
        /// class they position gumballs only in CreateGumballsOnPlanes.
        /// </summary>
        private BezelParameters _parameters;
        /// <summary>
        /// Section plane: its origin is the gem plane origin moved half the gem width along gem X,
        /// with gem X as its X axis and gem Z as its Y axis, so in-plane Y is height along the gem
        /// normal.
        /// </summary>
        private Plane _plane;
        /// <summary>
        /// Closed curve joined from the profile segments; it is drawn red in the overlay and feeds
        /// the bounding box and GetSectionImage.
        /// </summary>
        private Curve _profile;
        private bool _enable;

        /// <summary>
        /// Metal material for display modes other than Wireframe, Shaded and Rendered; the shaded
        /// material is used in Shaded and the translucent ghost material in Rendered.
        /// </summary>
        private DisplayMaterial
            _metalDisplayMaterial,
            _materialShaded,
            _materialGhosted;

        /// <summary>
        /// Supplies breps that are subtracted from the bezel brep when its OnChange fires while it
        /// is enabled.
        /// </summary>
        private BezelCutter _bezelCutter;

        #endregion

        /// <summary>
        /// Used by Duplicate, which fills the fields itself; it creates no gumballs, no materials
        /// and no display subscriptions.
        /// </summary>
        public Bezel()
        {
        }

        /// <summary>
        /// Builds a bezel from explicit lengths. It lays out the six gumballs from the parameters,
        /// wires the cutter and picks materials. It then builds the profile, the rings and the brep
        /// in that order, because UpdateCurves lofts the rings that CreateCurves produces.
        /// </summary>
        public Bezel(IGem gem, BezelParameters parameters)
        {
            _gem = gem;
            _parameters = parameters;
            // The section plane takes gem X as its X axis and gem Z as its Y axis, and is then
            // moved out along gem X; for example, with GetX() of 6 its origin moves 3 units to the
            // gem's side.
            _plane = new Plane(gem.GetPlane().Origin, gem.GetPlane().XAxis, gem.GetPlane().ZAxis);
            var xV = _plane.XAxis;
            xV.Unitize();
            _plane.Translate(xV*gem.GetX()/2);

            CreateGumballsOnPlanes();

            _bezelCutter = new BezelCutter(_gem);
            _bezelCutter.OnChange += BezelCutter_OnChange;

            _currentLayerColor = RhinoDoc.ActiveDoc.Layers.CurrentLayer.Color;

            if (_currentLayerColor == Color.Black)
            {
                _currentLayerColor = Color.White;
            }

            EvsaVanMaterial lMaterial;

            var b = Kernel.LibraryMaterial.GetDefaultMetalMaterial(out lMaterial);

            // Falls back to a default DisplayMaterial when the material library returns no
            // material.
            _metalDisplayMaterial = new DisplayMaterial();

            if (lMaterial != null)
            {
                _metalDisplayMaterial = new DisplayMaterial(lMaterial.DisplayMaterial);
            }

            // The shaded material comes from the render material that the current layer indexes.
            var index = RhinoDoc.ActiveDoc.Layers.CurrentLayer.RenderMaterialIndex;
            var material = RhinoDoc.ActiveDoc.Materials[index];
            _materialShaded = new DisplayMaterial(material);
            // The ghost material uses the layer colour with the transparency from the kernel
            // settings.
            _materialGhosted = new DisplayMaterial(RhinoDoc.ActiveDoc.Layers.CurrentLayer.Color, Kernel.Settings.Transparency);

            CreateProfile();
            CreateCurves();
            UpdateCurves();
        }

        /// <summary>
        /// Builds a bezel from a unit-scaled parametric template. Gumballs are first laid out from
        /// default BezelParameters, so all six exist. SetParametricParameters then moves them onto
        /// the template planes fitted to this gem and adds or removes bulge points.
        /// </summary>
        public Bezel(IGem gem, BezelParamtericParameters parameters)
        {
            _gem = gem;
            _parameters = new BezelParameters();
            var oPlane = gem.GetPlane();
            _plane = new Plane(oPlane.Origin, oPlane.XAxis, oPlane.ZAxis);
            var xV = _plane.XAxis;
            xV.Unitize();
            _plane.Translate(xV*_gem.GetX()/2);

            CreateGumballsOnPlanes();

            _bezelCutter = new BezelCutter(_gem);
            _bezelCutter.OnChange += BezelCutter_OnChange;

            _currentLayerColor = RhinoDoc.ActiveDoc.Layers.CurrentLayer.Color;

            if (_currentLayerColor == Color.Black)
            {
                _currentLayerColor = Color.White;
            }

            EvsaVanMaterial lMaterial;

            var b = Kernel.LibraryMaterial.GetDefaultMetalMaterial(out lMaterial);

            _metalDisplayMaterial = new DisplayMaterial();

            if (lMaterial != null)
            {
                _metalDisplayMaterial = new DisplayMaterial(lMaterial.DisplayMaterial);
            }

            var index = RhinoDoc.ActiveDoc.Layers.CurrentLayer.RenderMaterialIndex;
            var material = RhinoDoc.ActiveDoc.Materials[index];
            _materialShaded = new DisplayMaterial(material);
            // Unlike the other constructor, the ghost colour here is Rhino's default object colour
            // rather than the layer colour.
            _materialGhosted = new DisplayMaterial(Rhino.ApplicationSettings.AppearanceSettings.DefaultObjectColor, Kernel.Settings.Transparency);

            // With the six main gumballs already created, this only repositions them, so they keep
            // the drag handlers wired by CreateGumballsOnPlanes.
            SetParametricParameters(parameters);

            CreateProfile();
            CreateCurves();
            UpdateCurves();

            // Leaves the bezel hidden: the display handlers are detached and every gumball, bulge
            // points included, is disabled until Enabled is set to true.
            Enabled = false;
        }

        #region "Public Properties"

        /// <summary>
        /// Adds or removes the bulge point on segment 2→3; the getter reports whether its gumball
        /// exists. Setting the state it already has returns early without a rebuild.
        /// </summary>
        public bool TopBumpingEnabled
        {
            get { return _gumballOnPlaneTopBumping != null; }
            set
            {
                if (value)
                {
                    if (_gumballOnPlaneTopBumping != null)
                        return;
                    Plane gPlane = _plane;
                    // Starts the bulge at the midpoint of gumballs 2 and 3 with the section
                    // plane's axes, so the first curve through the three points is straight.
                    gPlane.Origin = (_gumballOnPlane2.CurrentPlane.Origin + _gumballOnPlane3.CurrentPlane.Origin)/2;
                    _gumballOnPlaneTopBumping = new GumballOnPlane(gPlane);

                    _gumballOnPlaneTopBumping.OnChange += _gumballOnPlaneTopBumping_OnChange;
                    _gumballOnPlaneTopBumping.OnDragging += _gumballOnPlaneTopBumping_OnDragging;
                    _gumballOnPlaneTopBumping.EnableGumball = true;
                    _gumballOnPlaneTopBumping.Style = GumballOnPlaneStyle.Ball;
                }
                else
                {
                    if (_gumballOnPlaneTopBumping == null)
                        return;
                    _gumballOnPlaneTopBumping.EnableGumball = false;
                    _gumballOnPlaneTopBumping.OnChange -= _gumballOnPlaneTopBumping_OnChange;
                    _gumballOnPlaneTopBumping.OnDragging -= _gumballOnPlaneTopBumping_OnDragging;
                    _gumballOnPlaneTopBumping = null;

                }

                // CreateCurves and CreateProfile both read gumball positions directly, so their
                // order does not matter here. UpdateCurves must come after CreateCurves because it
                // lofts the rings that CreateCurves makes.
                CreateCurves();
                CreateProfile();
                UpdateCurves();
            }
        }

        /// <summary>
        /// Works like TopBumpingEnabled for segment 3→4, starting at the midpoint of gumballs 3 and
        /// 4. It reuses the top bulge's drag and change handlers, which work from the sender and so
        /// serve any bulge gumball.
        /// </summary>
        public bool SideBumpingEnabled
        {
            get { return _gumballOnPlaneSideBumping != null; }
            set
            {
                if (value)
                {
                    if (_gumballOnPlaneSideBumping != null)
                        return;
                    Plane gPlane = _plane;
                    gPlane.Origin = (_gumballOnPlane3.CurrentPlane.Origin + _gumballOnPlane4.CurrentPlane.Origin)/2;
                    _gumballOnPlaneSideBumping = new GumballOnPlane(gPlane);
                    _gumballOnPlaneSideBumping.OnChange += _gumballOnPlaneTopBumping_OnChange;
                    _gumballOnPlaneSideBumping.OnDragging += _gumballOnPlaneTopBumping_OnDragging;
                    _gumballOnPlaneSideBumping.EnableGumball = true;
                    _gumballOnPlaneSideBumping.Style = GumballOnPlaneStyle.Ball;
                }
                else
                {
                    if (_gumballOnPlaneSideBumping == null)
                        return;
                    _gumballOnPlaneSideBumping.EnableGumball = false;
                    _gumballOnPlaneSideBumping.OnChange -= _gumballOnPlaneTopBumping_OnChange;
                    _gumballOnPlaneSideBumping.OnDragging -= _gumballOnPlaneTopBumping_OnDragging;
                    _gumballOnPlaneSideBumping = null;
                }

                CreateCurves();
                CreateProfile();
                UpdateCurves();
            }
        }

        /// <summary>
        /// Works like TopBumpingEnabled for segment 4→5, starting at the midpoint of gumballs 4 and
        /// 5, and also uses the shared bulge handlers.
        /// </summary>
        public bool BottomBumpingEnabled
        {
            get { return _gumballOnPlaneBottomBumping != null; }
            set
            {
                if (value)
                {
                    if (_gumballOnPlaneBottomBumping != null)
                        return;
                    Plane gPlane = _plane;
                    gPlane.Origin = (_gumballOnPlane4.CurrentPlane.Origin + _gumballOnPlane5.CurrentPlane.Origin)/2;
                    _gumballOnPlaneBottomBumping = new GumballOnPlane(gPlane);

                    _gumballOnPlaneBottomBumping.OnChange += _gumballOnPlaneTopBumping_OnChange;
                    _gumballOnPlaneBottomBumping.OnDragging += _gumballOnPlaneTopBumping_OnDragging;
                    _gumballOnPlaneBottomBumping.EnableGumball = true;
                    _gumballOnPlaneBottomBumping.Style = GumballOnPlaneStyle.Ball;
                }
                else
                {
                    if (_gumballOnPlaneBottomBumping == null)
                        return;
                    _gumballOnPlaneBottomBumping.EnableGumball = false;
                    _gumballOnPlaneBottomBumping.OnChange -= _gumballOnPlaneTopBumping_OnChange;
                    _gumballOnPlaneBottomBumping.OnDragging -= _gumballOnPlaneTopBumping_OnDragging;
                    _gumballOnPlaneBottomBumping = null;
                }

                CreateCurves();
                CreateProfile();
                UpdateCurves();
            }
        }

        /// <summary>
        /// Current lofted and possibly cut solid. UpdateCurves replaces it, BezelCutter_OnChange
        /// replaces it with boolean differences, and it is null until the first single-piece join.
        /// </summary>
        public Brep BezelBrep
        {
            get { return _bezelBrep; }
            set { _bezelBrep = value; }
        }

        public Guid GuidGem { get; set; }

        public IGem Gem
        {
            get { return _gem; }
            set { _gem = value; }
        }

        public BezelParameters Parameters
        {
            get { return _parameters; }
        }

        public BezelCutter BezelCutter
        {
            get { return _bezelCutter; }
        }

        /// <summary>
        /// Raised after a successful gumball release and when a bulge drag is rejected; the sender
        /// is this bezel and the args are null.
        /// </summary>
        public event EventHandler OnChange;

        /// <summary>
        /// Turns display and editing on or off together. Enabling first removes the three display
        /// handlers and then adds them, so setting true twice leaves one subscription each. Every
        /// non-null gumball follows the flag.
        /// </summary>
        public bool Enabled
        {
            get { return _enable; }
            set
            {
                _enable = value;

                if (_enable)
                {
                    DisplayPipeline.DrawOverlay -= DisplayPipeline_DrawOverlay;
                    DisplayPipeline.PostDrawObjects -= DisplayPipeline_PostDrawObjects;
                    DisplayPipeline.CalculateBoundingBox -= DisplayPipeline_CalculateBoundingBox;
                    DisplayPipeline.DrawOverlay += DisplayPipeline_DrawOverlay;
                    DisplayPipeline.PostDrawObjects += DisplayPipeline_PostDrawObjects;
                    DisplayPipeline.CalculateBoundingBox += DisplayPipeline_CalculateBoundingBox;
                }
                else
                {
                    DisplayPipeline.DrawOverlay -= DisplayPipeline_DrawOverlay;
                    DisplayPipeline.CalculateBoundingBox -= DisplayPipeline_CalculateBoundingBox;
                    DisplayPipeline.PostDrawObjects -= DisplayPipeline_PostDrawObjects;
                }

                if (_gumballOnPlane1 != null)
                {
                    _gumballOnPlane1.EnableGumball = _enable;
                }

                if (_gumballOnPlane2 != null)
                {
                    _gumballOnPlane2.EnableGumball = _enable;
                }

                if (_gumballOnPlane3 != null)
                {
                    _gumballOnPlane3.EnableGumball = _enable;
                }

                if (_gumballOnPlane4 != null)
                {
                    _gumballOnPlane4.EnableGumball = _enable;
                }

                if (_gumballOnPlane5 != null)
                {
                    _gumballOnPlane5.EnableGumball = _enable;
                }

                if (_gumballOnPlane6 != null)
                {
                    _gumballOnPlane6.EnableGumball = _enable;
                }

                if (_gumballOnPlaneTopBumping != null)
                {
                    _gumballOnPlaneTopBumping.EnableGumball = _enable;
                }

                if (_gumballOnPlaneSideBumping != null)
                {
                    _gumballOnPlaneSideBumping.EnableGumball = _enable;
                }

                if (_gumballOnPlaneBottomBumping != null)
                {
                    _gumballOnPlaneBottomBumping.EnableGumball = _enable;
                }
            }
        }

        #endregion

        #region "Destructor"

        /// <summary>
        /// Detaches this bezel's handlers from each remaining gumball and disables it. The six main
        /// gumballs carry the shared main handlers and the three bulge gumballs carry the shared
        /// bulge handlers, which matches how they were subscribed.
        /// </summary>
        ~Bezel()
        {
            if (_gumballOnPlane1 != null)
            {
                _gumballOnPlane1.OnChange -= _gumballOnPlane1_OnChange;
                _gumballOnPlane1.OnDragging -= _gumballOnPlane1_OnDragging;
                _gumballOnPlane1.EnableGumball = false;
            }

            if (_gumballOnPlane2 != null)
            {
                _gumballOnPlane2.OnChange -= _gumballOnPlane1_OnChange;
                _gumballOnPlane2.OnDragging -= _gumballOnPlane1_OnDragging;
                _gumballOnPlane2.EnableGumball = false;
            }

            if (_gumballOnPlane3 != null)
            {
                _gumballOnPlane3.OnChange -= _gumballOnPlane1_OnChange;
                _gumballOnPlane3.OnDragging -= _gumballOnPlane1_OnDragging;
                _gumballOnPlane3.EnableGumball = false;
            }

            if (_gumballOnPlane4 != null)
            {
                _gumballOnPlane4.OnChange -= _gumballOnPlane1_OnChange;
                _gumballOnPlane4.OnDragging -= _gumballOnPlane1_OnDragging;
                _gumballOnPlane4.EnableGumball = false;
            }

            if (_gumballOnPlane5 != null)
            {
                _gumballOnPlane5.OnChange -= _gumballOnPlane1_OnChange;
                _gumballOnPlane5.OnDragging -= _gumballOnPlane1_OnDragging;
                _gumballOnPlane5.EnableGumball = false;
            }

            if (_gumballOnPlane6 != null)
            {
                _gumballOnPlane6.OnChange -= _gumballOnPlane1_OnChange;
                _gumballOnPlane6.OnDragging -= _gumballOnPlane1_OnDragging;
                _gumballOnPlane6.EnableGumball = false;
            }
            if (_gumballOnPlaneTopBumping != null)
            {
                _gumballOnPlaneTopBumping.OnChange -= _gumballOnPlaneTopBumping_OnChange;
                _gumballOnPlaneTopBumping.OnDragging -= _gumballOnPlaneTopBumping_OnDragging;
                _gumballOnPlaneTopBumping.EnableGumball = false;
            }

            if (_gumballOnPlaneSideBumping != null)
            {
                _gumballOnPlaneSideBumping.OnChange -= _gumballOnPlaneTopBumping_OnChange;
                _gumballOnPlaneSideBumping.OnDragging -= _gumballOnPlaneTopBumping_OnDragging;
                _gumballOnPlaneSideBumping.EnableGumball = false;
            }

            if (_gumballOnPlaneBottomBumping != null)
            {
                _gumballOnPlaneBottomBumping.OnChange -= _gumballOnPlaneTopBumping_OnChange;
                _gumballOnPlaneBottomBumping.OnDragging -= _gumballOnPlaneTopBumping_OnDragging;
                _gumballOnPlaneBottomBumping.EnableGumball = false;
            }
        }

        #endregion

        #region "Disposable"

        /// <summary>
        /// Disables and drops every gumball, stops the cutter drawing and detaches the display
        /// handlers. Afterwards the main gumball fields are null, so methods that read them must
        /// not be called on a disposed bezel.
        /// </summary>
        public void Dispose()
        {
            if (_gumballOnPlane1 != null)
            {
                _gumballOnPlane1.EnableGumball = false;
                _gumballOnPlane1 = null;
            }

            if (_gumballOnPlane2 != null)
            {
                _gumballOnPlane2.EnableGumball = false;
                _gumballOnPlane2 = null;
            }

            if (_gumballOnPlane3 != null)
            {
                _gumballOnPlane3.EnableGumball = false;
                _gumballOnPlane3 = null;
            }

            if (_gumballOnPlane4 != null)
            {
                _gumballOnPlane4.EnableGumball = false;
                _gumballOnPlane4 = null;
            }

            if (_gumballOnPlane5 != null)
            {
                _gumballOnPlane5.EnableGumball = false;
                _gumballOnPlane5 = null;
            }

            if (_gumballOnPlane6 != null)
            {
                _gumballOnPlane6.EnableGumball = false;
                _gumballOnPlane6 = null;
            }

            if (_gumballOnPlaneBottomBumping != null)
            {
                _gumballOnPlaneBottomBumping.EnableGumball = false;
                _gumballOnPlaneBottomBumping = null;
            }

            if (_gumballOnPlaneSideBumping != null)
            {
                _gumballOnPlaneSideBumping.EnableGumball = false;
                _gumballOnPlaneSideBumping = null;
            }

            if (_gumballOnPlaneTopBumping != null)
            {
                _gumballOnPlaneTopBumping.EnableGumball = false;
                _gumballOnPlaneTopBumping = null;
            }

            _bezelCutter.DrawAll = false;
            DisplayPipeline.PostDrawObjects -= DisplayPipeline_PostDrawObjects;
            DisplayPipeline.DrawOverlay -= DisplayPipeline_DrawOverlay;
            DisplayPipeline.CalculateBoundingBox -= DisplayPipeline_CalculateBoundingBox;
        }

        #endregion


        /// <summary>
        /// Lays out the six main gumballs from _parameters in section-plane coordinates (x along
        /// gem X, y along gem Z) and subscribes each to the shared main handlers. Example with
        /// TopMiddleHeight 0.2, WidthTop 0.5, Height 2 and WidthBottom 0.4: P1 is (0,0), P2
        /// (0,0.2), P3 (0.5,0.2), P4 (0.5,−1.8) and P5 (0.1,−1.8).
        /// </summary>
        private void CreateGumballsOnPlanes()
        {
            var xV = _plane.XAxis;
            var yV = _plane.YAxis;
            xV.Unitize();
            yV.Unitize();
            // Every gumball plane copies the section plane's axes and only the origins differ;
            // CheckSnappings aligns points along these axes.
            var topP = new Plane(_plane);
            var topMiddleheightP = new Plane(_plane);
            var widthTopP = new Plane(_plane);
            var heightP = new Plane(_plane);
            var widthBottomP = new Plane(_plane);
            var bottomMiddleHeightP = new Plane(_plane);

            var topPoint = _plane.Origin;
            topP.Origin = topPoint;

            var topMiddleHeightPoint = _plane.Origin;
            topMiddleHeightPoint.Transform(Transform.Translation(yV*_parameters.TopMiddleHeight));
            topMiddleheightP.Origin = topMiddleHeightPoint;

            var widthTopPoint = topMiddleHeightPoint;
            widthTopPoint.Transform(Transform.Translation(xV*_parameters.WidthTop));
            widthTopP.Origin = widthTopPoint;

            var heightPoint = widthTopPoint;
            heightPoint.Transform(Transform.Translation(-yV*_parameters.Height));
            heightP.Origin = heightPoint;

            var widthBottomPoint = heightPoint;
            widthBottomPoint.Transform(Transform.Translation(-xV*_parameters.WidthBottom));
            widthBottomP.Origin = widthBottomPoint;

            // Point 6 rises from point 5 by (Height − WidthBottom − WidthTop)·1.4 and shifts back
            // by WidthBottom; with the example values it rises 1.1·1.4 = 1.54 to y −0.26 and lands
            // at x −0.3, left of point 1.
            var bottomMiddleHeightPoint = widthBottomPoint;
            bottomMiddleHeightPoint.Transform(Transform.Translation(yV*
                                                                    (_parameters.Height - _parameters.WidthBottom -
                                                                     _parameters.WidthTop)*1.4));
            bottomMiddleHeightPoint.Transform(Transform.Translation(-xV*_parameters.WidthBottom));
            bottomMiddleHeightP.Origin = bottomMiddleHeightPoint;

            _gumballOnPlane1 = new GumballOnPlane(topP);
            _gumballOnPlane1.OnChange += _gumballOnPlane1_OnChange;
            _gumballOnPlane1.OnDragging += _gumballOnPlane1_OnDragging;
            _gumballOnPlane1.Style = GumballOnPlaneStyle.Ball;

            _gumballOnPlane2 = new GumballOnPlane(topMiddleheightP);
            _gumballOnPlane2.OnChange += _gumballOnPlane1_OnChange;
            _gumballOnPlane2.OnDragging += _gumballOnPlane1_OnDragging;
            _gumballOnPlane2.Style = GumballOnPlaneStyle.Ball;

            _gumballOnPlane3 = new GumballOnPlane(widthTopP);
            _gumballOnPlane3.OnChange += _gumballOnPlane1_OnChange;
            _gumballOnPlane3.OnDragging += _gumballOnPlane1_OnDragging;
            _gumballOnPlane3.Style = GumballOnPlaneStyle.Ball;

            _gumballOnPlane4 = new GumballOnPlane(heightP);
            _gumballOnPlane4.OnChange += _gumballOnPlane1_OnChange;
            _gumballOnPlane4.OnDragging += _gumballOnPlane1_OnDragging;
            _gumballOnPlane4.Style = GumballOnPlaneStyle.Ball;

            _gumballOnPlane5 = new GumballOnPlane(widthBottomP);
            _gumballOnPlane5.OnChange += _gumballOnPlane1_OnChange;
            _gumballOnPlane5.OnDragging += _gumballOnPlane1_OnDragging;
            _gumballOnPlane5.Style = GumballOnPlaneStyle.Ball;

            _gumballOnPlane6 = new GumballOnPlane(bottomMiddleHeightP);
            _gumballOnPlane6.OnChange += _gumballOnPlane1_OnChange;
            _gumballOnPlane6.OnDragging += _gumballOnPlane1_OnDragging;
            _gumballOnPlane6.Style = GumballOnPlaneStyle.Ball;
        }

        /// <summary>
        /// Drag handler for the bulge gumballs. A move that makes the profile cross itself puts the
        /// gumball back at the last accepted point and raises OnChange. An accepted move records
        /// the point, applies snapping and redraws only the profile, leaving the brep to the
        /// release handler.
        /// </summary>
        private void _gumballOnPlaneTopBumping_OnDragging(object sender, EventArgs e)
        {
            if (ExistIntersections())
            {
                var plane = (sender as GumballOnPlane).CurrentPlane;
                plane.Origin = _lastGoodPoint;
                (sender as GumballOnPlane).CurrentPlane = plane;

                if (OnChange != null)
                    OnChange(this, null);
            }
            else
            {
                _lastGoodPoint = (sender as GumballOnPlane).CurrentPlane.Origin;
                CheckSnappings(sender as GumballOnPlane);
                CreateProfile();
            }
        }

        /// <summary>
        /// Release handler for the bulge gumballs: a position that crosses the profile is ignored;
        /// otherwise the profile, the rings and the brep are rebuilt and listeners are notified.
        /// </summary>
        private void _gumballOnPlaneTopBumping_OnChange(object sender, EventArgs e)
        {
            if (ExistIntersections())
                return;

            CreateProfile();
            CreateCurves();
            UpdateCurves();
            if (OnChange != null)
                OnChange(this, null);
        }

        /// <summary>
        /// Drag handler for the six main gumballs; unlike the bulge version, it raises no OnChange
        /// when it rejects a move.
        /// </summary>
        private void _gumballOnPlane1_OnDragging(object sender, EventArgs e)
        {
            if (ExistIntersections())
            {
                var plane = (sender as GumballOnPlane).CurrentPlane;
                plane.Origin = _lastGoodPoint;
                (sender as GumballOnPlane).CurrentPlane = plane;
                return;
            }

            // Recorded before snapping, so a later rejected step returns the gumball to this
            // unsnapped position.
            _lastGoodPoint = (sender as GumballOnPlane).CurrentPlane.Origin;
            CheckSnappings(sender as GumballOnPlane);
            CreateProfile();
        }

        /// <summary>
        /// Release handler for the six main gumballs; a crossing profile leaves the last built
        /// geometry in place and raises nothing.
        /// </summary>
        private void _gumballOnPlane1_OnChange(object sender, EventArgs e)
        {
            if (ExistIntersections())
                return;

            CreateProfile();
            CreateCurves();
            UpdateCurves();
            if (OnChange != null)
                OnChange(this, null);
        }

        /// <summary>
        /// Reports whether the closed profile crosses itself. Straight segments are tested against
        /// each other as finite lines, skipping a segment against itself and pairs that share an
        /// endpoint. Straight segments are then tested against each bulge curve, counting only hits
        /// away from the ends of both. Bulge curves are not tested against one another.
        /// </summary>
        private bool ExistIntersections()
        {
            var lines = new List<Line>();
            var profileCurves = new List<Curve>();

            // Segments are gathered in profile order 1→2, 2→3, 3→4, 4→5, 5→6, 6→1; a bulged
            // segment goes into profileCurves instead of lines.
            lines.Add(new Line(_gumballOnPlane1.CurrentPlane.Origin, _gumballOnPlane2.CurrentPlane.Origin));

            if (_gumballOnPlaneTopBumping != null)
            {
                var pts = new List<Point3d>
                              {
                                  _gumballOnPlane2.CurrentPlane.Origin,
                                  _gumballOnPlaneTopBumping.CurrentPlane.Origin,
                                  _gumballOnPlane3.CurrentPlane.Origin
                              };
                var c = Curve.CreateInterpolatedCurve(pts, 3);
                profileCurves.Add(c);
            }
            else
                lines.Add(new Line(_gumballOnPlane2.CurrentPlane.Origin, _gumballOnPlane3.CurrentPlane.Origin));

            if (_gumballOnPlaneSideBumping != null)
            {
                var pts = new List<Point3d>
                              {
                                  _gumballOnPlane3.CurrentPlane.Origin,
                                  _gumballOnPlaneSideBumping.CurrentPlane.Origin,
                                  _gumballOnPlane4.CurrentPlane.Origin
                              };
                var c = Curve.CreateInterpolatedCurve(pts, 3);
                profileCurves.Add(c);
            }
            else
                lines.Add(new Line(_gumballOnPlane3.CurrentPlane.Origin, _gumballOnPlane4.CurrentPlane.Origin));

            if (_gumballOnPlaneBottomBumping != null)
            {
                var pts = new List<Point3d>
                              {
                                  _gumballOnPlane4.CurrentPlane.Origin,
                                  _gumballOnPlaneBottomBumping.CurrentPlane.Origin,
                                  _gumballOnPlane5.CurrentPlane.Origin
                              };
                var c = Curve.CreateInterpolatedCurve(pts, 3);
                profileCurves.Add(c);
            }
            else
                lines.Add(new Line(_gumballOnPlane4.CurrentPlane.Origin, _gumballOnPlane5.CurrentPlane.Origin));

            lines.Add(new Line(_gumballOnPlane5.CurrentPlane.Origin, _gumballOnPlane6.CurrentPlane.Origin));
            lines.Add(new Line(_gumballOnPlane6.CurrentPlane.Origin, _gumballOnPlane1.CurrentPlane.Origin));


            // Both loops run over all lines, so each pair is visited twice; the first hit returns
            // true.
            for (var i = 0; i < lines.Count; i++)
            {
                var firstLine = lines[i];
                for (var j = 0; j < lines.Count; j++)
                {
                    var secondLine = lines[j];
                    // Line equality compares both endpoints, so this skips a segment paired with
                    // itself. The next two checks skip neighbours joined end to start, such as 1→2
                    // and 2→3, whose shared point would otherwise count as a crossing.
                    if (firstLine == secondLine)
                        continue;
                    if (firstLine.From == secondLine.To)
                        continue;
                    if (secondLine.From == firstLine.To)
                        continue;

                    double a, b;

                    // The final true limits the test to the finite segments, so lines that would
                    // meet only when extended are ignored.
                    if (Intersection.LineLine(firstLine, secondLine, out a, out b, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance,
                                              true))
                    {
                        return true;
                    }
                }
            }

            if (profileCurves.Count > 0)
            {
                for (var i = 0; i < lines.Count; i++)
                {
                    var firstLine = lines[i].ToNurbsCurve();

                    for (var j = 0; j < profileCurves.Count; j++)
                    {
                        var secondLine = profileCurves[j];

                        // Zero tolerances ask for exact hits; a joint shared with a neighbouring
                        // segment falls on a domain end and is filtered out below.
                        var ccx = Intersection.CurveCurve(firstLine, secondLine, 0.0, 0.0);

                        if (ccx.Count > 0)
                            foreach (var ccxEvent in ccx)
                            {
                                // A hit counts only if all four checks hold; a hit at either end
                                // of the line or the curve is the joint of adjacent segments.
                                // Example: segment 3→4 touches the top bulge curve 2→3 at point 3,
                                // the line's domain start, so that hit is ignored.
                                var firstCondition = firstLine.Domain.Min != ccxEvent.ParameterA;
                                var secondCondition = firstLine.Domain.Max != ccxEvent.ParameterA;
                                var thirdCondition = secondLine.Domain.Min != ccxEvent.ParameterB;
                                var fourthCondition = secondLine.Domain.Max != ccxEvent.ParameterB;

                                if (firstCondition && secondCondition && thirdCondition && fourthCondition)
                                    return true;
                            }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Snaps the dragged gumball into line with the others. Each other point is remapped into
        /// the dragged gumball's plane, and any in-plane coordinate below _sensibilityDistance is
        /// zeroed by moving the plane along that axis. Example: with radius 0.1, another point at
        /// relative (0.04, 1.5) shifts the plane 0.04 along X and leaves Y alone.
        /// </summary>
        private void CheckSnappings(GumballOnPlane gumball)
        {
            // Yellow marks the gumball being checked; ColorOver turns IndianRed once a snap is
            // applied.
            gumball.Color = Color.Yellow;
            _currentGumballPoint = gumball.CurrentPlane.Origin;

            var list =
                new List<GumballOnPlane>(new[]
                                             {
                                                 _gumballOnPlane1, _gumballOnPlane2, _gumballOnPlane2, _gumballOnPlane3,
                                                 _gumballOnPlane4,
                                                 _gumballOnPlane5, _gumballOnPlane6
                                             });

            {
                // Bulge points take part in snapping only when they exist and are enabled.
                if (_gumballOnPlaneBottomBumping != null)
                {
                    if (_gumballOnPlaneBottomBumping.EnableGumball)
                    {
                        list.Add(_gumballOnPlaneBottomBumping);
                    }
                }

                if (_gumballOnPlaneSideBumping != null)
                {
                    if (_gumballOnPlaneSideBumping.EnableGumball)
                    {
                        list.Add(_gumballOnPlaneSideBumping);
                    }
                }

                if (_gumballOnPlaneTopBumping != null)
                {
                    if (_gumballOnPlaneTopBumping.EnableGumball)
                    {
                        list.Add(_gumballOnPlaneTopBumping);
                    }
                }
            }


            // bezelPlane accumulates the shifts, so later points are compared with the already
            // snapped position.
            var bezelPlane = gumball.CurrentPlane;
            foreach (var sourceModelGumball in list)
            {
                if (sourceModelGumball == gumball)
                    continue;

                Point3d newRelativePos;
                bezelPlane.RemapToPlaneSpace(sourceModelGumball.CurrentPlane.Origin, out newRelativePos);

                // A point that is far off on both axes is skipped; a point that is near on one
                // axis snaps on that axis only.
                if (Math.Abs(newRelativePos.X) >= _sensibilityDistance && Math.Abs(newRelativePos.Y) >= _sensibilityDistance)
                    continue;

                if (Math.Abs(newRelativePos.X) < _sensibilityDistance)
                {
                    var vX = bezelPlane.XAxis*newRelativePos.X;
                    bezelPlane.Translate(vX);
                }

                if (Math.Abs(newRelativePos.Y) < _sensibilityDistance)
                {
                    var vY = bezelPlane.YAxis*newRelativePos.Y;
                    var x = bezelPlane.Translate(vY);
                }

                // Assigned after each snap, so the gumball takes the accumulated position even if
                // later points add no further shift.
                gumball.CurrentPlane = new Plane(bezelPlane);
                gumball.ColorOver = Color.IndianRed;
            }
        }

        /// <summary>
        /// Applies the cutter breps. It rebuilds the uncut brep with UpdateCurves, then subtracts
        /// each cutter brep in turn. A difference is kept only when it yields exactly one brep;
        /// otherwise that cutter is skipped and the brep stays as before that step. Nothing happens
        /// while the cutter is disabled or has no breps.
        /// </summary>
        private void BezelCutter_OnChange(object sender, EventArgs e)
        {
            if (!_bezelCutter.Enable)
                return;

            var breps = _bezelCutter.Breps;
            if (breps != null)
            {
                UpdateCurves();
                foreach (var brep in breps)
                {
                    var result = Brep.CreateBooleanDifference(_bezelBrep, brep, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);

                    if (result != null)
                    {
                        if (result.Length == 1)
                        {
                            _bezelBrep = result[0].DuplicateBrep();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies gumball distances back into _parameters. Each length is the straight distance
        /// between consecutive points, so bulges do not change them, and BottomMiddleHeight is the
        /// distance from point 1 to point 6. With the layout example, BottomMiddleHeight is √(0.3²
        /// + 0.26²) ≈ 0.397.
        /// </summary>
        private void UpdateParameters()
        {
            _parameters.TopMiddleHeight = _gumballOnPlane1.CurrentPlane.Origin.DistanceTo(_gumballOnPlane2.CurrentPlane.Origin);
            _parameters.WidthTop = _gumballOnPlane2.CurrentPlane.Origin.DistanceTo(_gumballOnPlane3.CurrentPlane.Origin);
            _parameters.Height = _gumballOnPlane3.CurrentPlane.Origin.DistanceTo(_gumballOnPlane4.CurrentPlane.Origin);
            _parameters.WidthBottom = _gumballOnPlane4.CurrentPlane.Origin.DistanceTo(_gumballOnPlane5.CurrentPlane.Origin);
            _parameters.BottomMiddleHeight = _gumballOnPlane1.CurrentPlane.Origin.DistanceTo(_gumballOnPlane6.CurrentPlane.Origin);
        }

        /// <summary>
        /// Rebuilds the closed profile from the gumballs: a bulged segment becomes a degree-3
        /// interpolated curve through the bulge point and every other segment a straight LineCurve.
        /// It then refreshes _parameters and redraws the views.
        /// </summary>
        private void CreateProfile()
        {
            var lines = new List<Curve>();
            lines.Add(new LineCurve(_gumballOnPlane1.CurrentPlane.Origin, _gumballOnPlane2.CurrentPlane.Origin));

            if (_gumballOnPlaneTopBumping != null)
            {
                var pts = new List<Point3d>
                              {
                                  _gumballOnPlane2.CurrentPlane.Origin,
                                  _gumballOnPlaneTopBumping.CurrentPlane.Origin,
                                  _gumballOnPlane3.CurrentPlane.Origin
                              };
                var c = Curve.CreateInterpolatedCurve(pts, 3);
                lines.Add(c);
            }
            else
                lines.Add(new LineCurve(_gumballOnPlane2.CurrentPlane.Origin, _gumballOnPlane3.CurrentPlane.Origin));

            if (_gumballOnPlaneSideBumping != null)
            {
                var pts = new List<Point3d>
                              {
                                  _gumballOnPlane3.CurrentPlane.Origin,
                                  _gumballOnPlaneSideBumping.CurrentPlane.Origin,
                                  _gumballOnPlane4.CurrentPlane.Origin
                              };
                var c = Curve.CreateInterpolatedCurve(pts, 3);
                lines.Add(c);
            }
            else
                lines.Add(new LineCurve(_gumballOnPlane3.CurrentPlane.Origin, _gumballOnPlane4.CurrentPlane.Origin));

            if (_gumballOnPlaneBottomBumping != null)
            {
                var pts = new List<Point3d>
                              {
                                  _gumballOnPlane4.CurrentPlane.Origin,
                                  _gumballOnPlaneBottomBumping.CurrentPlane.Origin,
                                  _gumballOnPlane5.CurrentPlane.Origin
                              };
                var c = Curve.CreateInterpolatedCurve(pts, 3);
                lines.Add(c);
            }
            else
                lines.Add(new LineCurve(_gumballOnPlane4.CurrentPlane.Origin, _gumballOnPlane5.CurrentPlane.Origin));

            lines.Add(new LineCurve(_gumballOnPlane5.CurrentPlane.Origin, _gumballOnPlane6.CurrentPlane.Origin));
            lines.Add(new LineCurve(_gumballOnPlane6.CurrentPlane.Origin, _gumballOnPlane1.CurrentPlane.Origin));

            // Only the first joined curve is kept; if nothing is returned, the previous profile
            // stays.
            var curves = Curve.JoinCurves(lines);

            if (curves != null)
                if (curves.Length > 0)
                    _profile = curves[0];

            UpdateParameters();
            RhinoDoc.ActiveDoc.Views.Redraw();
        }

        /// <summary>
        /// Makes one section ring per profile point: the gem outline is copied, offset within the
        /// gem plane by the point's horizontal distance, and lifted along the gem normal by its
        /// vertical distance, both taken from CalculateOffsets. Bulge rings are built only for
        /// bulge gumballs that exist and are nulled otherwise.
        /// </summary>
        private void CreateCurves()
        {
            var line1 = new Line(_gem.GetPlane().Origin, _plane.XAxis*100).ToNurbsCurve();
            var line2 = line1.DuplicateCurve();
            var line3 = line1.DuplicateCurve();
            var line4 = line1.DuplicateCurve();
            var line5 = line1.DuplicateCurve();
            var line6 = line1.DuplicateCurve();

            var lineTB = line1.DuplicateCurve();
            var lineSB = line1.DuplicateCurve();
            var lineBB = line1.DuplicateCurve();

            Curve gCurve;
            Vector3d gemNormal;

            // Without a gem or a gem curve, the previous rings are kept and nothing changes.
            if (_gem != null)
            {
                gCurve = _gem.GetCurve();
                gemNormal = _gem.GetPlane().Normal;
            }
            else
            {
                return;
            }
            gemNormal.Unitize();
            if (gCurve == null)
                return;

            var gemp = _gem.GetPlane();
            _curve1 = gCurve.DuplicateCurve();

            double d, du;

            // Example: if point 1 sits 0.3 beyond the section-plane origin along gem X and 0.1
            // along gem Z, d is 0.3 and du is 0.1, so ring 1 is the gem curve offset by 0.3 and
            // moved 0.1 along the normal.
            CalculateOffsets(1, out d, out du);

            // A zero offset skips Offset and keeps the plain copy; an offset that fails or splits
            // into several curves also leaves the unoffset copy.
            if (Math.Abs(d - 0) > double.Epsilon)
            {
                var offsetCurves = _curve1.Offset(gemp, d, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance, CurveOffsetCornerStyle.Sharp);
                if (offsetCurves != null)
                {
                    if (offsetCurves.Length == 1)
                        _curve1 = offsetCurves[0];
                }
            }

            _curve1.Translate(gemNormal*du);
            line1.Translate(gemNormal*du);

            _curve2 = gCurve.DuplicateCurve();
            CalculateOffsets(2, out d, out du);

            if (Math.Abs(d - 0) > double.Epsilon)
            {
                var offsetCurves = _curve2.Offset(gemp, d, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance, CurveOffsetCornerStyle.Sharp);
                if (offsetCurves != null)
                {
                    if (offsetCurves.Length == 1)
                        _curve2 = offsetCurves[0];
                }
            }

            _curve2.Translate(gemNormal*du);
            line2.Translate(gemNormal*du);

            _curve3 = gCurve.DuplicateCurve();
            CalculateOffsets(3, out d, out du);

            if (Math.Abs(d - 0) > double.Epsilon)
            {
                var offsetCurves = _curve3.Offset(gemp, d, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance, CurveOffsetCornerStyle.Sharp);
                if (offsetCurves != null)
                {
                    if (offsetCurves.Length == 1)
                        _curve3 = offsetCurves[0];
                }
            }

            _curve3.Translate(gemNormal*du);
            line3.Translate(gemNormal*du);

            _curve4 = gCurve.DuplicateCurve();
            CalculateOffsets(4, out d, out du);

            if (Math.Abs(d - 0) > double.Epsilon)
            {
                var offsetCurves = _curve4.Offset(gemp, d, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance, CurveOffsetCornerStyle.Sharp);
                if (offsetCurves != null)
                {
                    if (offsetCurves.Length == 1)
                        _curve4 = offsetCurves[0];
                }
            }

            _curve4.Translate(gemNormal*du);
            line4.Translate(gemNormal*du);

            _curve5 = gCurve.DuplicateCurve();
            CalculateOffsets(5, out d, out du);

            if (Math.Abs(d - 0) > double.Epsilon)
            {
                var offsetCurves = _curve5.Offset(gemp, d, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance, CurveOffsetCornerStyle.Sharp);
                if (offsetCurves != null)
                {
                    if (offsetCurves.Length == 1)
                        _curve5 = offsetCurves[0];
                }
            }

            _curve5.Translate(gemNormal*du);
            line5.Translate(gemNormal*du);

            _curve6 = gCurve.DuplicateCurve();
            CalculateOffsets(6, out d, out du);

            if (Math.Abs(d - 0) > double.Epsilon)
            {
                var offsetCurves = _curve6.Offset(gemp, d, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance, CurveOffsetCornerStyle.Sharp);
                if (offsetCurves != null)
                {
                    if (offsetCurves.Length == 1)
                        _curve6 = offsetCurves[0];
                }
            }

            _curve6.Translate(gemNormal*du);
            line6.Translate(gemNormal*du);

            // Bulge rings use codes −2, −3 and −4 in CalculateOffsets.
            if (_gumballOnPlaneTopBumping != null)
            {
                _curveTopBumping = gCurve.DuplicateCurve();
                CalculateOffsets(-2, out d, out du);

                if (Math.Abs(d - 0) > double.Epsilon)
                {
                    var offsetCurves = _curveTopBumping.Offset(gemp, d, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance, CurveOffsetCornerStyle.Sharp);
                    if (offsetCurves != null)
                    {
                        if (offsetCurves.Length == 1)
                            _curveTopBumping = offsetCurves[0];
                    }
                }

                _curveTopBumping.Translate(gemNormal*du);
                lineTB.Translate(gemNormal*du);
            }
            else
                _curveTopBumping = null;

            if (_gumballOnPlaneSideBumping != null)
            {
                _curveSideBumping = gCurve.DuplicateCurve();

                CalculateOffsets(-3, out d, out du);

                if (Math.Abs(d - 0) > double.Epsilon)
                {
                    var offsetCurves = _curveSideBumping.Offset(gemp, d, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance, CurveOffsetCornerStyle.Sharp);

                    if (offsetCurves != null)
                    {
                        if (offsetCurves.Length == 1)
                            _curveSideBumping = offsetCurves[0];
                    }
                }

                _curveSideBumping.Translate(gemNormal*du);
                lineSB.Translate(gemNormal*du);
            }
            else
                _curveSideBumping = null;

            if (_gumballOnPlaneBottomBumping != null)
            {
                _curveBottomBumping = gCurve.DuplicateCurve();

                CalculateOffsets(-4, out d, out du);

                if (Math.Abs(d - 0) > double.Epsilon)
                {
                    var offsetCurves = _curveBottomBumping.Offset(gemp, d, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance,
                                                                  CurveOffsetCornerStyle.Sharp);
                    if (offsetCurves != null)
                    {
                        if (offsetCurves.Length == 1)
                            _curveBottomBumping = offsetCurves[0];
                    }
                }

                _curveBottomBumping.Translate(gemNormal*du);
                lineBB.Translate(gemNormal*du);
            }
            else
                _curveBottomBumping = null;

            var lCurves = new List<Curve>
                              {
                                  _curve1,
                                  _curve2,
                                  _curve3,
                                  _curve4,
                                  _curve5,
                                  _curve6
                              };

            var lLines = new List<Curve>
                             {
                                 line1,
                                 line2,
                                 line3,
                                 line4,
                                 line5,
                                 line6
                             };

            if (_gumballOnPlaneTopBumping != null)
            {
                lCurves.Add(_curveTopBumping);
                lLines.Add(lineTB);
            }
            if (_gumballOnPlaneSideBumping != null)
            {
                lCurves.Add(_curveSideBumping);
                lLines.Add(lineSB);
            }
            if (_gumballOnPlaneBottomBumping != null)
            {
                lCurves.Add(_curveBottomBumping);
                lLines.Add(lineBB);
            }
        }

        /// <summary>
        /// Builds the bezel solid by lofting each adjacent pair of rings around the closed profile
        /// (1–2, 2–3, 3–4, 4–5, 5–6, 6–1), with the bulge ring as a middle section where one
        /// exists, and then joins the pieces. A failed loft returns early and leaves the previous
        /// brep; the join is accepted only as a single brep.
        /// </summary>
        private void UpdateCurves()
        {
            // All six main rings are required, so nothing is built before CreateCurves has
            // produced them.
            if (_curve1 == null || _curve2 == null || _curve3 == null || _curve4 == null || _curve5 == null ||
                _curve6 == null)
                return;

            var breps = new List<Brep>();

            Brep[] lofts;
            var lst = new List<Curve>();
            lst.Add(_curve1);
            lst.Add(_curve2);
            lofts = Brep.CreateFromLoft(lst, Point3d.Unset, Point3d.Unset, LoftType.Normal, false);
            if (lofts != null)
            {
                breps.AddRange(lofts);
            }
            else
                return;

            #region "Top Separation"

            // With a top bulge, the 2→3 band lofts through three rings, so the bulge ring shapes
            // its middle.
            if (_gumballOnPlaneTopBumping != null) // Uso bumping
            {
                var lst1 = new List<Curve>();
                lst1.Add(_curve2);
                lst1.Add(_curveTopBumping);
                lst1.Add(_curve3);
                var loft1 = Brep.CreateFromLoft(lst1, Point3d.Unset, Point3d.Unset, LoftType.Normal, false);

                if (loft1 != null)
                {
                    breps.AddRange(loft1);
                }
                else
                    return;
            }
            else // No uso bumping
            {
                var lst1 = new List<Curve>();
                lst1.Add(_curve2);
                lst1.Add(_curve3);
                var loft1 = Brep.CreateFromLoft(lst1, Point3d.Unset, Point3d.Unset, LoftType.Normal, false);

                if (loft1 != null)
                {
                    breps.AddRange(loft1);
                }
                else
                    return;
            }

            #endregion

            #region "Middle Separation"

            if (_gumballOnPlaneSideBumping != null) // Uso bumping
            {
                var lst2 = new List<Curve>();
                lst2.Add(_curve3);
                lst2.Add(_curveSideBumping);
                lst2.Add(_curve4);
                var loft2 = Brep.CreateFromLoft(lst2, Point3d.Unset, Point3d.Unset, LoftType.Normal, false);

                if (loft2 != null)
                {
                    breps.AddRange(loft2);
                }
                else
                    return;
            }
            else // No uso bumping
            {
                var lst2 = new List<Curve>();
                lst2.Add(_curve3);
                lst2.Add(_curve4);
                var loft2 = Brep.CreateFromLoft(lst2, Point3d.Unset, Point3d.Unset, LoftType.Normal, false);

                if (loft2 != null)
                {
                    breps.AddRange(loft2);
                }
                else
                    return;
            }

            #endregion

            #region "Bottom Separation"

            if (_gumballOnPlaneBottomBumping != null) // Uso bumping
            {
                var lst3 = new List<Curve>();
                lst3.Add(_curve4);
                lst3.Add(_curveBottomBumping);
                lst3.Add(_curve5);
                var loft3 = Brep.CreateFromLoft(lst3, Point3d.Unset, Point3d.Unset, LoftType.Normal, false);

                if (loft3 != null)
                {
                    breps.AddRange(loft3);
                }
                else
                    return;
            }
            else // No uso bumping
            {
                var lst3 = new List<Curve>();
                lst3.Add(_curve4);
                lst3.Add(_curve5);
                var loft3 = Brep.CreateFromLoft(lst3, Point3d.Unset, Point3d.Unset, LoftType.Normal, false);

                if (loft3 != null)
                {
                    breps.AddRange(loft3);
                }
                else
                    return;
            }

            #endregion

            // Bands 5→6 and 6→1 never carry a bulge; the last loft closes the band back to ring 1.
            var lst4 = new List<Curve>();
            lst4.Add(_curve5);
            lst4.Add(_curve6);
            var loft4 = Brep.CreateFromLoft(lst4, Point3d.Unset, Point3d.Unset, LoftType.Normal, false);

            if (loft4 != null)
            {
                breps.AddRange(loft4);
            }
            else
                return;

            var lst5 = new List<Curve>();
            lst5.Add(_curve6);
            lst5.Add(_curve1);
            var loft5 = Brep.CreateFromLoft(lst5, Point3d.Unset, Point3d.Unset, LoftType.Normal, false);

            if (loft5 != null)
            {
                breps.AddRange(loft5);
            }
            else
                return;

            // A join that yields several pieces is dropped, and _bezelBrep keeps its previous
            // value.
            var r = Brep.JoinBreps(breps, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);

            if (r != null)
            {
                if (r.Length == 1)
                {
                    _bezelBrep = r[0];
                }
            }
        }

        /// <summary>
        /// Returns a profile point's position relative to the section-plane origin: offset along
        /// gem X and move along gem Z. Both points are mapped from a frame at that origin with gem
        /// X and gem Z axes onto world XY, so the origin becomes (0,0,0) and the results are the
        /// compared point's local X and Y. Codes 1–6 pick the main gumballs; −2, −3 and −4 pick the
        /// top, side and bottom bulges.
        /// </summary>
        private void CalculateOffsets(int gumballCurve, out double offset, out double move)
        {
            var gemp = new Plane(_plane.Origin, _gem.GetPlane().XAxis, _gem.GetPlane().ZAxis);

            var originalGlobalPoint = gemp.Origin;
            // Stays Unset for an unknown code or a missing gumball.
            var compareGlobalPoint = Point3d.Unset;

            switch (gumballCurve)
            {
                case 1:
                    if (_gumballOnPlane1 != null)
                    {
                        var plane1 = _gumballOnPlane1.CurrentPlane;
                        compareGlobalPoint = plane1.Origin;
                    }

                    break;

                case 2:
                    if (_gumballOnPlane2 != null)
                    {
                        var plane2 = _gumballOnPlane2.CurrentPlane;
                        compareGlobalPoint = plane2.Origin;
                    }

                    break;

                case 3:
                    if (_gumballOnPlane3 != null)
                    {
                        var plane3 = _gumballOnPlane3.CurrentPlane;
                        compareGlobalPoint = plane3.Origin;
                    }

                    break;

                case 4:
                    if (_gumballOnPlane4 != null)
                    {
                        var plane4 = _gumballOnPlane4.CurrentPlane;
                        compareGlobalPoint = plane4.Origin;
                    }

                    break;

                case 5:
                    if (_gumballOnPlane5 != null)
                    {
                        var plane5 = _gumballOnPlane5.CurrentPlane;
                        compareGlobalPoint = plane5.Origin;
                    }

                    break;

                case 6:
                    if (_gumballOnPlane6 != null)
                    {
                        var plane6 = _gumballOnPlane6.CurrentPlane;
                        compareGlobalPoint = plane6.Origin;
                    }

                    break;

                case -2:
                    if (_gumballOnPlaneTopBumping != null)
                    {
                        var planeTB = _gumballOnPlaneTopBumping.CurrentPlane;
                        compareGlobalPoint = planeTB.Origin;
                    }
                    break;

                case -3:
                    if (_gumballOnPlaneSideBumping != null)
                    {
                        var planeSB = _gumballOnPlaneSideBumping.CurrentPlane;
                        compareGlobalPoint = planeSB.Origin;
                    }
                    break;

                case -4:
                    if (_gumballOnPlaneBottomBumping != null)
                    {
                        compareGlobalPoint = _gumballOnPlaneBottomBumping.CurrentPlane.Origin;
                    }
                    break;
            }

            originalGlobalPoint.Transform(Transform.PlaneToPlane(gemp, Plane.WorldXY));
            compareGlobalPoint.Transform(Transform.PlaneToPlane(gemp, Plane.WorldXY));

            offset = compareGlobalPoint.X - originalGlobalPoint.X;
            move = compareGlobalPoint.Y - originalGlobalPoint.Y;
        }

        #region "Public Methods"

        /// <summary>
        /// Switches the cutter on or off, then rebuilds the rings and an uncut brep.
        /// </summary>
        public void EnableCutters(bool enable)
        {
            if (_bezelCutter != null)
            {
                _bezelCutter.Enable = enable;
            }
            CreateCurves();
            UpdateCurves();
        }

        /// <summary>
        /// Sets the 2→3 length by moving point 3 along its current direction from point 2 until the
        /// distance equals value. Example: point 2 at (0,0.2), point 3 at (0.5,0.2) and value 0.8
        /// move point 3 to (0.8,0.2). No self-crossing check is made here.
        /// </summary>
        public void SetWidthTop(double value)
        {
            var vX = new Vector3d(_gumballOnPlane3.CurrentPlane.Origin - _gumballOnPlane2.CurrentPlane.Origin);
            vX.Unitize();
            var v = _gumballOnPlane2.CurrentPlane.Origin;
            v.Transform(Transform.Translation(vX*value));
            var p = _gumballOnPlane3.CurrentPlane;
            p.Origin = v;
            _gumballOnPlane3.CurrentPlane = p;

            CreateProfile();
            CreateCurves();
            UpdateCurves();
        }

        /// <summary>
        /// Same as SetWidthTop for the 1→2 length, moving point 2 away from point 1.
        /// </summary>
        public void SetTopMiddleHeight(double value)
        {
            var vX = new Vector3d(_gumballOnPlane2.CurrentPlane.Origin - _gumballOnPlane1.CurrentPlane.Origin);
            vX.Unitize();
            var v = _gumballOnPlane1.CurrentPlane.Origin;
            v.Transform(Transform.Translation(vX*value));
            var p = _gumballOnPlane2.CurrentPlane;
            p.Origin = v;
            _gumballOnPlane2.CurrentPlane = p;

            CreateProfile();
            CreateCurves();
            UpdateCurves();
        }

        /// <summary>
        /// Same as SetWidthTop for the 3→4 length, moving point 4 away from point 3.
        /// </summary>
        public void SetHeight(double value)
        {
            var vX = new Vector3d(_gumballOnPlane4.CurrentPlane.Origin - _gumballOnPlane3.CurrentPlane.Origin);
            vX.Unitize();
            var v = _gumballOnPlane3.CurrentPlane.Origin;
            v.Transform(Transform.Translation(vX*value));
            var p = _gumballOnPlane4.CurrentPlane;
            p.Origin = v;
            _gumballOnPlane4.CurrentPlane = p;

            CreateProfile();
            CreateCurves();
            UpdateCurves();
        }

        /// <summary>
        /// Same as SetWidthTop for the 4→5 length, moving point 5 away from point 4, then keeping
        /// point 5's previous world Z coordinate.
        /// </summary>
        public void SetWidthBottom(double value)
        {
            var vX = new Vector3d(_gumballOnPlane5.CurrentPlane.Origin - _gumballOnPlane4.CurrentPlane.Origin);
            vX.Unitize();
            var v = _gumballOnPlane4.CurrentPlane.Origin;
            v.Transform(Transform.Translation(vX*value));
            v.Z = _gumballOnPlane5.CurrentPlane.Origin.Z;
            var pl = _gumballOnPlane5.CurrentPlane;
            pl.Origin = v;
            _gumballOnPlane5.CurrentPlane = pl;

            CreateProfile();
            CreateCurves();
            UpdateCurves();
        }

        /// <summary>
        /// Fits a unit-gem template to this gem. Each stored plane is carried from the template's
        /// gem plane onto this gem's plane, then scaled about it by the half-width ratio on X and
        /// the depth ratio on Z, with Y unchanged. Example: GetX 6 and GetUnitaryX 2 give 3/1 = 3,
        /// and GetZ 4 and GetUnitaryZ 2 give 2, so local (1, 0, 0.5) becomes (3, 0, 1).
        /// </summary>
        public void SetParametricParameters(BezelParamtericParameters parametricUnitaryParameters)
        {
            double gemRelationX;
            double gemRelationZ;

            var gplane3 = _gem.GetPlane();

            if (_gem != null)
            {
                var gemX = _gem.GetX()/2;
                var gemUnitaryX = _gem.GetUnitaryX()/2;
                var gemZ = _gem.GetZ();
                var gemUnitaryZ = _gem.GetUnitaryZ();

                gemRelationX = gemX/gemUnitaryX;
                gemRelationZ = gemZ/gemUnitaryZ;
            }
            else
            {
                return;
            }

            var p1 = new Plane(parametricUnitaryParameters.Plane1);
            var p2 = new Plane(parametricUnitaryParameters.Plane2);
            var p3 = new Plane(parametricUnitaryParameters.Plane3);
            var p4 = new Plane(parametricUnitaryParameters.Plane4);
            var p5 = new Plane(parametricUnitaryParameters.Plane5);
            var p6 = new Plane(parametricUnitaryParameters.Plane6);

            Plane p7;

            // An Unset bulge plane means the bulge is absent: below, an absent bulge removes any
            // existing bulge gumball, and a present one updates it or creates it.
            if (parametricUnitaryParameters.PlaneBumpingTop != Plane.Unset)
                p7 = new Plane(parametricUnitaryParameters.PlaneBumpingTop);
            else
                p7 = Plane.Unset;

            Plane p8;

            if (parametricUnitaryParameters.PlaneBumpingSide != Plane.Unset)
                p8 = new Plane(parametricUnitaryParameters.PlaneBumpingSide);
            else
                p8 = Plane.Unset;

            Plane p9;

            if (parametricUnitaryParameters.PlaneBumpingBottom != Plane.Unset)
                p9 = new Plane(parametricUnitaryParameters.PlaneBumpingBottom);
            else
                p9 = Plane.Unset;

            var gemTransform = Transform.PlaneToPlane(parametricUnitaryParameters.GemPlane, gplane3);

            // Plane.Transform changes the plane in place; its bool result is not needed.
            var x = p1.Transform(gemTransform);
            x = p1.Transform(Transform.Scale(gplane3, gemRelationX, 1.0, gemRelationZ));

            x = p2.Transform(gemTransform);
            p2.Transform(Transform.Scale(gplane3, gemRelationX, 1.0, gemRelationZ));

            x = p3.Transform(gemTransform);
            x = p3.Transform(Transform.Scale(gplane3, gemRelationX, 1.0, gemRelationZ));

            x = p4.Transform(gemTransform);
            x = p4.Transform(Transform.Scale(gplane3, gemRelationX, 1.0, gemRelationZ));

            x = p5.Transform(gemTransform);
            p5.Transform(Transform.Scale(gplane3, gemRelationX, 1.0, gemRelationZ));

            x = p6.Transform(gemTransform);
            p6.Transform(Transform.Scale(gplane3, gemRelationX, 1.0, gemRelationZ));

            if (p7 != Plane.Unset)
            {
                x = p7.Transform(gemTransform);
                x = p7.Transform(Transform.Scale(gplane3, gemRelationX, 1.0, gemRelationZ));
            }

            if (p8 != Plane.Unset)
            {
                x = p8.Transform(gemTransform);
                x = p8.Transform(Transform.Scale(gplane3, gemRelationX, 1.0, gemRelationZ));
            }

            if (p9 != Plane.Unset)
            {
                x = p9.Transform(gemTransform);
                x = p9.Transform(Transform.Scale(gplane3, gemRelationX, 1.0, gemRelationZ));
            }

            // An existing gumball is only moved, so it keeps its event subscriptions; a gumball
            // created here gets no handlers.
            if (_gumballOnPlane1 == null)
            {
                _gumballOnPlane1 = new GumballOnPlane(p1);
            }
            else
            {
                _gumballOnPlane1.CurrentPlane = p1;
            }

            if (_gumballOnPlane2 == null)
            {
                _gumballOnPlane2 = new GumballOnPlane(p2);
            }
            else
            {
                _gumballOnPlane2.CurrentPlane = p2;
            }

            if (_gumballOnPlane3 == null)
            {
                _gumballOnPlane3 = new GumballOnPlane(p3);
            }
            else
            {
                _gumballOnPlane3.CurrentPlane = p3;
            }

            if (_gumballOnPlane4 == null)
            {
                _gumballOnPlane4 = new GumballOnPlane(p4);
            }
            else
            {
                _gumballOnPlane4.CurrentPlane = p4;
            }

            if (_gumballOnPlane5 == null)
            {
                _gumballOnPlane5 = new GumballOnPlane(p5);
            }
            else
            {
                _gumballOnPlane5.CurrentPlane = p5;
            }

            if (_gumballOnPlane6 == null)
            {
                _gumballOnPlane6 = new GumballOnPlane(p6);
            }
            else
            {
                _gumballOnPlane6.CurrentPlane = p6;
            }

            // A new bulge gumball is created enabled and wired to the shared bulge handlers.
            if (p9 != Plane.Unset)
            {
                if (_gumballOnPlaneBottomBumping == null)
                {
                    _gumballOnPlaneBottomBumping = new GumballOnPlane(p9);
                    _gumballOnPlaneBottomBumping.OnChange += _gumballOnPlaneTopBumping_OnChange;
                    _gumballOnPlaneBottomBumping.OnDragging += _gumballOnPlaneTopBumping_OnDragging;
                    _gumballOnPlaneBottomBumping.Style = GumballOnPlaneStyle.Ball;
                    _gumballOnPlaneBottomBumping.EnableGumball = true;
                }
                else
                {
                    _gumballOnPlaneBottomBumping.CurrentPlane = p9;
                }
            }
            else
            {
                if (_gumballOnPlaneBottomBumping != null)
                {
                    _gumballOnPlaneBottomBumping.EnableGumball = false;
                    _gumballOnPlaneBottomBumping.OnChange -= _gumballOnPlaneTopBumping_OnChange;
                    _gumballOnPlaneBottomBumping.OnDragging -= _gumballOnPlaneTopBumping_OnDragging;
                    _gumballOnPlaneBottomBumping = null;
                }
            }
            if (p8 != Plane.Unset)
            {
                if (_gumballOnPlaneSideBumping == null)
                {
                    _gumballOnPlaneSideBumping = new GumballOnPlane(p8);
                    _gumballOnPlaneSideBumping.Style = GumballOnPlaneStyle.Ball;
                    _gumballOnPlaneSideBumping.OnChange += _gumballOnPlaneTopBumping_OnChange;
                    _gumballOnPlaneSideBumping.OnDragging += _gumballOnPlaneTopBumping_OnDragging;
                    _gumballOnPlaneSideBumping.EnableGumball = true;
                }
                else
                {
                    _gumballOnPlaneSideBumping.CurrentPlane = p8;
                }
            }
            else
            {
                if (_gumballOnPlaneSideBumping != null)
                {
                    _gumballOnPlaneSideBumping.EnableGumball = false;
                    _gumballOnPlaneSideBumping.OnChange -= _gumballOnPlaneTopBumping_OnChange;
                    _gumballOnPlaneSideBumping.OnDragging -= _gumballOnPlaneTopBumping_OnDragging;
                    _gumballOnPlaneSideBumping = null;
                }
            }
            if (p7 != Plane.Unset)
            {
                if (_gumballOnPlaneTopBumping == null)
                {
                    _gumballOnPlaneTopBumping = new GumballOnPlane(p7);
                    _gumballOnPlaneTopBumping.Style = GumballOnPlaneStyle.Ball;
                    _gumballOnPlaneTopBumping.OnChange += _gumballOnPlaneTopBumping_OnChange;
                    _gumballOnPlaneTopBumping.OnDragging += _gumballOnPlaneTopBumping_OnDragging;
                    _gumballOnPlaneTopBumping.EnableGumball = true;
                }
                else
                {
                    _gumballOnPlaneTopBumping.CurrentPlane = p7;
                }
            }
            else
            {
                if (_gumballOnPlaneTopBumping != null)
                {
                    _gumballOnPlaneTopBumping.EnableGumball = false;
                    _gumballOnPlaneTopBumping.OnChange -= _gumballOnPlaneTopBumping_OnChange;
                    _gumballOnPlaneTopBumping.OnDragging -= _gumballOnPlaneTopBumping_OnDragging;
                    _gumballOnPlaneTopBumping = null;
                }
            }

            CreateProfile();
            CreateCurves();
            UpdateCurves();
        }

        /// <summary>
        /// Produces the template that SetParametricParameters reads. It records the current gem
        /// plane and scales each gumball plane about it by the inverse ratios, unitary over actual.
        /// Example: with ratios 3 and 2, local (3,0,1) is stored as (1,0,0.5), so applying the
        /// template to the same gem restores the point. It returns null without a gem, and absent
        /// bulges are not set.
        /// </summary>
        public BezelParamtericParameters GetParametricParameters()
        {
            var bpp = new BezelParamtericParameters();

            if (_gem != null)
            {
                bpp.GemPlane = _gem.GetPlane();
            }
            else
            {
                return null;
            }

            double gemRelationX;
            double gemRelationZ;
            if (_gem != null)
            {
                var gemX = _gem.GetX()/2;
                var gemUnitaryX = _gem.GetUnitaryX()/2;
                gemRelationX = gemUnitaryX/gemX;
                var gemZ = _gem.GetZ();
                var gemUnitaryZ = _gem.GetUnitaryZ();
                gemRelationZ = gemUnitaryZ/gemZ;
            }
            else
            {
                return null;
            }

            var gemPlaneN = _gem.GetPlane();


            bpp.Plane1 = new Plane(_gumballOnPlane1.CurrentPlane);
            var x = bpp.Plane1.Transform(Transform.Scale(gemPlaneN, gemRelationX, 1.0, gemRelationZ));

            bpp.Plane2 = new Plane(_gumballOnPlane2.CurrentPlane);
            bpp.Plane2.Transform(Transform.Scale(gemPlaneN, gemRelationX, 1.0, gemRelationZ));

            bpp.Plane3 = new Plane(_gumballOnPlane3.CurrentPlane);
            x = bpp.Plane3.Transform(Transform.Scale(gemPlaneN, gemRelationX, 1.0, gemRelationZ));

            bpp.Plane4 = new Plane(_gumballOnPlane4.CurrentPlane);
            x = bpp.Plane4.Transform(Transform.Scale(gemPlaneN, gemRelationX, 1.0, gemRelationZ));

            bpp.Plane5 = new Plane(_gumballOnPlane5.CurrentPlane);
            x = bpp.Plane5.Transform(Transform.Scale(gemPlaneN, gemRelationX, 1.0, gemRelationZ));

            bpp.Plane6 = new Plane(_gumballOnPlane6.CurrentPlane);
            x = bpp.Plane6.Transform(Transform.Scale(gemPlaneN, gemRelationX, 1.0, gemRelationZ));

            if (_gumballOnPlaneTopBumping != null)
            {
                bpp.PlaneBumpingTop = new Plane(_gumballOnPlaneTopBumping.CurrentPlane);
                x = bpp.PlaneBumpingTop.Transform(Transform.Scale(gemPlaneN, gemRelationX, 1.0, gemRelationZ));
            }

            if (_gumballOnPlaneSideBumping != null)
            {
                bpp.PlaneBumpingSide = new Plane(_gumballOnPlaneSideBumping.CurrentPlane);
                x = bpp.PlaneBumpingSide.Transform(Transform.Scale(gemPlaneN, gemRelationX, 1.0, gemRelationZ));
            }

            if (_gumballOnPlaneBottomBumping != null)
            {
                bpp.PlaneBumpingBottom = new Plane(_gumballOnPlaneBottomBumping.CurrentPlane);
                x = bpp.PlaneBumpingBottom.Transform(Transform.Scale(gemPlaneN, gemRelationX, 1.0, gemRelationZ));
            }

            return bpp;
        }

        /// <summary>
        /// Draws the profile into a bitmap of the given size. The profile is moved into world XY
        /// through the section plane, shifted so its lower-left corner sits at the origin, scaled
        /// uniformly with a 10% margin per side, sampled into 50 segments and drawn as a centred
        /// brown polygon. Example: a 1×2 profile inflates to 1.2×2.4; at 120×120, relX is 100 and
        /// relY is 50, so 50 is used, giving a 50×100 drawing offset by (35, 10).
        /// </summary>
        public Bitmap GetSectionImage(Size size)
        {
            var cC = _profile.DuplicateCurve();
            var x = cC.Transform(Transform.PlaneToPlane(_plane, Plane.WorldXY));

            var gBBox = BoundingBox.Unset;
            gBBox = cC.GetBoundingBox(true);

            // The shift uses the box from before Inflate, so it aligns the curve's own corner; the
            // inflated size only sets the scale.
            var mT = Transform.Translation(new Vector3d(-gBBox.Min.X, -gBBox.Min.Y, 0));

            gBBox.Inflate(Math.Abs(gBBox.Max.X - gBBox.Min.X)*0.1, Math.Abs(gBBox.Max.Y - gBBox.Min.Y)*0.1, 0);

            var w = size.Width;
            var h = size.Height;

            var dX = Math.Abs(gBBox.Max.X - gBBox.Min.X)*1.0;
            var dY = Math.Abs(gBBox.Max.Y - gBBox.Min.Y)*1.0;

            var relX = w/dX;
            var relY = h/dY;

            // Using the smaller factor keeps the aspect ratio and fits both axes inside the image.
            if (relY < relX)
            {
                relX = relY;
            }
            else
            {
                relY = relX;
            }

            var sBBox = BoundingBox.Unset;

            var lC = cC.DuplicateCurve();
            lC.Transform(mT);
            // Scaling with one factor works about the world origin, where the shifted corner sits,
            // so the scaled curve still starts at (0,0).
            lC.Scale(relX);

            double[] ts = lC.DivideByCount(50, true);

            var lP = new List<PointF>();

            foreach (var tT in ts)
            {
                var t = (double)tT;
                var lPt = lC.PointAt(t);
                var lP2F = new PointF((float)lPt.X, (float)lPt.Y);
                lP.Add(lP2F);
                sBBox.Union(lPt);
            }
            var bImg = new Bitmap(size.Width, size.Height);
            var grfx = Graphics.FromImage(bImg);
            grfx.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            var bBMax = sBBox.Max;

            // Half of the leftover space on each axis centres the drawing, because its minimum is
            // near zero.
            var trX = (int)((size.Width - bBMax.X)/2);
            var trY = (int)((size.Height - bBMax.Y)/2);

            grfx.TranslateTransform((float)trX, (float)trY);

            // The pen width is the integer division Height/25; for example, a height of 100 gives
            // 4 pixels.
            var p = new Pen(Color.Brown, size.Height/25);

            grfx.DrawPolygon(p, lP.ToArray());
            p.Dispose();

            // Rotate180FlipX mirrors top to bottom, so world Y, which points up, shows upward in
            // image coordinates, which grow downward.
            bImg.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipX);
            grfx.Dispose();

            // Returns a copy and disposes the bitmap that was drawn on.
            var bReturn = new Bitmap(bImg);
            bImg.Dispose();

            return bReturn;
        }

        /// <summary>
        /// Stores the given object itself and rebuilds from the current gumball positions;
        /// CreateProfile then writes those positions' distances into it.
        /// </summary>
        public void SetParameters(BezelParameters param)
        {
            _parameters = param;
            CreateProfile();
            CreateCurves();
            UpdateCurves();
        }

        #endregion

        #region "Duplicate Methods"

        public Bezel Duplicate()
        {
            return Duplicate(Transform.Identity);
        }

        /// <summary>
        /// Copies the geometry, transforming every point, plane and curve by t; the cutter is
        /// copied through its own Duplicate(t). The copy shares the gem, untransformed, and the
        /// metal display material with this bezel, and it has no gumballs and no display
        /// subscriptions.
        /// </summary>
        public Bezel Duplicate(Transform t)
        {
            var bezel = new Bezel();

            bezel._bezelBrep = _bezelBrep.DuplicateBrep();
            bezel._bezelBrep.Transform(t);
            bezel._bezelCutter = _bezelCutter.Duplicate(t);
            bezel._currentGumballPoint = new Point3d(_currentGumballPoint);
            bezel._curve1 = _curve1.DuplicateCurve();
            bezel._curve2 = _curve2.DuplicateCurve();
            bezel._curve3 = _curve3.DuplicateCurve();
            bezel._curve4 = _curve4.DuplicateCurve();
            bezel._curve5 = _curve5.DuplicateCurve();
            bezel._curve6 = _curve6.DuplicateCurve();
            if (_curveBottomBumping != null)
            {
                bezel._curveBottomBumping = _curveBottomBumping.DuplicateCurve();
                bezel._curveBottomBumping.Transform(t);
            }
            if (_curveSideBumping != null)
            {
                bezel._curveSideBumping = _curveSideBumping.DuplicateCurve();
                bezel._curveSideBumping.Transform(t);
            }
            if (_curveTopBumping != null)
            {
                bezel._curveTopBumping = _curveTopBumping.DuplicateCurve();
                bezel._curveTopBumping.Transform(t);
            }
            bezel._lastGoodPoint = new Point3d(_lastGoodPoint);
            bezel._metalDisplayMaterial = _metalDisplayMaterial;
            bezel._parameters = _parameters.Duplicate();
            bezel._plane = new Plane(_plane);
            bezel._profile = _profile.DuplicateCurve();
            bezel._polylines = _polylines;
            bezel._sensibilityDistance = _sensibilityDistance;
            bezel._gem = _gem;

            bezel._currentGumballPoint.Transform(t);
            bezel._curve1.Transform(t);
            bezel._curve2.Transform(t);
            bezel._curve3.Transform(t);
            bezel._curve4.Transform(t);
            bezel._curve5.Transform(t);
            bezel._curve6.Transform(t);
            bezel._lastGoodPoint.Transform(t);
            bezel._plane.Transform(t);
            bezel._profile.Transform(t);

            if (bezel._polylines != null)
            {
                if (bezel._polylines.Length > 0)
                {
                    for (var i = 0; i < _polylines.Length; i++)
                    {
                        bezel._polylines[i].Transform(t);
                    }
                }
            }

            return bezel;
        }

        #endregion

        /// <summary>
        /// Widens the viewport bounding box to include the profile and the brep, so neither is
        /// clipped.
        /// </summary>
        private void DisplayPipeline_CalculateBoundingBox(object sender, CalculateBoundingBoxEventArgs e)
        {
            if (_profile != null)
            {
                e.IncludeBoundingBox(_profile.GetBoundingBox(false));
            }

            if (_bezelBrep != null)
            {
                e.IncludeBoundingBox(_bezelBrep.GetBoundingBox(false));
            }
        }

        /// <summary>
        /// Refreshes the snap radius at _currentGumballPoint on each frame, then draws the brep by
        /// display mode name: wires in Wireframe, shaded plus wires in Shaded, the ghost material
        /// in Rendered and the metal material in every other mode.
        /// </summary>
        private void DisplayPipeline_PostDrawObjects(object sender, DrawEventArgs e)
        {
            double unitsPerPixel;
            if (e.Viewport.GetWorldToScreenScale(_currentGumballPoint, out unitsPerPixel))
            {
                if (unitsPerPixel > RhinoMath.SqrtEpsilon)
                {
                    // GetWorldToScreenScale returns pixels per world unit, so this is the world
                    // length of 8 pixels; at 40 pixels per unit the radius is 0.2. A failed call
                    // or a scale at or below SqrtEpsilon keeps the previous radius.
                    _sensibilityDistance = 8.0/unitsPerPixel;
                }
            }

            if (_bezelBrep != null)
            {
                switch (e.Viewport.DisplayMode.EnglishName)
                {
                    case "Wireframe":
                        e.Display.DrawBrepWires(_bezelBrep, _currentLayerColor);
                        break;

                    case "Shaded":
                        // A fresh copy of the shaded material is made on each draw.
                        e.Display.DrawBrepShaded(_bezelBrep, new DisplayMaterial(_materialShaded));
                        e.Display.DrawBrepWires(_bezelBrep, _currentLayerColor);
                        break;

                    case "Rendered":
                        e.Display.DrawBrepShaded(_bezelBrep, _materialGhosted);
                        break;

                    default:
                        e.Display.DrawBrepShaded(_bezelBrep, _metalDisplayMaterial);
                        break;
                }
            }
        }

        /// <summary>
        /// Draws the profile in red and any polylines in blue; outside Rendered mode it also draws
        /// the six main rings and the top bulge ring.
        /// </summary>
        private void DisplayPipeline_DrawOverlay(object sender, DrawEventArgs e)
        {
            if (_profile != null)
            {
                e.Display.DrawCurve(_profile, Color.Red, 2);
            }

            if (_polylines != null)
            {
                foreach (var polyline in _polylines)
                {
                    e.Display.DrawPolyline(polyline, Color.RoyalBlue, 2);
                }
            }

            if (e.Viewport.DisplayMode.EnglishName != "Rendered")
            {
                if (_curve1 != null)
                {
                    e.Display.DrawCurve(_curve1, Color.Peru, 2);
                }

                if (_curve2 != null)
                {
                    e.Display.DrawCurve(_curve2, Color.Peru, 2);
                }

                if (_curve3 != null)
                {
                    e.Display.DrawCurve(_curve3, Color.Peru, 2);
                }

                if (_curve4 != null)
                {
                    e.Display.DrawCurve(_curve4, Color.Peru, 2);
                }

                if (_curve5 != null)
                {
                    e.Display.DrawCurve(_curve5, Color.Peru, 2);
                }

                if (_curve6 != null)
                {
                    e.Display.DrawCurve(_curve6, Color.Peru, 2);
                }

                if (_curveTopBumping != null)
                {
                    e.Display.DrawCurve(_curveTopBumping, Color.Peru, 2);
                }
            }
        }
    }
}
