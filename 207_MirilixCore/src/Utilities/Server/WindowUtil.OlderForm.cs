/*
 * Picks the top-level window whose title best matches a document name, and looks up a window's
 * owning process. FindBestApp stores the name, then EnumWindows calls EnumWinProc once per window,
 * which scores each title with GetScore plus bonuses and keeps the leader in shared fields. Those
 * fields persist until Reset, so Reset should run before an unrelated search.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Mirilix.Core.Utilities.Interop;

namespace Mirilix.Core.Utilities.Server
{
    /// <summary>
    /// util class intended to assist in finding the session we want to link to
    /// </summary>
    public class WindowUtil
    {
        #region Singleton
        //singleton instance
        public static readonly WindowUtil Instance = new WindowUtil();

        private WindowUtil()
        {
            Reset();
        }
        #endregion

        private const Int32 MINIMUM_SCORE = 7; // if these two are true, 7 is the min we can return, so this isn't a valid match
        private const String MIRILIX_TITLE = " - Mirilix Revu"; // perferably don't link to apps with 'Mirilix' in the name

        private IntPtr m_iAppLinkHwnd;
        private Int32 m_iAppLinkScore;
        private String m_sDocName;

        /// <summary>
        /// Adds the length of each document word longer than three characters that appears in the
        /// title, case-sensitively; e.g. doc "C:\Plans\Floor_Plan.pdf" against title
        /// "Floor_Plan.pdf - Viewer" gives Floor 5 + Plan 4 = 9, while "Plans" misses.
        /// </summary>
        private Int32 GetScore(String pTitle,String pDoc)
        {
            // When the name is a path, a title with this suffix scores 0 and so can never be
            // chosen.
            if(pTitle.Contains(MIRILIX_TITLE) && pDoc.Contains("\\"))
                return 0;

            Int32 iScore = 0;
            // Adjacent separators yield empty strings, which the length check skips; a repeated
            // word adds its length each time.
            String[] aDocWords = pDoc.Split(new[] { ' ', '-', '.', '_', '[', '\\', ']' });
            foreach (String sWord in aDocWords)
            {
                if (sWord.Length > 3)
                {
                    if (pTitle.IndexOf(sWord) > -1)
                        iScore += sWord.Length;
                }
            }
            return iScore;
        }

        /// <summary>
        /// Always returns true, so EnumWindows keeps visiting the remaining top-level windows.
        /// </summary>
        private bool EnumWinProc(IntPtr Hwnd, ref IntPtr lParam)
        {
            StringBuilder sb = new StringBuilder(256);
            Int32 iScore = 0;
            if (User32.IsWindow(Hwnd))
            {
                // Titles longer than 255 characters are cut off before scoring.
                User32.GetWindowText(Hwnd, sb, 256);
                if (sb.Length > 0)
                {
                    Int32 iMatch = GetScore(sb.ToString(), m_sDocName);
                    iScore = iMatch;
                    // Visible-and-enabled and foreground each add 7; a window sharing no words
                    // never wins.
                    if (User32.IsWindowVisible(Hwnd) && User32.IsWindowEnabled(Hwnd))
                        iScore += MINIMUM_SCORE;
                    // E.g. a title match of 9 on a visible, enabled foreground window totals 9 + 7
                    // + 7 = 23.
                    if (Hwnd == User32.GetForegroundWindow())
                        iScore += MINIMUM_SCORE;
                    if (iMatch > 0 && m_iAppLinkScore <= iScore) // use later if score is 'tied'
                    {
                        m_iAppLinkScore = iScore;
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

        /// <summary>
        /// Returns IntPtr.Zero if no window has matched since the last Reset; otherwise the highest
        /// total across this and any earlier searches.
        /// </summary>
        public IntPtr FindBestApp(String pDocName)
        {
            m_sDocName = pDocName;

            User32.EnumWindowsProc pFunc = new User32.EnumWindowsProc(this.EnumWinProc);
            IntPtr lParam = IntPtr.Zero;
            User32.EnumWindows(pFunc, ref lParam);
            return m_iAppLinkHwnd;
        }

        /// <summary>
        /// Returns "" when no process id is found; if the module path can't be read, falls back to
        /// the process name plus ".exe".
        /// </summary>
        public static String GetExeName(IntPtr hwnd)
        {
            int lpdwProcessId = 0;
            if (User32.GetWindowThreadProcessId(hwnd, ref lpdwProcessId) > 0)
            {
                using (Process p = Process.GetProcessById(lpdwProcessId))
                {
                    String sFileName = "";
                    try
                    {
                        sFileName = p.MainModule.FileName;
                    }
                    catch (System.ComponentModel.Win32Exception)
                    {
                    }
                    if (sFileName.Length > 0)
                        return Path.GetFileName(sFileName);
                    return p.ProcessName + ".exe";
                }
            }
            return "";
        }

        /// <summary>
        /// Returns null when no process id is found; the caller owns the returned Process and
        /// should dispose it.
        /// </summary>
        public static Process GetProcess(IntPtr hwnd)
        {
            int lpdwProcessId = 0;
            if (User32.GetWindowThreadProcessId(hwnd, ref lpdwProcessId) > 0)
            {
                return Process.GetProcessById(lpdwProcessId);
            }
            return null;
        }

    }
}
