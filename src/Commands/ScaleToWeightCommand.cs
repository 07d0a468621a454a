/*
 * Weighs a picked Brep or mesh through ScaleByWeight in a material chosen by name, then asks for a
 * new weight in grams. It replaces the object with the scaled geometry that ScaleByWeight produces
 * and weighs it again from the document.
 */
using System.Globalization;
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input;
using EvroTra.Geometry;
using EvroTra.Materials;

namespace EvroTra.Commands
{
    /// <summary>
    /// Scales a picked solid so that it weighs the typed weight in the chosen material, and prints its weights.
    /// </summary>
    public class ScaleToWeightCommand : Command
    {
        public override string EnglishName
        {
            get { return "ScaleToWeight"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            ObjRef objRef;
            Result rc = RhinoGet.GetOneObject("Select solid to scale", false, ObjectType.Brep | ObjectType.Mesh, out objRef);
            if (rc != Result.Success)
                return rc;

            EvsaVanMaterial material;
            Kernel.LibraryMaterial.GetDefaultMetalMaterial(out material);
            // When the library gives no default metal, the prompt starts empty. A typed name the
            // library does not know ends the command as Failure.
            string name = material != null ? material.Name : string.Empty;
            rc = RhinoGet.GetString("Material", true, ref name);
            if (rc != Result.Success)
                return rc;
            if (!Kernel.LibraryMaterial.GetMaterialFromName(name, out material))
                return Result.Failure;

            Brep brep = objRef.Brep();
            // A null Brep means the pick was a mesh, so the mesh constructor is used.
            ScaleByWeight scale = brep != null ? new ScaleByWeight(material, brep) : new ScaleByWeight(material, objRef.Mesh());
            RhinoApp.WriteLine(string.Format(CultureInfo.InvariantCulture, "Weight: {0:0.###} g", scale.Weigth));
            double weight = scale.Weigth;
            rc = RhinoGet.GetNumber("New weight in grams", true, ref weight, 0, double.MaxValue);
            if (rc != Result.Success)
                return rc;
            scale.NewWeigth = weight;

            // The Brep result is tried first. If ScaleByWeight gives neither a Brep nor a mesh,
            // the object is not replaced and the command fails.
            if (scale.NewBrep != null)
                doc.Objects.Replace(objRef, scale.NewBrep);
            else if (scale.NewMesh != null)
                doc.Objects.Replace(objRef, scale.NewMesh);
            else
                return Result.Failure;
            // Weighing by object id reads the replaced geometry back from the document, so the
            // printed value is that of the stored object.
            RhinoApp.WriteLine(string.Format(CultureInfo.InvariantCulture, "New weight: {0:0.###} g",
                ScaleByWeight.GetWeigth(new System.Collections.Generic.List<System.Guid> { objRef.ObjectId }, material)));
            doc.Views.Redraw();
            return Result.Success;
        }
    }
}
