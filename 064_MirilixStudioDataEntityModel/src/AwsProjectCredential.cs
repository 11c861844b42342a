/*
 * Holds an AWS access key, secret key and session token tied to a Project, with an expiration time
 * and the federated user's ID and ARN.
 */
using System;

namespace Mirilix.Studio.Data.EntityModel
{
    public class AwsProjectCredential
    {
        public int ProjectID { get; set; }
        public string Type { get; set; }
        public DateTime Expiration { get; set; }
        public string AccessKey { get; set; }
        public string SecretKey { get; set; }
        public string SessionToken { get; set; }
        public string FederatedUserID { get; set; }
        public string FederatedUserARN { get; set; }
        public int AwsProjectCredentialID { get; set; }
    
        public virtual Project Project { get; set; }
    }
}
