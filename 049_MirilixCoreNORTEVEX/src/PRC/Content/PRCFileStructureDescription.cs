using System.Collections.Generic;
using Mirilix.Core.NORTEVEX.PRC.Content.Data;

namespace Mirilix.Core.NORTEVEX.PRC.Content
{
    /// <summary>
    /// Description of a file structure
    /// </summary>
    public class PRCFileStructureDescription
    {
        #region Members

        /// <summary>
        /// The unique id of this file structure
        /// </summary>
        protected PRCUniqueId m_oUUID = null;

        /// <summary>
        /// Still unknown member
        /// </summary>
        protected uint m_uiReserved = 0;

        /// <summary>
        /// The number of sections of this file structure
        /// The sort order is not alphabetical.
        /// 
        /// 0. Pointer to PRCFileStructureHeader
        /// 1. Pointer to PRCFileStructureSchema and PRCFileStructureGlobals
        /// 2. Pointer to PRCFileStructureTree
        /// 3. Pointer to tesselation PRC objects in this file if any
        /// 4. Pointer to PRCFileStructureGeometry
        /// 5. Pointer to extra geometry like images
        /// 
        /// </summary>
        protected uint m_uiSectionCount = 0;

        /// <summary>
        /// The start offsets of the sections relative to the start
        /// of the PRC file
        /// </summary>
        protected List<uint> m_SectionsStartOffset;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the unique id of this file structure
        /// </summary>
        public PRCUniqueId UUID
        {
            get
            {
                return m_oUUID;
            }

            set
            {
                m_oUUID = value;
            }
        }

        /// <summary>
        /// Gets the number of sections
        /// </summary>
        public uint SectionCount
        {
            get
            {
                return m_uiSectionCount;
            }
        }

        /// <summary>
        /// Gets the start offset of the sections
        /// </summary>
        public List<uint> SectionsStartOffset
        {
            get
            {
                return m_SectionsStartOffset;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Creates a new uninitialized file structure description
        /// </summary>
        public PRCFileStructureDescription()
        {
        }

        /// <summary>
        /// Creates a new initialized file structure description
        /// </summary>
        /// <param name="pUID">The unique id of the associated file structure</param>
        /// <param name="pSectionCount">The section count number of the associated file structure</param>
        public PRCFileStructureDescription(PRCUniqueId pUID, uint pSectionCount)
        {
            UUID = pUID;

            m_uiSectionCount = pSectionCount;
            m_SectionsStartOffset = new List<uint>((int)SectionCount);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the number of bytes that this description
        /// will consume
        /// </summary>
        public uint GetByteLength()
        {
            // 16 bytes UUID + 4 * 2 Unsigned Integers
            return 24 + m_uiSectionCount * 4;
        }

        /// <summary>
        /// Reads in a PRC File Structure Description with a PRC Reader
        /// </summary>
        public static PRCFileStructureDescription Read(PRCReader prcReader)
        {
            PRCFileStructureDescription description = new PRCFileStructureDescription();

            prcReader.Indent("FileStructureDescription");
            description.UUID = PRCUniqueId.ReadUncompressed(prcReader);
            description.m_uiReserved = prcReader.ReadUncompressedUnsignedInteger("Reserved");
            description.m_uiSectionCount = prcReader.ReadUncompressedUnsignedInteger("SectionCount");

            uint sectionCount = description.m_uiSectionCount;

            List<uint> offsets = new List<uint>();
            for (uint i = 0; i < sectionCount; i++)
            {
                uint startOffset = prcReader.ReadUncompressedUnsignedInteger("StartOffset[" + i + "]");
                offsets.Add(startOffset);
            }
            description.m_SectionsStartOffset = offsets;

            prcReader.Dedent("FileStructureDescription");

            return description;
        }

        /// <summary>
        /// Writes this description with the given writer
        /// </summary>
        public void Write(PRCWriter pWriter)
        {
            UUID.WriteUncompressed(pWriter);
            pWriter.WriteUncompressedUnsignedInteger(0);
            pWriter.WriteUncompressedUnsignedInteger(SectionCount);

            foreach(uint sectionOffset in SectionsStartOffset)
            {
                pWriter.WriteUncompressedUnsignedInteger(sectionOffset);
            }
        }

        /// <summary>
        /// Adds the given offset to the SectionOffsets
        /// </summary>
        internal void AddToOffsets(uint pOffset)
        {
            for(int i = 0; i < SectionsStartOffset.Count; i++)
            {
                SectionsStartOffset[i] += pOffset;
            }
        }

        #endregion
    }
}
