namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// The server error codes of CErrorCodes that a session login answers with and that the SDK tells apart by name.
    /// </summary>
    public enum StudioError
    {
        /// <summary>
        /// The session lets attendees in only when the host allows them: waiting for access.
        /// </summary>
        AttendeeAccessRestrictedViaCode = CErrorCodes.ERROR_C_SESSION_USER_PENDING,
        SessionPendingFinalization = CErrorCodes.ERROR_C_SESSION_FINISHING,
        SessionRestrictedToHost = CErrorCodes.ERROR_C_SESSION_USER_DENIED,
        AttendeeNameNotAvailable = CErrorCodes.ERROR_C_ATTENDEE_EXISTS
    }
}
