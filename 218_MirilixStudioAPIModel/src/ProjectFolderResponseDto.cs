/*
 * Folder response that nests its files and child folders, so one instance can describe a whole
 * folder tree recursively.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Studio.API.Model
{
    public class ProjectFolderResponseDto
    {
        public DateTime Created { get; set; }
        public Guid Guid { get; set; }
        public int ID { get; set; }
        public string Name { get; set; }
        public int ParentFolderID { get; set; }
        public string Path { get; set; }
        /// <summary>
        /// Nullable int, so the permission may be absent.
        /// </summary>
        public int? Permission { get; set; }
        public List<ProjectItemResponseDto> ProjectFiles { get; set; }
        public List<ProjectFolderResponseDto> ProjectFolders { get; set; }
    }
}
