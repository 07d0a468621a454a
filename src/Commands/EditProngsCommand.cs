/*
 * Loads the picked prong objects into a prong editor, whose handles edit one shape for all of
 * them, with a SmoothCap toggle. On Enter the edited prong is copied to each picked prong's own
 * plane, and each prong is replaced with a new prong object that keeps its mother id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using EvroTra.Geometry.Prongs;
using EvroTra.Materials;
using EvroTra.Objects;

namespace EvroTra.Commands
{
    /// <summary>
    /// Edits the shape of picked prongs, all at once, with the handles of the first one; Enter updates them.
    /// </summary>
    public class EditProngsCommand : Command
    {
        public override string EnglishName
        {
            get { return "EditProngs"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            ObjRef[] objRefs;
            Result rc = RhinoGet.GetMultipleObjects("Select prongs", false, ObjectType.Brep, out objRefs);
            if (rc != Result.Success)
                return rc;
            // Picks that are not prong objects are dropped; if none remain, the command fails.
            List<ProngObject> prongs = objRefs.Select(o => o.Object()).OfType<ProngObject>().ToList();
            if (prongs.Count == 0)
                return Result.Failure;

            EvsaVanMaterial material;
            // The default metal material is only used by the editor.
            Kernel.LibraryMaterial.GetDefaultMetalMaterial(out material);
            var editor = new ProngEditorManager(prongs.Select(p => p.Id).ToList(), material, doc);
            doc.Views.Redraw();

            // The toggle starts from the first prong's SmoothCap value.
            var smooth = new OptionToggle(prongs[0].Parameters.SmoothCap, "No", "Yes");
            var go = new GetOption();
            go.SetCommandPrompt("Click a curve of the prong and drag its handle, Enter to accept");
            go.AcceptNothing(true);
            go.AddOptionToggle("SmoothCap", ref smooth);
            GetResult result;
            // Each toggle pick applies the new SmoothCap value and redraws; the loop ends on Enter
            // or any other non-option result.
            while ((result = go.Get()) == GetResult.Option)
            {
                editor.SetSmoothCap(smooth.CurrentValue, true);
                doc.Views.Redraw();
            }

            // Parameters, planes and the edited brep are read before Dispose, so they remain
            // usable after the editor is gone.
            ProngParameters parameters = editor.GetParameters();
            List<Plane> planes = editor.GetPlanes();
            Brep brep = editor.GetProng();
            editor.Dispose();
            // The result is checked only after disposal, so the editor is cleaned up on both Enter
            // and cancel.
            if (result != GetResult.Nothing)
                return Result.Cancel;
            if (brep == null)
                return Result.Failure;

            // planes[i] is taken to be the plane of prongs[i]. Each prong gets its own copy of the
            // parameters and brep, moved from the edited prong's plane to that plane.
            for (int i = 0; i < prongs.Count; i++)
            {
                ProngParameters placed = parameters.Duplicate();
                placed.PlaneProng = planes[i];
                Brep placedBrep = brep.DuplicateBrep();
                placedBrep.Transform(Transform.PlaneToPlane(parameters.PlaneProng, planes[i]));
                // The new object keeps the old prong's mother id, so the link to its mother
                // survives the edit.
                doc.Objects.Replace(new ObjRef(prongs[i]), new ProngObject(placedBrep, placed, prongs[i].GetMotherID()));
            }
            doc.Views.Redraw();
            return Result.Success;
        }
    }
}
