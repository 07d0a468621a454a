/*
 * Lays a typed text along a picked curve through Artistics, as extruded letter Breps when the
 * depth is above zero and as outline curves otherwise. Spacing is a tenth of the text height, the
 * style is regular and the alignment bottom-left. Each returned piece is added to the document
 * separately.
 */
namespace EvroTra.Commands
{
    using System.Collections.Generic;
    using System.Drawing;
    using Rhino;
    using Rhino.Commands;
    using Rhino.DocObjects;
    using Rhino.Geometry;
    using Rhino.Input;

    /// <summary>
    /// Writes a typed text along a picked curve, as outline curves (optionally pulled onto a surface) or as letters
    /// extruded to a typed depth.
    /// </summary>
    public class TextOnCurveCommand : Command
    {
        public override string EnglishName
        {
            get { return "TextOnCurve"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            ObjRef railRef;
            Result rc = RhinoGet.GetOneObject("Select curve for the text", false, ObjectType.Curve, out railRef);
            if (rc != Result.Success)
                return rc;

            string text = string.Empty;
            rc = RhinoGet.GetString("Text", false, ref text);
            if (rc != Result.Success)
                return rc;

            string fontName = "Arial";
            double size = 5.0, depth = 0.0;
            // Only a Cancel result stops the command here; other results go on with whatever value
            // the variable holds.
            if (RhinoGet.GetString("Font", true, ref fontName) == Result.Cancel
                || RhinoGet.GetNumber("Text height", true, ref size, 0.01, 1000.0) == Result.Cancel
                || RhinoGet.GetNumber("Extrusion depth (0 for outlines)", true, ref depth, 0.0, 1000.0) == Result.Cancel)
                return Result.Cancel;

            Curve rail = railRef.Curve();
            // For example, a height of 5 gives a spacing of 0.5.
            double spacing = size / 10;
            if (depth > 0)
            {
                var letters = new List<Brep>();
                // A false return, a null list or an empty list all fail the command, so a text
                // that yields no letters adds nothing.
                if (!Artistics.GetTextBrepByCurve(text, rail, fontName, size, depth, spacing, FontStyle.Regular,
                        Artistics.VerticalAlign.Bottom, Artistics.HorizontalAlign.Left, false, false, false, null, false, 0.0, ref letters)
                    || letters == null || letters.Count == 0)
                    return Result.Failure;
                foreach (Brep letter in letters)
                    doc.Objects.AddBrep(letter);
            }
            else
            {
                ObjRef surfaceRef;
                // The surface pick is optional. Cancel stops the command, while any other outcome
                // without a pick passes null as the surface to Artistics.
                rc = RhinoGet.GetOneObject("Surface to pull the text onto (Enter for none)", true, ObjectType.Surface, out surfaceRef);
                if (rc == Result.Cancel)
                    return rc;
                Surface surface = surfaceRef != null ? surfaceRef.Surface() : null;

                var outlines = new List<Curve>();
                if (!Artistics.GetTextCurveByCurve(text, rail, fontName, size, spacing, FontStyle.Regular,
                        Artistics.VerticalAlign.Bottom, Artistics.HorizontalAlign.Left, false, false, false, surface, 0.0, ref outlines)
                    || outlines == null || outlines.Count == 0)
                    return Result.Failure;
                foreach (Curve outline in outlines)
                    doc.Objects.AddCurve(outline);
            }
            doc.Views.Redraw();
            return Result.Success;
        }
    }
}
