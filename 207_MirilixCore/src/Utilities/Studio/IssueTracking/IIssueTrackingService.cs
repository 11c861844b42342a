using System.Collections.Generic;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Core.Utilities.Studio.IssueTracking.Info;

namespace Mirilix.Core.Utilities.Studio.IssueTracking
{
	/// <summary>
	/// Contract for looking up a user's issue-tracking settings for a studio project, and the issues
	/// of its issue tracking project; Initialize takes the expiring authenticator, and the two
	/// GetProject overloads differ only by issueTrackingProjectId.
	/// </summary>
	public interface IIssueTrackingService
	{
		/// <summary>
		/// Sets the expiring authenticator
		/// </summary>
		void Initialize( IExpiringAuthenticator expringAuthenticator );

		/// <summary>
		/// Gets the issue tracking project config
		/// </summary>
		Task<ProjectInfo> GetProject( string userId, int studioProjectId );

		/// <summary>
		/// Gets the issue tracking project config
		/// </summary>
		Task<ProjectInfo> GetProject( string userId, int studioProjectId, string issueTrackingProjectId );

		/// <summary>
		/// Gets the issues of an issue tracking project
		/// </summary>
		Task<List<IssueInfo>> GetIssues( string userId, int studioProjectId, string issueTrackingProjectId );

		/// <summary>
		/// Gets the change history of an issue
		/// </summary>
		Task<List<HistoryInfo>> GetIssueHistory( string userId, int studioProjectId, string issueTrackingProjectId, string issueId );

		/// <summary>
		/// Applies a patch to an issue and returns the issue as the service then holds it
		/// </summary>
		Task<IssueInfo> UpdateIssue( string userId, int studioProjectId, string issueTrackingProjectId, string issueId, object patch );
	}
}
