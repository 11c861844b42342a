/*
 * Model for choosing projects to migrate. It loads projects, reporting them through
 * ProjectsLoadedEvent, schedules or unschedules single projects, and returns the scheduled ones
 * from GetAllScheduledItems. Project is written out in full as the response-object type
 * throughout.
 */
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
        IEnumerable<Mirilix.Studio.Data.ResponseObjects.Project> GetAllScheduledItems();
        void ScheduleItem(Mirilix.Studio.Data.ResponseObjects.Project project);
        void UnscheduleItem(Mirilix.Studio.Data.ResponseObjects.Project project);

        event EventHandler<ItemsLoadedEventArgs<Mirilix.Studio.Data.ResponseObjects.Project>> ProjectsLoadedEvent;
        event EventHandler<EventArgs> ScheduledProjectsChangedEvent;
    }
}
