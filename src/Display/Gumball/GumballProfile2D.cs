using System;
using System.Linq;
using System.Windows.Forms;
using Rhino.UI;
using Rhino.Display;
using Rhino.Geometry;
using Rhino;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.Commands;
using System.Drawing;

namespace EvroTra.Display.Gumball
{
    public class GumballProfile2D : MouseCallback
    {
        BoundingBox _bbox;
        Curve _profileCurve;
        private bool _enableGumball = false;
        GetPoint _getPoint;
        bool _gettingPoint = false;
        bool _gimmeArrowX = false, _gimmeArrowY = false;

        Plane _plane;
        Point3d _widthPoint;
        Point3d _heightPoint;

        //Events
        public event EventHandler OnChange;
        public event EventHandler OnDrag;

        

        double _gizmoSwitchDistance;

        /// <summary>
        /// Construct a gumball 2d flat section profile .
        /// The gumball can be queried to return the new values of X and Y. 
        /// </summary>
        /// <param name="curve">Curved to be used as base geometry for calculating the initial 
        /// bounding box. Only the major and minor are used to calculate the X and Y initially.</param>
        public GumballProfile2D(Curve curve)
        {
            _profileCurve = curve;
            if (_profileCurve != null)
                _profileCurve.TryGetPlane(out _plane);
            CalculateProfileInfo();
        }

        /// <summary>
        /// Construct a gumball 2d flat section profile with a specific plane.
        /// The gumball can be queried to return the new values of X and Y. 
        /// </summary>
        /// <param name="curve">Curved to be used for the section gumball.</param>
        /// <param name="plane">Specific plane to orient the gumball.</param>
        public GumballProfile2D(Curve curve, Plane plane)
        {
            _profileCurve = curve;
            _plane = plane;
            CalculateProfileInfo();
        }

        #region Properties

        /// <summary>
        /// Returns the 2d flat section gumball X (Width) value.
        /// </summary>
        public double X { get; set; }

        /// <summary>
        /// Returns the 2d flat section gumball Y (Height) value.
        /// </summary>
        public double Y { get; set; }

        private void CalculateProfileInfo()
        {
            if (_profileCurve == null) return;

            var _profileCurveDupl = _profileCurve.DuplicateCurve();
            _profileCurveDupl.Transform(Transform.PlaneToPlane(_plane, Plane.WorldXY));
            _bbox = _profileCurveDupl.GetBoundingBox(true);

            //set 2d gumball values
            X = _bbox.Min.DistanceTo(new Point3d(_bbox.Max.X, _bbox.Min.Y, _bbox.Min.Z));//width
            Y = _bbox.Min.DistanceTo(new Point3d(_bbox.Min.X, _bbox.Max.Y, _bbox.Min.Z));//height

            //we want to set the points and the distances in the direction of the arrows
            _bbox.Transform(Transform.PlaneToPlane(Plane.WorldXY, _plane));
            var xaxis = _plane.XAxis;
            xaxis.Unitize();
            var yaxis = _plane.YAxis;
            yaxis.Unitize();
            _widthPoint = _plane.Origin;
            _heightPoint = _plane.Origin;
            _widthPoint.Transform(Transform.Translation(xaxis * X / 2));
            _heightPoint.Transform(Transform.Translation(yaxis * Y));
        }

        /// <summary>
        /// Enables or disables the 2D flat gumball
        /// </summary>
        public bool EnableGumball
        {
            get { return _enableGumball; }
            set
            {
                //Event handlers for creating the bbox and drawing the conduit.
                if (_enableGumball == value) return;
                _enableGumball = value;
                this.Enabled = value;
                if (_enableGumball)
                {
                    DisplayPipeline.CalculateBoundingBox += new EventHandler<CalculateBoundingBoxEventArgs>(ConduitCalculateBoundingBox);
                    DisplayPipeline.PostDrawObjects += new EventHandler<DrawEventArgs>(ConduitDraw);
                }
                else
                {
                    DisplayPipeline.CalculateBoundingBox -= new EventHandler<CalculateBoundingBoxEventArgs>(ConduitCalculateBoundingBox);
                    DisplayPipeline.PostDrawObjects -= new EventHandler<DrawEventArgs>(ConduitDraw);
                }
            }
        }
        #endregion

        /// <summary>
        /// Sets the gumball curve and plane
        /// </summary>
        /// <param name="curve">Profile curve</param>
        /// <param name="plane">Profile plane</param>
        /// <returns>bool</returns>
        public bool SetValues(Curve curve, Plane plane)
        {
            _profileCurve = curve;
            _plane = plane;
            CalculateProfileInfo();
            return true;
        }


        #region Overrides

        /// <summary>
        /// Used for automatically enabling the gizmos when the mouse is near/over them.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseMove(MouseCallbackEventArgs e)
        {
                     
            var point = e.ViewportPoint;
            Line frustum;
            e.View.ActiveViewport.GetFrustumLine(point.X, point.Y, out frustum);

            var cpXaxis = frustum.ClosestPoint(_widthPoint, false);
            var cpYaxis = frustum.ClosestPoint(_heightPoint, false);

            //Axis X  - colour change to red in the viewport
            var yellowZoneX = cpXaxis.DistanceTo(_widthPoint) < _gizmoSwitchDistance;
            if (yellowZoneX)
            {
                if (!_gimmeArrowX &&
                    !_gettingPoint)
                {
                    _gimmeArrowX = true;
                    e.View.Redraw();
                }
            }
            else
            {
                if (_gimmeArrowX &&
                    !_gettingPoint)
                {
                    _gimmeArrowX = false;
                    e.View.Redraw();
                }
            }

            //Axis Y  - colour change to red in the viewport
            var yellowZoneY = cpYaxis.DistanceTo(_heightPoint) < _gizmoSwitchDistance;
            if (yellowZoneY)
            {
                if (!_gimmeArrowY &&
                    !_gettingPoint)
                {
                    _gimmeArrowY = true;
                    e.View.Redraw();
                }
            }
            else
            {
                if (_gimmeArrowY &&
                    !_gettingPoint)
                {
                    _gimmeArrowY = false;
                    e.View.Redraw();
                }
            }
            base.OnMouseMove(e);
        }

        /// <summary>
        /// Used for triggering a custom move event. Event run when the gumball arrow gizmos are clicked.
        /// In the event modification of the gumball values can be made.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown(MouseCallbackEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;

            if (_gimmeArrowX)
            {
                e.Cancel = true; // Cancel mouse down event

                var line = new LineCurve(new Line(_plane.Origin, (_plane.XAxis*X) * 50.0));
                _getPoint = new GetPoint();
                _getPoint.Constrain(line, false);
                   
                _getPoint.AcceptPoint(true);
                _getPoint.AcceptNothing(true);
                _getPoint.MouseMove += cutCornerGetMesh_GetMouseMove;
                _gettingPoint = true;

                var rc = _getPoint.Get();
            }

            if (_gimmeArrowY)
            {
                e.Cancel = true; // Cancel mouse down event

                var line = new LineCurve(new Line(_plane.Origin, (_plane.YAxis * Y) * 50.0));
                _getPoint = new GetPoint();
                _getPoint.Constrain(line, false);

                _getPoint.AcceptPoint(true);
                _getPoint.AcceptNothing(true);
                _getPoint.MouseMove += cutCornerGetMesh_GetMouseMove;
                _gettingPoint = true;


                // Let the user pick the new point
                var rc = _getPoint.Get();
            }

            base.OnMouseDown(e);
        }

        void cutCornerGetMesh_GetMouseMove(object sender, GetPointMouseEventArgs e)
        {
            if (OnDrag != null)
            {
                OnDrag(this, null);
            }
        }

        protected override void OnMouseUp(MouseCallbackEventArgs e)
        {
            if (_getPoint != null)
            {
                if (!_gimmeArrowX && !_gimmeArrowY)
                    return;

                var currPoint = _getPoint.Point();
                if (currPoint != Point3d.Unset)
                {
                    if (_gimmeArrowX)
                    {
                        _widthPoint = _getPoint.Point();
                        var currentLine = new Line(_widthPoint, _plane.XAxis);
                    }

                    if (_gimmeArrowY)
                    {
                        _heightPoint = _getPoint.Point();
                    }
                }

                X = _plane.Origin.DistanceTo(_widthPoint) * 2;
                Y = _plane.Origin.DistanceTo(_heightPoint);
                _gimmeArrowX = false;
                _gimmeArrowY = false;
                _gettingPoint = false;
                RhinoApp.SendKeystrokes("!_SelNone ", true);

                if (OnChange != null)
                {
                    OnChange(this, null);
                }

            }
            base.OnMouseUp(e);
        }
        #endregion

        /// <summary>
        /// Creates a custom 3D bounding box based on the gumball width and height
        /// </summary>
        public void ConduitCalculateBoundingBox(object sender, CalculateBoundingBoxEventArgs e)
        {
            var bbox = new BoundingBox(_bbox.Min, _bbox.Max);
            bbox.Union(_widthPoint);
            bbox.Union(_heightPoint);
            var xaxis = _plane.XAxis;
            bbox.Union(_widthPoint + xaxis * 2);
            bbox.Union(_heightPoint + _plane.YAxis * 2);
            if (_profileCurve != null) //if there is a profile curve.
                e.IncludeBoundingBox(bbox);
        }


        /// <summary>
        /// Used to draw the custom display of the 2 arrow gizmos which by default are "always" on top
        /// </summary>
        public void ConduitDraw(object sender, DrawEventArgs e)
        {
            double viewportScale;
            if (e.Viewport.GetWorldToScreenScale(_plane.Origin, out viewportScale))
            {
                if (viewportScale > 0.000000014901161193847656250)
                {
                    _gizmoSwitchDistance = 60.0/viewportScale;
                }
            }

            e.Display.DrawDottedLine(new Line(_plane.Origin, _widthPoint), Color.Azure);
            e.Display.DrawDottedLine(new Line(_plane.Origin, _heightPoint), Color.Azure);

            e.Display.DrawPoint(_plane.Origin, Color.Black);

            if (_gimmeArrowY)
            {
                e.Display.DrawArrow(new Line(_heightPoint, _plane.YAxis), Color.LightGreen);
            }

            if (_gimmeArrowX)
            {
                e.Display.DrawArrow(new Line(_widthPoint, _plane.XAxis), Color.Red);
            }

            if (!_gimmeArrowY)
            {
                e.Display.DrawArrow(new Line(_heightPoint, _plane.YAxis), Color.DarkGreen);
            }

            if (!_gimmeArrowX)
            {
                e.Display.DrawArrow(new Line(_widthPoint, _plane.XAxis), Color.DarkRed);
            }
        }
    }




}
