using DradeZa.Annotations;
using DradeZa.Util.Report;

namespace DradeZa.Capture
{
    /// <summary>
    /// The capture-media addendum of a markup summary. Here: the record of one captured markup that
    /// the report builder keeps (ReportBuilder.CaptureItems) while it writes the summary, so that the
    /// addendum can link each captured photo or recording back to its row and page. The summary
    /// screens of the program add and read these items.
    /// </summary>
    public partial class PDFCaptureMediaSummarizer
    {
        public class CaptureMediaItem
        {
            public CaptureMediaItem(AnnotationMarkup pMarkup, ReportBuilder.ReportLinkTarget pLinkTarget, ReportBuilder.ReportLinkSource pLinkSource, int pIndex)
            {
                Markup = pMarkup;
                LinkTarget = pLinkTarget;
                LinkSource = pLinkSource;
                Index = pIndex;
            }

            /// <summary>The markup whose capture media the addendum lists.</summary>
            public AnnotationMarkup Markup { get; private set; }

            /// <summary>Where the addendum entry links to (the markup's row in the summary), or null.
            /// Its page is remapped when cached report pages are merged into the final document.</summary>
            public ReportBuilder.ReportLinkTarget LinkTarget { get; private set; }

            /// <summary>The spot in the summary that links to the addendum entry, or null. Its page is
            /// remapped like LinkTarget's.</summary>
            public ReportBuilder.ReportLinkSource LinkSource { get; private set; }

            /// <summary>The markup's row number in the summary, or -1 when it has none.</summary>
            public int Index { get; private set; }
        }
    }
}
