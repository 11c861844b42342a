/*
 * Returns the members of a named contact group that belongs to the owner of a session, but only to
 * a caller who can reach that session. Execute first checks the caller's user agent against the
 * version-2 gateway. GetSessionGroups then resolves the user and the session, checks access and
 * then permissions, and only after both pass queries the groups. The result is wrapped in a single
 * group node.
 */
using System.Linq;
using Mirilix.Studio.Data.EntityModel;
using User = Mirilix.Studio.Data.ResponseObjects.User;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Operation for fetching session group members.
    /// </summary>
    public class StudioOperationGetSessionGroupMembers : AStudioOperation<GetSessionGroupMembersRequest>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="opParams"></param>
        public StudioOperationGetSessionGroupMembers(StudioOperationParams<GetSessionGroupMembersRequest> opParams)
            : base(opParams)
        {
        }

        /// <summary>
        /// Executes operation
        /// </summary>
        /// <returns></returns>
        public override StudioResponse Execute()
        {
            // The client version is checked before any database work, and an incompatible user
            // agent fails with code 99995.
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(99995);
            }

            return new BasicStudioResponse<MirilixCollaborationResponse>(GetSessionGroups());
        }

        /// <summary>
        /// Gets session groups
        /// </summary>
        /// <returns></returns>
        private MirilixCollaborationResponse GetSessionGroups()
        {
            // The user comes from the token plus the caller identity and client version, and the
            // session comes from its public ID.
            var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            var session = StudioUtilities.GetSession(DbContext, Request.PublicSessionID);

            if (!StudioUtilities.UserHasAccessToSession(DbContext, user, session))
            {
                throw new StudioException(16000);
            }

            // Any one of the three permissions is enough. Lacking all of them throws the same code
            // 16000 as having no access at all.
            if (!StudioUtilities.UserMeetsAnySessionPermissions(DbContext, user, session,
                SessionPermissionType.ManageAttendees,
                SessionPermissionType.FullControl,
                SessionPermissionType.Invite))
            {
                throw new StudioException(16000);
            }

            // Groups are matched by the session owner's user ID, not the caller's, and by exact
            // name. If that owner has several groups with the same name, their members are
            // combined, and a person in more than one appears once per group. Only email and
            // default name are copied into each User.
            var groupMembers = from g in DbContext.Groups
                               from member in g.Members
                               select new { g, member }
                               into gm
                               where gm.g.Owner.UserID == session.UserID && gm.g.Name == Request.GroupName
                               select new User()
                               {
                                   Email = gm.member.Email,
                                   DefaultName = gm.member.DefaultName
                               };

            var response = new MirilixCollaborationResponse();

            // One node is always added under the requested name, even when no group matched;
            // GroupMembers is then an empty list. ToList runs the query at this point.
            response.Groups.Add(new GroupNode
            {
                Name = Request.GroupName,
                GroupMembers = groupMembers.ToList()
            });

            return response;
        }

        /// <summary>
        /// Check StudioCompatibilityGateway validation on client version
        /// </summary>
        /// <param name="userAgent"></param>
        /// <returns></returns>
        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
