/*
 * Runs queued, unstarted tasks one at a time in arrival order on a pool worker that exists only
 * while work remains. Enqueue and dequeue share one lock, but each task runs outside it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mirilix.Core.Application.Rendering.RenderServices
{
    public class SingleThreadTaskService
    {
        private readonly object _syncRoot = new object();
        private readonly Queue<Task> _tasks = new Queue<Task>();
        private Task _processTask;

        /// <summary>
        /// Queue a task to run on this service's thread
        /// </summary>
        /// <param name="task">The task to run on this service's thread</param>
        public void QueueTask(Task task)
        {
            lock (_syncRoot)
            {
                _tasks.Enqueue(task);
                if (_processTask == null)
                {
                    _processTask = Task.Run(() => ProcessQueue());
                }
            }
        }

        private void ProcessQueue()
        {
            while (true)
            {
                Task task;
                lock (_syncRoot)
                {
                    if (_tasks.Count > 0)
                    {
                        task = _tasks.Dequeue();
                    }
                    else
                    {
                        // Clearing this under the same lock as the empty check means a concurrent
                        // QueueTask's task is either dequeued here or starts a new worker.
                        _processTask = null;
                        break;
                    }
                }

                try
                {
                    task.RunSynchronously();
                }
                catch (InvalidOperationException) when (task.IsCanceled)
                {
                }
            }
        }
    }
}
