using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mirilix.Core.Utilities.Threading
{
	/// <summary>
	/// Runs queued items on worker tasks, each draining the shared queue until empty and completing
	/// the item's Source with the awaited result.
	/// </summary>
	public class TaskQueue<T>
	{
		public TaskQueue(int pTotalConcurrentTasks)
		{
			_maxTasks = pTotalConcurrentTasks;
			_queue = new ConcurrentQueue<ITaskQueueItem<T>>();
			_tasks = new List<Task>();
		}

		public void Enqueue(ITaskQueueItem<T> pItem)
		{
			_queue.Enqueue(pItem);

			// Starts a new worker while fewer than the limit are tracked; an item enqueued when none
			// start is picked up by a running worker's loop, or by the worker CleanUp starts.
			lock (_tasks)
			{
				if (_tasks.Count < _maxTasks)
				{
					StartWorker();
				}
			}
		}

		/// <summary>
		/// Items are processed one after another within a worker; a faulting item.Task completes
		/// its Source with the exception and the worker continues.
		/// </summary>
		private async Task Dequeue()
		{
			while (_queue.TryDequeue(out var item))
			{
				var source = item.Source;

				try
				{
					var result = await item.Task();

					source.SetResult(result);
				}
				catch (Exception ex)
				{
					source.SetException(ex);
				}
			}
		}

		private void CleanUp(Task pTask)
		{
			lock (_tasks)
			{
				_tasks.Remove(pTask);

				if (!_queue.IsEmpty && _tasks.Count < _maxTasks)
				{
					StartWorker();
				}
			}
		}

		/// <summary>
		/// Starts and tracks one worker; the caller holds the lock on _tasks.
		/// </summary>
		private void StartWorker()
		{
			var task = Task.Run(Dequeue);

			_tasks.Add(task);

			task.ContinueWith(CleanUp);
		}

		private readonly int _maxTasks;
		private readonly ConcurrentQueue<ITaskQueueItem<T>> _queue;
		private readonly List<Task> _tasks;
	}
}
