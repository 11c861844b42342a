using System.Threading;
using Mirilix.Utilities;
using Mirilix.Windows.Tabs.Studio.Models;

namespace Mirilix.Windows.Tabs.Studio.Controllers
{
    /// <summary>
    /// Runs a progress task's work on a background thread and cancels it through the token the
    /// task was given.
    /// </summary>
    public class ProgressTaskController : IProgressTaskController
    {
        private readonly object m_locker = new object();
        private readonly CancellationTokenSource m_cancelSource = new CancellationTokenSource();
        private bool m_isBusy;

        public ProgressTaskController(AbstractSingleProgressTask model)
        {
            this.Model = model;
        }

        public AbstractSingleProgressTask Model { get; private set; }

        /// <summary>
        /// Starts the task once; later calls while or after it ran do nothing.
        /// </summary>
        public void Execute()
        {
            lock (this.m_locker)
            {
                if (this.m_isBusy)
                    return;
                this.m_isBusy = true;
            }
            Thread thread = ThreadFactory.CreateBackgroundThread(() => this.Model.Execute(this.m_cancelSource.Token));
            thread.Name = this.Model.GetType().Name;
            thread.Start();
        }

        public void Cancel()
        {
            this.m_cancelSource.Cancel();
        }
    }
}
