using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.CacheModel;
using Mirilix.Studio.Notifications;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Mirilix.Studio
{
    //-------------------------------------------------
    /// <summary>
    /// This event is raised from the studio API when a USER_ALERT notification is added to the Studio notification table
    /// </summary>
    /// <param name="Data(NotificationType)"> -50 </param>
    /// <param name="Data(PublicID)"> Session Public ID </param>
    /// <param name="Data(RecepientID)"> Recepient UserID </param>
    /// <param name="Data(SenderID)"> Sender UserID </param>
    /// <param name="Data(FirstName)"> Sender First Name</param>
    /// <param name="Data(DocumentID)"> Document ID </param>
    /// <param name="Data(DocumentName)"> Document Name</param>
    /// <param name="Data(PageNumber)"> Page Number </param>
    /// <param name="Data(MarkupID)"> Markup ID </param>
    /// <param name="Data(Size)"> Document Size </param>
    /// <param name="Data(Crc)"> CRC </param>
    /// <param name="Data(Type)"> Markup Type </param>
    /// <param name="Data(ResourceCount)"> Resource Count </param>
    /// <param name="Data(LastName)"> Sender Last Name </param>
    /// <param name="Data(Email)"> Sender Email </param>
    /// <param name="Data(SortKey)"> Sort Key </param>     
    public class WebAPIEventNotification : AStudioServiceOperation
    {
        private readonly SessionMarkupAlertNotification Notification;

        public WebAPIEventNotification(Studio.Collaboration.IServer pServer, Dictionary<String, String> pData)
            : base(pServer, null, pData)
        {
            // The notification is parsed in the constructor, so a bad dictionary fails before
            // ExecuteInternal and outside its logging.
            Notification = SessionMarkupAlertNotification.FromDictionary(Data);
        }

        protected override void ExecuteInternal()
        {
            int statusCode = -1;
            String statusText = null;
            String[] eventInfo = null;

            try
            {
                ServerUser user = GetUser();
                // If the recipient is not cached in that session, the handler returns without
                // sending, and the finally block still logs status -1.
                if (user == null)
                    return;

                EndPoint endPoint = user.EndPoint.ParseEndPoint();

                Server.Send(endPoint, ServerEvents.SessionMarkupAlertNotification, Notification.ToDictionary());
            }
            catch (Exception ex)
            {
                statusText = String.Format(ExceptionConstants.ERROR_FORMAT, ex);
                statusCode = 99998;
            }
            finally
            {
                // Log event.
                this.Log(ServerEvents.SessionMarkupAlertNotification, statusCode, statusText, eventInfo);
            }
        }

        private ServerUser GetUser()
        {
            // The recipient must match both the user ID and the session's public ID. A user cached
            // in another session gets nothing, and only the first match is used.
            ServerUser user = Cache.ServerUsers.Where(su => su.UserID == Notification.RecepientID).Where(su => su.Session_PublicID == Notification.SessionPublicID).FirstOrDefault();

            return user;
        }
    }
}
