using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Utilities;
using System.Threading;

namespace Mirilix.Windows.Tabs.Studio.Controllers
{
    /// <summary>
    /// A controller that manages executing a model's task in a background thread.
    /// </summary>
    public class BusyTaskController : IBusyTaskController
    {
        /// <summary>
        /// Locking object.
        /// </summary>
        private object m_locker;

        /// <summary>
        /// Is the task currently executing?
        /// </summary>
        private bool m_isBusy;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="model">The model.</param>
        public BusyTaskController(AbstractBusyTask model)
        {
            this.Model = model;
            // The thread is created once here and started at most once, since the busy flag below
            // is never cleared; a second Start on the same thread would throw.
            this.Thread = ThreadFactory.CreateBackgroundThread(this.ExecuteModelTask);
            this.Thread.Name = model.GetType().Name;
            this.m_isBusy = false;
            this.m_locker = new object();
        }

        /// <summary>
        /// Executes the <see cref="Model"/>.
        /// </summary>
        public void Execute()
        {
            bool lockTaken = false;
            try
            {
                // The check and the set happen under one lock so two callers racing into Execute
                // cannot both start the thread.
                Monitor.Enter(this.m_locker, ref lockTaken);
                if (this.m_isBusy)
                    return;

                this.m_isBusy = true;
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(this.m_locker);
            }

            // Started outside the lock so the lock is held only for the flag; the flag already
            // keeps any other caller from reaching this line.
            this.Thread.Start();
        }

        /// <summary>
        /// A method the thread executes.
        /// This method will run the <see cref="Model"/>'s task.
        /// </summary>
        private void ExecuteModelTask()
        {
            // Runs on the background thread, so the model's task must not touch controls directly.
            this.Model.Execute();
        }

        #region Properties

        /// <summary>
        /// The model associated with this controller.
        /// </summary>
        public AbstractBusyTask Model
        {
            get;
            private set;
        }

        /// <summary>
        /// The background thread that executes the model's task.
        /// </summary>
        protected Thread Thread
        {
            get;
            private set;
        }
        #endregion
    }
    
}
