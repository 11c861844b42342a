/*
 * Pairs a project file with a temporary path for holding a local copy, and computes the CRC that
 * stands for the file's current content. The path is chosen lazily. A plain project file gets a
 * unique system temp file, and a revision gets a readable name built from its revision number.
 * Disposing deletes the temp file if it exists and ignores failures. GetCRC takes its value from
 * the pending change, the temp file or the project copy, in that order.
 */
using System;
using System.IO;

using Mirilix.Utilities.IO;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Models
{
    public class ProjectFileToken : IProjectFileToken
    {
        #region Fields
        
        private readonly IProjectFile _MProjectFile;
        private readonly Lazy<string> _MTempFilePath;

        #endregion

        #region Constructors

        public ProjectFileToken(IProjectFile pProjectFile)
        {
            _MProjectFile = pProjectFile;
            // Path.GetTempFileName creates a zero-byte file when the value is first read. The path
            // therefore exists as soon as anything asks for it, including the existence check in
            // DisposeManagedResources.
            _MTempFilePath = new Lazy<string>(() =>
                Path.GetTempFileName());
        }

        public ProjectFileToken(IProjectFileRevision pRevision)
        {
            _MProjectFile = pRevision;
            string name = Path.GetFileNameWithoutExtension(pRevision.Name);
            string version = pRevision.RevisionNumber.ToString();
            string extension = Path.GetExtension(pRevision.Name);

            // A revision named Plan.pdf with revision number 3 gives Plan [3].pdf in the temp
            // folder; the same name and number always give the same path.
            _MTempFilePath = new Lazy<string>(() => Path.Combine(
                Path.GetTempPath(), string.Format("{0} [{1}]{2}", name, version, extension)));
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only an explicit Dispose deletes the temp file: the finalizer passes false, and the
            // unmanaged step is empty.
            if(disposing)
            {
                this.DisposeManagedResources();
            }
            DisposeUnmanagedResources();
        }

        protected virtual void DisposeManagedResources()
        {
            if (File.Exists(_MTempFilePath.Value))
            {
                try
                {
                    File.Delete(_MTempFilePath.Value);
                }
                catch
                { }
            }
        }

        protected virtual void DisposeUnmanagedResources()
        { }
       
        
        ~ProjectFileToken()
        {
            Dispose(false);
        }

        #endregion

        #region IFileToken Members

        public bool UpdateRequired 
        {
            get
            {
                // A project file reporting a size under 1 always needs an update. Otherwise a
                // missing temp file means no update, and an existing one means an update only if
                // it holds at least one byte.
                if (this.ProjectFile.Size < 1)
                {
                    return true;
                }

                if (!File.Exists(_MTempFilePath.Value))
                {
                    return false;
                }

                return new FileInfo(_MTempFilePath.Value).Length > 0;
            }
        }

        public string TempFilePath 
        {
            get
            {
                return _MTempFilePath.Value;
            }
        }

        public IProjectFile ProjectFile
        {
            get
            {
                return _MProjectFile;
            }
        }

        #endregion

        #region IProjectFileToken Members

        public int GetCRC(IProjectContext pProjectContext)
        {
            // A pending change's CRC takes precedence over any file on disk.
            if (pProjectContext.HasPendingChange(this.ProjectFile))
            {
                return pProjectContext.GetCRCFromPendingChangeFor(this.ProjectFile);
            }

            if (this.UpdateRequired)
            {
                // When an update is required, the CRC comes from the temp file instead of the
                // project copy; a file reporting Size 0 always takes this path.
                return CRC32.CalculateCRC(_MTempFilePath.Value);
            }

            string projectFilePath = pProjectContext.GetProjectCopyPathFor(this.ProjectFile);

            return CRC32.CalculateCRC(projectFilePath);
        }


        #endregion
    }
}
