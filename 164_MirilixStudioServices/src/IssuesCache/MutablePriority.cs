/*
 * Settable IPriority that PriorityDtoConverter fills from a cached priority row.
 */
using Mirilix.Core.Utilities.DB.Sqlite;

namespace Mirilix.Studio.Services.IssuesCache
{
	public class MutablePriority : IPriority
	{
		[PrimaryKey]
		public int Id { get; set; }
		public string Name { get; set; }
		public int Rank { get; set; }
	}
}
