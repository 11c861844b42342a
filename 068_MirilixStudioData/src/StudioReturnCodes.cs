using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Results of the account calls of StudioData; the codes are the studio error codes, so
    /// StudioUtilities.GetErrorMessage finds their text.
    /// </summary>
    public enum UserReturnCodes
    {
        Success = 0,
        AccountDoesNotExist = CErrorCodes.ERROR_C_NOUSER,
        AccountIsNotDisabled = CErrorCodes.ERROR_C_USER_NOTCLOSED
    }

    /// <summary>
    /// Results of the e-mail template and session calls of StudioData.
    /// </summary>
    public enum SessionReturnCodes
    {
        Success = 0
    }

    /// <summary>
    /// The retention step StudioData.GetSessions looks sessions up for.
    /// </summary>
    public enum GetSessionsType
    {
        NOTIFY_ARCHIVE,
        ARCHIVE,
        NOTIFY_DELETE,
        DELETE
    }
}
