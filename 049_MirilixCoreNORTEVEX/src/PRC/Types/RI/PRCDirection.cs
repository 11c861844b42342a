/*
 * A direction item (0xEA): base fields, an optional origin point, a vector and user data.
 */
using Mirilix.Core.NORTEVEX.PRC;

namespace Mirilix.Core.NORTEVEX.PRC.Types.RI
{
    public class PRCDirection : APRCRepresentationItem
    {
        public bool HasOrigin { get; private set; }
        public BBVector3 Origin { get; private set; }
        public BBVector3 Vector { get; private set; }
        public PRCUserData UserData { get; private set; }

        public PRCDirection() : base(0xEA)
        {
            this.HasOrigin = false;
            this.UserData = null;
        }

        internal static PRCDirection Read(PRCReader prcReader, bool pReadType = true)
        {
            if (pReadType && 0xEA != prcReader.ReadUnsignedInteger())
                return null;
            // Unlike most readers in this folder, this method does not call Indent or Dedent.
            PRCDirection retItem = new PRCDirection();
            retItem.ReadBase(prcReader);
            retItem.HasOrigin = prcReader.ReadBoolean();
            // When HasOrigin is false, Origin keeps the default value of BBVector3. Vector is
            // always read.
            if (retItem.HasOrigin)
                retItem.Origin = prcReader.ReadPoint3D();
            retItem.Vector = prcReader.ReadPoint3D();
            retItem.UserData = PRCUserData.Read(prcReader);
            return retItem;
        }
    
        /// <summary>
        /// Writing is not supported; calling this always throws.
        /// </summary>
        internal override void Write(PRCWriter pWriter)
        {
            throw new System.NotSupportedException();
        }
    }
}
