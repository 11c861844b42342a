using System.Collections.Generic;

namespace Mirilix.Studio.API.Model
{
    public class GroupPermissionDto
    {
        public string Name { get; set; }
        public List<PermissionDto> Permissions { get; set; }
    }

    /// <summary>
    /// Type holds a permission type code as a plain int, with Allow as a yes or no flag.
    /// </summary>
    public class PermissionDto
    {
        public int Type { get; set; }
        public bool Allow { get; set; }
    }
}
