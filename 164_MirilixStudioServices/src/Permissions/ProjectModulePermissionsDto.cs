/*
 * Plain field holders; in ProjectModulePermissionsDto, Denied returns Effect unchanged, so an
 * Effect of true marks the action as denied.
 */
using Mirilix.Core.Utilities.DB.Sqlite;

namespace Mirilix.Studio.Services.Permissions
{
    public class FeatureDto
    {
        public string Name;
    }

    public class ProjectModulePermissionsDto
    {
        public string Action;
        
        public bool Effect;

        public bool Denied => Effect;
    }
}
