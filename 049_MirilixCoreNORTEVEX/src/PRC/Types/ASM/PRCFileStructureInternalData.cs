/*
 * Reads and writes the PRC internal-data record of a file structure: a type tag of 302, a base
 * content block, the next free index and the root product occurrence index. Read and Write handle
 * the fields in the same order, so a change to one needs the matching change in the other.
 */
using Mirilix.Core.NORTEVEX.PRC.Content;

namespace Mirilix.Core.NORTEVEX.PRC.Types.ASM
{
    public class PRCFileStructureInternalData : PRCDataType
    {
        //Name: PRC_TYPE_ASM_FileStructureInternalData

        public PRCContentPRCBase ContentPRCBase { get; set; }
        public uint NextAvailableIndex { get; set; }
        public uint RootProductOccurrenceIndex { get; set; }


        public PRCFileStructureInternalData() : base(302u, false) { }

        /// <summary>
        /// Takes NextAvailableIndex from the file once, when the object is built. Later ID
        /// allocations in the file do not update the stored value.
        /// </summary>
        public PRCFileStructureInternalData(PRCFile pFile, uint pRootIndex)
        {
            ContentPRCBase = new PRCContentPRCBase(pFile, IsReferenceable, (string)null);
            NextAvailableIndex = pFile.GetNextAvailableUniqueID();
            RootProductOccurrenceIndex = pRootIndex;
        }

        /// <summary>
        /// Returns null without indenting when the leading tag is not 302. The tag has already been
        /// consumed by then, so the reader has moved past it.
        /// </summary>
        public static PRCFileStructureInternalData Read(PRCReader prcReader)
        {
            uint id = prcReader.ReadUnsignedInteger("FileStructureInternalData(" + 302u + ")");
            if (id != 302u)
            {
                return null;
            }

            prcReader.Indent("FileStructureInternalData");
            var retVal = new PRCFileStructureInternalData();

            retVal.ContentPRCBase = PRCContentPRCBase.Read(prcReader, retVal.IsReferenceable, retVal);

            retVal.NextAvailableIndex = prcReader.ReadUnsignedInteger("NextAvailableIndex");
            retVal.RootProductOccurrenceIndex = prcReader.ReadUnsignedInteger("RootProductOccurenceIndex");

            prcReader.Dedent("FileStructureInternalData");
            return retVal;
        }

        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger(302u);
            // The IsReferenceable flag passed here must be the one Read passed to
            // PRCContentPRCBase.Read, so both sides agree on the layout of the base block.
            ContentPRCBase.Write(pWriter, IsReferenceable);
            pWriter.WriteUnsignedInteger(NextAvailableIndex);
            pWriter.WriteUnsignedInteger(RootProductOccurrenceIndex);
        }
    }
}
