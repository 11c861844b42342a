using System.Threading.Tasks;
using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Core.Utilities.Studio.IssueTracking.Info;

namespace Mirilix.Core.Utilities.Studio.IssueTracking
{
	/// <summary>
	/// Contract for looking up a user's issue-tracking settings for a studio project; Initialize
	/// takes the expiring authenticator, and the two GetProject overloads differ only by
	/// issueTrackingProjectId.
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
	}
}
