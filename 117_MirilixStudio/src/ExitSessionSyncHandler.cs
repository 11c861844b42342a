/*
 * Runs the ordinary exit-session handling and then always sends SYNC_SESSION_EXIT to the caller.
 * The message is sent even when the exit failed or the user had no session, because the base
 * method catches its own exceptions.
 */
using System;
using System.Net;
using System.Collections.Generic;

using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Collaboration;

namespace Mirilix.Studio
{
    public class ExitSessionSyncHandler : ExitSessionHandler
    {
        public ExitSessionSyncHandler(IServer server, EndPoint pEndPoint, Dictionary<string, string> pData)
            : base(server, pEndPoint, pData)
        { }

        #region AStudioServiceOperation Members

        protected override void ExecuteInternal()
        {
            base.ExecuteInternal();
            
            try
            {
                Server.Send(EndPoint, CStudioServerLib.Commands.SYNC_SESSION_EXIT);
            }
            catch (Exception ex)
            {
                // A failed send is only logged and is not rethrown.
                Log(ex);
            }
        }
        #endregion
    }
}
