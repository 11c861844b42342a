/*
 * Controller for the migration options model that loads projects, skips migration, and checks or
 * unchecks single projects.
 */
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Windows.Tabs.Studio.Controllers
{
    using Project = Mirilix.Studio.Data.ResponseObjects.Project;
    public interface IMigrationOptionsController : IController<IMigrationOptionsModel>
    {
        void LoadProjects();

        void SkipMigration();

        void Check(Project pProject);

        void Uncheck(Project pProject);
    }
}
