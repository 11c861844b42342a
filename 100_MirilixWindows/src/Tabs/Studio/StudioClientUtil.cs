/*
 * Holds shared Studio client settings: transfer chunk sizes, size and count limits, timeouts and
 * feature switches. It also provides two small helpers, one for byte-size text and one for the
 * service URL. Most values are static fields rather than constants, so they can be changed at
 * runtime.
 */
#region References

using System;

using DradeZa;
using DradeZa.Annotations;
using DradeZa.Remote;
using DradeZa.Util;

using Mirilix.Windows.Tabs.Studio.Extensions;

#endregion References

namespace Mirilix.Windows.Tabs.Studio
{
    public static class StudioClientUtil
    {
        #region Constants

        public const int RootFolderID = 0;

        public static int TITLE_HEIGHT = -1;
        public static int ROW_HEIGHT = -1;
        /// <summary>
        /// SessionViews compares a blob's length with this value to choose a single upload call
        /// over the chunked path, and uses it as the chunk length.
        /// </summary>
        public static int FILE_TRANSFER_CHUNK_SIZE_UPLOAD = 0x00019000;
        public static int FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD = 0x0004B000; // 300K
        public static int CHAT_TIMEOUT = 30 * 1000;
        public static long FILE_SIZE_LIMIT = 26214400L; // 25 M
        public static long MARKUP_SIZE_LIMIT = 5242880L; //  5 M
        public static int FILE_COUNT_LIMIT = 10;
        public static int SESSION_ATTENDEE_LIMIT = 32;
        public static int PORT = 7398;
        public static double INACTIVITY_TIMEOUT = 240;
        public const int MAX_RECEIVED_DATA_SIZE_LARGE = 0x06400000; // 100MB

        public static int INACTIVE_SESSION_DAYS_LIMIT = 14;
        public static int DELETE_SESSION_DAYS_LIMIT = 30;

        public static string StudioProvider = null;

        // Testing controls to disable functionality before it's ready
        public static bool RevisioningEnabled = false;
        public static bool ForgettingEnabled = false;
        public static bool FinalizeRollbackEnabled = false;

        #endregion Constants

        #region Static Methods
        public static string FormatByteSize(long pSize)
        {
            return LongExtensions.ToByteString(pSize);
        }

        public static string GetURL()
        {
            // The scheme is fixed to https, and the host comes from the StudioURL preference.
            return String.Format("https://{0}", DradeZa.APreferences.Keg.StudioURL);
        }

        #endregion Static Methods
    }
}
