using System;
using System.Collections.Generic;
using System.Linq;
using Rhino;
using Rhino.Geometry;
using EvroTra.Objects;
using EvroTra.Objects.DynamicProfile;

namespace EvroTra.Geometry
{
    /// <summary>
    /// Profiles placed along a rail curve and swept along it. Each profile keeps its curve in the frame of the rail
    /// at its place (normalised parameter T), so a changed rail carries the profiles to the same places.
    /// </summary>
    public class DynamicProfile
    {
        public enum CapTypes
        {
            None,
            Flat
        }

        private Guid _railCurveID;
        private Curve _railCurve;
        private Brep _brep;

        public DynamicProfile(Guid railCurveID, Curve railCurve, List<DynamicProfileSection> profiles, CapTypes capType)
        {
            _railCurveID = railCurveID;
            Profiles = profiles;
            CapType = capType;
            RailCurve = railCurve;
        }

        /// <summary>
        /// The profiles of the places of the rail edited with the handles.
        /// </summary>
        public DynamicProfile(Guid railCurveID, Curve railCurve, IEnumerable<ProfilePlaceOneRail> places, CapTypes capType)
            : this(railCurveID, railCurve, places.Select(p => new DynamicProfileSection(p)).ToList(), capType)
        {
        }

        public Guid RailCurveID
        {
            get { return _railCurveID; }
            set { _railCurveID = value; }
        }

        /// <summary>
        /// The rail; setting it sweeps the profiles along it again.
        /// </summary>
        public Curve RailCurve
        {
            get { return _railCurve; }
            set
            {
                _railCurve = value.DuplicateCurve();
                Compute();
            }
        }

        public CapTypes CapType { get; set; }

        public List<DynamicProfileSection> Profiles { get; private set; }

        public Brep Brep
        {
            get { return _brep; }
        }

        public DynamicProfile Duplicate()
        {
            return new DynamicProfile(_railCurveID, _railCurve, Profiles.Select(p => p.Duplicate()).ToList(), CapType);
        }

        public DynamicProfile Duplicate(Transform transform)
        {
            Curve rail = _railCurve.DuplicateCurve();
            rail.Transform(transform);
            return new DynamicProfile(Guid.Empty, rail, Profiles.Select(p => p.Duplicate()).ToList(), CapType);
        }

        private void Compute()
        {
            _brep = null;
            List<Curve> shapes = Profiles.OrderBy(p => p.T).Select(p => p.PlacedCurve(_railCurve)).ToList();
            if (shapes.Count == 0)
                return;
            Brep[] breps = Brep.CreateFromSweep(_railCurve, shapes, _railCurve.IsClosed, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
            if (breps == null || breps.Length == 0)
                return;
            _brep = breps[0];
            if (CapType == CapTypes.Flat && !_railCurve.IsClosed)
                _brep = _brep.CapPlanarHoles(RhinoDoc.ActiveDoc.ModelAbsoluteTolerance) ?? _brep;
        }
    }

    /// <summary>
    /// One profile of a DynamicProfile: its template and sizes, its place on the rail (normalised T), how it is turned
    /// (Orientation) and its curve in the rail's frame there.
    /// </summary>
    public class DynamicProfileSection
    {
        public Orientation Orientation;
        public double T;
        public Guid SurfaceToOrientID;
        public ProfileTemplateCurve ProfileTemplateCurve;
        public ProfileParameters Parameters;
        private Curve _curve;

        private DynamicProfileSection()
        {
        }

        public DynamicProfileSection(ProfilePlaceOneRail place)
        {
            Orientation = place.Orientation;
            T = place.CurveRail.Domain.NormalizedParameterAt(place.T);
            SurfaceToOrientID = place.SurfaceToOrientID;
            ProfileTemplateCurve = place.ProfileTemplateCurve;
            Parameters = new ProfileParameters
            {
                Height = place.Parameters.Height,
                Witdh = place.Parameters.Witdh,
                PositionV = place.Parameters.Position,
                Thickness = place.Parameters.Thickness,
                VRotation = place.Parameters.VRotation,
                HRotation = place.Parameters.HRotation
            };
            _curve = place.CurveProfile;
            _curve.Transform(Transform.PlaneToPlane(Frame(place.CurveRail), Plane.WorldXY));
        }

        /// <summary>
        /// The profile's curve at its place on the rail.
        /// </summary>
        public Curve PlacedCurve(Curve rail)
        {
            Curve curve = _curve.DuplicateCurve();
            curve.Transform(Transform.PlaneToPlane(Plane.WorldXY, Frame(rail)));
            return curve;
        }

        public DynamicProfileSection Duplicate()
        {
            DynamicProfileSection copy = (DynamicProfileSection)MemberwiseClone();
            copy.Parameters = Parameters.Duplicate();
            copy._curve = _curve.DuplicateCurve();
            return copy;
        }

        private Plane Frame(Curve rail)
        {
            double t = rail.Domain.ParameterAt(T);
            Plane frame;
            switch (Orientation)
            {
                case Orientation.Top:
                    frame = Plane.WorldXY;
                    break;
                case Orientation.Front:
                    frame = Plane.WorldZX;
                    break;
                case Orientation.Side:
                    frame = Plane.WorldYZ;
                    break;
                default:
                    rail.PerpendicularFrameAt(t, out frame);
                    break;
            }
            frame.Origin = rail.PointAt(t);
            return frame;
        }
    }
}
