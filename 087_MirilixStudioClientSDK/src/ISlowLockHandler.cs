/*
 * Takes a task and a name for slow-operation warnings, and returns a Task.
 */
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK
{
	public interface ISlowLockHandler
	{
		Task WarnIfSlow( Task sourceTask, string name );
	}
}
