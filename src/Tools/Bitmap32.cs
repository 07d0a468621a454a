/*
 * Fast pixel access to a bitmap as 32-bit ARGB: LockBitmap copies the pixels into a byte array,
 * GetPixel and SetPixel read and write that array, and UnlockBitmap writes it back into the bitmap.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace EvroTra.Tools
{
    public class Bitmap32
    {
        private Bitmap _bitmap;
        private BitmapData _bitmapData;
        private byte[] _pixels;
        private int _stride;

        public Bitmap32(Bitmap bitmap)
        {
            _bitmap = bitmap;
        }

        /// <summary>
        /// Locks the bitmap and copies its pixels for GetPixel and SetPixel.
        /// </summary>
        public void LockBitmap()
        {
            Rectangle bounds = new Rectangle(0, 0, _bitmap.Width, _bitmap.Height);
            _bitmapData = _bitmap.LockBits(bounds, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            _stride = _bitmapData.Stride;
            _pixels = new byte[_stride * _bitmap.Height];
            Marshal.Copy(_bitmapData.Scan0, _pixels, 0, _pixels.Length);
        }

        /// <summary>
        /// Writes the pixels back into the bitmap and unlocks it.
        /// </summary>
        public void UnlockBitmap()
        {
            Marshal.Copy(_pixels, 0, _bitmapData.Scan0, _pixels.Length);
            _bitmap.UnlockBits(_bitmapData);
            _bitmapData = null;
            _pixels = null;
        }

        public void GetPixel(int x, int y, out byte r, out byte g, out byte b, out byte a)
        {
            int i = y * _stride + x * 4;
            b = _pixels[i];
            g = _pixels[i + 1];
            r = _pixels[i + 2];
            a = _pixels[i + 3];
        }

        public void SetPixel(int x, int y, byte r, byte g, byte b, byte a)
        {
            int i = y * _stride + x * 4;
            _pixels[i] = b;
            _pixels[i + 1] = g;
            _pixels[i + 2] = r;
            _pixels[i + 3] = a;
        }
    }
}
