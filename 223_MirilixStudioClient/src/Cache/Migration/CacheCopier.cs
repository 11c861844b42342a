using System;
using System.IO;
using Mirilix.Studio.Client.Cache.Exceptions;
using Mirilix.Studio.Client.SDK.Data;

namespace Mirilix.Studio.Client.Cache.Migration
{
    /// <summary>
    /// Copies a project file's working and backup copies from the older cache of a
    /// CacheUpgradeConfig into the cache it moves into, each side laid out by its own PathFactory
    /// and user code. An existing destination file is never overwritten.
    /// </summary>
    public class CacheCopier : ICacheCopier
    {
        private readonly CacheUpgradeConfig m_oConfig;

        public CacheCopier(CacheUpgradeConfig pConfig)
        {
            if (pConfig == null)
            {
                throw new ArgumentNullException("pConfig");
            }

            m_oConfig = pConfig;
        }

        public bool SourceSupportsPendingChanges()
        {
            return m_oConfig.SourcePathFactory.SupportsPendingChanges();
        }

        public void CopyWorkingToWorking(Project project, ProjectFile projectFile)
        {
            Copy(m_oConfig.SourcePathFactory.GetWorkingCopyPathFor(m_oConfig.SourceUserCode, project.PublicID, projectFile),
                 m_oConfig.DestinationPathFactory.GetWorkingCopyPathFor(m_oConfig.DestinationUserCode, project.PublicID, projectFile));
        }

        public bool TryCopyWorkingToWorking(Project project, ProjectFile projectFile)
        {
            return TryCopy(() => CopyWorkingToWorking(project, projectFile));
        }

        public void CopyBackupToWorking(Project project, ProjectFile projectFile)
        {
            Copy(m_oConfig.SourcePathFactory.GetBackupCopyPathFor(m_oConfig.SourceUserCode, project.PublicID, projectFile),
                 m_oConfig.DestinationPathFactory.GetWorkingCopyPathFor(m_oConfig.DestinationUserCode, project.PublicID, projectFile));
        }

        public bool TryCopyBackupToWorking(Project project, ProjectFile projectFile)
        {
            return TryCopy(() => CopyBackupToWorking(project, projectFile));
        }

        public void CopyBackupToBackup(Project project, ProjectFile projectFile)
        {
            Copy(m_oConfig.SourcePathFactory.GetBackupCopyPathFor(m_oConfig.SourceUserCode, project.PublicID, projectFile),
                 m_oConfig.DestinationPathFactory.GetBackupCopyPathFor(m_oConfig.DestinationUserCode, project.PublicID, projectFile));
        }

        public bool TryCopyBackupToBackup(Project project, ProjectFile projectFile)
        {
            return TryCopy(() => CopyBackupToBackup(project, projectFile));
        }

        private static void Copy(string pSourcePath, string pDestinationPath)
        {
            if (!File.Exists(pSourcePath))
            {
                throw new SourceFileNotFoundException(pSourcePath);
            }

            if (File.Exists(pDestinationPath))
            {
                throw new DestinationFileAlreadyExistsException(pDestinationPath);
            }

            File.Copy(pSourcePath, pDestinationPath);
        }

        private static bool TryCopy(Action pCopy)
        {
            try
            {
                pCopy();
                return true;
            }
            catch (SourceFileNotFoundException)
            {
                return false;
            }
            catch (DestinationFileAlreadyExistsException)
            {
                return false;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}
