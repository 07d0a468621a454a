/*
 * Turns a bitmap into an RTF picture whose hex payload and sizes are worked out from the bitmap
 * and a DPI. The constructors choose a format, taking JPEG or PNG from the bitmap's raw format and
 * WMF otherwise, and a DPI, then SetDpi derives the goal size in twips and the WMF-format original
 * size. HexData encodes the bitmap on first read and caches the text. Changing Format clears that
 * cache. WMF encoding records the bitmap into an in-memory enhanced metafile and converts it
 * through GDI+ into WMF bytes.
 */
#region [Using directives]

using System;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using Annotations;

#endregion

namespace EvroTra.RTF.Contents
{
	/// <summary>
	/// Allows embeding image into a rtf document
	/// </summary>
    [IndexedName("pict")]
    [EnclosingGroup]
	public class RtfImage : RtfParagraphContentBase
	{
		//Constants
		#region [Constants ]

		/// <summary>
		/// Standard units of measure for WMF images are multiples of 2,540 (see msdn help Platform SDK/GDI/Using WMF)
		/// </summary>
		const int UMWmf = 2540;
		#endregion

		//Fields
		#region [Fields]

		/// <summary>
		/// Source bitmap
		/// </summary>
		private Bitmap _originalBitmap;

		/// <summary>
		/// DPI X source bitmap.
		/// </summary>
		/// <remarks>
		/// If bitmap don't supply any DPI then 96 will be used (96.0 is the default value)
		/// see msdn MSDN_DPI
		/// </remarks>
		private float _dpiX;

		/// <summary>
		/// DPI Y source bitmap
		/// </summary>
		private float _dpiY;
		
		/// <summary>
		/// Width in Wmf units of measurement
		/// </summary>
		private int _widthInWmfUm;
		
		/// <summary>
		/// Height in Wmf units of measurement
		/// </summary>		
		private int _heightInWmfUm;
		
		/// <summary>
		/// hexadecimal string conversion of bitmap into RTF markup.
		/// </summary>
		private string _hexData;

		/// <summary>
		/// Scale percentages for the picture; the default of 100 leaves the goal size unscaled.
		/// </summary>
		private int _scaleX = 100;

		private int _scaleY = 100;
        
		/// <summary>
		/// Width that control the layout engine
		/// </summary>
		private int _width;
		
		/// <summary>
		/// Height that control the layout engine
		/// </summary>
		private int _height;

		/// <summary>
		/// Image format to be used
		/// </summary>
		private RtfImageFormat _format = RtfImageFormat.Wmf;
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="RtfImage"/> class.
		/// </summary>
		/// <param name="bitmap">Bitmap image to be embeded</param>
		public RtfImage(Bitmap bitmap)
		{
			// Any raw format other than JPEG or PNG, such as BMP, GIF or a bitmap built in memory,
			// falls back to WMF.
			RtfImageFormat imageFormat = RtfImageFormat.Wmf;
			if (bitmap.RawFormat.Equals(ImageFormat.Jpeg))
			{
				imageFormat = RtfImageFormat.Jpeg;
			}
			else if (bitmap.RawFormat.Equals(ImageFormat.Png))
			{
				imageFormat = RtfImageFormat.Png;
			}
			Init(bitmap, imageFormat);			
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RtfImage"/> class.
		/// </summary>
		/// <param name="bitmap">Bitmap image to be embeded</param>
		/// <param name="format">Image format for the embedding operation</param>
		/// <exception cref="ArgumentNullException">when <paramref name="bitmap"/> is <c>null</c></exception>
		public RtfImage(Bitmap bitmap, RtfImageFormat format)
		{
			// The DPI is read from a Graphics object created on the bitmap, so it follows the
			// bitmap's own resolution.
			Init(bitmap, format);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RtfImage"/> class.
		/// </summary>
		/// <param name="bitmap">Bitmap image to be embeded</param>
		/// <param name="format">Image format for the embedding operation</param>
		public RtfImage(Bitmap bitmap, RtfImageFormat format, float dpiX, float dpiY)
		{
			Init(bitmap, format, dpiX, dpiY);
		}
		
		/// <summary>
		/// Gets DPI X source bitmap.
		/// </summary>
		/// <remarks>
		/// If bitmap don't supply any DPI then 96 will be used (96.0 is the default value)
		/// see msdn MSDN_DPI
		/// </remarks>
		/// <value>The DPI X.</value>
		public float DpiX
		{
			get
			{
				return _dpiX;
			}
		}

		/// <summary>
		/// Gets DPI Y source bitmap.
		/// </summary>
		/// <remarks>
		/// If bitmap don't supply any DPI then 96 will be used (96.0 is the default value)
		/// see msdn MSDN_DPI
		/// </remarks>
		/// <value>The DPI Y.</value>
		public float DpiY
		{
			get
			{
				return _dpiY;
			}
		}


        [IndexedName("picscalex")]
		public int ScaleX
		{
			get { return _scaleX; }
			set { _scaleX = value; }
		}

        [IndexedName("picscaley")]
		public int ScaleY
		{
			get { return _scaleY; }
			set { _scaleY = value; }
		}

		/// <summary>
		/// Gets the width of the original source.
		/// </summary>
        [IndexedName("picw")]
		public int OriginalWidth
		{
			get
			{
				// For WMF the original size is in units of 2540 per inch, while PNG and JPEG
				// report plain pixels.
				return _format == RtfImageFormat.Wmf ? _widthInWmfUm : _originalBitmap.Width;
			}
		}

		/// <summary>
		/// Gets the height of the original source.
		/// </summary>
        [IndexedName("pich")]
		public int OriginalHeight
		{
			get
			{
				return _format == RtfImageFormat.Wmf ? _heightInWmfUm : _originalBitmap.Height;
			}
		}

		/// <summary>
		/// Gets/Sets the width of control to embed the image
		/// </summary>
        [IndexedName("picwgoal")]
		public int Width
		{
			get
			{
				return _width;
			}
			set
			{
				_width = value;
			}
		}

		/// <summary>
		/// Gets/Sets the height of control to embed the image
		/// </summary>
        [IndexedName("pichgoal")]
		public int Height
		{
			get
			{
				return _height;
			}
			set
			{
				_height = value;
			}
		}

		/// <summary>
		/// Gets format to use in embedding image
		/// </summary>
        [IndexedName]
		public RtfImageFormat Format
		{
			get { return _format; }
			set
			{
				if (_format!=value)
				{
					// Clearing the cache makes HexData encode again in the new format; setting the
					// same format keeps the cached text.
					_hexData = string.Empty;
				}
				_format = value;
			}
		}

		/// <summary>
		/// Gets or sets the image hex data.
		/// </summary>
		/// <value>The image hex data.</value>
        [TextData(TextValueKind.AsHex)]
		public string HexData
		{
			get
			{
				// Encoding happens on first read. If it produced nothing, every later read tries
				// again.
				if (string.IsNullOrEmpty(_hexData))
				{
					BuildHexData();
				}
				return _hexData;
			}
		}

		/// <summary>
		/// Inits the specified bitmap.
		/// </summary>
		/// <param name="bitmap">The bitmap.</param>
		/// <param name="format">The format.</param>
		/// <exception cref="ArgumentNullException">when <paramref name="bitmap"/> is <c>null</c></exception>
		private void Init(Bitmap bitmap, RtfImageFormat format)
		{
			float dpiX, dpiY;
			try
			{
				using (Graphics g = Graphics.FromImage(bitmap))
				{
					dpiX = g.DpiX;
					dpiY = g.DpiY;
				}
			}
			catch (Exception)
			{
				// Indexed pixel formats cannot host a Graphics object; read the resolution directly.
				if (bitmap == null) throw;
				dpiX = bitmap.HorizontalResolution;
				dpiY = bitmap.VerticalResolution;
			}
			
			Init(bitmap, format, dpiX, dpiY);
		}

		/// <summary>
		/// Inits the specified bitmap.
		/// </summary>
		/// <param name="bitmap">The bitmap.</param>
		/// <param name="format">The format.</param>
		/// <param name="dpiX">The DPI X.</param>
		/// <param name="dpiY">The DPI Y.</param>
		private void Init(Bitmap bitmap, RtfImageFormat format, float dpiX, float dpiY)
		{
			_originalBitmap = bitmap;
			_format = format;
			// SetDpi reads the bitmap's pixel size, so it has to run after _originalBitmap is
			// assigned.
			SetDpi(dpiX, dpiY);
		}

		/// <summary>
		/// Sets the DPI.
		/// </summary>
		/// <param name="dpiX">The DPI X.</param>
		/// <param name="dpiY">The DPI Y.</param>
		public void SetDpi(float dpiX, float dpiY)
		{
			_dpiX = dpiX;
			_dpiY = dpiY;

			//compute Width/Height
			Width = (int) Math.Round(_originalBitmap.Width*1440f/dpiX);
			Height = (int) Math.Round(_originalBitmap.Height*1440f/dpiY);

			// With the same 300 pixels at 96 DPI, 300*2540/96 = 7937.5, and Math.Round's
			// round-half-to-even gives 7938.
			_widthInWmfUm = (int) Math.Round(_originalBitmap.Width*UMWmf/dpiX);
			_heightInWmfUm = (int) Math.Round(_originalBitmap.Height*UMWmf/dpiY);			
		}

		/// <summary>
		/// Calcs image HexData and load it into _hexData
		/// </summary>
		private void BuildHexData()
		{
			byte[] buffer =null;
			
			// Only WMF goes through the metafile conversion; the other formats use the GDI+
			// encoders.
			if (_format == RtfImageFormat.Wmf)
			{
				buffer = GetWmf(_originalBitmap);
			}
			else
			{
				try
				{
					using (MemoryStream ms = new MemoryStream())
					{
						// A format that is neither Png nor Jpeg saves nothing, so the buffer is
						// empty and the hex text comes out empty.
						switch (_format)
						{
							case RtfImageFormat.Png:
								_originalBitmap.Save(ms, ImageFormat.Png);
								break;
							case RtfImageFormat.Jpeg:
								_originalBitmap.Save(ms, ImageFormat.Jpeg);
								break;
						}

						buffer = ms.ToArray();
					}
				}
				catch
				{
					//can't use the given format as specified
				}
			}

			if (buffer != null)
			{
				// Each byte becomes two lowercase hex digits, and a line break follows every 64
				// bytes (128 characters). For example, 130 bytes give two full lines and a
				// 4-character tail with no trailing break.
				StringBuilder hex = new StringBuilder(buffer.Length * 2);
				int i = 0;
				foreach (byte b in buffer)
				{
					i++;
					hex.Append(String.Format("{0:x2}", (int)b));
					if (i == 64)
					{
						hex.AppendLine();
						i = 0;						
					}
				}
				
				_hexData = hex.ToString();
			}
		}

		/// <summary>
		/// GDI+ flags
		/// </summary>
		private enum EmfToWmfFlags
		{
			Default = 0x00000000,
			EmbedEmf = 0x00000001,
			IncludePlaceable = 0x00000002,
			NoXorClip = 0x00000004
		};

		[DllImport("gdiplus.dll", EntryPoint = "GdipEmfToWmfBits", SetLastError = true)]
		private static extern uint GdipEmfToWmfBits(IntPtr _hEmf, uint _bufferSize,
			byte[] _buffer, int _mappingMode, EmfToWmfFlags _flags);
		[DllImport("gdi32.dll", EntryPoint = "DeleteEnhMetaFile")]
		private static extern void DeleteEnhMetaFile(IntPtr hemf);

		private static byte[] GetWmf(Bitmap image)
		{
			MemoryStream stream = null;
			Graphics g2 = null;
			Metafile metafile = null;
			IntPtr metafileHandle = IntPtr.Zero;
			byte[] wmfBits = null;

			try
			{
				//We have to make sure we get a metafile, so that in GetHenhmetafile(),
				// GDI+ won't complain that the handle doesn't match the existing EMF
				// One form of EMF is WMF
				stream = new MemoryStream();
				// The metafile takes its reference device from the bitmap's device context, and
				// the HDC is released before g1 is disposed.
				using (Graphics g1 = Graphics.FromImage(image))
				{
					IntPtr hdc = g1.GetHdc();
					metafile = new Metafile(stream, hdc);
					g1.ReleaseHdc(hdc);
				}

				//using will force a Flush of g2
				using (g2 = Graphics.FromImage(metafile))
				{
					// Disposing g2 at the end of this block finishes recording the drawing, which
					// has to happen before the handle is taken from the metafile.
					g2.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height));
				}
				
				//using will force dispose
				using (metafile)
				{
					// The enhanced metafile handle taken here is freed in the finally block with
					// DeleteEnhMetaFile.
					metafileHandle = metafile.GetHenhmetafile();

					// The first call passes a null buffer to learn the size needed; the second
					// fills an array of exactly that size.
					UInt32 bufferSize = GdipEmfToWmfBits(metafileHandle, 0, null, 8, EmfToWmfFlags.Default);

					wmfBits = new byte[bufferSize];
					UInt32 dwConverted = GdipEmfToWmfBits(metafileHandle, bufferSize, wmfBits, 8, EmfToWmfFlags.Default);
				}
			}
			catch
			{
				// Any failure while creating, drawing or converting returns null, so BuildHexData
				// leaves the hex text unset.
				wmfBits = null;
			}
			finally
			{
				// The finally block runs whether or not the conversion succeeded, releasing the
				// native handle and then the managed objects.
				if (metafileHandle != IntPtr.Zero) DeleteEnhMetaFile(metafileHandle);
				
				#region [Cleanups	]
				if (null != stream)
				{
					stream.Flush();
					stream.Close();
				}
				
				if (null!=metafile)
				{
					metafile.Dispose();
				}

				if (null != g2)
				{ 
					g2.Dispose();
				}
				#endregion

			}

			return wmfBits;
		}
	}
}
