/*
 * Wraps a gem brep as a Rhino document object, together with its plane, the NURBS copy of the
 * curve it was built on, and its cut sizes. Duplicating copies all of this, and transforming moves
 * the plane, the brep and the curve together. When the mother curve changes, OnMotherModified
 * builds a new gem from the same Params through GemCreator. Save writes the sizes and the curve
 * into the geometry's user dictionary, and the IGem getters measure the gem in its own plane.
 */
using System;
using System.Linq;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.DocObjects.Custom;
using Rhino.Geometry;
using System.Drawing;
using EvroTra.Materials;
using EvroTra.Geometry;
using Rhino_Dotnet_Plugin;
using Rhino.Runtime;

namespace EvroTra.Objects
{
    /// <summary>
    /// Cut sizes, passed to GemCreator.CreateGem in the order Table, Crown, Girdle, Pavillion,
    /// Size.
    /// </summary>
    public class CustomGemParameters
    {
        public double Table;
        public double Crown;
        public double Girdle;
        public double Pavillion;
        public double Size;

        public CustomGemParameters()
        { }

        /// <summary>
        /// OnDuplicate uses this so the copy gets its own instance.
        /// </summary>
        public CustomGemParameters Duplicate()
        {
            var copy = new CustomGemParameters();
            copy.Table = Table;
            copy.Crown = Crown;
            copy.Girdle = Girdle;
            copy.Pavillion = Pavillion;
            copy.Size = Size;
            return copy;
        }
    }

    public class CustomGemObject : CustomBrepObject, IGetMother, IEvsaVanObject, ISave, IGem
    {
        Plane plane_;
        Guid motherId_;
        private NurbsCurve curve_;

        /// <summary>
        /// The parameterless constructor and the first constructor leave this null, but
        /// OnDuplicate, OnMotherModified, Save and the Z getters read it.
        /// </summary>
        public CustomGemParameters Params;

        EvsaVanMaterial goldMaterial_;
        Brep gem_;
        public CustomGemObject()
        { }
        public CustomGemObject(Plane p, Brep b, Guid motherId, Curve curve)
            : base(b)
        {
            plane_ = p;
            motherId_ = motherId;
            // Stored as a NURBS copy, which OnTransform and Reverse then change in place.
            curve_ = curve.ToNurbsCurve();
            Gem = b;
        }
        public CustomGemObject(Plane p, Guid motherId, CustomGemParameters pars, Brep b,Curve curve)
            : base(b)
        {
            plane_ = p;
            motherId_ = motherId;
            curve_ = curve.ToNurbsCurve();
            Params = pars;
            Gem = b;
        }
        Plane plane{get{return plane_;}}

        public EvsaVanMaterial Material { get { return goldMaterial_; } set { goldMaterial_ = value; } }
        public Brep Gem { get { return gem_; } set { gem_ = value; } }

        protected override void OnDuplicate(RhinoObject source)
        {
            var src = source as CustomGemObject;
            // If the source is not a gem, nothing is copied, not even by the base class.
            if (src == null) return;

            this.plane_ = new Plane(src.plane);
            // The material is shared by reference, while the brep, curve and parameters are
            // deep-copied.
            this.goldMaterial_ = src.goldMaterial_;
            this.Gem = src.Gem.DuplicateBrep();
            curve_ = src.curve_.DuplicateCurve().ToNurbsCurve();
            Params = src.Params.Duplicate();
            motherId_ = src.motherId_;
            base.OnDuplicate(source);
        }
        protected override void OnTransform(Transform transform)
        {
            // Plane is a struct, so the copy is transformed and then written back.
            var newPlane = plane;
            newPlane.Transform(transform);
            plane_ = newPlane;
            var ok=Gem.Transform(transform);
            curve_.Transform(transform);
            // For a mirror, the curve is reversed and the plane is turned half a turn about its Y
            // axis. For example, X (1,0,0) becomes (-1,0,0) and Z (0,0,1) becomes (0,0,-1). Flip
            // then reverses the brep's orientation.
            if (transform.SimilarityType == Rhino.Geometry.TransformSimilarityType.OrientationReversing)
            {
                curve_.Reverse();
                var np = plane;
                np.Transform(Transform.Rotation(System.Math.PI, plane.YAxis, plane.Origin));
                plane_ = np;
                Gem.Flip();
            }
            base.OnTransform(transform);
        }
        public void OnConduitDraw(DrawEventArgs e, DisplayMaterial mat, bool selected)
        {
            // Uses the selection colour, or the colour of the document's current layer rather than
            // the object's own layer.
            var wireColor = selected ? Rhino.ApplicationSettings.AppearanceSettings.SelectedObjectColor : e.RhinoDoc.Layers.CurrentLayer.Color;
            switch (e.Viewport.DisplayMode.EnglishName.ToLowerInvariant())
            {
                case "wireframe":
                    e.Display.DrawBrepWires(Gem, wireColor);
                    break;
                case "shaded":
                    e.Display.DrawBrepShaded(Gem, mat);
                    if (selected)
                        e.Display.DrawBrepWires(Gem, wireColor);
                    break;
                // Other modes shade with the document's current material instead of mat and always
                // draw wires.
                default:
                    e.Display.DrawBrepShaded(Gem, new DisplayMaterial(e.RhinoDoc.Materials[e.RhinoDoc.Materials.CurrentMaterialIndex]));
                    e.Display.DrawBrepWires(Gem, wireColor);
                    break;
            }
        }

        public override string ShortDescription(bool plural)
        {
            return plural ? "gems" : "gem";
        }

        #region IGetMother Members

        public Guid GetMotherID()
        {
            return motherId_;
        }
        public void NoMother()
        {
            motherId_ = Guid.Empty;
        }

        public void NewMother(Guid id, bool update = true)
        {
            this.motherId_ = id;
        }

        #endregion

        public EvsaVanObjectTypes GetRGType()
        {
            return EvsaVanObjectTypes.CustomGem;
        }

        public void SetMother(Guid id)
        {
            this.motherId_ = id;
        }

        public RhinoObject OnMotherModified(RhinoObject mother)
        {
            // Only a curve mother can rebuild the gem. A null result leaves the child unchanged.
            if (mother.ObjectType != Rhino.DocObjects.ObjectType.Curve) return null;
            var curve = mother.Geometry as Curve;
            if (curve == null) return null;

            var plane = GemCreator.GetCurvePlane(curve);

            var gem = GemCreator.CreateGem(curve, Params.Table, Params.Crown, Params.Girdle, Params.Pavillion, Params.Size, plane);
            if (gem == null) return null;

            // The new object keeps the same mother ID and the same Params instance.
            var obj = new CustomGemObject(plane, motherId_, Params, gem,curve);
            return obj;
        }

        public void Save()
        {
            // The "isType" value marks the kind of object. Params must be set before this is
            // called.
            Geometry.UserDictionary.Set("isType", "customGem");
            Geometry.UserDictionary.Set("motherId", motherId_);

            Geometry.UserDictionary.Set("gemTable", Params.Table);
            Geometry.UserDictionary.Set("gemCrown", Params.Crown);
            Geometry.UserDictionary.Set("gemGirdle", Params.Girdle);
            Geometry.UserDictionary.Set("gemPavillion", Params.Pavillion);
            Geometry.UserDictionary.Set("gemSize", Params.Size);
            Geometry.UserDictionary.Set("gemCurve", curve_);
        }

        public double GetWeight(EvsaVanMaterial materialRG)
        {
            // For example, volume 20 and density 3.5 give 20 × 3.5 × 5 / 1000 = 0.35.
            return (Gem.GetVolume() * materialRG.Density * 5) / 1000;
        }

        public void RGTransform(Transform transform)
        {
        }


        /// <summary>
        /// The copy has no mother. It receives the same Params and Gem instances, and only the
        /// curve is duplicated.
        /// </summary>
        public IEvsaVanObject RGDuplicate()
        {
            return new CustomGemObject(plane_, Guid.Empty, this.Params, Gem, curve_.DuplicateCurve());
        }

        public IEvsaVanObject RGDuplicate(Transform trans)
        {
            // Only the copies are transformed, so this object stays unchanged.
            var p = new Plane(plane_);
            p.Transform(trans);
            var g=Gem.DuplicateBrep();
            g.Transform(trans);
            var c=curve_.DuplicateCurve();
            c.Transform(trans);
            return new CustomGemObject(p, Guid.Empty, this.Params, g, c);
        }

        public double GetUnitaryX()
        {
            return 1;
        }

        public double GetUnitaryY()
        {
            return 1;
        }

        public double GetUnitaryZ()
        {
            return 1;
        }

        public double GetX()
        {
            // The box is taken in the gem's plane, so this is the extent along the plane's X axis.
            // For example, Min.X −3.25 and Max.X 3.25 give 6.5.
            var bbox = Gem.GetBoundingBox(plane_);
            Point3d bbmax = bbox.Max;
            return bbmax.X - bbox.Min.X;
        }

        public double GetY()
        {
            var bbox = Gem.GetBoundingBox(plane_);
            Point3d bbmax = bbox.Max;
            return bbmax.Y - bbox.Min.Y;
        }

        public double GetZ()
        {
            // The pavilion is left out. For example, girdle 0.3, crown 1 and table 0.5 give 1.8.
            return this.Params.Girdle + this.Params.Crown + this.Params.Table;
        }

        public double GetGirdleZ()
        {
            return this.Params.Girdle;
        }

        public double GetPavillionZ()
        {
            return this.Params.Pavillion;
        }

        public double GetCrownZ()
        {
            return this.Params.Crown;
        }

        public Plane GetPlane()
        {
            return plane_;
        }

        public Curve GetCurve()
        {
            return curve_;
        }

        public Guid GetId()
        {
            // The document ID of this object, not the mother's ID.
            return Id;
        }


    }
}
