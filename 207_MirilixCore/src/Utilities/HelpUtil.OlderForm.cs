using System.IO;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Dependencies;
using Microsoft.Win32;

namespace Mirilix.Core.Utilities
{
    /// <summary>
    /// Static class used for displaying help documentation
    /// </summary>
    public static class HelpUtil
    {
        #region Private Statics 

        //paths for help files
        private static readonly string REVU_HELP_PATH = @"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Revu";
        private static readonly string SCRIPTING_HELP_PATH = @"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear +  @"\Revu\Scripting";
        private static readonly string FORM_HELP_PATH = @"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Revu\Forms";
        private static readonly string STAMP_EDITOR_HELP_PATH = @"SOFTWARE\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\StampEditor";

        /// <summary>
        /// The value name read under each help key; it holds the full file path, not a folder.
        /// </summary>
        private const string HELP_KEY = "HelpFile";

        //file name holders - these should not be exposed publicly as they will be set directly within the help methods
        private static string m_sRevuHelpPath;
        private static string m_sRevuExtremeScriptHelpPath;
        private static string m_sRevuExtremeFormsHelpPath;

        #endregion

        /// <summary>
        /// Gets the directory for the (localized) Revu help. This will
        /// NEVER be null, but will instead be an empty string if there's an 
        /// issue determining the path to the help. 
        /// </summary>
        public static string RevuHelpFolder
        {
            get
            {
                try
                {
                    // Path.GetDirectoryName returns null for a null path, so the fallback below
                    // only covers paths that throw. The getter can still return null when
                    // RevuHelpPath is null.
                    return Path.GetDirectoryName(RevuHelpPath);
                }
                catch
                {
                    return string.Empty;
                }
            }
        }

        #region Revu

        /// <summary>
        /// Revu Help.chm file path that is dependant on the install folder
        /// </summary>
        public static string RevuHelpPath
        {
            get 
            {
                // if the path is empty then get the path
                if (string.IsNullOrEmpty(m_sRevuHelpPath))
                {
                    // Clears an empty string to null, so a lookup that finds nothing returns null
                    // rather than "".
                    m_sRevuHelpPath = null;

                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(REVU_HELP_PATH))
                    {
                        if (key != null)
                        {
                          m_sRevuHelpPath = (string)key.GetValue(HELP_KEY);
                        }

                        // Try localized file first (Revu Help xx-YY.chm)
                        if (!string.IsNullOrEmpty(m_sRevuHelpPath))
                        {
                            // Looks for the localized file name in the same folder as the
                            // registered file and uses it only if it exists. Otherwise the
                            // registered, non-localized path is kept.
                            string loc = Path.Combine(Path.GetDirectoryName(m_sRevuHelpPath), CoreLoc.Regional.StrRevuHelpFilename);
                            if (File.Exists(loc))
                            {
                                m_sRevuHelpPath = loc;
                            }
                        }
                    }
                }

                // return the path
                return m_sRevuHelpPath;
            }
        }

        /// <summary>
        /// Show the Revu help
        /// </summary>
        public static void ShowRevuHelp(Control pParent)
        {
            try
            {
                // Opens the file with its associated program. Each read of RevuHelpPath retries
                // the registry lookup when the last result was null or empty, and any failure,
                // including a missing association, is ignored.
                if (RevuHelpPath != null && File.Exists(RevuHelpPath))
                {
                    System.Diagnostics.Process.Start(RevuHelpPath);
                }
            }
            catch
            {
            }
        }

        #endregion

        #region Revu Extreme - Scripting

        /// <summary>
        /// Revu Extreme - Scripting Help.chm file path that is dependant on the install folder
        /// </summary>
        private static string RevuExtremeScriptHelpPath
        {
            get 
            {
                // if the path is empty then get the path
                if (string.IsNullOrEmpty(m_sRevuExtremeScriptHelpPath))
                {
                    m_sRevuExtremeScriptHelpPath = null;

                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(SCRIPTING_HELP_PATH))
                    {
                        if (key != null)
                        {
                            m_sRevuExtremeScriptHelpPath = (string)key.GetValue(HELP_KEY);
                        }
                    }
                }

                // return the path
                return m_sRevuExtremeScriptHelpPath;
            }
        }

        /// <summary>
        /// Show the Revu Extreme script help
        /// </summary>
        public static void ShowRevuExtremeScriptHelp(Control pParent)
        {
            try
            {
                if (RevuExtremeScriptHelpPath != null && File.Exists(RevuExtremeScriptHelpPath))
                {
                    System.Diagnostics.Process.Start(RevuExtremeScriptHelpPath);
                }
            }
            catch
            {
            }
        }

        #endregion

        #region Revu Extreme - Forms

        /// <summary>
        /// Revu Extreme - Forms Help.chm file path that is dependant on the install folder
        /// </summary>
        private static string RevuExtremeFormsHelpPath
        {
            get
            {
                // if the path is empty then get the path
                if (string.IsNullOrEmpty(m_sRevuExtremeFormsHelpPath))
                {
                    m_sRevuExtremeFormsHelpPath = null;

                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(FORM_HELP_PATH))
                    {
                        if (key != null)
                        {
                            m_sRevuExtremeFormsHelpPath = (string)key.GetValue(HELP_KEY);
                        }
                    }
                }

                // return the path
                return m_sRevuExtremeFormsHelpPath;
            }
        }

        /// <summary>
        /// Show the Revu Extreme form help
        /// </summary>
        public static void ShowRevuExtremeFormsHelp(Control pParent)
        {
            try
            {
                if (RevuExtremeFormsHelpPath != null && File.Exists(RevuExtremeFormsHelpPath))
                {
                    System.Diagnostics.Process.Start(RevuExtremeFormsHelpPath);
                }
            }
            catch
            {
            }
        }

        #endregion

        #region Stamp Editor
        /// <summary>
        /// Show the stamp editor help
        /// </summary>
        public static void ShowStampHelp(Control pParent)
        {
            try
            {
                string strStampHelpPath = null;

                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(STAMP_EDITOR_HELP_PATH))
                {
                    if (key != null)
                    {
                        strStampHelpPath = (string)key.GetValue(HELP_KEY);
                    }
                }

                // Unlike the other Show methods, this opens topic ID 1 through the Windows Forms
                // help system, and it reads the registry on every call without caching.
                if (strStampHelpPath != null && File.Exists(strStampHelpPath))
                {
                    Help.ShowHelp(null, strStampHelpPath, HelpNavigator.TopicId, "1");
                }
            }
            catch 
            {
            }
        }
        #endregion
    }
}
