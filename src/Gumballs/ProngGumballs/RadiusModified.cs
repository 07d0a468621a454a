/*
 * Event data for four kinds of edit, each constructor storing its two arguments in field order: a
 * radius variation with the new radius, an orientation variation with the new orientation, a 2D
 * deviation with the new in-plane point, and the pair Tini and Tend.
 */
using System;
using Rhino.Geometry;

namespace EvroTra.Gumballs.ProngGumballs
{
    public class RadiusModified : EventArgs
    {
        public double RadiusVariation;
        public double Radius;

        public RadiusModified(double rad, double newRad)
        {
            RadiusVariation = rad;
            Radius = newRad;
        }
    }

    public class OrientationModified : EventArgs
    {
        public double OrientationVar;
        public double NewOrient;

        public OrientationModified(double t, double newT)
        {
            OrientationVar = t;
            NewOrient = newT;
        }
    }

    public class PositionOnplaneModified : EventArgs
    {
        public Vector2d Deviation;
        public Point2d NewPos;

        public PositionOnplaneModified(Vector2d newP, Point2d newpos)
        {
            Deviation = newP;
            NewPos = newpos;
        }
    }

    public class PositionModified : EventArgs
    {
        public double Tini;
        public double Tend;
        public PositionModified(double t, double t2)
        {
            Tini = t;
            Tend = t2;
        }
    }
}
