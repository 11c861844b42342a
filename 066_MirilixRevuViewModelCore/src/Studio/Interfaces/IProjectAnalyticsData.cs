/*
 * Records dashboard tab activations and named events by analytics category, and LogAndReset takes
 * the IAnalytics instance to log to before resetting.
 */
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces
{
    public interface IProjectAnalyticsData
    {
        void LogAndReset(IAnalytics pAnalytics);

        void DashboardTabActivated(TabItemKeys selectedItemKey);

        void TrackEvent(AnalyticsCategory pCategory, string pEventName);
    }
}
