/*
 * Represents the header of a file structure: a signature, a minimal and an authoring version, two
 * fixed-size unique ids and a list of uncompressed blocks. Read parses these in order using
 * uncompressed integer reads, and Write emits the same order and returns the header's size in
 * bytes. That size is 47 fixed bytes plus each block's BlockSize. The parameterless constructor
 * serves Read, and the id-taking constructor fills the versions and application id from PRCFile
 * for a header that will be written.
 */
#region

using System.Collections.Generic;
using Mirilix.PRC.Content.Data;
using Mirilix.PRC.Exceptions;
using Mirilix.PRC.Types.Misc;

#endregion

namespace Mirilix.PRC.Content.FileStructure
{
    /// <summary>
    ///   ISO 14739-1:2014 Table 17 (FileStructureHeader)
    /// </summary>
    public class PRCFileStructureHeader
    {
        #region Properties

        public uint MinimalVersion { get; private set; }

        public uint AuthoringVersion { get; private set; }

        public PRCUniqueId FileStructureID { get; private set; }

        public PRCUniqueId ApplicationID { get; private set; }

        public List<PRCUncompressedBlock> UncompressedFiles { get; private set; }

        #endregion

        #region Public Constructors

        public PRCFileStructureHeader()
        {
            // If someone uses this constructor, it's probably so that data can be read from a file, so all of these
            // fields will be set... but just in case they aren't, we'll clear them to be safe.
            this.MinimalVersion = 0;
            this.AuthoringVersion = 0;
            this.FileStructureID = null;
            this.ApplicationID = null;
            this.UncompressedFiles = null;
        }

        /// <summary>
        /// The versions and the application id come from PRCFile. Only the file structure id is
        /// supplied by the caller, and the block list starts empty.
        /// </summary>
        public PRCFileStructureHeader(PRCUniqueId pUID)
        {
            this.MinimalVersion = PRCFile.MinimalVersion;
            this.AuthoringVersion = PRCFile.InternalVersion;
            this.FileStructureID = pUID;
            this.ApplicationID = PRCFile.ApplicationID;
            this.UncompressedFiles = new List<PRCUncompressedBlock>();
        }

        #endregion

        #region Public Methods and Operators

        public static PRCFileStructureHeader Read(PRCReader prcReader)
        {
            prcReader.Indent("FileStructureHeader");

            PRCFileStructureHeader retr = new PRCFileStructureHeader();
            // The signature is read and checked for its place in the stream, but nothing from it
            // is stored on the header.
            PRCSignature.Read(prcReader);

            // These values use the uncompressed integer reads, unlike the compressed reads in the
            // file structure's other sections.
            retr.MinimalVersion = prcReader.ReadUncompressedUnsignedInteger("MinimalVersion");
            retr.AuthoringVersion = prcReader.ReadUncompressedUnsignedInteger("AuthoringVersion");
            retr.FileStructureID = PRCUniqueId.ReadFixedSizedPRCUniqueId(prcReader);
            retr.ApplicationID = PRCUniqueId.ReadFixedSizedPRCUniqueId(prcReader);

            // The block count comes before the blocks; zero leaves an empty list.
            uint uncompressedFileCount = prcReader.ReadUncompressedUnsignedInteger("UncompressedFileCount");

            retr.UncompressedFiles = new List<PRCUncompressedBlock>();

            for (uint i = 0; i < uncompressedFileCount; i++)
            {
                PRCUncompressedBlock block = PRCUncompressedBlock.Read(prcReader);
                retr.UncompressedFiles.Add(block);
            }

            prcReader.Dedent("FileStructureHeader");

            return retr;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The return value adds the fixed 47 bytes to each block's BlockSize, so two blocks of 100
        /// and 20 bytes give 167.
        /// </summary>
        internal uint Write(PRCWriter pWriter)
        {
            uint bytesWritten = 0;

            // This is to include the fixed-size part of the header
            bytesWritten += 47;

            PRCSignature.Write(pWriter);
            pWriter.WriteUncompressedUnsignedInteger(this.MinimalVersion);
            pWriter.WriteUncompressedUnsignedInteger(this.AuthoringVersion);
            this.FileStructureID.WriteFixedSizedPRCUniqueId(pWriter);
            this.ApplicationID.WriteFixedSizedPRCUniqueId(pWriter);
            // The count is taken from the list, so it always matches the number of blocks written
            // after it.
            pWriter.WriteUncompressedUnsignedInteger((uint)this.UncompressedFiles.Count);
            foreach (PRCUncompressedBlock block in this.UncompressedFiles)
            {
                block.Write(pWriter);
                bytesWritten += block.BlockSize;
            }

            return bytesWritten;
        }

        #endregion
    }
}
