/*
 * Locates a document's stored content by bucket name and object key, together with a tile manifest
 * URL and integer tile render state and revision, linked to its Document through DocumentID.
 */
using System;

namespace Mirilix.Studio.Data.EntityModel
{
    public partial class DocumentS3Content
    {
        public int DocumentID { get; set; }
        public string BucketName { get; set; }
        public string ObjectKey { get; set; }
        public Nullable<System.DateTime> Deleted { get; set; }
        public string TileManifestURL { get; set; }
        public int TileRenderState { get; set; }
        public int TileRevision { get; set; }

        public virtual Document Document { get; set; }
    }
}
