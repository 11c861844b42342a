/*
 * Holds the choices gathered across a wizard's panels, along with string constants naming those
 * panels. The fields are internal and plain, so code in the same assembly reads and writes them
 * directly, with no validation.
 */
using System.Collections;

namespace Server_Wizard
{
    public class SrvWizData
    {
        internal readonly string DEFAULT_WATCHED_FOLDER = @"C:\watchedDirectory2";
        /// <summary>
        /// Unlike the watched default, this has no drive letter, and the constructor never copies
        /// it into OutputFolderPath.
        /// </summary>
        internal readonly string DEFAULT_OUTPUT_FOLDER = @"\output";

        #region panel names
        internal static class PanelNames
        {
            public const string WELCOME  = "BBWelcome";

            public const string WATCHED1 = "BBWatched1";
            public const string WATCHED2 = "BBWatched2";
            public const string FINISH_WATCHED = "BBFinishWatched";

            public const string FINISH_API = "BBFinishAPI";
            public const string FINISH_PRINTER = "BBFinishPrinter";
            public const string REPORTING1 = "BBReporting1";
            public const string REPORTING2 = "BBReporting2";
            public const string FINISH_REPORTING = "BBFinishReporting";

        }
        #endregion

        #region watched user data
        internal string WatchedFolderPath;
        internal string OutputFolderPath;
        internal bool bWatchedMode;
        internal bool bScanSubFolders;
        internal bool bIncludeSamples;
        internal string OutputChoice;
        #endregion

        #region reporting user data
        internal bool bInstallIIS;
        internal bool bEnableLogViewing;
        internal bool bEnableProcessControl;
        internal bool bEnableLoginUpdating;
        internal bool bEncryptLoginPasswords;

        internal bool bAlreadyInstalledIIS;
        internal bool bAlreadyInstalledASPNET;

        /// <summary>
        /// Created empty by the constructor; a Hashtable stores keys and values as untyped object.
        /// </summary>
        internal Hashtable LoginsHash;
        #endregion

        #region advanced features
        /// <summary>
        /// Sets only these two fields; the other strings stay null and every flag stays false.
        /// </summary>
        public SrvWizData()
        {
            WatchedFolderPath = DEFAULT_WATCHED_FOLDER;
            LoginsHash = new Hashtable();
        }
        internal bool bOpenFile;
        internal bool bExplore;
        internal bool bLaunchServer;
        #endregion
    }
}
