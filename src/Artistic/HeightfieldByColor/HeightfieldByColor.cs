/*
 * Turns a bitmap into a stepped relief mesh. A flat grid of quads is sized from the image's pixel
 * size, resolution and a density. A background worker groups every face by the pixel colour under
 * its centre and merges the groups into one mesh, with a list of vertex indices per colour so each
 * colour can be lifted to its own height. Zero-area quads added between colour regions, and along
 * the outer border when walls are enabled, stretch into vertical walls once heights differ.
 * Setting Bitmap, or changing size or density through ApplyParameters, cancels and waits for any
 * running job, rebuilds the grid and restarts the worker; when the worker succeeds, heights are
 * written into the mesh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Rhino;
using Rhino.Display;
using Rhino.Geometry;
using EvroTra;
using EvroTra.Tools;
using Enumerable = System.Linq.Enumerable;

namespace EvroTra.Artistic.HeightfieldByColor
{
	public class HeightfieldByColor
	{
		/// <summary>
		/// Pixels divided by dpi give inches, and multiplying by this gives millimetres, which
		/// createRectangleMesh uses as model units.
		/// </summary>
		private const double mmToInches = 25.4;

		private System.Drawing.Bitmap _bitmap;

		/// <summary>
		/// Filled by bgw_DoWork and read by changeHeightForColor. Each colour maps to the indices
		/// of the _mesh vertices whose Z takes that colour's height, including one side of each
		/// wall quad.
		/// </summary>
		private Dictionary<System.Drawing.Color, System.Collections.Generic.List<int>> _dictionary;

		private HeightColorParameters _parameters;

		private Mesh _originalMesh;

		private Mesh _plannarMesh;

		private Mesh _mesh;

		/// <summary>
		/// Set by the worker when more than 25 distinct colours have been met. No mesh is then
		/// built, and the completion handler skips the heights; it is reset at the start of every
		/// run.
		/// </summary>
		public bool ColorsMustBeReduced = false;

		private BackgroundWorker bgw;

        public event EventHandler Computing;

		public event EventHandler ComputingFinished;

		private Polyline _border;

		private DisplayMaterial _material;

		public HeightColorParameters Parameters
		{
			get
			{
				return _parameters;
			}
			set
			{
				_parameters = value;
			}
		}

		public DisplayMaterial DisplayMaterial
		{
			get
			{
				DisplayMaterial result;
				result = _material;
				return result;
			}
			private set
			{
				_material = value;
			}
		}

		public System.Drawing.Bitmap Bitmap
		{
			get
			{
				System.Drawing.Bitmap result;
				result = _bitmap;
				return result;
			}
			set
			{
				// The steps run in this order so the grid and material are never rebuilt while a
				// worker still reads them.
				cancelComputation();
				_bitmap = new System.Drawing.Bitmap(value);
				prepareBitmap();
				createRectangleMesh();
				bgw.RunWorkerAsync();
			}
		}

		public Mesh Mesh
		{
			get
			{
				Mesh result;
				result = _mesh;
				return result;
			}
		}

		public Mesh PlannarMesh
		{
			get
			{
				Mesh result;
				result = _plannarMesh;
				return result;
			}
		}

		public HeightfieldByColor(System.Drawing.Bitmap bmp, HeightColorParameters param)
		{
			_parameters = param;
			_dictionary = new Dictionary<System.Drawing.Color, System.Collections.Generic.List<int>>();
			_bitmap = new System.Drawing.Bitmap(bmp);
			// The size starts as the pixel size; createRectangleMesh turns it into millimetres.
			_parameters.Size = _bitmap.Size;
			prepareBitmap();
			bgw = new BackgroundWorker();
			bgw.WorkerReportsProgress = true;
			bgw.WorkerSupportsCancellation = true;
			bgw.DoWork += bgw_DoWork;
			bgw.ProgressChanged += bgw_ProgressChanged;
			bgw.RunWorkerCompleted += bgw_RunWorkerCompleted;
			createRectangleMesh();
			// _mesh stays null until the first run succeeds, so GetMesh returns null until then.
			bgw.RunWorkerAsync();
		}

		private void bgw_RunWorkerCompleted(System.Object sender, RunWorkerCompletedEventArgs e)
		{
			if (!ColorsMustBeReduced && !e.Cancelled && e.Error == null)
			{
				if (_parameters.HeigthsDictionary.Count == 0)
				{
					setHeightstValues();
				}
				changeHeights();
			}
			// Raised after cancellation, errors and too many colours as well, so listeners must
			// check ColorsMustBeReduced and Mesh themselves.
			if (ComputingFinished != null)
			{
				ComputingFinished(this, null);
			}
		}

		private void bgw_ProgressChanged(System.Object sender, ProgressChangedEventArgs e)
		{
		}

		private void bgw_DoWork(System.Object sender, DoWorkEventArgs e)
		{
			// The result is built here and only copied to _mesh at the very end, so a cancelled
			// run leaves _mesh as it was.
			Mesh tmpMesh = new Mesh();
			ColorsMustBeReduced = false;
			if (Computing != null)
			{
				// Raised on the worker thread, not the caller's.
				Computing(this, null);
			}
			Dictionary<System.Drawing.Color, Mesh> dict = new Dictionary<System.Drawing.Color, Mesh>();
			_dictionary.Clear();
			var heightsDictionary = _parameters.HeigthsDictionary;
			heightsDictionary.Clear();
			// The grid runs from the origin to its extents, so center.X / deltaX falls between 0
			// and 1.
			var bb = _originalMesh.GetBoundingBox(true);
			double deltaX = bb.Max.X - bb.Min.X;
			double deltaY = bb.Max.Y - bb.Min.Y;
			FastPixel bm = new FastPixel(_bitmap);
			bm.Lock();
			for (var i = 0; i < _originalMesh.Faces.Count; i++)
			{
				// If User asks to cancel, break the process
				if (bgw.CancellationPending)
				{
					break;
				}
				// Check how many meshes we have, if greater than 25, 
				//reduce the number of colors and exit process
				var count = dict.Count;
				if (count > 25)
				{
					ColorsMustBeReduced = true;
					bm.Unlock(true);
					return;
				}
				// Get the color from each face, using its center
				var center = _originalMesh.Faces.GetFaceCenter(i);
				// From the center of the face (x,y,z) We calculate (x,y)
				var x = System.Math.Round((this._bitmap.Width - 1.0) * (center.X / deltaX));
				// Image rows count downward while Y grows upward, hence the flip. For a 200×100
				// image, a centre at half the width and Y near 0 gives x = Round(99.5) = 100
				// (Math.Round rounds to even) and y = 99 - 0 = 99, the bottom row.
				var y = this._bitmap.Height - 1 - System.Math.Round((this._bitmap.Height - 1.0) * (center.Y / deltaY));
				// With those two values, we got the color of the pixel
				// In order to represent it's color using a range of colors.
				var colorFromPixel = bm.GetPixel((int) x, (int) y);
				// We got the four points of the face.
				Point3f a, b, c, d;
				// The grid from CreateFromPlane is made of quads, so d is a real fourth corner.
				_originalMesh.Faces.GetFaceVertices(i, out a, out b, out c, out d);
				// Mesh with <colorFromPixel>, <pointA, pointB, pointC, pointD>
				var contains = dict.ContainsKey(colorFromPixel);
				if (!contains)
				{
					dict.Add(colorFromPixel, new Mesh());
				}
				// Each face gets its own four vertices; none are shared between faces.
				var va = dict[colorFromPixel].Vertices.Add(a);
				var vb = dict[colorFromPixel].Vertices.Add(b);
				var vc = dict[colorFromPixel].Vertices.Add(c);
				var vd = dict[colorFromPixel].Vertices.Add(d);
				dict[colorFromPixel].Faces.AddFace(va, vb, vc, vd);
			}
			bm.Unlock(true);
			if (bgw.CancellationPending)
			{
				e.Cancel = true;
				return;
			}
			foreach (var keyValuePair in dict)
			{
				if (bgw.CancellationPending)
				{
					break;
				}
				var key = keyValuePair.Key;
				var colorMesh = keyValuePair.Value;
				var m = colorMesh;
				// Append puts the new vertices at the end, so their indices run from qty upward.
				// If tmpMesh held 40 vertices and this colour adds 12, indices 40 to 51 are stored
				// for the colour.
				var qty = tmpMesh.Vertices.Count;
				tmpMesh.Append(m);
				if (!_dictionary.ContainsKey(key))
				{
					_dictionary.Add(key, new List<int>());
				}
				for (var j = qty; j < tmpMesh.Vertices.Count; j++)
				{
					_dictionary[key].Add(j);
				}
			}
			if (bgw.CancellationPending)
			{
				e.Cancel = true;
				return;
			}
			// Segments that already have a wall quad, so the same edge met again from the
			// neighbouring colour is not walled twice.
			var lineSegs = new List<Point3f[]>();
			foreach (var keyValuePair in dict)
			{
				if (bgw.CancellationPending)
				{
					break;
				}
				var key1 = keyValuePair.Key;
				var colorMesh = keyValuePair.Value;
				var mesh = colorMesh;
				// Naked edges of one colour's mesh trace the outline of its regions, including
				// stretches on the image border.
				var borderEdges = mesh.GetNakedEdges();
				foreach (var polyline in borderEdges)
				{
					if (bgw.CancellationPending)
					{
						break;
					}
					for (var i = 0; i < polyline.Count - 1; ++i)
					{
						Func<Point3f[], bool> predicate = null;
						// Detect the segment formed by the two point of
						// internal points of liens
						if (e.Cancel)
						{
							continue;
						}
						var ptA = polyline[i];
						var ptB = polyline[i + 1];
						var pt0 = new Point3f((float)ptA.X, (float)ptA.Y, (float)ptA.Z);
						var pt1 = new Point3f((float)ptB.X, (float)ptB.Y, (float)ptB.Z);
						var addFaces = false;
						// Looks for another colour whose mesh holds both endpoints of the segment;
						// the first one found settles it.
						foreach (var keyValue in dict)
						{
							if (e.Cancel)
							{
								break;
							}
							var key = keyValue.Key;
							var value = keyValue.Value;
							if (!(key != key1))
							{
								continue;
							}
							if (!value.TopologyVertices.Contains(pt0))
							{
								continue;
							}
							if (!value.TopologyVertices.Contains(pt1))
							{
								continue;
							}
							if (predicate == null)
							{
								predicate = seg => Enumerable.Contains(seg, pt0) && Enumerable.Contains(seg, pt1);
							}
							if (Enumerable.Any(lineSegs, predicate))
							{
								continue;
							}
							var va = tmpMesh.Vertices.Add(pt0);
							var vb = tmpMesh.Vertices.Add(pt1);
							var vc = tmpMesh.Vertices.Add(pt1);
							var vd = tmpMesh.Vertices.Add(pt0);
							tmpMesh.Faces.AddFace(va, vb, vc, vd);
							lineSegs.Add(new Point3f[2] {
								pt0,
								pt1
							});
							// va and vb follow this colour's height while vc and vd follow the
							// neighbour's. The flat quad therefore becomes a vertical step between
							// the two levels.
							_dictionary[key1].Add(va);
							_dictionary[key1].Add(vb);
							_dictionary[key].Add(vc);
							_dictionary[key].Add(vd);
							addFaces = true;
							break;
						}
						if (addFaces)
						{
							continue;
						}
						if (!_parameters.EnableWalls)
						{
							continue;
						}
						if (!_border.Contains(ptA))
						{
							continue;
						}
						// Only segments with both ends on the grid's outer rectangle get a border
						// wall.
						if (_border.Contains(ptB))
						{
							var vxa = tmpMesh.Vertices.Add(pt0);
							var vxb = tmpMesh.Vertices.Add(pt1);
							var vxc = tmpMesh.Vertices.Add(pt1);
							var vxd = tmpMesh.Vertices.Add(pt0);
							tmpMesh.Faces.AddFace(vxa, vxb, vxc, vxd);
							// vxc and vxd go in no colour list, so they keep the grid's Z of 0 and
							// the quad drops from the region's height to the base plane.
							_dictionary[key1].Add(vxa);
							_dictionary[key1].Add(vxb);
						}
					}
				}
			}
			if (bgw.CancellationPending)
			{
				e.Cancel = true;
				return;
			}
			_mesh = tmpMesh.DuplicateMesh();
			_mesh.Normals.ComputeNormals();
			var bounding = _mesh.GetBoundingBox(true);
			var xi = new Interval(bounding.Min.X, bounding.Max.X);
			var yi = new Interval(bounding.Min.Y, bounding.Max.Y);
			var zi = new Interval(bounding.Min.Z, bounding.Max.Z);
			// A planar mapping spanning the bounding box lays the image over the whole mesh,
			// before it is centred on the origin.
			_mesh.TextureCoordinates.SetTextureCoordinates(Rhino.Render.TextureMapping.CreatePlaneMapping(Rhino.Geometry.Plane.WorldXY, xi, yi, zi));
			_mesh.Translate(new Vector3d(Rhino.Geometry.Plane.WorldXY.Origin - bounding.Center));
		}

		private void changeHeights()
		{
			foreach (var var in _dictionary)
			{
				var key = var.Key;
				changeHeightForColor(key);
			}
		}

		private void changeHeightForColor(System.Drawing.Color color)
		{
			foreach (var num in _dictionary[color])
			{
				var vertice = _mesh.Vertices[num];
				// Z is set outright, not offset, so applying the same height twice gives the same
				// result. A colour missing from HeigthsDictionary makes the indexer throw.
				vertice.Z = (float) _parameters.HeigthsDictionary[color];
				_mesh.Vertices[num] = vertice;
			}
		}

		// Cancels a running computation and waits for it to end, letting its completion through
		// on this thread, so that the image and base mesh can then be replaced.
		private void cancelComputation()
		{
			if (bgw.IsBusy)
			{
				bgw.CancelAsync();
			}
			while (bgw.IsBusy)
			{
				RhinoApp.Wait();
			}
		}

		private void createRectangleMesh()
		{
			// A width or height of 1 or less falls back to the bitmap's pixel count, and a zero
			// density to 0.1.
			if (_parameters.Size.Width <= 1)
			{
				_parameters.Size = new System.Drawing.Size(_bitmap.Width, _parameters.Size.Height);
			}
			if (_parameters.Size.Height <= 1)
			{
				_parameters.Size = new System.Drawing.Size(_parameters.Size.Width, _bitmap.Height);
			}
			if (_parameters.Density < double.Epsilon)
			{
				_parameters.Density = 0.1;
			}
			// a bitmap made in memory under Mono has no resolution (on Windows it gets the screen's 96 dpi)
			if (_bitmap.HorizontalResolution <= 0 || _bitmap.VerticalResolution <= 0)
			{
				_bitmap.SetResolution(96, 96);
			}
			var size = _parameters.Size;
			var num1 = size.Width * mmToInches / _bitmap.HorizontalResolution;
			var num2 = _parameters.Size.Height * mmToInches / _bitmap.VerticalResolution;
			// For example, 960 px at 96 dpi is 10 inches, or 254 mm; at density 0.1,
			// Convert.ToInt32(25.4) gives 25 faces across.
			var num3 = System.Convert.ToInt32(num1 * _parameters.Density);
			var num4 = System.Convert.ToInt32(num2 * _parameters.Density);
			_originalMesh = Mesh.CreateFromPlane(Rhino.Geometry.Plane.WorldXY, new Rhino.Geometry.Interval(0.0, num1),
				new Rhino.Geometry.Interval(0.0, num2), num3, num4);
			// A flat grid has a single boundary loop, which is the outer rectangle used for border
			// walls.
			_border = _originalMesh.GetNakedEdges()[0];
			_plannarMesh = _originalMesh.DuplicateMesh();
			// Only the copy is centred; _originalMesh keeps its corner at the origin, which the
			// pixel lookup in bgw_DoWork relies on.
			var transform = _plannarMesh.Translate(Rhino.Geometry.Plane.WorldXY.Origin - _originalMesh.GetBoundingBox(true).Center);
		}

		private void setHeightstValues()
		{
			var i = 0.0;
			foreach (var key in _dictionary.Keys)
			{
				if (_parameters.HeigthsDictionary.ContainsKey(key))
				{
					_parameters.HeigthsDictionary.Add(key, i);
				}
				else
				{
					_parameters.HeigthsDictionary[key] = i;
				}
				i += 1.0;
			}
		}

		private void prepareBitmap()
		{
			_material = null;
			// The image is saved under a fixed name in the temporary folder, overwritten on every
			// call, and the display material loads its texture from that file.
			var text = System.IO.Path.Combine(Kernel.Settings.FolderTemporal, "myTmpFile.kg.0.rw");
			if (!System.IO.Directory.Exists(Kernel.Settings.FolderTemporal))
			{
				System.IO.Directory.CreateDirectory(Kernel.Settings.FolderTemporal);
			}
			var bitmap = new System.Drawing.Bitmap(_bitmap);
			bitmap.Save(text);
			bitmap.Dispose();
			var displayMaterial = new DisplayMaterial();
			var textureSet = displayMaterial.SetBitmapTexture(text, true);
			_material = displayMaterial;
		}

		public void ApplyParameters(HeightColorParameters param)
		{
			// A copy of the old parameters is kept so they can be compared after the swap.
			var heightColorParameters = _parameters.Duplicate();
			_parameters = param;
			// A change of density or size needs a new grid and a full recompute, which also clears
			// the heights in bgw_DoWork.
			if (System.Math.Abs(heightColorParameters.Density - _parameters.Density) > double.Epsilon || (
				heightColorParameters.Size.Height != _parameters.Size.Height) || heightColorParameters.Size.Width != _parameters.Size.Width)
			{
				cancelComputation();
				createRectangleMesh();
				bgw.RunWorkerAsync();
				return;
			}
			// If the number of colours differs, nothing is applied.
			if (heightColorParameters.HeigthsDictionary.Count != _parameters.HeigthsDictionary.Count)
			{
				return;
			}
			foreach (var keyValuePair in _parameters.HeigthsDictionary)
			{
				var key = keyValuePair.Key;
				var value = keyValuePair.Value;
				// Only colours whose height changed by more than double.Epsilon are rewritten in
				// the mesh.
				if (System.Math.Abs(heightColorParameters.HeigthsDictionary[key] - value) > double.Epsilon)
				{
					changeHeightForColor(key);
				}
			}
		}

		public Mesh GetMesh()
		{
			if (_mesh == null)
			{
				return null;
			}
			// Works on a copy so _mesh keeps its vertex order and the colour index lists stay
			// valid for later height changes. Wall quads whose two sides ended at the same height
			// collapse and are culled, and coincident vertices are welded.
			var mesh = _mesh.DuplicateMesh();
			mesh.Faces.CullDegenerateFaces();
			mesh.Vertices.CombineIdentical(false, false);
			mesh.Vertices.CullUnused();
			mesh.FaceNormals.ComputeFaceNormals();
			return mesh;
		}
	}
}
