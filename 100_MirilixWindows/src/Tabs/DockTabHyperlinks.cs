using System.Windows.Forms;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using Mirilix.Framework;
using Mirilix.Framework.Dock;
using Mirilix.Framework.View;

namespace Mirilix.Windows.Tabs
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// The hyperlinks tab: the named destinations of the active document above, its link
    /// annotations below. A double click on a destination goes to it; on a link, jumps to the link.
    /// </summary>
    public class DockTabHyperlinks : DockTab
    {
        private readonly ListBox m_oDestinations;
        private readonly ListBox m_oHyperlinks;

        public DockTabHyperlinks()
        {
            m_oDestinations = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false, DisplayMember = nameof(DestinationEntry.Text) };
            m_oHyperlinks = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false, DisplayMember = nameof(HyperlinkEntry.Text) };
            m_oDestinations.MouseDoubleClick += Destinations_MouseDoubleClick;
            m_oHyperlinks.MouseDoubleClick += Hyperlinks_MouseDoubleClick;

            SplitContainer split = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            split.Panel1.Controls.Add(m_oDestinations);
            split.Panel2.Controls.Add(m_oHyperlinks);
            this.Controls.Add(split);
        }

        /// <summary>
        /// Lists the named destinations of the context's document (none for null).
        /// </summary>
        public void RebuildDestinations(DocumentContext pContext)
        {
            m_oDestinations.BeginUpdate();
            m_oDestinations.Items.Clear();
            DocCatalog catalog = pContext?.Document.DocCatalog;
            if (catalog != null)
            {
                foreach (string name in catalog.GetNamedDestinationKeys())
                {
                    m_oDestinations.Items.Add(new DestinationEntry(name, catalog.GetNamedDestination(name)));
                }
            }
            m_oDestinations.EndUpdate();
        }

        /// <summary>
        /// Lists the link annotations of the context's document, page by page (none for null).
        /// </summary>
        public void RebuildHyperlinks(DocumentContext pContext)
        {
            m_oHyperlinks.BeginUpdate();
            m_oHyperlinks.Items.Clear();
            DocCatalog catalog = pContext?.Document.DocCatalog;
            if (catalog != null)
            {
                int pageNumber = 0;
                foreach (Page page in catalog.Pages)
                {
                    pageNumber++;
                    page.LoadAnnotations(false);
                    foreach (Annotation annotation in page.Annotations)
                    {
                        if (annotation is AnnotationHyperlink link)
                        {
                            m_oHyperlinks.Items.Add(new HyperlinkEntry(pageNumber, link));
                        }
                    }
                }
            }
            m_oHyperlinks.EndUpdate();
        }

        private void Destinations_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            int index = m_oDestinations.IndexFromPoint(e.Location);
            DestinationEntry entry = (index != ListBox.NoMatches) ? m_oDestinations.Items[index] as DestinationEntry : null;
            DocumentContext context = Redline.Core.ActiveDocumentContext;
            if (entry?.Destination != null && context != null && entry.Destination.Document == context.Document)
            {
                Redline.Core.DoDestination(entry.Destination, context.Scale);
            }
        }

        private void Hyperlinks_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            int index = m_oHyperlinks.IndexFromPoint(e.Location);
            HyperlinkEntry entry = (index != ListBox.NoMatches) ? m_oHyperlinks.Items[index] as HyperlinkEntry : null;
            DocumentContext context = Redline.Core.ActiveDocumentContext;
            if (entry != null && context != null && entry.Link.Document == context.Document)
            {
                context.JumpToMarkup(entry.Link);
                Redline.Core.DoViewRefresh(context.Document);
            }
        }

        private class DestinationEntry
        {
            public DestinationEntry(string pName, Destination pDestination)
            {
                Destination = pDestination;
                Text = pName;
            }

            public Destination Destination { get; }

            public string Text { get; }
        }

        private class HyperlinkEntry
        {
            public HyperlinkEntry(int pPageNumber, AnnotationHyperlink pLink)
            {
                Link = pLink;
                Text = pPageNumber + ": " + (((Annotation)pLink).ActionClick?.TextDescription ?? string.Empty);
            }

            public AnnotationHyperlink Link { get; }

            public string Text { get; }
        }
    }
}
