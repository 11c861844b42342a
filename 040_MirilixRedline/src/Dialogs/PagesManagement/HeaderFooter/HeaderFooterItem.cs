/*
 * Holds one named set of header and footer settings: a font with size, colour and underline, page
 * margins, and up to three header and three footer text templates for left, centre and right.
 * FromXML builds an item from a settings node, SaveToXML writes the same element names back, and
 * Clone gives an independent copy for editing. Before a page is drawn, RebuildHeaders hands the
 * shared font settings and the page numbers to each template slot. Setters mark the item dirty
 * only on a real change, and IsDirty also reports changes held in the margins object.
 */
using System;
using System.Drawing;

using System.Xml;
using DradeZa;
using DradeZa.Util;
using DradeZa.Annotations;
using DradeZa.Actions;
using DradeZa.Fonts.Cache;

namespace Mirilix.Redline.Dialogs.PagesManagement.HeaderFooter
{
	/// <summary>
	/// Header and footer settings.
	/// </summary>
	public class HeaderFooterItem
	{
		#region Members...

		/// <summary>
		/// Supplies the font cache, documents and auto-scripts used by the templates; set once in
		/// the constructors.
		/// </summary>
		private Redline		m_PRedline;

		private string		m_Name;
		/// <summary>
		/// Margin changes are not recorded here; IsDirty combines this flag with the margins' own
		/// flag.
		/// </summary>
		private bool		m_IsDirty;

		/// <summary>
		/// Null until read, set or first needed; the FontItem getter and RebuildHeaders fall back
		/// to the font cache default.
		/// </summary>
		private FontItem.AFontItem	m_PFontItem;

		private float				m_HeaderFooterFontSize;
		private Color				m_HeaderFooterFontColor;
		private bool				m_HeaderFooterFontUnderlined;

		private bool		m_FitContentInMargins;


		/// <summary>
		/// Each array has three slots: index 0 left, 1 centre, 2 right. A slot stays null until a
		/// non-empty template is set or read.
		/// </summary>
		private PageHeaderFooter[]	m_PageHeader;
		private PageHeaderFooter[]	m_PageFooter;

		/// <summary>
		/// Holds distances in points, 72 per inch; the Get and Set margin methods convert to inches
		/// or centimetres.
		/// </summary>
		private Margins m_Margins;
		
		#endregion

		/// <summary>
		/// InitFromXML returns true even after catching a parse error, so the item comes back
		/// filled up to the failing element, with constructor defaults after it.
		/// </summary>
		internal static HeaderFooterItem FromXML(Redline pRedline, XmlNode node)
		{
			HeaderFooterItem oItem = new HeaderFooterItem(pRedline);			
			if (oItem.InitFromXML(node))
				return oItem;
			else
				return null;
		}
	
		private bool InitFromXML(XmlNode pNode)
		{
			
			try
			{
				XmlNode oOptionNode;

				// A missing Font node is still passed on, and a null result selects the cache
				// default font.
				oOptionNode = pNode.SelectSingleNode("Font");
				m_PFontItem = DradeZa.Fonts.Cache.FontItem.AFontItem.FromXML(m_PRedline.Documents, oOptionNode);

				if (m_PFontItem == null)
					m_PFontItem = m_PRedline.FontCache.DefaultFontItem;

				oOptionNode = pNode.SelectSingleNode("FontSize");
				// Each optional element overrides the constructor default only when present;
				// numbers are parsed with PDFUtil.NFI, the same format SaveToXML writes with.
				m_HeaderFooterFontSize = (oOptionNode != null) ? float.Parse(oOptionNode.FirstChild.Value, PDFUtil.NFI) : m_HeaderFooterFontSize;

				oOptionNode = pNode.SelectSingleNode("FontColor");
				// The colour round-trips as the signed integer from Color.ToArgb; for example,
				// opaque black is stored as -16777216.
				m_HeaderFooterFontColor = (oOptionNode != null) ? Color.FromArgb(int.Parse(oOptionNode.FirstChild.Value)) : m_HeaderFooterFontColor;

				oOptionNode = pNode.SelectSingleNode("FontUnderline");
				// Only the value 1 means underlined; any other integer reads as not underlined.
				m_HeaderFooterFontUnderlined = (oOptionNode != null) ? (int.Parse(oOptionNode.FirstChild.Value) == 1) : m_HeaderFooterFontUnderlined;

				oOptionNode = pNode.SelectSingleNode("MarginTop");
				m_Margins.Top = (oOptionNode != null) ? float.Parse(oOptionNode.FirstChild.Value, PDFUtil.NFI) : m_Margins.Top;

				oOptionNode = pNode.SelectSingleNode("MarginBottom");
				m_Margins.Bottom = (oOptionNode != null) ? float.Parse(oOptionNode.FirstChild.Value, PDFUtil.NFI) : m_Margins.Bottom;

				oOptionNode = pNode.SelectSingleNode("MarginLeft");
				m_Margins.Left = (oOptionNode != null) ? float.Parse(oOptionNode.FirstChild.Value, PDFUtil.NFI) : m_Margins.Left;

				oOptionNode = pNode.SelectSingleNode("MarginRight");
				m_Margins.Right = (oOptionNode != null) ? float.Parse(oOptionNode.FirstChild.Value, PDFUtil.NFI) : m_Margins.Right;

				oOptionNode = pNode.SelectSingleNode("HeaderLeft");
				// An element that is present but empty has no FirstChild, so reading Value throws
				// and the catch stops further reading.
				m_PageHeader[0] = (oOptionNode != null) ? new PageHeaderFooter(m_PRedline.AutoScripts, oOptionNode.FirstChild.Value, PageHeaderFooter.PageHeaderFooterJustificationEnum.LEFT) : m_PageHeader[0];

				oOptionNode = pNode.SelectSingleNode("HeaderCenter");
				m_PageHeader[1] = (oOptionNode != null) ? new PageHeaderFooter(m_PRedline.AutoScripts, oOptionNode.FirstChild.Value, PageHeaderFooter.PageHeaderFooterJustificationEnum.CENTER) : m_PageHeader[1];

				oOptionNode = pNode.SelectSingleNode("HeaderRight");
				m_PageHeader[2] = (oOptionNode != null) ? new PageHeaderFooter(m_PRedline.AutoScripts, oOptionNode.FirstChild.Value, PageHeaderFooter.PageHeaderFooterJustificationEnum.RIGHT) : m_PageHeader[2];

				oOptionNode = pNode.SelectSingleNode("FooterLeft");
				m_PageFooter[0] = (oOptionNode != null) ? new PageHeaderFooter(m_PRedline.AutoScripts, oOptionNode.FirstChild.Value, PageHeaderFooter.PageHeaderFooterJustificationEnum.FOOTER_LEFT) : m_PageFooter[0];

				oOptionNode = pNode.SelectSingleNode("FooterCenter");
				m_PageFooter[1] = (oOptionNode != null) ? new PageHeaderFooter(m_PRedline.AutoScripts, oOptionNode.FirstChild.Value, PageHeaderFooter.PageHeaderFooterJustificationEnum.FOOTER_CENTER) : m_PageFooter[1];

				oOptionNode = pNode.SelectSingleNode("FooterRight");
				m_PageFooter[2] = (oOptionNode != null) ? new PageHeaderFooter(m_PRedline.AutoScripts, oOptionNode.FirstChild.Value, PageHeaderFooter.PageHeaderFooterJustificationEnum.FOOTER_RIGHT) : m_PageFooter[2];
				oOptionNode = pNode.SelectSingleNode("HeaderFooterName");
				// Read last, so an empty name element, which SaveToXML writes for a null name,
				// fails only after every other value is set.
				m_Name = (oOptionNode != null) ? oOptionNode.FirstChild.Value : m_Name;
				
			}
			catch(Exception exc)
			{
				PDFUtil.Report.Err(exc);
			}

			return true;
		}

		internal void SaveToXML(XmlTextWriter pWriter)
		{
			try
			{
				// The Font element is left out when no font is held, and reading then falls back
				// to the default font.
				if (m_PFontItem != null)
				{
					pWriter.WriteStartElement("Font");
					m_PFontItem.SaveSettings(pWriter);
					pWriter.WriteEndElement();
				}


				// Size, colour, underline and margins are always written, so a saved item reloads
				// with these values rather than the constructor defaults.
				pWriter.WriteElementString("FontSize", m_HeaderFooterFontSize.ToString(PDFUtil.NFI));

				pWriter.WriteElementString("FontColor", m_HeaderFooterFontColor.ToArgb().ToString());

				pWriter.WriteElementString("FontUnderline", (m_HeaderFooterFontUnderlined ? "1" : "0"));

				pWriter.WriteElementString("MarginTop", m_Margins.Top.ToString(PDFUtil.NFI));

				pWriter.WriteElementString("MarginBottom", m_Margins.Bottom.ToString(PDFUtil.NFI));

				pWriter.WriteElementString("MarginLeft", m_Margins.Left.ToString(PDFUtil.NFI));

				pWriter.WriteElementString("MarginRight", m_Margins.Right.ToString(PDFUtil.NFI));

				// A slot is written only when its template is non-empty; a slot cleared to an
				// empty template by SetHeader or SetFooter is dropped on save and stays null after
				// reload.
				if(m_PageHeader[0] != null && !String.IsNullOrEmpty(m_PageHeader[0].Template))
					pWriter.WriteElementString("HeaderLeft", m_PageHeader[0].Template);

				if(m_PageHeader[1] != null && !String.IsNullOrEmpty(m_PageHeader[1].Template))
					pWriter.WriteElementString("HeaderCenter", m_PageHeader[1].Template);

				if(m_PageHeader[2] != null && !String.IsNullOrEmpty(m_PageHeader[2].Template))
					pWriter.WriteElementString("HeaderRight", m_PageHeader[2].Template);

				if(m_PageFooter[0] != null && !String.IsNullOrEmpty(m_PageFooter[0].Template))
					pWriter.WriteElementString("FooterLeft", m_PageFooter[0].Template);

				if(m_PageFooter[1] != null && !String.IsNullOrEmpty(m_PageFooter[1].Template))
					pWriter.WriteElementString("FooterCenter", m_PageFooter[1].Template);

				if(m_PageFooter[2] != null && !String.IsNullOrEmpty(m_PageFooter[2].Template))
					pWriter.WriteElementString("FooterRight", m_PageFooter[2].Template);

				pWriter.WriteElementString("HeaderFooterName", m_Name);
				
			}
			catch (Exception exc)
			{
				PDFUtil.Report.Err(exc);
			}
		}

		#region Constructors...

		public HeaderFooterItem(Redline pRedline)
		{
			m_PRedline = pRedline;
			m_Name = null;
			m_IsDirty = false;

			// Both arrays always have three slots, and all start empty.
			m_PageHeader = new PageHeaderFooter[3];
			m_PageFooter = new PageHeaderFooter[3];
			// These are the defaults InitFromXML keeps when an element is missing: 8-point black
			// text, not underlined.
			m_HeaderFooterFontSize = 8f;
			m_HeaderFooterFontColor = Color.Black;
			m_HeaderFooterFontUnderlined = false;
			m_Margins = new Margins();


			m_PFontItem = null;
		}

		/// <summary>
		/// The copy gets its own arrays, its own PageHeaderFooter objects built from the source
		/// templates and its own Margins clone; the font item is shared with the source.
		/// </summary>
		private HeaderFooterItem(HeaderFooterItem pCopy)
		{
			m_PRedline = pCopy.m_PRedline;
			m_Name = pCopy.m_Name;
			m_IsDirty = pCopy.m_IsDirty;
			m_FitContentInMargins = pCopy.m_FitContentInMargins;

			m_PageHeader = new PageHeaderFooter[3];
			m_PageFooter = new PageHeaderFooter[3];

			// Header slot i gets justification value i and footer slot i gets i + 3, the same
			// mapping SetHeader and SetFooter use; each new slot starts from the source template
			// string alone.
			for (int i = 0; i < 3; i++)
			{
				m_PageHeader[i] = (pCopy.m_PageHeader[i] != null) ? new PageHeaderFooter(m_PRedline.AutoScripts, pCopy.m_PageHeader[i].Template, (PageHeaderFooter.PageHeaderFooterJustificationEnum)i) : null;
				m_PageFooter[i] = (pCopy.m_PageFooter[i] != null) ? new PageHeaderFooter(m_PRedline.AutoScripts, pCopy.m_PageFooter[i].Template, (PageHeaderFooter.PageHeaderFooterJustificationEnum)(i + 3)) : null;
			}

			m_PFontItem = pCopy.m_PFontItem;

			m_HeaderFooterFontSize = pCopy.m_HeaderFooterFontSize;
			m_HeaderFooterFontColor = pCopy.m_HeaderFooterFontColor;
			m_HeaderFooterFontUnderlined = pCopy.m_HeaderFooterFontUnderlined;

			m_Margins = pCopy.m_Margins.Clone();
		}

		#endregion

		public HeaderFooterItem Clone()
		{
			return new HeaderFooterItem(this);
		}

		public void RebuildHeaders(bool pRebuildAll, Page pPage, Int32 pPageNumber, Int32 pPageTotal, Int32 pPageProcessCount)
		{
			// Falls back to the default font so every Rebuild call receives a font.
			if (m_PFontItem == null)
			{
				m_PFontItem = m_PRedline.FontCache.DefaultFontItem;
			}
			if (m_PageHeader[0] != null)
			{
				// A slot is rebuilt when a full rebuild is requested or when its template is
				// dynamic; other slots keep the result of their previous Rebuild.
				if (pRebuildAll || m_PageHeader[0].IsTemplateDynamic)
				{
					m_PageHeader[0].Rebuild(pPage, m_PFontItem, m_HeaderFooterFontSize, m_HeaderFooterFontColor, m_HeaderFooterFontUnderlined, pPageNumber, pPageTotal, pPageProcessCount);
				}
			}
			if (m_PageHeader[1] != null)
			{
				if (pRebuildAll || m_PageHeader[1].IsTemplateDynamic)
				{
					m_PageHeader[1].Rebuild(pPage, m_PFontItem, m_HeaderFooterFontSize, m_HeaderFooterFontColor, m_HeaderFooterFontUnderlined, pPageNumber, pPageTotal, pPageProcessCount);
				}
			}
			if (m_PageHeader[2] != null)
			{
				if (pRebuildAll || m_PageHeader[2].IsTemplateDynamic)
				{
					m_PageHeader[2].Rebuild(pPage, m_PFontItem, m_HeaderFooterFontSize, m_HeaderFooterFontColor, m_HeaderFooterFontUnderlined, pPageNumber, pPageTotal, pPageProcessCount);
				}
			}


			// Footers follow the same rule with the same font, size, colour and page numbers as
			// the headers.
			if (m_PageFooter[0] != null)
			{
				if (pRebuildAll || m_PageFooter[0].IsTemplateDynamic)
				{
					m_PageFooter[0].Rebuild(pPage, m_PFontItem, m_HeaderFooterFontSize, m_HeaderFooterFontColor, m_HeaderFooterFontUnderlined, pPageNumber, pPageTotal, pPageProcessCount);
				}
			}
			if (m_PageFooter[1] != null)
			{
				if (pRebuildAll || m_PageFooter[1].IsTemplateDynamic)
				{
					m_PageFooter[1].Rebuild(pPage, m_PFontItem, m_HeaderFooterFontSize, m_HeaderFooterFontColor, m_HeaderFooterFontUnderlined, pPageNumber, pPageTotal, pPageProcessCount);
				}
			}
			if (m_PageFooter[2] != null)
			{
				if (pRebuildAll || m_PageFooter[2].IsTemplateDynamic)
				{
					m_PageFooter[2].Rebuild(pPage, m_PFontItem, m_HeaderFooterFontSize, m_HeaderFooterFontColor, m_HeaderFooterFontUnderlined, pPageNumber, pPageTotal, pPageProcessCount);
				}
			}
		}

		#region Properties...

		public bool IsDirty
		{
			get
			{
				// The margin setters change only m_Margins, so their changes surface through
				// m_Margins.IsDirty.
				return this.m_IsDirty || this.m_Margins.IsDirty;
			}
		}

		public string Name
		{
			get
			{
				return m_Name;
			}
		}

		public bool FitContentInMargins
		{
			get 
			{
				return m_FitContentInMargins;
			}
			set
			{
				m_FitContentInMargins = value;
			}
		}

		public FontItem.AFontItem FontItem
		{
			get
			{
				// Reading this property stores the default font in the item, so a later SaveToXML
				// writes a Font element.
				if (m_PFontItem == null)
				{
					m_PFontItem = m_PRedline.FontCache.DefaultFontItem;
				}

				return m_PFontItem;
			}
			set
			{
				// Each slot's cached font is cleared before the new font is stored, so the next
				// Rebuild uses the new font; assigning the same font does nothing.
				if (this.m_PFontItem != value)
				{
					foreach (PageHeaderFooter item in m_PageHeader)
					{
						if (item != null)
							item.ClearCachedFont();
					}

					foreach (PageHeaderFooter item in m_PageFooter)
					{
						if (item != null)
							item.ClearCachedFont();
					}

					m_PFontItem = value;
					
					m_IsDirty = true;

				}

			}
		}

		public float FontSize
		{
			get
			{
				return m_HeaderFooterFontSize;
			}
			set
			{
				// This is an exact float comparison, so any different value marks the item dirty.
				if (m_HeaderFooterFontSize != value)
				{
					m_HeaderFooterFontSize = value;
					m_IsDirty = true;
				}
			}
		}

		public Color FontColor
		{
			get
			{
				return m_HeaderFooterFontColor;
			}
			set
			{
				if (m_HeaderFooterFontColor != value)
				{
					m_IsDirty = true;
					m_HeaderFooterFontColor = value;
				}
			}
		}

		public bool FontUnderline
		{
			get
			{
				return m_HeaderFooterFontUnderlined;
			}
			set
			{
				if (m_HeaderFooterFontUnderlined != value)
				{
					m_IsDirty = true;
					m_HeaderFooterFontUnderlined = value;
				}
			}
		}

		public float GetMarginsTop(bool pInches)
		{
			// Converts points to inches by dividing by 72, then to centimetres by multiplying by
			// 2.54 when pInches is false; a top margin of 36 points gives 0.5 in or 1.27 cm.
			return (m_Margins.Top / 72f) * (pInches ? 1f : 2.54f);
		}

		public float GetMarginsBottom(bool pInches)
		{
			return (m_Margins.Bottom / 72f) * (pInches ? 1f : 2.54f);
		}

		public float GetMarginsLeft(bool pInches)
		{
			return (m_Margins.Left / 72f) * (pInches ? 1f : 2.54f);
		}

		public float GetMarginsRight(bool pInches)
		{
			return (m_Margins.Right / 72f) * (pInches ? 1f : 2.54f);
		}

		/// <summary>
		/// Sets the top margin.
		/// </summary>
		/// <param name="pValue">The p value.</param>
		/// <param name="pInches">if set to <c>true</c> distances use inches.</param>
		public void SetMarginsTop(float pValue, bool pInches)
		{
			// This is the inverse of GetMarginsTop: 1.27 cm gives 1.27 * 72 / 2.54 = 36 points.
			// m_IsDirty is untouched, and the margins object tracks the change.
			m_Margins.Top = pValue * 72f / (pInches ? 1f : 2.54f);	
		}

		/// <summary>
		/// Sets the bottom margin.
		/// </summary>
		/// <param name="pValue">The p value.</param>
		/// <param name="pInches">if set to <c>true</c> distances use inches.</param>
		public void SetMarginsBottom(float pValue, bool pInches)
		{
			m_Margins.Bottom = pValue * 72f / (pInches ? 1f : 2.54f);	
		}

		/// <summary>
		/// Sets the left margin.
		/// </summary>
		/// <param name="pValue">The p value.</param>
		/// <param name="pInches">if set to <c>true</c> distances use inches.</param>
		public void SetMarginsLeft(float pValue, bool pInches)
		{
			m_Margins.Left = pValue * 72f / (pInches ? 1f : 2.54f);	
		}

		/// <summary>
		/// Sets the right margin.
		/// </summary>
		/// <param name="pValue">The p value.</param>
		/// <param name="pInches">if set to <c>true</c> distances use inches.</param>
		public void SetMarginsRight(float pValue, bool pInches)
		{
			m_Margins.Right = pValue * 72f / (pInches ? 1f : 2.54f);	
		}

		internal Margins Margins
		{
			get
			{
				// Returns the item's own margins object, so changes made through it affect this
				// item and its IsDirty.
				return this.m_Margins;
			}
		}

		public PageHeaderFooter[] PageHeaders
		{
			get
			{
				// This is the live array, not a copy, so writes into it bypass the dirty flag.
				return m_PageHeader;
			}
		}

		public PageHeaderFooter[] PageFooters
		{
			get
			{
				return m_PageFooter;
			}
		}

		internal void SetHeader(int pIndex, string pHeaderRelated)
		{
			// An empty slot is created only for a non-empty template; pIndex must be 0 to 2 and
			// doubles as the justification value.
			if (m_PageHeader[pIndex] == null)
			{
				if (pHeaderRelated != null && pHeaderRelated.Length > 0)
				{
					m_PageHeader[pIndex] = new PageHeaderFooter(m_PRedline.AutoScripts, pHeaderRelated, (PageHeaderFooter.PageHeaderFooterJustificationEnum)pIndex);
					m_IsDirty = true;
				}
			}
			else
			{
				// A changed template marks the item dirty. Null or empty becomes an empty template
				// in the existing slot object, which SaveToXML then skips.
				if (m_PageHeader[pIndex].Template != pHeaderRelated)
				{
					m_IsDirty = true;
					if (string.IsNullOrEmpty(pHeaderRelated))
					{
						m_PageHeader[pIndex].Template = "";
						return;
					}
					
					m_PageHeader[pIndex].Template = pHeaderRelated;
				}
			}
		}

		internal void SetFooter(int pIndex, string pFooterText)
		{
			if (m_PageFooter[pIndex] == null)
			{
				if (pFooterText != null && pFooterText.Length > 0)
				{
					// Footer justification values sit three above the slot index, so slot 0 maps
					// to value 3.
					m_PageFooter[pIndex] = new PageHeaderFooter(m_PRedline.AutoScripts, pFooterText, (PageHeaderFooter.PageHeaderFooterJustificationEnum)(pIndex + 3));
					m_IsDirty = true;
				}
			}
			else
			{
				if (m_PageFooter[pIndex].Template != pFooterText)
				{
					m_IsDirty = true;
					if (string.IsNullOrEmpty(pFooterText))
					{
						m_PageFooter[pIndex].Template = "";
						return;
					}
					
					m_PageFooter[pIndex].Template = pFooterText;
				}
			}
		}

		internal void SetName(string pName)
		{
			m_Name = pName;
			// Clears only this item's own flag, so pending margin changes still make IsDirty true.
			m_IsDirty = false;
		}

		#endregion
	}
}
