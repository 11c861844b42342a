/*
 * Adapts a session view record to the remote view interface and builds the local cache path for
 * view data. Apply blocks until the asynchronous ApplyView finishes, and returns false after
 * logging when that call throws. GetViewData returns the record's blob task without awaiting it.
 */
using Mirilix.Core.Utilities;
using static DradeZa.StudioDocumentController;
using DradeZa.Util;
using Mirilix.Studio.Client.SDK.Data;
using Mirilix.Studio.Client.SDK.Sessions;
using System;
using System.IO;
using System.Threading.Tasks;

namespace DradeZa.Remote
{
    public class StudioRemoteView : IRemoteDocumentView
    {
        private readonly StudioSessionView _view;

        /// <summary>
        /// Cache path under the temp folder, by server and session, for example {temp}\Mirilix
        /// Software\Revu\Studio\{server}\{session}\12.btv. The server name is lower-cased so
        /// different casings share one folder.
        /// </summary>
        public static string GetLocalFileName(string pServerURL, string pSessionID, int pViewID)
        {
            return Path.Combine(
                       Path.Combine(
                           Path.GetTempPath(),
                           "Mirilix Software\\Revu\\Studio\\",
                           pServerURL.ToLower(),
                           pSessionID),
                       string.Format("{0}.btv", pViewID));
        }

        public StudioRemoteView(StudioSessionView view)
        {
            _view = view;
        }

        public int? GetRemoteId()
        {
            // -1 means no server ID yet and yields null, 0 throws, and any other value is returned
            // as it is.
            int rc = _view.info.id.value;
            if (rc == -1)
            {
                return null;
            }
            if (rc == 0)
            {
                throw new Exception("id0");
            }
            return rc;
        }

        #region IRemoteDocumentView Members

        public int Size
        {
            get { return _view.Size; }
        }

        public int AnnotationXRef
        {
            get { return _view.AnnotationXRef; }
        }

        public int PageIndex
        {
            get { return _view.PageIndex; }
        }

        public bool Apply(StudioRemoteDocument pRemoteDocument)
        {
            try
            {
                // Blocks the calling thread until ApplyView completes. GetResult rethrows the
                // task's own exception rather than an AggregateException, and the catch below
                // handles it.
                return (DradeZa.StudioDocumentController.ApplyView(this, pRemoteDocument.Document).ConfigureAwait(false).GetAwaiter().GetResult());
            }
            catch (Exception err)
            {
                // Logs the exception's full text, stack trace included.
                PDFUtil.Report.Err(err.ToString());
                return false;
            }
        }

        public Task<byte[]> GetViewData()
        {
            return _view.GetBlob();
        }

        #endregion
    }
}
