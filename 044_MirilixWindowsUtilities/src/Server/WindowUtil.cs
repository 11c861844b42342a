/*
 * Finds the top-level window whose title best matches a document name, and maps a window handle to
 * its executable name or process. FindBestApp stores the name, then EnumWindows calls EnumWinProc
 * once per window, which scores the title and keeps the best handle and score in instance fields.
 * The result is read only after enumeration returns. The shared Instance keeps this state between
 * searches, and only Reset clears it, so an earlier best score carries over unless Reset is called
 * first.
 */
using System;
using System.Text;
using System.Diagnostics;
using Mirilix.Windows.Utilities.Interop;
using System.IO;
using Mirilix.Core.Utilities.Interop;

namespace Mirilix.Windows.Utilities.Server
{
    public class WindowUtil
    {
        /// <summary>
        /// The constructor is private, so this is the only instance and all callers share its
        /// search state.
        /// </summary>
        public static readonly WindowUtil Instance = new WindowUtil();

        private WindowUtil()
        {
            Reset();
        }

        private const int MINIMUM_SCORE = 7;

        private IntPtr m_iAppLinkHwnd;
        private int m_iAppLinkScore;
        private string m_sDocName;

        /// <summary>
        /// Sums the lengths of the document-name pieces longer than three characters that occur in
        /// the title, case-sensitively; for "Budget_Final.xlsx" and title "Budget Final - Excel",
        /// "Budget" (6) and "Final" (5) match, giving 11.
        /// </summary>
        private int GetScore(string pTitle, string pDoc)
        {
            int count = 0;
            string[] pDocSegments = pDoc.Split(new char[] { ' ', '-', '.', '_', '[', '\\', ']' });
            foreach ( string segment in pDocSegments )
            {
                if (segment.Length > 3 && pTitle.IndexOf(segment) > -1)
                    count += segment.Length;
            }
            return count;
        }


        /// <summary>
        /// Returning true lets EnumWindows visit every top-level window; visible-and-enabled and
        /// foreground each add MINIMUM_SCORE on top of the title match.
        /// </summary>
        private bool EnumWinProc(IntPtr Hwnd, ref IntPtr lParam)
        {
            StringBuilder title = new StringBuilder(256);
            int score = 0;
            if (User32.IsWindow(Hwnd))
            {
                User32.GetWindowText(Hwnd, title, 256);
                if (title.Length > 0)
                {
                    int match = GetScore(title.ToString(), m_sDocName);
                    score = match;
                    if ( User32.IsWindowVisible(Hwnd) && User32.IsWindowEnabled(Hwnd))
                        score += MINIMUM_SCORE;
                    if (Hwnd == User32.GetForegroundWindow())
                        score += MINIMUM_SCORE;
                    // Using <= means a later window with an equal score replaces an earlier one.
                    // A window whose title matches no word of the document is never chosen.
                    if ( match > 0 && m_iAppLinkScore <= score )
                    {
                        m_iAppLinkScore = score;
                        m_iAppLinkHwnd = Hwnd;
                    }
                }
            }
            return true;
        }

        public void Reset()
        {
            m_iAppLinkHwnd = IntPtr.Zero;
            m_iAppLinkScore = 0;
            m_sDocName = null;
        }

        public IntPtr FindBestApp(string pDocName)
        {
            m_sDocName = pDocName;
            User32.EnumWindowsProc enumfunc = new User32.EnumWindowsProc(EnumWinProc);
            IntPtr p = IntPtr.Zero;
            User32.EnumWindows(enumfunc, ref p);
            return m_iAppLinkHwnd;
        }

        /// <summary>
        /// If reading the main module fails with Win32Exception, fname stays empty and the process
        /// name plus ".exe" is returned; an empty string means the process id lookup failed.
        /// </summary>
        public static string GetExeName(IntPtr hwnd)
        {
            int processID = 0;
            if (User32.GetWindowThreadProcessId(hwnd, ref processID) > 0)
            {
                using (Process process = Process.GetProcessById(processID))
                {
                    if (process != null)
                    {
                        string fname = "";
                        try
                        {
                            fname = process.MainModule.FileName;
                        }
                        catch (System.ComponentModel.Win32Exception)
                        {
                        }
                        if (fname.Length > 0)
                            return Path.GetFileName(fname);
                        else
                            return process.ProcessName + ".exe";
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Returns null when no process id is found; the caller owns and should dispose the
        /// returned Process.
        /// </summary>
        public static Process GetProcess(IntPtr hwnd)
        {
            int processID = 0;
            if (User32.GetWindowThreadProcessId(hwnd, ref processID) > 0)
                return Process.GetProcessById(processID);
            return null;
        }
    }
}
