/*
 * Picks surfaces, polysurfaces or meshes, then a material and a sheet thickness. It prints one
 * weight that WeigthByArea.ComputeWeightByArea computes over all the picked geometry.
 */
namespace EvroTra.Commands
{
    using System.Linq;
    using EvroTra.Geometry;
    using EvroTra.Materials;
    using Rhino;
    using Rhino.Commands;
    using Rhino.DocObjects;
    using Rhino.Input;

    /// <summary>
    /// Prints the weight of sheets of a typed thickness in a material: area x thickness x density.
    /// </summary>
    public class WeightFromAreaCommand : Command
    {
        public override string EnglishName
        {
            get { return "WeightFromArea"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            ObjRef[] refs;
            Result rc = RhinoGet.GetMultipleObjects("Select surfaces, polysurfaces or meshes", false,
                ObjectType.Surface | ObjectType.Brep | ObjectType.Mesh, out refs);
            if (rc != Result.Success)
                return rc;

            EvsaVanMaterial material;
            if (!MaterialCommand.GetMaterial(out material))
                return Result.Cancel;

            double thickness = 1.0;
            // The prompt limits the thickness to 0.001 to 100, so a zero or negative thickness is
            // never passed on; it defaults to 1.
            rc = RhinoGet.GetNumber("Sheet thickness", true, ref thickness, 0.001, 100.0);
            if (rc != Result.Success)
                return rc;

            // The geometry of every pick goes in as one sequence, so several picks are reported as
            // a single weight.
            double weight = WeigthByArea.ComputeWeightByArea(refs.Select(r => r.Geometry()), material, thickness);
            RhinoApp.WriteLine("Weight: {0}", Weight.ToString(weight));
            return Result.Success;
        }
    }
}
