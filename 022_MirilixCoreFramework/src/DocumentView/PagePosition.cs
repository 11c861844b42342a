using System;
using System.Text;
using DradeZa;
using Mirilix.Core.Graphics;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;
using DradeZa.Actions;

namespace Mirilix.Core.Framework.DocumentView
{
	using PDF = DradeZa;
	using PageLayoutEnum = Mirilix.Types.Core.Enums.PageLayoutEnum;

	/// <summary>
	/// A saved view of one document context, serialised by ToString and rebuilt by the string
	/// constructor in the same field order.
	/// </summary>
	public class PagePosition
	{
		private IDocumentContextCore m_oContext;
		private int m_iPageIndex;
		private BBPointF m_oPageOffset;
		private float m_fPagescale;
		private int m_iPageRotation;
		private ZoomFitEnu m_ePageScaleType;
		private PageLayoutEnum m_ePageLayoutType;
		private float m_fDisplayWidth;
		private float m_fDisplayHeight;
		private float m_fBaseScale;

		public PagePosition(IDocumentContextCore pDocumentContext)
			: this(pDocumentContext, pDocumentContext.ActivePageIndex)
		{
		}

		public PagePosition(IDocumentContextCore pDocumentContext, string pFromString)
			: this(pDocumentContext, -1)
		{
			// -1 marks the window size as unknown unless fields 7 and 8 parse; it is written back
			// out as -1.
			m_fDisplayWidth = -1;
			m_fDisplayHeight = -1;
			m_fBaseScale = AFramework.BaseScaleX;

			bool lbSuccess = false;
			//	Convert a pipe-delimited string into a new PagePosition object
			string[] saPieces = pFromString.Split(new Char[] { '|' });
			// Only 7, 9 or 10 fields are accepted; any other count leaves every value taken from
			// the context, or the null-context defaults.
			if (saPieces.Length == 7 || saPieces.Length == 9 || saPieces.Length == 10)
			{
				// Only the page index decides success; later fields that fail to parse keep
				// whatever the context constructor set.
				lbSuccess = int.TryParse(saPieces[0], out m_iPageIndex);

				float lfPointX = 0, lfPointY = 0;
				if (float.TryParse(saPieces[1], System.Globalization.NumberStyles.Float, PDFUtil.NFI, out lfPointX) &&
                        float.TryParse(saPieces[2], System.Globalization.NumberStyles.Float, PDFUtil.NFI, out lfPointY))
				{
					m_oPageOffset = new BBPointF(lfPointX, lfPointY);
				}
				float.TryParse(saPieces[3], System.Globalization.NumberStyles.Float, PDFUtil.NFI, out m_fPagescale);
				int.TryParse(saPieces[4], out m_iPageRotation);
				int lvalEnum;
				if (int.TryParse(saPieces[5], out lvalEnum))
				{
					m_ePageScaleType = (ZoomFitEnu)lvalEnum;
				}
				if (int.TryParse(saPieces[6], out lvalEnum))
				{
					// Undefined layout numbers fall back to Continuous, while an undefined zoom
					// type is cast through unchecked.
					if (Enum.IsDefined(typeof(PageLayoutEnum), lvalEnum))
						m_ePageLayoutType = (PageLayoutEnum)lvalEnum;
					else
						m_ePageLayoutType = PageLayoutEnum.OneColumn;
				}

				if (saPieces.Length == 9 || saPieces.Length == 10)
				{
						//	This data is not required
					if (float.TryParse(saPieces[7], System.Globalization.NumberStyles.Float, PDFUtil.NFI, out lfPointX) &&
                        float.TryParse(saPieces[8], System.Globalization.NumberStyles.Float, PDFUtil.NFI, out lfPointY))
					{
						m_fDisplayWidth = lfPointX;
						m_fDisplayHeight = lfPointY;
					}
				}
				if (saPieces.Length == 10)
				{
					if (float.TryParse(saPieces[9], System.Globalization.NumberStyles.Float, PDFUtil.NFI, out lfPointX))
					{
						m_fBaseScale = lfPointX;
						if (!BBMath.Equals(m_fBaseScale, AFramework.BaseScaleX))
						{
							// A token saved under a different base scale has its zoom rescaled to
							// the current one, e.g. saved 0.5 at base 2 with current base 1 gives
							// 1.0.
							m_fPagescale *= m_fBaseScale / AFramework.BaseScaleX;
						}
					}
				}
			}
			// A bad page index falls back to the active page, which needs a context; a null
			// context leaves whatever int.TryParse wrote, which is 0.
			if (!lbSuccess && pDocumentContext != null)
			{
				m_iPageIndex = pDocumentContext.ActivePageIndex;
			}
		}

		/// <summary>
		/// With a null context the view falls back to fit page at scale 1, continuous layout and a
		/// 1024 by 768 window.
		/// </summary>
		public PagePosition(IDocumentContextCore pDocumentContext, int pPageIndex)
		{
			m_oContext = pDocumentContext;
			m_iPageIndex = pPageIndex;
			if (m_oContext != null)
			{
				m_oPageOffset = m_oContext.ScreenOffset;
				m_fPagescale = m_oContext.Scale;
				m_iPageRotation = m_oContext.Rotation;
				m_ePageScaleType = m_oContext.ScaleType;
				m_ePageLayoutType = m_oContext.PageLayout;
				if (m_oContext.DocumentCanvas != null)
				{
					BBSize lpSize = m_oContext.DocumentCanvas.Size;
					m_fDisplayWidth = lpSize.Width;
					m_fDisplayHeight = lpSize.Height;
				}
				m_fBaseScale = AFramework.BaseScaleX;
			}
			else
			{
				m_oPageOffset = BBPointF.Empty;
				m_fPagescale = 1f;
				m_iPageRotation = 0;
				m_ePageScaleType = ZoomFitEnu.Page;
				m_ePageLayoutType = PageLayoutEnum.OneColumn;
				m_fDisplayWidth = 1024;
				m_fDisplayHeight = 768;
				m_fBaseScale = AFramework.BaseScaleX;
			}
		}

		public int PageIndex
		{
			get { return m_iPageIndex; }
		}
		public BBPointF PageOffset
		{
			get { return m_oPageOffset; }
		}
		public float Pagescale
		{
			get { return m_fPagescale; }
		}
		public int PageRotation
		{
			get { return m_iPageRotation; }
		}
		public ZoomFitEnu PageScaleType
		{
			get { return m_ePageScaleType; }
		}
		public PageLayoutEnum PageLayoutType
		{
			get { return m_ePageLayoutType; }
		}
		public float DisplayWidth
		{
			get { return m_fDisplayWidth; }
		}
		public float DisplayHeight
		{
			get { return m_fDisplayHeight; }
		}

		public IDocumentContextCore DocumentContext
		{
			get { return m_oContext; }
		}

		/// <summary>
		/// True when only pan or zoom differs from the live view, so a light redraw is enough;
		/// throws when built without a context.
		/// </summary>
		public bool CanLightRefresh
		{
			get
			{
				if (m_oContext.ActivePageIndex != m_iPageIndex)
					return false;
				if (m_oContext.Rotation != m_iPageRotation)
					return false;
				if (m_oContext.ScaleType != m_ePageScaleType)
					return false;
				if (m_oContext.PageLayout != m_ePageLayoutType)
					return false;
					//	If any of those properties don't match, we are doing more than just panning the document.
				return true;
			}
		}

		public AAction CreateAction(Document pSourceDoc, PDF.Document pEmbeddedDocument, PDF.Page pDestinationPage)
		{
			AAction loAction = null;
			if (pDestinationPage != null)
			{
				// The screen offset is the page's shift on screen, so its negation is the screen
				// point at the top left of the view.
				BBPointF lpPDFOffset = new BBPointF(-m_oPageOffset.X, -m_oPageOffset.Y);

				BBPointF lpOffset = ScreenToPDF(lpPDFOffset, pDestinationPage, BBPointF.Empty, m_fPagescale, AFramework.BaseScaleX, AFramework.BaseScaleY, m_iPageRotation);
				ZoomFitEnu letype = m_ePageScaleType;
				switch (letype)
				{
					case ZoomFitEnu.Custom:	//	FitWindow
						// The bottom right screen corner is converted too, and the rectangle uses
						// min and abs because rotation can swap or flip the axes.
						BBPointF lpCorner = ScreenToPDF(new BBPointF(lpPDFOffset.X + m_fDisplayWidth, lpPDFOffset.Y + m_fDisplayHeight), pDestinationPage, BBPointF.Empty, m_fPagescale, AFramework.BaseScaleX, AFramework.BaseScaleY, m_iPageRotation);
						float lfX = Math.Min(lpOffset.X, lpCorner.X);
						float lfY = Math.Min(lpOffset.Y, lpCorner.Y);
						float lfWidth = Math.Abs(lpOffset.X - lpCorner.X);
						float lfHeight = Math.Abs(lpOffset.Y - lpCorner.Y);
						BBRectangleF lpFitRect = new BBRectangleF(lfX, lfY, lfWidth, lfHeight);
						if (pEmbeddedDocument != null)
						{
							ActionGoToE action = (ActionGoToE)AAction.CreateAction(pSourceDoc, AAction.ActionTypeEnu.GotoE);
							action.EditFitR(pSourceDoc, pEmbeddedDocument, pDestinationPage, lpFitRect, false);
							loAction = action;
						}
						else
						{
							ActionGoTo action = (ActionGoTo)AAction.CreateAction(pSourceDoc, AAction.ActionTypeEnu.Goto);
							action.EditFitR(pDestinationPage, lpFitRect);
							loAction = action;
						}
						break;
					case ZoomFitEnu.Page: //	XYZ 100 at this scale
						if (pEmbeddedDocument != null)
						{
							ActionGoToE action = (ActionGoToE)AAction.CreateAction(pSourceDoc, AAction.ActionTypeEnu.GotoE);
							action.EditXYZ(pSourceDoc, pEmbeddedDocument, pDestinationPage, lpOffset, 1.0f, false);
							loAction = action;
						}
						else
						{
							ActionGoTo action = (ActionGoTo)AAction.CreateAction(pSourceDoc, AAction.ActionTypeEnu.Goto);
							action.EditXYZ(pDestinationPage, lpOffset, 1.0f);
							loAction = action;
						}
						break;
					case ZoomFitEnu.Width:	//	FitH
						if (pEmbeddedDocument != null)
						{
							ActionGoToE action = (ActionGoToE)AAction.CreateAction(pSourceDoc, AAction.ActionTypeEnu.GotoE);
							// At 90 or 270 degrees the PDF x axis runs vertically on screen, so
							// FitH takes the x value.
							switch (pDestinationPage.Rotate % 360)
							{
								case 90:
								case 270:
									action.EditFitH(pSourceDoc, pEmbeddedDocument, pDestinationPage, lpOffset.X, false);
									break;
								default:
									action.EditFitH(pSourceDoc, pEmbeddedDocument, pDestinationPage, lpOffset.Y, false);
									break;
							}
							loAction = action;
						}
						else
						{
							ActionGoTo action = (ActionGoTo)AAction.CreateAction(pSourceDoc, AAction.ActionTypeEnu.Goto);
							switch (pDestinationPage.Rotate % 360)
							{
								case 90:
								case 270:
									action.EditFitH(pDestinationPage, lpOffset.X);
									break;
								default:
									action.EditFitH(pDestinationPage, lpOffset.Y);
									break;
							}
							loAction = action;
						}
						break;
					case ZoomFitEnu.Actual:
					default:
						if (pEmbeddedDocument != null)
						{
							ActionGoToE action = (ActionGoToE)AAction.CreateAction(pSourceDoc, AAction.ActionTypeEnu.GotoE);
							action.EditFit(pSourceDoc, pEmbeddedDocument, pDestinationPage, false);
							loAction = action;
						}
						else
						{
							ActionGoTo action = (ActionGoTo)AAction.CreateAction(pSourceDoc, AAction.ActionTypeEnu.Goto);
							action.EditFit(pDestinationPage);
							loAction = action;
						}
						break;
				}
			}
			return loAction;
		}

		/// <summary>
		/// Compares against a live document context rather than another PagePosition, so
		/// a.Equals(b) and b.Equals(a) can differ; any other type gives false.
		/// </summary>
		public override bool Equals(object obj)
		{
			IDocumentContextCore lpOther = obj as IDocumentContextCore;
			if (lpOther != null)
			{
				if (m_oContext.Document != lpOther.Document || m_iPageIndex != lpOther.ActivePageIndex || m_ePageScaleType != lpOther.ScaleType
					|| m_ePageLayoutType != lpOther.PageLayout || m_iPageRotation != lpOther.Rotation)
				{
					return false;
				}
				switch (m_ePageScaleType)
				{
					case ZoomFitEnu.Actual:
						if (m_oPageOffset == lpOther.ScreenOffset && m_fPagescale == lpOther.Scale)
						{
							return true;
						}
						else
						{
							return false;
						}
					case ZoomFitEnu.Width:
						// With a changed scale, the saved top offset is scaled by the ratio of
						// scales before comparing, e.g. offset 100 at 0.5 becomes 200 at 1.0.
						if (!BBMath.Equals(m_fPagescale, m_oContext.Scale))
						{
							return BBMath.Equals(m_oContext.ScreenOffset.Y, m_oPageOffset.Y * m_oContext.Scale / m_fPagescale);
						}
						else
						{
							return m_oPageOffset == lpOther.ScreenOffset;
						}
					case ZoomFitEnu.Height:
						return m_oPageOffset == lpOther.ScreenOffset;
					case ZoomFitEnu.Page:
						// Matches only when the saved scale is exactly 1, as CreateAction writes
						// FitPage links with zoom 1.
						return m_oPageOffset == lpOther.ScreenOffset && m_fPagescale == lpOther.Scale && m_fPagescale == 1f;
					case ZoomFitEnu.Custom:
						BBSize lpSize = m_oContext.DocumentCanvas.Size;
						if (lpSize.Width == m_fDisplayWidth && lpSize.Height == m_fDisplayHeight)
						{
							return m_oPageOffset == lpOther.ScreenOffset;
						}
						else
						{
							BBPointF lpPoint = BBPointF.Empty;
							// When the canvas size differs, the offset is divided by the larger
							// size ratio and compared within a tolerance of 1.
							float lfScaleType1 = m_fDisplayWidth / lpSize.Width;
							float lfScaleType2 = m_fDisplayHeight / lpSize.Height;
							if (lfScaleType1 > lfScaleType2)
							{
								lpPoint = new BBPointF(m_oPageOffset.X / lfScaleType1, m_oPageOffset.Y / lfScaleType1);
							}
							else
							{
								lpPoint = new BBPointF(m_oPageOffset.X / lfScaleType2, m_oPageOffset.Y / lfScaleType2);
							}
							return PDFUtil.ComparePoint(lpPoint, lpOther.ScreenOffset, 1f);
						}
				}
				//	If scale type is invalid, or we don't recognize it, this is an error state.
			}
			return false;	// compare to a null object can only return false
		}

		/// <summary>
		/// Built from ToString so equal tokens give equal hashes; this does not line up with
		/// Equals, which compares against a context.
		/// </summary>
		public override int GetHashCode()
		{
			return ToString().GetHashCode();
		}

		/// <summary>
		/// Convert to a pipe delimited string
		/// </summary>
		public override string ToString()
		{
			//	Format is pipe delimited, sequential order:
			//		Current page index, 0-based
			//		Left ScreenOffset, with 2 decimal point plus a period for the character separator
			//		Top ScreenOffset, with 2 decimal point plus a period for the character separator
			//		Zoom scale, to a maximum precision of 6 decimal points using a period ('.') as the character separator
			//		Rotation in degrees of rotation,  Range 0-360. Rotation should only be in 90 degree increments.
			//		Zoom type enum, 0 = actual size at scale value, 1 = fit width, 2 = fit height, 3 = fit page, 4 = fit to window(opera)
			//		PageLayout enum, 0 = single page, 1 = continuous, 2= two page, 3 = continuous two page, 4 = BookTruc
			//		Optional: Window width, can be lower for non-maximized window, 0 or null if unkown (shared doc-specific)
			//		Optional: Window height
			//		Optional: Document BaseScale at time of view token creation
			StringBuilder lsSB = new StringBuilder();
			// Always writes all ten fields, so tokens written here are always read through the
			// ten-field path.
			lsSB.Append(m_iPageIndex);
			lsSB.Append('|');
			lsSB.Append(m_oPageOffset.X.ToString(PDFUtil.NFI));
			lsSB.Append('|');
			lsSB.Append(m_oPageOffset.Y.ToString(PDFUtil.NFI));
			lsSB.Append('|');
			lsSB.Append(m_fPagescale.ToString(PDFUtil.NFI));
			lsSB.Append('|');
			lsSB.Append(m_iPageRotation);
			lsSB.Append('|');
			lsSB.Append((int)m_ePageScaleType);
			lsSB.Append('|');
			lsSB.Append((int)m_ePageLayoutType);
			lsSB.Append('|');
			lsSB.Append(m_fDisplayWidth.ToString(PDFUtil.NFI));
			lsSB.Append('|');
			lsSB.Append(m_fDisplayHeight.ToString(PDFUtil.NFI));
			lsSB.Append('|');
			lsSB.Append(m_fBaseScale.ToString(PDFUtil.NFI));
			return lsSB.ToString();
		}

		/// <summary>
		/// This method will try to locate the page index portion of the PagePosition string.
		/// The string is expected to be a pipe-delimited sequence.
		/// </summary>
		public static int GetPageIndex(string pPagePosition)
		{
			// Returns -1 when there is no pipe, the pipe is first, or the leading text is not an
			// integer.
			int lix = pPagePosition.IndexOf('|');
			int lvi;
			if (lix > 0 && int.TryParse(pPagePosition.Substring(0, lix), out lvi))
			{
				return lvi;
			}
			return -1;
		}

		/// <summary>
		/// Uses the given scale instead of the live view scale, so a saved view maps correctly
		/// after the user zooms.
		/// </summary>
		static BBPointF ScreenToPDF(BBPointF pScreenPoint, PDF.Page pPage, BBPointF pOffset, float pScale, float pBaseScaleX, float pBaseScaleY, int pRotation)
		{
			//Refer to DocumentManager::ScreenToPDF(BBPointF pScreenPoint, Page pPage) which is necessary to re-implement here because our value for the scale may not match the current document view scale.
			float lfX, lfY;
			// Negative rotations fall to the default case, since % keeps the sign.
			switch (pRotation % 360)
			{
				case 0:
					lfX = (pScreenPoint.X - pOffset.X) / (pScale * pBaseScaleX);
					lfY = pPage.Height - ((pScreenPoint.Y - pOffset.Y) / (pScale * pBaseScaleY));
					break;
				case 90:
					lfY = (pScreenPoint.X - pOffset.X) / (pScale * pBaseScaleX);
					lfX = (pScreenPoint.Y - pOffset.Y) / (pScale * pBaseScaleY);
					break;
				case 180:
					lfX = pPage.Width - ((pScreenPoint.X - pOffset.X) / (pScale * pBaseScaleX));
					lfY = (pScreenPoint.Y - pOffset.Y) / (pScale * pBaseScaleY);
					break;
				case 270:
					lfY = pPage.Height - ((pScreenPoint.X - pOffset.X) / (pScale * pBaseScaleX));
					lfX = pPage.Width - ((pScreenPoint.Y - pOffset.Y) / (pScale * pBaseScaleY));
					break;
				default:
						//	The difference between rotations like 45 and 0 (the default case for this switch statement)
						//	is pretty negligbile, the pan and zoom just won't compensate for this seemingly tiny change
					lfX = (pScreenPoint.X - pOffset.X) / (pScale * pBaseScaleX);
					lfY = pPage.Height - ((pScreenPoint.Y - pOffset.Y) / (pScale * pBaseScaleY));
					break;
			}

			//Convert the points to PDF points
			BBPointF lpPDFPt = pPage.ConvertToPDF(lfX, lfY);
			return lpPDFPt;
		}
	}
}
