/*
 * Runs the action synchronously on the calling thread, then returns an already completed task.
 */
namespace Mirilix.Core.Application.Rendering
{
	using System.Threading.Tasks;
	using Mirilix.Core.Utilities.Threading;

	internal class BasicTaskRunner : ITaskRunner
	{
		public Task RunTask(System.Action action)
		{
			action.Invoke();
			return TaskUtil.CompletedTask;
		}
	}
}
