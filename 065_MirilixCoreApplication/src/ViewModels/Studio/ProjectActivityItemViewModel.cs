using System;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// A finished project activity in the activity list: what was done, and whether any part of it failed.
    /// </summary>
    public class ProjectActivityItemViewModel : IProjectActivityItemViewModel
    {
        public ProjectActivityItemViewModel(string pDescription, bool pHasErrors)
        {
            ID = Guid.NewGuid();
            Time = DateTime.Now;
            Description = pDescription;
            HasErrors = pHasErrors;
        }

        public Guid ID { get; }

        public DateTime Time { get; }

        public string Description { get; }

        public bool HasProgress => false;

        public float Progress => 1f;

        public bool HasErrors { get; }

        public bool IsPaused => false;

        /// <summary>
        /// A finished activity has nothing left to stop.
        /// </summary>
        public void Cancel()
        {
        }
    }
}
