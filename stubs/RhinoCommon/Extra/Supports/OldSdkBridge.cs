// RhinoCommon stand-in: the conversions of Rhino.Runtime.Interop to and from the old Rhino 4 SDK objects (added for
// the two-rail sweep). Plain: like the real bridge, they reach the loaded Rhino_DotNET assembly by reflection; an
// OnCurve holds a copy of the RhinoCommon curve and an OnBrep its brep. Without that assembly they answer null.
using System;
using System.Linq;
using System.Reflection;
using Rhino.Geometry;

namespace Rhino.Runtime
{
  internal static class OldSdkBridge
  {
    const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    static Type FindType(string name)
    {
      var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
      return type ?? Type.GetType(name + ", Rhino_DotNET");
    }

    internal static object ToOnCurve(Curve source)
    {
      var type = source == null ? null : FindType("RMA.OpenNURBS.OnCurve");
      return type == null ? null : Activator.CreateInstance(type, Members, null, new object[] { source.DuplicateCurve() }, null);
    }

    internal static Brep FromOnBrep(object source)
    {
      var field = source?.GetType().GetField("m_brep", Members);
      return (field?.GetValue(source) as Brep)?.DuplicateBrep();
    }
  }
}
