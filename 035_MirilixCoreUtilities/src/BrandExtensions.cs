/*
 * Builds a user-agent string: fixed prefix, slash, then the brand's four version numbers joined by
 * dots.
 */
using Mirilix.Core.Utilities.Brand;

namespace Mirilix.Core.Utilities
{
    public static class BrandExtensions
    {
        public static string GetUserAgent(this IBrandManager brand)
        {
            return $"Mirilix-Revu/{brand.MajorVersion}.{brand.MinorVersion}.{brand.PatchNumber}.{brand.BuildNumber}";
        }
    }
}
