using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio
{
    /// <summary>
    /// Error codes the request handlers answer with when a request does not fit the caller's state.
    /// </summary>
    public enum ErrorCodes
    {
        ERROR_CODE_INVALID_PARAMETERS = CErrorCodes.ERROR_C_INVALID_ARGUMENT,
        ERROR_CODE_SERVER_ERROR = CErrorCodes.ERROR_C_EXCEPTION,
        ERROR_CODE_SESSION_NOT_JOINED = CErrorCodes.ERROR_C_NOSESSION,
        ERROR_CODE_SERVICE_NOT_CURRENTLY_ACCESSIBLE = CErrorCodes.ERROR_C_SESSION_INVALID
    }

    public static class ErrorCodesExtensions
    {
        public static int AsInt(this ErrorCodes pErrorCode)
        {
            return (int)pErrorCode;
        }
    }

    /// <summary>
    /// Result of the handlers that report through the log only.
    /// </summary>
    public enum StudioErrorCode
    {
        ENoErrors = CErrorCodes.Success,
        EUnexpectedError = CErrorCodes.ERROR_C_EXCEPTION,
        EInvalidFollowQue = CErrorCodes.ERROR_C_USER_FOLLOW_CIRCULAR_ERROR
    }

    /// <summary>
    /// Why an attendee left, sent with the attendee's exit.
    /// </summary>
    public enum ExitActionFlag
    {
        ExitSession = (int)CCommands.AttendeeBootTypeEnum.DuplicateLogin + 1
    }

    /// <summary>
    /// The session's e-mail notification setting as stored.
    /// </summary>
    public static class SessionNotification
    {
        public const int Enable = 1;
    }

    public enum EMarkupOperation
    {
        Create
    }
}
