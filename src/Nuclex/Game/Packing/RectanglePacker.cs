/*
 * Base class of the rectangle packers: an area of fixed size into which rectangles are packed one at a
 * time.
 */
using System.Drawing;

namespace Nuclex.Game.Packing {
  /// <summary>Base class for rectangle packing algorithms</summary>
  public abstract class RectanglePacker {

    private int packingAreaWidth;
    private int packingAreaHeight;

    /// <summary>Initializes a new rectangle packer</summary>
    /// <param name="packingAreaWidth">Width of the packing area</param>
    /// <param name="packingAreaHeight">Height of the packing area</param>
    protected RectanglePacker(int packingAreaWidth, int packingAreaHeight) {
      this.packingAreaWidth = packingAreaWidth;
      this.packingAreaHeight = packingAreaHeight;
    }

    /// <summary>Tries to allocate space for a rectangle in the packing area</summary>
    /// <param name="rectangleWidth">Width of the rectangle to allocate</param>
    /// <param name="rectangleHeight">Height of the rectangle to allocate</param>
    /// <param name="placement">Output parameter receiving the rectangle's placement</param>
    /// <returns>True if space for the rectangle could be allocated</returns>
    public abstract bool TryPack(int rectangleWidth, int rectangleHeight, out Point placement);

    /// <summary>Maximum width the packing area is allowed to have</summary>
    protected int PackingAreaWidth {
      get { return this.packingAreaWidth; }
    }

    /// <summary>Maximum height the packing area is allowed to have</summary>
    protected int PackingAreaHeight {
      get { return this.packingAreaHeight; }
    }
  }
}
