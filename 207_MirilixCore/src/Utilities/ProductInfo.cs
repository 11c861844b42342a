/*
 * Plain holder for a product's name, version number and serial number strings.
 */
namespace Mirilix.Core.Utilities
{
    public struct ProductInfo
    {
        public string ProductName;
        public string VersionNumber;
        public string SerialNumber;
    }
}
