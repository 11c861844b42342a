/*
 * Describes a tile manifest: page scale, tile dimension, zoom levels, rendered pages, the tile
 * path and per-page zip paths, the server render status, the zip MD5 and the file size.
 */
using Mirilix.Studio.API.Client.Model;

namespace Mirilix.Studio.Client.SDK.StudioGo
{
    public interface IManifestFile
    {
        #region Public Members
        int PageScale { get; set; }
        int TileDimension { get; set; }
        int ProjectItemID { get; set; }//pdfID
        string TilePath { get; set; }
        string[] TilePageZipPaths { get; set; }
        string RenderStatus { get; set; }//Server status
        int[] ZoomLevels { get; set; }
        int[] PagesRendered { get; set; }
        string ZipMD5 { get; set; }
        int Size { get; set; }//file size on ts
        #endregion Public Members
    }
}
