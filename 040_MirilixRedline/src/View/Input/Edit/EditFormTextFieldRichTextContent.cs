/*
 * Edits the value of a text form field in place, using the inherited rich text editor drawn over
 * the field's widget. Init takes the widget from FormHelper and falls back to pan/zoom if it is
 * missing or not a text field. Multiline fields that allow scrolling get a vertical scroll bar,
 * and single-line ones get a horizontal offset. Offsets are kept in PDF units and scaled by the
 * current zoom when read, so they survive zoom changes. Key presses and selection drags call
 * ForceCursorVisible to scroll the caret into view. Leaving the mode commits through the field's
 * SetValue, and a rejected value keeps the user editing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using DradeZa;
using DradeZa.Annotations;
using DradeZa.ExceptionHandling;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.Forms;
using DradeZa.JavaScript;
using DradeZa.PDFGraphics.HighLevel;
using DradeZa.PDFGraphics.Structure;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Printing;

using Mirilix.Redline.View;
using Mirilix.Redline.View.Controls;
using Mirilix.Redline.View.DocumentTab;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using Mirilix.Redline.View.DocumentTab.ReviewTab;

namespace Mirilix.Redline.View.Input.Edit
{
    public class EditFormTextFieldRichTextContent : AEditRichText
    {
        AnnotationWidget m_pWidget;
        DocumentViewVScrollBar m_oVScrollBar;
        /// <summary>
        /// The scroll offsets are stored in PDF units, not pixels. The VScrollOffset and
        /// HScrollOffset getters multiply them by the current zoom.
        /// </summary>
        float m_fVScrollOffset;
        float m_fHScrollOffset;
        /// <summary>
        /// Set in Init and mutually exclusive: Y for multiline fields that allow scrolling, X for
        /// single-line fields that allow scrolling, and neither when scrolling is disabled.
        /// </summary>
        bool m_ScrollableInY;
        bool m_ScrollableInX;

        public EditFormTextFieldRichTextContent(Redline pRedline) : base(pRedline)
        {
            m_pWidget = null;
            m_fVScrollOffset = 0f;
            m_fHScrollOffset = 0f;
            m_ScrollableInY = false;
            m_ScrollableInX = false;


            // The scroll bar is created once per instance and reused for every field edited. Its
            // scroll events and the editor's text changes keep the bar and the offset in sync.
            m_oVScrollBar = new DocumentViewVScrollBar(m_oRedline);
            m_oVScrollBar.OnScroll += new DocumentViewVScrollBar.ScrollHandler(On_VScroll);

            m_oRichTextEditor.OnTextChanged += new PDFRichText.PDFRichTextHandler(On_TextChanged);
        }

        public override bool AllowAnnotationTriggers { get { return true; } }
        protected override Annotation Annotation { get { return m_pWidget; } }

        /// <summary>
        /// Sets the commit mode to Tab so CommitText passes CommitKeyEnu.Tab to the field. The tab
        /// control moves back or forward only when leaving the mode succeeded, that is, when the
        /// value was accepted.
        /// </summary>
        protected override void OnTabKey(bool pShift)
        {
            PDFDocumentTab pPDFTab = ActiveDocumentView.DocumentTab as PDFDocumentTab;
            if (pPDFTab == null)
                return;

            m_eCommitMode = CommitModeEnu.Tab;
            if(LeaveMode(InteractionModeEnu.PanZoom))
            {
                if (pShift)
                {
                    pPDFTab.TabControl.PagePrev();
                }
                else
                {
                    pPDFTab.TabControl.PageNext();
                }
            }
        }

        public override bool ShowContextMenuProperties { get { return false; } }
        public override bool SupportCopy { get { return !RichText.Password; } }


        /// <summary>
        /// If the committed value is rejected, Init reloads the field, the text is selected so the
        /// user can retype it, and false keeps the current mode. The finally clears the dirty flag
        /// in both cases, so a later leave without new edits does not commit again.
        /// </summary>
        protected override bool LeaveMode(InteractionModeEnu pNewInterractionMode)
        {
            if(m_oRichTextEditor.Dirty)
            {
                try
                {
                    if (!CommitText())
                    {
                        Init();
                        m_oRichTextEditor.SelectAll();
                        return false;
                    }
                }
                finally
                {
                    m_oRichTextEditor.ClearDirty();
                }
            }

            return base.LeaveMode(pNewInterractionMode);
        }

        public override void Init()
        {
            PDFDocumentTab pPDFTab = ActiveDocumentView.DocumentTab as PDFDocumentTab;
            if (pPDFTab == null)
                return;

            m_pWidget = m_oRedline.FormHelper.CurrentInputAnnotation as AnnotationWidget;
            if (m_pWidget == null)
            {
                m_oRedline.CurrentInteractionMode = InteractionModeEnu.PanZoom;
                return;
            }

            // Only text fields can be edited here. Any other field type drops back to pan/zoom
            // before the base editor is initialised.
            AcroFormFieldText pField = m_pWidget.FormField as AcroFormFieldText;
            if (pField == null)
            {
                m_oRedline.CurrentInteractionMode = InteractionModeEnu.PanZoom;
                return;
            }

            ComputeVScrollBarBounds();
            base.Init();

            // A transparent widget border would make the scroll bar invisible, so black is used
            // instead.
            Color oColor = m_pWidget.BorderColor;
            if (Annotation.IsColorTransparent(oColor))
                oColor = Color.Black;

            m_oVScrollBar.Color = oColor;
            m_oVScrollBar.Visible = false;

            m_ScrollableInY = (!pField.DoNotScroll && pField.Multiline);
            m_ScrollableInX = (!pField.DoNotScroll && !pField.Multiline);
            // Both offsets and the bar position start at zero for every field edited, so scrolling
            // from a previous field is not carried over.
            SetVScrollOffset(0);
            SetHScrollOffset(0);
            m_oVScrollBar.Value = 0f;

            UpdateVScrollBar();
        }

        public override void Reset()
        {
            base.Reset();
            m_pWidget = null;
        }

        /// <summary>
        /// Converts the stored PDF offset to screen pixels. With a combined zoom of 1.5, a stored
        /// offset of 10 reads as 15 pixels. Fields that do not scroll vertically always report 0.
        /// </summary>
        public override int VScrollOffset
        {
            get
            {
                if (!m_ScrollableInY)
                    return 0;

                PDFDocumentTab pPDFTab = ActiveDocumentView.DocumentTab as PDFDocumentTab;
                if (pPDFTab == null)
                    return 0;

                float fZ = pPDFTab.TabControl.Scale * Redline.BaseScaleY;

                return (int)(m_fVScrollOffset * fZ);
            }
        }

        /// <summary>
        /// The inverse of VScrollOffset: 30 pixels at a combined zoom of 1.5 is stored as 20 PDF
        /// units.
        /// </summary>
        private void SetVScrollOffset(int pOffset)
        {
            PDFDocumentTab pPDFTab = ActiveDocumentView.DocumentTab as PDFDocumentTab;
            if (pPDFTab == null)
                return;

            float fZoom = pPDFTab.TabControl.Scale * Redline.BaseScaleY;

            m_fVScrollOffset = pOffset / fZoom;
        }

        public override int HScrollOffset
        {
            get
            {
                if (!m_ScrollableInX)
                    return 0;

                PDFDocumentTab pPDFTab = ActiveDocumentView.DocumentTab as PDFDocumentTab;
                if (pPDFTab == null)
                    return 0;

                float fZ = pPDFTab.TabControl.Scale * Redline.BaseScaleX;

                return (int)(m_fHScrollOffset * fZ);
            }
        }

        private void SetHScrollOffset(int pOffset)
        {
            PDFDocumentTab pPDFTab = ActiveDocumentView.DocumentTab as PDFDocumentTab;
            if (pPDFTab == null)
                return;

            float fZoom = pPDFTab.TabControl.Scale * Redline.BaseScaleX;

            m_fHScrollOffset = pOffset / fZoom;
        }

        /// <summary>
        /// Inflates the invalidated area by 8 pixels so the widget border around the text area is
        /// repainted too.
        /// </summary>
        private void On_VScroll(float pOffset)
        {
            SetVScrollOffset((int)pOffset);

            RectangleF oRect = ActiveDocumentView.PDFToScreen(TextArea);
            oRect.Inflate(8f, 8f);
            ActiveDocumentView.Invalidate(Rectangle.Round(oRect));
        }
        internal override void OnBeforeLightRefresh()
        {
            UpdateVScrollBar();
        }

        private bool ScrollableInXorY
        {
            get { return m_ScrollableInY || m_ScrollableInX; }
        }

        /// <summary>
        /// Scrolls the field so the caret stays visible. Vertically, it uses the difference between
        /// the caret ends and the text area edges, clamped to the scroll bar's range. Horizontally,
        /// it keeps a margin inside the edges. After a delete, it can scroll back left so no empty
        /// space is left past the end of the text. It repaints only when an offset actually
        /// changed.
        /// </summary>
        public void ForceCursorVisible(bool pDidDelete)
        {
            if (ScrollableInXorY)
            {
                PointF[] pCursor = m_oRichTextEditor.GetCursor();
                PointF oCursorA = ConvertRichTextToDocumentView(pCursor[0].X, pCursor[0].Y);
                PointF oCursorB = ConvertRichTextToDocumentView(pCursor[1].X, pCursor[1].Y);

                RectangleF oRect = ActiveDocumentView.PDFToScreen(TextArea);
                int nHeight = (int)oRect.Height;
                int nWidth = (int)oRect.Width;

                //This edit box is scrollable in y (multi - line aka vertically)
                bool bChanged = false;
                if (m_ScrollableInY)
                {
                    float fDiff = 0;
                    // The first cursor point is tested against the top edge and the second against
                    // the bottom edge. For a text area at y 100 with height 50 and a caret bottom
                    // at 160, fDiff is 10 and the offset grows by 10 pixels.
                    if (oCursorA.Y < oRect.Y)
                    {
                        fDiff = oCursorA.Y - oRect.Y;
                    }
                    else if (oCursorB.Y > oRect.Y + nHeight)
                    {
                        fDiff = oCursorB.Y - (oRect.Y + nHeight);
                    }

                    if (fDiff != 0)
                    {
                        // The largest offset is Maximum minus LargeChange, the total content
                        // height less the visible height, so the last line can reach the bottom
                        // but not go past it.
                        int nMax = (int)(m_oVScrollBar.Maximum - m_oVScrollBar.LargeChange);
                        int nOffset = VScrollOffset;

                        nOffset += (int)fDiff;
                        if (nOffset < 0)
                            nOffset = 0;
                        else if (nOffset > nMax)
                            nOffset = nMax;

                        SetVScrollOffset(nOffset);
                        m_oVScrollBar.Value = nOffset;
                        bChanged = true;
                    }
                }

                //This edit box is scrollable in x
                if (m_ScrollableInX)
                {
                    PDFDocumentTab oPDFTab = ActiveDocumentView.DocumentTab as PDFDocumentTab;
                    // The margin is twice the border width, but at least 2 PDF units, scaled to
                    // pixels. With a border of 1.5 and a combined zoom of 2, the margin is 6
                    // pixels.
                    float fHorizMargin = (Math.Max(2f, BorderWidth * 2f)) * oPDFTab.TabControl.Scale * Redline.BaseScaleX;

                    float fDiff = 0f;
                    if (oCursorA.X < oRect.X)
                    {
                        fDiff = (oCursorA.X - oRect.X) - fHorizMargin;
                    }
                    else if (oCursorA.X > oRect.X + nWidth - fHorizMargin)
                    {
                        fDiff = (oCursorA.X - (oRect.X + nWidth)) + fHorizMargin;
                    }
                    else if (m_fHScrollOffset != 0)
                    {
                        // After deleting while already scrolled, a text end that now lies left of
                        // the right margin gives a negative fDiff. The offset then shrinks so the
                        // text end sits at the margin, stopping at 0.
                        if (pDidDelete)
                        {
                            PointF oCursor = m_oRichTextEditor.GetEndCursorPosition();
                            oCursor = ConvertRichTextToDocumentView(oCursor.X, oCursor.Y);

                            if (oCursor.X < oRect.X + nWidth - fHorizMargin)
                            {
                                fDiff = (oCursor.X - (oRect.X + nWidth)) + fHorizMargin;
                            }
                        }
                    }

                    if (fDiff != 0)
                    {
                        int nOffset = HScrollOffset;
                        nOffset += (int)fDiff;
                        // Only a lower bound is applied horizontally, since no scroll bar supplies
                        // an upper limit.
                        if (nOffset < 0)
                            nOffset = 0;

                        SetHScrollOffset(nOffset);
                        bChanged = true;
                    }
                }

                if (bChanged)
                {
                    InvalidateRichText(false);
                }
            }
        }

        /// <summary>
        /// Sizes the scroll bar from the visible height and the wrapped content height, both in
        /// pixels. If the content fits, the bar is hidden and its maximum equals the visible
        /// height. Otherwise, with a visible height of 50 and content of 120, the offset is clamped
        /// to at most 70. Refresh is suspended so the several property changes repaint only once.
        /// </summary>
        private void UpdateVScrollBar()
        {
            if (m_oRichTextEditor != null && m_ScrollableInY)
            {
                DocumentView oView = ActiveDocumentView;
                PDFDocumentTab oPDFTab = oView.DocumentTab as PDFDocumentTab;
                if (oPDFTab == null)
                    return;

                float flZ = oPDFTab.TabControl.Scale * Redline.BaseScaleY;

                RectangleF oBounds = TextArea;

                int nTextHeight;
                // On pages rotated by 90 or 270 degrees the text runs along the widget's width, so
                // the width gives the visible text height.
                switch (m_oRedline.ActivePage.Rotate % 360)
                {
                    case 90:
                    case 270:
                        nTextHeight = (int)(flZ * oBounds.Width);
                        break;
                    default:
                        nTextHeight = (int)(flZ * oBounds.Height);
                        break;
                }

                SizeF oTotalSizeF = m_oRichTextEditor.GetPreferredSize(ARTRenderer.WordWrapModeEnu.ForceWordWrap);
                float flTotalHeight = oTotalSizeF.Height * flZ;

                m_oVScrollBar.SuspendRefresh();
                int nTotalHeight = (int)flTotalHeight;

                if (nTextHeight >= nTotalHeight)
                {
                    nTotalHeight = nTextHeight;
                    m_oVScrollBar.Visible = false;
                }
                else
                {
                    m_oVScrollBar.Visible = true;
                }

                if (nTotalHeight > 0)
                {
                    m_oVScrollBar.Maximum = nTotalHeight;
                    m_oVScrollBar.LargeChange = nTextHeight;
                    m_oVScrollBar.SmallChange = 9f;

                    int nOffset = VScrollOffset;
                    if (nOffset > nTotalHeight - m_oVScrollBar.LargeChange)
                    {
                        SetVScrollOffset((int)(nTotalHeight - m_oVScrollBar.LargeChange));
                    }
                }
                m_oVScrollBar.Value = VScrollOffset;

                m_oVScrollBar.ResumeRefresh(true);
            }
        }

        /// <summary>
        /// The bar is 20 pixels wide, or a quarter of the text area height when that is below 80
        /// pixels. It sits 6 pixels right of the text area and extends 3 pixels above and below it.
        /// </summary>
        private void ComputeVScrollBarBounds()
        {
            if (m_ScrollableInY)
            {
                DocumentView oView = ActiveDocumentView;

                RectangleF oBounds = oView.PDFToScreen(TextArea);

                float fBoundsWidth = 20f;
                if (oBounds.Height < fBoundsWidth * 4)
                    fBoundsWidth = oBounds.Height / 4;

                RectangleF oRect = new RectangleF(oBounds.X + oBounds.Width + 3f + 3f, oBounds.Y - 3f,
                    fBoundsWidth, oBounds.Height + 3f + 3f);

                m_oVScrollBar.Bounds = oRect;
            }
        }

        private void On_TextChanged()
        {
            UpdateVScrollBar();
        }

        public override RectangleF TextArea { get { return m_pWidget.RectangleF; } }

        /// <summary>
        /// This is the actual size of the box based on the text (which can be bigger than that of the widget)
        /// </summary>
        public override RectangleF RectangleF
        {
            // Swaps the preferred text size for rotated pages, never shrinks below the widget, and
            // grows in height only for multiline text. The rectangle is relative, with its origin
            // at 0,0.
            get
            {
                Page pPage = m_oRedline.ActivePage;
                if (pPage == null)
                    return RectangleF.Empty;

                SizeF oTextSize = m_oRichTextEditor.GetPreferredSize(ARTRenderer.WordWrapModeEnu.ForceWordWrap);

                float flWidth;
                float flHeight;
                switch (pPage.Rotate % 360)
                {
                    case 90:
                    case 270:
                        flWidth = oTextSize.Height;
                        flHeight = oTextSize.Width;
                        break;
                    default:
                        flWidth = oTextSize.Width;
                        flHeight = oTextSize.Height;
                        break;
                }

                RectangleF oRectF = TextArea;
                float flWidthF = Math.Max(flWidth, oRectF.Width);
                float flHeightF = RichText.Multiline == true ? Math.Max(flHeight, oRectF.Height) : oRectF.Height;

                switch (pPage.Rotate % 360)
                {
                    case 90:
                    case 270:
                        return new RectangleF(0, 0, flHeightF, flWidthF);
                    default:
                        return new RectangleF(0, 0, flWidthF, flHeightF);
                }
            }
        }

        /// <summary>
        /// Null when the widget's form field is not a text field.
        /// </summary>
        public override PDFRichText RichText
        {
            get
            {
                AcroFormFieldText pFormFieldText = m_pWidget.FormField as AcroFormFieldText;
                if (pFormFieldText != null)
                    return pFormFieldText.RichText;

                return null;
            }
        }

        public override Color InteriorColor
        {
            get
            {
                // A transparent background is drawn as white, so the editor has an opaque fill
                // behind the text.
                Color oInteriorColor = m_pWidget.BackgroundColor;
                if (Annotation.IsColorTransparent(oInteriorColor))
                    oInteriorColor = Color.White;

                return oInteriorColor;
            }
        }

        protected override bool ClipInsideBorder { get { return true; } }
        protected override bool DrawBorder { get { return true; } }
        protected override Color BorderColor { get { return m_pWidget.BorderColor; } }
        protected override float BorderWidth { get { return m_pWidget.BorderWidth; } }

        /// <summary>
        /// Maps the commit mode to the field's commit key, with Mouse as the fallback for other
        /// modes. AutoSave runs whether or not the field accepted the value. It returns false when
        /// no widget is being edited.
        /// </summary>
        public override bool CommitText()
        {
            if (m_pWidget != null)
            {
                CommitKeyEnu commitKeyEnu = CommitKeyEnu.Mouse;
                switch (m_eCommitMode)
                {
                    case CommitModeEnu.Mouse:
                        commitKeyEnu = CommitKeyEnu.Mouse;
                        break;
                    case CommitModeEnu.Enter:
                        commitKeyEnu = CommitKeyEnu.Enter;
                        break;
                    case CommitModeEnu.Tab:
                        commitKeyEnu = CommitKeyEnu.Tab;
                        break;
                    default:
                        break;
                }

                AcroFormFieldText pField = m_pWidget.FormField as AcroFormFieldText;
                bool bValid = pField.SetValue(commitKeyEnu);
                m_oRedline.AutoSave();
                return bValid;
            }

            return false;
        }

        public override ARTRenderer.DisplayModeEnu DisplayMode
        {
            get { return ARTRenderer.DisplayModeEnu.WYSIWYG; }
        }

        public override ARTRenderer.WordWrapModeEnu WordWrapMode
        {
            get { return ARTRenderer.WordWrapModeEnu.ForceWordWrap; }
        }

        /// <summary>
        /// Passes the current flat text, and a rich text copy when supported, to the field's
        /// keystroke processing, which may change the inserted text and the selection by reference.
        /// The replacement text it returns is not used. DELAY_FOCUS stays set until
        /// PostTransformText.
        /// </summary>
        public override bool TransformText(bool pShift, bool pCtrl, ref string pText, ref RichTextCopyItem pRichText, ref int pSelStart, ref int pSelEnd)
        {
            AcroFormFieldText field = m_pWidget.FormField as AcroFormFieldText;

            //  Current Text/Value...
            string aText = this.RichText.GetFlatText();

            RichTextCopyItem aRichText = null;

            if (this.SupporRichTextTransform)
            {
                aRichText = this.RichText.Copy();
            }

            string aReplaceText = "";

            JSField.DELAY_FOCUS = true;

            return field.ProcessKeystroke(aText, aRichText, CommitKeyEnu.None, pShift, pCtrl, ref pText, ref aReplaceText, ref pRichText, ref pSelStart, ref pSelEnd);
        }

        public override bool SupporRichTextTransform
        {
            get { return this.RichText.SupportRichText; }
        }

        /// <summary>
        /// Applies the field recorded in DELAY_FOCUS_FIELD during keystroke processing, if any, and
        /// then clears both static values so the next keystroke starts fresh.
        /// </summary>
        public override void PostTransformText()
        {
            if (JSField.DELAY_FOCUS_FIELD != null)
            {
                m_pWidget.Doc.Documents.DoFormFieldDoFocus(JSField.DELAY_FOCUS_FIELD);
            }

            JSField.DELAY_FOCUS = false;
            JSField.DELAY_FOCUS_FIELD = null;
        }

        public override void KeyDown(KeyEventArgs e)
        {
            base.KeyDown(e);

            // Escape and Tab can leave the mode, and the mode check skips scrolling if the key
            // already switched away from editing. Delete and Backspace pass true so scrolling back
            // after a deletion can happen.
            if (e.KeyCode != Keys.Escape && e.KeyCode != Keys.Tab)
            {
                if (m_oRedline.CurrentInteractionMode == InteractionModeEnu.EditTextFieldContent)
                {
                    ForceCursorVisible(((e.KeyCode == Keys.Delete) || (e.KeyCode == Keys.Back)));
                }
            }
        }

        public override void KeyPress(KeyPressEventArgs e)
        {
            base.KeyPress(e);

            if (m_oRedline.CurrentInteractionMode == InteractionModeEnu.EditTextFieldContent)
            {
                // Character codes 8 and 127 are Backspace and Delete.
                ForceCursorVisible(((e.KeyChar == 8 /*backspace*/) || (e.KeyChar == 127 /*delete*/)));
            }
        }

        public override void MouseMove(DocumentView pDocumentView, MouseEventArgs e, Annotation pAnnotation)
        {
            //First attempt to handle scroll bar
            if (m_ScrollableInY)
            {
                if (m_oVScrollBar.Bounds.Contains(e.Location))
                {
                    m_oVScrollBar.MouseMove(e);
                    return;
                }
            }

            PDFDocumentTab oPDFTab = pDocumentView.DocumentTab as PDFDocumentTab;
            Page pActivePage = m_oRedline.ActivePage;

            bool bMouseOverWidget = false;
            AnnotationWidget pMouseOverWidget = null;
            // Uses the first widget on the active page whose on-screen bounds contain the mouse,
            // so hovering over other fields gets widget feedback while editing.
            foreach (Annotation pPDFAnnotation in pActivePage.Annotations)
            {
                pMouseOverWidget = pPDFAnnotation as AnnotationWidget;
                if (pMouseOverWidget != null)
                {
                    RectangleF oRectF = pDocumentView.PDFToScreen(oPDFTab.GetAnnotationBounds(pMouseOverWidget));
                    if (oRectF.Contains(e.Location))
                    {
                        bMouseOverWidget = true;
                        break;
                    }
                }
            }

            if (bMouseOverWidget)
            {
                base.ProcessMouseMoveWidget(pDocumentView, e, pMouseOverWidget);
            }
            else
            {
                base.MouseMove(pDocumentView, e, pAnnotation);
            }
        }

        public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            //First attempt to handle scroll bar
            if (m_ScrollableInY)
            {
                if (m_oVScrollBar.Bounds.Contains(e.Location))
                {
                    m_oVScrollBar.MouseDownLeft(e);
                    return;
                }
            }

            base.MouseDownLeft(e, pAnnotation);
        }

        /// <summary>
        /// Any click on a widget, including the one being edited, goes to FormHelper, which handles
        /// the click on that field. Clicks elsewhere take the base path. The focused annotation is
        /// cleared in both cases.
        /// </summary>
        protected override void CallRootMouseDown(MouseEventArgs e, Annotation pAnnotation)
        {
            DocumentView oView = ActiveDocumentView;
            PDFDocumentTab oPDFTab = oView.DocumentTab as PDFDocumentTab;
            Page pActivePage = m_oRedline.ActivePage;

            #region mouse over a field

            bool bMouseOverWidget = false;
            AnnotationWidget o_m_pMouseOverWidget = null;
            foreach (Annotation pPDFAnnotation in pActivePage.Annotations)
            {
                o_m_pMouseOverWidget = pPDFAnnotation as AnnotationWidget;
                if (o_m_pMouseOverWidget != null)
                {
                    RectangleF oRectF = oView.PDFToScreen(oPDFTab.GetAnnotationBounds(o_m_pMouseOverWidget));
                    if (oRectF.Contains(e.Location))
                    {
                        bMouseOverWidget = true;
                        break;
                    }
                }
            }

            #endregion

            oPDFTab.SubView.ClearFocusedAnnotation();

            if (bMouseOverWidget)
            {
                m_oRedline.FormHelper.MouseDown(e);
                return;
            }

            base.CallRootMouseDown(e, pAnnotation);
        }

        /// <summary>
        /// While the scroll bar holds the left button, drags go to it even outside its bounds.
        /// Otherwise a selection drag also scrolls to follow the caret.
        /// </summary>
        public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            if (m_ScrollableInY)
            {
                //to handle mouse usability of scroll bar after touching its bounds
                if (m_oVScrollBar.IsMouseDownLeft)
                {
                    m_oVScrollBar.MouseMoveLeft(e);
                    return;
                }
            }

            base.MouseMoveLeft(e, pAnnotation);

            ForceCursorVisible(false);
        }

        /// <summary>
        /// Not limited to vertically scrollable fields: a release always goes to the scroll bar if
        /// it holds the press, so the bar never stays in a pressed state.
        /// </summary>
        public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            //to handle mouse usability of scroll bar when not touching its bounds
            if (m_oVScrollBar.IsMouseDownLeft)
            {
                m_oVScrollBar.MouseUpLeft(e);
                return;
            }

            base.MouseUpLeft(e, pAnnotation);
        }

        #region Paint

        public override void Paint(DocumentView pDocumentView, APDFGraphics pGraphics)
        {
            base.Paint(pDocumentView, pGraphics);

            if (m_ScrollableInY)
            {
                // The bounds are recomputed on every paint so the bar follows zoom and view
                // scrolling, which move the text area on screen.
                ComputeVScrollBarBounds();
                m_oVScrollBar.Paint(pGraphics);
            }
        }

        #endregion
    }
}
