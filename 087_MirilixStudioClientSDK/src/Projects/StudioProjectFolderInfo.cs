/*
 * Describes one project folder: its id, parent id, name, path, creation time and the user's
 * permission level for it. It can be built empty, from explicit values, or from a server folder
 * DTO. When built from a DTO, a folder that has no level of its own inherits its parent's.
 */
using System;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.API.Model;

namespace Mirilix.Studio.Client.SDK.Projects
{
    public class StudioProjectFolderInfo
    {
        public StudioProjectFolderInfo()
        {
        }

        public StudioProjectFolderInfo(StudioProjectItemId id, StudioProjectItemId parentFolderId, string name, string path = "")
        {
            if (id == null) throw new ArgumentNullException(nameof(id));
            // Only the id and a non-blank name are validated; parentFolderId may be null, and path
            // defaults to empty.
            if (string.IsNullOrWhiteSpace(name)) throw new ArgumentException("name cannot be null, whitespace or empty", nameof(name));

            Id = id;
            Name = name;
            ParentId = parentFolderId;
            Path = path;
        }

        public StudioProjectFolderInfo(StudioProjectId projectId, StudioProjectFolderInfo parentFolderInfo, ProjectFolderResponseDto currentFolderDto)
        {
            if (projectId == null) throw new ArgumentNullException(nameof(projectId));
            if (currentFolderDto == null) throw new ArgumentNullException(nameof(currentFolderDto));

            // The DTO's numeric ID is paired with the project id, so the same number in different
            // projects gives different ids.
            Id = new StudioProjectItemId(projectId, currentFolderDto.ID);
            ParentId = parentFolderInfo == null ? null : parentFolderInfo.Id;
            Name = currentFolderDto.Name;
            Guid = currentFolderDto.Guid;
            Path = currentFolderDto.Path;
            Created = currentFolderDto.Created;

            // A DTO without a level takes its parent's level. With neither a level nor a parent,
            // casting the null value throws InvalidOperationException.
            if (!currentFolderDto.Permission.HasValue && parentFolderInfo != null)
            {
                Permission = parentFolderInfo.Permission;
            }
            else
            {
                Permission = (RESTProjectFolderPermissionLevel) currentFolderDto.Permission;
            }
           
        }

        public Guid Guid { get; set; }
        public string Name { get; set; }
        public string Path { get; set; }
        public DateTime Created { get; set; }
        public StudioProjectItemId Id { get; set; }
        public StudioProjectItemId ParentId { get; set; }
        public RESTProjectFolderPermissionLevel Permission { get; set; }
    }
}
