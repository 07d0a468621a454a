/*
 * Builds a solid cutter for one gem and keeps it in step with five interactive handles. The
 * constructor takes its starting sizes from the gem, creates the handles, calls Update once and
 * only then enables them. Each handle change stores the handle's value in the matching field,
 * rebuilds, and raises the matching OnModifyAll event. The Set methods rebuild without raising
 * anything. The last built brep is drawn in purple after objects are drawn, until Dispose unhooks
 * the drawing and releases the handles.
 */
#region Using Directives

using System;
using System.Drawing;
using Rhino;
using Rhino.Display;
using Rhino.Geometry;
using EvroTra.Gumballs;

#endregion

namespace EvroTra.Geometry
{
    /// <summary>
    /// The cutter of one gem of a row: its profile curve scaled to X by Y and turned by Rotation (degrees) about the
    /// gem normal, its top Z above the gem plane, straight down Long. Handles set X, Y, Z, Long and Rotation; when one
    /// of them is let go, the matching OnModifyAll event asks the row to give the value to every cutter.
    /// </summary>
    public class CutterInLine : IDisposable
    {
        #region Public Events

        public event EventHandler OnModifyAllX;

        public event EventHandler OnModifyAllY;

        public event EventHandler OnModifyAllZ;

        public event EventHandler OnModifyAllLong;

        public event EventHandler OnModifyAllRotation;

        #endregion

        #region Private Members

        private Plane _plane;
        private Curve _curve;
        private double _x, _y, _z, _long, _rotation;
        private Brep _brep;
        private readonly Gumball1D _gumballX;
        private readonly Gumball1D _gumballY;
        private readonly Gumball1D _gumballZ;
        private readonly Gumball1D _gumballLong;
        private readonly GumballRotate1D _gumballRotation;

        #endregion

        #region Public Constructors

        public CutterInLine(Gem gem, Curve curve)
        {
            _plane = gem.Plane;
            _curve = curve.DuplicateCurve();
            GemSize size = gem.GemSizes;
            _x = size.XGirdle;
            _y = size.YGirdle;
            // The top of the cutter sits at crown plus girdle, and Long is the full gem height.
            // With crown 0.6, girdle 0.1 and pavillion 1.3, the top is 0.7 above the gem plane and
            // the bottom is at 0.7 - 2.0 = -1.3, the culet depth.
            _z = size.ZCrown + size.ZGirdle;
            _long = size.ZCrown + size.ZGirdle + size.ZPavillion;

            _gumballX = NewGumball(Gumball1D.Gumball1DMode.LengthFromMiddle, (s, e) => { _x = _gumballX.Distance; Changed(OnModifyAllX); });
            _gumballY = NewGumball(Gumball1D.Gumball1DMode.LengthFromMiddle, (s, e) => { _y = _gumballY.Distance; Changed(OnModifyAllY); });
            _gumballZ = NewGumball(Gumball1D.Gumball1DMode.Length, (s, e) => { _z = _gumballZ.Distance; Changed(OnModifyAllZ); });
            _gumballLong = NewGumball(Gumball1D.Gumball1DMode.Length, (s, e) => { _long = _gumballLong.Distance; Changed(OnModifyAllLong); });
            _gumballRotation = new GumballRotate1D(_plane, false);
            // Unlike the other handles, whose distances are assigned, this angle is added to
            // _rotation. It is therefore treated as a step from the current turn, while
            // SetRotation sets an absolute angle.
            _gumballRotation.OnChange += (s, e) => { _rotation += _gumballRotation.Angle; Changed(OnModifyAllRotation); };

            // Update places every handle from the current values before any of them is enabled.
            Update();
            _gumballX.EnableGumball = true;
            _gumballY.EnableGumball = true;
            _gumballZ.EnableGumball = true;
            _gumballLong.EnableGumball = true;
            _gumballRotation.EnableGumball = true;
            DisplayPipeline.PostDrawObjects += DisplayPipeline_PostDrawObjects;
        }

        #endregion

        #region Public Properties

        public Curve Curve
        {
            set
            {
                _curve = value;
                Update();
            }
        }

        public Brep CutterBrep
        {
            get { return _brep; }
        }

        #endregion

        #region Public Methods

        public double GetX() { return _x; }

        public double GetY() { return _y; }

        public double GetZ() { return _z; }

        public double GetLong() { return _long; }

        public double GetRotation() { return _rotation; }

        public void SetX(double x) { _x = x; Update(); }

        public void SetY(double y) { _y = y; Update(); }

        public void SetZ(double z) { _z = z; Update(); }

        public void SetLong(double length) { _long = length; Update(); }

        public void SetRotation(double degrees) { _rotation = degrees; Update(); }

        /// <summary>
        /// Turns the gem plane about its normal, and the cutter with it.
        /// </summary>
        public void RotateGemPlane(double degrees)
        {
            // Turning _plane itself changes the base of every later Update. _rotation is kept and
            // applied on top of the turned plane.
            _plane.Rotate(RhinoMath.ToRadians(degrees), _plane.ZAxis);
            Update();
        }

        public void Dispose()
        {
            _gumballX.Dispose();
            _gumballY.Dispose();
            _gumballZ.Dispose();
            _gumballLong.Dispose();
            _gumballRotation.EnableGumball = false;
            DisplayPipeline.PostDrawObjects -= DisplayPipeline_PostDrawObjects;
        }

        #endregion

        #region Private Methods

        private Gumball1D NewGumball(Gumball1D.Gumball1DMode mode, EventHandler onChange)
        {
            var gumball = new Gumball1D(_plane.Origin, _plane.Origin + _plane.ZAxis);
            gumball.GumballMode = mode;
            gumball.OnChange += onChange;
            return gumball;
        }

        /// <summary>
        /// Shared tail of every handle callback: it rebuilds first, so listeners of modifyAll
        /// already read the new value and brep through the getters.
        /// </summary>
        private void Changed(EventHandler modifyAll)
        {
            Update();
            if (modifyAll != null)
                modifyAll(this, EventArgs.Empty);
        }

        /// <summary>
        /// Places the section and the handles, and builds the cutter from the current values.
        /// </summary>
        private void Update()
        {
            // The section is the gem plane turned by _rotation about its normal and lifted _z
            // along it. The cutter's top curve lies on this plane.
            Plane section = new Plane(_plane);
            section.Rotate(RhinoMath.ToRadians(_rotation), section.ZAxis);
            section.Origin = _plane.Origin + _plane.ZAxis * _z;

            // The X and Y handles reach half of _x and _y from the section centre along the turned
            // axes. Z spans from the gem plane up to the section, and Long hangs down from the
            // section.
            _gumballX.SetValues(section.Origin, section.Origin + section.XAxis * _x / 2);
            _gumballY.SetValues(section.Origin, section.Origin + section.YAxis * _y / 2);
            _gumballZ.SetValues(_plane.Origin, section.Origin);
            _gumballLong.SetValues(section.Origin, section.Origin - section.ZAxis * _long);
            _gumballRotation.CurrentPlane = section;

            Curve top = _curve.DuplicateCurve();
            BoundingBox box = top.GetBoundingBox(true);
            // Centring the bounding box on the origin and scaling each axis by target over extent
            // makes the outline exactly _x by _y. For example, a 2 by 1 outline with _x 4 and _y 3
            // is scaled by 2 and 3.
            top.Transform(Transform.Translation(Point3d.Origin - box.Center));
            top.Transform(Transform.Scale(Plane.WorldXY, _x / (box.Max.X - box.Min.X), _y / (box.Max.Y - box.Min.Y), 1));
            top.Transform(Transform.PlaneToPlane(Plane.WorldXY, section));
            Curve bottom = top.DuplicateCurve();
            bottom.Translate(section.ZAxis * -_long);

            // _brep is cleared first, so a failed loft leaves null rather than the previous solid,
            // and CutterBrep may return null.
            _brep = null;
            Brep[] lofts = Brep.CreateFromLoft(new[] { top, bottom }, Point3d.Unset, Point3d.Unset, LoftType.Straight, false);
            if (lofts == null || lofts.Length == 0)
                return;
            // The straight loft between top and bottom is open at both ends. Capping the planar
            // ends closes it, and an inward-oriented result is flipped so the solid faces outward.
            _brep = lofts[0].CapPlanarHoles(RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
            if (_brep != null && _brep.SolidOrientation == BrepSolidOrientation.Inward)
                _brep.Flip();
        }

        private void DisplayPipeline_PostDrawObjects(object sender, DrawEventArgs e)
        {
            if (_brep != null)
                e.Display.DrawBrepWires(_brep, Color.Purple);
        }

        #endregion
    }
}
