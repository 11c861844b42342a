/*
 * Serializable content for a queued markup popup change: the new popup text, its page index,
 * target markup id and modification time.
 */
using System;
using System.Runtime.Serialization;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending.PendingItems
{
    [DataContract]
    public class PendingPopupData : PendingItemContent
    {
        [DataMember]
        public DateTime ModifyTime;
        [DataMember]
        public string popup;
        [DataMember]
        public int pageIndex;
        [DataMember]
        public SessionMarkupId markupId;
    }
}
