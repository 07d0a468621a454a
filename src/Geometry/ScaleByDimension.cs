namespace EvroTra.Geometry
{
    #region using

    using System;

    using Rhino;
    using Rhino.Geometry;

    #endregion

    /// <summary>
    /// This class uses a Geometric object from the model space as a "ruler" for scaling another object.
    /// </summary>
    public class ScaleByDimension
    {
        #region private member variables

        /// <summary>
        /// The m_original x scale dimension of the object we are using as our scaling ruler
        /// </summary>
        private double m_originalX;

        /// <summary>
        /// The m_original Y scale dimension of the object we are using as our scaling ruler
        /// </summary>
        private double m_originalY;

        /// <summary>
        /// The m_original Z scale dimension of the object we are using as our scaling ruler
        /// </summary>
        private double m_originalZ;

        /// <summary>
        /// The transformation to scale the target geometry by.
        /// </summary>
        private double m_x;

        /// <summary>
        /// The transformation to scale the target geometry by.
        /// </summary>
        private double m_y;

        /// <summary>
        /// The transformation to scale the target geometry by.
        /// </summary>
        private double m_z;

        /// <summary>
        /// The plane that we are using to determine our scaling factors from.
        /// </summary>
        private Plane m_plane;

        /// <summary>
        /// The GUID to the object who's dimensions we are using as a scaling ruler
        /// </summary>
        private Guid m_objectToScaleID;

        /// <summary>
        /// The transformation that will scale the target geometry
        /// </summary>
        private Transform m_transform;
        #endregion

        #region constructors
        /// <summary>
        /// For this constructor, we pass in the reference object that will serve as
        /// the ruler for scaling.
        /// Once the X, Y or Z property is set, the transform needed for scaling
        /// will be made.  Retrieve the transformation via the Transform property.
        /// Then use the Transform object to apply a transform to the
        /// object you wish to have scaled.
        /// </summary>
        /// <param name="objectToScale">GUID of the object we will be using to scale</param>
        public ScaleByDimension(Guid objectToScale)
        {
            m_objectToScaleID = objectToScale;
            calculateOriginalScaleDimensions();
            this.m_x = this.m_originalX;
            this.m_y = this.m_originalY;
            this.m_z = this.m_originalZ;
        }
       
        #endregion

        #region properties
        /// <summary>
        /// Read only property that gets the original X scale dimension from the selected object.
        /// </summary>
        public double OriginalX
        {
            get { return this.m_originalX; }
        }

        /// <summary>
        /// Read only property that gets the original Y scale dimension from the selected object.
        /// </summary>
        public double OriginalY
        {
            get { return this.m_originalY; }
        }

        /// <summary>
        /// Read only property that gets the original Z scale dimension from the selected object.
        /// </summary>
        public double OriginalZ
        {
            get { return this.m_originalZ; }
        }
        /// <summary>
        /// Read/Write property that gets or sets the X scale dimension we wish to scale the target geometry by.
        /// </summary>
        public double X
        {
            get { return this.m_x; }
            set
            {
                this.m_x = value;
                this.generateScaleTransform();
            }
        }
        /// <summary>
        /// Read/Write property that gets or sets the Y scale dimension we wish to scale the target geometry by.
        /// </summary>
        public double Y
        {
            get { return this.m_y; }
            set
            {
                this.m_y = value;
                this.generateScaleTransform();
            }
        }
        /// <summary>
        /// Read/Write property that gets or sets the Z scale dimension we wish to scale the target geometry by.
        /// </summary>
        public double Z
        {
            get { return this.m_z; }
            set
            {
                this.m_z = value;
                this.generateScaleTransform();
            }
        }

        /// <summary>
        /// Read only property that gets the transformation to use for scaling the target geometry.
        /// </summary>
        public Transform Transform
        {
            get { return this.m_transform; }
        }

        /// <summary>
        /// Read/write property that gets or sets the object ID for the geometry we wish to use as a scaling ruler.
        /// </summary>
        public System.Guid ID
        {
            get { return this.m_objectToScaleID; }
            set
            {
                this.m_objectToScaleID = value;
                this.calculateOriginalScaleDimensions();
                this.generateScaleTransform();
            }
        }
        #endregion

        #region general methods
        /// <summary>
        /// Replaces the Transformation member variable with a new Scale transform that
        /// will scale by the X,Y and Z distances given
        /// </summary>
        private void generateScaleTransform()
        {
            // We can't use a zero reference scale, as this would mean that we cannot
            // find a ratio to scale by
            // When the reference scale is zero, we simply use a scale factor of 1.
            double x = this.m_x / this.m_originalX;
            if (this.m_originalX == 0)
                x = 1;
            double y = this.m_y / this.m_originalY;
            if (this.m_originalY == 0)
                y = 1;
            double z = this.m_z / this.m_originalZ;
            if (this.m_originalZ == 0)
                z = 1;
            this.m_transform = Rhino.Geometry.Transform.Scale(m_plane, x, y, z);
        }
        /// <summary>
        /// Calculates the X,Y and Z dimensions of the object,
        /// also calculates the bounding box and sets the plane for the transform to the 
        /// center of the bounding box.
        /// so that the scaling is relative to geometrys center
        /// </summary>
        private void calculateOriginalScaleDimensions()
        {
            Rhino.DocObjects.RhinoObject ro = RhinoDoc.ActiveDoc.Objects.Find(m_objectToScaleID);
            if (ro == null)
            {
                return;
            }
            Rhino.Geometry.GeometryBase gb = ro.Geometry;
            Rhino.Geometry.BoundingBox bb = gb.GetBoundingBox(true);

            m_originalX = Math.Abs(bb.Max.X - bb.Min.X );
            m_originalY = Math.Abs(bb.Max.Y - bb.Min.Y );
            m_originalZ = Math.Abs(bb.Max.Z - bb.Min.Z );
            this.m_plane = Plane.WorldXY;
            this.m_plane.Origin = bb.Center;
        }
        #endregion
    }
}
