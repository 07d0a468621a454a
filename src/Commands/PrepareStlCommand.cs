/*
 * Turns the picked breps, surfaces and meshes into a printable mesh through an STLCreator. The
 * resolution is typed as text and parsed case-insensitively into MeshingResolution. It then
 * selects meshing parameters from Kernel.Settings. Progress events are echoed to the command line
 * while Generate runs. On failure, the count of faulty objects is reported.
 */
namespace EvroTra.Commands
{
    using System;
    using System.Linq;
    using EvroTra.Manufacturing;
    using Rhino;
    using Rhino.Commands;
    using Rhino.DocObjects;
    using Rhino.Input;

    /// <summary>
    /// Joins, unites and meshes the selected objects into one closed mesh for STL printing, and adds it to the document.
    /// </summary>
    public class PrepareStlCommand : Command
    {
        public override string EnglishName
        {
            get { return "PrepareStl"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            ObjRef[] refs;
            Result rc = RhinoGet.GetMultipleObjects("Select objects to print", false, ObjectType.Brep | ObjectType.Surface | ObjectType.Mesh, out refs);
            if (rc != Result.Success)
                return rc;

            // The default is the enum's own name, so Enter keeps Medium and a typed "high" or
            // "HIGH" matches the same member.
            string name = MeshingResolution.Medium.ToString();
            rc = RhinoGet.GetString("Meshing resolution", true, ref name);
            MeshingResolution resolution;
            // A name that matches no member cancels the command instead of prompting again.
            if (rc != Result.Success || !Enum.TryParse(name, true, out resolution))
                return Result.Cancel;

            STLCreator creator = new STLCreator(refs.Select(r => r.Geometry()).ToList(), Kernel.Settings.GetMeshingParams(resolution));
            // The handler is attached before Generate so that progress raised during generation is
            // printed.
            creator.Progress += (sender, args) =>
                RhinoApp.WriteLine("Join objects: {0}, create mesh: {1}, repair: {2}", args.JoinObjects, args.CreatedMesh, args.Reparing);
            if (!creator.Generate())
            {
                // FaultyObjs may be null; that case is reported as 0 objects.
                RhinoApp.WriteLine("No closed mesh could be made of {0} object(s).", creator.FaultyObjs == null ? 0 : creator.FaultyObjs.Count);
                return Result.Failure;
            }
            doc.Views.Redraw();
            return Result.Success;
        }
    }
}
