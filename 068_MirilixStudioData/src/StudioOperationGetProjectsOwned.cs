/*
 * Lists the projects the calling user owns, together with each project's sessions. Execute applies
 * the version 2 client check. BuildResponse queries non-deleted projects whose owner is the
 * caller, loads them, and maps each into a response Project. The sessions are converted in memory
 * by getSession. The overload taking projects only copies the finished list into a new response.
 */
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Web;

namespace Mirilix.Studio.Data
{
    public class StudioOperationGetProjectsOwned : AStudioOperation<GetProjectsOwnedRequest>
    {
        /********************************************************************
         * Constructors
         ********************************************************************/
        #region Constructors

        public StudioOperationGetProjectsOwned(StudioOperationParams<GetProjectsOwnedRequest> opParams) : base(opParams) { }

        #endregion


        /********************************************************************
         * Execution
         ********************************************************************/
        #region Execution

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
                throw new StudioException(99995);

            return new BasicStudioResponse<ResponseObjects.MirilixCollaborationResponse>(BuildResponse());

        }


        private ResponseObjects.MirilixCollaborationResponse BuildResponse()
        {
            // Always serialize response object.  Dynamic returns NULL serialized data to clients because they don't know the type.

            var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);

            // Ownership is decided by UserID alone; shared projects are not included, and every
            // status except Deleted is.
            var query = from p in DbContext.Projects
                        where p.UserID == user.UserID && p.Status != (int)ProjectStatus.Deleted
                        select new
                        {
                            // Email is taken from the already resolved user, which is the owner of
                            // every row this filter keeps, and Notifications is the constant false
                            // for each project.
                            p.Name,
                            p.PublicID,
                            user.Email,
                            p.Created,
                            p.Version,
                            Notifications = false,
                            AccessControlMode = (UserAccessControlMode)(p.AccessControlMode),
                            p.Guid,
                            p.ContentHost,
                            p.Sessions,
                        };

            // ToList runs the database query first, so the Select below, including the getSession
            // calls on each project's sessions, runs in memory.
            var projects = query.ToList().Select(
                x => new ResponseObjects.Project
                {
                    Name = x.Name,
                    PublicID = x.PublicID,
                    OwnerEmail = x.Email,
                    Created = x.Created,
                    Notifications = x.Notifications,
                    AccessControlMode = x.AccessControlMode,
                    Guid = x.Guid,
                    ContentHost = x.ContentHost,
                    Sessions = x.Sessions.Select(
                        getSession).ToList()
                }).ToList();

            return BuildResponse(projects);
        }

        /// <summary>
        /// Keeps the order in which the projects were given.
        /// </summary>
        private ResponseObjects.MirilixCollaborationResponse BuildResponse(IEnumerable<ResponseObjects.Project> projects)
        {
            var response = new ResponseObjects.MirilixCollaborationResponse();

            foreach (var project in projects)
                response.Projects.Add(project);

            return response;
        }
        #endregion


        /********************************************************************
         * Validation
         ********************************************************************/
        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }

        /// <summary>
        /// Copies a session's times, name, public ID and status, plus its owner's email, so the
        /// session must have its Owner available when this runs.
        /// </summary>
        private static ResponseObjects.Session getSession(Session session)
        {
            var response = new ResponseObjects.Session();

            response.Created = session.Created;
            response.LastConnected = session.LastConnected;
            response.Name = session.Name;

            response.OwnerEmail = session.Owner.Email;
            response.PublicID = session.PublicID;
            // The status is sent as its integer value.
            response.Status = (int)session.Status;

            return response;
        }
    }
}
