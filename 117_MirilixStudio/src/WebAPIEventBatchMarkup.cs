/*
 * Relays a batch of markup notifications from the Studio API to every user in a session except the
 * sender. The session is found by its public ID, and the raw JSON list is stored in a field. The
 * list is parsed once, on first read of the MarkUpNotifications property, and reused for all
 * recipients. For each other user, the user agent decides the format. Clients without batch
 * support get a start message, one markup message per notification, and a finished message.
 * Clients with batch support get the request data unchanged in one message.
 */
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.CacheModel;
using Mirilix.Studio.Data.Core;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Notifications;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Mirilix.Studio
{
    /// <summary>
    /// This event is raised from the Studio API when markup operations occur.
    /// The datagram must contain the SessionID, UserID, and a list of MarkupNotification objects.
    /// </summary>
    public class WebAPIEventBatchMarkup : AStudioServiceOperation
    {
        /// <summary>
        /// Raw JSON from the request; it must be assigned before MarkUpNotifications or DocID is
        /// first read.
        /// </summary>
        private string MarkupNotifications;

        private List<MarkupNotification> _markUpNotifications;

        private List<MarkupNotification> MarkUpNotifications
         {
             get
            {
                if (_markUpNotifications != null)
                    return _markUpNotifications;

                // Parsing happens only on the first read; later reads return the stored list.
                _markUpNotifications = JsonConvert.DeserializeObject<List<MarkupNotification>>(MarkupNotifications);

                return _markUpNotifications;
            }
         }

        private int _docID;

        private int DocID
        {
            get
            {
                // An empty list gives -1; otherwise the document of the first notification is
                // used, so a batch whose first item is on document 42 sends 42 in both the start
                // and finished messages.
                if (MarkUpNotifications.Count == 0)
                    return -1;

                return MarkUpNotifications.First().documentID;
            }
        }

        /// <summary>
        /// No endpoint is passed because nothing is sent back to the caller; all sends go to
        /// endpoints stored on cached users.
        /// </summary>
        public WebAPIEventBatchMarkup(Studio.Collaboration.IServer pServer, Dictionary<String, String> pData)
            : base(pServer, null, pData)
        { }

        protected override void ExecuteInternal()
        {
            // Stays -1 on success, because only the catch block assigns a status.
            int statusCode = -1;
            String statusText = null;
            String[] eventInfo = null;

            try
            {
                // A missing SessionID or UserID key, or a UserID that is not an integer, throws
                // here and is logged through the catch block.
                string sessionID = Data[StringData.SessionID];
                ServerSession session = Cache.ServerSessions.FirstOrDefault(s => s.PublicID == sessionID);
                int userid = Int32.Parse(Data[StringData.UserID]);
                // Copied to a list so the loop iterates over a fixed set of the session's users.
                List<ServerUser> users = session.Users.ToList();

                MarkupNotifications = Data[StringData.MarkupNotification];

                foreach (ServerUser user in users)
                {
                    // The sender is skipped so it does not receive its own markup changes.
                    if (user.UserID != userid)
                    {
                        EndPoint endpoint = user.EndPoint.ParseEndPoint();

                        if (UserAgentDoesNotSupportBatch(user.UserAgent))
                        {
                            // The start message must precede the per-item messages and the
                            // finished message must follow them, so the client can group the items
                            // for one document.
                            SendStartNotification(endpoint, DocID, userid);

                            foreach (MarkupNotification markupNotification in MarkUpNotifications)
                            {
                                // Each notification is flattened to string fields, with NotifyType
                                // sent as its integer value.
                                var dataAll = new Dictionary<string, string>()
                                {
                                    { CCommands.KEY_MARKUP_NOTIFY_TYPE, ((int)markupNotification.NotifyType).ToString() },
                                    { StringData.MarkupID, markupNotification.MarkupID.ToString() },
                                    { StringData.DocumentID, markupNotification.documentID.ToString() },
                                    { StringData.PageNumber, markupNotification.pageNumber.ToString() },
                                    { StringData.Size, markupNotification.Size.ToString() },
                                    { StringData.Crc, markupNotification.Crc },
                                    { StringData.Type, markupNotification.Type },
                                    { StringData.ResourceCount, markupNotification.ResourceCount.ToString() },
                                    { StringData.SortKey, markupNotification.SortKey.ToString() },
                                };

                                SendMarkupNotification(endpoint, dataAll);
                            }

                            SendFinishedNotification(endpoint, DocID, userid);
                        }
                        else
                        {
                            // The original request data, including the raw JSON list, is forwarded
                            // unchanged.
                            Server.Send(endpoint, ServerEvents.WebAPIEventBatchMarkup, this.Data);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                statusText = String.Format(ExceptionConstants.ERROR_FORMAT, ex);
                statusCode = 99998;
            }
            finally
            {
                // Log event.
                this.Log(ServerEvents.WebAPIEventBatchMarkup, statusCode, statusText, eventInfo);
            }
        }

        private void SendStartNotification(EndPoint endpoint, int documentId, int userId)
        {
            // Notification type 0 marks the start of a batch and 1 marks its end; both go out on
            // the same batch event name.
            var data = new Dictionary<string, string>()
            {
                { Key.NotificationType, 0.ToString() },
                { StringData.DocumentID, documentId.ToString() },
                { StringData.UserID, userId.ToString() },
            };

            Server.Send(endpoint, ServerEvents.WebAPIEventBatchMarkup, data);
        }

        private void SendFinishedNotification(EndPoint endpoint, int documentId, int userId)
        {
            var data = new Dictionary<string, string>()
            {
                { Key.NotificationType, 1.ToString() },
                { StringData.DocumentID, documentId.ToString() },
                { StringData.UserID, userId.ToString() },
            };

            Server.Send(endpoint, ServerEvents.WebAPIEventBatchMarkup, data);
        }

        private void SendMarkupNotification(EndPoint endpoint, Dictionary<string, string> data)
        {
            // Individual items use the single-markup event, the same one that WebAPIEventMarkup
            // sends.
            Server.Send(endpoint, ServerEvents.WebAPIEventMarkup, data);
        }

        private bool UserAgentDoesNotSupportBatch(string userAgent)
        {
            return !StudioUserAgentParser.SupportsBatchMarkupNotifications(userAgent);
        }
    }
}
