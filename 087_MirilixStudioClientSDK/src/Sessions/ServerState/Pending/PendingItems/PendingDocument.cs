/*
 * Queues a locally cached file for upload as a session document. PendingDocumentData records where
 * the cached copy lives and its name, size, CRC and source. Upload opens the cached file and
 * hashes it, then asks the connection for an upload operation and streams the file through it. On
 * success it hands the server's document to the move callback. Until the upload runs,
 * BuildSessionDocumentDto gives a placeholder document marked "Pending", and the wrapper class
 * lets progress listeners subscribe before the real operation exists.
 */
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.IO;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.API.Model;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending.PendingItems
{
    [DataContract]
    public class PendingDocumentData : PendingItemContent
    {
        [DataMember]
        public Int32 CRC;
        [DataMember]
        public String Name;
        [DataMember]
        public String Path;
        [DataMember]
        public Int64 Size;
        [DataMember]
        public String Source;
    }

    public class PendingDocument : PendingItem
    {
        /// <summary>
        /// The owner supplies this; it is run only when DeleteCachedDocument is called.
        /// </summary>
        private readonly Action                                                 deleteCachedDocument;
        /// <summary>
        /// This may be null, and it is awaited only after a successful upload.
        /// </summary>
        private readonly Func<SessionDocumentDto, Task>                         moveCachedDocumentOnSuccess;
        /// <summary>
        /// It stays null until Upload has run past the transfer; it is not set when Deleted caused
        /// the upload to be skipped.
        /// </summary>
        public           Sessions.ServerState.TransferOperations.SessionDocumentUploadResult result;
        /// <summary>
        /// Created in the constructor so that progress handlers can be attached before Upload
        /// assigns the real operation.
        /// </summary>
        public           PendingDocumentUploadOperationWrapper                  UploadOperation;

        public PendingDocument(PendingDocumentData data, Func<SessionDocumentDto, Task> MoveCachedDocumentOnSuccess, Action deleteCachedDocument)
        {
            this.data = data;
            moveCachedDocumentOnSuccess = MoveCachedDocumentOnSuccess;
            this.deleteCachedDocument   = deleteCachedDocument;
            UploadOperation             = new PendingDocumentUploadOperationWrapper();
        }

        public override sealed PendingItemContent data
        {
            get { return base.data; }
            set
            {
                if (!(value is PendingDocumentData))
                {
                    throw new ArgumentException("PendingDocument data must be PendingDocumentData");
                }
                base.data = value;
            }
        }

        public PendingDocumentData documentData => data as PendingDocumentData;

        public String Name => documentData.Name;

        private String cachedDocPath => documentData.Path;

        public override string Message => String.Format(CoreLoc.Translated.PendingDocumentAddMessage, documentData.Name);

        /// <summary>
        /// When set before upload, Upload returns at once without opening the file or contacting
        /// the server.
        /// </summary>
        public Boolean Deleted { get; set; }

        protected override async Task Upload(IAuthenticatedStudioConnection connection, ISessionRealtimeConnection realtimeConnection, CancellationToken uploadCancellationToken)
        {
            if (Deleted)
            {
                return;
            }

            // FileShare.Read lets other readers open the cached file while it is being hashed and
            // sent.
            using (var inputStream = File.Open(cachedDocPath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // The hash is sent as eight lowercase hex digits.
                var CRC = CRC32.CalculateCRCStream(inputStream).ToString("x8");

                // Assigning the real operation moves the progress forwarding onto it before any
                // bytes are sent.
                UploadOperation
                    .RealUploadOperation = await connection.GetSessionDocumentUploadOperation(
                                                                id.SessionId,
                                                                new SessionDocumentCreateDto()
                                                                {
                                                                    CRC      = CRC,
                                                                    Size     = (Int32)inputStream.Length,
                                                                    FileName = Name,
                                                                    Source   = documentData.Source
                                                                },
                                                                uploadCancellationToken);
                result = await UploadOperation.Upload(inputStream);
            }

            // The move callback runs only when the upload reports success, and it receives the
            // server's document.
            if (result.Success && moveCachedDocumentOnSuccess != null)
            {
                await moveCachedDocumentOnSuccess(result.Data);
            }

            // A cancellation seen after the transfer is recorded as UploadError rather than
            // thrown.
            if (uploadCancellationToken.IsCancellationRequested)
            {
                UploadError = new OperationCanceledException();
            }
        }

        /// <summary>
        /// Builds the local placeholder from stored data: the item's Guid, the CRC stored at queue
        /// time rather than recomputed, and Location "Pending".
        /// </summary>
        public SessionDocumentDto BuildSessionDocumentDto()
        {
            return new SessionDocumentDto()
            {
                Name     = Name,
                Location = "Pending",
                Guid     = id.Guid,
                CRC      = new StudioCRC(documentData.CRC).AsString,
                Source   = documentData.Source,
                Size     = (Int32)documentData.Size
            };
        }

        public void DeleteCachedDocument()
        {
            deleteCachedDocument();
        }
    }

    /// <summary>
    /// Stands in for the real upload operation so that subscribers can attach to
    /// UploadProgressEvent before the connection has produced the operation.
    /// </summary>
    public class PendingDocumentUploadOperationWrapper : Sessions.ServerState.TransferOperations.ISessionDocumentUploadOperation
    {
        private Sessions.ServerState.TransferOperations.ISessionDocumentUploadOperation _realUploadOperation;
        public Sessions.ServerState.TransferOperations.ISessionDocumentUploadOperation  RealUploadOperation
        {
            get { return _realUploadOperation; }
            set
            {
                // Unhooks the previous operation so that replacing it does not report progress
                // twice.
                if (_realUploadOperation != null)
                {
                    _realUploadOperation.UploadProgressEvent -= ForwardProgressEvent;
                }

                value.UploadProgressEvent += ForwardProgressEvent;
                _realUploadOperation      =  value;
            }
        }

        public event EventHandler<API.Client.Model.TransferEventArgs> UploadProgressEvent;

        public Task<Sessions.ServerState.TransferOperations.SessionDocumentUploadResult> Upload(Stream inputStream)
        {
            if (_realUploadOperation != null)
            {
                return _realUploadOperation.Upload(inputStream);
            }

            // Upload has nothing to delegate to until RealUploadOperation has been assigned.
            throw new Exception("real upload operation was never set");
        }

        private void ForwardProgressEvent(Object sender, API.Client.Model.TransferEventArgs args)
        {
            if (UploadProgressEvent != null)
            {
                // Passes the original sender through, so listeners see the real operation as the
                // source.
                UploadProgressEvent(sender, args);
            }
        }
    }
}
