/*
 * Launches a viewer executable in the background and detects or stops an already-running copy of
 * it. The install directory comes from the `Install_Dir` value under a local-machine registry key,
 * and the executable path is built from it. `DoQuickLaunch` starts the viewer with no window and
 * can pass the current process id as an argument. `IsRevuInQuickLaunch` looks for a single
 * windowless viewer process by name and can kill it. `GetRevuPath` picks the viewer file from the
 * registry's `ProductType` value and the process bitness.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Win32;

namespace Mirilix.Utilities.Redline
{
    public static class QuickLaunchUtil
    {
        /// <summary>
        /// If the `Install_Dir` value is missing, nothing is started. If the cache key exists but
        /// its `QuickLaunchCache` value is empty, the method also returns without starting
        /// anything. If the cache key does not exist at all, the launch goes ahead.
        /// </summary>
        public static void DoQuickLaunch(bool pWaitForCurrentProcessToExit, bool pReader)
        {
            string strInstallPath = null;
            RegistryKey regkeyInstallPath =
            Registry.LocalMachine.OpenSubKey("SOFTWARE\\Mirilix Software\\Mirilix Revu\\1.0");
            if (regkeyInstallPath != null) {
                // The default passed to `GetValue` is the current null, so a missing `Install_Dir`
                // leaves the path null and skips the path building below.
                strInstallPath = (string)regkeyInstallPath.GetValue("Install_Dir", strInstallPath);
                regkeyInstallPath.Close();
            }
            if (strInstallPath != null) {
                if (pReader)
                    strInstallPath = Path.Combine(strInstallPath, "Reader\\Viewer.exe");
                else
                    strInstallPath = Path.Combine(strInstallPath, "Framework11\\Program\\Viewer.exe");
            }
            RegistryKey regkeyCache = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Mirilix Software\\Mirilix Revu\\1.0 Cache");
            if (regkeyCache != null) {
                string strCache = regkeyCache.GetValue("QuickLaunchCache",
                                                              string.Empty) as string;
                regkeyCache.Close();

                //If we can't find the path, don't do anything,
                //Because this would just pop up a "path is wrong" dialog
                if (string.IsNullOrEmpty(strCache))
                    return;
            }

            if (strInstallPath != null) {
                StringBuilder sb = new StringBuilder(string.Empty);
                // The argument string is either empty or a leading space plus the current process
                // id, for example " 4312".
                if (pWaitForCurrentProcessToExit)
                    sb.Append(" " + Process.GetCurrentProcess().Id);

                ProcessStartInfo processInfo = new ProcessStartInfo(strInstallPath,
                                                                    sb.ToString());

                //Do not show nasty windows!
                processInfo.CreateNoWindow = true;
                // `CreateNoWindow` only takes effect when `UseShellExecute` is false, so both
                // settings are needed to keep the window hidden.
                processInfo.UseShellExecute = false;
                Process.Start(processInfo);
            }
        }
        /// <summary>
        /// Chooses which pair of process names to search for, then delegates to the overload below.
        /// </summary>
        public static Boolean IsRevuInQuickLaunch(bool pKill, bool pReader)
        {
            if (pReader) {
                return IsRevuInQuickLaunch(pKill, "Viewer", "Viewer32");
            }

            return IsRevuInQuickLaunch(pKill, "RevuViewer", "RevuViewer32");
        }
        /// <summary>
        /// Returns true only when exactly one matching process exists and it has no main window.
        /// Zero processes, several processes, or a process with a window all give false. The 32-bit
        /// name is searched only when the first name finds nothing.
        /// </summary>
        public static Boolean IsRevuInQuickLaunch(bool pKill, string pViewerExe, string pViewer32Exe)
        {
            Process[] processCollection = Process.GetProcessesByName(pViewerExe);
            if (processCollection == null || processCollection.Length == 0)
                processCollection = Process.GetProcessesByName(pViewer32Exe);

            if (processCollection != null && processCollection.Length == 1) {
                Process revuProc = processCollection[0];

                if (revuProc.MainWindowHandle == System.IntPtr.Zero) {
                    //Kill the QL process if it exists without a window
                    if (pKill) {
                        try {
                            revuProc.Kill();
                            // Any failure from killing or waiting, for example when the process
                            // has already exited, is swallowed, and the method still reports true.
                            revuProc.WaitForExit();
                        } catch { }
                    }
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns null when the registry key or its `Install_Dir` value is missing. Otherwise it
        /// returns the install directory joined with a product-specific subfolder and executable
        /// name.
        /// </summary>
        public static string GetRevuPath()
        {
            string strInstallPath = null;
            bool bIsStudio = false;
            RegistryKey regkeyProgramFiles =
            Registry.LocalMachine.OpenSubKey("SOFTWARE\\Mirilix Software\\Mirilix Revu\\1.0");
            if (regkeyProgramFiles != null) {
                strInstallPath = (string)regkeyProgramFiles.GetValue("Install_Dir", strInstallPath);
                // A missing `ProductType` defaults to 0, which selects the non-98 branch below.
                int eType = (int)regkeyProgramFiles.GetValue("ProductType", 0);
                bIsStudio = (eType == 98);
                regkeyProgramFiles.Close();
            }

            string sViewerEXE;
            if (bIsStudio) {
                sViewerEXE = "Viewer.exe";

                // The 32-bit executable name is used only when this process is 32-bit (pointer
                // size 4) and the install path contains "(x86)".
                if (IntPtr.Size == 4 && strInstallPath != null && strInstallPath.Contains("(x86)"))
                    sViewerEXE = "Viewer32.exe";

                if (strInstallPath != null)
                    strInstallPath = System.IO.Path.Combine(strInstallPath, "Framework11\\Program\\" + sViewerEXE);
            }
            else {
                sViewerEXE = "RevuViewer.exe";

                // For example, "C:\Program Files (x86)\App" in a 32-bit process with `ProductType`
                // 0 gives "C:\Program Files (x86)\App\Reader\RevuViewer32.exe".
                if (IntPtr.Size == 4 && strInstallPath != null && strInstallPath.Contains("(x86)"))
                    sViewerEXE = "RevuViewer32.exe";

                if (strInstallPath != null)
                    strInstallPath = System.IO.Path.Combine(strInstallPath, "Reader\\" + sViewerEXE);
            }
            return strInstallPath;
        }
    }
}
