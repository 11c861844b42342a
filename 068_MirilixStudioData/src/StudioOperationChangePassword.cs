/*
 * Changes a local user's password. Execute rejects incompatible clients and finds the user by
 * email, then refuses Active Directory accounts. It verifies the old password against the stored
 * hash and checks the new password against the complexity rules. Only then does it store the new
 * hash and save. The complexity checker is chosen lazily from portal settings on first read,
 * unless one was assigned before that.
 */
using System;

using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.Authentication;
using Mirilix.Studio.Data.EntityModel;
namespace Mirilix.Studio.Data
{
    public class ChangePasswordRequest
    {
        [CanUseMessageHeaderNoDataContractAttribute]
        public string UserEmail { get; set; }
        [CanUseMessageHeaderNoDataContractAttribute]
        public string OldPassword { get; set; }
        [CanUseMessageHeaderNoDataContractAttribute]
        public string NewPassword { get; set; }
    }

    public class StudioOperationChangePassword : AStudioOperation<ChangePasswordRequest>
    {
        /// <summary>
        /// Resolved from the container once per operation; it both verifies the old password and
        /// hashes the new one.
        /// </summary>
        private readonly ICredentialProvider CredentialProvider;

        public StudioOperationChangePassword(StudioOperationParams<ChangePasswordRequest> opParams)
            : base(opParams)
        {
            CredentialProvider = StudioContainer.Instance.ResolveCredentialProvider();
        }

        APasswordComplexityChecker _PasswordComplexity = null;

        /// <summary>
        /// Once the getter has run, the backing field is set, so any later assignment throws.
        /// </summary>
        public APasswordComplexityChecker PasswordComplexity
        {
            get
            {
                if (_PasswordComplexity == null)
                {
                    // The checker is picked from the portal's PasswordComplexity setting. Any
                    // value other than "Complex" takes the default branch.
                    switch (GlobalSettings.PortalSettings.PasswordComplexity)
                    {
                        case "Complex":
                            _PasswordComplexity = new ComplexPasswordChecker();
                            break;
                        default:
                            _PasswordComplexity = new SimplePasswordChecker();
                            break;
                    }
                }
                return _PasswordComplexity;
            }
            set
            {
                // Assignment works only while no checker exists and the value is not null.
                // Assigning null, or assigning after the getter or an earlier set, throws
                // InvalidOperationException.
                if (_PasswordComplexity == null && value != null)
                    _PasswordComplexity = value;
                else
                    throw new InvalidOperationException("PasswordRequirements has already been initialized, or is null");
            }
        }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(this.UserAgent))
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);

            User user = StudioUtilities.GetUserFromEmail(this.DbContext, this.Request.UserEmail);

            // Active Directory users get error 16000 before their old password is checked.
            if (user.ActiveDirectoryUser != null)
                throw new StudioException(16000, "Cannot change the password on an active directory user.");

            // A wrong old password fails with ERROR_C_USER_INVALID_TOKEN before the new password
            // is examined.
            if (!this.CredentialProvider.Verify(this.Request.OldPassword, user.PasswordHash))
                throw new StudioException(CErrorCodes.ERROR_C_USER_INVALID_TOKEN);

            if (!this.PasswordComplexity.MeetsRequirements(this.Request.NewPassword))
                throw new StudioException(this.PasswordComplexity.ErrorCode, this.PasswordComplexity.ErrorMessage);

            // Only the hash is written, so the plain new password is not kept on the user.
            user.PasswordHash = this.CredentialProvider.HashPassword(this.Request.NewPassword);
            this.DbContext.SaveChanges();

            // Success returns null rather than a response object.
            return null;
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            // Accepts both version-1 and version-2 clients, unlike the check-in operations.
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
