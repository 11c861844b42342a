using System;
using System.Collections.Generic;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Request for the UserTokenLogin method.
    /// </summary>
    public class UserTokenLoginRequest
    {
        #region "Fields"

        /// <summary>
        /// Encrypted user token.
        /// </summary>
        private string m_userToken;

        /// <summary>
        /// The version of the client.
        /// </summary>
        private double m_clientVersion;

        #endregion // Fields
        #region "Public Methods"

        /// <summary>
        /// Encrypted user token.
        /// </summary>
        public string UserToken
        {
            get { return this.m_userToken; }
            set { this.m_userToken = value; }
        }

        /// <summary>
        /// The version of the client.
        /// </summary>
        public double ClientVersion
        {
            get { return this.m_clientVersion; }
            set { this.m_clientVersion = value; }
        }


        #endregion // Public Methods
    }

    /// <summary>
    /// Response for the UserTokenLogin method.
    /// </summary>
    public class UserTokenLoginResponse
    {
        #region "Fields"

        /// <summary>
        /// User ID.
        /// </summary>
        private int m_userID;

        /// <summary>
        /// User name.
        /// </summary>
        private string m_defaultName;

        /// <summary>
        /// Whether to show email.
        /// </summary>
        private int m_showEmail;

        /// <summary>
        /// Language.
        /// </summary>
        private string m_language;

        /// <summary>
        /// Email.
        /// </summary>
        private string m_userEmail;

        #endregion // Fields
        #region "Public Methods"

        /// <summary>
        /// The user ID.
        /// </summary>
        public int UserID
        {
            get { return this.m_userID; }
            set { this.m_userID = value; }
        }

        /// <summary>
        /// User name.
        /// </summary>
        public string DefaultName
        {
            get { return this.m_defaultName; }
            set { this.m_defaultName = value; }
        }

        /// <summary>
        /// Whether to show email.
        /// </summary>
        public int ShowEmail
        {
            get { return this.m_showEmail; }
            set { this.m_showEmail = value; }
        }

        /// <summary>
        /// Language.
        /// </summary>
        public string Language
        {
            get { return this.m_language; }
            set { this.m_language = value; }
        }

        /// <summary>
        /// Email.
        /// </summary>
        public string UserEmail
        {
            get { return this.m_userEmail; }
            set { this.m_userEmail = value; }
        }


        #endregion // Public Methods
    }

    /// <summary>
    /// A Studio Operation to login a user using a user token.
    /// </summary>
    public class StudioOperationUserTokenLogin : AStudioOperation<UserTokenLoginRequest>
    {
        #region "Constructor"

        /// <summary>
        /// Create a UserTokenLogin.
        /// </summary>
        /// <param name="opParams">The data accessor class.</param>
        public StudioOperationUserTokenLogin(StudioOperationParams<UserTokenLoginRequest> opParams)
            : base(opParams)
        {
        }

        #endregion // Constructor
        #region "Public Methods"

        /// <summary>
        /// Execute the operation.
        /// </summary>
        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(this.UserAgent)) {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }
            return new BasicStudioResponse<UserTokenLoginResponse>(this.ExecuteInternal());
        }

        #endregion // Public Methods

        #region "Private Methods"

        /// <summary>
        /// Execute the operation.
        /// </summary>
        /// <returns>The response.</returns>
        private UserTokenLoginResponse ExecuteInternal()
        {
            // Ensure the user exists
            var user = StudioUtilities.GetUser(this.DbContext, this.Request.UserToken, this.Identity, StudioServerVersions.Version2_0);
            // The user lookup is done as version 2 whatever version the client reports.
            if (user == null)
                throw new StudioException(CErrorCodes.ERROR_C_NOMATCH);

            // new accounts need validation
            if (user.EmailValidated == 0)
            {
                Settings globalSettings = Settings.GetFromCache();
                int allowedDays = globalSettings.StudioService.ValidationDays;
                DateTime now = DateTime.UtcNow;
                // interval.Days counts whole days only. An account created 7 days and 23 hours ago
                // gives 7.
                TimeSpan interval = now.Subtract(user.Created);

                // they might be new and we might not have locked them out yet
                if (allowedDays > 0 && interval.Days > allowedDays)
                {
                    //require revalidation with new code
                    this.SendValidationEmail(this.DbContext, user.Email, StudioUtilities.GenerateValidationKey(user, EmailAction.AccountValidation));
                    throw new StudioException(CErrorCodes.ERROR_C_USER_EMAIL_VALIDATION_REQUIRED);
                }
            }
            // Recovery and Disabled are checked after the validation rule, so an expired
            // unvalidated account gets the validation error first.
            if (user.UserStatus == UserStatus.Closed)
            {
                // Every login in the recovery state queues another recovery email, which carries
                // the user's token along with the key.
                SendRecoveryEmail(user.Token, user.Email, StudioUtilities.GenerateValidationKey(user, EmailAction.AccountRecovery));
                // Recovery is reported as a suspension, while Disabled uses a separate code for
                // indefinite suspension.
                throw new StudioException(CErrorCodes.ERROR_C_USER_ACCOUNTSUSPENDED);
            }

            if (user.UserStatus == UserStatus.Suspended)
            {
                throw new StudioException(CErrorCodes.ERROR_C_USER_ACCOUNTSUSPENDED);
            }

            // Only profile fields are returned; the token and status are not part of the response.
            return new UserTokenLoginResponse
                {
                    UserID = user.UserID,
                    DefaultName = user.DefaultName,
                    Language = user.Language,
                    ShowEmail = user.ShowEmail,
                    UserEmail = user.Email
                };
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            //For now, both version 1 and version 2 compatible
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }

        private void SendValidationEmail(StudioDbContext dbContext, string email, string verificationKey)
        {
            var emailData = new Dictionary<string, string>()
            {
                { "to", email },
                { "validate", verificationKey }
            };
            // The dbContext parameter is not used; the email is only queued here, not sent.
            EmailDispatcher.QueueEmail(StudioNotificationConstants.EmailAccountValidation, email, -1, -1, emailData, null);
        }

        private void SendRecoveryEmail(string userToken, string email, string recoveryKey)
        {
            var emailData = new Dictionary<string, string>()
            {
                { "to", email },
                { "validate", recoveryKey },
                { "token", userToken }
            };
            EmailDispatcher.QueueEmail(StudioNotificationConstants.EmailAccountRecovery, email, -1, -1, emailData, null);
        }

        #endregion // Private Methods
    }
}
