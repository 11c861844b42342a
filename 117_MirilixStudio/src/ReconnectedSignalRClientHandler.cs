/*
 * Marks cached users as connected again when their endpoint reconnects. Every ServerUser row whose
 * stored EndPoint string equals the endpoint's string form has its DisconnectedTime cleared. All
 * rows are saved with one SaveChanges call. Exceptions are caught, and the finally block logs the
 * result under signalr_reconnect with no parameters.
 */
using Mirilix.Studio.Collaboration;
using Mirilix.Studio.Data.CacheModel;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net;

namespace Mirilix.Studio
{
    public class ReconnectedSignalRClientHandler : AStudioServiceOperation
    {
        /// <summary>
        /// The base constructor gets a null endpoint and no data, and the parsed endpoint is
        /// assigned afterwards. This handler therefore reads only EndPoint and never Data.
        /// </summary>
        public ReconnectedSignalRClientHandler(IServer server, string pStrEndPoint) : base(server, (EndPoint)null, null) { EndPoint = Encoder.ParseEndPoint(pStrEndPoint); }
        public ReconnectedSignalRClientHandler(IServer server, EndPoint pEndPoint) : base(server, pEndPoint, null) { }

        protected override void ExecuteInternal()
        {
            StudioErrorCode studioErrorCode = StudioErrorCode.ENoErrors;
            string strError = null;
            try
            {
                // Matching depends on EndPoint.ToString producing exactly the text stored in
                // ServerUser.EndPoint.
                string strEndPoint = EndPoint.ToString();

                DbSet<ServerUser> serverUsers = this.Cache.ServerUsers;
                IQueryable<ServerUser> serverUserIQueryable = serverUsers.Where(p => p.EndPoint == strEndPoint);

                // When no row matches, the loop does nothing and SaveChanges has nothing to write.
                List<ServerUser> serverUserList = serverUserIQueryable.ToList();
                foreach (ServerUser serverUser in serverUserList)
                {
                    serverUser.DisconnectedTime = null;
                }
                Cache.SaveChanges();
            }
            catch (Exception ex)
            {
                strError = string.Format(this.strUnexpectedError, ex);
                studioErrorCode = StudioErrorCode.EUnexpectedError;
            }
            finally
            {
                this.Log(THandlerName.signalr_reconnect, (int)studioErrorCode, strError, new string[0]);
            }
        }
    }
}
