namespace Mirilix.Studio.Client
{
    public static class CredentialsProviderExtensions
    {
        /// <summary>
        /// Valid only when both the email and the password are non-null and non-empty.
        /// </summary>
        public static bool IsValid(this ICredentialsProvider pCredentialsProvider)
        {
            return !string.IsNullOrEmpty(pCredentialsProvider.Email) && !string.IsNullOrEmpty(pCredentialsProvider.Password);
        }
    }
}
