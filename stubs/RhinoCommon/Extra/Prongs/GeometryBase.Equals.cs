// RhinoCommon stand-in: Rhino.Geometry.GeometryBase.GeometryEquals (added for the prong parameters): two geometries are
// equal when they are of one type and have the same sample points; user data is not compared.
using System.Linq;

namespace Rhino.Geometry
{
  public abstract partial class GeometryBase
  {
    public static bool GeometryEquals(GeometryBase first, GeometryBase second)
    {
      if (ReferenceEquals(first, second))
        return true;
      return first != null && second != null && first.GetType() == second.GetType() && first.SamplePoints().SequenceEqual(second.SamplePoints());
    }
  }
}
