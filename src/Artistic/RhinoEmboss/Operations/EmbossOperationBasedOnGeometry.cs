/*
 * Holds the settings of an emboss operation whose input is a list of document objects identified
 * by Guid, and merges those objects into one mesh. The constructor fills in defaults and takes the
 * first brush from the kernel's brush library when the library has one. GetGeometryMesh looks up
 * each Guid in the active document, meshes breps and surfaces, and appends meshes as they are.
 * Duplicate builds a new instance through the constructor and then copies the shared settings onto
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.UI;
using EvroTra.Artistic;
using EvroTra.Artistic.RhinoEmboss;
using EvroTra.Artistic.RhinoEmboss.Brushes;
using Rhino.Input.Custom;
using Rhino.Display;

namespace EvroTra.Artistic.RhinoEmboss.Operations
{
    [Serializable()]
    public class EmbossOperationBasedOnGeometry : EmbossOperation
    {
        private Brush _brush;
        private double _offset;
        private bool _upSide;
        /// <summary>
        /// Guids of document objects read by GetGeometryMesh; entries no longer found in the
        /// document are skipped there.
        /// </summary>
        private List<Guid> _geometry;

        public EmbossOperationBasedOnGeometry()
        {
            Enable = true;
            Color = System.Drawing.Color.FromArgb(214, 224, 236);
            CurvesID = new List<Guid>();           
            _offset = 5;
            MinEdgeSize = 0.5;            
            Height = 1.0;
            NeedToBeCalculate = true;
            SharpBorder = true;
            UpSide = true;
            this.DeleteInsideNestedCurves = true;
            _geometry = new List<Guid>();
            // With an empty library _brush stays null, and the count check keeps Brushes[0] from
            // being read out of range.
            if (Kernel.LibraryBrushes.Brushes.Count == 0) return;
                if (Kernel.LibraryBrushes.Brushes[0] != null)
                {
                    _brush = Kernel.LibraryBrushes.Brushes[0];
                }
           
        }

        public List<Guid> Geometry
        {
            get { return _geometry; }
            set { _geometry = value; }
        }

        public bool UpSide
        {
            get { return _upSide; }
            set { _upSide = value; }
        }

        public double Offset
        {
            get { return _offset; }
            set { _offset = value; }
        }

        public Brush Brush
        {
            get
            {
                return _brush;
            }
            set
            {
                _brush = value;
                // Every assignment raises OnChangeBrush with null args, even when the same brush
                // is set again.
                if (OnChangeBrush != null) OnChangeBrush(this, null);
            }
        }

        public event EventHandler OnChangeBrush;

        public Mesh GetGeometryMesh()
        {
            // The result starts empty and stays empty when no Guid resolves to a brep, surface or
            // mesh; any other geometry type is ignored.
            Mesh mesh = new Mesh();            
            foreach (Guid element in Geometry)
            {
                    
                RhinoObject o = RhinoDoc.ActiveDoc.Objects.Find(element);                
                if (o == null) continue;                
                var geometry = o.Geometry;
                if (geometry is Brep)
                {
                    MeshingParameters a = new MeshingParameters();
                    // Breps are meshed with at least 100 grid cells and with edges between the
                    // model tolerance and 1 unit.
                    a.GridMinCount = 100;
                    a.MinimumEdgeLength = RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
                    a.MaximumEdgeLength = 1;
                    var m = a;
                    Mesh[] m2 = Mesh.CreateFromBrep(geometry as Brep, m);
                    if (m2 != null && m2.Length >= 1)
                    {
                        foreach (Mesh mD in m2)
                        {
                            mesh.Append(mD);
                        }
                    }
                }
                else if (geometry is Surface)
                {
                    // Surfaces are wrapped in a brep and meshed with default parameters, not with
                    // the ones used for breps.
                    Brep brep = Brep.CreateFromSurface(geometry as Surface);
                    Mesh[] srfmesh = Mesh.CreateFromBrep(brep);
                    if (srfmesh != null && srfmesh.Length >= 1)
                    {
                        foreach (Mesh mD in srfmesh)
                        {
                            mesh.Append(mD);
                        }
                    }

                }
                else if (geometry is Mesh)
                {
                    mesh.Append(geometry as Mesh);
                }

            }
            return mesh;
        }
        







        public override EmbossOperation Duplicate()
        {
            // The copy starts from the constructor, so any field not assigned below keeps its
            // constructor default.
            EmbossOperationBasedOnGeometry newOperation = new EmbossOperationBasedOnGeometry();
            newOperation.SharpBorder = this.SharpBorder;
            newOperation.Color = this.Color;
            newOperation.Enable = this.Enable;
            newOperation.Height = this.Height;
            // Setting Brush raises the copy's OnChangeBrush, which has no subscribers yet.
            newOperation.Brush = _brush;
            newOperation.CurvesID = new List<Guid>(this.CurvesID);
            newOperation.MinEdgeSize = this.MinEdgeSize;
            newOperation.Offset = this._offset;
            newOperation.UpSide = this._upSide;
            newOperation.Geometry = new List<Guid>(this._geometry);
            newOperation.MeshOperation = this.MeshOperation;
            newOperation.NeedToBeCalculate = this.NeedToBeCalculate;
            newOperation.Position = Position;            
            return newOperation as EmbossOperation;
        }

    }
}
