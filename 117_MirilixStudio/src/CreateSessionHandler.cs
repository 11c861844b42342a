/*
 * Handles a request to create a collaboration session and put its creator into it. Once
 * ValidateUser accepts the caller, the request values are read with defaults and the creator's
 * name and email are loaded from the studio database. A create operation and then a join operation
 * run through StudioUtilities, and either one sends an error reply and stops if it fails. The new
 * session is then added to the Cache if its public ID is absent, and the user is joined to it
 * locally. CREATE_SESSION with the session data goes back first, followed by JOIN_SESSION, and the
 * finally block logs every outcome.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Collections.Generic;

using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Collaboration;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.CacheModel;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio
{
    public class CreateSessionHandler : AStudioServiceOperation
    {
        public CreateSessionHandler(IServer server, EndPoint pEndPoint,
            Dictionary<string, string> pData)
            : base(server, pEndPoint, pData)
        { }

        #region AStudioServiceOperation Members

        protected override void ExecuteInternal()
        {
            // Each step writes this through its out parameter, so the finally log reports the code
            // of the last step reached, or ExceptionEncountered after a throw.
            int intErrorCode = CErrorCodes.UnknownError;
            string errorMessage = null;
            // Stays null when validation fails, so that path is logged without session details.
            string[] strLogParams = null;

            try
            {
                ServerUser ourUser;
                if (!ValidateUser(EndPoint, this.Data, CStudioServerLib.Commands.CREATE_SESSION, out ourUser, out intErrorCode, out errorMessage))
                {
                    return;
                }

                var sessionName = CCommands.GetString(this.Data, CStudioServerLib.Params.SESSION_NAME, string.Empty);
                var sessionSecure = CCommands.GetBool(this.Data, CStudioServerLib.Params.SESSION_SECURE_FLAG, false);
                var sessionType = sessionSecure ? 1 : 0;
                // This parameter has no default. When it is absent, mediaLockdown is null,
                // Permission is sent as null and the log records an empty string.
                var mediaLockdown = CCommands.GetOptionalInt(this.Data, CStudioServerLib.Params.SESSION_PERMISSIONS);

                var filterSessionEmails = CCommands.GetBool(this.Data, CStudioServerLib.Params.SESSION_FILTER_NOTIFY_EMAILS, false);
                var filterNotifyEmails = filterSessionEmails ? 1 : 0;
                // Version defaults to 1 when the request omits it.
                var version = CCommands.GetInt(this.Data, CStudioServerLib.Params.SESSION_VERSION, 1);

                string attendName;
                string atendEmail;
                using (var db = StudioUtilities.CreateStudioDbContext())
                {
                    // AsNoTracking fits here because the row is only read for its name and email,
                    // and the context is disposed right after.
                    var user = db.Users.AsNoTracking().Where(u => u.UserID == ourUser.UserID).SingleOrDefault();
                    attendName = user.DefaultName;
                    atendEmail = user.Email;
                }

                strLogParams = new string[]
                {
                    CStudioServerLib.LogParams.SESSION_NAME, 
                    sessionName,
                    CStudioServerLib.LogParams.SESSION_TYPE,
                    sessionSecure.ToString(),
                    CStudioServerLib.LogParams.SESSION_PERMISSIONS,
                    mediaLockdown.HasValue ? mediaLockdown.ToString() : string.Empty,
                    CStudioServerLib.LogParams.SESSION_FILTER_NOTIFY_EMAILS,
                    filterSessionEmails.ToString(),
                    CStudioServerLib.LogParams.HOST_NAME,
                    attendName,
                    CStudioServerLib.LogParams.HOST_EMAIL,
                    atendEmail
                };

                SessionData sessionData = null;

                var createOP = new StudioOperationParams<CreateSessionRequest>
                {
                    Request = new CreateSessionRequest
                    {
                        UserID = ourUser.UserID,
                        Name = sessionName,
                        Permission = mediaLockdown,
                        Notification = filterNotifyEmails,
                        Type = sessionType,
                        Version = version
                    },
                    UserAgent = ourUser.UserAgent
                };

                // The `as` cast yields null both when the operation returns nothing and when it
                // returns another response type. Either case is reported with the code the
                // operation put in intErrorCode.
                var createResult = StudioUtilities.ExecuteOperationWithParams<StudioOperationCreateSession, StudioOperationParams<CreateSessionRequest>>
                                        (createOP, out intErrorCode) as BasicStudioResponse<SessionData>;
                if (createResult == null)
                {

                    Server.Send(EndPoint, CStudioServerLib.Commands.CREATE_SESSION, new string[]
                    {
                        CStudioServerLib.Params.ERROR_CODE, intErrorCode.ToString(),
                        CStudioServerLib.Params.ERROR_MESSAGE, CErrorCodes.Lookup(intErrorCode)
                    });
                    return;
                }

                sessionData = createResult.Value;

                //join session with the created session
                var joinOP = new StudioOperationParams<JoinSessionRequest>
                {
                    Request = new JoinSessionRequest
                    {
                        UserID = ourUser.UserID,
                        PublicSessionID = sessionData.PublicID,
                        AttendeeName = attendName
                    },
                    UserAgent = ourUser.UserAgent
                };

                // The join's response is discarded and only the code it sets is checked. If the
                // join fails, the session created above remains, and the client gets an error
                // under CREATE_SESSION.
                StudioUtilities.ExecuteOperationWithParams<StudioOperationJoinSession, StudioOperationParams<JoinSessionRequest>>(joinOP, out intErrorCode);

                if (intErrorCode != CErrorCodes.Success)
                {
                    Server.Send(EndPoint, CStudioServerLib.Commands.CREATE_SESSION, new string[]
                    {
                        CStudioServerLib.Params.ERROR_CODE, intErrorCode.ToString(),
                        CStudioServerLib.Params.ERROR_MESSAGE, CErrorCodes.Lookup(intErrorCode)
                    });
                    return;
                }
                
                // Add to the cache
                var cachedSession = Cache.ServerSessions.Find(sessionData.PublicID);

                if (cachedSession == null)
                {
                    cachedSession = new ServerSession
                    {
                        SessionID = sessionData.SessionID,
                        PublicID = sessionData.PublicID,
                        SessionName = sessionData.Name,
                        Permissions = sessionData.Permission,
                        HostID = sessionData.UserID
                    };
                    Cache.ServerSessions.Add(cachedSession);
                    Cache.SaveChanges();
                }

                // Runs after the cache lookup or insert, so JoinSession gets a cached session in
                // both branches.
                JoinSession(ourUser, cachedSession);

                var returnParams = GenerateSessionData(sessionData);
                // The display name loaded from the database is added to the reply under USER_NAME.
                returnParams[CStudioServerLib.Params.USER_NAME] = attendName;
                Server.Send(EndPoint, CStudioServerLib.Commands.CREATE_SESSION, returnParams);
                // The replies go out in this order: the session data first, then a bare
                // JOIN_SESSION.
                Server.Send(EndPoint, CStudioServerLib.Commands.JOIN_SESSION);
            }
            catch (Exception ex)
            {
                errorMessage = string.Format("Exception Encountered. Step: N/A ({0})", ex);
                intErrorCode = CErrorCodes.ExceptionEncountered;
            }
            finally
            {
                Log(CStudioServerLib.OPs.CREATE_SESSION, intErrorCode, errorMessage, strLogParams);
            }
        }
        #endregion
    }
}
