/*
 * Base for work a session queues for the server. Each item wraps serializable content carrying its
 * id, and subclasses supply Message and the actual Upload. DoUpload runs Upload and records any
 * exception in UploadError instead of throwing. It then releases a semaphore that starts at zero,
 * which is what completes the UploadComplete task. Callers therefore await UploadComplete and then
 * inspect UploadError to learn the outcome.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending
{
  using System.Runtime.Serialization;
  using System.Threading.Tasks;

  /// <summary>
  /// Every object that a session can display has an ID.
  /// </summary>
  [DataContract]
  public class PendingItemId
  {
    [DataMember]
    public Guid Guid;

    [JsonIgnore]
    public StudioSessionId SessionId;
  }

  [DataContract]
  public class PendingItemContent
  {
    [DataMember]
    public PendingItemId id;
  }

  public abstract class PendingItem
  {
    private Task uploadComplete;

    private readonly SemaphoreSlim completionLock = new SemaphoreSlim(0);

    public abstract string Message { get; }

    public virtual PendingItemContent data { get; set; }

    [JsonIgnore]
    public PendingItemId id
    {
      // Reads through data, so data must be set first or this throws.
      get { return data.id; }
    }

    public Exception UploadError { get; internal set; }

    [JsonIgnore]
    public Task UploadComplete
    {
      // Created on the first read. If that read comes after DoUpload has released, WaitAsync takes
      // the count and the task is already complete.
      get { return uploadComplete ?? (uploadComplete = completionLock.WaitAsync()); }
    }

    [JsonIgnore]
    public virtual bool Ready
    {
      get { return true; }
    }

    [JsonIgnore]
    public virtual int NumberOfRetries { get; set; }

    [JsonIgnore]
    public Boolean Retry
    { get; set; }

    [JsonIgnore]
    public bool ErrorReportedToUser { get; set; }


    internal virtual Task Enqueued(SessionServerState serverState)
    {
      return Task.FromResult(true);
    }


    public async Task DoUpload(IAuthenticatedStudioConnection connection, ISessionRealtimeConnection realtimeConnection, CancellationToken uploadCancellationToken)
    {
      try
      {
        await Upload(connection, realtimeConnection, uploadCancellationToken);
      }
      catch (Exception err)
      {
        UploadError = err;
      }
      finally
      {
        // Released in finally so that waiters finish even when Upload fails.
        completionLock.Release();
      }
    }

    protected abstract Task Upload(IAuthenticatedStudioConnection connection, ISessionRealtimeConnection realtimeConnection, CancellationToken uploadCancellationToken);
  }
}
