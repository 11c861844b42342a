/*
 * Describes one page size option whose text, width and height are shown and sorted in a list.
 * Width and height are kept in inches: printer paper sizes come in hundredths of an inch and
 * template pages in points, so both are converted on construction. A template option also keeps
 * its opened Document, which supplies the page count and the name. Items compare by display text.
 */
using System.IO;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using Mirilix.Properties;
using DradeZa;
using Mirilix.Windows.PDF;
using ImageUtil = DradeZa.Util.ImageUtil;
using PointF = System.Drawing.PointF;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Graphics;

namespace Mirilix.Framework.Dialogs.PagesManagement
{
    public class PageSizeItem : IComparable<PageSizeItem>
    {
        private string mText;
        private float mWidth;
        private float mHeight;
        private Document mTemplateDoc;

        public PageSizeItem(string pText, float pWidth, float pHeight)
        {
            this.mWidth = pWidth;
            this.mHeight = pHeight;
            this.mText = pText;
            this.mTemplateDoc = (Document)null;
        }

        public PageSizeItem(PaperSize paperSize)
        {
            // PaperSize reports hundredths of an inch, so 850 x 1100 becomes 8.5 x 11.
            this.mWidth = (float)paperSize.Width / 100.0f;
            this.mHeight = (float)paperSize.Height / 100.0f;
            this.mText = paperSize.PaperName;
            this.mTemplateDoc = (Document)null;
        }

        public static PageSizeItem BuildTemplateItem(Documents pDocuments, string pFilePath)
        {
            Documents.DocumentOpenResultEnu openResult;
            Document templateDoc = pDocuments.Open(pFilePath, out openResult);
            // Any open result but Success gives null, so callers must check before using the item.
            return openResult == Documents.DocumentOpenResultEnu.Success ? new PageSizeItem(templateDoc) : (PageSizeItem)null;
        }

        private PageSizeItem(Document pTemplateDocument)
        {
            this.mTemplateDoc = pTemplateDocument;
            // Only the first page sets the size, so the template must have at least one page.
            Page pPage = (Page)this.mTemplateDoc.DocCatalog.Pages[0];
            // Divides points by 72 to get inches: a 612 x 792 page gives 8.5 x 11.
            this.mHeight = (float)pPage.Height / 72f;
            this.mWidth = (float)pPage.Width / 72f;
            this.mText = PageSizeItem.GetTemplateName(this.mTemplateDoc, true);
        }

        public static string GetTemplateName(Document pDocument, bool pIncludeTemplateIdentifier)
        {
            string info = pDocument.DocumentInfo.GetInfo(DocumentInfo.DocumentInfoStandardEnu.Title);
            // The document title is used when set; otherwise the local file name without its
            // extension.
            if (string.IsNullOrEmpty(info))
                info = Path.GetFileNameWithoutExtension(pDocument.LocalFileName);
            return pIncludeTemplateIdentifier ? "<" + Resources.StrTemplate + "> " + info : info;
        }

        public Document TemplateDoc => this.mTemplateDoc;

        public bool IsTemplate => this.mTemplateDoc != (Document)null;

        public float Width => this.mWidth;

        public float Height => this.mHeight;

        /// <summary>
        /// Non-template items always count as one page.
        /// </summary>
        public int PageCount => this.mTemplateDoc == (Document)null || this.mTemplateDoc.DocCatalog == null ? 1 : this.mTemplateDoc.DocCatalog.Pages.Count;

        public override string ToString() => this.mText;

        public void SetSize(float pWidth, float pHeight)
        {
            this.mWidth = pWidth;
            this.mHeight = pHeight;
        }

        public int CompareTo(PageSizeItem other)
        {
            // A null other gives -1, so null entries sort after real items; otherwise the order is
            // the string comparison of the display texts.
            return other == null ? -1 : this.mText.CompareTo(other.mText);
        }
    }
}
