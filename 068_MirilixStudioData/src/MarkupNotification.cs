using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Only MarkupID and NotifyType apply to every notification. The other fields matter only for
    /// the notify types named beside them, and keep default values otherwise.
    /// </summary>
    public struct MarkupNotification
    {
        public int MarkupID;
        public CCommands.MarkupNotifyTypeEnum NotifyType;
        public int userID; // Optional -- only required for NOTIFY_CHAT
        public int documentID; // Optional -- only required for NOTIFY_CHAT
        public int pageNumber; // Optional -- only required for NOTIFY_CHAT
        public int Size; // Optional -- only required for NOTIFY_MARKUP_RESOURCE_DELETE_FINISHED_SUCCESS, NOTIFY_MARKUP_RESOURCE_POST_FINISHED_SUCCESS && NOTIFY_MARKUP_RESOURCE_POST_ACCEPTED_RETRY
        public string Crc; // Optional -- only required for NOTIFY_MARKUP_RESOURCE_DELETE_FINISHED_SUCCESS, NOTIFY_MARKUP_RESOURCE_POST_FINISHED_SUCCESS && NOTIFY_MARKUP_RESOURCE_POST_ACCEPTED_RETRY
        public string Type; // Optional -- only required for NOTIFY_MARKUP_RESOURCE_DELETE_FINISHED_SUCCESS, NOTIFY_MARKUP_RESOURCE_POST_FINISHED_SUCCESS && NOTIFY_MARKUP_RESOURCE_POST_ACCEPTED_RETRY
        public int ResourceCount; // Optional -- only required for NOTIFY_MARKUP_RESOURCE_DELETE_FINISHED_SUCCESS
        public double SortKey; // Optional -- only required for NOTIFY_CHAT
    }
}
