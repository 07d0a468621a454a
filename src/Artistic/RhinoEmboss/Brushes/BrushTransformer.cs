/*
 * Computes how far a point should be displaced by a brush whose centre is a fixed base point, with
 * the brush's profile value scaled by a height.
 */
using System;
using Rhino.Geometry;

namespace EvroTra.Artistic.RhinoEmboss.Brushes
{
    public class BrushTransformer
    {
        private readonly Brush brush_;
        private readonly double height_;
        private readonly double size_;
        private Point3d target_;

        public BrushTransformer(Brush brush, Point3d basePoint,double size,double height)
        {
            brush_ = brush;
            size_ = size;
            height_ = height;
            target_ = basePoint;
        }

        public bool ComputePointTransformation(Point3d vertexPoint3D, ref double delta)
        {

            var d = target_.DistanceTo(vertexPoint3D);
            if (d >= size_)
                return false;
            var ray = size_/ 2;

            // The distance is expressed as a fraction of half the size and turned into a 0–100
            // index, where 100 is the centre. For example, size 10 and distance 2.5 give r 0.5 and
            // z 50. Points beyond half the size make z negative and are rejected.
            var r = d / ray;
            var p = (int)Math.Truncate(r * 100);
            var z = 100 - p;
            if (z < 0)
                return false;
            if (brush_.GetYFromX(z, ref delta))
            {
                delta = delta * height_;
                return true;
            }
            return false;
        }


    }
}
