/*
 * Watch subscribes once to document replacements. Whenever an object is replaced, every object
 * whose mother ID matches is rebuilt through OnMotherModified, and each replacement can trigger
 * its own children in turn.
 */
using System.Collections.Generic;
using System.Linq;
using Rhino;
using Rhino.DocObjects;

namespace EvroTra.Objects
{
	/// <summary>
	/// Rebuilds the objects made from a mother (IGetMother) when their mother is replaced in the document.
	/// </summary>
	public static class MotherObjects
	{
		/// <summary>
		/// Guards against adding the handler twice.
		/// </summary>
		private static bool _watching;

		public static void Watch()
		{
			if (_watching)
				return;
			RhinoDoc.ReplaceRhinoObject += OnReplaceRhinoObject;
			_watching = true;
		}

		private static void OnReplaceRhinoObject(object sender, RhinoReplaceObjectEventArgs e)
		{
			RhinoDoc doc = RhinoDoc.ActiveDoc;
			List<RhinoObject> children = (from obj in doc.Objects.OfType<IGetMother>()
										  where obj.GetMotherID() == e.ObjectId
										  select (RhinoObject)obj).ToList();
			foreach (RhinoObject child in children)
			{
				RhinoObject rebuilt = ((IGetMother)child).OnMotherModified(e.NewRhinoObject);
				// A null result keeps the old child.
				if (rebuilt != null)
					doc.Objects.Replace(new ObjRef(child), rebuilt);
			}
		}
	}
}
