/*
 * Answers a studio-configuration request with a filtered set of named settings. Execute first
 * checks the client's user agent against the version 1 and 2 compatibility gateway and throws
 * StudioException 99995 if it fails. ProcessRequest then turns the optional user token into a user
 * ID, loads that user's configuration dictionary from the database, and copies out only the names
 * on a fixed list. The result is a BasicStudioResponse wrapping a MirilixCollaborationResponse
 * whose Configurations hold name and value pairs.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Studio.Data.Authentication;
using Mirilix.Core.PDF;
using System.Net.Mail;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.CacheModel;
using Mirilix.Core.Utilities;
using BCrypt.Net;
using System.Data.Entity;
using Newtonsoft.Json;
using log4net;
using Mirilix.Utilities.UserAgent;
using System.Data.Entity.Infrastructure;
using Configuration = Mirilix.Studio.Data.ResponseObjects.Configuration;
using User = Mirilix.Studio.Data.EntityModel.User;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Returns information about what studio configuration is set.
    /// </summary>
    public class StudioOperationGetStudioConfiguration : AStudioOperation<GetStudioConfigurationRequest>
    {
        public StudioOperationGetStudioConfiguration(StudioOperationParams<GetStudioConfigurationRequest> opParams)
            : base(opParams)
        {
        }

        /// <summary>
        /// Compatibility is checked before any database work, so an incompatible client never
        /// reaches the token lookup.
        /// </summary>
        public override StudioResponse Execute()
        {
            // ensure that there is client compatibility
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(99995);
            }

            return new BasicStudioResponse<MirilixCollaborationResponse>(ProcessRequest());
        }

        /// <summary>
        /// logic for process request of getting the studio configuration.
        /// </summary>
        /// <returns>Response object with the studio configuration settings</returns>
        private MirilixCollaborationResponse ProcessRequest()
        {
            // -1 stays the ID passed on when the token is null or empty, or when GetUser returns
            // null, so a request without a known user still gets a configuration lookup.
            int userId = -1;
            User user;
            if (!String.IsNullOrEmpty(Request.UserToken))
            {
                // validate the UserToken
                user = StudioUtilities.GetUser(DbContext, Request.UserToken, this.Identity, this.ClientStudioVersion);


                if (user != null)
                {
                    userId = user.UserID;
                }
            }

            // get the list of settings.
            Dictionary<String, String> userConfigurations = StudioUtilities.GetUserStudioConfiguration(DbContext, userId);

            //do not allow invalid configurations to pass through to the response.
            var auxiliaryConfigurationNames = new[]
            {
                Consts.UserConfigurationName.ALLOW_ADMIN_NOTIFICATIONS,
                Consts.UserConfigurationName.ALLOW_ADMIN_OVERRIDE,
                Consts.UserConfigurationName.ALLOW_ACTIVE_DIRECTORY_SEARCH,
                Consts.UserConfigurationName.ALLOW_PUBLIC_STUDIO_CREATION,
                Consts.UserConfigurationName.ALLOW_STUDIO_THEMES,
                Consts.UserConfigurationName.NORMALIZE_NOTIFICATION_GROUPS,
                Consts.UserConfigurationName.CHAT_ENABLED,
                Consts.UserConfigurationName.ALLOW_CORE_RESTCALLS,
                Consts.UserConfigurationName.ALLOW_ROOM_FILE_ACCESS,
                Consts.UserConfigurationName.SMART_PROJECT_PIN_RESUSE_COOLOFF_HOURS,
                Consts.UserConfigurationName.SESSIONTIMEOUTINSECONDS,
                Consts.UserConfigurationName.SESSION_IMAGE_COMPRESSION,
                Consts.UserConfigurationName.UPLOAD_PER_FILE_HEALTH_THRESHOLD,
                Consts.UserConfigurationName.UPLOAD_PER_SESSION_HEALTH_THRESHOLD,
                Consts.UserConfigurationName.DOWNLOAD_PER_FILE_HEALTH_THRESHOLD,
                Consts.UserConfigurationName.DOWNLOAD_PER_SESSION_HEALTH_THRESHOLD,
                Consts.UserConfigurationName.ALLOW_SSA,
                Consts.UserConfigurationName.ANON_PIN_COOLDOWN_IN_SECONDS,
                Consts.UserConfigurationName.ANON_PIN_EXPIRY_IN_SECONDS
            };

            // Only names that are both on the fixed list and in the loaded dictionary reach the
            // response, in list order. A listed name missing from the dictionary is left out
            // rather than sent with an empty value, and unlisted dictionary entries are dropped.
            // For example, a dictionary holding CHAT_ENABLED and one unlisted key yields a single
            // Configuration, for CHAT_ENABLED.
            MirilixCollaborationResponse response = new MirilixCollaborationResponse();
            foreach (string name in auxiliaryConfigurationNames)
            {
                if (userConfigurations.ContainsKey(name))
                {
                    response.Configurations.Add(new Configuration() { Name = name, Value = userConfigurations[name], });
                }
            }

            return response;
        }

        /// <summary>
        /// Delegates to the shared gateway that accepts version 1 and version 2 clients; Execute
        /// turns a false result into StudioException 99995.
        /// </summary>
        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
