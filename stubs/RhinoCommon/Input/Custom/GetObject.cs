// RhinoCommon stand-in: Rhino.Input.Custom.GetObject and GeometryAttributeFilter; an object is answered by its Guid or its
// name, or is pre-selected.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.DocObjects;

namespace Rhino.Input.Custom
{
  public partial class GetObject : GetBaseClass
  {
    readonly List<ObjRef> m_objects = new List<ObjRef>();
    bool m_preselect = true;
    int m_max_count = 1;

    public ObjectType GeometryFilter { get; set; }
    public GeometryAttributeFilter GeometryAttributeFilter { get; set; }
    public bool SubObjectSelect { get; set; } = true;
    /// <summary>
    /// GroupSelect, SubObjectSelect and the other selection flags are only stored; GetMultiple does
    /// not read them, whereas RhinoCommon applies them.
    /// </summary>
    public bool GroupSelect { get; set; }
    public bool DeselectAllBeforePostSelect { get; set; } = true;
    public bool OneByOnePostSelect { get; set; }
    public bool ReferenceObjectSelect { get; set; } = true;

    /// <summary>
    /// The second argument is ignored in this stub.
    /// </summary>
    public void EnablePreSelect(bool enable, bool ignoreUnacceptablePreselectedObjects) { m_preselect = enable; }
    /// <summary>
    /// Post-selection stays available whatever is passed; RhinoCommon can turn it off.
    /// </summary>
    public void EnablePostSelect(bool enable) { }
    public void DisablePreSelect() { m_preselect = false; }
    /// <summary>
    /// No highlighting happens here, unlike RhinoCommon, which highlights picked objects when
    /// enabled.
    /// </summary>
    public void EnableHighlight(bool enable) { }

    public int ObjectCount => m_objects.Count;
    public ObjRef Object(int index) => index >= 0 && index < m_objects.Count ? m_objects[index] : null;
    public ObjRef[] Objects() => m_objects.ToArray();

    public GetResult Get() => GetMultiple(1, 1);

    /// <summary>minimumNumber..maximumNumber objects (maximumNumber 0: any number, ended by Enter).</summary>
    public GetResult GetMultiple(int minimumNumber, int maximumNumber)
    {
      m_objects.Clear();
      m_max_count = maximumNumber;
      var doc = RhinoDoc.ActiveDoc;
      if (doc == null)
        return m_result = GetResult.Cancel;
      if (m_preselect)
      {
        var selected = doc.Objects.GetSelectedObjects(false, false).Where(Accepts).ToList();
        if (selected.Count >= Math.Max(1, minimumNumber))
        {
          foreach (var obj in maximumNumber > 0 ? selected.Take(maximumNumber) : selected)
            m_objects.Add(new ObjRef(obj));
          return m_result = GetResult.Object;
        }
      }
      while (true)
      {
        var result = Ask();
        if (result == GetResult.Object)
        {
          if (maximumNumber > 0 && m_objects.Count >= maximumNumber)
            break;
          continue;
        }
        if (result == GetResult.Nothing && m_objects.Count > 0 && m_objects.Count >= minimumNumber)
          break;
        if (result == GetResult.Cancel && m_objects.Count > 0 && m_objects.Count >= minimumNumber && maximumNumber != 1)
          break;
        m_objects.Clear();
        return result;
      }
      foreach (var r in m_objects)
        doc.Objects.Select(r.ObjectId);
      return m_result = GetResult.Object;
    }

    internal override GetResult Enter()
    {
      if (m_objects.Count > 0)
        return GetResult.Nothing;
      return base.Enter();
    }

    internal override GetResult? ParseAnswer(string answer)
    {
      var doc = RhinoDoc.ActiveDoc;
      var obj = FindObject(doc, answer);
      if (obj == null || !Accepts(obj) || m_objects.Any(r => r.ObjectId == obj.Id))
        return null;
      m_objects.Add(new ObjRef(obj));
      return GetResult.Object;
    }

    internal static RhinoObject FindObject(RhinoDoc doc, string answer)
    {
      if (doc == null || string.IsNullOrEmpty(answer))
        return null;
      if (Guid.TryParse(answer, out var id))
        return doc.Objects.Find(id);
      foreach (RhinoObject obj in doc.Objects)
        if (string.Equals(obj.Attributes?.Name, answer, StringComparison.Ordinal))
          return obj;
      return null;
    }

    bool Accepts(RhinoObject obj) => Matches(obj, GeometryFilter) &&
      ((GeometryAttributeFilter & GeometryAttributeFilter.ClosedCurve) == 0 || !(obj.Geometry is Geometry.Curve curve) || curve.IsClosed);

    internal static bool Matches(RhinoObject obj, ObjectType filter)
    {
      if (filter == 0)
        return true;
      var type = obj.ObjectType;
      if ((type & filter) != 0)
        return true;
      // a polysurface or surface filter takes Breps
      if (type == ObjectType.Brep && ((filter & ObjectType.PolysrfFilter) != 0 || (filter & ObjectType.Surface) != 0))
        return true;
      return false;
    }
  }

  /// <summary>The attributes a picked object's geometry must have besides its type.</summary>
  [Flags]
  public enum GeometryAttributeFilter
  {
    /// <summary>
    /// Only ClosedCurve is defined in this stub; RhinoCommon's enum has more members.
    /// </summary>
    ClosedCurve = 4,
  }
}
