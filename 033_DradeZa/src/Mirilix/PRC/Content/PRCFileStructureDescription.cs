using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.PRC.Content.Data;

namespace Mirilix.PRC.Content
{
	public class PRCFileStructureDescription
	{
		protected PRCUniqueId m_oUUID;
		protected uint m_uiReserved;
		protected uint m_uiSectionCount;
		protected List<UInt32> m_SectionsStartOffset;
		public PRCUniqueId UUID
		{
			get { return this.m_oUUID; }
			set { this.m_oUUID = value; }
		}
		public UInt32 SectionCount
		{
			get { return this.m_uiSectionCount; }
		}
		public List<UInt32> SectionsStartOffset
		{
			get { return this.m_SectionsStartOffset; }
		}
		public PRCFileStructureDescription()
		{
		}
		public PRCFileStructureDescription(PRCUniqueId pUID, uint pSectionCount)
		{
			this.UUID = pUID;
			this.m_uiSectionCount = pSectionCount;
			this.m_SectionsStartOffset = new List<uint>((int)this.SectionCount);
		}
		public UInt32 GetByteLength()
		{
			return (UInt32)(16 + 4 + 4 + this.m_uiSectionCount * 4);
		}
		public static PRCFileStructureDescription Read(PRCReader prcReader)
		{
			PRCFileStructureDescription fileStructureDesc = new PRCFileStructureDescription();

			prcReader.Indent("FileStructureDescription");

			fileStructureDesc.UUID = PRCUniqueId.Read(prcReader);

			fileStructureDesc.m_uiReserved = prcReader.ReadUncompressedUnsignedInteger("Reserved");

			fileStructureDesc.m_uiSectionCount = prcReader.ReadUncompressedUnsignedInteger("SectionCount");

			uint SectionCount = fileStructureDesc.m_uiSectionCount;
			List<uint> SectionStartOffsets = new List<uint>();
			if (SectionCount > 0)
			{
				for (uint i = 0; i < SectionCount; i++)
				{
					uint startOffset = prcReader.ReadUncompressedUnsignedInteger("StartOffset[" + i + "]");
					SectionStartOffsets.Add(startOffset);
				}
			}
			fileStructureDesc.m_SectionsStartOffset = SectionStartOffsets;

			prcReader.Dedent("FileStructureDescription");

			return fileStructureDesc;
		}

		public void Write(PRCWriter pWriter)
		{
			// 16 bytes - File Structure UUID
			this.UUID.Write(pWriter);

			// 4 bytes - Reserved
			pWriter.WriteUncompressedUnsignedInteger(0);

			// 4 bytes - Section Count
			pWriter.WriteUncompressedUnsignedInteger(this.SectionCount);

			// [4n bytes] - Section Start Offsets
			foreach (uint offset in this.SectionsStartOffset)
			{
				pWriter.WriteUncompressedUnsignedInteger(offset);
			}
		}

		/// <summary>
		/// This method is needed because we can only compute the header length after it is built.
		/// </summary>
		/// <param name="pByteLength">The byte length of the header</param>
		internal void MakeOffsetsAbsolute(uint pByteLength)
		{
			// make our byte offsets absolute, so they can be referenced from anywhere in the file.
			for (int i = 0; i < this.SectionsStartOffset.Count; i++)
			{
				this.SectionsStartOffset[i] += pByteLength;
			}
		}
	}
}
