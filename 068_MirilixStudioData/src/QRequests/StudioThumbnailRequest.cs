using System;

namespace Mirilix.Studio.Data.QRequests
{
    /// <summary>
    /// Encapsulates message to go on MSMQ to request a session to be generated 
    /// on a client's machine for markup thumbnails for supported markups.
    /// </summary>
    public class StudioThumbnailRequest
    {
        /// <summary>
        /// ID of the markup to generate the thumbnail for.  -1 if this request 
        /// is for an alert, or a document by itself
        /// </summary>
        public int MarkupID { get; set; }
        /// <summary>
        /// AlertID of the alert.  -1 if this request is for a markup or for a 
        /// document by itself.
        /// </summary>
        public int AlertID { get; set; }
        /// <summary>
        /// AlertSubjectID of the alert. -1 if this request is for a markup or for a 
        /// document by itself.
        /// </summary>
        public int AlertSubjectID { get; set; }
        /// <summary>
        /// ID of the document
        /// </summary>
        public int DocumentID { get; set; }
        /// <summary>
        /// Studio session ID
        /// </summary>
        public string SessionPublicID { get; set; }
        /// <summary>
        /// The thumbnail will have this width in pixels.
        /// </summary>
        public int ThumbnailWidth { get; set; }
        /// <summary>
        /// The thumbnail will have this height in pixels.
        /// </summary>
        public int ThumbnailHeight { get; set; }
        /// <summary>
        /// The min width/height of the area around the thumbnail that will 
        /// be shown on the document ie the 'highlight'
        /// </summary>
        public int ThumbnailPadding { get; set; }
        /// <summary>
        /// If this flag is set, the alert will be updated with the thumbnail.
        /// </summary>
        public bool UpdateAlerts { get; set; }
        /// <summary>
        /// Choose whether to upload to s3 (or just save to local disk)
        /// </summary>
        public bool UploadToS3 { get; set; }
        /// <summary>
        /// Whether to delete the local document file or not.
        /// </summary>
        public bool DeleteLocalDoc { get; set; }
        /// <summary>
        /// For markup requests, whether or not to save the thumbnail locally 
        /// when updating the markup.
        /// </summary>
        public bool SaveThumbnailOnDisk { get; set; }
        /// <summary>
        /// Set by the sender when the message is queued; the -1 sentinels above tell markup, alert
        /// and document-only requests apart.
        /// </summary>
        public DateTime SendTime { get; set; }
    }
}
