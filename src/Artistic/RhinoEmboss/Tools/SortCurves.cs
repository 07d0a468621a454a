/*
 * Groups planar curves into nesting levels so that a point or a curve can be classed by how deeply
 * it is nested. The constructor copies the input and runs Sort at once. Sort peels the set layer
 * by layer: each pass takes every curve that no other remaining curve contains, puts the closed
 * ones into a new level and the open ones into OpenCurves. Level 0 therefore holds the outermost
 * closed curves, level 1 the curves directly inside them, and so on. MustBeTransformed and
 * OffsetDirection decide their answers from whether that level index is even or odd.
 */
#region using

using System;
using System.Collections.Generic;
using Rhino.Geometry;
using System.Linq;

#endregion

namespace EvroTra.Artistic.RhinoEmboss.Tools
{
    public class SortCurves
    {
        #region Private variables
        List<Curve> _curves;
        List<Curve> _openCurves;
        List<List<Curve>> _curvesClosedSorted;
        /// <summary>
        /// Plane used for every containment test. It is WorldXY when the one-argument constructor
        /// is used.
        /// </summary>
        Plane _plane;
        #endregion

        #region Constructor

        public SortCurves(IEnumerable<Curve> curves, Plane plane)
        {
            _plane = plane;
            _curves = new List<Curve>();
            foreach (Curve c in curves)
            {                 
                _curves.Add(c);
            }
            Sort();
        }

        public SortCurves(IEnumerable<Curve> curves)
            : this(curves, Plane.WorldXY)
        {
        }
        #endregion

        #region public methods


        /// <summary>
        /// Replacing this list does not run Sort again, so SortedClosedCurves and OpenCurves still
        /// describe the curves given at construction.
        /// </summary>
        public List<Curve> Curves
        {
            get { return _curves; }
            set { _curves = value; }
        }

        public List<List<Curve>> SortedClosedCurves
        {
            get { return _curvesClosedSorted; }
            set { _curvesClosedSorted = value; }
        }

        public List<Curve> OpenCurves
        {
            get { return _openCurves; }
            set { _openCurves = value; }
        }

        /// <summary>
        /// Levels are scanned outermost first and each hit overwrites the result, so the deepest
        /// level holding the point decides: an even level gives true, an odd one false. For
        /// example, a point inside a level-0 outline and inside a level-1 curve within it gives
        /// false; if it also lies in a level-2 curve, the result is true. A point inside no curve
        /// gives false.
        /// </summary>
        public bool MustBeTransformed(Point3d pt)
        {
            bool result = false;
            for (int i = 0; i < _curvesClosedSorted.Count; i++)
            {
                if (IsPointInsideCurves(pt, _curvesClosedSorted[i]))
                {
                    if (i%2 == 0)
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// Returns Inside when c is in an even level, Outside when it is in an odd level, and None
        /// when c is in no level, as with any open curve.
        /// </summary>
        public CurveDirection OffsetDirection(Curve c)
        {
            int i = 0;
            foreach (List<Curve> items in _curvesClosedSorted)
            {
                if (items.Contains(c))
                {
                    switch (i%2 == 0)
                    {
                        case true:
                            return CurveDirection.Inside;
                        default:
                            return CurveDirection.Outside;
                    }
                }
                i++;
            }
            return CurveDirection.None;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Only a strict Inside counts, so a point lying exactly on a curve is not inside.
        /// </summary>
        private bool IsPointInsideCurves(Point3d p, IEnumerable<Curve> curves)
        {
            foreach (var c in curves)
            {
                if (c.Contains(p, _plane) == Rhino.Geometry.PointContainment.Inside)
                {
                    return true;
                }
            }
            return false;
        }


        private void Sort()
        {
            _curvesClosedSorted = new List<List<Curve>>();
            _openCurves = new List<Curve>();
            List<Curve> inNotSorted = new List<Curve>(_curves);
            List<Curve> sortedItems;
            Sort(inNotSorted, out sortedItems);
            // Each pass removes the curves it selected from inNotSorted, and the loop ends once a
            // pass selects none. A pass made only of open curves still adds an empty level, which
            // shifts the even/odd parity of every deeper level.
            while (sortedItems.Count > 0)
            {
                List<Curve> d = new List<Curve>();
                foreach (Curve c in sortedItems)
                {
                    if (c.IsClosed)
                    {
                        d.Add(c);
                    }
                    else
                    {
                        _openCurves.Add(c);
                    }                                    
                }
                _curvesClosedSorted.Add(d);
                foreach (Curve c in sortedItems)
                {
                    inNotSorted.Remove(c);
                }
                Sort(inNotSorted, out sortedItems);
            }
        }

        /// <summary>
        /// Keeps the selected curves in their input order. Each curve is tested against all the
        /// others, so one pass costs about n² containment checks.
        /// </summary>
        private void Sort(IEnumerable<Curve> notSorted, out List<Curve> sorted)
        {
            List<int> sortedAux = new List<int>();
            var notSortedAux = new List<Curve>(notSorted);
            for (int i = 0; i < notSortedAux.Count; i++)
            {
                if (IsCurveNotContained(notSortedAux, i))
                {
                    sortedAux.Add(i);
                }
            }
            sorted = sortedAux.Select(p => notSortedAux[p]).ToList();
        }

        private bool IsCurveNotContained(IList<Curve> notSorted, int i)
        {
            for (int j = 0; j < notSorted.Count; j++)
            {
                if (j != i)
                {
                    bool flag = EsCurvaAContinguda(notSorted[i], notSorted[j]);

                    if (flag)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true when a lies inside b, and b must be closed. An open a counts as inside when
        /// all 11 points from DivideByCount(10, true), ends included, are not outside b, so points
        /// lying on b are allowed. A closed a is checked with the planar region test at tolerance
        /// 0.001.
        /// </summary>
        public bool EsCurvaAContinguda(Curve a, Curve b)
        {
            if (!b.IsClosed) { return false; }
            if (!a.IsClosed)
            {
                var t = a.DivideByCount(10, true);
                return (t.All(p => b.Contains(a.PointAt(p), _plane) != PointContainment.Outside));
            }
            else if (Rhino.Geometry.Curve.PlanarClosedCurveRelationship(a, b, _plane, 0.001) ==
                RegionContainment.AInsideB)
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
