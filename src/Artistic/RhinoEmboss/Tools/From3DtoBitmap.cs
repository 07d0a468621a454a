/*
 * Turns a 3D mesh into a grayscale height map. Compute lays a grid mesh on the plane across the
 * box's X and Y extent, drops each grid vertex onto the input mesh by ray casting, and flattens
 * heights below zero. UpdateBitmap then shades one pixel per grid vertex by its height within the
 * grid's Z range. As it goes it raises OnChange so a listener can read Progressvalue. Bitmap holds
 * a result only after Compute succeeds.
 */
using System;
using System.Linq;
using Rhino.Geometry;
using System.Drawing;
using Rhino.Geometry.Intersect;

namespace EvroTra.Artistic.RhinoEmboss.Tools
{
    public class From3DtoBitmap
    {
        #region NONPUBLIC MEMBERS

        readonly BoundingBox M_Box;
        readonly Mesh M_InputMesh;
        Bitmap M_Bitmap;
        Mesh M_OutputMesh;
        Plane M_Plane;
        int progressvalue;
        System.Drawing.Size M_Size;
        #endregion //NONPUBLIC MEMBERS

        #region PUBLIC METHODS

        /// <summary>
        /// Only stores its inputs; validation waits until Compute.
        /// </summary>
        public From3DtoBitmap(Plane plane, BoundingBox bbox, Mesh mesh, Size size)
        {
            M_Box = bbox;
            M_InputMesh = mesh;
            M_Size = size;
            M_Plane = plane;
        }

        /// <summary>
        /// Returns false without touching Bitmap when there is no input mesh or either dimension is
        /// under 10 pixels; otherwise it replaces the output mesh and the bitmap.
        /// </summary>
        public bool Compute()
        {
            if (M_InputMesh == null)
                return false;
            if (M_Size.Height < 10 || M_Size.Width < 10)
                return false;

            Mesh planeMesh;
            CreateMeshPlane(M_Plane, M_Box, M_Size, out planeMesh);
            for (int i = 0; i < planeMesh.Vertices.Count; i++)
            {
                Point3d p = new Point3d(planeMesh.Vertices[i]);
                Point3d pp;
                Project2(M_InputMesh, p, out pp);
                double newCoord = pp.Z;
                // Heights below zero are flattened to zero before shading.
                if (newCoord < 0)
                    newCoord = 0;
                planeMesh.Vertices[i] = new Point3f((float)pp.X, (float)pp.Y, (float)newCoord);
            }
            planeMesh.FaceNormals.ComputeFaceNormals();
            M_OutputMesh = planeMesh.DuplicateMesh();
            UpdateBitmap();

            return true;
        }

        #endregion //PUBLIC METHODS

        #region PRIVATE METHODS

        /// <summary>
        /// Casts a ray against the plane normal from the point lifted to the mesh's top Z and
        /// returns the hit point; a miss returns the input point unchanged.
        /// </summary>
        void Project2(Mesh mesh, Point3d p, out Point3d projection)
        {
            Rhino.Geometry.BoundingBox boundingbox = mesh.GetBoundingBox(false);
            Point3d CenterPlaneOrg = new Point3d(p.X, p.Y, boundingbox.Max.Z);
            Ray3d ray = new Ray3d(CenterPlaneOrg, -M_Plane.Normal);

            double val = Intersection.MeshRay(mesh, ray);

            // A ray parameter of -1 marks a miss.
            if (Math.Abs(val - -1) > double.Epsilon)
                projection = ray.PointAt(val);
            else
                projection = p;

            return;
        }

        /// <summary>
        /// One less than the pixel count each way, because the grid takes face counts and so yields
        /// Width by Height vertices, one per pixel.
        /// </summary>
        void CreateMeshPlane(Plane plane, BoundingBox bbox, System.Drawing.Size size, out Mesh mesh)
        {
            int wres = size.Width;
            wres--;
            int hres = size.Height;
            hres--;

            mesh = Mesh.CreateFromPlane(plane,
                new Rhino.Geometry.Interval(bbox.Min.X, bbox.Max.X),
                 new Rhino.Geometry.Interval(bbox.Min.Y, bbox.Max.Y),
                 wres, hres);
        }

        void UpdateBitmap()
        {
            Bitmap MyBitmap = new System.Drawing.Bitmap(M_Size.Height, M_Size.Width);
            Rhino.Geometry.Interval zinterval = FindZInterval(M_OutputMesh);

            int RunningCount = 0;
            progressvalue = 0;
            // Example: 10000 vertices give 101, so OnChange fires after every 102 vertices; with
            // fewer than 99 vertices it fires on each one.
            int ProgressMaxCount = M_OutputMesh.Vertices.Count / 99;
            int ProgressResetCounter = 0;
            
            foreach (Point3f pt in M_OutputMesh.Vertices)
            {
                // Splits the running index into x = index / Width and y = index % Width; with
                // Width 100, index 250 gives x 2 and y 50. The bitmap is created Height pixels
                // wide, so x stays in range.
                int x = 0;
                int y = RunningCount;
                while (y >= M_Size.Width)
                {
                    y -= M_Size.Width;
                    x++;
                }

                // Example: Z 3 in the range 2 to 6 gives 0.25 and gray level 63.
                double rcolvalue = FindZ0020(pt.Z, zinterval);
                int colval = (int)(rcolvalue * 255.0);
                MyBitmap.SetPixel(x, y, Color.FromArgb(colval, colval, colval));
                RunningCount++;
                ProgressResetCounter++;

                if (ProgressResetCounter > ProgressMaxCount)
                {
                    ProgressResetCounter = 0;
                    progressvalue++;
                    if (OnChange != null)
                    {
                        OnChange(this, null);
                    }
                }
            }
            // Rotating swaps the sides, leaving the image Width pixels wide and Height pixels
            // tall.
            MyBitmap.RotateFlip(RotateFlipType.Rotate270FlipNone);

            // Copies into a fresh bitmap and frees the working one.
            M_Bitmap = new Bitmap(MyBitmap);
            MyBitmap.Dispose();
        }

        #region UTILPACK

        /// <summary>
        /// Maps a value linearly into 0 to 1 over the interval and clamps values outside it; a
        /// zero-width interval returns 0 before any division.
        /// </summary>
        double FindZ0020(double val, Interval interval)
        {
            double grayval = val;
            if (val <= interval.Min)
                return 0;
            if (val >= interval.Max)
                return 1.0;

            double diminterv = interval.Max - interval.Min;
            grayval = grayval - interval.Min;
            grayval = grayval / diminterv;

            return grayval;
        }

        /// <summary>
        /// Finds the lowest and highest vertex Z; on a mesh with no vertices the interval keeps its
        /// starting extremes.
        /// </summary>
        Interval FindZInterval(Mesh mesh)
        {
            double minval = double.MaxValue;
            double maxval = double.MinValue;

            foreach (Point3f vert in mesh.Vertices)
            {
                float val = vert.Z;
                if (val < minval)
                    minval = val;
                if (val > maxval)
                    maxval = val;
            }

            return new Interval(minval, maxval);
        }

        #endregion // UTILPACK

        #endregion //PRIVATE METHODS


        #region OTHER

        #region PUBLIC PROPERTIES

        public Bitmap Bitmap
        {
            get
            {
                return M_Bitmap;
            }
            set
            {
                M_Bitmap = value;
            }
        }

        /// <summary>
        /// Counts the progress steps of the last UpdateBitmap, which resets it to zero at its
        /// start.
        /// </summary>
        public int Progressvalue
        {
            get
            {
                return progressvalue;
            }
            set
            {
                progressvalue = value;
            }
        }

        #endregion // PUBLIC PROPERTIES

        #region EVENTS

        /// <summary>
        /// Raised with null event args on each progress step.
        /// </summary>
        public event EventHandler OnChange;

        #endregion // EVENTS
        #endregion // OTHER
    }
}
