using System.IO;
using System.Windows.Forms;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Localization;

namespace Mirilix.Core.Utilities
{
    /// <summary>
    /// Class to handle displaying the help last updated for displaying Help files
    /// </summary>
    public static class HelpUtil
    {
        // CONSTANTS

        private static readonly string REVU_HELP_PATH = $@"Software\Mirilix Software\{UtilitiesFactory.Worker.GetBrand().ProductYear}\Revu";

        /// <summary> Constant for the Help File Key </summary>
        private const string HELP_KEY = "HelpFile";

        /// <summary>
        /// Only SCRIPTING_HELP_PATH, FORM_HELP_PATH and REVU_HELP_PATH are read from HKLM. All are
        /// built once, on first use of the class, from the current product year.
        /// </summary>
        private static readonly string SCRIPTING_HELP_PATH = $@"Software\Mirilix Software\{UtilitiesFactory.Worker.GetBrand().ProductYear}\Revu\Scripting";

        /// <summary> Set the path to the Forms Help key. </summary>
        private static readonly string FORM_HELP_PATH = $@"Software\Mirilix Software\{UtilitiesFactory.Worker.GetBrand().ProductYear}\Revu\Forms";

        /// <summary>Location of the Saved stamps help file </summary>
        private static readonly string STAMP_EDITOR_HELP_PATH = $@"SOFTWARE\Mirilix Software\{UtilitiesFactory.Worker.GetBrand().ProductYear}\Plugins\StampEditor";

        // PROPERTIES

        private static string m_sRevuHelpPath;

        /// <summary>Top folder path where PDF Revu help is installled</summary>
        public static string RevuHelpFolder
        {
            get
            {
                try
                {
                    // An invalid path or a null RevuHelpPath yields a null or an exception.
                    // Exceptions become "" here.
                    return Path.GetDirectoryName(RevuHelpPath);
                }
                catch
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>Full path where PDF Revu help is installled</summary>
        public static string RevuHelpPath
        {
            get
            {
                // Cached after the first non-empty result. A null or empty result is looked up
                // again on every call.
                if (string.IsNullOrEmpty(m_sRevuHelpPath))
                {
                    // Determine where the documentation is stored and return it>
                    // See if the updater has updated the help file. Otherwise use the
                    // default help file.
                    m_sRevuHelpPath = null;
                    Microsoft.Win32.RegistryKey pHelpKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(REVU_HELP_PATH);
                    if (pHelpKey != null)
                    {
                        m_sRevuHelpPath = (string)pHelpKey.GetValue(HELP_KEY);
                        pHelpKey.Close();
                    }

                    if (!string.IsNullOrEmpty(m_sRevuHelpPath))
                    {
                        // Append the updated help file and see if this exists, if so use it.
                        // If it doesn't use the default help file.
                        string sAlterHelpPath = Path.Combine(Path.GetDirectoryName(m_sRevuHelpPath), CoreLoc.Regional.StrRevuHelpFilename);
                        if (File.Exists(sAlterHelpPath))
                        {
                            m_sRevuHelpPath = sAlterHelpPath;
                        }
                    }
                }

                return m_sRevuHelpPath;
            }
        }

        /// <summary>Method to show the Revu help file.</summary>
        public static void ShowRevuHelp(Control pParent)
        {
            try
            {
                // Does nothing when no path is registered or the file is missing. All errors are
                // swallowed, so the caller gets no feedback.
                if (RevuHelpPath != null && File.Exists(RevuHelpPath))
                {
                    System.Diagnostics.Process.Start(RevuHelpPath);
                }
            }
            catch { }
        }

        // PROPERTIES

        private static string m_sRevuExtremeScriptHelpPath;

        /// <summary>Full path where PDF Revu Scripting help is installled</summary>
        private static string RevuExtremeScriptHelpPath
        {
            get
            {
                // Cached the same way as RevuHelpPath, but with no localized fallback.
                if (string.IsNullOrEmpty(m_sRevuExtremeScriptHelpPath))
                {
                    //Lookup the path to the scripting help file
                    m_sRevuExtremeScriptHelpPath = null;
                    Microsoft.Win32.RegistryKey pScriptHelpKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(SCRIPTING_HELP_PATH);
                    if (pScriptHelpKey != null)
                    {
                        m_sRevuExtremeScriptHelpPath = (string)pScriptHelpKey.GetValue(HELP_KEY);
                        pScriptHelpKey.Close();
                    }
                }

                return m_sRevuExtremeScriptHelpPath;
            }
        }

        /// <summary>Method to show the Revu scripting help file.</summary>
        public static void ShowRevuExtremeScriptHelp(Control pParent)
        {
            try
            {
                if (RevuExtremeScriptHelpPath != null && File.Exists(RevuExtremeScriptHelpPath))
                {
                    System.Diagnostics.Process.Start(RevuExtremeScriptHelpPath);
                }
            }
            catch { }
        }

        /// <summary>
        /// Cached like the scripting path: the lookup repeats until a non-empty value is found.
        /// </summary>
        private static string m_sRevuExtremeFormsHelpPath;

        /// <summary>Full path where PDF Revu Extreme Forms help is installled</summary>
        private static string RevuExtremeFormsHelpPath
        {
            get
            {
                if (string.IsNullOrEmpty(m_sRevuExtremeFormsHelpPath))
                {
                    //Lookup the path to the form help file
                    m_sRevuExtremeFormsHelpPath = null;
                    Microsoft.Win32.RegistryKey pFormsHelpKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(FORM_HELP_PATH);
                    if (pFormsHelpKey != null)
                    {
                        m_sRevuExtremeFormsHelpPath = (string)pFormsHelpKey.GetValue(HELP_KEY);
                        pFormsHelpKey.Close();
                    }
                }

                return m_sRevuExtremeFormsHelpPath;
            }
        }

        /// <summary>Method to show the Revu forms help file.</summary>
        /// <param name="pParent">The parent window.</param>
        public static void ShowRevuExtremeFormsHelp(Control pParent)
        {
            try
            {
                if (RevuExtremeFormsHelpPath != null && System.IO.File.Exists(RevuExtremeFormsHelpPath))
                {
                    System.Diagnostics.Process.Start(RevuExtremeFormsHelpPath);
                }
            }
            catch { }
        }

        /// <summary>Shows Saved Stamps Help</summary>
        public static void ShowStampHelp(Control pParent)
        {
            try
            {
                // Read fresh on every call, with no caching, unlike the other help paths.
                string sHelpPath = null;
                Microsoft.Win32.RegistryKey pHelpKey =
                    Microsoft.Win32.Registry.LocalMachine.OpenSubKey(STAMP_EDITOR_HELP_PATH);
                if (pHelpKey != null)
                {
                    sHelpPath = (string)pHelpKey.GetValue(HELP_KEY);
                    pHelpKey.Close();
                }

                if (sHelpPath != null && System.IO.File.Exists(sHelpPath))
                {
                    // Opens the compiled help at topic id "1". The null parent means the help
                    // window has no owner.
                    Help.ShowHelp(null, sHelpPath, HelpNavigator.TopicId, "1");
                }
            }
            catch { }
        }
    }
}
