using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Mirilix.Studio.Client.Cache.Exceptions;
using Mirilix.Studio.Client.Cache.Metadata;
using Mirilix.Studio.Client.SDK.Data;
using Mirilix.Studio.Client.StudioServiceReference;

namespace Mirilix.Studio.Client.Cache.Migration
{
    /// <summary>
    /// Moves an older cache into the current one, file by file. The projects and their files are
    /// read from the older cache's own records (its project set and project file metadata); the
    /// copies are made by the ICacheCopier. The migration log sits in the destination cache: while
    /// it exists the upgrade check offers no migration. Nothing is asked of the destination's data
    /// service: the older cache's records name everything that is moved.
    /// </summary>
    public class Migrator : IMigrator
    {
        private readonly CacheUpgradeConfig m_oConfig;
        private readonly ICacheCopier m_oCopier;

        public Migrator(CacheUpgradeConfig pConfig, IDataService pDataService, ICacheCopier pCopier)
        {
            if (pConfig == null)
            {
                throw new ArgumentNullException("pConfig");
            }

            if (pCopier == null)
            {
                throw new ArgumentNullException("pCopier");
            }

            m_oConfig = pConfig;
            m_oCopier = pCopier;
            MigrationLogPath = pConfig.DestinationPathFactory.MigrationLogPath(pConfig.DestinationUserCode);
        }

        public event EventHandler<LogEventArgs> LogEvent = delegate { };

        public string MigrationLogPath { get; set; }

        /// <summary>
        /// The projects the older cache's project set lists; none when that cache keeps no project
        /// set.
        /// </summary>
        public IEnumerable<Project> GetProjects()
        {
            string sProjectSetPath;
            try
            {
                sProjectSetPath = m_oConfig.SourcePathFactory.ProjectSetMetadata(m_oConfig.SourceUserCode);
            }
            catch (NotSupportedException)
            {
                return Enumerable.Empty<Project>();
            }

            ProjectSetMetadata oProjectSet = Load<ProjectSetMetadata>(sProjectSetPath);
            if (oProjectSet == null || oProjectSet.ProjectsJoined == null)
            {
                return Enumerable.Empty<Project>();
            }

            return oProjectSet.ProjectsJoined.Select(sProjectID => new Project { PublicID = sProjectID }).ToList();
        }

        /// <summary>
        /// The files the older cache keeps metadata for in the project's folder; none when that
        /// cache keeps no file metadata.
        /// </summary>
        public IEnumerable<ProjectFile> GetProjectFilesFor(Project pProject)
        {
            string sProjectFolder;
            try
            {
                sProjectFolder = Path.GetDirectoryName(m_oConfig.SourcePathFactory.ProjectFileMetadata(m_oConfig.SourceUserCode, pProject.PublicID, 0));
            }
            catch (NotSupportedException)
            {
                return Enumerable.Empty<ProjectFile>();
            }

            if (!Directory.Exists(sProjectFolder))
            {
                return Enumerable.Empty<ProjectFile>();
            }

            return Directory.GetFiles(sProjectFolder, "ProjectFile.*.xml")
                .Select(Load<ProjectFileMetadata>)
                .Where(oMetadata => oMetadata != null)
                .Select(oMetadata => oMetadata.Translate())
                .OrderBy(oFile => oFile.ID)
                .ToList();
        }

        /// <summary>
        /// Copies the file's backup copy, and its working copy where the older cache kept one with
        /// pending changes (otherwise the backup copy becomes the working copy). Throws
        /// SourceFileNotFoundException when the older cache holds neither copy.
        /// </summary>
        public void MigrateFile(Project pProject, ProjectFile pProjectFile)
        {
            bool bWorking = m_oCopier.SourceSupportsPendingChanges()
                ? m_oCopier.TryCopyWorkingToWorking(pProject, pProjectFile)
                : m_oCopier.TryCopyBackupToWorking(pProject, pProjectFile);
            bool bBackup = m_oCopier.TryCopyBackupToBackup(pProject, pProjectFile);

            if (!bWorking && !bBackup)
            {
                throw new SourceFileNotFoundException(m_oConfig.SourcePathFactory.GetBackupCopyPathFor(m_oConfig.SourceUserCode, pProject.PublicID, pProjectFile));
            }

            LogEvent(this, new LogEventArgs("Migrated {0} ({1})", pProjectFile.Name, pProject.PublicID));
        }

        public void ResetMigrationLog()
        {
            if (File.Exists(MigrationLogPath))
            {
                File.Delete(MigrationLogPath);
            }
        }

        public void AppendToMigrationLog(string pMessage)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(MigrationLogPath));
            File.AppendAllText(MigrationLogPath, string.Format("{0:u} {1}{2}", DateTime.UtcNow, pMessage, Environment.NewLine));
        }

        private static T Load<T>(string pPath) where T : class
        {
            if (!File.Exists(pPath))
            {
                return null;
            }

            using (var oStream = File.OpenRead(pPath))
            {
                return new XmlSerializer(typeof(T)).Deserialize(oStream) as T;
            }
        }
    }
}
