/*
 * Session document record with its project link, plus the storage types it nests: AWSAccessKeyDto
 * holds an access key ID, secret key and session token, S3ObjectDto a bucket, key and version, and
 * S3TiledObjectDto tile manifest data.
 */
using System;

namespace Mirilix.Studio.API.Model
{
    public class SessionDocumentDto
    {
        public string CRC { get; set; }
        public DateTime Created { get; set; }
        public int DocumentID { get; set; }
        public string Location { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// RSize and Size are both int, while project item sizes elsewhere in these types are long.
        /// </summary>
        public int RSize { get; set; }
        public int Size { get; set; }
        public string Source { get; set; }
        public DateTime Uploaded { get; set; }
        public Guid Guid { get; set; }
        public int UploaderID { get; set; }
        public int ProjectItemID { get; set; }
        /// <summary>
        /// ProjectItemID and PublicProjectID tie the document back to a project item.
        /// </summary>
        public string PublicProjectID { get; set; }
        public AWSAccessKeyDto AccessKey { get; set; }
        public S3ObjectDto S3Object { get; set; }
        public S3TiledObjectDto S3TiledObject { get; set; }
        public StudioThreatDetectionDto.ScanResult ScanResult { get; set; }
    }

    public class AWSAccessKeyDto
	{
		public string AccessKeyID { get; set; }
		public string SecretKey { get; set; }
		public string SessionToken { get; set; }
	}

	public class S3ObjectDto {
		public string BucketName { get; set; }
		public string ObjectKey { get; set; }
		public string VersionID { get; set; }
	}

	public class S3TiledObjectDto {
		public string TileManifestURL { get; set; }
		public int TileRenderState { get; set; }
		public int TileRevision { get; set; }
	}
}
