using System.Threading.Tasks;

namespace Mirilix.Windows.User.LanguagePreferences
{
    /// <summary>
    /// Stand-in for saving the user's language with the vendor's identity service (the signed-in
    /// user's profile), which cannot be had here: no user is signed in, so nothing is sent and the
    /// language stays a local setting.
    /// </summary>
    public class IdentityLanguagePreference
    {
        public Task PatchUserIdentityLanguagePreference(string languageTag)
        {
            return Task.CompletedTask;
        }
    }
}
