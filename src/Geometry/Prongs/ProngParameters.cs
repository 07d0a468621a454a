/*
 * Holds the settings for one prong post: its plane, the heights above and below it, three radii,
 * orientation, cross-section shape, cap, and an optional gem outline. The shorter constructors
 * call the two full constructors, and each full constructor sets the cap and default shape. Equals
 * compares field by field. Duplicate, Serialize and Deserialize copy the whole object through a
 * BinaryFormatter round trip. Duplicate and Serialize first replace a null Shape with the library
 * default, so they change the instance they are called on.
 */
using System;
using Rhino.Geometry;
using System.Linq;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace EvroTra.Geometry.Prongs
{
    /// <summary>
    /// Needed because Duplicate, Serialize and Deserialize pass the whole object through
    /// BinaryFormatter, so every field type must be serializable as well.
    /// </summary>
    [Serializable]
    public class ProngParameters: IEquatable<ProngParameters>
    {
        /// <summary>
        /// Must be inside Gemosphere. Prong Center.
        /// </summary>
        public Plane PlaneProng;

        /// <summary>
        /// Table height, or z position.
        /// </summary>
        public double TableHeight;

        /// <summary>
        /// Depth Post. Below girdle for prong. Must be under Gemosphere. Along the (-z) direction of plane.
        /// </summary>
        public double PavillionHeight;

        /// <summary>
        /// The single-radius constructors set all three radii to the same value.
        /// </summary>
        public double RadiusTop;
        public double RadiusMid;
        public double RadiusBottom;
        public double Orientation;
        public BaseCurves Shape;

        // post caps 
        public bool SmoothCap;
        /// <summary>
        /// Set to 0.01 by the plane-based constructors and to 0.2 by DefaultParameters.
        /// </summary>
        public double CapHeight;

        /// <summary>
        /// May be null. Equals treats two null curves as equal and compares non-null curves with
        /// GeometryBase.GeometryEquals.
        /// </summary>
        public Curve GemCurve;
        public double GemInside;
        /// <summary>
        /// No constructor sets this, so it stays 0 unless assigned.
        /// </summary>
        public double PositionOnCurve;

        /// <summary>
        /// Leaves every field at its type default, including a default Plane and a null Shape.
        /// DefaultParameters fills most fields after calling this.
        /// </summary>
        public ProngParameters()
        {
        }

        /// <summary>
        /// Uses one radius for all three radii and orientation 0. For example, radius 0.2 gives
        /// RadiusTop = RadiusMid = RadiusBottom = 0.2.
        /// </summary>
        public ProngParameters(Plane plane, double tableHeight, double depth, double radius) :
            this(plane, tableHeight, depth, radius, radius, radius, 0)
        {
        }

        /// <summary>
        /// The constructor it calls assigns the library default Shape first, and this body then
        /// overwrites it with the given shape.
        /// </summary>
        public ProngParameters(Plane plane, double tableHeight, double depth, double radius, BaseCurves shape) :
            this(plane, tableHeight, depth, radius)
        {
            Shape = shape;
        }

        public ProngParameters(Plane plane, double tableHeight, double depth, double radiusTop, double radiusMid, double radiusBottom, double orientation, BaseCurves shape) :
            this(plane, tableHeight, depth, radiusTop, radiusMid, radiusBottom, orientation)
        {
            Shape = shape;
        }

        public ProngParameters(Plane plane, double tableHeight, double depth, double radiusTop, double radiusMid, double radiusBottom, double orientation)
        {
            PlaneProng = plane;
            TableHeight = tableHeight;
            PavillionHeight = depth;
            RadiusTop = radiusTop;
            RadiusMid = radiusMid;
            RadiusBottom = radiusBottom;
            Orientation = orientation;

            SmoothCap = false;
            CapHeight = 0.01;

            // Starts as the library default; constructors that take a shape overwrite it
            // afterwards.
            Shape = Kernel.LibraryBaseCurves.GetDefaultBaseCurve();
        }

        /// <summary>
        /// inside define part. if the gemCurve == null, it's the default rectangle.
        /// gemInside: the scale. how much inside the gem alighns with the input curve.
        /// </summary>

        public ProngParameters(Plane plane, double tableHeight, double depth, double radius, Curve gemCurve, double gemInside) :
            this(plane, tableHeight, depth, radius, radius, radius, 0, gemCurve, gemInside)
        {
        }

        public ProngParameters(Plane plane, double tableHeight, double depth, double radius, Curve gemCurve, double gemInside, BaseCurves shape) :
            this(plane, tableHeight, depth, radius, radius, radius, 0, gemCurve, gemInside)
        {
            Shape = shape;
        }

        public ProngParameters(Plane plane, double tableHeight, double depth, double radiusTop, double radiusMid, double radiusBottom, double orientation, Curve gemCurve, double gemInside)
        {
            PlaneProng = plane;
            TableHeight = tableHeight;
            PavillionHeight = depth;
            RadiusTop = radiusTop;
            RadiusMid = radiusMid;
            RadiusBottom = radiusBottom;
            Orientation = orientation;

            SmoothCap = false;
            CapHeight = 0.01;

            Shape = Kernel.LibraryBaseCurves.GetDefaultBaseCurve();

            // Stores a duplicate, so later edits to the caller's curve do not change these
            // parameters.
            GemCurve = gemCurve == null ? null : gemCurve.DuplicateCurve();
            GemInside = gemInside;
        }

        /// <summary>
        /// Builds a new instance on each get, so callers can change the result without affecting
        /// later calls. PlaneProng and GemInside keep their type defaults.
        /// </summary>
        public static ProngParameters DefaultParameters
        {
            get
            {
                ProngParameters prongParameters = new ProngParameters();

                //ring specific
                prongParameters.Orientation = 0;

                //ring specific
                prongParameters.CapHeight = 0.2;
                prongParameters.SmoothCap = true;

                prongParameters.PavillionHeight = 0.5;              
                prongParameters.TableHeight = 0.3;
                prongParameters.RadiusBottom = 0.2;
                prongParameters.RadiusMid = 0.2;
                prongParameters.RadiusTop = 0.2;

                prongParameters.Shape = Kernel.LibraryBaseCurves.GetDefaultBaseCurve();

                prongParameters.GemCurve = null;

                return prongParameters;
            }
        }

        /// <summary>
        /// Doubles must be exactly equal, so 0.1 + 0.2 and 0.3 do not match. Shape is matched by Id
        /// only, and on both Shape and GemCurve a null matches only another null.
        /// </summary>
        public bool Equals(ProngParameters other)
        {
            return PlaneProng == other.PlaneProng
                    && TableHeight == other.TableHeight
                    && PavillionHeight == other.PavillionHeight
                    && Orientation == other.Orientation
                    && (Shape == null ? other.Shape == null : other.Shape != null && Shape.Id == other.Shape.Id)
                    && RadiusBottom == other.RadiusBottom
                    && RadiusMid == other.RadiusMid
                    && RadiusTop == other.RadiusTop
                    && SmoothCap == other.SmoothCap
                    && CapHeight == other.CapHeight
                    && (GemCurve == null ? other.GemCurve == null : other.GemCurve != null && GeometryBase.GeometryEquals(GemCurve, other.GemCurve))
                    && GemInside == other.GemInside
                    && PositionOnCurve == other.PositionOnCurve;
        }

        /// <summary>
        /// Makes a deep copy by writing this object into memory and reading it back, so the copy
        /// shares no Curve or Shape object with this one.
        /// </summary>
        public ProngParameters Duplicate()
        {
            // Replaces a null Shape on this instance before copying, so Duplicate changes the
            // source as well.
            if (Shape == null)
            {
                Shape = Kernel.LibraryBaseCurves.GetDefaultBaseCurve();
            }

            var formatter = new BinaryFormatter();
            var stream = new MemoryStream();
            using (stream)
            {
                formatter.Serialize(stream, this);
                // Rewinds to the start because writing left the position at the end, and
                // Deserialize reads from the current position.
                stream.Seek(0, SeekOrigin.Begin);
                var newObject = (ProngParameters)formatter.Deserialize(stream);
                return newObject;
            }
        }

        public byte[] Serialize()
        {
            // Same null-Shape replacement as Duplicate, so the stored bytes carry the default
            // shape rather than null.
            if (Shape == null)
            {
                Shape = Kernel.LibraryBaseCurves.GetDefaultBaseCurve();
            }

            var formatter = new BinaryFormatter();
            var stream = new MemoryStream();
            using (stream)
            {
                formatter.Serialize(stream, this);
                // MemoryStream.ToArray still returns the contents after Close, so reading the
                // buffer after closing works.
                stream.Close();
                var serialized = stream.ToArray();
                return serialized;
            }
        }

        /// <summary>
        /// Rebuilds an instance from bytes written by Serialize. The cast throws
        /// InvalidCastException if the bytes hold another type.
        /// </summary>
        public static ProngParameters Deserialize(byte[] serialized)
        {
            var formatter = new BinaryFormatter();
            // Set before any read so that it decides which type each stored type name resolves to.
            formatter.Binder = new StoredTypesBinder();
            var stream = new MemoryStream(serialized);
            using (stream)
            {
                var newObject = (ProngParameters)formatter.Deserialize(stream);
                return newObject;
            }
        }
    }
}
