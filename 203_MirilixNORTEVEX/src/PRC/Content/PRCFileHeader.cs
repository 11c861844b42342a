/*
 * Models the PRC file header: a signature, minimal and authoring versions, two unique IDs, the
 * file structure descriptions, the start and end offsets of the model file data, and any
 * uncompressed blocks. Read parses these fields in a fixed order and rejects a stream whose
 * signature is not "PRC"; Write emits them in the same order. The building constructor fills the
 * fields for a new file and measures the header with GetByteLength. It then shifts each
 * description's section offsets and the model data offsets by that size, so the offsets count from
 * the start of the file.
 */
using System;
using System.Collections.Generic;
using Mirilix.NORTEVEX.PRC.Content.Data;

namespace Mirilix.NORTEVEX.PRC.Content
{
    public class PRCFileHeader
    {

        /// <summary>
        /// A string containing the 3 character string “PRC”
        /// </summary>
        public PRCSignature FileHeaderSignature { get; set; }

        /// <summary>
        /// The minimal PRC file format version the reader needs for deserialization
        /// </summary>
        public uint MinimalVersion { get; set; }

        /// <summary>
        /// The file format version used by the application that writes the file.
        /// </summary>
        public uint AuthoringVersion { get; set; }

        /// <summary>
        /// A description of the embedded file structures
        /// </summary>
        public PRCUniqueId FileStructureUUID { get; set; }

        /// <summary>
        /// ID for the used application
        /// </summary>
        public PRCUniqueId ApplicationUUID { get; set; }

        /// <summary>
        /// Number of <see cref="PRCFileStructureDescription"/> structures.
        /// </summary>
        public List<PRCFileStructureDescription> FileStructureDescriptions { get; protected set; }

        /// <summary>
        /// The byte offset of the block of data. The first file structure begin directly after the head.
        /// </summary>
        public uint ModelFileDataStartOffset { get; set; }
        /// <summary>
        /// The byte offset of the end of the block of data.
        /// </summary>
        public uint ModelFileDataEndOffset { get; set; }

        /// <summary>
        /// Number of uncompressed blocks. Should be 0
        /// </summary>
        public List<PRCUncompressedBlock> UncompressedFiles { get; protected set; }

        /// <summary>
        /// Leaves both lists null. Read assigns them, and GetByteLength or Write must not be called
        /// before they are set.
        /// </summary>
        public PRCFileHeader()
        {

        }

        public PRCFileHeader(PRCFile pFile, List<PRCFileStructureDescription> pDescriptions, int pFileStructuresByteLength, int pModelFileByteLength, PRCFileHeader pOldHeader=null)
        {
            // The list is created before GetByteLength runs, because that method iterates it.
            UncompressedFiles = new List<PRCUncompressedBlock>();
            MinimalVersion = PRCFile.MINIMAL_VERSION;
            AuthoringVersion = PRCFile.AUTHORING_VERSION;
            // Reusing the old header's structure ID keeps it stable when a file is rewritten; only
            // a header without a predecessor gets a new ID from the file.
            FileStructureUUID = (pOldHeader == null) ? pFile.GenerateNewUUID() : pOldHeader.FileStructureUUID;
            ApplicationUUID = PRCFile.APPLICATION_UUID;
            FileStructureDescriptions = pDescriptions;

            // The header size depends on the descriptions' section counts, so it can only be
            // measured after they are assigned.
            uint pHeaderSize = GetByteLength();
            
            for (var i = 0; i < FileStructureDescriptions.Count; i++)
            {
                // Descriptions arrive with section offsets relative to the end of the header, and
                // adding the header size makes them file positions. The list is the caller's own
                // object, so building a second header from the same list would shift its offsets
                // again.
                FileStructureDescriptions[i].AddToStartOffsets(pHeaderSize);
            }

            // Example: a 95-byte header, 400 bytes of file structures and 120 bytes of model file
            // give a start of 495 and an end of 615.
            ModelFileDataStartOffset = pHeaderSize + (uint)pFileStructuresByteLength;
            ModelFileDataEndOffset = ModelFileDataStartOffset + (uint)pModelFileByteLength;
        }

        public uint GetByteLength()
        {
            // Fixed part of the header that comes before the descriptions.
            uint size = 47;
            foreach (var desc in FileStructureDescriptions)
            {
                size += desc.GetByteLength(); 
            }

            size += 4 + 8;  //UFSize + MFSstart + MFSEnd

            foreach (var ufsdata in UncompressedFiles)
            {
                // Each uncompressed block adds its own BlockSize.
                size += ufsdata.BlockSize;
            }
            return size;
        }

        public void Write(PRCWriter pWriter)
        {

            PRCSignature.Write(pWriter);

            pWriter.WriteUncompressedUnsignedInteger(MinimalVersion);
            pWriter.WriteUncompressedUnsignedInteger(AuthoringVersion);
            FileStructureUUID.Write(pWriter);
            ApplicationUUID.Write(pWriter);

            pWriter.WriteUncompressedUnsignedInteger((uint)FileStructureDescriptions.Count);
            foreach (var desc in FileStructureDescriptions)
            {
                desc.Write(pWriter);
            }

            pWriter.WriteUncompressedUnsignedInteger(ModelFileDataStartOffset);
            pWriter.WriteUncompressedUnsignedInteger(ModelFileDataEndOffset);

            pWriter.WriteUncompressedUnsignedInteger((uint)UncompressedFiles.Count);
            foreach (var ufsdata in UncompressedFiles)
            {
                ufsdata.Write(pWriter);
            }

        }

        public static PRCFileHeader Read(PRCReader prcReader)
        {
            var pHeader = new PRCFileHeader();
            pHeader.FileHeaderSignature = PRCSignature.Read(prcReader);

            var pSignature = new string(pHeader.FileHeaderSignature.SignatureCharacters);

            // Only the three-character signature "PRC" is accepted; anything else stops parsing
            // with an exception before any later field is read.
            if (pSignature!="PRC")
            {
                throw new Exception("Invalid File Header Signature: " + pSignature);
            }

            pHeader.MinimalVersion = prcReader.ReadUncompressedUnsignedInteger("MinimalVersion");
            pHeader.AuthoringVersion = prcReader.ReadUncompressedUnsignedInteger("AuthoringVersion");
            pHeader.FileStructureUUID = PRCUniqueId.Read(prcReader);
            pHeader.ApplicationUUID = PRCUniqueId.Read(prcReader);
            var fileStructCount = prcReader.ReadUncompressedUnsignedInteger("FileStructureCount");
            var pDescriptions = new List<PRCFileStructureDescription>();
            for (uint i = 0; i < fileStructCount; i++)
            {
                var numMe = PRCFileStructureDescription.Read(prcReader);
                pDescriptions.Add(numMe);
            }
            pHeader.FileStructureDescriptions = pDescriptions;

            pHeader.ModelFileDataStartOffset = prcReader.ReadUncompressedUnsignedInteger("modelFileStart");
            pHeader.ModelFileDataEndOffset = prcReader.ReadUncompressedUnsignedInteger("ModelFileEnd");

            uint pUFSCount = prcReader.ReadUncompressedUnsignedInteger("UncompressedFileCount");
            var pUFSBlocks = new List<PRCUncompressedBlock>();
            for (uint i = 0; i < pUFSCount; i++)
            {
                var pUFSBlock = PRCUncompressedBlock.Read(prcReader);
                pUFSBlocks.Add(pUFSBlock);
            }
            pHeader.UncompressedFiles = pUFSBlocks;
            return pHeader;
        }

    }
}
