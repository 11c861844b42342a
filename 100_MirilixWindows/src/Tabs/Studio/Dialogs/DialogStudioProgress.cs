using System;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using DradeZa;
using Mirilix.Framework.Dialogs;
using Mirilix.Windows.DMS;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Runs a piece of collaboration work (sign-in, joining, connecting) off the UI thread and shows
    /// a progress dialog only when the work takes longer than a given time, so quick work shows
    /// nothing. The dialog closes by itself when the work ends; Cancel, where offered, closes it
    /// early and leaves the work to finish in the background.
    /// </summary>
    public class DialogStudioProgress : Dialog
    {
        private Label labelMessage;
        private ProgressBar progressBar;
        private System.Windows.Forms.Timer timerDone;
        private readonly ManualResetEventSlim _done;
        private readonly DateTime _deadline;

        private DialogStudioProgress(string pMessage, bool pCanCancel, ManualResetEventSlim pDone, DateTime pDeadline)
        {
            _done = pDone;
            _deadline = pDeadline;
            InitializeComponent();
            labelMessage.Text = pMessage;
            buttonCancel.Visible = pCanCancel;
        }

        /// <summary>
        /// Runs pAction and waits for it. Returns Cancel when the user cancelled the dialog, else
        /// OK; an exception the work throws is thrown again here unless the user cancelled.
        /// </summary>
        /// <param name="pShowAfterMilliseconds">How long the work may run before the dialog shows.</param>
        public static DialogResult RunProgress(string pMessage, bool pCanCancel, Handler pAction, double pShowAfterMilliseconds)
        {
            return RunProgress(pMessage, pCanCancel, pAction, Redline.Core?.ParentWindow, pShowAfterMilliseconds);
        }

        /// <summary>
        /// As RunProgress above, the dialog shown over the document manager's window.
        /// </summary>
        public static DialogResult RunProgress(string pMessage, bool pCanCancel, Handler pAction, IWinDMSManager pDMSManager, double pShowAfterMilliseconds)
        {
            return RunProgress(pMessage, pCanCancel, pAction, pDMSManager?.ParentForm, pShowAfterMilliseconds);
        }

        /// <summary>
        /// As RunProgress above, the dialog shown at once over the document manager's window, but
        /// waiting for the work at most iTimeoutMS: the dialog then closes and the work goes on in
        /// the background (an exception it throws later is not seen here).
        /// </summary>
        public static DialogResult RunProgress(string pMessage, bool pCanCancel, Handler pAction, IWinDMSManager pDMSManager, int iTimeoutMS)
        {
            return RunProgress(pMessage, pCanCancel, pAction, pDMSManager?.ParentForm, 0d, iTimeoutMS);
        }

        private static DialogResult RunProgress(string pMessage, bool pCanCancel, Handler pAction, IWin32Window pOwner, double pShowAfterMilliseconds, int pTimeoutMilliseconds = Timeout.Infinite)
        {
            DateTime deadline = pTimeoutMilliseconds == Timeout.Infinite ? DateTime.MaxValue : DateTime.Now.AddMilliseconds(pTimeoutMilliseconds);
            Exception error = null;
            ManualResetEventSlim done = new ManualResetEventSlim();
            Thread worker = new Thread(() =>
            {
                try
                {
                    pAction();
                }
                catch (Exception e)
                {
                    error = e;
                }
                finally
                {
                    done.Set();
                }
            });
            worker.IsBackground = true;
            worker.Start();

            DialogResult result = DialogResult.OK;
            if (!done.Wait(TimeSpan.FromMilliseconds(Math.Max(0d, pShowAfterMilliseconds))))
            {
                using (DialogStudioProgress dialog = new DialogStudioProgress(pMessage, pCanCancel, done, deadline))
                {
                    result = dialog.ShowDialog(pOwner) == DialogResult.Cancel ? DialogResult.Cancel : DialogResult.OK;
                }
            }

            if (result != DialogResult.Cancel && error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
            return result;
        }

        private void timerDone_Tick(object sender, EventArgs e)
        {
            if (!_done.IsSet && DateTime.Now < _deadline)
                return;
            timerDone.Stop();
            DialogResult = DialogResult.OK;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                timerDone.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            labelMessage = new Label();
            progressBar = new ProgressBar();
            timerDone = new System.Windows.Forms.Timer();
            SuspendLayout();
            labelMessage.AutoSize = true;
            labelMessage.Location = new Point(12, 12);
            labelMessage.Name = "labelMessage";
            progressBar.Location = new Point(12, 36);
            progressBar.Name = "progressBar";
            progressBar.Style = ProgressBarStyle.Marquee;
            progressBar.Width = ClientSize.Width - 24;
            progressBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            buttonOK.Visible = false;
            timerDone.Interval = 100;
            timerDone.Tick += new EventHandler(timerDone_Tick);
            timerDone.Start();
            Controls.Add(labelMessage);
            Controls.Add(progressBar);
            ControlBox = false;
            Name = "DialogStudioProgress";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
