/*
 * Switches on a DynamicThickness display over a picked mesh and holds the command in a string
 * prompt while the user measures. Afterwards it switches the display off and prints the length of
 * each line DynamicThickness kept.
 */
namespace EvroTra.Commands
{
    using EvroTra.Analyze;
    using Rhino;
    using Rhino.Commands;
    using Rhino.DocObjects;
    using Rhino.Input;

    /// <summary>
    /// Shows the wall thickness of a mesh under the mouse; a click keeps the measure, Enter ends.
    /// </summary>
    public class ThicknessCommand : Command
    {
        public override string EnglishName
        {
            get { return "Thickness"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            ObjRef objRef;
            Result rc = RhinoGet.GetOneObject("Select a mesh", false, ObjectType.Mesh, out objRef);
            if (rc != Result.Success)
                return rc;

            var thickness = new DynamicThickness(objRef.Mesh());
            thickness.Enabled = true;
            doc.Views.Redraw();
            string done = string.Empty;
            // The typed string is not used; the prompt only keeps the command open. Its result is
            // ignored, so the display is switched off however the prompt ends.
            RhinoGet.GetString("Click on the mesh to keep a measure, Enter when done", true, ref done);
            thickness.Enabled = false;
            doc.Views.Redraw();

            foreach (var line in thickness.Lines)
                RhinoApp.WriteLine("Thickness: {0:0.00} mm", line.Length);
            return Result.Success;
        }
    }
}
