/*
 * PopupHandler lays out, paints and hit-tests the popup windows of annotations on a document
 * canvas. GetPopupMetrics turns a popup's PDF rectangle into screen rectangles for the window, the
 * rich text body, the close button and the icon, and both MouseMove and DrawPopup call it, so
 * cursor hot zones line up with what is painted. Draw walks a page's popups and skips those whose
 * parent is hidden, not viewable, or filtered while the dim fraction is zero. It paints the open,
 * non-moving ones and holds back the one whose parent is the active annotation, painting it last
 * so it sits on top with a pointer to its annotation. Header height and margin are static and are
 * computed once for all instances.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Content;
using DradeZa.Fonts;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;
using Mirilix.Framework.View.Controls;
using Mirilix.Utilities.GUI.Support;
using DradeZa.Fonts.RichText.Renderers;

namespace Mirilix.Framework.View.Input
{
   /// <summary>
   /// PopupHandler is used to Draw and handle Mouse event on popups. 
   /// </summary>
   public class PopupHandler
   {
      /// <summary>
      /// Height of one header band: the standard image height plus 4 scaled UI units. It sets the
      /// title row height and the vertical centering of the close button, the icon and the header
      /// text.
      /// </summary>
      static readonly int m_iPopupButtonHeight;
      /// <summary>
      /// Scaled margin used to inset the body, the close button and the icon from the window edges.
      /// </summary>
      static readonly int m_iScaledWidth;

      /// <summary>
      /// Constructor
      /// </summary>
      static PopupHandler()
      {
         // A static constructor runs once before first use, so the scaling in effect at that
         // moment fixes both values for the rest of the process.
         Size lSize = FormsUtil.ImageScalingSize;
         m_iPopupButtonHeight = lSize.Height +
            FormsUtil.ScaleUIHiRes( 4 );
         m_iScaledWidth = FormsUtil.ScaleUIHiRes( 3 );
      }
      /// <summary>
      /// Main Constructor
      /// </summary>
      public PopupHandler()
      { }

      /// <summary>
      /// Move the point all cursor when on the 
      /// resize area and the popup is open.
      /// </summary>
      /// <param name="pDocumentCanvas"></param>
      /// <param name="pPopup"></param>
      /// <param name="pForce">Assume we are on top of the popup</param>
      /// <param name="e"></param>
      /// <returns>True if over popup</returns>
      public bool MouseMove( DocumentCanvas pDocumentCanvas,
                             MouseEventArgs e, AnnotationPopup pPopup,
                             bool pForce )
      {
         Rectangle lWindowRectangle;
         Rectangle lRichTextRectangle;
         Rectangle lCloseRectangle;
         Rectangle lIconRectangle;
         // Commenting is disallowed when the document's security flags forbid it or the popup is
         // read-only. This gates only the resize and close cursors, while the I-beam over the body
         // is still offered.
         bool lCanComment = true;

         // Check for Annotation document security IsAccessible
         if( pPopup.Document.DocSecurityFlags.CanComment == false )
            lCanComment = false;

         // Check if popuip is read only
         if( pPopup.ReadOnly == true )
            lCanComment = false;

         // Zero offsets hit-test the popup at its unshifted position, the same one Draw paints.
         GetPopupMetrics( pDocumentCanvas, pPopup, 0, 0, out lWindowRectangle,
            out lRichTextRectangle, out lCloseRectangle, out lIconRectangle );
         // The corner hot spots are 12x12 squares centered on the window's bottom-left and
         // bottom-right corners, 6 pixels each way. For a window at X=100, Y=50, height 200, the
         // left square spans (94,244) to (106,256). Parts outside the window only react when
         // pForce is set.
         Rectangle lOnResizeRectangle = new Rectangle(
            lWindowRectangle.X - 6, lWindowRectangle.Y + lWindowRectangle.Height - 6,
            12, 12 );

         // Correct for lWindowRectangle.Width
         Rectangle lOnResizeRectangle2 = new Rectangle(
            lWindowRectangle.X + lWindowRectangle.Width - 6, lWindowRectangle.Y + lWindowRectangle.Height - 6,
            12, 12 );

         // With pForce the popup claims the move even when the pointer is outside the window. The
         // cursor is still chosen by the hot zones below.
         if( pForce || lWindowRectangle.Contains( e.Location ) )
         {
            // Corner squares are tested first, so where they overlap the body, the move-point
            // cursor wins over the I-beam.
            if( lCanComment &&
               (lOnResizeRectangle.Contains( e.Location ) || lOnResizeRectangle2.Contains( e.Location )) )
            {
               // Move Point when clicked
               Cursor lCursor = Redline.Core.InputManager.CurrentInteraction.MovePointAllCursor;
               // Only this branch also tells the InputManager the view cursor; the other branches
               // change just the canvas cursor.
               Redline.Core.InputManager.SetDocumentViewCursor( lCursor );
               // Assigning only on change avoids setting the same cursor again on every mouse
               // move.
               if( pDocumentCanvas.Cursor != lCursor )
                  pDocumentCanvas.Cursor = lCursor;
            }
            else if( lRichTextRectangle.Contains( e.Location ) )
            {
               // IBeam
               Cursor lCursor = Redline.Core.InputManager.CurrentInteraction.IBeamCursor;
               if( pDocumentCanvas.Cursor != lCursor )
                  pDocumentCanvas.Cursor = lCursor;
            }
            else if( lCanComment &&
                     lCloseRectangle.Contains( e.Location ) )
            {
               // close
               if (pDocumentCanvas.Cursor != Cursors.Hand)
                  pDocumentCanvas.Cursor = Cursors.Hand;
            }
            else if (pDocumentCanvas.Cursor != Cursors.Default)
               pDocumentCanvas.Cursor = Cursors.Default;

            // True is returned whenever the popup claimed the pointer, even if only the default
            // cursor was applied.
            return true;
         }
         return false;
      }

      /// <summary>
      /// Draws popups - The active one on top.
      /// </summary>
      /// <param name="pDocumentCanvas">The canvas of popup</param>
      /// <param name="pClipRect">rect to clip</param>
      /// <param name="pGraphics">The graphics to draw to</param>
      /// <param name="pPage">The page for popups</param>
      public void Draw( DocumentCanvas pDocumentCanvas,
                        RectangleF pClipRect,
                        APDFGraphics pGraphics,
                        Page pPage )
      {
         // Without a document context nothing is drawn.
         DocumentContext lDocumentContext = pDocumentCanvas.DocumentContext;
         if( lDocumentContext == null )
            return;

         // The active annotation is later compared by reference to each popup's parent to find the
         // popup that must be drawn last.
         Annotation lActive = lDocumentContext.ActiveAnnotation;
         AnnotationPopup pActive = null;

         // A filtered parent is skipped only when the dim fraction compares equal to zero. With a
         // nonzero fraction, filtered popups are still painted.
         float tempDim = PreferenceKeg.MarkupDimFraction;

         // draw the open popups under applicable conditions
         foreach( AnnotationPopup lAnnotationPopup in pPage.AnnotationPopupsWithRemote )
         {
            // A popup with no parent passes this visibility check.
            AnnotationMarkup lParent = lAnnotationPopup.PopupParent;

            // If the closed/filtered/dimmed attributes are true don't display the annotation
            if( lParent != null && ( lParent.NoView == true || lParent.Hidden == true ||
               ( lParent.Filtered == true && PDFUtil.CompareFloat( tempDim, 0 ) ) ) )
               continue;

            // Closed popups and popups being moved are not painted by this loop.
            if( lAnnotationPopup.Open && lAnnotationPopup.Moving == false )
            {
               // We need to save this if it's active
               // Just save the reference, as there can be many popups
               if( (object) lAnnotationPopup.PopupParent == (object) lActive )
                  pActive = lAnnotationPopup;
               else
                  DrawPopup( pGraphics, pClipRect, pDocumentCanvas,
                     lAnnotationPopup, 0, 0, false );
            }
         }

         // Drawing the active popup after the loop puts it above the others, and only this call
         // passes true, which adds the pointer.
         if( pActive != null )
            DrawPopup( pGraphics, pClipRect, pDocumentCanvas, pActive, 0,
               0, true );
      }
      /// <summary>
      /// Get the centered point of where the pulled in popup
      /// will be located.
      /// </summary>
      /// <param name="pDocumentCanvas">The canvas of popup</param>
      /// <param name="pPopup">The popup</param>
      /// <param name="pOffsetX">Offset X of popup</param>
      /// <param name="pOffsetY">Offset Y of popup</param>
      /// <param name="pPopupRectangle">The window of a popup.</param>
      /// <param name="pRichTextRectangle">The text in popup</param>
      /// <param name="pCloseRecangle">The close button in popup</param>
      /// <param name="pIconRectangle">The icon of popup</param>
      public void GetPopupMetrics( DocumentCanvas pDocumentCanvas,
                                   AnnotationPopup pPopup,
                                   int pOffsetX,
                                   int pOffsetY,
                                   out Rectangle pPopupRectangle,
                                   out Rectangle pRichTextRectangle,
                                   out Rectangle pCloseRecangle,
                                   out Rectangle pIconRectangle )
      {
         // In PDF space y grows upward, so the rectangle's top edge is Y + Height. Converted
         // through PDFToScreen, this point becomes the window's top-left corner on screen.
         RectangleF lPopupRectangle = pPopup.Rect;
         PointF lNewPopupLocation = new PointF( lPopupRectangle.X,
            lPopupRectangle.Y + lPopupRectangle.Height );
         PointF lScreenPopupLocation = pDocumentCanvas.PDFToScreen( lNewPopupLocation );

         // Offsets are added in screen pixels after conversion, so they shift the popup without
         // changing its size.
         lScreenPopupLocation.X += pOffsetX;
         lScreenPopupLocation.Y += pOffsetY;

         // The size is the PDF width and height multiplied by the base scale factors. It does not
         // come from the PDFToScreen mapping used for the location.
         float lWidth = pPopup.Rect.Width * Redline.BaseScaleX;
         float lHeight = pPopup.Rect.Height * Redline.BaseScaleY;

         // Rounding happens once here, and every other rectangle is derived from these whole-pixel
         // values.
         pPopupRectangle = Rectangle.Round( new RectangleF(
            lScreenPopupLocation.X, lScreenPopupLocation.Y, lWidth, lHeight ) );

         // Showing author and date adds a second header band. With a 20-pixel band, the body
         // starts 40 pixels below the window top instead of 20.
         int lSubjectHeight = m_iPopupButtonHeight;
         if( PreferenceKeg.ShowAuthorAndDateInPopups )
            lSubjectHeight *= 2;

         // The body is inset by the margin on the left, right and bottom and sits below the
         // header. For a 200x150 window at (100,50), margin 3 and header 20, the body is (103,70)
         // with size 194x127.
         pRichTextRectangle = new Rectangle(
            m_iScaledWidth + pPopupRectangle.X,
            lSubjectHeight + pPopupRectangle.Y,
            pPopupRectangle.Width - m_iScaledWidth * 2,
            pPopupRectangle.Height - ( lSubjectHeight + m_iScaledWidth ) );

         Size lSeeFile = FormsUtil.ImageScalingSizeSmall;
         // The close button is right-aligned inside the margin and centered in the first header
         // band only, even when the header is doubled. A 20-pixel band and a 16-pixel image give a
         // 2-pixel top offset.
         pCloseRecangle = new Rectangle( pPopupRectangle.Right - m_iScaledWidth - lSeeFile.Width,
            pPopupRectangle.Y + ( m_iPopupButtonHeight - lSeeFile.Height ) / 2,
            lSeeFile.Width, lSeeFile.Height );

         Size lActivated = FormsUtil.ImageScalingSize;
         // The icon uses the full-size image at the left margin and is centered in the same first
         // band.
         pIconRectangle = new Rectangle( pPopupRectangle.X + m_iScaledWidth,
            pPopupRectangle.Y + ( m_iPopupButtonHeight - lActivated.Height ) / 2, lActivated.Width,
            lActivated.Height );
      }

      /// <summary>
      /// Draws the popup.
      /// </summary>
      /// <param name="pGraphics">The graphics to draw to</param>
      /// <param name="pClipRect">Rectangle to clip to</param>
      /// <param name="pDocumentCanvas">The canvas of popup</param>
      /// <param name="pPopup">The popup to draw</param>
      /// <param name="pOffsetX">Offset X of popup</param>
      /// <param name="pOffsetY">Offset Y of popup</param>
      /// <param name="pActive">True if popup is active</param>
      public void DrawPopup(DradeZa.PDFGraphics.Rendering.APDFGraphics pGraphics,
                                 RectangleF pClipRect, DocumentCanvas pDocumentCanvas, AnnotationPopup pPopup,
                                 int pOffsetX, int pOffsetY, bool pActive)
      {
         Rectangle lWindowRectangle;
         Rectangle lRichTextRectangle;
         Rectangle lCloseButtonRectangle;
         Rectangle lIconRectangle;
         bool lCanComment = true;

         // Check for Annotation document security IsAccessible
         if( pPopup.Document.DocSecurityFlags.CanComment == false )
            lCanComment = false;

         // Check if popup is read only
         if( pPopup.ReadOnly == true )
            lCanComment = false;

        // Offsets shift every rectangle together; Draw always passes zero.
        GetPopupMetrics(pDocumentCanvas, pPopup, pOffsetX, pOffsetY, out lWindowRectangle,
           out lRichTextRectangle, out lCloseButtonRectangle, out lIconRectangle);

        // Nothing to draw
        if( pClipRect.IsEmpty == false && pClipRect.IntersectsWith( lWindowRectangle ) == false )
            return;

        // The Shadow
        IPDFGraphicsPath lPath = pGraphics.CreateGraphicsPathRoundedRectangle(lWindowRectangle, 3);
        // This clip excludes the window shape so the shadow only appears around it. It is
        // assigned to pGraphics and is reset right after the fill.
        IPDFClipPath lClipPath = pGraphics.CreateClipPath();
        lClipPath.MakeInfinite();
        lClipPath.Xor(lPath);
        pGraphics.ClipPath = lClipPath;

        // An activated parent makes the background, the body and the header text fully opaque
        // (alpha 255); otherwise they use alpha 224.
        bool lMouseOn = pPopup.PopupParent.ActivationState == Annotation.ActivationStateEnu.Activated;

        int lAlpha = lMouseOn ? 255 : 224;

        // The shadow path is the window moved half a pixel up and left and grown by 2.5 pixels,
        // with a larger corner radius. Under the clip that excludes the window, it shows as a thin
        // rim, mostly along the right and bottom edges.
        IPDFGraphicsPath lShadowPath = pGraphics.CreateGraphicsPathRoundedRectangle(new RectangleF(-.5f + lWindowRectangle.X,
           -0.5f + lWindowRectangle.Y, lWindowRectangle.Width + 2.5f, lWindowRectangle.Height + 2.5f), 4.5f);

        // These are ratios of a window 10 pixels smaller to its full size, for example 190/200 =
        // 0.95 for a width of 200. They are passed as the brush's last argument.
        float scaleX = (lWindowRectangle.Width - 10f) / lWindowRectangle.Width;
        float scaleY = (lWindowRectangle.Height - 10f) / lWindowRectangle.Height;

        IPDFBrush lShadowBrush = pGraphics.CreateBrush(lShadowPath, Color.Black,
           new Color[] { Color.FromArgb(32, 192, 192, 192) }, new PointF(scaleX, scaleY));

        pGraphics.FillPath(lShadowBrush, lShadowPath);
        lShadowBrush.Dispose();
        lShadowPath.Dispose();

        // The clip is cleared here so the window fill below is not excluded by the shadow clip.
        pGraphics.ResetClip();

        // The Window
        lClipPath = pGraphics.CreateClipPath();
        lClipPath.MakeInfinite();
        lClipPath.Xor(lRichTextRectangle);
        // The window takes the parent's FilterColor at the chosen alpha. The same colour decides
        // whether the header text is light or dark.
        Color lBackColor = Color.FromArgb(lAlpha, pPopup.PopupParent.FilterColor);

        SmoothingMode lOldSmoothing = pGraphics.SmoothingMode;
        // Smoothing is turned off only for the background fill and is restored right after.
        pGraphics.SmoothingMode = SmoothingMode.None;
        IPDFBrush lBackground = pGraphics.CreateBrush(lBackColor);
        pGraphics.FillPath(lBackground , lPath );
        pGraphics.SmoothingMode = lOldSmoothing;

         // The rich text
         pGraphics.ClipPath = pGraphics.CreateClipPath( lRichTextRectangle );

         // The width shrinks after the clip is set. The clip still covers the whole body, but the
         // white fill and the text stop short, leaving the strip where the scrollbar is painted
         // below.
         lRichTextRectangle.Width -= DocumentViewVScrollBar.DEFAULT_SCROLLBAR_WIDTH;

         // The rectangle is divided by the same factors the transform multiplies by, so it lands
         // back on the same pixels while the text renders in unscaled units. With a base scale of
         // 1.5, body X 150 becomes x 100 and is drawn back at 150.
         pGraphics.ScaleTransform( (float) Redline.BaseScaleX, (float) Redline.BaseScaleY );
         float scaledWidth = lRichTextRectangle.Width / Redline.BaseScaleX;
         float scaledHeight = lRichTextRectangle.Height / Redline.BaseScaleY;
         float x = lRichTextRectangle.X / Redline.BaseScaleX;
         float y = lRichTextRectangle.Y / Redline.BaseScaleY;
         RectangleF lScaledRectangle = new RectangleF( x, y,
            scaledWidth, scaledHeight);

         IPDFBrush lRichTextBackground = pGraphics.CreateBrush( Color.FromArgb( lAlpha, Color.White ) );
         // The finally block disposes the brush even if the fill throws.
         try
         {
            pGraphics.FillRectangle( lRichTextBackground, lScaledRectangle );
         }
         finally
         {
            if( lRichTextBackground != null )
               lRichTextBackground.Dispose();
         }

         // avoids the RichText changing color when mouse is over popup
         if( pPopup.Editing == false )
         {
            // High-quality smoothing applies only while the text renders and is restored right
            // after. While editing, no text is rendered here.
            SmoothingMode lOlderSmoothingForCBackClipMode = pGraphics.SmoothingMode;
            pGraphics.SmoothingMode = SmoothingMode.HighQuality;
            // An activated parent renders in Draw mode, any other state in Idle mode.
            ARTRenderer.RenderModeEnu lRenderMode = lMouseOn ? ARTRenderer.RenderModeEnu.Draw : ARTRenderer.RenderModeEnu.Idle;
            pPopup.PopupParent.RichText.Render( pGraphics, lScaledRectangle, lRenderMode, ARTRenderer.DisplayModeEnu.Editor );
            pGraphics.SmoothingMode = lOlderSmoothingForCBackClipMode;
         }

         // Clip and transform are cleared so the scrollbar, images and header text below use plain
         // screen pixels.
         pGraphics.ResetClip();
         pGraphics.ResetTransform();

         // Add a disabled scroll bar when not in edit mode        
         if (pPopup.Editing == false)
         {
            // The strip starts at the narrowed body's right edge and has exactly the width removed
            // earlier, so it fills the reserved space.
            Rectangle lScrollRectangle = new Rectangle(lRichTextRectangle.X + lRichTextRectangle.Width,
               lRichTextRectangle.Y, DocumentViewVScrollBar.DEFAULT_SCROLLBAR_WIDTH,
               lRichTextRectangle.Height);

            DocumentViewVScrollBar.PaintDisabled(pGraphics, lScrollRectangle);
         }

         // Dark backgrounds get white header text and light ones get black, both at the same
         // alpha.
         bool lDarkBackground = lBackColor.IsDark();

         // Interpolated drawing
         InterpolationMode lOldInterpolation = pGraphics.InterpolationMode;
         pGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

         // The close image appears only when commenting is allowed, matching MouseMove, which
         // offers the hand cursor only then.
         if( lCanComment )
         {
            // This is the button that closes the popup
            Bitmap lFileCloseBitmap = Mirilix.Properties.Resources.file_close_16x16;
            pGraphics.DrawImage(lFileCloseBitmap,lCloseButtonRectangle.X, lCloseButtonRectangle.Y, 
               lCloseButtonRectangle.Width, lCloseButtonRectangle.Height);
         }

         // The annotation's icon is drawn whether or not commenting is allowed.
         Image lImage = Annotation.GetImage(pPopup.PopupParent);
         pGraphics.DrawImage(lImage, lIconRectangle.X, lIconRectangle.Y, 
            lIconRectangle.Width, lIconRectangle.Height);

         pGraphics.InterpolationMode = lOldInterpolation;

         Color lTextColor = lDarkBackground ? Color.White : Color.Black;

         // the header text uses the same alpha as the background
         lTextColor = Color.FromArgb( lAlpha, lTextColor );

         // Subject Header 
         const TextFormatFlags lFlags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix |
            TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;

         // Measuring a single character gives the font's line height; only the height is used, to
         // center the text in the first band.
         Size lTempSize = TextRenderer.MeasureText( "t", pDocumentCanvas.Font,
            Size.Empty, lFlags );
         // Header text runs from 6 pixels right of the icon to the close button's X, so that space
         // stays reserved even when the button is not drawn.
         int lLeft = lIconRectangle.X + lIconRectangle.Width + 6;
         int lTop = lWindowRectangle.Y + ( m_iPopupButtonHeight - lTempSize.Height ) / 2;
         int lWidth = lCloseButtonRectangle.X - lLeft;
         int lHeight = lTempSize.Height;

         Rectangle lSubjectTextRectangle = new Rectangle( lLeft, lTop, lWidth, lHeight );

         // This default is restored only when RawGraphics exists, the same condition under which
         // the hint is changed.
         TextRenderingHint lOldTextRendering = TextRenderingHint.AntiAliasGridFit;
         if( pGraphics.RawGraphics != null )
         {
            lOldTextRendering
               = pGraphics.RawGraphics.TextRenderingHint;

            pGraphics.RawGraphics.TextRenderingHint =
               TextRenderingHint.AntiAliasGridFit;
         }

         // One brush serves the subject, the title and the date, and is disposed after the header
         // is done.
         IPDFBrush hTextBrush = pGraphics.CreateBrush(lTextColor);
         pGraphics.DrawString( pPopup.PopupParent.Subject, pDocumentCanvas.Font, hTextBrush,
                                      lSubjectTextRectangle, lFlags );

         if( PreferenceKeg.ShowAuthorAndDateInPopups )
         {
            // The second band runs from the text start to the right margin and is split in half:
            // title on the left, date right-aligned. With text start 130, window right 300 and
            // margin 3, the width is 167 and the midpoint 83, so the halves start at 130 and 213.
            lWidth = lWindowRectangle.Right - m_iScaledWidth - lLeft;
            int lMidPoint = lWidth / 2;

            Rectangle lAuthorRectangle = new Rectangle( lLeft,
                                                      lTop + m_iPopupButtonHeight,
                                                      lMidPoint,
                                                      lHeight );

            pGraphics.DrawString( pPopup.PopupParent.Title, pDocumentCanvas.Font,
                                         hTextBrush,
                                         lAuthorRectangle, lFlags );

            TextFormatFlags lDateAlignment = lFlags;
            lDateAlignment |= TextFormatFlags.Right;

            Rectangle lModDateRectangle = new Rectangle( lLeft + lMidPoint,
                                                         lTop + m_iPopupButtonHeight,
                                                         lMidPoint,
                                                         lHeight );

            System.DateTime lModDate = pPopup.PopupParent.ModDate;
            // ToShortDateString and ToShortTimeString format with the current culture, so the
            // header follows the user's locale.
            string lDateString = lModDate.ToShortDateString() + " " +
               lModDate.ToShortTimeString();

            pGraphics.DrawString(lDateString, pDocumentCanvas.Font,
                                         hTextBrush,
                                         lModDateRectangle, lDateAlignment );
        }

        if (pGraphics.RawGraphics != null)
           pGraphics.RawGraphics.TextRenderingHint = lOldTextRendering;

        // The window path and background brush are kept until here because the fill uses them;
        // they are released once painting no longer needs them.
        lPath.Dispose();
        lBackground.Dispose();
        hTextBrush.Dispose();

        //
        // Popup Pointer
        //
        if( pActive )
        {
           // Only the active popup gets a pointer toward its annotation.
           DocumentContext lContext = pDocumentCanvas.DocumentContext;

           // The annotation's outline comes back in PDF coordinates and is converted to screen
           // points in place.
           PointF[] lPixelPolygon = lContext.GetAnnotationDisplayPath( pPopup.PopupParent );
           for( int i = 0; i < lPixelPolygon.Length; i++ )
           {
              lPixelPolygon[ i ] = pDocumentCanvas.PDFToScreen( lPixelPolygon[ i ] );
           }

           // Pointers are not shown if the object overlaps the popup
           RectangleF lObjectRectangle = GraphicUtil.FindBoundingBoxPoints( lPixelPolygon );
           // When the outline's bounding box touches the window, no pointer is drawn.
           if( lObjectRectangle.IntersectsWith( lWindowRectangle ) == false )
           {
              // The clip removes the annotation's outline and the window from an infinite region,
              // so the pointer shows only in the gap between them. The intersection test above
              // keeps the two excluded shapes apart.
              IPDFClipPath xPath = pGraphics.CreateClipPath();
              xPath.MakeInfinite();

              IPDFGraphicsPath lPolygon = pGraphics.CreateGraphicsPath();
              lPolygon.AddLines( lPixelPolygon );
              lPolygon.CloseFigure();
              xPath.Xor( lPolygon );
              lPolygon.Dispose();

              // need to make sure they are not over popup
              xPath.Xor( lWindowRectangle );
              pGraphics.ClipPath = xPath;

              // The pointer is a triangle with its tip at the center of the outline's bounding
              // box. Its other two corners come from GraphicUtil.GetNormalFromLine with slopes +8
              // and -8 along the center-to-center line, and it is filled in the parent's
              // FilterColor.
              PointF lIntersectPoint = GraphicUtil.FindCenter( lObjectRectangle );
              PointF lPopupCenter = GraphicUtil.FindCenter( lWindowRectangle );

              float lButtonSlope = 8;
              PointF lNormalPointA = GraphicUtil.GetNormalFromLine( lPopupCenter, lIntersectPoint, lButtonSlope );
              PointF lNormalPointB = GraphicUtil.GetNormalFromLine( lPopupCenter, lIntersectPoint, -lButtonSlope );

              IPDFGraphicsPath lPointer = pGraphics.CreateGraphicsPath();
              lPointer.AddLine( lIntersectPoint, lNormalPointA );
              lPointer.AddLine( lNormalPointA, lNormalPointB );
              lPointer.CloseFigure();

              IPDFBrush lPointerBrush = pGraphics.CreateBrush( pPopup.PopupParent.FilterColor );
              try
              {
                 pGraphics.FillPath( lPointerBrush, lPointer );
              }
              finally
              {
                 if( lPointerBrush != null )
                    lPointerBrush.Dispose();
                 lPointer.Dispose();
              }

              // The pointer clip is cleared so later drawing on this graphics is not restricted.
              pGraphics.ResetClip();
           }
        }
      }
   }
}
