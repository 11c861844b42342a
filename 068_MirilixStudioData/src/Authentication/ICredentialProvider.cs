/*
 * Declares password hashing and checking a password against a stored hash.
 */
namespace Mirilix.Studio.Data.Authentication
{
    public interface ICredentialProvider
    {
        bool Verify(string password, string hash);
        string HashPassword(string password);
    }
}
