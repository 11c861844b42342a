namespace Mirilix.Studio.Data.ResponseObjects
{
    /// <summary>
    /// Tile manifest location and tile rendering state for a stored object. The meaning of the
    /// TileRenderState values is not defined here.
    /// </summary>
    public class S3TiledObject
    {
        #region Public Properties

        /// <summary>
        /// Tile manifest URL for the S3 object.
        /// </summary>
        public string TileManifestURL { get; set; }

        /// <summary>
        /// Tile render state for the S3 object.
        /// </summary>
        public int TileRenderState { get; set; }

        /// <summary>
        /// Tile revision number for the S3 object.
        /// </summary>
        public int TileRevision { get; set; }
        #endregion
    }
}
