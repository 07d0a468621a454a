// RhinoCommon stand-in: Rhino.Geometry.Sphere, Cylinder, Cone and Torus.
using System;

namespace Rhino.Geometry
{
  [Serializable]
  public partial struct Sphere
  {
    Plane m_plane;
    double m_radius;

    public Sphere(Point3d center, double radius)
    {
      m_plane = Plane.WorldXY;
      m_plane.Origin = center;
      m_radius = radius;
    }

    public Sphere(Plane equatorialPlane, double radius) { m_plane = equatorialPlane; m_radius = radius; }

    public static Sphere Unset => new Sphere(Plane.Unset, RhinoMath.UnsetValue);

    public Plane EquatorialPlane { get => m_plane; set => m_plane = value; }
    public Point3d Center { get => m_plane.Origin; set => m_plane.Origin = value; }
    public double Radius { get => m_radius; set => m_radius = value; }
    public double Diameter { get => 2.0 * m_radius; set => m_radius = 0.5 * value; }
    public bool IsValid => m_plane.IsValid && m_radius > 0.0;
    public Point3d NorthPole => m_plane.PointAt(0, 0, m_radius);
    public Point3d SouthPole => m_plane.PointAt(0, 0, -m_radius);

    public BoundingBox BoundingBox
    {
      get
      {
        var r = new Vector3d(m_radius, m_radius, m_radius);
        return new BoundingBox(Center - r, Center + r);
      }
    }

    /// <summary>The point at longitude and latitude (radians) measured in the equatorial plane.</summary>
    public Point3d PointAt(double longitudeRadians, double latitudeRadians)
      => m_plane.PointAt(m_radius * Math.Cos(latitudeRadians) * Math.Cos(longitudeRadians),
                         m_radius * Math.Cos(latitudeRadians) * Math.Sin(longitudeRadians),
                         m_radius * Math.Sin(latitudeRadians));

    public Point3d ClosestPoint(Point3d testPoint)
    {
      var d = testPoint - Center;
      if (!d.Unitize())
        return NorthPole;
      return Center + d * m_radius;
    }

    public bool Transform(Transform xform)
    {
      var p = m_plane.PointAt(m_radius, 0);
      var plane = m_plane;
      if (!plane.Transform(xform))
        return false;
      m_radius = plane.Origin.DistanceTo(xform * p);
      m_plane = plane;
      return true;
    }

    public Brep ToBrep() => Brep.CreateFromSphere(this);

    public NurbsSurface ToNurbsSurface() => NurbsSurface.CreateFromSphere(this);
  }

  [Serializable]
  public partial struct Cylinder
  {
    Plane m_plane;
    double m_radius, m_height1, m_height2;

    public Cylinder(Circle baseCircle) : this(baseCircle, 0.0) { }

    public Cylinder(Circle baseCircle, double height)
    {
      m_plane = baseCircle.Plane;
      m_radius = baseCircle.Radius;
      m_height1 = 0.0;
      m_height2 = height;
    }

    public static Cylinder Unset => new Cylinder(Circle.Unset, RhinoMath.UnsetValue);

    public Plane BasePlane { get => m_plane; set => m_plane = value; }
    public double Radius { get => m_radius; set => m_radius = value; }
    public double Height1 { get => m_height1; set => m_height1 = value; }
    public double Height2 { get => m_height2; set => m_height2 = value; }
    public double TotalHeight => m_height2 - m_height1;
    public Point3d Center => m_plane.Origin;
    public Vector3d Axis => m_plane.ZAxis;
    public bool IsFinite => m_height1 != m_height2;
    public bool IsValid => m_plane.IsValid && m_radius > 0.0;

    /// <summary>The circle at height h along the axis.</summary>
    public Circle CircleAt(double linearParameter)
    {
      var plane = m_plane;
      plane.Origin = m_plane.Origin + m_plane.ZAxis * linearParameter;
      return new Circle(plane, m_radius);
    }

    public Brep ToBrep(bool capBottom, bool capTop) => Brep.CreateFromCylinder(this, capBottom, capTop);
  }

  [Serializable]
  public partial struct Cone
  {
    Plane m_plane;
    double m_height, m_radius;

    /// <summary>A cone with its apex at the plane's origin and its base circle at plane Z = height.</summary>
    public Cone(Plane plane, double height, double radius) { m_plane = plane; m_height = height; m_radius = radius; }

    public static Cone Unset => new Cone(Plane.Unset, RhinoMath.UnsetValue, RhinoMath.UnsetValue);

    public Plane Plane { get => m_plane; set => m_plane = value; }
    public double Height { get => m_height; set => m_height = value; }
    public double Radius { get => m_radius; set => m_radius = value; }
    public Point3d ApexPoint => m_plane.Origin;
    public Point3d BasePoint => m_plane.Origin + m_plane.ZAxis * m_height;
    public Vector3d Axis => m_plane.ZAxis;
    public bool IsValid => m_plane.IsValid && m_height != 0.0 && m_radius != 0.0;
  }

  [Serializable]
  public partial struct Torus
  {
    Plane m_plane;
    double m_major, m_minor;

    public Torus(Plane basePlane, double majorRadius, double minorRadius) { m_plane = basePlane; m_major = majorRadius; m_minor = minorRadius; }

    public static Torus Unset => new Torus(Plane.Unset, RhinoMath.UnsetValue, RhinoMath.UnsetValue);

    public Plane Plane { get => m_plane; set => m_plane = value; }
    public double MajorRadius { get => m_major; set => m_major = value; }
    public double MinorRadius { get => m_minor; set => m_minor = value; }
    public bool IsValid => m_plane.IsValid && m_major > 0.0 && m_minor > 0.0 && m_minor < m_major;
  }
}
