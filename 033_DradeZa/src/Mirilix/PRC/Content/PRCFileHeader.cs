/*
 * Models the uncompressed header at the start of a PRC file: a signature, two versions, two UUIDs,
 * file-structure descriptions, model-file offsets and uncompressed blocks. Read parses the fields
 * in the same order Write emits them, and it rejects any signature other than "PRC". The building
 * constructor fills in the fields, measures the header with GetByteLength, and then adds that size
 * to each description's section offsets so they become positions within the whole file. It places
 * the model file data directly after the header and the file structures. Those offsets are only
 * correct while GetByteLength matches what Write emits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Mirilix.PRC.Content.FileStructure;
using Mirilix.PRC.Content.Data;

namespace Mirilix.PRC.Content
{
	public class PRCFileHeader
	{
		private PRCSignature m_FileHeaderSignature;
		private UInt32 m_MinimalVersion;
		private UInt32 m_AuthoringVersion;
		private PRCUniqueId m_FileStructureUUID;
		private PRCUniqueId m_ApplicationUUID;
		private List<PRCFileStructureDescription> m_FileStructureDescriptions;
		private uint m_ModelFileDataStartOffset;
		private uint m_ModelFileDataEndOffset;
		private List<PRCUncompressedBlock> m_UncompressedFiles;
		public PRCSignature FileHeaderSignature
		{
			get { return this.m_FileHeaderSignature; }
			set { this.m_FileHeaderSignature = value; }
		}
		public UInt32 MinimalVersion
		{
			get { return this.m_MinimalVersion; }
			set { this.m_MinimalVersion = value; }
		}
		public UInt32 AuthoringVersion
		{
			get { return this.m_AuthoringVersion; }
			set { this.m_AuthoringVersion = value; }
		}
		public PRCUniqueId FileStructureUUID
		{
			get { return this.m_FileStructureUUID; }
			set { this.m_FileStructureUUID = value; }
		}
		public PRCUniqueId ApplicationUUID
		{
			get { return this.m_ApplicationUUID; }
			set { this.m_ApplicationUUID = value; }
		}
		public List<PRCFileStructureDescription> FileStructureDescriptions
		{
			get { return this.m_FileStructureDescriptions; }
			protected set { this.m_FileStructureDescriptions = value; }
		}
		public uint ModelFileDataStartOffset
		{
			get { return this.m_ModelFileDataStartOffset; }
			set { this.m_ModelFileDataStartOffset = value; }
		}
		public uint ModelFileDataEndOffset
		{
			get { return this.m_ModelFileDataEndOffset; }
			set { this.m_ModelFileDataEndOffset = value; }
		}
		public List<PRCUncompressedBlock> UncompressedFiles
		{
			get { return this.m_UncompressedFiles; }
			protected set { this.m_UncompressedFiles = value; }
		}
		public PRCFileHeader()
		{
		}
		/// <summary>
		/// When pOldHeader is given, its file-structure UUID is kept; otherwise pFile creates a new
		/// one.
		/// </summary>
		public PRCFileHeader(PRCFile pFile, List<PRCFileStructureDescription> pDescriptions, int pFileStructuresByteLength, int pModelFileByteLength, PRCFileHeader pOldHeader = null)
		{
			// GetByteLength loops over UncompressedFiles, so the list must exist before it is
			// called below.
			this.UncompressedFiles = new List<PRCUncompressedBlock>();

			this.MinimalVersion = PRCFile.CurrentMinimalVersion;
			this.AuthoringVersion = PRCFile.CurrentAuthoringVersion;
			this.FileStructureUUID = pOldHeader == null ? pFile.CreateUniqueId() : pOldHeader.FileStructureUUID;
			this.ApplicationUUID = PRCFile.ApplicationUniqueId;
			// The caller's list object itself is stored, so the offset shift below also changes
			// the descriptions the caller holds.
			this.FileStructureDescriptions = pDescriptions;

			// This must come after the descriptions are assigned, because their lengths are part
			// of the size.
			uint uiHeaderSize = this.GetByteLength();
			for (int i = 0; i < this.FileStructureDescriptions.Count; i++)
			{
				// With a 100-byte header, a section offset of 8 becomes 108; this shift is applied
				// once per construction.
				this.FileStructureDescriptions[i].MakeOffsetsAbsolute(uiHeaderSize);
			}
			
			// With a 100-byte header, 500 bytes of file structures and 200 bytes of model file
			// data, the start offset is 600 and the end offset is 800.
			this.ModelFileDataStartOffset = uiHeaderSize + (uint)pFileStructuresByteLength;
			this.ModelFileDataEndOffset = this.ModelFileDataStartOffset + (uint)pModelFileByteLength;
		}
		public UInt32 GetByteLength()
		{
			// 47 is the fixed lead: 3 signature bytes, 4 + 4 for the versions, 16 + 16 for the
			// UUIDs, and 4 for the description count.
			UInt32 uiSize = 47;

			foreach (PRCFileStructureDescription desc in this.FileStructureDescriptions)
			{
				uiSize += desc.GetByteLength();
			}

			// 12 covers the model-file start offset, the model-file end offset and the
			// uncompressed count, at 4 bytes each.
			uiSize += 12;

			foreach (PRCUncompressedBlock block in this.UncompressedFiles)
			{
				uiSize += block.BlockSize;
			}

			return uiSize;
		}
		public void Write(PRCWriter pWriter)
		{
			// 3 bytes - File Header Signature
			PRCSignature.Write(pWriter);

			// 4 bytes - Minimal Version (and version system type)
			pWriter.WriteUncompressedUnsignedInteger(this.MinimalVersion);

			// 4 bytes - Authoring Version
			pWriter.WriteUncompressedUnsignedInteger(this.AuthoringVersion);

			// 16 bytes - File Structure UUID
			this.FileStructureUUID.Write(pWriter);

			// 16 bytes - Application UUID
			this.ApplicationUUID.Write(pWriter);

			// 4 bytes - File Structure List Count
			pWriter.WriteUncompressedUnsignedInteger((UInt32)this.FileStructureDescriptions.Count);

			// [24+n bytes]
			foreach (PRCFileStructureDescription fileStructureDesc in this.FileStructureDescriptions)
			{
				// Each description writes its UUID, a reserved word, its section count and its
				// offsets; this matches 24 + 4n bytes from its GetByteLength.
				fileStructureDesc.Write(pWriter);
			}

			// 4 bytes - Model File Offset
			pWriter.WriteUncompressedUnsignedInteger(this.ModelFileDataStartOffset);

			// 4 bytes - Model File End Offset
			pWriter.WriteUncompressedUnsignedInteger(this.ModelFileDataEndOffset);
			
			// 4 bytes - Uncompressed File Count
			pWriter.WriteUncompressedUnsignedInteger((UInt32)this.UncompressedFiles.Count);

			// [12+n bytes]
			foreach (PRCUncompressedBlock uncompressedBlock in this.UncompressedFiles)
			{
				uncompressedBlock.Write(pWriter);
			}
		}

		/// <summary>
		/// Every integer here is read in the uncompressed form, matching the writes in Write.
		/// </summary>
		public static PRCFileHeader Read(PRCReader prcReader)
		{
			PRCFileHeader fileHeader = new PRCFileHeader();

			// File Header Signature
			fileHeader.FileHeaderSignature = PRCSignature.Read(prcReader);
			String oMarker = new String(fileHeader.FileHeaderSignature.SignatureCharacters);

			// A mismatch throws before any later field is read.
			if (oMarker != "PRC") throw new Exception("Invalid File Header Signature: " + oMarker);

			// Minimal Version
			fileHeader.MinimalVersion = prcReader.ReadUncompressedUnsignedInteger("MinimalVersion");

			// Authoring Version
			fileHeader.AuthoringVersion = prcReader.ReadUncompressedUnsignedInteger("AuthoringVersion");

			// File Structure UUID
			fileHeader.FileStructureUUID = PRCUniqueId.Read(prcReader);

			// Application UUID
			fileHeader.ApplicationUUID = PRCUniqueId.Read(prcReader);

			// File Structure Count
			uint uiFileStructureCount = prcReader.ReadUncompressedUnsignedInteger("FileStructureCount");

			List<PRCFileStructureDescription> list = new List<PRCFileStructureDescription>();
			for (uint i = 0; i < uiFileStructureCount; i++)
			{
				PRCFileStructureDescription oNextFileStructure = PRCFileStructureDescription.Read(prcReader);

				list.Add(oNextFileStructure);
			}
			fileHeader.FileStructureDescriptions = list;

			// Model File Data Offset
			fileHeader.ModelFileDataStartOffset = prcReader.ReadUncompressedUnsignedInteger("modelFileStart");

			// Model File Data EOF Offset
			fileHeader.ModelFileDataEndOffset = prcReader.ReadUncompressedUnsignedInteger("ModelFileEnd");

			// Uncompressed File Count
			uint uiUncompressedFileCount = prcReader.ReadUncompressedUnsignedInteger("UncompressedFileCount");

			// Read Uncompressed Files
			List<PRCUncompressedBlock> fileBlocks = new List<PRCUncompressedBlock>();
			for (uint i = 0; i < uiUncompressedFileCount; i++)
			{
				PRCUncompressedBlock oNextUFile = PRCUncompressedBlock.Read(prcReader);
				fileBlocks.Add(oNextUFile);
			}
			fileHeader.UncompressedFiles = fileBlocks;

			return fileHeader;
		}
	}
}
