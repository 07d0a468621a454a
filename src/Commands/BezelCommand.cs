using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Input;
using Rhino.Input.Custom;
using EvroTra.Geometry;
using EvroTra.Objects;

namespace EvroTra.Commands
{
	/// <summary>
	/// Builds a bezel round a picked gem: its section handles reshape it, the Cutouts option cuts the default base curve
	/// out of it, Enter adds it to the document, where it follows its gem.
	/// </summary>
	public class BezelCommand : Command
	{
		public override string EnglishName
		{
			get { return "Bezel"; }
		}

		protected override Result RunCommand(RhinoDoc doc, RunMode mode)
		{
			ObjRef gemRef;
			Result rc = RhinoGet.GetOneObject("Select gem", false, ObjectType.AnyObject, out gemRef);
			if (rc != Result.Success)
				return rc;
			IGem gem = gemRef.Object() as IGem;
			if (gem == null)
				return Result.Failure;

			Bezel bezel = new Bezel(gem, new BezelParameters());
			bezel.GuidGem = gemRef.ObjectId;
			bezel.Enabled = true;
			doc.Views.Redraw();

			GetOption getOption = new GetOption();
			getOption.SetCommandPrompt("Drag the section handles (Enter to accept)");
			getOption.AcceptNothing(true);
			OptionToggle cutouts = new OptionToggle(false, "No", "Yes");
			getOption.AddOptionToggle("Cutouts", ref cutouts);
			while (true)
			{
				GetResult result = getOption.Get();
				if (result == GetResult.Nothing)
					break;
				if (result != GetResult.Option)
				{
					bezel.Dispose();
					doc.Views.Redraw();
					return Result.Cancel;
				}
				if (bezel.BezelCutter.BaseCurve == null)
					bezel.BezelCutter.BaseCurve = Kernel.LibraryBaseCurves.GetDefaultBaseCurve();
				bezel.EnableCutters(cutouts.CurrentValue);
			}
			bezel.Enabled = false;
			bezel.BezelCutter.DrawAll = false;

			BezelObject bezelObject = new BezelObject(gemRef.ObjectId, bezel, bezel.BezelBrep);
			doc.Objects.AddRhinoObject(bezelObject);
			MotherObjects.Watch();
			doc.Views.Redraw();
			return Result.Success;
		}
	}
}
