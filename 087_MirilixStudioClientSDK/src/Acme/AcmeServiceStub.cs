using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Studio;
using Mirilix.Studio.Client.SDK.Connections;
using Mirilix.Studio.Client.SDK.Providers;

namespace Mirilix.Studio.Client.SDK.Acme
{
    /// <summary>
    /// Stub implementation of the Acme service for use when the actual Acme service is not available.
    /// </summary>
    public class AcmeServiceStub
    {
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="acmeServiceConnection">The ACME service connection to use.</param>
        public AcmeServiceStub(IAcmeServiceConnection acmeServiceConnection)
        {
            // Stored as given; a null connection is not rejected.
            AcmeServiceConnection = acmeServiceConnection;
        }

        /// <summary>
        /// The ACME service connection that this instance was created with.
        /// </summary>
        public IAcmeServiceConnection AcmeServiceConnection { get; }
    }
}
