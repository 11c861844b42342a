/*
 * One entry in a project activity list, identified by a Guid, with a time, description, optional
 * progress, error and pause flags, and a way to cancel it.
 */
using System;

namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces
{
    public interface IProjectActivityItemViewModel
    {
        Guid ID { get; }
        DateTime Time { get; }
        string Description { get; }
        bool HasProgress { get; }
        float Progress { get; }
        bool HasErrors { get; }
        void Cancel();
        bool IsPaused { get; }
    }
}
