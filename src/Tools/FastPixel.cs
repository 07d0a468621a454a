using System.Drawing;

namespace EvroTra.Tools
{
    /// <summary>
    /// Fast reading of the colours of a bitmap (through Bitmap32) between Lock and Unlock.
    /// </summary>
    public class FastPixel
    {
        private readonly Bitmap32 _bitmap32;

        public FastPixel(Bitmap bitmap)
        {
            _bitmap32 = new Bitmap32(bitmap);
        }

        public void Lock()
        {
            _bitmap32.LockBitmap();
        }

        /// <summary>
        /// Unlocks the bitmap; its pixels are written back as they are.
        /// </summary>
        public void Unlock(bool setPixels)
        {
            _bitmap32.UnlockBitmap();
        }

        public Color GetPixel(int x, int y)
        {
            byte r, g, b, a;
            _bitmap32.GetPixel(x, y, out r, out g, out b, out a);
            return Color.FromArgb(a, r, g, b);
        }
    }
}
