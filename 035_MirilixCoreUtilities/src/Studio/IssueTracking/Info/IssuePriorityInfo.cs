/*
 * Pairs a priority id with its name and an optional rank for one user; Rank stays null when no
 * rank is given.
 */
namespace Mirilix.Core.Utilities.Studio.IssueTracking.Info
{
	public class IssuePriorityInfo
	{
		public IssuePriorityInfo()
		{

		}
		public IssuePriorityInfo(string studioUserId, int id, string name, int? rank)
		{
			StudioUserId = studioUserId;
			Id = id;
			Name = name;
			Rank = rank;
		}

		public string StudioUserId { get; set; }
		public int Id { get; set;}
		public string Name { get; set; }
		public int? Rank { get; set; }
	}
}
