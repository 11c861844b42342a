/*
 * Holds a position together with a normal vector through read/write properties. The position-only
 * constructor sets the normal to BBVector3.Zero, so anything that needs a real normal must assign
 * one afterwards.
 */
namespace Mirilix.NORTEVEX.Meshing
{
    /// <summary>
    /// Pairing of a position and a normal
    /// </summary>
    public class PositionNormal
    {
        private BBVector3 position;
        private BBVector3 normal;

        /// <summary>
        /// Leaves both fields at their default values.
        /// </summary>
        public PositionNormal()
        {
        }

        public PositionNormal(BBVector3 pPosition)
        {
            Position = pPosition;
            Normal = BBVector3.Zero;
        }

        public PositionNormal(BBVector3 pPosition, BBVector3 pNormal)
        {
            Position = pPosition;
            Normal = pNormal;
        }

        public override string ToString()
        {
            return "Position: " + Position + ", Normal: " + Normal;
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

        public BBVector3 Normal
        {
            get
            {
                return normal;
            }
            set
            {
                normal = value;
            }
        }
    }
}
