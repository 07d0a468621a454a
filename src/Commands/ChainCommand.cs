/*
 * Takes a link object, a rail curve and a link count, and hands the two object ids and the count
 * to a Chain. It then adds every geometry the chain returns as a separate document object.
 */
namespace EvroTra.Commands
{
    using EvroTra.Geometry;
    using Rhino;
    using Rhino.Commands;
    using Rhino.DocObjects;
    using Rhino.Geometry;
    using Rhino.Input;

    /// <summary>
    /// Copies a picked link along a rail curve, turning every other copy the other way.
    /// </summary>
    public class ChainCommand : Command
    {
        public override string EnglishName
        {
            get { return "Chain"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            ObjRef link, rail;
            Result rc = RhinoGet.GetOneObject("Select the link", false, ObjectType.AnyObject, out link);
            if (rc != Result.Success)
                return rc;
            // Clears the selection left by the first pick, so the link is not offered again as a
            // preselected rail.
            doc.Objects.UnselectAll();
            rc = RhinoGet.GetOneObject("Select the rail curve", false, ObjectType.Curve, out rail);
            if (rc != Result.Success)
                return rc;

            var chain = new Chain();
            // The count prompt starts from the default of a fresh Chain and accepts 1 to 1000.
            int elements = chain.Elements;
            rc = RhinoGet.GetInteger("Number of links", true, ref elements, 1, 1000);
            if (rc != Result.Success)
                return rc;

            // All three values must be set before GetGeometry, which reads them.
            chain.ObjectId = link.ObjectId;
            chain.CurveRailId = rail.ObjectId;
            chain.Elements = elements;
            var links = chain.GetGeometry();
            // An empty result means nothing could be built: the command fails and nothing is
            // added.
            if (links.Count == 0)
                return Result.Failure;
            foreach (GeometryBase geometry in links)
                doc.Objects.Add(geometry);
            doc.Views.Redraw();
            return Result.Success;
        }
    }
}
