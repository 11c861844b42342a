/*
 * Opens one stored revision of a project file as a cancellable task. If a document is already open
 * from the revision's temporary path, that document is only activated. Otherwise the revision is
 * downloaded to that path, with transfer events driving the progress bar, and DownloadComplete
 * opens it on the invoker's thread. A PDF is opened inside the application as a revision document.
 * Any other file is moved into a new randomly named folder, marked read-only, and then opened as a
 * .bex revision or with the system's default program.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Cryptography;
using Mirilix.Framework;
using Mirilix.Framework.DMS;
using DradeZa;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Projects;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Windows.Tabs.Studio.Projects.FileTransitions;
using Mirilix.Windows.Tabs.Studio.Projects.Services;
using Mirilix.Windows.Tabs.Studio.Services;
using System.Diagnostics;
using Mirilix.Utilities.Cryptography;

namespace Mirilix.Windows.Tabs.Studio.Models
{
    using TransferEventArgs = Mirilix.Studio.API.Client.Model.TransferEventArgs;
    using IProjectContext = Mirilix.Studio.Client.IProjectContext;

    public class OpenRevisionModel : AbstractSingleProgressTask
    {
        private readonly IProjectContext _projectContext;
        private readonly IProjectFileRevision _revision;

        public OpenRevisionModel(IProjectContext pProjectContext, IProjectFileRevision pRevision)
        {
            _projectContext = pProjectContext;
            _revision = pRevision;
        }

        public override string CancelTitle => Resources.StrCancelDownload;
        public override string CancelQuestion => Resources.StrAreYouSureYouWantToCancelDownloading;

        /// <summary>
        /// Set when Task starts and read by the progress handler to pass cancel requests to the
        /// transfer.
        /// </summary>
        protected CancellationToken CancelToken { get; set; }

        protected override void Task(CancellationToken cancelToken)
        {
            CancelToken = cancelToken;
            // The interpolated string has no format items, so string.Format returns it as is, for
            // example "plan.pdf [3]" for revision 3 of plan.pdf.
            RaiseBottomMessageUpdatedEvent(Resources.StrDownloadingDot3X, string.Format($"{_revision.Name} [{_revision.RevisionNumber}]"));

            using (var token = new ProjectFileToken(_revision.FileNode()))
            {
                // An open document is matched by its local file name against the token's temp
                // path, so an open revision is not downloaded again.
                var document = Framework.Redline.Core.Documents.FirstOrDefault(p => p.LocalFileName == token.TempFilePath);
                if (document != null)
                {
                    // BeginInvoke queues the activation and returns at once, without waiting for
                    // the document to come forward.
                    Revu.Application.GetInvoker().BeginInvoke(new Action(() =>
                    {
                        Revu.Application.ActivateDocument(document);
                    }));
                }
                else
                {
                    // Progress is taken from the shared context event only while this download runs.
                    _projectContext.DownloadProgressEvent += DownloadProgressEvent;
                    try
                    {
                        _projectContext.DownloadProjectFileRevisionTo(token.TempFilePath, _revision);
                    }
                    finally
                    {
                        _projectContext.DownloadProgressEvent -= DownloadProgressEvent;
                    }
                    // Runs only after a download that did not throw; unlike the other open models,
                    // this path does not check the cancel token first.
                    DownloadComplete(token);
                }
            }
        }

        private void DownloadComplete(ProjectFileToken token)
        {
            // Calls itself again through the invoker with the same token and returns, so
            // everything below runs on the invoker's thread.
            if (Revu.Application.GetInvoker().InvokeRequired)
            {
                Revu.Application.GetInvoker().Invoke((Action<ProjectFileToken>)DownloadComplete, token);
                return;
            }

            if (token.ProjectFile.IsPDF)
            {
                // The PDF is opened from the temp path itself, with a revision document carrying
                // the revision number.
                var admsDoc = DMSStudioProjectDocument.CreateRevision(token.ProjectFile, token.TempFilePath, _revision.RevisionNumber, Revu.Application.InputManager, Revu.Application.DMSManager);
                DradeZa.Documents.DocumentOpenResultEnu result = default;
                Framework.Redline.Core.Documents.Open(token.TempFilePath, false, ref result, false, admsDoc);
            }
            else
            {
                var directoryPath = Path.GetDirectoryName(token.TempFilePath);
                // A hash of a fresh Guid supplies the bytes for a subfolder name that differs at
                // each open, so File.Move does not find an existing file from an earlier open.
                var buffer = BBMD5.ComputeHash(Guid.NewGuid().ToByteArray());
                var builder = new StringBuilder();

                foreach (var letter in buffer)
                {
                    // Each byte becomes an uppercase letter from A to Z, for example byte 200
                    // gives 200 % 26 = 18 and 18 + 65 = 83, which is 'S'.
                    builder.Append((char)((letter % 26) + 65));
                }

                var baseName = Path.GetFileNameWithoutExtension(_revision.Name);
                var revNumber = $"[{_revision.RevisionNumber}]";
                var extension = Path.GetExtension(_revision.Name);
                // For a revision named "plan.dwg" with number 3 the file becomes "<temp
                // dir>\<letters>\plan [3].dwg".
                var targetPath = Path.Combine(directoryPath, builder.ToString(), $"{baseName} {revNumber}{extension}");

                Directory.CreateDirectory(Path.GetDirectoryName(targetPath));
                // The temp file is moved, not copied, so the downloaded file no longer sits at the
                // token's temp path.
                File.Move(token.TempFilePath, targetPath);
                // Read-only marks the file as a view of a past revision rather than an editable
                // copy.
                File.SetAttributes(targetPath, FileAttributes.ReadOnly);

                if (string.Equals(extension, ".bex", System.StringComparison.OrdinalIgnoreCase))
                {
                    var revuIntegration = new RevuIntegrationService();
                    DocTypeCalculator calc = new DocTypeCalculator();
                    // The doc type result is not used by the code that follows.
                    calc.GetDocTypeFor(token.ProjectFile);
                    var admsDocument =
                        DMSStudioProjectDocument.CreateRevision(token.ProjectFile, targetPath, _revision.RevisionNumber, Revu.Application.InputManager, Revu.Application.DMSManager);
                    // The .bex file is opened on a thread-pool task, so DownloadComplete returns
                    // without waiting for it.
                    System.Threading.Tasks.Task.Run(() =>
                    {
                        revuIntegration.OpenBexFile(admsDocument);
                    });
                }
                else
                {
                    //open w/ the default app for that file type
                    using (Process.Start(targetPath)) { }
                }
            }
        }

        protected void DownloadProgressEvent(object sender, TransferEventArgs e)
        {
            RaiseBottomProgressUpdatedEvent(e.Percent());
            RaiseFootNoteMessageUpdatedEvent(e.Message());

            // Passes the task's cancel request to the running transfer at each progress event.
            e.Cancel = CancelToken.IsCancellationRequested;
        }
    }
}
