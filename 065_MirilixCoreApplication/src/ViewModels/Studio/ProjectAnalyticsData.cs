using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The usage of one project's dashboard: how often each tab was activated and each event happened, counted
    /// until LogAndReset sends the counts and starts again.
    /// </summary>
    public class ProjectAnalyticsData : IProjectAnalyticsData
    {
        private readonly object _lock = new object();
        private readonly Dictionary<TabItemKeys, int> _tabActivations = new Dictionary<TabItemKeys, int>();
        private readonly Dictionary<Tuple<AnalyticsCategory, string>, int> _events = new Dictionary<Tuple<AnalyticsCategory, string>, int>();

        public void DashboardTabActivated(TabItemKeys selectedItemKey)
        {
            lock (_lock)
            {
                _tabActivations.TryGetValue(selectedItemKey, out int count);
                _tabActivations[selectedItemKey] = count + 1;
            }
        }

        public void TrackEvent(AnalyticsCategory pCategory, string pEventName)
        {
            var key = Tuple.Create(pCategory, pEventName);
            lock (_lock)
            {
                _events.TryGetValue(key, out int count);
                _events[key] = count + 1;
            }
        }

        /// <summary>
        /// Sends each count as one event (the tabs under StudioProjects as "DashboardTab" and the tab's key) and
        /// clears them; without an analytics agent the counts are dropped.
        /// </summary>
        public void LogAndReset(IAnalytics pAnalytics)
        {
            List<KeyValuePair<TabItemKeys, int>> tabActivations;
            List<KeyValuePair<Tuple<AnalyticsCategory, string>, int>> events;
            lock (_lock)
            {
                tabActivations = _tabActivations.ToList();
                events = _events.ToList();
                _tabActivations.Clear();
                _events.Clear();
            }

            if (pAnalytics == null)
            {
                return;
            }

            foreach (var tab in tabActivations)
            {
                pAnalytics.EventTrack(AnalyticsCategory.StudioProjects, "DashboardTab" + tab.Key, tab.Value);
            }
            foreach (var trackedEvent in events)
            {
                pAnalytics.EventTrack(trackedEvent.Key.Item1, trackedEvent.Key.Item2, trackedEvent.Value);
            }
        }
    }
}
