/*
 * Uploads a document using three injected delegates. The first transforms the caller's stream, the
 * second supplies the upload stream, and the third reads the server's reply. The transformed
 * stream is copied into the upload stream through a ProgressStream that raises
 * UploadProgressEvent. The reply is read only after the upload stream is disposed. Cancellation is
 * checked before the copy, where it marks the result Cancelled, and again after it, where it skips
 * reading the reply.
 */
using Mirilix.Studio.API.Model;
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.TransferOperations
{
    public class StudioDBSessionDocumentUploadOperation : ISessionDocumentUploadOperation
    {
        private readonly Func<Task<Stream>> GetUploadStreamFunc;
        private readonly Func<Stream, Task<Stream>> GetInputStreamFunc;
        private readonly Func<Task<SessionDocumentDto>> GetResponseFunc;
        private CancellationToken CancelToken;

        public StudioDBSessionDocumentUploadOperation(Func<Task<Stream>> GetUploadStream, Func<Stream, Task<Stream>> GetInputStream, Func<Task<SessionDocumentDto>> GetResponse, CancellationToken cancelToken)
        {
            GetUploadStreamFunc = GetUploadStream;
            GetInputStreamFunc = GetInputStream;
            GetResponseFunc = GetResponse;
            CancelToken = cancelToken;
        }

        public async Task<SessionDocumentUploadResult> Upload(Stream inputStream)
        {
            var newInputStream = await GetInputStreamFunc(inputStream);
            var uploadStream = await GetUploadStreamFunc();

            var result = new SessionDocumentUploadResult();
            SessionDocumentDto response = null;

            if (CancelToken.IsCancellationRequested)
            {
                result.Cancelled = true;
                // The upload stream is released without anything written to it.
                uploadStream.Dispose();
            }
            else
            {
                using (var progressStream = new ProgressStream(newInputStream))
                {
                    // Each reported count b adds to a running total, and the event pairs that
                    // total with the stream length. For example, chunks of 4096 and 1000 bytes
                    // from a 5096-byte stream give 4096/5096 and then 5096/5096.
                    progressStream.BytesTransferred = (b) =>
                    {
                        result.BytesTransferred += b;

                        // bubble up the event to any interested callers
                        if (UploadProgressEvent != null)
                        {
                            API.Model.TransferEventArgs eventArgs = new API.Model.TransferEventArgs { 
                                BytesTransferred = result.BytesTransferred, 
                                TotalBytes = newInputStream.Length 
                            };

                            UploadProgressEvent(this, eventArgs);
                        }
                    };

                    // The buffer size is set to the whole stream length, so the copy can move the
                    // data in one read.
                    await progressStream.CopyToAsync(uploadStream, (int)progressStream.Length, CancelToken);
                    uploadStream.Dispose();

                    // note: we are trying to avoid reading the response before our upload is done here because of what we found in some
                    // limited testing.  it looked like it was not reliably reporting the number of bytes that had streamed up
                    // before returning the response
                    if (!CancelToken.IsCancellationRequested)
                    {
                        response = await GetResponseFunc();
                        result.Project = response.DocBytes;
                        result.Filename = response.Document.DocumentFileLib.DocName;
                    }
                }
            }

            return result;
        }

        public event EventHandler<API.Model.TransferEventArgs> UploadProgressEvent;
    }
}
