/*
 * Supplies per-platform branding through IBrandInfo, with the static Brand class handing out one
 * lazily created object each for Windows and Mac. Both derive from a shared base that builds the
 * Version from the numbers each subclass passes up and reads company contact text from resources,
 * while each subclass supplies its own product names. The Instance properties create the object on
 * first access and return that same object afterwards.
 */
using Mirilix.Core.Brand.Properties;
using System;

namespace Mirilix.Core.Brand
{
    public class Brand
    {
        /// <summary>
        /// These are const, so their values are copied into compiled callers, and changing them
        /// means rebuilding those callers.
        /// </summary>
        public const int ProductYearInt = 2019;
        public const string ProductYear = "2019";        
        public const string CompanyName = "Mirilix, Inc.";
        public const string CopyrightInfo = "Mirilix, Inc. Copyright (c) ";

        public static IBrandInfo RevuWin { get { return BrandInfoRevuWin.Instance; } }
        public static IBrandInfo RevuMac { get { return BrandInfoRevuMac.Instance; } }
    }

    public abstract class BrandInfoCommonCode : IBrandInfo
    {
        public abstract string ProductNameMicro { get; }
        public abstract string ProductNameShort { get; }

        public abstract string GetProductNameFull(string edition = "");

        protected Version _version;

        /// <summary>
        /// Internal, so only this assembly can derive from the base; the fourth argument becomes
        /// the product year, not a revision number.
        /// </summary>
        internal BrandInfoCommonCode(int major, int minor, int build, int productYear)
        {
            // Version resolves to this namespace's own class, not System.Version, because
            // enclosing-namespace types take precedence over using imports.
            _version = new Version(major, minor, build, productYear);
        }

        public Version Version
        {
            get { return _version; }
        }

        public string CompanyName { get { return Resources.CompanyName; } }
        public string CompanyURL { get { return Resources.CompanyURL; } }
        public string CompanyPhone { get { return Resources.CompanyPhone; } }
        public string CompanyPhoneDescription { get { return Resources.CompanyPhoneDescription; } }
        public string CompanyAddressLine1 { get { return Resources.CompanyAddressLine1; } }
        public string CompanyAddressLine2 { get { return Resources.CompanyAddressLine2; } }
        public string CompanyAddressCity { get { return Resources.CompanyAddressCity; } }
        public string CompanyAddressStateZipCode { get { return Resources.CompanyAddressStateZipCode; } }
        public string CompanyAddressCountry { get { return Resources.CompanyAddressCountry; } }
    }

    internal class BrandInfoRevuMac : BrandInfoCommonCode
    {
        public BrandInfoRevuMac() : base(2, 0, 7, 2019) { }

        public override string ProductNameShort { get { return Resources.ProductNameShortMac; } }

        /// <summary>
        /// The edition argument is ignored and the resource text is returned unchanged.
        /// </summary>
        public override string GetProductNameFull(string edition = "")
        {
            return Resources.ProductNameFullMac;
        }

        public override string ProductNameMicro { get { return "Revu"; } }

        private static BrandInfoRevuMac _brandInfo = null;
        private static object _lockObject = new object();

        public static IBrandInfo Instance
        {
            get
            {
                // The outer check skips the lock once the instance exists; the inner check stops
                // two threads that both saw null from each constructing an object.
                if (_brandInfo == null)
                {
                    lock (_lockObject)
                    {
                        if (_brandInfo == null)
                        {
                            _brandInfo = new BrandInfoRevuMac();
                        }
                    }
                }

                return _brandInfo;
            }
        }
    }

    public class BrandInfoRevuWin : BrandInfoCommonCode
    {
        /// <summary>
        /// Private, so Instance is the only way to obtain this type.
        /// </summary>
        private BrandInfoRevuWin() : base(19, 0, 3, 2019) { }

        public override string ProductNameShort { get { return Resources.ProductNameShortWin; } }

        public override string GetProductNameFull(string edition = "")
        {
            // This reflects the running process, not the OS, so a 32-bit process on 64-bit Windows
            // yields x86.
            var architecture = Environment.Is64BitProcess ? "x64" : "x86";
            // The edition fills placeholder {0} and the architecture fills {1} of the resource
            // format string.
            return string.Format(Resources.ProductNameFullWin, edition, architecture);
        }

        public override string ProductNameMicro { get { return "Revu";  } }

        private static BrandInfoRevuWin _brandInfo = null;
        private static object _lockObject = new object();

        public static IBrandInfo Instance
        {
            get
            {
                if (_brandInfo == null)
                {
                    lock (_lockObject)
                    {
                        if (_brandInfo == null)
                        {
                            _brandInfo = new BrandInfoRevuWin();
                        }
                    }
                }

                return _brandInfo;
            }
        }
    }
}
