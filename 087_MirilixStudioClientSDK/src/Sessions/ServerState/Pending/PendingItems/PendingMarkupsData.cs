/*
 * Serializable content for a group of markups on one session document, with their shared chat
 * text, icon type, page position and 3D position.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending.PendingItems
{
    [DataContract]
    public class PendingMarkupsData : PendingItemContent
    {
        [DataMember]
        public String                                                 ChatMessage;
        [DataMember]
        public String                                                 IconType;
        /// <summary>
        /// Markups are keyed by their session markup id, so each id can appear at most once in a
        /// group.
        /// </summary>
        [DataMember]
        public Dictionary<SessionMarkupId, PendingMarkupDto>          Markups;
        [DataMember]
        public String                                                 PagePosition;
        [DataMember]
        public StudioSessionDocumentId                                SessionDocumentId;
        [DataMember]
        public String                                                 ThreeDPosition;
    }
}
