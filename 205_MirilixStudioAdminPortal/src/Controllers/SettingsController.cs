using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Mirilix.Studio.AdminPortal.Core;
using Mirilix.Studio.AdminPortal.Models;
using Mirilix.Studio.Data;
using log4net;
using System.Reflection;

namespace Mirilix.Studio.AdminPortal.Controllers
{
    public partial class SettingsController : Controller
    {
        private AuthorizationManager m_oAuthorizationManager;
        private UserAccountManager m_oUserAccountManager;

        // Settings MVC error messages
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly ILog autoMapLog = LogManager.GetLogger("AutoMapReportAppender");
        private static readonly string noMappedAdminInSelectedGroupsErrorMessage = "There must be at least one mapped administrator that is a member of the selected groups.";
        private static readonly string ldapConnectionFailedErrorMessage = "Unable to establish LDAP connection with the given LDAP Path and Security Principal Credentials.";
        private static readonly string securityPrincipalDomainAuthErrorMessage = "Unable to authenticate the existing security principal against the provided domain.";
        private static readonly string groupDoesNotExistErrorMessage = "The group either does not exist within the configured domain server or is not a valid security group.";
        private static readonly string groupGuidParseErrorMessage = "Unable to parse the guid string associated with this group.";
        private static readonly string groupRemovalLockoutErrorMessage = "Unable to remove group. Removing this group would lock out administrators from Studio.";
        private static readonly string noGroupSelectedErrorMessage = "To enable groups, at least one group must be selected.";
        private static readonly string cannotDisableGroupsErrorMessage = "Cannot disable using groups until at least one Studio administrator account has been mapped under {0}.";
        private static readonly string invalidAuthModeErrorMessage = "Cannot change Studio Enterprise to use Studio Credentials Only authentication once Active Directory integration has been configured.";
        private static readonly string confirmationDialogMessage = "This change will have the following consequences";
        private static readonly string adminLosesAccessErrorMessage = "At least one administrator will no longer have access";
        private static readonly string groupsWillBeClearedMessage = "AD groups will be cleared and will need to be reconfigured";
        private static readonly string ldapChangeLockoutErrorMessage = "Please map at least one studio admin account to a domain user that exists under {0} to avoid a system lockout.";
        private static readonly string cannotChangeAuthMode = "Cannot change authentication mode to {0} without causing a system lockout.";

        public AuthorizationManager AuthorizationManager
        {
            get
            {
                if (m_oAuthorizationManager == null)
                    m_oAuthorizationManager = new AuthorizationManager();

                return m_oAuthorizationManager;
            }
        }
        public UserAccountManager UserAccountManager
        {
            get
            {
                if (m_oUserAccountManager == null)
                    m_oUserAccountManager = new UserAccountManager();

                return m_oUserAccountManager;
            }
        }

        public ActionResult Index()
        {
            bool expired;
            if (IsAdmin(out expired))
            {
                bool triggerCacheReset = false;
                SettingsManager settingsManager = new SettingsManager();

                SettingsModel settings = settingsManager.GetSettings(ref triggerCacheReset);
                if (triggerCacheReset)
                    this.ValidateConnectionSettings(settings);
                if(settings.ConnectionSettings.AuthenticationMode == AuthenticationModeEnu.StudioCredentialsOnly)
                {
                    ModelState.Clear();
                }

                return View(settings);
            }
            else if (expired)
            {                
                return Redirect("/Default.aspx");
            }

            return Redirect("/Main.aspx");
        }

        [HttpGet]
        public PartialViewResult GetSettings()
        {
            PartialViewResult result;
            bool expired;
            if(IsAdmin(out expired))
            {
                bool triggerCacheReset = false;
                SettingsManager settingsManager = new SettingsManager();

                SettingsModel settings = settingsManager.GetSettings(ref triggerCacheReset);
                if (triggerCacheReset)
                    this.ValidateConnectionSettings(settings);

                result = PartialView("_SettingsGridPartialV2", settings);
            }
            else if (expired)
                result = PartialView("_SessionTimedOut");
            else
                result = PartialView("_UnauthorizedAccess");
            

            return result;
        }

        [HttpGet]
        public PartialViewResult GetConnectionSettings()
        {
            PartialViewResult result;
            bool expired;
            if(IsAdmin(out expired))
            {
                bool triggerCacheReset = false;
                SettingsManager settingsManager = new SettingsManager();

                SettingsModel settings = settingsManager.GetSettings(ref triggerCacheReset);
                if (triggerCacheReset)
                    this.ValidateConnectionSettings(settings);

                result = PartialView("_ConnectionSettingsPartial", settings);
            }
            else if (expired)
                result = PartialView("_SessionTimedOut");
            else
                result = PartialView("_UnauthorizedAccess");
            

            return result;
        }

        /// <summary>
        /// Fetch partial view to display authorized groups
        /// </summary>
        [HttpGet]
        public PartialViewResult GetAuthorizedGroups()
        {
            PartialViewResult result;
            bool expired;
            if(IsAdmin(out expired))
            {
                bool triggerCacheReset = false;
                SettingsManager settingsManager = new SettingsManager();

                SettingsModel settings = settingsManager.GetSettings(ref triggerCacheReset);
                if (triggerCacheReset)
                    this.ValidateConnectionSettings(settings);
                result = PartialView("_AuthorizedGroups", settings);
            }
            else if (expired)
                result = PartialView("_SessionTimedOut");
            else
                result = PartialView("_UnauthorizedAccess");

            return result;
        }

        /// <summary>
        /// Fetch partial view to display view to change the domain security principal
        /// </summary>
        /// <param name="model">Settings model to display</param>
        [HttpGet]
        public PartialViewResult ChangePassword(SettingsModel model)
        {
            return PartialView("_ChangePrincipalPartial", model);
        }

        /// <summary>
        /// Update active domain connection settings
        /// </summary>
        /// <param name="settingsModel">UPdated settings model with user selections</param>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public PartialViewResult UpdateConnectionSettings(SettingsModel settingsModel)
        {
            PartialViewResult result;
            bool expired;
            if(IsAdmin(out expired))
            {
                // If the user is not changing the domain principal, clear any validation
                // fields related to updating principal
                if (settingsModel.ConnectionSettings.ChangePrincipal == false)
                {
                    if (ModelState.ContainsKey("ConnectionSettings.SecurityPrincipal"))
                        ModelState["ConnectionSettings.SecurityPrincipal"].Errors.Clear();
                    if (ModelState.ContainsKey("ConnectionSettings.PrincipalPassword"))
                        ModelState["ConnectionSettings.PrincipalPassword"].Errors.Clear();
                }

                SettingsManager settingsManager = new SettingsManager();

                // Check if there are any existing configuration changes
                // If so, we must repeat all LDAP validation tests
                // This ensures that changes can only be committed with a valid UI configuration

                // Check if there are any changes to domain settings via the connection input modal
                bool existingConfigChange = !settingsManager.IsExstingConfiguration(settingsModel.ConnectionSettings, false);

                // Check whether the authentication mode is moving from mixed mode to domain only
                bool authModeChanged = settingsModel.ConnectionSettings.AuthenticationMode == AuthenticationModeEnu.ActiveDirectoryCredentialsOnly
                                            && settingsManager.AuthenticationMode == AuthenticationModeEnu.MixedModeCredentials;

                if (existingConfigChange || authModeChanged || settingsModel.ConnectionSettings.ChangePrincipal)
                    this.ValidateConnectionSettings(settingsModel, settingsModel.ConnectionSettings.ValidateLdap);

                // Only update settings if the current configuration has been validated
                if (ModelState.IsValid && !settingsModel.ConnectionSettings.ConfirmationRequired)
                {
                    settingsManager.UpdateSettings(settingsModel);
                    
                    settingsManager.CreateDefaultPermissions(settingsModel.ConnectionSettings.AuthenticationMode);

                    // Update settings model to reflect domain changes
                    bool reset = false;
                    settingsModel = settingsManager.GetSettings(ref reset);
                    if (reset)
                        this.ValidateConnectionSettings(settingsModel, true);
                }
                else // Validation step was not able to pass, UI must be reloaded with errors and allow user to continue modifying
                {
                    DomainAccountRepository dar = new DomainAccountRepository();
                    if (dar.IntegrationConfigured())
                    {
                        settingsModel.RestrictedAuthModes = new List<AuthenticationModeEnu>() { AuthenticationModeEnu.StudioCredentialsOnly };
                    }
                }

                result = PartialView("_ConnectionSettingsPartial", settingsModel);
            }
            else if (expired)
                result = PartialView("_SessionTimedOut");
            else
                result = PartialView("_UnauthorizedAccess");

            return result;
        }

        /// <summary>
        /// Update connection security for groups
        /// </summary>
        /// <param name="settingsModel">Updated settings model with group selections</param>
        [ValidateAntiForgeryToken]
        [HttpPost]
        public PartialViewResult UpdateGroupSettings(SettingsModel settingsModel)
        {
            bool expired;
            PartialViewResult result;
            if(IsAdmin(out expired))
            {
                SettingsManager settingsManager = new SettingsManager();

                // Clear model; we do not want a group refresh following any credential change
                ModelState.Clear();

                // Validate group settings
                this.ValidateGroupSettings(settingsModel);

                if (ModelState.IsValid)
                {
                    // Update settings
                    settingsManager.UpdateGroups(settingsModel);

                    // Update model to reflect new settings
                    bool reset = false;
                    settingsModel = settingsManager.GetSettings(ref reset);
                }
                else // Groups were not saved, refresh and show user originals with errors
                    settingsModel.GroupSearchResults = settingsManager.GetAllDomainGroups();
                result = PartialView("_GroupSettingsPartial", settingsModel);
            }
            else if (expired)
                result = PartialView("_SessionTimedOut");
            else
                result = PartialView("_UnauthorizedAccess");

            return result;
        }

        /// <summary>
        /// Automatically map any existing Studio users to domain users
        /// </summary>
        public ViewResult AutoMapUsers()
        {
            ViewResult result;
            bool expired;
            if(IsAdmin(out expired))
            {
                AutoMapReportModel model = UserAccountManager.AutomaticallyMapExistingUsers();

                LogReport(model);
                // Return the location that the report was saved at
                model.ReportLocation = GetAutoMapLogFilePath();

                result = View("AutoMapReport", model);
            }
            else if (expired)
                result = View("_SessionTimedOut");
            else
                result = View("_UnauthorizedAccess");

            return result;
        }

        public ViewResult ViewAutoMapReport()
        {
            ViewResult result;
            bool expired;
            if(IsAdmin(out expired))
            {
                SettingsManager settingsManager = new SettingsManager();
                AutoMapReportModel model = settingsManager.GetLastAutoMapReport();

                model.ReportLocation = GetAutoMapLogFilePath();
                result = View("AutoMapReport", model);
            }
            else if (expired)
                result = View("_SessionTimedOut");
            else
                result = View("_UnauthorizedAccess");

            return result;
        }

        /// <summary>
        /// Get partial view for auto mapping
        /// </summary>
        public PartialViewResult GetAutoMapPartialView()
        {
            bool expired;
            if (!IsAdmin(out expired))
                return expired ? PartialView("_SessionTimedOut") : PartialView("_UnauthorizedAccess");

            SettingsManager settingsManager = new SettingsManager();

            bool triggerCacheReset = false;

            SettingsModel settings = settingsManager.GetSettings(ref triggerCacheReset);

            if (triggerCacheReset)
                this.ValidateConnectionSettings(settings);

            return PartialView("_AutoMapUsersPartial", settings);
        }

        /// <summary>
        /// Get Partial View that indicates a session has timed out
        /// </summary>
        public PartialViewResult SessionExpired()
        {
            return PartialView("_SessionTimedOut");
        }

        /// <summary>
        /// Search for domain groups
        /// </summary>
        /// <param name="term">Input name for domain group</param>
        public PartialViewResult SearchGroups(string term)
        {
            PartialViewResult result;
            bool expired;
            if(IsAdmin(out expired))
            {
                SettingsManager settingsManager = new SettingsManager();
                List<DomainGroupModel> groupSearchResults = new List<DomainGroupModel>();

                if (!string.IsNullOrEmpty(term))
                    groupSearchResults = settingsManager.SearchGroups(term);
                else
                    groupSearchResults = settingsManager.GetAllDomainGroups();

                result = PartialView("_GroupSearchResults", groupSearchResults);
            }
            else if (expired)
                result = PartialView("_SessionTimedOut");
            else
                result = PartialView("_UnauthorizedAccess");

            return result;
        }

        public PartialViewResult GetGroupSettingsPartial()
        {
            PartialViewResult result;
            bool expired;
            if(IsAdmin(out expired))
            {
                bool triggerCacheReset = false;
                SettingsManager settingsManager = new SettingsManager();
                var settings = settingsManager.GetSettings(ref triggerCacheReset);

                if (triggerCacheReset)
                    this.ValidateConnectionSettings(settings);
                result = PartialView("_GroupSettingsPartial", settings);
            }
            else if (expired)
                result = PartialView("_SessionTimedOut");
            else
                result = PartialView("_UnauthorizedAccess");
            

            return result;
        }

        /// <summary>
        /// Remove the group associated with the guid
        /// </summary>
        public JsonResult RemoveGroup(string guid)
        {
            JsonResult result;
            bool expired;
            if(IsAdmin(out expired))
            {
                // Remove the group, if an error occurs, display that message
                // to the client
                Guid groupGuid = Guid.Empty;
                bool removedGroup = false;
                bool noGroupsRemaining = false;
                string errorMessage = string.Empty;
                if(Guid.TryParse(guid, out groupGuid))
                {
                    SettingsManager settingsManager = new SettingsManager();
                    removedGroup = settingsManager.RemoveGroup(groupGuid);
                    if(!removedGroup) // Unable to remove group, display error message
                    {
                        errorMessage = groupRemovalLockoutErrorMessage;
                    }
                    else
                    {
                        // Check if there are any remaining authorized groups
                        var authorizedGroups = settingsManager.GetAuthorizedGroups();
                        if(authorizedGroups == null || authorizedGroups.Count == 0)
                        {
                            noGroupsRemaining = true;
                        }
                    }
                }
                else // Unable to parse GUID, display error message
                {
                    errorMessage = groupGuidParseErrorMessage;
                }

                result = Json(new { guid = guid, removedGroup = removedGroup, errorMessage = errorMessage, noGroupsRemaining = noGroupsRemaining },
                    JsonRequestBehavior.AllowGet);
            }
            else if (expired)
                result = Json(new { guid = guid, removedGroup = false, errorMessage= "Session has expired. Please log in again.", noGroupsRemaining = true }, JsonRequestBehavior.AllowGet);
            else
                result = Json(new { guid = guid, removedGroup = false, errorMessage="", noGroupsRemaining = true }, JsonRequestBehavior.AllowGet);

            return result;
        }

        #region Private methods for validation of user input
        private void ValidateConnectionSettings(SettingsModel settingsModel, bool validateLdapChange = true)
        {
            var connectionModel = settingsModel.ConnectionSettings;
            var settings = new SettingsManager();

            // Unmodified auth mode and original auth mode in case of user input change
            var authMode = settings.AuthenticationMode;

            // Checks if user has selected domain only, but originally was at mixed mode
            var changedToDomainOnly = settingsModel.ConnectionSettings.AuthenticationMode == AuthenticationModeEnu.ActiveDirectoryCredentialsOnly
                && authMode == AuthenticationModeEnu.MixedModeCredentials;

            // Checks if the user has changed the connection settings
            var groupsReset = !settings.IsExstingConfiguration(settingsModel.ConnectionSettings,
                settingsModel.ConnectionSettings.ChangePrincipal);

            // Check that the fields do not allow domains to disconnect
            // Scenario
            // 1) User has selected change principal
            // 2) User enters an incorrect domain name or principal
            // 3) Once the system can no longer establish a domain connection, the system will lock out all admins
            if (!connectionModel.CredentialsSupplied && connectionModel.ChangePrincipal)
            {
                ModelState.AddModelError("ConnectionSettings.SecurityPrincipal", ldapConnectionFailedErrorMessage);
                ModelState.AddModelError("ConnectionSettings.PrincipalPassword", ldapConnectionFailedErrorMessage);
            }
            else // Test all inputs together
            {
                // Check that the authentication mode is valid
                if (!settings.IsValidAuthMode(connectionModel.AuthenticationMode))
                {
                    ModelState.AddModelError("ConnectionSettings.AuthenticationMode", invalidAuthModeErrorMessage);
                }

                TestLdapConnection(settingsModel, settings);

                // Attempt a domain connection with the supplied username, password, and domain name
                ValidateDomainNameWithCredentials(connectionModel.DomainName, connectionModel.SecurityPrincipal, connectionModel.PrincipalPassword);

                DomainConnectionSettingsModel dbSettings;
                int currentMappedAdminUsers, newMappedAdminUsers;
                switch (connectionModel.AuthenticationMode)
                {
                    // Domain only mode requires that admins are integrated into the domain.
                    // Configuration changes are not allowed to be processed if no admin
                    // would remain mapped under the new configuration.
                    case AuthenticationModeEnu.ActiveDirectoryCredentialsOnly:
                        // If the admin user is changing connection settings, we
                        // need to check if there are any mapped admins to the new configuration
                        // if not, we do not allow the change to take place.
                        dbSettings = settings.GetConnectionSettings();

                        currentMappedAdminUsers = settings.MappedAdminUsersCount();
                        newMappedAdminUsers = 0;
                        try
                        {
                            // Check mapped status for the new configuration
                            newMappedAdminUsers = settings.MappedAdminUsersCount(connectionModel.LdapProvider, changedToDomainOnly &&
                                settingsModel.ConnectionSettings.UseGroups);
                        }
                        catch
                        {
                            ModelState.AddModelError("ConnectionSettings.LdapProvider", ldapConnectionFailedErrorMessage);
                        }

                        if (ModelState.IsValid && validateLdapChange)
                        {
                            // The new configuration does not contain any mapped admins
                            // We provide a slightly different message depending on whether or
                            // not groups are in use
                            if (newMappedAdminUsers == 0)
                            {
                                if (changedToDomainOnly && settingsModel.ConnectionSettings.UseGroups)
                                    ModelState.AddModelError("ConnectionSettings.AuthenticationMode", noMappedAdminInSelectedGroupsErrorMessage);
                                else
                                    ModelState.AddModelError("ConnectionSettings.LdapProvider", string.Format(ldapChangeLockoutErrorMessage, connectionModel.LdapProvider));
                            }
                            else if (newMappedAdminUsers < currentMappedAdminUsers)
                            {
                                // The admin will lose access if they proceed with their changes
                                // we should warn them
                                connectionModel.ConfirmationRequired = true;
                                connectionModel.ConfirmDialogMessage = confirmationDialogMessage;
                                connectionModel.AdminWillLoseAccess = true;
                                connectionModel.AdminWillLoseAccessMessage = adminLosesAccessErrorMessage;
                            }

                            // Validation passed, but resetting configuration
                            // will clear group permission set; notify the user
                            if ((ModelState.IsValid && connectionModel.UseGroups)
                                && groupsReset)
                            {
                                connectionModel.ConfirmationRequired = true;
                                connectionModel.ConfirmDialogMessage = confirmationDialogMessage;
                                connectionModel.GroupsWillBeCleared = true;
                                connectionModel.GroupsWillBeClearedMessage = groupsWillBeClearedMessage;
                            }
                        }
                        break;

                    // Mixed mode must contain either an administrator mapped to the new principal
                    // or an admin that is unmapped overall
                    case AuthenticationModeEnu.MixedModeCredentials:
                        // We want to see if the current configuration will cause the system to lose all admin access
                        // If there will remain admin access, we display a warning. Otherwise we prevent, the user from
                        // finalizing their changes.
                        bool unmappedAdmin = settings.UnmappedAdminUserExists(); // Check if there are any unmapped admin accounts
                        currentMappedAdminUsers = settings.MappedAdminUsersCount(); // Retrieve the number of mapped admin accounts
                        newMappedAdminUsers = 0;
                        try
                        {
                            // Check mapped status for the new configuration
                            newMappedAdminUsers = settings.MappedAdminUsersCount(connectionModel.LdapProvider, false);
                        }
                        catch
                        {
                            ModelState.AddModelError("ConnectionSettings.LdapProvider", ldapConnectionFailedErrorMessage);
                        }

                        if (ModelState.IsValid && validateLdapChange)
                        {
                            // Either there are not unmapped admins and the new configuration does not expose any mapped admin accounts
                            // This will lock out the entire system
                            if (unmappedAdmin == false && newMappedAdminUsers == 0)
                            {
                                ModelState.AddModelError("ConnectionSettings.LdapProvider", string.Format(ldapChangeLockoutErrorMessage, connectionModel.LdapProvider));
                            }
                            else if (newMappedAdminUsers < currentMappedAdminUsers)
                            {
                                // The admin will lose access if they proceed with their changes
                                // we should warn them
                                connectionModel.ConfirmationRequired = true;
                                connectionModel.ConfirmDialogMessage = confirmationDialogMessage;
                                connectionModel.AdminWillLoseAccess = true;
                                connectionModel.AdminWillLoseAccessMessage = adminLosesAccessErrorMessage;
                            }


                            // Validation passed, but resetting configuration
                            // will clear group permission set; notify the user
                            if ((ModelState.IsValid && connectionModel.UseGroups)
                                && groupsReset)
                            {
                                connectionModel.ConfirmationRequired = true;
                                connectionModel.ConfirmDialogMessage = confirmationDialogMessage;
                                connectionModel.GroupsWillBeCleared = true;
                                connectionModel.GroupsWillBeClearedMessage = groupsWillBeClearedMessage;
                            }
                        }
                        break;

                    // Studio credentials only, no special requirements
                    case AuthenticationModeEnu.StudioCredentialsOnly:
                        break;
                }
            }
        }

        /// <summary>
        /// Attempt to connect to domain security principal with supplied credentials
        /// </summary>
        /// <param name="model">Settings view model supplied by the user</param>
        private void TestLdapConnection(SettingsModel model, SettingsManager settingsManager)
        {
            // Allow the user to optionally reset domain password
            if (model.ConnectionSettings.ChangePrincipal)
            {
                try
                {
                    using (var directoryEntry = new DirectoryEntry(model.ConnectionSettings.LdapProvider, model.ConnectionSettings.SecurityPrincipal, model.ConnectionSettings.PrincipalPassword))
                    {
                        string nativeGuid = directoryEntry.NativeGuid;
                    }
                }
                catch (Exception ex)
                {
                    log.Error(ex);

                    ModelState.AddModelError("ConnectionSettings.SecurityPrincipal", ldapConnectionFailedErrorMessage);
                    ModelState.AddModelError("ConnectionSettings.PrincipalPassword", ldapConnectionFailedErrorMessage);
                }
            }
            else // Retrieve password from DB
            {
                DomainConnectionSettingsModel dbSettings = settingsManager.GetConnectionSettings(model.ConnectionSettings.DomainName, model.ConnectionSettings.SecurityPrincipal);
                if (dbSettings != null)
                {
                    try
                    {
                        using (var directoryEntry = new DirectoryEntry(model.ConnectionSettings.LdapProvider, model.ConnectionSettings.SecurityPrincipal, dbSettings.PrincipalPassword))
                        {
                            string nativeGuid = directoryEntry.NativeGuid;
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error(ex);

                        ModelState.AddModelError("ConnectionSettings.LdapProvider", ldapConnectionFailedErrorMessage);
                    }
                }
            }
        }

        private void ValidateGroupSettings(SettingsModel settingsModel)
        {
            SettingsManager settingsManager = new SettingsManager();
            bool unmappedAdmin, mappedAdminMemberOfSelectedGroups;
            if (settingsModel.ConnectionSettings.UseGroups)
            {
                if (settingsModel.AuthorizedGroups.Any())
                {
                    ValidateDomainGroups(settingsModel.AuthorizedGroups, settingsManager);

                    if (settingsModel.ConnectionSettings.AuthenticationMode == AuthenticationModeEnu.MixedModeCredentials)
                    {
                        // Check if there are any unmapped admin accounts
                        unmappedAdmin = settingsManager.UnmappedAdminUserExists();

                        // Check that there is at least one admin user that is domain mapped and a member of the selected groups
                        mappedAdminMemberOfSelectedGroups = settingsManager.MappedAdminUserIsMemberOf(settingsModel.AuthorizedGroups);

                        // Either there are unmapped admins or the selected groups has at least one mapped admin user
                        if (!unmappedAdmin && !mappedAdminMemberOfSelectedGroups)
                        {
                            ModelState.AddModelError("ConnectionSettings.UseGroups", noMappedAdminInSelectedGroupsErrorMessage);
                            settingsModel.ConnectionSettings.UseGroups = true;
                        }

                    }
                    if (settingsModel.ConnectionSettings.AuthenticationMode == AuthenticationModeEnu.ActiveDirectoryCredentialsOnly)
                    {
                        // Check that there is at least one admin user that is domain mapped and a member of the selected groups
                        mappedAdminMemberOfSelectedGroups = settingsManager.MappedAdminUserIsMemberOf(settingsModel.AuthorizedGroups);

                        // The selected groups must have at least one mapped admin user
                        if (!mappedAdminMemberOfSelectedGroups)
                        {
                            ModelState.AddModelError("ConnectionSettings.UseGroups", noMappedAdminInSelectedGroupsErrorMessage);
                        }
                    }
                }
                else
                {
                    ModelState.AddModelError("ConnectionSettings.UseGroups", noGroupSelectedErrorMessage);
                    settingsModel.ConnectionSettings.UseGroups = false;
                }
            }
            else
            {
                if (settingsModel.ConnectionSettings.AuthenticationMode == AuthenticationModeEnu.MixedModeCredentials)
                {
                    // Check if there are any unmapped admin accounts
                    unmappedAdmin = settingsManager.UnmappedAdminUserExists();
                    // Check if there are any mapped admin accounts that exists in the selected provider path
                    mappedAdminMemberOfSelectedGroups = settingsManager.MappedAdminUserExists(settingsModel.ConnectionSettings.LdapProvider);

                    if (!unmappedAdmin && !mappedAdminMemberOfSelectedGroups)
                    {
                        ModelState.AddModelError("ConnectionSettings.UseGroups", string.Format(cannotDisableGroupsErrorMessage, settingsModel.ConnectionSettings.LdapProvider));
                        settingsModel.ConnectionSettings.UseGroups = true;
                    }
                }

                if (settingsModel.ConnectionSettings.AuthenticationMode == AuthenticationModeEnu.ActiveDirectoryCredentialsOnly)
                {
                    // Check if there are any mapped admin accounts that exists in the selected provider path and groups as not enforced
                    if (!settingsManager.MappedAdminUserExists(settingsModel.ConnectionSettings.LdapProvider, settingsModel.ConnectionSettings.UseGroups))
                    {
                        ModelState.AddModelError("ConnectionSettings.UseGroups", string.Format(cannotDisableGroupsErrorMessage, settingsModel.ConnectionSettings.LdapProvider));
                        settingsModel.ConnectionSettings.UseGroups = true;
                    }
                }
            }
        }

        private void ValidateDomainGroups(List<DomainGroupModel> groups, SettingsManager settingsManager)
        {
            for (int i = 0; i < groups.Count; i++)
            {
                var group = groups[i];
                if (!settingsManager.IsValidDomainGroup(group.DistinguishedName))
                {
                    ModelState.AddModelError($"AuthorizedGroups[{i}].GroupName", groupDoesNotExistErrorMessage);
                }
            }
        }

        private bool ValidateSecurityPrincipal(SettingsManager settingsManager, DomainConnectionSettingsModel connectionSettings)
        {
            bool isValid = false;

            try
            {
                var directoryEntry = new DirectoryEntry(connectionSettings.LdapProvider, connectionSettings.SecurityPrincipal, connectionSettings.PrincipalPassword);

                string nativeGuid = directoryEntry.NativeGuid;

                isValid = true;
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

            return isValid;
        }

        private bool ValidateDomainName(string domainName)
        {
            bool isValid = false;

            try
            {
                var domainContext = new PrincipalContext(ContextType.Domain, domainName);

                isValid = !string.IsNullOrEmpty(domainContext.ConnectedServer);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

            return isValid;
        }

        private bool ValidateDomainNameWithCredentials(string domainName, string username, string password)
        {
            bool isValid = false;

            // No string means user needs to update their password.
            // Verify against the DB
            if (string.IsNullOrEmpty(password))
            {
                var settings = new SettingsManager();
                var dbSettings = settings.GetConnectionSettings(domainName, username);

                if (dbSettings == null)
                {
                    ModelState.AddModelError("ConnectionSettings.SecurityPrincipal", securityPrincipalDomainAuthErrorMessage);
                    ModelState.AddModelError("ConnectionSettings.PrincipalPassword", securityPrincipalDomainAuthErrorMessage);
                }
                else
                {
                    try
                    {
                        using (var domainContext = new PrincipalContext(ContextType.Domain, domainName, username, dbSettings.PrincipalPassword))
                        {
                            isValid = !string.IsNullOrEmpty(domainContext.ConnectedServer);
                        }
                    }
                    catch (Exception ex)
                    {
                        ModelState.AddModelError("ConnectionSettings.SecurityPrincipal", securityPrincipalDomainAuthErrorMessage);
                        ModelState.AddModelError("ConnectionSettings.PrincipalPassword", securityPrincipalDomainAuthErrorMessage);

                        log.Error(ex);
                    }
                }
            }
            else // Use password from user input
            {
                try
                {
                    using (var domainContext = new PrincipalContext(ContextType.Domain, domainName, username, password))
                    {
                        isValid = !string.IsNullOrEmpty(domainContext.ConnectedServer);
                    }
                }
                catch (Exception ex)
                {
                    ModelState.AddModelError("ConnectionSettings.DomainName", securityPrincipalDomainAuthErrorMessage);
                    ModelState.AddModelError("ConnectionSettings.SecurityPrincipal", securityPrincipalDomainAuthErrorMessage);
                    ModelState.AddModelError("ConnectionSettings.PrincipalPassword", securityPrincipalDomainAuthErrorMessage);

                    log.Error(ex);
                }
            }

            return isValid;
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// The file the auto-map report logger's file appender writes to; empty when it has none.
        /// </summary>
        private string GetAutoMapLogFilePath()
        {
            var logger = autoMapLog.Logger as log4net.Repository.Hierarchy.Logger;
            var appender = logger == null ? null : logger.Appenders.OfType<log4net.Appender.FileAppender>().FirstOrDefault();
            return appender != null ? appender.File : string.Empty;
        }

        private void LogReport(AutoMapReportModel model)
        {
            try
            {
                autoMapLog.Info("********************** START REPORT **********************");
                autoMapLog.InfoFormat("{0} - Latest Run", model.Created);
                autoMapLog.InfoFormat("{0} Successfully Mapped User(s)", model.MappedCount.ToString("N0"));
                autoMapLog.InfoFormat("{0} Remaining Unmapped Domain User(s)", model.RemainingDomainCount.ToString("N0"));
                autoMapLog.InfoFormat("{0} Remaining Unmapped Studio User(s)", model.UnmappedStudioCount.ToString("N0"));

                autoMapLog.Info("\n");

                autoMapLog.Info("MAPPED USERS (STUDIO EMAIL ADDRESS, DOMAIN EMAIL ADDRESS)");
                autoMapLog.Info("---------------------------------------------------------");
                foreach (var mappedUser in model.MappedUsers)
                {
                    autoMapLog.InfoFormat("{0}", mappedUser);
                }

                autoMapLog.Info("\n");

                autoMapLog.Info("UNMAPPED STUDIO USERS (STUDIO EMAIL ADDRESS)");
                autoMapLog.Info("--------------------------------------------");
                foreach (var unmappedUser in model.RemainingStudioUsers)
                {
                    autoMapLog.Info(unmappedUser);
                }

                autoMapLog.Info("**********************  END REPORT  **********************\n\n\n\n");
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Check if the user is an administrator
        /// </summary>
        private bool IsAdmin(out bool expired)
        {
            bool isAdmin = false;
            expired = false;
            // Check if there are any existing cookies
            if (Request.Headers.AllKeys.Contains("Cookie"))
            {
                string cookies = Request.Headers["Cookie"];

                string userId = string.Empty;
                string userName = AuthorizationManager.GetUserFromAuthCookie(cookies, out userId, out expired);

                // Check role
                if (!string.IsNullOrEmpty(userName))
                    isAdmin = AuthorizationManager.IsAdmin(userName, userId);
            }

            return isAdmin;
        }
        #endregion Private Methods
    }
}
