using Demeanor;
using System;

namespace DradeZa.Remote
{
    /// <summary>
    /// Represents a markup resource
    /// </summary>
    public class QdioRemoteMarkupResource : StudioRemoteMarkupResource
    {
        /// <summary>
        /// This is separate from the markup and view folders, so each type's SetDownloadDirectory
        /// must be called.
        /// </summary>
        private static string _qdioSessionDirectory;

        /// <summary>
        /// Initializes a new instance of the <see cref="QdioRemoteMarkupResource"/> entity.
        /// </summary>
        /// <param name="pMarkupID">Markup ID</param>
        /// <param name="pRemoteDocumentID">Remote Document ID</param>
        /// <param name="pServerURL">Server URL</param>
        /// <param name="pSessionID">Session ID</param>
        /// <param name="pResourceID">Resource ID</param>
        /// <param name="pDataSize">Data Size</param>
        /// <param name="pCRC">CRC</param>
        /// <param name="pModified">Modify Date</param>
        /// <param name="pName">Name</param>
        /// <param name="pUserID">User ID</param>
        public QdioRemoteMarkupResource(int pMarkupID, int pRemoteDocumentID, string pServerURL, string pSessionID, int pResourceID, int pDataSize, string pCRC, DateTime pModified, string pName, string pUserID) : base(pMarkupID, pRemoteDocumentID, pServerURL, pSessionID, pResourceID, pDataSize, pCRC, pModified, pName, pUserID)
        {
        }

        /// <summary>
        /// This must be set before the first GetLocalFileName call. Changing it later does not move
        /// instances whose path is already cached.
        /// </summary>
        public static void SetDownloadDirectory(string dir)
        {
            _qdioSessionDirectory = dir;
        }

        /// <summary>
        /// Gets the local file name that this markup resource corresponds to.
        /// </summary>
        /// <returns>A <see cref="string"/> containing the full filepath of this resource</returns>
        public override string GetLocalFileName()
        {

            // The path is worked out once per instance and then reused, so later changes to the
            // folder, server or session are ignored.
            if (string.IsNullOrEmpty(m_sLocalFilePath))
            {
                // The user, markup and resource IDs together keep attachments of different markups
                // apart in the shared folder.
                var fileName = m_sUserID + StringEncryptor.Decrypt("ᒗ") + m_sMarkupID + StringEncryptor.Decrypt("ᒗ") + m_iResourceID + StringEncryptor.Decrypt("ᒗᓋᓝᓛ");
                var userDirectory = System.IO.Path.Combine( _qdioSessionDirectory, m_sServerURL.ToLower(), m_sSessionID, StringEncryptor.Decrypt("ᒶᓊᓛᓔᓞᓙᓜ"));

                // CreateDirectory also builds any missing parent folders, and it does nothing if
                // the folder already exists.
                if (!System.IO.Directory.Exists(userDirectory))
                {
                    System.IO.Directory.CreateDirectory(userDirectory);
                }

                m_sLocalFilePath = System.IO.Path.Combine(userDirectory, fileName);
            }

            return m_sLocalFilePath;
        }
    }
}
