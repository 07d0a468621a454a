/*
 * Takes an object, the gem it sits on and a set of target gems, then asks CopyByGems for one
 * transform per target. Each transform is applied as a copy, so the original stays where it was.
 */
using System.Collections.Generic;
using System.Linq;
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input;
using EvroTra.Geometry;
using EvroTra.Objects;

namespace EvroTra.Commands
{
	/// <summary>
	/// Copies an object from the gem it sits on onto other gems, scaled to each gem when asked.
	/// </summary>
	public class CopyByGemsCommand : Command
	{
		public override string EnglishName
		{
			get { return "CopyOnGems"; }
		}

		protected override Result RunCommand(RhinoDoc doc, RunMode mode)
		{
			ObjRef objectRef, originRef;
			ObjRef[] targetRefs;
			Result rc = RhinoGet.GetOneObject("Object to copy", false, ObjectType.AnyObject, out objectRef);
			if (rc != Result.Success)
				return rc;
			// Clears the selection after each pick so the previous pick is not offered again as
			// preselected.
			doc.Objects.UnselectAll();
			rc = RhinoGet.GetOneObject("Gem of the object", false, ObjectType.Mesh, out originRef);
			if (rc != Result.Success)
				return rc;
			doc.Objects.UnselectAll();
			rc = RhinoGet.GetMultipleObjects("Gems to copy onto", false, ObjectType.Mesh, out targetRefs);
			if (rc != Result.Success)
				return rc;
			bool scale = false;
			// Scaling is off unless the user answers Yes.
			rc = RhinoGet.GetBool("Scale to each gem", true, "No", "Yes", ref scale);
			if (rc != Result.Success)
				return rc;

			// The origin pick must be a gem object; any other mesh ends the command with Failure.
			GemObject origin = originRef.Object() as GemObject;
			if (origin == null)
				return Result.Failure;
			// Target picks that are not gem objects are silently dropped, so the copies can be
			// fewer than the meshes picked.
			List<Gem> targets = (from target in targetRefs
								 let gemObject = target.Object() as GemObject
								 where gemObject != null
								 select gemObject.GetGem()).ToList();

			CopyByGems copyByGems = new CopyByGems(origin.GetGem(), targets, scale);
			// Compute must run before Transforms is read.
			copyByGems.Compute();
			foreach (Transform transform in copyByGems.Transforms)
				doc.Objects.Transform(objectRef.ObjectId, transform, false);
			doc.Views.Redraw();
			return Result.Success;
		}
	}
}
