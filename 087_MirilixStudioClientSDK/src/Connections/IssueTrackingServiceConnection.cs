/*
 * Connects to the issue tracking service for an authenticated user, declaring calls to fetch a
 * project, an issue's history and a project's issues, and to patch an issue. The constructor
 * creates the underlying service and initializes it with the caller's authenticator, which it also
 * keeps as a property. The project fetch awaits the service's project lookup and returns that
 * result unchanged.
 */
using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Core.Utilities.Core;
using Mirilix.Core.Utilities.Studio.IssueTracking;
using Mirilix.Core.Utilities.Studio.IssueTracking.Info;
using Mirilix.Studio.Client.SDK.Id;
using Mirilix.Studio.Client.SDK.Services;
using Mirilix.Studio.Services.Extensions;
using Mirilix.Studio.Services.IssueTracking;
using Mirilix.Studio.Services.IssueTracking.DtoModels.Models.Pending.HistoryEntries;
using Mirilix.Studio.Services.IssueTracking.DtoModels.Models.Pending.IssueEntries;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK.Connections
{
	public interface IIssueTrackingServiceConnection
	{
		Task<ProjectInfo> FetchIssueTrackingProject(string userId, Guid? studioProjectId);
		Task<List<HistoryInfo>> FetchHistoryForTheIssue(IssueId issueId);
		Task<List<IssueInfo>> FetchIssuesForTheProject(IssueTrackingProjectId issueTrackingProjectId);
		/// <summary>
		/// The patch is an untyped object, so the compiler does not check its shape.
		/// </summary>
		Task<IssueInfo> UpdateIssue(IssueId issueId, object patch);
	}

	public partial class IssueTrackingServiceConnection : IIssueTrackingServiceConnection
	{
		public IssueTrackingServiceConnection(IExpiringAuthenticator expiringAuthenticator)
		{
			ExpiringAuthenticator = expiringAuthenticator;

			_issueTrackingService = new IssueTrackingService();
			// Initialization runs in the constructor, so the service is ready before any fetch is
			// made.
			_issueTrackingService.Initialize(expiringAuthenticator);
		}

		public IExpiringAuthenticator ExpiringAuthenticator { get; }

		public async Task<Core.Utilities.Studio.IssueTracking.Info.ProjectInfo> FetchIssueTrackingProject(string userId, Guid? studioProjectId)
		{
			var result = await _issueTrackingService.GetProject(userId, 0, "cjacBSRbEeeBQA5eqXs_8w");
			
			return result;
		}

		private readonly IIssueTrackingService _issueTrackingService;
	}
}
