/*
 * Builds and maintains a ring solid from 36 cross-section profiles. The profiles sit at equal
 * arc-length steps around a circle in a plane, and the ring is either swept along that circle or
 * swept between the circle and an optional second rail curve. Each profile raises change and
 * selection events. The wizard handles them by copying parameters across the selected profiles,
 * rebuilding the geometry and re-raising its own events for the caller. Most mutators end in
 * ComputeRingMesh, which sweeps the enabled profiles into Brep and DisplayMesh and first deletes
 * the inspection objects its previous run added to the Rhino document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using EvroTra.Objects.DynamicProfile;
using System.Drawing;
using Rhino;
using System.Windows.Forms;

namespace EvroTra.Geometry
{
    public class RingWizard
    {
        #region Events

        /// <summary>
        /// Raised with the profile that became the last handle, carrying its parameters and
        /// template curve.
        /// </summary>
        public event EventHandler<RingWizardEventArgs> OnProfileSelectedChange;
        /// <summary>
        /// Raised after a profile's parameter change has been copied to every selected profile and
        /// the ring rebuilt.
        /// </summary>
        public event EventHandler<RingWizardEventArgs> OnProfileParametersChange;
        #endregion Events

        #region Fields
        /// <summary>
        /// Number of profiles around the ring; the literal 35 used in the bounds checks below
        /// relies on this being 36.
        /// </summary>
        public const int Profilecount = 36;
        private Plane _pl;
        private Curve _ring;
        /// <summary>
        /// Profile that was last selected or changed; its parameters are the ones copied onto
        /// profiles added to the selection.
        /// </summary>
        private RingWizardProfile _lastUpdatedhandle;
        private Curve _secondRingCurve;
        private double _gNdiameter;

        /// <summary>
        /// Combined render mesh of the two one-rail sweeps; set to null when there is no enabled
        /// profile or a sweep returns nothing.
        /// </summary>
        public Mesh DisplayMesh = null;
        /// <summary>
        /// Ids of curves and breps added to the active Rhino document when a two-rail sweep fails;
        /// ComputeRingMesh deletes them at the start of its next run.
        /// </summary>
        private List<Guid> _tempObjGUID;
        private string _gRegion;
        private string _gSize;
        private Brep _brep;
        private List<RingWizardProfile> _profiles;
        /// <summary>
        /// Sorted indices of the profiles used in the sweep; ComputeRingMesh only adds to it, so an
        /// index leaves it only through DisableProfile, or when Dispose replaces the list.
        /// </summary>
        private List<int> _enabledProfiles;
        /// <summary>
        /// True only while DisplayMesh is being assembled from its two mesh parts.
        /// </summary>
        private bool _isComputing = false;
        #endregion Fields

        #region constructor

        public RingWizard(double diameter, Plane plane)
        {
            // For a NaN, infinite, zero or negative diameter the constructor returns at once,
            // leaving the ring curve and Profiles null, so methods that check Profiles for null do
            // nothing.
            if (double.IsNaN(diameter) || double.IsInfinity(diameter) || diameter <= 0)
                return;

            _pl = plane;
            _gNdiameter = diameter;
            double radius = Convert.ToDouble(diameter / 2d);
            _ring = new Circle(plane, radius).ToNurbsCurve();

            Profiles = new List<RingWizardProfile>();
            var curveLength = _ring.GetLength();
            // Profiles sit at equal arc lengths: for diameter 20 the circumference is about 62.83
            // and the step about 1.745, so profile i sits at arc length 1.745·i, one every 10
            // degrees, with profile 0 at the circle's start.
            var step = curveLength / Profilecount;
            // A new Random per wizard gives each profile a random display color, so a duplicate
            // gets different colors.
            var ran = new Random();
            for (int i = 0; i < Profilecount; i++)
            {
                double t;
                var success = _ring.LengthParameter(step * i, out t);
                var profile = new RingWizardProfile(_ring, t, Color.FromArgb(ran.Next(255), ran.Next(255), ran.Next(255)), false);
                profile.T = t;
                // Every profile is wired to the three handlers below; these subscriptions are what
                // tie profile edits to the ring rebuild.
                profile.OnChange += OnProfileChanged;
                profile.OnSelected += RingWizardProfile_OnSelected;
                profile.OnAddedToSelection += profile_OnAddedToSelection;
                Profiles.Add(profile);
            }
        }

        /// <summary>
        /// Records the selected profile as the last handle and forwards its parameters and template
        /// to OnProfileSelectedChange listeners; a sender that is not a RingWizardProfile clears
        /// the handle and raises nothing.
        /// </summary>
        void RingWizardProfile_OnSelected(object sender, EventArgs e)
        {
            _lastUpdatedhandle = sender as RingWizardProfile;
            if (OnProfileSelectedChange != null && _lastUpdatedhandle != null)
                OnProfileSelectedChange(_lastUpdatedhandle, new RingWizardEventArgs(_lastUpdatedhandle.Parameters, _lastUpdatedhandle.ProfileTemplateCurve));
        }

        /// <summary>
        /// A profile joining the selection takes a duplicate of the last handle's parameters, so
        /// the selected profiles share one shape, and the ring is rebuilt; with no last handle
        /// nothing happens.
        /// </summary>
        void profile_OnAddedToSelection(object sender, EventArgs e)
        {
            if (_lastUpdatedhandle == null)
                return;
            var profile = sender as RingWizardProfile;
            if (profile != null)
                profile.SetParameters(_lastUpdatedhandle.Parameters.Duplicate(), false);
            ComputeRingMesh();
        }

        /// <summary>
        /// Pushes a changed profile's parameters to every selected profile through
        /// ApplyParametersToSelectedProfiles, which also rebuilds the ring, then notifies
        /// OnProfileParametersChange. The Duplicate() result is passed on rather than the changed
        /// profile's own object.
        /// </summary>
        void OnProfileChanged(object sender, EventArgs e)
        {
            _lastUpdatedhandle = sender as RingWizardProfile;
            if (_lastUpdatedhandle == null)
                return;
            var parameters = _lastUpdatedhandle.Parameters.Duplicate();
            ApplyParametersToSelectedProfiles(parameters);
            if (OnProfileParametersChange != null)
                OnProfileParametersChange(_lastUpdatedhandle, new RingWizardEventArgs(_lastUpdatedhandle.Parameters, _lastUpdatedhandle.ProfileTemplateCurve));
        }
        #endregion constructor

        #region properties

        public Plane Plane
        {
            get { return _pl; }
            set { _pl = value; }
        }

        public string Region
        {
            get { return _gRegion; }
            set { _gRegion = value; }
        }

        public string Size
        {
            get { return _gSize; }
            set { _gSize = value; }
        }



        public Brep Brep
        {
            get { return _brep; }
            set { _brep = value; }
        }

        public Curve SecondRingCurve
        {
            get { return _secondRingCurve; }
            // Stores a duplicate of the assigned curve and rebuilds at once; assigning null
            // switches ComputeRingMesh back to the one-rail sweep around the circle.
            set
            {
                if(value != null)
                _secondRingCurve = value.DuplicateCurve();
                else
                {
                    _secondRingCurve = null;
                }
            ComputeRingMesh();
            }
        }

        public double Diameter
        {
            get { return _gNdiameter; }
            // Rebuilds the circle in the current plane and moves each existing profile onto it
            // with the same arc-length spacing as the constructor, then recomputes. A zero
            // diameter becomes 0.01, radius 0.005. If Profiles is null or not 36 long, only the
            // circle is replaced and nothing is recomputed.
            set
            {
                _gNdiameter = value;
                if (_gNdiameter == 0)
                    _gNdiameter = 0.01;
                double radius = Convert.ToDouble(_gNdiameter / 2d);
                _ring = new Circle(_pl, radius).ToNurbsCurve();

                if (Profiles == null || Profiles.Count != Profilecount || _ring == null)
                    return;
                var curveLength = _ring.GetLength();
                var step = curveLength / Profilecount;
                int i = 0;

                foreach (var profile in Profiles)
                {
                    double t;
                    var success = _ring.LengthParameter(step * i, out t);
                    profile.SetCurveRail(_ring, t);
                    i++;
                }
                ComputeRingMesh();
            }
        }

        public List<RingWizardProfile> Profiles
        {
            get { return _profiles; }
            set { _profiles = value; }
        }

        /// <summary>
        /// All enabled profiles ( profile curves are displayed )
        /// </summary>
        public List<int> EnabledProfiles
        {
            get { return _enabledProfiles; }
            private set { _enabledProfiles = value; }
        }

        /// <summary>
        /// All enabled profiles now
        /// </summary>
        public List<int> EnabledCurrentProfiles
        {
            // Computed fresh from each profile's Enabled flag on every read, so the returned list
            // is a snapshot; changing it does not change the profiles.
            get
            {
                var ret = new List<int>();
                for (int i = 0; i < Profiles.Count; i++)
                {
                    var p = Profiles[i];
                    if (p.Enabled)
                        ret.Add(i);
                }
                return ret;
            }
            // Enables each listed profile without disabling unlisted ones or recomputing; an index
            // outside the Profiles range throws.
            set
            {
                foreach (var num in value)
                {
                    Profiles[num].EnableProfile(true);
                }
            }
        }

        public List<int> SelectedProfiles
        {
            // Indices whose Selected flag is set, built anew on each read.
            get
            {
                var ret = new List<int>();
                for (int i = 0; i < Profiles.Count; i++)
                {
                    var p = Profiles[i];
                    if (p.Selected)
                        ret.Add(i);
                }
                return ret;
            }
        }

        public bool Computing
        {
            get { return _isComputing; }
            private set { _isComputing = value; }
        }
        #endregion properties

        #region Duplication / transformation

        /// <summary>
        /// Creates a duplicated clone of this object. The clone will
        /// be transformed by the specified transformation.
        /// </summary>
        /// <param name="transform">A transformation to apply to the clone</param>
        /// <returns>a transformed clone</returns>
        public RingWizard Duplicate(Transform transform)
        {
            // Only the brep copy is transformed, never the original; an Unset or invalid transform
            // leaves both the copy and the plane as they are.
            Brep b = null;
            if (Brep != null)
                b = Brep.DuplicateBrep();
            var pl = _pl;
            if (transform != Transform.Unset)
                if (transform.IsValid)
                {
                    if (Brep != null)
                        b.Transform(transform);
                    pl.Transform(transform);
                }
            // The new wizard builds its own 36 profiles from the diameter and the possibly
            // transformed plane, so it gets fresh event wiring and colors; parameters and
            // templates are then copied index by index with false passed to the setters.
            RingWizard newRingWizard = new RingWizard(_gNdiameter, pl);
            newRingWizard.EnabledProfiles = new List<int>();
            // When this wizard has no EnabledProfiles list yet (one is created by ComputeRingMesh
            // or Dispose), the copy keeps an empty list and a message box is shown.
            if (EnabledProfiles != null)
            {
                newRingWizard.EnabledProfiles.AddRange(EnabledProfiles);
            }
            else
            {
                DialogResult result = MessageBox.Show("ERROR!");
            }
            newRingWizard.Region = Region;
            newRingWizard.Size = Size;
            // The copy never calls ComputeRingMesh, so its DisplayMesh stays null and its Brep
            // comes only from the transformed copy set below.
            for (int i = 0; i < Profiles.Count; i++)
            {
                RingWizardProfile profile = Profiles[i];
                newRingWizard.Profiles[i].SetParameters(profile.Parameters, false);
                newRingWizard.Profiles[i].SetProfileTemplate(profile.ProfileTemplateCurve, false);
            }
            if (Brep != null)
                newRingWizard.Brep = b;
            return newRingWizard;
        }

        public void TransformGeo(Transform trasnform)
        {
            if (trasnform == Transform.Unset || !trasnform.IsValid)
                return;
            // The old plane is kept so the profiles can be moved by the plane-to-plane mapping
            // from it to the transformed plane, rather than by the raw transform.
            var prevPlane = new Plane(Plane);
            var success = _pl.Transform(trasnform);
            if (Brep != null)
                Brep.Transform(trasnform);
            if (_ring != null)
            {
                // The ring is replaced by a transformed copy, so the curve object held before is
                // left untouched.
                _ring = _ring.DuplicateCurve();
                _ring.Transform(trasnform);
            }
            if (_secondRingCurve != null)
                _secondRingCurve.Transform(trasnform);
            var tpp = Transform.PlaneToPlane(prevPlane, Plane);
            // Nothing is recomputed here: Brep was transformed directly, while DisplayMesh keeps
            // its old position until the next ComputeRingMesh.
            foreach (var profile in Profiles)
            {
                profile.TransformGeo(tpp);
            }
        }
        #endregion

        #region profiles changing

        /// <summary>
        /// Will select the profile with the corresponding number
        /// </summary>
        /// <param name="num">0 to 35</param>
        public void SelectProfile(int num)
        {
            // Selects without changing parameters; through the overloads below no selection event
            // is raised and the profile is told to compute.
            SelectProfile(num, null);
        }

        public void SelectProfile(int num, ProfileParameters param)
        {
            SelectProfile(num, param, null, false, true);
        }

        /// <summary>
        /// Out-of-range indices, or a Profiles list that is not 36 long, are ignored. Parameters
        /// and template are set before Select so that Select and the following ComputeRingMesh see
        /// the new values.
        /// </summary>
        public void SelectProfile(int num, ProfileParameters param, ProfileTemplateCurve template, bool throwSelecionEvent = true, bool compute = true)
        {
            if (num > 35 || num < 0)
                return;
            if (Profiles == null || Profiles.Count != Profilecount)
                return;

            if (param != null)
                Profiles[num].SetParameters(param, false);
            if (template != null)
                Profiles[num].SetProfileTemplate(template, false);
            Profiles[num].Select(throwSelecionEvent, compute);
            ComputeRingMesh();
        }

        /// <summary>
        /// Applies to each in-range index only when both param and template are given; otherwise
        /// only the rebuild runs. A list of more than 35 entries, so all 36 indices at once, is
        /// rejected outright, and Select raises no selection event.
        /// </summary>
        public void SelectProfile(List<int> num, ProfileParameters param, ProfileTemplateCurve template)
        {
            if (num == null)
                return;
            if (num.Count > 35)
                return;
            if (Profiles == null || Profiles.Count != Profilecount)
                return;
            foreach (int i in num)
            {
                if (i <= 35 && i >= 0)
                    if (param != null && template != null)
                    {
                        Profiles[i].SetParameters(param, false);
                        Profiles[i].SetProfileTemplate(template, false);
                        Profiles[i].Select(false, true);
                    }
            }
            ComputeRingMesh();
        }

        public void UnselectAllProfiles()
        {
            // Only enabled profiles are unselected, and no rebuild follows.
            foreach (var profile in Profiles)
            {
                if (profile.Enabled)
                    profile.UnSelect(false);
            }
        }

        public void UnselectProfile(int num)
        {
            // No range check here: an index outside Profiles throws ArgumentOutOfRangeException.
            Profiles[num].UnSelect(false);
        }

        public void DisableProfile(int num)
        {
            if (num > 35 || num < 0)
                return;
            if (Profiles == null || Profiles.Count != Profilecount)
                return;
            Profiles[num].EnableProfile(false);
            if (EnabledCurrentProfiles != null)
                if (EnabledCurrentProfiles.Contains(num))
                    EnabledCurrentProfiles.Remove(num);
            // Removing the index from EnabledProfiles matters because ResetEnabledProfileList only
            // adds indices; without this step the disabled profile would still be swept.
            if (EnabledProfiles != null)
                if (EnabledProfiles.Contains(num))
                    EnabledProfiles.Remove(num);
            ComputeRingMesh();
        }

        public void DisableProfile(List<int> nums)
        {
            // A null or empty list returns without rebuilding; out-of-range entries are skipped,
            // and one rebuild runs after all entries are handled.
            if (nums == null || nums.Count == 0)
                return;
            foreach (int num in nums)
            {
                if (num > 35 || num < 0)
                    continue;

                if (Profiles != null)
                    if (Profiles.Count == Profilecount)
                    {
                        Profiles[num].EnableProfile(false);
                        if (EnabledCurrentProfiles != null)
                            if (EnabledCurrentProfiles.Contains(num))
                                EnabledCurrentProfiles.Remove(num);
                        if (EnabledProfiles != null)
                            if (EnabledProfiles.Contains(num))
                                EnabledProfiles.Remove(num);
                    }
            }

            ComputeRingMesh();
        }

        public void EnableProfile(int num, ProfileParameters param, ProfileTemplateCurve template)
        {
            if (num > 35 || num < 0)
                return;
            if (Profiles == null || Profiles.Count != Profilecount)
                return;
            // Optional parameters and template are set before enabling; the ComputeRingMesh call
            // that follows adds the index to EnabledProfiles.
            if (param != null)
                Profiles[num].SetParameters(param, false);
            if (template != null)
                Profiles[num].SetProfileTemplate(template, false);
            Profiles[num].EnableProfile(true);
            ComputeRingMesh();
        }

        public void ApplyProfileTemplateToSelectedProfiles(ProfileTemplateCurve template)
        {
            // The template goes to every selected profile, followed by a single rebuild.
            foreach (var profile in Profiles)
            {
                if (profile.Selected)
                    profile.SetProfileTemplate(template, false);
            }

            ComputeRingMesh();
        }

        public void ApplyProfileTemplateToProfiles(Dictionary<int, ProfileTemplateCurve> templates, bool compute = false)
        {
            // Dictionary keys are profile indices with no range check, so an out-of-range key
            // throws. The rebuild runs only when compute is true, which lets callers batch several
            // updates and compute once.
            foreach (var template in templates)
            {
                Profiles[template.Key].SetProfileTemplate(template.Value, false);
            }
            if (compute)
                ComputeRingMesh();
        }

        public void ApplyParametersToSelectedProfiles(ProfileParameters param)
        {
            // Called from OnProfileChanged on every profile change; the same param object is
            // handed to each selected profile.
            foreach (var profile in Profiles)
            {
                if (profile.Selected)
                    profile.SetParameters(param, false);
            }
            ComputeRingMesh();
        }

        public void ApplyParametersToProfiles(Dictionary<int, ProfileParameters> param, bool compute = false)
        {
            // Same contract as ApplyProfileTemplateToProfiles, but for parameters: keys are
            // unchecked indices and compute decides the rebuild.
            foreach (var p in param)
            {
                Profiles[p.Key].SetParameters(p.Value, false);
            }
            if (compute)
                ComputeRingMesh();
        }
        #endregion

        #region disposal and computation
        public void Dispose()
        {
            // Records the indices of enabled profiles in a new EnabledProfiles list before
            // disabling and disposing each profile, so the enabled set is still known afterwards.
            if (Profiles != null)
                if (Profiles.Count > 0)
                {
                    EnabledProfiles = new List<int>();
                    foreach (var p in Profiles)
                    {
                        if (p.Enabled)
                        {
                            EnabledProfiles.Add(Profiles.IndexOf(p));
                            p.EnableProfile(false);
                        }
                        p.Dispose();
                    }
                }
        }

        private void ResetEnabledProfileList()
        {
            // Merges the current Enabled flags into EnabledProfiles without removing anything,
            // then sorts so the sweep visits profiles in ring order; for example {5, 2} with
            // profile 0 enabled becomes {0, 2, 5}.
            if (EnabledProfiles == null)
                EnabledProfiles = new List<int>();
            foreach (var profile in Profiles)
            {
                if (profile.Enabled)
                {
                    if (!EnabledProfiles.Contains(Profiles.IndexOf(profile)))
                        EnabledProfiles.Add(Profiles.IndexOf(profile));
                }
            }
            EnabledProfiles.Sort();
        }

        private void ComputeRingMesh()
        {
            if (_tempObjGUID == null)
                _tempObjGUID = new List<Guid>();
            // Objects left in the active document by the previous run are deleted first, so they
            // never accumulate.
            foreach (var guid in _tempObjGUID)
            {
                RhinoDoc.ActiveDoc.Objects.Delete(guid, true);
            }
            _tempObjGUID.Clear();
            var profilesExterior = new List<Curve>();
            var profilesInterior = new List<Curve>();
            var sailings = new List<Curve>();
            ResetEnabledProfileList();
            #region profiles population
            // With no enabled profile, the solid and the mesh are both cleared.
            if (EnabledProfiles == null || !EnabledProfiles.Any())
            {
                Brep = null;
                DisplayMesh = null;
                return;
            }
            // External and internal curves are gathered in the same sorted index order, one of
            // each per enabled profile.
            foreach (var profile in EnabledProfiles)
            {
                profilesExterior.Add(Profiles[profile].CurveProfileExternal);
                profilesInterior.Add(Profiles[profile].CurveProfileInternal);
            }
            if (profilesExterior.Count == 0 || profilesInterior.Count == 0)
                return;
            #endregion profiles population
            #region regular lofting
            if (_secondRingCurve == null)
            {
                var s = new SweepOneRail();
                s.ClosedSweep = true;
                var c = _ring.DuplicateCurve();
                // The seam of a copy of the circle is moved to the middle of its domain; _ring
                // itself is left unchanged.
                c.ChangeClosedCurveSeam(c.Domain.Mid);
                var internalmesh = s.PerformSweep(c, profilesExterior);
                var externalmesh = s.PerformSweep(c, profilesInterior);
                if (internalmesh == null || !internalmesh.Any() ||
                    externalmesh == null || !externalmesh.Any())
                {
                    Brep = null;
                    DisplayMesh = null;
                    return;
                }
                // The two sweeps are joined with the document's absolute tolerance; if the join
                // returns nothing Brep becomes null, and a solid oriented inward is flipped so it
                // faces outward.
                var joined = Brep.JoinBreps(new Brep[] { internalmesh[0], externalmesh[0] }, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                Brep = (joined != null && joined.Length > 0) ? joined[0] : null;
                if (Brep != null && Brep.SolidOrientation == BrepSolidOrientation.Inward)
                    Brep.Flip();

                // Display meshing keeps edge lengths between 0.1 and 1 model unit and starts from
                // at least 1000 grid quads.
                MeshingParameters mps = new MeshingParameters();
                mps.MinimumEdgeLength = 0.1;
                mps.MaximumEdgeLength = 1;
                mps.GridMinCount = 1000;
                var displayMesh1 = Mesh.CreateFromBrep(internalmesh[0], mps);
                var displayMesh2 = Mesh.CreateFromBrep(externalmesh[0], mps);
                // DisplayMesh is replaced only when both meshing results are non-empty; otherwise
                // the previous mesh remains.
                if (displayMesh1 != null && displayMesh1.Any())
                    if (displayMesh2 != null)
                        if (displayMesh2.Any())
                        {
                            Computing = true;
                            DisplayMesh = new Mesh();
                            DisplayMesh.Append(displayMesh1[0]);
                            DisplayMesh.Append(displayMesh2[0]);
                            Computing = false;
                        }
            }
            #endregion  regular lofting
            #region second curve loft
            else
            {
                // Two-rail path: the circle and the second curve act as rails, and only the
                // external curves are swept.
                var s = new SweepTwoRail();
                s.ClosedSweep = true;
                var c = _ring.DuplicateCurve();
                c.ChangeClosedCurveSeam(c.Domain.Mid);
                var c2 = _secondRingCurve.DuplicateCurve();
                double curveParamOnC2 = 0;
                // The second rail's seam is moved to its point closest to the circle's start, so
                // both rails begin at matching positions.
                c2.ClosestPoint(c.PointAtStart, out curveParamOnC2);
                c2.ChangeClosedCurveSeam(curveParamOnC2);

                Plane plane1;
                Plane plane2;
                var success1 = c.TryGetPlane(out plane1);
                var success2 = c2.TryGetPlane(out plane2);
                var normalRail1 = plane1.Normal;
                // IsParallelTo returns -1 for an antiparallel vector, so a rail whose plane normal
                // points along +Y is reversed and both rails run the same way around.
                if (normalRail1.IsParallelTo(-Vector3d.YAxis) == -1)
                    c.Reverse();
                var normalRail2 = plane2.Normal;
                if (normalRail2.IsParallelTo(-Vector3d.YAxis) == -1)
                    c2.Reverse();
                c = c.ToNurbsCurve();
                c2 = c2.ToNurbsCurve();
                sailings.AddRange(profilesExterior);
                // The first profile is appended again to close the sequence of sections around the
                // ring.
                sailings.Add(sailings[0]);
                var result = s.PerformSweep(c, c2, sailings);
                // The rebuild variant with 10 points supplies the result used below.
                result = s.PerformSweepRebuild(c, c2, sailings, 10);

                // When no surface comes back, MySweep2 sweeps span by span and adds the pieces to
                // the document; the rails and sections are then added too, all tracked for
                // deletion on the next run.
                if (result.Length == 0)
                    MySweep2(c, c2, sailings);



                if (result.Length == 0)
                {
                    var c1obj = RhinoDoc.ActiveDoc.Objects.AddCurve(c);
                    var c2obj = RhinoDoc.ActiveDoc.Objects.AddCurve(c2);
                    _tempObjGUID.Add(c1obj);
                    _tempObjGUID.Add(c2obj);
                    foreach (var p in sailings)
                    {
                        var pobj = RhinoDoc.ActiveDoc.Objects.AddCurve(p.DuplicateCurve());
                        _tempObjGUID.Add(pobj);
                    }
                }

                // Brep takes the first sweep result, flipped if oriented inward; DisplayMesh is
                // not touched on this path.
                if (result == null || !result.Any())
                    Brep = null;
                else
                {
                    Brep = result[0];
                    if (Brep.SolidOrientation == BrepSolidOrientation.Inward)
                        Brep.Flip();
                }


                GC.Collect();
            }
            #endregion second curve loft
        }
        #endregion
        #region illigal
        /// <summary>
        /// Sweeps each consecutive pair of profiles between matching pieces of the two rails and
        /// adds every result to the active document, tracked in _tempObjGUID. Returns false for
        /// fewer than 3 profiles or when a rail trim fails, and pieces already added then stay
        /// until the next rebuild.
        /// </summary>
        public bool MySweep2(Curve rail1, Curve rail2, List<Curve> profiles)
        {
            if (profiles.Count < 3)
                return false;
            if (_tempObjGUID == null)
                _tempObjGUID = new List<Guid>();
            for (int i = 0; i < profiles.Count - 1; i++)
            {
                var profile1 = profiles[i].DuplicateCurve();
                var profile2 = profiles[i + 1].DuplicateCurve();
                var rail11 = rail1.DuplicateCurve();
                var rail22 = rail2.DuplicateCurve();

                double d1 ;
                // Each piece of rail1 spans the parameters closest to the two profiles' start
                // points.
                var b1 = rail11.ClosestPoint(profile1.PointAtStart, out d1);
                double d2;
                var b2 = rail11.ClosestPoint(profile2.PointAtStart, out d2);

                var t11 = rail11.Domain.NormalizedParameterAt(d1);
                var t12 = rail11.Domain.NormalizedParameterAt(d2);

                // The same normalized positions are mapped onto rail2's domain: with a rail1
                // domain of 0 to 2π and d1 = π/2, t11 is 0.25, which gives t21 = 2.5 on a rail2
                // domain of 0 to 10.
                var t21 = rail22.Domain.ParameterAt(t11);
                var t22 = rail22.Domain.ParameterAt(t12);
                // Each pair of parameters is put in ascending order before trimming, independently
                // of the other pair.
                if (d1 > d2)
                {
                    var temp = d1;
                    d1 = d2;
                    d2 = temp;
                }
                if (t21 > t22)
                {
                    var temp = t21;
                    t21 = t22;
                    t22 = temp;
                }
                var newRail1 = rail11.Trim(d1, d2);
                var newRail2 = rail22.Trim(t21, t22);
                if (newRail1 == null) return false;
                if (newRail2 == null) return false;
                var c = new List<Curve>();
                c.Add(profile1);
                c.Add(profile2);
                var ss = new SweepTwoRail();
                var geo = ss.PerformSweep(newRail1, newRail2, c);
                // A failed span leaves its trimmed rails and its two profiles in the document in
                // place of a surface.
                if (geo != null && geo.Length > 0)
                {
                    foreach (var b in geo)
                    {
                        var objid = RhinoDoc.ActiveDoc.Objects.AddBrep(b);
                        _tempObjGUID.Add(objid);
                    }
                }
                else
                {
                    var r1obj = RhinoDoc.ActiveDoc.Objects.AddCurve(newRail1);
                    var r2obj = RhinoDoc.ActiveDoc.Objects.AddCurve(newRail2);
                    var p1obj = RhinoDoc.ActiveDoc.Objects.AddCurve(profile1);
                    var p2obj = RhinoDoc.ActiveDoc.Objects.AddCurve(profile2);
                    _tempObjGUID.Add(r1obj);
                    _tempObjGUID.Add(r2obj);
                    _tempObjGUID.Add(p1obj);
                    _tempObjGUID.Add(p2obj);
                }
            }
            return true;
        }


        #endregion illigal
    }
}
