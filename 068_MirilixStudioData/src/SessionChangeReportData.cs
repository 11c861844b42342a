using System.Web.UI;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// TotalChanges limits how many notifications are packed into SessionData's e-mail.
    /// </summary>
    public struct SessionChangeReportData
    {
        /// <summary>
        /// The base URL for the Studio server which will be included in the email.
        /// </summary>
        public string ServerURL;

        /// <summary>
        /// Of the total notifications created, how many should be packed into the email (not recommended
        /// to pack more than are allowed by the Studio Web server).
        /// </summary>
        public int TotalChanges;

        /// <summary>
        /// The packed notifications to be sent out.
        /// </summary>
        public SessionChangeNotificationEntry SessionData;
    }
}
