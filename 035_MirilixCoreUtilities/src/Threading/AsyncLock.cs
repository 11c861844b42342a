using System;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Core.Utilities.Threading
{
	/// <summary>
	/// A lock that can be awaited: LockAsync completes once no other holder has the lock, and
	/// disposing what it returns lets the next waiter in.
	/// </summary>
	public sealed class AsyncLock
	{
		private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);

		public async Task<IDisposable> LockAsync()
		{
			await _semaphore.WaitAsync().ConfigureAwait(false);
			return new Releaser(_semaphore);
		}

		private sealed class Releaser : IDisposable
		{
			private SemaphoreSlim _semaphore;

			public Releaser(SemaphoreSlim semaphore)
			{
				_semaphore = semaphore;
			}

			public void Dispose()
			{
				Interlocked.Exchange(ref _semaphore, null)?.Release();
			}
		}
	}
}
