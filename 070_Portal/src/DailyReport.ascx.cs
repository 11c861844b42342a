/*
 * Builds today's activity report for the portal's configured time zone: totals for logged users
 * and active sessions, plus hourly counts of sessions created, sessions with activity, markups and
 * chat entries. The day comes from the server clock shifted by PortalSettings.LocalTimeOffset.
 * Each local hour is turned into a UTC range for the SessionReportBuilder queries, and the four
 * hourly series feed four bar charts. The same series are also written to a CSV file in the temp
 * folder, named per user token and rewritten on every load.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Mirilix.Studio.Data.EntityModel;
using System.Data.Entity;
using Mirilix.Studio.WebControls;
using System.Collections.Generic;


public partial class Controls_dailyreport : System.Web.UI.UserControl
{
    /// <summary>
    /// Suffix of the temp CSV file name; the session user's token is put in front of it, so each
    /// user token gets its own file.
    /// </summary>
    protected String m_sDailyReportFileName = "dailyreport.csv";

    #region Event handlers

    protected void Page_Load(object sender, EventArgs e)
    {
        User user = (User)Session["User"];

        // Server local time becomes an offset value and is then shifted to the portal offset, so
        // the report date is the portal's local date rather than the server's.
        DateTimeOffset serverDate = DateTimeOffset.Now.LocalDateTime;
        DateTimeOffset clientDate = serverDate.ToOffset(TimeSpan.FromHours(Mirilix.Studio.Data.GlobalSettings.PortalSettings.LocalTimeOffset));
        DateTime currentDate = clientDate.DateTime.Date;

        lblReportTitle.Text = currentDate.ToLongDateString() + " " + Mirilix.Studio.Data.GlobalSettings.PortalSettings.TimeZoneId;
        
        Mirilix.Studio.Data.SessionReportBuilder reportBuilder = new Mirilix.Studio.Data.SessionReportBuilder();

        Int32 userCount = reportBuilder.GetLoggedUserCount();
        Int32 activeSessionCount = reportBuilder.GetActiveSessionCount();

        lblActiveSessions.Text = activeSessionCount.ToString();
        lblLoggedUsers.Text = userCount.ToString();

        List<double> sessionCounts = new List<double>();
        List<double> sessionsActiveCounts = new List<double>();
        List<double> markupCounts = new List<double>();
        List<double> chatCounts = new List<double>();

        List<string> valueTexts = new List<string>();

        // Builds twenty-four one-hour buckets. The labels use local times, so the first reads "12
        // AM-1 AM" and the last reads "11 PM-12 AM".
        for (int i = 0; i < 24; i++)
        {
            DateTime startDate = currentDate.AddHours(i);
            DateTime endDate = currentDate.AddHours(i + 1);
            valueTexts.Add(startDate.ToString("h tt") + "-" + endDate.ToString("h tt"));
            // Shift the hour boundaries to UTC before querying.
            DateTimeOffset from = new DateTimeOffset(currentDate.Date.AddHours(i), TimeSpan.FromHours(Mirilix.Studio.Data.GlobalSettings.PortalSettings.LocalTimeOffset));
            // Example: with an offset of -5, bucket 3 covers 3 AM to 4 AM local time, which
            // becomes 08:00 to 09:00 UTC for the queries.
            startDate = from.UtcDateTime;
            DateTimeOffset to = new DateTimeOffset(currentDate.Date.AddHours(i + 1), TimeSpan.FromHours(Mirilix.Studio.Data.GlobalSettings.PortalSettings.LocalTimeOffset));
            endDate = to.UtcDateTime;

            Int32 iSessionCount = reportBuilder.GetSessionCount(startDate, endDate);
            sessionCounts.Add(iSessionCount);

            iSessionCount = reportBuilder.GetSessionWithActivityCount(startDate, endDate);
            sessionsActiveCounts.Add(iSessionCount);

            Int32 iMarkupCount = reportBuilder.GetMarkupCount(startDate, endDate);
            markupCounts.Add(iMarkupCount);

            int chatItemCount = reportBuilder.GetChatCount(startDate, endDate);
            chatCounts.Add(chatItemCount);
        }
        // All four charts share one label list, with one label for each hourly value.
        sessionsBarChartX.Values = sessionCounts;
        sessionsBarChartX.ValuesText = valueTexts;

        sessionsActiveBarChartX.Values = sessionsActiveCounts;
        sessionsActiveBarChartX.ValuesText = valueTexts;

        markupsCreatedBarChartX.Values = markupCounts;
        markupsCreatedBarChartX.ValuesText = valueTexts;

        chatItemsBarChartX.Values = chatCounts;
        chatItemsBarChartX.ValuesText = valueTexts;

        String sTemp = Path.GetTempPath();
        string sTempFileName = user.Token + "_" + m_sDailyReportFileName;
        string sTempPathFileName = sTemp + sTempFileName;
        // Opening a StreamWriter on a path overwrites any existing file, so each page load leaves
        // only the latest report for that token.
        using (StreamWriter sw = new StreamWriter(sTempPathFileName))
        {
            sw.WriteLine("Daily report: " + lblReportTitle.Text);
            sw.WriteLine();
            sw.WriteLine();
            Int32 iCount = valueTexts.Count;

            // Each section starts with a label line that carries the day total, followed by one
            // "hour range,count" line per bucket; blank lines separate the sections.
            sw.WriteLine("Sessions created:," + SUMValues(sessionCounts));
            for (Int32 i = 0; i < iCount; i++)
            {
                sw.WriteLine(valueTexts[i] + "," + sessionCounts[i]);
            }

            sw.WriteLine();
            sw.WriteLine("Sessions with activity:," + SUMValues(sessionsActiveCounts ));
            for (Int32 i = 0; i < iCount; i++)
            {
                sw.WriteLine(valueTexts[i] + "," + sessionsActiveCounts[i]);
            }

            sw.WriteLine();
            sw.WriteLine("Markups created:," + SUMValues(markupCounts ));
            for (Int32 i = 0; i < iCount; i++)
            {
                sw.WriteLine(valueTexts[i] + "," + markupCounts[i]);
            }

            sw.WriteLine();
            sw.WriteLine("Chat entries:," + SUMValues(chatCounts));
            for (Int32 i = 0; i < iCount; i++)
            {
                sw.WriteLine(valueTexts[i] + "," + chatCounts[i]);
            }
        }
    }

    /// <summary>
    /// Adds up a series; a null list and an empty list both give 0.
    /// </summary>
    protected Double SUMValues(List<double> values)
    {
        double dSum = 0.0;
        if (values == null)
        {
            return 0.0;
        }
        foreach (double d in values )
        {
            dSum += d;
        }
        return dSum;
    }
    #endregion
}
