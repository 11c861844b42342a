using System.Collections.Generic;
using Mirilix.Core.Utilities;

namespace Mirilix.Studio.Client
{
    // All pending strings and their IDs must be unique
    public struct PendingState
    {
        /// <summary>
        /// A pending upload queue for one session: the item now uploading plus the items waiting
        /// behind it.
        /// </summary>
        public IStudioSession Session;
        public PendingItem ActiveUpload;
        /// <summary>
        /// Items wait here in upload order.
        /// </summary>
        public List<PendingItem> PendingItems;
    }
}
