using Mirilix.Core.Utilities.Interop;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace Mirilix.Core.Utilities.Server
{
    /// <summary>
    /// Utility for finding a window based on a string
    /// </summary>
    public class WindowUtil
    {
        /// <summary>
        /// The single shared instance. Its best-match state carries over between calls.
        /// </summary>
        public static readonly WindowUtil Instance = new WindowUtil();

        /// <summary>
        /// Bonus added to a window's score when it is visible and enabled, and again when it is the
        /// foreground window.
        /// </summary>
        private const int MINIMUM_SCORE = 7;
        private const string MIRILIX_TITLE = " - Mirilix Revu";

        private IntPtr   m_iAppLinkHwnd;
        private Int32    m_iAppLinkScore;
        private String   m_sDocName = null;
        
        /// <summary>
        /// Initializes an instance of the WindowUtil class
        /// </summary>
        private WindowUtil()
        {
            Reset();
        }

        /// <summary>
        /// Gets the score for the current document and a window title
        /// </summary>
        /// <param name="pTitle">The title to compare</param>
        /// <param name="pDoc">The document to find</param>
        /// <returns>The match score</returns>
        private Int32 GetScore(
            String pTitle,
            String pDoc)
        {
            // Disqualify Mirilix Revu windows when the document name is a path
            if (pTitle.Contains(MIRILIX_TITLE) && pDoc.Contains(@"\"))
            {
                return 0;
            }

            Int32 iScore = 0;
            // Adds up the lengths of words longer than three characters that appear in the title.
            // The match is case-sensitive. Example: "Site_Plan-Rev2.pdf" against the title "Site
            // Plan Rev2 - Viewer" scores 4+4+4 = 12, while "pdf" is too short to count.
            String[] oWords = pDoc.Split(new char[] { ' ', '-', '.', '_', '[', '\\', ']' });
            foreach (var rWord in oWords)
            {
                if ((rWord.Length > 3) && (pTitle.IndexOf(rWord) > -1))
                {
                    iScore += rWord.Length;
                }
            }

            return iScore;
        }

        /// <summary>
        /// Handles the EnumWindows calback to find the best window
        /// </summary>
        /// <param name="Hwnd">The WND of the current window</param>
        /// <param name="lParam">User defined parameter</param>
        /// <returns>Always true to continue the enumeration</returns>
        private Boolean EnumWinProc(
            IntPtr Hwnd,
            ref IntPtr lParam)
        {
            // Titles are read into 256 characters, so words past the 255th character are never
            // matched.
            StringBuilder strbTitle = new StringBuilder(256);
            Int32 iScore = 0;
            if (User32.IsWindow(Hwnd) == true)
            {
                User32.GetWindowText(Hwnd, strbTitle, 256);
                if (strbTitle.Length > 0)
                {
                    Int32 iMatch = GetScore(strbTitle.ToString(), m_sDocName);
                    iScore = iMatch;
                    if (User32.IsWindowVisible(Hwnd) && User32.IsWindowEnabled(Hwnd))
                    {
                        iScore += MINIMUM_SCORE;
                    }

                    IntPtr iForeground = User32.GetForegroundWindow();
                    if (Hwnd == iForeground)
                    {
                        iScore += MINIMUM_SCORE;
                    }

                    // Because of <=, a later window with an equal score replaces the earlier one.
                    // Only a window whose title matches at least one word of the document can
                    // become the best match.
                    if ((iMatch > 0) && (m_iAppLinkScore <= iScore))
                    {
                        m_iAppLinkScore = iScore;
                        m_iAppLinkHwnd = Hwnd;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Resets the WindowUtil tracking objects
        /// </summary>
        public void Reset()
        {
            m_iAppLinkHwnd = IntPtr.Zero;
            m_iAppLinkScore = 0;
            m_sDocName = null;
        }

        /// <summary>
        /// Finds the best window match given a simplified document name
        /// </summary>
        /// <param name="pDocName">The document name to find</param>
        /// <returns>The HWND of the window or IntPtr.Zero if not found</returns>
        public IntPtr FindBestApp(String pDocName)
        {
            // The score and handle are not cleared here. Call Reset first, or a higher score from
            // an earlier search is kept.
            m_sDocName = pDocName;
            User32.EnumWindowsProc cb = new User32.EnumWindowsProc(EnumWinProc);
            IntPtr lp = IntPtr.Zero;
            User32.EnumWindows(cb, ref lp);
            return m_iAppLinkHwnd;
        }

        /// <summary>
        /// Gets the name of the EXE from a Window's handle
        /// </summary>
        /// <param name="hwnd">The window handle</param>
        /// <returns>The file name of the EXE or an empty string if not found</returns>
        public static string GetExeName(IntPtr hwnd)
        {
            Int32 processId = 0;
            // A return of zero means the handle did not resolve to a thread.
            if (User32.GetWindowThreadProcessId(hwnd, ref processId) > 0)
            {
                // If the process has exited, an empty string is returned. When MainModule cannot
                // be read for a process this one cannot inspect, the process name is used.
                try
                {
                    using (Process process = Process.GetProcessById(processId))
                    {
                        String path = "";
                        try
                        {
                            path = process.MainModule.FileName;
                        }
                        catch (System.ComponentModel.Win32Exception)
                        {
                        }
                        if (path.Length > 0)
                        {
                            return System.IO.Path.GetFileName(path);
                        }
                        else
                        {
                            return process.ProcessName + ".exe";
                        }
                    }
                }
                catch (ArgumentException)
                {
                }
                catch (InvalidOperationException)
                {
                }
            }

            return "";
        }

        /// <summary>
        /// Gets the instance of the process that owns the specified window
        /// </summary>
        /// <param name="hwnd">The window handle</param>
        /// <returns>The process object or null if not found</returns>
        public static Process GetProcess(IntPtr hwnd)
        {
            Int32 processId = 0;
            if (User32.GetWindowThreadProcessId(hwnd, ref processId) > 0)
            {
                return Process.GetProcessById(processId);
            }

            return null;
        }

    }
}
