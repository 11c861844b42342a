/*
 * Shows a splash form while the main FormRedline is built, then hands the application context's
 * main form over from the splash to the main window. The constructor shows the splash, starts a
 * one-second timer and builds the main form synchronously. The timer tick closes the splash, and
 * OnMainFormClosed reacts to that close by promoting m_oMain to MainForm, so the message loop
 * keeps running until the main window closes. If construction throws, the failure is recorded and
 * Valid becomes false. Load-complete and window-shown events from the main form are relayed to
 * this context's subscribers.
 */
namespace Mirilix.Windows
{
    using System;
    using System.Runtime.ExceptionServices;
    using System.Windows.Forms;
    using Mirilix.Core.Utilities.Dependencies;
    using DradeZa;
    using DradeZa.Util;

    internal class SplashContext : ApplicationContext
    {
        private Form m_oSplash;
        private FormRedline m_oMain;
        private Timer m_oTimer;
        private DateTime m_dStart;
        private bool m_bApplicationDied;

        public event PDF.Handler OnRedlineLoadComplete;
        public event PDF.Handler OnRevuWindowShown;

        /// <summary>
        /// base(pSplash) makes the splash the first MainForm. InitRedline runs after the timer
        /// starts, but Tick arrives through the message queue, so it is handled only once messages
        /// are pumped.
        /// </summary>
        public SplashContext(FormSplash pSplash, string[] cmdLineArgs) :
            base(pSplash)
        {
            m_dStart = DateTime.Now;
            m_oSplash = pSplash;
            m_oSplash.Show();
            m_oTimer = new Timer();
            m_oTimer.Tick += new EventHandler(m_oTimer_Tick);
            m_oTimer.Interval = 1000;
            m_oTimer.Start();
            m_bApplicationDied = false;
            InitRedline(cmdLineArgs);
        }

        public bool Valid { get { return !m_bApplicationDied; } }

        /// <summary>
        /// Creates and at once disposes a GL context on the splash window's handle, and reports
        /// errors silently so startup continues. The attribute lets the catch also receive
        /// corrupted-state exceptions such as access violations.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private void PreInitializeOpenGLContext()
        {
            OpenTK.Platform.IWindowInfo windowInfo = null;
            OpenTK.Graphics.GraphicsContext glContext = null;
            try 
            {
                windowInfo = OpenTK.Platform.Utilities.CreateWindowsWindowInfo(m_oSplash.Handle);
                glContext = new OpenTK.Graphics.GraphicsContext(View.OpenGLHelper.CreateGraphicsMode(),
                    windowInfo);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.ErrSilent(ex);
            }
            finally
            {
                glContext?.Dispose();
                windowInfo?.Dispose();
            }
        }

        private void InitRedline(string[] cmdLineArgs)
        {
            try
            {
                m_oMain = new FormRedline(cmdLineArgs);
                m_oMain.OnRedlineLoadComplete += SplashContext_OnRedlineLoadComplete;
                m_oMain.OnRevuWindowShown += SplashContext_OnRevuWindowShown;
                // The GL pre-initialization runs only when the 2D render engine preference is
                // RevuGraphics.
                if (APreferences.Keg.RenderEngine == APreferences.RenderingEngine2D.RevuGraphics)
                    PreInitializeOpenGLContext();
            }
            catch (Exception ex)
            {
                // On failure, the splash is hidden, m_bApplicationDied is set, analytics and a
                // dump file are written, and a FatalRevuException is thrown, so the constructor
                // itself fails.
                MainForm.Hide();
                m_bApplicationDied = true;
                UtilitiesFactory.Worker?.GetAnalytics()?.FatalException(ex, nameof(SplashContext));
                DumpFatalException(ex);
                OnRedlineLoadComplete?.Invoke();
                throw new FatalRevuException();
            }
        }

        private void SplashContext_OnRevuWindowShown()
        {
            OnRevuWindowShown?.Invoke();
        }

        private void SplashContext_OnRedlineLoadComplete()
        {
            OnRedlineLoadComplete?.Invoke();
        }

        /// <summary>
        /// Replaces any earlier dump in the log folder with a fresh file holding the time, message,
        /// target method and stack trace. Any error while writing is swallowed, because this runs
        /// on a path that is already failing.
        /// </summary>
        internal static void DumpFatalException(Exception pException)
        {
            try
            {
                string strPath = System.IO.Path.Combine(UtilitiesFactory.Worker.LogFolder, "RevuFatalExceptionDump.log");
                if (System.IO.File.Exists(strPath))
                    System.IO.File.Delete(strPath);
                using (var oFile = System.IO.File.CreateText(strPath))
                {
                    oFile.WriteLine("Fatal Exception Occured At: " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString());
                    oFile.WriteLine("Exception: " + pException.Message);
                    oFile.WriteLine("Method: " + pException.TargetSite?.ToString());
                    oFile.WriteLine("StackTrace: " + pException.StackTrace);
                    oFile.Flush();
                    oFile.Close();
                }
            }
            catch { }
        }

        /// <summary>
        /// Fires once because the timer is disabled and disposed first. It then pumps messages in
        /// 25 ms steps until the main form exists or startup has died, and closes the current
        /// MainForm, which is the splash, triggering OnMainFormClosed.
        /// </summary>
        private void m_oTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                m_oTimer.Enabled = false;
                m_oTimer.Dispose();
                while (m_oMain == null && !m_bApplicationDied)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(25);
                }
                MainForm.Close();
            }
            catch (Exception pe) { PDFUtil.Report?.Err(pe); }
        }

        /// <summary>
        /// The base implementation ends the message loop. Closing the splash instead swaps MainForm
        /// to the main window and shows it, so only closing the main form, or a failed startup,
        /// ends the application.
        /// </summary>
        protected override void OnMainFormClosed(object sender, EventArgs e)
        {
            if (m_bApplicationDied)
            {
                base.OnMainFormClosed(sender, e);
                return;
            }

            if (sender == m_oSplash)
            {
                if (m_oMain != null)
                {
                    MainForm = m_oMain;
                    MainForm.Show();
                }
            }
            else if (sender == m_oMain)
                base.OnMainFormClosed(sender, e);
        }
    }
}
