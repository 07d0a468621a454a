/*
 * Handles of one profile of a head prong, in the prong plane: an arrow for its radius, a ball that
 * moves its point within the plane (movable profiles only) and a dial for its orientation. Drags
 * raise the static events with the variation and the new value; the Update* methods move the
 * handles to values set elsewhere.
 */
using System;
using Rhino.Geometry;

namespace EvroTra.Gumballs.ProngGumballs
{
    public class GumballProng2 : IDisposable
    {
        private Plane _prongPlane;
        private Point2d _position;
        private double _radius;
        private double _orientation;
        private readonly bool _movable;
        private bool _enabled;
        private Gumball1D _radiusGumball;
        private GumballOnPlane _positionGumball;
        private GumballRotate1D _orientationGumball;

        public static event EventHandler<OrientationModified> ProngOrientationModified;
        public static event EventHandler<PositionOnplaneModified> ProngPositionOnPlaneModified;
        public static event EventHandler<RadiusModified> ProngRadiusModified;

        /// <param name="prongPlane">Plane of the prong (X towards the gem, Y along the gem normal).</param>
        /// <param name="position">Point of the profile in the prong plane.</param>
        /// <param name="radius">Radius of the profile.</param>
        /// <param name="movable">True shows the handle that moves the point.</param>
        /// <param name="orientation">Orientation of the profile.</param>
        public GumballProng2(Plane prongPlane, Point2d position, double radius, bool movable, int orientation)
        {
            _prongPlane = prongPlane;
            _position = position;
            _radius = radius;
            _movable = movable;
            _orientation = orientation;
            Place();
        }

        /// <summary>
        /// True while the mouse is over or drags one of the handles.
        /// </summary>
        public bool IsOn
        {
            get
            {
                return _radiusGumball.MouseOver || _radiusGumball.IsDragging ||
                       (_positionGumball != null && (_positionGumball.MouseOver || _positionGumball.IsDragging));
            }
        }

        public bool Enabled
        {
            set
            {
                _enabled = value;
                Show(value);
            }
        }

        public void SetNewProngPlane(Plane plane)
        {
            _prongPlane = plane;
            Place();
        }

        public void UpdateRadius(double radius)
        {
            _radius = radius;
            Place();
        }

        public void UpdateOrientation(double orientation)
        {
            _orientation = orientation;
        }

        public void UpdatePosition(Point2d position)
        {
            _position = position;
            Place();
        }

        /// <summary>
        /// New radius and point; an unset point keeps the point.
        /// </summary>
        public void Update(double radius, Point2d position)
        {
            _radius = radius;
            if (position.IsValid)
                _position = position;
            Place();
        }

        public void Dispose()
        {
            Enabled = false;
        }

        /// <summary>
        /// Puts the handles at the profile's point (not while one of them is dragged).
        /// </summary>
        private void Place(bool force = false)
        {
            if (!force && _radiusGumball != null && (_radiusGumball.IsDragging || _positionGumball != null && _positionGumball.IsDragging))
                return;
            if (_radiusGumball != null)
                Show(false);
            Point3d center = _prongPlane.PointAt(_position.X, _position.Y);
            Vector3d x = _prongPlane.XAxis;
            x.Unitize();

            _radiusGumball = new Gumball1D(center, center + x * _radius);
            _radiusGumball.OnDragging += RadiusGumball_OnDragging;
            _radiusGumball.OnChange += Gumball_OnChange;

            if (_movable)
            {
                _positionGumball = new GumballOnPlane(new Plane(_prongPlane.Origin, _prongPlane.XAxis, _prongPlane.YAxis));
                _positionGumball.Style = GumballOnPlaneStyle.Ball;
                _positionGumball.SetValues(_position.X, _position.Y);
                _positionGumball.OnDragging += PositionGumball_OnDragging;
                _positionGumball.OnChange += Gumball_OnChange;
            }

            _orientationGumball = new GumballRotate1D(new Plane(center, _prongPlane.XAxis, _prongPlane.ZAxis), false);
            _orientationGumball.ScaleFactor = .5;
            _orientationGumball.OnDragging += OrientationGumball_OnDragging;
            Show(_enabled);
        }

        private void Show(bool show)
        {
            _radiusGumball.EnableGumball = show;
            if (_positionGumball != null)
                _positionGumball.EnableGumball = show;
            _orientationGumball.EnableGumball = show;
        }

        private void Gumball_OnChange(object sender, EventArgs e)
        {
            Place(true);
        }

        private void RadiusGumball_OnDragging(object sender, EventArgs e)
        {
            double variation = _radiusGumball.Distance - _radius;
            _radius = _radiusGumball.Distance;
            if (ProngRadiusModified != null)
                ProngRadiusModified(this, new RadiusModified(variation, _radius));
        }

        private void PositionGumball_OnDragging(object sender, EventArgs e)
        {
            double x, y;
            _positionGumball.GetValuesFromOriginPlane(out x, out y);
            Vector2d deviation = new Vector2d(x - _position.X, y - _position.Y);
            _position = new Point2d(x, y);
            if (ProngPositionOnPlaneModified != null)
                ProngPositionOnPlaneModified(this, new PositionOnplaneModified(deviation, _position));
        }

        private void OrientationGumball_OnDragging(object sender, EventArgs e)
        {
            double orientation = _orientationGumball.Angle / 360.0;
            orientation -= Math.Floor(orientation);
            double variation = orientation - _orientation;
            _orientation = orientation;
            if (ProngOrientationModified != null)
                ProngOrientationModified(this, new OrientationModified(variation, _orientation));
        }
    }
}
