/*
 * Holds a password and its confirmation entry and reports whether they match.
 */
namespace Mirilix.Core.Application.ViewModels.Studio
{
    public class PasswordValidater
    {
        public PasswordValidater(string pPassword1, string pPassword2)
        {
            Password = pPassword1;
            ConfirmPassword = pPassword2;
        }

        public string Password { get; private set; }

        public string ConfirmPassword { get; private set; }

        public bool PasswordsMatch()
        {
            // String equality here is ordinal and case-sensitive, and two null entries also count
            // as a match.
            return (Password == ConfirmPassword);
        }
    }
}
