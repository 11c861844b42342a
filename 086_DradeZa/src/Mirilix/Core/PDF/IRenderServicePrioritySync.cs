/*
 * Contract with one method, YieldToHigherPriorityTasks, which takes no arguments and returns
 * nothing.
 */
namespace Mirilix.Core.PDF;

public interface IRenderServicePrioritySync
{
	void YieldToHigherPriorityTasks();
}
