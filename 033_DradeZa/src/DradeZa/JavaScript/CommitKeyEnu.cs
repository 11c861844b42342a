/*
 * Records whether an edit was committed, and by mouse, Enter or Tab.
 */
namespace DradeZa.JavaScript {
public enum CommitKeyEnu
{
	NotCommitted,
	CommittedMouse,
	CommittedEnter,
	CommittedTab
}
}
