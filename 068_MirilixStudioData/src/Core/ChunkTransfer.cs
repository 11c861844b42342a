/*
 * Keeps a transfer's content, and optionally its metadata, in two temp-folder files named by a
 * transfer key, so bytes can be written in pieces across separate calls. Static helpers create
 * fresh files for a key, deleting any earlier ones first. They also derive both paths from the
 * temp path plus the key, make GUID keys and refuse keys that are empty or hold a slash, backslash
 * or dot. An instance holds only its key. AppendChunk and WipeCache need the content file to exist
 * already, so a call that creates it must come first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data.Core
{
	public abstract partial class ChunkTransfer
	{
        /// <summary>
        /// SanitizeFileName checks every key character against this list; a GUID string holds only
        /// hex digits and hyphens, so keys from NewKey always pass.
        /// </summary>
        private static List<char> invalidCharacters = new List<char>() { '\\', '/', '.' };
        
        private string transferKey;

        public ChunkTransfer(string transferKey)
        {
            this.TransferKey = transferKey;
        }

        public void AppendChunk(byte[] chunk)
		{
            string filePath = GetContentFilePath(TransferKey);
            // Appending never creates the file, so a key whose content file was never made or was
            // already wiped is rejected.
            if (!File.Exists(filePath))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INVALID_ARGUMENT);
            }

            // A null chunk leaves the file as it is, but the existence check above still applies.
            if (chunk != null)
            {
                // Append mode writes at the end, so chunks land in the order the calls arrive.
                using (var fileStream = new FileStream(filePath, System.IO.FileMode.Append))
                {
                    fileStream.Write(chunk, 0, chunk.Length);
                }
            }
		}

        public void WipeCache()
        {
            string filePath = GetContentFilePath(TransferKey);
            if (!File.Exists(filePath))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INVALID_ARGUMENT);
            }

            // WipeCache can fail only when the content file is already gone; a missing metadata
            // file is not an error, and any IO error during deletion is swallowed.
            DeleteTemporaryFiles(TransferKey);
        }

        public string TransferKey
        {
            get { return transferKey; }
            protected set { transferKey = value; }
        }

        public string ContentPath
        {
            get
            {
                return GetContentFilePath(TransferKey);
            }
        }

        /// <summary>
        /// Serializes the metadata to XML and replaces any earlier metadata file for the same key.
        /// </summary>
        protected static void CreateMetadataTempFile(string transferKey, object metadata)
        {
            string metadataFilePath = GetMetadataFilePath(transferKey);
            if (File.Exists(metadataFilePath))
            {
                File.Delete(metadataFilePath);
            }

            var serializedMetadata = StudioUtilities.SerializeObjectToXml(metadata);
            File.WriteAllText(metadataFilePath, serializedMetadata);
        }

        protected static void CreateContentTempFile(string transferKey)
        {
            string contentFilePath = GetContentFilePath(transferKey);
            if (File.Exists(contentFilePath))
            {
                File.Delete(contentFilePath);
            }

            // File.Create returns an open stream, and disposing it at once releases the handle so
            // later appends and reads can open the file.
            FileStream file = File.Create(contentFilePath);
            file.Dispose();
        }

        private static void DeleteTemporaryFiles(string transferKey)
        {
            try
            {
                // Delete the file
                string contentFilePath = GetContentFilePath(transferKey);
                if (File.Exists(contentFilePath))
                {
                    File.Delete(contentFilePath);
                }

                string metadataFilePath = GetMetadataFilePath(transferKey);
                if (File.Exists(metadataFilePath))
                {
                    File.Delete(metadataFilePath);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// A new GUID gives each transfer a unique pair of temp file names.
        /// </summary>
        /// <summary>
        /// Refuses a transfer key that holds a path separator or a dot, so a key given by a caller
        /// cannot reach outside the temp folder.
        /// </summary>
        protected static void SanitizeFileName(string transferKey)
        {
            if (string.IsNullOrEmpty(transferKey) || transferKey.Any(c => invalidCharacters.Contains(c)))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INVALID_ARGUMENT);
            }
        }

        protected static string NewKey()
        {
            return string.Format("{0}", Guid.NewGuid());
        }

        protected static string GetContentFilePath(string transferKey)
        {
            // GetTempPath ends with a directory separator, so the key is joined directly: key
            // "abc" maps to the temp folder followed by "abc.content".
            return String.Format("{0}{1}.content", System.IO.Path.GetTempPath(), transferKey);
        }

        protected static string GetMetadataFilePath(string transferKey)
        {
            return String.Format("{0}{1}.metadata", System.IO.Path.GetTempPath(), transferKey);
        }
	}
}
