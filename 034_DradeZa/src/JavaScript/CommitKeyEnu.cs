/*
 * How a value was committed: not at all, or by mouse, Enter or Tab.
 */
namespace DradeZa.JavaScript
{
	public enum CommitKeyEnu : int
	{
		NotCommitted,
		CommittedMouse,
		CommittedEnter,
		CommittedTab
	}
}
