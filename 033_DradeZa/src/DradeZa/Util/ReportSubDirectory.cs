namespace DradeZa.Util {
  using System;
  using System.Text;

  ///<summary>
  ///ReportSubDirectory gives the time statistics of C# code execution.
  ///</summary>
  class ReportSubDirectory {
    private string sSubDirectory;
    private DateTime dtStart;
    private DateTime dtEnd;
    private int indent;
    private bool bEnd;

    ///<summary>
    /// Initializes a new instance of the ReportSubDirectory class which is
    /// the most detailed timing statistics used to track C# code execution.
    ///</summary>
    public ReportSubDirectory(string pSubDirectory, int pIndent) {
      this.sSubDirectory = pSubDirectory;
      this.dtStart = DateTime.Now;
      // Each level adds four spaces to a base of one, so level 2 gives 9 spaces; any negative
      // level gets the base of one.
      if (pIndent > -1)
        this.indent = (pIndent * 4) + 1;
      else
        this.indent = 1;
      bEnd = false;
    }

    //------------------------------------------------------------------------

    ///<summary>
    /// Ends a ReportSubDirectory as it becomes part of a ReportSummaryItem.
    ///</summary>
    public bool SetEnd(string pSubDirectory) {
        // Once ended, the entry is never re-stamped, and further calls return false.
        if (bEnd)
          return false;
        // A different name leaves the entry open and returns false.
        if (sSubDirectory == pSubDirectory) {
          dtEnd = DateTime.Now;
          bEnd = true;
        }
        return bEnd;
    }

    //------------------------------------------------------------------------

    ///<summary>
    /// Returns a string of the Time Stamp Data accumulated in ReportSubDirectory.
    ///</summary>
    public override string ToString() {
      StringBuilder sb = new StringBuilder();
      sb.Append(' ', 4);
      // Until a matching SetEnd, dtEnd is still default(DateTime), so the printed span comes out
      // negative.
      sb.AppendFormat("{0, -18}", (dtEnd - dtStart).ToString());

      sb.Append(' ', indent);
      sb.Append(sSubDirectory);
      return sb.ToString();
    }
  }
}
