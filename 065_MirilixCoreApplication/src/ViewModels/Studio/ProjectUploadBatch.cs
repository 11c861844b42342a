using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// One upload of local files into project folders: each file is queued as an upload node of its folder, then the
    /// files are uploaded one after another; each uploaded file becomes a file node, and the batch reports when all are
    /// done.
    /// </summary>
    public class ProjectUploadBatch : IDisposable
    {
        private readonly IStudioLogger _logger;
        private readonly TimeSpan _timeout;
        private readonly List<string> _paths;
        private readonly List<Tuple<IProjectFolderNode, IProjectUploadNode>> _uploads = new List<Tuple<IProjectFolderNode, IProjectUploadNode>>();
        private readonly CancellationTokenSource _cancellation = new CancellationTokenSource();

        public ProjectUploadBatch(IProjectFolderNode pFolder, IStudioLogger pLogger, TimeSpan pTimeout, List<string> pPaths)
        {
            ID = Guid.NewGuid();
            Folder = pFolder;
            _logger = pLogger;
            _timeout = pTimeout;
            _paths = pPaths ?? new List<string>();
            Description = string.Format(CoreLoc.Translated.StrProjectActivityUploadingFiles, _paths.Count, pFolder?.Label);
        }

        public event EventHandler<FileNodeEventArgs> FileAdded;

        public event EventHandler<UploadNodeEventArgs> UploadAdded;

        public event EventHandler UploadBatchCompleted;

        public Guid ID { get; }

        /// <summary>
        /// The folder the upload was started on.
        /// </summary>
        public IProjectFolderNode Folder { get; }

        public string Description { get; private set; }

        public bool AnyUploadsFailed
        {
            get
            {
                lock (_uploads)
                {
                    return _uploads.Any(upload => upload.Item2.ProjectUpload.UploadState == ProjectUploadState.Failed);
                }
            }
        }

        public bool AnyUploadsPaused
        {
            get
            {
                lock (_uploads)
                {
                    return _uploads.Any(upload => upload.Item2.ProjectUpload.UploadState == ProjectUploadState.Paused);
                }
            }
        }

        /// <summary>
        /// The part of the queued files uploaded so far, from 0 to 1.
        /// </summary>
        public float Progress
        {
            get
            {
                lock (_uploads)
                {
                    return _uploads.Count == 0
                        ? 0f
                        : (float)_uploads.Count(upload => upload.Item2.ProjectUpload.UploadState == ProjectUploadState.Complete) / _uploads.Count;
                }
            }
        }

        public bool IsCancelled => _cancellation.IsCancellationRequested;

        /// <summary>
        /// The paths not yet in this batch: those of this batch's own paths under the folder are taken out.
        /// </summary>
        public List<string> PruneExisitingUploads(IProjectFolderNode pParent, List<string> pPaths)
        {
            if (pParent == null || Folder == null || pParent.Id != Folder.Id || pPaths == null)
            {
                return pPaths;
            }
            return pPaths.Where(path => !_paths.Contains(path, StringComparer.OrdinalIgnoreCase)).ToList();
        }

        /// <summary>
        /// Queues each file as an upload of its folder; false when the batch was cancelled meanwhile.
        /// </summary>
        public bool AddFoldersToBatch(List<Tuple<IProjectFolderNode, string>> pFilesToAdd)
        {
            foreach (var fileToAdd in pFilesToAdd)
            {
                if (IsCancelled)
                {
                    return false;
                }

                IProjectFolderNode folder = fileToAdd.Item1;
                IProjectFileUpload upload = folder.ProjectFolder.CreateUploadFile(Path.GetFileName(fileToAdd.Item2), fileToAdd.Item2, SynchronizationContext.Current);
                AddUpload(folder, folder.AddChild(upload));
            }
            Description = string.Format(CoreLoc.Translated.StrProjectActivityUploadingFiles, pFilesToAdd.Count, Folder?.Label);
            return true;
        }

        /// <summary>
        /// Queues uploads that failed or were paused once more.
        /// </summary>
        public void AddUploadsToBatch(List<IProjectUploadNode> pUploads)
        {
            foreach (var uploadNode in pUploads.Where(upload => upload?.ProjectUpload != null))
            {
                uploadNode.ProjectUpload.UploadState = ProjectUploadState.Queued;
                uploadNode.ProjectUpload.UploadError = null;
                AddUpload(uploadNode.Parent as IProjectFolderNode ?? Folder, uploadNode);
            }
            Description = string.Format(CoreLoc.Translated.StrProjectActivityUploadingFiles, pUploads.Count, Folder?.Label);
        }

        /// <summary>
        /// Uploads the queued files in the background, one after another.
        /// </summary>
        public void StartUpload()
        {
            Task.Run(UploadAll);
        }

        public void Cancel()
        {
            _cancellation.Cancel();
        }

        /// <summary>
        /// The uploads into the folder (a deleted one) are dropped from the batch and from their folder.
        /// </summary>
        public void CancelFolderUploads(IProjectFolderNode pFolder)
        {
            if (pFolder == null)
            {
                return;
            }
            lock (_uploads)
            {
                foreach (var upload in _uploads.Where(upload => upload.Item1.Id == pFolder.Id).ToList())
                {
                    _uploads.Remove(upload);
                    upload.Item1.ProjectFolder.RemoveUpload(upload.Item2.ProjectUpload);
                }
            }
        }

        public void Dispose()
        {
            _cancellation.Dispose();
        }

        private void AddUpload(IProjectFolderNode pFolder, IProjectUploadNode pUploadNode)
        {
            lock (_uploads)
            {
                _uploads.Add(Tuple.Create(pFolder, pUploadNode));
            }
            UploadAdded?.Invoke(this, new UploadNodeEventArgs(pUploadNode));
        }

        private async Task UploadAll()
        {
            while (!IsCancelled)
            {
                Tuple<IProjectFolderNode, IProjectUploadNode> next;
                lock (_uploads)
                {
                    next = _uploads.FirstOrDefault(upload => upload.Item2.ProjectUpload.UploadState == ProjectUploadState.Queued);
                }
                if (next == null)
                {
                    break;
                }

                IProjectFolderNode folder = next.Item1;
                IProjectUploadNode uploadNode = next.Item2;
                try
                {
                    IStudioProjectFile file = await folder.ProjectFolder.UploadFile(uploadNode.ProjectUpload, null, _cancellation.Token, _timeout);
                    IProjectFileNode fileNode = folder.CompleteUpload(file, uploadNode);
                    FileAdded?.Invoke(this, new FileNodeEventArgs(fileNode));
                }
                catch (Exception e)
                {
                    _logger?.Log(StudioLogLevels.Error, nameof(ProjectUploadBatch), $"Failed to upload {uploadNode.ProjectUpload.FileName}: {e.Message}");
                }
            }
            UploadBatchCompleted?.Invoke(this, EventArgs.Empty);
        }
    }
}
