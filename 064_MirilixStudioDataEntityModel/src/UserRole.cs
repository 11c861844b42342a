/*
 * Pairs one Role with one User under its own UserRoleID; the constructor sets neither reference.
 */
namespace Mirilix.Studio.Data.EntityModel
{
    public partial class UserRole
    {

        public UserRole()
        {
        }
    
        public int UserRoleID { get; set; }
    
        public virtual Role Role { get; set; }
        public virtual User User { get; set; }
    }
}
