/*
 * Converts text into Rhino curves and can lay those curves along a rail curve. GetTextCurveByCurve
 * calls GetTextCurve, which calls the private GetCurvesByString once per character.
 * GetCurvesByString turns a GDI+ glyph outline into joined curves. GetTextCurve then places the
 * glyphs side by side, flips them if asked, and moves the block so its bounding-box minimum sits
 * at the origin. GetTextCurveByCurve builds a straight reference line from the alignment options
 * and hands it, the text curves and the rail to Geometry.FlowByCurve. Each public method logs any
 * exception through Kernel.Log and returns false instead of throwing.
 */
namespace EvroTra.Artistic.RhinoEmboss.Tools
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Linq;
    using System.Reflection;
    using Rhino;
    using Rhino.Geometry;
    using EvroTra.Tools;

    public class Artistics
    {
        public enum HorizontalAlign
        {
            Left,
            Center,
            Right,
            Justify
        }

        public enum VerticalAlign
        {
            Top,
            Center,
            Bottom
        }

        /// <summary>
        /// Builds the curves for a whole string, with the glyphs laid left to right along X. A null
        /// string throws inside the try and comes back as false, and so does an empty one.
        /// resultCrv is replaced with a new list only once the input has at least one character.
        /// </summary>
        public static bool GetTextCurve(string str, string fontName, double textSize, double distanceBetweenLetters, FontStyle fontStyle, bool verticalFlip, bool horizontalFlip, ref List<Curve> resultCrv)
        {
            try
            {
                char[] chars = str.ToCharArray();
                if (chars.Length < 1)
                    return false;
                resultCrv = new List<Curve>();
                // x is where the left edge of the next glyph will go. Example: with glyph widths 5
                // and 3 and a spacing of 1, the first glyph spans 0..5, the second starts at 0+1+5
                // = 6 and spans 6..9, and x ends at 10.
                double x = 0;
                foreach (char c in chars)
                {
                    List<Curve> letter = new List<Curve>();
                    GetCurvesByString(c, fontName, textSize, fontStyle, ref letter);
                    BoundingBox letterBox = BoundingBox.Unset;
                    Geometry.GetBoundingBox(letter.ToArray(), true, ref letterBox);
                    // Shifting by x minus the glyph's own minimum X drops the glyph's left side
                    // bearing, so spacing depends only on the drawn extents.
                    Vector3d letterVector = new Vector3d(x - letterBox.Min.X, 0, 0);
                    Transform trans = Transform.Translation(letterVector);
                    foreach (Curve c1 in letter)
                    {
                        c1.Transform(trans);
                        resultCrv.Add(c1);
                    }
                    x = x + distanceBetweenLetters + (letterBox.Max.X - letterBox.Min.X);
                }
                // The box is measured before any flip. Both mirrors pass through its center, so
                // the box stays the same and the final shift still lands the text at the origin.
                BoundingBox textBox = default(BoundingBox);
                Geometry.GetBoundingBox(resultCrv.ToArray(), true, ref textBox);
                // A mirror across the plane through the center with normal along X reverses the
                // order of the letters left to right.
                if (verticalFlip)
                {
                    for (int i = 0; i < resultCrv.Count; i++)
                    {
                        Curve c = resultCrv[i].DuplicateCurve();
                        c.Transform(Transform.Mirror(textBox.Center, new Vector3d(1, 0, 0)));
                        resultCrv[i] = c;
                    }
                }
                // A mirror with normal along Y turns the text upside down about its center line.
                if (horizontalFlip)
                {
                    for (int i = 0; i < resultCrv.Count; i++)
                    {
                        Curve c = resultCrv[i].DuplicateCurve();
                        c.Transform(Transform.Mirror(textBox.Center, new Vector3d(0, 1, 0)));
                        resultCrv[i] = c;
                    }
                }
                // Moves the block so its bounding-box minimum is the origin. The alignment offsets
                // in GetTextCurveByCurve rely on the text starting at X = 0 and Y = 0.
                Vector3d v = new Vector3d(textBox.Min);
                Transform t = Transform.Translation(-v);
                for (int i = 0; i < resultCrv.Count; i++)
                {
                    Curve c = resultCrv[i].DuplicateCurve();
                    c.Transform(t);
                    resultCrv[i] = c;
                }
                return true;
            }
            catch (Exception ex)
            {
                Type declaringType = MethodBase.GetCurrentMethod().DeclaringType;
                if (declaringType != null)
                    Kernel.Log(declaringType.ToString(), MethodBase.GetCurrentMethod().ToString(), ex);
                return false;
            }
        }

        /// <summary>
        /// Returns false, with resultCrv unchanged, when the rail is null, the string is empty or
        /// GetTextCurve fails. resultCrv must not be null, because Clear is called on it, and it is
        /// replaced by FlowByCurve's result.
        /// </summary>
        public static bool GetTextCurveByCurve(string str, Curve railCrv, string fontName, double textSize, double distanceBetweenLetters, FontStyle fontStyle, VerticalAlign vAlign, HorizontalAlign hAlign, bool verticalFlip, bool horizontalFlip, bool previewFast, double rotationAngle, ref List<Curve> resultCrv)
        {
            try
            {
                if (railCrv == null)
                    return false;
                if (string.IsNullOrEmpty(str))
                    return false;
                List<Curve> textCurves = new List<Curve>();
                if (!GetTextCurve(str, fontName, textSize, distanceBetweenLetters, fontStyle, verticalFlip, horizontalFlip, ref textCurves))
                    return false;
                BoundingBox textBox = default(BoundingBox);
                Geometry.GetBoundingBox(textCurves.ToArray(), true, ref textBox);
                double railLenth = railCrv.GetLength();
                double textLenth = Math.Abs(textBox.Max.X - textBox.Min.X);
                double textHeight = Math.Abs(textBox.Max.Y - textBox.Min.Y);
                // The reference line is measured on the same X axis as the text, which starts at X
                // = 0. Where it starts relative to the text decides where the text ends up along
                // the rail.
                LineCurve lineRail = null;
                switch (hAlign)
                {
                    case HorizontalAlign.Left:
                        lineRail = new LineCurve(new Point3d(0, 0, 0), new Point3d(railLenth, 0, 0));
                        break;
                    case HorizontalAlign.Center:
                        // Example: with a rail length of 100 and a text length of 40, the line
                        // runs from -30 to 70. Its midpoint, 20, is the middle of the text, which
                        // spans 0..40.
                        lineRail = new LineCurve(new Point3d(-railLenth/2 + textLenth/2, 0, 0), new Point3d(railLenth/2 + textLenth/2, 0, 0));
                        break;
                    case HorizontalAlign.Right:
                        // Example: with a rail of 100 and text of 40, the line runs from -60 to
                        // 40, so the end of the text matches the end of the line.
                        lineRail = new LineCurve(new Point3d(-railLenth + textLenth, 0, 0), new Point3d(textLenth, 0, 0));
                        break;
                    case HorizontalAlign.Justify:
                        // The line spans exactly the text width, so the text covers the whole
                        // reference line.
                        lineRail = new LineCurve(new Point3d(0, 0, 0), new Point3d(textLenth, 0, 0));
                        break;
                }
                // Only reached when hAlign is not one of the four defined values.
                if (lineRail == null)
                    return false;
                Point3d rotateCenter = Point3d.Origin;
                // Bottom and any other value leave the line and the rotation center at Y = 0. Top
                // and Center lift both to the top or the middle of the text height.
                switch(vAlign)
                {
                    case VerticalAlign.Top:
                        Transform move = Transform.Translation(0,textHeight,0);
                        rotateCenter = new Point3d(0, textHeight, 0);
                        lineRail.Transform(move);
                        break;
                    case VerticalAlign.Center:
                        Transform move1 = Transform.Translation(0, textHeight / 2, 0);
                        rotateCenter = new Point3d(0, textHeight / 2, 0);
                        lineRail.Transform(move1);
                        break;
                }

                resultCrv.Clear();
                List<Curve> textCurve = new List<Curve>();
                textCurve.AddRange(textCurves);
                List<Plane> flowPlanes = new List<Plane>();
                // The 1e-3 tolerance is fixed and does not come from the document's tolerance.
                // flowPlanes is filled but not used after the call.
                resultCrv = Geometry.FlowByCurve(textCurve, lineRail.ToNurbsCurve(), railCrv.ToNurbsCurve(), 1e-3,
                    RhinoDoc.ActiveDoc, previewFast, rotationAngle, rotateCenter, out flowPlanes);
                return true;
            }
            catch (Exception ex)
            {
                Type declaringType = MethodBase.GetCurrentMethod().DeclaringType;
                if (declaringType != null)
                    Kernel.Log(declaringType.ToString(), MethodBase.GetCurrentMethod().ToString(), ex);
            }
            return false;
        }

        /// <summary>
        /// Turns one character into Rhino curves through System.Drawing's GraphicsPath. resultCrv
        /// is left untouched when the size is not above the active document's absolute tolerance,
        /// or when an exception is logged.
        /// </summary>
        static void GetCurvesByString(char theChar, string fontName, double textSize, FontStyle fontStyle, ref List<Curve> resultCrv)
        {
            try
            {
                if (textSize <= RhinoDoc.ActiveDoc.ModelAbsoluteTolerance)
                    return;

                GraphicsPath graphicsPath = new GraphicsPath();
                using (Font font = new Font(fontName, (float) textSize, fontStyle))
                using (StringFormat format = new StringFormat())
                    graphicsPath.AddString(theChar.ToString(System.Globalization.CultureInfo.InvariantCulture), font.FontFamily, (int)font.Style, font.Size, new PointF(0f, 0f), format);
                // ptsOnCrv gathers the points of the segment being built. pStart keeps the first
                // point of the current figure so the figure can be closed later.
                List<Point3d> ptsOnCrv = new List<Point3d>();
                Point3d pStart = new Point3d();
                List<Curve> allCrv = new List<Curve>();
                for (int i = 0; i <= graphicsPath.PathPoints.Length - 1; i++)
                {
                    PointF pt_i = graphicsPath.PathPoints[i];
                    var pt = new Point3d(pt_i.X, pt_i.Y, 0);
                    byte b=graphicsPath.PathTypes[i];
                    // These are GDI+ PathPointType codes. 0 starts a new figure, 1 is a line
                    // point, and 3 is a Bezier point. Any other code lands in the default case.
                    switch (b)
                    {
                        case 0:
                            ptsOnCrv.Clear();
                            ptsOnCrv.Add(pt);
                            pStart.X = pt_i.X;
                            pStart.Y = pt_i.Y;
                            break;

                        case 1:
                            ptsOnCrv.Add(pt);
                            if (ptsOnCrv.Count == 2)
                            {
                                LineCurve c = new LineCurve(ptsOnCrv[0], ptsOnCrv[1]);
                                allCrv.Add(c);
                                ptsOnCrv.Clear();
                                ptsOnCrv.Add(pt);
                            }
                            break;
                        case 3:
                            // Four points (the start and three Bezier points) become one curve.
                            // This is made as a polyline through those points turned into NURBS,
                            // not as a true Bezier. The last point is kept as the start of the
                            // next segment.
                            ptsOnCrv.Add(pt);
                            if (ptsOnCrv.Count == 4)
                            {
                                PolylineCurve pline = new PolylineCurve(ptsOnCrv);
                                NurbsCurve nc = pline.ToNurbsCurve();
                                allCrv.Add(nc);
                                ptsOnCrv.Clear();
                                ptsOnCrv.Add(pt);
                            }
                            break;

                        // Handles the same line and Bezier grouping for codes that carry extra
                        // flag bits. A segment that was just completed leaves one point in the
                        // list, so the two-point check below it does not fire twice for the same
                        // point.
                        default:
                            ptsOnCrv.Add(pt);
                            if (ptsOnCrv.Count == 4)
                            {
                                PolylineCurve pline = new PolylineCurve(ptsOnCrv);
                                NurbsCurve nc = pline.ToNurbsCurve();
                                allCrv.Add(nc);
                                ptsOnCrv.Clear();
                                ptsOnCrv.Add(pt);
                            }
                            if (ptsOnCrv.Count == 2)
                            {
                                LineCurve c = new LineCurve(ptsOnCrv[0], ptsOnCrv[1]);
                                allCrv.Add(c);
                                ptsOnCrv.Clear();
                                ptsOnCrv.Add(pt);
                            }

                            // The values 129, 131 and 137 all have the GDI+ close-subpath bit set.
                            // Inserting a copy of the first point makes a one-point list reach
                            // two. A closing line is then drawn from the current point back to
                            // pStart.
                            if (graphicsPath.PathTypes[i].ToString(System.Globalization.CultureInfo.InvariantCulture) ==
                                "131" ||
                                graphicsPath.PathTypes[i].ToString(System.Globalization.CultureInfo.InvariantCulture) == "129" ||
                                graphicsPath.PathTypes[i].ToString(System.Globalization.CultureInfo.InvariantCulture) == "137")
                            {
                                ptsOnCrv.Insert(0, ptsOnCrv[0]);
                                if (ptsOnCrv.Count == 2)
                                {
                                    LineCurve c = new LineCurve(ptsOnCrv[0], pStart);
                                    allCrv.Add(c);
                                    ptsOnCrv.Clear();
                                    ptsOnCrv.Add(pt);
                                }
                            }
                            break;
                    }
                }
                graphicsPath.Dispose();

                List<Curve> joined = allCrv;
                // Each segment is rebuilt as a degree-3 NURBS curve with 15 control points that
                // keeps its end tangents. Failed rebuilds (null) are dropped before the join.
                IEnumerable<NurbsCurve> rebuild = joined.Select(c => c.Rebuild(15, 3, true));
                IEnumerable<NurbsCurve> nurbsCurves = rebuild.Where(nurbs => nurbs != null);
                IEnumerable<Curve> source = nurbsCurves.Select(nurbs => nurbs.DuplicateCurve());
                var curveList = source.ToList<Curve>();

                Curve[] joinedCrv = Curve.JoinCurves(curveList);

                // joined and allCrv are the same list, so this clears the raw segments.
                joined.Clear();
                var joinedList = new List<Curve>();
                if (joinedCrv != null)
                    joinedList.AddRange(joinedCrv);
                var mirrorList = new List<Curve>();
                foreach (Curve c in joinedList)
                {
                    // GDI+ Y coordinates grow downward. Mirroring across the plane with normal Y
                    // turns the glyph upright in Rhino's Y-up space.
                    Transform mirrorTrans = Transform.Mirror(new Point3d(0, 0, 0), new Vector3d(0, 1, 0));
                    Curve c1 = c.DuplicateCurve();
                    c1.Transform(mirrorTrans);
                    // A joined piece that is still open gets a straight line from its end back to
                    // its start, so that the second join can close it.
                    if (!c1.IsClosed)
                    {
                        LineCurve lineCrv = new LineCurve(c1.PointAtEnd, c1.PointAtStart);
                        mirrorList.Add(lineCrv);
                        mirrorList.Add(c1);
                    }
                    else
                    {
                        mirrorList.Add(c1);
                    }
                }

                var joinList = new List<Curve>(mirrorList);

                Curve[] joinedCrv1 = Curve.JoinCurves(joinList);

                var pLines = new List<Curve>();
                pLines.AddRange(joinedCrv1);

                resultCrv = pLines;
            }
            catch (Exception ex)
            {
                Type declaringType = MethodBase.GetCurrentMethod().DeclaringType;
                if (declaringType != null)
                    Kernel.Log(declaringType.ToString(), MethodBase.GetCurrentMethod().ToString(), ex);
            }
            
        }
    }
}
