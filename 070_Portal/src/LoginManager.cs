/*
 * Signs users in through an authenticator picked by the configured authentication mode, and
 * manages a per-user throttle of failed attempts stored on the user record. Login checks the
 * credentials and maps Active Directory logins to the linked Studio account's email. It then
 * rejects closed or suspended accounts, stores the user and role names in session, sets a forms
 * cookie and builds an encrypted one-hour ticket. LoginAllowed, SetLoginControl and
 * TimeUntilLoginAllowed read, persist and describe the attempt count and time. The wait is 2^n − 1
 * milliseconds, as in the session-based checker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.Authentication;
using Mirilix.Studio.Data.EntityModel;


internal class LoginManager
{
    private readonly StudioDbContext dbContext;

    public LoginManager(StudioDbContext dbContext)
    {
        this.dbContext = dbContext;
    }

    /// <summary>
    /// Returns true with a null lastAttempt when the email is unknown or has no recorded attempts.
    /// Otherwise it hands back the stored count and time, so the caller can pass them to
    /// TimeUntilLoginAllowed or update them with SetLoginControl. AsNoTracking keeps the user
    /// entity out of the context.
    /// </summary>
    public bool LoginAllowed(out Tuple<int, DateTime> lastAttempt, string email)
    {
        var user = dbContext.Users.AsNoTracking().Where(u => u.Email == email).FirstOrDefault();

        if (user == null || user.LoginAttempts == null || user.LastLoginAttemptTime == null)
        {
            lastAttempt = null;
            return true;
        }

        lastAttempt = new Tuple<int, DateTime>(user.LoginAttempts.Value, user.LastLoginAttemptTime.Value);
        return loginAllowed(lastAttempt.Item1, lastAttempt.Item2);
    }

    public User Login(HttpSessionState Session, string email, string password, out int errorCode)
    {
        errorCode = 0;

        // A missing email fails at once with 18000, before any authenticator is built.
        if (string.IsNullOrEmpty(email))
        {
            errorCode = 18000;
            return null;
        }

        if (password == null) password = string.Empty;

        User user = null;

        var authMode = GetAuthenticationMode();

        var authenticator = CreateAuthenticator(authMode, email, password);

        var authenticated = false;
        try
        {
            authenticated = authenticator.IsAuthenticated();
        }
        catch
        {
            // errorCode is still 0 here, so any exception from the authenticator is reported as
            // 12002 and leaves authenticated false.
            if (errorCode != 16000)
            {
                errorCode = 12002;
            }
        }

        if (authenticated)
        {
            // if they are logging in using a domain creds account and the email is not the domain email
            if (authMode != AuthenticationModeEnu.StudioCredentialsOnly && authenticator.Authority == SecurityAuthority.ActiveDirectory)
            {
                // try to convert to StudioDB email
                var resolver = new WindowsIdentityResolver();
                // After a successful Active Directory authentication, the entered name is resolved
                // to a domain email. The AD record may match that email or the entered name as NT,
                // SAM or UPN account name. Once found, the linked Studio user's email replaces the
                // entered one for the user lookup, auth cookie, role query and ticket below.
                var domainEmail = resolver.GetUserEmail(email);

                if (!string.IsNullOrEmpty(domainEmail))
                {
                    // look for user
                    var ad = dbContext.ActiveDirectoryUsers
                        .FirstOrDefault(adu =>
                                        adu.DomainEmail == domainEmail
                                     || adu.NTAccountName == email
                                     || adu.SamAccountName == email
                                     || adu.UserPrincipalName == email
                                        );


                    if (ad != null)
                    {
                        email = ad.User.Email;
                    }
                }
            }

            user = dbContext.Users.Where(u => u.Email == email).FirstOrDefault();

            // if this isn't a Studio login, then this account must be mapped to AD
            if (authenticator.Authority == SecurityAuthority.ActiveDirectory && (user == null || (user != null && user.ActiveDirectoryUser == null)))
            {
                // AD-authenticated logins succeed only when a Studio user exists and is linked to
                // an Active Directory record.
                errorCode = 12002;
                return null;
            }

            if (user.UserStatus == UserStatus.Closed)
            {
                // A closed account gets a recovery email, and the caller then receives a
                // StudioException (12009) instead of a null result.
                StudioUtilities.SendRecoverAccountEmail(dbContext, user); 
                

                throw new StudioException(12009,
                                          "This account has been closed. An e-mail has been sent with instructions on how to recover the account.");
            }

            if (user.UserStatus == UserStatus.Suspended)
            {
                throw new StudioException(12008,
                                          "This account has been suspended.");
            }
        }

        // This is reached with a null user whenever authentication failed, giving error 12002.
        if (user == null)
        {
            errorCode = 12002;
            return null;
        }

        // These are just for making it easier to do local UI authorization when running from ASP.NET.
        FormsAuthentication.SetAuthCookie(email, createPersistentCookie: false);
        // StudioPortalPage.LoggedInCheck reads this "User" entry to decide whether a visitor is
        // logged in.
        Session["User"] = user;

        var userRoles = new List<string>();
        {
            // Role names come from UserRoles rows whose user has the resolved email.
            var roleQuery = from userRole in dbContext.UserRoles
                            where userRole.User.Email == email
                            select userRole.Role.RoleName;

            userRoles = roleQuery.ToList();
        }

        Session["UserRoles"] = userRoles;

        var roles = userRoles.ToArray();

        // Ticket version 1, issued now and expiring one hour later, not persistent, with the role
        // names joined by semicolons as user data.
        var ticket = new FormsAuthenticationTicket(
                1,
                email,
                DateTime.UtcNow,
                DateTime.UtcNow.AddHours(1.0),
                false,
                string.Join(";", roles));

        // The cookie carries the encrypted ticket, applies to the whole site, shares the ticket's
        // expiry and is sent only over HTTPS.
        var cookie = new HttpCookie(string.Empty, FormsAuthentication.Encrypt(ticket))
        {
            Path = "/",
            Expires = ticket.Expiration,
            Secure = true
        };

        HttpContext.Current.Request.Cookies.Add(cookie);
        // Setting HttpContext.User means role checks later in this same request see the freshly
        // loaded roles.
        HttpContext.Current.User = new System.Security.Principal.GenericPrincipal(new FormsIdentity(ticket), roles);

        return user;
    }

    /// <summary>
    /// Uses the dbContext passed in rather than the field, and does nothing when no user has the
    /// email.
    /// </summary>
    public void SetLoginControl(int numberOfAttempts, DateTime lastAttemptTime, StudioDbContext dbContext, string email)
    {
        var user = dbContext.Users.Where(u => u.Email == email).FirstOrDefault();

        if (user != null)
        {
            user.LoginAttempts = numberOfAttempts;
            user.LastLoginAttemptTime = lastAttemptTime;

            dbContext.SaveChanges();
        }
    }

    public static string TimeUntilLoginAllowed(int numberOfAttempts, DateTime lastAttemptTime)
    {
        // Example: 10 attempts give 1023 ms. If the last attempt was 200 ms ago, about 823 ms
        // remain, which has no whole seconds and is shown as "0 seconds".
        return ToReadableString((lastAttemptTime + CalculateInterval(numberOfAttempts)) - DateTime.UtcNow);
    }


    public IAuthenticator CreateAuthenticator(AuthenticationModeEnu authMode, string userEmail, string password)
    {
        IAuthenticator authenticator = null;

        switch (authMode)
        {
            case AuthenticationModeEnu.ActiveDirectoryCredentialsOnly:
                authenticator = new DomainCredentialsAuthenticator(this.dbContext, userEmail, password);
                break;
            case AuthenticationModeEnu.StudioCredentialsOnly:
                authenticator = new StudioAuthenticator(this.dbContext, userEmail, password);
                break;
            case AuthenticationModeEnu.MixedModeCredentials:
                // Mixed mode wraps three authenticators: one built from the request's Windows
                // logon identity, one for Studio credentials and one for domain credentials.
                var winAuthenticator = new WindowsIdentityAuthenticator(this.dbContext, HttpContext.Current.Request.LogonUserIdentity);
                var studioAuthenticator = new StudioAuthenticator(this.dbContext, userEmail, password);
                var domainAuthenticator = new DomainCredentialsAuthenticator(this.dbContext, userEmail, password);
                authenticator = new MixedModeAuthenticator(winAuthenticator, studioAuthenticator, domainAuthenticator);
                break;
        }

        // An authentication mode outside the three cases leaves this null.
        return authenticator;
    }

    /// <summary>
    /// Virtual so a subclass can supply the mode instead of the global Active Directory integration
    /// setting.
    /// </summary>
    public virtual AuthenticationModeEnu GetAuthenticationMode()
    {
        return GlobalSettings.ActiveDirectoryIntegrationSettings.AuthenticationMode;
    }



    private static string ToReadableString(TimeSpan span)
    {
        string formatted = string.Format("{0}{1}{2}{3}",
            span.Duration().Days > 0 ? string.Format("{0:0} day{1}, ", span.Days, span.Days == 1 ? string.Empty : "s") : string.Empty,
            span.Duration().Hours > 0 ? string.Format("{0:0} hour{1}, ", span.Hours, span.Hours == 1 ? string.Empty : "s") : string.Empty,
            span.Duration().Minutes > 0 ? string.Format("{0:0} minute{1}{2} ", span.Minutes, span.Minutes == 1 ? string.Empty : "s", span.Hours == 0 ? string.Empty : ",") : string.Empty,
            span.Duration().Seconds > 0 ? string.Format("{2}{0:0} second{1}", span.Seconds, span.Seconds == 1 ? string.Empty : "s", span.Minutes == 0 ? string.Empty : " and ") : string.Empty);

        // Trims the separator left by a trailing days or hours part, e.g. 2 days 3 hours becomes
        // "2 days, 3 hours".
        if (formatted.EndsWith(", "))
        {
            formatted = formatted.Substring(0, formatted.Length - 2);
        }

        // A span with no whole seconds formats to an empty string, so "0 seconds" is shown.
        if (string.IsNullOrEmpty(formatted))
        {
            formatted = "0 seconds";
        }

        return formatted;
    }

    private static bool loginAllowed(int numberOfAttempts, DateTime lastAttemptTime)
    {
        return DateTime.UtcNow - lastAttemptTime > CalculateInterval(numberOfAttempts);
    }

    private static TimeSpan CalculateInterval(int numberOfAttempts)
    {
        // Math.Pow returns a double that is truncated to long before scaling to ticks, e.g. 20
        // attempts give 1,048,575 ms, about 17.5 minutes.
        var milisecondsToWait = Math.Pow(2, numberOfAttempts) - 1;
        var ticks = (long)milisecondsToWait * TimeSpan.TicksPerMillisecond;
        return new TimeSpan(ticks);
    }
}
