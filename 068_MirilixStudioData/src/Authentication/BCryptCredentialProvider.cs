namespace Mirilix.Studio.Data.Authentication
{
    /// <summary>
    /// Class that implements BCrypt password hashing and authentication
    /// </summary>
    public class BCryptCredentialProvider : ICredentialProvider
    {
        /// <summary>
        /// Authenticate a password against a BCyrpt hash
        /// </summary>
        /// <param name="password">The planetext password</param>
        /// <param name="hash">The bcrypt hash to validate against</param>
        /// <returns>True if the hash and password match</returns>
        public bool Verify(string password, string hash)
        {
            // Verify reads the salt and work factor out of the stored hash, so hashes made with
            // different work factors still verify against the same call.
            return BCrypt.Net.BCrypt.Verify(password, hash);
        }

        /// <summary>
        /// Takes a plaintext password and hashes it based on the chosen BCrypt library
        /// </summary>
        /// <returns>A BCrypt hash of the password</returns>
        public string HashPassword(string password)
        {
            // A new random salt is made on every call, so hashing one password twice gives two
            // different strings. Check passwords with Verify, never by comparing hashes as
            // strings.
            return BCrypt.Net.BCrypt.HashPassword(password);
        }
    }
}
