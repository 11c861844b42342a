using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Studio.IssueTracking;
using Mirilix.Core.Utilities.Studio.IssueTracking.Info;
using Mirilix.Studio.Client.SDK.Id;

namespace Mirilix.Studio.Client.SDK.Connections
{
	/// <summary>
	/// The issue reads and the issue patch of the connection, each handed to the issue tracking
	/// service with the studio user, studio project and issue tracking project that the ids carry.
	/// </summary>
	public partial class IssueTrackingServiceConnection
	{
		/// <summary>
		/// Takes the service to talk to (one made with the client for the service's address) and
		/// initializes it with the authenticator exposed through ExpiringAuthenticator.
		/// </summary>
		public IssueTrackingServiceConnection(Mirilix.Core.Utilities.Authenticators.IExpiringAuthenticator expiringAuthenticator, IIssueTrackingService issueTrackingService)
		{
			ExpiringAuthenticator = expiringAuthenticator;

			_issueTrackingService = issueTrackingService ?? throw new ArgumentNullException(nameof(issueTrackingService));
			_issueTrackingService.Initialize(expiringAuthenticator);
		}

		public Task<List<HistoryInfo>> FetchHistoryForTheIssue(IssueId issueId)
		{
			return _issueTrackingService.GetIssueHistory(issueId.StudioUserId, issueId.StudioProjectId, issueId.IssueProjectId, issueId.Id);
		}

		public Task<List<IssueInfo>> FetchIssuesForTheProject(IssueTrackingProjectId issueTrackingProjectId)
		{
			return _issueTrackingService.GetIssues(issueTrackingProjectId.StudioUserId, issueTrackingProjectId.StudioProjectId, issueTrackingProjectId.Id);
		}

		public Task<IssueInfo> UpdateIssue(IssueId issueId, object patch)
		{
			return _issueTrackingService.UpdateIssue(issueId.StudioUserId, issueId.StudioProjectId, issueId.IssueProjectId, issueId.Id, patch);
		}
	}
}
