/*
 * A vertex that pairs a 3D position with a color packed into a single int; the processors emit
 * pairs of these as line segments for face outlines.
 */
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.Graphics;

namespace DradeZa.Util._3D
{
    /// <summary>
    /// Shows the position and packed color in the debugger instead of the type name.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("PC[{Position}, {DiffuseColor}]")]
    public struct PositionColored
    {
        public BBVector3 Position;
        public int DiffuseColor;

        public PositionColored(BBVector3 pPosition)
        {
            Position = pPosition;
            // -1 sets all 32 bits of the packed color.
            DiffuseColor = -1;
        }

        public PositionColored(BBVector3 pPosition, int pColor)
        {
            Position = pPosition;
            DiffuseColor = pColor;
        }

        public PositionColored(BBVector3 pPosition, BBColor pColor)
        {
            Position = pPosition;
            // Both color types are packed with ToArgb, so every constructor ends with the same int
            // form.
            DiffuseColor = pColor.ToArgb();
        }

        public PositionColored(BBVector3 pPosition, BBColor4 pColor)
        {
            Position = pPosition;
            DiffuseColor = pColor.ToArgb();
        }
    }
}
