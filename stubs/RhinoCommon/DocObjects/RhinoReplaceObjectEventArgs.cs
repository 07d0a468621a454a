// RhinoCommon stand-in: Rhino.DocObjects.RhinoReplaceObjectEventArgs, the arguments of RhinoDoc.ReplaceRhinoObject.
using System;

namespace Rhino.DocObjects
{
  public partial class RhinoReplaceObjectEventArgs : EventArgs
  {
    internal RhinoReplaceObjectEventArgs(RhinoDoc doc, RhinoObject oldObject, RhinoObject newObject)
    {
      Document = doc;
      OldRhinoObject = oldObject;
      NewRhinoObject = newObject;
    }

    public RhinoDoc Document { get; }

    /// <summary>The id of the object about to be replaced.</summary>
    public Guid ObjectId => OldRhinoObject.Id;

    /// <summary>The object about to be replaced (still in the document).</summary>
    public RhinoObject OldRhinoObject { get; }

    /// <summary>The replacement, not yet in the document (its id is Guid.Empty).</summary>
    public RhinoObject NewRhinoObject { get; }
  }
}
