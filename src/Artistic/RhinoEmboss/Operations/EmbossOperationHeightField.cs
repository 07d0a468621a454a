/*
 * Embosses a height field onto planar regions: a source image is converted to grayscale, the
 * selected curves are meshed into a flat region, and a plane texture mapping lays the image over
 * that mesh. GetPosition then samples the grayscale image at a mesh vertex and scales its
 * brightness by Height, first wrapping points that fall outside the bounding box back into it.
 * Setting Bitmap, Angle or BoundingBox calls ComputeTextureMesh, which keeps the mesh, mapping and
 * display material in step with those values. The display material is not serialized and is
 * rebuilt on the next compute when a bitmap exists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Rhino;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.Render;
using EvsaVan.Properties;

namespace EvroTra.Artistic.RhinoEmboss.Operations
{
  [Serializable]
  public class EmbossOperationHeightField : EmbossOperation
  {
    private double _angle;
    /// <summary>
    /// _bitmap backs the saved texture and the Bitmap getter, while _bitmapToWork is a separate
    /// copy that GetPositionFromXY samples pixel by pixel.
    /// </summary>
    private Bitmap _bitmap;
    private Bitmap _bitmapToWork;
    private BoundingBox _boundingBox;
    [NonSerialized]
    private DisplayMaterial _displayMaterial = null;
    /// <summary>
    /// Lengths of the box's bottom and left edges measured from Min; GetPosition divides by them to
    /// get fractions across the image, and for a box at Z=0 they equal its width and height.
    /// </summary>
    private double _distanceBboxX;
    private double _distanceBboxY;
    private Interval _intervalX;
    private Interval _intervalY;
    private Mesh _mesh;
    private Plane _plane;

    public EmbossOperationHeightField()
    {
      this.Enable = true;
      this.Color = Color.FromArgb(214, 224, 236);
      this.CurvesID = new List<Guid>();
      this.MinEdgeSize = 0.5;
      this.Height = 1.0;
      this.NeedToBeCalculate = true;
      this.SharpBorder = true;
      this.Plane = Plane.WorldXY;
      this.Angle = 0.0;
      // Starts from Unset and is widened by the bounding box of each curve that GetCurves returns.
      BoundingBox unset = BoundingBox.Unset;
      List<Curve>.Enumerator enumerator = this.GetCurves().GetEnumerator();
      try
      {
        while (enumerator.MoveNext())
        {
          Curve current = enumerator.Current;
          unset.Union(current.GetBoundingBox(true));
        }
      }
      finally
      {
        enumerator.Dispose();
      }
      this.BoundingBox = unset;
    }

    public double Angle
    {
      get
      {
        return this._angle;
      }
      set
      {
        this._angle = value;
        this.ComputeTextureMesh(false, false);
      }
    }

    public Bitmap Bitmap
    {
      get
      {
        if (this._bitmap == null)
          return null;
        // A new Bitmap is returned, so callers can edit or dispose it without touching the stored
        // image.
        return new Bitmap((Image) this._bitmap);
      }
      set
      {
        if (value == null)
          return;
        // A null value is ignored; otherwise the image is converted and both the mesh and the
        // texture are rebuilt.
        this.Grayscale(value);
        this.ComputeTextureMesh(true, true);
      }
    }

    public DisplayMaterial DisplayMaterial
    {
      get
      {
        return this._displayMaterial;
      }
      set
      {
        // The previous material is disposed only when a different instance replaces it, so
        // assigning the same object again keeps it alive.
        if (this._displayMaterial != null && this._displayMaterial != value)
          this._displayMaterial.Dispose();
        this._displayMaterial = value;
      }
    }

    public Plane Plane
    {
      get
      {
        return this._plane;
      }
      set
      {
        this._plane = value;
      }
    }

    public Mesh Mesh
    {
      get
      {
        return this._mesh;
      }
      set
      {
        this._mesh = value;
      }
    }

    public Interval IntervalX
    {
      get
      {
        return this._intervalX;
      }
      set
      {
        this._intervalX = value;
      }
    }

    public Interval IntervalY
    {
      get
      {
        return this._intervalY;
      }
      set
      {
        this._intervalY = value;
      }
    }

    public BoundingBox BoundingBox
    {
      get
      {
        return this._boundingBox;
      }
      set
      {
        // Derives the X/Y intervals used by the plane mapping and the edge lengths used by
        // GetPosition, then refreshes the mapping.
        this._intervalX = new Interval(value.Min.X, value.Max.X);
        this._intervalY = new Interval(value.Min.Y, value.Max.Y);
        this._boundingBox = value;
        this._distanceBboxX = value.Min.DistanceTo(new Point3d(value.Max.X, value.Min.Y, 0.0));
        this._distanceBboxY = value.Min.DistanceTo(new Point3d(value.Min.X, value.Max.Y, 0.0));
        this.ComputeTextureMesh(false, false);
      }
    }

    /// <summary>
    /// Wraps an outside vertex back into the box by whole widths or heights, so X=23 in a box
    /// spanning 0..10 becomes 3. It then maps the offset from Min to pixel coordinates, flipping Y
    /// because image rows grow downward: in a 10 by 5 box at Z=0 with a 101 by 51 image, point
    /// (2.5, 1) gives fractions 0.25 and 0.2 and pixel (25, 40), and the result is Height times
    /// that pixel's red value divided by 255.
    /// </summary>
    public double GetPosition(Mesh m, int vertex)
    {
      Point3d point3d1 = m.Vertices[vertex];
      if (!this._boundingBox.Contains(point3d1, false))
      {
        Point3d point3d2 = point3d1;
        double x1 = this._boundingBox.Min.X;
        double x2 = this._boundingBox.Max.X;
        double y1 = this._boundingBox.Min.Y;
        double y2 = this._boundingBox.Max.Y;
        double boxWidth = Math.Abs(x2 - x1);
        double boxHeight = Math.Abs(y2 - y1);
        while (point3d2.X >= x2)
          point3d2.X -= boxWidth;
        while (point3d2.X <= x1)
          point3d2.X += boxWidth;
        while (point3d2.Y >= y2)
          point3d2.Y -= boxHeight;
        while (point3d2.Y <= y1)
          point3d2.Y += boxHeight;
        point3d1 = point3d2;
      }
      Point3d high1 = new Point3d(this._boundingBox.Min.X, 0.0, 0.0);
      Point3d high2 = new Point3d(point3d1.X, 0.0, 0.0);
      Point3d high3 = new Point3d(0.0, this._boundingBox.Min.Y, 0.0);
      Point3d high4 = new Point3d(0.0, point3d1.Y, 0.0);
      Vector3d vector3d1 = high1 - high2;
      Vector3d vector3d2 = high3 - high4;
      double x3 = vector3d1.Length / this._distanceBboxX;
      double y3 = vector3d2.Length / this._distanceBboxY;
      double x4 = (this._bitmapToWork.Width - 1) * x3;
      double y4 = (this._bitmapToWork.Height - 1) * y3;
      double y5 = (this._bitmapToWork.Height - 1) - y4;
      return this.GetPositionFromXY(Convert.ToInt32(x4), Convert.ToInt32(y5));
    }

    /// <summary>
    /// Clamps the indices only against the upper bounds, then reads the red channel, which equals
    /// green and blue after Grayscale.
    /// </summary>
    private double GetPositionFromXY(int x, int y)
    {
      if (x >= this._bitmapToWork.Width)
        x = this._bitmapToWork.Width - 1;
      if (y >= this._bitmapToWork.Height)
        y = this._bitmapToWork.Height - 1;
      double brightness = this._bitmapToWork.GetPixel(x, y).R / (double) byte.MaxValue;
      return this.Height * brightness;
    }

    /// <summary>
    /// Redraws the image through a color matrix that sets every output channel to 0.3 R + 0.59 G +
    /// 0.11 B and keeps alpha. It then disposes the old stored bitmaps and replaces both with fresh
    /// copies.
    /// </summary>
    private void Grayscale(Bitmap bmp)
    {
      Bitmap image = new Bitmap(bmp.Width, bmp.Height);
      Graphics graphics = Graphics.FromImage((Image) image);
      ImageAttributes imageAttributes = new ImageAttributes();
      imageAttributes.SetColorMatrix(new ColorMatrix(new float[5][]
      {
        new float[5]{ 0.3f, 0.3f, 0.3f, 0.0f, 0.0f },
        new float[5]{ 0.59f, 0.59f, 0.59f, 0.0f, 0.0f },
        new float[5]{ 0.11f, 0.11f, 0.11f, 0.0f, 0.0f },
        new float[5]{ 0.0f, 0.0f, 0.0f, 1f, 0.0f },
        new float[5]{ 0.0f, 0.0f, 0.0f, 0.0f, 1f }
      }));
      graphics.DrawImage((Image) bmp, new Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imageAttributes);
      graphics.Dispose();
      imageAttributes.Dispose();
      if (this._bitmap != null)
        this._bitmap.Dispose();
      if (this._bitmapToWork != null)
        this._bitmapToWork.Dispose();
      this._bitmap = new Bitmap((Image) image);
      this._bitmapToWork = new Bitmap((Image) image);
      image.Dispose();
    }

    public void ComputeTextureMesh(bool createNewMesh = false, bool createNewTexture = false)
    {
      // The material is rebuilt when asked for or when missing; if there is no bitmap, the method
      // returns before any meshing.
      if (createNewTexture || this._displayMaterial == null)
      {
        if (this._bitmap == null)
          return;
        string path = Path.Combine(Kernel.Settings.FolderUserFolder, EvsaVan.Properties.Resources.TempHeightImageFileName);
        if (this._displayMaterial != null)
          this._displayMaterial.Dispose();
        this._displayMaterial = null;
        this._displayMaterial = new DisplayMaterial();
        // The texture is loaded from a file, so the bitmap is first written to a fixed path in the
        // user folder, overwriting any earlier file.
        this._bitmap.Save(path);
        this._displayMaterial.SetBitmapTexture(path, true);
      }
      List<Curve> curves = this.GetCurves();
      if (curves == null || curves.Count == 0)
        return;
      // The mapping frame keeps the plane's axes but sits at the world origin, rotated by Angle
      // degrees about its Z axis around the box centre.
      Plane frame = new Plane(this._plane);
      frame.Origin = new Point3d(0.0, 0.0, 0.0);
      frame.Rotate(RhinoMath.ToRadians(this._angle), frame.ZAxis, this._boundingBox.Center);
      if (this._mesh == null || createNewMesh)
      {
        MeshingParameters mp = new MeshingParameters();
        // Several curves are first merged by boolean union; each resulting boundary is meshed and
        // appended, and any boundary that fails to mesh is skipped.
        if (curves.Count > 1)
        {
          Curve[] curveArray = Curve.CreateBooleanUnion((IEnumerable<Curve>) curves);
          this._mesh = null;
          if (curveArray != null)
          {
            foreach (Curve curve in curveArray)
            {
              Mesh region = Mesh.CreateFromPlanarBoundary(curve, mp);
              if (region == null)
                continue;
              if (this._mesh == null)
                this._mesh = region;
              else
                this._mesh.Append(region);
            }
          }
        }
        else
          this._mesh = Mesh.CreateFromPlanarBoundary(curves[0], mp);
      }
      if (this._mesh == null)
        return;
      // Z range of the plane mapping; the X and Y ranges come from the bounding box.
      Interval signed = new Interval(-20.0, 20.0);
      TextureMapping planeMapping = TextureMapping.CreatePlaneMapping(frame, this._intervalX, this._intervalY, signed);
      if (planeMapping == null)
        return;
      this._mesh.TextureCoordinates.SetTextureCoordinates(planeMapping);
    }

    /// <summary>
    /// Initializer assignments run in order. CurvesID is set before Bitmap so that its setter can
    /// mesh the curves. DisplayMaterial = null then disposes the material that setter built.
    /// BoundingBox comes last: it overwrites the intervals and edge lengths copied above and
    /// rebuilds the material and the mapping.
    /// </summary>
    public override EmbossOperation Duplicate()
    {
      return new EmbossOperationHeightField()
      {
        Color = this.Color, 
        Enable = this.Enable, 
        Height = this.Height, 
        CurvesID = new List<Guid>(this.CurvesID), 
        MeshOperation = this.MeshOperation, 
        NeedToBeCalculate = this.NeedToBeCalculate, 
        Position = this.Position, 
        SharpBorder = this.SharpBorder, 
        Bitmap = this.Bitmap, 
        _distanceBboxX = this._distanceBboxX, 
        _distanceBboxY = this._distanceBboxY, 
        Angle = this._angle, 
        DisplayMaterial = null, 
        Plane = this.Plane, 
        IntervalX = this.IntervalX, 
        IntervalY = this.IntervalY, 
        BoundingBox = this.BoundingBox
      };
    }
  }
}
