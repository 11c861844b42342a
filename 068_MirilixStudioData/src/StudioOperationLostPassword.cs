using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Studio.Data.Authentication;
using log4net;
using System.Collections.Generic;
using System.Data.Entity;
using System;
using System.Linq;
using User = Mirilix.Studio.Data.EntityModel.User;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// The object that is send to the operation for the server to process
    /// </summary>
    public class LostPasswordRequest
    {
        private string _Email;
        public string Email
        {
            get { return _Email; }
            set { _Email = value; }
        }

    }

    /// <summary>
    /// Operation class for allowing the user to request a new temporary password.
    /// </summary>
    public class StudioOperationLostPassword : AStudioOperation<LostPasswordRequest>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public StudioOperationLostPassword(StudioOperationParams<LostPasswordRequest> opParams)
            : base(opParams)
        {

        }

        /// <summary>
        /// Execute the operation.
        /// </summary>
        public override StudioResponse Execute()
        {
            ///* - Make sure the client is compatible
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            try
            {
                // Any StudioException other than an unknown username is rethrown. Other exception
                // types propagate untouched.
                this.LostPassword();
            }
            catch (StudioException x)
            {
                //b#55253 - Request new password behavior change.  No and error if email address not associated with studio account
                if (x.ErrorCode == CErrorCodes.ERROR_C_NOMATCH)
                {
                    //Log an info so we have some reference that this happend, but don't return that there was an error
                    this.Log.InfoFormat(
                        Strings.USER_LOGIN_USERNAME_INVALID_ON_REQUEST_PASSWORD, x);
                }
                else
                {
                    // Using throw x resets the stack trace to this line.
                    throw x;
                }
            }

            

            // On success, including the swallowed unknown-user case, the caller gets a null
            // response.
            return default(StudioResponse);

        }

        /// <summary>
        /// Sets up pending change record of a new temp pw that should be applied.  Also sends the one time
        /// pw to the user
        /// </summary>
        public void LostPassword()
        {
            AuthenticationModeEnu currentAuthMode = GlobalSettings.ActiveDirectoryIntegrationSettings.AuthenticationMode;

            User user = StudioUtilities.TryGetUserFromEmail(DbContext, Request.Email);


            //Users that aren't registered user emaild addresses (because they are guest users) can not user
            //request new passwords, as there is no password.
            if (user == null)
            {
                // How a missing user is reported depends on the authentication mode. In AD-only
                // mode, and for addresses found in AD under mixed mode, a BAD_REQUEST is returned
                // instead of the plain invalid-username code. That plain code is the one Execute
                // swallows.
                switch (currentAuthMode)
                {
                    case AuthenticationModeEnu.StudioCredentialsOnly:
                        throw new StudioException(CErrorCodes.ERROR_C_NOMATCH);
                    case AuthenticationModeEnu.ActiveDirectoryCredentialsOnly:
                        throw new StudioException(CErrorCodes.ERROR_C_INVALID_ARGUMENT, Strings.USER_LOGIN_USERNAME_INVALID);
                    case AuthenticationModeEnu.MixedModeCredentials:
                        //Check to see if the use can be found in the configured AD
                        WindowsIdentityResolver resolver = new WindowsIdentityResolver();
                        bool exists = resolver.UserExistsUnderConfiguredPath(Request.Email);
                        if (exists) //Act as though there was an issue
                        {
                            throw new StudioException(CErrorCodes.ERROR_C_INVALID_ARGUMENT, Strings.USER_LOGIN_USERNAME_INVALID);
                        }
                        else
                        {
                            throw new StudioException(CErrorCodes.ERROR_C_NOMATCH);
                        }
                    // In any other mode, user is still null and the status check below throws
                    // NullReferenceException.
                    default:
                        break;
                }

            }

            //Active users is our criteria for allowing users to get a temp passwords.  If this user account is in 
            //any other state, report it as if the password requested was invalid so we don't give away sensitive information.
            if (user.EmailValidated == 0)
            {
                // Pending and disabled accounts get distinct error codes. These codes, unlike the
                // unknown-user one, are not swallowed by Execute.
                throw new StudioException(CErrorCodes.ERROR_C_USER_EMAIL_VALIDATION_REQUIRED);
            }
            if (user.UserStatus == UserStatus.Suspended)
            {
                throw new StudioException(CErrorCodes.ERROR_C_USER_ACCOUNTCLOSED);
            }


            //This came from an AD user, have them use the intergrated windows auth link.
            if (user.ActiveDirectoryUser != null)
            {
                throw new StudioException(CErrorCodes.ERROR_C_INVALID_ARGUMENT, Strings.USER_LOGIN_USERNAME_INVALID);
            }

            string templateName = Strings.EMAIL_TEMPLATE_LOST_PASSWORD;
            string toEmail = user.Email;

            // A value of -1 is passed where there is no project and no sending user.
            Int32 projectID = -1;
            Int32 fromUserID = -1;
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add(Strings.PARAMETER_EMAIL, user.Email);
            // A validation key tied to this user and the LostPassword action goes into the e-mail.
            // The e-mail is queued rather than sent inline.
            parameters.Add(Strings.PARAMETER_VALIDATION_KEY, StudioUtilities.GenerateValidationKey(user, EmailAction.LostPassword));

            EmailDispatcher.QueueEmail(templateName, toEmail, projectID, fromUserID, parameters, this.ClientIP);
           
        }

        //####################################################################
        // Client Version Gateways
        //####################################################################

        /// <summary>
        /// Validates the clients Studio Client Version
        /// </summary>
        /// <remarks>
        /// Overridden so this client is compatible no matter the client version.  Thus this command
        /// can be adopted at any time by any client that needs to use it
        /// </remarks>
        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    } // END cals - StudioOperationLostPassword
}
