/*
 * Plain holder of project file, folder and member counts, disk use and capacity for project and
 * account, and quota flags. Nothing here checks that use stays within capacity.
 */
using Newtonsoft.Json;

namespace Mirilix.Studio.Client
{
	public class ProjectStatisticsDTO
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
