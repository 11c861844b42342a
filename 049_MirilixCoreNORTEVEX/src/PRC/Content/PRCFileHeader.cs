using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirilix.Core.NORTEVEX.PRC.Content.Data;

namespace Mirilix.Core.NORTEVEX.PRC.Content
{
    /// <summary>
    /// A PRC File Header
    /// </summary>
    public class PRCFileHeader
    {
        #region Public Properties
        /// <summary>
        /// Gets or sets the signature of the PRC File Header
        /// </summary>
        public PRCSignature FileHeaderSignature
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the minimum supported version required to read this PRC File
        /// </summary>
        public uint MinimalVersion
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the version with which this PRC File was written
        /// </summary>
        public uint AuthoringVersion
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the unique file structure id
        /// </summary>
        public PRCUniqueId FileStructureUUID
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the application id
        /// </summary>
        public PRCUniqueId ApplicationUUID
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the collection of file structure descriptions
        /// </summary>
        public List<PRCFileStructureDescription> FileStructureDescriptions
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets or sets the start offset of the last file structure
        /// who stores the model file
        /// </summary>
        public uint ModelFileDataStartOffset
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the end offset of the last file structure
        /// and therefore the end offset of the whole PRC file
        /// </summary>
        public uint ModelFileDataEndOffset
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the collection of uncompressed data blocks
        /// </summary>
        public List<PRCUncompressedBlock> UncompressedFiles
        {
            get;
            protected set;
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Creates a new uninitialized PRC File Header
        /// </summary>
        public PRCFileHeader()
        {
        }

        /// <summary>
        /// Creates a new initiliazed PRC File Header
        /// </summary>
        public PRCFileHeader(PRCFile pFile, List<PRCFileStructureDescription> pDescriptions, int pFileStructuresByteLength, int pModelFileByteLength, PRCFileHeader pOldHeader = null)
        {
            UncompressedFiles = new List<PRCUncompressedBlock>();

            MinimalVersion = PRCFile.MINIMAL_VERSION;
            AuthoringVersion = PRCFile.AUTHORING_VERSION;
            FileStructureUUID = pOldHeader == null ? pFile.GetNewUniqueFSID() : pOldHeader.FileStructureUUID;
            ApplicationUUID = PRCFile.APPLICATION_ID;

            // Setup FileStructures
            FileStructureDescriptions = pDescriptions;
            uint byteLength = GetByteLength();
            for(int i = 0; i < FileStructureDescriptions.Count; i++)
            {
                FileStructureDescriptions[i].AddToOffsets(byteLength);
            }

            ModelFileDataStartOffset = byteLength + (uint)pFileStructuresByteLength;
            ModelFileDataEndOffset = ModelFileDataStartOffset + (uint)pModelFileByteLength;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the number of bytes this instance will consume
        /// </summary>
        public uint GetByteLength()
        {
            uint result = 47;      

            foreach(PRCFileStructureDescription description in FileStructureDescriptions)
            {
                result += description.GetByteLength();
            }

            result += 12;
            foreach (PRCUncompressedBlock block in UncompressedFiles)
            {
                result += block.BlockSize;
            }

            return result;
        }

        /// <summary>
        /// Writes this file header with the given writer
        /// </summary>
        public void Write(PRCWriter pWriter)
        {
            PRCSignature.Write(pWriter);
            pWriter.WriteUncompressedUnsignedInteger(MinimalVersion);
            pWriter.WriteUncompressedUnsignedInteger(AuthoringVersion);
            FileStructureUUID.WriteUncompressed(pWriter);
            ApplicationUUID.WriteUncompressed(pWriter);
            pWriter.WriteUncompressedUnsignedInteger((uint)FileStructureDescriptions.Count);

            foreach(PRCFileStructureDescription description in FileStructureDescriptions)
            {
                description.Write(pWriter);
            }

            pWriter.WriteUncompressedUnsignedInteger(ModelFileDataStartOffset);
            pWriter.WriteUncompressedUnsignedInteger(ModelFileDataEndOffset);

            pWriter.WriteUncompressedUnsignedInteger((uint)UncompressedFiles.Count);
            foreach(PRCUncompressedBlock block in UncompressedFiles)
            {
                block.Write(pWriter);
            }
        }

        /// <summary>
        /// Reads in a PRC File Header with the given reader and returns the new instance
        /// </summary>
        public static PRCFileHeader Read(PRCReader prcReader)
        {
            PRCFileHeader fileHeader = new PRCFileHeader();

            fileHeader.FileHeaderSignature = PRCSignature.Read(prcReader);

            string signature = new string(fileHeader.FileHeaderSignature.SignatureCharacters);
            if (signature != "PRC")
            {
                throw new Exception("Invalid File Header Signature: " + signature);
            }

            fileHeader.MinimalVersion = prcReader.ReadUncompressedUnsignedInteger("MinimalVersion");
            fileHeader.AuthoringVersion = prcReader.ReadUncompressedUnsignedInteger("AuthoringVersion");
            fileHeader.FileStructureUUID = PRCUniqueId.ReadUncompressed(prcReader);
            fileHeader.ApplicationUUID = PRCUniqueId.ReadUncompressed(prcReader);
            
            uint fileStructureCount = prcReader.ReadUncompressedUnsignedInteger("FileStructureCount");
            List<PRCFileStructureDescription> fsDescriptions = new List<PRCFileStructureDescription>();
            for(uint k = 0; k < fileStructureCount; k++)
            {
                PRCFileStructureDescription fsDescription = PRCFileStructureDescription.Read(prcReader);
                fsDescriptions.Add(fsDescription);
            }
            fileHeader.FileStructureDescriptions = fsDescriptions;

            fileHeader.ModelFileDataStartOffset = prcReader.ReadUncompressedUnsignedInteger("modelFileStart");
            fileHeader.ModelFileDataEndOffset = prcReader.ReadUncompressedUnsignedInteger("ModelFileEnd");

            uint uncompressedFileCount = prcReader.ReadUncompressedUnsignedInteger("UncompressedFileCount");
            
            var uncompressedFiles =new List<PRCUncompressedBlock>();
            for (uint m = 0; m < uncompressedFileCount; m++)
            {
                PRCUncompressedBlock uncompressedBlock = PRCUncompressedBlock.Read(prcReader);
                uncompressedFiles.Add(uncompressedBlock);
            }

            fileHeader.UncompressedFiles = uncompressedFiles;
            
            return fileHeader;
        }

        #endregion
    }
}
