/*
 * Places prongs along a row of picked gems and adds them as prong objects. Only picked meshes that
 * are GemObjects are kept, and their gems go to a ProngInLineSet in the order given. Each option
 * change sets the radius or height on the set. After the loop the prongs are read out and the set
 * is disposed, whatever the result. Only on Enter does each prong with a brep become a
 * ProngObject.
 */
using System.Collections.Generic;
using System.Linq;
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using EvroTra.Geometry;
using EvroTra.Geometry.Prongs;
using EvroTra.Objects;

namespace EvroTra.Commands
{
    /// <summary>
    /// Places prongs between the picked gems of a row and at its ends, with shared sizes set by their handles or
    /// typed; Enter adds them as prong objects.
    /// </summary>
    public class ProngsInLineCommand : Command
    {
        public override string EnglishName
        {
            get { return "ProngsInLine"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            ObjRef[] objRefs;
            Result rc = RhinoGet.GetMultipleObjects("Select the gems of the row in order", false, ObjectType.Mesh, out objRefs);
            if (rc != Result.Success)
                return rc;
            // OfType drops picked meshes that are not gem objects while keeping the pick order of
            // the rest.
            List<Gem> gems = objRefs.Select(o => o.Object()).OfType<GemObject>().Select(g => g.GetGem()).ToList();
            // The count is taken after filtering, so 3 picked meshes with only 1 gem among them
            // fail here.
            if (gems.Count < 2)
                return Result.Failure;

            var set = new ProngInLineSet(gems);
            doc.Views.Redraw();

            // Both options start at 0 and reach the set only when the user changes one.
            var radius = new OptionDouble(0, true, 0.01);
            var height = new OptionDouble(0, true, 0.01);
            var go = new GetOption();
            go.SetCommandPrompt("Drag the handles (Shift for all), Enter to accept");
            go.AcceptNothing(true);
            // The returned indices tell the loop which option the user changed.
            int radiusIndex = go.AddOptionDouble("Diameter", ref radius);
            int heightIndex = go.AddOptionDouble("Height", ref height);
            GetResult result;
            while ((result = go.Get()) == GetResult.Option)
            {
                // Only the changed value is applied, so the other size keeps whatever the handles
                // gave it.
                if (go.OptionIndex() == radiusIndex)
                    set.SetProngRadius(radius.CurrentValue);
                else if (go.OptionIndex() == heightIndex)
                    set.SetProngHeight(height.CurrentValue);
                doc.Views.Redraw();
            }

            // The prongs are read before Dispose, and they are gathered even when the command then
            // cancels.
            List<Prong> prongs = set.GetProngs();
            set.Dispose();
            if (result != GetResult.Nothing)
                return Result.Cancel;
            foreach (Prong prong in prongs)
            {
                Brep brep = prong.Brep();
                // Prongs without a brep are skipped; the others are added with an empty Guid.
                if (brep != null)
                    doc.Objects.AddRhinoObject(new ProngObject(brep, prong.Parameters, System.Guid.Empty));
            }
            doc.Views.Redraw();
            return Result.Success;
        }
    }
}
