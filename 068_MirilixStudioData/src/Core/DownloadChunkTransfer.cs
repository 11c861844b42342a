using System.Linq;
using System.IO;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data.Core
{
	/// <summary>
	/// The DownloadChunkTransfer class contains methods for positional access to a temporary file
	/// representing the content of a document to be fetched from an external data source.
	/// </summary>
	public class DownloadChunkTransfer : ChunkTransfer
	{
		/// <summary>
		/// Constructor that will create a download chunk transfer 
		/// </summary>
		public DownloadChunkTransfer() : base(NewKey())
		{
        }

        /// <summary>
        /// Constructor that will create a download chunk transfer populated with file content
        /// </summary>
        /// <param name="fileContent">The byte array representation of the file content</param>
        public DownloadChunkTransfer(byte[] fileContent) : base(NewKey())
        {
            // The content file must exist before AppendChunk is called, because AppendChunk throws
            // if it is missing.
            CreateContentTempFile(TransferKey);
            AppendChunk(fileContent);
        }

        /// <summary>
        /// Constructor that creates a DownloadChunkTransfer from the specified transfer key
        /// </summary>
        /// <param name="transferKey">The transferKey.</param>
        public DownloadChunkTransfer(string transferKey)
            : base(transferKey)
        {
            // Keys supplied by the caller become part of temp file paths, so they go through
            // SanitizeFileName first.
            SanitizeFileName(transferKey);
        }

        /// <summary>
        /// Method that returns the file content as a readable stream.
        /// </summary>
        public Stream GetContentStream()
        {
            string filePath = GetContentFilePath(TransferKey);
            if (!File.Exists(filePath))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INVALID_ARGUMENT);
            }

            // The caller owns the returned stream and must dispose it.
            return new FileStream(filePath, FileMode.Open, FileAccess.Read);
        }
        
        /// <summary>
        /// Method that reads a content chunk from the file content file specified by the transfer key
        /// </summary>
        /// <param name="chunkPosition">the offset in the file to seek the content chunk</param>
        /// <param name="chunkSize">the length in bytes of the chunk it read</param>
        /// <returns>a byte array representation of the content chunk</returns>
        /// <exception cref="StudioException">Thrown when the content file does not exist</exception>
        public byte[] GetContentChunk(int chunkPosition, int chunkSize)
        {
            using (var stream = GetContentStream())
            {
                // A position past the end of the file yields an empty array, and a chunk that runs
                // past the end comes back shorter than chunkSize.
                stream.Seek(chunkPosition, SeekOrigin.Begin);

                byte[] chunk = null;

                using (var binaryReader = new BinaryReader(stream))
                {
                    chunk = binaryReader.ReadBytes(chunkSize);
                }

                return chunk;
            }
        }
	}

}
