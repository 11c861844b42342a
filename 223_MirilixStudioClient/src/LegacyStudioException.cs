using System;
using Mirilix.Studio.Client.Utilities;

namespace Mirilix.Studio.Client
{
    /// <summary>
    /// The errors of the older project web service, raised as a LegacyStudioException.
    /// </summary>
    public enum LegacyError
    {
        ServerError,
        UnknownError,
        InvalidSID,
        InvalidUser,
        InvalidProject,
        InvalidProjectItem,
        InvalidCredentials,
        InvalidAccessRightsSettings
    }

    /// <summary>
    /// An error of the older project web service; ErrorCode is a LegacyError or a server error code.
    /// </summary>
    [Serializable]
    public class LegacyStudioException : Exception
    {
        public int ErrorCode { get; private set; }

        public LegacyStudioException(LegacyError pError)
            : base(CErrorCodes.Lookup((int)pError))
        {
            ErrorCode = (int)pError;
        }

        public LegacyStudioException(int pErrorCode, string pMessage, Exception pInnerException)
            : base(pMessage, pInnerException)
        {
            ErrorCode = pErrorCode;
        }
    }
}
