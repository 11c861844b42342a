/*
 * Finds locally installed help files through string values named "Revu" under registry keys in
 * HKEY_LOCAL_MACHINE, and opens them. Three private properties each read one key and cache the
 * found path in a static field; the matching public Show methods check that path with File.Exists
 * and pass it to Process.Start, so the file opens in the program the shell associates with it.
 * ShowStampHelp reads its key on each call instead and opens a fixed topic through Help.ShowHelp.
 * Each Show method swallows any exception, so a missing key, file or viewer shows nothing and
 * raises no error.
 */
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Mirilix.Core.Utilities;

namespace Mirilix.Utilities
{
    public static class HelpUtil
    {
        private static string g_sRevuHelpFile;
        private static string g_sScriptHelpFile;
        private static string g_sFormsHelpFile;

        /// <summary>
        /// When no path is found, GetDirectoryName receives null and returns null; an empty string
        /// comes back only when an exception is thrown, such as a registry value that fails the
        /// string cast.
        /// </summary>
        public static string RevuHelpFolder
        {
            get { try { return Path.GetDirectoryName(RevuHelpFilePath); } catch { return string.Empty; } }
        }

        private static string RevuHelpFilePath
        {
            get
            {
                // A found path is kept for the life of the process; a missing key leaves the field
                // null, so the next access reads the registry again.
                if (string.IsNullOrEmpty(g_sRevuHelpFile))
                {
                    g_sRevuHelpFile = null;
                    RegistryKey helpKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Mirilix Software\Revu\15.5\DefaultHelpFile");
                    if (helpKey != null)
                    {
                        g_sRevuHelpFile = (string)helpKey.GetValue("Revu");
                        helpKey.Close();
                    }
                }

                return g_sRevuHelpFile;
            }
        }

        public static void ShowRevuHelp(Control pParent)
        {
            // The getter is read up to three times here, but after the first lookup each read
            // returns the cached field.
            try { if (RevuHelpFilePath != null && File.Exists(RevuHelpFilePath)) System.Diagnostics.Process.Start(RevuHelpFilePath); }
            catch { /* revu help didn't show*/ }
        }

        private static string RevuExtremeScriptHelpFilePath
        {
            get
            {
                if (string.IsNullOrEmpty(g_sScriptHelpFile))
                {
                    g_sScriptHelpFile = null;
                    RegistryKey helpKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Mirilix Software\Revu\15.5\DefaultHelpFile\Revu Extreme Scripting");
                    if (helpKey != null)
                    {
                        g_sScriptHelpFile = (string)helpKey.GetValue("Revu");
                        helpKey.Close();
                    }
                }

                return g_sScriptHelpFile;
            }
        }

        public static void ShowRevuExtremeScriptHelp(Control pParent)
        {
            try { if (RevuExtremeScriptHelpFilePath != null && File.Exists(RevuExtremeScriptHelpFilePath)) System.Diagnostics.Process.Start(RevuExtremeScriptHelpFilePath); }
            catch { /* revu extreme script help didn't show*/ }
        }

        private static string RevuExtremeFormsHelpFilePath
        {
            get
            {
                if (string.IsNullOrEmpty(g_sFormsHelpFile))
                {
                    g_sFormsHelpFile = null;
                    RegistryKey helpKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Mirilix Software\Revu\15.5\DefaultHelpFile\Revu Extreme Forms");
                    if (helpKey != null)
                    {
                        g_sFormsHelpFile = (string)helpKey.GetValue("Revu");
                        helpKey.Close();
                    }
                }

                return g_sFormsHelpFile;
            }
        }

        public static void ShowRevuExtremeFormsHelp(Control pParent)
        {
            try { if (RevuExtremeFormsHelpFilePath != null && File.Exists(RevuExtremeFormsHelpFilePath)) System.Diagnostics.Process.Start(RevuExtremeFormsHelpFilePath); }
            catch { /* revu extreme forms help didn't show*/ }
        }

        public static void ShowStampHelp(Control pParent)
        {
            try
            {
                string sHelpFile = null;
                // This key sits under the WOW6432Node view and is not cached, so a registry change
                // takes effect on the next call.
                RegistryKey HelpFileKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\Mirilix Software\StandaloneUtilities\15.5\DefaultHelpFile\StandSA0505.htm");

                if (HelpFileKey != null)
                {
                    sHelpFile = (string)HelpFileKey.GetValue("Revu");
                    HelpFileKey.Close();
                }

                // attempt to open the help file
                if (sHelpFile != null && File.Exists(sHelpFile)) Help.ShowHelp(null, sHelpFile, HelpNavigator.TopicId, "26");
            }
            catch { /* stamp help didn't show*/ }
        }
    }
}
