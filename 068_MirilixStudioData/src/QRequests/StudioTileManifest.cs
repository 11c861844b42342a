using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Studio.Data.QRequests
{
    /// <summary>
    /// Describes the manifest received from the client in response to a Tiling 
    /// request.
    /// </summary>
    public class StudioTileManifest
    {
        /// <summary>
        /// The DPI at which "real" world dimensions, ie 100% zoom coordinates,
        /// begin.
        /// This guides how large a file must be at 100% zoom before we define tiles
        /// for the page. 
        /// </summary>
        public int BasePageScale { get; set; }

        /// <summary>
        /// The number of pixels used for the width and height of a tile.
        /// </summary>
        public int TileDimension { get; set; }

        /// <summary>
        /// The fullpath to the zip for the tile pack available through the source
        /// that generated this manifest file. No HTTP/S3 link is provided, just the 
        /// source filesystem (or /mnt/) path. May be blank if no zip was produced.
        /// </summary>
        public string TileZipPath { get; set; }


        /// <summary>
        /// Size in bytes of the tile zip.
        /// </summary>
        public long TileZipSize { get; set; }

        /// <summary>
        /// If per-page zipping is used for the TilePacks, this will be populated
        /// with the highest resolution (basescale) zip for each page. No HTTP/S3 
        /// link is provided, just the source filesystem path.
        /// </summary>
        public List<String> TilePageZipPaths { get; set; }

        /// <summary>
        /// MD5 Hash of the zip at TileZipPath.
        /// </summary>
        public string ZipMD5 { get; set; }

        /// <summary>
        /// A multidimensional array structure, where the index is the zoom 
        /// level (decreasing!) and the value at that zoomlevel represents the
        /// number of tiles created per-row and per-column at that level. Thus
        /// if zoomLevels[8] = 6, tiles for zoom level 8 are 6x6.
        /// </summary>
        public List<int> ZoomLevels { get; set; }

        /// <summary>
        /// Zero-based indicies of the PDF pages that were rendered into the
        /// basescale tiles.
        /// </summary>
        public List<int> PagesRendered { get; set; }
        /// <summary>
        /// Image format of the tile files, kept as a plain string.
        /// </summary>
        public string TileImageformat { get; set; }
    }
}
