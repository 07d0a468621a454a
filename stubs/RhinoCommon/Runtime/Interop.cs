// RhinoCommon stand-in: Rhino.Runtime.Interop, the bridge to the old Rhino 4 SDK objects (stubs/RhinoDotNet): the
// conversions go through Extra/Supports/OldSdkBridge.cs and answer null, as they do when a conversion fails.
using Rhino.Geometry;

namespace Rhino.Runtime
{
  public static partial class Interop
  {
    public static object ToOnCurve(Curve source) => OldSdkBridge.ToOnCurve(source);

    public static Brep FromOnBrep(object source) => OldSdkBridge.FromOnBrep(source);
  }
}
