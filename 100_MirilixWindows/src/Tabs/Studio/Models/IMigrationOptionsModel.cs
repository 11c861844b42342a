using System;
using Mirilix.Studio.Client;
using Mirilix.Studio.Data.ResponseObjects;
using System.Collections.Generic;
using Mirilix.Windows.Tabs.Studio.UIModels.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Models
{
    public interface IMigrationOptionsModel : IModel
    {
        void LoadProjects();
        void SkipMigration();
        IEnumerable<Project> GetAllScheduledItems();
        void ScheduleItem(Project project);
        void UnscheduleItem(Project project);

        event EventHandler<ItemsLoadedEventArgs<Project>> ProjectsLoadedEvent;
        /// <summary>
        /// Plain EventArgs, so handlers must call GetAllScheduledItems to learn the current
        /// schedule.
        /// </summary>
        event EventHandler<EventArgs> ScheduledProjectsChangedEvent;
    }
}
