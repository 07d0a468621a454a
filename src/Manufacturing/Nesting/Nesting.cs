/*
 * Computes where each object's bounding box goes on a flat table of fixed size, using an integer
 * rectangle packer and a spacing margin. Each successful TryToPlace call reserves space in the
 * packer, so objects are placed one after another, and Reset clears all placements while keeping
 * the table size and spacing.
 */
using System;
using Rhino;
using Rhino.Geometry;
using System.Drawing;

namespace EvroTra.Manufacturing.Nesting
{
	/// <summary>
	/// Places bounding boxes on a flat table using rectangle packing.
	/// </summary>
	public class Nesting
	{
		private EvsaVan.NestingRectanglePacker _rectPacker;
		private double _maxX;
		private double _maxY;
		private double _distance;
		
		public Nesting(double x, double y)
		{
			// Table size is truncated to whole units, so a 10.9 by 5.5 table packs as 10 by 5.
			_rectPacker = new EvsaVan.NestingRectanglePacker((int)Math.Truncate(x), (int)Math.Truncate(y));
			_maxX = x;
			_maxY = y;
			// Default distance
			this.Distance = 0;
		}
		
		public double Distance
		{
			get { return this._distance; }
			set { this._distance = value; }
		}
		
		public void Reset()
		{
			_rectPacker = new EvsaVan.NestingRectanglePacker((int)Math.Truncate(_maxX), (int)Math.Truncate(_maxY));
		}
		
		public bool TryToPlace(BoundingBox bboxObject, ref Transform transform)
		{
			// Inflate the BBox to ensure a minimum distance between objects
			bboxObject.Inflate(this._distance, this._distance, 0);
			
			// The required object's space is the BoundingBox width and height
			var width = (int)Math.Ceiling(bboxObject.Max.X-bboxObject.Min.X);
			// Inflate grows both sides, so the width gains twice the distance: a 3.2 wide box with
			// distance 0.5 becomes 4.2 and is reserved as 5.
			var height = (int)Math.Ceiling(bboxObject.Max.Y-bboxObject.Min.Y);
			// We want to pack something of these dimensions:
			// Returns the placement point for the item in the square
			Point newLocation;
			if (!_rectPacker.TryPack(width, height, out newLocation))
			{
				// If no space could be found, the Transform is set to unset and false is returned
				transform = Transform.Unset;
				return false;
			}
			
			// We translate the object first to Point3d.Origin, then from
			// there into the square packing
            Transform moveFromOrigin = Transform.Translation(-bboxObject.Min.X,-(bboxObject.Min.Y),0);
            Transform moveToFlatTable = Transform.Translation(newLocation.X, newLocation.Y,0);
            
			// Min comes from the inflated box, so the object lands one spacing distance in from
			// its packed corner; both steps are translations, so their order does not change the
			// result.
			transform = moveFromOrigin*moveToFlatTable;
			return true;
		}
	}
}
