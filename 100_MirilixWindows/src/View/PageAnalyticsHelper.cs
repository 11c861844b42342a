using System.Collections.Generic;
using System.Linq;
using DradeZa;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;

namespace Mirilix.Windows.Helpers
{
    /// <summary>
    /// Gathers how the pages were experienced while the program ran: the times pages took to load and to draw,
    /// and the content of the pages released (unloaded or closed with their document). The gathered figures
    /// are tracked once, when the program ends (<see cref="EventTrackExperience"/>).
    /// </summary>
    public class PageAnalyticsHelper
    {
        private static readonly object _sync = new object();
        private static readonly List<long> _loadTimes = new List<long>();
        private static readonly List<long> _drawTimes = new List<long>();

        private int _releasedPages;
        private int _releasedAnnotations;

        /// <summary>
        /// The one helper that gathers the released pages' content.
        /// </summary>
        public static PageAnalyticsHelper Instance { get; } = new PageAnalyticsHelper();

        private static IAnalytics Analytics
        {
            get { return UtilitiesFactory.Worker?.GetAnalytics(); }
        }

        /// <summary>
        /// Notes the milliseconds a page took to load before it was first drawn.
        /// </summary>
        public static void TrackExperiencedPageLoadTime(Page pPage, long pMilliseconds)
        {
            lock (_sync)
                _loadTimes.Add(pMilliseconds);
        }

        /// <summary>
        /// Notes the milliseconds a page took to draw.
        /// </summary>
        public static void TrackExperiencedPageDrawTime(Page pPage, long pMilliseconds)
        {
            lock (_sync)
                _drawTimes.Add(pMilliseconds);
        }

        /// <summary>
        /// Notes the content of each page of a document that is released.
        /// </summary>
        public void AnalyzeContentOnRelease(Document pDocument)
        {
            if (pDocument?.Pages == null)
                return;
            foreach (Page page in pDocument.Pages)
                AnalyzeContentOnRelease(page);
        }

        /// <summary>
        /// Notes the content of a page that is released: one page more, with its markups.
        /// </summary>
        public void AnalyzeContentOnRelease(Page pPage)
        {
            if (pPage == null)
                return;
            lock (_sync)
            {
                _releasedPages++;
                _releasedAnnotations += pPage.Annotations?.Count ?? 0;
            }
        }

        /// <summary>
        /// Tracks the figures gathered since the last call (page counts and load/draw times) and starts anew.
        /// Nothing is tracked when nothing was gathered.
        /// </summary>
        public static void EventTrackExperience()
        {
            List<KeyValuePair<string, string>> fields;
            lock (_sync)
            {
                var helper = Instance;
                if (_loadTimes.Count == 0 && _drawTimes.Count == 0 && helper._releasedPages == 0)
                    return;
                fields = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("Event", "PageExperience"),
                    new KeyValuePair<string, string>("PagesLoaded", _loadTimes.Count.ToString()),
                    new KeyValuePair<string, string>("AverageLoadTime", (_loadTimes.Count == 0 ? 0 : (long)_loadTimes.Average()).ToString()),
                    new KeyValuePair<string, string>("MaxLoadTime", (_loadTimes.Count == 0 ? 0 : _loadTimes.Max()).ToString()),
                    new KeyValuePair<string, string>("PagesDrawn", _drawTimes.Count.ToString()),
                    new KeyValuePair<string, string>("AverageDrawTime", (_drawTimes.Count == 0 ? 0 : (long)_drawTimes.Average()).ToString()),
                    new KeyValuePair<string, string>("MaxDrawTime", (_drawTimes.Count == 0 ? 0 : _drawTimes.Max()).ToString()),
                    new KeyValuePair<string, string>("PagesReleased", helper._releasedPages.ToString()),
                    new KeyValuePair<string, string>("MarkupsReleased", helper._releasedAnnotations.ToString())
                };
                _loadTimes.Clear();
                _drawTimes.Clear();
                helper._releasedPages = 0;
                helper._releasedAnnotations = 0;
            }
            Analytics?.EventTrack(AnalyticsCategory.Performance, fields);
        }
    }
}
