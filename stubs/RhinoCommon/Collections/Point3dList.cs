// RhinoCommon stand-in: Rhino.Collections.Point3dList, a list of points.
using System;
using System.Collections.Generic;
using Rhino.Geometry;

namespace Rhino.Collections
{
  [Serializable]
  public partial class Point3dList : RhinoList<Point3d>
  {
    public Point3dList() { }
    public Point3dList(int initialCapacity) : base(initialCapacity) { }
    public Point3dList(IEnumerable<Point3d> collection) : base(collection) { }
    public Point3dList(params Point3d[] initialPoints) : base(initialPoints) { }

    public void Add(double x, double y, double z) => Add(new Point3d(x, y, z));

    public BoundingBox BoundingBox => new BoundingBox(m_items);

    public void Transform(Transform xform)
    {
      for (int i = 0; i < m_items.Count; i++)
        m_items[i] = xform * m_items[i];
    }

    public int ClosestIndex(Point3d testPoint) => ClosestIndexInList(m_items, testPoint);

    public static int ClosestIndexInList(IList<Point3d> list, Point3d testPoint)
    {
      int best = -1;
      double min = double.MaxValue;
      for (int i = 0; i < list.Count; i++)
      {
        double d = list[i].DistanceToSquared(testPoint);
        if (d < min)
        {
          min = d;
          best = i;
        }
      }
      return best;
    }

    public static Point3d ClosestPointInList(IList<Point3d> list, Point3d testPoint)
    {
      int i = ClosestIndexInList(list, testPoint);
      return i < 0 ? Point3d.Unset : list[i];
    }
  }
}
