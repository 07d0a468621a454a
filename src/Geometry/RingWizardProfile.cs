/*
 * Keeps one cross-section of a ring at parameter T on a rail curve and redraws it whenever the
 * rail, T, the template or the size parameters change. UpdateCurves is the single place that
 * places the outline: the template is centred, scaled to width and height, shifted, rotated and
 * mapped into a plane across the rail. While enabled, the outline is drawn through the display
 * pipeline events and counted in the scene bounding box. While selected, a 2D handle on the
 * outline edits width and height and raises OnChange. The handle, the subscriptions and the
 * selection are released through UnSelect, EnableProfile(false) or Dispose.
 */
using System;
using System.Drawing;
using Rhino.Geometry;
using EvroTra.Display.Gumball;
using EvroTra.Objects.DynamicProfile;

namespace EvroTra.Geometry
{
    /// <summary>
    /// One profile station of the ring wizard: a profile template sized by its parameters and standing on the rail at T,
    /// its width along the ring's axis and its height outwards. Selected, it shows a width/height handle.
    /// </summary>
    public class RingWizardProfile
    {
        /// <summary>
        /// OnChange fires after every handle edit, but after SetParameters or SetProfileTemplate
        /// only when asked; OnSelected fires for both selecting and unselecting.
        /// </summary>
        public event EventHandler OnChange;
        public event EventHandler OnSelected;
        public event EventHandler OnAddedToSelection;

        private Curve _rail;
        private double _t;
        private Color _color;
        private bool _enabled;
        private bool _selected;
        private ProfileParameters _parameters;
        private ProfileTemplateCurve _template;
        private Plane _plane;
        private Curve _external;
        private Curve _internal;
        private GumballProfile2D _gumball;

        /// <summary>
        /// _enabled starts false, so passing false here subscribes nothing; without library
        /// templates the outline stays null until a template is set.
        /// </summary>
        public RingWizardProfile(Curve rail, double t, Color color, bool enabled)
        {
            _rail = rail;
            _t = t;
            _color = color;
            _parameters = new ProfileParameters();
            if (Kernel.LibraryProfiles.Profiles.Count > 0)
                _template = Kernel.LibraryProfiles.Profiles[0];
            UpdateCurves();
            EnableProfile(enabled);
        }

        public double T
        {
            get { return _t; }
            set
            {
                _t = value;
                UpdateCurves();
            }
        }

        public ProfileParameters Parameters
        {
            get { return _parameters; }
        }

        public ProfileTemplateCurve ProfileTemplateCurve
        {
            get { return _template; }
        }

        public bool Enabled
        {
            get { return _enabled; }
        }

        public bool Selected
        {
            get { return _selected; }
        }

        public Plane Plane
        {
            get { return _plane; }
        }

        /// <summary>
        /// The template part of the profile, outside the rail.
        /// </summary>
        public Curve CurveProfileExternal
        {
            get { return _external; }
        }

        /// <summary>
        /// The line that closes the profile along the rail.
        /// </summary>
        public Curve CurveProfileInternal
        {
            get { return _internal; }
        }

        public void SetParameters(ProfileParameters parameters, bool throwEvent)
        {
            if (parameters == null)
                return;
            _parameters = parameters.Duplicate();
            UpdateCurves();
            if (throwEvent && OnChange != null)
                OnChange(this, EventArgs.Empty);
        }

        public void SetProfileTemplate(ProfileTemplateCurve template, bool throwEvent)
        {
            if (template == null)
                return;
            _template = template;
            UpdateCurves();
            if (throwEvent && OnChange != null)
                OnChange(this, EventArgs.Empty);
        }

        public void SetCurveRail(Curve rail, double t)
        {
            _rail = rail;
            _t = t;
            UpdateCurves();
        }

        public void EnableProfile(bool enable)
        {
            // The early return keeps handlers from being subscribed twice, which would draw the
            // profile twice.
            if (enable == _enabled)
                return;
            _enabled = enable;
            if (enable)
            {
                Rhino.Display.DisplayPipeline.CalculateBoundingBox += DisplayPipeline_CalculateBoundingBox;
                Rhino.Display.DisplayPipeline.PostDrawObjects += DisplayPipeline_PostDrawObjects;
            }
            else
            {
                // Disabling also drops the selection and the handle, without raising OnSelected.
                UnSelect(false);
                Rhino.Display.DisplayPipeline.CalculateBoundingBox -= DisplayPipeline_CalculateBoundingBox;
                Rhino.Display.DisplayPipeline.PostDrawObjects -= DisplayPipeline_PostDrawObjects;
            }
        }

        public void Select(bool throwEvent, bool compute)
        {
            EnableProfile(true);
            _selected = true;
            if (compute)
                UpdateCurves();
            if (_gumball == null)
            {
                // The handle works on the closed outline, the template part joined with its
                // closing line.
                _gumball = new GumballProfile2D(Curve.JoinCurves(new[] { _external, _internal })[0], _plane);
                _gumball.OnChange += Gumball_OnChange;
                _gumball.EnableGumball = true;
            }
            if (throwEvent && OnSelected != null)
                OnSelected(this, EventArgs.Empty);
        }

        public void UnSelect(bool throwEvent)
        {
            _selected = false;
            if (_gumball != null)
            {
                _gumball.OnChange -= Gumball_OnChange;
                _gumball.EnableGumball = false;
                _gumball = null;
            }
            if (throwEvent && OnSelected != null)
                OnSelected(this, EventArgs.Empty);
        }

        public void TransformGeo(Transform transform)
        {
            // The rail is copied before it is moved, so the caller's curve stays where it was.
            _rail = _rail.DuplicateCurve();
            _rail.Transform(transform);
            UpdateCurves();
        }

        public void Dispose()
        {
            EnableProfile(false);
            _rail = null;
        }

        private void Gumball_OnChange(object sender, EventArgs e)
        {
            // Zero or negative handle readings keep the previous width or height.
            if (_gumball.X > 0)
                _parameters.Witdh = _gumball.X;
            if (_gumball.Y > 0)
                _parameters.Height = _gumball.Y;
            UpdateCurves();
            if (OnChange != null)
                OnChange(this, EventArgs.Empty);
        }

        private void UpdateCurves()
        {
            // With no rail or template, the previous curves and plane are kept unchanged.
            if (_rail == null || _template == null || _template.Curve == null)
                return;

            // the station's plane: X along the ring's axis, Y outwards from the rail
            Plane frame;
            _rail.FrameAt(_t, out frame);
            // The plane's normal is the frame's X axis, the rail tangent, so the profile lies
            // across the rail.
            _plane = new Plane(frame.Origin, frame.ZAxis, -frame.YAxis);

            var curve = _template.Curve.DuplicateCurve();
            var bb = curve.GetBoundingBox(true);
            // The template is centred in X with its lowest point at the origin, so it grows
            // outwards from the rail point.
            curve.Translate(-bb.Center.X, -bb.Min.Y, -bb.Min.Z);
            // Example: a template 2 wide and 1 tall with width 4 and height 1.5 is scaled by 2 in
            // X and 1.5 in Y.
            curve.Transform(Transform.Scale(Plane.WorldXY, _parameters.Witdh / (bb.Max.X - bb.Min.X), _parameters.Height / (bb.Max.Y - bb.Min.Y), 1));
            curve.Translate(0, _parameters.PositionV, 0);
            // VRotation turns the profile in its own plane and HRotation tilts it about its Y
            // axis; both are in degrees and turn about the rail point.
            curve.Transform(Transform.Rotation(Rhino.RhinoMath.ToRadians(_parameters.VRotation), Point3d.Origin));
            curve.Transform(Transform.Rotation(Rhino.RhinoMath.ToRadians(_parameters.HRotation), Vector3d.YAxis, Point3d.Origin));
            curve.Transform(Transform.PlaneToPlane(Plane.WorldXY, _plane));

            _external = curve;
            // The line runs from the template's end back to its start, closing the outline along
            // the rail.
            _internal = new LineCurve(curve.PointAtEnd, curve.PointAtStart);
            // The handle is updated so it follows the new outline and plane.
            if (_gumball != null)
                _gumball.SetValues(Curve.JoinCurves(new[] { _external, _internal })[0], _plane);
        }

        private void DisplayPipeline_CalculateBoundingBox(object sender, Rhino.Display.CalculateBoundingBoxEventArgs e)
        {
            // Including the outline keeps it inside zoom extents and view clipping.
            if (_external != null)
                e.IncludeBoundingBox(_external.GetBoundingBox(false));
        }

        private void DisplayPipeline_PostDrawObjects(object sender, Rhino.Display.DrawEventArgs e)
        {
            if (_external == null)
                return;
            // A selected profile is drawn three pixels thick, others one pixel.
            int thickness = _selected ? 3 : 1;
            e.Display.DrawCurve(_external, _color, thickness);
            e.Display.DrawCurve(_internal, _color, thickness);
        }
    }
}
