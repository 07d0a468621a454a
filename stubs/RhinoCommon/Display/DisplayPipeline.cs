// RhinoCommon stand-in: Rhino.Display.DisplayPipeline. A redraw raises the display events and conduits; the Draw* calls
// paint only while DrawToBitmap draws, as wires projected by the viewport's camera.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Rhino.Display
{
  public partial class DisplayPipeline
  {
    readonly RhinoViewport m_viewport;
    readonly Graphics m_graphics;
    readonly Size m_size;
    static bool s_drawing;

    internal DisplayPipeline(RhinoViewport viewport, Graphics graphics, Size size)
    {
      m_viewport = viewport;
      m_graphics = graphics;
      m_size = size.IsEmpty ? viewport.Size : size;
    }

    public RhinoViewport Viewport => m_viewport;

    public static event EventHandler<CalculateBoundingBoxEventArgs> CalculateBoundingBox;
    public static event EventHandler<CalculateBoundingBoxEventArgs> CalculateBoundingBoxZoomExtents;
    public static event EventHandler<DrawEventArgs> PreDrawObjects;
    public static event EventHandler<DrawEventArgs> PostDrawObjects;
    public static event EventHandler<DrawEventArgs> DrawForeground;
    public static event EventHandler<DrawEventArgs> DrawOverlay;

    #region redraw
    /// <summary>The bounding box of the document's visible (or selected) objects; with raiseEvents, what the
    /// CalculateBoundingBox (or, for zoomExtents, CalculateBoundingBoxZoomExtents) handlers and conduits add.</summary>
    internal static BoundingBox SceneBoundingBox(RhinoDoc doc, RhinoViewport viewport, bool selectedOnly, bool raiseEvents = false)
    {
      var bbox = BoundingBox.Empty;
      foreach (var obj in VisibleObjects(doc))
      {
        if (selectedOnly && obj.IsSelected(false) <= 0)
          continue;
        var geometry = obj.Geometry;
        if (geometry != null)
          bbox.Union(geometry.GetBoundingBox(true));
      }
      if (raiseEvents)
      {
        var e = new CalculateBoundingBoxEventArgs(new DisplayPipeline(viewport, null, Size.Empty), doc, bbox);
        Raise(CalculateBoundingBox, e);
        Raise(CalculateBoundingBoxZoomExtents, e);
        RaiseConduits("CalculateBoundingBoxZoomExtents", e);
        bbox = e.BoundingBox;
      }
      return bbox;
    }

    internal static IEnumerable<RhinoObject> VisibleObjects(RhinoDoc doc)
    {
      var settings = new ObjectEnumeratorSettings();
      settings.VisibleFilter = true;
      return doc.Objects.GetObjectList(settings).ToList();
    }

    static void Raise<T>(EventHandler<T> handler, T e) where T : DrawEventArgs
    {
      if (handler == null)
        return;
      foreach (EventHandler<T> h in handler.GetInvocationList())
        Guard(() => h(null, e));
    }

    static void RaiseConduits(string stage, DrawEventArgs e)
    {
      foreach (var conduit in DisplayConduit.s_enabled.ToArray())
        Guard(() => conduit.Call(stage, e));
    }

    // as in the host: an exception in a display or mouse handler is reported, not passed on
    internal static void Guard(Action action)
    {
      try
      {
        action();
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Exception in a display or mouse handler: " + ex);
      }
    }

    /// <summary>One redraw of a view: bounding box, objects, conduits and events. With a graphics, the Draw* calls paint on it.</summary>
    internal static void DrawView(RhinoView view, Graphics graphics, Size size)
    {
      if (s_drawing || view == null)
        return;
      s_drawing = true;
      try
      {
        var doc = view.Document;
        var pipeline = new DisplayPipeline(view.ActiveViewport, graphics, size);
        var bboxArgs = new CalculateBoundingBoxEventArgs(pipeline, doc, doc != null ? SceneBoundingBox(doc, view.ActiveViewport, false) : BoundingBox.Empty);
        Raise(CalculateBoundingBox, bboxArgs);
        RaiseConduits("CalculateBoundingBox", bboxArgs);
        var e = new DrawEventArgs(pipeline, doc);
        Raise(PreDrawObjects, e);
        RaiseConduits("PreDrawObjects", e);
        if (doc != null)
        {
          foreach (var obj in VisibleObjects(doc))
          {
            var color = obj.IsSelected(false) > 0 ? ApplicationSettings.AppearanceSettings.SelectedObjectColor : Color.Black;
            pipeline.DrawGeometryWires(obj.Geometry, color);
            Guard(() => obj.Draw(e));
          }
        }
        Raise(PostDrawObjects, e);
        RaiseConduits("PostDrawObjects", e);
        var getPoint = Input.Custom.GetPoint.Waiting;
        if (getPoint != null)
          Guard(() => getPoint.RaiseDynamicDraw(pipeline, doc));
        Raise(DrawForeground, e);
        RaiseConduits("DrawForeground", e);
        Raise(DrawOverlay, e);
        RaiseConduits("DrawOverlay", e);
      }
      finally
      {
        s_drawing = false;
      }
    }

    /// <summary>A bitmap of the given size of the viewport's view: its objects as wires and what the conduits draw.</summary>
    public static Bitmap DrawToBitmap(RhinoViewport viewport, int width, int height)
    {
      if (viewport == null || width <= 0 || height <= 0)
        return null;
      var bitmap = new Bitmap(width, height);
      using (var g = Graphics.FromImage(bitmap))
      {
        g.SmoothingMode = SmoothingMode.AntiAlias;
        g.Clear(Color.White);
        var view = viewport.ParentView;
        if (view != null && view.ActiveViewport == viewport)
          DrawView(view, g, new Size(width, height));
        else
          new DisplayPipeline(viewport, g, new Size(width, height)).DrawGeometryWires(null, Color.Black);
      }
      return bitmap;
    }
    #endregion

    #region painting
    bool Painting => m_graphics != null;

    bool ToScreen(Point3d p, out PointF screen)
    {
      var q = m_viewport.Project(p, m_size, out double depth);
      screen = new PointF((float)q.X, (float)q.Y);
      if (!p.IsValid || double.IsNaN(q.X) || double.IsNaN(q.Y))
        return false;
      return m_viewport.IsParallelProjection || depth > 1e-6;
    }

    void PaintPolyline(IEnumerable<Point3d> points, Color color, int thickness, bool dotted = false)
    {
      if (!Painting || points == null)
        return;
      using (var pen = new Pen(color, Math.Max(1, thickness)))
      {
        if (dotted)
          pen.DashStyle = DashStyle.Dot;
        PointF prev = PointF.Empty;
        bool havePrev = false;
        foreach (var p in points)
        {
          bool ok = ToScreen(p, out var s);
          if (ok && havePrev && Math.Abs(s.X) < 1e6 && Math.Abs(s.Y) < 1e6 && Math.Abs(prev.X) < 1e6 && Math.Abs(prev.Y) < 1e6)
            m_graphics.DrawLine(pen, prev, s);
          prev = s;
          havePrev = ok;
        }
      }
    }

    void PaintDot(Point3d point, Color color, int radius)
    {
      if (!Painting || !ToScreen(point, out var s))
        return;
      using (var brush = new SolidBrush(color))
        m_graphics.FillRectangle(brush, s.X - radius, s.Y - radius, 2 * radius + 1, 2 * radius + 1);
    }

    void PaintText(string text, Color color, PointF at, bool middle, int height, string font)
    {
      if (!Painting || string.IsNullOrEmpty(text))
        return;
      using (var f = new Font(font ?? "Arial", Math.Max(1, height), GraphicsUnit.Pixel))
      using (var brush = new SolidBrush(color))
      {
        if (middle)
        {
          var sz = m_graphics.MeasureString(text, f);
          at = new PointF(at.X - sz.Width / 2, at.Y - sz.Height / 2);
        }
        m_graphics.DrawString(text, f, brush, at);
      }
    }

    static IEnumerable<Point3d> CurvePoints(Curve curve)
    {
      if (curve == null)
        return new Point3d[0];
      if (curve.TryGetPolyline(out Polyline polyline))
        return polyline;
      var domain = curve.Domain;
      const int count = 96;
      var points = new Point3d[count + 1];
      for (int i = 0; i <= count; i++)
        points[i] = curve.PointAt(domain.ParameterAt(i / (double)count));
      return points;
    }

    static IEnumerable<Point3d> CirclePoints(Circle circle)
    {
      const int count = 96;
      var points = new Point3d[count + 1];
      for (int i = 0; i <= count; i++)
        points[i] = circle.PointAt(2 * Math.PI * i / count);
      return points;
    }

    void PaintMesh(Mesh mesh, Color color)
    {
      if (!Painting || mesh == null)
        return;
      foreach (var face in mesh.Faces)
      {
        var ids = face.IsQuad ? new[] { face.A, face.B, face.C, face.D, face.A } : new[] { face.A, face.B, face.C, face.A };
        PaintPolyline(ids.Select(i => (Point3d)mesh.Vertices[i]), color, 1);
      }
    }

    void PaintBrep(Brep brep, Color color)
    {
      if (!Painting || brep == null)
        return;
      var meshes = Mesh.CreateFromBrep(brep, MeshingParameters.Default);
      if (meshes != null)
        foreach (var mesh in meshes)
          PaintMesh(mesh, color);
    }

    void PaintBox(BoundingBox box, Color color)
    {
      if (!Painting || !box.IsValid)
        return;
      var c = box.GetCorners();
      PaintPolyline(new[] { c[0], c[1], c[2], c[3], c[0], c[4], c[5], c[6], c[7], c[4] }, color, 1);
      PaintPolyline(new[] { c[1], c[5] }, color, 1);
      PaintPolyline(new[] { c[2], c[6] }, color, 1);
      PaintPolyline(new[] { c[3], c[7] }, color, 1);
    }

    internal void DrawGeometryWires(GeometryBase geometry, Color color)
    {
      if (!Painting || geometry == null)
        return;
      switch (geometry)
      {
        case Curve curve: PaintPolyline(CurvePoints(curve), color, 1); break;
        case Mesh mesh: PaintMesh(mesh, color); break;
        case Brep brep: PaintBrep(brep, color); break;
        case Surface surface: PaintBrep(Brep.CreateFromSurface(surface), color); break;
        default:
          var bbox = geometry.GetBoundingBox(true);
          if (bbox.IsValid && bbox.Diagonal.Length > 0)
            PaintBox(bbox, color);
          else if (bbox.IsValid)
            PaintDot(bbox.Center, color, 2);
          break;
      }
    }
    #endregion

    #region Draw* (they paint only while DrawToBitmap draws)
    public void DrawLine(Line line, Color color) => PaintPolyline(new[] { line.From, line.To }, color, 1);
    public void DrawLine(Line line, Color color, int thickness) => PaintPolyline(new[] { line.From, line.To }, color, thickness);
    public void DrawLine(Point3d from, Point3d to, Color color) => PaintPolyline(new[] { from, to }, color, 1);
    public void DrawLine(Point3d from, Point3d to, Color color, int thickness) => PaintPolyline(new[] { from, to }, color, thickness);
    public void DrawDottedLine(Line line, Color color) => PaintPolyline(new[] { line.From, line.To }, color, 1, true);
    public void DrawDottedLine(Point3d from, Point3d to, Color color) => PaintPolyline(new[] { from, to }, color, 1, true);
    public void DrawDottedPolyline(IEnumerable<Point3d> points, Color color, bool close)
    {
      var list = points?.ToList() ?? new List<Point3d>();
      if (close && list.Count > 1)
        list.Add(list[0]);
      PaintPolyline(list, color, 1, true);
    }
    public void DrawPolyline(IEnumerable<Point3d> polyline, Color color, int thickness) => PaintPolyline(polyline, color, thickness);
    public void DrawPolyline(IEnumerable<Point3d> polyline, Color color) => PaintPolyline(polyline, color, 1);
    public void DrawCurve(Curve curve, Color color) => PaintPolyline(CurvePoints(curve), color, 1);
    public void DrawCurve(Curve curve, Color color, int thickness) => PaintPolyline(CurvePoints(curve), color, thickness);
    public void DrawCircle(Circle circle, Color color) => PaintPolyline(CirclePoints(circle), color, 1);
    public void DrawCircle(Circle circle, Color color, int thickness) => PaintPolyline(CirclePoints(circle), color, thickness);
    public void DrawBox(BoundingBox box, Color color) => PaintBox(box, color);
    /// <summary>
    /// The thickness argument is ignored here and the box is drawn one pixel wide, unlike
    /// RhinoCommon, which uses it.
    /// </summary>
    public void DrawBox(BoundingBox box, Color color, int thickness) => PaintBox(box, color);
    public void DrawBrepWires(Brep brep, Color color) => PaintBrep(brep, color);
    /// <summary>
    /// The wire density argument is ignored here and the brep is drawn through its render meshes,
    /// whereas RhinoCommon draws the brep's isocurves at that density.
    /// </summary>
    public void DrawBrepWires(Brep brep, Color color, int wireDensity) => PaintBrep(brep, color);
    /// <summary>
    /// No shading here: the brep is drawn as mesh wires in the diffuse colour, or in gray without a
    /// material, and transparency is ignored, whereas RhinoCommon fills shaded faces.
    /// </summary>
    public void DrawBrepShaded(Brep brep, DisplayMaterial material) => PaintBrep(brep, material?.Diffuse ?? Color.Gray);
    public void DrawMeshWires(Mesh mesh, Color color) => PaintMesh(mesh, color);
    /// <summary>
    /// The thickness argument is ignored here; the mesh edges are drawn one pixel wide.
    /// </summary>
    public void DrawMeshWires(Mesh mesh, Color color, int thickness) => PaintMesh(mesh, color);
    /// <summary>
    /// As with DrawBrepShaded, the mesh is drawn as wires in the material's diffuse colour instead
    /// of shaded faces.
    /// </summary>
    public void DrawMeshShaded(Mesh mesh, DisplayMaterial material) => PaintMesh(mesh, material?.Diffuse ?? Color.Gray);
    public void DrawPoint(Point3d point, Color color) => PaintDot(point, color, 2);
    /// <summary>
    /// The point style is ignored here, so every style is drawn as a filled square of side 2 ×
    /// radius + 1 pixels, whereas RhinoCommon draws the shape the style names.
    /// </summary>
    public void DrawPoint(Point3d point, PointStyle style, int radius, Color color) => PaintDot(point, color, radius);
    public void DrawPoints(IEnumerable<Point3d> points, PointStyle style, int radius, Color color)
    {
      foreach (var p in points)
        PaintDot(p, color, radius);
    }

    public void DrawArrow(Line line, Color color) => DrawArrow(line, color, 0, 0);
    public void DrawArrow(Line line, Color color, double screenSize, double relativeSize)
    {
      PaintPolyline(new[] { line.From, line.To }, color, 1);
      var dir = line.To - line.From;
      DrawArrowHead(line.To, dir, color, screenSize > 0 ? screenSize : 0, relativeSize > 0 ? relativeSize : 0.1);
    }
    public void DrawArrowHead(Point3d tip, Vector3d direction, Color color, double screenSize, double relativeSize)
    {
      if (!Painting || !ToScreen(tip, out var t) || direction.IsTiny())
        return;
      double size = screenSize;
      if (size <= 0)
      {
        m_viewport.GetWorldToScreenScale(tip, out double scale);
        size = direction.Length * Math.Max(relativeSize, 0.1) * scale;
      }
      ToScreen(tip - direction, out var b);
      double dx = t.X - b.X, dy = t.Y - b.Y, len = Math.Sqrt(dx * dx + dy * dy);
      if (len <= 0)
        return;
      dx /= len;
      dy /= len;
      var p1 = new PointF((float)(t.X - dx * size - dy * size / 3), (float)(t.Y - dy * size + dx * size / 3));
      var p2 = new PointF((float)(t.X - dx * size + dy * size / 3), (float)(t.Y - dy * size - dx * size / 3));
      using (var brush = new SolidBrush(color))
        m_graphics.FillPolygon(brush, new[] { t, p1, p2 });
    }
    public void DrawDirectionArrow(Point3d location, Vector3d direction, Color color) => DrawArrow(new Line(location, location + direction), color, 15, 0);
    public void DrawMarker(Point3d tip, Vector3d direction, Color color) => DrawMarker(tip, direction, color, 1, 16);
    public void DrawMarker(Point3d tip, Vector3d direction, Color color, int thickness) => DrawMarker(tip, direction, color, thickness, 16);
    /// <summary>
    /// The thickness argument is ignored here and only a filled arrowhead of the given pixel size
    /// is drawn.
    /// </summary>
    public void DrawMarker(Point3d tip, Vector3d direction, Color color, int thickness, double size)
    {
      DrawArrowHead(tip, direction, color, size, 0);
    }

    public void Draw2dText(string text, Color color, Point2d screenCoordinate, bool middleJustified) => Draw2dText(text, color, screenCoordinate, middleJustified, 12, "Arial");
    public void Draw2dText(string text, Color color, Point2d screenCoordinate, bool middleJustified, int height) => Draw2dText(text, color, screenCoordinate, middleJustified, height, "Arial");
    public void Draw2dText(string text, Color color, Point2d screenCoordinate, bool middleJustified, int height, string fontface)
    {
      PaintText(text, color, ClientToDrawing(screenCoordinate), middleJustified, height, fontface);
    }
    public void Draw2dText(string text, Color color, Point3d worldCoordinate, bool middleJustified) => Draw2dText(text, color, worldCoordinate, middleJustified, 12, "Arial");
    public void Draw2dText(string text, Color color, Point3d worldCoordinate, bool middleJustified, int height) => Draw2dText(text, color, worldCoordinate, middleJustified, height, "Arial");
    public void Draw2dText(string text, Color color, Point3d worldCoordinate, bool middleJustified, int height, string fontface)
    {
      if (Painting && ToScreen(worldCoordinate, out var s))
        PaintText(text, color, s, middleJustified, height, fontface);
    }

    public void DrawSprite(DisplayBitmap bitmap, Point2d screenLocation, float size) => DrawSprite(bitmap, screenLocation, size, Color.White);
    /// <summary>
    /// The blend colour is ignored here; the bitmap is drawn unchanged, unlike RhinoCommon, which
    /// tints the sprite with it.
    /// </summary>
    public void DrawSprite(DisplayBitmap bitmap, Point2d screenLocation, float size, Color blendColor)
    {
      if (!Painting || bitmap?.Bitmap == null)
        return;
      var at = ClientToDrawing(screenLocation);
      m_graphics.DrawImage(bitmap.Bitmap, at.X - size / 2, at.Y - size / 2, size, size);
    }
    /// <summary>
    /// The size is taken as pixels even when sizeInWorldSpace is true, unlike RhinoCommon, which
    /// then scales the sprite with the view.
    /// </summary>
    public void DrawSprite(DisplayBitmap bitmap, Point3d worldLocation, float size, bool sizeInWorldSpace)
    {
      if (Painting && bitmap?.Bitmap != null && ToScreen(worldLocation, out var s))
        m_graphics.DrawImage(bitmap.Bitmap, s.X - size / 2, s.Y - size / 2, size, size);
    }

    // a client point of the viewport, scaled to the drawing's size
    PointF ClientToDrawing(Point2d client)
    {
      var vs = m_viewport.Size;
      double k = Math.Max(m_size.Width, m_size.Height) / (double)Math.Max(vs.Width, vs.Height);
      return new PointF((float)(m_size.Width / 2.0 + (client.X - vs.Width / 2.0) * k), (float)(m_size.Height / 2.0 + (client.Y - vs.Height / 2.0) * k));
    }
    #endregion
  }
}
