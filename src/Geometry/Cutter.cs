/*
 * Builds a closed cutter solid around a gem by lofting straight through a vertical stack of scaled
 * and shifted copies of the gem outline, with CutterParameters holding the sizing inputs. A Cutter
 * gets its gem directly, or by looking up its mother id in the active document; one built from a
 * brep also reads its parameters back from that brep's user dictionary. Brep and BoundingBox build
 * the solid lazily through TryToGenerate, which runs GetCurves then GetBrep and caches the result.
 * Assigning Parameter clears that cache so the next call rebuilds. Heights are percentages of the
 * gem's total height, and sizes are percentages of outline size.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using Rhino.DocObjects;
using Rhino.Display ;
using Rhino ;

using EvroTra.Objects;

namespace EvroTra.Geometry
{
	public class Cutter
	{
		#region members

		/// <summary>
		/// Cached solid. Null means it has not been built yet or the last build failed, so every
		/// Brep or BoundingBox call tries again.
		/// </summary>
		Brep m_brep;
		CutterParameters m_parameters;

		Gem m_gem;
		Guid m_mother;

		Dictionary<string, string> m_dict_cutter = new Dictionary<string,string>();

		#endregion

		#region constructors

		/// <summary>
		/// Stores inputs only; nothing is built until Brep or BoundingBox is called.
		/// </summary>
		public Cutter(Guid gemObjectID, Gem gem, CutterParameters parameters)
		{
			this.MotherId = gemObjectID;
			m_gem = gem;
			m_parameters = parameters;
		}

		/// <summary>
		/// Restores a cutter from a brep tagged with the cutter marker key. If the marker is
		/// missing or holds another value, it returns early, leaving parameters null and the mother
		/// id empty.
		/// </summary>
		public Cutter(Brep brep)
		{
			string string_value;
			bool ok = brep.UserDictionary.TryGetString(Util.EvsaVanStrings.Cutter, out string_value);
            if (!ok || string_value != Util.EvsaVanStrings.Cutter)
                return;

			// Parameters
			CutterParameters parameters = new CutterParameters();
			parameters.SizeTop = brep.UserDictionary.GetDouble(Util.EvsaVanStrings.SizeTop);
			parameters.Height1 = brep.UserDictionary.GetDouble(Util.EvsaVanStrings.Height1);
			parameters.Height2 = brep.UserDictionary.GetDouble(Util.EvsaVanStrings.Height2);
			parameters.Height3 = brep.UserDictionary.GetDouble(Util.EvsaVanStrings.Height3);
			parameters.Height4 = brep.UserDictionary.GetDouble(Util.EvsaVanStrings.Height4);
			parameters.Height5 = brep.UserDictionary.GetDouble(Util.EvsaVanStrings.Height5);
			parameters.SizeBottom = brep.UserDictionary.GetDouble(Util.EvsaVanStrings.SizeBottom);
			parameters.Tape = brep.UserDictionary.GetDouble(Util.EvsaVanStrings.Tape);
			parameters.Type = brep.UserDictionary.GetInteger(Util.EvsaVanStrings.Type);
            parameters.Scale = brep.UserDictionary.GetDouble(Util.EvsaVanStrings.Scale);
            parameters.Rotation = brep.UserDictionary.GetDouble(Util.EvsaVanStrings.Rotation);
			m_parameters = parameters;

			// MotherId
			Guid motherId = brep.UserDictionary.GetGuid(Util.EvsaVanStrings.GemMotherId);
			MotherId = motherId;
			// If the mother object is missing or is not a gem object, m_gem stays null and
			// TryToGenerate repeats the lookup later.
			RhinoObject ob = RhinoDoc.ActiveDoc.Objects.Find(motherId);
            if (ob != null && ob is GemObject )
			{

                GemObject gemObj = ob as GemObject;
                Gem gem = gemObj.GetGem();
				m_gem = gem;
			}
		}
		#endregion

		#region properties
		public Guid MotherId
        {
            get { return m_mother; }
            private set { m_mother = value; }
        }

		public Dictionary<string, string> DictionaryCutter
		{
            get { return m_dict_cutter; }
            set { m_dict_cutter = value; }
		}

        public Gem Gem
        {
            get { return m_gem; }
            set { m_gem = value; }
        }

        public CutterParameters Parameter
        {
            get { return m_parameters; }
            // Clearing the cached brep forces a rebuild with the new parameters.
            set { m_parameters = value; m_brep = null; }
        }
		#endregion

		#region methods
		public Brep Brep()
		{
			if (m_brep == null)
			{
				TryToGenerate();
			}

			return m_brep;
		}

        /// <summary>
        /// Returns BoundingBox.Unset when the solid cannot be generated, for example when the gem
        /// is missing or invalid.
        /// </summary>
        public BoundingBox BoundingBox()
        {
            if (m_brep == null)
                TryToGenerate();

            if (m_brep != null)
                return m_brep.GetBoundingBox(true);
            else
                return Rhino.Geometry.BoundingBox.Unset ;
        }

        /// <summary>
        /// Leaves m_brep null on any failure: no gem, invalid gem, or no loft or cap. The flip
        /// makes an inward-facing solid point its normals outward.
        /// </summary>
        void TryToGenerate()
        {
            if (m_gem == null)
            {
                RhinoObject ob = RhinoDoc.ActiveDoc.Objects.Find(MotherId);
                if (ob != null && ob is GemObject)
                {
                    GemObject gemObj = ob as GemObject;
                    Gem gem = gemObj.GetGem();
                    m_gem = gem;
                }
            }

            if (m_gem == null || !m_gem.IsValid())
                return;

            List<Curve> loft_curves = new List<Curve>();
            List<Curve> vector_curves = new List<Curve>();
            bool res = GetCurves(ref loft_curves, ref vector_curves);
            if (!res)
                return;

            Brep brp = null;
            if (!GetBrep(loft_curves, vector_curves, ref brp))
                return;

            m_brep = brp;
            if (m_brep != null)
            {                
                if (m_brep.SolidOrientation == BrepSolidOrientation.Inward)
                    m_brep.Flip();
            }

        }

		/// <summary>
		/// Fills curvesToLoft from top to bottom. When a custom Curve is set, it also fills
		/// curvesToVector with two fitted bottom curves that GetBrep swaps in.
		/// </summary>
		bool GetCurves(ref List<Curve> curvesToLoft, ref List<Curve> curvesToVector)
		{
			Plane gem_pl = m_gem.Plane;
			GemSize gemSize = m_gem.GemSizes;
            // Total gem height, the base for every Height percentage.
            double z = gemSize.ZCrown + gemSize.ZGirdle + gemSize.ZPavillion;

			// Base Curve
			Curve baseCurve = m_gem.GetGemCurve();

			// Example: z = 10 with the defaults gives H1 = 12, H2 = 4, H3 = 1, H4 = 5, H5 = 12.
			// Curves then sit at +17, +5, +1, 0, -5 and -17 along the normal.
			double H1 = m_parameters.Height1 * z / 100.0;
			double H2 = m_parameters.Height2 * z / 100.0;
			double H3 = m_parameters.Height3 * z / 100.0;
			double H4 = m_parameters.Height4 * z / 100.0;
			double H5 = m_parameters.Height5 * z / 100.0;

			List<Curve> curveData = new List<Curve>();

			Plane cutter_pl = new Plane(gem_pl);
            Vector3d cutter_pl_z = cutter_pl.Normal;
			Vector3d z_axis = new Vector3d(cutter_pl_z.X, cutter_pl.Normal.Y, cutter_pl.Normal.Z);

            // scale baseCurve
            Transform tscale = Transform.Scale(cutter_pl, m_parameters.Scale, m_parameters.Scale, m_parameters.Scale);
            bool bscaled = baseCurve.Transform(tscale);


            // Curve H0
            Curve curveH0 = baseCurve.DuplicateCurve();
			Vector3d H0_vector = new Vector3d(z_axis);
			H0_vector *= (H1 + H2 + H3);
			bool b0 = curveH0.Translate(H0_vector);

			// Scaling about the curve's own box centre shrinks it to SizeTop percent without
			// moving it off the gem axis.
			BoundingBox bbox_1 = curveH0.GetBoundingBox(true);
			Transform tref_1 = Transform.Scale(bbox_1.Center, m_parameters.SizeTop / 100.0);
			curveH0.Transform(tref_1);

			// Curve H1
			Curve curveH1 = baseCurve.DuplicateCurve();
			BoundingBox bbox_2 = curveH1.GetBoundingBox(true);
			Transform tref_2 = Transform.Scale(bbox_2.Center, m_parameters.SizeTop / 100.0);
			bool b1 = curveH1.Transform(tref_2);
			 
			Vector3d H1_vector = new Vector3d(z_axis);
			H1_vector *= (H2 + H3);
			bool b2 = curveH1.Translate(H1_vector);

			
			// Curve H2
			Curve curveH2 = baseCurve.DuplicateCurve();
			Vector3d H2_vector = new Vector3d(z_axis);
			H2_vector *= H3;
			bool b3 = curveH2.Translate(H2_vector);

			// Base Curve	
			Curve curveBase = baseCurve.DuplicateCurve();
			// This centre is taken before the translation, so tref_4 scales about the outline
			// centre and can be reused on curveH3.
			BoundingBox bbox_4 = curveBase.GetBoundingBox(true);
			Transform tref_4 = Transform.Scale(bbox_4.Center, m_parameters.SizeBottom / 100.0);
			curveBase.Transform(tref_4);
            Vector3d H4_vector = new Vector3d(z_axis);
            H4_vector *= -H4;
			curveBase.Translate(H4_vector);

			
			// The extents of the bottom ring, used only as the target width for a custom curve.
			BoundingBox bbox_3 = curveBase.GetBoundingBox(true);




			// Loft order runs top to bottom: top ring, upper shoulder, girdle offset, gem outline,
			// bottom ring.
			curveData.Add(curveH0);
			curveData.Add(curveH1);
            curveData.Add(curveH2);
            curveData.Add(baseCurve);
            curveData.Add(curveBase);

			if (m_parameters.Curve == null)
			{
				// Default tail: the outline is shrunk to SizeBottom, then to Tape percent, and
				// dropped to -(H4+H5).
				Curve curveH3 = baseCurve.DuplicateCurve();
				curveH3.Transform(tref_4);
				
				Transform tref_5 = Transform.Scale(curveH3.GetBoundingBox(true).Center,m_parameters.Tape / 100.0);
                bool bb= curveH3.Transform(tref_5);


                Vector3d H3_vector = new Vector3d(z_axis);
                H3_vector *= -(H4 + H5);
				curveH3.Translate(H3_vector);
				curveData.Add(curveH3);
			}
			else
			{
                // Custom profile: centred at the world origin, shrunk slightly, then mapped from
                // world XY onto the gem plane.
                BoundingBox bbox_b = m_parameters.Curve.GetBoundingBox(true);
                Transform tref_b = Transform.Translation(-bbox_b.Center.X, -bbox_b.Center.Y, -bbox_b.Center.Z);

                NurbsCurve nc = m_parameters.Curve.DuplicateCurve().ToNurbsCurve();
				Plane tape_plane = new Plane(cutter_pl);

                bool g = nc.Transform(tref_b);
                nc.Scale(0.99 );
                bool f = nc.Transform(Transform.PlaneToPlane(Plane.WorldXY, tape_plane));


                // Ratios come from the original curve box and the bottom ring width minus model
                // tolerance. Example: curve 2 wide, ring 4.02, tolerance 0.01 gives 4.01 / 2 =
                // 2.005.
                double dx0 = Math.Abs(bbox_b.Max.X - bbox_b.Min.X);
                double dx1 = Math.Abs(bbox_b.Max.Y - bbox_b.Min.Y);
                double expect_x0 = Math.Abs(bbox_3.Max.X - bbox_3.Min.X) - Rhino.RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
                double expect_x1 = Math.Abs(bbox_3.Max.Y - bbox_3.Min.Y) - Rhino.RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
                double ratio_dx_x0 = expect_x0 / dx0;
                double ratio_dx_x1 = expect_x1 / dx1;
    			Transform tref_6 = Transform.Scale(tape_plane, ratio_dx_x0, ratio_dx_x1, 1);
				bool b = nc.Transform(tref_6);
				
				if(!nc.IsClosed)
                    nc.MakeClosed(Rhino.RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                
                // Moves the seam next to the start of the bottom ring and matches its direction,
                // so the straight loft between them lines up.
                Point3d pt_near  = curveData[curveData.Count-1].PointAtNormalizedLength(0) ;
				double u; bool res = nc.ClosestPoint(pt_near,out u);
				bool res1 = nc.ChangeClosedCurveSeam(u);				

				if (nc.ClosedCurveOrientation(tape_plane) != curveData[curveData.Count - 1].ClosedCurveOrientation(tape_plane))
				{
					bool res2 = nc.Reverse(); 
				}
							
				Vector3d tapeVector = tape_plane.Normal;
                tapeVector *= - (H4 + H5);
                
				
				
				// Rotation is in degrees, about the gem plane normal through its origin.
				Transform translateToTape = Transform.Rotation(RhinoMath.ToRadians(m_parameters.Rotation), tape_plane.ZAxis, tape_plane.Origin);
				bool rotate = nc.Transform(translateToTape);

				// Shrinks by 10 percent in-plane until the curve no longer crosses the bottom ring
				// at a 0.1 tolerance.
				while (Intersection.CurveCurve(nc, curveBase, .1, .1).Count != 0)
				{
					Transform atref = Transform.Scale(tape_plane, 0.9, 0.9, 1);
					bool ok = nc.Transform(atref);
				}

				
				
				BoundingBox bbox_6 = nc.GetBoundingBox(tape_plane);
				double dx2 = bbox_6.Max.X - bbox_6.Min.X;
				double dy2 = bbox_6.Max.Y - bbox_6.Min.Y;

								
				// Rescaling to the girdle-offset curve's in-plane extents fixes the final size
				// regardless of earlier scaling; SizeBottom is then applied on top.
				BoundingBox bbox_7 = curveH2.GetBoundingBox(tape_plane);
				double expect_dx_x = Math.Abs(bbox_7.Max.X - bbox_7.Min.X) / dx2;
				double expect_dx_y = Math.Abs(bbox_7.Max.Y - bbox_7.Min.Y) / dy2;
				bool okkk = nc.Transform (Transform.Scale (tape_plane, expect_dx_x, expect_dx_y, 1));
				bool okkkks = nc.Transform(Transform.Scale(tape_plane, this.Parameter.SizeBottom / 100.0, this.Parameter.SizeBottom / 100.0, 1));
                
                // duplicateC goes to -H4 and takes the bottom ring's place. duplicateC1, scaled by
                // Tape, goes to -(H4+H5) as the new bottom.
                Curve duplicateC = nc.DuplicateCurve();
				Curve duplicateC1 = nc.DuplicateCurve();
                bool okk = duplicateC1.Transform(Transform.Scale(tape_plane, this.Parameter.Tape / 100.0, this.Parameter.Tape / 100.0, 1));


				
				duplicateC.Translate(H4_vector);
				duplicateC1.Translate(tapeVector);
				
				curvesToVector.Add(duplicateC.ToNurbsCurve());
				curvesToVector.Add(duplicateC1.ToNurbsCurve());
			}
			curvesToLoft.AddRange(curveData);
			return true;
		}

        /// <summary>
        /// Lofts the curves, optionally adds a rounded cap at the bottom, and closes the planar
        /// ends. Returns false with brep null if the loft or capping fails.
        /// </summary>
        bool GetBrep(List<Curve> curvesToLoft, List<Curve> curvesToVector, ref Brep brep)
        {
            if (curvesToLoft.Count < 2)
                return false;


            if (curvesToVector.Count > 0)
            {
                // A multi-segment custom curve triggers rebuilding the gem outline and both custom
                // curves to count*10 points at degree 3. Example: 4 segments gives 40 points.
                int count = curvesToVector[curvesToVector.Count - 1].DuplicateSegments().Length;
                bool isRebuild = count > 1;
                // Drops the bottom ring, which duplicateC replaces at the same height.
                curvesToLoft.RemoveAt(curvesToLoft.Count - 1);
                if (!isRebuild)
                    curvesToLoft.AddRange(curvesToVector);
                else
                {
                    curvesToLoft[curvesToLoft.Count - 1] = curvesToLoft[curvesToLoft.Count - 1].Rebuild(count*10,3, true);
                    foreach (Curve c in curvesToVector)
                        curvesToLoft.Add(c.Rebuild(count * 10, 3, true));
                }
            }


            Brep[] breps_res;
           
            // Straight, open loft; the ends are closed later by the cap step and CapPlanarHoles.
            breps_res = Rhino.Geometry.Brep.CreateFromLoft(curvesToLoft, Point3d.Unset, Point3d.Unset,
                LoftType.Straight, false);

            Brep test = (breps_res != null && breps_res.Length > 0) ? breps_res[0] : null;
            if (test == null)
            {
                brep = null;
                return false;
            }

            if (Parameter.RoundedCap)
            {
                // CapHeight is a percentage. The last loft curve is reversed before capping. The
                // cap replaces the loft only if joining succeeds.
                double cap = m_parameters.CapHeight / 100.0;
                Curve curveBase = curvesToLoft[curvesToLoft.Count - 1].DuplicateCurve();                
                curveBase.Reverse(); 

                Point3d base_pt;
                Brep capBrep = CapPlannarCurve.DynamicCapCurve(curveBase, cap, out base_pt, Point3d.Origin, 0.5);
                if (capBrep != null)
                {
                    bool ok = capBrep.Join(test, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance, false);
                    if (ok)
                        test = capBrep;
                }
            }

            // Closes the remaining open planar ends. A null result means the solid could not be
            // closed.
            Rhino.Geometry.Brep brep_closed = test.CapPlanarHoles(RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);

            if (brep_closed == null)
            {
                brep = null;
                return false;
            }

            brep = brep_closed;
            return brep.IsValid;
        }
		#endregion

	}

	/// <summary>
	/// Cutter sizing inputs. Sizes and heights are percentages; Scale is a plain factor.
	/// </summary>
	[Serializable]
	public class CutterParameters
	{
		#region members

		#endregion

		#region constructors
		/// <summary>
		/// Defaults: top ring at half the outline size, bottom at 35 percent, and the tail drop
		/// (Height4 + Height5) at 170 percent of gem height.
		/// </summary>
		public CutterParameters()
		{
			SizeTop = 50;
			SizeBottom = 35;
			Height1 = 120;
			Height2 = 40;
			Height3 = 10;
			Height4 = 50;
			Height5 = 120;
			Tape = 100;
            Scale = 1.0;
            Rotation = 0.0;
			IsProportional = false;
            RoundedCap = false;
            CapHeight = 2.0;
		}

		public CutterParameters(double sizeTop, double sizeBottom, 
			double height1, double height2, double height3, 
			double height4, double height5, double tape,
            double scale, double rotation, Curve curve, bool rounded, double capH)
		{
			SizeTop = sizeTop;
			SizeBottom = sizeBottom;
			Height1 = height1;
			Height2 = height2;
			Height3 = height3;
			Height4 = height4;
			Height5 = height5;
			Tape = tape;
            Scale = scale;
            Rotation = rotation;
			Curve = curve;
            RoundedCap = rounded;
            CapHeight = capH;
		}
		#endregion

		#region properties
		/// <summary>
		/// When set, GetCurves fits this curve as the bottom profile instead of shrinking the gem
		/// outline.
		/// </summary>
		public Curve Curve
		{
			get;
			set;

		}

		/// <summary>
		/// Percent of the outline size used for the two top rings.
		/// </summary>
		public double SizeTop
		{
			get;
			set;
		}

		/// <summary>
		/// Percent of the outline size used for the bottom ring, and again on the fitted custom
		/// curve.
		/// </summary>
		public double SizeBottom
		{
			get;
			set;
		}

		/// <summary>
		/// Height1, Height2 and Height3 stack the upper rings above the outline; Height4 and
		/// Height5 drop the lower ones. All are percent of total gem height.
		/// </summary>
		public double Height1
		{
			get;
			set;
		}

		public double Height2
		{
			get;
			set;
		}

		public double Height3
		{
			get;
			set;
		}

		public double Height4
		{
			get;
			set;
		}

		public double Height5
		{
			get;
			set;
		}

		/// <summary>
		/// Percent applied to the bottom-most curve relative to the bottom ring.
		/// </summary>
		public double Tape
		{
			get;
			set;
		}

        /// <summary>
        /// Uniform factor applied to the gem outline about the gem plane origin before any copies
        /// are made.
        /// </summary>
        public double Scale
        {
            get;
            set;
        }

        /// <summary>
        /// Degrees of in-plane rotation applied only to a custom Curve.
        /// </summary>
        public double Rotation
        {
            get;
            set;
        }

		public bool IsProportional
		{
			get;
			set;
		}

		public int Type
		{
			get;
			set;
		}

		public bool RoundedCap
		{
			get;
			set;
		}

		/// <summary>
		/// Divided by 100 before being passed to the cap builder when RoundedCap is set.
		/// </summary>
		public double CapHeight
		{
			get;
			set;
		}
		#endregion
	}
}
