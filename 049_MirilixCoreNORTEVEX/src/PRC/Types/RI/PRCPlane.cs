/*
 * A plane item (0xEB): base fields, an optional body link made of topology and body indices, and
 * user data.
 */
using Mirilix.Core.NORTEVEX.PRC;

namespace Mirilix.Core.NORTEVEX.PRC.Types.RI
{
    public class PRCPlane : APRCRepresentationItem
    {
        public bool HasBody { get; private set; }
        public uint TopoIndex { get; private set; }
        public uint BodyIndex { get; private set; }
        public PRCUserData UserData { get; private set; }

        public PRCPlane() : base(0xEB)
        {
            this.HasBody = false;
            this.TopoIndex = 0;
            this.BodyIndex = 0;
            this.UserData = null;
        }

        internal static PRCPlane Read(PRCReader prcReader, bool pReadType = true)
        {
            if (pReadType && 0xEB != prcReader.ReadUnsignedInteger("RI_PLANE"))
                return null;
            prcReader.Indent("PRCPlane");
            PRCPlane retItem = new PRCPlane();
            retItem.ReadBase(prcReader);
            retItem.HasBody = prcReader.ReadBoolean("HasBody");
            // When HasBody is false, both indices stay 0.
            if (retItem.HasBody)
            {
                // Stored as read, with no adjustment. PRCCurve subtracts 1 from the same kind of
                // indices, so the two types differ in how their indices count.
                retItem.TopoIndex = prcReader.ReadUnsignedInteger("TopoIndex");
                retItem.BodyIndex = prcReader.ReadUnsignedInteger("BodyIndex");
            }
            retItem.UserData = PRCUserData.Read(prcReader);
            prcReader.Dedent("PRCPlane");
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
