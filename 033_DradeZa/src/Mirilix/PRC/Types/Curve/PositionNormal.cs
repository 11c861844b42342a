/*
 * Pairs a position with a normal vector. When only a position is given, the normal defaults to
 * PRCVector3d.Zero, and ToString prints both values.
 */
using Mirilix.PRC;
using Mirilix.PRC.Content.FileStructure;

namespace Mirilix.PRC.Types.Curve
{
    public class PositionNormal
    {
        private PRCVector3d m_oPosition;
        private PRCVector3d m_oNormal;

        /// <summary>
        /// Leaves both fields at their defaults until the properties are set.
        /// </summary>
        public PositionNormal()
        {
            
        }

        public PositionNormal(PRCVector3d pPosition)
        {
            Position = pPosition;
            // Gives the normal a defined value when the caller supplies only a position.
            Normal = PRCVector3d.Zero;
        }

        public PositionNormal(PRCVector3d pPosition, PRCVector3d pNormal)
        {
            Position = pPosition;
            Normal = pNormal;
        }

        public override string ToString()
        {
            return "Position: " + Position + ", Normal: " + Normal;
        }

        public PRCVector3d Position
        {
            get { return m_oPosition; }
            set { m_oPosition = value; }
        }

        public PRCVector3d Normal
        {
            get { return m_oNormal; }
            set { m_oNormal = value; }
        }
    }
}
