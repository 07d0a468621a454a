/*
 * Selects a model as a mesh through Support.SelectObject and asks for one of four support kinds by
 * name. The matching Support subclass then collects its supports interactively. After the user
 * accepts the handles, gumballs are switched off, setBreps builds the Breps, and AddBreps adds
 * them; other commands also call AcceptHandles and AddBreps.
 */
namespace EvroTra.Commands
{
    using EvroTra.Geometry.Supports;
    using Rhino;
    using Rhino.Commands;
    using Rhino.DocObjects;
    using Rhino.Geometry;
    using Rhino.Input;
    using Rhino.Input.Custom;

    /// <summary>
    /// Puts direct, tree, vector or bridge supports on points picked on a model, with their handles, and adds them
    /// to the document when the user accepts.
    /// </summary>
    public class SupportsCommand : Command
    {
        public override string EnglishName
        {
            get { return "Supports"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            Mesh mesh;
            ObjRef model;
            if (!Support.SelectObject(out mesh, out model))
                return Result.Cancel;

            string kind = "Direct";
            Result rc = RhinoGet.GetString("Support type (Direct, Tree, Vector, Bridge)", true, ref kind);
            if (rc != Result.Success)
                return rc;

            Support support;
            // The typed kind is matched case-insensitively, so "DIRECT" and "direct" both choose
            // the direct support. Any other word is reported and fails.
            switch (kind.ToLowerInvariant())
            {
                case "direct":
                    var direct = new SupportDirect(mesh);
                    // Direct supports are picked one after another while ContinuePicking stays
                    // true. A GetSupport that returns false in any round fails the whole command.
                    do
                    {
                        if (!direct.GetSupport())
                            return Result.Failure;
                    }
                    while (direct.ContinuePicking);
                    support = direct;
                    break;
                case "tree":
                    var tree = new SupportTree(mesh);
                    tree.GetSupport();
                    support = tree;
                    break;
                case "vector":
                    var vector = new SupportVector(mesh);
                    vector.GetSupport();
                    support = vector;
                    break;
                case "bridge":
                    var bridge = new SupportBridge(mesh);
                    if (!bridge.GetSupport())
                        return Result.Failure;
                    support = bridge;
                    break;
                default:
                    RhinoApp.WriteLine("Unknown support type: {0}", kind);
                    return Result.Failure;
            }

            // The order is handles first, then gumballs off, and only then setBreps(true) to build
            // the Breps that are added.
            AcceptHandles("Drag the handles, Enter to accept the supports");
            support.EnableGumballs(false);
            support.setBreps(true);
            return AddBreps(doc, support.Breps);
        }

        /// <summary>
        /// Waits, with the handles on, until the user presses Enter.
        /// </summary>
        internal static void AcceptHandles(string prompt)
        {
            var accept = new GetOption();
            accept.SetCommandPrompt(prompt);
            // AcceptNothing lets a bare Enter end the wait. The result of Get is not read, so
            // Enter, a cancel or an option all simply return to the caller.
            accept.AcceptNothing(true);
            accept.Get();
        }

        internal static Result AddBreps(RhinoDoc doc, Brep[] breps)
        {
            // A null or empty array fails. Null entries inside a non-empty array are skipped, and
            // the result is still Success even if every entry was null.
            if (breps == null || breps.Length == 0)
                return Result.Failure;
            foreach (Brep brep in breps)
            {
                if (brep != null)
                    doc.Objects.AddBrep(brep);
            }
            doc.Views.Redraw();
            return Result.Success;
        }
    }
}
