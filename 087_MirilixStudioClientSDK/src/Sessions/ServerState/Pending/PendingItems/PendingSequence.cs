/*
 * Queues the upload of a sequence for a session document. The queued data holds the sequence dto
 * and its document id. Once the document id is no longer pending, Upload posts the dto, records
 * the returned server id, writes the sequence into the local cache through the injected callback
 * and notifies realtime listeners. PendingSequenceDto presents a sequence that has not been
 * uploaded yet with the queue item's pending guid in place of a server id.
 */
using Mirilix.Studio.API.Client.Model.SessionSequences;
using System;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using static Mirilix.Studio.Client.SDK.AuthenticatedStudioConnection;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending.PendingItems

{
    public class PendingSequenceDto : SequenceDto
    {
        public Guid guid;

        /// <summary>
        /// Only Data and UserID are copied, and SequenceID is forced to -1, so the copy carries no
        /// server id and the guid identifies it instead.
        /// </summary>
        public PendingSequenceDto(SequenceDto other, Guid guid)
        {
            this.Data = other.Data;
            this.SequenceID = -1;
            this.UserID = other.UserID;

            this.guid = guid;
        }
    }

    [DataContract]
    public class PendingSequenceData : PendingItemContent
    {
        [DataMember]
        public SequenceDto Dto;
        [DataMember]
        public StudioSessionDocumentId SessionDocumentId;
        [DataMember]
        public DateTime? ModifyTime;
    }

    public class PendingSequence : PendingItem, IPendingItemWithModifyTime
    {
        private readonly Action<SessionSequenceId, SequenceDto> _updateCache;

        public PendingSequence(PendingSequenceData data, Action<SessionSequenceId, SequenceDto> UpdateCache)
        {
            this.data = data;
            _updateCache = UpdateCache;
        }

        public override PendingItemContent data
        {
            get => base.data;
            set
            {
                if (!(value is PendingSequenceData)) throw new ArgumentException("PendingSequence data must be PendingSequenceData");
                base.data = value;
            }
        }
        public PendingSequenceData sequenceData => data as PendingSequenceData;
        public SessionSequenceId sequenceId
        {
            get
            {
                // A SequenceID of 0 is treated as unset and mapped to -1, so 0 becomes -1 while 7
                // stays 7. The id is rebuilt on every read and tagged with this item's guid.
                var result = new SessionSequenceId(sequenceData.SessionDocumentId, sequenceData.Dto.SequenceID != 0 ? sequenceData.Dto.SequenceID : -1, sequenceData.Dto.UserID);
                result.SetPending(id.Guid);
                return result;
            }
        }
        public override bool Ready => !sequenceData.SessionDocumentId.IsPending;
        public override string Message => Core.Localization.CoreLoc.Translated.PendingSequenceMessage;

        protected override async Task Upload(IAuthenticatedStudioConnection connection, ISessionRealtimeConnection realtimeConnection, CancellationToken uploadCancellationToken)
        {
            var response = await connection.UploadSequence(sequenceData.SessionDocumentId, sequenceData.Dto);

            // The server id is recorded for the pending guid, and the cache update below uses it.
            sequenceId.SetNonPending(response.SequenceID);

            // Update sequence local cache
            _updateCache(new SessionSequenceId(sequenceData.SessionDocumentId, response.SequenceID, sequenceData.Dto.UserID), sequenceData.Dto);

            // notify realtime connection
            await realtimeConnection.NotifySequences(sequenceData.SessionDocumentId);
        }

        /// <summary>
        /// Wraps the stored dto so callers see it with the pending guid and a SequenceID of -1.
        /// </summary>
        public SequenceDto GetDto() => new PendingSequenceDto(sequenceData.Dto, sequenceId.PendingUploadGuid);

        /// <summary>
        /// Items with no recorded modify time report DateTime.MinValue, the earliest possible
        /// value.
        /// </summary>
        public DateTime ModifyTime => sequenceData.ModifyTime ?? DateTime.MinValue;
    }
}
