/*
 * Adapts the Studio account layer to ASP.NET Identity. StudioIdentityUser carries the fields that
 * Identity and the create-account operation need. StudioUserStore creates accounts by running a
 * Studio operation and looks users up by email in the Studio database. StudioPasswordHasher hands
 * verification to the container's credential provider. On sign-in, Identity reads PasswordHash
 * from the user returned by FindByNameAsync and passes it, with the typed password, to
 * VerifyHashedPassword. On creation, the value Identity sets through SetPasswordHashAsync lands in
 * Password and is sent as the account request's Password.
 */
using System;
using System.Linq;
using Microsoft.AspNet.Identity;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.Authentication;

namespace Mirilix.Auth.Server
{
    public class StudioIdentityUser: IUser
    {
        /// <summary>
        /// Each new instance gets a fresh GUID string as Id. FindByNameAsync builds users this way
        /// too, so a looked-up user's Id is new on every lookup and not read from the database.
        /// </summary>
        public StudioIdentityUser()
        {
            Id = Guid.NewGuid().ToString();
        }

        public string Id { get; private set; }
        public string UserName { get; set; }

        /// <summary>
        /// Password carries the value on the create path, while PasswordHash holds the stored value
        /// read back by FindByNameAsync.
        /// </summary>
        public string Password { get; set; }

        public string PasswordHash { get; set; }

        public string DefaultName { get; set; }

        public string Language { get; set; }

        public bool ShowEmail { get; set; }

        public string UserAgent { get; set; }

        public string ClientIP { get; set; }
    }

    internal class StudioPasswordHasher : IPasswordHasher
    {

        /// <summary>
        /// Returns the input unchanged, so the value Identity then hands to SetPasswordHashAsync is
        /// the password as typed.
        /// </summary>
        public string HashPassword(string password)
        {
            return (password);
        }

        public PasswordVerificationResult VerifyHashedPassword(string hashedPassword, string providedPassword)
        {
            // The provider takes the provided password first and the stored value second, the
            // reverse of this method's parameters. A false result maps to Failed, and no path
            // returns SuccessRehashNeeded.
            return (_credentialProvider.Verify(providedPassword, hashedPassword)) ?
                    PasswordVerificationResult.Success : PasswordVerificationResult.Failed;
        }

        /// <summary>
        /// Resolved from the shared container when the hasher is constructed, so the container must
        /// be ready before any hasher is created.
        /// </summary>
        private readonly ICredentialProvider _credentialProvider = StudioContainer.Instance.CredentialProvider;
    }

    public class StudioUserStore : IUserPasswordStore<StudioIdentityUser>, IUserStore<StudioIdentityUser>
    {
        public System.Threading.Tasks.Task CreateAsync(StudioIdentityUser user)
        {
            // Language falls back to "en" when it is null.
            var request = new CreateAccountRequest()
            {
                Email = user.UserName,
                DefaultName = user.DefaultName,
                Language = user.Language ?? "en",
                Password = user.Password,
                ShowEmail = user.ShowEmail
            };

            var operationParams = new StudioOperationParams<CreateAccountRequest>()
            {
                Request = request,
                ClientIP = user.ClientIP,
                UserAgent = user.UserAgent
            };

            int resultCode;
            // The operation reports its outcome through resultCode rather than by throwing. Zero
            // means success.
            StudioUtilities.ExecuteOperationWithParams<StudioOperationCreateAccount, StudioOperationParams<CreateAccountRequest>>(operationParams, out resultCode);

            if (resultCode != 0)
            {
                // Failure comes back as a faulted task, so a caller awaiting it sees the
                // InvalidOperationException with the code in its message.
                return System.Threading.Tasks.Task.FromException<bool>(new InvalidOperationException("Account creation failed with result code " + resultCode + "."));
            }

            // Completes synchronously. The bool inside is not visible to callers, who see a plain
            // Task.
            return System.Threading.Tasks.Task.FromResult(true);
        }

        public System.Threading.Tasks.Task UpdateAsync(StudioIdentityUser user)
        {
            throw new NotImplementedException();
        }

        public System.Threading.Tasks.Task DeleteAsync(StudioIdentityUser user)
        {
            throw new NotImplementedException();
        }

        public System.Threading.Tasks.Task<StudioIdentityUser> FindByIdAsync(string userId)
        {
            // Always yields null, so any lookup by Id finds no user.
            return System.Threading.Tasks.Task.FromResult((StudioIdentityUser)null);
        }

        public System.Threading.Tasks.Task<StudioIdentityUser> FindByNameAsync(string userName)
        {
            using (var db = StudioUtilities.CreateStudioDbContext())
            {
                // The user name is matched against Email, the same field CreateAsync fills from
                // UserName. If several rows share an email, the first one returned wins.
                var user = db.Users.FirstOrDefault(u => u.Email == userName);

                if (user != null)
                {

                    // The stored ShowEmail is numeric, and only 1 maps to true.
                    var retval = new StudioIdentityUser()
                    {
                        UserName = user.Email,
                        DefaultName = user.DefaultName,
                        Language = user.Language,
                        ShowEmail = (user.ShowEmail == 1),
                        PasswordHash = user.PasswordHash
                    };

                    return System.Threading.Tasks.Task.FromResult(retval);
                }
                else
                {
                    return System.Threading.Tasks.Task.FromResult((StudioIdentityUser)null);
                }
            }
        }

        public System.Threading.Tasks.Task SetPasswordHashAsync(StudioIdentityUser user, string passwordHash)
        {
            // Writes to Password rather than PasswordHash because CreateAsync reads Password. With
            // StudioPasswordHasher, this value is the password unchanged.
            user.Password = passwordHash;
            return System.Threading.Tasks.Task.FromResult(true);
        }

        public System.Threading.Tasks.Task<string> GetPasswordHashAsync(StudioIdentityUser user)
        {
            return System.Threading.Tasks.Task.FromResult(user.PasswordHash);
        }

        public System.Threading.Tasks.Task<bool> HasPasswordAsync(StudioIdentityUser user)
        {
            // A user counts as having a password when either the stored value from lookup or the
            // pending value from creation is set.
            return System.Threading.Tasks.Task.FromResult(user.PasswordHash != null || user.Password != null);
        }

        public void Dispose()
        {

        }
    }
}
