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
        public const string UserToken = SocketFields.UserToken;
        public const string Version = SocketFields.UserVersion;
        public const string UserAgent = SocketFields.UserAgent;
        public const string SessionID = SocketFields.SessionID;
        public const string UserID = SocketFields.UserID;
        public const string MarkupNotification = SocketFields.ChatMarkupArray;
        public const string MarkupID = SocketFields.MarkupID;
        public const string DocumentID = SocketFields.DocumentID;
        public const string PageNumber = SocketFields.PageIndex;
        public const string Size = SocketFields.MarkupSize;
        public const string Crc = SocketFields.MarkupCRC;
        public const string Type = SocketFields.MarkupType;
        public const string ResourceCount = SocketFields.MarkupResourceCount;
        public const string SortKey = SocketFields.MarkupSortKey;
    }

    /// <summary>
    /// Keys of the replies and events the server sends.
    /// </summary>
    public static class Key
    {
        public const string Result = CCommands.KEY_ERROR_CODE;
        public const string Message = CCommands.KEY_ERROR;
        public const string UserID = SocketFields.UserID;
        public const string Token = SocketFields.UserToken;
        public const string UDP_KEY = SocketFields.UDPKey;
        public const string DefaultName = SocketFields.UserDefaultName;
        public const string UserShowEmail = SocketFields.UserShowEmail;
        public const string NotificationType = CCommands.KEY_MARKUP_NOTIFY_BATCH_TYPE;
    }

    /// <summary>
    /// Names of the events the server sends to the clients.
    /// </summary>
    public static class ServerEvents
    {
        public const string UserTokenLoginReturn = SocketCommands.LoginResponse;
        public const string WebAPIEventMarkup = SocketCommands.ServerMarkupNotify;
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
        public const string USER_CONNECTION = SocketCommands.ServerAttendeeUpdate;
        public const string ADD_ATTENDEE = SocketCommands.ServerAttendeePositionUpdate;
        public const string RECEIVE_CHAT_MESSAGE = SocketCommands.ServerChat;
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
