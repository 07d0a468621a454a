/*
 * Snaps bitmap colours to the nearest palette entry, renders previews of chosen document objects
 * from the active viewport, and makes margin, greyscale, inverted and byte-array versions of
 * bitmaps. Most preview methods follow one pattern: hide the construction grid and axes, hide
 * every object not requested, zoom to what remains, clear the selection, draw the viewport to a
 * bitmap and copy it, then show the hidden objects, put the camera back and turn the grid and axes
 * on. They change the active view and document in place, so each capture must reach its restore
 * steps before the view is used again. The image helpers return new bitmaps and leave their input
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.IO;

using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace EvroTra.Tools
{
    /// <summary>
    /// Class containing auxiliary functions related to graphical / visual parameters control
    /// (for Rhino' API functions dealing with the graphical interface, see the Rhinoceros class) 
    /// </summary>
    public static class Graphical
    {
        #region CODE CONVERSION FUNCTION
        /// <summary>
        /// Returns a copy of bitmap in which every pixel is replaced by the palette colour nearest
        /// to it by squared RGB distance. A null bitmap gives null. colors must be non-null and
        /// non-empty, because an empty palette leaves currentIndex at 0 and the oR lookup throws.
        /// </summary>
        public static Bitmap ReduceImageColors(Bitmap bitmap, Color[] colors)
        {
            if (bitmap == null)
                return null;

            // nColors and oColors refer to the same array, so the matched values and the written
            // values always come from the same palette entry.
            Color[] nColors = colors;
            Color[] oColors = colors;

            // The match channels are held as int so that pixel-minus-palette differences can be
            // negative and are squared without byte wraparound. The oR, oG and oB bytes are the
            // values SetPixel writes.
            int[] nR = new int[nColors.Length];
            int[] nG = new int[nColors.Length];
            int[] nB = new int[nColors.Length];
            byte[] oR = new byte[nColors.Length];
            byte[] oG = new byte[nColors.Length];
            byte[] oB = new byte[nColors.Length];

            for (int c = 0; c <= nColors.Length - 1; c++)
            {
                nR[c] = nColors[c].R;
                nG[c] = nColors[c].G;
                nB[c] = nColors[c].B;
                oR[c] = oColors[c].R;
                oG[c] = oColors[c].G;
                oB[c] = oColors[c].B;
            }

            // Working on a copy leaves the caller's bitmap unchanged. All pixel reads and writes
            // happen between LockBitmap and UnlockBitmap on the Bitmap32 that wraps the copy.
            Bitmap newBitmap = new Bitmap(bitmap);
            Bitmap32 bmp32 = new Bitmap32(newBitmap);
            bmp32.LockBitmap();
            for (int y = 0; y <= newBitmap.Height - 1; y++)
            {
                for (int x = 0; x <= newBitmap.Width - 1; x++)
                {
                    byte pR, pG, pB, pA;
                    bmp32.GetPixel(x, y, out pR, out pG, out pB, out pA);
                    int currentIndex = 0;
                    // Starting at Int32.MaxValue means the first palette entry always wins the
                    // first comparison. The strict less-than keeps the earliest entry when two
                    // distances tie.
                    int currentDistance = Int32.MaxValue;
                    for (int c = 0; c <= colors.Length - 1; c++)
                    {
                        // Example: pixel (200,10,10) against red (255,0,0) gives 55²+10²+10² =
                        // 3225, and against black it gives 40000+100+100 = 40200, so red is
                        // chosen. The largest possible value, 3×255² = 195075, fits easily in int.
                        int distance = (pR - nR[c]) * (pR - nR[c]) + (pG - nG[c]) * (pG - nG[c]) + (pB - nB[c]) * (pB - nB[c]);
                        if (distance < currentDistance)
                        {
                            currentDistance = distance;
                            currentIndex = c;
                        }
                    }
                    // Alpha is written as 255 whatever the source alpha was, so transparent pixels
                    // come out opaque.
                    bmp32.SetPixel(x, y, oR[currentIndex], oG[currentIndex], oB[currentIndex], 255);
                }
            }
            bmp32.UnlockBitmap();
            return newBitmap;
        }
        #endregion

        #region PREVIEW FUNCTIONS

        /// <summary>
        /// Gets a bitmap preview of the selected objects
        /// </summary>
        public static bool GetPreview(List<Guid> objectIDs, int w, int h, out System.Drawing.Bitmap preview)
        {
            // Renders only the listed objects, zoomed to their extents, into a w by h bitmap.
            // Returns true when a bitmap was produced. The grid and axes are hidden for the
            // capture and switched on again at the end.
            RhinoDoc.ActiveDoc.Views.ActiveView.ActiveViewport.ConstructionGridVisible = false;
            RhinoDoc.ActiveDoc.Views.ActiveView.ActiveViewport.ConstructionAxesVisible = false;

            //Save current camera location, unselect all, and hide all objects except the selected one
            Rhino.DocObjects.ObjectEnumeratorSettings oes = new ObjectEnumeratorSettings();
            // Only visible objects are enumerated, so hiddenList holds just the objects this call
            // hides. Restoring it therefore does not reveal objects that were hidden beforehand.
            oes.VisibleFilter = true;
            List<Guid> hiddenList = new List<Guid>();
            foreach (Rhino.DocObjects.RhinoObject rhObj in Rhino.RhinoDoc.ActiveDoc.Objects.GetObjectList(oes))
            {
                if (!objectIDs.Contains(rhObj.Id))
                {
                    hiddenList.Add(rhObj.Id);
                    RhinoDoc.ActiveDoc.Objects.Hide(rhObj.Id, true);
                }
                else
                {
                    RhinoDoc.ActiveDoc.Objects.Show(rhObj.Id, true);
                }
            }
            Rhino.Display.RhinoViewport viewport = RhinoDoc.ActiveDoc.Views.ActiveView.ActiveViewport;
            // The camera location is saved before zooming so that it can be written back after the
            // capture.
            Point3d origin = viewport.CameraLocation;

            //Zoom to the selected objects
            RhinoDoc.ActiveDoc.Views.ActiveView.ActiveViewport.ZoomExtents();
            RhinoDoc.ActiveDoc.Objects.UnselectAll();
            // The other objects were hidden first, so the preceding ZoomExtents fits only the
            // listed objects. The drawn image is copied into a new Bitmap for preview.
            System.Drawing.Bitmap prev = Rhino.Display.DisplayPipeline.DrawToBitmap(RhinoDoc.ActiveDoc.Views.ActiveView.ActiveViewport, w, h);

            if (prev != null)
                preview = new Bitmap(prev);
            else
                preview = null;

            //Restore the hidden objects to their original state and restore the camera location
            foreach (Guid guid in hiddenList)
            {
                RhinoDoc.ActiveDoc.Objects.Show(guid, true);
            }

            RhinoDoc.ActiveDoc.Views.ActiveView.ActiveViewport.ConstructionGridVisible = true;
            RhinoDoc.ActiveDoc.Views.ActiveView.ActiveViewport.ConstructionAxesVisible = true;
            Rhino.Display.RhinoView realView = RhinoDoc.ActiveDoc.Views.ActiveView;
            Rhino.Display.RhinoViewport curViewport = realView.ActiveViewport;
            Rhino.Display.RhinoViewport vp = new Rhino.Display.RhinoViewport(viewport);
            // The camera location saved before the zoom is written back last, after the hidden
            // objects are shown again.
            viewport.SetCameraLocation(origin, true);

            if (preview == null)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Gets a bitmap preview of the selected objects
        /// </summary>
        public static void GetPreview(RhinoDoc doc,  int w, int h, out System.Drawing.Bitmap preview)
        {
            // Captures the active view of doc at w by h without hiding any objects. If anything
            // throws, the exception is logged and preview stays null. This includes a null result
            // from DrawToBitmap, which makes the Bitmap copy throw.
            preview = null;
            try
            {
                doc.Views.ActiveView.ActiveViewport.ConstructionGridVisible = false;
                doc.Views.ActiveView.ActiveViewport.ConstructionAxesVisible = false;

                Rhino.Display.RhinoViewport viewport = doc.Views.ActiveView.ActiveViewport;
                // The camera direction, location and target are read before ZoomExtentsSelected
                // and are written back right after it, each with false as the second argument.
                Rhino.Geometry.Vector3d origin1 = doc.Views.ActiveView.ActiveViewport.CameraDirection;
                Point3d origin2 = doc.Views.ActiveView.ActiveViewport.CameraLocation;
                Point3d origin3 = doc.Views.ActiveView.ActiveViewport.CameraTarget;



                //Zoom to the selected objects
                bool zoom_result = viewport.ZoomExtentsSelected();
                doc.Views.ActiveView.ActiveViewport.SetCameraDirection(origin1, false);
                doc.Views.ActiveView.ActiveViewport.SetCameraLocation(origin2, false);
                doc.Views.ActiveView.ActiveViewport.SetCameraTarget(origin3, false);

                int deselectedCount = doc.Objects.UnselectAll();
                System.Drawing.Bitmap prev = Rhino.Display.DisplayPipeline.DrawToBitmap(doc.Views.ActiveView.ActiveViewport, w, h);
                preview = new Bitmap(prev);

                doc.Views.ActiveView.ActiveViewport.ConstructionGridVisible = true;
                doc.Views.ActiveView.ActiveViewport.ConstructionAxesVisible = true;
            }
            catch (Exception e)
            {
                if (doc != null && doc.Views.ActiveView != null)
                {
                    doc.Views.ActiveView.ActiveViewport.ConstructionGridVisible = true;
                    doc.Views.ActiveView.ActiveViewport.ConstructionAxesVisible = true;
                }
                // The declaring type name, the current method signature and the exception are
                // passed to Kernel.Log. Nothing is logged if the type is null.
                Type t = MethodInfo.GetCurrentMethod().DeclaringType;
                if (t != null)
                    Kernel.Log(t.ToString(), MethodInfo.GetCurrentMethod().ToString(),  e);
            }
        }

        /// <summary>
        /// Gets a bitmap preview of the specified object
        /// </summary>
        public static bool GetPreview(RhinoDoc doc, Guid objectID, int w, int h, out System.Drawing.Bitmap preview)
        {
            // Wraps the single ID in a list and calls the list overload, so the return value and
            // restore behaviour are the same.
            List<Guid> list = new List<Guid>();
            list.Add(objectID);
            return GetPreview(doc, list, w, h, out preview);
        }

        /// <summary>
        /// Gets a bitmap preview of the specified objects
        /// </summary>
        public static bool GetPreview(RhinoDoc doc, List<Guid> objectIDs, int w, int h, out System.Drawing.Bitmap preview)
        {
            // Hides everything except objectIDs, zooms to their padded combined bounding box, and
            // draws a w by h bitmap. Returns true when preview was filled. preview is set to null
            // first, so every false return leaves it null.
            preview = null;

            RhinoDoc.ActiveDoc.Views.ActiveView.ActiveViewport.ConstructionGridVisible = false;
            RhinoDoc.ActiveDoc.Views.ActiveView.ActiveViewport.ConstructionAxesVisible = false;

            //Save current camera location and hide all objects except the selected ones
            Rhino.Geometry.Point3d camLocation = RhinoDoc.ActiveDoc.Views.ActiveView.ActiveViewport.CameraLocation;
            Rhino.Geometry.Point3d camTarget = RhinoDoc.ActiveDoc.Views.ActiveView.ActiveViewport.CameraTarget;
            Rhino.Geometry.Vector3d camUpVector = RhinoDoc.ActiveDoc.Views.ActiveView.ActiveViewport.CameraUp;
            // The frustum box is kept so that parallel views can be re-zoomed afterwards. The
            // location, target and up vector restore perspective views.
            Rhino.Geometry.BoundingBox currentViewBox = doc.Views.ActiveView.ActiveViewport.GetFrustumBoundingBox();

            // A null or empty list returns false before any object is hidden.
            if (objectIDs == null || objectIDs.Count == 0)
            {
                RhinoDoc.ActiveDoc.Views.ActiveView.ActiveViewport.ConstructionGridVisible = true;
                RhinoDoc.ActiveDoc.Views.ActiveView.ActiveViewport.ConstructionAxesVisible = true;
                return false;
            }

            List<Guid> hiddenList = new List<Guid>();
            // Every object in the table is checked, not only visible ones. Other objects that are
            // not already hidden go into hiddenList and are shown again at the end.
            foreach (Rhino.DocObjects.RhinoObject rhObj in Rhino.RhinoDoc.ActiveDoc.Objects)
            {
                if (!objectIDs.Contains(rhObj.Id) && rhObj.IsHidden)
                    continue;
                if (!objectIDs.Contains(rhObj.Id))
                {
                    hiddenList.Add(rhObj.Id);
                    RhinoDoc.ActiveDoc.Objects.Hide(rhObj.Id, true);
                }
                else
                {
                    RhinoDoc.ActiveDoc.Objects.Show(rhObj.Id, true);
                }
            }

            // Each found object's box grows on each side by 5% of its size along that axis before
            // it joins the union. IDs that Find cannot resolve are skipped. Example: an X extent
            // from 0 to 20 gives inflateX 1 and becomes -1 to 21. Starting from Unset, the first
            // union takes that object's box as it is.
            BoundingBox bBox = BoundingBox.Unset;
            foreach(Guid id in objectIDs)
            {
                Rhino.DocObjects.RhinoObject rhObj = Rhino.RhinoDoc.ActiveDoc.Objects.Find(id);
                if (rhObj != null)
                {
                    BoundingBox objBB = rhObj.Geometry.GetBoundingBox(true);
                    double inflateX = (objBB.Max.X - objBB.Min.X) * 0.05;
                    double inflateY = (objBB.Max.Y - objBB.Min.Y) * 0.05;
                    double inflateZ = (objBB.Max.Z - objBB.Min.Z) * 0.05;
                    objBB.Inflate(inflateX, inflateY, inflateZ);
                    bBox.Union(objBB);
                }
            }

            // Zooming to bBox frames all the listed objects with that padding around them.
            Rhino.RhinoDoc.ActiveDoc.Views.ActiveView.ActiveViewport.ZoomBoundingBox(bBox);

            //If the viewport cannot be drawn to a bitmap, there is no preview; the view is restored all the same
            System.Drawing.Bitmap prev = null;
            try
            {
                prev = Rhino.Display.DisplayPipeline.DrawToBitmap(doc.Views.ActiveView.ActiveViewport, w, h);
            }
            catch (Exception e)
            {
                // If drawing throws, the hidden objects are shown again before the method returns
                // false.
                foreach (Guid guid in hiddenList)
                {
                    RhinoDoc.ActiveDoc.Objects.Show(guid, true);
                }
                return false;
            }

            if (prev != null)
                preview = new Bitmap(prev);

            //Restore the hidden objects to their original state and restore the camera location
            foreach (Guid guid in hiddenList)
            {
                RhinoDoc.ActiveDoc.Objects.Show(guid, true);
            }
            // Restore camera and cannot use Rhino.RhinoDoc.ActiveDoc.Views.ActiveView.ActiveViewport.ZoomExtents(); because Invalidate error
            if (Rhino.RhinoDoc.ActiveDoc.Views.ActiveView.ActiveViewport.IsParallelProjection)
            {
                // Parallel views are reset by zooming to the frustum box saved at the start.
                // Perspective views get their saved location, target and up vector back.
                Rhino.RhinoDoc.ActiveDoc.Views.ActiveView.ActiveViewport.ZoomBoundingBox(currentViewBox);
            }
            else
            {
                Rhino.RhinoDoc.ActiveDoc.Views.ActiveView.ActiveViewport.SetCameraLocation(camLocation, false);
                Rhino.RhinoDoc.ActiveDoc.Views.ActiveView.ActiveViewport.SetCameraTarget(camTarget, false);
                Rhino.RhinoDoc.ActiveDoc.Views.ActiveView.ActiveViewport.CameraUp = camUpVector;
            }

            doc.Views.ActiveView.ActiveViewport.ConstructionGridVisible = true;
            doc.Views.ActiveView.ActiveViewport.ConstructionAxesVisible = true;
            
            return preview != null;
        }
        #endregion

        #region IMAGE FUNCTIONS
        /// <summary>
        /// Returns a new bitmap that is larger by margin on every side. The original is drawn at
        /// (margin, margin), the margin area stays transparent, and a one-pixel outline in
        /// borderColor surrounds the image. Example: 100×50 with margin 10 gives 120×70 with the
        /// outline rectangle at (10,10,100,50). GDI+ draws its right and bottom lines at x 110 and
        /// y 60, just inside the margin. A margin negative enough to make a size zero or less makes
        /// the Bitmap constructor throw; the error is logged and null is returned.
        /// </summary>
        public static Bitmap AddMarginToBitmap(Bitmap original, int margin, Color borderColor)
        {
            try
            {
                if (original == null)
                    return null;

                Bitmap newImage = new Bitmap(original.Width + margin * 2, original.Height + margin * 2);

                Graphics g = Graphics.FromImage(newImage);
                g.DrawImage(original, margin, margin);

                //Draw a border rectangle around the image
                using (Pen pen = new Pen(borderColor))
                    g.DrawRectangle(pen, new Rectangle(margin, margin, original.Width, original.Height));
                g.Dispose();

                return newImage;
            }
            catch (Exception e)
            {
                Type t = MethodInfo.GetCurrentMethod().DeclaringType;
                if (t != null)
                    Kernel.Log(t.ToString(), MethodInfo.GetCurrentMethod().ToString(), e);
                return null;
            }
            
        }

        /// <summary>
        /// Decodes bytes in any format that Image.FromStream supports. Null gives null.
        /// Image.FromStream requires its stream to stay open for the life of the image, so ms is
        /// not disposed here.
        /// </summary>
        public static Bitmap ToBitmap(byte[] bytes)
        {
            if (bytes == null)
                return null;

            MemoryStream ms = new MemoryStream(bytes);
            System.Drawing.Bitmap bitmap = (System.Drawing.Bitmap)Image.FromStream(ms);

            bitmap.Save(new MemoryStream(), ImageFormat.Bmp);

            return bitmap;
        }

        /// <summary>
        /// Returns the bitmap encoded as BMP bytes, or null for a null bitmap. ToBitmap can read
        /// this output back.
        /// </summary>
        public static Byte[] ToByteArray(Bitmap bitmap)
        {
            Byte[] bytes = null;
            MemoryStream ms = new MemoryStream();

            if (bitmap != null)
            {
                bitmap.Save(ms, ImageFormat.Bmp);
                bytes = ms.ToArray();
            }
            return bytes;
        }

        /// <summary>
        /// Draws original through a colour matrix into a new bitmap of the same size. original must
        /// be non-null.
        /// </summary>
        public static Bitmap GrayScale(Bitmap original, bool invertColors = false)
        {
            Bitmap newBitmap = new Bitmap(original.Width, original.Height);
            Graphics g = Graphics.FromImage(newBitmap);
            // Each row weights one input (R, G, B, A, then a constant) and each column gives one
            // output channel. Every colour channel becomes 0.3R + 0.59G + 0.11B, so pure red at
            // 255 gives about 76 in all three, and alpha passes through unchanged.
            ColorMatrix colorMatrix = new ColorMatrix(new float[][]{
            new float[]{.3f, .3f, .3f, 0, 0},
            new float[]{.59f, .59f, .59f, 0, 0},
            new float[]{.11f, .11f, .11f, 0, 0},
            new float[]{0, 0, 0, 1, 0},
            new float[]{0, 0, 0, 0, 1}});

            // The negated diagonal plus the constant row of ones turns each normalised colour
            // channel into 1 minus its value, so 51 becomes 204. Alpha is unchanged.
            ColorMatrix invertColorsMatrix = new ColorMatrix(new float[][]{
            new float[]{-1, 0, 0, 0, 0},
            new float[]{0, -1, 0, 0, 0},
            new float[]{0, 0, -1, 0, 0},
            new float[]{0, 0, 0, 1, 0},
            new float[]{1, 1, 1, 0, 1}});

            ImageAttributes attributes = new ImageAttributes();
            attributes.SetColorMatrix(colorMatrix);

            if (invertColors)
                attributes.SetColorMatrix(MultiplyColorMatrices(colorMatrix, invertColorsMatrix));

            g.DrawImage(original, new Rectangle(0, 0, newBitmap.Width, newBitmap.Height),
                        0, 0, newBitmap.Width, newBitmap.Height, GraphicsUnit.Pixel, attributes);

            // Disposing the Graphics after drawing releases it, and newBitmap remains usable.
            g.Dispose();

            return newBitmap;
        }

        /// <summary>
        /// Draws original through the inversion matrix alone into a new bitmap of the same size.
        /// original must be non-null.
        /// </summary>
        public static Bitmap InvertColors(Bitmap original)
        {
            Bitmap newBitmap = new Bitmap(original.Width, original.Height);
            Graphics g = Graphics.FromImage(newBitmap);

            ColorMatrix invertColorsMatrix = new ColorMatrix(new float[][]{
            new float[]{-1, 0, 0, 0, 0},
            new float[]{0, -1, 0, 0, 0},
            new float[]{0, 0, -1, 0, 0},
            new float[]{0, 0, 0, 1, 0},
            new float[]{1, 1, 1, 0, 1}});

            ImageAttributes attributes = new ImageAttributes();
            attributes.SetColorMatrix(invertColorsMatrix);

            g.DrawImage(original, new Rectangle(0, 0, newBitmap.Width, newBitmap.Height),
                        0, 0, newBitmap.Width, newBitmap.Height, GraphicsUnit.Pixel, attributes);

            g.Dispose();

            return newBitmap;
        }

        private static ColorMatrix MultiplyColorMatrices(ColorMatrix a, ColorMatrix b)
        {
            ColorMatrix product = new ColorMatrix();
            for (int i = 0; i < 5; i++)
                for (int j = 0; j < 5; j++)
                {
                    float sum = 0;
                    for (int k = 0; k < 5; k++)
                        sum += a[i, k] * b[k, j];
                    product[i, j] = sum;
                }
            return product;
        }
            #endregion
    }
}
