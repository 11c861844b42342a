using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.ResponseObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity.SqlServer;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// The form object representing a request to get the groups for a session.
    /// </summary>
    public class GetSessionGroupsRequest
    {
        /// <summary>
        /// Gets or sets the user token for the request.
        /// </summary>
        /// <value>
        /// The user token.
        /// </value>
        public string UserToken { get; set; }

        /// <summary>
        /// Gets or sets the session ID for the request.
        /// </summary>
        /// <value>
        /// The session identifier.
        /// </value>
        public string PublicSessionID { get; set; }
    }

    /// <summary>
    /// Operation for getting a list of the groups for a session.
    /// </summary>
    public class StudioOperationGetSessionGroups : AStudioOperation<GetSessionGroupsRequest>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StudioOperationGetSessionGroups"/> class.
        /// </summary>
        /// <param name="opParams">The parameters for the operation.</param>
        public StudioOperationGetSessionGroups(StudioOperationParams<GetSessionGroupsRequest> opParams)
            : base(opParams)
        {
        }

        /// <summary>
        /// Executes the operation.
        /// </summary>
        /// <returns>StudioResponse for the operation</returns>
        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
                throw new StudioException(99995);

            return new BasicStudioResponse<MirilixCollaborationResponse>(GetSessionGroups());
        }

        /// <summary>
        /// Goes to the database and retrieves all of the requested information.
        /// </summary>
        /// <returns>Data from the database</returns>
        /// <exception cref="StudioException">Thrown if the user has no access to the session or is neither
        /// the owner of the session nor has full control of it.</exception>
        private MirilixCollaborationResponse GetSessionGroups()
        {
            //Identify the user and session
            EntityModel.User user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, this.ClientStudioVersion);
            EntityModel.Session session = StudioUtilities.GetSession(DbContext, Request.PublicSessionID);

            // Access is checked before rights, and both failures raise the same error 16000, so
            // the client cannot tell which check failed.
            if (!StudioUtilities.UserHasAccessToSession(DbContext, user, session))
                throw new StudioException(16000);

            if (!StudioUtilities.UserIsSessionOwnerOrHasFullControl(DbContext, user, session))
                throw new StudioException(16000);

            // The requesting user is left out, so they never appear as a member of any group.
            // Emails are lowercased so matching against group members ignores case.
            var userEmailsInSession = session.Attendees.Where(a => a.UserID != user.UserID).Select(a => a.User.Email.ToLower());

            // Groups come from the session owner, not the requesting user, so a user with full
            // control sees the owner's groups. The query is deferred and only runs when the
            // response is built.
            var groups = (from g in DbContext.Groups
                          where g.Owner.UserID == session.UserID
                          select new GroupNode
                          {
                              // Each group is kept even when none of its members attend the
                              // session; such a group is returned with an empty member list.
                              Name = g.Name,
                              GroupMembers = g.Members.Where(m => userEmailsInSession.Contains(m.Email.ToLower())).Select(m => new ResponseObjects.User
                              {
                                  DefaultName = m.DefaultName,
                              }).ToList(),
                          });

            // Enumerating the groups here sends the query to the database, so database errors
            // surface during the build rather than when the query is defined.
            return BuildMirilixCollaborationResponse(groups);
        }

        /// <summary>
        /// Builds the mirilix collaboration response.
        /// </summary>
        /// <param name="groups">The groups.</param>
        /// <returns>The response holding the groups.</returns>
        private MirilixCollaborationResponse BuildMirilixCollaborationResponse(IEnumerable<GroupNode> groups)
        {
            MirilixCollaborationResponse response = new MirilixCollaborationResponse();
            foreach (var group in groups)
                response.Groups.Add(group);
            return response;
        }

        /// <summary>
        /// Only version 2 clients can request session groups; older clients are rejected in Execute
        /// before any lookup.
        /// </summary>
        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
