/*
 * Actions MoveLast, AddNew and StayEOF with fixed values 0 to 2.
 */
namespace Mirilix.XFA.DOMSourceSet
{
	public enum EofAction
	{
		MoveLast = 0,
		AddNew = 1,
		StayEOF = 2
	}
}
