namespace DradeZa.Util {
  using System;
  using System.Text;
  using System.Diagnostics;

  ///<summary>
  ///ReportTimer gives the time statistics of C# code execution.
  ///</summary>
  class ReportTimer {
    string sName;
    bool bReportActive;
    Stopwatch sw;
    int countTimer;
    /// <summary>
    /// Kept sorted longest first; slot 0 is the maximum, and empty slots are always at the end.
    /// </summary>
    ReportTimerMaxItem[] maxTimerItems;
    TimeSpan ts;

    ///<summary>
    /// Initializes a new instance of the ReportTimer class which is
    /// Time Count and Average Statistics used to track C# code execution.
    ///</summary>
    internal ReportTimer(string pName) {
      sw = new Stopwatch();
      sName = pName;
      bReportActive = false;
      countTimer = 0;
      ts = TimeSpan.Zero;
      maxTimerItems = new ReportTimerMaxItem[5];
    }

    //------------------------------------------------------------------------

    ///<summary>
    /// Begins a ReportTimer as it becomes part of a ReportSummaryItem.
    ///</summary>
    internal void Begin() {
      // Begin restarts the stopwatch, so a second Begin without an End discards the earlier start.
      bReportActive = true;
      sw.Reset();
      sw.Start();
    }

    //------------------------------------------------------------------------

    ///<summary>
    /// Ends a ReportTimer as it becomes part of a ReportSummaryItem.
    ///</summary>
    internal void End(string pData) {
      // An End without a pending Begin is ignored and is not counted.
      if (!bReportActive)
        return;
      bReportActive = false;
      sw.Stop();
      countTimer += 1;
      TimeSpan tsCurrent = sw.Elapsed;
      ts += tsCurrent;

      //Find highest timer item to replace

      int insertIndex = -1;

      //Locate insert position

      for (int i = 4; i >= 0; i--) {
        // Scan upward from the last slot and stop at the first entry at least as long. For maxima
        // {9,7,5,-,-} and 6, insertIndex ends at 2. An equal time does not outrank an older one.
        if (maxTimerItems[i] == null || maxTimerItems[i].MaxTime < tsCurrent)
          insertIndex = i;
        else
          break;
      }
      if (insertIndex != -1) {
        // Shift the lower entries down one place; the entry in slot 4 drops out.
        for (int i = 4; i > insertIndex; i--) {
          maxTimerItems[i] = maxTimerItems[i - 1];
        }
        // The document and page recorded are those current when End runs, not when Begin ran.
        maxTimerItems[insertIndex] = new ReportTimerMaxItem(tsCurrent, PDFUtil.Report.CurrentPDFDoc().FileName, PDFUtil.Report.CurrentPDFDocPageNum(), pData);
      }
    }

    //------------------------------------------------------------------------

    ///<summary>
    /// Returns a string of the Time Count and Average Statistics used to track C# code execution.
    ///</summary>
    public override string ToString() {
      StringBuilder sb = new StringBuilder();
      // Dividing by at least one gives an average of zero before any End. For example, 3 runs
      // totalling 90 ms average 30 ms.
      TimeSpan tsAverage = new TimeSpan(ts.Ticks / (countTimer <= 0 ? 1 : countTimer));
      sb.AppendFormat("{0, -20} : {1, -16},  count={2,8},  ave={3,-16},  max={4,-16}", sName, ts, countTimer, tsAverage, (maxTimerItems[0] != null ? maxTimerItems[0].MaxTime.ToString() : "0"));
      for (int n = 0; n < 5; n++) {
        if (maxTimerItems[n] != null)
          sb.AppendFormat("\r\n{0, 16} max = {1,-16}  Page {2, -4} {3} of {4}", n + 1, maxTimerItems[n].MaxTime, maxTimerItems[n].DocPage, (maxTimerItems[n].Data != null ? maxTimerItems[n].Data : ""), maxTimerItems[n].DocName);
      }
      sb.AppendFormat("\r\n", sName);
      return sb.ToString();
    }
  }

  ///<summary>
  ///ReportTimerMaxItem is used by ReportTimer to track the top five (5) times in ReportTimer.
  ///</summary>
  class ReportTimerMaxItem {
    public TimeSpan MaxTime;
    public string DocName;
    public int DocPage;
    public string Data;
    public ReportTimerMaxItem(TimeSpan pts, string pName, int pPage, string pCmd) {
      MaxTime = pts;
      DocName = pName;
      DocPage = pPage;
      Data = pCmd;
    }
  }
}
