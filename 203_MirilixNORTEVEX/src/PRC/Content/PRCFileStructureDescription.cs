/*
 * Describes one file structure inside a PRC header: its unique ID, a reserved word, a section
 * count and one start offset per section. Read parses these from a PRCReader, and Write emits them
 * in the same order with the reserved word written as 0. GetByteLength gives the size Write
 * produces when the offset list holds SectionCount entries. The header calls AddToStartOffsets to
 * turn the offsets into file positions.
 */
using System;
using System.Collections.Generic;
using Mirilix.NORTEVEX.PRC.Content.Data;

namespace Mirilix.NORTEVEX.PRC.Content
{
    public class PRCFileStructureDescription
    {

        #region Properties
        /// <summary>
        /// Unique ID of the file structure content
        /// </summary>
        public PRCUniqueId UUID { get { return m_oUUID; } set { m_oUUID = value; } }
        protected PRCUniqueId m_oUUID;

        protected UInt32 m_uiReserved;

        /// <summary>
        /// Number of Sections in the File Structure
        /// </summary>
        public UInt32 SectionCount { get { return m_uiSectionCount; } }
        protected uint m_uiSectionCount;

        public List<uint> SectionsStartOffset { get { return m_SectionsStartOffset; } }
        protected List<uint> m_SectionsStartOffset;

        #endregion

        public PRCFileStructureDescription()
        {
        }

        public PRCFileStructureDescription(PRCUniqueId pUID, uint pSectionCount)
        {
            UUID = pUID;
            m_uiSectionCount = pSectionCount;
            // Only the capacity is set and the list starts empty, so SectionCount and the list
            // length disagree until the caller adds that many offsets.
            m_SectionsStartOffset = new List<uint>((int)SectionCount);
        }

        public uint GetByteLength()
        {
            // Example: 3 sections give 24 + 12 = 36 bytes.
            return 24 + m_uiSectionCount * 4;
        }

        public static PRCFileStructureDescription Read(PRCReader prcReader)
        {
            var pDescription = new PRCFileStructureDescription();

            // Indent and Dedent are called as a pair with the same label around the fields that
            // are read.
            prcReader.Indent("FileStructureDescription");
            pDescription.UUID = PRCUniqueId.Read(prcReader);
            pDescription.m_uiReserved = prcReader.ReadUncompressedUnsignedInteger("Reserved");
            pDescription.m_uiSectionCount = prcReader.ReadUncompressedUnsignedInteger("SectionCount");
            var pSectCount = pDescription.m_uiSectionCount;
            List<uint> pOffsets = new List<uint>();
            if (pSectCount > 0)
            {
                for (uint i = 0; i < pSectCount; i++)
                {
                    var pStartOffset = prcReader.ReadUncompressedUnsignedInteger("StartOffset[" + i + "]");
                    pOffsets.Add(pStartOffset);
                }
            }
            pDescription.m_SectionsStartOffset = pOffsets;
            prcReader.Dedent("FileStructureDescription");

            return pDescription;
        }

        public void Write(PRCWriter pWriter)
        {
            UUID.Write(pWriter);
            pWriter.WriteUncompressedUnsignedInteger(0); //hardcoded reserved entry
            pWriter.WriteUncompressedUnsignedInteger(SectionCount);
            foreach(var sectOffset in SectionsStartOffset)
            {
                pWriter.WriteUncompressedUnsignedInteger(sectOffset);
            }

        }

        internal void AddToStartOffsets(uint fileheaderlength)
        {
            for (int i = 0; i < SectionsStartOffset.Count; i++)
            {
                // Each offset is shifted in place; for example, an offset of 10 with a 95-byte
                // header becomes 105.
                SectionsStartOffset[i] = SectionsStartOffset[i] + fileheaderlength;
            }
        }
    }
}
