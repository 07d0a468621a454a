/*
 * Turns a string into outline curves or extruded solids using System.Drawing glyph paths and
 * RhinoCommon, then lays them along a rail curve. The private per-character routines convert one
 * glyph's GDI+ path into line and cubic segments, then rebuild and join them into closed outlines
 * with y flipped to point up; the solid routine also extrudes and caps them. The public string
 * routines call those per character and place each glyph after the previous one by its
 * bounding-box width plus a spacing. They then apply optional mirrors and move the whole block to
 * the origin. The ByCurve routines build a base line from the alignment options and pass the
 * block, base line and rail to Tools.Geometry.FlowByCurve. Failures are logged through Kernel.Log
 * and reported as false or as an untouched ref output.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Drawing.Drawing2D;
using System.Globalization;

using Rhino;
using Rhino.Geometry;
using Rhino.Commands;
using Rhino.Collections;

namespace EvroTra
{
    public class Artistics
    {

        /// <summary>
        /// Writes the letter's closed outlines into resultCrv, with glyph size scaled by textSize
        /// and y pointing up. resultCrv is replaced only at the very end, so a too-small size or an
        /// exception leaves the caller's list as it was.
        /// </summary>
        static void GetTextCurve(char letter, string fontName, double textSize, FontStyle fontStyle, ref List<Curve> resultCrv)
        {
            try
            {
                // A size at or below the model's absolute tolerance produces nothing, and the
                // method returns before creating any GDI+ objects.
                if (textSize <= RhinoDoc.ActiveDoc.ModelAbsoluteTolerance) return;
                GraphicsPath path = new GraphicsPath();
                Font font = new Font(fontName, (float)textSize, fontStyle);
                StringFormat format = new StringFormat();

                path.AddString(letter.ToString(CultureInfo.InvariantCulture),
                    font.FontFamily, (int)font.Style, font.Size, new PointF(0, 0), format);
                // The font and format are only needed for AddString; the path already holds the
                // glyph points once it returns, so they can be disposed here.
                font.Dispose();
                format.Dispose();

                // lPath gathers the points of the segment being built. It starts with the previous
                // segment's end point, so a line completes at two points and a cubic Bezier at
                // four. plast keeps the start point of the current subpath for the closing line.
                List<Point3d> lPath = new List<Point3d>();
                Point3d plast = new Point3d();

                List<Curve> crvList = new List<Curve>();

                // Example for a triangle subpath typed Start, Line, then a closing line point.
                // Start sets lPath to [p0] and plast to p0. Line makes [p0,p1], emits p0–p1 and
                // leaves [p1]. The closing point carries flag bits, so it reaches default, makes
                // [p1,p2] and emits p1–p2.
                for (int i = 0; i <= path.PathPoints.Length - 1; i++)
                {
                    var point = path.PathPoints[i];
                    var newPoint = new Point3d(point.X, point.Y, 0);
                    switch (path.PathTypes[i])
                    {
                        // A new subpath discards any leftover points and remembers its start.
                        case (byte)PathPointType.Start:
                            lPath.Clear();
                            lPath.Add(newPoint);
                            plast.X = point.X;
                            plast.Y = point.Y;

                            break;
                        case (byte)PathPointType.Line:
                            lPath.Add(newPoint);
                            if (lPath.Count == 2)
                            {
                                var line = new LineCurve(lPath[0], lPath[1]);
                                crvList.Add(line);
                                lPath.Clear();
                                lPath.Add(newPoint);
                            }
                            break;
                        // GDI+ stores a cubic Bezier as three points after the current one. With
                        // the shared start point these are the four control points, and a degree-3
                        // control-point curve through them reproduces the Bezier exactly.
                        case (byte)PathPointType.Bezier:
                            lPath.Add(newPoint);
                            if (lPath.Count == 4)
                            {
                                var polyline = new PolylineCurve(lPath);
                                var crv = Curve.CreateControlPointCurve(lPath, 3);
                                crvList.Add(crv);
                                lPath.Clear();
                                lPath.Add(newPoint);
                            }
                            break;
                        // Types carrying extra flag bits, such as a final point that also closes
                        // its subpath, land here. The point is first treated as a Bezier point if
                        // it completes four, otherwise as a line point if it completes two.
                        default:

                            lPath.Add(newPoint);
                            if (lPath.Count == 4)
                            {
                                var polyline = new PolylineCurve(lPath);
                                var crv = Curve.CreateControlPointCurve(lPath, 3);
                                crvList.Add(crv);
                                lPath.Clear();
                                lPath.Add(newPoint);
                            }

                            if (lPath.Count == 2)
                            {
                                var line = new LineCurve(lPath[0], lPath[1]);
                                crvList.Add(line);
                                lPath.Clear();
                                lPath.Add(newPoint);
                            }

                            // For the listed type values, a copy of lPath's first point is
                            // inserted so the count can reach two, and a closing line from it back
                            // to plast, the subpath start, is added.
                            if (path.PathTypes[i].ToString(CultureInfo.InvariantCulture) == PathPointType.CloseSubpath.ToString(CultureInfo.InvariantCulture) ||
                                path.PathTypes[i].ToString(CultureInfo.InvariantCulture) == PathPointType.PathMarker.ToString(CultureInfo.InvariantCulture) ||
                                path.PathTypes[i].ToString(CultureInfo.InvariantCulture) == "137")
                            {

                                lPath.Insert(0, lPath[0]);
                                if (lPath.Count == 2)
                                {
                                    var line = new LineCurve(lPath[0], plast);
                                    crvList.Add(line);
                                    lPath.Clear();
                                    lPath.Add(newPoint);
                                }
                            }

                            break;
                    }

                }
                path.Dispose();
                // Each piece is rebuilt to 15 control points of degree 3 with end tangents kept.
                // Pieces that fail to rebuild are dropped, and the remainder is joined into
                // outlines.
                var explodedCurveList = (from splitCurve in crvList
                                         select splitCurve.Rebuild(15, 3, true)
                                             into rebuildedSplitCurve
                                             where rebuildedSplitCurve != null
                                         select rebuildedSplitCurve.DuplicateCurve()).ToList();
                var joinCrvs = Curve.JoinCurves(explodedCurveList);
                crvList.Clear();
                List<Curve> secondList = new List<Curve>();
                if (joinCrvs != null)
                {
                    secondList.AddRange(joinCrvs);
                }

                var secList = new List<Curve>();
                foreach (Curve crv in secondList)
                {
                    // GDI+ y grows downward. Mirroring across the plane through the origin with
                    // normal Y negates y, so the glyph stands upright in Rhino's y-up coordinates.
                    Transform t = Transform.Mirror(new Point3d(0, 0, 0), new Vector3d(0, 1, 0));
                    Curve tweenCrv = crv.DuplicateCurve();
                    tweenCrv.Transform(t);

                    // An outline that did not close after joining gets a straight edge from its
                    // end back to its start. The second join below merges it with that edge.
                    if (!tweenCrv.IsClosed)
                    {
                        LineCurve edgeCrv = new LineCurve(tweenCrv.PointAtEnd, tweenCrv.PointAtStart);
                        secList.Add(edgeCrv);
                        secList.Add(tweenCrv);
                    }
                    else
                    {
                        secList.Add(tweenCrv);
                    }
                }

                var origCrvs = new List<Curve>(secList);
                var joinSecondListCrv = Curve.JoinCurves(origCrvs);
                var finalCrvList = new List<Curve>();
                finalCrvList.AddRange(joinSecondListCrv);



                resultCrv = finalCrvList;


            }
            catch (Exception ex)
            {
                // The exception is logged with the declaring type and method, and the ref output
                // is left as it was.
                Type t = System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType;
                if (t != null) Kernel.Log(t.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().ToString(), ex);
            }
        }

        /// <summary>
        /// Builds the same outlines as the per-letter curve routine and extrudes them along Z by
        /// distance, writing the solids into resultBrep. resultBrep stays unchanged on early
        /// return, on exception, or when none of the strategies below yields a brep.
        /// </summary>
        static void GetTextBrep(char letter, double distance, string fontName, double textSize, FontStyle fontStyle, ref Brep[] resultBrep)
        {
            try
            {
                // Same tolerance check as the curve routine, with the same early return.
                if (textSize <= RhinoDoc.ActiveDoc.ModelAbsoluteTolerance) return;
                GraphicsPath path = new GraphicsPath();
                Font font = new Font(fontName, (float)textSize, fontStyle);
                StringFormat format = new StringFormat();

                path.AddString(letter.ToString(CultureInfo.InvariantCulture),
                    font.FontFamily, (int)font.Style, font.Size, new PointF(0, 0), format);
                font.Dispose();
                format.Dispose();

                List<Point3d> lPath = new List<Point3d>();
                Point3d plast = new Point3d();

                List<Curve> crvList = new List<Curve>();

                for (int i = 0; i <= path.PathPoints.Length - 1; i++)
                {
                    var point = path.PathPoints[i];
                    var newPoint = new Point3d(point.X, point.Y, 0);
                    // Same GDI+ path walk as the per-letter curve routine; see it for how lPath
                    // and plast pair points into segments.
                    switch (path.PathTypes[i])
                    {
                        case (byte)PathPointType.Start:
                            lPath.Clear();
                            lPath.Add(newPoint);
                            plast.X = point.X;
                            plast.Y = point.Y;

                            break;
                        case (byte)PathPointType.Line:
                            lPath.Add(newPoint);
                            if (lPath.Count == 2)
                            {
                                var line = new LineCurve(lPath[0], lPath[1]);
                                crvList.Add(line);
                                lPath.Clear();
                                lPath.Add(newPoint);
                            }
                            break;
                        case (byte)PathPointType.Bezier:
                            lPath.Add(newPoint);
                            if (lPath.Count == 4)
                            {
                                var crv = Curve.CreateControlPointCurve(lPath, 3);
                                crvList.Add(crv);
                                lPath.Clear();
                                lPath.Add(newPoint);
                            }
                            break;
                        default:

                            lPath.Add(newPoint);
                            if (lPath.Count == 4)
                            {
                                var crv = Curve.CreateControlPointCurve(lPath, 3);
                                crvList.Add(crv);
                                lPath.Clear();
                                lPath.Add(newPoint);
                            }

                            if (lPath.Count == 2)
                            {
                                var line = new LineCurve(lPath[0], lPath[1]);
                                crvList.Add(line);
                                lPath.Clear();
                                lPath.Add(newPoint);
                            }

                            if (path.PathTypes[i].ToString(CultureInfo.InvariantCulture) == PathPointType.CloseSubpath.ToString(CultureInfo.InvariantCulture) ||
                                path.PathTypes[i].ToString(CultureInfo.InvariantCulture) == PathPointType.PathMarker.ToString(CultureInfo.InvariantCulture) ||
                                path.PathTypes[i].ToString(CultureInfo.InvariantCulture) == "137")
                            {

                                lPath.Insert(0, lPath[0]);
                                if (lPath.Count == 2)
                                {
                                    var line = new LineCurve(lPath[0], plast);
                                    crvList.Add(line);
                                    lPath.Clear();
                                    lPath.Add(newPoint);
                                }
                            }

                            break;
                    }
                }
                path.Dispose();
                //Rebuild
                var explodedCurveList = (from splitCurve in crvList
                                         select splitCurve.Rebuild(15, 3, true)
                                             into rebuildedSplitCurve
                                             where rebuildedSplitCurve != null
                                         select rebuildedSplitCurve.DuplicateCurve()).ToList();
                var joinCrvs = Curve.JoinCurves(explodedCurveList);
                crvList.Clear();
                List<Curve> secondList = new List<Curve>();
                if (joinCrvs != null)
                {
                    secondList.AddRange(joinCrvs);
                }
                var secList = new List<Curve>();
                foreach (Curve crv in secondList)
                {
                    Transform t = Transform.Mirror(new Point3d(0, 0, 0), new Vector3d(0, 1, 0));
                    Curve tweenCrv = crv.DuplicateCurve();
                    tweenCrv.Transform(t);

                    if (!tweenCrv.IsClosed)
                    {
                        LineCurve edgeCrv = new LineCurve(tweenCrv.PointAtEnd, tweenCrv.PointAtStart);
                        secList.Add(edgeCrv);
                        secList.Add(tweenCrv);
                    }
                    else
                    {
                        secList.Add(tweenCrv);
                    }

                }

                var origCrvs = new List<Curve>(secList);
                var joinSecondListCrv = Curve.JoinCurves(origCrvs);
                var finalCrvList = new List<Curve>();
                finalCrvList.AddRange(joinSecondListCrv);

                var finalResult = new List<Brep>();

                // For a single outline, each segment is extruded separately and the strips are
                // joined. If they join into one open brep, its planar openings are capped and that
                // one solid is returned.
                if (joinSecondListCrv.Length == 1)
                {
                    var tweenCrv = joinSecondListCrv[0];
                    var partList = new List<Brep>();
                    var segmentCrv = tweenCrv.DuplicateSegments();
                    foreach (var c in segmentCrv)
                    {
                        // The extrusion vector has length distance, so a distance of 2 gives
                        // strips from z=0 to z=2.
                        var Breps = Surface.CreateExtrusion(c, (Vector3d.ZAxis*distance));
                        if (Breps != null)
                        {
                            partList.Add(Breps.ToBrep());
                        }
                    }

                    // Joining uses the model tolerance. A join result other than exactly one brep,
                    // or a failed cap, leaves this branch without returning, so the general block
                    // below handles the outline.
                    var joinBreps = Brep.JoinBreps(partList, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                    if (joinBreps != null && joinBreps.Length == 1)
                    {
                        var cappedBrep = joinBreps[0].CapPlanarHoles(RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                        if (cappedBrep != null)
                        {
                            var myBreps = new List<Brep>();
                            myBreps.Add(cappedBrep.DuplicateBrep());

                            resultBrep = myBreps.ToArray();
                            return;
                        }
                    }
                }

                // Two outlines are handled here only when neither touches or lies inside the
                // other, such as two separate parts of one glyph; each becomes its own capped
                // extrusion. Nested outlines, like the inner and outer edges of a ring-shaped
                // glyph, fall through to the general block.
                if (joinSecondListCrv.Length == 2)
                {
                    var interSection = Curve.PlanarClosedCurveRelationship(finalCrvList[0], finalCrvList[1], Plane.WorldXY,
                        RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                    if (interSection == RegionContainment.Disjoint)
                    {
                        var result = new List<Brep>();
                        foreach (var c in finalCrvList)
                        {
                            var tweenCrv = c;
                            var partList = new List<Brep>();
                            var segmentCrv = tweenCrv.DuplicateSegments();
                            foreach (var cc in segmentCrv)
                            {
                                var Breps = Surface.CreateExtrusion(cc, (Vector3d.ZAxis*distance));
                                if (Breps != null)
                                {
                                    partList.Add(Breps.ToBrep());
                                }
                            }

                            var joinBreps = Brep.JoinBreps(partList, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                            if (joinBreps != null && joinBreps.Length == 1)
                            {
                                var cappedBrep = joinBreps[0].CapPlanarHoles(RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                                if (cappedBrep != null)
                                {

                                    result.Add(cappedBrep.DuplicateBrep());


                                }
                            }
                        }
                        resultBrep =  result.ToArray();

                    }
                }

                {

                    #region OneByOne

                    // Reached whenever the single-outline case did not return, including after the
                    // two-disjoint-outline case, so a successful join here replaces resultBrep.
                    // Side strips from every segment of every outline are collected with bottom
                    // and top faces, then joined together.
                    var tempList = new List<Brep>();

                    foreach (var tweenCrv in joinSecondListCrv)
                    {
                        var segmentCrv = tweenCrv.DuplicateSegments();
                        foreach (var crv in segmentCrv)
                        {
                            var surf = Surface.CreateExtrusion(crv, (Vector3d.ZAxis*distance));
                            if (surf != null)
                            {
                                tempList.Add(surf.ToBrep());
                            }
                        }
                    }

                    // CreatePlanarBreps builds faces from the closed planar outlines, and curves
                    // inside others become holes, so a ring-shaped glyph gets a ring-shaped face.
                    // Each face is used twice: once at z=0 and once moved by distance.
                    var crvBreps = Brep.CreatePlanarBreps(joinSecondListCrv);
                    foreach (var capBrep in crvBreps)
                    {
                        var startBrep = capBrep.DuplicateBrep();
                        var endBrep = capBrep.DuplicateBrep();
                        endBrep.Translate(0, 0, distance);
                        tempList.Add(startBrep);
                        tempList.Add(endBrep);
                    }

                    // Every joined piece is kept, so one glyph can yield several separate solids.
                    var joinTemp = Brep.JoinBreps(tempList, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                    if (joinTemp != null && joinTemp.Length >= 1)
                    {
                        var testResult = new List<Brep>();
                        foreach (var jb in joinTemp) testResult.Add(jb.DuplicateBrep());

                        resultBrep = testResult.ToArray();

                    }
                    #endregion
                }


            }
            catch (Exception ex)
            {
                Type t = System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType;
                if (t != null) Kernel.Log(t.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().ToString(), ex);
            }
        }

        /// <summary>
        /// Used by the ByCurve methods to raise the base line: Top by the full text height, Center
        /// by half, and Bottom leaves it at y=0.
        /// </summary>
        public enum VerticalAlign
        {
            Top,
            Center,
            Bottom
        }
        /// <summary>
        /// Chooses where the text sits on the base line that the ByCurve methods hand to
        /// FlowByCurve together with the rail.
        /// </summary>
        public enum HorizontalAlign
        {
            Left,
            Center,
            Right,
            Justify
        }

        /// <summary>
        /// Lays str along railCrv as curves. The text block is built at the origin, a base line is
        /// set from the alignment options, and FlowByCurve receives the text, base line and rail.
        /// If orientationSurface is given, the results are then pulled onto it. Returns false for a
        /// null rail, an empty string, a failed text build or an exception.
        /// </summary>
        public static bool GetTextCurveByCurve(string str, Curve railCrv, string fontName, double textSize, double distanceBetweenLetters, FontStyle fontStyle,
            VerticalAlign vAlign, HorizontalAlign hAlign, bool verticalFlip, bool horizontalFlip,
            bool previewFast, Surface orientationSurface, double rotationAngle, ref List<Curve> resultCrv)
        {
            try
            {
                #region null Check

                if (railCrv == null)
                {
                    return false;
                }

                if (string.IsNullOrEmpty(str))
                {
                    return false;
                }


                #endregion

                var tempCrv = new List<Curve>();
                // The string routine leaves the text with its bounding-box minimum at the origin,
                // so the text spans 0..TextWidth in x and 0..TextHeight in y. The alignment math
                // below depends on that.
                var gotText = GetTextCurve(str, fontName, textSize, distanceBetweenLetters,
                    fontStyle, verticalFlip, horizontalFlip, ref tempCrv);
                if (!gotText)
                {
                    return false;
                }

                BoundingBox textBoundingBox = new BoundingBox();

                EvroTra.Tools.Geometry.GetBoundingBox(tempCrv.ToArray(), true, ref textBoundingBox);

                var railCrvLength = railCrv.GetLength();
                var TextWidth = Math.Abs(textBoundingBox.Max.X - textBoundingBox.Min.X);
                var TextHeight = Math.Abs(textBoundingBox.Max.Y - textBoundingBox.Min.Y);
                LineCurve baseCrv = null;


                // Except for Justify, the base line is as long as the rail. Example with rail
                // length 100 and text width 20: Left gives 0..100 with the text at its start.
                // Center gives -40..60, whose midpoint 10 is the text's middle. Right gives
                // -80..20, ending at the text's right edge. Justify uses only 0..TextWidth.
                switch (hAlign)
                {
                    case HorizontalAlign.Left:
                        baseCrv = new LineCurve(new Point3d(0, 0, 0), new Point3d(railCrvLength, 0, 0));
                        break;
                    case HorizontalAlign.Center:
                        baseCrv = new LineCurve(new Point3d(-(railCrvLength/2) + TextWidth/2, 0, 0),
                            new Point3d((railCrvLength/2) + TextWidth/2, 0, 0));
                        break;
                    case HorizontalAlign.Right:
                        baseCrv = new LineCurve(new Point3d(-railCrvLength + TextWidth, 0, 0),
                            new Point3d(TextWidth, 0, 0));
                        break;
                    case HorizontalAlign.Justify:
                        baseCrv = new LineCurve(new Point3d(0, 0, 0), new Point3d(TextWidth, 0, 0));
                        break;


                }

                // Only an alignment value outside the four handled ones leaves baseCrv null.
                if (baseCrv == null)
                {
                    return false;
                }



                // V Align
                Point3d basePoint = Point3d.Origin;
                // Bottom has no case, so basePoint stays at the origin and the base line stays at
                // y=0. basePoint is shifted by the same amount as the base line before both go to
                // FlowByCurve.
                switch (vAlign)
                {
                    case VerticalAlign.Top:
                        var vAlignTransformation1 = Transform.Translation(0, TextHeight, 0);
                        basePoint = new Point3d(0, TextHeight, 0);
                        baseCrv.Transform(vAlignTransformation1);
                        break;
                    case VerticalAlign.Center:
                        var vAlignTransformation2 = Transform.Translation(0, TextHeight/2, 0);
                        basePoint = new Point3d(0, TextHeight/2, 0);
                        baseCrv.Transform(vAlignTransformation2);
                        break;

                }



                resultCrv.Clear();
                var tempCrv1 = new List<Curve>();
                tempCrv1.AddRange(tempCrv);
                List<Plane> outPlanes = new List<Plane>();
                resultCrv =
                    EvroTra.Tools.Geometry
                        .FlowByCurve(tempCrv1, baseCrv.ToNurbsCurve(), railCrv.ToNurbsCurve(), 0.001,
                            RhinoDoc.ActiveDoc, previewFast, rotationAngle, basePoint, out outPlanes);





                // Each flowed curve is pulled onto the first face of the surface converted to a
                // brep, at 0.001 tolerance. The pulled pieces replace the flowed curves, and one
                // input curve can yield several pieces.
                if (orientationSurface != null)
                {
                    var tempList = new List<Curve>();
                    foreach (var crv in resultCrv)
                    {
                        var crvs = crv.PullToBrepFace(orientationSurface.ToBrep().Faces[0], 0.001);
                        tempList.AddRange(crvs);
                    }

                    resultCrv.Clear();
                    resultCrv.AddRange(tempList);
                }
                return true;
            }
            catch (Exception ex)
            {
                Type t = System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType;
                if (t != null) Kernel.Log(t.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().ToString(), ex);
                return false;
            }
        }

        /// <summary>
        /// Solid counterpart of GetTextCurveByCurve, with the same validation, base-line alignment
        /// and FlowByCurve step. Returns false for a null rail, an empty string, a failed text
        /// build or an exception.
        /// </summary>
        public static bool GetTextBrepByCurve(string str, Curve railCrv, string fontName, double textSize, double extrudeDistance, double distanceBetweenLetters,
            FontStyle fontStyle, VerticalAlign vAlign, HorizontalAlign hAlign, bool verticalFlip, bool horizontalFlip,

            bool previewFast, Surface orientationSurface, bool bothsides, double rotationAngle, ref List<Brep> resultBrep)
        {
            try
            {
                #region null Check

                if (railCrv == null)
                {
                    return false;
                }

                if (string.IsNullOrEmpty(str))
                {
                    return false;
                }


                #endregion


                var tempBrep = new List<Brep>();
                // The solids come back with their bounding-box minimum at the origin, so the width
                // and height below are read from their box just as for curves.
                if (!GetTextBrep(str, extrudeDistance, fontName, textSize, distanceBetweenLetters, fontStyle, verticalFlip, horizontalFlip, rotationAngle, ref tempBrep))
                {
                    return false;
                }

                var textBoundingBox = new BoundingBox();
                EvroTra.Tools.Geometry.GetBoundingBox(tempBrep.ToArray(), true, ref textBoundingBox);



                var railCrvLength = railCrv.GetLength();
                var TextWidth = Math.Abs(textBoundingBox.Max.X - textBoundingBox.Min.X);
                var TextHeight = Math.Abs(textBoundingBox.Max.Y - textBoundingBox.Min.Y);
                LineCurve baseCrv = null;
                switch (hAlign)
                {
                    case HorizontalAlign.Left:
                        baseCrv = new LineCurve(new Point3d(0, 0, 0), new Point3d(railCrvLength, 0, 0));
                        break;
                    case HorizontalAlign.Center:
                        baseCrv = new LineCurve(new Point3d(-(railCrvLength/2) + TextWidth/2, 0, 0),
                            new Point3d((railCrvLength/2) + TextWidth/2, 0, 0));
                        break;
                    case HorizontalAlign.Right:
                        baseCrv = new LineCurve(new Point3d(-railCrvLength + TextWidth, 0, 0),
                            new Point3d(TextWidth, 0, 0));
                        break;
                    case HorizontalAlign.Justify:
                        baseCrv = new LineCurve(new Point3d(0, 0, 0), new Point3d(TextWidth, 0, 0));
                        break;

                }

                if (baseCrv == null)
                {
                    return false;
                }

                // V Align
                Point3d basePoint = Point3d.Origin;
                switch (vAlign)
                {
                    case VerticalAlign.Top:
                        var vAlignTransformation1 = Transform.Translation(0, TextHeight, 0);
                        basePoint = new Point3d(0, TextHeight, 0);
                        baseCrv.Transform(vAlignTransformation1);
                        break;
                    case VerticalAlign.Center:
                        var vAlignTransformation2 = Transform.Translation(0, TextHeight/2, 0);
                        basePoint = new Point3d(0, TextHeight/2, 0);
                        baseCrv.Transform(vAlignTransformation2);
                        break;

                }

                resultBrep.Clear();
                var tempSingleBrepList = new List<Brep>();
                tempSingleBrepList.AddRange(tempBrep);
                List<Plane> outPlanes = new List<Plane>();

                // Shifting every solid down by half the extrusion depth centres it on z=0; for
                // example, depth 4 moves the z range 0..4 to -2..2.
                if (bothsides)
                {

                    var translate = Transform.Translation(-Vector3d.ZAxis*extrudeDistance/2);

                    var breplist = new List<Brep>();
                    foreach (var b in tempSingleBrepList)
                    {
                        var bb = b.DuplicateBrep();
                        bb.Transform(translate);
                        breplist.Add(bb);
                    }
                    tempSingleBrepList.Clear();
                    tempSingleBrepList.AddRange(breplist);
                }


                resultBrep =
                    EvroTra.Tools.Geometry
                        .FlowByCurve(tempSingleBrepList, baseCrv.ToNurbsCurve(), railCrv.ToNurbsCurve(), 0.001,
                            RhinoDoc.ActiveDoc, previewFast, rotationAngle, basePoint, out outPlanes);

                return true;


            }
            catch (Exception ex)
            {
                Type t = System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType;
                if (t != null) Kernel.Log(t.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().ToString(), ex);

                return false;
            }
        }

        /// <summary>
        /// Builds str as outline curves laid left to right, applies the optional mirrors and moves
        /// the block so its bounding-box minimum is at the origin. resultCrv is replaced by a new
        /// list. Returns false for an empty string or on exception; a null str throws and is
        /// logged.
        /// </summary>
        public static bool GetTextCurve(string str, string fontName, double textSize, double distanceBetweenLetters, FontStyle fontStyle,
            bool verticalFlip, bool horizontalFlip, ref List<Curve> resultCrv)
        {
            try
            {
                var chars = str.ToCharArray();
                if (chars.Length < 1)
                {
                    return false;
                }

                resultCrv = new List<Curve>();
                double offsetX = 0;
                foreach (var ch in chars)
                {
                    var charCrvs = new List<Curve>();
                    // charCrvs starts empty, so a character that yields no outlines contributes no
                    // curves.
                    GetTextCurve(ch, fontName, textSize, fontStyle, ref charCrvs);

                    var charBoundingBox = BoundingBox.Unset;
                    EvroTra.Tools.Geometry.GetBoundingBox(charCrvs.ToArray(), true, ref charBoundingBox);

                    // Each glyph is shifted so its own left edge lands on offsetX, ignoring the
                    // font's side bearings. Example with spacing 1: an 'A' 6 units wide goes to
                    // 0..6, and the next glyph starts at 7.
                    var moveVector = new Vector3d(offsetX - charBoundingBox.Min.X, 0, 0);
                    var move = Transform.Translation(moveVector);
                    foreach (var crv in charCrvs)
                    {
                        crv.Transform(move);
                        resultCrv.Add(crv);
                    }

                    offsetX = offsetX + distanceBetweenLetters + (charBoundingBox.Max.X - charBoundingBox.Min.X);
                }

                // The box is taken once, before the mirrors. Each mirror plane passes through the
                // box centre, so the mirrored text keeps the same box, and the move to the origin
                // below can still use its minimum.
                var textBoundingBox = new BoundingBox();
                EvroTra.Tools.Geometry.GetBoundingBox(resultCrv.ToArray(), true, ref textBoundingBox);

                // verticalFlip mirrors across a plane with normal X, reversing the text left to
                // right. horizontalFlip uses normal Y, turning it upside down. Each curve is
                // replaced by a transformed copy.
                if (verticalFlip)
                {
                    for (int i = 0; i < resultCrv.Count; i++)
                    {
                        var flipped = resultCrv[i].DuplicateCurve();
                        flipped.Transform(Transform.Mirror(textBoundingBox.Center, new Vector3d(1, 0, 0)));
                        resultCrv[i] = flipped;
                    }
                }

                if (horizontalFlip)
                {
                    for (int i = 0; i < resultCrv.Count; i++)
                    {
                        var flipped = resultCrv[i].DuplicateCurve();
                        flipped.Transform(Transform.Mirror(textBoundingBox.Center, new Vector3d(0, 1, 0)));
                        resultCrv[i] = flipped;
                    }
                }

                // Translating by the negative box minimum puts the lower-left corner at the
                // origin, which the ByCurve alignment math expects.
                var minVector = new Vector3d(textBoundingBox.Min);
                var toOrigin = Transform.Translation(-minVector);
                for (int i = 0; i < resultCrv.Count; i++)
                {
                    var moved = resultCrv[i].DuplicateCurve();
                    moved.Transform(toOrigin);
                    resultCrv[i] = moved;
                }

                return true;
            }
            catch (Exception ex)
            {
                Type t = System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType;
                if (t != null) Kernel.Log(t.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().ToString(), ex);
                return false;
            }
        }

        /// <summary>
        /// Solid counterpart of the string curve routine. Each character is extruded by distance,
        /// placed after the previous one, optionally mirrored and moved so the block's box minimum
        /// is at the origin. resultBreps is replaced by a new list. Returns false for an empty
        /// string or on exception.
        /// </summary>
        public static bool GetTextBrep(string str, double distance, string fontName, double textSize, double distanceBetweenLetters, FontStyle fontStyle,
            bool verticalFlip, bool horizontalFlip, double rotationAngle, ref List<Brep> resultBreps)
        {
            try
            {
                var chars = str.ToCharArray();
                if (chars.Length < 1)
                {
                    return false;
                }

                resultBreps = new List<Brep>();
                double offsetX = 0;
                foreach (var ch in chars)
                {
                    Brep[] charBreps = null;
                    GetTextBrep(ch, distance, fontName, textSize, fontStyle, ref charBreps);
                    // A character for which no brep came back advances the position by the spacing
                    // alone.
                    if (charBreps != null)
                    {
                        var charBoundingBox = BoundingBox.Empty;
                        EvroTra.Tools.Geometry.GetBoundingBox(charBreps, true, ref charBoundingBox);

                        var moveVector = new Vector3d(offsetX - charBoundingBox.Min.X, 0, 0);
                        var move = Transform.Translation(moveVector);
                        var movedBreps = new List<Brep>();
                        foreach (var b in charBreps)
                        {
                            var moved = b.DuplicateBrep();
                            moved.Transform(move);
                            movedBreps.Add(moved);
                        }

                        charBreps = movedBreps.ToArray();
                        offsetX = offsetX + distanceBetweenLetters + (charBoundingBox.Max.X - charBoundingBox.Min.X);
                        resultBreps.AddRange(charBreps);
                    }
                    else
                    {
                        offsetX = offsetX + distanceBetweenLetters;
                    }
                }

                // The box is taken once, before mirroring, as in the curve routine: mirrors
                // through its centre keep it valid for the final move to the origin.
                var textBoundingBox = BoundingBox.Unset;
                EvroTra.Tools.Geometry.GetBoundingBox(resultBreps.ToArray(), true, ref textBoundingBox);

                if (verticalFlip)
                {
                    for (int i = 0; i < resultBreps.Count; i++)
                    {
                        var flipped = resultBreps[i].DuplicateBrep();
                        flipped.Transform(Transform.Mirror(textBoundingBox.Center, new Vector3d(1, 0, 0)));
                        resultBreps[i] = flipped;
                    }
                }

                if (horizontalFlip)
                {
                    for (int i = 0; i < resultBreps.Count; i++)
                    {
                        var flipped = resultBreps[i].DuplicateBrep();
                        flipped.Transform(Transform.Mirror(textBoundingBox.Center, new Vector3d(0, 1, 0)));
                        resultBreps[i] = flipped;
                    }
                }

                var minVector = new Vector3d(textBoundingBox.Min);
                var toOrigin = Transform.Translation(-minVector);
                for (int i = 0; i < resultBreps.Count; i++)
                {
                    var moved = resultBreps[i].DuplicateBrep();
                    moved.Transform(toOrigin);
                    resultBreps[i] = moved;
                }

                return true;
            }
            catch (Exception ex)
            {
                Type t = System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType;
                if (t != null) Kernel.Log(t.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().ToString(), ex);
                return false;
            }
        }
    }
}
