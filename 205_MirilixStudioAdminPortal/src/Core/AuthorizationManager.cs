/*
 * Works out who a request's user is and whether that user is an administrator, using the
 * forms-authentication ticket carried in a raw cookie header. GetUserFromAuthCookie decrypts the
 * ticket and returns its name and role data. IsAdmin then looks for "Administrator" in that role
 * text, or asks both account repositories when the role text is empty. The repositories and the
 * user-account manager are each created lazily on first read and kept per instance.
 */
using Mirilix.Studio.Data.EntityModel;
using log4net;
using System;
using System.DirectoryServices;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;

namespace Mirilix.Studio.AdminPortal.Core
{
    public class AuthorizationManager : Controller
    {
        /// <summary>
        /// One logger shared by all instances, used to record ticket decryption failures.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private UserAccountManager m_oUserAccountManager = null;

        private IStudioAccountRepository m_oUserAccountRepository = null;
        /// <summary>
        /// Creates a StudioAccountRepository on first read unless one was assigned beforehand; the
        /// setter lets another IStudioAccountRepository replace it.
        /// </summary>
        public IStudioAccountRepository StudioAccountRepository
        {
            get
            {
                if (m_oUserAccountRepository == null)
                    m_oUserAccountRepository = new StudioAccountRepository();
                return m_oUserAccountRepository;
            }
            set { m_oUserAccountRepository = value; }
        }

        private IDomainAccountRepository m_oDomainAccountRepository = null;
        /// <summary>
        /// Same lazy pattern as StudioAccountRepository, backing the second lookup in IsAdmin.
        /// </summary>
        public IDomainAccountRepository DomainAccountRepository
        {
            get
            {
                if (m_oDomainAccountRepository == null)
                    m_oDomainAccountRepository = new DomainAccountRepository();
                return m_oDomainAccountRepository;
            }
            set { m_oDomainAccountRepository = value; }
        }

        /// <summary>
        /// Created on first read; there is no setter, so it cannot be replaced.
        /// </summary>
        public UserAccountManager UserAccountManager
        {
            get
            {
                if (m_oUserAccountManager == null)
                    m_oUserAccountManager = new UserAccountManager();
                return m_oUserAccountManager;
            }
        }

        /// <summary>
        /// Checks if the supplied username is an administrator account
        /// </summary>
        /// <param name="username">The username</param>
        /// <returns>true if administrator, false otherwise</returns>
        public bool IsAdmin(string username, string roles)
        {
            //Admin
            if (String.IsNullOrEmpty(roles))
                return this.StudioAccountRepository.IsAdmin(username) || this.DomainAccountRepository.IsAdmin(username);
            else
                return !(roles.IndexOf("Administrator") == -1); //-1 means not found
        }  

        /// <summary>
        /// Reads the username and roles from the cookie
        /// </summary>
        /// <param name="authCookie">The cookie to retrieve the details from</param>
        /// <returns>The username of the user who logged in on said cookie. Empty if logged out</returns>
        public string GetUserFromAuthCookie(string authCookie, out string roles, out bool expired)
        {
            // authCookie must be non-null. For "a=1; .ASPXFORMSAUTH=XYZ" the list is ["a=1", "
            // .ASPXFORMSAUTH=XYZ"].
            string[] cookieList = authCookie.Split(';');

            string cookie = (from token in cookieList
                             where token.Contains("ASPXFORMSAUTH")
                             select token).FirstOrDefault();

            string username = string.Empty;

            roles = string.Empty;

            expired = false;

            if (!string.IsNullOrEmpty(cookie))
            {
                string[] cookieParts = cookie.Split('=');
                // Only a token with exactly one '=' is accepted; otherwise username stays empty
                // and expired stays false.
                if (cookieParts.Length == 2)
                {
                    string formsTicket = cookieParts.Last();

                    try
                    {
                        // A decryption exception is caught below and logged, leaving username
                        // empty and expired false.
                        var decryptedTicket = FormsAuthentication.Decrypt(formsTicket);
                        if (!decryptedTicket.Expired)
                        {
                            roles = decryptedTicket.UserData;
                            username = decryptedTicket.Name;
                        }
                        else
                        {
                            expired = true;
                            // Clears the forms-authentication state for the current request.
                            FormsAuthentication.SignOut();
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error(ex);
                    }
                }
            }
            else
            {
                // A missing auth cookie is reported the same way as an expired ticket.
                expired = true;
            }

            // Empty in every case except a valid, unexpired ticket.
            return username;
        }
    }
}
