/*
 * Reads a closed curve and three sizes into a ShellCurveParameters and builds the shell Brep with
 * ShellCurve.ComputeBrep. The Brep is added as a ShellCurveObject tied to the source curve's id,
 * and MotherObjects.Watch is called afterwards.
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
    /// A shell (wall and roof) on a picked closed curve, of a height and thicknesses, that follows the curve.
    /// </summary>
    public class ShellCommand : Command
    {
        public override string EnglishName
        {
            get { return "Shell"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            ObjRef objRef;
            Result rc = RhinoGet.GetOneObject("Select closed curve", false, ObjectType.Curve, out objRef);
            if (rc != Result.Success)
                return rc;
            var parameters = new ShellCurveParameters();
            // The prompts write straight into the parameter fields through ref, starting from the
            // defaults ShellCurveParameters holds. The chain stops at the first prompt that does
            // not succeed and returns that result.
            rc = RhinoGet.GetNumber("Height", true, ref parameters.Height, 0.01, 1000.0);
            if (rc == Result.Success)
                rc = RhinoGet.GetNumber("Roof thickness", true, ref parameters.ThicknessRoof, 0.01, 1000.0);
            if (rc == Result.Success)
                rc = RhinoGet.GetNumber("Wall thickness", true, ref parameters.ThicknessWall, 0.01, 1000.0);
            if (rc != Result.Success)
                return rc;

            Curve curve = objRef.Curve();
            Brep brep = ShellCurve.ComputeBrep(parameters, curve);
            if (brep == null)
                return Result.Failure;
            // The object keeps the source curve's id and a NURBS copy of the curve, along with the
            // parameters and the computed Brep.
            doc.Objects.AddRhinoObject(new ShellCurveObject(objRef.ObjectId, curve.ToNurbsCurve(), parameters, brep));
            MotherObjects.Watch();
            doc.Views.Redraw();
            return Result.Success;
        }
    }
}
