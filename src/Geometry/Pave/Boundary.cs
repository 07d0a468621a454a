/*
 * Holds one boundary curve together with a rail curve, two distances and an identifier. The
 * four-argument constructor fills every value and gives the boundary a fresh Guid. The
 * single-curve constructor gives it Guid.Empty, leaves the rail null and both distances at zero.
 */
using System;

using Rhino;
using Rhino.Geometry;

namespace EvroTra.Geometry.Pave
{
    public class Boundary
    {
        private Guid id;
        private double distanceToBound;
        private double distanceToStone;
        private NurbsCurve original;
        private NurbsCurve rail;

        /// <summary>
        /// dist is stored behind DistanceToBord and dmt behind StoneRad. A new Guid is drawn on
        /// every call, so two boundaries built from the same curves still get different Ids.
        /// </summary>
        public Boundary(NurbsCurve original, NurbsCurve rail, double dist, double dmt)
        {
            id = Guid.NewGuid();
            this.original = original;
            Rail = rail;
            DistanceToBord = dist;
            distanceToStone = dmt;
        }

        /// <summary>
        /// Callers must check Rail for null before using a boundary built this way, and Id cannot
        /// tell such boundaries apart.
        /// </summary>
        public Boundary(NurbsCurve original)
        {
            this.id = Guid.Empty;
            this.original = original;
            Rail = null;
        }

        public double StoneRad
        {
            get { return distanceToStone; }
            set { distanceToStone = value; }
        }

        public Guid Id
        {
            get { return id; }
        }

        public NurbsCurve OriginalCurve
        {
            get { return original; }
        }

        public double DistanceToBord
        {
            get { return distanceToBound; }
            set { distanceToBound = value; }
        }

        public NurbsCurve Rail
        {
            get { return rail; }
            set { rail = value; }
        }
    }
}
