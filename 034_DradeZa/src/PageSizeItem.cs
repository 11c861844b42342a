/*
 * Describes a page size by display text, width and height, built from given numbers, from a
 * printer PaperSize, or from a template document's first page, which the item then keeps.
 * PaperSize values in hundredths of an inch are divided by 100 and template sizes by 72, so a
 * paper size of 850 by 1100 gives 8.5 by 11. Items sort by their text.
 */
using System;
using System.Drawing.Printing;
using DradeZa.Properties;

namespace DradeZa
{
  public class PageSizeItem : IComparable<PageSizeItem>
  {
    public PageSizeItem(string pText, float pWidth, float pHeight)
    {
      m_fWidth = pWidth;
      m_fHeight = pHeight;
      m_sText = pText;
      m_oTemplateDoc = null;
    }

    public PageSizeItem(PaperSize paperSize)
    {
      m_fWidth = paperSize.Width / 100f;
      m_fHeight = paperSize.Height / 100f;
      m_sText = paperSize.PaperName;
      m_oTemplateDoc = null;
    }

    /// <summary>
    /// Opens pFilePath through pDocuments and returns null for any result other than Success; the
    /// opened document stays with the item.
    /// </summary>
    public static PageSizeItem BuildTemplateItem(Documents pDocuments, string pFilePath)
    {
      Documents.DocumentOpenResultEnu result;
      Document document = pDocuments.Open(pFilePath, out result);
      if (result == Documents.DocumentOpenResultEnu.Success)
        return new PageSizeItem(document);
      return null;
    }

    /// <summary>
    /// Takes the size from page 0, so the template needs at least one page; 612 by 792 becomes 8.5
    /// by 11.
    /// </summary>
    private PageSizeItem(Document pTemplateDocument)
    {
      m_oTemplateDoc = pTemplateDocument;
      Page page = m_oTemplateDoc.DocCatalog.Pages[0];
      m_fHeight = page.Height / 72f;
      m_fWidth = page.Width / 72f;
      m_sText = GetTemplateName(m_oTemplateDoc, true);
    }

    /// <summary>
    /// Uses the Title entry, or the file name without extension when the title is null or empty;
    /// with the flag set, the result gets the resource template word in angle brackets as a prefix.
    /// </summary>
    public static string GetTemplateName(Document pDocument, bool pIncludeTemplateIdentifier)
    {
      string name = pDocument.DocumentInfo.GetInfo(DocumentInfo.DocumentInfoStandardEnu.Title);
      if (string.IsNullOrEmpty(name))
        name = System.IO.Path.GetFileNameWithoutExtension(pDocument.LocalFileName);
      if (pIncludeTemplateIdentifier)
        return "<" + Resources.StrTemplate + "> " + name;
      return name;
    }

    public Document TemplateDoc
    {
      get { return m_oTemplateDoc; }
    }

    public bool IsTemplate
    {
      get { return (m_oTemplateDoc != null); }
    }

    public float Width
    {
      get { return m_fWidth; }
    }

    public float Height
    {
      get { return m_fHeight; }
    }

    /// <summary>
    /// 1 for plain sizes; a template reports its own page count.
    /// </summary>
    public int PageCount
    {
      get
      {
        if ((m_oTemplateDoc != null) && (m_oTemplateDoc.DocCatalog != null))
          return m_oTemplateDoc.DocCatalog.Pages.Count;
        return 1;
      }
    }

    public override string ToString()
    {
      return m_sText;
    }

    public void SetSize(float pWidth, float pHeight)
    {
      m_fWidth = pWidth;
      m_fHeight = pHeight;
    }

    /// <summary>
    /// A null other sorts after this item; otherwise items follow the text order of
    /// string.CompareTo, which is culture-sensitive.
    /// </summary>
    public int CompareTo(PageSizeItem other)
    {
      if (other == null)
        return -1;
      return m_sText.CompareTo(other.m_sText);
    }

    #region Sto Check
    private string m_sText;
    private float m_fWidth;
    private float m_fHeight;
    private Document m_oTemplateDoc;
    #endregion
  }
}
