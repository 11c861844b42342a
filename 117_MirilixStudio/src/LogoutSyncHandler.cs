/*
 * Runs the inherited logout first and then replies LOG_OUT to the caller's endpoint; an exception
 * while sending is logged and swallowed, so it does not propagate from the handler.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Collaboration;

namespace Mirilix.Studio
{
    public class LogoutSyncHandler : LogoutHandler
    {
        public LogoutSyncHandler(IServer server, System.Net.EndPoint pEndPoint, Dictionary<string, string> pData)
            : base(server, pEndPoint, pData)
        {
            return;
        }

        protected override void ExecuteInternal()
        {
            // Do the logout
            base.ExecuteInternal();
            try
            {
                Server.Send(EndPoint, CResponses.LOG_OUT);
            }
            catch (Exception ex)
            {
                Log(ex);
            }
        }
    }
}
