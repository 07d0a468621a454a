/*
 * Wraps a Rhino Brep so that it carries a RingByCurve model and can write that model into the
 * geometry's UserDictionary. The two-argument constructor pairs the model with its Brep.
 * Duplication takes the model from the source object. Save stores the model's region, size, curve
 * names and profile parameters under fixed keys, and the getters report region and size, or null
 * when no model is attached.
 */
using EvroTra.Geometry;
using System.Windows.Forms;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.DocObjects.Custom;

namespace EvroTra.Objects {
    public class RingByCurveObject : CustomBrepObject, IEvsaVanObject, ISave, IRing {

        public RingByCurve RingByCurve;

        /// <summary>
        /// Leaves RingByCurve null, so Save writes nothing and GetRegion and GetSize return null
        /// until the field is assigned.
        /// </summary>
        public RingByCurveObject() {}

        public RingByCurveObject(RingByCurve ring, Brep brep) : base(brep) {
            RingByCurve = ring;
        }

        protected override void OnDuplicate(RhinoObject source) {
            // Takes the model only when the source is a RingByCurveObject; any other source leaves
            // the field unchanged before base duplication runs.
            RingByCurveObject x = source as RingByCurveObject;
            if (x != null) {
                RingByCurve = x.RingByCurve;
            }
            base.OnDuplicate(source);
        }
	
        protected override void OnTransform(Transform transform) {
            base.OnTransform(transform);
        }
	
        public override string ShortDescription(bool plural) {
            if (!plural) return "RingByCurve";
            

            return "RingByCurves";
        }

        #region RgObject Members

        public void Save() {
            // Writes nothing unless the geometry, its dictionary and the model all exist. Set
            // replaces any value already under a key, so a repeated Save refreshes the stored
            // entries.
            if (Geometry != null) {
                if (Geometry.UserDictionary != null) {
                    if (RingByCurve != null) {
                        Geometry.UserDictionary.Set("EvsaVanClass", "RingByCurve");
                        bool success = Geometry.UserDictionary.Set("Region", RingByCurve.Region);
                        success = Geometry.UserDictionary.Set("Size", RingByCurve.Size);
                        // Curves are recorded by their Name only, not as geometry.
                        Geometry.UserDictionary.Set("FirstRingCurve", RingByCurve.SecondRingCurve.Name);
                        Geometry.UserDictionary.Set("SideCurve", RingByCurve.SideCurve.Name);
                        success = Geometry.UserDictionary.Set("Diameter", RingByCurve.Parameters.Diameter);
                        success = Geometry.UserDictionary.Set("Top", RingByCurve.Parameters.Top);
                        Geometry.UserDictionary.Set("Lateral", RingByCurve.Parameters.Lateral);
                        success = Geometry.UserDictionary.Set("Bottom", RingByCurve.Parameters.Bottom);
                        success = Geometry.UserDictionary.Set("SideBottom", RingByCurve.Parameters.SideBottom);
                        success = Geometry.UserDictionary.Set("SideTop", RingByCurve.Parameters.SideTop);
                    }
                }
            }
            
        }

        public void RGTransform(Transform transform) {
            
        }

        public IEvsaVanObject RGDuplicate() {
         return null;
        }

        public IEvsaVanObject RGDuplicate(Transform trans) {
            return null;
        }

        public EvsaVanObjectTypes GetRGType() {
            return EvsaVanObjectTypes.RingByCurve;
        }

        public string GetRegion() {
            if (this.RingByCurve == null) return null;
            return RingByCurve.Region;
        }

        /// <summary>
        /// Returns null rather than throwing when no model is attached.
        /// </summary>
        public string GetSize() {
            if (RingByCurve == null) return null;
            return this.RingByCurve.Size;
        }
        #endregion
    }



}
