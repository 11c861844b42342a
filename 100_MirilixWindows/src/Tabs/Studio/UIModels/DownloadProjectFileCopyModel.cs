/*
 * Downloads a copy of one project file to a destination path as a single-progress task with
 * byte-level reporting and cancellation. Task stores the token, posts the label, attaches
 * DocumentDownloadProgress to the context's download event and calls DownloadProjectFileTo. The
 * handler turns each event into a fraction and an "X of Y" note, and reads the stored token, since
 * it has no other access to it.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Mirilix.Windows.Core.UIModels;
using Mirilix.Windows.Models;
using Mirilix.Windows.Tabs.Studio.Extensions;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.StudioEventArgs;
using Mirilix.Windows.Tabs.Studio.UIModels.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.UIModels
{
   using Properties = Mirilix.Windows.Properties.Resources;

   public class DownloadProjectFileCopyModel : AbstractSingleProgressTask
   {
      protected IProjectContext ProjectContext { get; private set; }
      protected IProjectFile TargetFile { get; private set; }
      protected string DestinationFile { get; private set; }
      private CancellationToken CancelToken { get; set; }

      public DownloadProjectFileCopyModel(IProjectContext projectContext, IProjectFile targetFile, string destinationFile)
      {
         ProjectContext = projectContext;
         TargetFile = targetFile;
         DestinationFile = destinationFile;
      }

      /// <summary>
      /// Gets the title for the Confirm Cancel message.
      /// </summary>
      public override string CancelTitle
      {
         get { return Properties.StrCancelDownload; }
      }

      /// <summary>
      /// Gets the question for the Confirm Cancel message.
      /// </summary>
      public override string CancelQuestion
      {
         get { return Properties.StrAreYouSureYouWantToCancelDownloading; }
      }

      protected override void Task(CancellationToken cancelToken)
      {
         CancelToken = cancelToken;
         // Throws OperationCanceledException before any label update or subscription if
         // cancellation was already requested.
         CancelToken.ThrowIfCancellationRequested();

         // Update the inner label with our message
         RaiseOperationMessageUpdatedEvent(String.Format(Properties.StrDownloadingDot3X, TargetFile.Name));

         // The handler is attached only while this download runs.
         ProjectContext.DownloadProgressEvent += DocumentDownloadProgress;
         try
         {
            ProjectContext.DownloadProjectFileTo(DestinationFile, TargetFile);
         }
         finally
         {
            // Detaching in finally runs even when the download throws, so later downloads on the
            // same context do not report into this task.
            ProjectContext.DownloadProgressEvent -= DocumentDownloadProgress;
         }
      }

      private void DocumentDownloadProgress(DownloadEventArgs eventArgs)
      {
         // Math.Max keeps the divisor at least 1, so 0 of 0 bytes gives 0 rather than NaN; 512 of
         // 1024 gives 0.5.
         var progress = eventArgs.TotalBytesDownloaded / Math.Max(1, (double) eventArgs.TotalBytesToDownload);
         var note = String.Format(Properties.StrXOfY, eventArgs.TotalBytesDownloaded.ToByteString(), eventArgs.TotalBytesToDownload.ToByteString());
         // Update the inner label with our number of bytes downloaded message
         RaiseOperationProgressUpdatedEvent(progress);
         RaiseNoteMessageUpdatedEvent(note);

         // Cancellation reaches the download through the event args on each progress report,
         // because DownloadProjectFileTo is not given the token.
         eventArgs.Cancel = CancelToken.IsCancellationRequested;
      }
   }
}
