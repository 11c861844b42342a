/*
 * Checks an email and password pair and returns the user's profile fields for the response.
 * DoExecute runs its checks in a fixed order: the user must exist, the password must match, and
 * the email must be validated within the configured window; then the account status is checked.
 * Each check throws its own StudioException error code. On two of the failure paths, an email is
 * queued through EmailDispatcher before the exception is thrown, so the user receives a new key
 * even though the login fails.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using Mirilix.Core.PDF;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.Authentication;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    public class LoginResponse
    {
        /// <summary>
        /// ID for the user.
        /// </summary>
        public int UserID { get; set; }

        /// <summary>
        /// Display name for the user.
        /// </summary>
        public string DefaultName { get; set; }
        
        /// <summary>
        /// Flag to determine if the user's email should be displayed
        /// </summary>
        public int ShowEmail { get; set; }

        public string Language { get; set; }
    }

    public class StudioOperationLogin : AStudioOperation<LoginRequest>
    {
        /// <summary>
        /// Resolved once in the constructor from the StudioContainer singleton, and used only to
        /// verify the password against the stored hash.
        /// </summary>
        private readonly ICredentialProvider _credentialProvider;

        public StudioOperationLogin(StudioOperationParams<LoginRequest> opParams)
            : base(opParams)
        {
            _credentialProvider = StudioContainer.Instance.ResolveCredentialProvider();
        }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            return new BasicStudioResponse<LoginResponse>(DoExecute());
        }

        private LoginResponse DoExecute()
        {
            // An unknown email gives ERROR_C_NOUSER, while a wrong password below gives
            // ERROR_C_NOMATCH. The two failures therefore return different codes.
            var user = StudioUtilities.TryGetUserFromEmail(DbContext, Request.UserEmail);

            if (user == null)
                throw new StudioException(CErrorCodes.ERROR_C_NOUSER);

            if (!_credentialProvider.Verify(Request.Password, user.PasswordHash))
                throw new StudioException(CErrorCodes.ERROR_C_NOMATCH);

            // check whether the email needs to be validated (account not current)
            // if this fails then do not issue the auth token, but resend the validation email
            if (user.EmailValidated == 0)
            {
                // ValidationDays is read from the cached settings on each login where the email is
                // not yet validated.
                var settings = Settings.GetFromCache();
                var explorationDays = settings.StudioService.ValidationDays;
                var now = DateTime.UtcNow;
                // Measured from the account's Created time to the current UTC time.
                var timeSinceCreated = now.Subtract(user.Created);

                // if explorationDays is set to 0 then for suppose that the ValidationKey is already sent
                // and the email validation has completed.
                if (explorationDays > 0 && timeSinceCreated.Days > explorationDays)
                {
                        // A fresh AccountValidation key is generated and queued before the throw,
                        // so the user gets a new validation email.
                        SendUserReValidationEmail(DbContext, user.Email, StudioUtilities.GenerateValidationKey(user, EmailAction.AccountValidation));
                    throw new StudioException(CErrorCodes.ERROR_C_USER_EMAIL_VALIDATION_REQUIRED);
                }
            }

            // Runs only after the password and validation checks pass. Any status other than
            // Closed or Suspended falls through to a successful login.
            if(user.UserStatus  == UserStatus.Closed)
            {
                //email user that they are inactive, with timestamp
                string key = StudioUtilities.GenerateValidationKey(user, EmailAction.AccountRecovery);
                // A closed account gets an AccountRecovery key, and the reactivation email also
                // carries the user's token.
                SendUserReactivationEmail(user.Token, user.Email, key);
                throw new StudioException(CErrorCodes.ERROR_C_USER_ACCOUNTCLOSED);
            }
            else if(user.UserStatus == UserStatus.Suspended)
            {
                // A suspended account is refused without any email being sent.
                throw new StudioException(CErrorCodes.ERROR_C_USER_ACCOUNT_TEMPORARILY_BLOCKED);
            }

            return new LoginResponse
            {
                UserID = user.UserID,
                DefaultName = user.DefaultName,
                Language = user.Language,
                ShowEmail = user.ShowEmail
            };
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }

        private void SendUserReValidationEmail(StudioDbContext dbContext, string emailAddress, string validationKey)
        {
            const string template = "MirilixUserEmailValidation";

            var replacements = new Dictionary<string, string>
                               {
                                   { "EmailAddress", emailAddress },
                                   { "ValidationKey", validationKey }
                               };

            // The email is queued, not sent here. The template name and the dictionary of
            // replacement values go to the dispatcher together.
            EmailDispatcher.QueueEmail(template, emailAddress, sessionID: -1, userID: -1, emailData: replacements);
        }

        /// <summary>
        /// Like the revalidation email, but it uses its own template and adds the user's token
        /// under the "Token" key.
        /// </summary>
        private void SendUserReactivationEmail(string userToken, string emailAddress, string validationKey)
        {
            const string template = "MirilixUserReactivation";

            var replacements = new Dictionary<string, string>
                               {
                                   { "EmailAddress", emailAddress },
                                   { "ValidationKey", validationKey },
                                   { "Token", userToken }
                               };

            EmailDispatcher.QueueEmail(template, emailAddress, sessionID: -1, userID: -1, emailData: replacements);
        }
    }
}
