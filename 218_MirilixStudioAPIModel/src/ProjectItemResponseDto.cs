/*
 * Project item response that combines metadata, lock and session state, permission and version
 * data, and storage details from AWSAccessKeyDto, S3ObjectDto, S3TiledObjectDto and a scan result.
 */
using System;

namespace Mirilix.Studio.API.Model
{
    public class ProjectItemResponseDto
    {
        public int CRC { get; set; }
        public DateTime Created { get; set; }
        public string ContentLocation { get; set; }
        public string Name { get; set; }
        public long Size { get; set; }
        public int ID { get; set; }
        public Guid Guid { get; set; }
        /// <summary>
        /// IsLocked goes with LockOwnerEmail and LockOwnerName, and InSession goes with SessionName
        /// and SessionID.
        /// </summary>
        public bool IsLocked { get; set; }
        public int ParentFolderID { get; set; }
        public string Path { get; set; }
        public bool InSession { get; set; }
        public string SessionName { get; set; }
        public string SessionID { get; set; }
        public string LockOwnerEmail { get; set; }
        public string LockOwnerName { get; set; }
        public int? Permission { get; set; }
        public string VersionNumber { get; set; }
        public int? RevisionID { get; set; }
        public AWSAccessKeyDto AccessKey { get; set; }
        public S3ObjectDto S3Object { get; set; }
        public S3TiledObjectDto S3TiledObject { get; set; }
        /// <summary>
        /// ScanResult is a type nested inside StudioThreatDetectionDto.
        /// </summary>
        public StudioThreatDetectionDto.ScanResult ScanResult { get; set; }
    }
}
