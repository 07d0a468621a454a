/*
 * Reads a picked object's current sizes from ScaleByDimension and offers them as defaults for the
 * three new sizes. It then writes the typed sizes back and applies the resulting transform, which
 * replaces the original object.
 */
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Input;
using EvroTra.Geometry;

namespace EvroTra.Commands
{
    /// <summary>
    /// Scales a picked object about its box centre to typed X, Y and Z sizes.
    /// </summary>
    public class ScaleToSizeCommand : Command
    {
        public override string EnglishName
        {
            get { return "ScaleToSize"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            ObjRef objRef;
            Result rc = RhinoGet.GetOneObject("Select object to scale", false, ObjectType.AnyObject, out objRef);
            if (rc != Result.Success)
                return rc;

            var scale = new ScaleByDimension(objRef.ObjectId);
            // The object's own sizes are the prompt defaults, so pressing Enter at a prompt offers
            // back its current size for that axis; an object 10 wide is offered 10 for X.
            double x = scale.OriginalX, y = scale.OriginalY, z = scale.OriginalZ;
            rc = RhinoGet.GetNumber("X size", true, ref x, 0, double.MaxValue);
            if (rc != Result.Success)
                return rc;
            rc = RhinoGet.GetNumber("Y size", true, ref y, 0, double.MaxValue);
            if (rc != Result.Success)
                return rc;
            rc = RhinoGet.GetNumber("Z size", true, ref z, 0, double.MaxValue);
            if (rc != Result.Success)
                return rc;
            // The sizes are set only after all three prompts succeed, so a cancel at any prompt
            // leaves the object untouched.
            scale.X = x;
            scale.Y = y;
            scale.Z = z;

            doc.Objects.Transform(objRef.ObjectId, scale.Transform, true);
            doc.Views.Redraw();
            return Result.Success;
        }
    }
}
