namespace DradeZa.Util {
  using System.Text;

  ///<summary>
  ///ReportValue gives the value statistics accumulated while running C# code.
  ///</summary>
  class ReportValue {
    /// <summary>
    /// Kept sorted largest first; slot 0 is the maximum, and empty slots are always at the end.
    /// </summary>
    ReportValueMaxItem[] maxValueItems;
    string sName;
    int countValue;
    double dVal;

    ///<summary>
    /// Initializes a new instance of the ReportValue class which gives
    /// the accumulated value for ReportSummaryItem while running C# code.
    ///</summary>
    internal ReportValue(string pName) {
      sName = pName;
      countValue = 0;
      dVal = 0.0;
      maxValueItems = new ReportValueMaxItem[5];
    }

    //------------------------------------------------------------------------

    ///<summary>
    /// Accumulates a value for ReportSummaryItem while running C# code.
    ///</summary>
    internal void Collect(double pVal) {
      countValue += 1;
      dVal += pVal;
      //Find highest value item to replace

      int insertIndex = -1;

      //Locate insert position

      for (int i = 4; i >= 0; i--) {
        // Empty slots and smaller values are passed over until an entry at least as large is
        // found. For maxima {10,8,-,-,-} and 8, insertIndex is 2, so the older 8 keeps its rank.
        if (maxValueItems[i] == null || maxValueItems[i].MaxValue < pVal)
          insertIndex = i;
        else
          break;
      }
      if (insertIndex != -1) {
        for (int i = 4; i > insertIndex; i--) {
          // Shift the lower entries down one place; the value in slot 4 drops out.
          maxValueItems[i] = maxValueItems[i - 1];
        }
        // The document and page are those current at the time of Collect.
        maxValueItems[insertIndex] = new ReportValueMaxItem(pVal, PDFUtil.Report.CurrentPDFDoc().FileName, PDFUtil.Report.CurrentPDFDocPageNum());
      }
    }

    //------------------------------------------------------------------------

    ///<summary>
    /// Returns a string of the Value Count and Statistics collected in ReportValue class.
    ///</summary>
    public override string ToString() {
      StringBuilder sb = new StringBuilder();
      // With nothing collected the divisor is one, so the average is zero. Values 2, 4 and 9 give
      // 5.
      double dAverage = dVal / (countValue <= 0 ? 1 : countValue);
      // N0 prints whole numbers with PDFUtil.NFI separators, so fractional values appear rounded.
      sb.AppendFormat(PDFUtil.NFI, "{0,-20} : {1,-1:N0},  count={2,8:N0},  ave={3,-16:N0},  max={4,-16:N0}", sName, dVal, countValue, dAverage, (maxValueItems[0] != null ? maxValueItems[0].MaxValue : 0.0));
      for (int n = 0; n < 5; n++) {
        if (maxValueItems[n] != null)
          sb.AppendFormat(PDFUtil.NFI, "\r\n{0, 16} max = {1,-16:N0}  Page {2, -4} of {3}", n + 1, maxValueItems[n].MaxValue, maxValueItems[n].DocPage, maxValueItems[n].DocName);
      }
      sb.AppendFormat("\r\n", sName);
      return sb.ToString();
    }
  }

  ///<summary>
  ///ReportValueMaxItem is used by ReportValue to track the top five (5) values in ReportValue.
  ///</summary>
  class ReportValueMaxItem {
    public double MaxValue;
    public string DocName;
    public int DocPage;
    public ReportValueMaxItem(double pVal, string pName, int pPage) {
      MaxValue = pVal;
      DocName = pName;
      DocPage = pPage;
    }
  }
}
