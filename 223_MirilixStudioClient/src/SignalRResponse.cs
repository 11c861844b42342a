/*
 * Reply shapes built from public fields. Every type inherits an integer error code and message
 * from SignalRResponse, and each subclass adds the fields of one reply. LoginToSessionResponse
 * re-declares the fields of JoinSessionResponse and LoginResponse instead of inheriting them and
 * adds two nullable ones, so the three classes keep separate copies of those fields.
 */
using System;

namespace Mirilix.Studio.Client
{
	public class SignalRResponse
	{
		public Int32 errorCode;
		public String errorMessage;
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
		public int UserID, UserToken;
		public string UDPKey, DefaultName;
		public bool ShowEmail;
	}

	public class LogoutResponse : SignalRResponse
	{
	}

	public class JoinSessionResponse : SignalRResponse
	{
		public string SessionPublicID, SessionName, SessionContentHost;
		public int SessionVersion, SessionV1Permissions;
		public bool SessionRestrictedAttendees;
		public DateTime SessionCreated;
		public string AttendeeName;
		public bool AttendeeIsHost;
	}

	public class ExitSessionResponse : SignalRResponse
	{
	}

	public class LoginToSessionResponse : SignalRResponse
	{
		public string SessionPublicID, SessionName, SessionContentHost;
		public int SessionVersion, SessionV1Permissions;
		public bool SessionRestrictedAttendees;
		public DateTime SessionCreated;
		public string AttendeeName;
		public bool AttendeeIsHost;
		/// <summary>
		/// Nullable, so a null expiration date or Expired flag stays distinct from a default date
		/// or false.
		/// </summary>
		public DateTime? SessionExpirationDate;
		public Boolean? Expired;
		public int UserID, UserToken;
		public string UDPKey, DefaultName;
		public bool ShowEmail;
	}
}
