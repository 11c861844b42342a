/*
 * Extension helpers for tasks: completed tasks, continuations that run after a task ends however
 * it ends, cancellation and timeout wrappers, and ways to discard a task. The wrappers race the
 * task against a signal with Task.WhenAny and never stop the task itself, which keeps running
 * after a cancel or timeout.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Core.Utilities.Threading
{
	public static class TaskUtil
	{
		/// <summary>
		/// Each read creates a new completed task.
		/// </summary>
		public static Task CompletedTask => Task.FromResult(typeof(void));

		public static Task<T> GetCompletedTask<T>(T returnValue)
		{
			return Task.FromResult(returnValue);
		}

		public static Task ContinueWithinContext(this Task task, Action<Task> continuationAction)
		{
			return AsyncContinueWithinContext(task, continuationAction);
		}

		private static async Task AsyncContinueWithinContext(
			this Task task,
			Action<Task> continuationAction)
		{
			// Awaiting without ConfigureAwait(false) runs the continuation on the captured
			// context. A fault or cancellation is swallowed here and left on the task for the
			// continuation to inspect.
			try
			{
				await task;
			}
			catch
			{
			}

			continuationAction(task);
		}

		public static Task ContinueWithinContext<TResult>(
			this Task<TResult> task,
			Action<Task<TResult>> continuationAction)
		{
			return AsyncContinueWithinContext(task, continuationAction);
		}

		private static async Task AsyncContinueWithinContext<TResult>(
			this Task<TResult> task,
			Action<Task<TResult>> continuationAction)
		{
			try
			{
				await task;
			}
			catch
			{
			}

			continuationAction(task);
		}

		public static Task<TResult> ContinueWithinContext<TResult>(
			this Task<TResult> task,
			Func<Task<TResult>, TResult> continuationFunction)
		{
			return AsyncContinueWithinContext(task, continuationFunction);
		}

		private static async Task<TResult> AsyncContinueWithinContext<TResult>(
			this Task<TResult> task,
			Func<Task<TResult>, TResult> continuationFunction)
		{
			try
			{
				await task;
			}
			catch
			{
			}

			return continuationFunction(task);
		}

		public static async Task<T> WithCancellation<T>(this Task<T> task, CancellationToken cancellationToken)
		{
			if (!task.IsCompleted)
			{
				var tcs = new TaskCompletionSource<bool>();

				// The registration completes tcs when the token fires, or at once if the token is
				// already cancelled. It is disposed once the race ends.
				using (cancellationToken.Register(s => ((TaskCompletionSource<bool>)s).TrySetResult(true), tcs))
				{
					var resultTask = task;

					var firstTask = await Task.WhenAny(task, tcs.Task).ConfigureAwait(false);

					if (resultTask != firstTask)
					{
						throw new OperationCanceledException(cancellationToken);
					}
				}
			}

			// Reached only when the task won the race or was already complete, so this returns its
			// result or rethrows its exception.
			return await task.ConfigureAwait(false);
		}

		public static async Task<T> WithCancellation<T>(
			this Task<T> task,
			CancellationToken cancellationToken,
			T result)
		{
			if (!task.IsCompleted)
			{
				var tcs = new TaskCompletionSource<bool>();

				using (cancellationToken.Register(s => ((TaskCompletionSource<bool>)s).TrySetResult(true), tcs))
				{
					var resultTask = task;

					var firstTask = await Task.WhenAny(task, tcs.Task).ConfigureAwait(false);

					if (resultTask != firstTask)
					{
						// On cancellation, the given fallback is returned instead of throwing.
						return result;
					}
				}
			}

			return await task.ConfigureAwait(false);
		}

		public static Task WithTimeout(this Task task, int milliseconds)
		{
			return task.WithTimeout(TimeSpan.FromMilliseconds(milliseconds));
		}

		public static Task<T> WithTimeout<T>(this Task<T> task, int milliseconds)
		{
			return task.WithTimeout(TimeSpan.FromMilliseconds(milliseconds));
		}

		public static async Task WithTimeout(this Task task, TimeSpan timeSpan)
		{
			var resultTask = task;

			// The delay is not cancelled when the task finishes first, so its timer runs out on
			// its own.
			var firstTask = await Task.WhenAny(task, Task.Delay(timeSpan)).ConfigureAwait(false);

			if (resultTask != firstTask)
			{
				throw new TimeoutException();
			}

			await task.ConfigureAwait(false);
		}

		public static async Task<T> WithTimeout<T>(this Task<T> task, TimeSpan timeSpan)
		{
			var resultTask = task;

			var firstTask = await Task.WhenAny(task, Task.Delay(timeSpan)).ConfigureAwait(false);

			if (resultTask != firstTask)
			{
				throw new TimeoutException();
			}

			return await task.ConfigureAwait(false);
		}

		public static void Ignore(this Task task)
		{
		}

		public static void Ignore(this Task task, Action<Exception> onError)
		{
			task.Ignore(onError, CancellationToken.None);
		}

		public static void Ignore(this Task task, Action<Exception> onError, CancellationToken ct)
		{
			task.ContinueWith(
				t =>
				{
					// Runs only on fault, on the default scheduler. onError gets the first inner
					// exception of the AggregateException, and a null onError is allowed.
					onError?.Invoke(t.Exception.InnerException);
				},
				ct,
				TaskContinuationOptions.OnlyOnFaulted,
				TaskScheduler.Default);
		}
	}
}
