/*
 * Two actions with fixed values, MoveFirst at 0 and StayBOF at 1.
 */
namespace Mirilix.XFA.DOMSourceSet
{
	public enum BofAction
	{
		MoveFirst = 0,
		StayBOF = 1,
	}
}
