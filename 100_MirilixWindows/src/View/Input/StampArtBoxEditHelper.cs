/*
 * Lets the user resize a stamp page's art box by dragging corner handles on the document canvas,
 * and draws those handles with a live size label. One shared instance holds the drag state. A
 * mouse-down hit test records which corner was grabbed and how far the cursor sits from it. During
 * the drag, the two-argument end method updates a preview rectangle and repaints. The one-argument
 * end method writes the rectangle to the page in a transaction and clears the state. The draw
 * method uses the same preview rectangle while a drag is active, and each hit-test and end method
 * returns false while an annotation is being added.
 */
using Mirilix.Core.Graphics;
using Mirilix.Framework;
using Mirilix.Framework.View;
using Mirilix.Framework.View.Input;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using Mirilix.Windows.PDF;
using Mirilix.Windows.PDF.PDFGraphicsWin;
using Mirilix.Windows.PDF.PDFGraphicsWin.GDI;
using Mirilix.Windows.View.Input.Add;
using Mirilix.Windows.Properties;
using System;
using System.Text;
using System.Windows.Forms;

namespace Mirilix.Windows.View.Input
{
	using Redline = Mirilix.Framework.Redline;

	internal class StampArtBoxEditHelper
	{
		/// <summary>
		/// Created on first access to Instance and reused afterwards.
		/// </summary>
		private static StampArtBoxEditHelper instance;

		/// <summary>
		/// Position of the grabbed corner in the array from GraphicUtil.RectangleFToPointFArray, or
		/// -1 when no resize is in progress; the end and draw methods test it against zero.
		/// </summary>
		private int resizeCornerIndex;

		/// <summary>
		/// Preview art box in PDF units, drawn instead of the page's art box while the corner index
		/// is non-negative.
		/// </summary>
		private BBRectangleF resizeRect;

		/// <summary>
		/// Screen-pixel offset from the real art box corner to the mouse-down point, subtracted
		/// from later mouse positions so the corner does not jump to the cursor, since handles sit
		/// outside the box.
		/// </summary>
		private BBPointF dragOffset;

		public static StampArtBoxEditHelper Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new StampArtBoxEditHelper();
				}
				return instance;
			}
		}

		private StampArtBoxEditHelper()
		{
			resizeCornerIndex = -1;
			resizeRect = BBRectangleF.Empty;
			dragOffset = BBPointF.Empty;
		}

		/// <summary>
		/// Handles sit at the corners of the art box inflated on screen by twice the display
		/// radius. The inflated box is taken back to PDF space so both point arrays come from the
		/// same conversion and one index addresses both a handle and its real corner.
		/// </summary>
		internal bool DoArtBoxResizeCorner(DocumentCanvas canvas, MouseEventArgs e)
		{
			if (Redline.Core.InputManager.CurrentInteraction is IAddAnnotation)
			{
				return false;
			}
			Page activePage = canvas.DocumentContext.ActivePage;
			BBRectangleF bBRectangleF = activePage.ArtBox;
			BBRectangleF bBRectangleF2 = canvas.PDFToScreen(bBRectangleF);
			bBRectangleF2.Inflate((float)(ControlPoint.CONTROL_POINT_DISPLAY_RADIUS * 2), (float)(ControlPoint.CONTROL_POINT_DISPLAY_RADIUS * 2));
			BBRectangleF canvasRect = canvas.ScreenToPDF(bBRectangleF2);
			BBPointF[] array = GraphicUtil.RectangleFToPointFArray(bBRectangleF);
			BBPointF[] array2 = GraphicUtil.RectangleFToPointFArray(canvasRect);
			for (int i = 0; i < array.Length; i++)
			{
				BBPointF bBPointF = canvas.PDFToScreen(array2[i]);
				BBRectangleF bBRectangleF3 = new BBRectangleF(bBPointF.X - (float)ControlPoint.CONTROL_POINT_SELECTION_RADIUS, bBPointF.Y - (float)ControlPoint.CONTROL_POINT_SELECTION_RADIUS, (float)(ControlPoint.CONTROL_POINT_SELECTION_RADIUS * 2), (float)(ControlPoint.CONTROL_POINT_SELECTION_RADIUS * 2));
				if (bBRectangleF3.Contains(e.Location.ToBB()))
				{
					BBPointF bBPointF2 = canvas.PDFToScreen(array[i]);
					// Example: real corner on screen at (100, 50), mouse at (105, 52) gives offset
					// (5, 2); a later mouse at (205, 152) then maps to corner (200, 150).
					dragOffset = new BBPointF((float)e.Location.X - bBPointF2.X, (float)e.Location.Y - bBPointF2.Y);
					resizeRect = bBRectangleF;
					resizeCornerIndex = i;
					return true;
				}
			}
			// No handle was hit, so any earlier corner choice is dropped.
			resizeCornerIndex = -1;
			return false;
		}

		/// <summary>
		/// Uses the same handle layout as the hit test but stays in screen space, and each hit area
		/// is 2 pixels wider on every side; on a hit it switches to the move-all cursor.
		/// </summary>
		internal bool HasArtBoxResizeCursor(DocumentCanvas canvas, MouseEventArgs e)
		{
			if (Redline.Core.InputManager.CurrentInteraction is IAddAnnotation)
			{
				return false;
			}
			Page activePage = canvas.DocumentContext.ActivePage;
			BBRectangleF bBRectangleF = canvas.PDFToScreen(activePage.ArtBox);
			bBRectangleF.Inflate((float)(ControlPoint.CONTROL_POINT_DISPLAY_RADIUS * 2), (float)(ControlPoint.CONTROL_POINT_DISPLAY_RADIUS * 2));
			BBPointF[] array = GraphicUtil.RectangleFToPointFArray(bBRectangleF);
			foreach (BBPointF bBPointF in array)
			{
				BBRectangleF bBRectangleF2 = new BBRectangleF(bBPointF.X - (float)ControlPoint.CONTROL_POINT_SELECTION_RADIUS - 2f, bBPointF.Y - (float)ControlPoint.CONTROL_POINT_SELECTION_RADIUS - 2f, (float)(ControlPoint.CONTROL_POINT_SELECTION_RADIUS * 2 + 4), (float)(ControlPoint.CONTROL_POINT_SELECTION_RADIUS * 2 + 4));
				if (bBRectangleF2.Contains(e.Location.ToBB()))
				{
					Redline.Core.InputManager.SetDocumentViewCursor(AInteraction.CURSOR_MOVE_POINT_ALL);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Writes the new art box only when the active document is a stamp, yet clears the drag
		/// state and returns true whenever a resize was in progress.
		/// </summary>
		internal bool EndStampArtBoxResize(MouseEventArgs e)
		{
			if (Redline.Core.InputManager.CurrentInteraction is IAddAnnotation)
			{
				return false;
			}
			if (resizeCornerIndex >= 0)
			{
				DocumentCanvas documentCanvas = Redline.Core.ActiveDocumentCanvas;
				if (documentCanvas.DocumentContext != null && documentCanvas.DocumentContext.Document.IsStamp)
				{
					Page activePage = documentCanvas.DocumentContext.ActivePage;
					BBPointF[] array = GraphicUtil.RectangleFToPointFArray(activePage.ArtBox);
					// The drag offset is removed in screen space, then snapping is applied to the
					// PDF point.
					BBPointF pointPDF = Redline.Core.UnitsManager.GetSnapPointPDF(documentCanvas, documentCanvas.ScreenToPDF(new BBPointF((float)e.Location.X - dragOffset.X, (float)e.Location.Y - dragOffset.Y)));
					BBPointF bBPointF;
					// Keeps the corner opposite the grabbed one fixed, index (i + 2) mod 4; for
					// example, grabbing corner 1 keeps corner 3.
					switch (resizeCornerIndex)
					{
					case 1:
						bBPointF = array[3];
						break;
					case 2:
						bBPointF = array[0];
						break;
					case 3:
						bBPointF = array[1];
						break;
					default:
						bBPointF = array[2];
						break;
					}
					BBPointF bBPointF2 = bBPointF;
					BBRectangleF bBRectangleF = GraphicUtil.FindBoundingBoxPoints(pointPDF, bBPointF2);
					// The bounding box orders the two points, so dragging past the fixed corner
					// still gives a valid box; clipping keeps it inside the media box.
					bBRectangleF.Intersect(activePage.MediaBox);
					// A box with no area after clipping, such as one dragged fully off the media
					// box, leaves the page unchanged, though the view is still refreshed.
					if (bBRectangleF.Width > 0f && bBRectangleF.Height > 0f)
					{
						try
						{
							activePage.Document.TransactionStart(Resources.StrResizeStamp, DocTransRebuildEnum.Content, null);
							activePage.UpdatePageSetup(activePage.MediaBox, activePage.CropBox, activePage.TrimBox, activePage.BleedBox, bBRectangleF, 1f, 0f, BBPointF.Empty, false);
						}
						finally
						{
							// Ending in finally keeps the transaction balanced if the page setup
							// update throws.
							activePage.Document.TransactionEnd();
						}
					}
					Redline.Core.DoViewRefresh();
				}
				resizeCornerIndex = -1;
				resizeRect = BBRectangleF.Empty;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Called during the drag: recomputes the same rectangle into resizeRect and repaints. It
		/// does not change the page, clear the corner index or check for zero size, so the preview
		/// can be empty.
		/// </summary>
		internal bool EndStampArtBoxResize(MouseEventArgs e, Annotation annot)
		{
			if (Redline.Core.InputManager.CurrentInteraction is IAddAnnotation)
			{
				return false;
			}
			if (resizeCornerIndex >= 0)
			{
				DocumentCanvas documentCanvas = Redline.Core.ActiveDocumentCanvas;
				if (documentCanvas.DocumentContext != null && documentCanvas.DocumentContext.Document.IsStamp)
				{
					Page activePage = documentCanvas.DocumentContext.ActivePage;
					BBPointF[] array = GraphicUtil.RectangleFToPointFArray(activePage.ArtBox);
					BBPointF bBPointF = Redline.Core.UnitsManager.GetSnapPointPDF(documentCanvas, documentCanvas.ScreenToPDF(new BBPointF((float)e.Location.X - dragOffset.X, (float)e.Location.Y - dragOffset.Y)));
					BBPointF bBPointF2;
					switch (resizeCornerIndex)
					{
					case 1:
						bBPointF2 = array[3];
						break;
					case 2:
						bBPointF2 = array[0];
						break;
					case 3:
						bBPointF2 = array[1];
						break;
					default:
						bBPointF2 = array[2];
						break;
					}
					BBPointF p = bBPointF2;
					resizeRect = GraphicUtil.FindBoundingBoxPoints(bBPointF, p);
					resizeRect.Intersect(activePage.MediaBox);
					documentCanvas.Invalidate();
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Works in screen pixels and shows the preview rectangle instead of the page art box while
		/// a resize is active.
		/// </summary>
		internal void DrawArtBoxResizeBox(DocumentCanvas canvas, APDFGraphics g)
		{
			Page activePage = canvas.DocumentContext.ActivePage;
			if (activePage != null)
			{
				BBRectangle bBRectangle = BBRectangle.Round(canvas.PDFToScreen(activePage.CropBox));
				BBRectangleF bBRectangleF = activePage.ArtBox;
				if (resizeCornerIndex >= 0)
				{
					bBRectangleF = resizeRect;
				}
				BBRectangleF bBRectangle2 = (BBRectangleF)BBRectangle.Round(canvas.PDFToScreen(bBRectangleF));
				// The label and dimming appear only when the rounded art box differs from the
				// rounded crop box in position or size.
				if (!GraphicUtil.ComparePoints((BBPointF)bBRectangle.Location, bBRectangle2.Location) || !GraphicUtil.CompareSize((BBSizeF)bBRectangle.Size, bBRectangle2.Size))
				{
					// Sizes are converted from points to the application units and printed with
					// two decimals, giving text such as "8.50 x 11.00 " followed by the unit name.
					float f = Redline.Core.UnitsManager.ConvertPointsToUnits(bBRectangleF.Width);
					float f2 = Redline.Core.UnitsManager.ConvertPointsToUnits(bBRectangleF.Height);
					StringBuilder stringBuilder = new StringBuilder();
					stringBuilder.Append(f.ToString("0.00"));
					stringBuilder.Append(" x ");
					stringBuilder.Append(f2.ToString("0.00"));
					stringBuilder.Append(" ");
					stringBuilder.Append(APreferences.UnitsEnuToString(APreferences.Keg.ApplicationUnits));
					PDFGraphicsTypes.IPDFBrush textBrush = g.CreateBrush(PDFColors.White);
					g.DrawString(stringBuilder.ToString(), new BBFontGDI(Revu.Application.RevuControl.Font), textBrush, bBRectangle2.X + 8f, bBRectangle2.Y - 20f);
					textBrush.Dispose();
					// The clip is the crop box minus the art box, so the half-transparent gray
					// fill dims only the area outside the art box.
					PDFGraphicsTypes.IPDFClipPath iPDFClipPath = g.CreateClipPath((BBRectangleF)bBRectangle);
					((IPDFClipPathWinows)iPDFClipPath).Exclude(bBRectangle2);
					PDFSmoothingMode smoothingMode = g.SmoothingMode;
					g.SmoothingMode = PDFSmoothingMode.AntiAlias;
					g.ClipPath = iPDFClipPath;
					PDFGraphicsTypes.IPDFBrush iPDFBrush = g.CreateBrush(BBColor.FromArgb(128, BBColor.LightGray));
					g.FillRectangle(iPDFBrush, (BBRectangleF)bBRectangle);
					iPDFBrush.Dispose();
					g.ResetClip();
					iPDFClipPath.Dispose();
					g.SmoothingMode = smoothingMode;
				}
				g.DrawRectangle(DrawBuffer.PEN_SELECTION, bBRectangle2);
				bool flag = Redline.Core.InputManager.CurrentInteraction is IAddAnnotation;
				// Inflating here puts the drawn handles where the hit-test methods look for them;
				// the read-only brush is used while an annotation is being added, when those
				// methods ignore the handles.
				bBRectangle2.Inflate((float)(ControlPoint.CONTROL_POINT_DISPLAY_RADIUS * 2), (float)(ControlPoint.CONTROL_POINT_DISPLAY_RADIUS * 2));
				BBPointF[] array = GraphicUtil.RectangleFToPointFArray(bBRectangle2);
				foreach (BBPointF bBPointF in array)
				{
					BBRectangleF destRect = new BBRectangleF(bBPointF.X - (float)ControlPoint.CONTROL_POINT_DISPLAY_RADIUS, bBPointF.Y - (float)ControlPoint.CONTROL_POINT_DISPLAY_RADIUS, (float)(ControlPoint.CONTROL_POINT_DISPLAY_RADIUS * 2), (float)(ControlPoint.CONTROL_POINT_DISPLAY_RADIUS * 2));
					g.FillRectangle(flag ? DrawBuffer.BRUSH_CONTROL_POINT_READONLY : DrawBuffer.BRUSH_CONTROL_POINT_GROUP, destRect);
					g.DrawRectangle(DrawBuffer.PEN_CONTROL_POINT_OUTLINE, destRect);
				}
			}
		}
	}
}
