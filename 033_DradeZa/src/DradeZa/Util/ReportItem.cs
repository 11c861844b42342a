namespace DradeZa.Util {
  using System;
  using System.Collections.Generic;
  using System.Text;

  ///<summary>
  ///ReportItem groups similar items reported to PDFUtil.Report.Err1.
  ///</summary>
  class ReportItem {

    //------------------------------------------------------------------------

    int iCount;
    Dictionary<string, int> Msgs;

    ///<summary>
    /// Initializes a new instance of the ReportItem class which is
    /// a group of similar items reported to PDFUtil.Report.Err1.
    ///</summary>
    public ReportItem(string pMsg) {
      Msgs = new Dictionary<string, int>();
      // Dictionary keys cannot be null, so a null message is counted under a placeholder; Add uses
      // the same placeholder, so all null reports share one entry.
      if (pMsg == null)
        pMsg = "<null>";
      Msgs.Add(pMsg, 1);
      iCount = 1;
    }

    //------------------------------------------------------------------------

    ///<summary>
    /// Adds the specified message to an existing ReportItem.
    ///</summary>
    public void Add(string pMsg) {
      if (pMsg == null)
        pMsg = "<null>";
      if (Msgs.ContainsKey(pMsg)) {
        int i = Msgs[pMsg];
        i++;
        Msgs[pMsg] = i;
      }
      else
        Msgs.Add(pMsg, 1);
      // iCount counts every report, so it always equals the sum of the per-message counts in Msgs.
      iCount++;
    }

    //------------------------------------------------------------------------

    ///<summary>
    /// Returns a string of the ReportItem.
    ///</summary>
    public string ToString(string pCategory) {
      StringBuilder sb = new StringBuilder();
      sb.AppendFormat("{0,-5},{1}\r\n", iCount, pCategory);
      foreach (string sMsg in Msgs.Keys) {
        if (sMsg == null) {
          sb.AppendFormat("{0,8} {1}\r\n", -1, "NULL-Invalid Message");
        }
        else {
          int n = Msgs[sMsg];
          // Continuation lines of a multi-line message are indented so they stay clear of the
          // count column.
          sb.AppendFormat("{0,8}  {1}\r\n", n, sMsg.Replace("\r\n", "\r\n           "));
        }
      }
      return sb.ToString();
    }
  }
}
