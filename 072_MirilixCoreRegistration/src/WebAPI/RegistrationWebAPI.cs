/*
 * Static wrappers that unpack an IDataLicense into the matching IProvider call for ping,
 * authorize, license update and unauthorize. Each returns the provider's response directly, for a
 * command's ProcessResponse to interpret. Every call sends SerialNumber, ProductKeyFormatted and
 * ComputerID. The commands call these from DoTask, so they run on the worker Task.
 */
using Mirilix.Core.Brand;
using Mirilix.Core.Logger;
using Mirilix.Core.Registration.Dependencies;
using Mirilix.Licensing.Client;

namespace Mirilix.Core.Registration.WebAPI
{
    internal static class RegistrationWebAPI
    {
        private const string CLASS_NAME = "RegistrationWebAPI.";

        internal static Licensing.Client.Responses.ProviderResponseMessage<Licensing.Client.Responses.Ping> Ping(IProvider provider, IDataLicense pDataLicense, string pUserName, string pMachineName, bool pBootupSection, string productVersion)
        {
            // The provider takes the machine name before the user name, the reverse of this
            // method's parameter order.
            return provider.Ping(
                pDataLicense.SerialNumber,
                pDataLicense.ProductKeyFormatted,
                pDataLicense.ComputerID,
                productVersion,
                pMachineName,
                pUserName,
                pBootupSection);
        }

        internal static Licensing.Client.Responses.ProviderResponseMessage<Licensing.Client.Responses.Device> Authorize(IProvider provider, IDataLicense pDataLicense, string pLanguage, string pUserName, string pComputerName, string productVersion)
        {
            // The computer name is passed before the user name here too, and the product version
            // comes last.
            return provider.Authorize(
                pDataLicense.SerialNumber,
                pDataLicense.ProductKeyFormatted,
                pDataLicense.ComputerID,
                pComputerName,
                pUserName,
                productVersion);
        }

        internal static Licensing.Client.Responses.ProviderResponseMessage<Licensing.Client.Responses.Update> UpdateVersion(IProvider provider, IDataLicense pDataLicense, string pComputerName, string productVersion)
        {
            return provider.UpdateLicense(
                pDataLicense.SerialNumber,
                pDataLicense.ProductKeyFormatted,
                pDataLicense.ComputerID,
                pComputerName,
                productVersion);
        }

        internal static Licensing.Client.Responses.ProviderResponseMessage<Licensing.Client.Responses.Device> Unregister(IProvider provider, IDataLicense pDataLicense)
        {
            // Only the three license identifiers are sent, with no machine or version details.
            return provider.Unauthorize(
                pDataLicense.SerialNumber,
                pDataLicense.ProductKeyFormatted,
                pDataLicense.ComputerID);
        }

    }
}
