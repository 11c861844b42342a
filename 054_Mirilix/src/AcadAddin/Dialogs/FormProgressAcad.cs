/*
 * Modal WinForms progress dialog that a background worker drives through IProgressCallback.
 * ProgressShow queues the worker on the thread pool, passes it the form as its state object, and
 * then blocks in ShowDialog. The worker's Begin, SetText, Increment, StepTo and End calls are
 * marshalled to the UI thread with Invoke. Begin and End first wait on initEvent, which OnLoad
 * sets. Closing the form by any route sets abortEvent, and the worker learns of it by polling
 * IsAborting or through Inc, which throws. A timer adds slow automatic progress between real
 * updates.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Plugin.Localization;

namespace Mirilix.AcadAddin.Dialogs
{
    /// <summary>
    /// A WinForm with a progress bar in, based on the IProgressCallback interface.
    /// </summary>
    public class FormProgressAcad : Form, IProgressCallback
    {
        /// <summary>
        /// ShowRange delegate / callback with initial values.
        /// </summary>
        public delegate void RangeInvoker(int minimum, int maximum);

        /// <summary>
        /// ShowText dlegate.
        /// </summary>
        public delegate void SetTextInvoker(string text);

        /// <summary>
        /// Increment delegate.
        /// </summary>
        public delegate void IncrementInvoker(double val);

        /// <summary>
        /// Step to delegate.
        /// </summary>
        public delegate void StepToInvoker(double val);

        private System.ComponentModel.IContainer components;
        private bool reachedEnd = false;
        private string titleRoot = "";
        private System.Windows.Forms.Timer timerStep;
        /// <summary>
        /// Set once in OnLoad. Begin and End block on it so that Invoke is not called before the
        /// window handle exists.
        /// </summary>
        private ManualResetEvent initEvent = new ManualResetEvent(false);
        /// <summary>
        /// Set by AbortWork when the form closes and never reset. IsAborting polls it without
        /// waiting.
        /// </summary>
        private ManualResetEvent abortEvent = new ManualResetEvent(false);
        /// <summary>
        /// Cleared in OnClosing so that a later End does not try to close a form that is already
        /// closing.
        /// </summary>
        private bool requiresClose = true;
        /// <summary>
        /// Stays OK only if the close came from DoEnd. OnClosing switches it to Cancel otherwise.
        /// </summary>
        private int _result = (int)DialogResult.OK;
        private bool _enableTimer = true;
        private System.Windows.Forms.Label label;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Button cancelButton;

        public int Result { get { return _result; } set { _result = value; } }
        public bool EnableTimer { get { return _enableTimer; } set { _enableTimer = value; } }

        #region Progress callback

        public FormProgressAcad(string pTitle)
        {
            _enableTimer = true;
            InitializeComponent();
            LocalizeTextContent();
            this.Text = pTitle;
        }

        /// <summary>
        /// Returns only after the dialog has closed. If ShowDialog with the owner throws, the
        /// dialog is shown again without an owner.
        /// </summary>
        public static FormProgressAcad ProgressShow(IWin32Window pOwner, WaitCallback pWCB, string pTitle)
        {
            FormProgressAcad pfrm = new FormProgressAcad(pTitle);

            if (pWCB != null)
            {
                ThreadPool.QueueUserWorkItem(pWCB, pfrm);
            }

            try
            {
                pfrm.ShowDialog(pOwner);
            }
            catch (System.Exception)
            {
                pfrm.ShowDialog();
            }

            return pfrm;
        }

        /// <summary>
        /// Throwing unwinds the worker once the dialog has closed. DoEvents pumps messages on the
        /// calling thread.
        /// </summary>
        public static void Inc(IProgressCallback callback, int pIncVal)
        {
            if (callback != null)
            {
                if (callback.IsAborting)
                {
                    throw new System.Exception("User cancel!");
                }
                callback.Increment(pIncVal);
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Any exception, including one raised inside DoBegin and passed back through Invoke, is
        /// swallowed.
        /// </summary>
        public void Begin(int minimum, int maximum)
        {
            try
            {
                // Safe guard: cannot call invoke before the window get loaded
                initEvent.WaitOne();
                Invoke(new RangeInvoker(DoBegin), new object[] { minimum, maximum });
            }
            catch { }
        }

        /// <summary>
        /// Does not wait for the load event. If Invoke fails because the window does not exist yet,
        /// the exception is swallowed and the text is dropped.
        /// </summary>
        public void SetText(string text)
        {
            try
            {
                Invoke(new SetTextInvoker(DoSetText), new object[] { text });
            }
            catch { }
        }

        public void Increment(double val)
        {
            try
            {
                Invoke(new IncrementInvoker(DoIncrement), new object[] { val });
            }
            catch { }
        }


        public void StepTo(double val)
        {
            try
            {
                Invoke(new StepToInvoker(DoStepTo), new object[] { val });
            }
            catch { }
        }

        public bool IsAborting
        {
            get
            {
                return abortEvent.WaitOne(0, false);
            }
        }

        public void End()
        {
            try
            {
                // Wait for the window to load so an early End still closes the dialog.
                initEvent.WaitOne();
                // False once closing has started, for example after a cancel, so no second close
                // is queued.
                if (requiresClose)
                {
                    Invoke(new MethodInvoker(DoEnd));
                }
            }
            catch { }
        }

        public void DoInvoke(ProgressCallbackHandler pHandler)
        {
            Invoke(pHandler);
        }


        #endregion

        void DoSetText(string text)
        {
            label.Text = text;
        }

        void DoIncrement(double val)
        {
            // The value is truncated, so an increment of 2.7 advances the bar by 2.
            progressBar.Increment((int)val);
            UpdateStatusText();
        }

        void DoStepTo(double val)
        {
            // Values above Maximum are ignored and leave the bar unchanged.
            if (val <= progressBar.Maximum)
            {
                progressBar.Value = (int)val;
                UpdateStatusText();
            }
        }

        void DoBegin(int minimum, int maximum)
        {
            reachedEnd = false;
            cancelButton.Enabled = true;
            timerStep.Enabled = _enableTimer;
            this.ControlBox = true;
            this.progressBar.Minimum = minimum;
            this.progressBar.Maximum = maximum;
            this.progressBar.Value = minimum;
            // The first Begin captures the title as the root. A later Begin keeps that root while
            // the title still carries its " - NN%" suffix, so suffixes do not pile up.
            if (titleRoot.Length == 0 || !base.Text.StartsWith(titleRoot + " - ", StringComparison.Ordinal))
            {
                titleRoot = base.Text;
            }
        }

        void DoEnd()
        {
            reachedEnd = true;
            this.Close();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The close box stays hidden until DoBegin shows it again.
            this.ControlBox = false;
            initEvent.Set();
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Any close not made by DoEnd, such as the Cancel button or the close box, records Cancel.
        /// The timer is stopped and the worker is signalled to abort.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            if (!reachedEnd)
            {
                _result = (int)DialogResult.Cancel;
            }
            timerStep.Enabled = false;
            requiresClose = false;
            AbortWork();
            base.OnClosing(e);
        }

        void UpdateStatusText()
        {
            // Uses integer percentage arithmetic. With a range of 0 to 200 and a value of 50, the
            // result is 50*100/200 = 25, giving "root - 25% " followed by the translated
            // completion text.
            base.Text = titleRoot + string.Format(" - {0:0}% " + CoreLoc.Translated.MSG_COMPLETE, (progressBar.Value - progressBar.Minimum) * 100 / (progressBar.Maximum - progressBar.Minimum));
        }

        private void AbortWork()
        {
            abortEvent.Set();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {

        }

        private void timerStep_Tick(object sender, EventArgs e)
        {
            // Each tick adds 1 but stops three short of Maximum, so with a maximum of 100 the
            // timer alone never passes 97.
            if (progressBar.Value < progressBar.Maximum - 3)
            {
                DoIncrement(1);
            }
        }
        /// <summary>
        /// The button's DialogResult is Cancel, so a click closes the modal dialog and goes through
        /// OnClosing. Handlers added here run in addition to that.
        /// </summary>
        public void AddCancelHandler(EventHandler pEventHandler)
        {
            cancelButton.Click += pEventHandler;
        }

        public bool AutoEllipsis
        {
            set
            {
                this.label.AutoEllipsis = value;
            }
        }

        /// <summary>
        /// The constructor overwrites this title with its pTitle argument right after this runs.
        /// </summary>
        private void LocalizeTextContent()
        {
            this.Text = CoreLoc.Translated.STR_GENERATING_U3D;
            cancelButton.Text = CoreLoc.Translated.ButtonCancel;
            label.Text = CoreLoc.Translated.StrPreparingElementsEllipsis;
        }

        #region Windows Forms Designer generated code
        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormProgressAcad));
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.label = new System.Windows.Forms.Label();
            this.cancelButton = new System.Windows.Forms.Button();
            this.timerStep = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            //
            // progressBar
            //
            resources.ApplyResources(this.progressBar, "progressBar");
            this.progressBar.Maximum = 100;
            this.progressBar.Name = "progressBar";
            this.progressBar.Step = 1;
            //
            // label
            //
            resources.ApplyResources(this.label, "label");
            this.label.Name = "label";
            //
            // cancelButton
            //
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            //
            // FormProgressAcad
            //
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.label);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormProgressAcad";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }
        #endregion
    }
}
