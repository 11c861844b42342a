using System.Collections.Generic;
using Mirilix.Core.Graphics;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Fonts.Builders;
using DradeZa.Util.Report;

namespace DradeZa.Capture
{
    /// <summary>
    /// The capture-media addendum writer for its callers (Annotation.8 flatten, the markup summary
    /// screens and the capture summary dialog): it writes, through the caller's report builder, one entry per captured markup (the markup
    /// drawn with its page content, then the names and descriptions of its attached media), after
    /// the title on the first page, and links each entry with its row in the summary where the
    /// item carries link spots.
    /// </summary>
    public partial class PDFCaptureMediaSummarizer
    {
        private const float TITLE_SIZE = 18f;
        private const float HEADING_SIZE = 12f;
        private const float TEXT_SIZE = 10f;

        private readonly IReportTracker m_oTracker;
        private readonly Document m_oDoc;
        private readonly ReportBuilder m_oBuilder;
        private readonly List<CaptureMediaItem> m_oItems;
        private float m_fY;

        public PDFCaptureMediaSummarizer(Document pDoc, ReportBuilder pBuilder, List<CaptureMediaItem> pItems)
            : this(new ReportTrackerEmpty(), pDoc, pBuilder, pItems)
        {
        }

        public PDFCaptureMediaSummarizer(IReportTracker pTracker, Document pDoc, ReportBuilder pBuilder, List<CaptureMediaItem> pItems)
        {
            m_oTracker = pTracker ?? new ReportTrackerEmpty();
            m_oDoc = pDoc;
            m_oBuilder = pBuilder;
            m_oItems = pItems ?? new List<CaptureMediaItem>();
        }

        /// <summary>Written at the top of the first addendum page; none when empty.</summary>
        public string Title { get; set; }

        /// <summary>The caller's "attach media as linked" preference. Kept for the caller; the
        /// entries written here list the media by name either way.</summary>
        public bool AttachMediaAsLinked { get; set; }

        public float Width { get; set; }
        public float Height { get; set; }
        public float MarginLeft { get; set; }
        public float MarginRight { get; set; }
        public float MarginTop { get; set; }
        public float MarginBottom { get; set; }

        /// <summary>Fraction of the markup picture box left around the markup (as in ReportBuilder.AddMarkup).</summary>
        public float ContentPadding { get; set; }

        /// <summary>
        /// Writes the addendum. Returns false when there is nothing to write or the tracker was
        /// canceled; true when every entry was written.
        /// </summary>
        public bool Process()
        {
            if (m_oItems.Count == 0)
            {
                return false;
            }

            m_oTracker.ResetProgress(1f / m_oItems.Count);
            float contentWidth = Width - MarginLeft - MarginRight;
            bool first = true;

            foreach (CaptureMediaItem item in m_oItems)
            {
                if (m_oTracker.Canceled)
                {
                    return false;
                }

                AnnotationMarkup markup = item.Markup;
                string subject = markup.Subject ?? string.Empty;
                m_oTracker.SetProgressText(subject);

                NewPage();
                if (first && !string.IsNullOrEmpty(Title))
                {
                    WriteWrapped(Title, TITLE_SIZE, contentWidth);
                    m_fY -= 7.2f;
                }
                first = false;

                // Entry heading: the row number in the summary when it has one, then the subject.
                float headingTop = m_fY;
                string heading = item.Index >= 0 ? item.Index.ToString() + ". " + subject : subject;
                WriteWrapped(heading, HEADING_SIZE, contentWidth);
                BBRectangleF headingRect = new BBRectangleF(MarginLeft, m_fY, contentWidth, headingTop - m_fY);
                LinkEntry(item, headingRect, headingTop);

                // The markup drawn with the page content around it.
                float available = m_fY - MarginBottom;
                float pictureHeight = System.Math.Min(contentWidth * 0.75f, available / 2f);
                if (pictureHeight > 0f)
                {
                    m_oBuilder.AddMarkup(markup, new BBRectangleF(MarginLeft, m_fY - pictureHeight, contentWidth, pictureHeight), true, 0f, ContentPadding);
                    m_fY -= pictureHeight + TEXT_SIZE;
                }

                // The attached media, one line (or more when wrapped) each.
                foreach (FileAttachment attachment in markup.Attachments)
                {
                    string name = attachment.FileNameValidated ?? attachment.Name ?? string.Empty;
                    WriteWrapped(name, TEXT_SIZE, contentWidth);
                    if (!string.IsNullOrEmpty(attachment.Description))
                    {
                        WriteWrapped(attachment.Description, TEXT_SIZE, contentWidth);
                    }
                }

                m_oTracker.UpdateProgress();
            }

            return true;
        }

        private void NewPage()
        {
            m_oBuilder.NewPage(Width, Height);
            m_fY = Height - MarginTop;
        }

        /// <summary>Writes pText word-wrapped to pWidth, a page break when a line does not fit.</summary>
        private void WriteWrapped(string pText, float pSize, float pWidth)
        {
            List<string> lines;
            List<bool> breaks;
            string fontRes;
            IBuilderFont font = m_oBuilder.GetFont("Helvetica", "Normal", "Normal", pText, out fontRes);
            m_oBuilder.WordWrap(pText, font, pSize, pWidth, 0f, out lines, out breaks);
            foreach (string line in lines)
            {
                if (m_fY - pSize < MarginBottom)
                {
                    NewPage();
                }
                m_fY -= pSize;
                m_oBuilder.PCB.BeginText();
                m_oBuilder.PCB.TextStartLine(MarginLeft, m_fY);
                m_oBuilder.TextShow("Helvetica", "Normal", "Normal", pSize, line);
                m_oBuilder.PCB.EndText();
            }
        }

        /// <summary>
        /// The entry heading links back to the item's row (LinkTarget), and the item's spot in the
        /// summary (LinkSource) links to the entry. Pages of the report document only.
        /// </summary>
        private void LinkEntry(CaptureMediaItem pItem, BBRectangleF pHeadingRect, float pHeadingTop)
        {
            Page entryPage = m_oBuilder.Page;
            if (entryPage == null)
            {
                return;
            }

            if (pItem.LinkTarget != null && pItem.LinkTarget.Page != null)
            {
                AddLink(entryPage, pHeadingRect, pItem.LinkTarget.BuildAction(entryPage.Document));
            }

            if (pItem.LinkSource != null && pItem.LinkSource.Page != null && pItem.LinkSource.Page.Document == entryPage.Document)
            {
                ReportBuilder.ReportLinkTargetFitH entry = new ReportBuilder.ReportLinkTargetFitH(entryPage, pHeadingTop);
                AddLink(pItem.LinkSource.Page, pItem.LinkSource.Rectangle, entry.BuildAction(entryPage.Document));
            }
        }

        private static void AddLink(Page pPage, BBRectangleF pRect, AAction pAction)
        {
            AnnotationHyperlink link = pPage.Annotations.Add(AnnotationTypeEnu.Link) as AnnotationHyperlink;
            if (link == null)
            {
                return;
            }
            link.BorderWidth = 0;
            link.RectangleF = pRect;
            link.ActionClick = pAction;
            link.Rebuild();
        }
    }
}
