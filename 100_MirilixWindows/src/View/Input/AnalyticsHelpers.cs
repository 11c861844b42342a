using System.Collections.Generic;
using DradeZa.Annotations;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Windows.Support.Annotations.ComboBoxItems;

namespace Mirilix.Windows.Helpers
{
    /// <summary>
    /// Tracks which line styles the markups are drawn or restyled with.
    /// </summary>
    public static class AnalyticsHelpers
    {
        private static IAnalytics Analytics
        {
            get { return UtilitiesFactory.Worker?.GetAnalytics(); }
        }

        /// <summary>
        /// Tracks the line style a markup was added with or changed to (pEventName: AddMarkupWithLineStyle,
        /// ChangedMarkupLineStyle), with the markup's type. A markup whose style matches no line style item is not
        /// tracked.
        /// </summary>
        public static void TrackLineStyle(LineStyleItem2 pLineStyleItem, Annotation pMarkup, string pEventName)
        {
            if (pLineStyleItem?.LineStyle == null || pMarkup == null)
            {
                return;
            }
            Analytics?.EventTrack(AnalyticsCategory.Markups, new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("Event", pEventName),
                new KeyValuePair<string, string>("LineStyle", pLineStyleItem.LineStyle.Name),
                new KeyValuePair<string, string>("MarkupType", pMarkup.TYPE.ToString())
            });
        }
    }
}
