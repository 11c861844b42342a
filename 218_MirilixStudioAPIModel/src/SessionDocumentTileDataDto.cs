/*
 * Tile manifest URL and int render state for a session document.
 */
namespace Mirilix.Studio.API.Model
{
    public class SessionDocumentTileDataDto
    {
        public string TileManifestURL { get; set; }
        public int TileRenderState { get; set; }
    }
}
