/*
 * Selects paper space (0) or model space (1) as the active space.
 */
namespace Mirilix.Interop.acad
{
	public enum AcActiveSpace
	{
		acPaperSpace = 0,
		acModelSpace = 1,
	}
}
