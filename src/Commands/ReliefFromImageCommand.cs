namespace EvroTra.Commands
{
    using System.Drawing;
    using EvroTra.Artistic.HeightfieldByColor;
    using Rhino;
    using Rhino.Commands;
    using Rhino.Geometry;
    using Rhino.Input;

    /// <summary>
    /// Turns a colour image file into a stepped relief mesh: each colour a level (the first colour found at 0, the next
    /// at 1...), with walls between the colours, at a typed density (faces a millimetre).
    /// </summary>
    public class ReliefFromImageCommand : Command
    {
        public override string EnglishName
        {
            get { return "ReliefFromImage"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            string file = string.Empty;
            Result rc = RhinoGet.GetString("Image file", false, ref file);
            if (rc != Result.Success)
                return rc;
            var parameters = new HeightColorParameters();
            rc = RhinoGet.GetNumber("Density (faces a millimetre)", true, ref parameters.Density, 0.01, 100.0);
            if (rc == Result.Cancel)
                return rc;

            bool finished = false;
            HeightfieldByColor relief;
            using (var bitmap = new Bitmap(file))
            {
                relief = new HeightfieldByColor(bitmap, parameters);
                relief.ComputingFinished += (sender, e) => finished = true;
            }
            while (!finished)
                RhinoApp.Wait();
            if (relief.ColorsMustBeReduced)
            {
                RhinoApp.WriteLine("The image has too many colours (25 at most)");
                return Result.Failure;
            }

            Mesh mesh = relief.GetMesh();
            if (mesh == null)
                return Result.Failure;
            doc.Objects.AddMesh(mesh);
            doc.Views.Redraw();
            return Result.Success;
        }
    }
}
