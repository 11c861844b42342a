/*
 * Checks in a set of project files one at a time with a shared comment, and reports progress at
 * two levels. The task channel counts the files done, and the operation channel follows the bytes
 * of the current upload. While it runs, Task stays subscribed to the context's check-in progress
 * event and hands each file to the agent wrapped in a ProjectFileToken. Cancellation is checked
 * between files and, through e.Cancel, during each upload.
 */
namespace Mirilix.Windows.Tabs.Studio.UIModels
{
  public class BulkCheckInProjectFilesModel : Mirilix.Windows.Tabs.Studio.UIModels.Abstractions.AbstractDualProgressTask
  {
    private readonly Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProjectContext projectContext;
    private readonly System.Collections.Generic.IEnumerable<Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProjectFile> projectFiles;
    private readonly string comment;
    private Mirilix.Windows.Tabs.Studio.Services.Abstractions.ICheckinFileTransition agent;
    private System.Threading.CancellationToken cancelToken;

    public BulkCheckInProjectFilesModel(Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProjectContext pProjectContext, System.Collections.Generic.IEnumerable<Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProjectFile> pProjectFiles, string pComment)
    {
      projectContext = pProjectContext;
      projectFiles = pProjectFiles;
      comment = pComment;
    }

    public override string CancelTitle
    {
      get
      {
        return Mirilix.Windows.Properties.Resources.StrCancelUpload;
      }
    }

    public override string CancelQuestion
    {
      get
      {
        return Mirilix.Windows.Properties.Resources.StrAreYouSureYouWantToCancelUploading;
      }
    }

    /// <summary>
    /// The token is stored so OnCheckInProgress can read it from the callback. Until Task runs it
    /// holds the default token, which never reports cancellation.
    /// </summary>
    protected System.Threading.CancellationToken CancelToken
    {
      get
      {
        return cancelToken;
      }
      private set
      {
        cancelToken = value;
      }
    }

    /// <summary>
    /// Created lazily from the project context on first read. A replacement can be set only once,
    /// before any read, and null is rejected, so inject it before Execute.
    /// </summary>
    public Mirilix.Windows.Tabs.Studio.Services.Abstractions.ICheckinFileTransition Agent
    {
      get
      {
        if (agent == null)
        {
          agent = new Mirilix.Windows.Tabs.Studio.Services.ActiveCheckinFileTransition(projectContext);
        }
        return agent;
      }
      set
      {
        if (value == null)
        {
          throw new System.InvalidOperationException();
        }
        if (agent != null)
        {
          throw new System.InvalidOperationException();
        }
        agent = value;
      }
    }

    protected override void Task(System.Threading.CancellationToken cancelToken)
    {
      CancelToken = cancelToken;
      // Subscribed only while the check-in runs, so the context does not keep this model
      // reachable afterwards.
      projectContext.CheckInProgressEvent += new System.Action<Mirilix.Windows.Tabs.Studio.StudioEventArgs.CheckInEventArgs>(OnCheckInProgress);
      try
      {
        // The sequence is enumerated twice, here to count and again in the loop, so it has to
        // yield the same files both times.
        int count = System.Linq.Enumerable.Count<Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProjectFile>(projectFiles);
        int checkedIn = 0;
        // An empty set throws, and the base Execute reports that through OperationFailedEvent.
        if (count < 1)
        {
          throw new System.InvalidOperationException();
        }
        RaiseTaskMessageUpdatedEvent(string.Format(Mirilix.Windows.Properties.Resources.StrCheckingInXFiles, count));
        foreach (Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProjectFile current in projectFiles)
        {
          // Throws OperationCanceledException between files, which the base class reports as a
          // cancellation; files already checked in stay checked in.
          CancelToken.ThrowIfCancellationRequested();
          // Reported before each file, so with 4 files the bar shows 0, 0.25, 0.5 and 0.75; the
          // loop never reports 1.
          RaiseTaskProgressUpdatedEvent((double)checkedIn / (double)count);
          RaiseOperationMessageUpdatedEvent(string.Format(Mirilix.Windows.Properties.Resources.StrUploadingDot3X, current.Name));
          using (Mirilix.Windows.Tabs.Studio.Models.ProjectFileToken projectFileToken = new Mirilix.Windows.Tabs.Studio.Models.ProjectFileToken(current))
          {
            Agent.CheckinWithComment(projectFileToken, comment);
            Agent.UpdateActiveDocument(projectFileToken);
          }
          checkedIn++;
        }
      }
      finally
      {
        projectContext.CheckInProgressEvent -= new System.Action<Mirilix.Windows.Tabs.Studio.StudioEventArgs.CheckInEventArgs>(OnCheckInProgress);
      }
    }

    private void OnCheckInProgress(Mirilix.Windows.Tabs.Studio.StudioEventArgs.CheckInEventArgs e)
    {
      // Max guards against a zero total: 0 of 0 bytes gives 0 / 1 = 0, while 512 of 1024 gives
      // 0.5.
      double progress = (double)e.TotalBytesUploaded / (double)System.Math.Max(1L, e.TotalBytesToUpload);
      string message = string.Format(Mirilix.Windows.Properties.Resources.StrXOfY, Mirilix.Windows.Tabs.Studio.Extensions.LongExtensions.ToByteString(e.TotalBytesUploaded), Mirilix.Windows.Tabs.Studio.Extensions.LongExtensions.ToByteString(e.TotalBytesToUpload));
      RaiseOperationProgressUpdatedEvent(progress);
      RaiseNoteMessageUpdatedEvent(message);
      // Passes a pending cancel request back to the raiser of the progress event while an upload
      // runs.
      e.Cancel = CancelToken.IsCancellationRequested;
    }
  }
}
