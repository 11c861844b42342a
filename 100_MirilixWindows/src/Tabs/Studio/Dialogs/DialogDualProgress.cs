/*
 * A modal progress form with an overall bar and an operation bar that runs a task in three phases
 * on a background thread: starting, execute and finished, each raised as an event to its
 * subscribers. The thread is created in the constructor, started when the form loads, and finally
 * sets DialogResult on the UI thread from State: OK if the task finished, Cancel otherwise, which
 * closes the form. The text and percentage setters can be called from the worker thread because
 * they marshal to the UI thread with Invoke. The cancel button raises UserCanceledEvent, whose
 * subscribers decide through CancelEventArgs.Cancel whether State moves to canceling; mStateLock
 * keeps that change from interleaving with the finishing transition on the worker thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs;
using Mirilix.Utilities;
using Mirilix.Utilities.Brand;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
    public partial class DialogDualProgress : Dialog
    {
        #region Member Variables

        /// <summary>
        /// Backing delegates for the four events, updated only through the CompareExchange loops
        /// below.
        /// </summary>
        private Action mStartingTask;
        private Action mExecuteTask;
        private Action mFinishedTask;
        private Action<CancelEventArgs> mUserCanceled;
        /// <summary>
        /// Shared by RaiseUserCanceledEvent on the UI thread and RaiseFinishedTaskEvent on the
        /// worker thread, so their read-then-write of State cannot interleave.
        /// </summary>
        private readonly object mStateLock = new object();
        #endregion

        #region Events

        /// <summary>
        /// Same lock-free retry loop as in ADualProgress: a new combined delegate is swapped in
        /// only if the field is unchanged since it was read.
        /// </summary>
        public event Action StartingTaskEvent
        {
            add
            {
                Action exchange = mStartingTask;
                Action comparand;
                do
                {
                    comparand = exchange;
                    Action value2 = (Action)Delegate.Combine(comparand, value);
                    exchange = Interlocked.CompareExchange<Action>(ref mStartingTask, value2, comparand);
                }
                while (exchange != comparand);
            }

            remove
            {
                Action exchange = mStartingTask;
                Action comparand;
                do
                {
                    comparand = exchange;
                    Action value2 = (Action)Delegate.Remove(comparand, value);
                    exchange = Interlocked.CompareExchange<Action>(ref mStartingTask, value2, comparand);
                }
                while (exchange != comparand);
            }
        }

        /// <summary>
        /// Subscribers run on the worker thread, so they must not touch controls directly except
        /// through the marshaling setters.
        /// </summary>
        public event Action ExecuteTaskEvent
        {
            add
            {
                Action exchange = mExecuteTask;
                Action comparand;
                do
                {
                    comparand = exchange;
                    Action value2 = (Action)Delegate.Combine(comparand, value);
                    exchange = Interlocked.CompareExchange<Action>(ref mExecuteTask, value2, comparand);
                }
                while (exchange != comparand);
            }

            remove
            {
                Action exchange = mExecuteTask;
                Action comparand;
                do
                {
                    comparand = exchange;
                    Action value2 = (Action)Delegate.Remove(comparand, value);
                    exchange = Interlocked.CompareExchange<Action>(ref mExecuteTask, value2, comparand);
                }
                while (exchange != comparand);
            }
        }

        public event Action FinishedTaskEvent
        {
            add
            {
                Action exchange = mFinishedTask;
                Action comparand;
                do
                {
                    comparand = exchange;
                    Action value2 = (Action)Delegate.Combine(comparand, value);
                    exchange = Interlocked.CompareExchange<Action>(ref mFinishedTask, value2, comparand);
                }
                while (exchange != comparand);
            }

            remove
            {
                Action exchange = mFinishedTask;
                Action comparand;
                do
                {
                    comparand = exchange;
                    Action value2 = (Action)Delegate.Remove(comparand, value);
                    exchange = Interlocked.CompareExchange<Action>(ref mFinishedTask, value2, comparand);
                }
                while (exchange != comparand);
            }
        }

        /// <summary>
        /// Raised on the UI thread from the cancel button; a subscriber sets Cancel to true to veto
        /// the cancel request.
        /// </summary>
        public event Action<CancelEventArgs> UserCanceledEvent
        {
            add
            {
                Action<CancelEventArgs> exchange = mUserCanceled;
                Action<CancelEventArgs> comparand;
                do
                {
                    comparand = exchange;
                    Action<CancelEventArgs> value2 = (Action<CancelEventArgs>)Delegate.Combine(comparand, value);
                    exchange = Interlocked.CompareExchange(ref mUserCanceled, value2, comparand);
                }
                while (exchange != comparand);
            }

            remove
            {
                Action<CancelEventArgs> exchange = mUserCanceled;
                Action<CancelEventArgs> comparand;
                do
                {
                    comparand = exchange;
                    Action<CancelEventArgs> value2 = (Action<CancelEventArgs>)Delegate.Remove(comparand, value);
                    exchange = Interlocked.CompareExchange(ref mUserCanceled, value2, comparand);
                }
                while (exchange != comparand);
            }
        }

        #endregion
        #region Constructors

        /// <summary>
        /// Builds the controls, sets the bars to 1000 steps and State to Initialized, and prepares
        /// the worker thread without starting it.
        /// </summary>
        public DialogDualProgress()
        {
            // Start by instantiating the forms components.
            InitializeComponent();

            Text = BrandManager.ProductNameShort;
            // 1000 steps give a resolution of 0.1 percent: a fraction of 0.4567 becomes
            // Floor(456.7) = 456 steps.
            progressBarOverall.Maximum = 1000;
            progressBarOperation.Maximum = 1000;
            Delay = TimeSpan.FromMilliseconds(500);
            State = States.Initialized;
            var control = this;

            // The three phases always run in this order; each Raise method checks State itself, so
            // a cancel before the thread starts skips straight to the finished phase.
            mThread = ThreadFactory.Create((mParameter) =>
            {
                RaiseStartingTaskEvent();
                RaiseExecuteTaskEvent();
                RaiseFinishedTaskEvent();

                // DialogResult must be set on the UI thread; setting it on a modal form closes it,
                // so the form stays open until all three phases return.
                control.Invoke(new MethodInvoker(delegate
                {
                    if (State == States.Finished)
                        DialogResult = DialogResult.OK;
                    else
                        DialogResult = DialogResult.Cancel;
                }));
            });

            // A background thread does not keep the process alive if the application exits while
            // the task is still running.
            mThread.IsBackground = true;
        }
        #endregion

        #region Properties

        public TimeSpan Delay { get; set; }

        /// <summary>
        /// Moves Initialized, Started, Running, then Finished, or through Canceling to Canceled;
        /// only this class changes it.
        /// </summary>
        public States State { get; private set; }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                //Disables window close button.
                cp.ClassStyle |= 0x200;
                return cp;
            }
        }

        /// <summary>
        /// Setting from the worker thread blocks it until the UI thread has applied the text;
        /// Refresh repaints the label right away.
        /// </summary>
        public string OverallText
        {
            get
            {
                return labelOverall.Text;
            }

            set
            {
                // Guard against concurrent access on cross thread
                Action action = delegate () 
                {
                    labelOverall.Text = value;
                    labelOverall.Refresh();
                };

                if (labelOverall.InvokeRequired)
                    labelOverall.Invoke(action);
                else
                    action();
            }
        }

        /// <summary>
        /// Same marshaling as OverallText, applied to the operation caption.
        /// </summary>
        public string OperationText
        {
            get
            {
                return labelOperation.Text;
            }

            set
            {
                // Guard against concurrent access on cross thread
                Action action = delegate ()
                {
                    labelOperation.Text = value;
                    labelOperation.Refresh();
                };

                if (labelOperation.InvokeRequired)
                    labelOperation.Invoke(action);
                else
                    action();
            }
        }

        /// <summary>
        /// Same marshaling as OverallText, applied to the message label below the bars.
        /// </summary>
        public string MesssageText
        {
            get
            {
                return labelMessage.Text;
            }
            set
            {
                // Guard against concurrent access on cross thread
                Action action = delegate ()
                {
                    labelMessage.Text = value;
                    labelMessage.Refresh();
                };

                if (labelMessage.InvokeRequired)
                    labelMessage.Invoke(action);
                else
                    action.Invoke();
            }
        }


        /// <summary>
        /// The getter returns the bar position as a fraction of its Maximum; the setter expects a
        /// fraction from 0 to 1, and a value outside that range puts an out-of-range step count
        /// into ProgressBar.Value, which throws.
        /// </summary>
        public double OverallPercentage
        {
            get
            {
                return (double)progressBarOverall.Value / (double)progressBarOverall.Maximum;
            }

            set
            {
                // Example: 0.25 times 1000 gives 250 steps, and the window title becomes the short
                // product name followed by "... 25%".
                int steps = (int)Math.Floor(value * (double)progressBarOperation.Maximum);

                Action action = delegate ()
                {
                    progressBarOverall.Value = steps;

                    // The percentage is recomputed from the bar itself and truncated to an int, so
                    // 456 of 1000 steps shows 45%.
                    double p = 100.0 * progressBarOverall.Value / progressBarOverall.Maximum;
                    Text = string.Format("{0}... {1}%", BrandManager.ProductNameShort, (int)p);
                };

                if (progressBarOverall.InvokeRequired)
                    progressBarOverall.Invoke(action);
                else
                    action();
            }
        }

        /// <summary>
        /// Scaled the same way as OverallPercentage, but only the bar changes, not the window
        /// title.
        /// </summary>
        public double OperationPercentage
        {
            get
            {
                return (double)progressBarOperation.Value / (double)progressBarOperation.Maximum;
            }

            set
            {
                int steps = (int)Math.Floor(value * (double)progressBarOperation.Maximum);

                Action action = delegate ()
                {
                    progressBarOperation.Value = steps;
                };

                if (progressBarOperation.InvokeRequired)
                    progressBarOperation.Invoke(action);
                else
                    action();
            }
        }


        #endregion

        #region Functions

        /// <summary>
        /// Wired to the cancel button's Click in InitializeComponent. After subscribers answer, a
        /// cancel during a run leaves State at Canceling, so DialogResult None keeps the form open
        /// until the worker finishes and closes it with Cancel.
        /// </summary>
        private void DialogDualProgress_FormClosing(object sender, EventArgs e)
        {
            // A new CancelEventArgs starts with Cancel false, so with no subscribers the cancel
            // always goes ahead.
            RaiseUserCanceledEvent(new CancelEventArgs());
            switch (State)
            {
                case States.Canceled:
                    DialogResult = DialogResult.Cancel;
                    break;

                case States.Finished:
                    DialogResult = DialogResult.OK;
                    break;

                // None on a modal form keeps it open, which is what happens when the user vetoes
                // the cancel or the task is still stopping.
                default:
                    DialogResult = DialogResult.None;
                    break;
            }
        }

        /// <summary>
        /// Starting here rather than in the constructor ensures the form's handle exists before the
        /// worker calls Invoke on it.
        /// </summary>
        private void DialogDualProgress_Load(object sender, EventArgs e)
        {
            mThread.Start();
        }

        /// <summary>
        /// The event is raised before taking the lock, so a subscriber's modal question does not
        /// hold mStateLock while it waits for the user.
        /// </summary>
        protected void RaiseUserCanceledEvent(CancelEventArgs args)
        {
            if (mUserCanceled != null)
                mUserCanceled(args);

            // An accepted cancel during any phase before Finished gives Canceling; after Finished
            // it gives Canceled, which the caller maps to DialogResult Cancel. A vetoed cancel
            // leaves State unchanged.
            lock (mStateLock)
            {
                if(!args.Cancel && State != States.Finished)
                    State = States.Canceling;
                else if(!args.Cancel && State == States.Finished)
                    State = States.Canceled;
            }
        }

        /// <summary>
        /// Runs only from Initialized, so a cancel accepted before the thread starts skips the
        /// starting handlers.
        /// </summary>
        protected void RaiseStartingTaskEvent()
        {
            if (State == States.Initialized)
            {
                if (mStartingTask != null)
                    mStartingTask();

                State = States.Started;
            }

        }
        /// <summary>
        /// State becomes Running before the handlers run, so a cancel during the task moves it to
        /// Canceling and the finished phase can tell the two apart.
        /// </summary>
        protected void RaiseExecuteTaskEvent()
        {
            if (State == States.Started)
            {
                State = States.Running;
                if (mExecuteTask != null)
                    mExecuteTask();
            }
        }

        /// <summary>
        /// The finished handlers always run, even after a cancel, so the bars are filled in both
        /// outcomes.
        /// </summary>
        protected void RaiseFinishedTaskEvent()
        {
            if (mFinishedTask != null)
                mFinishedTask();

            // Running becomes Finished and Canceling becomes Canceled; the worker's closing Invoke
            // then maps these to OK and Cancel.
            lock (mStateLock)
            {
                if (State == States.Running)
                {
                    State = States.Finished;
                }
                else if (State == States.Canceling)
                {
                    State = States.Canceled;
                }
            }
        }
        #endregion

        #region Form designer

        /// <summary>
        /// Disposes the designer component container if one exists, then lets the base form release
        /// its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each SetChildIndex call moves a control to index 0, the front of the z-order, so
        /// labelMessage, set last, ends up frontmost.
        /// </summary>
        private void InitializeComponent()
        {
            // ***************************************************************************************************
            // Init phase
            // ***************************************************************************************************
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogDualProgress));
            labelOverall = new System.Windows.Forms.Label();
            progressBarOverall = new System.Windows.Forms.ProgressBar();
            labelOperation = new System.Windows.Forms.Label();
            progressBarOperation = new System.Windows.Forms.ProgressBar();
            labelMessage = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Click += new System.EventHandler(this.DialogDualProgress_FormClosing);

            // 
            // labelOverall
            // 
            resources.ApplyResources(this.labelOverall, "labelOverall");
            this.labelOverall.Name = "labelOverall";
            // 
            // progressBarOverall
            // 
            resources.ApplyResources(this.progressBarOverall, "progressBarOverall");
            this.progressBarOverall.Name = "progressBarOverall";
            // 
            // labelOperation
            // 
            resources.ApplyResources(this.labelOperation, "labelOperation");
            this.labelOperation.Name = "labelOperation";
            // 
            // progressBarOperation
            // 
            resources.ApplyResources(this.progressBarOperation, "progressBarOperation");
            this.progressBarOperation.Name = "progressBarOperation";
            // 
            // labelMessage
            // 
            resources.ApplyResources(this.labelMessage, "labelMessage");
            this.labelMessage.Name = "labelMessage";
            // 
            // DialogDualProgress
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.progressBarOperation);
            this.Controls.Add(this.labelOverall);
            this.Controls.Add(this.progressBarOverall);
            this.Controls.Add(this.labelOperation);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.Name = "DialogDualProgress";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Load += new System.EventHandler(this.DialogDualProgress_Load);
            this.Controls.SetChildIndex(this.labelOperation, 0);
            this.Controls.SetChildIndex(this.progressBarOverall, 0);
            this.Controls.SetChildIndex(this.labelOverall, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.progressBarOperation, 0);
            this.Controls.SetChildIndex(this.labelMessage, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
        #region Member Variables        
        /// <summary>
        /// Runs the three task phases; created in the constructor and started once, in
        /// DialogDualProgress_Load.
        /// </summary>
        private Thread mThread;
        private IContainer components = null;

        private System.Windows.Forms.Label labelOverall;
        private System.Windows.Forms.ProgressBar progressBarOverall;
        private System.Windows.Forms.Label labelOperation;
        private System.Windows.Forms.ProgressBar progressBarOperation;
        private System.Windows.Forms.Label labelMessage;
        #endregion

        #region InnerTypes

        /// <summary>
        /// Declared in lifecycle order; Finished and Canceled are the two end states the worker
        /// reports as OK and Cancel.
        /// </summary>
        public enum States
        {
            Initialized,
            Started,
            Running,
            Finished,
            Canceling,
            Canceled
        }
        #endregion
    }
}
