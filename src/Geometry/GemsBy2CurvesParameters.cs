/*
 * Holds the inputs for placing gems between two curves, which are given by their Guid ids. It has
 * no logic, so every property starts at its type default: empty Guid, false, 0 or null.
 */
namespace EvroTra.Geometry
{
    using EvroTra.Materials;

    /// <summary>
    /// The gems between two curves parameters.
    /// </summary>
    public class GemsBy2CurvesParameters
    {
        public System.Guid CurveID1 { get; set; }

        public System.Guid CurveID2 { get; set; }

        public bool Reverse { get; set; }

        public bool FlipStones { get; set; }

        public double Distance { get; set; }

        public bool AllowModifyDistance { get; set; }

        public EvsaVanMaterial Material { get; set; }
    }
}
