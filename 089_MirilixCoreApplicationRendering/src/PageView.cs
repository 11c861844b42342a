/*
 * Maps points and rectangles between a page's PDF coordinates and its place on screen, for a given
 * rotation and zoom. The constructor fixes the page, rotation, scale and screen bounds once, and
 * the bounds use the rotated width and height, so a quarter turn swaps them. PDFToScreen and
 * ScreenToPDF apply opposite formulas for each rotation, with the page's ConvertFromPDF or
 * ConvertToPDF applied at the PDF end. The rectangle overloads convert two opposite corners and
 * rebuild an axis-aligned rectangle from them.
 */
namespace Mirilix.Core.Application.Rendering
{
	using Mirilix.Core.Graphics;
	using DradeZa;
	using Mirilix.Types.Core.Interfaces;

	public class PageView : IPDFToScreen
	{
		public Page Page { get; }

		public BBRectangleF BoundsInScreen { get; }

		public int Rotation { get; }

		public float RotatedPageWidth
		{
			get
			{
				// A rotation of 90 or 270 leaves remainder 90 here and swaps width and height; 0
				// and 180 do not.
				if (this.Rotation % 180 == 90)
				{
					return this.Page.Height;
				}

				return this.Page.Width;
			}
		}

		public float RotatedPageHeight
		{
			get
			{
				if (this.Rotation % 180 == 90)
				{
					return this.Page.Width;
				}

				return this.Page.Height;
			}
		}

		public float CurrentScale { get; }

		public bool IsActivePage { get; }

		public PageView(Page page, BBPointF screenOffset, float scale, int contextRotation, bool isActive)
		{
			this.Page = page;
			this.Rotation = contextRotation;
			// Example: a 612x792 page at Rotation 90 and scale 2 gets bounds 1584 wide and 1224
			// high, placed at screenOffset.
			this.BoundsInScreen = new BBRectangleF(screenOffset.X, screenOffset.Y, this.RotatedPageWidth * scale, this.RotatedPageHeight * scale);
			this.CurrentScale = scale;
			this.IsActivePage = isActive;
		}

		public BBPointF PDFToScreen(BBPointF pdfPoint)
		{
			float screenX, screenY;

			var adjustedPDFPoint = this.Page.ConvertFromPDF(pdfPoint.X, pdfPoint.Y);
			// Any remainder other than 90, 180 or 270, including 0 and negative values, takes the
			// default mapping.
			switch (Rotation % 360)
			{
				case 90:
					screenX = (adjustedPDFPoint.Y * CurrentScale) + BoundsInScreen.X;
					screenY = (adjustedPDFPoint.X * CurrentScale) + BoundsInScreen.Y;
					break;
				case 180:
					screenX = (-(adjustedPDFPoint.X - Page.Width) * CurrentScale) + BoundsInScreen.X;
					screenY = (adjustedPDFPoint.Y * CurrentScale) + BoundsInScreen.Y;
					break;
				case 270:
					screenX = (-adjustedPDFPoint.Y + Page.Height) * CurrentScale + BoundsInScreen.X;
					screenY = (-adjustedPDFPoint.X + Page.Width) * CurrentScale + BoundsInScreen.Y;
					break;
				default:
					screenX = (adjustedPDFPoint.X * CurrentScale) + BoundsInScreen.X;
					// Y is flipped against Page.Height: with scale 1 and a height of 792, page Y 0
					// lands at BoundsInScreen.Y + 792.
					screenY = (-adjustedPDFPoint.Y + Page.Height) * CurrentScale + BoundsInScreen.Y;
					break;
			}

			return new BBPointF(screenX, screenY);
		}

		public BBPointF ScreenToPDF(BBPointF point)
		{
			float pdfX, pdfY;
			// Each case solves the matching PDFToScreen case for the page coordinates, so the two
			// switches must change together.
			switch (Rotation % 360)
			{
				case 90:
					pdfY = (point.X - BoundsInScreen.X) / CurrentScale;
					pdfX = (point.Y - BoundsInScreen.Y) / CurrentScale;
					break;
				case 180:
					pdfX = Page.Width - (point.X - BoundsInScreen.X) / CurrentScale;
					pdfY = (point.Y - BoundsInScreen.Y) / CurrentScale;
					break;
				case 270:
					pdfY = Page.Height - (point.X - BoundsInScreen.X) / CurrentScale;
					pdfX = Page.Width - (point.Y - BoundsInScreen.Y) / CurrentScale;
					break;
				default:
					pdfX = (point.X - BoundsInScreen.X) / CurrentScale;
					pdfY = Page.Height - (point.Y - BoundsInScreen.Y) / CurrentScale;
					break;
			}

			var page = this.Page;
			return page.ConvertToPDF(pdfX, pdfY);
		}

		public BBRectangleF PDFToScreen(BBRectangleF pdfRect)
		{
			var p1 = this.PDFToScreen(pdfRect.Location);
			var p2 = this.PDFToScreen(new BBPointF(pdfRect.Right, pdfRect.Bottom));
			return NormalizeRect(p1, p2);
		}

		public BBRectangleF ScreenToPDF(BBRectangle screenRect)
		{
			var p1 = this.ScreenToPDF((BBPointF) screenRect.Location);
			var p2 = this.ScreenToPDF(new BBPointF(screenRect.Right, screenRect.Bottom));
			return NormalizeRect(p1, p2);
		}

		public BBRectangleF ScreenToPDF(BBRectangleF screenRect)
		{
			var p1 = this.ScreenToPDF(screenRect.Location);
			var p2 = this.ScreenToPDF(new BBPointF(screenRect.Right, screenRect.Bottom));
			return NormalizeRect(p1, p2);
		}

		/// <summary>
		/// Rotation and the Y flip can swap which corner comes out top-left, so Min and Abs give
		/// the true corner and a non-negative size.
		/// </summary>
		private static BBRectangleF NormalizeRect(BBPointF p1, BBPointF p2)
		{
			var x = System.Math.Min(p1.X, p2.X);
			var y = System.Math.Min(p1.Y, p2.Y);
			var w = System.Math.Abs(p1.X - p2.X);
			var h = System.Math.Abs(p1.Y - p2.Y);

			return new BBRectangleF(x,y,w,h);
		}
	}
}
