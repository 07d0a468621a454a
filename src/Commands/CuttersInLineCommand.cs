using System.Linq;
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using EvroTra.Geometry;
using EvroTra.Objects;

namespace EvroTra.Commands
{
	/// <summary>
	/// One cutter for each picked gem, all of a profile curve (a round one on Enter); a size set on one cutter's handles
	/// goes to every cutter; Enter adds the cutters to the document.
	/// </summary>
	public class CuttersInLineCommand : Command
	{
		public override string EnglishName
		{
			get { return "CuttersInLine"; }
		}

		protected override Result RunCommand(RhinoDoc doc, RunMode mode)
		{
			ObjRef[] gemRefs;
			Result rc = RhinoGet.GetMultipleObjects("Select gems", false, ObjectType.Mesh, out gemRefs);
			if (rc != Result.Success)
				return rc;
			ObjRef curveRef;
			rc = RhinoGet.GetOneObject("Cutter profile (Enter: round)", true, ObjectType.Curve, out curveRef);
			if (rc != Result.Success && rc != Result.Nothing)
				return rc;
			Curve profile = curveRef == null ? new ArcCurve(new Circle(1.0)) : curveRef.Curve();

			var gems = (from gemRef in gemRefs
						let gemObject = gemRef.Object() as GemObject
						where gemObject != null
						select gemObject.GetGem()).ToList();
			CuttersInLine cutters = new CuttersInLine(gems, profile);
			doc.Views.Redraw();

			GetOption getOption = new GetOption();
			getOption.SetCommandPrompt("Drag the handles of a cutter (Enter to accept)");
			getOption.AcceptNothing(true);
			GetResult result = getOption.Get();
			if (result == GetResult.Nothing)
			{
				foreach (Brep brep in cutters.Breps())
					if (brep != null)
						doc.Objects.AddBrep(brep);
			}
			cutters.ClearCutters();
			doc.Views.Redraw();
			return result == GetResult.Nothing ? Result.Success : Result.Cancel;
		}
	}
}
