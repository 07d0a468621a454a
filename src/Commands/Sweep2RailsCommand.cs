/*
 * Picks two rail curves and any number of profile curves, clearing the selection before each pick,
 * and passes their curve geometry to TestSweep2.Sweep. The command returns Success once all picks
 * succeed and adds nothing to the document itself.
 */
namespace EvroTra.Commands
{
    using System.Linq;
    using EvroTra.Geometry;
    using Rhino;
    using Rhino.Commands;
    using Rhino.DocObjects;
    using Rhino.Input;

    /// <summary>
    /// Sweeps profile curves along two rails through the old Rhino 4 SDK, closing the sweep.
    /// </summary>
    public class Sweep2RailsCommand : Command
    {
        public override string EnglishName
        {
            get { return "Sweep2Rails"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            ObjRef rail1, rail2;
            ObjRef[] profiles;
            Result rc = RhinoGet.GetOneObject("Select first rail", false, ObjectType.Curve, out rail1);
            if (rc != Result.Success)
                return rc;
            // Clearing the selection between picks keeps the rail just picked from being taken
            // again by the next prompt.
            doc.Objects.UnselectAll();
            rc = RhinoGet.GetOneObject("Select second rail", false, ObjectType.Curve, out rail2);
            if (rc != Result.Success)
                return rc;
            doc.Objects.UnselectAll();
            rc = RhinoGet.GetMultipleObjects("Select profiles", false, ObjectType.Curve, out profiles);
            if (rc != Result.Success)
                return rc;

            TestSweep2.Sweep(rail1.Curve(), rail2.Curve(), profiles.Select(p => p.Curve()).ToArray());
            doc.Views.Redraw();
            return Result.Success;
        }
    }
}
