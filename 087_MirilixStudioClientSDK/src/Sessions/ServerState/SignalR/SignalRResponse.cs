using System;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.SignalR
{
  /// <summary>
  /// This class is a union of responses from various backend methods.
  /// Most methods specify a particular list of return values:
  /// entire responses are serailized, sent over the wire, then deserialized and collected into this class.
  /// </summary>
  public class SignalRResponse
  {
    /// <summary>
    /// Set by the server on every response type. The subclasses only add the fields of their own
    /// method's reply.
    /// </summary>
    public int errorCode;
    public String errorMessage;
  }

  public class FollowResponse : SignalRResponse
  {
    public int FolloweeID;
  }

  public class FollowMeResponse : SignalRResponse
  {}

  public class LoginResponse : SignalRResponse
  {
    public String DefaultName;
    public Boolean ShowEmail;
    public String UDPKey;
    public int UserID;
    public int UserToken;
  }

  public class LogoutResponse : SignalRResponse
  {}
  
  public class JoinSessionResponse : SignalRResponse
  {
    public bool AttendeeIsHost;
    public string AttendeeName;
    public string SessionContentHost;
    public DateTime SessionCreated;
    public string SessionName;
    public string SessionPublicID;
    public bool SessionRestrictedAttendees;
    public int SessionV1Permissions;
    public int SessionVersion;
  }

  public class ExitSessionResponse : SignalRResponse
  {}

  public class LoginToSessionResponse : SignalRResponse
  {
    public bool AttendeeIsHost;
    public string AttendeeName;
    public string DefaultName;
    /// <summary>
    /// Nullable, so the reply may leave it out.
    /// </summary>
    public bool? Expired;
    public string SessionContentHost;
    public DateTime SessionCreated;
    public DateTime? SessionExpirationDate;
    public string SessionName;
    public string SessionPublicID;
    public bool SessionRestrictedAttendees;
    public int SessionV1Permissions;
    public int SessionVersion;
    public bool ShowEmail;
    public string UDPKey;
    public int UserID;
    public int UserToken;
  }
}
