/*
 * Lets the user edit a PDF list-box form field in place while it is the current input annotation.
 * It draws the field's options over the page, keeps its own list of selected option indices with
 * an anchor/focus pair, and scrolls the rows with an embedded vertical scroll bar. Init copies the
 * field's selection, multi-select flag and top index into this state. Clicks and Up/Down/Space
 * keys then change the local selection, and Reset writes the first visible option and the selected
 * indices back to the list box. The scroll position is kept in PDF units and converted to and from
 * scroll-bar pixels with the page scale.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using DradeZa;
using DradeZa.Annotations;
using DradeZa.Forms;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache;
using DradeZa.Fonts.RichText;
using DradeZa.JavaScript;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Utilities.GUI.Support;

using Mirilix.Redline.View.Controls;
using Mirilix.Redline.View.DocumentTab;
using Mirilix.Redline.View.DocumentTab.PDFTab;

namespace Mirilix.Redline.View.Input.Edit
{
   public class EditFormListBoxFieldContent : DefaultInteraction
   {

    //////////////////////////////////////
    //              INTERNAL MOUSE STATE
    //
      private AnnotationWidget                                          m_oField;
      
      /// <summary>
      /// Scroll bar drawn along the right inner edge of the field. Its OnScroll event feeds
      /// SetScrollValue, and mouse events over it are forwarded to it.
      /// </summary>
      private DocumentViewVScrollBar                                    m_oVScrollBar;

      /// <summary>
      /// Vertical scroll offset in PDF units. GetOptionRect shifts every row by it, and
      /// GetScrollValue multiplies it by the page scale to get scroll-bar pixels.
      /// </summary>
      private float                                                     m_fTopOffset;
      /// <summary>
      /// Indices into Options of the selected items. The add paths re-sort it, Paint fills each
      /// entry light blue, and Reset or a commit-on-change hands it to the list box.
      /// </summary>
      private System.Collections.Generic.List<int>                                     m_iSelectedIndices;

      /// <summary>
      /// Anchor of Shift range selections; -1 when nothing is anchored.
      /// </summary>
      private int                                                       m_iStartHighlightPoint;
      /// <summary>
      /// Focus row, moved by clicks and arrow keys, toggled by Space, and drawn with the dashed
      /// focus rectangle; -1 when no row has focus.
      /// </summary>
      private int                                                       m_iEndHighlightPoint;

      /// <summary>
      /// True once a CommitOnSelChange change has already handed the selection to the list box, so
      /// Reset does not write it a second time. Every later selection change clears it.
      /// </summary>
      private bool                                                      m_bReseting;
      
      // Multiselect properties
      private bool                                                      m_bMultiSelect;

      ////////////////////////////////
      //       CONSTRUCTORS

      public EditFormListBoxFieldContent ( Redline pRedline ) : base ( pRedline )
      {
         // The bar is created once per interaction object and reused by every Init, so the
         // OnScroll handler is attached here and not in Init.
         m_oVScrollBar = new DocumentViewVScrollBar ( m_oRedline );

         m_oVScrollBar.OnScroll += this.OnVScroll;
         m_iSelectedIndices = new System.Collections.Generic.List<int> ();
         m_bReseting = false;
      }

      ////////////////////////////////
      //       PROPERTIES

      public override Boolean AllowAnnotationSelection
      {
         get
         {
            return false;
         }
      }

      public override Boolean AllowAnnotationTriggers
      {
         get
         {
            return true;
         }
      }

      public override Cursor Cursor
      {
         get
         {
            return Cursors.Default;
         }
      }

      ////////////////////////////////
      //       METHODS

      public override void OnBeforeDocumentTabPageSwitch ( ADocumentTab pDocTab )
      {
         // Switching document tabs leaves list editing by returning to pan/zoom mode.
         m_oRedline.CurrentInteractionMode = InteractionModeEnu.PanZoom;
      }

      /// <summary>
      /// Falls back to pan/zoom when the current input annotation is not a widget or its field is
      /// not a list box, but returns without changing mode when the active tab is not a PDF tab.
      /// The order matters: the bar is laid out before base.Init, the top offset is computed before
      /// the bar value is read from it, and UpdateScrollBar runs last so it can clamp that offset
      /// against the content height.
      /// </summary>
      public override void Init ()
      {
         DocumentView                                                  oDocumentView                                                  = this.ActiveDocumentView;
         PDFDocumentTab                                                oDocTab                                                        = oDocumentView.DocumentTab as PDFDocumentTab;

         if ( oDocTab == null )
         {
            return;
         }

         m_oField = m_oRedline.InputUI.CurrentInputAnnotation as AnnotationWidget;

         if ( m_oField == null )
         {
            m_oRedline.CurrentInteractionMode = InteractionModeEnu.PanZoom;

            return;
         }

         AcroFormFieldChoiceListBox                                    oListBox                                                       = m_oField.FormField as AcroFormFieldChoiceListBox;

         if ( oListBox == null )
         {
            m_oRedline.CurrentInteractionMode = InteractionModeEnu.PanZoom;

            return;
         }

         // This object is reused for each field, so the selection and the commit flag from an
         // earlier field are cleared here.
         m_iSelectedIndices.Clear ();
         m_bReseting = false;
         
         foreach ( AcroFormFieldChoice.ChoiceOptionItem oItem in oListBox.SelectedItems )
         {
            // An item that is not in Options (index -1) is skipped.
            int iIndex = oListBox.Options.IndexOf(oItem);
            if ( iIndex >= 0 )
            {
               m_iSelectedIndices.Add ( iIndex );
            }
         }

         // Anchor and focus start at the first and last selected index, in SelectedItems order. If
         // those map to options 2, 5 and 7, the anchor is 2 and the focus is 7.
         if ( m_iSelectedIndices.Count > 0 )
         {
            m_iStartHighlightPoint                                                  = m_iSelectedIndices[0];
             m_iEndHighlightPoint                                                  = m_iSelectedIndices[m_iSelectedIndices.Count - 1];
         }
         else
         {
            // With no selection, both are -1. The first Down key then moves the focus to row 0 (-1
            // + 1), and Up does nothing.
            m_iStartHighlightPoint                                                  = -1;
             m_iEndHighlightPoint                                                  = -1;
         }

         m_bMultiSelect                                                  = oListBox.MutliSelect;
         
         this.LayoutScrollBar ();

         base.Init ();

         Color                                                oBorderColor                                                  = m_oField.BorderColor;

         // A transparent border colour would leave the bar invisible, so black is used instead.
         if ( Annotation.IsColorTransparent(oBorderColor) )
         {
            oBorderColor                                                  = Color.Black;
         }

         m_oVScrollBar.Color                                                  = oBorderColor;

         // The offset comes from TopIndex. For example, TopIndex 3 with font size 10 gives 3 × 10
         // × 1.15 = 34.5 PDF units, which GetScrollValue turns into 69 pixels at a combined scale
         // of 2.
         this.InitTopOffset ();
         m_oVScrollBar.Value                                                  = this.GetScrollValue ();

         // If TopIndex would scroll past the last row, this pulls the offset back.
         this.UpdateScrollBar ();

         oDocumentView.Invalidate ();
      }

      /// <summary>
      /// Runs base.Reset first. If a field is open and its selection was not already committed on
      /// change, it hands the first fully visible option and the selected indices to the list box.
      /// Clearing m_oField means a second Reset does not touch the list box, and the whole view is
      /// invalidated to remove the overlay.
      /// </summary>
      public override void Reset ()
      {
         base.Reset ();

         if ( m_oField != null && ! m_bReseting )
         {
            AcroFormFieldChoiceListBox                                    oListBox                                     = m_oField.FormField as AcroFormFieldChoiceListBox;
           oListBox.SetOptimalTopIndex ( this.GetFirstVisibleOption () );
            oListBox.SetSelectedIndices ( m_iSelectedIndices );
         }

         m_oField = null;
         this.ActiveDocumentView.Invalidate ();
      }

      ////////////////////////////////
      //       SCROLL BAR

       private RectangleF GetFieldRect ()
       {
          // Widget rectangle in PDF space. Layout and hit tests start from it, and screen
          // positions are obtained through PDFToScreen.
          return m_oField.RectangleF;
       }

      /// <summary>
      /// Converts the PDF offset to scroll-bar pixels as offset × Scale × BaseScaleY, truncated
      /// toward zero. For example, 34.5 at scale 1.5 gives 51.75, so 51. The result is 0 when the
      /// tab is not a PDF tab.
      /// </summary>
      private int GetScrollValue ()
      {
         PDFDocumentTab                                                oDocTab                                                  = this.ActiveDocumentView.DocumentTab as PDFDocumentTab;

         if ( oDocTab == null )
         {
            return 0;
         }

         float                                                fScale                                                  = oDocTab.PageState.Scale * Redline.BaseScaleY;

         return (int)( m_fTopOffset * fScale );
      }

      /// <summary>
      /// Used only by Init, before the first GetScrollValue call.
      /// </summary>
      private void InitTopOffset ()
      {
         AcroFormFieldChoiceListBox                                    oListBox                                     = m_oField.FormField as AcroFormFieldChoiceListBox;
         int                                                iTopIndex                                                  = oListBox.TopIndex;

                // Scrolls by the line pitch of all options above TopIndex, so the stored top row
                // shows first.
                m_fTopOffset                                                  = iTopIndex * m_oField.FontSize * 1.15f;
      }

      /// <summary>
      /// Inverse of GetScrollValue: pixels divided by the same combined scale, so 69 pixels at
      /// scale 2 gives 34.5. The offset is left unchanged when the tab is not a PDF tab.
      /// </summary>
      private void SetScrollValue ( float args_fScrollValue )
      {
         PDFDocumentTab                                                oDocTab                                                  = this.ActiveDocumentView.DocumentTab as PDFDocumentTab;

         if ( oDocTab == null )
         {
            return;
         }

         float                                                fScale                                                  = oDocTab.PageState.Scale * Redline.BaseScaleY;

         m_fTopOffset                                                  = args_fScrollValue / fScale;
      }

      private void OnVScroll ( float args_fScrollValue )
      {
         // The bar value is truncated to a whole pixel before conversion, and only the field area
         // is repainted, not the whole view.
         this.SetScrollValue ( (int)args_fScrollValue );
         this.InvalidateField ();
      }
      
      private void InvalidateField ()
      {
         DocumentView                                                oDocumentView                                                  = this.ActiveDocumentView;
         RectangleF                                                oScreenRect                                                  = oDocumentView.PDFToScreen ( this.GetFieldRect () );

         // The repainted area extends 8 pixels beyond the field on every side.
         oScreenRect.Inflate ( 8f, 8f );
         using ( Region oRegion = new Region(oScreenRect) )
         {
            oDocumentView.Invalidate ( oRegion );
         }
      }

      internal override void OnBeforeLightRefresh()
      {
         // Brings the bar's range and position in line with the current zoom before a light
         // refresh.
         this.UpdateScrollBar();
      }

      /// <summary>
      /// Compares the field's height on screen with the height of all options at the current scale.
      /// For example, 12 options at font size 10 with border width 1 give 138 + 1.5 + 4 ≈ 143.5 PDF
      /// units, so 143 pixels at scale 1. In a 100-pixel field the bar is shown with Maximum 143,
      /// LargeChange 100 and SmallChange 11.5, and the scroll is clamped to at most 43.
      /// </summary>
      private void UpdateScrollBar ()
      {
         DocumentView                                                oDocumentView                                                  = this.ActiveDocumentView;
         PDFDocumentTab                                                oDocTab                                                  = oDocumentView.DocumentTab as PDFDocumentTab;

         if ( oDocTab == null )
         {
            return;
         }

         float                                                fScale                                                  = oDocTab.PageState.Scale * Redline.BaseScaleY;
         RectangleF                                                oFieldRect                                                  = this.GetFieldRect ();
         RectangleF                                                oScreenRect                                                  = oDocumentView.PDFToScreen ( oFieldRect );
         int                                                iVisibleHeight                                                  = (int)oScreenRect.Height;
         int                                                iContentHeight                                                  = (int)(this.GetContentHeight() * fScale);

         // Refresh is suspended while several bar properties change and resumed once they are all
         // set.
         m_oVScrollBar.SuspendRefresh ();

         if ( iVisibleHeight >= iContentHeight )
         {
            // When everything fits, the content height is raised to the visible height. Maximum
            // then equals LargeChange, so the clamp below brings any scroll back to 0.
            iContentHeight                                                  = iVisibleHeight;
                m_oVScrollBar.Visible                                                  = false;
         }
         else
         {
                m_oVScrollBar.Visible                                                  = true;
         }

         // A zero content height, as with a zero-height field, skips the range setup entirely.
         if ( iContentHeight > 0 )
         {
            float                                                fFontSize                                                  = m_oField.FontSize;

               m_oVScrollBar.Maximum                                                 = iContentHeight;
               m_oVScrollBar.LargeChange                                             = iVisibleHeight;
               // One arrow step moves by one line pitch in screen pixels. LargeChange pages by the
               // visible height in pixels.
               m_oVScrollBar.SmallChange                                             = fFontSize * 1.15f * fScale;

            int                                                iScrollValue                                                  = this.GetScrollValue ();

            // Stops the last page of rows from scrolling beyond the bottom. The clamp goes through
            // SetScrollValue so the stored PDF offset matches the clamped pixels.
            if ( iScrollValue > iContentHeight - m_oVScrollBar.LargeChange )
            {
               this.SetScrollValue ( (int)( iContentHeight - m_oVScrollBar.LargeChange ) );
            }
         }

             // The bar value is re-read from the possibly clamped offset, in both the hidden and
             // the visible case.
             m_oVScrollBar.Value                                                  = this.GetScrollValue ();
             m_oVScrollBar.ResumeRefresh ( true );
      }

      /// <summary>
      /// The bar is 20 pixels wide, full height, flush with the right edge of the field on screen.
      /// It narrows to a quarter of the height when the field is under 80 pixels tall; otherwise it
      /// narrows to half the width when the field is under 40 pixels wide. A 60-pixel-tall field
      /// gets a 15-pixel bar. Paint calls this every time, so the bar follows zoom and panning.
      /// </summary>
      private void LayoutScrollBar ()
      {
         DocumentView                                                oDocumentView                                                  = this.ActiveDocumentView;
         RectangleF                                                oScreenRect                                                  = oDocumentView.PDFToScreen ( m_oField.RectangleF );
         float                                                fBarWidth                                                  = 20f;

         if ( oScreenRect.Height < fBarWidth * 4f )
         {
                 fBarWidth                                                  = oScreenRect.Height / 4f;
         }
         else if ( oScreenRect.Width < fBarWidth * 2f )
         {
                 fBarWidth                                                  = oScreenRect.Width / 2f;
         }

         RectangleF                                                oBarRect                                                  = new RectangleF(oScreenRect.X + oScreenRect.Width - fBarWidth, oScreenRect.Y, fBarWidth, oScreenRect.Height);
             m_oVScrollBar.Bounds                                                  = oBarRect;
      }

      private float GetContentHeight ()
      {
         AcroFormFieldChoiceListBox                                    oListBox                                     = m_oField.FormField as AcroFormFieldChoiceListBox;
         
         // Total height of all options in PDF units, from the same formula the scroll bar and
         // paint code depend on.
         return this.GetOptionsHeight ( oListBox.Options.Count );
      }

      /// <summary>
      /// Gives the PDF rectangle of one row after scrolling and page rotation. The row's distance
      /// from the field's starting edge is (index + 1) line pitches plus 0.14999998 × font size,
      /// and its thickness is font size × (1 + 1.5 × 0.14999998). Unrotated, rows count down from Y
      /// + Height: with font 10, border 2, row 0 and no scroll, the offset is 13, the height is
      /// about 12.25 and the bottom is 15 below the top edge. A rotation of 90, 180 or 270 lays
      /// rows along X or reversed Y; any other remainder uses the unrotated layout.
      /// </summary>
      private RectangleF GetOptionRect ( int args_iOptionIdx )
      {
         float                                                fFontSize                                                  = m_oField.FontSize;
         float                                                fBorder                                                  = Math.Max ( 2f, m_oField.BorderWidth * 2f );
         // Why the 1.15f? "Leading" is a standard size.

         float                                                fLeadingGap                                                  = 0.14999998f;
         float                                                fOffset                                                  = (args_iOptionIdx + 1) * fFontSize * 1.15f + fLeadingGap * fFontSize;
         float                                                fRowHeight                                                  = fFontSize * (fLeadingGap * 1.5f + 1f);
         RectangleF                                                oFieldRect                                                  = m_oField.RectangleF;

         int                                                iRotation                                                  = m_oField.Page.Rotate % 360;

         switch ( iRotation )
         {
            case 90:
               return new RectangleF(oFieldRect.X + fOffset - m_fTopOffset - fRowHeight + fBorder, oFieldRect.Y + fBorder / 2f, fRowHeight, oFieldRect.Height - fBorder);

            case 180:
               return new RectangleF(oFieldRect.X + fBorder / 2f, oFieldRect.Y + fOffset - m_fTopOffset + fBorder - fRowHeight, oFieldRect.Width - fBorder, fRowHeight);

            case 270:
               return new RectangleF(oFieldRect.X - fOffset + m_fTopOffset - fBorder + oFieldRect.Width, oFieldRect.Y + fBorder / 2f, fRowHeight, oFieldRect.Height - fBorder);

            default:
               return new RectangleF(oFieldRect.X + fBorder / 2f, oFieldRect.Y + oFieldRect.Height - fOffset + m_fTopOffset - fBorder, oFieldRect.Width - fBorder, fRowHeight);
         }
      }

      /// <summary>
      /// Expects a point in PDF coordinates. The field rectangle is checked first, so rows scrolled
      /// outside the field cannot be hit. Returns the first row containing the point, or -1 for
      /// gaps such as the space below the last option.
      /// </summary>
      private int HitTestOption ( PointF args_oPoint )
      {
         AcroFormFieldChoiceListBox                                    oListBox                                     = m_oField.FormField as AcroFormFieldChoiceListBox;
         RectangleF                                                oFieldRect                                                  = this.GetFieldRect ();

         if ( oFieldRect.Contains ( args_oPoint ) )
         {
            for ( int iOption = 0; iOption < oListBox.Options.Count; iOption++ )
            {
               if ( this.GetOptionRect ( iOption ).Contains ( args_oPoint ) )
               {
                  return iOption;
               }
            }
         }

         return -1;
      }

      /// <summary>
      /// Returns the first option whose whole row lies inside the field, scanning from the top, or
      /// -1 when the list is empty or no row fits completely.
      /// </summary>
      private int GetFirstVisibleOption ()
      {
         AcroFormFieldChoiceListBox                                    oListBox                                     = m_oField.FormField as AcroFormFieldChoiceListBox;
         RectangleF                                                oFieldRect                                                  = this.GetFieldRect ();
         
         for ( int iOption = 0; iOption < oListBox.Options.Count; iOption++ )
         {
            RectangleF                                                oOptionRect                                                  = this.GetOptionRect ( iOption );

            if ( oFieldRect.Contains ( oOptionRect ) )
            {
               return iOption;
            }
         }

         return -1;
      }

      /// <summary>
      /// Count × line pitch, plus 0.14999998 × font size, plus twice the inset of max(2, 2 ×
      /// BorderWidth). For example, 3 options at font 12 with no border give 41.4 + 1.8 + 4 = 47.2.
      /// </summary>
      private float GetOptionsHeight ( int args_iOptionCount )
      {
         float                                                fFontSize                                                  = m_oField.FontSize;
         float                                                fBorder                                                  = Math.Max ( 2f, m_oField.BorderWidth * 2f );
         float                                                fHeight                                                  = fFontSize * 1.15f * args_iOptionCount;
         fHeight += fFontSize * 0.14999998f;
         fHeight += fBorder * 2f;

         return fHeight;
      }

      ////////////////////////////////
      //       MOUSE EVENTS

      public override void MouseDownLeft ( MouseEventArgs args_oEvent, Annotation args_oAnnotation )
      {
         // A click on the visible bar goes only to the bar. Its later moves and release reach it
         // through the IsMouseDownLeft checks in MouseMoveLeft and MouseUpLeft.
         if ( m_oVScrollBar.Visible && m_oVScrollBar.Bounds.Contains ( args_oEvent.Location ) )
         {
            m_oVScrollBar.MouseDownLeft ( args_oEvent );

            return;
         }

         // The field test is done in screen space, and the option hit test converts the click back
         // to PDF space.
         RectangleF                                                oScreenRect                                                  = this.ActiveDocumentView.PDFToScreen ( this.GetFieldRect () );

         if ( oScreenRect.Contains ( args_oEvent.Location ) )
         {
            bool                                                bShift                                                  = this.SHIFTDown;
            bool                                                bCtrl                                                  = this.CTRLDown;
            int                                                iOption                                                  = this.HitTestOption ( this.ActiveDocumentView.ScreenToPDF(args_oEvent.Location) );

            // A single-select list ignores clicks in gaps between or below rows. A multi-select
            // list continues with iOption at -1.
            if ( iOption < 0 && !m_bMultiSelect )
            {
               return;
            }

            AcroFormFieldChoiceListBox                                    oListBox                                     = m_oField.FormField as AcroFormFieldChoiceListBox;
            string                                                sOldValue                                                  = "";

            // An old value is passed only when exactly one item is selected; otherwise it is an
            // empty string.
            if ( m_iSelectedIndices.Count == 1 )
            {
               sOldValue                                                  = oListBox.Options[m_iSelectedIndices[0]].Value;
            }

            string                                                sOption                                                  = "";
            string                                                sValue                                                  = "";

            if ( iOption >= 0 )
            {
               sOption                                                  = oListBox.Options[iOption].Option;
               sValue                                                  = oListBox.Options[iOption].Value;
            }

            int                                                iSelStart                                                  = -1;
            int                                                iSelEnd                                                  = -1;
            RichTextCopyItem                                                oRichText                                                  = null;

            // ProcessKeystroke receives the old value, the clicked option's text and value, the
            // modifier state and CommitKeyEnu.UserMouse. Its ref results are not read afterwards
            // here.
            oListBox.ProcessKeystroke ( sOldValue, null, CommitKeyEnu.UserMouse, bShift, bCtrl, ref sOption, ref sValue, ref oRichText, ref iSelStart, ref iSelEnd );
                     // The clicked row becomes the focus, or -1 when a multi-select click hits a
                     // gap.
                     m_iEndHighlightPoint                                                  = iOption;
            m_bReseting = false;

            // A plain click, or any click in a single-select list, moves the anchor to the click
            // and leaves only that row selected, or nothing on a gap. With CommitOnSelChange the
            // selection goes to the list box at once, and m_bReseting stops Reset from sending it
            // again.
            if ( ! bShift && ! bCtrl || ! m_bMultiSelect )
            {
               m_iStartHighlightPoint                                                  = m_iEndHighlightPoint;
               m_iSelectedIndices.Clear ();

               if ( m_iEndHighlightPoint >= 0 )
               {
                  m_iSelectedIndices.Add ( m_iEndHighlightPoint );
               }

               if ( oListBox.CommitOnSelChange )
               {
                  m_bReseting = true;
                  oListBox.SetOptimalTopIndex ( this.GetFirstVisibleOption () );
                  oListBox.SetSelectedIndices ( m_iSelectedIndices );
               }
            }
            else if ( ! bShift && bCtrl != false )
            {
               // Ctrl alone toggles the clicked row and leaves the anchor in place. A click on a
               // gap changes nothing.
               if ( m_iEndHighlightPoint >= 0 )
               {
                  if ( m_iSelectedIndices.Contains(m_iEndHighlightPoint) )
                  {
                     m_iSelectedIndices.RemoveAll ( x => x == iOption );
                  }
                  else
                  {
                     m_iSelectedIndices.Add ( iOption );
                  }

                  // Add appends at the end, so sorting restores ascending order.
                  m_iSelectedIndices.Sort ();
               }
            }
            else
            {
               // Shift alone replaces the selection with the anchor-to-focus range. Shift with
               // Ctrl adds that range to what is already selected.
               if ( ! bCtrl )
               {
                  m_iSelectedIndices.Clear ();
               }

               // Adds every missing index between anchor and focus. With anchor 5 and a click on
               // row 2, rows 2 to 5 are added. Without an anchor, the clicked row becomes the
               // anchor, so only that row is added.
               if ( m_iEndHighlightPoint >= 0 )
               {
                  if ( m_iStartHighlightPoint < 0 )
                  {
                     m_iStartHighlightPoint = m_iEndHighlightPoint;
                  }

                  for ( int iIndex = Math.Min(m_iStartHighlightPoint, m_iEndHighlightPoint); iIndex <= Math.Max(m_iStartHighlightPoint, m_iEndHighlightPoint); iIndex++ )
                  {
                     if ( ! m_iSelectedIndices.Contains(iIndex) )
                     {
                        m_iSelectedIndices.Add ( iIndex );
                     }
                  }

                  m_iSelectedIndices.Sort ();
               }
            }

            // Only the field is repainted. The list box itself is updated only by a
            // commit-on-change or by Reset.
            this.InvalidateField();
         }
         else
         {
            // A click outside the field ends list editing and passes the same mouse-down to
            // InputUI.
            m_oRedline.SetInteractionMode ( InteractionModeEnu.PanZoom );
            m_oRedline.InputUI.MouseDown ( args_oEvent );
         }
      }

      public override void MouseMove ( DocumentView args_oDocumentView, MouseEventArgs args_oEvent, Annotation args_oAnnotation )
      {
         // Hovering over the visible bar is sent to the bar instead of the default handling.
         if ( m_oVScrollBar.Visible && m_oVScrollBar.Bounds.Contains (args_oEvent.Location ) )
         {
            m_oVScrollBar.MouseMove ( args_oEvent );
            return;
         }

         base.MouseMove ( args_oDocumentView, args_oEvent, args_oAnnotation );
      }

      public override void MouseMoveLeft ( MouseEventArgs args_oEvent, Annotation args_pAnnotation )
      {
         // Once the bar has taken the mouse-down, drags keep going to it even after the pointer
         // leaves its bounds.
         if ( m_oVScrollBar.IsMouseDownLeft )
         {
            m_oVScrollBar.MouseMoveLeft ( args_oEvent );
            return;
         }

         base.MouseMoveLeft ( args_oEvent, args_pAnnotation );
      }

      public override void MouseUpLeft ( MouseEventArgs args_oEvent, Annotation args_pAnnotation )
      {
         if ( m_oVScrollBar.IsMouseDownLeft )
         {
            // The release that ends a bar drag is not passed on to the base handler.
            m_oVScrollBar.MouseUpLeft ( args_oEvent );

            return;
         }

         base.MouseUpLeft ( args_oEvent, args_pAnnotation );
      }

      public override void KeyDown ( KeyEventArgs args_oEvent )
      {
         AcroFormFieldChoiceListBox                                    oListBox                                     = m_oField.FormField as AcroFormFieldChoiceListBox;

         // With no options, every key, including keys the base would handle, is ignored.
         if ( oListBox.Options.Count == 0 )
         {
            return;
         }

         bool                                                bShift                                                  = m_oRedline.InputUI.SHIFTDown;
         bool                                                bCtrl                                                  = m_oRedline.InputUI.CTRLDown;
         int                                                iNewHighlight                                                  = m_iEndHighlightPoint;
         bool                                                bMoved                                                  = false;

         switch ( args_oEvent.KeyCode )
         {
            case Keys.Up:
            {
               // Up does nothing at row 0 or when there is no focus (-1).
               if ( m_iEndHighlightPoint <= 0 )
               {
                  return;
               }

                     iNewHighlight                                                  = m_iEndHighlightPoint - 1;
                     bMoved                                                  = true;
                  break;
            }

            case Keys.Down:
            {
               // Down stops at the last row. From no focus (-1) it moves to row 0.
               if ( m_iEndHighlightPoint == oListBox.Options.Count - 1 )
               {
                  return;
               }

                     iNewHighlight                                                  = m_iEndHighlightPoint + 1;
                     bMoved                                                  = true;
                  break;
            }

            case Keys.Space:
            {
               // Space toggles the focused row in a multi-select list. It does not call
               // ProcessKeystroke, but the field is still repainted at the end.
               if ( ! m_bMultiSelect || m_iEndHighlightPoint < 0 )
               {
                  return;
               }

               m_bReseting = false;

               if ( m_iSelectedIndices.Contains(m_iEndHighlightPoint) )
               {
                  m_iSelectedIndices.RemoveAll ( x => x == m_iEndHighlightPoint );
               }
               else
               {
                  m_iSelectedIndices.Add ( m_iEndHighlightPoint );
                  m_iSelectedIndices.Sort ();
               }
            }
            break;
            default:
               base.KeyDown ( args_oEvent );
               return;
         }

         // Only arrow moves call ProcessKeystroke, using the new row's text and value with the
         // same arguments as a mouse click.
         if ( bMoved )
         {
            string                                                sOldValue                                                  = "";

            if ( m_iSelectedIndices.Count == 1 )
            {
               sOldValue                                                  = oListBox.Options[m_iSelectedIndices[0]].Value;
            }

            int                                                iSelStart                                                  = -1;
            int                                                iSelEnd                                                  = -1;
            RichTextCopyItem                                                oRichText                                                  = null;

            string                                                sOption                                                  = oListBox.Options[iNewHighlight].Option;
            string                                                sValue                                                  = oListBox.Options[iNewHighlight].Value;
            
            oListBox.ProcessKeystroke ( sOldValue, null, CommitKeyEnu.UserMouse, bShift, bCtrl, 
                ref sOption, ref sValue, ref oRichText, ref iSelStart, ref iSelEnd );

                     m_iEndHighlightPoint                                                  = iNewHighlight;
            m_bReseting = false;

            // As with a click, a plain arrow key or any arrow key in a single-select list moves
            // the selection to the new row and commits it if CommitOnSelChange is set.
            if ( ! bShift && ! bCtrl || ! m_bMultiSelect )
            {
               m_iStartHighlightPoint                                                  = m_iEndHighlightPoint;
               m_iSelectedIndices.Clear ();

               if ( m_iEndHighlightPoint >= 0 )
               {
                  m_iSelectedIndices.Add ( m_iEndHighlightPoint );
               }

               if ( oListBox.CommitOnSelChange )
               {
                  this.m_bReseting = true;
                  oListBox.SetOptimalTopIndex ( this.GetFirstVisibleOption () );
                  oListBox.SetSelectedIndices ( m_iSelectedIndices );
               }
            }
            else if ( bShift )
            {
               // Shift with an arrow key replaces the selection with the anchor-to-focus range.
               // With anchor 3, pressing Shift+Down twice gives focus 5 and selection 3, 4, 5.
               // Ctrl with an arrow key and no Shift matches neither branch, so only the focus
               // moves.
               m_iSelectedIndices.Clear ();

               if ( m_iStartHighlightPoint < 0 )
               {
                  m_iStartHighlightPoint = m_iEndHighlightPoint;
               }

               int                                                iFirst                                                  = Math.Min ( m_iStartHighlightPoint, m_iEndHighlightPoint );
               int                                                iLast                                                  = Math.Max ( m_iStartHighlightPoint, m_iEndHighlightPoint );

               for ( int iIndex = iFirst; iIndex <= iLast; iIndex++ )
               {
                  m_iSelectedIndices.Add ( iIndex );
               }

               m_iSelectedIndices.Sort ();
            }
         }

         // Reached for every handled key, including Space.
         this.InvalidateField ();
      }

      ////////////////////////////////
      //       PAINT

      public override void Paint ( DocumentView pDocumentView, APDFGraphics pGraphics )
      {
         // Layout is redone on each paint so the bar tracks zoom and panning. Drawing order is
         // background, border, selection fills, focus rectangle, option text, and finally the bar
         // on top.
         this.LayoutScrollBar ();

         PDFDocumentTab                                                oDocTab                                                  = pDocumentView.DocumentTab as PDFDocumentTab;
         // Pen width and text scale use BaseScaleX, while the scroll conversions use BaseScaleY.
         float                                                fScale                                                  = oDocTab.PageState.Scale * Redline.BaseScaleX;
         RectangleF                                                oScreenRect                                                  = pDocumentView.PDFToScreen ( this.GetFieldRect () );
         Color                                                oBackColor                                                  = m_oField.BackgroundColor;

         if ( Annotation.IsColorTransparent(oBackColor) )
         {
            // A transparent background is painted white.
            oBackColor                                                  = Color.White;
         }

         SolidBrush                                                oBackBrush                                                  = new SolidBrush(oBackColor);

         pGraphics.FillRectangle ( oBackBrush, oScreenRect );
         oBackBrush.Dispose ();

         float                                                fBorderWidth                                                  = m_oField.BorderWidth;
         RectangleF                                                oInnerRect                                                  = oScreenRect;

         // The border is stroked on the field rectangle inset by half the border width in PDF
         // units, so the stroke stays inside the field. The inner rectangle is then shrunk by half
         // the scaled pen width to leave the area inside the stroke. For example, border 2 at
         // scale 1.5 is inset 1 PDF unit, drawn with a 3-pixel pen, and shrunk 1.5 pixels further.
         if ( fBorderWidth > 0f )
         {
            oInnerRect                                                  = this.GetFieldRect ();
            oInnerRect.Inflate ( -(fBorderWidth / 2f), -(fBorderWidth / 2f) );
            oInnerRect                                                  = pDocumentView.PDFToScreen ( oInnerRect );

            Pen                                                oBorderPen                                                  = new Pen(m_oField.BorderColor, fBorderWidth * fScale);

            pGraphics.DrawRectangle ( oBorderPen, oInnerRect );
            oBorderPen.Dispose ();
            oInnerRect.Inflate ( -(fBorderWidth * fScale / 2f), -(fBorderWidth * fScale / 2f) );
         }

         // Clipping to the inner area keeps the fills of partly scrolled rows off the border.
         pGraphics.Clip = new Region(oInnerRect);

         foreach ( int iSelected in m_iSelectedIndices )
         {
            RectangleF                                                oOptionRect                                                  = pDocumentView.PDFToScreen ( this.GetOptionRect(iSelected) );
            Brush                                                oSelBrush                                                  = new SolidBrush(ColorUtil.BB_LIGHTBLUE);
           
           pGraphics.FillRectangle ( oSelBrush, oOptionRect );
            oSelBrush.Dispose ();
         }

         pGraphics.ResetClip ();
         RectangleF                                                oFocusRect;

         // The dashed focus rectangle appears only in multi-select lists and is drawn without the
         // clip. Its right edge is stretched to the inner area's edge, or to the bar's left edge
         // when the bar is visible and further left. It is then inset by half a pixel so the
         // 1-pixel pen lands inside.
         if ( m_iEndHighlightPoint >= 0 && m_bMultiSelect == true)
         {
            oFocusRect                                                  = pDocumentView.PDFToScreen ( this.GetOptionRect(m_iEndHighlightPoint) );
            
            float                                                fRight                                                  = oInnerRect.X + oInnerRect.Width;

            if ( m_oVScrollBar.Visible )
            {
               if ( m_oVScrollBar.Bounds.X < fRight )
               {
                  fRight = m_oVScrollBar.Bounds.X;
               }
            }

            oFocusRect.Width                                                  = fRight - oFocusRect.X;
            oFocusRect.Inflate ( -0.5f, -0.5f );

            Pen                                                oFocusPen                                                  = new Pen(Color.Black, 1f);

               oFocusPen.DashPattern                                                  = new float[] {2f, 2f};
            pGraphics.DrawRectangle ( oFocusPen, oFocusRect );
            oFocusPen.Dispose ();
         }

         // The clip is set again so option text cannot spill over the border.
         pGraphics.Clip = new Region(oInnerRect);

         float                                                fFontSize;

         System.Drawing.Drawing2D.Matrix                                                oOldTransform                                                  = pGraphics.Transform;
         AcroFormFieldChoiceListBox                                    oListBox                                     = m_oField.FormField as AcroFormFieldChoiceListBox;
         FontItem.AFontItem                                                oFontItem                                                  = m_oField.FontItem;
         AFont                                                oFont                                                  = oFontItem.Font;
         fFontSize = m_oField.FontSize;

         float                                                fScaledFontSize                                                  = fFontSize * fScale;

         // The text inset is the same max(2, 2 × BorderWidth) used by row layout, converted to
         // pixels.
         fBorderWidth = Math.Max ( 2f, fBorderWidth * 2f ) * fScale;
         
         float                                                fScrollOffset                                                  = this.GetScrollValue ();
         
         // These transforms place the origin at the field's top-left in screen pixels, moved up by
         // the scroll and in by the inset. They scale one unit to the scaled font size and then
         // drop one unit, so the first baseline sits one font size below the top. Each row
         // afterwards advances 1.15 units, one line pitch.
         pGraphics.TranslateTransform ( oScreenRect.X + fBorderWidth, oScreenRect.Y - fScrollOffset + fBorderWidth );
         pGraphics.ScaleTransform ( fScaledFontSize, fScaledFontSize );
         pGraphics.TranslateTransform ( 0f, 1f );
         SolidBrush                                                oTextBrush                                                  = new SolidBrush(m_oField.TextColor);

         for ( int iOption = 0; iOption < oListBox.Options.Count; iOption++ )
         {
            // Recomputes the same baseline in screen pixels only to test visibility, using the
            // font's Ascent and Descent scaled by font size / 1000. Rows entirely outside the
            // field's screen rectangle are skipped, but the translation at the end of the loop
            // still runs, so later rows stay aligned.
            float fBaseline = oScreenRect.Y - fScrollOffset + fBorderWidth + fScaledFontSize;
            fBaseline += iOption * fScaledFontSize * 1.15f;
            
            float fTop = fBaseline - fScaledFontSize * (oFontItem.Ascent / 1000f);
            float fBottom = fBaseline - fScaledFontSize * (oFontItem.Descent / 1000f);

            if ( fBottom >= oScreenRect.Top && fTop <= oScreenRect.Bottom )
            { 
               AcroFormFieldChoice.ChoiceOptionItem                                                 oItem = oListBox.Options[iOption];
               // Selected rows are drawn in white over their blue fill, and other rows in the
               // field's text colour. Options with null text are skipped.
               Brush                                                oBrush                                                  = m_iSelectedIndices.IndexOf(iOption) >= 0 ? Brushes.White : oTextBrush;

               string                                           sText = oItem.Option;
               if ( sText != null )
               {
                  oFont.DrawString ( pGraphics, oBrush, sText, (int)fFontSize );
               }
            }
            
            pGraphics.TranslateTransform ( 0f, 1.15f );
         }

         oTextBrush.Dispose ();
         // The transform and clip are restored before the bar is painted, so the bar is drawn in
         // plain screen coordinates above the options.
         pGraphics.Transform = oOldTransform;
         pGraphics.ResetClip ();
         m_oVScrollBar.Paint ( pGraphics );
     }
   }
}
