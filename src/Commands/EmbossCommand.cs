/*
 * Embosses a picked mesh along picked curves with one chosen operation. Brush operations may take
 * a picked profile and then set width and height by dragging; the other operations take a typed
 * height. The operation runs in an emboss project, and the mesh is replaced only if the result has
 * faces.
 */
namespace EvroTra.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using EvroTra.Artistic.RhinoEmboss;
    using EvroTra.Artistic.RhinoEmboss.Brushes;
    using EvroTra.Artistic.RhinoEmboss.Operations;
    using global::RhinoEmboss.Kernel.Gumballs;
    using Rhino;
    using Rhino.Commands;
    using Rhino.DocObjects;
    using Rhino.Geometry;
    using Rhino.Input;
    using Rhino.Input.Custom;

    /// <summary>
    /// Embosses a picked mesh along picked curves with one operation (Add, Union, Geometry, HeightField or Extrude).
    /// The brush operations take a picked profile curve (or the library's first brush) and show it on the first curve,
    /// where its width and height are dragged until Enter; the others take a typed height.
    /// </summary>
    public class EmbossCommand : Command
    {
        public override string EnglishName
        {
            get { return "Emboss"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            ObjRef meshRef;
            Result rc = RhinoGet.GetOneObject("Select mesh to emboss", false, ObjectType.Mesh, out meshRef);
            if (rc != Result.Success)
                return rc;
            ObjRef[] curveRefs;
            rc = RhinoGet.GetMultipleObjects("Select curves of the emboss", false, ObjectType.Curve, out curveRefs);
            if (rc != Result.Success)
                return rc;

            var go = new GetOption();
            go.SetCommandPrompt("Operation (Enter for Add)");
            go.AcceptNothing(true);
            // The Add index is not stored because Add is the fallback in the branch below.
            go.AddOption("Add");
            int union = go.AddOption("Union");
            int geometry = go.AddOption("Geometry");
            int heightField = go.AddOption("HeightField");
            int extrude = go.AddOption("Extrude");
            GetResult res = go.Get();
            if (res != GetResult.Option && res != GetResult.Nothing)
                return Result.Cancel;
            // Enter gives 0, and picking Add matches none of the stored indices, so both reach the
            // final else and make an Add operation.
            int kind = res == GetResult.Option ? go.OptionIndex() : 0;

            EmbossOperation operation;
            if (kind == union)
                operation = new EmbossOperationUnion();
            else if (kind == geometry)
            {
                ObjRef[] refs;
                // Clears the selection so the earlier picks are not taken as the target geometry.
                doc.Objects.UnselectAll();
                rc = RhinoGet.GetMultipleObjects("Select the geometry to emboss onto", false, ObjectType.Brep | ObjectType.Surface | ObjectType.Mesh, out refs);
                if (rc != Result.Success)
                    return rc;
                operation = new EmbossOperationBasedOnGeometry { Geometry = refs.Select(r => r.ObjectId).ToList() };
            }
            else if (kind == heightField)
                operation = new EmbossOperationHeightField();
            else if (kind == extrude)
                operation = new EmbossOperationExtrude();
            else
                operation = new EmbossOperationAdd();
            // The curves are set on every operation before GetCurves is used for the bounding box
            // and for the profile handles.
            operation.CurvesID = curveRefs.Select(r => r.ObjectId).ToList();

            if (operation is EmbossOperationHeightField)
            {
                string file = string.Empty;
                rc = RhinoGet.GetString("Height image file", false, ref file);
                if (rc != Result.Success)
                    return rc;
                var heights = (EmbossOperationHeightField)operation;
                heights.Bitmap = new System.Drawing.Bitmap(file);
                // Starting from Unset, each accurate curve box is merged in, so the height field
                // gets one box around all the curves.
                BoundingBox box = BoundingBox.Unset;
                foreach (Curve curve in operation.GetCurves())
                    box.Union(curve.GetBoundingBox(true));
                heights.BoundingBox = box;
            }

            // Null for HeightField and Extrude, which therefore skip the profile step and take a
            // typed height.
            Brush brush = BrushOf(operation);
            if (operation is EmbossOperationAdd || operation is EmbossOperationUnion || operation is EmbossOperationBasedOnGeometry)
            {
                ObjRef profileRef;
                doc.Objects.UnselectAll();
                // Only Cancel ends the command here; Enter keeps the brush the operation already
                // has.
                rc = RhinoGet.GetOneObject("Select profile curve (Enter for the brush of the library)", true, ObjectType.Curve, out profileRef);
                if (rc == Result.Cancel)
                    return rc;
                if (profileRef != null)
                {
                    brush = new Brush(profileRef.Curve());
                    // A picked profile replaces the operation's own brush.
                    SetBrush(operation, brush);
                }
                // With neither a picked profile nor a valid existing brush, the brush operations
                // cannot run, so the command fails.
                if (brush == null || !brush.IsValid())
                {
                    RhinoApp.WriteLine("No profile for the emboss");
                    return Result.Failure;
                }
            }
            if (brush == null)
            {
                double height = operation.Height;
                rc = RhinoGet.GetNumber("Height", true, ref height);
                // Only Cancel stops; Enter keeps the operation's current height.
                if (rc == Result.Cancel)
                    return rc;
                operation.Height = height;
            }
            else if (!DragProfile(doc, operation, brush))
                return Result.Cancel;

            // The project holds the single operation and embosses a copy of the picked mesh
            // geometry.
            var project = new EmbossProject(meshRef.Mesh());
            project.AddOperation(operation);
            Mesh embossed = project.Emboss();
            // A null or faceless result leaves the document mesh unchanged.
            if (embossed == null || embossed.Faces.Count == 0)
                return Result.Failure;
            doc.Objects.Replace(meshRef, embossed);
            doc.Views.Redraw();
            return Result.Success;
        }

        /// <summary>
        /// The brush of a brush operation; null for the others.
        /// </summary>
        static Brush BrushOf(EmbossOperation operation)
        {
            if (operation is EmbossOperationAdd)
                return ((EmbossOperationAdd)operation).Brush;
            if (operation is EmbossOperationUnion)
                return ((EmbossOperationUnion)operation).Brush;
            if (operation is EmbossOperationBasedOnGeometry)
                return ((EmbossOperationBasedOnGeometry)operation).Brush;
            return null;
        }

        /// <summary>
        /// Writes the brush into whichever brush operation this is. Anything that is neither Add
        /// nor Union takes the last cast, so this must only be called for the three brush kinds.
        /// </summary>
        static void SetBrush(EmbossOperation operation, Brush brush)
        {
            if (operation is EmbossOperationAdd)
                ((EmbossOperationAdd)operation).Brush = brush;
            else if (operation is EmbossOperationUnion)
                ((EmbossOperationUnion)operation).Brush = brush;
            else
                ((EmbossOperationBasedOnGeometry)operation).Brush = brush;
        }

        /// <summary>
        /// Shows the profile handles on the first curve until Enter; sets the operation's width (Offset) and height.
        /// </summary>
        static bool DragProfile(RhinoDoc doc, EmbossOperation operation, Brush brush)
        {
            // Reads the current width from whichever brush operation this is, so the handles start
            // from the operation's own values.
            double offset = operation is EmbossOperationAdd ? ((EmbossOperationAdd)operation).Offset
                : operation is EmbossOperationUnion ? ((EmbossOperationUnion)operation).Offset
                : ((EmbossOperationBasedOnGeometry)operation).Offset;
            // The handles sit on the first emboss curve; there is at least one curve because the
            // curve prompt required a pick.
            var gumball = new GumballProfile(brush.Curve, operation.GetCurves()[0]);
            gumball.Offset = offset;
            gumball.Height = operation.Height;
            gumball.EnableGumball = true;
            doc.Views.Redraw();

            var wait = new GetOption();
            wait.SetCommandPrompt("Drag the width and height of the profile, Enter when done");
            wait.AcceptNothing(true);
            // A single Get, so the first input of any kind ends dragging.
            GetResult res = wait.Get();
            // The handles are turned off before the result is checked, so they disappear on both
            // Enter and cancel.
            gumball.EnableGumball = false;
            doc.Views.Redraw();
            // On anything but Enter, the operation keeps its old offset and height.
            if (res != GetResult.Nothing)
                return false;

            offset = gumball.Offset;
            // A flipped profile stores a negative height; for example, a dragged height of 0.5
            // with Filp set becomes -0.5.
            operation.Height = gumball.Filp ? -gumball.Height : gumball.Height;
            // The dragged width is written back to the operation it was read from.
            if (operation is EmbossOperationAdd)
                ((EmbossOperationAdd)operation).Offset = offset;
            else if (operation is EmbossOperationUnion)
                ((EmbossOperationUnion)operation).Offset = offset;
            else
                ((EmbossOperationBasedOnGeometry)operation).Offset = offset;
            return true;
        }
    }
}
