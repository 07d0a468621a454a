/*
 * Picks Breps and asks MaterialCommand.GetMaterial for a material. It then prints four weights of
 * those Breps computed by Weight, each formatted by Weight.ToString.
 */
namespace EvroTra.Commands
{
    using System.Linq;
    using EvroTra.Materials;
    using Rhino;
    using Rhino.Commands;
    using Rhino.DocObjects;
    using Rhino.Input;

    /// <summary>
    /// Prints the rough, processed, moulded and finished weight of the selected objects in a material.
    /// </summary>
    public class WeightCommand : Command
    {
        public override string EnglishName
        {
            get { return "Weight"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            ObjRef[] refs;
            Result rc = RhinoGet.GetMultipleObjects("Select objects to weigh", false, ObjectType.Brep, out refs);
            if (rc != Result.Success)
                return rc;

            EvsaVanMaterial material;
            // A material prompt that does not succeed ends the command as Cancel, before any
            // weight is computed.
            if (!MaterialCommand.GetMaterial(out material))
                return Result.Cancel;

            var weight = new Weight(refs.Select(r => r.Brep()).ToArray(), material);
            RhinoApp.WriteLine("Rough: {0}", Weight.ToString(weight.GetWeightRough()));
            RhinoApp.WriteLine("Processed: {0}", Weight.ToString(weight.GetWeightProcessed()));
            RhinoApp.WriteLine("Moulded: {0}", Weight.ToString(weight.GetWeightMoulded()));
            RhinoApp.WriteLine("Finished: {0}", Weight.ToString(weight.GetWeightFinnished()));
            return Result.Success;
        }
    }
}
