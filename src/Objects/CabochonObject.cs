/*
 * Wraps a cabochon gem definition together with the brep that the document holds, and keeps the
 * two in step when the object is copied or moved. A constructor can start the cabochon's plane at
 * a given transform. OnTransform moves the cabochon's curve and plane along with the brep, and
 * OnDuplicate deep-copies the gem data. Save writes the gem's sizes, its type and the stored
 * transform into the geometry's user dictionary so they are kept with the brep, and the getters
 * expose these values through the shared object interfaces.
 */
using System;
using Rhino.Geometry;
using Rhino.DocObjects.Custom;
using EvroTra.Geometry;
using Rhino.DocObjects;
using Rhino.Geometry.Collections;

namespace EvroTra.Objects
{
    /// <summary>
    /// Document object holding a cabochon gem and its brep geometry.
    /// </summary>
    public class CabochonObject : CustomBrepObject, IEvsaVanObject, ISave, IGem
    {

        #region Private variables
        private Cabochon _cabochon;
        /// <summary>
        /// Transform recorded at construction: identity, t, or the source's value on duplicate.
        /// OnTransform leaves it unchanged, so Save writes this value.
        /// </summary>
        private Transform _trans;

        #endregion

        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public CabochonObject()
            : base()
        { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="inCabobhon"> Cabochon Object.</param>
        /// <param name="brep"> Brep Object</param>
        public CabochonObject(Cabochon inCabobhon, Brep brep)
            : base(brep)
        {
            _cabochon = inCabobhon;
            _trans = new Transform(1.0);
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="inCabobhon"> Cabochon Object.</param>
        /// <param name="t"> Transform applied to the cabochon plane.</param>
        /// <param name="brep"> Brep Object</param>
        public CabochonObject(Cabochon inCabobhon, Transform t, Brep brep)
            : base(brep)
        {
            _cabochon = inCabobhon;

            // Copies the plane before transforming it, then hands the moved plane back through
            // SetPlane, which changes the passed-in cabochon itself.
            Plane newPlane = new Plane(_cabochon.Plane);
            newPlane.Transform(t);

            _cabochon.SetPlane(newPlane);
            _trans = t;
        }
        #endregion

        #region public methods

        public Cabochon GetCabochon()
        {
            return _cabochon;
        }

        protected override void OnDuplicate(RhinoObject source)
        {
            CabochonObject sourceCabochon = source as CabochonObject;
            if (sourceCabochon == null)
            {
                return;
            }

            // Duplicates the gem so the copy and the source do not share one Cabochon. If source
            // is not a CabochonObject, nothing is copied and base.OnDuplicate is not called.
            _cabochon = sourceCabochon._cabochon.Duplicate();
            _trans = sourceCabochon._trans;

            base.OnDuplicate(source);
        }

        protected override void OnTransform(Transform transform)
        {
            // Both the curve and the plane are moved so the gem data follows the brep that
            // base.OnTransform moves.
            _cabochon.Parameters.Curve.Transform(transform);

            Plane newPlane = new Plane(_cabochon.Plane);
            newPlane.Transform(transform);

            // For a mirroring transform, the half turn about the plane's own Y axis flips its X
            // and Z axes, and the curve direction is reversed along with it.
            if (transform.SimilarityType == TransformSimilarityType.OrientationReversing)
            {
                Transform t = Transform.Rotation(Math.PI, newPlane.YAxis, newPlane.Origin);
                newPlane.Transform(t);

                _cabochon.Parameters.Curve.Reverse();
            }
            _cabochon.SetPlane(newPlane);

            base.OnTransform(transform);
        }


        public void Save()
        {
            // The marker is written only once, while the other keys are overwritten on every save.
            if (!Geometry.UserDictionary.ContainsKey("EvsaVanSerialized"))
            {
                Geometry.UserDictionary.Set("EvsaVanSerialized", true);
            }
            Geometry.UserDictionary.Set("Trans", _trans);
            Geometry.UserDictionary.Set("BottomHeight", _cabochon.Parameters.BottomHeight);
            Geometry.UserDictionary.Set("GirdleHeight", _cabochon.Parameters.GirdleHeight); 
            Geometry.UserDictionary.Set("cabochonX", _cabochon.Parameters.X);
            Geometry.UserDictionary.Set("cabonchonY", _cabochon.Parameters.Y);
            Geometry.UserDictionary.Set("cabochonZ", _cabochon.Parameters.Z);
            Geometry.UserDictionary.Set("cabochonTipus",_cabochon.Tipus.ToString());
        }

        public void RGTransform(Transform transform)
        {
            
        }

        public IEvsaVanObject RGDuplicate()
        {
            // The copy gets an identity transform and reuses the cabochon's brep.
            return new CabochonObject(_cabochon.Duplicate(), _cabochon.Brep);
        }

        public IEvsaVanObject RGDuplicate(Transform trans)
        {
            // The constructor moves the duplicated cabochon's plane by trans and stores trans.
            return new CabochonObject(_cabochon.Duplicate(), trans, _cabochon.Brep);
        }

        public EvsaVanObjectTypes GetRGType()
        {
            return EvsaVanObjectTypes.Cabochon;
        }

        /// <summary>
        /// Fixed scale factor of 1, as in the Y and Z getters.
        /// </summary>
        public double GetUnitaryX()
        {
            return 1.0;
        }

        public double GetUnitaryY()
        {
            return 1.0;
        }

        public double GetUnitaryZ()
        {
            return 1.0;
        }

        public double GetX()
        {
            return _cabochon.Parameters.X;
        }

        public double GetY()
        {
            return _cabochon.Parameters.Y;
        }

        public double GetZ()
        {
            return _cabochon.Parameters.Z;
        }

        public double GetGirdleZ()
        {
            return _cabochon.Parameters.GirdleHeight;
        }

        public double GetPavillionZ()
        {
            return _cabochon.Parameters.BottomHeight;
        }

        /// <summary>
        /// Returns the same value as GetZ.
        /// </summary>
        public double GetCrownZ()
        {
            return _cabochon.Parameters.Z;
        }

        public Plane GetPlane()
        {
            return _cabochon.Plane;
        }

        public Curve GetCurve()
        {
            return _cabochon.Curve;
        }

        public Guid GetId()
        {
            return this.Id;
        }
        #endregion
    }
}
