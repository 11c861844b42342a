/*
 * Runs the WinForms message loop during startup. It shows the splash form, builds the main
 * FormRedline hidden behind it, and swaps the main form when the splash closes. The constructor
 * shows the splash, starts a one-second timer and creates the main form. The timer tick closes the
 * splash, and OnMainFormClosed turns that close into showing FormRedline. If creating the main
 * form fails, m_bApplicationDied is set, which stops the wait loop and makes closing the splash
 * end the message loop. The form's load-complete and window-shown events are relayed through this
 * context's own events.
 */
using System;
using System.IO;
using System.Threading;
using System.Runtime.ExceptionServices;

using FS = System.Windows.Forms.Application;

using Mirilix.Core.Utilities.Dependencies;

using OpenTK.Graphics;
using OpenTK.Platform;
using Pref = DradeZa.APreferences;
using PDFHandler = Mirilix.Windows.PDF.Handler;

using Mirilix.Windows.View;

using Form    = System.Windows.Forms.Form;
using ApplicationContext = System.Windows.Forms.ApplicationContext;

using PDFUtil = DradeZa.Util.PDFUtil;
using Mirilix.Redline;

namespace Mirilix.Windows
{
    using Redline = Mirilix.Framework.Redline;

    class SplashContext : ApplicationContext
    {
        #region Fields |===========================================================================

        private Form          m_oSplash       = null;
        private FormRedline   m_oMain         = null;
        private System.Windows.Forms.Timer m_oTimer        = null;
        private DateTime      m_dStart        = DateTime.MinValue;	
        /// <summary>
        /// Set only when creating the main form throws. Read by Valid, the tick loop and
        /// OnMainFormClosed.
        /// </summary>
        private bool          m_bApplicationDied = false; 

        #endregion Fields |========================================================================

        #region Events |===========================================================================

        public event PDFHandler OnRedlineLoadComplete;
        public event PDFHandler OnRevuWindowShown;

        #endregion Events |========================================================================

        #region Methods |==========================================================================
        public SplashContext( FormSplash pSplash, string[] cmdLineArgs)
            : base(pSplash)
        {
            //do all init here
            m_dStart = DateTime.Now;
            m_oSplash = pSplash;
            m_oSplash.Show();

            m_oTimer = new System.Windows.Forms.Timer();
            m_oTimer.Tick += new EventHandler(m_oTimer_Tick);
            m_oTimer.Interval = 1000; //default to one second
            // A WinForms timer ticks through the message loop, so the first tick, which closes the
            // splash, comes only after the constructor and InitRedline have returned.
            m_oTimer.Start();
            m_bApplicationDied = false;
            InitRedline(cmdLineArgs);

        }
        public bool Valid { get { return !m_bApplicationDied; } }

		/// <summary>
		/// This attribute lets the catch below receive corrupted-state exceptions, such as access
		/// violations from the native OpenGL driver, which .NET Framework otherwise does not
		/// deliver to managed catch blocks. The context is disposed right after creation, so only
		/// the creation attempt matters.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		private void PreInitializeOpenGLContext()
		{
			IWindowInfo windowInfo = null;
			GraphicsContext context = null;
			try
			{
				windowInfo = OpenTK.Platform.Utilities.CreateWindowsWindowInfo(m_oSplash.Handle);
				context = new GraphicsContext(OpenGLHelper.CreateGraphicsMode(), windowInfo);
			}
			catch (Exception e)
			{
				PDFUtil.Report.ErrSilent(e);
			}
			finally
			{
				context?.Dispose();
				windowInfo?.Dispose();
			}
		}

		private void InitRedline( string[] cmdLineArgs )
        {
            try
            {
                // -- create Redline, but don't show it
                m_oMain = new FormRedline( cmdLineArgs);
                m_oMain.OnRedlineLoadComplete += new PDFHandler(SplashContext_OnRedlineLoadComplete); //hook the load complete step
				m_oMain.OnRevuWindowShown += new PDFHandler(SplashContext_OnRevuWindowShown);
				// The GL context is built only when the 2D rendering preference is SkiaGpu.
				if (Pref.Keg.RenderEngine == Pref.RenderingEngine2D.SkiaGpu)
				{
					PreInitializeOpenGLContext();
				}
			}
			catch (Exception ex)
            {
                // MainForm is still the splash at this point.
                MainForm.Hide();
                m_bApplicationDied = true; //kill the polling for dms complete
                UtilitiesFactory.Worker?.GetAnalytics()?.FatalException(ex, "SplashContext");

                DumpFatalException(ex);

                OnRedlineLoadComplete?.Invoke(); //close the dialog and dont die. There is a fatal and we need to die after invoking OnRedlineLoadComplete

                // The constructor fails with this exception, so the caller never receives a
                // context.
                throw new FatalRevuException();
            }
        }

        private void SplashContext_OnRevuWindowShown()
        {
            OnRevuWindowShown?.Invoke();
        }

        private void SplashContext_OnRedlineLoadComplete()
        {
            // Relays the form's event to this context's subscribers, and does nothing if there are
            // none.
            if (OnRedlineLoadComplete != null) { OnRedlineLoadComplete(); }
        }

        /// <summary>
        /// Writes a crash report to the log folder, replacing any earlier dump. Every failure,
        /// including a null worker or log folder, is swallowed so that writing the dump cannot
        /// raise a second exception.
        /// </summary>
        internal static void DumpFatalException(Exception pException)
        {
            try
            {
                string fileName = Path.Combine(UtilitiesFactory.Worker.LogFolder, "RevuFatalExceptionDump.log");

                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }

                using (StreamWriter oWriter = File.CreateText(fileName))
                {
                    oWriter.WriteLine("Fatal Exception Occured At: " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString());
                    oWriter.WriteLine("Exception: " + pException.Message);

                    oWriter.WriteLine("Method: " + pException.TargetSite?.ToString());

                    oWriter.WriteLine("StackTrace: " + pException.StackTrace);

                    oWriter.Flush();
                    oWriter.Close();
                }

                

            }
            catch { }
        }

        private void m_oTimer_Tick( object sender, EventArgs e )
        {
            try
            {
                // Disabling and disposing first makes this a one-shot handler, so the DoEvents
                // below cannot let the timer re-enter.
                m_oTimer.Enabled = false;
                m_oTimer.Dispose();

                // Pumps messages every 25 ms until the main form exists or creation has failed.
                // InitRedline runs in the constructor, so m_oMain is normally already set and the
                // loop body does not run.
                while (m_oMain == null && !m_bApplicationDied) //if dms died, it will set this to true
                {
                    FS.DoEvents();
                    Thread.Sleep(25);
                }

                // Closing the splash, which is still MainForm, leads into OnMainFormClosed.
                MainForm.Close();
            }
            catch (Exception ex)
            {
                PDFUtil.Report?.Err(ex);
            }

       }

        protected override void OnMainFormClosed( object sender, EventArgs e )
        {
            // After a failure, closing the splash ends the message loop instead of showing the
            // main form.
            if (m_bApplicationDied)
            {
                base.OnMainFormClosed(sender, e);
                return;
            }

            if (sender == m_oSplash)
            {
                if (m_oMain != null)
                {
                    // Once MainForm is reassigned, the context tracks FormRedline, so its later
                    // close comes back here with sender equal to m_oMain.
                    MainForm = m_oMain;
                    MainForm.Show();

                    m_oMain.OnSplashContextClosed();
                }
            }
            else if (sender == m_oMain) //then we are done
            {
                // The base implementation exits the thread's message loop.
                base.OnMainFormClosed(sender, e);
            }
        }
        #endregion Methods |=======================================================================

    }
}
