/*
 * Carries the options chosen for finalizing a session: the user IDs, a save option, an output
 * folder and whether files close when finished. It also owns a scratch folder under the system
 * temp path, named by a GUID generated in the constructor and created on first use. The output
 * folder can only be read when the save option is SaveToSpecifiedFolder, and it is created on
 * demand. Disposing or finalizing deletes the scratch folder and its contents, and a flag keeps
 * that cleanup to at most one run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Models
{
    public class FinalizeSessionConfig : IDisposable
    {
        #region Fields (6)

        private readonly ISet<string> _MUserIDs;
        private readonly SaveOption _MSaveOption;
        private readonly string _MSpecifiedFolder;
        private readonly bool _MCloseOnFinish;
        private readonly Guid _MID;
        private readonly Lazy<string> _MSessionFileFolder;

        #endregion Fields

        #region Constructors (2)

        public FinalizeSessionConfig(ISet<string> pUserIDs, SaveOption pSaveOption, string pSpecifiedFolder, bool pCloseFilesOnFinish)
        {
            _MUserIDs = pUserIDs;
            _MSaveOption = pSaveOption;
            _MCloseOnFinish = pCloseFilesOnFinish;
            _MSpecifiedFolder = pSpecifiedFolder;
            // The GUID is formatted with "D", hyphen-separated hex digits, so each instance gets
            // its own folder: the temp path joined with a 36-character GUID string.
            _MID = Guid.NewGuid();
            _MSessionFileFolder = new Lazy<string>(() =>
                Path.Combine(Path.GetTempPath(), _MID.ToString("D")));
        }

        #endregion Constructors

        #region Properties (5)

        public ISet<string> UserIDs { get { return _MUserIDs; } }

        public SaveOption SaveOption { get { return _MSaveOption; } }

        public bool CloseOnFinish { get { return _MCloseOnFinish; } }

        public string SpecifiedFolder
        {
            get
            {
                // Reading this property under any other save option throws
                // InvalidOperationException, so callers must check SaveOption first.
                if (_MSaveOption != SaveOption.SaveToSpecifiedFolder)
                {
                    throw new InvalidOperationException();
                }

                // Any read recreates the folder if it has gone missing. Directory.CreateDirectory
                // also creates missing parent folders along the way.
                if (!Directory.Exists(_MSpecifiedFolder))
                {
                    Directory.CreateDirectory(_MSpecifiedFolder);
                }

                return _MSpecifiedFolder;
            }
        }

        public string TempFinalizationFolder
        {
            get 
            {
                // Lazy fixes the path on first read, but the directory itself is recreated on any
                // read where it does not exist.
                if (!Directory.Exists(_MSessionFileFolder.Value))
                { 
                    Directory.CreateDirectory(_MSessionFileFolder.Value);
                }

                return _MSessionFileFolder.Value; 
            }
        }

        #endregion Properties

        #region IDispose Methods

        #region Fields

        private bool _disposed = false;
        protected bool Disposed
        {
            get { return _disposed; }
            set { _disposed = value; }
        }

        #endregion Fields

        ~FinalizeSessionConfig()
        {
            Dispose(false);
        }

        /// <summary>
        /// Disposes of resources associated with the block. 
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes of resources
        /// </summary>
        /// <param name="disposing">Bool that specifies whether the 
        /// method was called explicitly (true) or from the finalizer (false).</param>
        protected virtual void Dispose(bool disposing)
        {
            //check to see if Dispose has already been called
            if (!this.Disposed)
            {
                //If this is being disposed, not finalized 
                if (disposing)
                {
                    DisposeManagedResources();
                }
                // Unmanaged cleanup runs on both the explicit and the finalizer path, so the
                // scratch folder is removed even when Dispose is never called.
                DisposeUnmanagedResources();
                this.Disposed = true;
            }
        }

        protected virtual void DisposeManagedResources()
        {
        }

        protected virtual void DisposeUnmanagedResources()
        {
            //If a temp directory exists, delete it so we clean up after ourselves
            if(Directory.Exists(this.TempFinalizationFolder))
            {
                Directory.Delete(this.TempFinalizationFolder, true);
            }
        }

        #endregion dispose
    }
}
