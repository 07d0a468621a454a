// RhinoCommon stand-in: Rhino.Display.RhinoViewport, a camera (location, target, up, lens) that projects world to client pixels.
using System;
using System.Drawing;
using Rhino.Geometry;

namespace Rhino.Display
{
  public partial class RhinoViewport
  {
    Point3d m_location = new Point3d(60, -100, 70);
    Point3d m_target = Point3d.Origin;
    Vector3d m_up = Vector3d.ZAxis;
    double m_lens = 50.0;
    bool m_parallel;
    double m_parallel_half_width = 50.0;
    Size m_size = new Size(800, 600);
    Plane m_cplane = Plane.WorldXY;
    DisplayModeDescription m_display_mode = new DisplayModeDescription("Wireframe");

    internal RhinoViewport(RhinoView parentView, string name)
    {
      ParentView = parentView;
      Name = name;
    }

    public RhinoViewport(RhinoViewport other)
    {
      ParentView = other.ParentView;
      Name = other.Name;
      m_location = other.m_location;
      m_target = other.m_target;
      m_up = other.m_up;
      m_lens = other.m_lens;
      m_parallel = other.m_parallel;
      m_parallel_half_width = other.m_parallel_half_width;
      m_size = other.m_size;
      m_cplane = other.m_cplane;
      m_display_mode = other.m_display_mode;
      ConstructionGridVisible = other.ConstructionGridVisible;
      ConstructionAxesVisible = other.ConstructionAxesVisible;
    }

    internal RhinoView ParentView { get; }
    public string Name { get; set; }
    public Guid Id { get; } = Guid.NewGuid();

    public Point3d CameraLocation => m_location;
    public Point3d CameraTarget => m_target;
    public Vector3d CameraDirection
    {
      get
      {
        var dir = m_target - m_location;
        dir.Unitize();
        return dir;
      }
    }
    public Vector3d CameraUp
    {
      get { GetCameraFrame(out _, out _, out var up); return up; }
      set { if (!value.IsTiny()) m_up = value; }
    }
    public double Camera35mmLensLength { get => m_lens; set { if (value > 0) m_lens = value; } }
    public bool IsParallelProjection => m_parallel;
    public bool IsPerspectiveProjection => !m_parallel;
    public bool ChangeToParallelProjection(bool symmetricFrustum)
    {
      if (!m_parallel)
      {
        m_parallel_half_width = m_target.DistanceTo(m_location) * HalfAngleTangent;
        m_parallel = true;
      }
      return true;
    }
    public bool ChangeToPerspectiveProjection(bool symmetricFrustum, double lensLength)
    {
      m_parallel = false;
      Camera35mmLensLength = lensLength;
      return true;
    }

    public bool ConstructionGridVisible { get; set; } = true;
    public bool ConstructionAxesVisible { get; set; } = true;
    public Plane ConstructionPlane() => m_cplane;
    public void SetConstructionPlane(Plane plane) => m_cplane = plane;

    public DisplayModeDescription DisplayMode
    {
      get => m_display_mode;
      set { if (value != null) m_display_mode = value; }
    }

    public Size Size
    {
      get => m_size;
      set { if (value.Width > 0 && value.Height > 0) m_size = value; }
    }
    public Rectangle Bounds => new Rectangle(Point.Empty, m_size);

    public void SetCameraLocation(Point3d cameraLocation, bool updateTargetLocation)
    {
      if (updateTargetLocation)
        m_target = m_target + (cameraLocation - m_location);
      if (cameraLocation.DistanceTo(m_target) > 0)
        m_location = cameraLocation;
    }

    public void SetCameraTarget(Point3d targetLocation, bool updateCameraLocation)
    {
      if (updateCameraLocation)
        m_location = m_location + (targetLocation - m_target);
      if (targetLocation.DistanceTo(m_location) > 0)
        m_target = targetLocation;
    }

    public void SetCameraDirection(Vector3d cameraDirection, bool updateTargetLocation)
    {
      if (cameraDirection.IsTiny())
        return;
      var dir = cameraDirection;
      dir.Unitize();
      double dist = m_target.DistanceTo(m_location);
      if (updateTargetLocation)
        m_target = m_location + dir * dist;
      else
        m_location = m_target - dir * dist;
    }

    public void SetCameraLocations(Point3d targetLocation, Point3d cameraLocation)
    {
      if (targetLocation.DistanceTo(cameraLocation) <= 0)
        return;
      m_target = targetLocation;
      m_location = cameraLocation;
    }

    // half the field of view, as a tangent, over the longer side of the viewport (36 mm film frame)
    double HalfAngleTangent => 18.0 / m_lens;

    // pixels per unit at unit depth (perspective) or per unit (parallel)
    double PixelScale(Size size)
    {
      double half = Math.Max(size.Width, size.Height) / 2.0;
      return m_parallel ? half / m_parallel_half_width : half / HalfAngleTangent;
    }

    internal void GetCameraFrame(out Vector3d dir, out Vector3d right, out Vector3d up)
    {
      dir = m_target - m_location;
      dir.Unitize();
      var u = m_up;
      if (u.IsTiny() || Vector3d.CrossProduct(dir, u).IsTiny(1e-12))
        u = Math.Abs(dir.Z) < 0.99 ? Vector3d.ZAxis : Vector3d.YAxis;
      right = Vector3d.CrossProduct(dir, u);
      right.Unitize();
      up = Vector3d.CrossProduct(right, dir);
      up.Unitize();
    }

    /// <summary>Projects a world point to client pixels of a viewport of the given size; depth is along the camera direction.</summary>
    internal Point2d Project(Point3d point, Size size, out double depth)
    {
      GetCameraFrame(out var dir, out var right, out var up);
      var v = point - m_location;
      depth = v * dir;
      double x = v * right, y = v * up;
      double s = PixelScale(size);
      if (!m_parallel)
      {
        double d = depth > 1e-9 ? depth : 1e-9;
        x /= d;
        y /= d;
      }
      return new Point2d(size.Width / 2.0 + x * s, size.Height / 2.0 - y * s);
    }

    public Point2d WorldToClient(Point3d worldPoint) => Project(worldPoint, m_size, out _);

    /// <summary>
    /// Only rounds here, with no offset for the window's place on the screen, whereas RhinoCommon
    /// adds the viewport's screen position.
    /// </summary>
    public Point ClientToScreen(Point2d clientPoint) => new Point((int)Math.Round(clientPoint.X), (int)Math.Round(clientPoint.Y));

    // near and far distances: the camera target and the document's objects lie between them
    internal void GetNearFar(out double near, out double far)
    {
      GetCameraFrame(out var dir, out _, out _);
      far = (m_target - m_location) * dir;
      var doc = ParentView?.Document;
      if (doc != null)
      {
        var bbox = DisplayPipeline.SceneBoundingBox(doc, this, false);
        if (bbox.IsValid)
          foreach (var c in bbox.GetCorners())
            far = Math.Max(far, (c - m_location) * dir);
      }
      far = far * 1.5 + 1.0;
      near = m_parallel ? -far : far / 10000.0;
    }

    /// <summary>The world line, from the far to the near clipping plane as Rhino gives it, that projects to client pixel
    /// (screenX, screenY). A pixel covers an area: for the pixel of the last mouse event (camera unchanged since) the line
    /// passes through that event's world point, so that a handler finds the point the script gave.</summary>
    public bool GetFrustumLine(double screenX, double screenY, out Line worldLine)
    {
      GetNearFar(out double near, out double far);
      GetCameraFrame(out var dir, out var right, out var up);
      double s = PixelScale(m_size);
      double a = (screenX - m_size.Width / 2.0) / s;
      double b = (m_size.Height / 2.0 - screenY) / s;
      Point3d from, to;
      var mouse = UI.MouseCallback.LastWorldPoint;
      bool exact = mouse.IsValid && UI.MouseCallback.LastViewport == this &&
        UI.MouseCallback.LastCameraLocation == m_location && UI.MouseCallback.LastCameraTarget == m_target &&
        Math.Abs(UI.MouseCallback.LastClientPoint.X - screenX) <= 0.5 && Math.Abs(UI.MouseCallback.LastClientPoint.Y - screenY) <= 0.5;
      if (m_parallel)
      {
        var basePoint = m_location + right * a + up * b;
        if (exact)
          basePoint = mouse - dir * ((mouse - m_location) * dir);
        from = basePoint + dir * near;
        to = basePoint + dir * far;
      }
      else
      {
        var ray = dir + right * a + up * b;
        if (exact)
        {
          ray = mouse - m_location;
          ray = ray / (ray * dir);
        }
        from = m_location + ray * near;
        to = m_location + ray * far;
      }
      worldLine = new Line(to, from);
      return true;
    }

    public bool GetFrustumLine(Point2d screenPoint, out Line worldLine) => GetFrustumLine(screenPoint.X, screenPoint.Y, out worldLine);

    public Line ClientToWorld(Point2d clientPoint)
    {
      GetFrustumLine(clientPoint.X, clientPoint.Y, out var line);
      return line;
    }

    public Line ClientToWorld(Point clientPoint) => ClientToWorld(new Point2d(clientPoint.X, clientPoint.Y));

    public bool GetWorldToScreenScale(Point3d pointInFrustum, out double pixelsPerUnit)
    {
      Project(pointInFrustum, m_size, out double depth);
      double s = PixelScale(m_size);
      if (m_parallel)
      {
        pixelsPerUnit = s;
        return true;
      }
      if (depth <= 0)
      {
        pixelsPerUnit = 0;
        return false;
      }
      pixelsPerUnit = s / depth;
      return true;
    }

    public BoundingBox GetFrustumBoundingBox()
    {
      GetNearFar(out double near, out double far);
      var bbox = BoundingBox.Empty;
      foreach (var px in new[] { new Point2d(0, 0), new Point2d(m_size.Width, 0), new Point2d(0, m_size.Height), new Point2d(m_size.Width, m_size.Height) })
      {
        GetFrustumLine(px.X, px.Y, out var line);
        bbox.Union(line.From);
        bbox.Union(line.To);
      }
      return bbox;
    }

    public bool ZoomBoundingBox(BoundingBox box)
    {
      if (!box.IsValid)
        return false;
      double radius = Math.Max(box.Diagonal.Length / 2.0, 1e-3);
      var dir = CameraDirection;
      var center = box.Center;
      double aspect = Math.Min(m_size.Width, m_size.Height) / (double)Math.Max(m_size.Width, m_size.Height);
      double halfTan = HalfAngleTangent * aspect;
      double dist = radius / Math.Sin(Math.Atan(halfTan)) * 1.05;
      if (m_parallel)
      {
        m_parallel_half_width = radius * 1.05 / aspect;
        dist = Math.Max(dist, radius * 2);
      }
      m_target = center;
      m_location = center - dir * dist;
      return true;
    }

    public bool ZoomExtents()
    {
      var doc = ParentView?.Document;
      if (doc == null)
        return false;
      return ZoomBoundingBox(DisplayPipeline.SceneBoundingBox(doc, this, false, true));
    }

    public bool ZoomExtentsSelected()
    {
      var doc = ParentView?.Document;
      if (doc == null)
        return false;
      return ZoomBoundingBox(DisplayPipeline.SceneBoundingBox(doc, this, true));
    }

    public override string ToString() => Name;
  }
}
