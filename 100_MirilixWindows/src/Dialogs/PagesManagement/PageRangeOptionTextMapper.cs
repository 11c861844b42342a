using System;
using Mirilix.Core.Localization;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    /// <summary>
    /// Maps page-range options to the labels shown for them, and a shown label back to its pages.
    /// </summary>
    public static class PageRangeOptionTextMapper
    {
        private static readonly PageRangeFlags[] s_labelledFlags =
        {
            PageRangeFlags.All, PageRangeFlags.Current, PageRangeFlags.Selection, PageRangeFlags.Custom,
            PageRangeFlags.CurrentView, PageRangeFlags.Even, PageRangeFlags.Odd, PageRangeFlags.Landscape,
            PageRangeFlags.Portrait, PageRangeFlags.First, PageRangeFlags.Last, PageRangeFlags.Left,
            PageRangeFlags.Right, PageRangeFlags.Left_DoNotSplit, PageRangeFlags.Right_DoNotSplit
        };

        /// <summary>
        /// The option's label without its pages. Custom is labelled only while it has no pages
        /// typed, as the typed range then stands for it.
        /// </summary>
        public static String LabelFromPageRange(PageRangeFlags pFlags, String pCustomSelectedPagesText)
        {
            switch (pFlags)
            {
                case PageRangeFlags.All:
                case PageRangeFlags.DocPages:
                    return CoreLoc.Translated.StrAllPages;
                case PageRangeFlags.Current:
                case PageRangeFlags.ActivePage:
                    return CoreLoc.Translated.StrCurrentPage;
                case PageRangeFlags.Selection:
                case PageRangeFlags.Selected:
                    return CoreLoc.Translated.StrSelected;
                case PageRangeFlags.Custom:
                case PageRangeFlags.RandomPages:
                    return String.IsNullOrEmpty(pCustomSelectedPagesText) ? CoreLoc.Translated.StrCustom : String.Empty;
                case PageRangeFlags.CurrentView:
                    return CoreLoc.Translated.StrCurrentView;
                case PageRangeFlags.Even:
                    return CoreLoc.Translated.StrEvenPagesOnly;
                case PageRangeFlags.Odd:
                    return CoreLoc.Translated.StrOddPagesOnly;
                case PageRangeFlags.Landscape:
                    return CoreLoc.Translated.StrLandscapePages;
                case PageRangeFlags.Portrait:
                    return CoreLoc.Translated.StrPortraitPages;
                case PageRangeFlags.Left:
                    return CoreLoc.Translated.StrLeft;
                case PageRangeFlags.Right:
                    return CoreLoc.Translated.StrRight;
                default:
                    return pFlags.ToString();
            }
        }

        /// <summary>
        /// The pages part of a shown range: "All Pages (1 - 12)" gives "1 - 12", a bare label
        /// such as "Odd Pages Only" gives an empty string, and typed pages are kept as they are.
        /// </summary>
        public static String ExtractPages(String pPageRange)
        {
            if (String.IsNullOrEmpty(pPageRange))
                return String.Empty;

            string text = pPageRange.Trim();
            foreach (PageRangeFlags flag in s_labelledFlags)
            {
                string label = LabelFromPageRange(flag, null);
                if (String.IsNullOrEmpty(label) || !text.StartsWith(label, StringComparison.CurrentCulture))
                    continue;

                string rest = text.Substring(label.Length).Trim();
                if (rest.Length == 0)
                    return String.Empty;
                if (rest.StartsWith("(") && rest.EndsWith(")"))
                    return rest.Substring(1, rest.Length - 2).Trim();
            }

            return text;
        }
    }
}
