/*
 * Builds three daily bar charts (sessions created, sessions with activity and markups created) for
 * the date range typed into txtFrom and txtTo, and writes the same numbers to a per-user CSV file
 * in the temp folder. GenerateCharts runs on first load with a 14-day default range and again on
 * each Apply click. It needs a User in session, parses and orders the range, counts each local day
 * through SessionReportBuilder, fills the charts and then calls DumpReport. The three value lists
 * and the date list are filled in step, one entry per day, and DumpReport indexes them together.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;
using System.IO;
using System.Drawing.Printing;

public partial class Controls_reporting : System.Web.UI.UserControl
{
  /// <summary>
  /// Suffix of the CSV name; DumpReport prefixes it with the user token, giving one file per token.
  /// </summary>
  protected string m_sReportFileName = "report.csv";

  protected void Page_Load(object sender, EventArgs e)
  {
    lblReportTitle.Text = GlobalSettings.PortalSettings.TimeZoneId;

    if ( IsPostBack == false )
    {
      // The default range spans 15 calendar days inclusive, from 14 days ago through today.
      txtFrom.Text = DateTime.Now.AddDays(-14).ToShortDateString();
      txtTo.Text = DateTime.Now.ToShortDateString();
      GenerateCharts();
    }
  }

  protected void btnApply_Click(object sender, EventArgs e)
  {
    GenerateCharts();
  }

  public void GenerateCharts()
  {
    User user = (User)Session["User"];
    // Without a session user the request goes to the timeout page and ends before any counts are
    // taken.
    if ( user == null )
    {
      Response.Redirect( "Admin/Timeout.aspx", true );
      return;
    }

    List<double> valuesCreated = new List<double>();
    List<DateTime> dates = new List<DateTime>();
    List<double> valuesActivity = new List<double>();
    List<double> valuesMarkup = new List<double>();

    DateTime defaultDateFrom = DateTime.Today.AddDays(-7);
    DateTime defaultDateTo = DateTime.Today;
    TimeSpan localOffset = TimeSpan.FromHours(GlobalSettings.PortalSettings.LocalTimeOffset);
    DateTimeOffset dateFrom = new DateTimeOffset(DateTime.Today.AddDays(-7)).ToOffset(localOffset);
    DateTimeOffset dateTo = new DateTimeOffset(DateTime.Today).ToOffset(localOffset);

    // Unparseable input is ignored, and the seven-day default set above is kept for that end of
    // the range.
    try
    {
      defaultDateFrom = Convert.ToDateTime(txtFrom.Text);
    }
    catch {}

    try
    {
      defaultDateTo = Convert.ToDateTime(txtTo.Text);
    }
    catch { }
    
    // A reversed range is swapped rather than rejected, so 10/05 to 10/01 charts 10/01 through
    // 10/05.
    if (defaultDateTo < defaultDateFrom)
    {
      DateTime tempDate = defaultDateTo;
      defaultDateTo = defaultDateFrom;
      defaultDateFrom = tempDate;
    }
    
    dateFrom = new DateTimeOffset(defaultDateFrom).ToOffset(localOffset);
    // Reads the typed date as wall-clock time in the portal offset and then keeps only its date
    // part, so the range is counted in portal days.
    dateFrom = new DateTimeOffset(DateTime.SpecifyKind(defaultDateFrom, DateTimeKind.Unspecified), localOffset);
    defaultDateFrom = dateFrom.DateTime.Date;

    dateTo = new DateTimeOffset(defaultDateTo).ToOffset(localOffset);
    dateTo = new DateTimeOffset(DateTime.SpecifyKind(defaultDateTo, DateTimeKind.Unspecified), localOffset);
    defaultDateTo = dateTo.DateTime.Date;

    // Inclusive day count: from the 1st to the 3rd gives 2, and the loop below runs for i = 0, 1,
    // 2, which is three days.
    int dayCount = defaultDateTo.Subtract(defaultDateFrom).Days;

    DateTime dateFromOriginal = defaultDateFrom;

    SessionReportBuilder srb = new SessionReportBuilder();
    for (int i = 0; i <= dayCount; i++)
    {
      defaultDateFrom = dateFromOriginal.AddDays(i);
      // Each bucket runs from one local midnight to the next; the label added to dates is the
      // local day, not the UTC start.
      defaultDateTo = dateFromOriginal.AddDays(i + 1);
      dates.Add(defaultDateFrom);

      // Converts the local midnight bounds to UTC, keeping the time of day; for example, local
      // midnight at +2 h becomes 22:00 of the previous UTC day.
      dateFrom = new DateTimeOffset(defaultDateFrom, localOffset);
      defaultDateFrom = dateFrom.UtcDateTime;
      
      dateTo = new DateTimeOffset(defaultDateTo, localOffset);
      defaultDateTo = dateTo.UtcDateTime;
      
      // Each count is a separate SessionReportBuilder call per day, so a range of n days makes 3n
      // calls.
      int sessionCount = srb.GetSessionCount(defaultDateFrom, defaultDateTo);
      valuesCreated.Add(sessionCount);
      sessionCount = srb.GetSessionWithActivityCount(defaultDateFrom, defaultDateTo);
      valuesActivity.Add( sessionCount );
      int markupCount = srb.GetMarkupCount(defaultDateFrom, defaultDateTo);
      valuesMarkup.Add(markupCount);
    }

    sessionsCreatedBarChartX.Values = valuesCreated;
    sessionsCreatedBarChartX.Dates = dates;
    sessionsActiveBarChartX.Values = valuesActivity;
    sessionsActiveBarChartX.Dates = dates;
    markupsCreatedBarChartX.Values = valuesMarkup;
    markupsCreatedBarChartX.Dates = dates;

    // The CSV is rewritten every time the charts are generated, including on first load.
    DumpReport(user, valuesCreated, valuesActivity, valuesMarkup, dates);
  }

  protected double SUMValues(List<double> values)
  {
    // Null returns 0, and so does an empty list.
    if (values == null)
      return 0;

    double sum = 0;
    foreach (double value in values)
    {
      double temp = value;
      sum += temp;
    }

    return sum;
  }

  protected void DumpReport(User user, List<double> valuesCreated, List<double> valuesActivity, List<double> valuesMarkup,List<DateTime> dates)
  {
    string reportPath = Path.GetTempPath();
    // Path.GetTempPath ends in a directory separator, so plain concatenation forms the full path.
    string reportname = user.Token + "_" + m_sReportFileName;
    string fullpath = reportPath + reportname;

    // StreamWriter with only a path overwrites any existing file of that name, so each run
    // replaces the user's previous report.
    using ( StreamWriter reportDump = new StreamWriter(fullpath) )
    {
      // The heading echoes the text boxes as typed, not the parsed and possibly swapped range.
      reportDump.WriteLine("Report: " + txtFrom.Text + " - " + txtTo.Text);
      reportDump.WriteLine();
      reportDump.WriteLine();

      int count = dates.Count;

      // Each section is a title row with the section total in the second column, followed by one
      // date,value row per day.
      reportDump.WriteLine("Sessions created:," + SUMValues(valuesCreated));
      for (int i = 0; i < count; i++)
      {
        reportDump.WriteLine(dates[i].ToShortDateString() + "," + valuesCreated[i]);
      }
      reportDump.WriteLine();

      reportDump.WriteLine("Sessions with activity:," + SUMValues(valuesActivity));
      for (int i = 0; i < count; i++)
      {
        reportDump.WriteLine(dates[i].ToShortDateString() + "," + valuesActivity[i]);
      }
      reportDump.WriteLine();

      reportDump.WriteLine("Markups created:," + SUMValues(valuesMarkup));
      for (int i = 0; i < count; i++)
      {
        reportDump.WriteLine(dates[i].ToShortDateString() + "," + valuesMarkup[i]);
      }
    }
  }
}
