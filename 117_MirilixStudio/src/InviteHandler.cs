/*
 * Handles an invite request from a session member: after checking the caller's user and session,
 * it passes the caller's email, the session's public ID, an email list and a message to
 * StudioOperationInvite. A failed operation sends the error code and its looked-up text back to
 * the caller and stops; otherwise the caller gets a reply with no arguments. The finally block
 * logs the outcome on every path, including the email list and message once they are read.
 */
using System.Collections.Generic;
using System.Net;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Collaboration;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.CacheModel;
using System;

namespace Mirilix.Studio
{
    /// <summary>
    /// Class handler for invite
    /// </summary>
    public class InviteHandler : AStudioServiceOperation
    {
        public InviteHandler(IServer server, EndPoint pEndPoint, Dictionary<string, string> pData) : base(server, pEndPoint, pData) { }

        /// <summary>
        /// Validate the invite request
        /// </summary>
        protected override void ExecuteInternal()
        {
            int errorCode = -1;
            string errorMessage = null;
            string[] arguments = null;

            try
            {
                ServerUser user;
                ServerSession session;
                if (ValidateUserAndSession(EndPoint, Data, Demeanor.StringEncryptor.ᐁ("ᒲᒻ"), out user, out session, out errorCode, out errorMessage) == false)
                {
                    return;
                }

                string emailList = CCommands.GetString(Data, Demeanor.StringEncryptor.ᐁ("ᒮᒶᒵ"), string.Empty);
                // A missing list reads as string.Empty, so no invite runs, arguments stays null
                // and the caller still gets the empty success reply below.
                if(false == string.IsNullOrEmpty(emailList))
                { 
                    string message = CCommands.GetString(Data, Demeanor.StringEncryptor.ᐁ("ᒶ"), string.Empty);
                    // Stored in arguments so the log in the finally block records the list and
                    // message.
                    arguments = new string[] { Demeanor.StringEncryptor.ᐁ("ᒮᒖᓖᓊᓒᓕ"), emailList, Demeanor.StringEncryptor.ᐁ("ᒶᓎᓜᓜᓊᓐᓎ"), message };
                
                    var param = new StudioOperationParams<InviteRequest>()
                    {
                        Request = new InviteRequest()
                        {
                            UserEmail = user.Email,
                            PublicSessionID = session.PublicID,
                            EmailList = emailList,
                            Message = message
                        },
                        UserAgent = user.UserAgent,
                    };
                
                    StudioUtilities.ExecuteOperationWithParams<
                        StudioOperationInvite,
                        StudioOperationParams<InviteRequest>>(param, out errorCode);
                
                	// Any non-zero code counts as failure, and the return skips the empty success
                	// reply.
                	if(errorCode != 0)
                	{
                        errorMessage = CErrorCodes.Lookup(errorCode);
                        Server.Send(EndPoint, Demeanor.StringEncryptor.ᐁ("ᒲᒻ"),
                            new string[] { Demeanor.StringEncryptor.ᐁ("ᒮᒬ"), errorCode.ToString(), Demeanor.StringEncryptor.ᐁ("ᒮ"), errorMessage });
                        return;
                	}
                }

                // Reached both after a successful invite and when the email list was empty.
                Server.Send(EndPoint, Demeanor.StringEncryptor.ᐁ("ᒲᒻ"), new string[] {});
            }
            catch (Exception ex)
            {
                errorMessage = string.Format(Demeanor.StringEncryptor.ᐁ("ᒪᓗᒉᓞᓗᓔᓗᓘᓠᓗᒉᓎᓛᓛᓘᓛᒉᓑᓊᓜᒉᓘᓌᓌᓞᓛᓎᓍᒣᒉᓤᒙᓦ"), ex);
                errorCode = 99998;
            }
            finally
            {
                Log(
                    Demeanor.StringEncryptor.ᐁ("ᒲᓗᓟᓒᓝ" + "ᓎ"), errorCode, errorMessage, arguments);
            }
        }
    }
}
