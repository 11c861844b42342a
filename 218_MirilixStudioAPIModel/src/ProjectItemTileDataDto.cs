/*
 * Tile data for a project item: a manifest URL, the render state as an int and three revision
 * numbers.
 */
namespace Mirilix.Studio.API.Model
{
    public class ProjectItemTileDataDto
    {
        public string TileManifestURL { get; set; }
        public int TileRenderState { get; set; }
        public int RevisionNumber { get; set; }
        public int NewTileRevision { get; set; }
        public int PreviousTileRevision { get; set; }
    }
}
