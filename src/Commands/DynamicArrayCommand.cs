/*
 * Arrays the selected objects along a picked curve, optionally using a mesh for orientation. An
 * option loop edits the copies, spacing, scale step, flip and alignment, and pushes every change
 * into the array. On Enter each array transform is applied to each selected object as a copy; any
 * other input disposes the array and cancels without copies.
 */
namespace EvroTra.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using EvroTra.Tools;
    using Rhino;
    using Rhino.Commands;
    using Rhino.DocObjects;
    using Rhino.Geometry;
    using Rhino.Input;
    using Rhino.Input.Custom;

    /// <summary>
    /// Lays copies of the selected objects along a picked curve, optionally turned to a mesh; the copies, spacing,
    /// alignment, scale step and direction are set as options while the curve shows, and Enter makes the copies.
    /// </summary>
    public class DynamicArrayCommand : Command
    {
        public override string EnglishName
        {
            get { return "DynamicArray"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            ObjRef[] refs;
            Result rc = RhinoGet.GetMultipleObjects("Select objects to array", false, ObjectType.AnyObject, out refs);
            if (rc != Result.Success)
                return rc;
            ObjRef pathRef;
            // The selection is cleared before each later pick so earlier picks are not taken as
            // preselected curve or mesh.
            doc.Objects.UnselectAll();
            rc = RhinoGet.GetOneObject("Curve to array along", false, ObjectType.Curve, out pathRef);
            if (rc != Result.Success)
                return rc;
            ObjRef meshRef;
            doc.Objects.UnselectAll();
            // The mesh is optional: Enter gives Nothing, leaves meshRef null, and the array gets a
            // null mesh.
            rc = RhinoGet.GetOneObject("Mesh to orient to (Enter: none)", true, ObjectType.Mesh, out meshRef);
            if (rc != Result.Success && rc != Result.Nothing)
                return rc;

            // Starting values, which also seed the option controls below.
            DynamicArrayParameters parameters = new DynamicArrayParameters
            {
                Copies = 5,
                DistanceBetweenObjects = 1,
                Alignment = DynamicArrayParameters.Align.Left,
                VAligment = DynamicArrayParameters.VAlign.Mid
            };
            // The ids are captured once and used both to build the array and to apply its
            // transforms.
            List<Guid> ids = refs.Select(r => r.ObjectId).ToList();
            DynamicArray array = new DynamicArray(ids, pathRef.Curve(), meshRef == null ? null : meshRef.Mesh(), parameters);

            GetOption getOption = new GetOption();
            getOption.SetCommandPrompt("Array options (Enter to accept)");
            getOption.AcceptNothing(true);
            // Copies are limited to 1 to 1000; spacing and scale step have no limits here.
            OptionInteger copies = new OptionInteger(parameters.Copies, 1, 1000);
            OptionDouble spacing = new OptionDouble(parameters.DistanceBetweenObjects);
            OptionDouble scaleStep = new OptionDouble(0);
            OptionToggle flip = new OptionToggle(false, "No", "Yes");
            getOption.AddOptionInteger("Copies", ref copies);
            getOption.AddOptionDouble("Spacing", ref spacing);
            getOption.AddOptionDouble("ScaleStep", ref scaleStep);
            getOption.AddOptionToggle("Flip", ref flip);
            // Alignment is a plain option, so its index is kept to tell it apart from the others
            // in the loop.
            int alignmentOption = getOption.AddOption("Alignment");
            while (true)
            {
                GetResult result = getOption.Get();
                if (result == GetResult.Nothing)
                    break;
                // Anything other than an option pick or Enter disposes the array and leaves the
                // document unchanged.
                if (result != GetResult.Option)
                {
                    array.Dispose();
                    return Result.Cancel;
                }
                if (getOption.OptionIndex() == alignmentOption)
                {
                    string alignment = parameters.Alignment.ToString();
                    DynamicArrayParameters.Align align;
                    // Only a known alignment name typed case-insensitively is accepted; anything
                    // else leaves the alignment as it was.
                    if (RhinoGet.GetString("Alignment (Left, Center, Right, Justify)", false, ref alignment) == Result.Success
                        && Enum.TryParse(alignment, true, out align))
                        parameters.Alignment = align;
                }
                // Every option pick, whichever one it was, copies all current option values into
                // the parameters and reassigns them, so the array always sees the full set.
                parameters.Copies = copies.CurrentValue;
                parameters.DistanceBetweenObjects = spacing.CurrentValue;
                // A step of 0 turns scaling off. Any other value selects GradientIncrease with
                // that step on all three axes; for example, 0.1 sets IncrementX, IncrementY and
                // IncrementZ to 0.1.
                parameters.ScalingMode = scaleStep.CurrentValue == 0
                    ? DynamicArrayParameters.ScalingModeType.None
                    : DynamicArrayParameters.ScalingModeType.GradientIncrease;
                parameters.IncrementX = parameters.IncrementY = parameters.IncrementZ = scaleStep.CurrentValue;
                parameters.Flip = flip.CurrentValue;
                array.Parameters = parameters;
            }

            // Every transform is applied to every selected object as a copy. For example, 5
            // transforms and 2 objects add 10 objects.
            foreach (Transform transform in array.Transforms)
                foreach (Guid id in ids)
                    doc.Objects.Transform(id, transform, false);
            array.Dispose();
            // The count printed is the number of transforms, that is copies per object, not
            // multiplied by the number of objects.
            RhinoApp.WriteLine("{0} copies made", array.Transforms.Count);
            doc.Views.Redraw();
            return Result.Success;
        }
    }
}
