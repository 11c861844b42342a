/*
 * Ties an email address to a project, with an integer Status and a Created time, and has no User
 * reference.
 */
namespace Mirilix.Studio.Data.EntityModel
{
    using System;
    
    public class ProjectRestrictedUser
    {
        public int ProjectID { get; set; }
        public string Email { get; set; }
        public int Status { get; set; }
        public System.DateTime Created { get; set; }
    
        public virtual Project Project { get; set; }
    }
}
