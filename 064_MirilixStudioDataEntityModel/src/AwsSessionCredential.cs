/*
 * Matches the project credential's fields but ties the AWS keys, session token, expiration and
 * federated user details to a Session instead; the class itself does no expiry check.
 */
using System;

namespace Mirilix.Studio.Data.EntityModel
{
    public class AwsSessionCredential
    {
        public int SessionID { get; set; }
        public string Type { get; set; }
        public System.DateTime Expiration { get; set; }
        public string AccessKey { get; set; }
        public string SecretKey { get; set; }
        public string SessionToken { get; set; }
        public string FederatedUserID { get; set; }
        public string FederatedUserARN { get; set; }
        public int AwsSessionCredentialID { get; set; }
    
        public virtual Session Session { get; set; }
    }
}
