/*
 * Builds a custom gem from a closed planar curve. A mother object holding default cut proportions
 * generates the gem from the curve; the gem is then added, saved and put under watch so it follows
 * the curve.
 */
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
	/// Makes a faceted gem from a closed planar curve; the gem follows the curve when it changes.
	/// </summary>
	public class CustomGemCommand : Command
	{
		public override string EnglishName
		{
			get { return "CustomGem"; }
		}

		protected override Result RunCommand(RhinoDoc doc, RunMode mode)
		{
			ObjRef curveRef;
			Result rc = RhinoGet.GetOneObject("Closed planar curve", false, ObjectType.Curve, out curveRef);
			if (rc != Result.Success)
				return rc;
			Curve curve = curveRef.Curve();
			// Each check is needed: the gem builder expects a closed, planar curve.
			if (curve == null || !curve.IsClosed || !curve.IsPlanar())
				return Result.Failure;

			CustomGemObject mother = new CustomGemObject();
			// The default cut values are percentages and become fractions here; for example, a
			// table of 55 becomes 0.55.
			mother.Params = new CustomGemParameters
			{
				Table = GemCreator.DefaultParameters.TablePc / 100,
				Crown = GemCreator.DefaultParameters.CrownPc / 100,
				Girdle = GemCreator.DefaultParameters.GirdlePc / 100,
				Pavillion = GemCreator.DefaultParameters.PavillionPc / 100,
				Size = -1
			};
			mother.SetMother(curveRef.ObjectId);
			// The mother set above produces the gem from the curve object. Anything other than a
			// CustomGemObject ends the command without adding.
			CustomGemObject gem = mother.OnMotherModified(curveRef.Object()) as CustomGemObject;
			if (gem == null)
				return Result.Failure;
			doc.Objects.AddRhinoObject(gem);
			gem.Save();
			// The watch is started after the gem is in the document.
			MotherObjects.Watch();
			doc.Views.Redraw();
			return Result.Success;
		}
	}
}
