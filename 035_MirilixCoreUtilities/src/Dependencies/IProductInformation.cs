using System;

namespace Mirilix.Core.Utilities.Dependencies
{
    /// <summary>
    /// An obj designed to return information the various products might need.
    /// Example: Versions, naming, product catalog.
    /// </summary>
    public interface IProductInformation
    {
        /// <summary>
        /// Read-only product names, versions and URLs supplied by the host. Consumers should read
        /// them rather than hard-code the strings, because values differ per product and brand. All
        /// are strings, so version parts come back unparsed.
        /// </summary>
        string ProductNameShort { get; }
        string SubProductPDFLibrary { get; }
        string CompanyNameLong { get; }
        string Version { get; }
        string BrandVersion { get; }
        string MajorVersion { get; }
        string OSVersionString { get; }
        /// <summary>
        /// Gets the additional dot net version information
        /// </summary>
        /// <returns></returns>
        string GetAdditionalDotNetVersion();
        string URLProductUpdates { get; }
        /// <summary>
        /// Gets the user agent based on the passed parameters
        /// </summary>
        string GetUserAgentString(bool pForWebService);
        string Build { get; }
        string LogFolderLocation { get; }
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
