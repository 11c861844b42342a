using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Mirilix.Windows.Core.UIModels;
using Mirilix.Windows.Models;
using Mirilix.Windows.Tabs.Studio.Extensions;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Models.ProjectContext;
using Mirilix.Windows.Tabs.Studio.Services;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
using Mirilix.Windows.Tabs.Studio.StudioEventArgs;
using Mirilix.Windows.Tabs.Studio.UIModels.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.UIModels
{
   using Properties = Mirilix.Windows.Properties.Resources;

   /// <summary>
   /// Checks out each file in turn, reporting per-file progress as the overall bar and byte
   /// progress from the project context as the inner bar.
   /// </summary>
   public class CheckOutProjectFilesModel : AbstractDualProgressTask
   {
      private readonly IProjectContext _projectContext;
      private readonly IEnumerable<IProjectFile> _projectFiles;
      private ICheckoutFileTransition _checkoutFileTransition;
      private CancellationToken _cancelToken;

      public CheckOutProjectFilesModel(IProjectContext pProjectContext, IEnumerable<IProjectFile> pProjectFiles)
      {
         _projectContext = pProjectContext;
         _projectFiles = pProjectFiles;
      }

      public CheckOutProjectFilesModel(IProjectContext pProjectContext, IProjectFile pProjectFile) : 
         this(pProjectContext, new List<IProjectFile> { pProjectFile }) { }

      public override string CancelTitle
      {
         get { return Properties.StrCancelCheckOut; }
      }

      public override string CancelQuestion
      {
         get { return Properties.StrAreYouSureYouWantToCancelCheckOut; }
      }

      protected CancellationToken CancelToken
      {
         get { return _cancelToken; }
         private set { _cancelToken = value; }
      }

      /// <summary>
      /// Lazily creates the default transition on first read, so a custom one must be assigned
      /// before the task first uses Agent.
      /// </summary>
      public ICheckoutFileTransition Agent
      {
         get
         {
            if (_checkoutFileTransition == null)
            {
               // This is for bootstrapping the task.  Shouldn't use this for testing.
               _checkoutFileTransition = new ActiveCheckoutFileTransition(_projectContext);
            }

            return _checkoutFileTransition;
         }
         set
         {
            if (value == null)
            {
               throw new InvalidOperationException();
            }
            // Once read or assigned, the transition is fixed; any later assignment throws.
            if (_checkoutFileTransition != null)
            {
               // We shouldn't allow swapping out the transition handling once it has been set or used.
               throw new InvalidOperationException();
            }

            _checkoutFileTransition = value;
         }
      }

      protected override void Task(CancellationToken cancelToken)
      {
         CancelToken = cancelToken;
         // The handler is attached only while Task runs, so it fires for any download the
         // context reports during the checkout.
         _projectContext.DownloadProgressEvent += CheckOutDownloadProgress;
         try
         {
            DownloadProjectFilesInternal();
         }
         finally
         {
            _projectContext.DownloadProgressEvent -= CheckOutDownloadProgress;
         }
      }

      private void DownloadProjectFilesInternal()
      {
         var totalCount = _projectFiles.Count();
         // Each file adds an equal share, e.g. 4 files give 0.25 per file. An empty list divides
         // by zero and yields infinity, but the loop then never runs.
         var unit = 1d / totalCount;
         var overallProgress = 0d;

         // Update the master label with the "Checking out X files..." message
         RaiseTaskMessageUpdatedEvent(string.Format("{0}...", string.Format(Properties.StrCheckingOutXFiles, _projectFiles.Count())));
         foreach (var file in _projectFiles)
         {
            // Check for cancellation before starting our next check out.
            CancelToken.ThrowIfCancellationRequested();
            // Update the inner label with our message
            RaiseOperationMessageUpdatedEvent(String.Format(Properties.StrDownloadingDot3X, file.Name));

            // The token wraps one file for both the checkout and the active-document update and is
            // disposed before the next file starts.
            using (var projectFile = new ProjectFileToken(file))
            {
               Agent.Checkout(projectFile);
               Agent.UpdateActiveDocument(projectFile);
            }
   
            overallProgress += unit;
            // Update the overall progress with our current progress
            RaiseTaskProgressUpdatedEvent(overallProgress);
         }
      }

      private void CheckOutDownloadProgress(DownloadEventArgs eventArgs)
      {
         // Math.Max keeps the divisor at least 1, so a zero total reports 0 progress instead of
         // dividing by zero. Example: 512 of 2048 bytes gives 0.25.
         var progress = eventArgs.TotalBytesDownloaded / Math.Max(1, (double) eventArgs.TotalBytesToDownload);
         var note = String.Format(Properties.StrXOfY, eventArgs.TotalBytesDownloaded.ToByteString(), eventArgs.TotalBytesToDownload.ToByteString());
         // Update the inner label with our number of bytes downloaded message
         RaiseOperationProgressUpdatedEvent(progress);
         RaiseNoteMessageUpdatedEvent(note);

         // Setting Cancel on the event args asks the transfer to stop mid-file; between files the
         // loop's ThrowIfCancellationRequested stops instead.
         eventArgs.Cancel = CancelToken.IsCancellationRequested;
      }
   }
}
