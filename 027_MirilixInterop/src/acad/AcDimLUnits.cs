/*
 * Linear dimension unit formats are valued 1–6, so zero names no member.
 */
namespace Mirilix.Interop.acad
{
	public enum AcDimLUnits
	{
		acDimLScientific = 1,
		acDimLDecimal = 2,
		acDimLEngineering = 3,
		acDimLArchitectural = 4,
		acDimLFractional = 5,
		acDimLWindowsDesktop = 6,
	}
}
