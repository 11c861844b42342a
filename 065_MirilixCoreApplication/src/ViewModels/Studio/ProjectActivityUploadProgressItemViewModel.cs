using System;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// A running upload in the project's activity list: its description, the batch's progress and failures, and its
    /// cancellation.
    /// </summary>
    public class ProjectActivityUploadProgressItemViewModel : IProjectActivityItemViewModel
    {
        private readonly ProjectUploadBatch _uploadBatch;

        public ProjectActivityUploadProgressItemViewModel(string pDescription, ProjectUploadBatch pUploadBatch, Guid pID)
        {
            ID = pID;
            Time = DateTime.Now;
            Description = pDescription;
            _uploadBatch = pUploadBatch;
        }

        public Guid ID { get; }

        public DateTime Time { get; }

        public string Description { get; set; }

        public bool HasProgress => true;

        public float Progress => _uploadBatch.Progress;

        public bool HasErrors => _uploadBatch.AnyUploadsFailed;

        public bool IsPaused => _uploadBatch.AnyUploadsPaused;

        public void Cancel()
        {
            _uploadBatch.Cancel();
        }
    }
}
