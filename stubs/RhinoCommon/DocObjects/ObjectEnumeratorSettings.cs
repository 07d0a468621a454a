// RhinoCommon stand-in: Rhino.DocObjects.ObjectEnumeratorSettings, the filter of ObjectTable.GetObjectList.
namespace Rhino.DocObjects
{
  public partial class ObjectEnumeratorSettings
  {
    /// <summary>By default normal and locked objects are listed; hidden ones are not.</summary>
    public ObjectEnumeratorSettings() { }

    /// <summary>When true, only objects that are visible are listed.</summary>
    public bool VisibleFilter { get; set; }

    internal bool HiddenObjects { get; set; }
    internal bool SelectedObjectsFilter { get; set; }
    internal ObjectType ObjectTypeFilter { get; set; } = ObjectType.AnyObject;

    internal bool Accepts(RhinoObject obj)
    {
      bool hidden = obj.Attributes.Mode == ObjectMode.Hidden;
      if (hidden && (VisibleFilter || !HiddenObjects))
        return false;
      if (SelectedObjectsFilter && obj.IsSelected(false) <= 0)
        return false;
      return ObjectTypeFilter == ObjectType.AnyObject || (obj.ObjectType & ObjectTypeFilter) != 0;
    }
  }
}
