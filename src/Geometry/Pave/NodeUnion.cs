/*
 * Links two PaveNode objects and derives spacing limits from their stone radii and a gap: MinDist
 * is r1+r2+gap, MaxDist adds MaxLengthFactor of that, and MaxDistClear adds a tenth. The limits
 * are cached behind a -1 sentinel and filled lazily. UpdateSize clears the cache; setting Gap
 * recomputes it. ComputeForce turns the nodes' current distance into a vector, and Force hands it
 * to either node with a matching sign.
 */
using System;
using Rhino.Geometry;

namespace EvroTra.Geometry.Pave
{
    public class NodeUnion
    {
        private PaveNode node1;
        private PaveNode node2;

        /// <summary>
        /// The value -1 marks a limit as not yet computed. Radii and gaps are expected to keep real
        /// limits above it.
        /// </summary>
        private double     gap        = 0;
        private double     maxDist    = -1;
        private double     maxDistClear = -1;
        private double     minDist    = -1;

        private Vector3d   force      = Vector3d.Unset;
        
        /// <summary>
        /// Changing this field does not refresh a cached MaxDist; that only happens through the Gap
        /// setter or UpdateSize.
        /// </summary>
        public double MaxLengthFactor = 0.37;
        public int    Node1;
        public int    Node2;

        /// <summary>
        /// The gap is assigned to the field directly, bypassing the setter, so all limits start
        /// unset and are computed on first read.
        /// </summary>
        public NodeUnion(int n1, int n2, PaveNode nd1, PaveNode nd2, double gap, double maxLength)
        {
            Node1   = n1;
            Node2   = n2;
            node1   = nd1;
            node2   = nd2;
            this.gap   = gap;

            maxDist = -1.0;
            minDist = -1.0;
            force   = Vector3d.Unset;
            MaxLengthFactor = maxLength;
        }

        public double Gap
        {
            get { 
                
                return gap; 

            }
            set {

                gap = value;

                // Example with radii 1 and 2, gap 0.5 and factor 0.37: MinDist = 3.5, MaxDist =
                // 3.5 + 1.295 = 4.795, and MaxDistClear = 3.5 + 0.35 = 3.85.
                maxDist = node1.StoneRadius + node2.StoneRadius + gap + (node1.StoneRadius + node2.StoneRadius + gap) * MaxLengthFactor;
                minDist = node1.StoneRadius + node2.StoneRadius + gap;
                maxDistClear = node1.StoneRadius + node2.StoneRadius + gap + (node1.StoneRadius + node2.StoneRadius + gap) * 0.1;
                
            }
        }

        public double MaxDist
        {
            get
            {

                if (maxDist == -1.0)
                {
                    maxDist = node1.StoneRadius + node2.StoneRadius + gap + (node1.StoneRadius + node2.StoneRadius + gap) * MaxLengthFactor;
                }
                return maxDist;

            }
        }

        public double MaxDistClear
        {
            get
            {

                if (maxDistClear == -1.0)
                {
                    maxDistClear = node1.StoneRadius + node2.StoneRadius + gap + (node1.StoneRadius + node2.StoneRadius + gap) * 0.1;
                }
                return maxDistClear;

            }
        }

        public double MinDist
        {
            get
            {
                if (minDist == -1.0) {
                    minDist = node1.StoneRadius + node2.StoneRadius + gap;
                }
                return minDist;
            }
        }

        public double Distance
        {
            get { return (node1.Coord - node2.Coord).Length; }
        
        }

        /// <summary>
        /// Starts from the raw vector node2 − node1; any type other than the two handled here keeps
        /// that vector as the force.
        /// </summary>
        public void ComputeForce(ForceType type)
        {
            force = node2.Coord - node1.Coord;
            if (type == ForceType.EndPoint)
            {
                // The 0.01 margin treats nodes just at MinDist as too close. The reversed vector
                // is scaled without unitizing, so its length is distance × MaxDist × 100.
                if (force.Length < MinDist + 0.01)
                {
                    force.Reverse();
                    force = force * MaxDist * 100;
                }
                else if (force.Length > MaxDist)
                {
                    // the stone is dropped off
                    force = new Vector3d(0, 0, 0);
                }
            }
            // After the reversal the vector points from node2 to node1, so a positive force on
            // Node1 pushes the pair apart.
            if (type == ForceType.Expanding)
            {
                force.Reverse();
                double length = force.Length;
                if (length <= MinDist)
                {
                    force.Unitize();
                    force = force * MaxDist * 100;
                    return;
                }
                if (length >= MaxDist)
                {
                    force = new Vector3d(0, 0, 0);
                    return;
                }

                // The magnitude is MaxDist − length, falling linearly to zero at MaxDist. With the
                // limits above, a length of 4 gives 4.795 − 4 = 0.795.
                double d = MaxDist - MinDist;
                force.Unitize();
                force *= d - (length - MinDist);
            }
        }

        /// <summary>
        /// Returns the force as seen by node index i. Node1 gets it unchanged; any other index, not
        /// only Node2, gets it negated.
        /// </summary>
        public Vector3d Force(int i)
        {
            if(force == Vector3d.Unset)
            force = node2.Coord - node1.Coord;
            
            if (i == Node1)
                return force;
            else
                return -force;
        }

        public void ResetForce()
        {
            force = force = Vector3d.Unset;
        }

        /// <summary>
        /// Call this after either node's StoneRadius changes, so the limits are rebuilt from the
        /// new radii.
        /// </summary>
        public void UpdateSize()
        {
            maxDist = -1.0;
            maxDistClear = -1.0;
            minDist = -1.0;
            force   = Vector3d.Unset;
        }
    }
}
