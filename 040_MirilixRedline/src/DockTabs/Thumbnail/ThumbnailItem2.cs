/*
 * Lays out and paints one page thumbnail: a square box holding the page image scaled to fit, with
 * an optional centered page label beneath it. SetPage and SetBoxSize work out the item size, the
 * label rectangle, the fit scale and the page rectangle relative to the item's origin. Draw and
 * DrawSelectedViewRect shift these by Location when painting. MeasureEmptyNumber should run before
 * any labeled layout, because the width it stores is the minimum label width. The selection and
 * active flags decide the highlight, the border color and whether a view rectangle is drawn.
 */
#region

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DradeZa;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.RedlineManager;
using DradeZa.Util;
using DradeZa.Xml;
using Mirilix.Stamp;
using Mirilix.Utilities.GUI.Support;

#endregion

namespace Mirilix.Redline.DockTabs.Thumbnail
{
public class ThumbnailItem2
{
	#region STATIC
	
	private static readonly TextFormatFlags LABEL_FORMAT = TextFormatFlags.HorizontalCenter |
																												TextFormatFlags.NoClipping |
																												TextFormatFlags.NoPrefix |
																												TextFormatFlags.SingleLine |
																												TextFormatFlags.WordEllipsis;
	
	/// <summary>
	/// Width of the "8888" sample text, shared by all items. Labels measured narrower than this are
	/// widened to it.
	/// </summary>
	private static Size g_szEmptyNumber;
	
	internal static void MeasureEmptyNumber(Graphics pGraphics, Font pFont)
	{
		g_szEmptyNumber = TextRenderer.MeasureText(pGraphics, "8888", pFont, Size.Empty, LABEL_FORMAT);
	}
	
	#endregion

	#region FIELDS
	
	private Font m_oFont = null;
	private Point m_oLocation = Point.Empty;
	private Size m_oItemSize = Size.Empty;
	private Page m_oPage = null;
	private Rectangle m_oBoundingBox = Rectangle.Empty;
	private Rectangle m_oLabelRect = Rectangle.Empty;
	private bool m_bActivePage = false;
	/// <summary>
	/// Side of the square box. It is stored last in SetBoxSize and also sizes BBox.
	/// </summary>
	private int m_iBoxSize = 0;
	private bool m_bSelectedPage = false;
	private string m_oLabel = null;
	/// <summary>
	/// Page-to-pixel fit scale from SetBoxSize, which accounts for rotation and label space. Draw
	/// and DrawSelectedViewRect rely on it.
	/// </summary>
	private float m_fRelativeScale = 0.0f;
	/// <summary>
	/// Set when the label measured wider than the box, so HasEllipsed returns the full text.
	/// </summary>
	private bool m_bIsEllipsed = false;
	private int m_iRotation = 0;
	
	#endregion
	
	public ThumbnailItem2(Font pFont)
	{
		m_oFont = pFont;
	}
	
	public Page Page
	{
		get { return m_oPage; }
	}
	
	#region Properties
	
	public int PageIndex
	{
		get { return m_oPage.Index; }
	}
	
	public int Width
	{
		get { return m_oItemSize.Width; }
	}
	
	public int Height
	{
		get { return m_oItemSize.Height; }
	}

	/// <summary>
	/// Covers only the square box at Location and leaves out the label area below it.
	/// </summary>
	public Rectangle BBox
	{
		get { return new Rectangle(m_oLocation.X, m_oLocation.Y, m_iBoxSize, m_iBoxSize); }
	}

	private ThumbnailItem2(ThumbnailItem2 pCloneSource)
	{
		//The constructor used for cloning this object
		m_oFont = pCloneSource.m_oFont;
		// A nonzero label height means the source was laid out with a label, so the clone is
		// measured again with the same box size, label choice and rotation.
		SetPage(pCloneSource.m_oPage, pCloneSource.m_iBoxSize,
						!(pCloneSource.m_oLabelRect.Height == 0), pCloneSource.m_iRotation);
		m_bActivePage = pCloneSource.m_bActivePage;
		m_oLocation = pCloneSource.m_oLocation;
		m_bSelectedPage = pCloneSource.m_bSelectedPage;
	}
	
	public Point Location
	{
		get { return m_oLocation; }
		set { m_oLocation = value; }
	}
	
	/// <summary>
	/// A null page is ignored and the previous layout stays unchanged.
	/// </summary>
	public void SetPage(Page pPage, int pBoxSize, bool pDisplayLabel, int pRotation)
	{
		if (pPage == null)
			return;
		
		m_oPage = pPage;
		m_oLabel = m_oPage.PageLabel(true);
		SetBoxSize(pBoxSize, pDisplayLabel, pRotation);
	}
	
	public void SetBoxSize(int pBoxSize, bool pDisplayLabel, int pRotation)
	{
		m_iRotation = pRotation;

		Size szSize;
		//If we need to display the label, set it, otherwise make it's height 0
		if (pDisplayLabel)
		{
			m_bIsEllipsed = false;
			szSize = Size.Empty;
				
			if (string.IsNullOrEmpty(m_oLabel))
			{
				// XOR clears WordEllipsis so the measurement reports the label's full width. An
				// empty label is measured as "8888".
				szSize = TextRenderer.MeasureText("8888", m_oFont, new Size(pBoxSize, Int32.MaxValue), LABEL_FORMAT ^ TextFormatFlags.WordEllipsis);
			}
			else
			{
				szSize = TextRenderer.MeasureText(m_oLabel, m_oFont, new Size(pBoxSize, Int32.MaxValue), LABEL_FORMAT ^ TextFormatFlags.WordEllipsis);
			}
			// For example, in a 100-pixel box a label measuring 130 is clamped to 100 and marked
			// ellipsed, while one measuring 20 against a stored width of 30 is widened to 30.
			if (szSize.Width > pBoxSize)
			{
				m_bIsEllipsed = true;
				m_oLabelRect.Width = pBoxSize;
			}
			else if (szSize.Width < g_szEmptyNumber.Width)
			{
				m_oLabelRect.Width = g_szEmptyNumber.Width;
			}
			else
			{
				m_oLabelRect.Width = szSize.Width;
			}
			
			m_oLabelRect.Height = szSize.Height;
		}
		else
		{
			m_oLabelRect.Height = 0;
			m_oLabelRect.Width = 0;
		}
		
		// Height is the box, the label and a 2-pixel gap. For example, a box of 100 with a label
		// of 13 gives 100x115, puts the label's top at 102 and leaves a page area 100 high.
		m_oItemSize = new Size(pBoxSize, pBoxSize + m_oLabelRect.Height + 2);
		
		int height = m_oItemSize.Height - (m_oLabelRect.Height);
		m_oLabelRect.Location = new Point((m_oItemSize.Width - m_oLabelRect.Width) / 2,
		                                  height);
		
		height -= 2;
		
		float w = 0;
		float h = 0;
		// For rotations that are not a multiple of 180, the page's width and height swap before
		// fitting.
		if (m_iRotation % 180 == 0)
		{
			w = m_oPage.Width;
			h = m_oPage.Height;
		}
		else
		{
			w = m_oPage.Height;
			h = m_oPage.Width;	
		}
		
		float xscale = m_oItemSize.Width / w;
		float yscale = height / h;
		
		// The smaller scale fits the page both ways. For example, a 612x792 page in a 100x100 area
		// gives 0.163 and 0.126, so 0.126 is used, making a 77x100 page rectangle at x 11.
		m_fRelativeScale = (xscale > yscale) ? yscale : xscale;
		
		float pw = (float)(w) * m_fRelativeScale;
		float ph = (float)(h) * m_fRelativeScale;
							
		// Centered horizontally and bottom-aligned against the label gap.
		m_oBoundingBox = new Rectangle((int)((m_oItemSize.Width - pw) / 2),
		                               (int)(height - ph),
		                               (int)pw,
		                               (int)ph);

		m_iBoxSize = pBoxSize;
	}
	
	#region ActivePage
	
	public bool ActivatePage
	{
		get { return m_bActivePage; }
		// Activating or deactivating also sets or clears the selection.
		set { m_bActivePage = value; m_bSelectedPage = value; }
	}
	
	#endregion
	
	#region SelectedPage
	public bool SelectedPage
	{
		get { return m_bSelectedPage; }
		set { m_bSelectedPage = value; }
	}
	#endregion
	
	#region PageScale
	/// <summary>
	/// Fits the unrotated page to the square box alone, with no label space or rotation, so it can
	/// differ from the drawing scale.
	/// </summary>
	public float Scale
	{
		get
		{
			float xscale = (float)m_iBoxSize / (float)m_oPage.Width;
			float yscale = (float)m_iBoxSize / (float)m_oPage.Height;
			
			if (xscale < yscale)
			{
				return xscale;
			}
			else
			{
				return yscale;
			}

		}
	}
	#endregion
	
	#region pageBoundingBox
	internal Rectangle m_oPageBoundingBox
	{
		get
		{
			return m_oBoundingBox;
		}
	}
	#endregion
	
	#endregion
	
	public object Clone()
	{
		return new ThumbnailItem2(this);
	}
	
	/// <summary>
	/// Paints in order the label, the selection halo, the page, the flag marker and the border.
	/// Returns false only when a cached image exists but fails to draw.
	/// </summary>
	public bool Draw(APDFGraphics g2)
	{
		Rectangle r = m_oBoundingBox;
		Rectangle rLabel = m_oLabelRect;
		
		//shift r and lr by the location
		r.Location = new Point(r.Location.X + m_oLocation.X,
		                       r.Location.Y + m_oLocation.Y);
		rLabel.Location = new Point(rLabel.Location.X + m_oLocation.X,
		                            rLabel.Location.Y + m_oLocation.Y);
		
		//create a rounded rectangle for the entire thingy			
		GraphicsPath grr = GraphicUtil.BuildRoundedRectangle(r, 5);
		
		//Draw the label
		if (rLabel.Height > 0)
			TextRenderer.DrawText(g2.RawGraphics,
														m_oLabel,
														m_oFont,
														rLabel,
														ColorUtil.BB_COLOR_TABLE.ForeColor,
														ColorUtil.BB_COLOR_TABLE.ControlDarkDark,
														LABEL_FORMAT);

		//Draw the selected box
		if (SelectedPage)
		{
			// The halo extends 3 pixels past the page on each side and is painted first, so the
			// page covers its middle.
			Rectangle rSelect = new Rectangle(r.Left - 3, r.Top - 3, r.Width + 6, r.Height + 6);
			LinearGradientBrush vdgrad = new LinearGradientBrush(new Point(rSelect.X, rSelect.Y), new Point(rSelect.X, rSelect.Y + rSelect.Height), ColorUtil.BB_SELECT_MID, ColorUtil.BB_SELECT_END);
			GraphicsPath g = GraphicUtil.BuildRoundedRectangle(rSelect, 5);
			g2.FillPath(vdgrad, g);
			
			vdgrad.Dispose();
			g.Dispose();
			
		}
		
		//Set the clipping region
		g2.Clip = new Region(grr);

		//Render the page
		if (m_oPage.HasCachedImage(PageCachedImageType.CachedImage_Content))
		{
			if (!m_oPage.DrawCachedImage(g2, r.Location, m_fRelativeScale,
																	 Redline.BaseScaleX, true,
																	 PageCachedImageType.CachedImage_Content))
			{
				grr.Dispose();
				return false;
			}
		}
		else
		{
			// With no cached image, the page area is filled as a placeholder.
			g2.FillPath(Brushes.AliceBlue, grr);
		}
		// The clip is removed here so the flag marker and the border are not clipped to the page
		// shape.
		g2.ResetClip();
		
		//Render the Page flag if needed
		BSIFlags flags = m_oPage.Doc.DocCatalog.Flags;
		if (flags != null)
			foreach (BSIFlagItem f in flags)
		{
			if (f.TargetPage == m_oPage)
			{
				// The marker is a band 17 pixels long and 10 high at the page's top right, pointed
				// at its left end, filled in the flag's color at half alpha. Only the first flag
				// that targets this page is drawn.
				GraphicsPath g = new GraphicsPath();
				//start with based point
				g.AddLine(r.Right - 1, r.Top + 6, r.Right - 18, r.Top + 6);
				//top diag
				g.AddLine(r.Right - 18, r.Top + 6,
									r.Right - 18 - 5, r.Top + 6 + 5);
				//bottom diag
				g.AddLine(r.Right - 18 - 5, r.Top + 6 + 5,
									r.Right - 18, r.Top + 6 + 10);
				//bottom line
				g.AddLine(r.Right - 18, r.Top + 6 + 10,
									r.Right - 1, r.Top + 6 + 10);
				
				g.CloseFigure();
				
				SolidBrush sb = new SolidBrush(Color.FromArgb(128, f.Color));
				g2.FillPath(sb, g);
				sb.Dispose();
				g.Dispose();
				
				break;
			}
		}
		
		if (m_bActivePage)
		{
			g2.DrawPath(Pens.Blue, grr);
		}
		else
		{
			g2.DrawPath(Pens.DarkGray, grr);
		}
		
		grr.Dispose();
		
		return true;
	}
	
	#region DrawViewRect
	/// <summary>
	/// Only the active page draws. Here nrs is scaled from page units into the thumbnail. Both
	/// rectangles go into one path, so the alternate fill shades the area between them, and the
	/// view gets a red outline. Returns the view rectangle in control coordinates, or an empty
	/// rectangle when the page is not active.
	/// </summary>
	internal Rectangle DrawSelectedViewRect(APDFGraphics g, RectangleF nrs)
	{
		if (ActivatePage)
		{
			Rectangle pagebox = m_oBoundingBox;
			pagebox.Location = new Point(pagebox.Location.X + m_oLocation.X,
																	 pagebox.Location.Y + m_oLocation.Y);
			
			Rectangle b1 = pagebox;
			Rectangle b2 = Rectangle.Round(new RectangleF(nrs.X * m_fRelativeScale + b1.X,
																										nrs.Y * m_fRelativeScale + b1.Y,
																										nrs.Width * m_fRelativeScale,
																										nrs.Height * m_fRelativeScale));
			
			if (b2 != b1)
			{
				GraphicsPath path = new GraphicsPath();
				path.AddRectangle(b1);
				path.AddRectangle(b2);
				g.FillPath(GraphicUtil.SELECT_BRUSH_LIGHT, path);
				path.Dispose();
				g.DrawRectangle(Pens.Red, b2);
			}
			return b2;
		}
		else
		{
			return Rectangle.Empty;
		}
	}
	#endregion
	
	/// <summary>
	/// Only a Ctrl-click toggles the selection; a plain click leaves it unchanged here.
	/// </summary>
	internal void SelectClick(bool pCtrlPressed)
	{
		if (pCtrlPressed)
		{
			m_bSelectedPage = !m_bSelectedPage;
		}
	}
	
	/// <summary>
	/// The point is not used. Returns the full label when it was shortened, otherwise null.
	/// </summary>
	internal string HasEllipsed(Point pPoint)
	{
		if (m_bIsEllipsed)
		{
			return m_oLabel;
		}
		else
		{
			return null;
		}
	}
}
}
