using Microsoft.AspNet.Identity;

namespace Mirilix.Auth.Server
{
    /// <summary>
    /// Factory class manufacturers UserManager class instances
    /// </summary>
    public class UserManagerFactory
    {
        /// <summary>
        /// Creates an instance of UserManager class
        /// </summary>
        /// <returns>UserManager Object</returns>
        public UserManager<StudioIdentityUser> CreateUserManager()
        {
            UserManager<StudioIdentityUser> userManager =
            new UserManager<StudioIdentityUser>(new StudioUserStore());
            userManager.PasswordHasher = new StudioPasswordHasher();
            userManager.UserValidator = new UserValidator<StudioIdentityUser>(userManager)
            {
                AllowOnlyAlphanumericUserNames = false
            };
            return userManager;
        }
    }
}
