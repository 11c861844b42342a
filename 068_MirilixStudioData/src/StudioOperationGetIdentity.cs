using System;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Web;
using Newtonsoft.Json.Linq;

using Mirilix.Core.PDF;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Notifications;
using Mirilix.Utilities;
using Mirilix.Studio.Data.Authentication;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// 
    /// Implementation of business logic for <see cref="GetIdentityRequest"/> 
    /// 
    /// </summary>
    public class StudioOperationGetIdentity : AStudioOperation<GetIdentityRequest>
    {
        /// <summary>
        /// 
        /// Constructor.  Here we simply pall back up to the base class.
        /// 
        /// </summary>
        /// <param name="opParams"> <see cref="StudioOperationParams{T}"/> </param>
        public StudioOperationGetIdentity(StudioOperationParams<GetIdentityRequest> opParams) : base(opParams)
        { }

        /// <summary>
        /// Read on every call, so a change to the global setting applies to the next request
        /// without restarting.
        /// </summary>
        private AuthenticationModeEnu CurrentAuthenticationMode()
        {
            return GlobalSettings.ActiveDirectoryIntegrationSettings.AuthenticationMode;
        }

        /// <summary>
        /// 
        /// Execution of business logic - Called from the base class after data validation
        /// 
        /// </summary>
        /// <returns>
        /// 
        /// This methods return value will be serialized as JSON and placed in the body.
        /// If <c>null</c> is returned, no data will be returned in the body.
        /// 
        /// </returns>
        public override StudioResponse Execute()
        {
            if (this.ValidateClientCompatibility(this.UserAgent) == false)
            {
                throw new StudioException(99995);
            }

            // Unlike the handlers in this group that return null, this one wraps a body, so
            // clients always receive a GetIdentityResponse on success.
            return new BasicStudioResponse<GetIdentityResponse>(this.Execute_GetIdentity());
        }

        private GetIdentityResponse Execute_GetIdentity()
        {
            string emailAddress = null;
            // This throws before any directory work when the token does not resolve to a user.
            var user = StudioUtilities.GetUser(this.DbContext, this.Request.UserToken, this.Identity, this.ClientStudioVersion);

            // Only the directory and mixed modes run a lookup. Any other mode falls through with
            // emailAddress still null.
            switch (CurrentAuthenticationMode())
            {
                // Check for an AD user GUID
                //
                case AuthenticationModeEnu.ActiveDirectoryCredentialsOnly:
                case AuthenticationModeEnu.MixedModeCredentials:

                    // This selects the directory GUIDs linked to this user's UserID. More than one
                    // row is possible, and only the first one is used.
                    var winUserGuids = (from winUser in
                                            this.DbContext.ActiveDirectoryUsers
                                        where
                                            winUser.UserID == user.UserID
                                        select
                                            winUser.UserGuid).AsQueryable();

                    // FirstOrDefault on a Guid yields Guid.Empty when no row exists. This is why
                    // the next check compares against Guid.Empty instead of null.
                    var winUserGuid = winUserGuids.FirstOrDefault();

                    // If it exists, try to get the SID associated 
                    // with it
                    //
                    if (!Guid.Empty.Equals(winUserGuid))
                    {
                        // The lookup only goes ahead when a DomainConfigurations row matches the
                        // active configuration ID.
                        var activeConfig = GlobalSettings.ActiveDirectoryIntegrationSettings.ActiveConfiguration;

                        var domainConfigGuid = (from domainConfig in
                                                    this.DbContext.DomainConfigurations
                                                where
                                                    domainConfig.ConfigID == activeConfig
                                                select
                                                    domainConfig).FirstOrDefault();


                        // With no matching configuration the directory is not queried, and the key
                        // stays null.
                        if (domainConfigGuid != null)
                        {
                            var AuthHelper = new WindowsIdentityResolver();

                            // The directory entry is looked up by the stored GUID. A null result
                            // leaves the key unset rather than failing the request.
                            var dirEntryDto = AuthHelper.GetUserDirectoryEntry(winUserGuid);

                            if (dirEntryDto != null)
                            {
                                // The directory entry's Sid is what ends up in EmailAddressKey,
                                // matching that property's description.
                                emailAddress = dirEntryDto.Sid;
                            }
                        }

                    }
                    break;
            }

            var res = new GetIdentityResponse();
            res.DefaultName = user.DefaultName;
            // Any nonzero value counts as shown. For example 0 becomes false and 1 becomes true.
            res.ShowEmail = (user.ShowEmail == 0 ? false : true);
            res.EmailAddressKey = emailAddress;
            res.EmailAddress = user.Email;
            return res;
        }

        /// <summary>
        /// 
        /// Override of base validation
        /// 
        /// </summary>
        /// <param name="userAgent"><see cref="StudioOperationInquireClientVersionInfo.UserAgent"/></param>
        /// <returns><c>true</c> if the client is compatible</returns>
        public override bool ValidateClientCompatibility(string userAgent)
        {
          
            // Shares the gateway used by the other handlers in this group.
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
