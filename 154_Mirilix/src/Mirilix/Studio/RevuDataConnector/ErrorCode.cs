using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.RevuDataConnector
{
    /// <summary>
    /// The error code that an operation reports through its out parameter; None is a success.
    /// </summary>
    public enum ErrorCode
    {
        None = CErrorCodes.Success
    }
}
