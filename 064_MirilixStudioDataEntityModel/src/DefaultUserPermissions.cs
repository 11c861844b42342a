/*
 * Holds default server access and project and session creation flags for a domain and user type,
 * with no related entities.
 */
namespace Mirilix.Studio.Data.EntityModel
{
    public partial class DefaultUserPermissions
    {
        public int Id { get; set; }
        public string Domain { get; set; }
        public bool ServerAccess { get; set; }
        public bool CreateProject { get; set; }
        public bool CreateSession { get; set; }
        public string UserType { get; set; }
    }
}
