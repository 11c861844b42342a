/*
 * Tile availability; TilesInvalid is -1, so NoTiles, at 0, is the default value.
 */
namespace Mirilix.Studio.Client.SDK.StudioGo
{
	public enum TileRenderStatus
	{
		NoTiles = 0,
		TilesAvailble = 1,
		TilesInvalid = -1,
		WontBeTiled = 2
	}
}
