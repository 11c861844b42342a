/*
 * Center mark styles: mark (0), line (1) or none (2).
 */
namespace Mirilix.Interop.acad
{
	public enum AcDimCenterType
	{
		acCenterMark = 0,
		acCenterLine = 1,
		acCenterNone = 2,
	}
}
