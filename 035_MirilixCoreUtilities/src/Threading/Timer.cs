/*
 * Runs a callback once after a delay in milliseconds, unless cancelled first. Because this type is
 * a CancellationTokenSource, calling Cancel on it cancels the delay. Task yields true when the
 * callback ran and false when it was cancelled.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Core.Utilities.Threading
{
	public sealed class Timer : CancellationTokenSource
	{
		public Task<bool> Task { get; }

		public Timer(TimerCallback callback, int dueTime)
		{
			Task = global::System.Threading.Tasks.Task.Delay(
					dueTime,
					Token)
				.ContinueWith(
					t =>
					{
						if (t.Status == TaskStatus.RanToCompletion)
						{
							callback();

							return true;
						}

						return false;
					},
					CancellationToken.None,
					TaskContinuationOptions.ExecuteSynchronously,
					TaskScheduler.Default);
		}

		public Timer(AsyncTimerCallback callback, int dueTime)
		{
			Task = global::System.Threading.Tasks.Task.Run(
				async () =>
				{
					var result = await global::System.Threading.Tasks.Task.Delay(
							dueTime,
							Token)
						.ContinueWith(
							async t =>
							{
								if (t.Status == TaskStatus.RanToCompletion)
								{
									await callback();

									return true;
								}

								return false;
							},
							CancellationToken.None,
							TaskContinuationOptions.ExecuteSynchronously,
							TaskScheduler.Default);

					// ContinueWith with an async lambda yields a task of a task, so Result blocks
					// this worker until the callback finishes.
					return result.Result;
				});
		}
	}
}
