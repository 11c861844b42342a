/*
 * Links a model file to one root product occurrence. The link holds the target file structure's
 * compressed unique id, the root's index in that structure and an active flag. The index is stored
 * on disk as the index plus one.
 */
using Mirilix.Core.NORTEVEX.PRC.Content.Data;

namespace Mirilix.Core.NORTEVEX.PRC.Types.ASM
{
    public class PRCProductOccurrenceReference
    {
        public PRCUniqueId UniqueId { get; private set; }
        public int RootIndex { get; private set; }
        public bool ProductOccurrenceIsActive { get; private set; }

        public PRCProductOccurrenceReference() { }

        public PRCProductOccurrenceReference(PRCUniqueId pFSID, int pRootIndex, bool pIsActive)
        {
            this.UniqueId = pFSID;
            this.RootIndex = pRootIndex;
            this.ProductOccurrenceIsActive = pIsActive;
        }

        internal static PRCProductOccurrenceReference Read(PRCReader prcReader)
        {
            prcReader.Indent("ProductOccurrenceReference");
            PRCProductOccurrenceReference retVal = new PRCProductOccurrenceReference();

            retVal.UniqueId = PRCUniqueId.ReadCompressed(prcReader);
            // The stored value is one more than the index. A stored 0 gives -1 and a stored 5
            // gives 4.
            retVal.RootIndex = (int)prcReader.ReadUnsignedInteger("RootIndex+1") - 1;
            retVal.ProductOccurrenceIsActive = prcReader.ReadBoolean("IsActive");

            prcReader.Dedent("ProductOccurrenceReference");
            return retVal;
        }

        internal void Write(PRCWriter pWriter)
        {
            UniqueId.WriteCompressed(pWriter);
            // This adds the one back. A RootIndex of -1 becomes 0xFFFFFFFF through the uint cast,
            // and the + 1 wraps it to 0 in C#'s default unchecked context, so -1 round-trips.
            pWriter.WriteUnsignedInteger((uint)RootIndex + 1);
            pWriter.WriteBoolean(ProductOccurrenceIsActive);
        }
    }
}
