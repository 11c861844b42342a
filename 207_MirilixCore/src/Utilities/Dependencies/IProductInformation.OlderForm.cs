/*
 * Exposes product names, versions, build, URLs and a log folder location as read-only strings. It
 * also has two methods, one for an extra .NET version string and one for a user agent.
 */
namespace Mirilix.Core.Utilities.Dependencies
{
    public interface IProductInformation
    {
        string ProductNameShort { get; }

        string SubProductPDFLibrary { get; }
        string CompanyNameLong { get; }
        string Version { get; }
        string BrandVersion { get; }
        string MajorVersion { get; }

        string OSVersionString { get; }

        /// <summary>
        /// A method rather than a property, unlike the other version strings.
        /// </summary>
        string GetAdditionalDotNetVersion();

        string URLProductUpdates { get; }

        /// <summary>
        /// pForWebService chooses which form of the user agent string is returned.
        /// </summary>
        string GetUserAgentString(bool pForWebService);

        string Build { get; }

        string LogFolderLocation { get; }

        /// <summary>
        /// Product names come as short, plain and several long edition variants, each with its own
        /// property.
        /// </summary>
        string ProductName { get; }
        string ProductNameLong { get; }
        string ProductNameLongPro { get; }
        string ProductNameLongScript { get; }
        string ProductNameLongServer { get; }
        string ProductNameLongStudio { get; }
        string ProductNameLongReader { get; }
        string ProductRegistrationEmail { get; }
        string CompanyURL { get; }
        string PurchaseURL { get; }
        string PurchaseURLExtreme { get; }
        string PurchaseURLPro { get; }
        string PurchaseURLServer { get; }
        string PurchaseURLStudio { get; }
        string ProductVersionRevu { get; }
        string DeviceVersion { get; }
    }
}
