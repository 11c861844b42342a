using System;
using System.Collections.Generic;
using System.Net;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data;

namespace Mirilix.Studio
{
    /// <summary>
    /// Keys of the data the token login and the Web API events read and pass on to the clients.
    /// </summary>
    public static class StringData
    {
        public const string UserToken = CCommands.KEY_USER_TOKEN;
        public const string Version = CCommands.KEY_USER_VERSION;
        public const string UserAgent = CCommands.KEY_USER_AGENT;
        public const string SessionID = CCommands.KEY_SESSION_ID;
        public const string UserID = CCommands.KEY_USER_ID;
        public const string MarkupNotification = CCommands.KEY_MARKUP_LIST;
        public const string MarkupID = CCommands.KEY_MARKUP_ID;
        public const string DocumentID = CCommands.KEY_DOCUMENT_ID;
        public const string PageNumber = CCommands.KEY_PAGE_NUMBER;
        public const string Size = CCommands.KEY_MARKUP_SIZE;
        public const string Crc = CCommands.KEY_CRC;
        public const string Type = CCommands.KEY_MARKUP_TYPE;
        public const string ResourceCount = CCommands.KEY_MARKUP_RES_COUNT;
        public const string SortKey = CCommands.KEY_MARKUP_SORT_KEY;
    }

    /// <summary>
    /// Keys of the replies and events the server sends.
    /// </summary>
    public static class Key
    {
        public const string Result = CCommands.KEY_ERROR_CODE;
        public const string Message = CCommands.KEY_ERROR;
        public const string UserID = CCommands.KEY_USER_ID;
        public const string Token = CCommands.KEY_USER_TOKEN;
        public const string UDP_KEY = CCommands.KEY_UDP_KEY;
        public const string DefaultName = CCommands.KEY_USER_DEFAULT_NAME;
        public const string UserShowEmail = CCommands.KEY_USER_SHOW_EMAIL;
        public const string NotificationType = CCommands.KEY_MARKUP_NOTIFY_BATCH_TYPE;
    }

    /// <summary>
    /// Names of the events the server sends to the clients.
    /// </summary>
    public static class ServerEvents
    {
        public const string UserTokenLoginReturn = CCommands.CMD_LOGIN_RESPONSE;
        public const string WebAPIEventMarkup = CCommands.CMD_EVENT_MARKUP_NOTIFY;
        public const string WebAPIEventBatchMarkup = "EBMA";
        public const string SessionMarkupAlertNotification = "NewAlertNotification";
    }

    public static class UDPEvents
    {
        public const string UDP_CLIENT_EJECTED = "Logout";
    }

    public static class TransactionHandlerData
    {
        public static class Key
        {
            public const string Token = "Token";
        }
    }

    /// <summary>
    /// Names the handlers log their work under.
    /// </summary>
    public static class TransactionEvents
    {
        public const string USER_TOKEN_LOGIN = "USER_TOKEN_LOGIN";
    }

    public static class RoleNames
    {
        public const string TEC = "Technician";
    }

    public static class CRoleConst
    {
        public const string TECHNICIAN = RoleNames.TEC;
    }

    public static class ExceptionConstants
    {
        public const string ERROR_FORMAT = "Unexpected error: {0}";
    }

    public static class HttpUtilities
    {
        public const string DefaultUserAgent = "Unknown";
    }

    /// <summary>
    /// Events the SignalR login sends to the attendees of a session.
    /// </summary>
    public static class cOperationNames
    {
        public const string LOGOUT = "Logout";
        public const string USER_CONNECTION = CCommands.CMD_EVENT_ATTENDEE_UPDATE;
        public const string ADD_ATTENDEE = CCommands.CMD_EVENT_ATTENDEE_POSITION_UPDATE;
        public const string RECEIVE_CHAT_MESSAGE = CCommands.CMD_EVENT_CHAT;
        public const string AUTHORIZED_TECHNICIAN_SESSION_RESUMPTION = "AUTHORIZED_TECHNICIAN_SESSION_RESUMPTION";
    }

    public static class ChatUpdateTypes
    {
        public const string AttendeeReconnected = "AttendeeReconnected";
    }

    public static class CChatUpdateType
    {
        public enum EventType
        {
            ATTENDEE_RECONNECTED = ChatTypeEnum.Attendee
        }
    }

    public enum StudioChatType
    {
        EStudioAttendeeStatusMessage = ChatTypeEnum.Attendee
    }

    public static class DataExtensions
    {
        public static string GetString(this Dictionary<string, string> pData, string pKey, string pDefaultValue)
        {
            return CCommands.GetString(pData, pKey, pDefaultValue);
        }

        public static double GetDouble(this Dictionary<string, string> pData, string pKey, double pDefaultValue)
        {
            return CCommands.GetDouble(pData, pKey, pDefaultValue);
        }

        public static EndPoint ParseEndPoint(this string pValue)
        {
            return new SignalRTransportEncoder().ParseEndPoint(pValue);
        }
    }
}
