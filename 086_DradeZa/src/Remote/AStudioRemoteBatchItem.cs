/*
 * Pairs a markup ID with a page number for remote batch work and adds a Skip flag that starts
 * false.
 */
namespace DradeZa.Remote
{
    public class AStudioRemoteBatchItem
    {
        public AStudioRemoteBatchItem(int pMarkupID, int pPageNumber)
        {
            MarkupID = pMarkupID;
            PageNumber = pPageNumber;
            Skip = false;
        }
        public int MarkupID { get; private set; }
        public int PageNumber { get; private set; }
        public bool Skip { get; set; }
    }
}
