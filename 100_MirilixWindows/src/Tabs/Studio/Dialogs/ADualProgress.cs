/*
 * Abstract base for a long task that reports two levels of progress, overall and current
 * operation, through five events, and that runs inside a DialogDualProgress built by CreateDialog.
 * CreateDialog wires the dialog's starting, execute and finished phases: the starting and finished
 * phases reset or fill the bars, and the execute phase subscribes forwarding handlers that copy
 * each raised value into the dialog, calls the subclass's Operation, then always unsubscribes
 * them. A subclass reports progress only through the protected Raise methods. When the user
 * presses cancel, DialogCanceled asks a yes/no question, and only a Yes sets CancelOperation and
 * lets the dialog move to its canceling state.
 */
using System;
using System.Threading;
using Mirilix.Framework.Dialogs;
using Mirilix.Utilities;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
    /// <summary>
    /// Subclasses supply Operation plus the title and question text shown when the user tries to
    /// cancel.
    /// </summary>
    public abstract class ADualProgress
    {
        #region Events
        /// <summary>
        /// Each accessor reads the backing delegate, builds a new combined or reduced delegate, and
        /// swaps it in only if the field still holds the value it read; if another thread changed
        /// it in between, CompareExchange returns that newer value and the loop retries with it, so
        /// no subscription is lost.
        /// </summary>
        public event Action<string> OverallTextUpdateEvent
        {
            add
            {
                Action<string> exchange = mOverallTextUpdate;
                Action<string> comparand;
                do
                {
                    comparand = exchange;
                    Action<string> value2 = (Action<string>)Delegate.Combine(comparand, value);
                    exchange = Interlocked.CompareExchange(ref mOverallTextUpdate, value2, comparand);
                }
                while (exchange != comparand);
            }

            remove
            {
                Action<string> exchange = mOverallTextUpdate;
                Action<string> comparand;
                do
                {
                    comparand = exchange;
                    Action<string> value2 = (Action<string>)Delegate.Remove(comparand, value);
                    exchange = Interlocked.CompareExchange(ref mOverallTextUpdate, value2, comparand);
                }
                while (exchange != comparand);
            }
        }

        /// <summary>
        /// Carries a fraction from 0 to 1, which the dialog scales to its 1000-step bars; the
        /// finished phase sets 1 for a full bar.
        /// </summary>
        public event Action<double> OverallPercentageUpdateEvent
        {
            add
            {
                Action<double> exchange = mOverallPercentageUpdate;
                Action<double> comparand;
                do
                {
                    comparand = exchange;
                    Action<double> value2 = (Action<double>)Delegate.Combine(comparand, value);
                    exchange = Interlocked.CompareExchange(ref mOverallPercentageUpdate, value2, comparand);
                }
                while (exchange != comparand);
            }

            remove
            {
                Action<double> exchange = mOverallPercentageUpdate;
                Action<double> comparand;
                do
                {
                    comparand = exchange;
                    Action<double> value2 = (Action<double>)Delegate.Remove(comparand, value);
                    exchange = Interlocked.CompareExchange(ref mOverallPercentageUpdate, value2, comparand);
                }
                while (exchange != comparand);
            }
        }

        /// <summary>
        /// Same retry loop as the other events; carries the caption for the current operation
        /// rather than the whole task.
        /// </summary>
        public event Action<string> OperationTextUpdateEvent
        {
            add
            {
                Action<string> exchange = mOperationTextUpdate;
                Action<string> comparand;
                do
                {
                    comparand = exchange;
                    Action<string> value2 = (Action<string>)Delegate.Combine(comparand, value);
                    exchange = Interlocked.CompareExchange(ref mOperationTextUpdate, value2, comparand);
                }
                while (exchange != comparand);
            }

            remove
            {
                Action<string> exchange = mOperationTextUpdate;
                Action<string> comparand;
                do
                {
                    comparand = exchange;
                    Action<string> value2 = (Action<string>)Delegate.Remove(comparand, value);
                    exchange = Interlocked.CompareExchange(ref mOperationTextUpdate, value2, comparand);
                }
                while (exchange != comparand);
            }
        }

        /// <summary>
        /// Fraction from 0 to 1 for the current operation's bar, scaled the same way as the overall
        /// value.
        /// </summary>
        public event Action<double> OperationPercentageUpdateEvent
        {
            add
            {
                Action<double> exchange = mOperationPercentageUpdate;
                Action<double> comparand;
                do
                {
                    comparand = exchange;
                    Action<double> value2 = (Action<double>)Delegate.Combine(comparand, value);
                    exchange = Interlocked.CompareExchange(ref mOperationPercentageUpdate, value2, comparand);
                }
                while (exchange != comparand);
            }

            remove
            {
                Action<double> exchange = mOperationPercentageUpdate;
                Action<double> comparand;
                do
                {
                    comparand = exchange;
                    Action<double> value2 = (Action<double>)Delegate.Remove(comparand, value);
                    exchange = Interlocked.CompareExchange(ref mOperationPercentageUpdate, value2, comparand);
                }
                while (exchange != comparand);
            }
        }

        /// <summary>
        /// Carries a free-form line shown below the bars; the starting and finished phases clear it
        /// to an empty string.
        /// </summary>
        public event Action<string> OperationMessageUpdateEvent
        {
            add
            {
                Action<string> exchange = mOperationMessageUpdate;
                Action<string> comparand;
                do
                {
                    comparand = exchange;
                    Action<string> value2 = (Action<string>)Delegate.Combine(comparand, value);
                    exchange = Interlocked.CompareExchange(ref mOperationMessageUpdate, value2, comparand);
                }
                while (exchange != comparand);
            }

            remove
            {
                Action<string> exchange = mOperationMessageUpdate;
                Action<string> comparand;
                do
                {
                    comparand = exchange;
                    Action<string> value2 = (Action<string>)Delegate.Remove(comparand, value);
                    exchange = Interlocked.CompareExchange(ref mOperationMessageUpdate, value2, comparand);
                }
                while (exchange != comparand);
            }
        }

        #endregion

        #region Properties
        /// <summary>
        /// Set to true only by DialogCanceled on a Yes answer and reset by CreateDialog and the
        /// constructor; the base class never stops Operation itself, so a cancel takes effect only
        /// if Operation reads this flag.
        /// </summary>
        public bool CancelOperation { get; set; }

        /// <summary>
        /// Read by DialogCanceled to build the yes/no confirmation each time the user presses
        /// cancel.
        /// </summary>
        public abstract String CancelDialogTitle { get; }
        public abstract String CancelDialogQuestion { get; }

        #endregion

        #region Constructors

        public ADualProgress()
        {
            CancelOperation = false;
        }


        /// <summary>
        /// Each call builds a fresh dialog with its own handlers; the caller is responsible for
        /// showing it, and the task runs only once the dialog loads.
        /// </summary>
        public DialogDualProgress CreateDialog()
        {
            // Clears any cancel left over from an earlier dialog built by this same instance, so a
            // new run does not start already canceled.
            CancelOperation = false;
            DialogDualProgress dialog = new DialogDualProgress();

            // Hook for event StartingTaskEvent
            dialog.StartingTaskEvent += delegate ()
            {
                // Runs on the dialog's worker thread before the execute phase; the dialog's
                // setters marshal these values to the UI thread.
                dialog.OverallText = string.Format("{0}...", Mirilix.Windows.Properties.Resources.StartingTaskText());
                dialog.OverallPercentage = 0;
                dialog.OperationText = string.Format("{0}...", Mirilix.Windows.Properties.Resources.StartingTaskText());
                dialog.OperationPercentage = 0;
                dialog.MesssageText = string.Empty;
            };

            // Hook for event ExecuteTaskEvent
            dialog.ExecuteTaskEvent += delegate ()
            {
                // These closures capture this particular dialog, so values raised by Operation
                // reach only the dialog currently running.
                Action<string> overallText = delegate (string args)
                {
                    dialog.OverallText = args;
                };

                Action<double> overallPercentage = delegate (double args)
                {
                    dialog.OverallPercentage = args;
                };

                Action<string> operationText = delegate (string args)
                {
                    dialog.OperationText =  args;
                };

                Action<double> operationPercentage = delegate (double args)
                {
                    dialog.OperationPercentage = args;
                };

                Action<string> operationMessage = delegate (string args)
                {
                    dialog.MesssageText = args;
                };

                // Subscribed only for the length of Operation, so Raise calls made outside a run
                // reach no dialog.
                OverallTextUpdateEvent += overallText;
                OverallPercentageUpdateEvent += overallPercentage;
                OperationTextUpdateEvent += operationText;
                OperationPercentageUpdateEvent += operationPercentage;
                OperationMessageUpdateEvent += operationMessage;

                try
                {
                    // The bool returned by Operation is discarded; the dialog's final state comes
                    // from its own state machine, not from this result.
                    Operation();
                }
                finally
                {
                    // Removal in finally runs even if Operation throws; without it, the handlers
                    // of every earlier dialog would stay attached and later runs would keep
                    // writing into closed forms.
                    OverallTextUpdateEvent -= overallText;
                    OverallPercentageUpdateEvent -= overallPercentage;
                    OperationTextUpdateEvent -= operationText;
                    OperationPercentageUpdateEvent -= operationPercentage;
                    OperationMessageUpdateEvent -= operationMessage;
                }
            };

            // Hook for event FinishedTaskEvent
            dialog.FinishedTaskEvent += delegate ()
            {
                // Runs after Operation even when the user canceled, so the bars show full (1
                // becomes 1000 steps) at the end of every run.
                dialog.OverallText = string.Format("{0}...", Mirilix.Windows.Properties.Resources.FinishedTaskText());
                dialog.OverallPercentage = 1;
                dialog.OperationText = string.Format("{0}...", Mirilix.Windows.Properties.Resources.FinishedTaskText());
                dialog.OperationPercentage = 1;
                dialog.MesssageText = string.Empty;

            };

            // Lets DialogCanceled decide, through CancelEventArgs.Cancel, whether the dialog's
            // cancel request goes ahead.
            dialog.UserCanceledEvent += DialogCanceled;
            return dialog;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Performs the real work on the dialog's worker thread; progress is reported through the
        /// Raise methods below.
        /// </summary>
        public abstract bool Operation();

        /// <summary>
        /// Each Raise method calls the current subscribers directly on the caller's thread and does
        /// nothing when there are none, as happens outside a dialog's execute phase.
        /// </summary>
        protected void RaiseOverallTextUpdateEvent(string pArgs)
        {
            if (mOverallTextUpdate != null)
                mOverallTextUpdate(pArgs);
        }

        protected void RaiseOverallPercentageUpdateEvent(double pArgs)
        {
            if (mOverallPercentageUpdate != null)
                mOverallPercentageUpdate(pArgs);
        }

        protected void RaiseOperationTextUpdateEvent(string pArgs)
        {
            if (mOperationTextUpdate != null)
                mOperationTextUpdate(pArgs);
        }

        protected void RaiseOperationPercentageUpdateEvent(double pArgs)
        {
            if (mOperationPercentageUpdate != null)
                mOperationPercentageUpdate(pArgs);
        }

        protected void RaiseOperationMessageUpdateEvent(string pArgs)
        {
            if (mOperationMessageUpdate != null)
                mOperationMessageUpdate(pArgs);
        }


        /// <summary>
        /// Runs on the UI thread from the dialog's cancel button, and asks the user to confirm
        /// before anything is canceled.
        /// </summary>
        private void DialogCanceled(System.ComponentModel.CancelEventArgs args)
        {
            System.Windows.Forms.DialogResult result;
            using (var dialog = new DialogQuestion())
            {
                dialog.SetupQuestion(this.CancelDialogTitle, this.CancelDialogQuestion, DialogQuestion.DialogQuestionEnum.YesNo);

                // The question dialog is modal and owned by Revu.Application; it is disposed
                // before the answer is acted on.
                result = dialog.ShowDialog(Revu.Application);
            }
            // Yes leaves args.Cancel false, which the dialog reads to move its state to canceling,
            // and raises CancelOperation for Operation to see.
            if (result == System.Windows.Forms.DialogResult.Yes)
            {
                args.Cancel = false;
                this.CancelOperation = true;
            }
            else
            {
                // Any answer other than Yes vetoes the cancel, so the dialog's state and the
                // running task stay as they are.
                args.Cancel = true;
            }

        }
        #endregion

        #region Member Variables
        /// <summary>
        /// Backing delegates for the five events, written only through the CompareExchange loops
        /// above.
        /// </summary>
        private Action<string> mOverallTextUpdate;
        private Action<double> mOverallPercentageUpdate;
        private Action<string> mOperationTextUpdate;
        private Action<double> mOperationPercentageUpdate;
        private Action<string> mOperationMessageUpdate;
        #endregion
    }
}
