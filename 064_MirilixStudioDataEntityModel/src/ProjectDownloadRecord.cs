using System;
using System.Collections.Generic;

namespace Mirilix.Studio.Data.EntityModel
{
    /// <summary>
    /// One started download of a project file: who asked for it, from where and when, and the
    /// content that was handed out.
    /// </summary>
    public class ProjectDownloadRecord
    {
        public ProjectDownloadRecord()
        {
            this.ProjectItemContents = new HashSet<ProjectItemContent>();
        }

        public string GUID { get; set; }
        public int ProjectID { get; set; }
        public System.DateTime StartTime { get; set; }
        public string Username { get; set; }
        public int UserID { get; set; }
        public string IpAddress { get; set; }

        public virtual ICollection<ProjectItemContent> ProjectItemContents { get; set; }
    }
}
