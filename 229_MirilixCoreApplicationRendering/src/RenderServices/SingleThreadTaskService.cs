/*
 * Runs queued tasks one at a time, in arrival order, on one background worker. QueueTask enqueues
 * under the lock and starts a worker only when none is running. The worker dequeues under the same
 * lock and runs each task on its own thread.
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

        public void QueueTask(Task task)
        {
            lock (this._syncRoot)
            {
                this._tasks.Enqueue(task);

                if (this._processTask == null)
                {
                    this._processTask = Task.Run(() => this.ProcessQueue());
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
                    if (this._tasks.Count > 0)
                    {
                        task = this._tasks.Dequeue();
                    }
                    else
                    {
                        // Clearing this while still holding the lock and seeing an empty queue
                        // means a concurrent QueueTask either adds work this loop will see or
                        // starts a new worker.
                        this._processTask = null;
                        break;
                    }
                }

                // A task cancelled before it starts makes RunSynchronously throw
                // InvalidOperationException. That case is ignored so the remaining tasks still
                // run.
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
