using System;
using System.Linq;
using System.IO;
using log4net;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data.Core
{
    /// <summary>
    /// The UploadChunkTransfer class contains methods for positional access to a temporary file
    /// representing the content of a document to be uploaded to an external data source.
    /// </summary>
    public class UploadChunkTransfer : ChunkTransfer
    {
        public UploadChunkTransfer(object metadata) : base(NewKey())
        {
            CreateMetadataTempFile(TransferKey, metadata);
            CreateContentTempFile(TransferKey);
        }

        /// <summary>
        /// Constructor that creates an UploadChunkTransfer from the specified transfer key
        /// </summary>
        /// <param name="transferKey">The transferKey.</param>
        public UploadChunkTransfer(string transferKey)
            : base(transferKey)
        {
            // Reopens an existing transfer, so the temp files named by the key must already exist.
            // The key goes through SanitizeFileName because it comes from the caller.
            SanitizeFileName(transferKey);
        }
        
        /// <summary>
        /// A method to get the content from a file specified by the transfer key
        /// </summary>
        /// <returns>A byte array representation of the file contents</returns>
        /// <exception cref="StudioException">Thrown when the content file does not exist</exception>
        public byte[] GetContent()
        {
            string filePath = GetContentFilePath(TransferKey);
            if (!File.Exists(filePath))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INVALID_ARGUMENT);
            }

            // The length is cast to Int32, so a file of 2 GB or more does not fit in one array.
            FileInfo info = new FileInfo(filePath);
            long fileLength = info.Length;

            using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            using (BinaryReader reader = new BinaryReader(fileStream))
            {
                byte[] fileBytes = reader.ReadBytes((Int32)fileLength);
                return fileBytes;
            }
        }

        /// <summary>
        /// Gets the metadata file content
        /// </summary>
        public TMetadataModel GetMetadata<TMetadataModel>() where TMetadataModel : class
        {
            string metadataFilePath = GetMetadataFilePath(TransferKey);
            // Unlike GetContent, a missing metadata file is not turned into
            // CHUNK_TRANSFER_FILE_NOT_FOUND.
            string metadata = File.ReadAllText(metadataFilePath);
            return StudioUtilities.DeserializeObjectFromXML<TMetadataModel>(metadata);
        }
    }
}
