/*
 * Defines the branding contract and the Version value the brand objects expose, whose display
 * strings are all computed once in its constructor from four integers.
 */
using System;

namespace Mirilix.Core.Brand
{
    public enum BrandProductEnum
    {
        RevuWin,
        RevuMac
    }

    public class Version
    {
        public int Major { get; private set; }
        public int Minor { get; private set; }
        public int Build { get; private set; }

        public int ProductYearInt { get; private set; }
        public string ProductYear { get; private set; }

        private readonly string _version;

        public override string ToString()
        {
            return _version;
        }

        public string ProductDisplayVersion { get; private set; }
        public string ProductDisplayVersionWithPatchNumber { get; private set; }

        /// <summary>
        /// Setters are private and every string is built here, so a Version doesn't change after
        /// construction; major 19, minor 0, build 3 and year Y give ToString "19.0.3", patch form
        /// "Y.0.3" and display form "Y".
        /// </summary>
        public Version(int major, int minor, int build, int productYear)
        {
            Major = major;
            Minor = minor;
            Build = build;

            ProductYearInt = productYear;
            ProductYear = ProductYearInt.ToString();

            _version = string.Format("{0}.{1}.{2}", Major, Minor, Build);
            // The product year takes the major number's place, while minor and build are kept.
            ProductDisplayVersionWithPatchNumber = string.Format("{0}.{1}.{2}", ProductYearInt, Minor, Build);

            ProductDisplayVersion = ProductYear;
            // A minor of zero or less is dropped from the display form, so minor 2 yields "Y.2".
            if (Minor > 0)
            {
                ProductDisplayVersion += "." + Minor;
            }
        }
    }

    public interface IBrandInfo
    {
        Version Version { get; }
        string CompanyName { get; }
        string CompanyURL { get; }
        string CompanyPhone { get; }
        string CompanyPhoneDescription { get; }
        string CompanyAddressLine1 { get; }
        string CompanyAddressLine2 { get; }
        string CompanyAddressCity { get; }
        string CompanyAddressStateZipCode { get; }
        string CompanyAddressCountry { get; }
        string ProductNameShort { get; }
        string ProductNameMicro { get; }
        /// <summary>
        /// Of the implementations shown, only the Windows one puts edition into its result.
        /// </summary>
        string GetProductNameFull(string edition = "");
    }
}
