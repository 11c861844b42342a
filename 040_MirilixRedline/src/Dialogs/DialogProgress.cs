using System;
using System.Windows.Forms;
using System.Threading;

namespace Mirilix.Framework.Dialogs
{
    public partial class DialogProgress : Dialog
    {
        /// <summary>
        /// One delegate serves the process, cancel and close events; it receives the dialog.
        /// </summary>
        public delegate void ProgressProcess(DialogProgress pDialog);
        private delegate void SetMessageHandler(string pMessage);
        private delegate void SetProgressHandler(float pProgress);

        public event ProgressProcess OnProgressProcess;
        public event ProgressProcess OnProgressCancel;
        public event ProgressProcess OnProgressClose;

        private Thread m_oThread = null;
        private string m_sText = null;
        private bool m_bAbortable;
        private bool m_bCompleted;

        public DialogProgress()
        {
            m_bAbortable = true;

            InitializeComponent();
        }

        public string Message
        {
            get { return m_oLabelMessage.Text; }
            set
            {
                // The setters may be called from the worker thread, so they are marshalled with
                // BeginInvoke. Before the handle exists, BeginInvoke would throw, so the value is
                // set directly.
                if (Created)
                    BeginInvoke(new SetMessageHandler(SetMessage), new object[] { value });
                else
                    SetMessage(value);
            }
        }

        /// <summary>
        /// The second message line, under the first. The setter may be called from the worker thread.
        /// </summary>
        public string Message2
        {
            get { return m_oLabelMessage2.Text; }
            set
            {
                if (Created)
                    BeginInvoke(new SetMessageHandler(SetMessage2), new object[] { value });
                else
                    SetMessage2(value);
            }
        }

        private void SetMessage2(string pMessage)
        {
            m_oLabelMessage2.Text = pMessage;
            Application.DoEvents();
        }

        /// <summary>
        /// Whether the cancel button shows.
        /// </summary>
        public bool ShowCancel
        {
            get { return buttonCancel.Visible; }
            set { buttonCancel.Visible = value; }
        }

        /// <summary>
        /// Cancels the process as the cancel button does and closes the dialog with Cancel. May be
        /// called from the worker thread.
        /// </summary>
        public void Cancel()
        {
            buttonCancel_Click(this, EventArgs.Empty);
            if (Created)
                BeginInvoke(new MethodInvoker(delegate { DialogResult = DialogResult.Cancel; }));
            else
                DialogResult = DialogResult.Cancel;
        }

        private void SetMessage(string pMessage)
        {
            m_oLabelMessage.Text = pMessage;
            // Pumps messages so the label repaints while work is in progress.
            Application.DoEvents();
        }

        public float Progress
        {
            get { return ((float)m_oProgressBar.Value / m_oProgressBar.Maximum); }
            set
            {
                if (Created)
                    BeginInvoke(new SetProgressHandler(SetProgress), new object[] { value });
                else
                    SetProgress(value);
            }
        }

        private void SetProgress(float pProgress)
        {
            // With Maximum 100, a progress of 0.375 gives 37, and values above 1 are clamped to
            // Maximum.
            int iPercent = (int)Math.Min(m_oProgressBar.Maximum, pProgress * m_oProgressBar.Maximum);

            var oBuilder = new System.Text.StringBuilder();
            oBuilder.Append(m_sText);
            oBuilder.Append("... ");
            oBuilder.Append(iPercent);
            oBuilder.Append('%');
            // The caption becomes the saved text plus a suffix, for example "<caption>... 37%".
            Text = oBuilder.ToString();


            m_oProgressBar.Value = iPercent;
        }

        private void _Thread()
        {
            if (OnProgressProcess != null)
                OnProgressProcess(this);
            m_bCompleted = true;

            // This closes the dialog with OK once the process handler returns. An aborted thread
            // never reaches it.
            DialogResult = DialogResult.OK;
        }

        private void DialogProgress_Shown(object sender, EventArgs e)
        {
            // The caption is captured before SetProgress rewrites Text, so percentages never stack
            // up.
            m_sText = Text;
            // Starting on Shown ensures the handle exists before the worker calls BeginInvoke.
            // A delayed show has started the worker already; if it completed meanwhile, the
            // dialog closes at once.
            if (m_oThread == null)
            {
                m_oThread = new Thread(new ThreadStart(_Thread));
                m_oThread.Start();
            }
            else if (m_bCompleted)
            {
                DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Starts the process at once and shows the dialog only if the process has not completed
        /// within the delay, in milliseconds. Messages are pumped while it waits, in 250 ms slices.
        /// A process that completes in time closes the dialog without showing it (OnProgressClose
        /// is raised) and gives OK.
        /// </summary>
        public DialogResult ShowDialog(IWin32Window pOwner, int pDelay)
        {
            m_sText = Text;
            m_oThread = new Thread(new ThreadStart(_Thread));
            m_oThread.Start();

            int iWaited = 0;
            while (iWaited < pDelay)
            {
                Application.DoEvents();
                int iSlice = Math.Min(250, pDelay - iWaited);
                if (m_oThread.Join(iSlice))
                {
                    Application.DoEvents();
                    if (OnProgressClose != null)
                        OnProgressClose(this);
                    return DialogResult.OK;
                }
                iWaited += iSlice;
            }
            return ShowDialog(pOwner);
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            try
            {
                // The cancel event is raised before any abort. Exceptions from the event or from
                // Abort are swallowed.
                if (OnProgressCancel != null)
                    OnProgressCancel(this);

                if (Abortable)
                    m_oThread.Abort();
            }
            catch (Exception)
            {
            }
        }

        private void DialogProgress_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (OnProgressClose != null)
                OnProgressClose(this);
        }

        /// <summary>
        /// True once the process handler has returned.
        /// </summary>
        public bool Completed
        {
            get { return m_bCompleted; }
        }

        /// <summary>
        /// When false, Cancel only raises OnProgressCancel and leaves the worker running.
        /// </summary>
        public bool Abortable
        {
            get { return m_bAbortable; }
            set { m_bAbortable = value; }
        }

        private void DialogProgress_Load(object sender, EventArgs e)
        {
        }
    }
}
