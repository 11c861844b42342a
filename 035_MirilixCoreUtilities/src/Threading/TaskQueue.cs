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

			// Starts a new worker while fewer than one more than the limit are tracked; an item
			// enqueued when none start is picked up by a running worker's loop.
			if (_tasks.Count <= _maxTasks)
			{
				var task = Task.Run(Dequeue);

				_tasks.Add(task);

				task.ContinueWith(CleanUp);
			}
		}

		/// <summary>
		/// Items are processed one after another within a worker; a faulting item.Task ends this
		/// worker and its Source is never completed.
		/// </summary>
		private async Task Dequeue()
		{
			while (_queue.TryDequeue(out var item))
			{
				var source = item.Source;

				var result = await item.Task();

				source.SetResult(result);
			}
		}

		private void CleanUp(Task pTask)
		{
			_tasks.Remove(pTask);
		}

		private readonly int _maxTasks;
		private readonly ConcurrentQueue<ITaskQueueItem<T>> _queue;
		private readonly List<Task> _tasks;
	}
}
