/*
 * Packs float-sized rectangles one at a time into a fixed area, keeping them close to the origin.
 * The packer keeps the rectangles already placed, a list of free corners sorted by X+Y, and a
 * working region that starts at 1 by 1 and doubles toward the full area only when no corner fits.
 * TryPack asks FindCorner for the first corner where the rectangle fits inside the region without
 * overlap, slides it left or down with GrowRight, then adds the two corners just past the new
 * rectangle's width and height.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
namespace EvroTra.Manufacturing.NestPrecise
{
    /// <summary>
    /// RectanglePacker which packs floating point sized rectangles together using
    /// a greedy algorithm.
    /// </summary>
    /// <remarks>
    /// <para>
    ///   RectanglePacker, which fits square or rectangular objects into another
    ///   square or rectangle, where both the target space and square objects
    ///   given to pack are floating point-based instead of being integer based
    ///   like their equivalent in System.Drawing.
    ///   Floating point precision is given with the PackingAreaWidth and
    ///   PackingAreaHeight properties which accept floating point values.
    /// </para>
    /// </remarks>
    public class NestingRectanglePackerPrecise : RectanglePackerPrecise
    {
        // Width of the area currently in use
        private float _cur_rectangleWidth;

        // Height of the area currently in use
        private float _cur_rectangleHeight;

        // Rectangles already placed
        private List<RectangleF> _current_rectangles;

        // Corners available for the next rectangle, sorted by distance to the origin
        private List<PointF> _corners;

        /// <summary>
        /// Constructor for preset area sized NestingRectanglePackerPrecise
        /// </summary>
        /// <param name="packingAreaWidth">
        /// Width of the area the packer will assign item
        /// positions from
        /// </param>
        /// <param name="packingAreaHeight">
        /// Height of the area the packer will assign item
        /// positions from
        /// </param>
        public NestingRectanglePackerPrecise(float packingAreaWidth, float packingAreaHeight)
            : base(packingAreaWidth, packingAreaHeight)
        {
            this._current_rectangles = new System.Collections.Generic.List<System.Drawing.RectangleF>();
            this._corners = new List<System.Drawing.PointF>();
            // A single corner at the origin, so the first rectangle goes to (0,0) if it fits.
            this._corners.Add(new PointF(0, 0));

            // The working region starts at 1 by 1 and only FindCorner enlarges it.
            this._cur_rectangleWidth = 1;
            this._cur_rectangleHeight = 1;
        }


        /// <summary>
        /// Try in inserting a rectangle position inside the packing area.
        /// </summary>
        /// <param name="rectangleWidth">Width of the rectangle to insert</param>
        /// <param name="rectangleHeight">Height of the rectangle to insert</param>
        /// <param name="placement">
        /// Outputs the position in which the rectangle was placed. Only valid
        /// if this function returns true!
        /// </param>
        /// <returns>True if the rectangle could be placed</returns>
        public override bool TryPack(
      float rectangleWidth, float rectangleHeight,
      out PointF placement
    )
        {
            int chosen = FindCorner(rectangleWidth, rectangleHeight, _cur_rectangleWidth, _cur_rectangleHeight);
            if (chosen == -1)
            {
                // Placement is (0,0) on failure and must be ignored; no packer state has changed.
                placement = new PointF(0, 0);
                return false;
            }
            else
            {
                placement = _corners[chosen];
                GrowRight(ref placement, rectangleWidth, rectangleHeight);
                // Because GrowRight only moves left or down, the rectangle still covers the chosen
                // corner unless it moved by at least its full width or height; only a covered
                // corner is removed, and a free one stays for later rectangles.
                bool first_corner = ((placement.X + rectangleWidth) > _corners[chosen].X) && ((placement.Y + rectangleHeight) > (_corners[chosen].Y));

                #region REMOVE ACTUAL CORNER
                if (first_corner)
                {
                    _corners.RemoveAt(chosen);
                }
                #endregion

                #region ADD TWO NEW CORNER
                // New corners are inserted in X+Y order; corners later covered by other rectangles
                // stay in the list but fail the overlap test.
                AddCorner(new PointF(placement.X + rectangleWidth, placement.Y));
                AddCorner(new PointF(placement.X, placement.Y + rectangleHeight));
                #endregion

                _current_rectangles.Add(new RectangleF(placement.X, placement.Y, rectangleWidth, rectangleHeight));
                return true;

            }
        }

        /// <summary>
        /// Greedy algorithm for the optimization of the packing
        /// </summary>
        /// <param name="placement">Corner recently added</param>
        /// <param name="rectangleWidth">Width of the rectangle placed</param>
        /// <param name="rectangleHeight">Height of the rectangle placed</param>
        private void GrowRight(ref PointF placement, float rectangleWidth, float rectangleHeight)
        {
            // Slides are tested against the whole packing area, not the working region, and move
            // in whole-unit steps.
            RectangleF testRect = new RectangleF(placement.X, placement.Y, rectangleWidth, rectangleHeight);
            float prePlacedX = placement.X;
            while (CheckCoordinates(ref testRect, PackingAreaWidth, PackingAreaHeight))
            {
                prePlacedX = testRect.X;
                // Steps left one unit while the rectangle still fits; prePlacedX keeps the last X
                // that fitted.
                testRect.X--;
            }
            
            testRect.X = placement.X;
            
            float prePlacedY = placement.Y;
            while (CheckCoordinates(ref testRect, PackingAreaWidth, PackingAreaHeight))
            {
                prePlacedY = testRect.Y;
                testRect.Y--;
            }
            
	        // Only the longer slide is applied; on a tie, including no slide at all, Y takes
	        // prePlacedY, which leaves it unchanged when nothing moved.
	        if (placement.X - prePlacedX > placement.Y - prePlacedY)
	        {
	            placement.X = prePlacedX;
	        }
	        else
	        {
	            placement.Y = prePlacedY;
	        }
	    }
		

		/// <summary>
		/// Greedy algorithm for finding the best corner for placing a new rectangle
		/// </summary>
		/// <param name="rectangleWidth">Width of the rectangle to insert</param>
		/// <param name="rectangleHeight">Height of the rectangle to insert</param>
		/// <param name="curr_rW">Current rectangle Width</param>
		/// <param name="curr_rH">Current rectangle Height</param>
		/// <returns> The best corner for the new rectangle</returns>
		private int FindCorner(float rectangleWidth, float rectangleHeight, float curr_rW, float curr_rH)
		{

			var chosen = FindSuitableCorner(rectangleWidth, rectangleHeight, curr_rW, curr_rH);
			if (chosen != -1)
			{
				#region UPDATE CURRENT RECTANGLE
				// The grown region is kept only once a corner fits, so a failed call leaves it as
				// before.
				_cur_rectangleWidth = curr_rW;
				_cur_rectangleHeight = curr_rH;
				#endregion

				#region RETURN RECTANGLE TO PLACE
				return chosen;
				#endregion
			}

			// Height grows when it is below the area's and either the width is at its limit or the
			// height is the smaller side. Example from 1 by 1 with no rectangles placed, fitting 3
			// by 2: 2 by 1, then 2 by 2, then 4 by 2, where it fits at (0,0), assuming the area is
			// at least 4 by 2.
			if ((curr_rH < PackingAreaHeight) && ((curr_rW >= PackingAreaWidth) || (curr_rH < curr_rW))) // If more to the top
			{
				curr_rH = Math.Min(curr_rH * 2, PackingAreaHeight);
			}
			else if (curr_rW < PackingAreaWidth) // If more to the right
			{
				curr_rW = Math.Min(curr_rW * 2, PackingAreaWidth);
			}
			else
			{
				// Both sides have reached the full area and no corner fits, so the rectangle
				// cannot be placed.
				return -1;
			}


			return FindCorner(rectangleWidth, rectangleHeight, curr_rW, curr_rH);

		}

		/// <summary>
		/// Finds the best corner candidate for placing a new rectangle
		/// </summary>
		/// <param name="rectangleWidth">Width of the rectangle to insert</param>
		/// <param name="rectangleHeight">Height of the rectangle to insert</param>
		/// <param name="curr_rW">Current rectangle Width</param>
		/// <param name="curr_rH">Current rectangle Height</param>
		/// <returns>Best corner candidate for new rectangle</returns>
		private int FindSuitableCorner(float rectangleWidth, float rectangleHeight, float curr_rW, float curr_rH)
		{
			RectangleF testRect = new RectangleF(0, 0, rectangleWidth, rectangleHeight);

			// Corners are scanned in stored X+Y order, so the first fit is the nearest to the
			// origin by that sum.
			for (int i = 0; i < (_corners.Count); i++)
			{
				PointF point = _corners[i];
				testRect.X = point.X;
				testRect.Y = _corners[i].Y;
				if (CheckCoordinates(ref testRect, curr_rW, curr_rH))
				{
					return i;
				}
			}
			return -1;
		}
		/// <summary>
		/// Checks if a rectangle cuold be placed in a concrete point or not
		/// </summary>
		/// <param name="rect">Rectangle to test</param>
		/// <param name="area_width">Width of the curren available area</param>
		/// <param name="area_height">HEight of the current available area</param>
		/// <returns>True if the rectangle  can be located inside the area</returns>
        private bool CheckCoordinates(ref RectangleF rect, float area_width, float area_height)
        {
            // Any rectangle reaching below zero or past the given width or height is rejected
            // before the overlap tests.
            if ((rect.X < 0 || rect.Y < 0) || (rect.Right > area_width) || (rect.Bottom > area_height))
            {
                return false;
            }
            for (int i = 0; i < _current_rectangles.Count; i++)
            {
                // RectangleF.IntersectsWith uses strict comparisons, so rectangles that only share
                // an edge are allowed.
                if (_current_rectangles[i].IntersectsWith(rect))
                {
                    return false;
                }
            }
            return true;
        }
		/// <summary>
		/// Keeps the posible corners available for the next rectangle location
		/// </summary>
		/// <param name="c">Corner to be added</param>
		private void AddCorner(PointF c)
		{

			int index = _corners.BinarySearch(c, PointSumComparer.Instance);

			if (index < 0)
			{
				// A negative result is the complement of the insertion point; a found index
				// inserts the new corner beside an equal-sum one, so duplicates are kept.
				index = ~index;
			}
			_corners.Insert(index, c);

		}



		/// <summary>
		/// Compares two points by the sum of their coordinates
		/// </summary>
		private class PointSumComparer : IComparer<PointF>
		{
			public static PointSumComparer Instance = new PointSumComparer();

            public int Compare(PointF left, PointF right)
            {
                // Only the sign of the difference of the coordinate sums matters: (3,1) against
                // (1,2) compares 4 with 3 and returns 1.
                if (((left.X + left.Y) - (right.X + right.Y)) > 0)
                {
                    return 1;
                }
                else if (((left.X + left.Y) - (right.X + right.Y)) < 0)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
		}

    }
}
