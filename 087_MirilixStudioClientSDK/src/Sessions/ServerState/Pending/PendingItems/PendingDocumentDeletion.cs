/*
 * Queues the deletion of a session document that already exists on the server. The constructor
 * accepts only a real server id, and an optional check can cancel the deletion at upload time.
 * Upload reports its outcome in Result instead of throwing.
 */
using Mirilix.Core.Localization;
using Mirilix.Studio.API.Model;
using System;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending.PendingItems
{
    [DataContract]
    public class PendingDocumentDeletionData : PendingItemContent
    {
        [DataMember]
        public StudioSessionDocumentId documentId;
        [DataMember]
        public DateTime CreationTime;
        [DataMember]
        public Int64 ContentHash;
    }

    public class PendingDocumentDeletion : PendingItem
    {
        private readonly Action          refreshFunc;
        public           Boolean         Result;
        /// <summary>
        /// When this is null, the deletion always proceeds. When it is present and returns false,
        /// the delete call is skipped.
        /// </summary>
        private readonly Func<Task<bool>> _validateShouldDeleteFunc;

        /// <summary>
        /// The constructor rejects null data, a null id, a pending id and an id whose value is 0,
        /// since none of these can be deleted on the server.
        /// </summary>
        public PendingDocumentDeletion(PendingDocumentDeletionData data, Action sendRefresh, Func<Task<bool>> validateShouldDelete = null)
        {
            if (data == null)
            {
                throw new ArgumentNullException($"{nameof(data)}");
            }

            if (data.documentId == null)
            {
                throw new ArgumentNullException("data.documentId");
            }

            if (data.documentId.IsPending)
            {
                throw new ArgumentException("Cannot construct a document deletion for a pending document");
            }

            if (data.documentId.value == 0)
            {
                throw new ArgumentException("Cannot construct a document deletion for a document with id 0");
            }

            this.data       = data;
            refreshFunc     = sendRefresh;
            _validateShouldDeleteFunc = validateShouldDelete;
        }

        public override sealed PendingItemContent data
        {
            get { return base.data; }
            set
            {
                if (!(value is PendingDocumentDeletionData))
                {
                    throw new ArgumentException("PendingDocument data must be PendingDocumentData");
                }

                base.data = value;
            }
        }

        public PendingDocumentDeletionData documentDeletionData => data as PendingDocumentDeletionData;

        public override string Message => String.Format(CoreLoc.Translated.PendingDocumentDeletionMessage, documentDeletionData.documentId.name);

        /// <summary>
        /// Result is true only when the delete and the refresh both complete. If refreshFunc throws
        /// after the delete succeeds, the catch still sets Result to false. No exception escapes to
        /// the caller.
        /// </summary>
        protected override async Task Upload(IAuthenticatedStudioConnection connection, ISessionRealtimeConnection realtimeConnection, CancellationToken uploadCancellationToken)
        {
            try
            {
                if (_validateShouldDeleteFunc != null)
                {
                    if (!await _validateShouldDeleteFunc())
                    {
                        Result = false;
                        return;
                    }
                }

                await connection.DeleteDocument(documentDeletionData.documentId);
                // The refresh is triggered only after the server has accepted the delete.
                refreshFunc();
            }
            catch (Exception e)
            {
                connection.Logger.ErrorException(
                    $"PendingDocumentDeletion: Error trying to delete document with id {documentDeletionData.documentId.value} and name {documentDeletionData.documentId.name}",
                    e);
                Result = false;
                return;
            }

            Result = true;
        }
    }
}
