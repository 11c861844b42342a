/*
 * Tile rendering outcomes: 0 is not requested and 1 complete, negatives mean invalid or error, and
 * higher values mean skips or no change.
 */
namespace Mirilix.Studio.Data.QRequests
{
    public enum StudioTileRenderState
    {
        NotRequested = 0,
        TileComplete = 1,
        TileInvalid = -1,
        ErrorTiling = -2,
        TileSkipped = 2,
        PageDimSkipped = 3,
        PageCountSkipped = 4,
        NoContentChange = 5
    }
}
