/*
 * Holds a number of issues as text in one get-only property, NumIssues.
 */
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    public class IssueTrackingViewModel
    {
        public string NumIssues { get; }
    }
}
