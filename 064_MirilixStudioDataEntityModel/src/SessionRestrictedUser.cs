/*
 * Holds an email address with a status, message and creation time for a session, which is reached
 * only through the Session navigation because there is no session key property.
 */
namespace Mirilix.Studio.Data.EntityModel
{
    using System;
    
    public class SessionRestrictedUser
    {
        public int ID { get; set; }
        public string Email { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
        public System.DateTime Created { get; set; }
    
        public virtual Session Session { get; set; }
    }
}
