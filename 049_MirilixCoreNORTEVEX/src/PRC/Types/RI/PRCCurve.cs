/*
 * A curve item (0xE9) with an optional wire-body link given as topology and body indices, followed
 * by user data. The indices are converted from the stream's stored values when read.
 */
using Mirilix.Core.NORTEVEX.PRC.Content.FileStructure;

namespace Mirilix.Core.NORTEVEX.PRC.Types.RI
{
    public class PRCCurve : APRCRepresentationItem
    {
        public bool HasWireBody { get; private set; }
        public uint TopoIndex { get; private set; }
        public uint BodyIndex { get; private set; }
        public PRCUserData UserData { get; private set; }

        public PRCCurve() : base(0xE9)
        {
            this.HasWireBody = false;
            this.TopoIndex = 0;
            this.BodyIndex = 0;
            this.UserData = null;
        }

        internal static PRCCurve Read(PRCReader prcReader, PRCFileStructure pFileStructure, bool pReadType = true)
        {
            if (pReadType && 0xE9 != prcReader.ReadUnsignedInteger())
                return null;
            prcReader.Indent("Curve");
            PRCCurve retCurve = new PRCCurve();
            // The file structure is assigned before ReadBase, so the base reader can use it.
            retCurve.FileStructure = pFileStructure;
            retCurve.ReadBase(prcReader);
            retCurve.HasWireBody = prcReader.ReadBoolean("HasWireBody");
            if (retCurve.HasWireBody)
            {
                // Subtracting 1 shifts the stored 1-based values to 0-based ones; for example, a
                // stored 3 becomes 2. In an unchecked context, a stored 0 wraps to uint.MaxValue.
                retCurve.TopoIndex = prcReader.ReadUnsignedInteger("TopoIndex") - 1;
                retCurve.BodyIndex = prcReader.ReadUnsignedInteger("BodyIndex") - 1;
            }
            retCurve.UserData = PRCUserData.Read(prcReader);
            prcReader.Dedent("Curve");
            return retCurve;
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
