/*
 * Checks in a single project file with a comment and reports its upload progress. Task stores the
 * token, shows the file name and stays subscribed to the context's check-in progress event for the
 * run. It checks the file in through the agent inside a ProjectFileToken that is disposed
 * afterwards, then updates the active document. OnCheckInProgress turns byte totals into a
 * fraction and a note, and returns any cancel request through e.Cancel.
 */
namespace Mirilix.Windows.Tabs.Studio.UIModels
{
  public class CheckInProjectFileModel : Mirilix.Windows.Tabs.Studio.UIModels.Abstractions.AbstractSingleProgressTask
  {
    private readonly Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProjectContext projectContext;
    private readonly Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProjectFile projectFile;
    private readonly string comment;
    private Mirilix.Windows.Tabs.Studio.Services.Abstractions.ICheckinFileTransition agent;
    private System.Threading.CancellationToken cancelToken;

    public CheckInProjectFileModel(Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProjectContext pProjectContext, Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProjectFile pProjectFile, string pComment)
    {
      projectContext = pProjectContext;
      projectFile = pProjectFile;
      comment = pComment;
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
    /// The token is held in a field so OnCheckInProgress can read it from the callback. Until Task
    /// runs it is the default token, which never reports cancellation.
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

    protected override void Task(System.Threading.CancellationToken cancelToken)
    {
      CancelToken = cancelToken;
      RaiseOperationMessageUpdatedEvent(string.Format(Mirilix.Windows.Properties.Resources.StrUploadingDot3X, projectFile.Name));
      // Subscribed only while this check-in runs, so the context does not hold this model afterwards.
      projectContext.CheckInProgressEvent += new System.Action<Mirilix.Windows.Tabs.Studio.StudioEventArgs.CheckInEventArgs>(OnCheckInProgress);
      try
      {
        using (Mirilix.Windows.Tabs.Studio.Models.ProjectFileToken projectFileToken = new Mirilix.Windows.Tabs.Studio.Models.ProjectFileToken(projectFile))
        {
          Agent.CheckinWithComment(projectFileToken, comment);
          // Runs after the check-in returns and before the token is disposed; if the check-in
          // throws, this call is skipped.
          Agent.UpdateActiveDocument(projectFileToken);
        }
      }
      finally
      {
        // Unsubscribing with a new delegate works because delegates for the same method and
        // instance compare equal.
        projectContext.CheckInProgressEvent -= new System.Action<Mirilix.Windows.Tabs.Studio.StudioEventArgs.CheckInEventArgs>(OnCheckInProgress);
      }
    }

    private void OnCheckInProgress(Mirilix.Windows.Tabs.Studio.StudioEventArgs.CheckInEventArgs e)
    {
      // With 300 of 1200 bytes this yields 0.25; a total of 0 is raised to 1 to avoid dividing by
      // zero.
      double progress = (double)e.TotalBytesUploaded / (double)System.Math.Max(1L, e.TotalBytesToUpload);
      string message = string.Format(Mirilix.Windows.Properties.Resources.StrXOfY, Mirilix.Windows.Tabs.Studio.Extensions.LongExtensions.ToByteString(e.TotalBytesUploaded), Mirilix.Windows.Tabs.Studio.Extensions.LongExtensions.ToByteString(e.TotalBytesToUpload));
      RaiseOperationProgressUpdatedEvent(progress);
      RaiseNoteMessageUpdatedEvent(message);
      e.Cancel = CancelToken.IsCancellationRequested;
    }
  }
}
