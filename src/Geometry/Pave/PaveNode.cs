/*
 * Defines the pave node, a stone with a position, radius and flags, plus plain parameter classes
 * that carry node, union and gem data as public fields. The node's connections are kept as integer
 * references in ConnectedNodes.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

using Rhino.Geometry;

namespace EvroTra.Geometry.Pave
{
    public class PaveNode
    {
        public bool Boundary;
        public Guid BoundGuid;
        /// <summary>
        /// Integer references, matching the integer Node1 and Node2 values used by NodeUnion.
        /// </summary>
        public List<int> ConnectedNodes;
        public bool Fixed;
        private Point3d position;
        private double radius;
        private bool bad;

        /// <summary>
        /// Leaves ConnectedNodes null and every flag false.
        /// </summary>
        public PaveNode() { }

        /// <summary>
        /// The Boundary and Fixed flags start false, and BoundGuid keeps its default value.
        /// </summary>
        public PaveNode(double radius, Point3d position)
        {
            Boundary      = false;
            StoneRadius   = radius;
            Coord         = position;
            Fixed         = false;
            ConnectedNodes = new List<int>();
        }

		#region Properties
		public Point3d Coord
		{
			get { return position; }
			set { position = value; }
		}

		public double StoneRadius
		{
			get { return radius; }
			set { radius = value; }
		}
        public bool Bad
        {
            get { return bad; }
            set { bad = value; }
        }
        #endregion
	}

    /// <summary>
    /// The lists are not created here, so they stay null until a caller assigns them.
    /// </summary>
    public class PaintingParams
    {
        public List<NodeParams> Nodes;
        public List<UnionsParams> Unions;

        public PaintingParams() { }
    }

    public class UnionsParams
    {
        public Line Lin;
        public double Gap;
        public double MinDist;
        public double Dist;
    }

    public class NodeParams
    {
        public Point3d Position;
        public double Radius;
        public bool Fixed;
        public bool Boundary;
        public bool Bad;
    }

    public class GemParams
    {
        public Point3d Position;
        public Plane Plane;
        public double Radius;
        public bool Fixed;
        public bool Boundary;
    }

    public class AddingNewNode
    {
        public Line Line;
        public int Distance;
        public DistanceAnalisys DistAnalisys;
    }
}
