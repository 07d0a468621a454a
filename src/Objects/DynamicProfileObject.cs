/*
 * Keeps a dynamic profile, a set of profiles placed along a rail curve, attached to its brep in
 * the document, and treats that rail as its mother object. When the rail changes, OnMotherModified
 * points the profile at the new curve and returns a fresh object; the mother id can also be
 * cleared or reassigned. Save flattens the rail, the cap type and each profile's parameters into
 * the geometry's user dictionary, under keys suffixed with the profile index.
 */
using System;
using Rhino.DocObjects.Custom;
using EvroTra.Geometry;
using Rhino.Geometry;
using Rhino.DocObjects;

namespace EvroTra.Objects
{
    public class DynamicProfileObject : CustomBrepObject, IEvsaVanObject, ISave, IGetMother
    {
        private EvroTra.Geometry.DynamicProfile _dynamicProfile = null;
        public EvroTra.Geometry.DynamicProfile DynamicProfile { get { return _dynamicProfile; } private set { this._dynamicProfile = value; } }
        /// <summary>
        /// Leaves DynamicProfile null, in which case Save writes nothing.
        /// </summary>
        public DynamicProfileObject()
        {
        }
        public DynamicProfileObject(EvroTra.Geometry.DynamicProfile dynamicPorifle, Brep brep)
            : base(brep)
        {
            this.DynamicProfile = dynamicPorifle;
        }
        protected override void OnDuplicate(RhinoObject source)
        {
            // Sources of any other type are ignored entirely, base call included. A null profile
            // is copied as null.
            DynamicProfileObject sourcePerfil = source as DynamicProfileObject;
            if (sourcePerfil == null)
            {
                return;
            }
            this.DynamicProfile = sourcePerfil.DynamicProfile == null ? null : sourcePerfil.DynamicProfile.Duplicate();
            base.OnDuplicate(source);
        }
        public override string ShortDescription(bool plural)
        {
            return (plural == false ? "Dynamic profile" : "Dynamic profiles");
        }
        public void Save()
        {
            // Nothing is saved without a profile and geometry.
            if (this.DynamicProfile == null || Geometry == null) { return; }
            bool locked = Geometry.UserDictionary.Set("EvsaVanSerialized", true);
            Geometry.UserDictionary.Set("RailCurveId", this.DynamicProfile.RailCurveID);
            Geometry.UserDictionary.Set("RailCurve", this.DynamicProfile.RailCurve);
            Geometry.UserDictionary.Set("CapType", (int)this.DynamicProfile.CapType);
            // i numbers the profiles from 0 in enumeration order, so profile i's values sit under
            // keys such as "ProfileHeight0" and "ProfileHeight1".
            int i = 0;
            foreach (var p in this.DynamicProfile.Profiles)
            {
                locked = Geometry.UserDictionary.Set("ProfileExists" + i, true);
                Geometry.UserDictionary.Set("SuperposedProfileOrientacion" + i, (int)p.Orientation);
                Geometry.UserDictionary.Set("ProfileOffset" + i, p.T);
                locked = Geometry.UserDictionary.Set("ProfileSurfaceOrientId" + i, p.SurfaceToOrientID);
                // Only the template curve's name is stored, not its geometry.
                locked = Geometry.UserDictionary.Set("ProfileTemplateCurve" + i, p.ProfileTemplateCurve.Name);
                locked = Geometry.UserDictionary.Set("ProfileHeight" + i, p.Parameters.Height);
                locked = Geometry.UserDictionary.Set("ProfileWidth" + i, p.Parameters.Witdh);
                locked = Geometry.UserDictionary.Set("ProfilePositionV" + i, p.Parameters.PositionV);
                locked = Geometry.UserDictionary.Set("ProfileThickness" + i, p.Parameters.Thickness);
                locked = Geometry.UserDictionary.Set("ProfileVRotation" + i, p.Parameters.VRotation);
                Geometry.UserDictionary.Set("ProfileHRotation" + i, p.Parameters.HRotation);
                i++;
            }
        }
        public RhinoObject OnMotherModified(RhinoObject mother)
        {
            // Only a curve can act as the rail; any other mother gives null.
            if (mother.ObjectType != ObjectType.Curve)
            {
                return null;
            }
            // These writes change this object's own DynamicProfile. The returned object is built
            // on that same instance and its current Brep, so both objects share it.
            this.DynamicProfile.RailCurveID = mother.Id;
            this.DynamicProfile.RailCurve = (Curve)mother.Geometry;
            return new DynamicProfileObject(this.DynamicProfile, this.DynamicProfile.Brep);
        }
        public Guid GetMotherID()
        {
            return this.DynamicProfile.RailCurveID;
        }
        public void NoMother()
        {
            // Guid.Empty marks the profile as having no rail object.
            this.DynamicProfile.RailCurveID = Guid.Empty;
        }
        public void NewMother(Guid id, bool update = true)
        {
            this.DynamicProfile.RailCurveID = id;
        }
        public void RGTransform(Transform transform)
        {
        }
        public IEvsaVanObject RGDuplicate()
        {
            // Makes a deep copy of the profile plus a copy of this object's brep.
            return new DynamicProfileObject(this.DynamicProfile.Duplicate(), this.DuplicateBrepGeometry());
        }
        public IEvsaVanObject RGDuplicate(Transform trans)
        {
            // Uses the brep of the transformed duplicate, copied again so the new object holds its
            // own instance.
            var newPerfil = this.DynamicProfile.Duplicate(trans);
            return new DynamicProfileObject(newPerfil, newPerfil.Brep.DuplicateBrep());
        } 
        public EvsaVanObjectTypes GetRGType()
        {
            return EvsaVanObjectTypes.DynamicProfile;
        }
    }
}
