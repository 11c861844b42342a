/*
 * Signs a resolved user into the session and into forms authentication. The caller builds it with
 * a database context, the current HttpContext and the session. It then calls Using with a token,
 * which is first resolved to a user, or with a User directly. Using(User) sets the forms auth
 * cookie and stores the user and role names in session. It also puts a GenericPrincipal carrying
 * those roles on the context, so role checks later in the same request see them.
 */
namespace Mirilix.Studio.Portal
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security.Claims;
    using System.Security.Principal;
    using System.Web;
    using System.Web.Security;
    using System.Web.SessionState;

    using Mirilix.Core.Utilities.Collaboration;
    using Mirilix.Studio.Data;
    using Mirilix.Studio.Data.EntityModel;

    public class LoginAlgorithm
    {
        private readonly StudioDbContext dbContext;

        private readonly HttpContext httpContext;

        private readonly HttpSessionState session;

        public LoginAlgorithm(StudioDbContext dbContext, HttpContext httpContext, HttpSessionState session)
        {
            this.dbContext = dbContext;
            this.httpContext = httpContext;
            this.session = session;
        }

        /// <summary>
        /// Returns false if the token resolves to no user, and also if lookup throws for any
        /// reason. Exceptions are swallowed, so the caller gets no error detail.
        /// </summary>
        public bool Using(string usertoken)
        {
            try
            {
                User user = StudioUtilities
                    .GetUser(
                        this.dbContext,
                        usertoken,
                        null,
                        StudioServerVersions.Version2_0);
                if (user != null)
                {
                    this.Using(user);
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        public void Using(User userData)
        {
            // Associate the user with their roles from the database.
            FormsAuthentication.SetAuthCookie(userData.Email, false);
            session["User"] = userData;

            List<string> roles = new List<string>();
            using (StudioDbContext dbContext = StudioUtilities.CreateStudioDbContext())
            {
                // Roles are matched by the user's email, not ID, and only the role names are kept.
                roles = dbContext.UserRoles.Where(userRole => userRole.User.Email == userData.Email).Select(userRole => userRole.Role.RoleName)
                    .ToList();

            }
            
            session["UserRoles"] = roles;
            string[] r = roles.ToArray();
            // The ticket is valid for one hour from issue, in UTC. Its user data holds the role
            // names joined by ';': roles Administrator and User become "Administrator;User".
            var authTicket = new FormsAuthenticationTicket(
                1, 
                userData.Email, 
                DateTime.UtcNow, 
                DateTime.UtcNow.AddHours(1),
                false, // Disabling persistence means cookie wll be removed when the browser is closed.
                string.Join(";", r));

            HttpCookie cookie = new HttpCookie(string.Empty, FormsAuthentication.Encrypt(authTicket));
            cookie.Path = "/";
            cookie.Expires = DateTime.UtcNow.AddMinutes(1);
            cookie.Secure = true;
            
            this.httpContext.Request.Cookies.Add(cookie);
            // The principal takes the same role array, so IsInRole works for the rest of this
            // request without reading the ticket.
            this.httpContext.User = new GenericPrincipal(new FormsIdentity(authTicket), r);
        }
    }
}
