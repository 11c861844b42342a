/*
 * Holds process-wide client settings as static fields, mostly run-time-assignable limits and
 * feature switches. It also has three helpers: one formats byte sizes, one builds the server URL
 * from the current hostname, and one sets the authentication mode from text.
 */
using System;
using Microsoft.Win32;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client.Utilities;
using System.Net.Http;
using Mirilix.Studio.Client.Services;
using IBytePrinter = Mirilix.Studio.API.Model.IBytePrinter;
using BytePrinter = Mirilix.Studio.API.Model.BytePrinter;

namespace Mirilix.Studio.Client
{
    public static class StudioClientUtil
    {
        public const int RootFolderID = 0;

        /// <summary>
        /// Equals 104,857,600 bytes. As a const it is fixed when compiled, unlike the public static
        /// limits below, which any code can reassign at run time.
        /// </summary>
        public const int MAX_RECEIVED_DATA_SIZE_LARGE = 1024 * 1024 * 100; // 100MB.

        public static int TITLE_HEIGHT = -1;
        public static int ROW_HEIGHT = -1;
        public static int FILE_TRANSFER_CHUNK_SIZE_UPLOAD = 100 * 1024;//100K
        public static int FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD = 300 * 1024;//300K
        public static int CHAT_TIMEOUT = 60000;//60 seconds
        public static long FILE_SIZE_LIMIT = 1024L * 1024L * 1024L;//1 GB limit
        public static long MARKUP_SIZE_LIMIT = 5L * 1024L * 1024L;//5 MB limit
        public static int FILE_COUNT_LIMIT = 5000;//5000 file limit
        public static int SESSION_ATTENDEE_LIMIT = 32; // 32 atendee limit
        public static string StudioProvider = null;
        public static int PORT = 7398;
        public static double INACTIVITY_TIMEOUT = 240.0; //4 minutes
        public static int INACTIVE_SESSION_DAYS_LIMIT = 14;
        public static int DELETE_SESSION_DAYS_LIMIT = 30;

        public static bool RevisioningEnabled = false;
        public static bool ForgettingEnabled = false;
        public static bool FinalizeRollbackEnabled = false;
        public static bool ServerCheckinFromSessionEnabled = false;
        public static bool FlattenSharedFileEnabled = false;
        public static bool MajorMinorVersionsEnabled = false;

        /// <summary>
        /// A new printer is created on each call, so no printer instance is shared between calls.
        /// </summary>
        public static string FormatByteSize(long pSize)
        {
            IBytePrinter printer = new BytePrinter();
            return printer.Print(pSize);
        }

        public static string GetURL()
        {
            var prefix = "https://";
            var host = StudioManager.HostnameProvider.DisplayHostname;

            return string.Format("{0}{1}", prefix, host);
        }

        /// <summary>
        /// Enum.TryParse here is case-sensitive and also accepts numeric text. Any input it
        /// rejects, including null or empty, falls back to StudioCredentialsOnly rather than
        /// keeping the previous mode.
        /// </summary>
        public static void SetAuthenticationMode(string pAuthenticationMode)
        {
            AuthenticationMode authenticationMode;

            if (Enum.TryParse<AuthenticationMode>(pAuthenticationMode, out authenticationMode))
            {
                StudioClientUtil.AuthMode = authenticationMode;
            }
            else
            {
                StudioClientUtil.AuthMode = AuthenticationMode.StudioCredentialsOnly;
            }
        }

        /// <summary>
        /// The private setter makes SetAuthenticationMode the only writer. Before its first call
        /// the property holds the enum's default value.
        /// </summary>
        public static AuthenticationMode AuthMode
        {
            get;
            private set;
        }
    }
}
