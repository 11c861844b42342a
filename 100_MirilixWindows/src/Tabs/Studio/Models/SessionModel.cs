/*
 * Plain data holder for a session's public ID, name and owner email, with a fixed image key shared
 * by all sessions.
 */
namespace Mirilix.Windows.Tabs.Studio.Models
{
    public class SessionModel
    {
        public static string ImageKey { get { return "SESSION"; } }

        public string PublicID { get; set; }

        public string Name { get; set; }

        public string OwnerEmail { get; set; }
    }
}
