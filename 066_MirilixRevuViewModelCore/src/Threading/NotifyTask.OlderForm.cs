/*
 * Wraps a task, or a delegate that produces one, in an INotifyTask. The delegate overloads invoke
 * the delegate immediately. FromResult wraps an already completed task and uses the same value as
 * its default result.
 */
using System;
using System.Threading.Tasks;

namespace Mirilix.Revu.ViewModel.Core.Threading
{
	public static class NotifyTask
	{
		public static INotifyTask Create(Task task)
		{
			return new NotifyTaskImplementation(task);
		}

		public static INotifyTask<TResult> Create<TResult>(Task<TResult> task, TResult defaultResult = default(TResult))
		{
			return new NotifyTaskImplementation<TResult>(task, defaultResult);
		}

		public static INotifyTask Create(Func<Task> task)
		{
			return new NotifyTaskImplementation(task());
		}

		public static INotifyTask<TResult> Create<TResult>(Func<Task<TResult>> task, TResult defaultResult = default(TResult))
		{
			return new NotifyTaskImplementation<TResult>(task(), defaultResult);
		}

		public static INotifyTask<TResult> FromResult<TResult>(TResult result = default(TResult))
		{
			return new NotifyTaskImplementation<TResult>(Task.FromResult(result), result);
		}
	}
}
