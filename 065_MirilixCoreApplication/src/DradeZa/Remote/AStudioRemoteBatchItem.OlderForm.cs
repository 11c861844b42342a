/*
 * Pairs a session markup id with a page number, both read-only to outside code.
 */
using Mirilix.Studio.Client.SDK.Sessions;

namespace DradeZa.Remote
{
    public class AStudioRemoteBatchItem
    {
        public AStudioRemoteBatchItem(SessionMarkupId pMarkupID, int pPageNumber)
        {
            MarkupID = pMarkupID;
            PageNumber = pPageNumber;
            Skip = false;
        }

        public SessionMarkupId MarkupID { get; private set; }
        public int PageNumber { get; private set; }

        /// <summary>
        /// Starts false; unlike the other properties, any caller may change it later.
        /// </summary>
        public bool Skip { get; set; }
    }
}
