/*
 * Custom Rhino brep object for a signet ring that carries its parameter set, region name and size
 * alongside the geometry. The constructor, OnDuplicate and the RGDuplicate methods all call
 * Parameters.Duplicate() instead of passing the same reference along. Save writes a type tag, the
 * serialized parameters, the region and the size into the brep's user dictionary, so the data is
 * stored with the geometry.
 */
namespace EvroTra.Objects
{
    using Rhino;
    using Rhino.Geometry;

    using EvroTra.Geometry;
    

    public partial class SignetRingObject : Rhino.DocObjects.Custom.CustomBrepObject, IEvsaVanObject, ISave, IRing
    {
        public SignetRingParameters Parameters;
        public string RegionName;
        public string Size;

        /// <summary>
        /// Leaves Parameters, RegionName and Size null.
        /// </summary>
        public SignetRingObject()
        {
        }

        public SignetRingObject(Brep b, SignetRingParameters parameters, string region, string size)
            : base(b)
        {
            Parameters = parameters.Duplicate();
            RegionName = region;
            Size = size;
        }
        #region Overrides
       

        /// <summary>
        /// Rhino calls this when it copies the object. The ring fields are copied only when the
        /// source is a SignetRingObject, and the base call runs in either case.
        /// </summary>
        protected override void OnDuplicate(Rhino.DocObjects.RhinoObject source)
        {
            if (source is SignetRingObject)
            {
                SignetRingObject oFe = source as SignetRingObject;
                Parameters = oFe.Parameters.Duplicate();
                RegionName = oFe.RegionName;
                Size = oFe.Size;
            }

            base.OnDuplicate(source);
        }

        #endregion Overrides

        #region Interface Implementation

        public void Save()
        {
            // The first entry stores OBJECT_TYPE under PARAMETERS_ID, which tags the geometry with
            // its object type before the data entries are written.
            bool rc = base.BrepGeometry.UserDictionary.Set(PARAMETERS_ID, OBJECT_TYPE);
            rc = base.BrepGeometry.UserDictionary.Set(PARAMETERS_KEY, Parameters.Serialize());
            rc = base.BrepGeometry.UserDictionary.Set(REGION_KEY, RegionName);
            rc = base.BrepGeometry.UserDictionary.Set(SIZE_KEY, Size);
        }

        public void RGTransform(Transform transform)
        {
        }

        public IEvsaVanObject RGDuplicate()
        {
            return new SignetRingObject(base.BrepGeometry.DuplicateBrep(), Parameters.Duplicate(), RegionName, Size);
        }

        /// <summary>
        /// Transforms a duplicate of the brep, so this object's own geometry stays where it is.
        /// Parameters, region and size carry over unchanged.
        /// </summary>
        public IEvsaVanObject RGDuplicate(Transform trans)
        {
            Brep duplicatedBrep = base.BrepGeometry.DuplicateBrep();
            duplicatedBrep.Transform(trans);
            return new SignetRingObject(duplicatedBrep, Parameters.Duplicate(), RegionName, Size);
            
        }
        
         public EvsaVanObjectTypes GetRGType()
        {
            return EvsaVanObjectTypes.SignetRing;
        }

        public string GetRegion()
        {
            return RegionName;
        }

        public string GetSize()
        {
            return Size;
        }

        #endregion Interface Implementation 
    }
}
