/*
 * Mutable record for one filing cabinet as seen from a studio project. It holds the studio user
 * and project ids together with the cabinet's id, name, description, authorship, times, status,
 * owner and whether it contains files. It can be built empty or through a constructor that copies
 * its arguments.
 */
using System;
using Mirilix.Core.Utilities.DB.Sqlite;

namespace Mirilix.Core.Utilities.Studio.FilingCabinet.Info
{
    public class FilingCabinetInfo : IFilingCabinetInfo
    {
        public FilingCabinetInfo()
        {
        }

        /// <summary>
        /// userId is stored in StudioUserId, and the crated argument is stored in Created.
        /// </summary>
        public FilingCabinetInfo(string userId, string studioProjectId, string id, string name, string description, string createdBy, string modifiedBy, DateTime crated, DateTime? modified, int status, string owner, bool containsFiles, string projectId)
        {
            StudioUserId = userId;
            StudioProjectId = studioProjectId;
            Id = id;
            Name = name;
            Description = description;
            CreatedBy = createdBy;
            ModifiedBy = modifiedBy;
            Created = crated;
            Modified = modified;
            Status = status;
            Owner = owner;
            ContainsFiles = containsFiles;
        }

        /// <summary>
        /// StudioProjectId, rather than the cabinet's own Id, is the key.
        /// </summary>
        [PrimaryKey]
        public string StudioProjectId { get; set; }
        public string StudioUserId { get; set; }

        public string Id { get; set; }
        public string Name { get; set; }
		public string Description { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
        /// <summary>
        /// Created and Modified use DateTime, unlike the DateTimeOffset used by the sheet, version
        /// and discipline records, so no offset is held.
        /// </summary>
        public DateTime Created { get; set; }
        public DateTime? Modified { get; set; }
        public int Status { get; set; }
        public string Owner { get; set; }
        public bool ContainsFiles { get; set; }
    }
}
