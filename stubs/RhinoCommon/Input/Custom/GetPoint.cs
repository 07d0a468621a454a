// RhinoCommon stand-in: Rhino.Input.Custom.GetPoint; a point is typed as `x,y,z` or given by a `mouse up` line.
using System;
using System.Drawing;
using Rhino.Display;
using Rhino.Geometry;

namespace Rhino.Input.Custom
{
  public partial class GetPointMouseEventArgs : EventArgs
  {
    internal GetPointMouseEventArgs(GetPoint source, RhinoViewport viewport, Point3d point, System.Drawing.Point windowPoint, bool leftButtonDown)
    {
      Source = source;
      Viewport = viewport;
      Point = point;
      WindowPoint = windowPoint;
      LeftButtonDown = leftButtonDown;
    }

    public GetPoint Source { get; }
    public RhinoViewport Viewport { get; }
    public Point3d Point { get; }
    public System.Drawing.Point WindowPoint { get; }
    public bool LeftButtonDown { get; }
    /// <summary>
    /// Middle and right buttons always read as up in this stub; RhinoCommon reports their real
    /// state.
    /// </summary>
    public bool MiddleButtonDown => false;
    public bool RightButtonDown => false;
    public bool ShiftKeyDown => (System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Shift) != 0;
    public bool ControlKeyDown => (System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) != 0;
  }

  public partial class GetPointDrawEventArgs : DrawEventArgs
  {
    internal GetPointDrawEventArgs(DisplayPipeline pipeline, RhinoDoc doc, GetPoint source, Point3d currentPoint)
      : base(pipeline, doc)
    {
      Source = source;
      CurrentPoint = currentPoint;
    }

    public GetPoint Source { get; }
    public Point3d CurrentPoint { get; }
  }

  public partial class GetPoint : GetBaseClass
  {
    Curve m_curve;
    Mesh m_mesh;
    Plane m_plane;
    bool m_has_plane;
    Point3d m_base = Point3d.Unset;
    Point3d m_line_from = Point3d.Unset;
    Point3d m_current = Point3d.Unset;

    public GetPoint()
    {
      m_accept_point = true;
    }

    /// <summary>The GetPoint whose Get is waiting for an answer (the innermost one).</summary>
    internal static GetPoint Waiting { get; private set; }

    public event EventHandler<GetPointMouseEventArgs> MouseMove;
    public event EventHandler<GetPointMouseEventArgs> MouseDown;
    public event EventHandler<GetPointDrawEventArgs> DynamicDraw;
    public event EventHandler<GetPointDrawEventArgs> PostDrawObjects;

    protected virtual void OnMouseMove(GetPointMouseEventArgs e) => MouseMove?.Invoke(this, e);
    protected virtual void OnMouseDown(GetPointMouseEventArgs e) => MouseDown?.Invoke(this, e);
    protected virtual void OnDynamicDraw(GetPointDrawEventArgs e) => DynamicDraw?.Invoke(this, e);
    protected virtual void OnPostDrawObjects(GetPointDrawEventArgs e) => PostDrawObjects?.Invoke(this, e);

    public object Tag { get; set; }

    /// <summary>
    /// allowPickingPointOffObject is ignored: every answered point is moved onto the curve, where
    /// RhinoCommon lets it lie off the curve when that flag is true.
    /// </summary>
    public bool Constrain(Curve curve, bool allowPickingPointOffObject)
    {
      ClearConstraints();
      m_curve = curve;
      return curve != null;
    }

    public bool Constrain(Mesh mesh, bool allowPickingPointOffObject)
    {
      ClearConstraints();
      m_mesh = mesh;
      return mesh != null;
    }

    /// <summary>
    /// The elevator flag is ignored here.
    /// </summary>
    public bool Constrain(Plane plane, bool allowElevator)
    {
      ClearConstraints();
      m_plane = plane;
      m_has_plane = plane.IsValid;
      return m_has_plane;
    }

    public bool Constrain(Point3d from, Point3d to) => Constrain(new LineCurve(new Line(from, to)), false);

    public void ClearConstraints()
    {
      m_curve = null;
      m_mesh = null;
      m_has_plane = false;
    }

    public void SetBasePoint(Point3d basePoint, bool showDistanceInStatusBar) { m_base = basePoint; }
    public Point3d BasePoint => m_base;
    public void DrawLineFromPoint(Point3d startPoint, bool showDistanceInStatusBar) { m_line_from = startPoint; }
    public void EnableDrawLineFromPoint(bool enable)
    {
      if (!enable)
        m_line_from = Point3d.Unset;
    }
    /// <summary>
    /// Snapping, ortho and elevator settings are no-ops in this stub; RhinoCommon changes how
    /// picked points snap.
    /// </summary>
    public void PermitObjectSnap(bool permit) { }
    public void PermitOrthoSnap(bool permit) { }
    public void PermitElevatorMode(int permitMode) { }
    public void EnableObjectSnapCursors(bool enable) { }
    public void EnableCurveSnapArrow(bool drawDirectionArrowAtSnapPoint, bool reverseArrow) { }

    public bool InterruptMouseMove() => true;

    // the point on the constraint nearest to the given one
    Point3d ApplyConstraint(Point3d point)
    {
      if (m_curve != null && m_curve.ClosestPoint(point, out double t))
        return m_curve.PointAt(t);
      if (m_mesh != null)
        return m_mesh.ClosestPoint(point);
      if (m_has_plane)
        return m_plane.ClosestPoint(point);
      return point;
    }

    public GetResult Get() => Get(false);

    public GetResult Get(bool onMouseUp) => Get(onMouseUp, false);

    /// <summary>
    /// Both flags are ignored; the answer comes from the queue however they are set.
    /// </summary>
    public GetResult Get(bool onMouseUp, bool get2DPoint)
    {
      var previous = Waiting;
      Waiting = this;
      try
      {
        return Ask(this);
      }
      finally
      {
        Waiting = previous;
      }
    }

    internal override GetResult? ParseAnswer(string answer)
    {
      if (!m_accept_point || !Runtime.ScriptQueue.TryParsePoint(answer, out var point))
        return null;
      m_point = ApplyConstraint(point);
      m_current = m_point;
      return GetResult.Point;
    }

    internal bool CompleteByMouse(Point3d point)
    {
      m_point = ApplyConstraint(point);
      m_current = m_point;
      return true;
    }

    internal void RaiseMouse(string kind, Point3d point)
    {
      var constrained = ApplyConstraint(point);
      m_current = constrained;
      var viewport = RhinoDoc.ActiveDoc?.Views?.ActiveView?.ActiveViewport;
      var client = viewport != null ? viewport.WorldToClient(point) : new Point2d(0, 0);
      var windowPoint = new System.Drawing.Point((int)Math.Round(client.X), (int)Math.Round(client.Y));
      var e = new GetPointMouseEventArgs(this, viewport, constrained, windowPoint, UI.MouseCallback.ButtonDown);
      DisplayPipeline.Guard(() =>
      {
        if (kind == "down")
          OnMouseDown(e);
        else
          OnMouseMove(e);
      });
    }

    internal void RaiseDynamicDraw(DisplayPipeline pipeline, RhinoDoc doc)
    {
      if (!m_current.IsValid)
        return;
      var e = new GetPointDrawEventArgs(pipeline, doc, this, m_current);
      if (m_line_from.IsValid)
        pipeline.DrawLine(m_line_from, m_current, Color.Black);
      OnPostDrawObjects(e);
      OnDynamicDraw(e);
    }
  }
}
