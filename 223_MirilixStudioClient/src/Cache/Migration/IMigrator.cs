/*
 * Declares a migration that lists projects and each project's files and migrates one file at a
 * time. It writes messages to a log at MigrationLogPath and raises LogEvent.
 */
using System;
using System.Collections.Generic;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Data;

namespace Mirilix.Studio.Client.Cache.Migration
{
    public interface IMigrator
    {
        string MigrationLogPath { get; set; }

        IEnumerable<Project> GetProjects();
        IEnumerable<ProjectFile> GetProjectFilesFor(Project pProject);
        void MigrateFile(Project pProject, ProjectFile pProjectFile);

        void ResetMigrationLog();
        void AppendToMigrationLog(string pMessage);

        event EventHandler<LogEventArgs> LogEvent;
    }
}
