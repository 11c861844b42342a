/*
 * Streams a prepared upload body into a request stream in 8192-byte chunks, then fetches the
 * server's reply. Three delegates supply the body for a given file stream, the request stream and
 * the response. The input delegate runs before the upload delegate. This matters when, as with
 * SessionDocumentUploadState, building the body is what creates the request. Progress is reported
 * for each chunk against the body's length, and the outcome comes back as a
 * SessionDocumentUploadResult.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.API.Model;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.TransferOperations
{
  /// <summary>
  /// A default value has Success false and Data null, the same as a cancelled upload.
  /// </summary>
  public struct SessionDocumentUploadResult
  {
    public SessionDocumentUploadResult(bool success)
        : this(success, null)
    {}

    public SessionDocumentUploadResult(bool success, SessionDocumentDto data)
    {
      Success = success;
      Data = data;
    }

    public bool Success { get; private set; }
    public SessionDocumentDto Data { get; private set; }
  }

  public class StudioDbSessionDocumentUploadOperation : ISessionDocumentUploadOperation
  {
    private readonly Func<Stream, Task<Stream>> _getInputStreamFunc;

    private readonly Func<Task<SessionDocumentDto>> _getResponseFunc;

    private readonly Func<Task<Stream>> _getUploadStreamFunc;

    private CancellationToken _cancelToken;

    public StudioDbSessionDocumentUploadOperation(
      Func<Task<Stream>> getUploadStream,
      Func<Stream, Task<Stream>> getInputStream,
      Func<Task<SessionDocumentDto>> getResponse,
      CancellationToken cancelToken)
    {
      _getUploadStreamFunc = getUploadStream;
      _getInputStreamFunc = getInputStream;
      _getResponseFunc = getResponse;
      _cancelToken = cancelToken;
    }

    public event EventHandler<TransferEventArgs> UploadProgressEvent;

    public async Task<SessionDocumentUploadResult> Upload(Stream inputStream)
    {
      using (var httpContentStream = await _getInputStreamFunc(inputStream))
      using (var uploadStream = await _getUploadStreamFunc())
      {
        const int bufferSize = 8192;
        var buffer = new byte[bufferSize];
        long bytesUploaded = 0;
        int bytesRead;

        while ((bytesRead = httpContentStream.Read(buffer, 0, buffer.Length)) > 0)
        {
          // Checked after each read, so a cancelled upload never asks for the response and returns
          // no data.
          if (_cancelToken.IsCancellationRequested) return new SessionDocumentUploadResult(false);

          uploadStream.Write(buffer, 0, bytesRead);
          // Flushed for each chunk so that every reported chunk has already been pushed to the
          // request stream.
          uploadStream.Flush();
          bytesUploaded += bytesRead;

          if (this.UploadProgressEvent != null)
          {
            this.UploadProgressEvent(
              this,
              new TransferEventArgs(bytesRead, bytesUploaded, httpContentStream.Length));
          }
        }
      }

      // Both streams are disposed before this point, which closes the request body. An empty body
      // skips the loop and still reaches here.
      var response = await _getResponseFunc();
      return new SessionDocumentUploadResult(true, response);
    }
  }
}
