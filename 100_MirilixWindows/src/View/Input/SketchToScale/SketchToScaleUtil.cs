/*
 * Static helpers that relate the mouse cursor, and points or rectangles in screen or PDF space, to
 * a DocumentCanvas and its active page.
 */
using Mirilix.Core.Graphics;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Windows.View.Input.SketchToScale
{
   internal class SketchToScaleUtil
   {
      /// <summary>
      /// Returns the cursor in canvas client coordinates, or null when there is no canvas or the
      /// cursor lies outside its client area.
      /// </summary>
      public static BBPointF? GetCursorPoint(DocumentCanvas canvas)
      {
         if (canvas == null)
         {
            return null;
         }
         Point screenPos = canvas.PointToClient(Cursor.Position);
         return (canvas.ClientRectangle.Contains(screenPos)) ? (BBPointF?)(new BBPointF(screenPos.X, screenPos.Y)) : (BBPointF?)null;
      }

      /// <summary>
      /// Integer division turns the rotation in degrees into a quarter-turn count, so 270 gives 3;
      /// with no canvas the result is 0.
      /// </summary>
      public static int GetPageRotationIndex(DocumentCanvas canvas) => canvas == null ? 0 : canvas.DocumentContext.ActivePageRotation / 90;

      /// <summary>
      /// The media box is grown by half its width and height before the test, so points somewhat
      /// off the page still count as in bounds. When pIsScreen is false, pPt is taken as already in
      /// PDF space.
      /// </summary>
      public static bool IsPtInBounds(DocumentCanvas pCanvas, BBPointF pPt, bool pIsScreen = true)
      {
         BBPointF bbPdfPt = pIsScreen ? pCanvas.ScreenToPDF(pPt) : pPt;
         BBRectangleF bbPageBox = pCanvas.DocumentContext.ActivePage.MediaBox;
         bbPageBox.Inflate(bbPageBox.Width * .5f, bbPageBox.Height * .5f);
         return bbPageBox.Contains(bbPdfPt);
      }

      public static bool IsRectInBounds(DocumentCanvas pCanvas, BBRectangleF pRect, bool pIsScreen = true)
      {
         BBRectangleF bbPdfRec = pIsScreen ? pCanvas.ScreenToPDF(pRect) : pRect;
         BBRectangleF bbPageBox = pCanvas.DocumentContext.ActivePage.MediaBox;
         bbPageBox.Inflate(bbPageBox.Width * .5f, bbPageBox.Height * .5f);
         return bbPageBox.Contains(bbPdfRec);
      }

      public static void MoveCursorToCanvasPt(DocumentCanvas pCanvas, BBPointF pt)
      {
         // The int cast drops any fraction before the point is converted to screen coordinates.
         Point pointInCanvas = new Point((int)pt.X, (int)pt.Y);
         Cursor.Position = pCanvas.PointToScreen(pointInCanvas);
      }
   }
}
