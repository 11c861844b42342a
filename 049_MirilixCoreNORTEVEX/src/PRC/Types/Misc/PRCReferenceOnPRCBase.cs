/*
 * A reference to an entity by id (type 205), either in the current file structure or in another
 * one named by a compressed unique id. GetEntity resolves the reference through the file structure
 * captured during Read.
 */
using Mirilix.Core.NORTEVEX.PRC.Content.Data;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Misc
{
    public class PRCReferenceOnPRCBase : PRCDataType
    {
        public uint TargetEntityType { get; private set; }
        public bool InSameFileStructure { get; private set; }
        public PRCUniqueId TargetFileStructureId { get; private set; }
        public uint TargetEntityId { get; private set; }

        public PRCReferenceOnPRCBase() : base(205u, false)
        {
            this.TargetEntityType = 0;
            // The default is the same structure, with no external id.
            this.InSameFileStructure = true;
            this.TargetFileStructureId = null;
            this.TargetEntityId = 0;
        }

        internal static PRCReferenceOnPRCBase Read(PRCReader prcReader, bool pReadType = true)
        {
            if (pReadType && 205u != prcReader.ReadUnsignedInteger("ReferenceOnPRCBaseType("+205u+")"))
                return null;
            prcReader.Indent("ReferenceOnPRCBase");
            PRCReferenceOnPRCBase retRef = new PRCReferenceOnPRCBase();
            // Captured from the reader so that GetEntity can later resolve the id. An instance
            // that was not read from a stream has no structure set.
            retRef.FileStructure = prcReader.CurrentFileStructure;
            retRef.TargetEntityType = prcReader.ReadUnsignedInteger("TargetEntityType");
            retRef.InSameFileStructure = prcReader.ReadBoolean("InSameFileStructure");
            if (!retRef.InSameFileStructure)
            {
                // The external id is in the stream only when InSameFileStructure is false.
                // Otherwise it stays null.
                retRef.TargetFileStructureId = PRCUniqueId.ReadCompressed(prcReader);
            }
            retRef.TargetEntityId = prcReader.ReadUnsignedInteger("TargetEntityID");
            prcReader.Dedent("ReferenceOnPRCBase");
            return retRef;
        }

        /// <summary>
        /// For a local reference, it looks up TargetEntityId in the captured structure. For an
        /// external one, it first asks the parent file for the structure that matches
        /// TargetFileStructureId, then looks up the id there.
        /// </summary>
        public PRCDataType GetEntity ()
        {
            if (this.InSameFileStructure)
            {
                return this.FileStructure.GetEntity(this.TargetEntityId);
            }
            else
            {
                return this.FileStructure.ParentFile.GetFileStructure(this.TargetFileStructureId).GetEntity(this.TargetEntityId);
            }
        }

        /// <summary>
        /// Writes its own 205 code first, which PRCReferenceData.Write relies on.
        /// </summary>
        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger(205u);
            pWriter.WriteUnsignedInteger(this.TargetEntityType);
            pWriter.WriteBoolean(this.InSameFileStructure);
            if(!this.InSameFileStructure)
            {
                this.TargetFileStructureId.WriteCompressed(pWriter);
            }
            pWriter.WriteUnsignedInteger(this.TargetEntityId);
        }
    }
}
