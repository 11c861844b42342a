/*
 * Holds counts and storage figures for a project and its account: files, folders, members, disk
 * space used and capacity at both levels, and whether each level has a quota.
 */
namespace Mirilix.Windows.Tabs.Studio.Models
{
    public class ProjectStatistics
    {
        public int TotalFilesInProject { get; set; }
        public int TotalFoldersInProject { get; set; }
        public long TotalDiskSpaceUsedInAccount { get; set; }
        public long TotalDiskSpaceUsedInProject { get; set; }
        public long TotalMembersInProject { get; set; }
        public long DiskSpaceCapacityInAccount { get; set; }
        public long DiskSpaceCapacityInProject { get; set; }
        public bool AccountHasStorageQuota { get; set; }
        public bool ProjectHasStorageQuota { get; set; }
    }
}
