/*
 * Plain data holders for responses: every class inherits errorCode and errorMessage from
 * SignalRResponse, and the subclasses add public fields for their payload. None of them has
 * behaviour, so values are only set and read by other code.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio
{
    /// <summary>
    /// Base for every response below; the two error fields are the only members shared by all of
    /// them.
    /// </summary>
    public class SignalRResponse
    {
        public int errorCode;
        public string errorMessage;
    }

    public class FollowResponse : SignalRResponse
    {
        public int FolloweeID;
    }

    /// <summary>
    /// Adds nothing beyond the inherited error fields, like LogoutResponse and ExitSessionResponse.
    /// </summary>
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
    /// Repeats the fields of both JoinSessionResponse and LoginResponse, since a class can derive
    /// from only one base class.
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
        public int UserID;
        public int UserToken;
        public string UDPKey;
        public string DefaultName;
        public bool ShowEmail;
    }
}
