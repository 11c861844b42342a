using System.Collections.Generic;
using System.Web.UI;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Input for the daily report e-mail. Either list may be null if it was never assigned, since
    /// this is a struct.
    /// </summary>
    public struct DailyReportData
    {
        /// <summary>
        /// The base URL for the Studio server which will be included in the email.
        /// </summary>
        public string ServerURL;

        /// <summary>
        /// List of Session items which have changed and one or more users should be notified of.
        /// </summary>
        public List<SessionDailyReportEntry> SessionData;

        /// <summary>
        /// List of Project items which have changed and one or more users should be notified of.
        /// </summary>
        public List<ProjectDailyReportEntry> ProjectData;
    }
}
