/*
 * Project request and response shapes, all plain auto-properties. ProjectCreateDto and
 * ProjectSettingsDto send settings, ProjectCreateResponseDto returns the public ID, and
 * ProjectResponseDto returns a full project with a nested list of ProjectSessionsResponseDto.
 * StatisticsDto repeats the project fields and adds counts and byte totals, while
 * ExistsResponseDto and NameChangeDto each hold one value.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Studio.API.Model
{
    public class ExistsResponseDto
    {
        public bool Exists { get; set; }
    }

    public class NameChangeDto
    {
        /// <summary>
        /// Lower-case newName, unlike every other property in this file, so case-sensitive binding
        /// expects that exact spelling.
        /// </summary>
        public string newName { get; set; }
    }

    public class ProjectSessionsResponseDto
    {
        public DateTime Created { get; set; }
        public DateTime LastConnected { get; set; }
        public string Name { get; set; }
        public string OwnerEmail { get; set; }
        public string PublicID { get; set; }
        /// <summary>
        /// Session status is carried as a raw int.
        /// </summary>
        public int Status { get; set; }
    }

    public class ProjectSettingsDto
    {
        /// <summary>
        /// AccessControlMode is an int in ProjectSettingsDto and ProjectCreateDto, but
        /// ProjectResponseDto uses UserAccessControlModeEnum and StatisticsDto uses
        /// RESTUserAccessControlMode.
        /// </summary>
        public int AccessControlMode { get; set; }
        public bool Notifications { get; set; }
    }

    public class ProjectCreateDto
    {
        public string ProjectName { get; set; }
        public int AccessControlMode { get; set; }
        public int Version { get; set; }
        public bool Notifications { get; set; }
        /// <summary>
        /// Nullable, so a create request may omit the permission version.
        /// </summary>
        public int? PermissionVersion { get; set; }
    }

    public class ProjectCreateResponseDto
    {
        public string PublicID { get; set; }
    }

    public class ProjectResponseDto
    {
        public string PublicID { get; set; }
        public string Name { get; set; }
        public string OwnerEmail { get; set; }
        public DateTime Created { get; set; }
        public Guid Guid { get; set; }
        public UserAccessControlModeEnum AccessControlMode { get; set; }
        public bool Notifications { get; set; }
        public int Version { get; set; }
        public string ContentHost { get; set; }
        public List<ProjectSessionsResponseDto> Sessions { get; set; }

        /// <summary>
        /// Permission editing version.
        /// </summary>
        public int? PermissionVersion { get; set; }
    }

    public class StatisticsDto
    {
        public DateTime Created { get; set; }

        public Guid Guid { get; set; }

        public string Name { get; set; }

        public string OwnerEmail { get; set; }

        public string PublicID { get; set; }

        public int Version { get; set; }

        public bool Notifications { get; set; }

        public RESTUserAccessControlMode AccessControlMode { get; set; }

        /// <summary>
        /// The counts, byte totals and IsPremium are all nullable, so each can be absent
        /// independently of the project fields above.
        /// </summary>
        public int? UserCount { get; set; }

        public int? FolderCount { get; set; }

        public int? FileCount { get; set; }

        public long? TotalBytes { get; set; }

        public long? MaxBytes { get; set; }

        public bool? IsPremium { get; set; }
    }
}
