using Mirilix.Studio.Data.ResponseObjects;
using Demeanor;
using System;
using System.IO;

namespace DradeZa.Remote
{
    /// <summary>
    /// The markup files share one download folder per type, and each type keeps its own copy set
    /// through SetDownloadDirectory.
    /// </summary>
    public class QdioRemoteMarkup : StudioRemoteMarkup
    {
        private static string _qdioSessionDirectory;

        public QdioRemoteMarkup(int pDocumentID, string pSessionID, string pServerURL, Markup pData) : base(pDocumentID, pSessionID, pServerURL, pData)
        {
        }

        /// <summary>
        /// Call this before GetLocalFileName: Path.Combine throws ArgumentNullException while the
        /// folder is null.
        /// </summary>
        public static void SetDownloadDirectory(string dir)
        {
            _qdioSessionDirectory = dir;
        }

        /// <summary>
        /// Returns the path where the markup is (or will be) stored locally
        /// </summary>
        /// <returns>Path to where the markup is (or will be) stored locally</returns>
        public override string GetLocalFileName()
        {
            // The name joins the user ID and the markup ID, so one user's markups never collide
            // within a session.
            var fileName = this.m_sUserID + StringEncryptor.Decrypt("ᒗ") + this.m_iMarkupID + StringEncryptor.Decrypt("ᒗᓋᓝᓖ");
            // Lower-casing the server address makes addresses that differ only in case share one
            // folder.
            var userDirectory = Path.Combine(
                _qdioSessionDirectory,
                this.m_sServerURL.ToLower(),
                this.m_sSessionID,
                StringEncryptor.Decrypt("ᒶᓊᓛᓔᓞᓙᓜ"));
                
            // The path is rebuilt and the folder checked on every call; nothing is cached here.
            if (!Directory.Exists(userDirectory))
            {
                Directory.CreateDirectory(userDirectory);
            }

            return Path.Combine(userDirectory, fileName);
        }
    }
}
