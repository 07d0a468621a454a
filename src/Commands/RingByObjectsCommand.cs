/*
 * Flows the picked breps round a ring on the world ZX plane. It first asks for the finger diameter
 * and the opening angle. The ring then takes the original breps and is enabled so that its handles
 * show. In the loop, the mirror toggles are copied onto the ring. Enter accepts and any other
 * non-option result cancels. On accept, each flowed brep is added as a plain brep next to the
 * originals.
 */
using System.Linq;
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using EvroTra.Geometry;

namespace EvroTra.Commands
{
    /// <summary>
    /// Flows the picked objects round a ring of the typed finger diameter, open by the typed angle; the handles set the
    /// diameter and the opening, the options mirror the objects, and Enter adds the flowed objects.
    /// </summary>
    public class RingByObjectsCommand : Command
    {
        public override string EnglishName
        {
            get { return "RingByObjects"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            ObjRef[] refs;
            Result rc = RhinoGet.GetMultipleObjects("Select objects to flow round the ring", false, ObjectType.Brep, out refs);
            if (rc != Result.Success)
                return rc;
            // The default diameter is 17, typed values stay in the range 1 to 100, and the open
            // angle stays in the range 0 to 180.
            double diameter = 17;
            rc = RhinoGet.GetNumber("Finger diameter", true, ref diameter, 1, 100);
            if (rc != Result.Success)
                return rc;
            double openAngle = 0;
            rc = RhinoGet.GetNumber("Open angle", true, ref openAngle, 0, 180);
            if (rc != Result.Success)
                return rc;

            var ring = new RingByObjects(Plane.WorldZX);
            ring.Diameter = diameter;
            ring.OpenAngle = openAngle;
            ring.SetOriginalBreps(refs.Select(r => r.Brep()).ToList());
            // Enabling comes after the size, the angle and the breps are set, so the first display
            // uses all of them.
            ring.Enable = true;
            doc.Views.Redraw();

            var go = new GetOption();
            go.SetCommandPrompt("Drag the handles to set the size and the opening, Enter when done");
            go.AcceptNothing(true);
            var mirrorX = new OptionToggle(false, "No", "Yes");
            var mirrorY = new OptionToggle(false, "No", "Yes");
            go.AddOptionToggle("MirrorX", ref mirrorX);
            go.AddOptionToggle("MirrorY", ref mirrorY);
            while (true)
            {
                GetResult result = go.Get();
                if (result == GetResult.Nothing)
                    break;
                // Escape or any other result disables the ring and redraws before cancelling, so
                // no preview is left behind.
                if (result != GetResult.Option)
                {
                    ring.Enable = false;
                    doc.Views.Redraw();
                    return Result.Cancel;
                }
                // Each setter runs only when its toggle actually differs from the ring.
                if (ring.MirrorX != mirrorX.CurrentValue)
                    ring.MirrorX = mirrorX.CurrentValue;
                if (ring.MirrorY != mirrorY.CurrentValue)
                    ring.MirrorY = mirrorY.CurrentValue;
            }
            ring.Enable = false;
            // With no flowed breps, nothing is added and the command fails.
            if (ring.FlowedBreps.Count == 0)
                return Result.Failure;
            foreach (Brep brep in ring.FlowedBreps)
                doc.Objects.AddBrep(brep);
            doc.Views.Redraw();
            return Result.Success;
        }
    }
}
