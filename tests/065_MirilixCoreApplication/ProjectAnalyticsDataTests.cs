using System;
using System.Collections.Generic;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Client.SDK.Projects;
using Xunit;

namespace Mirilix.Tests.CoreApplication
{
    // The project dashboard's usage counts (ProjectAnalyticsData as IProjectAnalyticsData, which the dashboard and
    // the drawings tab feed and the project view model logs when the dashboard closes): each tab and event is sent
    // once with its count, and the counts start again after logging.
    public class ProjectAnalyticsDataTests
    {
        [Fact]
        public void Counts_are_sent_once_each_and_reset_after_logging()
        {
            IProjectAnalyticsData data = new ProjectAnalyticsData();
            data.DashboardTabActivated(TabItemKeys.Drawings);
            data.DashboardTabActivated(TabItemKeys.Drawings);
            data.DashboardTabActivated(TabItemKeys.Documents);
            data.TrackEvent(AnalyticsCategory.Studio, "OpenLog");
            data.TrackEvent(AnalyticsCategory.Studio, "OpenLog");
            data.TrackEvent(AnalyticsCategory.Studio, "RefreshStart");

            var analytics = new RecordingAnalytics();
            data.LogAndReset(analytics);

            Assert.Equal(4, analytics.Events.Count);
            Assert.Contains((AnalyticsCategory.StudioProjects, "DashboardTabDrawings", (object)2), analytics.Events);
            Assert.Contains((AnalyticsCategory.StudioProjects, "DashboardTabDocuments", (object)1), analytics.Events);
            Assert.Contains((AnalyticsCategory.Studio, "OpenLog", (object)2), analytics.Events);
            Assert.Contains((AnalyticsCategory.Studio, "RefreshStart", (object)1), analytics.Events);

            var again = new RecordingAnalytics();
            data.LogAndReset(again);
            Assert.Empty(again.Events);
        }

        private class RecordingAnalytics : IAnalytics
        {
            public List<(Enum, string, object)> Events { get; } = new List<(Enum, string, object)>();

            public IAnalyticsHasher Hasher => null;

            public void EventTrack<T>(Enum category, string eventName, T eventValue) => Events.Add((category, eventName, eventValue));

            public void EventTrack(Enum category, string eventName) => Events.Add((category, eventName, null));

            public void EventTrack(Enum category, IReadOnlyList<KeyValuePair<string, string>> fields) => throw new NotSupportedException();

            public void EventTrack(Enum category, Func<IReadOnlyList<KeyValuePair<string, string>>> factory) => throw new NotSupportedException();

            public void Start(IEnumerable<KeyValuePair<string, string>> sessionFields = null, IEnumerable<KeyValuePair<string, string>> startEventFields = null)
            {
            }

            public void Stop()
            {
            }

            public void TrackPreference(bool analyticsEnabled)
            {
            }

            public void UnexpectedCondition(string message)
            {
            }

            public void HandledException(Exception exception, string addText = null)
            {
            }

            public void BetaException(Exception exception, string addText = null)
            {
            }

            public void UnhandledException(Exception exception, string eventSource)
            {
            }

            public void FatalException(Exception exception, string eventSource)
            {
            }
        }
    }
}
