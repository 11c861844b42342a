/*
 * Runs one unit of background work and reports how it ended. Execute calls the subclass's Task,
 * then raises SuccessfulEvent or FailedEvent, and always sets Signal at the end so a waiting
 * thread can carry on. A failure is kept so that ThrowIfFailed can rethrow it later on the
 * caller's thread. The three events keep their handler lists in private fields, updated by
 * lock-free compare-and-swap loops. ForegroundBusyTask wraps another task so that it runs under
 * the wait cursor.
 */
namespace Mirilix.Windows.Tabs.Studio.Models
{
    using System;
    using System.Runtime.ExceptionServices;
    using System.Threading;

    using Mirilix.Studio.Client;
    using Mirilix.Windows.Tabs.Studio.UIModels.Abstractions;

    /// <summary>
    /// Subclasses supply only DefaultMessage and Task; they report progress text through
    /// RaiseMessageUpdatedEvent, while success and failure are raised by Execute.
    /// </summary>
    public abstract class AbstractBusyTask : IModel
    {
        #region Local Members

        /// <summary>
        /// These three handler fields are changed only through the compare-and-swap loops in the
        /// event accessors and are read once into a local by the Raise methods.
        /// </summary>
        private EventHandler<MessageUpdatedEventArgs> m_messageUpdatedEventHandler;

        private EventHandler<EventArgs> m_successfulEventHandler;

        private EventHandler<FailedEventArgs> m_failedEventHandler;

        /// <summary>
        /// Holds the exception from the most recent Execute, or null if that run succeeded or no
        /// run has happened yet.
        /// </summary>
        private Exception m_exception;

        #endregion Local Members

        #region Public Members

        /// <summary>
        /// Reset when Execute starts and set when it ends, so a thread blocked in WaitOne is
        /// released only after this run has finished. Being an AutoResetEvent, it releases one
        /// waiter and then resets itself.
        /// </summary>
        public readonly AutoResetEvent Signal = new AutoResetEvent(false);

        #endregion Public Members

        #region Abstract Members

        public abstract string DefaultMessage { get; }
        /// <summary>
        /// Does the actual work; any exception it throws is treated by Execute as a failure.
        /// </summary>
        public abstract void Task();

        #endregion Abstract Members

        #region Events Handlers

        /// <summary>Occurs when [MessageUpdated].</summary>
        public event EventHandler<MessageUpdatedEventArgs> MessageUpdatedEvent
        {
            // Lock-free subscribe: the new list is built from a snapshot and stored only if the
            // field still holds that snapshot. If another thread changed the field in the
            // meantime, CompareExchange returns the newer value, which differs from comparand, so
            // the loop retries against it.
            add
            {
                EventHandler<MessageUpdatedEventArgs> updatedEventHandler = this.m_messageUpdatedEventHandler;
                EventHandler<MessageUpdatedEventArgs> comparand;
                do
                {
                    comparand = updatedEventHandler;
                    var value1 = (EventHandler<MessageUpdatedEventArgs>)Delegate.Combine((Delegate)comparand, (Delegate)value);
                    updatedEventHandler = Interlocked.CompareExchange<EventHandler<MessageUpdatedEventArgs>>(ref this.m_messageUpdatedEventHandler, value1, comparand);
                }
            
                while (updatedEventHandler != comparand);
            }
            // Same retry pattern; removing a handler that is not subscribed yields an unchanged
            // list, and the swap still succeeds.
            remove
            {
                EventHandler<MessageUpdatedEventArgs> updatedEventHandler = this.m_messageUpdatedEventHandler;
                EventHandler<MessageUpdatedEventArgs> comparand;
                do
                {
                    comparand = updatedEventHandler;
                    var value1 = (EventHandler<MessageUpdatedEventArgs>)Delegate.Remove((Delegate)comparand, (Delegate)value);
                    updatedEventHandler = Interlocked.CompareExchange<EventHandler<MessageUpdatedEventArgs>>(ref this.m_messageUpdatedEventHandler, value1, comparand);
                }
            
                while (updatedEventHandler != comparand);
            }
        }

        /// <summary>Occurs when [SuccessfulEvent].</summary>
        public event EventHandler<EventArgs> SuccessfulEvent
        {
            add
            {
                EventHandler<EventArgs> eventHandler = this.m_successfulEventHandler;
                EventHandler<EventArgs> comparand;
                do
                {
                    comparand = eventHandler;
                    var value1 = (EventHandler<EventArgs>)Delegate.Combine((Delegate)comparand, (Delegate)value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<EventArgs>>(ref this.m_successfulEventHandler, value1, comparand);
                }
            
                while (eventHandler != comparand);
            }

            remove
            {
                EventHandler<EventArgs> eventHandler = this.m_successfulEventHandler;

                EventHandler<EventArgs> comparand;

                do
                {
                    comparand = eventHandler;

                    var value1 = (EventHandler<EventArgs>)Delegate.Remove(comparand, value);

                    eventHandler = Interlocked.CompareExchange(ref this.m_successfulEventHandler, value1, comparand);
                }
                while (eventHandler != comparand);
            }
        }

        /// <summary>Occurs when [FailedEvent].</summary>
        public event EventHandler<FailedEventArgs> FailedEvent
        {
            add
            {
                EventHandler<FailedEventArgs> eventHandler = this.m_failedEventHandler;
                EventHandler<FailedEventArgs> comparand;
                do
                {
                    comparand = eventHandler;
                    var value1 = (EventHandler<FailedEventArgs>)Delegate.Combine((Delegate)comparand, (Delegate)value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<FailedEventArgs>>(ref this.m_failedEventHandler, value1, comparand);
                }
            
                while (eventHandler != comparand);
            }

            remove
            {
                EventHandler<FailedEventArgs> eventHandler = this.m_failedEventHandler;

                EventHandler<FailedEventArgs> comparand;
                
                do
                {
                    comparand = eventHandler;

                    var value1 = (EventHandler<FailedEventArgs>)Delegate.Remove(comparand, value);

                    eventHandler = Interlocked.CompareExchange(ref this.m_failedEventHandler, value1, comparand);
                }
                
                while (eventHandler != comparand);
            }
        }

        #endregion Events Handlers

        #region Busy Task Management

        /// <summary>Executes this instance.</summary>
        public void Execute()
        {
            try
            {
                // Cleared first so a waiter cannot be released by the Set left over from an
                // earlier run.
                this.Signal.Reset();
                this.m_exception = null;
                this.Task();
                // This call is inside the try, so an exception thrown by a SuccessfulEvent handler
                // is caught as well and leads to FailedEvent.
                this.RaiseSuccessfulEvent();
            }
            catch (Exception e)
            {
                // The exception is stored before the failure handlers run; it is cleared at the
                // start of each Execute.
                this.m_exception = e; // So we can throw it later if need to
                this.RaiseFailedEvent(e);
            }
            finally
            {
                // Runs on success and on failure, so a waiter is never left blocked after Execute
                // returns.
                this.Signal.Set();
            }
        }

        /// <summary>Throws if failed.</summary>
        public void ThrowIfFailed()
        {
            // After a successful run this returns without doing anything; only the last Execute
            // counts.
            if (this.m_exception != null)
            {
                // Rethrown with its original stack trace.
                ExceptionDispatchInfo.Capture(this.m_exception).Throw();
            }
        }

        #endregion Busy Task Management

        #region Event Invocators

        protected virtual void RaiseMessageUpdatedEvent(string pMessage)
        {
            // The field is read once into a local, so removal on another thread cannot make the
            // call hit null.
            var handler = this.m_messageUpdatedEventHandler;
            if (handler != null)
            {
                handler(this, new MessageUpdatedEventArgs(pMessage));
            }
        }

        protected virtual void RaiseSuccessfulEvent()
        {
            var handler = this.m_successfulEventHandler;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        protected virtual void RaiseFailedEvent(Exception e)
        {
            var handler = this.m_failedEventHandler;
            if (handler != null)
            {
                handler(this, new FailedEventArgs(e));
            }
        }

        #endregion Event Invocators
    }

    /// <summary>
    /// This ensures that a BusyTask runs in the foreground and that we show the wait cursor when doing so;
    /// this is done by wrapping an existing busy task.
    /// </summary>
    public class ForegroundBusyTask : AbstractBusyTask
    {
        /// <summary>
        /// The wrapped task; only its DefaultMessage and Task are used.
        /// </summary>
        private readonly AbstractBusyTask m_source;

        public ForegroundBusyTask(AbstractBusyTask pSource)
        {
            this.m_source = pSource;
        }

        public override string DefaultMessage
        {
            get { return this.m_source.DefaultMessage; }
        }

        /// <summary>Tasks this instance.</summary>
        public override void Task()
        {
            try
            {
                Revu.Application.RevuControl.WaitCursor();
                // Calls the wrapped Task directly, not its Execute, so the wrapped task's own
                // events and Signal are not raised; callers listen on this wrapper instead.
                this.m_source.Task();
            }
            finally
            {
                // In finally so the cursor is restored even when the wrapped task throws.
                Revu.Application.RevuControl.ResetCursorToDefault();
            }
        }
    }
}
