/*
 * Holds one history record of a project item: record type, timestamp, user email and name, and
 * comment.
 */
using System;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.DataTransferObjects
{
	public class ProjectItemHistoryDTO
	{
		public ProjectItemHistoryRecordType Type { get; set; }
		public DateTime Timestamp { get; set; }
		public string UserEmail { get; set; }
		public string UserName { get; set; }
		public string Comment { get; set; }
	}
}
