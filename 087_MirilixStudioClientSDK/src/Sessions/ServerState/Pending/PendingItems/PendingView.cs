/*
 * Holds a queued 3D view for a session document. PendingViewDto copies a view's fields, resets ID
 * to -1 and attaches the pending guid. PendingViewData is the serializable content that stores the
 * view dto together with its session document id.
 */
using Mirilix.Studio.API.Model;
using System;
using System.Runtime.Serialization;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending.PendingItems
{
    public class PendingViewDto : ThreeDViewDto
    {
        public Guid guid;

        public PendingViewDto(ThreeDViewDto other, Guid guid)
        {
            this.AnnotationXRef = other.AnnotationXRef;
            this.DocumentID = other.DocumentID;
            this.ID = -1;
            this.Name = other.Name;
            this.PageIndex = other.PageIndex;
            this.Size = other.Size;

            this.guid = guid;
        }
    }

    [DataContract]
    public class PendingViewData : PendingItemContent
    {
        [DataMember]
        public ThreeDViewDto Dto;
        [DataMember]
        public StudioSessionDocumentId SessionDocumentId;
    }
}
