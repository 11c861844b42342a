/*
 * Maps an HTTP status to ProviderStatusCode by numeric value, falling back to BadRequest for any
 * code that enum does not define.
 */
using System;
using System.Net;

namespace Mirilix.Licensing.Client.Helpers
{
    internal static partial class ApiHelper
    {
        internal static ProviderStatusCode ConvertToLicenseProviderStatus(this HttpStatusCode statusCode)
        {
            if (!Enum.IsDefined(typeof(ProviderStatusCode), (int) statusCode))
            {
                return ProviderStatusCode.BadRequest;
            }

            return (ProviderStatusCode) statusCode;
        }
    }
}
