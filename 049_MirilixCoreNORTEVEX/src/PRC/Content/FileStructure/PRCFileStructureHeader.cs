using System;
using System.Collections.Generic;
using System.Diagnostics;
using Mirilix.Core.NORTEVEX.PRC.Content.Data;

namespace Mirilix.Core.NORTEVEX.PRC.Content.FileStructure
{


    /// <summary>
    /// Holds the header that opens a file structure: the two PRC versions, the file structure and
    /// application IDs, and the attached uncompressed blocks.
    /// </summary>
    [DebuggerDisplay("Minimal 0x{MinimalVersion:x4} Authoring 0x{AuthoringVersion:x4}")]
    public class PRCFileStructureHeader
    {
        #region private variables
        /// <summary>
        /// Minimal PRC version required, only if format revision is broken. Applications must prevent to load a PRC file if its minimal required version is greater than a constant. 
        /// </summary>
        private uint myMinimalVersion;

        /// <summary>
        /// Authoring PRC version, assigned when the file is generated. 
        /// </summary>
        private uint myAuthoringVersion;

        private PRCUniqueId myFileStructureUuid;

        private PRCUniqueId myApplicationUuid;

        private List<PRCUncompressedBlock> myUncompressedFiles;

        /// <summary>
        /// Unique ID, very likely a GUID, for the actual file content
        /// </summary>
        public PRCUniqueId FileStructureID
        {
            get { return myFileStructureUuid; }
            private set { myFileStructureUuid = value; }
        }

        /// <summary>
        /// Unique ID, very likely a GUID, for the producing application
        /// </summary>
        public PRCUniqueId ApplicationID
        {
            get { return myApplicationUuid; }
            private set { myApplicationUuid = value; }
        }

        /// <summary>
        /// List of attached files 
        /// </summary>
        public List<PRCUncompressedBlock> UncompressedFiles
        {
            get { return myUncompressedFiles; }
            private set { myUncompressedFiles = value; }
        }

        public uint MinimalVersion
        {
            get { return myMinimalVersion; }
            private set { myMinimalVersion = value; }
        }

        public uint AuthoringVersion
        {
            get { return myAuthoringVersion; }
            private set { myAuthoringVersion = value; }
        }
        #endregion

        /// <summary>
        /// Leaves every field empty; only Read uses it, and it fills each field straight from the
        /// stream.
        /// </summary>
        public PRCFileStructureHeader()
        {
            MinimalVersion = 0;
            AuthoringVersion = 0;
            FileStructureID = null;
            ApplicationID = null;
            UncompressedFiles = null;
        }

        /// <summary>
        /// Builds a header for a new file from the library's own read and write versions and its
        /// application ID, with no attached blocks yet.
        /// </summary>
        public PRCFileStructureHeader(PRCUniqueId pUID)
        {
            this.MinimalVersion = PRCFile.MINIMAL_VERSION;
            this.AuthoringVersion = PRCFile.AUTHORING_VERSION;
            this.FileStructureID = pUID;
            this.ApplicationID = PRCFile.APPLICATION_ID;
            this.UncompressedFiles = new List<PRCUncompressedBlock>();
        }

        /// <summary>
        /// Reads a block from the passed file.
        /// </summary>
        /// <param name="prcReader">File to read the block from.</param>
        /// <returns>The block read from the file.</returns>
        public static PRCFileStructureHeader Read(PRCReader prcReader)
        {
            // Read must consume fields in exactly the order Write emits them: signature, minimal
            // version, authoring version, the two IDs, then the block count and the blocks.
            prcReader.Indent("FileStructureHeader");
            PRCFileStructureHeader tempObject = new PRCFileStructureHeader();

            PRCSignature.Read(prcReader);
            tempObject.MinimalVersion = prcReader.ReadUncompressedUnsignedInteger("MinimalVersion");

            tempObject.AuthoringVersion = prcReader.ReadUncompressedUnsignedInteger("AuthoringVersion");

            tempObject.FileStructureID = PRCUniqueId.ReadUncompressed(prcReader);
            tempObject.ApplicationID = PRCUniqueId.ReadUncompressed(prcReader);

            // A zero count gives an empty list, never null, so later code can iterate
            // UncompressedFiles after any read.
            uint numUFiles = prcReader.ReadUncompressedUnsignedInteger("UncompressedFileCount");
            tempObject.UncompressedFiles = new List<PRCUncompressedBlock>();

            for (uint i = 0; i < numUFiles; i++)
            {
                PRCUncompressedBlock readBlock = PRCUncompressedBlock.Read(prcReader);
                tempObject.UncompressedFiles.Add(readBlock);
            }

            prcReader.Dedent("FileStructureHeader");
            return tempObject;
        }

        internal uint Write(PRCWriter pWriter)
        {
            // Starts from the fixed part of the header and adds each attached block's BlockSize.
            // With two blocks of 10 and 20 bytes, 47 + 30 = 77 is returned.
            uint size = 47;
            PRCSignature.Write(pWriter);
            pWriter.WriteUncompressedUnsignedInteger(this.MinimalVersion);
            pWriter.WriteUncompressedUnsignedInteger(this.AuthoringVersion);
            // Both IDs are written unconditionally, so a header made with the parameterless
            // constructor cannot be written until the IDs are set.
            this.FileStructureID.WriteUncompressed(pWriter);
            this.ApplicationID.WriteUncompressed(pWriter);

            pWriter.WriteUncompressedUnsignedInteger((uint) this.UncompressedFiles.Count); //Uncompressed file Count (4)
            foreach (PRCUncompressedBlock block in this.UncompressedFiles)
            {
                block.Write(pWriter);
                size += block.BlockSize;
            }

            return size;
        }
    }
}
