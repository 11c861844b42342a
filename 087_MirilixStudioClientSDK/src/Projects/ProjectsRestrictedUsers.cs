/*
 * Holds the restricted-user list for one project and changes users' access through the project
 * connection. Refresh rebuilds RestrictedUsers from two server queries, marking users whose email
 * is in the not-joined list. Both UpdateAccess overloads send changes to the server; the
 * single-user overload refreshes only when asked, and the list overload always refreshes after it
 * sends requests.
 */
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK.Sessions;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK.Projects
{
    public class ProjectsRestrictedUsers
    {
        public List<SessionRestrictedUser> RestrictedUsers { get; private set; }
        
        private readonly IStudioProjectConnection _connection;
        private readonly StudioProjectId _projectID;
        private readonly IStudioLogger _logger;

        public ProjectsRestrictedUsers(IStudioProjectConnection pConnection, StudioProjectId pProjectId, IStudioLogger pLogger)
        {
            _connection = pConnection;
            _projectID = pProjectId;
            _logger = pLogger;
        }

        /// <summary>
        /// RestrictedUsers stays null until the first Refresh that gets a non-null user list.
        /// </summary>
        internal async Task Refresh()
        {
            // Both requests are started before either is awaited, so they run at the same time.
            var usersTask = _connection.GetProjectRestrictedUsers(_projectID);
            var getNotJoinedTask = _connection.GetProjectNotJoinedUsers(_projectID);

            var users = await usersTask;
            var notJoined = await getNotJoinedTask;

            // A null user list leaves the previous RestrictedUsers in place rather than clearing
            // it.
            if (users != null)
            {
                RestrictedUsers = users.ToList();

                for (var i = 0; i < RestrictedUsers.Count; i++)
                {
                    var user = RestrictedUsers[i];

                    if (notJoined != null && notJoined.Contains(user.Email))
                    {
                        // The entry is replaced with a copy of four fields plus JoinState
                        // NotJoined, instead of being changed in place.
                        RestrictedUsers[i] = new SessionRestrictedUser()
                        {
                            Email = user.Email,
                            Name = user.Name,
                            StatusMessage = user.StatusMessage,
                            RestrictedStatus = user.RestrictedStatus,
                            JoinState = JoinState.NotJoined,
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Without pRefresh, RestrictedUsers keeps its old entries until Refresh runs again.
        /// </summary>
        public async Task UpdateAccess(string email, SessionRestrictedStatus value, bool pRefresh = false)
        {
            await _connection.UpdateProjectUserAccess(_projectID, email, value);

            if (pRefresh)
            {
                await Refresh();
            }
        }

        /// <summary>
        /// Returns false and sends nothing when pUsers is null or empty, or when there is no
        /// connection.
        /// </summary>
        public async Task<bool> UpdateAccess(List<SessionRestrictedUser> pUsers)
        {
            var success = false;

            //Send in batches to avoid too many users in one request
            if (!pUsers.IsNullOrEmpty() && _connection != null)
            {
                _logger.Debug($"Updating access for {pUsers.Count} user(s)");

                // The status enum is sent as its integer value.
                var projectMembers = pUsers.Select(user => new ProjectMembersUpdateDto.ProjectMember(user.Email, (int)user.RestrictedStatus)).ToList();
                // The server's invite limit sets the batch size, so one request does not carry
                // more users than the server allows.
                var maxUserCount = _connection.ServerConfiguration.ProjectInviteMaxEmailCount;

                var batches = projectMembers.BatchSplit(maxUserCount);

                // Starts true and is ANDed with each batch result, so one failed batch makes the
                // result false. Later batches are still sent; for example, with three batches
                // where the second fails, the third is sent and false is returned.
                success = true;

                _logger.Debug($"Updating access for {pUsers.Count} user(s) in {batches.Count} batch(es)");

                foreach (var batch in batches)
                {
                    _logger.Debug($"Updating access for {batch.Count} user(s)");

                    var response = await _connection.UpdateProjectUsersAccess(_projectID, new ProjectMembersUpdateDto(batch));

                    if (response.IsSuccess)
                    {
                        _logger.Debug("Update succeeded");
                    }
                    else
                    {
                        _logger.ErrorException("Update failed", response.CapturedException);
                    }

                    success = success && response.IsSuccess;
                }

                // Runs after all batches, even when some fail, so the list shows what the server
                // kept.
                await Refresh();
            }

            return success;
        }
    }
}
