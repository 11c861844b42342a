/*
 * Converts an HttpStatusCode to ProviderStatusCode by matching their numeric values.
 */
using System.Net;

namespace Mirilix.Licensing.Client.Helpers
{
    internal static partial class ApiHelper
    {
        internal static ProviderStatusCode ToProviderStatusCode(this HttpStatusCode code)
        {
            // Any number without a matching ProviderStatusCode member falls back to 400.
            var value = System.Enum.IsDefined(typeof (ProviderStatusCode), (int) code) ? (int) code : 400;

            return (ProviderStatusCode) value;
        }
    }
}
