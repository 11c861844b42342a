/*
 * Represents a selectable page size with a display text, a width and a height. It can be built
 * from explicit values, from a printer PaperSize, or from the first page of a template document
 * opened through DradeZa. Only template items keep their document, which IsTemplate reports. Items
 * sort by the same text that ToString returns.
 */
namespace Mirilix.Redline.Dialogs.PagesManagement
{
	using DradeZa;
	using Mirilix.Redline.Properties;
	using System;
	using System.Drawing.Printing;
	using System.IO;

	public class PageSizeItem : IComparable<PageSizeItem>
	{
		private string m_strText;
		private float m_fWidth;
		private float m_fHeight;
		private DradeZa.Document m_oTemplateDoc;

		public PageSizeItem(string pText, float pWidth, float pHeight)
		{
			this.m_fWidth = pWidth;
			this.m_fHeight = pHeight;
			this.m_strText = pText;
			this.m_oTemplateDoc = null;
		}

		public PageSizeItem(System.Drawing.Printing.PaperSize paperSize)
		{
			// PaperSize reports hundredths of an inch, so dividing by 100 gives inches: a width of
			// 850 becomes 8.5.
			this.m_fWidth = ((float)paperSize.Width) / 100f;
			this.m_fHeight = ((float)paperSize.Height) / 100f;
			this.m_strText = paperSize.PaperName;
			this.m_oTemplateDoc = null;
		}

		public static PageSizeItem BuildTemplateItem(DradeZa.Documents pDocuments, string pFilePath)
		{
			DradeZa.Documents.DocumentOpenResultEnu enu;
			DradeZa.Document pDoc = pDocuments.Open(pFilePath, out enu);
			// Any open result other than OK returns null instead of an item, so callers must check
			// for null.
			if (enu == DradeZa.Documents.DocumentOpenResultEnu.OK)
			{
				return new PageSizeItem(pDoc);
			}
			return null;
		}

		private PageSizeItem(DradeZa.Document pTemplateDocument)
		{
			this.m_oTemplateDoc = pTemplateDocument;
			// Size comes from the first page only, so the template needs at least one page;
			// dividing by 72 turns a 612 by 792 page into 8.5 by 11.
			DradeZa.Page page = this.TemplateDoc.DocCatalog.Pages[0];
			this.m_fHeight = ((float) page.Height) / 72f;
			this.m_fWidth = ((float) page.Width) / 72f;
			this.m_strText = "<" + Mirilix.Redline.Properties.Resources.ᐁᓰ() + "> " + Path.GetFileNameWithoutExtension(this.m_oTemplateDoc.FullFileName);
		}

		public DradeZa.Document TemplateDoc
		{
			get
			{
				return this.m_oTemplateDoc;
			}
		}

		public bool IsTemplate
		{
			get
			{
				return (this.m_oTemplateDoc != null);
			}
		}

		public float Width
		{
			get
			{
				return this.m_fWidth;
			}
		}

		public float Height
		{
			get
			{
				return this.m_fHeight;
			}
		}

		public override string ToString()
		{
			return this.m_strText;
		}

		internal void SetSize(float a, float b)
		{
			this.m_fWidth = a;
			this.m_fHeight = b;
		}

		public int CompareTo(PageSizeItem other)
		{
			// A null other returns -1, which places non-null items before null; otherwise the
			// display texts are compared culture-sensitively.
			if (other == null)
			{
				return -1;
			}
			return this.m_strText.CompareTo(other.m_strText);
		}
	}
}
