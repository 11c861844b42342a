/*
 * Creates download operations for session content and checks whether copies already on disk are
 * complete. Documents go through an operation chosen by the session's storage location, while
 * markups, markup resources and views each use their own operation type. The Verify overloads find
 * the local file through GetDownloadPathFor and compare its length, and except for views also its
 * CRC, against the remote target. Every path lies under a folder built from the session cache
 * root, the studio URL and the session ID, and the path methods create that folder when it is
 * missing.
 */
namespace Mirilix.Windows.Tabs.Studio.Sessions.Services
{
    using System;
    using System.IO;

    using Mirilix.Core.Utilities.IO;
    using DradeZa.Remote;
    using Mirilix.Studio.Client;
    using Mirilix.Studio.Client.Cache.Services;
    using Mirilix.Windows.Tabs.Studio.Transfers;
    using IDownloadOperation = Mirilix.Windows.Tabs.Studio.Transfers.IDownloadOperation;
    using StudioDBSessionFileDownloadOperation = Mirilix.Windows.Tabs.Studio.Transfers.StudioDBSessionFileDownloadOperation;
    using AmazonS3SessionFileDownloadOperation = Mirilix.Windows.Tabs.Studio.Transfers.AmazonS3SessionFileDownloadOperation;
    using IStudioWebService = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IStudioWebService;
    using StorageLocationType = Mirilix.Windows.Tabs.Studio.StorageLocationType;

    /// <summary>
    /// Holds no per-download state, so one instance can serve any number of Download and Verify
    /// calls for its session.
    /// </summary>
    public class StudioRemoteDownloadService : IStudioRemoteDownloadService
    {
        #region Local Member

        private readonly ISession m_session;

        private readonly IStudioWebService m_studioWebService;

        #endregion Local Member

        public StudioRemoteDownloadService(ISession pSession, IStudioWebService pStudioWebService)
        {
            this.m_session = pSession;
            this.m_studioWebService = pStudioWebService;
        }

        /// <summary>
        /// Only the AmazonS3Cloud and StudioServerDB storage locations produce an operation; for
        /// any other location the caller gets null.
        /// </summary>
        public IDownloadOperation Download(StudioRemoteDocument target)
        {
            IDownloadOperation operation = null;
            if (this.m_session.StorageLocation == StorageLocationType.AmazonS3Cloud)
            {
                operation = new AmazonS3SessionFileDownloadOperation(
                    this.m_studioWebService, this.m_session.SessionID, target.DocumentID, target.CRC, 86400, target.Size);
            }
            else if (this.m_session.StorageLocation == StorageLocationType.StudioServerDB)
            {
                operation = new StudioDBSessionFileDownloadOperation(target, this.m_studioWebService, this.m_session);
            }
            return operation;
        }

        public IDownloadOperation Download(StudioRemoteMarkup target)
        {
            return new SessionMarkupDownloadOperation(this.m_studioWebService, this.m_session, target);
        }

        public IDownloadOperation Download(StudioRemoteMarkupResource target)
        {
            return new SessionMarkupResourceDownloadOperation(this.m_studioWebService, this.m_session, target);
        }

        public IDownloadOperation Download(StudioRemoteView target)
        {
            return new SessionViewDownloadOperation(this.m_studioWebService, this.m_session, target);
        }

        /// <summary>
        /// The checks go from cheapest to most costly: existence, then length, then the CRC, which
        /// reads the file.
        /// </summary>
        public bool Verify(StudioRemoteDocument target)
        {
            string path = this.GetDownloadPathFor(target);
            if (!File.Exists(path))
            {
                return false;
            }
            FileInfo info = new FileInfo(path);
            if (info.Length != target.Size)
            {
                return false;
            }
            // The stream is disposed after the CRC check, whatever its result.
            using (TempFileStream stream = new TempFileStream(path, target.CRC, false, true, true))
            {
                return stream.CheckCRC();
            }
        }

        public bool Verify(StudioRemoteMarkup target)
        {
            string path = this.GetDownloadPathFor(target);
            if (!File.Exists(path))
            {
                return false;
            }
            FileInfo info = new FileInfo(path);
            if (info.Length != target.Size)
            {
                return false;
            }
            // Unlike documents, markups and resources compute the CRC straight from the file path.
            Int32 crc = CRC32.CalculateCRC(path);
            return crc == target.CRC;
        }

        public bool Verify(StudioRemoteMarkupResource target)
        {
            string path = this.GetDownloadPathFor(target);
            if (!File.Exists(path))
            {
                return false;
            }
            FileInfo info = new FileInfo(path);
            if (info.Length != target.Size)
            {
                return false;
            }
            Int32 crc = CRC32.CalculateCRC(path);
            return crc == target.CRC;
        }

        public bool Verify(StudioRemoteView target)
        {
            string path = this.GetDownloadPathFor(target);
            if (!File.Exists(path))
            {
                return false;
            }
            FileInfo info = new FileInfo(path);
            if (info.Length != target.Size)
            {
                return false;
            }
            // A view counts as valid on existence and length alone; no CRC comparison is made.
            return true;
        }

        #region Helper Method

        private string SessionDataPath()
        {
            // For a session the folder is always the same, so earlier downloads are found again by
            // Verify.
            return Path.Combine(
                SessionCacheService.SessionCacheRoot, DradeZa.APreferences.Keg.StudioURL, this.m_session.SessionID);
        }

        /// <summary>
        /// Has the side effect of creating the session folder, so even a Verify on a missing file
        /// leaves that folder behind.
        /// </summary>
        public string GetDownloadPathFor(StudioRemoteDocument target)
        {
            var sessionFolder = SessionDataPath();
            if (!Directory.Exists(sessionFolder))
            {
                Directory.CreateDirectory(sessionFolder);
            }
            // Only the file name part of the remote name is kept and its extension replaced, so
            // "Plans/Floor.pdf" becomes "Floor.btf"; two documents with the same base name map to
            // one path.
            string safeDocname = Path.ChangeExtension(Path.GetFileName(target.FileName), ".btf");
            return Path.Combine(sessionFolder, safeDocname);
        }

        public string GetDownloadPathFor(StudioRemoteMarkup target)
        {
            var markupsFolder = Path.Combine(this.SessionDataPath(), "Markups");
            if (!Directory.Exists(markupsFolder))
            {
                Directory.CreateDirectory(markupsFolder);
            }
            // Markups go to a "Markups" subfolder; user 7 and markup 12 give "7.12.btm".
            string filename = String.Format("{0}.{1}.btm", target.UserID, target.MarkupID);
            return Path.Combine(markupsFolder, filename);
        }

        public string GetDownloadPathFor(StudioRemoteMarkupResource target)
        {
            var markupsFolder = Path.Combine(this.SessionDataPath(), "Markups");
            if (!Directory.Exists(markupsFolder))
            {
                Directory.CreateDirectory(markupsFolder);
            }
            // Adding the resource ID keeps several resources of one markup apart: user 7, markup
            // 12, resource 3 give "7.12.3.btr".
            string filename = String.Format("{0}.{1}.{2}.btr", target.UserID, target.MarkupID, target.ResourceID);
            return Path.Combine(markupsFolder, filename);
        }

        public string GetDownloadPathFor(StudioRemoteView target)
        {
            var sessionFolder = SessionDataPath();
            if (!Directory.Exists(sessionFolder))
            {
                Directory.CreateDirectory(sessionFolder);
            }
            // Views sit directly in the session folder, named by view ID alone, for example
            // "5.btv".
            string filename = String.Format("{0}.btv", target.ViewID);
            return Path.Combine(sessionFolder, filename);
        }

        #endregion Helper Method
    }
}
