namespace Mirilix.Studio.Data.QRequests
{
    /// <summary>
    /// this is just a helper class to use as serializable data in the database.
    /// </summary>
    public class StudioTileZipPackage
    {
        /// <summary>
        /// ItemId and RevisionNumber together identify the revision whose page zip this record
        /// describes.
        /// </summary>
        public int ItemId { get; set; }
        public int RevisionNumber { get; set; }
        /// <summary>
        /// Path of a single page zip, in the same form as the entries of
        /// StudioTileManifest.TilePageZipPaths.
        /// </summary>
        public string PageZip { get; set; }
        public string PublicId { get; set; }
    }
}
