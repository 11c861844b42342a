/*
 * Names a role and holds its UserRole links; the constructor starts that collection empty, so a
 * new role can take links without a null check.
 */
namespace Mirilix.Studio.Data.EntityModel
{
    using System.Collections.Generic;
    
    public class Role
    {
        public Role()
        {
            this.UserRole = new HashSet<UserRole>();
        }
    
        public int RoleID { get; set; }
        public string RoleName { get; set; }
    
        public virtual ICollection<UserRole> UserRole { get; set; }
    }
}
