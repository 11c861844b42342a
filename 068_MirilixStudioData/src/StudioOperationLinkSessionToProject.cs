/*
 * Attaches a session to a project on behalf of a user. Execute first checks that the client is a
 * version-2 client, then LinkSessionToProject resolves the user, project and session. It rejects
 * sessions that are not version 2 through the gateway, checks access to both objects, then checks
 * project permissions. Only after all these checks pass does it note project activity and save the
 * new link. Failures surface as StudioException, and success returns null.
 */
using System;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// The user token is resolved together with the operation's identity and client version; both
    /// public IDs are looked up directly.
    /// </summary>
    public class LinkSessionToProjectRequest
    {
        #region Properties

        public String UserToken { get; set; }
        public String PublicSessionID { get; set; }
        public String PublicProjectID { get; set; }

        #endregion
    }

    public class StudioOperationLinkSessionToProject : AStudioOperation<LinkSessionToProjectRequest>
    {
        public StudioOperationLinkSessionToProject( StudioOperationParams<LinkSessionToProjectRequest> opParams )
            : base( opParams )
        {
        }

        public override StudioResponse Execute()
        {
            // This check runs before any database lookup, so an incompatible client is refused
            // without touching data.
            if ( !ValidateClientCompatibility( UserAgent ) )
            {
                throw new StudioException( CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT );
            }

            LinkSessionToProject();

            // Success produces no response body; callers only see failure through the thrown
            // exception.
            return null;
        }

        /// <summary>
        /// Links a user-requested session to a specific project.
        /// </summary>
        private void LinkSessionToProject()
        {
            User user = StudioUtilities.GetUser( DbContext, Request.UserToken, this.Identity, this.ClientStudioVersion );
            Project project = StudioUtilities.GetProject( DbContext, Request.PublicProjectID );
            Session session = StudioUtilities.GetSession( DbContext, Request.PublicSessionID );

            // Throws an exceptions for version mismatch, etc.  
            CreateSessionGateway().ValidateSession( session );

            // Step 1: Ensure that the user has access to both the project and the session
            if ( !StudioUtilities.UserHasAccessToProject( DbContext, user, project ) ||
                    !StudioUtilities.UserHasAccessToSession( DbContext, user, session ) )
            {
                throw new StudioException( CErrorCodes.ERROR_C_SESSION_USER_DENIED );
            }

            // Step 2: Ensure that the user has proper permissions
            if ( !StudioUtilities.UserMeetsAnyProjectPermissions( DbContext, user, project, ProjectPermissionType.ReviseFiles, ProjectPermissionType.CreateSessions ) )
            {
                throw new StudioException( CErrorCodes.ERROR_C_SESSION_USER_DENIED );
            }

            // Step 3: validation complete
            StudioUtilities.NoteProjectActivity( DbContext, project );
            // The link is stored only by the SaveChanges call that follows, reached once every
            // check above has passed.
            session.Project = project;
            DbContext.SaveChanges();
        }

        public override Boolean ValidateClientCompatibility( String userAgent )
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility( userAgent );
        }

        // We are ensuring here that the session is version 2
        public ISessionGateway CreateSessionGateway()
        {
            return new SessionGatewayRequiredVersion( StudioServerVersions.Version2_0 );
        }
    }
}
