namespace Mirilix.Redline.Dialogs.PagesManagement.HeaderFooter
{
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;

	using DradeZa;
	using DradeZa.HeaderFooter;
	using DradeZa.PDFGraphics.Rendering;
	using DradeZa.PDFGraphicsWin;
	using DradeZa.Util;

	using HeaderFooterItem = Mirilix.Core.Application.HeaderFooterItem;

	/// <summary>
	/// Preview for the header and footer dialog: the rendered page, shrunk into the margins when
	/// the content is fitted, with the item's header and footer texts drawn over it where the
	/// engine places them on the page.
	/// </summary>
	public class HeaderFooterPreview : ControlPreviewPage
	{
		private HeaderFooterItem	m_oHeaderFooterItem;
		private Margins				m_oMargins;
		private bool				m_bFitContent;

		public HeaderFooterPreview()
		{
			PROGRESS_ID = UniqueID.Get();
			m_oHeaderFooterItem = null;
			m_oMargins = null;
			m_bFitContent = false;

			Paint += ControlPreviewPage_Paint;
		}

		/// <summary>
		/// The margins the texts are placed against, in points.
		/// </summary>
		public void SetReplace(Margins pMargins)
		{
			m_oMargins = pMargins;
		}

		public void SetFitContent(bool pFitContent)
		{
			m_bFitContent = pFitContent;
		}

		/// <summary>
		/// Shows pPage with the texts of pItem; a null page clears the preview. Returns false when
		/// the cached image could not be locked for release, so the caller tries again.
		/// </summary>
		public bool SetPage(Page pPage, HeaderFooterItem pItem)
		{
			m_oHeaderFooterItem = pItem;

			if (pPage != null)
			{
				UpdateContentFit(pPage);
			}

			if (SetPage(pPage) == false)
			{
				return false;
			}
			// The page may be the one already shown while the texts changed.
			Invalidate();
			return true;
		}

		/// <summary>
		/// Renders the page again, after its content has changed.
		/// </summary>
		public void RefreshPreview()
		{
			Reset();
		}

		public void Cleanup()
		{
			CleanupPreview();
			CleanupRedline();
		}

		/// <summary>
		/// Fitting shrinks the page content by the smaller of the two ratios of the space between
		/// the margins to the page, and pins it to the top-left margin, as the engine does when it
		/// stamps the page.
		/// </summary>
		private void UpdateContentFit(Page pPage)
		{
			if (m_bFitContent && m_oMargins != null)
			{
				float fWidthScale = (pPage.Width - m_oMargins.Left - m_oMargins.Right) / pPage.Width;
				float fHeightScale = (pPage.Height - m_oMargins.Top - m_oMargins.Bottom) / pPage.Height;
				ScaleContent = fWidthScale > fHeightScale ? fHeightScale : fWidthScale;
				Offset = new PointF(m_oMargins.Left, m_oMargins.Top);
			}
			else
			{
				ScaleContent = 1;
				Offset = PointF.Empty;
			}
		}

		/// <summary>
		/// Draws in page space (points, y up from the bottom of the page), where the engine's
		/// header and footer offsets are measured. The texts are those the item last built for this
		/// page.
		/// </summary>
		protected override void PaintAfter(PaintEventArgs e, RectangleF pPageRect, float pScale)
		{
			if (m_oHeaderFooterItem == null || m_oMargins == null)
			{
				return;
			}

			GraphicsState oState = e.Graphics.Save();
			try
			{
				e.Graphics.TranslateTransform(0, PageHeight * pScale);
				e.Graphics.ScaleTransform(pScale, -pScale);

				// The wrapper is not disposed: disposing it would dispose the paint Graphics.
				APDFGraphics oGraphics = new PDFGraphicsGDI(e.Graphics, APDFGraphicsType.Normal);

				foreach (PageHeaderFooter[] oSlots in new PageHeaderFooter[][] { m_oHeaderFooterItem.PageHeaders, m_oHeaderFooterItem.PageFooters })
				{
					foreach (PageHeaderFooter oSlot in oSlots)
					{
						if (oSlot != null)
						{
							oSlot.PreviewDraw(oGraphics, m_oPreviewPage, pScale, m_oMargins, m_oHeaderFooterItem.FontItem, m_oHeaderFooterItem.FontSize,
								m_oHeaderFooterItem.FontColor, m_oHeaderFooterItem.FontUnderline);
						}
					}
				}
			}
			finally
			{
				e.Graphics.Restore(oState);
			}
		}
	}
}
