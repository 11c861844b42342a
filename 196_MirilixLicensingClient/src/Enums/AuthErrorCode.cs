using System.Linq;

namespace Mirilix.Licensing.Client.Enums
{
    /// <summary>
    /// Represents the API error codes that occur from a failed authorization.
    /// </summary>
    public enum AuthErrorCode
    {
        /// <summary>
        /// No error was given or the error was not specified in the contract.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Values 1 to 8 are API error codes; renumbering them breaks the mapping from service
        /// responses.
        /// </summary>
        ResourceDoesntExist = 1,

        DeviceRevoked = 2,

        SeatsExhausted = 3,

        InvalidRequest = 4,

        LicenseExpired = 5,

        DevicesExhausted = 6,

        MustLogIn = 7,

        AcmeFailure = 8,

        NOT_VERIFIED = 9,

        #region Client side only errors

        /// <summary>
        /// Starts at 1000 so client-side errors never collide with service codes.
        /// </summary>
        AzureFailure = 1000

        #endregion
    }
}
