using System;
using System.Linq;
using Rhino;
using Rhino.UI;
using Rhino.DocObjects;
using Rhino.Geometry;
using System.Drawing;
using System.Windows.Forms;
using Rhino.Commands;
using System.Linq.Expressions;
using Rhino.Display;
using Rhino.Runtime;

namespace EvroTra.Gumballs
{
    /// <summary>
    /// Manage a Gumball to move points on a curve
    /// </summary>
    public class GumballOnCurve : MouseCallback
    {
        Color _colorcurve = Color.Black;
        Color _colorgumball = Color.Red;
        Color _colorpoint = Color.Yellow;
        Curve _curve;
        bool _drawcurve = false;
        bool _enabled = false;
        bool _isdragging = false;
        bool _isflipped = false;
        Interval _interval;
        bool _ismouseover = false;
        bool _ismouseoverpoint = false;
        Line _linedirection;
        Point3d _point;
        int _size = 1;
        Curve _subCurve;
        double _t;

        event EventHandler FinishedChanging;
        event EventHandler DraggingChanging;
        event EventHandler FlipEvent;
        event EventHandler DoubleClickEvent;

        bool _showFlipGumball;
        bool _showCloseGumball;
        bool _ismouseoveroncurve;

        public Color ColorPoint { get; set; }

        public Color ColorPointOver { get; set; }


        public GumballOnCurve(Curve curve)
        {
            _curve = curve;
            _t = _curve.Domain.Mid;
            _point = curve.PointAt(_t);
            _interval = _curve.Domain;
            _subCurve = _curve.DuplicateCurve();
            _drawcurve = false;
            _colorcurve = Color.Black;
            _colorgumball = Color.Red;
            _colorpoint = Color.Yellow;

            CurveThinkness = 1;

            _showCloseGumball = true;

            _showFlipGumball = true;
        }

        public GumballOnCurve(Curve curve, double t)
        {
            _curve = curve;
            _t = t;
            _point = curve.PointAt(_t);

            _interval = Curve.Domain;
            _subCurve = Curve.DuplicateCurve();
            _drawcurve = false;
            _colorcurve = Color.Black;
            _colorgumball = Color.Red;
            _colorpoint = Color.Yellow;

            CurveThinkness = 1;

            _showCloseGumball = true;

            _showFlipGumball = true;
        }

        public bool ShowIfIsOpen
        {
            get
            {
                return _showCloseGumball;
            }
            set
            {
                _showCloseGumball = value;

                if (!_showCloseGumball && !Curve.IsClosed)
                {
                    _showFlipGumball = false;
                }
                else
                {
                    _showFlipGumball = true;
                }
            }
        }

        public bool Flip
        {
            set
            {
                FlipDirection();
            }
        }

        public bool ShowDirection
        {
            get
            {
                return _ismouseoveroncurve;
            }
            set
            {
                _ismouseoveroncurve = value;
            }
        }

        #region Nomve propie
        /// <summary>
        /// Gets or sets a value indicating whether [draw curve].
        /// </summary>
        /// <value><c>true</c> if [draw curve]; otherwise, <c>false</c>.</value>
        public bool DrawCurve
        {
            get
            {
                return _drawcurve;
            }
            set
            {
                _drawcurve = value;
            }
        }

        /// <summary>
        /// Gets or sets the color curve.
        /// </summary>
        /// <value>The color curve.</value>
        public Color ColorCurve
        {
            get
            {
                return _colorcurve;
            }
            set
            {
                _colorcurve = value;
            }
        }

        /// <summary>
        /// Gets or sets the color gumball.
        /// </summary>
        /// <value>The color gumball.</value>
        public Color ColorGumball
        {
            get
            {
                return _colorgumball;
            }
            set
            {
                _colorgumball = value;
            }
        }

        /// <summary>
        /// Gets or sets the color over.
        /// </summary>
        /// <value>The color over.</value>
        public Color ColorOver
        {
            get
            {
                return _colorpoint;
            }
            set
            {
                _colorpoint = value;
            }
        }

        /// <summary>
        /// Gets or sets the size curve of the thinkness.
        /// </summary>
        /// <value>The size of the curve.</value>
        public int CurveThinkness
        {
            get
            {
                return _size;
            }
            set
            {
                _size = value;
            }
        }

        #region Curve and properties

        /// <summary>
        /// Gets or sets the t.
        /// </summary>
        /// <value>The t.</value>
        public double T
        {
            get
            {
                Curve.ClosestPoint(PointOnCurve, out _t);

                return _t;
            }
            set
            {
                _t = value;
                _point = Curve.PointAt(_t);
            }
        }

        /// <summary>
        /// Gets the curve.
        /// </summary>
        /// <value>The curve.</value>
        public Curve Curve
        {
            get
            {
                return _curve;
            }
        }

        /// <summary>
        /// Gets or sets the interval.
        /// </summary>
        /// <value>The interval.</value>
        public Interval Interval
        {
            get
            {
                return _interval;
            }
            set
            {
                _interval = value;
                _subCurve = Curve.Trim(_interval);
            }
        }

        #endregion
        /// <summary>
        /// Gets or sets a value indicating whether [enable gumball].
        /// </summary>
        /// <value><c>true</c> if [enable gumball]; otherwise, <c>false</c>.</value>
        public bool EnableGumball
        {
            get
            {
                return _enabled;
            }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                Enabled = value;

                if (_enabled)
                {
                    DisplayPipeline.CalculateBoundingBox += DisplayPipeline_CalculateBoundingBox;
                    DisplayPipeline.DrawOverlay += DisplayPipeline_DrawOverlay;
                }
                else
                {
                    DisplayPipeline.CalculateBoundingBox -= DisplayPipeline_CalculateBoundingBox;
                    DisplayPipeline.DrawOverlay -= DisplayPipeline_DrawOverlay;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is over.
        /// </summary>
        /// <value><c>true</c> if this instance is over; otherwise, <c>false</c>.</value>
        public bool MouseOver
        {
            get
            {
                return _ismouseover || _isdragging;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is dragging.
        /// </summary>
        /// <value><c>true</c> if this instance is dragging; otherwise, <c>false</c>.</value>
        public bool IsDragging
        {
            get
            {
                return _isdragging;
            }
        }

        /// <summary>
        /// Gets the sub curve.
        /// </summary>
        /// <value>The sub curve.</value>
        public Curve SubCurve
        {
            get
            {
                return _subCurve;
            }
        }

        /// <summary>
        /// Gets the point on curve.
        /// </summary>
        /// <value>The point on curve.</value>
        public Point3d PointOnCurve
        {
            get
            {
                return _point;
            }
        }
        #endregion
        /// <summary>
        /// Occurs when [on change].
        /// </summary>
        public event EventHandler OnChange
        {
            add
            {
                FinishedChanging += value;
            }
            remove
            {
                FinishedChanging -= value;
            }
        }
        /// <summary>
        /// Occurs when [on dragging].
        /// </summary>
        public event EventHandler OnDragging
        {
            add
            {
                DraggingChanging += value;
            }
            remove
            {
                DraggingChanging -= value;
            }
        }
        /// <summary>
        /// Occurs when [on flip].
        /// </summary>
        public event EventHandler OnFlip
        {
            add
            {
                FlipEvent += value;
            }
            remove
            {
                FlipEvent -= value;
            }
        }
        /// <summary>
        /// Occurs when [on double click].
        /// </summary>
        public event EventHandler OnDoubleClick
        {
            add
            {
                DoubleClickEvent += value;
            }
            remove
            {
                DoubleClickEvent -= value;
            }
        }

        /// <summary>
        /// Sets the curve.
        /// </summary>
        /// <param name="curve">The curve.</param>
        public void SetCurve(Curve curve)
        {
            SetCurve(curve, curve.Domain.Min);
        }

        /// <summary>
        /// Sets the curve.
        /// </summary>
        /// <param name="curve">The curve.</param>
        /// <param name="t">The t.</param>
        public void SetCurve(Curve curve, double t)
        {
            _curve = curve;
            _t = t;
            _point = curve.PointAt(_t);
            _interval = _curve.Domain;
            _subCurve = _curve.DuplicateCurve();
        }

        void FlipDirection()
        {
            Curve.Reverse();
            _isflipped = !_isflipped;
            SubCurve.Reverse();

            _interval.Reverse();

            if (FlipEvent != null)
                FlipEvent(this, null);

        }

        #region Display events

        double _gumballsize;

        /// <summary>
        /// Handles the DrawOverlay event of the DisplayPipeline control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Rhino.Display.DrawEventArgs" /> instance containing the event data.</param>
        void DisplayPipeline_DrawOverlay(object sender, DrawEventArgs e)
        {
            double size;

            // Screen size is maintained regardless of zoom level
            if (e.Viewport.GetWorldToScreenScale(PointOnCurve, out size))
            {
                if (size > RhinoMath.SqrtEpsilon)
                {
                    _gumballsize = 10 / size;
                }
            }


            if (_showFlipGumball)
            {
                // Sphere
                Mesh m = Mesh.CreateFromSphere(new Sphere(PointOnCurve, _gumballsize / 2), 5, 5);
                e.Display.DrawMeshShaded(m, new Rhino.Display.DisplayMaterial(_ismouseover ? ColorOver : ColorGumball));
            }
            

            // Regular curve
            if (_drawcurve)
            {
                e.Display.DrawCurve(Curve, ColorCurve);
            }

            if (_ismouseoveroncurve)
            {
                Vector3d dir = Curve.TangentAtStart;
                Point3d point = Curve.PointAtStart;

                if (_isflipped)
                {
                    dir = Curve.TangentAtEnd;
                    dir.Reverse();
                    point = Curve.PointAtEnd;
                }

                dir = dir * (_gumballsize * 3);

                _linedirection = new Line(point, dir);
                if (_ismouseoverpoint)
                {
                    e.Display.DrawArrow(_linedirection, Color.Yellow);
                }
                else
                {
                    // direction
                    e.Display.DrawArrow(_linedirection, Color.SaddleBrown);
                }
            }
        }

        #endregion

        #region Mouse events
        /// <summary>
        /// Raises the <see cref="E:MouseMove" /> event.
        /// </summary>
        /// <param name="e">The <see cref="Rhino.UI.MouseCallbackEventArgs" /> instance containing the event data.</param>
        protected override void OnMouseMove(MouseCallbackEventArgs e)
        {
            base.OnMouseMove(e);
            System.Drawing.Point p = e.ViewportPoint;

            Line line;
            e.View.ActiveViewport.GetFrustumLine(p.X, p.Y, out line);

            double distpoint = line.ClosestPoint(PointOnCurve, false).DistanceTo(PointOnCurve);

            double linedist = _linedirection.MinimumDistanceTo(line);

            if (!_isdragging)
            {
                if (distpoint < _gumballsize)
                {
                    if (!_ismouseover)
                    {
                        _ismouseover = true;
                        e.View.Redraw();
                    }
                }
                else
                {
                    if (_ismouseoveroncurve)
                    {
                        if (linedist < _gumballsize)
                        {
                            _ismouseoverpoint = true;
                            e.View.Redraw();
                        }
                        else
                        {
                            _ismouseoverpoint = false;
                            e.View.Redraw();
                        }
                    }

                    if (_ismouseover)
                    {
                        _ismouseover = false;
                        e.View.Redraw();
                    }
                }
            }
            else
            {
                Point3d pt1;
                Point3d pt2;

                LineCurve sss = new LineCurve(line);
                SubCurve.ClosestPoints(sss, out pt1, out pt2);

                _point = pt1;

                if (DraggingChanging != null)
                    DraggingChanging(this, null);

                e.View.Redraw();

            }

            if (!_showFlipGumball)
            {
                _ismouseover = false;
            }
        }

        /// <summary>
        /// Raises the <see cref="E:MouseDown" /> event.
        /// </summary>
        /// <param name="e">The <see cref="Rhino.UI.MouseCallbackEventArgs" /> instance containing the event data.</param>
        protected override void OnMouseDown(MouseCallbackEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return; // only allow left mouse button for dragging
            }

            System.Drawing.Point p = e.ViewportPoint;
            Line line;
            e.View.ActiveViewport.GetFrustumLine(p.X, p.Y, out line);

            if (_ismouseover)
            {
                Point3d p1;
                Point3d p2;

                LineCurve sss = new LineCurve(line);
                e.Cancel = true;

                SubCurve.ClosestPoints(sss, out p1, out p2);

                _isdragging = true;
            }
            else if (_ismouseoverpoint)
            {
                FlipDirection();
            }

            base.OnMouseDown(e);
        }

        /// <summary>
        /// Raises the <see cref="E:MouseUp" /> event.
        /// </summary>
        /// <param name="e">The <see cref="Rhino.UI.MouseCallbackEventArgs" /> instance containing the event data.</param>
        protected override void OnMouseUp(MouseCallbackEventArgs e)
        {
            if (_isdragging)
            {
                if (FinishedChanging != null)
                    FinishedChanging(this, null);
            }
            _isdragging = false;


            _ismouseover = false;
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Raises the <see cref="E:MouseDoubleClick" /> event.
        /// </summary>
        /// <param name="e">The <see cref="Rhino.UI.MouseCallbackEventArgs" /> instance containing the event data.</param>
        protected override void OnMouseDoubleClick(MouseCallbackEventArgs e)
        {
            e.Cancel = true;
            if (DoubleClickEvent != null)
                DoubleClickEvent(this, null);

            base.OnMouseDoubleClick(e);
        }

        #endregion

        /// <summary>
        /// Handles the CalculateBoundingBox event of the DisplayPipeline control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Rhino.Display.CalculateBoundingBoxEventArgs" /> instance containing the event data.</param>
        void DisplayPipeline_CalculateBoundingBox(object sender, CalculateBoundingBoxEventArgs e)
        {
        }

    }
}
