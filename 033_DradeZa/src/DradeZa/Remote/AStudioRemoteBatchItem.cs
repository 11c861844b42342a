namespace DradeZa.Remote
{
  /// <summary>
  /// This class simply holds a batch (markup) ID and a page number together.  It is meant to be 
  /// inherited by others in order to hold its final values plus whatever is required for
  /// the inheriting object.
  /// </summary>
  public class AStudioRemoteBatchItem
  {

    /*
     * PUBLIC PROPERTIES
     */

    /// <summary>
    /// This is the markup ID that corresponds to the database
    /// </summary>
    public int MarkupID
    {
      get { return m_iMarkupID; }
      private set { m_iMarkupID = value; }
    }

    /// <summary>
    /// This is the page number that the markup is on
    /// </summary>
    public int PageNumber
    {
      get { return m_iPageNumber; }
      private set { m_iPageNumber = value; }
    }

    /// <summary>
    /// This is the Skip flag.  If this is set to true it indicates that this batch item should not be processed.
    /// This is used to disable certain items, if the developer wishes, without having to remove this batch markup from
    /// the batch.
    /// </summary>
    public bool Skip
    {
      get { return m_bSkip; }
      set { m_bSkip = value; }
    }

    /*
     * PUBLIC METHODS
     */
    public AStudioRemoteBatchItem(int pMarkupID, int pPageNumber)
    {
      this.MarkupID = pMarkupID;
      this.PageNumber = pPageNumber;
      this.Skip = false;
    }

    /*
     * PRIVATE PROPRETIES
     */
    private int m_iMarkupID;
    private int m_iPageNumber;
    private bool m_bSkip;

  }
}
