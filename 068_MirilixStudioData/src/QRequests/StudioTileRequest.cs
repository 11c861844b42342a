using System;
using System.Linq;

namespace Mirilix.Studio.Data.QRequests
{
    /// <summary>
    /// Encapsulates message to send along an MSMQ in order to post a job to Studio
    /// to  generate a tile package for the client to display. This request provides 
    /// data to the server codes can potentially leverage instead of re-calculating 
    /// the data from the source.
    /// </summary>
    public class StudioTileRequest
    {
        /// <summary>
        /// Public identifier of the item being tiled, paired with ItemId and ItemRevisionNumber to
        /// pick the exact revision.
        /// </summary>
        public string PublicId { get; set; }
        public int ItemId { get; set; }
        public int ItemRevisionNumber { get; set; }
        /// <summary>
        /// Base URL the tiles are expected to be served from.
        /// </summary>
        public string CloudfrontBaseURL { get; set; }

        /// <summary>
        /// (Optional) If set, this request will not attempt to determine tile
        /// dimensions and instead use what is provided.
        /// </summary>
        public int TileDimension { get; set; }

        /// <summary>
        /// (Optional) If set, this request will not attempt to determine base
        /// page scale and instead to use what is provided.
        /// </summary>
        public int BasePageScale { get; set; }

        /// <summary>
        /// The kind of file to generate a tile for.
        /// </summary>
        public TileType ItemType { get; set; }
        
        /// <summary>
        /// if set to true, will upload tiles to s3. otherwise will save them 
        /// to disk on the server machine.
        /// </summary>
        public bool UploadToS3 { get; set; }

        /// <summary>
        /// if set to true, will let studio post back via api when it's done 
        /// making tiles.  Otherwise, let the caller submit the tiles to studio
        /// when they're ready.
        /// </summary>
        public bool PostBackToStudio { get; set; }

        /// <summary>
        /// optional: when a value is set (greater than zero), we'll validate
        /// that each page dimension in the source doc is within this value
        /// of the largest page's dimensions. Any pages that fall outside of
        /// that range will be removed before generating tiles.
        /// 
        /// -or-
        /// 
        /// Set this value to zero to include all pages
        /// </summary>
        public float PageDimensionTileCutoff { get; set; }

        /// <summary>
        /// The largest document we'll attempt to create tiles for. A '0' value
        /// means to not validate page counts, otherwise any document with more
        /// pages than this will have the API request fail immediately, and a 
        /// message will be sent to the user.
        /// </summary>
        public int PageCountTileCutoff { get; set; }

        /// <summary>
        /// Instruct this request to compare the page data to the current tile
        /// manifest (if any) so it can make a determination if tiles need be
        /// updated.
        /// </summary>
        public bool CompareToPrevious { get; set; }

        /// <summary>
        /// Set by the sender when the message is queued; TileDimension and BasePageScale count as
        /// provided only when they are set, so a default of zero leaves them to be determined.
        /// </summary>
        public DateTime SendTime { get; set; }
    }
}
