/*
 * Dialog view driven by the migration options controller that accepts a sequence of projects to
 * add.
 */
using Mirilix.Windows.Tabs.Studio.Controllers;
using Mirilix.Windows.Tabs.Studio.Models;
using System.Collections.Generic;

namespace Mirilix.Windows.Tabs.Studio.Views
{
    using Project = Mirilix.Studio.Data.ResponseObjects.Project;

    public interface IMigrationOptionsView : IView<IMigrationOptionsController>, IDialog
    {
        void AddItems(IEnumerable<Project> project);
    }
}
