// RhinoCommon stand-in: Rhino.Geometry.Transform, a 4x4 matrix; A*B applies B first.
using System;
using System.Globalization;

namespace Rhino.Geometry
{
  public enum TransformSimilarityType
  {
    OrientationReversing = -1,
    NotSimilarity = 0,
    OrientationPreserving = 1
  }

  [Serializable]
  public partial struct Transform : IEquatable<Transform>
  {
    internal double m_00, m_01, m_02, m_03;
    internal double m_10, m_11, m_12, m_13;
    internal double m_20, m_21, m_22, m_23;
    internal double m_30, m_31, m_32, m_33;

    /// <summary>A transform with diagonalValue on the diagonal (1 gives the identity).</summary>
    public Transform(double diagonalValue) : this()
    {
      m_00 = m_11 = m_22 = diagonalValue;
      m_33 = 1.0;
    }

    public Transform(Transform value)
    {
      this = value;
    }

    public double M00 { get => m_00; set => m_00 = value; }
    public double M01 { get => m_01; set => m_01 = value; }
    public double M02 { get => m_02; set => m_02 = value; }
    public double M03 { get => m_03; set => m_03 = value; }
    public double M10 { get => m_10; set => m_10 = value; }
    public double M11 { get => m_11; set => m_11 = value; }
    public double M12 { get => m_12; set => m_12 = value; }
    public double M13 { get => m_13; set => m_13 = value; }
    public double M20 { get => m_20; set => m_20 = value; }
    public double M21 { get => m_21; set => m_21 = value; }
    public double M22 { get => m_22; set => m_22 = value; }
    public double M23 { get => m_23; set => m_23 = value; }
    public double M30 { get => m_30; set => m_30 = value; }
    public double M31 { get => m_31; set => m_31 = value; }
    public double M32 { get => m_32; set => m_32 = value; }
    public double M33 { get => m_33; set => m_33 = value; }

    public double this[int row, int column]
    {
      get
      {
        switch (row * 4 + column)
        {
          case 0: return m_00; case 1: return m_01; case 2: return m_02; case 3: return m_03;
          case 4: return m_10; case 5: return m_11; case 6: return m_12; case 7: return m_13;
          case 8: return m_20; case 9: return m_21; case 10: return m_22; case 11: return m_23;
          case 12: return m_30; case 13: return m_31; case 14: return m_32; case 15: return m_33;
        }
        throw new IndexOutOfRangeException();
      }
      set
      {
        switch (row * 4 + column)
        {
          case 0: m_00 = value; break; case 1: m_01 = value; break; case 2: m_02 = value; break; case 3: m_03 = value; break;
          case 4: m_10 = value; break; case 5: m_11 = value; break; case 6: m_12 = value; break; case 7: m_13 = value; break;
          case 8: m_20 = value; break; case 9: m_21 = value; break; case 10: m_22 = value; break; case 11: m_23 = value; break;
          case 12: m_30 = value; break; case 13: m_31 = value; break; case 14: m_32 = value; break; case 15: m_33 = value; break;
          default: throw new IndexOutOfRangeException();
        }
      }
    }

    public static Transform Identity => new Transform(1.0);

    /// <summary>
    /// This stub sets M33 to 0, so every entry is zero. RhinoCommon's ZeroTransformation keeps M33
    /// at 1, with diagonal (0,0,0,1). Comparisons with this value, and the inverse returned by
    /// TryGetInverse on failure, differ from the library in that one entry.
    /// </summary>
    public static Transform ZeroTransformation => new Transform(0.0) { m_33 = 0.0 };

    public static Transform Unset
    {
      get
      {
        var xf = new Transform();
        for (int i = 0; i < 4; i++)
          for (int j = 0; j < 4; j++)
            xf[i, j] = RhinoMath.UnsetValue;
        return xf;
      }
    }

    public bool IsValid
    {
      get
      {
        for (int i = 0; i < 4; i++)
          for (int j = 0; j < 4; j++)
            if (!RhinoMath.IsValidDouble(this[i, j]))
              return false;
        return true;
      }
    }

    public bool IsIdentity => this == Identity;

    public bool IsZero
    {
      get
      {
        for (int i = 0; i < 4; i++)
          for (int j = 0; j < 4; j++)
            if (this[i, j] != 0.0)
              return false;
        return true;
      }
    }

    /// <summary>Whether the transform keeps shapes (rotation, translation, uniform scale, mirror).</summary>
    public TransformSimilarityType SimilarityType
    {
      get
      {
        if (m_30 != 0.0 || m_31 != 0.0 || m_32 != 0.0 || m_33 != 1.0)
          return TransformSimilarityType.NotSimilarity;
        var x = new Vector3d(m_00, m_10, m_20);
        var y = new Vector3d(m_01, m_11, m_21);
        var z = new Vector3d(m_02, m_12, m_22);
        double s = x.Length;
        if (!(s > RhinoMath.ZeroTolerance))
          return TransformSimilarityType.NotSimilarity;
        double tol = 1.0e-6 * s * s;
        if (Math.Abs(y * y - s * s) > tol || Math.Abs(z * z - s * s) > tol ||
            Math.Abs(x * y) > tol || Math.Abs(y * z) > tol || Math.Abs(z * x) > tol)
          return TransformSimilarityType.NotSimilarity;
        return Vector3d.CrossProduct(x, y) * z > 0.0 ? TransformSimilarityType.OrientationPreserving : TransformSimilarityType.OrientationReversing;
      }
    }

    public static Transform Translation(Vector3d motion) => Translation(motion.X, motion.Y, motion.Z);

    public static Transform Translation(double dx, double dy, double dz)
    {
      var xf = Identity;
      xf.m_03 = dx; xf.m_13 = dy; xf.m_23 = dz;
      return xf;
    }

    /// <summary>Rotation about the axis through center, counter-clockwise looking down the axis.</summary>
    public static Transform Rotation(double angleRadians, Vector3d rotationAxis, Point3d rotationCenter)
      => Rotation(Math.Sin(angleRadians), Math.Cos(angleRadians), rotationAxis, rotationCenter);

    public static Transform Rotation(double angleRadians, Point3d rotationCenter)
      => Rotation(angleRadians, Vector3d.ZAxis, rotationCenter);

    public static Transform Rotation(double sinAngle, double cosAngle, Vector3d rotationAxis, Point3d rotationCenter)
    {
      var a = rotationAxis;
      if (!a.Unitize())
        return Identity;
      double c = cosAngle, s = sinAngle, t = 1.0 - c;
      double x = a.X, y = a.Y, z = a.Z;
      var xf = Identity;
      xf.m_00 = t * x * x + c; xf.m_01 = t * x * y - s * z; xf.m_02 = t * x * z + s * y;
      xf.m_10 = t * x * y + s * z; xf.m_11 = t * y * y + c; xf.m_12 = t * y * z - s * x;
      xf.m_20 = t * x * z - s * y; xf.m_21 = t * y * z + s * x; xf.m_22 = t * z * z + c;
      var p = rotationCenter;
      xf.m_03 = p.X - (xf.m_00 * p.X + xf.m_01 * p.Y + xf.m_02 * p.Z);
      xf.m_13 = p.Y - (xf.m_10 * p.X + xf.m_11 * p.Y + xf.m_12 * p.Z);
      xf.m_23 = p.Z - (xf.m_20 * p.X + xf.m_21 * p.Y + xf.m_22 * p.Z);
      return xf;
    }

    /// <summary>The rotation about center that turns startDirection into endDirection.</summary>
    public static Transform Rotation(Vector3d startDirection, Vector3d endDirection, Point3d rotationCenter)
    {
      var a = startDirection;
      var b = endDirection;
      if (!a.Unitize() || !b.Unitize())
        return Identity;
      var axis = Vector3d.CrossProduct(a, b);
      double sin = axis.Length, cos = a * b;
      if (sin <= RhinoMath.ZeroTolerance)
      {
        if (cos > 0.0)
          return Identity;
        axis.PerpendicularTo(a);
        return Rotation(0.0, -1.0, axis, rotationCenter);
      }
      return Rotation(sin, cos, axis, rotationCenter);
    }

    public static Transform Scale(Point3d anchor, double scaleFactor)
      => Scale(new Plane(anchor, Vector3d.XAxis, Vector3d.YAxis), scaleFactor, scaleFactor, scaleFactor);

    /// <summary>Scales by the given factors along the plane's axes, about the plane's origin.</summary>
    public static Transform Scale(Plane plane, double xScaleFactor, double yScaleFactor, double zScaleFactor)
    {
      var d = Identity;
      d.m_00 = xScaleFactor; d.m_11 = yScaleFactor; d.m_22 = zScaleFactor;
      return PlaneToPlane(Plane.WorldXY, plane) * d * PlaneToPlane(plane, Plane.WorldXY);
    }

    public static Transform Mirror(Point3d pointOnMirrorPlane, Vector3d normalToMirrorPlane)
    {
      var n = normalToMirrorPlane;
      if (!n.Unitize())
        return Identity;
      var xf = Identity;
      xf.m_00 = 1 - 2 * n.X * n.X; xf.m_01 = -2 * n.X * n.Y; xf.m_02 = -2 * n.X * n.Z;
      xf.m_10 = -2 * n.Y * n.X; xf.m_11 = 1 - 2 * n.Y * n.Y; xf.m_12 = -2 * n.Y * n.Z;
      xf.m_20 = -2 * n.Z * n.X; xf.m_21 = -2 * n.Z * n.Y; xf.m_22 = 1 - 2 * n.Z * n.Z;
      double d = 2 * (n * new Vector3d(pointOnMirrorPlane));
      xf.m_03 = d * n.X; xf.m_13 = d * n.Y; xf.m_23 = d * n.Z;
      return xf;
    }

    public static Transform Mirror(Plane mirrorPlane) => Mirror(mirrorPlane.Origin, mirrorPlane.ZAxis);

    /// <summary>Projects points along the plane's normal onto the plane.</summary>
    public static Transform PlanarProjection(Plane plane)
    {
      var n = plane.ZAxis;
      n.Unitize();
      var xf = Identity;
      xf.m_00 = 1 - n.X * n.X; xf.m_01 = -n.X * n.Y; xf.m_02 = -n.X * n.Z;
      xf.m_10 = -n.Y * n.X; xf.m_11 = 1 - n.Y * n.Y; xf.m_12 = -n.Y * n.Z;
      xf.m_20 = -n.Z * n.X; xf.m_21 = -n.Z * n.Y; xf.m_22 = 1 - n.Z * n.Z;
      double d = n * new Vector3d(plane.Origin);
      xf.m_03 = d * n.X; xf.m_13 = d * n.Y; xf.m_23 = d * n.Z;
      return xf;
    }

    /// <summary>Maps the frame of plane0 onto the frame of plane1.</summary>
    public static Transform PlaneToPlane(Plane plane0, Plane plane1)
    {
      // p -> O1 + sum_i ((p - O0) . A_i) B_i
      Vector3d a0 = plane0.XAxis, a1 = plane0.YAxis, a2 = plane0.ZAxis;
      Vector3d b0 = plane1.XAxis, b1 = plane1.YAxis, b2 = plane1.ZAxis;
      var xf = Identity;
      for (int r = 0; r < 3; r++)
        for (int c = 0; c < 3; c++)
          xf[r, c] = b0[r] * a0[c] + b1[r] * a1[c] + b2[r] * a2[c];
      var o0 = plane0.Origin;
      var o1 = plane1.Origin;
      for (int r = 0; r < 3; r++)
        xf[r, 3] = o1[r] - (xf[r, 0] * o0.X + xf[r, 1] * o0.Y + xf[r, 2] * o0.Z);
      return xf;
    }

    public static Transform Multiply(Transform a, Transform b) => a * b;

    public bool TryGetInverse(out Transform inverseTransform)
    {
      var m = ToArray();
      var inv = new double[4, 4];
      for (int i = 0; i < 4; i++) inv[i, i] = 1.0;
      for (int c = 0; c < 4; c++)
      {
        int p = c;
        for (int r = c + 1; r < 4; r++)
          if (Math.Abs(m[r, c]) > Math.Abs(m[p, c])) p = r;
        if (Math.Abs(m[p, c]) <= 1.0e-300)
        {
          inverseTransform = ZeroTransformation;
          return false;
        }
        if (p != c)
          for (int k = 0; k < 4; k++)
          {
            var t = m[c, k]; m[c, k] = m[p, k]; m[p, k] = t;
            t = inv[c, k]; inv[c, k] = inv[p, k]; inv[p, k] = t;
          }
        double d = m[c, c];
        for (int k = 0; k < 4; k++) { m[c, k] /= d; inv[c, k] /= d; }
        for (int r = 0; r < 4; r++)
        {
          if (r == c) continue;
          double f = m[r, c];
          if (f == 0.0) continue;
          for (int k = 0; k < 4; k++) { m[r, k] -= f * m[c, k]; inv[r, k] -= f * inv[c, k]; }
        }
      }
      inverseTransform = new Transform();
      for (int r = 0; r < 4; r++)
        for (int c = 0; c < 4; c++)
          inverseTransform[r, c] = inv[r, c];
      return true;
    }

    double[,] ToArray()
    {
      var m = new double[4, 4];
      for (int r = 0; r < 4; r++)
        for (int c = 0; c < 4; c++)
          m[r, c] = this[r, c];
      return m;
    }

    public static Transform operator *(Transform a, Transform b)
    {
      var xf = new Transform();
      for (int r = 0; r < 4; r++)
        for (int c = 0; c < 4; c++)
          xf[r, c] = a[r, 0] * b[0, c] + a[r, 1] * b[1, c] + a[r, 2] * b[2, c] + a[r, 3] * b[3, c];
      return xf;
    }

    public static Point3d operator *(Transform m, Point3d p)
    {
      double x = m.m_00 * p.X + m.m_01 * p.Y + m.m_02 * p.Z + m.m_03;
      double y = m.m_10 * p.X + m.m_11 * p.Y + m.m_12 * p.Z + m.m_13;
      double z = m.m_20 * p.X + m.m_21 * p.Y + m.m_22 * p.Z + m.m_23;
      double w = m.m_30 * p.X + m.m_31 * p.Y + m.m_32 * p.Z + m.m_33;
      if (w != 0.0 && w != 1.0)
      {
        x /= w; y /= w; z /= w;
      }
      return new Point3d(x, y, z);
    }

    public static Vector3d operator *(Transform m, Vector3d v)
      => new Vector3d(m.m_00 * v.X + m.m_01 * v.Y + m.m_02 * v.Z,
                      m.m_10 * v.X + m.m_11 * v.Y + m.m_12 * v.Z,
                      m.m_20 * v.X + m.m_21 * v.Y + m.m_22 * v.Z);

    public static bool operator ==(Transform a, Transform b)
    {
      for (int r = 0; r < 4; r++)
        for (int c = 0; c < 4; c++)
          if (a[r, c] != b[r, c])
            return false;
      return true;
    }

    public static bool operator !=(Transform a, Transform b) => !(a == b);

    public bool Equals(Transform other) => this == other;
    public override bool Equals(object obj) => obj is Transform t && this == t;

    public override int GetHashCode()
    {
      int h = 0;
      for (int r = 0; r < 4; r++)
        for (int c = 0; c < 4; c++)
          h = h * 31 + this[r, c].GetHashCode();
      return h;
    }

    public override string ToString()
    {
      var ci = CultureInfo.InvariantCulture;
      return string.Format(ci, "R0=({0},{1},{2},{3}), R1=({4},{5},{6},{7}), R2=({8},{9},{10},{11}), R3=({12},{13},{14},{15})",
        m_00, m_01, m_02, m_03, m_10, m_11, m_12, m_13, m_20, m_21, m_22, m_23, m_30, m_31, m_32, m_33);
    }
  }
}
