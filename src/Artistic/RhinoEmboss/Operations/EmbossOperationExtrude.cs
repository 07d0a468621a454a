/*
 * Sets the defaults of an extrude operation and produces its copies. A new operation is enabled,
 * has a fixed colour, has no curves, and is marked as needing calculation with a sharp border.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace EvroTra.Artistic.RhinoEmboss.Operations
{
    /// <summary>
    /// Raises the part of the mesh inside the operation's closed curves by Height, with straight walls.
    /// </summary>
    [Serializable]
    public class EmbossOperationExtrude : EmbossOperation
    {
        public EmbossOperationExtrude()
        {
            Enable = true;
            Color = Color.FromArgb(214, 224, 236);
            CurvesID = new List<Guid>();
            MinEdgeSize = 0.5;
            Height = 1;
            NeedToBeCalculate = true;
            SharpBorder = true;
        }

        /// <summary>
        /// CurvesID is copied into a new list, so changing one operation's curve list leaves the
        /// other's unchanged. The other settings are assigned directly.
        /// </summary>
        public override EmbossOperation Duplicate()
        {
            return new EmbossOperationExtrude
                {
                    Color = Color,
                    Enable = Enable,
                    Height = Height,
                    CurvesID = new List<Guid>(CurvesID),
                    MinEdgeSize = MinEdgeSize,
                    MeshOperation = MeshOperation,
                    NeedToBeCalculate = NeedToBeCalculate,
                    Position = Position,
                    SharpBorder = SharpBorder
                };
        }
    }
}
