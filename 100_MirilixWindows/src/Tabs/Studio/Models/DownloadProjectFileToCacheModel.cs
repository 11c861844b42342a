/*
 * Downloads a set of project files into the local project cache, optionally checking each one out,
 * and reports progress on two levels. Task filters the targets and runs DownloadFile over them in
 * parallel on a background task. It then waits, pumping UI messages if it is running on the UI
 * thread. DownloadFile downloads to a temporary path when needed, starts a checkout, overwrites
 * the cache file and refreshes a separate working copy, checking for cancellation between these
 * steps. An exception escaping the wait undoes the recorded checkouts and is rethrown for Execute
 * to report.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Projects;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using File = System.IO.File;

namespace Mirilix.Windows.Tabs.Studio.Models;

using Redline = Mirilix.Framework.Redline;

public class DownloadProjectFileToCacheModel : AbstractDualProgressTask
{
   /// <summary>
   /// Shared by every StudioProgressViewModel this model creates; DownloadFile and the catch block
   /// in Task request cancellation on it.
   /// </summary>
   private CancelTokenWrapper _cancelWrapper;
   private readonly StudioProjectViewModel _projectViewModel;
   private readonly IEnumerable<IProjectFileNode> _targetProjectFiles;
   private readonly bool _checkout;
   /// <summary>
   /// Filled from worker threads and emptied by the undo in Task, so every access is made under a
   /// lock on the list.
   /// </summary>
   private readonly List<IProjectFileNode> _checkedOutFiles;
   private bool _success;
   private bool? updateProjectFileInfoRequired;

   public DownloadProjectFileToCacheModel(
      StudioProjectViewModel pProjectContext,
      IEnumerable<IProjectFileNode> pTargetProjectFiles,
      bool pCheckout)
   {
      _projectViewModel = pProjectContext;
      _targetProjectFiles = pTargetProjectFiles;
      _checkout = pCheckout;
      _checkedOutFiles = new List<IProjectFileNode>();
      _cancelWrapper = new CancelTokenWrapper();
   }

   public DownloadProjectFileToCacheModel(
      StudioProjectViewModel pProjectContext,
      IProjectFileNode pTargetProjectFile,
      bool pCheckout) : this(pProjectContext, new List<IProjectFileNode>() { pTargetProjectFile }, pCheckout)
   {
   }

   /// <summary>
   /// A write-once flag that defaults to true. The first read fixes a null value to true, and any
   /// set after a read or after an earlier set throws InvalidOperationException. Example: set
   /// false, then read, gives false; read, then set, throws.
   /// </summary>
   public bool UpdateProjectFileInfoRequired
   {
      get
      {
         if (updateProjectFileInfoRequired == null)
         {
            updateProjectFileInfoRequired = true;
         }
         return updateProjectFileInfoRequired.Value;
      }

      set
      {
         if (updateProjectFileInfoRequired != null)
         {
            throw new InvalidOperationException();
         }

         updateProjectFileInfoRequired = value;
      }
   }

   public bool Success => _success;

   public override string CancelTitle => CoreLoc.Translated.StrCancelDownload;

   public override string CancelQuestion => CoreLoc.Translated.StrAreYouSureYouWantToCancelDownloading;

   /// <summary>
   /// Assigned from the token passed to Execute; DownloadFile and DownloadProgressEvent read it on
   /// worker threads.
   /// </summary>
   public CancellationToken CancelToken { get; set; }

   protected override void Task(CancellationToken cancelToken)
   {
      CancelToken = cancelToken;
      CancelToken.ThrowIfCancellationRequested();
      RaiseTopMessageUpdatedEvent(CoreLoc.Translated.StrDownloadingDocuments);
      // Files already checked out by me, in conflict or rogue-edited are skipped. The targets are
      // filtered once, so the denominator counts exactly the files that are downloaded.
      List<IProjectFileNode> filesToDownload = _targetProjectFiles.Where(f => !f.IsCheckedOutByMe && !f.IsInConflict && !f.IsRogueEdit).ToList();
      // This is a double, so the division below yields a fraction: the third of four files reports
      // 3 / 4.0 = 0.75. With no files left, the loop body never runs and nothing is divided.
      double max = filesToDownload.Count;
      int current = 0;
      try
      {
         // Passing CancelToken here means an OperationCanceledException for that same token ends
         // the task as cancelled rather than faulted, so Exception stays null in that case.
         Task enumerableTask = System.Threading.Tasks.Task.Run(() =>
         {
            // Up to 8 files are downloaded at once. current is incremented atomically across these
            // threads.
            _ = Parallel.ForEach(filesToDownload,
               new ParallelOptions
               {
                  CancellationToken = CancelToken,
                  MaxDegreeOfParallelism = 8
               },
               targetProjectFile =>
               {
                  try
                  {
                     DownloadFile(targetProjectFile);
                     // Counted after DownloadFile returns, including its early returns on
                     // cancellation.
                     RaiseTopProgressUpdatedEvent(Interlocked.Increment(ref current) / max);
                  }
                  catch (OperationCanceledException)
                  {
                     //Ignore this exception on this thread.  
                  }
               });
         }, CancelToken);

         // On the UI thread, block while still letting events be handled during downloading
         if (Redline.Core.GetInvoker().InvokeRequired == false)
         {
            // Polls every 50 ms while DoEvents keeps processing messages, since a blocking Wait
            // here would stop the UI message loop.
            while (!enumerableTask.IsCompleted)
            {
               System.Windows.Forms.Application.DoEvents();
               System.Threading.Thread.Sleep(50);
            }

            if (enumerableTask.Exception != null)
            {
               // This is an AggregateException, which Execute reports through FailedEvent rather
               // than CancelledEvent.
               throw enumerableTask.Exception;
            }
         }
         else
         {
            // Off the UI thread this blocks. A cancelled token makes Wait throw
            // OperationCanceledException even while downloads are still running.
            enumerableTask.Wait(CancelToken);
         }

         _success = !CancelToken.IsCancellationRequested;
      }
      catch
      {
         // Runs for any exception from the wait, cancellation included. Each recorded checkout
         // that can still be undone is reverted, waiting for each undo, before the list is
         // cleared.
         if (_checkout)
         {
            // Undoes the checkouts recorded by DownloadFile.
            lock (_checkedOutFiles)
            {
               foreach (IProjectFileNode projectFile in _checkedOutFiles)
               {
                  if (((ICommand)_projectViewModel.UndoCheckoutFileCommand).CanExecute(projectFile))
                  {
                     StudioManager.WaitToFinishAsyncTask(_projectViewModel.UndoCheckoutFileCommand.ExecuteAsync(projectFile, false));
                  }
               }

               _checkedOutFiles.Clear();
            }
         }

         // Signals the shared wrapper, then the bare throw keeps the original exception for
         // Execute to classify.
         _cancelWrapper.RequestCancellation();
         throw;
      }
   }

   private void DownloadFile(IProjectFileNode targetProjectFile)
   {
      if (CancelToken.IsCancellationRequested)
      {
         _cancelWrapper.RequestCancellation();
         return;
      }

      RaiseBottomMessageUpdatedEvent(CoreLoc.Translated.StrDownloadingDot3X, targetProjectFile.Label);
      // Supplies the temporary download path and the project file used for the checkout; it is
      // disposed on every exit, including the early returns.
      using (var pfToken = new ProjectFileToken(targetProjectFile))
      {
         string projectCopyPath = targetProjectFile.ProjectFile.GetProjectCopyPathNonAsync();
         // When this is false, the download and cache copy are skipped, but the checkout and
         // working-copy refresh still run.
         bool needsDownload = StudioProjectViewModel.FileNeedsDownload(targetProjectFile.ProjectFile, projectCopyPath);

         // Download the file
         if (needsDownload)
         {
            var pProgressViewModel = new StudioProgressViewModel(StudioManager.Instance.StudioViewModel, _cancelWrapper) { HideDialog = true };
            // Blocks this worker thread until the download ends; GetResult rethrows the task's own
            // exception rather than an AggregateException.
            _projectViewModel.DownloadWithAlternatePath(targetProjectFile, pfToken.TempFilePath, pProgressViewModel).ConfigureAwait(false).GetAwaiter().GetResult();
         }

         if (CancelToken.IsCancellationRequested)
         {
            _cancelWrapper.RequestCancellation();
            return;
         }

         // Check out the file
         if (_checkout)
         {
            ICommand checkoutCmd = _projectViewModel.CheckoutFileCommand;
            if (checkoutCmd.CanExecute(pfToken.ProjectFile))
            {
               var args = new CheckoutFileArgs(pfToken.ProjectFile, null, false);
               // Not awaited, so the file is recorded as soon as the command has been started.
               _ = _projectViewModel.CheckoutFileCommand.ExecuteAsync(args, false); // DO NOT wait on this
               lock (_checkedOutFiles)
               {
                  _checkedOutFiles.Add(targetProjectFile);
               }
            }
         }

         if (CancelToken.IsCancellationRequested)
         {
            _cancelWrapper.RequestCancellation();
            return;
         }

         // Copy the temp file to the project cache path
         if (needsDownload)
         {
            // Closes any open document on the project copy before that file is overwritten.
            CloseProjectCopyDocument(targetProjectFile);
            if (File.Exists(projectCopyPath))
            {
               // Make sure the file isn't read-only before copying
               File.SetAttributes(projectCopyPath, FileAttributes.Normal);
            }
            File.Copy(pfToken.TempFilePath, projectCopyPath, overwrite: true);
         }

         // Copy the project copy path to the working copy path if applicable
         string workingCopyPath = targetProjectFile.ProjectFile.GetWorkingCopyPathNonAsync();
         // Runs only when the working copy is a different path, compared case-insensitively, and
         // both files exist; the working copy is then replaced by a fresh copy of the cache file.
         if (!string.Equals(workingCopyPath, projectCopyPath, StringComparison.OrdinalIgnoreCase) &&
             File.Exists(projectCopyPath) && File.Exists(workingCopyPath))
         {
            StudioProjectViewModel.FileDelete(workingCopyPath);
            File.Copy(projectCopyPath, workingCopyPath);
            StudioProjectViewModel.SetFileToNormal(workingCopyPath);
         }
      }
   }

   private void CloseProjectCopyDocument(IProjectFileNode targetProjectFile)
   {
      // Closing a document is marshalled to the UI thread, where this method runs again and skips
      // this branch.
      if (Revu.Application.GetInvoker().InvokeRequired)
      {
         Revu.Application.GetInvoker().Invoke(new Action<ProjectFileNode>(CloseProjectCopyDocument), targetProjectFile);
         return;
      }

      DMSStudioProjectDocument open = StudioManager.Instance.GetOpenDocumentFor(targetProjectFile, DMSStudioProjectDocument.DocType.ProjectCopy, null);
      if (open != null)
      {
         open.Document.Documents.Close(open.Document, false, false, false);
      }
   }

   /// <summary>
   /// Maps transfer progress to the bottom bar and the transfer message to the footnote. The empty
   /// argument array means the message is used verbatim. Cancel is set whenever the token has been
   /// cancelled.
   /// </summary>
   private void DownloadProgressEvent(object sender, TransferEventArgs e)
   {
      RaiseBottomProgressUpdatedEvent(e.Percent());
      RaiseFootNoteMessageUpdatedEvent(e.Message(), Array.Empty<object>());
      ((CancelEventArgs)e).Cancel = CancelToken.IsCancellationRequested;
   }
}
