using System;
using System.Collections.Generic;
using Nuclex.Game.Packing;
using System.Drawing;

namespace EvsaVan
{
    public class NestingRectanglePacker : RectanglePacker
    {
        private int packingSizeX;
        private int packingSizeY;
        private List<Rectangle> points;
        private List<Point> placements;

        public NestingRectanglePacker(int packingAreaWidth, int packingAreaHeight) : base(packingAreaWidth, packingAreaHeight)
        {
            points = new List<Rectangle>();
            placements = new List<Point>();
            placements.Add(new Point(0, 0));
            packingSizeX = packingSizeY = 1;
        }

        public override bool TryPack(int rectangleWidth, int rectangleHeight, out Point placement)
        {
            int placementIndex = innerTryPack(rectangleWidth, rectangleHeight, packingSizeX, packingSizeY);

            if (placementIndex == -1)
            {
                placement = new Point(0, 0);
                return false;
            }

            // Store the placement location of the rectangle
            placement = placements[placementIndex];

            optimizeStonesPositions(ref placement, rectangleWidth, rectangleHeight);

            bool needsExtending = ((placement.X + rectangleWidth > placements[placementIndex].X) && (placement.Y + rectangleHeight > placements[placementIndex].Y));
            if (needsExtending)
            {
                placements.RemoveAt(placementIndex);
            }

            // Add the new placement opportunities created by placing the rectangle
            addPlacement(new Point(placement.X + rectangleWidth, placement.Y));
            addPlacement(new Point(placement.X, placement.Y + rectangleHeight));

            // Immediately record the rectangle as placed
            points.Add(new Rectangle(placement.X, placement.Y, rectangleWidth, rectangleHeight));

            return true;
        }

        private void optimizeStonesPositions(ref Point placemen, int rectangleWidth, int rectangleHeight)
        {
            Rectangle rect = new Rectangle(placemen.X, placemen.Y, rectangleWidth, rectangleHeight);
            int dx = placemen.X;
            while (isPositionCorrect(ref rect, PackingAreaWidth, PackingAreaHeight))
            {
                dx = rect.X;
                rect.X--;
            }
            rect.X = placemen.X;

            int dy = placemen.Y;
            while (isPositionCorrect(ref rect, PackingAreaWidth, PackingAreaHeight))
            {
                dy = rect.Y;
                rect.Y--;
            }
            if((placemen.X - dx) > (placemen.Y - dy))
                placemen.X = dx;
            else
                placemen.Y = dy;
        }

        private int innerTryPack(int rectangleWidth, int rectangleHeight, int widthHeur, int heightHeur)
        {
            int result;

            // Attempt to find a placemnet solution with the current packing area size
            result = findPlacement(rectangleWidth, rectangleHeight, widthHeur, heightHeur);
            if (result != -1)
            {
                packingSizeX = widthHeur;
                packingSizeY = heightHeur;
                return result;
            }

            // If we arrived here, we could not find any placement opportunity for the rectangle.
            // Find out if the packer could acquire the required space.
            bool canExtendWidth = widthHeur < PackingAreaWidth;
            bool canExtendHeight = heightHeur < PackingAreaHeight;
            bool preferWidth = (!canExtendWidth) || (heightHeur < widthHeur);

            if (canExtendHeight && preferWidth)
            {
                return innerTryPack(rectangleWidth,
                                    rectangleHeight,
                                    widthHeur,
                                    Math.Min(heightHeur * 2, PackingAreaHeight)
                                   );
            }
            else if (canExtendWidth)
            {
                return innerTryPack(rectangleWidth, rectangleHeight,
                                    Math.Min(widthHeur * 2, PackingAreaWidth),
                                    heightHeur
                    );
            }
            else
            {
                return -1;
            }
        }

        private int findPlacement(int rectangleWidth, int rectangleHeight, int widthHeur, int heightHeur)
        {
            Rectangle candidate = new Rectangle(0, 0, rectangleWidth, rectangleHeight);

            // Try to find a suiteable location for the rectangle in the list of
            // determined placement opportunities     
            for (int index = 0; index < placements.Count; ++index)
            {
                Point location = placements[index];

                // Check if the rectangle fits at the placemnet opportunity being tested
                candidate.X = location.X;
                candidate.Y = placements[index].Y;

                if (isPositionCorrect(ref candidate, widthHeur, heightHeur))
                {
                    // The rectangle fits at the placement opportunity being tested
                    return index;
                }
            }

            // None of the existing placment opportunities suited the rectangle being placed
            return -1;
        }

        private bool isPositionCorrect(ref Rectangle candidate, int widthHeur, int heightHeur)
        {
            // Check if the rectangle fits inside the packing area
            bool fits = (candidate.X >= 0) && (candidate.Y >= 0) &&
                        (candidate.Right <= widthHeur) &&
                        (candidate.Bottom <= heightHeur);
            if (!fits)
            {
                return false; // If it doesn't it is no good
            }

            // Check if it overlaps any other rectangle already placed
            for (int index = 0; index < points.Count; ++index)
            {
                if (points[index].IntersectsWith(candidate))
                {
                    return false; // If it does it is no good
                }
            }

            return true; // The rectangle fits
        }

        private void addPlacement(Point location)
        {

            // Find the placement opportunities insert position that keeps the
            // list sorted
            int index = placements.BinarySearch(location, PlacementComparer.Default);
            if (index < 0)
            {
                index = ~index;
            }

            // Insert the placement placement opportunities at the target position
            placements.Insert(index, location);
        }

        private class PlacementComparer : IComparer<Point>
        {
            /// <summary>Default instance of the placement sorter to use</summary>
            public static PlacementComparer Default = new PlacementComparer();

            /// <summary>Compares a placement to another</summary>
            /// <param name="left">First placement that will be compared</param>
            /// <param name="right">Second placement that will be compared</param>
            /// <returns>
            ///   A signed number indicating the relative values of a and b
            /// </returns>
            public int Compare(Point left, Point right)
            {
                // Smaller points first (by sum of coordinates)
                return (left.X + left.Y) - (right.X + right.Y);
            }
        }
    }
}
