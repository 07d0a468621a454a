/*
 * Wraps a gem as a custom mesh object in a Rhino document and keeps a parallel Gem model in step
 * with the mesh. Transforms are applied to both the model and the mesh, and duplication copies the
 * model and the display flags. Construction from a bare mesh rebuilds the model and reads the
 * flags from the mesh's user dictionary. Drawing can overlay a sprite plus the carat weight and
 * girdle diameter; the weight uses a density found through the material library from the object's
 * Rhino material index. Picking raises a static event shared by all instances, while deletion
 * raises a per-instance event.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;

using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.DocObjects.Custom;
using Rhino.Geometry;
using Rhino.Runtime;
using Rhino.Input.Custom;

using EvroTra.Materials;
using EvroTra.Geometry;

namespace EvroTra.Objects
{
	public class GemObject : CustomMeshObject, IEvsaVanObject, ISave, IGem
	{
		#region Members
		/// <summary>
		/// Parametric model behind the mesh; sizes, plane, template, outline curve and weight are
		/// read from here rather than from the mesh.
		/// </summary>
		private Gem _gemGeometry;
		private DisplayBitmap _infoBitmap;
		
		/// <summary>
		/// Both flags are read from mesh user-dictionary tags in the mesh constructor and copied in
		/// OnDuplicate.
		/// </summary>
		private bool _showInfo = false;
		private bool _visualizationSimple = false;
		/// <summary>
		/// Static, so one handler list serves every gem; handlers are added and removed through
		/// OnGemPicked.
		/// </summary>
		private static EventHandler GemPicked;
		#endregion

		#region Construction/Destruction
		public GemObject() { ; }
		/// <summary>
		/// Uses the gem's mesh as the object geometry when it has one, then commits the change.
		/// </summary>
		public GemObject(Gem gem)
		{
			_gemGeometry = gem;

			_infoBitmap = new DisplayBitmap(RepresentativeResource.TagIDGemInfo);



			// Set Mesh geometry
			if (gem.GemMesh != null)
			{

				Mesh gemMesh = SetMesh(gem.GemMesh);
			}

			bool successCommit = CommitChanges();
		}
		public GemObject(Gem gem, Mesh gemMesh)
			: base(gemMesh)
		{
			_gemGeometry = gem;
			_infoBitmap = new DisplayBitmap(RepresentativeResource.TagIDGemInfo);

		}
		/// <summary>
		/// Rebuilds the Gem model from the mesh; with a null mesh it returns early and no model is
		/// set.
		/// </summary>
		public GemObject(Mesh gemMesh)
			: base(gemMesh)
		{
			_infoBitmap = new DisplayBitmap(RepresentativeResource.TagIDGemInfo);
			if (gemMesh == null)
				return;
			_gemGeometry = new Gem(gemMesh, true);
			bool wasFound = gemMesh.UserDictionary.TryGetBool(TAG._SimplifiedVisualization, out _visualizationSimple);
			bool wasFoundInfo = gemMesh.UserDictionary.TryGetBool(TAG._InfoGem, out _showInfo);
		}


		#endregion

		#region Events
		public static event EventHandler OnGemPicked
		{
			add
			{ GemPicked = (EventHandler)Delegate.Combine(GemPicked, value); }
			remove
			{ GemPicked = (EventHandler)Delegate.Remove(GemPicked, value); }
		}
		public event EventHandler<GemEventArgs> OnDuplicated;
		public event EventHandler<GemEventArgs> OnMove;
		public event EventHandler<GemEventArgs> OnDelete;
		#endregion

		#region Properties

		/// <summary>
		/// The getter maps the object's Rhino material index back to a library material ID and
		/// resolves it, returning null when there is no mapping or the ID is empty. The setter
		/// finds the material in the Rhino table, or adds it, then applies new attributes that take
		/// the material from the object.
		/// </summary>
		public EvroTra.Materials.EvsaVanMaterial EvsaVanMaterialGem
		{
			get
			{
				string guid;
				if (Kernel.LibraryMaterial.GetMaterialIdFromRhinoMaterialIndex(Attributes.MaterialIndex, out guid))
				{
					if (!string.IsNullOrEmpty(guid))
					{
						EvsaVanMaterial mat;
						Kernel.LibraryMaterial.GetMaterialFromId(new Guid(guid), out mat);
						return mat;
					}
				}

				return null;
			}
			set
			{
				int materialIndex = Kernel.LibraryMaterial.GetRhinoIndexMaterialByMaterial(value, false);
				// -1 means the material is not yet in the Rhino material table, so it is added
				// there and its new index is used.
				if (materialIndex == -1)
					Kernel.LibraryMaterial.SetMaterialToRhinoMaterialTable(value, out materialIndex);



				ObjectAttributes att;
				att = new ObjectAttributes
				{
					MaterialSource = ObjectMaterialSource.MaterialFromObject,
					MaterialIndex = materialIndex
				};
				// Attributes change only for an object already in a document's object table; with
				// no document the user gets a message and nothing changes.
				if (this.Document != null)
				{

					if (Document.Objects.Contains(this))
					{
						this.Document.Objects.ModifyAttributes(this.Id, att, true);
					}
				}
				else
				{
					DialogResult result = MessageBox.Show(GemStrings._GemObjectNotInDocument);
				}
			}

		}

		public bool VisualizationSimpleMode
		{
			get { return _visualizationSimple; }
			set { _visualizationSimple = value; }
		}
		public bool ShowInfo
		{
			get { return _showInfo; }
			set { _showInfo = value; }
		}

		#endregion

		#region Functions Public

		/// <summary>
		/// Builds a new Gem from a copy of the current mesh and carries over the model's sizes, so
		/// callers can edit it without touching this object.
		/// </summary>
		public Gem GetGem()
		{
			Gem gem = new Gem(MeshGeometry.DuplicateMesh(), false);
			gem.GemSizes = _gemGeometry.GemSizes;
			return gem;

		}


		public static bool GetGemsFromDoc(RhinoDoc doc, out List<GemObject> gems)
		{
			return GetGemsFromDoc(doc, false, out gems);
		}
		/// <summary>
		/// Returns true in every case; an empty list means the document has no gems, or none of
		/// them are selected.
		/// </summary>
		public static bool GetGemsFromDoc(RhinoDoc doc, bool selected, out List<GemObject> gems)
		{
			gems = new List<GemObject>();
			if (selected)
				gems = (from goldObj in doc.Objects.GetSelectedObjects(false, false).OfType<GemObject>()
						select goldObj).ToList<GemObject>();
			else
				gems = (from goldObj in doc.Objects.OfType<GemObject>()
						select goldObj).ToList<GemObject>();

			return true;
		}
		public static bool FindSimilarGems(List<GemObject> masterGems, List<GemObject> docGems, out List<GemObject> similarGems)
		{
			similarGems = new List<GemObject>();

			return true;
		}

		public static List<GemObject> GetSelectedGemObjects()
		{

			var selectedGems = RhinoDoc.ActiveDoc.Objects.GetSelectedObjects(false, false).OfType<GemObject>();
			var lista = (from goldObj in selectedGems
							select goldObj).ToList<GemObject>();
			if (lista.Any())
				return lista;
			return new List<GemObject>();

		}
		/// <summary>
		/// Fires the shared static picked event, with this gem as sender and null args, before the
		/// normal pick handling.
		/// </summary>
		protected override IEnumerable<ObjRef> OnPick(PickContext context)
		{
			//Raise event
			if (GemPicked != null)
				GemPicked(this, null);
			return base.OnPick(context);
		}

		/// <summary>
		/// The model is transformed first, then the base call transforms the mesh, so both end up
		/// in the same place.
		/// </summary>
		protected override void OnTransform(Transform transform)
		{

			_gemGeometry.TransformGem(transform);

			//update mesh
			base.OnTransform(transform);
		}
		/// <summary>
		/// Deep-copies the model so that source and copy can be transformed independently; a source
		/// of another type leaves this object unchanged and skips the base call.
		/// </summary>
		protected override void OnDuplicate(RhinoObject source)
		{
			if (!(source is GemObject))
				return;

			GemObject duplicate = source as GemObject;
			_gemGeometry = duplicate._gemGeometry.Duplicate();
			_showInfo = duplicate._showInfo;
			_visualizationSimple = duplicate._visualizationSimple;
			base.OnDuplicate(source);
		}



		/// <summary>
		/// Projects the bounding box corners to screen pixels and picks the anchor with a running
		/// test: a corner replaces the anchor only if it is both further right and higher. Example:
		/// corners (100,50), (120,40), (130,60) give (100,50), then (120,40); (130,60) is lower and
		/// is rejected.
		/// </summary>
		protected override void OnDraw(DrawEventArgs e)
		{
			if (_showInfo)
			{
				if (_infoBitmap == null)
					_infoBitmap = new DisplayBitmap(RepresentativeResource.TagIDGemInfo);



				Plane plane = _gemGeometry.Plane;
				// The bounds are measured in the gem plane's coordinates, so the box is mapped
				// from world XY onto that plane to get world-space corners.
				BoundingBox box = _gemGeometry.GetBoundingBox(plane);
				Box box1 = new Box(box);
				bool transformed = box1.Transform(Transform.PlaneToPlane(Plane.WorldXY, plane));

				Point3d[] corners = box1.GetCorners();

				Point2d temp = new Point2d(double.MinValue, double.MaxValue);
				foreach (var p in corners)
				{
					Point2d p2d = e.Display.Viewport.WorldToClient(p);
					if (p2d.X > temp.X && p2d.Y < temp.Y)
						temp = p2d;

				}

				// The weight line sits 18 pixels above the anchor and the size line sits on the
				// anchor itself.
				Point2d ptDraw = new Point2d(temp.X, temp.Y - 18);
				Point2d ptDraw1 = new Point2d(ptDraw.X, ptDraw.Y + 18);

				string materialxLibrary;
				bool success = Kernel.LibraryMaterial.GetMaterialIdFromRhinoMaterialIndex(Attributes.MaterialIndex, out materialxLibrary);
				// Without a library material or its density no weight can be computed; returning
				// here also skips base.OnDraw for this pass.
				if (string.IsNullOrEmpty(materialxLibrary))
					return;
				double density;
				if (!Kernel.LibraryMaterial.GetDensityFromId(new Guid(materialxLibrary), out density))
					return;
				double weightQt = _gemGeometry.GetWeightInQt(density);

				e.Display.DrawSprite(_infoBitmap, temp, 60);
				string text = string.Format("{0} ct", weightQt);
				string size = string.Format("D {0} mm", _gemGeometry.GemSizes.XGirdle);

				e.Display.Draw2dText(text, Color.Orange, ptDraw, true, 10, "Lucida Console");
				e.Display.Draw2dText(size, Color.Orange, ptDraw1, true, 10, "Lucida Console");
			}




			base.OnDraw(e);
		}
		/// <summary>
		/// Raises the per-instance delete event with null args before the base handling.
		/// </summary>
		protected override void OnDeleteFromDocument(RhinoDoc doc)
		{
			if (OnDelete != null)
				OnDelete(this, null);
			base.OnDeleteFromDocument(doc);
		}
		#endregion

		#region Overrides

		public override string ShortDescription(bool plural)
		{
			if (plural)
				return GemStrings._GemObjectShortDescriptionPlural;
			else
				return GemStrings._GemObjectShortDescriptionSingular;
		}

		/// <summary>
		/// Chooses by the display mode's English name: Wireframe draws wires only, Shaded uses the
		/// given material and adds wires when selected, and any other mode shades with the
		/// document's current material and always adds wires. The wire colour is the application's
		/// selection colour when selected, else the current layer's colour.
		/// </summary>
		public void DrawConduit(DrawEventArgs e, DisplayMaterial mat, bool selected)
		{
			Color color = selected ? Rhino.ApplicationSettings.AppearanceSettings.SelectedObjectColor : e.RhinoDoc.Layers.CurrentLayer.Color;

			switch (e.Viewport.DisplayMode.EnglishName)
			{
				case "Wireframe":
					e.Display.DrawMeshWires(_gemGeometry.GemMesh, color);
					break;
				case "Shaded":
					e.Display.DrawMeshShaded(_gemGeometry.GemMesh, mat);
					if (selected)
						e.Display.DrawMeshWires(_gemGeometry.GemMesh, color);
					break;
				default:
					e.Display.DrawMeshShaded(_gemGeometry.GemMesh, new DisplayMaterial(e.RhinoDoc.Materials[e.RhinoDoc.Materials.CurrentMaterialIndex]));

					e.Display.DrawMeshWires(_gemGeometry.GemMesh, color);
					break;
			}
		}
		#endregion



		#region IEvsaVanObject Member

		public void Save()
		{

		}
		public void RGTransform(Transform transform)
		{
			OnTransform(transform);
		}

		/// <summary>
		/// The copy gets a duplicated model and a separate copy of its mesh, and it is not added to
		/// any document.
		/// </summary>
		public IEvsaVanObject RGDuplicate()
		{
			Gem gemDuplicated = _gemGeometry.Duplicate();
			GemObject gemObject = new GemObject(gemDuplicated, gemDuplicated.GemMesh.DuplicateMesh());
			return gemObject;
		}

		/// <summary>
		/// The transform is applied to the duplicated model before its mesh is copied, so the new
		/// object starts at the transformed position.
		/// </summary>
		public IEvsaVanObject RGDuplicate(Transform trans)
		{
			Gem gemDuplicated = _gemGeometry.Duplicate();
			gemDuplicated.TransformGem(trans);
			GemObject gemObject = new GemObject(gemDuplicated, gemDuplicated.GemMesh.DuplicateMesh());
			return gemObject;
		}

		public EvsaVanObjectTypes GetRGType()
		{
			return EvsaVanObjectTypes.Gem;
		}

		#endregion

		#region IGem Member

		/// <summary>
		/// Unitary values come from the template's default sizes, not from this gem's own sizes;
		/// GetUnitaryZ sums girdle, crown and pavilion heights.
		/// </summary>
		public double GetUnitaryX()
		{
			GemSize gemzise;
			bool found = _gemGeometry.GemTemplate.GetDefaultSizes(out gemzise);
			return gemzise.XGirdle;
		}

		public double GetUnitaryY()
		{
			GemSize gemzise;
			bool found = _gemGeometry.GemTemplate.GetDefaultSizes(out gemzise);
			return gemzise.YGirdle;
		}

		public double GetUnitaryZ()
		{
			GemSize gemzise;
			bool found = _gemGeometry.GemTemplate.GetDefaultSizes(out gemzise);

			return gemzise.ZGirdle + gemzise.ZCrown + gemzise.ZPavillion;
		}

		public double GetX()
		{
			return _gemGeometry.GemSizes.XGirdle;
		}

		public double GetY()
		{
			return _gemGeometry.GemSizes.YGirdle;
		}

		/// <summary>
		/// Total height is crown plus girdle plus pavilion, for example 2 + 0.5 + 3 = 5.5.
		/// </summary>
		public double GetZ()
		{
			return _gemGeometry.GemSizes.ZCrown + _gemGeometry.GemSizes.ZGirdle + _gemGeometry.GemSizes.ZPavillion;
		}

		public double GetGirdleZ()
		{
			return _gemGeometry.GemSizes.ZGirdle;
		}

		public double GetPavillionZ()
		{
			return _gemGeometry.GemSizes.ZPavillion;
		}

		public double GetCrownZ()
		{
			return _gemGeometry.GemSizes.ZCrown;
		}

		public Plane GetPlane()
		{
			return _gemGeometry.Plane;
		}

		public Curve GetCurve()
		{
			return _gemGeometry.GetGemCurve();
		}

		public Guid GetId()
		{
			return Id;
		}
		#endregion
	}

	/// <summary>
	/// Carries the original and the resulting gem for the duplicate, move and delete events.
	/// </summary>
	public class GemEventArgs : EventArgs
	{
		public GemObject NewGem;
		public GemObject OldGem;

		public GemEventArgs(GemObject oldGem, GemObject newGem)
		{
			OldGem = oldGem;
			NewGem = newGem;
		}
	}
}
