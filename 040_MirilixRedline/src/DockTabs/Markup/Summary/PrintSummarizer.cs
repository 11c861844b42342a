using System.Collections.Generic;

using DradeZa;
using DradeZa.Annots;
using DradeZa.Content;
using DradeZa.Conversion;
using DradeZa.Conversion.Imaging;
using DradeZa.Forms;
using DradeZa.Layering;
using DradeZa.PageLabels;
using DradeZa.Tags;
using DradeZa.Versions;
using DradeZa.Documents;
using DradeZa.Destinations;
using DradeZa.Pages;
using DradeZa.Geom;
using DradeZa.Graphics;
using DradeZa.Licensing;
using DradeZa.Navigation;
using DradeZa.Navigation.Layers;
using DradeZa.NetPDFControls;
using DradeZa.XFA;
using DradeZa.Xml;
using DradeZa.XMP;
using Mirilix.Utilities;

namespace Mirilix.Redline.DockTabs.Markup.Summary
{
    /// <summary>
    /// Subclass for default printing; other PDF outputs need their own subclass of PDFSummarizer.
    /// </summary>
    public class PrintSummarizer : PDFSummarizer
    {
        /// <summary>
        /// Used for creating a PDF for the purpose of default printing.
        /// If the PDF Summarizer is to be used for any PDF creation purpose
        /// other thinh default printing, <see cref="PDFSummarizer"/> should be
        /// subclassed again.
        /// </summary>
        /// <param name="pRedline">Redline instance that handles the call</param>
        /// <param name="pDockTabMarkup">Markup tab found</param>
        /// <param name="pOldDoc">The document which will be printed</param>
        /// <param name="pFileName">File name of the document which wil be printed</param>
        /// <param name="pPages">List of pages which will end up in the summary</param>
        public PrintSummarizer(Redline pRedline, DockTabMarkup pDockTabMarkup, Document pOldDoc, string pFileName, List<int> pPages)
            : base(pRedline, pDockTabMarkup, pOldDoc, pFileName, pPages)
        {
        }

        /// <summary>
        /// Wrap up. Set modified PCB to page and melt the pending items.
        /// </summary>
        public override void End()
        {
            // The content stream must be written back before melting, because the melt items work
            // on this page's content; melting first would act on a page without the summary
            // content.
            m_oPage.SetContentStream(m_oPCB);

            // Items melt in list order; an empty list just skips to the hand-over.
            foreach (MeltItem item in m_oMeltItems)
            {
                item.MeltToBBox();
            }

            // Control.Invoke runs DocumentManager.End on the window's UI thread and blocks until
            // it returns, so the finished document is handed over only after the content stream is
            // set and every item is melted.
            m_oRedline.Invoke(new DocumentHandler(m_oRedline.GetDocumentManager().End), m_oDoc);
        }

        /// <summary>
        /// Gets the print document instance.
        /// </summary>
        /// <value>The print document.</value>
        public Document PrintDocument
        {
            // Returns the summary document itself, not a copy.
            get { return m_oDoc; }
        }
    }
}
