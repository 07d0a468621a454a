/*
 * Builds the seat cutter of a picked gem with default cutter parameters. It records each parameter
 * and the gem's id in the brep's user dictionary before adding the brep, so the values travel with
 * it into the document.
 */
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input;
using EvroTra.Geometry;
using EvroTra.Objects;
using EvroTra.Util;

namespace EvroTra.Commands
{
	/// <summary>
	/// Adds the seat cutter of a picked gem to the document, its parameters and gem kept in its user dictionary.
	/// </summary>
	public class CutterCommand : Command
	{
		public override string EnglishName
		{
			get { return "Cutter"; }
		}

		protected override Result RunCommand(RhinoDoc doc, RunMode mode)
		{
			ObjRef gemRef;
			Result rc = RhinoGet.GetOneObject("Select gem", false, ObjectType.Mesh, out gemRef);
			if (rc != Result.Success)
				return rc;
			GemObject gemObject = gemRef.Object() as GemObject;
			if (gemObject == null)
				return Result.Failure;

			// Default parameters are used both to build the cutter and as the values stored below,
			// so the two always agree.
			CutterParameters parameters = new CutterParameters();
			Cutter cutter = new Cutter(gemRef.ObjectId, gemObject.GetGem(), parameters);
			// A null brep means the cutter could not be built, and nothing is added.
			Brep brep = cutter.Brep();
			if (brep == null)
				return Result.Failure;

			// A marker entry whose key and value are the same string, which identifies the brep as
			// a cutter.
			brep.UserDictionary.Set(EvsaVanStrings.Cutter, EvsaVanStrings.Cutter);
			brep.UserDictionary.Set(EvsaVanStrings.SizeTop, parameters.SizeTop);
			brep.UserDictionary.Set(EvsaVanStrings.Height1, parameters.Height1);
			brep.UserDictionary.Set(EvsaVanStrings.Height2, parameters.Height2);
			brep.UserDictionary.Set(EvsaVanStrings.Height3, parameters.Height3);
			brep.UserDictionary.Set(EvsaVanStrings.Height4, parameters.Height4);
			brep.UserDictionary.Set(EvsaVanStrings.Height5, parameters.Height5);
			brep.UserDictionary.Set(EvsaVanStrings.SizeBottom, parameters.SizeBottom);
			brep.UserDictionary.Set(EvsaVanStrings.Tape, parameters.Tape);
			brep.UserDictionary.Set(EvsaVanStrings.Type, parameters.Type);
			brep.UserDictionary.Set(EvsaVanStrings.Scale, parameters.Scale);
			brep.UserDictionary.Set(EvsaVanStrings.Rotation, parameters.Rotation);
			// The gem's object id is stored so the cutter can be tied back to its gem.
			brep.UserDictionary.Set(EvsaVanStrings.GemMotherId, gemRef.ObjectId);
			// The dictionary is filled before AddBrep, so the document object carries the entries.
			doc.Objects.AddBrep(brep);
			doc.Views.Redraw();
			return Result.Success;
		}
	}
}
