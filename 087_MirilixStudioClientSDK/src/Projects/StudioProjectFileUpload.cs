/*
 * Tracks one file upload for binding. Upload state, progress and error text are observable
 * properties, and a cancellation source lets callers stop the transfer. Change notifications are
 * posted to the synchronization context given at construction instead of being raised on the
 * setter's thread.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using Mirilix.Core.Utilities.Eventing.Weak;

namespace Mirilix.Studio.Client.SDK.Projects
{
  /// <summary>
  /// Represents an upload of a file to a project.
  /// </summary>
  public class StudioProjectFileUpload : WeakPropertyChangedNotifier, IProjectFileUpload, IStudioProgress
  {
    /// <summary>
    /// Every notification is posted through this context, so it must be non-null once a property
    /// changes.
    /// </summary>
    private readonly SynchronizationContext _threadContext;

    public StudioProjectFileUpload( IStudioProject project, string fileName, string sourcePath, SynchronizationContext synchronizationContext )
    {
      Project = project;
      FileName = fileName;
      SourcePath = sourcePath;
      _cancellation = new CancellationTokenSource();
      _threadContext = synchronizationContext;
    }

    public IStudioProject Project { get; }

    public string FileName { get; set; }

    public string SourcePath { get; set; }

    private ProjectUploadState _uploadState;

    public ProjectUploadState UploadState
    {
      get { return _uploadState; }
      set
      {
        // An event is raised only when the value actually changes.
        if( _uploadState != value )
        {
          _uploadState = value;
          RaisePropertyChanged( "UploadState" );
        }
      }
    }

    private float _progress;

    public float Progress
    {
      get { return _progress; }
      set
      {
        // Exact float comparison, so any small change raises an event. No range is enforced on the
        // value.
        if( _progress != value )
        {
          _progress = value;
          RaisePropertyChanged( "Progress" );
        }
      }
    }

    private string _uploadError;

    public string UploadError
    {
      get { return _uploadError; }
      set
      {
        if( _uploadError != value )
        {
          _uploadError = value;
          RaisePropertyChanged( "UploadError" );
        }
      }
    }

    /// <summary>
    /// One source per upload. Cancel signals every token obtained from Cancellation.
    /// </summary>
    private CancellationTokenSource _cancellation;

    public CancellationToken Cancellation => _cancellation.Token;

    public void Cancel()
    {
      _cancellation.Cancel();
    }

    public bool IsPaused => _uploadState == ProjectUploadState.Paused;

    /// <summary>
    /// Post is asynchronous, so the event runs later on the context. A handler that reads the
    /// property may see a newer value than the one that triggered it.
    /// </summary>
    protected override void RaisePropertyChanged( [CallerMemberName] String pPropertyName = null )
    {
      _threadContext.Post( o =>
      {
        _eventManager.InvokeEvent( nameof( PropertyChanged ), this, new PropertyChangedEventArgs( pPropertyName ) );
      }, null );
    }
  }
}
