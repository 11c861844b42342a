/*
 * Lays out, hit-tests and paints the popup notes attached to markup annotations on a document
 * canvas. GetPopupMetrics turns a popup's PDF rectangle into screen rectangles for the body,
 * rich-text area, close button and icon, and both MouseMove and DrawPopup use it, so the cursor
 * zones line up with what is painted. Draw walks a page's popups, paints each visible open one,
 * and holds back the popup of the active annotation so it is painted last, on top, and is the only
 * one given a connector to its markup. All sizes come from the static header height and padding
 * derived from the UI scaling.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.View.Controls;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;
using Mirilix.Properties;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.PDF.PDFGraphicsWin;
using Mirilix.Windows.PDF.PDFGraphicsWin.GDI;
using PDFBitmapGDI = DradeZa.PDFGraphicsWin.GDI.PDFBitmapGDI;

namespace Mirilix.Framework.View.Input
{
  public class PopupHandler
  {
    /// <summary>
    /// Height of one header row: the scaled icon height plus 4 scaled pixels. It places the subject
    /// row, the author and date row, and centres the icons vertically.
    /// </summary>
    private static readonly int ICON_SIZE_HEIGHT;
    private static readonly int ICON_PADDING;

    /// <summary>
    /// Runs once before first use, so both sizes keep the UI scaling in effect at that moment.
    /// </summary>
    static PopupHandler()
    {
      var sICON_SIZE = FormsUtil.ImageScalingSize;
      ICON_SIZE_HEIGHT = sICON_SIZE.Height + FormsUtil.ScaleUIHiRes(4);
      ICON_PADDING = FormsUtil.ScaleUIHiRes(3);
    }

    public PopupHandler()
    {
    }

    /// <summary>
    /// </summary>
    /// <param name="pDocumentCanvas"></param>
    /// <param name="e"></param>
    /// <param name="pPopup"></param>
    /// <param name="pForce"></param>
    /// <returns></returns>
    public bool MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, AnnotationPopup pPopup, bool pForce)
    {
      BBRectangle bBPopupRectangle;
      BBRectangle bBRichTextRectangle;
      BBRectangle bBCloseRecangle;
      BBRectangle bBIconRectangle;
      // Zero offsets match what Draw passes to DrawPopup, so hit zones use the same unshifted
      // screen rectangles that are painted.
      GetPopupMetrics(pDocumentCanvas, pPopup, 0, 0, out bBPopupRectangle, out bBRichTextRectangle, out bBCloseRecangle,
                      out bBIconRectangle);

      // Two 12x12 squares centred on the bottom-left and bottom-right corners. For a popup at
      // X=100, Y=50 sized 200x80 the bottom edge is 130, giving squares at (94,124) and (294,124).
      var lDragArea1 = new BBRectangle(bBPopupRectangle.X - 6, bBPopupRectangle.Y + bBPopupRectangle.Height - 6, 12, 12);
      var lDragArea2 = new BBRectangle(bBPopupRectangle.X + bBPopupRectangle.Width - 6, bBPopupRectangle.Y + bBPopupRectangle.Height - 6, 12, 12);
      var lClickPoint = e.Location.ToBB();
      // Without pForce, a point outside the popup returns false, so the outer halves of the corner
      // squares only count when pForce is set.
      if (pForce || bBPopupRectangle.Contains(lClickPoint))
      {
        // The corner test runs first, so the move cursor wins wherever a corner square overlaps
        // the text or icon zones.
        if (lDragArea1.Contains(lClickPoint) || lDragArea2.Contains(lClickPoint))
        {
          // Only this branch also hands the cursor to the input manager's view cursor. The other
          // branches set just the canvas cursor.
          var c = Redline.Core.InputManager.CurrentInteraction.MovePointAllCursor;
          Redline.Core.InputManager.SetDocumentViewCursor(c);
          // The cursor is assigned only when it differs, so repeated moves inside one zone leave
          // an unchanged cursor alone.
          if (pDocumentCanvas.Cursor != c)
          {
            pDocumentCanvas.Cursor = c;
          }
        }
        else if (bBRichTextRectangle.Contains(lClickPoint))
        {
          var c = Redline.Core.InputManager.CurrentInteraction.IBeamCursor;
          if (pDocumentCanvas.Cursor != c)
          {
            pDocumentCanvas.Cursor = c;
          }
        }
        else if (bBIconRectangle.Contains(lClickPoint))
        {
          if (pDocumentCanvas.Cursor != Cursors.Hand)
          {
            pDocumentCanvas.Cursor = Cursors.Hand;
          }
        }
        else
        {
          // Every other point inside the popup gets the markup selection cursor. That includes the
          // header, the close button and the padding.
          var c = AInteraction.CURSOR_MARKUP_SELECT;
          if (pDocumentCanvas.Cursor != c)
          {
            pDocumentCanvas.Cursor = c;
          }
        }
        // True tells the caller that the popup consumed the move.
        return true;
      }
      return false;
    }

    /// <summary>
    /// </summary>
    /// <param name="pDocumentCanvas"></param>
    /// <param name="pClipRect"></param>
    /// <param name="pGraphics"></param>
    /// <param name="pPage"></param>
    public void Draw(DocumentCanvas pDocumentCanvas, BBRectangleF pClipRect, APDFGraphics pGraphics, Page pPage)
    {
      var lDocumentContext = pDocumentCanvas.DocumentContext;
      if (lDocumentContext == null) return;
      var lActiveAnnotation = lDocumentContext.ActiveAnnotation;
      // A filtered parent is still drawn when this fraction is non-zero, so filtered markup
      // appears dimmed rather than dropped.
      var lMarkupDimFraction = APreferences.Keg.MarkupDimFraction;
      AnnotationPopup lActivePopup = null;
      AnnotationMarkup oPopupParent;
      foreach (AnnotationPopup lPopup in pPage.Annotations.PopupsWithRemote)
      {
        oPopupParent = lPopup.PopupParent;
        // A popup with no parent passes this test. Otherwise the parent must be viewable, not
        // hidden, and either unfiltered or dimmed.
        if (oPopupParent == null || (!oPopupParent.NoView && !oPopupParent.Hidden && 
            (!oPopupParent.Filtered || !BBMath.IsZero(lMarkupDimFraction))))
        {
          // Closed popups and popups being moved are not painted by this loop.
          if (lPopup.Open && !lPopup.Moving)
          {
            if (lPopup.PopupParent == lActiveAnnotation)
            {
              // Only one active popup is kept. If several popups share the active parent, the last
              // one enumerated wins and the earlier ones are not drawn.
              lActivePopup = lPopup;
            }
            else
            {
              DrawPopup(pGraphics, pClipRect, pDocumentCanvas, lPopup, 0, 0, false);
            }
          }
        }
      }

      // Painting the active popup after the loop puts it above the others. It is the only call
      // with pActive true, so only it gets the connector.
      if (lActivePopup != null)
      {
        DrawPopup(pGraphics, pClipRect, pDocumentCanvas, lActivePopup, 0, 0, true);
      }
    }

    public void GetPopupMetrics(DocumentCanvas pDocumentCanvas, AnnotationPopup pPopup, int pOffsetX, int pOffsetY, out BBRectangle pPopupRectangle,
                                out BBRectangle pRichTextRectangle, out BBRectangle pCloseRecangle, out BBRectangle pIconRectangle)
    {
      // The PDF corner (X, Y+Height) becomes the screen top-left. Width and height are scaled by
      // BaseScaleX and BaseScaleY instead of going through PDFToScreen, so only the anchor follows
      // the page mapping.
      var lRectF = pPopup.Rect;
      var lPoint = new BBPointF(lRectF.X, lRectF.Y + lRectF.Height);
      var lScreenPoint = pDocumentCanvas.PDFToScreen(lPoint);
      lScreenPoint.X = lScreenPoint.X + pOffsetX;
      lScreenPoint.Y = lScreenPoint.Y + pOffsetY;

      var lWidth = pPopup.Rect.Width * Redline.BaseScaleX;
      var lHeight = pPopup.Rect.Height * Redline.BaseScaleY;
      pPopupRectangle = BBRectangle.Round(new BBRectangleF(lScreenPoint.X, lScreenPoint.Y, lWidth, lHeight));

      // One header row is reserved, or two when author and date are shown. With ICON_SIZE_HEIGHT
      // 20 and ICON_PADDING 3, a 200x100 popup at (0,0) showing author and date gets a rich-text
      // area at (3,40) sized 194x57.
      var lTopPadding = ICON_SIZE_HEIGHT;
      if (APreferences.Keg.ShowAuthorAndDateInPopups)
        lTopPadding *= 2;
      pRichTextRectangle = new BBRectangle(ICON_PADDING + pPopupRectangle.X, lTopPadding + pPopupRectangle.Y, pPopupRectangle.Width - ICON_PADDING * 2, pPopupRectangle.Height - (lTopPadding + ICON_PADDING));

      var lCloseSize = FormsUtil.ImageScalingSizeSmall;
      // The close button is right-aligned in the first header row, inset by ICON_PADDING and
      // centred vertically in that row.
      pCloseRecangle = new BBRectangle(pPopupRectangle.Right - ICON_PADDING - lCloseSize.Width,
                                       pPopupRectangle.Y + (ICON_SIZE_HEIGHT - lCloseSize.Height) / 2, lCloseSize.Width,
                                       lCloseSize.Height);

      var lIconSize = FormsUtil.ImageScalingSize;
      // The annotation icon mirrors the close button on the left side of the first header row.
      pIconRectangle = new BBRectangle(pPopupRectangle.X + ICON_PADDING, pPopupRectangle.Y + (ICON_SIZE_HEIGHT - lIconSize.Height) / 2, lIconSize.Width, lIconSize.Height);
    }

    public void DrawPopup(APDFGraphics pGraphics, BBRectangleF pClipRect, DocumentCanvas pDocumentCanvas,
                          AnnotationPopup pPopup, int pOffsetX, int pOffsetY,
                          bool pActive)
    {
      BBRectangle lPopupRectangle;
      BBRectangle lRichTextRectangle;
      BBRectangle lCloseRecangle;
      BBRectangle lIconRectangle;
      // Painting runs in this order: shadow, tinted body, text background, rich text, scrollbar,
      // icons, header text, and for the active popup a connector wedge. pOffsetX and pOffsetY
      // shift everything together.
      GetPopupMetrics(pDocumentCanvas, pPopup, pOffsetX, pOffsetY, out lPopupRectangle, out lRichTextRectangle,
                      out lCloseRecangle, out lIconRectangle);

      // An empty clip rectangle means the popup is always drawn. Otherwise popups wholly outside
      // the repainted area are skipped.
      if (!pClipRect.IsEmpty && !pClipRect.IntersectsWith(lPopupRectangle))
      {
        return;
      }

      var lPopupShape = pGraphics.CreateGraphicsPathRoundedRectangle(lPopupRectangle, 3);

      var lClipPath = pGraphics.CreateGraphicsPath();
      // The visible area with the popup shape inside (alternate fill) leaves everything except the
      // popup shape, so the shadow shows only around the outside.
      lClipPath.AddRectangle(pGraphics.ClipBounds);
      lClipPath.AddPath(lPopupShape, false);
      pGraphics.IntersectClip(lClipPath);

      // An activated parent draws fully opaque (255), and any other at 224. The same alpha is
      // applied to the body, the text background and the header text.
      var lDepressedFilter = pPopup.PopupParent.ActivationState == Annotation.ActivationStateEnu.Activated;
      const int lInactiveFilterAlpha = 224;
      const int lActiveFilterAlpha = 255;
      var lFilterColorAlpha = lDepressedFilter ? lActiveFilterAlpha : lInactiveFilterAlpha;
      // The shadow rectangle starts half a pixel up and left of the popup and ends 2 pixels past
      // its right and bottom edges. This offsets the shadow toward the bottom-right.
      var lDropShadowPath = pGraphics.CreateGraphicsPathRoundedRectangle(new BBRectangleF(-.5f + lPopupRectangle.X, -.5f + lPopupRectangle.Y, lPopupRectangle.Width + 2.5f, lPopupRectangle.Height + 2.5f), 4.5f);
      // Each ratio is the share of the popup left after removing 10 pixels; a width of 200 gives
      // 0.95. Together with the black centre and faint grey surround colours, these ratios shape
      // the shadow brush.
      var lShadowRate = (lPopupRectangle.Width - 10f) / lPopupRectangle.Width;
      var lShadowHeight = (lPopupRectangle.Height - 10f)/lPopupRectangle.Height;
      var lDropShadowBrush = pGraphics.CreateBrush(lDropShadowPath, BBColor.Black, new BBColor[] { BBColor.FromArgb(32, 192, 192, 192) }, new BBPointF(lShadowRate, lShadowHeight));
      pGraphics.FillPath(lDropShadowBrush, lDropShadowPath);
      lDropShadowBrush.Dispose();
      lDropShadowPath.Dispose();
      pGraphics.ResetClip();

      var lClipWrinchPath = pGraphics.CreateGraphicsPath();
      lClipWrinchPath.AddRectangle(pGraphics.ClipBounds);
      lClipWrinchPath.AddRectangle(lRichTextRectangle);

      // The body is the parent's FilterColor, given the alpha chosen above.
      var lFilteredPopupColor = BBColor.FromArgb(lFilterColorAlpha, pPopup.PopupParent.FilterColor);

      // Anti-aliasing is switched on only for the rounded body fill and then restored, so later
      // drawing keeps the caller's mode.
      var lPrevSmoothingMode = pGraphics.SmoothingMode;
      pGraphics.SmoothingMode = PDFSmoothingMode.AntiAlias;
      var lBrush2 = pGraphics.CreateBrush(lFilteredPopupColor);
      pGraphics.FillPath(lBrush2, lPopupShape);
      pGraphics.SmoothingMode = lPrevSmoothingMode;

      //Clip the rich text to the inside of the popup
      pGraphics.IntersectClip(lRichTextRectangle);

      // RTF rendering
      lRichTextRectangle.Width = lRichTextRectangle.Width - DocumentViewVScrollBar.DEFAULT_SCROLLBAR_WIDTH;
      // The area has already been narrowed by the scrollbar width. The rich text is laid out in
      // unscaled units: the transform multiplies by BaseScale, so the rectangle is divided by the
      // same factors. With BaseScaleX 1.5, a 150-pixel-wide area becomes 100 units and is
      // stretched back to 150 pixels.
      pGraphics.ScaleTransform(Redline.BaseScaleX, Redline.BaseScaleY);
      var lRectWidth = lRichTextRectangle.Width / Redline.BaseScaleX;
      var lRectHeight = lRichTextRectangle.Height / Redline.BaseScaleY;
      var lRectX = lRichTextRectangle.X / Redline.BaseScaleX;
      var lRectY = lRichTextRectangle.Y / Redline.BaseScaleY;
      var lAdjustedRect = new BBRectangleF(lRectX, lRectY, lRectWidth, lRectHeight);

      // A white background at the popup's alpha sits behind the text. The brush is released in
      // finally even if the fill throws.
      var lBGBrush = pGraphics.CreateBrush(BBColor.FromArgb(lFilterColorAlpha, BBColor.White));
      try
      {
        pGraphics.FillRectangle(lBGBrush, lAdjustedRect);
      }
      finally
      {
        if (lBGBrush != null)
        {
          lBGBrush.Dispose();
        }
      }

      // While the popup is being edited, neither the rich text nor the scrollbar strip is painted
      // here, and only the background remains.
      if (!pPopup.Editing)
      {
        var lPrevSmoothingMode2 = pGraphics.SmoothingMode;
        pGraphics.SmoothingMode = PDFSmoothingMode.AntiAlias;

        // An activated parent renders its text in selected mode.
        var lRenderMode = lDepressedFilter ? ARTRenderer.RenderModeEnu.Selected : ARTRenderer.RenderModeEnu.Normal;
        pPopup.PopupParent.RichText.Render(
          pGraphics, lAdjustedRect, lRenderMode, ARTRenderer.DisplayModeEnu.LeaderLine);

        pGraphics.SmoothingMode = lPrevSmoothingMode2;
      }

      // Both clip and transform are cleared, so the header below is drawn in plain screen pixels.
      pGraphics.ResetClip();
      pGraphics.ResetTransform();

      // RTF rendering end

      // scrollbar
      if (!pPopup.Editing)
      {
        // The scrollbar strip fills the width taken from the text area, at its right edge, and is
        // painted disabled.
        var lScrollBarRect = new BBRectangle(lRichTextRectangle.X + lRichTextRectangle.Width, lRichTextRectangle.Y,
                                             DocumentViewVScrollBar.DEFAULT_SCROLLBAR_WIDTH, lRichTextRectangle.Height);
        DocumentViewVScrollBar.PaintDisabled(pGraphics, lScrollBarRect);
      }

      // close icon and annotation icon
      var lInvertColor = BBColor.IsDark(lFilteredPopupColor);

      // Nearest-neighbour keeps the small bitmaps crisp at icon size. The previous mode is
      // restored right after both bitmaps are drawn.
      var lPrev = pGraphics.InterpolationMode;
      pGraphics.InterpolationMode = PDFInterpolationMode.NearestNeighbor;
      var lImgClose = new PDFBitmapGDI(Resources.file_close_16x16);
      pGraphics.DrawRenderSurface(lImgClose, lCloseRecangle.X, lCloseRecangle.Y, lCloseRecangle.Width, lCloseRecangle.Height);

      var lImgAnno = new PDFBitmapGDI(AnnotationImages.GetImage(pPopup.PopupParent));
      pGraphics.DrawRenderSurface(lImgAnno, lIconRectangle.X, lIconRectangle.Y, lIconRectangle.Width, lIconRectangle.Height);
      pGraphics.InterpolationMode = lPrev;

      // text
      var lColor = !lInvertColor ? BBColor.Black : BBColor.White;
      // The text is black on a light body and white on a dark one, judged from the tinted colour,
      // and then given the popup's alpha.
      lColor = BBColor.FromArgb(lFilterColorAlpha, lColor);
      const BBTextFormatFlags lFlags =
          BBTextFormatFlags.EndEllipsis | // in case where the text exceeds rectangle, it gets split with "..."
          BBTextFormatFlags.NoPrefix | // The ampersand wont mean anything
          BBTextFormatFlags.VerticalCenter |
          BBTextFormatFlags.Left | // make it so its rendered left justified
          BBTextFormatFlags.NoPadding;
      // Measuring a single character with the same flags gives the line height used to size and
      // centre the header rows.
      var lSizeTitle = TextRenderer.MeasureText("t", pDocumentCanvas.Font, Size.Empty, (TextFormatFlags)lFlags);

      // subject
      var x = lIconRectangle.X + lIconRectangle.Width + 6;
      // The subject starts 6 pixels right of the icon, is centred in the first header row, and
      // ends at the close button's left edge.
      var lTop = lPopupRectangle.Y + ((ICON_SIZE_HEIGHT - lSizeTitle.Height) / 2);
      var lSubjectWidth = lCloseRecangle.X - x;
      var h = lSizeTitle.Height;
      var lRect = new BBRectangle(x, lTop, lSubjectWidth, h);
      var lPrevTextHint = TextRenderingHint.AntiAliasGridFit;
      // TextRenderingHint exists only on a GDI+ Graphics. Other back ends keep their own setting,
      // and the saved default is never applied to them.
      if (pGraphics.RawGraphics is System.Drawing.Graphics)
      {
        lPrevTextHint = ((System.Drawing.Graphics)pGraphics.RawGraphics).TextRenderingHint;
        ((System.Drawing.Graphics)pGraphics.RawGraphics).TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
      }

      var lBrush = pGraphics.CreateBrush(lColor);
      pGraphics.DrawString(pPopup.PopupParent.Subject, pGraphics.PDFGraphicsFactory.CreateFont(pDocumentCanvas.Font.Name, pDocumentCanvas.Font.Size), lBrush, lRect, lFlags);

      // author & date
      if (APreferences.Keg.ShowAuthorAndDateInPopups)
      {
        // The second row runs from the subject's left edge to the popup's right edge minus
        // padding. It is split in half, with the author on the left and the right-aligned date on
        // the right; a width of 180 gives two 90-pixel cells.
        var lAuthorWidth = lPopupRectangle.Right - ICON_PADDING - x;
        var lHalfWidth = lAuthorWidth / 2;
        var lAuthor = new BBRectangle(x, lTop + ICON_SIZE_HEIGHT, lHalfWidth, h);
        pGraphics.DrawString(pPopup.PopupParent.Title, pGraphics.PDFGraphicsFactory.CreateFont(pDocumentCanvas.Font.Name, pDocumentCanvas.Font.Size), lBrush, lAuthor, lFlags);

        var lFlags2 = lFlags | BBTextFormatFlags.Right;
        var lDateR = new BBRectangle(x + lHalfWidth, lTop + ICON_SIZE_HEIGHT, lHalfWidth, h);
        var date = pPopup.PopupParent.ModDate;
        // The date and time use the current culture's short formats.
        var lDateS = date.ToShortDateString() + " " + date.ToShortTimeString();
        pGraphics.DrawString(lDateS, pGraphics.PDFGraphicsFactory.CreateFont(pDocumentCanvas.Font.Name, pDocumentCanvas.Font.Size), lBrush, lDateR, lFlags2);
      }

      if (pGraphics.RawGraphics is System.Drawing.Graphics)
      {
        ((System.Drawing.Graphics)pGraphics.RawGraphics).TextRenderingHint = lPrevTextHint;
      }
      
      // Resources are released here, before the early return for inactive popups skips the
      // connector.
      lPopupShape.Dispose();
          
      lBrush2.Dispose();
      lBrush.Dispose();

      // draw lines
      if (!pActive)
      {
        return;
      }

      DocumentContext lDocContext = pDocumentCanvas.DocumentContext;
      // The parent's outline arrives in document coordinates and is converted to screen points in
      // place.
      BBPointF[] lPointsPath = lDocContext.GetAnnotationDisplayPath(pPopup.PopupParent);

      for (int i = 0; i < lPointsPath.Length; i++)
      {
        // They are passed in as doc coords
        lPointsPath[i] = pDocumentCanvas.PDFToScreen(lPointsPath[i]);
      }
      // This box is used both for the overlap test and as the connector's target centre.
      BBRectangleF lBounds = GraphicUtil.FindBoundingBoxPoints(lPointsPath);

      // if the popup overlaps its parent markup, don't draw the line
      if (lBounds.IntersectsWith(lPopupRectangle))
      {
        return;
      }

      // clip out the popup for the rest of the lines. Do this only if the markup is drawn
      var lPopupConnectionClipPath = pGraphics.CreateGraphicsPath();
      lPopupConnectionClipPath.AddRectangle(pGraphics.ClipBounds);
      var lBoundingPath = pGraphics.CreateGraphicsPath();
      // The markup outline and the popup rectangle are both cut out (alternate fill), so the connector shows only
      // in the space between them.
      lBoundingPath.AddLines(lPointsPath);
      lBoundingPath.CloseFigure();
      lPopupConnectionClipPath.AddPath(lBoundingPath, false);
      lBoundingPath.Dispose();

      lPopupConnectionClipPath.AddRectangle(lPopupRectangle);

      pGraphics.IntersectClip(lPopupConnectionClipPath);

      // The connector is a triangle. Its tip is the markup box's centre, and its other two corners
      // are the points GetNormalFromLine gives at +8 and -8 from the line between the popup centre
      // and the markup centre.
      var lBoundingBoxCenter = GraphicUtil.FindCenter(lBounds);
      var lPopupCenterPoint = (BBPointF)GraphicUtil.FindCenter(lPopupRectangle);
      const float lPerpendicularDistance = 8;
      var lPerpendicularPointAbove = GraphicUtil.GetNormalFromLine(lPopupCenterPoint, lBoundingBoxCenter,
                                                           lPerpendicularDistance);
      var lPerpendicularPointBelow = GraphicUtil.GetNormalFromLine(lPopupCenterPoint, lBoundingBoxCenter,
                                                                  -lPerpendicularDistance);

      var lFilterBrush = pGraphics.CreateGraphicsPath();
      lFilterBrush.AddLine(lBoundingBoxCenter, lPerpendicularPointAbove);
      lFilterBrush.AddLine(lPerpendicularPointAbove, lPerpendicularPointBelow);
      lFilterBrush.CloseFigure();

      // The wedge uses the parent's FilterColor without the popup alpha. The brush is released in
      // finally.
      var lFillBrush = pGraphics.CreateBrush(pPopup.PopupParent.FilterColor);
      try
      {
        pGraphics.FillPath(lFillBrush, lFilterBrush);
      }
      finally
      {
        if (lFillBrush != null)
        {
          lFillBrush.Dispose();
        }
      }
      lFilterBrush.Dispose();
      pGraphics.ResetClip();
    }
  }
}
