using DradeZa;

namespace Mirilix.Windows.View.DocumentTab.PackageTab
{
    /// <summary>
    /// The workspace tab of a PDF package (portfolio) document.
    /// </summary>
    public class PDFPackageTabHeaderControl : AWorkspaceTabHeaderControl
    {
        private readonly Document _document;

        public PDFPackageTabHeaderControl(Document pDocument)
        {
            _document = pDocument;
            Text = System.IO.Path.GetFileName(pDocument.FileName);
        }

        public Document Document
        {
            get { return _document; }
        }
    }
}
