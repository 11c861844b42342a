/*
 * Defines the reply payloads for SignalR calls as plain field-only classes. Every reply inherits
 * an integer error code and an error message from SignalRResponse, and each subclass adds the
 * fields that one kind of reply carries. FollowMeResponse, LogoutResponse and ExitSessionResponse
 * add nothing, so only their type and the inherited error fields tell them apart.
 */
using System;

namespace Mirilix.Studio.SignalR
{
    public class SignalRResponse
    {
         public int errorCode;
         public string errorMessage;
    }

    public class FollowResponse : SignalRResponse
    {
        public int FolloweeID;
    }

    public class FollowMeResponse : SignalRResponse
    {    
    }

    public class LoginResponse : SignalRResponse
    {         
        public int UserID;
        public int UserToken;
        public string UDPKey;
        public string DefaultName;
        public bool ShowEmail;
    }

    public class LogoutResponse : SignalRResponse
    {
    }

    public class JoinSessionResponse : SignalRResponse
    {
        public string SessionPublicID;
        public string SessionName;
        public string SessionContentHost;
        public int SessionVersion;
        public int SessionV1Permissions;
        public bool SessionRestrictedAttendees;
        public DateTime SessionCreated;
        public string AttendeeName;
        public bool AttendeeIsHost;
    }

    public class ExitSessionResponse : SignalRResponse
    {
    }

    /// <summary>
    /// Holds the session fields of JoinSessionResponse and the user fields of LoginResponse
    /// together, plus expiry data, so one reply carries both sets.
    /// </summary>
    public class LoginToSessionResponse : SignalRResponse
    {
        public string SessionPublicID;
        public string SessionName;
        public string SessionContentHost;
        public int SessionVersion;
        public int SessionV1Permissions;
        public bool SessionRestrictedAttendees;
        public DateTime SessionCreated;
        public string AttendeeName;
        public bool AttendeeIsHost;
        public DateTime? SessionExpirationDate;
        public bool Expired;

        public int UserID;
        public int UserToken;
        public string UDPKey;
        public string DefaultName;
        public bool ShowEmail;
    }
}
