using System;
using System.Collections.Generic;
using System.Linq;
using DradeZa;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Analytics;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Windows.View.DocumentTab;
using Mirilix.Windows.View.DocumentTab.PackageTab;
using Mirilix.Windows.View.DocumentTab.PDFTab;
using Mirilix.Windows.View.DocumentTab.StudioTab;

namespace Mirilix.Windows.Helpers
{
    /// <summary>
    /// Tracks how the workspaces are used: the time that splitting, unsplitting, switching and closing take,
    /// and which tabs the docked and undocked workspaces show.
    /// </summary>
    public static class ViewAnalyticsHelper
    {
        private static IAnalytics Analytics
        {
            get { return UtilitiesFactory.Worker?.GetAnalytics(); }
        }

        /// <summary>
        /// True when the user allows usage tracking (the machine and user settings, as the program's start reads them).
        /// </summary>
        public static bool AnalyticsEnabled
        {
            get
            {
                var helper = new WinAnalyticsRegistryHelper("HKEY_LOCAL_MACHINE\\Software\\Mirilix Software\\", "HKEY_CURRENT_USER\\Software\\Mirilix Software\\", new BBRegistry());
                return helper.AnalyticsEnabled;
            }
        }

        /// <summary>
        /// Tracks how long a split-view operation (pEventName: Split, Unsplit, Switch, TabClosed, ...) took,
        /// with the way it was started or ended (pOperationType) and the size of the document it showed.
        /// </summary>
        public static void TrackSplitEventPerformance(string pEventName, string pOperationType, Document pDocument, long pMilliseconds)
        {
            Analytics?.EventTrack(AnalyticsCategory.Performance, new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("Event", "SplitView" + pEventName),
                new KeyValuePair<string, string>("Operation", pOperationType),
                new KeyValuePair<string, string>("PageCount", (pDocument?.Pages?.Count ?? 0).ToString()),
                new KeyValuePair<string, string>("Duration", pMilliseconds.ToString())
            });
        }

        /// <summary>
        /// Tracks how long switching the active document context took; switches within one document are
        /// told apart from switches between documents.
        /// </summary>
        public static void TrackContextSwitchEventPerformance(Document pOldDocument, Document pNewDocument, long pMilliseconds)
        {
            Analytics?.EventTrack(AnalyticsCategory.Performance, new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("Event", "ContextSwitch"),
                new KeyValuePair<string, string>("Operation", pOldDocument == pNewDocument ? "SameDocument" : "OtherDocument"),
                new KeyValuePair<string, string>("PageCount", (pNewDocument?.Pages?.Count ?? 0).ToString()),
                new KeyValuePair<string, string>("Duration", pMilliseconds.ToString())
            });
        }

        /// <summary>
        /// The kind of tab a workspace shows, as tracked; null for no tab.
        /// </summary>
        public static string ConvertTabHeaderControlToID(AWorkspaceTabHeaderControl pTabHeader)
        {
            switch (pTabHeader)
            {
                case null:
                    return null;
                case PDFTabHeaderControl _:
                    return "PDF";
                case PDFPackageTabHeaderControl _:
                    return "Package";
                case StudioDashboardTabHeaderControl _:
                    return "StudioDashboard";
                default:
                    return "Web";
            }
        }

        /// <summary>
        /// Tracks the tabs the workspaces show: those of the main window, and per undocked window its own.
        /// </summary>
        public static void TrackViewStateChange(IEnumerable<string> pAttachedWorkspaces, List<List<string>> pUnattachedWorkspaces)
        {
            var attached = pAttachedWorkspaces.Where(id => id != null).ToList();
            Analytics?.EventTrack(AnalyticsCategory.DocumentView, new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("Event", "ViewStateChanged"),
                new KeyValuePair<string, string>("Attached", string.Join(",", attached)),
                new KeyValuePair<string, string>("AttachedCount", attached.Count.ToString()),
                new KeyValuePair<string, string>("Undocked", string.Join(";", pUnattachedWorkspaces.Select(ws => string.Join(",", ws)))),
                new KeyValuePair<string, string>("UndockedCount", pUnattachedWorkspaces.Count.ToString())
            });
        }
    }
}
