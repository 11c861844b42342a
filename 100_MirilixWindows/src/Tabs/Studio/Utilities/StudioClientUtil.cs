using System.Windows.Forms;

using Mirilix.Studio.Client;

using Mirilix.Windows.Tabs.Studio.Services;

namespace Mirilix.Windows.Tabs.Studio.Utilities
{
    /// <summary>
    /// General Studio Client Utilities and Constants
    /// </summary>
    public static class StudioClientUtil
    {
        public const int RootFolderID = 0;
        public const int MAX_RECEIVED_DATA_SIZE_LARGE = 100 * 1024 * 1024; // bytes
        /// <summary>
        /// -1 marks a height that has not been set yet.
        /// </summary>
        public static int TITLE_HEIGHT = -1;
        public static int ROW_HEIGHT = -1;

        /// <summary>
        /// Uploads are chunked at 100 KB and downloads at 300 KB; the two sizes are separate, so
        /// changing one does not change the other.
        /// </summary>
        public static int FILE_TRANSFER_CHUNK_SIZE_UPLOAD = 100 * 1024; // bytes
        public static int FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD = 300 * 1024; // bytes

        public static int CHAT_TIMEOUT = 60 * 1000; // Chat timeout, 1 minute.

        /// <summary>
        /// 25 MB file limit and 5 MB markup limit, in bytes.
        /// </summary>
        public static long FILE_SIZE_LIMIT = 25 * 1024 * 1024;
        public static long MARKUP_SIZE_LIMIT = 5 * 1024 * 1024;
        public static int FILE_COUNT_LIMIT = 10;
        public static int SESSION_ATTENDEE_LIMIT = 32;

        public static int PORT = 7398;
        /// <summary>
        /// In seconds: 4.0 * 60.0 = 240.
        /// </summary>
        public static double INACTIVITY_TIMEOUT = 4.0 * 60.0;  // Client inactivity timeout, 4 minutes

        public static int INACTIVE_SESSION_DAYS_LIMIT = 14; // Days after which an inactive session will be more aggressively purged.
        public static int DELETE_SESSION_DAYS_LIMIT = 30; // Days after which an archive session will be deleted from archive
       
        public static string FormatByteSize(long pSize)
        {
            IBytePrinter BytePrinter = new BytePrinter();
            return BytePrinter.Print(pSize);            
        }

        /// <summary>
        /// Gets the URL from the Studio hostname.
        /// </summary>
        public static string GetURL()
        {
            string hostname = StudioManager.HostnameProvider.DisplayHostname;            
            // Always HTTPS, and the display hostname is used unchanged, so any port it holds is
            // kept.
            return string.Format("https://{0}", hostname);
        }
        public static string StudioProvider = null;
        public static bool RevisioningEnabled = false;
        public static bool ForgettingEnabled = false;
        public static bool FinalizeRollbackEnabled = false;
        static AuthenticationMode _authMode;

        public static void SetAuthenticationMode(string pAuthenticationMode)
        {
            // Any string that does not parse, null included, falls back to Local authentication.
            if(System.Enum.TryParse(pAuthenticationMode, out AuthenticationMode authMode))
                _authMode = authMode;
            else
                _authMode = AuthenticationMode.StudioCredentialsOnly;
        }
        public static AuthenticationMode AuthMode => _authMode;
    }
}
