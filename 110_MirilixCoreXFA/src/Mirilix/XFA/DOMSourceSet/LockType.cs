/*
 * Lock kinds with fixed values 0 to 4, ReadOnly first and Unspecified last.
 */
namespace Mirilix.XFA.DOMSourceSet
{
	public enum LockType
	{
		ReadOnly = 0,
		BatchOptimistic = 1,
		Optimistic = 2,
		Pessimistic = 3,
		Unspecified = 4
	}
}
