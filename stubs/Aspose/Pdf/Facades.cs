// Replacement for Aspose.Pdf.Facades' PdfFileEditor and PdfViewer. Concatenation inserts the pages of each source
// document into the target with the PDF engine DradeZa; the viewer prints the pages the engine renders through
// System.Drawing.Printing to the printer (or print file) the settings name.
using System.Drawing;
using System.Drawing.Printing;

using PrinterSettings = Aspose.Pdf.Printing.PrinterSettings;

namespace Aspose.Pdf.Facades
{
    public class PdfFileEditor
    {
        /// <summary>The pages of each source document, in order, added after the pages of destination.</summary>
        public bool Concatenate(Document[] sources, Document destination)
        {
            foreach (Document oSource in sources)
            {
                DradeZa.Document oTarget = destination.EngineDocument;
                if (!oTarget.Pages.Insert(oTarget.Pages.Count, oSource.EngineDocument, true, true, false, false, false, -1, false))
                    return false;
            }
            return true;
        }
    }

    public class PdfViewer
    {
        private Document m_oDocument;

        /// <summary>With true, the printer dialog is shown before printing.</summary>
        public bool PrintPageDialog { get; set; } = true;

        public void BindPdf(Document document)
        {
            m_oDocument = document;
        }

        /// <summary>Every page, rendered at the printer's resolution and drawn to fill the printable page.</summary>
        public void PrintDocumentWithSettings(PrinterSettings settings)
        {
            using (var oPrint = new PrintDocument())
            {
                oPrint.PrintController = new StandardPrintController();
                oPrint.PrinterSettings.PrinterName = settings.PrinterName;
                oPrint.PrinterSettings.Copies = settings.Copies;
                oPrint.PrinterSettings.PrintToFile = settings.PrintToFile;
                if (settings.PrintToFile)
                    oPrint.PrinterSettings.PrintFileName = settings.PrintFileName;
                int nPage = 1;
                oPrint.PrintPage += (sender, e) =>
                {
                    using (Bitmap oPage = PageRenderer.Render(m_oDocument, nPage, 300))
                        e.Graphics.DrawImage(oPage, e.MarginBounds);
                    nPage++;
                    e.HasMorePages = nPage <= m_oDocument.Pages.Count;
                };
                if (PrintPageDialog)
                {
                    using (var oDialog = new System.Windows.Forms.PrintDialog { Document = oPrint })
                    {
                        if (oDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                            return;
                    }
                }
                oPrint.Print();
            }
        }

        public void Close()
        {
            m_oDocument = null;
        }
    }
}

namespace Aspose.Pdf.Printing
{
    public class PrinterSettings
    {
        public short Copies { get; set; } = 1;

        public string PrinterName { get; set; }

        public string PrintFileName { get; set; }

        public bool PrintToFile { get; set; }
    }
}
