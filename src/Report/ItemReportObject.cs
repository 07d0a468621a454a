/*
 * Builds report entries for one Rhino object or for a group, holding a name, bounding-box extents,
 * material, metal flag, a 210 by 200 preview and a weight. Weight is volume times density divided
 * by 1000, summed over the objects for a group. A group entry takes its name and bounding box from
 * the caller instead of measuring them. Geometry that is not a mesh, brep or surface, or whose
 * volume cannot be computed, adds zero weight.
 */
using System;
using System.Collections.Generic;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using EvroTra.Tools;

namespace EvroTra.Report
{
    [Serializable]
    public class ItemReportObject
    {
        public System.Drawing.Bitmap Preview;
        public string Name;
        public string MaterialName;
        public double DimX;
        public double DimY;
        public double DimZ;
        public double Weight;
        public bool IsMetal;

        public static ItemReportObject GenerateItem(RhinoDoc doc, RhinoObject obj, string materialName, double materialDensity, bool metal)
        {
            ItemReportObject item = new ItemReportObject();
            item.Name = obj.Name;
            // Passing true requests an accurate box. Each dimension is the extent along a world
            // axis, in document units.
            BoundingBox bb = obj.Geometry.GetBoundingBox(true);
            item.DimX = bb.Max.X - bb.Min.X;
            item.DimY = bb.Max.Y - bb.Min.Y;
            item.DimZ = bb.Max.Z - bb.Min.Z;
            item.MaterialName = materialName;
            item.IsMetal = metal;
            double weight;

            List<Guid> lg = new List<Guid>();
            lg.Add(obj.Id);
            Tools.Graphical.GetPreview(lg, 210, 200, out item.Preview);

            weight = getWeightFromObject(obj, materialDensity);
            
            item.Weight = weight;
            
            return item;
        }

        public static ItemReportObject GenerateGroupItem(RhinoDoc doc, List<RhinoObject> objects, string materialName, double materialDensity, bool metal, string groupName, BoundingBox bb)
        {
            ItemReportObject item = new ItemReportObject();
            item.Name = groupName;
            // The group's box comes from the caller and is not checked against the objects, so the
            // caller has to pass one that encloses them.
            item.DimX = bb.Max.X - bb.Min.X;
            item.DimY = bb.Max.Y - bb.Min.Y;
            item.DimZ = bb.Max.Z - bb.Min.Z;
            item.MaterialName = materialName;
            item.IsMetal = metal;
            
            List<Guid> lg = new List<Guid>();
            objects.ForEach(o => lg.Add(o.Id));
            Tools.Graphical.GetPreview(lg, 210, 200, out item.Preview);

            // For example, two objects of volume 100 with density 19.3 give 1.93 each, so the
            // group weighs 3.86.
            double weight = 0;
            foreach (RhinoObject obj in objects)
            {
                double singleWeight = getWeightFromObject(obj, materialDensity);
                weight += singleWeight;
            }
                   
            item.Weight = weight;

            return item;
        }

        private static double getWeightFromObject(RhinoObject obj, double materialDensity)
        {
            double weight = 0;

            // Each supported geometry type is measured the same way; a null result from Compute
            // leaves the weight at 0.
            if (obj.Geometry is Mesh)
            {
                Mesh m = obj.Geometry as Mesh;
                VolumeMassProperties mp = VolumeMassProperties.Compute(m);
                if (mp != null)
                {
                    // For example, a volume of 500 with density 10.5 gives 500*10.5/1000 = 5.25.
                    weight = mp.Volume * materialDensity / 1000;
                }
            }
            else if (obj.Geometry is Brep)
            {
                Brep b = obj.Geometry as Brep;
                VolumeMassProperties mp = VolumeMassProperties.Compute(b);
                if (mp != null)
                {
                    weight = mp.Volume * materialDensity / 1000;
                }
            }
            else if (obj.Geometry is Surface)
            {
                Surface s = obj.Geometry as Surface;
                VolumeMassProperties mp = VolumeMassProperties.Compute(s);
                if (mp != null)
                {
                    weight = mp.Volume * materialDensity / 1000;
                }
            }

            return weight;
        }
    }
}
