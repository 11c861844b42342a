/*
 * Block connection point: the extents (0) or the base point (1).
 */
namespace Mirilix.Interop.acad
{
	public enum AcBlockConnectionType
	{
		acConnectExtents = 0,
		acConnectBase = 1,
	}
}
