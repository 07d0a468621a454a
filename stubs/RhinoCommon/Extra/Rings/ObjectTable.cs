// RhinoCommon stand-in: Rhino.DocObjects.Tables.ObjectTable.Replace for a brep (added for the ring tools): the object's
// geometry becomes a copy of the brep, as for the curve and mesh overloads.
using System;
using Rhino.Geometry;

namespace Rhino.DocObjects.Tables
{
  public partial class ObjectTable
  {
    public bool Replace(ObjRef objref, Brep brep) => objref != null && ReplaceGeometry(objref.ObjectId, brep);

    public bool Replace(Guid objectId, Brep brep) => ReplaceGeometry(objectId, brep);
  }
}
