using System;
using Rhino.Geometry;

namespace EvroTra.Geometry
{
	/// <summary>
	/// A faceted gem: the mesh of a gem template at some sizes, placed on a plane.
	/// The plane lies at the bottom of the girdle, its X axis towards the first girdle point of the template.
	/// The mesh keeps its template id in its user dictionary; its vertices are: 0 the table centre, 1 the culet,
	/// then the girdle points at the bottom and at the top of the girdle, then the facet rings.
	/// </summary>
	[Serializable]
	public class Gem
	{
		#region Members
		private const string _templateKey = "GemTemplate";

		private Plane _plane = Plane.WorldXY;
		private GemTemplate _gemTemplate;
		private GemSize _gemSizes;
		private Mesh _gemMesh;
		#endregion

		#region Construction/Destruction
		public Gem(GemTemplate template)
			: this(Plane.WorldXY, template, null)
		{
		}

		public Gem(Plane plane, GemTemplate template, GemSize sizes)
		{
			_plane = plane;
			_gemTemplate = template;
			if (sizes == null && template != null)
				template.GetDefaultSizes(out sizes);
			SetSizes(sizes);
		}

		/// <summary>
		/// A gem from the mesh of another; its plane comes from the mesh, its sizes too when measureSizes.
		/// </summary>
		public Gem(Mesh gemMesh, bool measureSizes)
		{
			_gemMesh = gemMesh;
			Guid id;
			if (gemMesh.UserDictionary.TryGetGuid(_templateKey, out id))
				Kernel.LibraryGemTemplates.FindByID(id, out _gemTemplate);
			Measure(measureSizes);
		}
		#endregion

		#region Properties
		public Plane Plane
		{
			get { return _plane; }
		}

		public GemSize GemSizes
		{
			get { return _gemSizes; }
			set { SetSizes(value); }
		}

		public GemTemplate GemTemplate
		{
			get { return _gemTemplate; }
			set
			{
				_gemTemplate = value;
				if (_gemSizes != null)
					Build();
			}
		}

		public Mesh GemMesh
		{
			get { return _gemMesh; }
		}
		#endregion

		#region Functions Public
		public bool IsValid()
		{
			return _gemMesh != null && _gemTemplate != null && _gemSizes != null;
		}

		public bool SetSizes(GemSize sizes)
		{
			if (sizes == null || _gemTemplate == null || !_gemTemplate.IsValid())
				return false;
			_gemSizes = sizes.Duplicate();
			Build();
			return true;
		}

		/// <summary>
		/// The girdle curve: a closed polyline through the girdle points on the plane.
		/// </summary>
		public Curve GetGemCurve()
		{
			if (_gemMesh == null || _gemTemplate == null)
				return null;
			Polyline girdle = new Polyline();
			for (int i = 0; i <= _gemTemplate.Outline.Count; i++)
				girdle.Add(_gemMesh.Vertices[2 + i % _gemTemplate.Outline.Count]);
			return new PolylineCurve(girdle);
		}

		public void TransformGem(Transform transform)
		{
			_gemMesh.Transform(transform);
			Measure(_gemSizes != null);
		}

		/// <summary>
		/// Turns the gem upside down about the X axis of its plane.
		/// </summary>
		public void Flip()
		{
			TransformGem(Transform.Rotation(Math.PI, _plane.XAxis, _plane.Origin));
		}

		public Gem Duplicate()
		{
			Gem gem = (Gem)MemberwiseClone();
			gem._gemMesh = _gemMesh.DuplicateMesh();
			if (_gemSizes != null)
				gem._gemSizes = _gemSizes.Duplicate();
			return gem;
		}

		public BoundingBox GetBoundingBox()
		{
			return _gemMesh.GetBoundingBox(true);
		}

		public BoundingBox GetBoundingBox(Plane plane)
		{
			return _gemMesh.GetBoundingBox(plane);
		}

		/// <summary>
		/// Weight in carats of the gem (mm) for a density in g/cm3.
		/// </summary>
		public double GetWeightInQt(double density)
		{
			VolumeMassProperties properties = VolumeMassProperties.Compute(_gemMesh);
			if (properties == null)
				return 0;
			return properties.Volume * density * 5 / 1000;
		}
		#endregion

		#region Functions Private
		private void Build()
		{
			int n = _gemTemplate.Outline.Count;
			Mesh mesh = new Mesh();
			mesh.Vertices.Add(0, 0, _gemSizes.ZGirdle + _gemSizes.ZCrown);
			mesh.Vertices.Add(0, 0, -_gemSizes.ZPavillion);
			AddRing(mesh, 1, false, 0);
			AddRing(mesh, 1, false, _gemSizes.ZGirdle);
			AddBand(mesh, 2, false, 2 + n, false);

			int lower = 2 + n;
			bool lowerOffset = false;
			foreach (GemTemplate.FacetRing ring in _gemTemplate.Crown)
			{
				int upper = AddRing(mesh, ring.Scale, ring.Offset, _gemSizes.ZGirdle + ring.Height * _gemSizes.ZCrown);
				AddBand(mesh, lower, lowerOffset, upper, ring.Offset);
				lower = upper;
				lowerOffset = ring.Offset;
			}
			for (int i = 0; i < n; i++)
				mesh.Faces.AddFace(lower + i, lower + (i + 1) % n, 0);

			int top = 2;
			bool topOffset = false;
			foreach (GemTemplate.FacetRing ring in _gemTemplate.Pavillion)
			{
				int bottom = AddRing(mesh, ring.Scale, ring.Offset, -ring.Height * _gemSizes.ZPavillion);
				AddBand(mesh, bottom, ring.Offset, top, topOffset);
				top = bottom;
				topOffset = ring.Offset;
			}
			for (int i = 0; i < n; i++)
				mesh.Faces.AddFace(top + (i + 1) % n, top + i, 1);

			mesh.Normals.ComputeNormals();
			mesh.Transform(Transform.PlaneToPlane(Plane.WorldXY, _plane));
			mesh.UserDictionary.Set(_templateKey, _gemTemplate.ID);
			_gemMesh = mesh;
		}

		/// <summary>
		/// Adds the girdle points scaled about the centre at height z (offset: halfway between two girdle points).
		/// </summary>
		private int AddRing(Mesh mesh, double scale, bool offset, double z)
		{
			int first = mesh.Vertices.Count;
			int n = _gemTemplate.Outline.Count;
			for (int i = 0; i < n; i++)
			{
				Point2d p = _gemTemplate.Outline[i];
				if (offset)
					p = (p + _gemTemplate.Outline[(i + 1) % n]) / 2;
				mesh.Vertices.Add(p.X * _gemSizes.XGirdle * scale, p.Y * _gemSizes.YGirdle * scale, z);
			}
			return first;
		}

		/// <summary>
		/// Facets between a lower and an upper ring: quads where both rings match, triangles where one is offset.
		/// </summary>
		private void AddBand(Mesh mesh, int lower, bool lowerOffset, int upper, bool upperOffset)
		{
			int n = _gemTemplate.Outline.Count;
			for (int i = 0; i < n; i++)
			{
				int j = (i + 1) % n;
				if (lowerOffset == upperOffset)
					mesh.Faces.AddFace(lower + i, lower + j, upper + j, upper + i);
				else if (upperOffset)
				{
					mesh.Faces.AddFace(lower + i, lower + j, upper + i);
					mesh.Faces.AddFace(lower + j, upper + j, upper + i);
				}
				else
				{
					mesh.Faces.AddFace(lower + i, upper + j, upper + i);
					mesh.Faces.AddFace(lower + i, lower + j, upper + j);
				}
			}
		}

		/// <summary>
		/// Reads the plane (and the sizes) back from the vertices of the mesh.
		/// </summary>
		private void Measure(bool measureSizes)
		{
			if (_gemMesh == null || _gemTemplate == null)
				return;
			int n = _gemTemplate.Outline.Count;
			Point3d top = _gemMesh.Vertices[0];
			Point3d culet = _gemMesh.Vertices[1];
			Point3d girdleBottom = _gemMesh.Vertices[2];
			Point3d girdleTop = _gemMesh.Vertices[2 + n];

			Vector3d z = top - culet;
			z.Unitize();
			Point3d origin = culet + z * ((girdleBottom - culet) * z);
			Vector3d x = girdleBottom - origin;
			_plane = new Plane(origin, x, Vector3d.CrossProduct(z, x));
			if (!measureSizes)
				return;

			BoundingBox box = BoundingBox.Empty;
			for (int i = 0; i < n; i++)
			{
				Point3d p;
				_plane.RemapToPlaneSpace(_gemMesh.Vertices[2 + i], out p);
				box.Union(p);
			}
			_gemSizes = new GemSize(box.Max.X - box.Min.X, box.Max.Y - box.Min.Y,
				(top - girdleTop) * z, (girdleTop - girdleBottom) * z, (girdleBottom - culet) * z);
		}
		#endregion
	}
}
