/*
 * Checks whether a client's user agent is acceptable, offering three shared instances that the
 * static constructor builds once: one for server version 1.0, one for 2.0 and one for both.
 * Operations pick an instance and call ValidateClientCompatibility. That method parses the user
 * agent into a UserAgentSpec, hands it to a validator from UserAgentValidatorFactory and returns
 * the validator's answer as is.
 */
using System.Collections.Generic;
using Mirilix.Studio.Data.Core;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
    public class BasicClientVersionCompatibilityGateway : IClientCompatibilityGateway
    {
        /// <summary>
        /// Versions passed to the constructor; the collection reference is stored as given.
        /// </summary>
        private ICollection<StudioServerVersions> compatibleVersions;

        private static BasicClientVersionCompatibilityGateway _version1Compatible;

        public static BasicClientVersionCompatibilityGateway Version1Compatible
        {
            get { return _version1Compatible; }
            private set { _version1Compatible = value; }
        }

        private static BasicClientVersionCompatibilityGateway _version2Compatible;

        public static BasicClientVersionCompatibilityGateway Version2Compatible
        {
            get { return _version2Compatible; }
            private set { _version2Compatible = value; }
        }

        private static BasicClientVersionCompatibilityGateway _version1And2Compatible;

        public static BasicClientVersionCompatibilityGateway Version1And2Compatible
        {
            get { return _version1And2Compatible; }
            private set { _version1And2Compatible = value; }
        }

        /// <summary>
        /// Runs once before the type is first used, so the three static instances are ready
        /// whenever an operation reads them.
        /// </summary>
        static BasicClientVersionCompatibilityGateway()
        {
            Version1Compatible = new BasicClientVersionCompatibilityGateway(new StudioServerVersions[] { StudioServerVersions.Version1_0 });
            Version2Compatible = new BasicClientVersionCompatibilityGateway(new StudioServerVersions[] { StudioServerVersions.Version2_0 });
            Version1And2Compatible = new BasicClientVersionCompatibilityGateway(new StudioServerVersions[] { StudioServerVersions.Version1_0, StudioServerVersions.Version2_0 });
        }

        public BasicClientVersionCompatibilityGateway(ICollection<StudioServerVersions> compatibleVersions)
        {
            this.compatibleVersions = compatibleVersions;
        }

        public bool ValidateClientCompatibility(string userAgent)
        {
            // A null or empty user agent is replaced by a fixed default string before parsing, so
            // the spec is never built from an empty value.
            if (string.IsNullOrEmpty(userAgent))
            {
                userAgent = "STUDIO-2.5.5_216_1A";
            }
            var spec = new UserAgentSpec(userAgent);
            var validator = UserAgentValidatorFactory.CreateInstance();
            return validator.Validate(spec);
        }
    }
}
