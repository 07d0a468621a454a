/*
 * Computes transforms that place repeated copies of one document object along a trimmed rail
 * curve, alternating two sets of X/Y/Z rotations between neighbouring copies. Every property
 * setter calls Update, which looks up the rail and the geometry in the active Rhino document by
 * Guid, divides the rail and builds one transform per division point. While doing so it stores
 * planes from the first two curve frames and raises OnPlanesRefreshed. GetGeometry then duplicates
 * the referenced geometry once per stored transform. Setters that run before both ids resolve
 * leave the transform list empty.
 */
using System;
using System.Collections.Generic;
using Rhino;
using Rhino.Geometry;
using Rhino.DocObjects;


namespace EvroTra.Geometry
{
    public class Chain
    {
        #region Fields

        /// <summary>
        /// Raised inside Update once the even planes are set, so it fires only when the rail yields
        /// at least two division points.
        /// </summary>
        public event EventHandler OnPlanesRefreshed;
        private Guid railId;
        private Guid geometryId;
        /// <summary>
        /// Same list instance for the object's lifetime; Update clears and refills it, so a list
        /// obtained from Transforms changes with each property set.
        /// </summary>
        private readonly List<Transform> transformList;
        /// <summary>
        /// Both zero means the whole rail domain; FindRailCurve overwrites these with the domain
        /// bounds and swaps them when reversed.
        /// </summary>
        private double railT0;
        private double railT1;
        /// <summary>
        /// Angles are in degrees and converted with RhinoMath.ToRadians in Update.
        /// </summary>
        private double xRotationEven;
        private double yRotationEven;
        private double zRotationEven;
        private double xRotationOdd;
        private double yRotationOdd;
        private double zRotationOdd;
        private int elements;
        /// <summary>
        /// Decides whether copies sit on the trimmed rail's end points or only at interior division
        /// points.
        /// </summary>
        private bool includeEnds;

        /// <summary>
        /// Planes through the first two curve frames, refreshed by Update for slider controls.
        /// </summary>
        private Plane planeOddOverZ;
        private Plane planeOddOverY;
        private Plane planeOddOverX;

        private Plane planeEvenOverZ;
        private Plane planeEvenOverY;
        private Plane planeEvenOverX;

        public List<Transform> Transforms
        {
            get { return transformList; }
        }

        public Guid ObjectId
        {
            get { return geometryId; }
            set
            {
                geometryId = value;
                Update();
            }

        }

        public Guid CurveRailId
        {
            get
            {
                return railId;
            }
            set
            {
                railId = value;
                Update();
            }
        }

        public double T0
        {
            get
            {
                return railT0;
            }
            set
            {
                railT0 = value;
                Update();
            }
        }

        public double T1
        {
            get
            {
                return railT1;
            }
            set
            {
                railT1 = value;
                Update();
            }
        }

        public Plane PlaneOddOverZ
        {
            get
            {
                return planeOddOverZ;
            }
        }

        public Plane PlaneOddOverY
        {
            get
            {
                return planeOddOverY;
            }
        }

        public Plane PlaneOddOverX
        {
            get
            {
                return planeOddOverX;
            }
        }

        public Plane PlaneEvenOverZ
        {
            get
            {
                return planeEvenOverZ;
            }
        }

        public Plane PlaneEvenOverY
        {
            get
            {
                return planeEvenOverY;
            }
        }

        public Plane PlaneEvenOverX
        {
            get
            {
                return planeEvenOverX;
            }
        }

        public bool IncludeEnds
        {
            get
            {
                return includeEnds;
            }
            set
            {
                includeEnds = value;
                Update();
            }
        }

        public int Elements
        {
            get
            {
                return elements;
            }
            set
            {
                elements = value;
                Update();
            }
        }

        public double ZRotationOdd
        {
            get
            {
                return zRotationOdd;
            }
            set
            {
                zRotationOdd = value;
                Update();
            }
        }

        public double XRotationOdd
        {
            get
            {
                return xRotationOdd;
            }
            set
            {
                xRotationOdd = value;
                Update();
            }
        }

        public double YRotationOdd
        {
            get
            {
                return yRotationOdd;
            }
            set
            {
                yRotationOdd = value;
                Update();
            }
        }

        public double XRotationEven
        {
            get
            {
                return xRotationEven;
            }
            set
            {
                xRotationEven = value;
                Update();
            }
        }

        public double YRotationEven
        {
            get
            {
                return yRotationEven;
            }
            set
            {
                yRotationEven = value;
                Update();
            }
        }

        public double ZRotationEven
        {
            get
            {
                return zRotationEven;
            }
            set
            {
                zRotationEven = value;
                Update();
            }
        }

        #endregion Fields

        /// <summary>
        /// Fields are set directly here, so no Update runs until a property is assigned; the
        /// remaining planes start as default structs.
        /// </summary>
        public Chain()
        {
            transformList = new List<Transform>();

            planeOddOverZ = Plane.Unset;

            elements = 5;

            xRotationOdd = -45.0d;
            xRotationEven = 45.0d;
        }

        private void Update()
        {
            transformList.Clear();

            Curve railCurve = FindRailCurve();
            GeometryBase geometry = FindGeometryReference();

            if (railCurve == null)
                return;

            if (geometry == null)
                return;

            // DivideByCount returns segmentCount + 1 points with ends and segmentCount - 1 without
            // on an open curve, so both branches give elements points: with 5, ends on divides
            // into 4 segments (5 points), ends off into 6 segments (5 interior points).
            int adjustedElements = elements;

            if (includeEnds)
                adjustedElements--;
            else
                adjustedElements++;

            double[] paramArray = railCurve.DivideByCount(adjustedElements, includeEnds);
            // Copies rotate about the geometry's bounding box centre rather than its own origin.
            Plane center = Plane.WorldXY;
            center.Origin = geometry.GetBoundingBox(true).Center;

            for (int i = 0; i < paramArray.Length; i++)
            {
                Plane railFrame;
                bool success = railCurve.FrameAt(paramArray[i], out railFrame);

                // -- Get nice plane for UI panel slider control
                if (i == 0)
                {
                    planeOddOverZ = new Plane(railFrame);
                    planeOddOverY = new Plane(railFrame.Origin, railFrame.YAxis);
                    planeOddOverX = new Plane(railFrame.Origin, railFrame.XAxis);
                }
                else if (i == 1)
                {
                    planeEvenOverZ = new Plane(railFrame);
                    planeEvenOverY = new Plane(railFrame.Origin, railFrame.YAxis);
                    planeEvenOverX = new Plane(railFrame.Origin, railFrame.XAxis);

                    if (OnPlanesRefreshed != null)
                        OnPlanesRefreshed(this, null);
                }

                double alpha, beta, gamma;
                // Index 0 is the first copy, counted as odd, so the first, third and fifth copies
                // take the odd angles.
                if (i % 2 == 0)
                {
                    alpha = xRotationOdd;
                    beta = yRotationOdd;
                    gamma = zRotationOdd;
                }
                else
                {
                    alpha = xRotationEven;
                    beta = yRotationEven;
                    gamma = zRotationEven;
                }

                // Rightmost factors apply first: move the box centre to the world origin, rotate
                // about world X, then Y, then Z, then map WorldXY onto the rail frame; a centre at
                // (10, 0, 0) is first shifted by (-10, 0, 0).
                Plane unsetPlane = Plane.WorldXY;
                Transform goldRatioCenter = Transform.Translation(unsetPlane.Origin - center.Origin);
                Transform goldRatioX = Transform.Rotation(RhinoMath.ToRadians(alpha), Plane.WorldXY.XAxis, Plane.WorldXY.Origin);
                Transform goldRatioY = Transform.Rotation(RhinoMath.ToRadians(beta), Plane.WorldXY.YAxis, Plane.WorldXY.Origin);
                Transform goldRatioZ = Transform.Rotation(RhinoMath.ToRadians(gamma), Plane.WorldXY.ZAxis, Plane.WorldXY.Origin);
                Transform sourceToRail = Transform.PlaneToPlane(Plane.WorldXY, railFrame);

                Transforms.Add(sourceToRail * goldRatioZ * goldRatioY * goldRatioX * goldRatioCenter);
            }
        }

        #region Helper Methods

        /// <summary>
        /// Besides returning the trimmed rail, this normalizes railT0 and railT1 in place without
        /// calling Update, so T0 and T1 report the adjusted values afterwards.
        /// </summary>
        private Curve FindRailCurve()
        {
            RhinoObject rhObj = RhinoDoc.ActiveDoc.Objects.Find(this.railId);

            if (rhObj == null)
                return null;

            if (rhObj.Geometry is Curve)
            {
                Curve workingRef = rhObj.Geometry as Curve;

                // Comparing against double.Epsilon passes only for an exact zero, so any nonzero
                // parameter pair is kept as given.
                if ((Math.Abs(railT0 - 0.0d) < double.Epsilon) && (Math.Abs(railT1 - 0.0d) < double.Epsilon))
                {
                    railT0 = workingRef.Domain.Min;
                    railT1 = workingRef.Domain.Max;
                }

                // Swapped so the Interval passed to Trim is always increasing.
                if (railT0 > railT1)
                {
                    double tempDouble = railT0;
                    railT0 = railT1;
                    railT1 = tempDouble;
                }

                Curve trimCrv = workingRef.Trim(new Interval(railT0, railT1));
                return trimCrv;
            }
            else
                return null;
        }

        /// <summary>
        /// Returns the document object's own geometry, not a copy; callers that transform it must
        /// duplicate first, as GetGeometry does.
        /// </summary>
        private GeometryBase FindGeometryReference()
        {
            RhinoObject rhObj = RhinoDoc.ActiveDoc.Objects.Find(this.geometryId);

            if (rhObj == null)
                return null;

            return rhObj.Geometry;
        }

        /// <summary>
        /// Builds fresh copies on each call, so changes to the returned geometry never reach the
        /// document object.
        /// </summary>
        public List<GeometryBase> GetGeometry()
        {
            List<GeometryBase> geometryList = new List<GeometryBase>();

            // Recomputes when the list is empty, which retries the document lookups if earlier
            // setters ran before the ids resolved.
            if ((transformList == null) || (transformList.Count == 0))
                Update();

            if (transformList != null)
            {
                foreach (Transform item in transformList)
                {
                    // The reference is looked up again for every transform, and each copy receives
                    // exactly one transform.
                    GeometryBase geo = FindGeometryReference().Duplicate();
                    geo.Transform(item);
                    geometryList.Add(geo);
                }
            }

            return geometryList;
        }

        #endregion Helper Methods
    }
}
