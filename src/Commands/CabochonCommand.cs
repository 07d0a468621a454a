/*
 * Collects a cabochon type, three sizes and a point, then builds the cabochon on the active
 * construction plane moved to that point. It adds the cabochon to the document as a custom object
 * and saves it.
 */
using System;
using Rhino;
using Rhino.Commands;
using Rhino.Geometry;
using Rhino.Input;
using EvroTra.Geometry;
using EvroTra.Objects;

namespace EvroTra.Commands
{
	/// <summary>
	/// Places a cabochon of a type and sizes on a point of the construction plane.
	/// </summary>
	public class CabochonCommand : Command
	{
		public override string EnglishName
		{
			get { return "Cabochon"; }
		}

		protected override Result RunCommand(RhinoDoc doc, RunMode mode)
		{
			// The type name starts as Oval and is parsed case-insensitively, so "round" matches
			// Round. Any name that is not a member of the enum ends the command with Failure.
			string typeName = Cabochon.CabochonType.Oval.ToString();
			Result rc = RhinoGet.GetString("Cabochon type (Oval, Round, Square, Navette)", true, ref typeName);
			if (rc != Result.Success)
				return rc;
			Cabochon.CabochonType type;
			if (!Enum.TryParse(typeName, true, out type))
				return Result.Failure;

			// A default parameter set only supplies the starting values shown by the three size
			// prompts.
			CabochonPamaters parameters = new CabochonPamaters();
			double x = parameters.X, y = parameters.Y, z = parameters.Z;
			// The || chain stops at the first prompt that does not succeed, and any such stop
			// returns Cancel rather than that prompt's own result.
			if (RhinoGet.GetNumber("Cabochon width", true, ref x, 0.1, 100.0) != Result.Success
				|| RhinoGet.GetNumber("Cabochon length", true, ref y, 0.1, 100.0) != Result.Success
				|| RhinoGet.GetNumber("Cabochon height", true, ref z, 0.1, 100.0) != Result.Success)
				return Result.Cancel;

			Point3d point;
			rc = RhinoGet.GetPoint("Cabochon position", false, out point);
			if (rc != Result.Success)
				return rc;
			// The plane keeps the active view's construction plane orientation but is re-centred
			// on the picked point.
			Plane plane = doc.Views.ActiveView.ActiveViewport.ConstructionPlane();
			plane.Origin = point;

			Cabochon cabochon = new Cabochon(type, new CabochonPamaters(x, y, z));
			cabochon.SetPlane(plane);
			CabochonObject cabochonObject = new CabochonObject(cabochon, cabochon.Brep);
			doc.Objects.AddRhinoObject(cabochonObject);
			// Save is called only after the object has been added to the document.
			cabochonObject.Save();
			doc.Views.Redraw();
			return Result.Success;
		}
	}
}
