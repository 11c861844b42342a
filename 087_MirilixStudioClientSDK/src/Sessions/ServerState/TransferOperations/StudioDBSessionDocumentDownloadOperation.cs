/*
 * Copies a document stream obtained from GetData into a caller's stream in fixed-size chunks.
 * After each read it raises DownloadProgressEvent with the chunk size, the running total and the
 * expected size given at construction. Cancellation is polled before the copy and before each
 * chunk, and either case returns false rather than throwing.
 */
namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.TransferOperations
{
  using System;
  using System.IO;
  using System.Threading;
  using System.Threading.Tasks;
  using Mirilix.Studio.API.Client.Model;

  public class StudioDBSessionDocumentDownloadOperation : IDownloadOperation
  {
    public CancellationToken CancelToken { get; set; }

    private readonly Func<Task<Stream>> GetData;

    private readonly long size;

    private readonly TimeSpan Timeout;

    /// <summary>
    /// Protected so that a subclass can change the chunk size before Download runs.
    /// </summary>
    protected int BufferSize = 8192;

    public StudioDBSessionDocumentDownloadOperation(Func<Task<Stream>> GetData, CancellationToken cancellationToken, TimeSpan timeout, long size)
    {
      if (GetData == null)
      {
        throw new ArgumentNullException("GetData");
      }

      this.GetData = GetData;
      this.CancelToken = cancellationToken;
      this.Timeout = timeout;
      this.size = size;
    }

    public event EventHandler<TransferEventArgs> DownloadProgressEvent;

    public async Task<Boolean> Download(Stream outputStream)
    {
      if (CancelToken.IsCancellationRequested)
      {
        return false;
      }

      if (outputStream == null)
      {
        throw new ArgumentNullException("outputStream");
      }

      try
      {
        using (var httpContentStream = await this.GetData())
        {
          if (httpContentStream.CanTimeout)
          {
            // Caps the timeout at int.MaxValue milliseconds; a 30-second timeout becomes 30000.
            httpContentStream.ReadTimeout = (int)Math.Min(this.Timeout.TotalMilliseconds, int.MaxValue);
          }

          var buffer = new Byte[this.BufferSize];
          Int64 bytesDownloaded = 0;
          Int32 bytesRead = 0;

          do
          {
            if (CancelToken.IsCancellationRequested)
            {
              // When cancelled mid-copy, the output stream keeps the bytes already written.
              return false;
            }

            // The final read returns 0, which writes nothing but still raises one last progress
            // event carrying the total before the loop ends.
            bytesRead = httpContentStream.Read(buffer, 0, buffer.Length);
            outputStream.Write(buffer, 0, bytesRead);
            bytesDownloaded += bytesRead;

            if (this.DownloadProgressEvent != null)
            {
              this.DownloadProgressEvent(this, new TransferEventArgs(bytesRead, bytesDownloaded, this.size));
            }
          } while (bytesRead > 0);
        }

        return true;
      }
      catch (Exception)
      {
        // An exception raised after cancellation is treated as a cancelled download, and any other
        // exception is rethrown.
        if (CancelToken.IsCancellationRequested)
        {
          return false;
        }

        throw;
      }
    }
  }
}
