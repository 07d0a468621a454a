/*
 * Shows a clickable bitmap in Rhino viewports, pinned to a 3D point and shifted by a fixed pixel
 * offset. Turning it on hooks the display pipeline's overlay drawing and the mouse callback. Mouse
 * moves test the cursor against the shifted spot and set a shared hover flag. The overlay draws
 * the hover bitmap when that flag is set, and a mouse down raises OnClick only while it is set.
 */
using System;
using System.Drawing;
using Rhino;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Display;
using Rhino.UI;

namespace EvroTra.Gumballs
{
    public class GumballPickButton : MouseCallback
    {
        Point3d mainPoint;
        DisplayBitmap onBitmap;
        DisplayBitmap overBitmap;
        int deltaX;
        int deltaY;
        bool enable;
        public event EventHandler OnClick;

        public GumballPickButton(Point3d basePoint, Bitmap bitmap, Bitmap bitmapOver, int deltaPixelX, int deltaPixelY)
        {
            this.Point3D = basePoint;
            onBitmap = new DisplayBitmap(bitmap);
            overBitmap = new DisplayBitmap(bitmapOver);
            deltaX = deltaPixelX;
            deltaY = deltaPixelY;

        }
        public bool EnableGumball
        {
            get
            {
                return enable;
            }
            set
            {
                enable = value;
                // Enabled switches the mouse callback, so mouse events stop arriving when the
                // button is off.
                this.Enabled = enable;
                // Removing the handler before the conditional add keeps at most one overlay
                // handler attached, even if true is set twice.
                DisplayPipeline.DrawOverlay -= new EventHandler<DrawEventArgs>(DrawOverlay);
                if (enable)
                    DisplayPipeline.DrawOverlay += new EventHandler<DrawEventArgs>(DrawOverlay);
            }

        }

        public Point3d Point3D
        {
            get { return mainPoint; }
            set { mainPoint = value; }
        }
        void DrawOverlay(object sender, DrawEventArgs e)
        {
            Point2d clientPoint = e.Viewport.WorldToClient(Point3D);


            clientCursor = new Point2d(clientPoint.X + deltaX, clientPoint.Y + deltaY);
            if (canClick)
                e.Display.DrawSprite(overBitmap, clientCursor, 30);
            else
                e.Display.DrawSprite(onBitmap, clientCursor, 30);
            double scale;
            // sizeX changes only when the scale is found and is above the tiny threshold, so the
            // division never uses a near-zero scale.
            if (e.Viewport.GetWorldToScreenScale(Point3D, out scale))
            {
                if (scale > 0.00000001490116119385)
                {
                    sizeX = 10 / scale;
                }
            }
        }

        Point2d clientCursor;
        double sizeX;
        bool canClick;
        protected override void OnMouseDown(MouseCallbackEventArgs e)
        {
            if (canClick)
            {
                if (OnClick != null)
                {
                    // The handler receives null event args.
                    OnClick(this, null);
                }
            }

            base.OnMouseDown(e);
        }
        protected override void OnMouseMove(MouseCallbackEventArgs e)
        {
            bool redraw = false;
            var gaze = e.ViewportPoint;
            Line cursorLine;
            bool gotLine = e.View.ActiveViewport.GetFrustumLine(gaze.X, gaze.Y, out cursorLine);
            cursorLine.ClosestPoint(Point3D, false);

            Point2d cursorPoint = new Point2d(gaze.X, gaze.Y);

            Point2d clientPoint = e.View.ActiveViewport.WorldToClient(Point3D);
            // For example, a point projected to client (100,50) with offsets (20,-10) puts the
            // sprite at (120,40), so a cursor at (125,40) is 5 pixels away and counts as hovering.
            double disToRect = cursorPoint.DistanceTo(new Point2d(clientPoint.X + deltaX, clientPoint.Y + deltaY));

            if (disToRect < 8)
            {
                if (!canClick) redraw = true;
                canClick = true;

            }
            else
            {
                if (canClick) redraw = true;
                canClick = false;
            }

            // The view redraws only when the hover state flips, which swaps the bitmap in
            // DrawOverlay.
            if (redraw) e.View.Redraw();
            base.OnMouseMove(e);


        }


    }
}
