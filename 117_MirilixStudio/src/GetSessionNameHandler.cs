using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Collaboration;
using Mirilix.Studio.Data;
using System;
using System.Collections.Generic;
using System.Net;

namespace Mirilix.Studio
{
    /// <summary>
    /// Class handler for GetSessionName
    /// </summary>
    public class GetSessionNameHandler : AStudioServiceOperation
    {
        /// <summary>
        /// Only passes its arguments to the base operation; all work happens in ExecuteInternal.
        /// </summary>
        public GetSessionNameHandler(IServer server, EndPoint pEndPoint, Dictionary<string, string> pData) : base(server, pEndPoint, pData) { }

        /// <summary>
        /// Validate the getsessionname request
        /// </summary>
        protected override void ExecuteInternal()
        {
            // Stays -1 only if an exception is thrown before the operation sets it.
            int errorCode = -1;
            string errorMessage = null;

            try
            {
                // http.message.getSessionName publicSessionID string Required The public Session ID of the Session.
                string getPublicId = CCommands.GetString(Data, Demeanor.StringEncryptor.ᐁ("ᒶᒲᒭ"), string.Empty);
                // http.message.getSessionName userAgent string Required The user agent string of the user requesting.
                string getUserAgent = CCommands.GetString(Data, Demeanor.StringEncryptor.ᐁ("ᒾᒪᒰᒮᒷᒽ"), Demeanor.StringEncryptor.ᐁ("ᒫᓕᓞᓎᓋᓎᓊᓖᒖᒼᓝᓞᓍᓒᓘᒘᒚᒗᒙ"));

                // The public ID and user agent read above are passed through unchanged; a missing
                // ID arrives as an empty string and is left to the operation to reject.
                var param = new StudioOperationParams<GetSessionNameRequest>()
                {
                    Request = new GetSessionNameRequest()
                    {
                        PublicSessionID = getPublicId
                    },
                    UserAgent = getUserAgent,
                };

                // The cast yields null when the operation returns some other type, and that null
                // is handled as a failure below.
                BasicStudioResponse<string> basicResponse = StudioUtilities.ExecuteOperationWithParams<
                    StudioOperationGetSessionName,
                    StudioOperationParams<GetSessionNameRequest>>(param, out errorCode) as BasicStudioResponse<string>;

                // A zero error code with a null response still takes this branch, so the client
                // gets an error reply with code 0.
                if (errorCode != 0 || basicResponse == null)
                {
                    errorMessage = errorMessage = CErrorCodes.Lookup(errorCode);

                    // http.emit.getSessionName response.errorCode number Required The error code of the response message.
                    // http.emit.getSessionName response.errorMessage number Required The error message for the"http.emit.getSessionName" errorCode.
                    Server.Send(EndPoint, Demeanor.StringEncryptor.ᐁ("ᒰᒶᒷᒻ"),
                        new string[] { Demeanor.StringEncryptor.ᐁ("ᒮᒬ"), errorCode.ToString(), Demeanor.StringEncryptor.ᐁ("ᒮ"), errorMessage });
                    // Returning here skips the name reply, but the finally block still logs the
                    // error.
                    return;
                }

                // Only reached with a non-null response and error code 0.
                string name = basicResponse.Value;
                // http.emit.getSessionName sessionName string Required The name of the Session.
                Server.Send(EndPoint, Demeanor.StringEncryptor.ᐁ("ᒰᒶᒷᒻ"),
                    new string[] { Demeanor.StringEncryptor.ᐁ("ᒶᒷ"), name });
            }
            catch (Exception ex)
            {
                errorMessage = string.Format(Demeanor.StringEncryptor.ᐁ("ᒪᓗᒉᓞᓗᓔᓗᓘᓠᓗᒉᓎᓛᓛᓘᓛᒉᓑᓊᓜᒉᓘᓌᓌᓞᓛᓎᓍᒣᒉᓤᒙᓦ"), ex);
                errorCode = 99998;
            }
            finally
            {
                // call the default log method
                Log(Demeanor.StringEncryptor.ᐁ("ᒰᓎᓝᒉᒼᓎᓜᓜᓒᓘᓗᒉᒷᓊᓖᓎ"), errorCode, errorMessage);
            }
        }
    }
}
