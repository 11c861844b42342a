using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// The data of a packet the operations send to the server outside the client protocol.
    /// </summary>
    public static class SpecialPacket
    {
        /// <summary>
        /// Keys of the batch markup event's data, the ones the server's handler reads: the
        /// session's public id, the user not to notify, the markups as JSON.
        /// </summary>
        public static class Params
        {
            public const string DocID = CCommands.KEY_SESSION_ID;
            public const string ExcludeUser = CCommands.KEY_USER_ID;
            public const string MarkupList = CCommands.KEY_MARKUP_LIST;
        }
    }
}
