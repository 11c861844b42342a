/*
 * Boolean operation kinds: union, intersection and subtraction, numbered 0–2.
 */
namespace Mirilix.Interop.acad
{
	public enum AcBooleanType
	{
		acUnion = 0,
		acIntersection = 1,
		acSubtraction = 2,
	}
}
