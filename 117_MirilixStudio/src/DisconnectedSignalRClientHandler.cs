/*
 * Marks every cached user whose stored endpoint string matches this connection's endpoint as
 * disconnected at the current UTC time. All changes are written in one SaveChanges call, and the
 * result is logged. The users stay in the cache, and only their DisconnectedTime changes.
 */
using System;
using System.Net;
using System.Linq;

using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Collaboration;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.CacheModel;

namespace Mirilix.Studio
{
    public class DisconnectedSignalRClientHandler : AStudioServiceOperation
    {
        public DisconnectedSignalRClientHandler(IServer server, EndPoint pEndPoint) : base(server, pEndPoint, null)
        { }
            
        #region AStudioServiceOperation Members
        
        protected override void ExecuteInternal()
        {
            int intErrorCode = CErrorCodes.UnknownError;
            string errorMessage = null;
            
            try
            {
                var strEndPoint = EndPoint.ToString();
                // ToList materializes the matches before the loop edits them. With no matches, the
                // save has nothing to write.
                var allSignalRUsers = Cache.ServerUsers.Where(user => user.EndPoint == strEndPoint).ToList();
                foreach (var user in allSignalRUsers)
                {
                    user.DisconnectedTime = DateTime.UtcNow;
                }
                Cache.SaveChanges();
            }
            catch (Exception ex)
            {
                errorMessage = string.Format("Exception Encountered. Step: N/A ({0})", ex);
                intErrorCode = CErrorCodes.ExceptionEncountered;
            }
            finally
            {
                // This handler is built with no Data, so the log carries only the code and the
                // message.
                Log(CStudioServerLib.OPs.DISCONNECTED_SIGNALR_CLIENT, intErrorCode, errorMessage);
            }
        }
            
        #endregion
    }
}
