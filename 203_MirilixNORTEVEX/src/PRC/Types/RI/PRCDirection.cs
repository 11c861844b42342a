/*
 * Reads a direction item in order: the shared base fields, an optional origin point, the direction
 * vector, then user data.
 */
using Mirilix.NORTEVEX.PRC.Content.These;

namespace Mirilix.NORTEVEX.PRC.Types.RI
{
    public class PRCDirection : APRCRepresentationItem
    {
        public bool HasOrigin { get; private set; }

        public BBVector3 Origin { get; private set; }

        public BBVector3 Vector { get; private set; }

        public PRCUserData UserData { get; private set; }


        public PRCDirection() : base(PRCType.RI_DIRECTION)
        {
            HasOrigin = false;

            UserData = null;
        }

        internal static PRCDirection Read(PRCReader prcReader, bool pReadType = true)
        {
            if (pReadType && (prcReader.ReadUnsignedInteger() != PRCType.RI_DIRECTION))
                return null;

            // Unlike the other item readers, this one opens no named section and passes no field
            // names to the reader.
            var direction = new PRCDirection();

            direction.ReadBase(prcReader);

            direction.HasOrigin = prcReader.ReadBoolean();

            // Origin is assigned only when the flag is set; otherwise it keeps its default value.
            if (direction.HasOrigin)
            {
                direction.Origin = prcReader.ReadPoint3D();
            }

            // The vector is read with the same three-coordinate point reader as the origin.
            direction.Vector = prcReader.ReadPoint3D();

            direction.UserData = PRCUserData.Read(prcReader);

            return direction;
        }

        internal override void Write(PRCWriter pWriter)
        {
            throw new System.NotSupportedException();
        }
    }
}
