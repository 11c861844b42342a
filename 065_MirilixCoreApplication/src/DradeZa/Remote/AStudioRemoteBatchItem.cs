using Mirilix.Studio.Client.SDK.Annotations;
using Mirilix.Studio.Client.SDK.Sessions;

namespace DradeZa.Remote
{
    /// <summary>
    /// Holds data to be used when remotely reordering part of a session's markups
    /// </summary>
    public class AStudioRemoteBatchItem
    {
        /// <summary>
        /// Every item starts with Skip false, so it is included until a caller sets Skip.
        /// </summary>
        public AStudioRemoteBatchItem(SessionMarkupId pMarkupID, [BackendPageNumber] int pPageNumber)
        {
            MarkupID = pMarkupID;
            // Stored as given; the attribute marks the number as a backend page number.
            PageNumber = pPageNumber;
            Skip = false;
        }
        /// <summary>
        /// The ID of the reply comment.
        /// </summary>
        public SessionMarkupId MarkupID { get; private set; }
        /// <summary>
        /// The ID of the page whose comment list will be modified
        /// </summary>
        public int PageNumber { get; private set; }
        /// <summary>
        /// Should this comment be skipped when moving the list of comments
        /// </summary>
        public bool Skip { get; set; }
    }
}
