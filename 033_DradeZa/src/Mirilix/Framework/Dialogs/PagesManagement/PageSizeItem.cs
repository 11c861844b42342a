using System;
using System.Drawing.Printing;
using System.IO;
using DradeZa;

namespace Mirilix.Framework.Dialogs.PagesManagement
{
    /// <summary>
    /// Encapsulates a page size. It can wrap any paper size or a template file.
    /// </summary>
    public class PageSizeItem : IComparable<PageSizeItem>
    {
        private string _name;
        private float _width;
        private float _height;

        private Document _templateDoc;		// Template Document

        /// <summary>
        /// User-defined paper size constructor.
        /// </summary>
        /// <param name="pText">The readable name to display when rendered.</param>
        /// <param name="pWidth">Width in inches.</param>
        /// <param name="pHeight">Height in inches.</param>
        public PageSizeItem(string pText, float pWidth, float pHeight)
        {
            _width = pWidth;
            _height = pHeight;
            _name = pText;
            _templateDoc = null;
        }
        /// <summary>
        /// Paper size constructor.
        /// </summary>
        /// <param name="paperSize"></param>
        public PageSizeItem(PaperSize paperSize)
        {
            // PaperSize reports hundredths of an inch, so 850 x 1100 becomes 8.5 x 11 inches.
            _width = paperSize.Width / 100f;
            _height = paperSize.Height / 100f;
            _name = paperSize.PaperName;
            _templateDoc = null;
        }
        /// <summary>
        /// Creates a new template item. On error, null is returned.
        /// </summary>
        /// <param name="pDocuments"></param>
        /// <param name="pFilePath"></param>
        /// <returns>New PageSizeItem. On error, null is returned.</returns>
        public static PageSizeItem BuildTemplateItem(Documents pDocuments, string pFilePath)
        {
            Documents.DocumentOpenResultEnu result;
            // Only an Ok result yields an item; any other result returns null, so callers must
            // check for it.
            Document doc = pDocuments.Open(pFilePath, out result);
            if (result == Documents.DocumentOpenResultEnu.Ok)
                return new PageSizeItem(doc);
            return null;
        }
        /// <summary>
        /// Template constructor
        /// </summary>
        /// <param name="pTemplateDocument"></param>
        private PageSizeItem(Document pTemplateDocument)
        {
            _templateDoc = pTemplateDocument;

            // Take on the document size.
            Page firstPage = _templateDoc.DocCatalog.Pages[0];
            // Page sizes are in points, at 72 per inch, so 612 x 792 becomes 8.5 x 11 inches.
            _height = firstPage.Height / 72f;
            _width = firstPage.Width / 72f;
            _name = GetTemplateName(_templateDoc, true);
        }

        public static string GetTemplateName(Document pDocument, bool pIncludeTemplateIdentifier)
        {
            string name = pDocument.DocumentInfo.GetInfo(DradeZa.DocumentInfo.DocumentInfoStandardEnu.Title);
            // Falls back to the local file name when the title is null or empty.
            if (String.IsNullOrEmpty(name))
                name = Path.GetFileNameWithoutExtension(pDocument.LocalFileName);
            if (pIncludeTemplateIdentifier)
                return "<" + Properties.Resources.StrTemplate + "> " + name;
            return name;
        }

        /// <summary>
        /// Gets the template document.
        /// </summary>
        public Document TemplateDoc { get { return _templateDoc; } }

        /// <summary>
        /// Returns true if this object is a template.
        /// </summary>
        public Boolean IsTemplate { get { return _templateDoc != null; } }

        /// <summary>
        /// Gets the width in inches.
        /// </summary>
        public float Width { get { return _width; } }
        /// <summary>
        /// Gets the height in inches.
        /// </summary>
        public float Height { get { return _height; } }
        /// <summary>
        /// Page Count (1 unless a template).
        /// </summary>
        public int PageCount
        {
            get
            {
                // Reports one page when there is no template or it has no catalog.
                if (_templateDoc != null && _templateDoc.DocCatalog != null)
                    return _templateDoc.DocCatalog.Pages.Count;
                return 1;
            }
        }
        /// <summary>
        /// Returns the page size name.
        /// </summary>
        public override string ToString()
        {
            return _name;
        }

        /// <summary>
        /// For editing the size of a PageSizeItem.
        /// </summary>
        /// <param name="pWidth">Width in inches.</param>
        /// <param name="pHeight">Height in inches.</param>
        public void SetSize(float pWidth, float pHeight)
        {
            _width = pWidth;
            _height = pHeight;
        }

        #region IComparable<PageSizeItem> Members

        public int CompareTo(PageSizeItem other)
        {
            // A null other sorts after this item.
            if (other == null)
                return -1;
            // Ordering is by display name with the current culture's string comparison, so a
            // template's "<...>" prefix affects where it sorts.
            return this._name.CompareTo(other._name);
        }

        #endregion
    }
}
