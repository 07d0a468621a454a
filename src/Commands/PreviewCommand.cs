/*
 * Writes a 400 by 300 preview bitmap to a file. The command asks for objects and a file name, then
 * calls Controls.GetPreview with the document. If that succeeds, the bitmap is saved under the
 * typed name.
 */
namespace EvroTra.Commands
{
    using System.Drawing;
    using Rhino;
    using Rhino.Commands;
    using Rhino.DocObjects;
    using Rhino.Input;

    /// <summary>
    /// Writes the preview of the selected objects to a picture file.
    /// </summary>
    public class PreviewCommand : Command
    {
        public override string EnglishName
        {
            get { return "Preview"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            ObjRef[] refs;
            Result rc = RhinoGet.GetMultipleObjects("Select objects for the preview", false, ObjectType.AnyObject, out refs);
            if (rc != Result.Success)
                return rc;

            string fileName = string.Empty;
            // An empty answer is not accepted here, because acceptNothing is false.
            rc = RhinoGet.GetString("File name of the preview", false, ref fileName);
            if (rc != Result.Success)
                return rc;

            Bitmap preview = null;
            // When GetPreview fails, the command stops before any file is written.
            if (!Controls.GetPreview(doc, 400, 300, ref preview))
                return Result.Failure;
            preview.Save(fileName);
            RhinoApp.WriteLine("Preview written to {0}", fileName);
            return Result.Success;
        }
    }
}
