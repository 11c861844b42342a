/*
 * Holds a 3D position together with an RGBA color through read/write properties. The position-only
 * constructor sets the color to BBColor4.Black, and the integer constructor passes its value
 * unchanged to the BBColor4(int) constructor.
 */
namespace Mirilix.NORTEVEX.Meshing
{
    /// <summary>
    /// Pairing of a BBVector3 and BBColor4
    /// </summary>
    public class PositionColor
    {
        private BBVector3 position;
        private BBColor4 color;

        /// <summary>
        /// Leaves both fields at their default values.
        /// </summary>
        public PositionColor()
        {
        }

        public PositionColor(BBVector3 pPosition)
        {
            Position = pPosition;
            Color = BBColor4.Black;
        }

        public PositionColor(BBVector3 pPosition, int pColor)
        {
            Position = pPosition;
            Color = new BBColor4(pColor);
        }

        public PositionColor(BBVector3 pPosition, BBColor4 pColor)
        {
            Position = pPosition;
            Color = pColor;
        }

        public override string ToString()
        {
            return "Position: " + Position + ", Color: " + Color;
        }
        public BBVector3 Position
        {
            get
            {
                return position;
            }
            set
            {
                position = value;
            }
        }

        public BBColor4 Color
        {
            get
            {
                return color;
            }
            set
            {
                color = value;
            }
        }
    }
}
