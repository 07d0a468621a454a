/*
 * Estimates a weight for a set of geometry by adding up the area of each surface, extrusion, brep
 * or mesh, then multiplying by thickness and the material's density and dividing by 1000. Objects
 * of any other type add no area.
 */
using System.Collections.Generic;
using EvroTra.Materials;
using Rhino.Geometry;
using Rhino.ApplicationSettings;
using Rhino.DocObjects;
using Rhino.PlugIns;
using Rhino;
using System.Windows.Forms;
using System.Collections;
using Rhino.Commands;
using Rhino.Display;
using System.Runtime;
using System.Security;

namespace EvroTra.Geometry
{
public static class WeigthByArea
{
  public static double ComputeWeightByArea(IEnumerable<GeometryBase> objs,
    EvsaVanMaterial material, double thickness)
  {
    // Stays zero for an empty sequence, so the result is then zero.
    double totalArea = 0;
   
    foreach (var go in objs)
    {        
        //get the object area

        switch (go.ObjectType)
        {
          case ObjectType.Surface:
            var surf = go as Surface;
            if (surf != null)
            {
              var props = Rhino.Geometry.AreaMassProperties.Compute(surf);
              totalArea += props.Area;
            }
            break;
          case ObjectType.Extrusion:
            var ext = go as Extrusion;
            // Extrusions are turned into a brep so their area comes from the same brep area call.
            if (ext != null)
              totalArea += ext.ToBrep().GetArea();
            break;
          case ObjectType.Brep:
            var brep = go as Brep;
            if (brep != null)
              totalArea += brep.GetArea();
            break;
          case ObjectType.Mesh:
            var mesh = go as Mesh;
            if (mesh != null)
            {
              var props = Rhino.Geometry.AreaMassProperties.Compute(mesh);
              totalArea += props.Area;
            }
            break;
        }
    }
    // For example, area 2, thickness 5 and density 800 give 2 * 5 * 800 / 1000 = 8.
    return (totalArea* thickness * material.Density) / 1000.0;
  }
}
}
