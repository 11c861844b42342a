/*
 * Block scaling restriction: any scaling (0) or uniform scaling only (1).
 */
namespace Mirilix.Interop.acad
{
	public enum AcBlockScaling
	{
		acAny = 0,
		acUniform = 1,
	}
}
