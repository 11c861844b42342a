/*
 * Decides whether the product license is accepted by delegating to one fixed ILicenseValidator,
 * the enterprise validator. That validator reads an encoded license token from the Configurations
 * table. It accepts the token only if it passes Valid(), its expiration has not passed in UTC, and
 * its own Validated flag is true. The cloud and debug validators accept unconditionally.
 */
using System;
using System.Data.SqlClient;
using System.Linq;

namespace Mirilix.Studio.Data
{
    public static class License
    {
        /// <summary>
        /// Set once at type initialization. Switching validators means changing this initializer.
        /// </summary>
        private static ILicenseValidator _validator = new EnterpriseLicenseValidator();

        public static bool Validated
        {
            get
            {
                // Not cached, so each read runs the enterprise validator's database query again.
                return _validator.Validated;
            }
        }
    }

    public class CloudLicenseValidator : ILicenseValidator
    {
        public bool Validated
        {
            get
            {
                return true;
            }
        }

        public CloudLicenseValidator()
        {
        }
    }

    public class DebugLicenseValidator : ILicenseValidator
    {
        public bool Validated
        {
            get
            {
                return true;
            }
        }

        public DebugLicenseValidator()
        {
        }
    }

    public class EnterpriseLicenseValidator : ILicenseValidator
    {
        public bool Validated
        {
            get
            {
                try
                {
                    using (EntityModel.StudioDbContext context = StudioUtilities.CreateStudioDbContext())
                    {
                        // Reads only the row with the license token name and UserID -1.
                        // FirstOrDefault gives null when no such row exists.
                        var result = (from cfg in context.Configurations
                                      where cfg.Name == StudioUtilities.LicenseTokenName
                                      where cfg.UserID == -1
                                      select cfg).FirstOrDefault();

                        if (result == null)
                        {
                            return false;
                        }

                        string encodedLicense = result.Value;

                        if (string.IsNullOrEmpty(encodedLicense))
                        {
                            return false;
                        }

                        Token<LicenseTokenContent> licenseToken = new Token<LicenseTokenContent>(encodedLicense);
                        // Because || short-circuits, Expiration is read only from a token that
                        // passes Valid(). The comparison uses UtcNow, so a token expiring at 00:00
                        // UTC is rejected from the first tick after that.
                        if (!licenseToken.Valid() || DateTime.UtcNow > licenseToken.obj.Expiration)
                        {
                            return false;
                        }
                        else
                        {
                            return licenseToken.obj.Validated;
                        }
                    }
                }
                catch
                {
                    //Silently ignore
                }

                // Reached only after an exception, since every path inside try returns. Any
                // failure, such as an unreachable database, counts as unlicensed.
                return false;
            }
        }
    }
}
