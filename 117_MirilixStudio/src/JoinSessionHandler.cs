using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Collaboration;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.CacheModel;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net;

namespace Mirilix.Studio
{
    /// <summary>
    /// Class handler for join
    /// </summary>
    public class JoinSessionHandler : AStudioServiceOperation
    {
        /// <summary>
        /// Only passes its arguments to the base operation; all work happens in ExecuteInternal.
        /// </summary>
        public JoinSessionHandler(IServer server, EndPoint pEndPoint, Dictionary<string, string> pData) : base(server, pEndPoint, pData) { }

        /// <summary>
        /// Validate the join room request
        /// </summary>
        protected override void ExecuteInternal()
        {
            int errorCode = -1;
            string errorMessage = null;
            string[] arguments = null;

            try
            {
                ServerUser user;

                // Only the user is validated here; the session may not be cached yet and is found
                // or created below.
                if (!ValidateUser(EndPoint, Data, Demeanor.StringEncryptor.ᐁ("ᒳᒶᒻ"), out user, out errorCode, out errorMessage)) { return; }

                string attendeeName = CCommands.GetString(Data, Demeanor.StringEncryptor.ᐁ("ᒪᒷ"), string.Empty);
                string publicSessionId = CCommands.GetString(Data, Demeanor.StringEncryptor.ᐁ("ᒶᒲᒭ"), string.Empty);
                // Cleansed before use so the cache lookup, the log arguments and the
                // pending-session value all use the same form of the ID.
                publicSessionId = StudioUtilities.CleansePublicID(publicSessionId);
                String chatMessage = Demeanor.StringEncryptor.ᐁ("ᒳᓘᓒᓗᓎᓍᒉᒼᓎᓜᓜᓒᓘᓗ");

                arguments = new string[] { Demeanor.StringEncryptor.ᐁ("ᒼᓎᓜᓜᓒᓘᓗᒉᒲᒭ"), publicSessionId, Demeanor.StringEncryptor.ᐁ("ᒪᓝᓝᓎᓗᓍᓎᓎᒉᒷᓊᓖᓎ"), attendeeName };

                // This step is used as part of the Technician Join. We need to be able to find join information about the specific session
                var getParams = new StudioOperationParams<GetSessionDataRequest>()
                {
                    Request = new GetSessionDataRequest()
                    {
                        PublicSessionID = publicSessionId,
                        UserID = user.UserID
                    },
                    UserAgent = user.UserAgent
                };

                BasicStudioResponse<SessionData> getResponse = StudioUtilities.ExecuteOperationWithParams<
                    StudioOperationGetSessionData,
                    StudioOperationParams<GetSessionDataRequest>>(getParams, out errorCode) as BasicStudioResponse<SessionData>;

                // A null response counts as a failure even when the code is 0, because sessionData
                // is dereferenced right after.
                if (errorCode != 0 || getResponse == null)
                {
                    errorMessage = CErrorCodes.Lookup(errorCode);

                    Server.Send(EndPoint, Demeanor.StringEncryptor.ᐁ("ᒳᒶᒻ"),
                        new string[] { Demeanor.StringEncryptor.ᐁ("ᒮᒬ"), errorCode.ToString(), Demeanor.StringEncryptor.ᐁ("ᒮ"), errorMessage });
                    return;
                }

                SessionData sessionData = getResponse.Value;


                // On a cache miss the session is rebuilt from the fetched data, with the session
                // owner as host, and saved before the join is attempted.
                ServerSession session = Cache.ServerSessions.Find(publicSessionId);
                if (session == null)
                {
                    session = new ServerSession()
                    {
                        SessionID = sessionData.SessionID,
                        PublicID = publicSessionId,
                        SessionName = sessionData.Name,

                        Permissions = sessionData.Permission,
                        HostID = sessionData.UserID
                    };
                    Cache.ServerSessions.Add(session);
                    Cache.SaveChanges();
                }

                // Attempt the join
                var invokeParams = new StudioOperationParams<JoinSessionRequest>()
                {
                    Request = new JoinSessionRequest()
                    {
                        UserID = user.UserID,
                        PublicSessionID = sessionData.PublicID,
                        AttendeeName = attendeeName,
                        ChatMessage = chatMessage,
                    },
                    UserAgent = user.UserAgent
                };

                BasicStudioResponse<JoinSessionResponse> basicResponse = StudioUtilities.ExecuteOperationWithParams<
                    StudioOperationJoinSession,
                    StudioOperationParams<JoinSessionRequest>>(invokeParams, out errorCode) as BasicStudioResponse<JoinSessionResponse>;

                if (errorCode != 0 || basicResponse == null)
                {
                    errorMessage = CErrorCodes.Lookup(errorCode);
                    switch (errorCode)
                    {
                        // If we receive the approvalRequired errorcode we will send the message to the host
                        // or save the information for later once the host recovers from being offline.
                        case 11004:
                            // In case on the status of the host this is set and the host will receive the request
                            // when they join or rejoin.
                            user.PendingSession_PublicID = publicSessionId;
                            Cache.SaveChanges();

                            bool status = false;
                            // The host is only searched among users already in the cached session;
                            // a newly created session has none yet.
                            ServerUser currentHost = session.Users.FirstOrDefault(u => u.UserID == session.HostID);
                            if (currentHost != null)
                            {
                                // Set status to true that the host was found
                                status = true;
                            }

                            if (currentHost != null)
                            { 
                                EndPoint endPoint = Encoder.ParseEndPoint(currentHost.EndPoint);
                                Server.Send(endPoint, Demeanor.StringEncryptor.ᐁ("ᒮᒪᒹ"), new string[] {});
                            }

                            // 3001 tells the joiner the host was reached, 3002 that the request
                            // waits until the host returns.
                            int approvalCode = status ? 3001 : 3002;
                            Server.Send(EndPoint, Demeanor.StringEncryptor.ᐁ("ᒳᒶᒻ"),
                                new string[] { Demeanor.StringEncryptor.ᐁ("ᒮᒬ"), approvalCode.ToString(), Demeanor.StringEncryptor.ᐁ("ᒮ"), errorMessage });
                            return;

                        default:
                            Server.Send(EndPoint, Demeanor.StringEncryptor.ᐁ("ᒳᒶᒻ"),
                                new string[] { Demeanor.StringEncryptor.ᐁ("ᒮᒬ"), errorCode.ToString(), Demeanor.StringEncryptor.ᐁ("ᒮ"), errorMessage });
                            return;
                    }
                }

                // The name returned by the join operation replaces the one in the request.
                attendeeName = basicResponse.Value.AttendeeName;

                JoinSession(user, session);

                int chatId = basicResponse.Value.ChatID;
                Dictionary<string, string> chatMessageParams = null;
                {
                    chatMessageParams = new Dictionary<string, string>();

                    chatMessageParams[Demeanor.StringEncryptor.ᐁ("ᒾᒲ")] = user.UserID.ToString();
                    chatMessageParams[Demeanor.StringEncryptor.ᐁ("ᒬᒲᒭ")] = chatId.ToString();
                    CCommands.SetDate(chatMessageParams, Demeanor.StringEncryptor.ᐁ("ᒽᒼ"), DateTime.UtcNow);
                    chatMessageParams[Demeanor.StringEncryptor.ᐁ("ᒬᒽ")] = 3.ToString();
                    chatMessageParams[Demeanor.StringEncryptor.ᐁ("ᒬᒶ")] = chatMessage;
                }

                // Check if this is the host joining. If so don't override the permission.
                bool isHost = user.UserID == sessionData.UserID;
                
                Dictionary<string, string> data = GenerateSessionData(sessionData);
                data[Demeanor.StringEncryptor.ᐁ("ᒪᒷ")] = attendeeName;
                data[Demeanor.StringEncryptor.ᐁ("ᒾᒲᒱ")] = isHost.ToString();
                
                // A technician who is not the host gets an extra entry in the session data.
                if (user.Technician && !isHost)
                {
                    data[Demeanor.StringEncryptor.ᐁ("ᒶᒹ")] = Demeanor.StringEncryptor.ᐁ("ᒙ");
                }

                // http.emit.joinSession sessionData.PublicID string Required The sessions public-facing ID, often a GUID (Globally Unique Identifier).
                // http.emit.joinSession sessionData.Permission string Required The default permissions of the session. (Host, ViewEdit, View)
                // http.emit.joinSession sessionData.Recording bool Required Whether the session is being recorded and its information made available to the host.
                // http.emit.joinSession sessionData.UserName string Required The session host's publicly-displayed user name. (For the service, the host's email).
                // http.emit.joinSession data.ServerTimeUTC string Required The current UTC time as set by the server.
                // http.emit.joinSession data.ServerTimeLocal string Required The current time from the local server.

                //++ Joining user gets sessionData from the host
                Server.Send(EndPoint, Demeanor.StringEncryptor.ᐁ("ᒳᒶᒻ"), data);

                // Notifying only if the user joining is not the technician.
                if (!user.Technician || isHost)
                {
                    // A snapshot, reused below for the document list, so the loop is unaffected by
                    // changes to the collection.
                    List<ServerUser> users = session.Users.ToList();
                    //++ Notify everybody else about the join
                    foreach (ServerUser sessionUser in users)
                    {
                        EndPoint endPoint = Encoder.ParseEndPoint(sessionUser.EndPoint);

                        // This message acts as the host signal for up to date and sync'd technicians
                        Server.Send(endPoint, Demeanor.StringEncryptor.ᐁ("ᒮᒪᒾ"), new string[] { });

                        // The sender does not need to receive this, they receive the fuller message above
                        if (sessionUser != user)
                        {
                            //http.emit.notifyJoin response.userID number Required The user ID of the user who has joined this session.
                            //http.emit.notifyJoin response.documentID number Required The document the user is currently viewing.
                            Server.Send(EndPoint, Demeanor.StringEncryptor.ᐁ("ᒮᒪᒹᒾ"), new string[] { Demeanor.StringEncryptor.ᐁ("ᒾᒲ"), sessionUser.UserID.ToString(), Demeanor.StringEncryptor.ᐁ("ᒭᒲᒭ"), sessionUser.DocumentID.ToString(), Demeanor.StringEncryptor.ᐁ("ᒹᒹ"), sessionUser.PagePosition, Demeanor.StringEncryptor.ᐁ("ᒭᒹ"), sessionUser.ThreeDPosition, Demeanor.StringEncryptor.ᐁ("ᒬᒾᒻᒹ"), sessionUser.CursorPosition });

                            //http.emit.chatMessage response.userID number Required The User ID
                            //http.emit.chatMessage response.chatID number Required A unique ID of the chat messages.
                            //http.emit.chatMessage response.date string Required The date in UTC of the chat message.
                            //http.emit.chatMessage response.type string Required The type of the chat message.
                            //http.emit.chatMessage response.message string Required The message contents.
                            if (chatMessageParams != null)
                            {
                                Server.Send(endPoint, Demeanor.StringEncryptor.ᐁ("ᒮᒬ"), chatMessageParams);
                            }
                        }
                    }

                    //++ Give the new join shared browser info on all the current users in this session
                    int[] userIDs;
                    int[] documentIDs;
                    {
                        // Both queries use the same filter over the same list, so userIDs and
                        // documentIDs line up by index.
                        var userEntities = users.Where(a => a.Subject != null);
                        userIDs = userEntities.Select<ServerUser, int>(a => a.UserID).ToArray();

                        var docEntities = users.Where(a => a.Subject != null);
                        documentIDs = docEntities.Select<ServerUser, int>(a => a.Subject.UserID).ToArray();
                    }

                    // Only users with a non-null Subject are sent; others get no document notice.
                    for (int i = 0; i < userIDs.Length; i++)
                    {
                        int userID = userIDs[i];
                        int documentID = documentIDs[i];
                        //http.emit.notifyChangeDoc response.userID number Required The user ID of the user who is now viewing a new document.
                        //http.emit.notifyChangeDoc response.documentID number Required The Document ID of the document that the user is now viewing.
                        Server.Send(EndPoint, Demeanor.StringEncryptor.ᐁ("ᒮᒯᒾ"), new string[] { Demeanor.StringEncryptor.ᐁ("ᒾᒲ"), userID.ToString(), Demeanor.StringEncryptor.ᐁ("ᒯᒲᒭ"), documentID.ToString() });
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = string.Format(Demeanor.StringEncryptor.ᐁ("ᒪᓗᒉᓞᓗᓔᓗᓘᓠᓗᒉᓎᓛᓛᓘᓛᒉᓑᓊᓜᒉᓘᓌᓌᓞᓛᓎᓍᒣᒉᓤᒙᓦ"), ex);
                errorCode = 99998;
            }
            finally
            {
                Log(Demeanor.StringEncryptor.ᐁ("ᒳᓘᓒᓗᒉᒼᓎᓜᓜᓒᓘᓗ"), errorCode, errorMessage, arguments);
            }
        }
    }
}
