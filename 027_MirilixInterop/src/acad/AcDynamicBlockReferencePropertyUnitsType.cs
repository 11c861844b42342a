/*
 * Unit kinds of a dynamic block reference property, numbered 0–3.
 */
namespace Mirilix.Interop.acad
{
	public enum AcDynamicBlockReferencePropertyUnitsType
	{
		acNoUnits = 0,
		acAngular = 1,
		acDistance = 2,
		acArea = 3,
	}
}
