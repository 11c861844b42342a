/*
 * Carries an AWS access key ID, secret key and session token.
 */
namespace Mirilix.Studio.Data.ResponseObjects
{
    public class AWSAccessKey
    {
        public string AccessKeyID { get; set; }
        public string SecretKey { get; set; }
        public string SessionToken { get; set; }
    }
}
