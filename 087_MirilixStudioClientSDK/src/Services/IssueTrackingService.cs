using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Core.Utilities.Studio.IssueTracking;

namespace Mirilix.Studio.Client.SDK.Services
{
    /// <summary>
    /// Studio IssueTracking Service
    /// </summary>
    public partial class IssueTrackingService : IIssueTrackingService
    {
        #region +Properties - private +Properties-private
        #region +Constants - private +Constants-private
        /// <summary>
        /// This address is not referenced by any member shown in this part of the class.
        /// </summary>
        private const string ApiBaseAddress = @"https://issuetracking-dev.example/";
        #endregion
        #endregion

        #region +Methods - public +Methods-public
        #region IIssueTrackingService Implementation
        /// <summary>
        /// Initializes the service for use
        /// </summary>
        /// <param name="expringAuthenticator">
        /// An <see cref="IExpiringAuthenticator"/> to use when calling remote
        /// web services on a users behalf
        /// </param>
        public void Initialize(IExpiringAuthenticator expringAuthenticator)
        {
        }
        #endregion

        #region +Methods - private +Methods-private
        /// <summary>
        /// Run pre-check to ensure that the Initialize call completed and set
        /// things up or an exception is thrown
        /// </summary>
        private void AssertInitialized()
        {
        }
        #endregion
        #endregion
    }
}
