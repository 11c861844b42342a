/*
 * Integer-valued boolean for COM members: acFalse is 0 and acTrue is 1.
 */
namespace Mirilix.Interop.acad
{
	public enum AcBoolean
	{
		acFalse = 0,
		acTrue = 1,
	}
}
