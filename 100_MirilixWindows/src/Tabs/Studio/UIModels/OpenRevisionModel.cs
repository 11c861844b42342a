using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using DradeZa;
using Mirilix.Utilities.Cryptography;
using Mirilix.Windows.Tabs.Studio.Extensions;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.StudioEventArgs;
using Mirilix.Windows.Tabs.Studio.UIModels.Abstractions;
using AbstractSingleProgressTask = Mirilix.Windows.Tabs.Studio.UIModels.Abstractions.AbstractSingleProgressTask;
using IProjectContext = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProjectContext;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Projects;

namespace Mirilix.Windows.Tabs.Studio.UIModels
{
    public class OpenRevisionModel : AbstractSingleProgressTask
    {
        private readonly IProjectContext _mProjectContext;
        private readonly IProjectFileRevision _mRevision;
        private CancellationToken _mCancelToken;

        public OpenRevisionModel(IProjectContext pProjectContext, IProjectFileRevision pRevision)
            : base()
        {
            _mProjectContext = pProjectContext;
            _mRevision = pRevision;
        }

        #region AbstractOperationWithCancelOptionTask Events

        /// <summary>
        /// The cancel title.
        /// </summary>
        public override string CancelTitle
        {
            get { return Properties.Resources.StrCancelDownload; }
        }
        /// <summary>
        /// The cancel question.
        /// </summary>
        public override string CancelQuestion
        {
            get { return Properties.Resources.StrAreYouSureYouWantToCancelDownloading; }
        }

        #endregion

        #region CancellationToken

        /// <summary>
        /// The cancel token used to set the Cancel flag of the args.
        /// </summary>
        protected CancellationToken CancelToken
        {
            get { return _mCancelToken; }
            set { _mCancelToken = value; }
        }

        #endregion

        #region AbstractOperationWithCancelOptionTask Members

        /// <summary>
        /// Performs the download/checkout/open sequence with a cancellation option.
        /// </summary>
        protected override void Task(CancellationToken cancelToken)
        {
            CancelToken = cancelToken;

            RaiseOperationMessageUpdatedEvent(Properties.Resources.StrDownloadingDot3X, string.Format("{0} [{1}]", _mRevision.Name, _mRevision.RevisionNumber));

            using (var token = new ProjectFileToken(_mRevision))
            {

                // this is a bit of a hack-- we are taking advantage of some core designs of the
                // engine team.  For background, documents are opened in Revu through and Documents
                // static instance.  It has a collection (called... you guessed it, Documents) of
                // Document.  Each document has a property with the name of the file that was used
                // to open now (once moved to the Documents, the LocalFileName property is initialized
                // to the value of the file that was open from.  This is actually cooler then one may
                // think, in both cases the FileName is the local, temp file name of the pdf.  With that
                // knowledge, first, check in-memory first-- if this temp file name exists in the 
                // Documents collection already, then simply activate it, we don't need to waste any
                // time in disk.  Second, I can use enginer's funtion to open a local file using the
                // specified Document object of the given path instead, don't know why this was necessary
                // for this object, other then to pass along the _unmodified file path name to the
                // ADMS container, instead of the local file name hack automation appears to do.
                // This should overcome the lack of a new RevisionRevu service without destoying
                // anything else we are doing... last but not least, OutOfProcessComponents and Revu
                // protections should generally mean knowing about resource locking, meaning, it should
                // be pretty safe solution to just try to open the file.
                var document = Framework.Redline.Core.Documents.FirstOrDefault(p => p.LocalFileName == token.TempFilePath);
                if (document != null)
                {
                    Revu.Application.BeginInvoke(new Action(() => Revu.Application.ActivateDocument(document)));
                }
                else
                {
                    // Progress is taken from the shared context event only while this download runs.
                    _mProjectContext.DownloadProgressEvent += new Action<DownloadEventArgs>(DownloadEventHandler);
                    try
                    {
                        _mProjectContext.DownloadProjectFileRevisionTo(token.TempFilePath, _mRevision);
                    }
                    finally
                    {
                        _mProjectContext.DownloadProgressEvent -= new Action<DownloadEventArgs>(DownloadEventHandler);
                    }

                    SyncLoadDocument(token);
                }
            }
        }

        private void SyncLoadDocument(ProjectFileToken token)
        {
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.Invoke(new Action<ProjectFileToken>(SyncLoadDocument), token);
            }
            else
            {
                if (token.ProjectFile.IsPDF)
                {
                    var workingCopy = DMSStudioProjectDocument.CreateRevision(token.ProjectFile, token.TempFilePath, _mRevision.RevisionNumber);

                    DradeZa.Documents.DocumentOpenResultEnu openResultEnu;
                    Framework.Redline.Core.Documents.Open(token.TempFilePath, false, out openResultEnu, false, workingCopy);
                }
                else
                {
                    var local_fileDir = Path.GetDirectoryName(token.TempFilePath);
                    var hash = BBMD5.ComputeHash(Guid.NewGuid().ToByteArray());
                    var sb = new StringBuilder();
                    foreach (var b in hash)
                    {
                        sb.Append((char)((b % 26) + 65));
                    }

                    var file_name_no_ext = Path.GetFileNameWithoutExtension(token.ProjectFile.Name);

                    var revisionLabel = string.Format("[{0}]", _mRevision.RevisionNumber);

                    var file_ext = Path.GetExtension(token.ProjectFile.Name);

                    var local_fileName = Path.Combine(local_fileDir, sb.ToString(), string.Format("{0} {1}{2}", file_name_no_ext, revisionLabel, file_ext));

                    Directory.CreateDirectory(Path.GetDirectoryName(local_fileName));

                    File.Move(token.TempFilePath, local_fileName);

                    // Note to avoid changes, set it read-only.
                    File.SetAttributes(local_fileName, FileAttributes.ReadOnly);

                    System.Diagnostics.Process.Start(local_fileName); // let windows to open by default viewer using default association.
                }
            }
        }

        /// <summary>
        /// Called by the ProjectContext while doing tasks.
        /// </summary>
        /// <param name="pArgs">The event args.</param>
        protected void DownloadEventHandler(DownloadEventArgs pArgs)
        {
            var perComplete = (double)pArgs.TotalBytesDownloaded / Math.Max(1, pArgs.TotalBytesToDownload);

            var byteEstimate = String.Format(
                Properties.Resources.StrXOfY,
                pArgs.TotalBytesDownloaded.ToByteString(),
                pArgs.TotalBytesToDownload.ToByteString());

            RaiseOperationProgressUpdatedEvent(perComplete);
            RaiseNoteMessageUpdatedEvent(byteEstimate);

            pArgs.Cancel = CancelToken.IsCancellationRequested;
        }

        #endregion
    }
}
