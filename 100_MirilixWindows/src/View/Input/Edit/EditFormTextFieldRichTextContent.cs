/*
 * Edits the value of an AcroForm text field widget in place on the document canvas, on top of the
 * rich-text editing base class. Init binds to the input manager's current widget. It turns on
 * vertical scrolling for multiline fields and horizontal scrolling for single-line ones, unless
 * the field forbids scrolling, and sizes a vertical scrollbar drawn beside the field. Scroll
 * offsets are stored divided by the document scale and multiplied back when read, so they stay in
 * document units across zoom changes. Key, mouse and text-change handlers keep the cursor in view
 * and the scrollbar in step. Leaving the mode commits the value through the form field, using a
 * commit key chosen by how editing ended, and a tab then moves to the previous or next annotation.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Mirilix.Core.Graphics;

using DradeZa.Annotations;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Renderers.ARTRenderer;
using DradeZa.Forms;
using DradeZa.JavaScript;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Security;
using DradeZa.Util;
using Mirilix.Windows.Support.Annotations;

using Mirilix.Windows.Support.Units;
using Mirilix.Windows.View.Controls;

namespace Mirilix.Windows.View.Input.Edit
{
    public class EditFormTextFieldRichTextContent : AEditRichText
    {
        /// <summary>
        /// Date-picker menu; selecting a date only closes it, and it is shown at the mouse position
        /// by staticXFATextField_ShowContextMenu.
        /// </summary>
        private Mirilix.Core.Utilities.UI.MonthCalendarContextMenu.MonthCalendarContextMenuStrip calendarContextMenu
            = new Mirilix.Core.Utilities.UI.MonthCalendarContextMenu.MonthCalendarContextMenuStrip();


        public EditFormTextFieldRichTextContent(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager,
            string pKey)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            // Scrolling stays disabled until Init reads the field's DoNotScroll and Multiline
            // flags.
            m_oWidget = null;
            m_fVScrollOffset = 0;
            m_fHScrollOffset = 0;
            m_bVScrollEnabled = false;
            m_bHScrollEnabled = false;

            // The scrollbar is created once and reused for every field this editor opens; Init and
            // Paint move it to the current field.
            m_oScrollBar = new DocumentViewVScrollBar();
            m_oScrollBar.OnScroll += m_oScrollBar_OnScroll;

            // Each text change reruns UpdateScrollBar, so the maximum and visibility follow the
            // content's height.
            m_oRichTextEditor.OnTextChanged += m_oRichTextEditor_OnTextChanged;

            //Date Picker on Form field.
            this.calendarContextMenu.DateChanged += calendarContextMenu_DateChanged;
            this.calendarContextMenu.DateSelected += calendarContextMenu_DateSelected;
        }

        /// <summary>
        /// The chosen date is not written into the field here; the handler only dismisses the menu.
        /// </summary>
        void calendarContextMenu_DateSelected(object sender, DateTime e)
        {
            calendarContextMenu.Close();
        }

        void calendarContextMenu_DateChanged(object sender, DateTime e)
        {
            //Not doing anything now.
        }

        void staticXFATextField_ShowContextMenu(object sender, EventArgs e)
        {
            //Get the point of the mouse position in order to show the context menu on 
            //the location of the mouse pointer
            Point point = Cursor.Position;
            // Cursor.Position is in screen coordinates; PointToClient turns it into canvas client
            // coordinates, which Show expects together with the canvas as owner.
            Point pointScreen = Redline.Core.ActiveDocumentCanvas.PointToClient(point);
            //show context menu 
            calendarContextMenu.Show(Redline.Core.ActiveDocumentCanvas, pointScreen);
        }

        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            // Editing is allowed only when the document's security flags permit filling form
            // fields.
            return pDocSecurityFlags.CanFillFormFields;
        }

        public override bool AllowAnnotationTriggers
        {
            get
            {
                return true;
            }
        }

        protected override Annotation Annotation
        {
            get
            {
                // Null before Init has bound a widget and after Reset.
                return m_oWidget;
            }
        }

        protected override void OnTabKey(bool pShift, bool pCTRL)
        {
            // Ctrl+Tab is ignored, and so is Tab when no document is open.
            if (pCTRL)
            {
                return;
            }

            DocumentContext oDocumentContext = ActiveDocumentCanvas.DocumentContext;
            if (oDocumentContext == null)
            {
                return;
            }
            // The mode is set before LeaveMode so that CommitText maps it to CommitKeyEnu.Tab.
            // Navigation happens only when leaving succeeded, that is, when the field accepted the
            // value.
            m_eCommitMode = CommitModeEnu.Tab;
            if (LeaveMode(InputManager.DefaultInterractionMode))
            {
                if (pShift)
                {
                    oDocumentContext.PreviousAnnotation();
                }
                else
                {
                    oDocumentContext.NextAnnotation();
                }
            }
        }

        public override bool ShowContextMenuProperties
        {
            get { return false; }
        }

        public override bool SupportCopy
        {
            // Copying is refused for password fields so their text cannot reach the clipboard.
            get { return (!RichText.Password); }
        }

        private int Orientation
        {
            get
            {
                // Falls back to 0 when no widget is bound.
                if (m_oWidget != null)
                {
                    return m_oWidget.Orientation;
                }

                return 0;
            }
        }

        protected override bool LeaveMode(string pNewInterractionMode)
        {
            // Only edited text is committed. If the field rejects it, Init reloads the stored
            // value, all text is selected and false keeps the user in the field.
            if (m_oRichTextEditor.Dirty)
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
                    // Runs whether the commit succeeded, failed or threw, so a second leave after
                    // a rejection goes straight to the base unless the user edits again.
                    m_oRichTextEditor.ClearDirty();
                }
            }
            return base.LeaveMode(pNewInterractionMode);
        }

        public override void Init()
        {
            // Without an open document nothing is bound. If the current annotation is not a widget
            // whose field is a text field, the input manager drops back to the default
            // interaction.
            if (ActiveDocumentCanvas.DocumentContext == null)
            {
                return;
            }

            //New PDF element.
            m_oWidget = InputManager.CurrentInputAnnotation as AnnotationWidget;
            if (m_oWidget == null)
            {
                InputManager.SetDefaultInteraction(false);
                return;
            }

            //The field is a widget associated w/ a implemented field.
            AcroFormFieldText oFormField = m_oWidget.FormField as AcroFormFieldText;
            if (oFormField == null)
            {
                InputManager.SetDefaultInteraction(false);
                return;
            }

            //Always update position in case its changed,
            //otherwise this works since the scrollbar is a member class
            //and is not initialized everytime we render the textfield.
            UpdateScrollBarPosition();

            // m_oWidget is already assigned here, as this class's overrides such as RichText,
            // TextArea and BorderColor dereference it.
            base.Init();

            // The scrollbar takes the widget's border color, or black when that is transparent,
            // and stays hidden until UpdateScrollBar finds overflowing text.
            BBColor oTextColor = m_oWidget.BorderColor;
            if (AnnotationWidget.IsColorTransparent(oTextColor))
            {
                oTextColor = (BBColor.Black);
            }

            m_oScrollBar.Color = (oTextColor.ToGDIColor());
            m_oScrollBar.Visible = false;

            // At most one direction is enabled: vertical for multiline fields, horizontal for
            // single-line ones, neither when DoNotScroll is set.
            m_bVScrollEnabled = !oFormField.DoNotScroll && oFormField.Multiline;
            m_bHScrollEnabled = !oFormField.DoNotScroll && !oFormField.Multiline;
            
            // Both offsets and the bar start at zero, so each newly opened field shows its
            // top-left.
            SetVScrollOffset(0);
            SetHScrollOffset(0);
            m_oScrollBar.Value = 0;

            UpdateScrollBar();
        }

        public override void Reset()
        {
            base.Reset();
            m_oWidget = null;
        }

        /// <summary>
        /// Converts the stored document-unit offset to pixels. For example, stored 50 with Scale
        /// 1.5 and BaseScaleY 1 gives 75. It reads 0 while vertical scrolling is off, and the cast
        /// truncates any fraction.
        /// </summary>
        public override int VScrollOffset
        {
            get
            {
                if (!m_bVScrollEnabled)
                {
                    return 0;
                }

                DocumentContext oDocumentContext = ActiveDocumentCanvas.DocumentContext;
                if (oDocumentContext == null)
                {
                    return 0;
                }
                
                float fScale = oDocumentContext.Scale * Redline.BaseScaleY;
                return (int)(m_fVScrollOffset * fScale);
            }
        }

        /// <summary>
        /// Inverse of VScrollOffset: 75 pixels at scale 1.5 stores 50. Does nothing when no
        /// document is open.
        /// </summary>
        private void SetVScrollOffset(int pOffset)
        {
            DocumentContext oDocumentContext = ActiveDocumentCanvas.DocumentContext;
            if (oDocumentContext == null)
            {
                return;
            }

            float fScale = oDocumentContext.Scale * Redline.BaseScaleY;
            m_fVScrollOffset = pOffset / fScale;
        }

        /// <summary>
        /// Same conversion as VScrollOffset, using the horizontal base scale, and 0 while
        /// horizontal scrolling is off.
        /// </summary>
        public override int HScrollOffset
        {
            get
            {
                if (!m_bHScrollEnabled)
                {
                    return 0;
                }

                DocumentContext oDocumentContext = ActiveDocumentCanvas.DocumentContext;
                if (oDocumentContext == null)
                {
                    return 0;
                }

                float fScale = oDocumentContext.Scale * Redline.BaseScaleX;
                return (int)(m_fHScrollOffset * fScale);
            }
        }

        private void SetHScrollOffset(int pOffset)
        {
            DocumentContext oDocumentContext = ActiveDocumentCanvas.DocumentContext;
            if (oDocumentContext == null)
            {
                return;
            }

            float fScale = oDocumentContext.Scale * Redline.BaseScaleX;
            m_fHScrollOffset = pOffset / fScale;
        }

        /// <summary>
        /// The scrollbar reports its value in pixels. The text area is repainted inflated by 8
        /// pixels on each side so the border region is redrawn at the new offset.
        /// </summary>
        void m_oScrollBar_OnScroll(float pValue)
        {
            SetVScrollOffset((int)pValue);
            BBRectangleF oRect = ActiveDocumentCanvas.PDFToScreen(TextArea);
            oRect.Inflate(8, 8);
            ActiveDocumentCanvas.Invalidate(Rectangle.Round(oRect.ToGDI()));
        }

        internal override void OnBeforeLightRefresh()
        {
            // Resyncs the bar's range and value before a light repaint.
            UpdateScrollBar();
        }

        private bool ScrollEnabled
        {
            get { return m_bVScrollEnabled || m_bHScrollEnabled; }
        }

        /// <summary>
        /// Scrolls just enough to bring the cursor into the text area. The cursor's start and end
        /// points are converted to view coordinates and compared with the field's screen rectangle.
        /// pDidDelete lets horizontal scrolling pull text back after a deletion.
        /// </summary>
        public void ForceCursorVisible(bool pDidDelete)
        {
            if (ScrollEnabled)
            {
                BBPointF[] aryPoints = m_oRichTextEditor.GetCursor();
                BBPointF start = ConvertRichTextToDocumentView(aryPoints[0].X, aryPoints[0].Y);
                BBPointF end = ConvertRichTextToDocumentView(aryPoints[1].X, aryPoints[1].Y);

                BBRectangleF rectText = ActiveDocumentCanvas.PDFToScreen(TextArea);
                int intHeight = (int)rectText.Height;
                int intWidth = (int)rectText.Width;

                bool boolInvalidated = false;
                if (m_bVScrollEnabled)
                {
                    float fOffset = 0;
                    // A cursor above the area gives a negative offset equal to the gap. A cursor
                    // below it gives a positive one: with area Y 100, height 50 and cursor end Y
                    // 170, fOffset is 20.
                    if (start.Y < rectText.Y)
                    {
                        fOffset = start.Y - rectText.Y;
                    }
                    else if (end.Y > (rectText.Y + intHeight))
                    {
                        fOffset = end.Y - (rectText.Y + intHeight);
                    }

                    if (fOffset != 0)
                    {
                        // The largest offset that still fills the visible window. The new offset
                        // is clamped to 0..max and also written to the bar so the thumb follows.
                        int max = (int)(m_oScrollBar.Maximum - m_oScrollBar.LargeChange);
                        int iOffset = VScrollOffset;
                        iOffset += (int)(fOffset);
                        if (iOffset < 0)
                        {
                            iOffset = 0;
                        }
                        else if (iOffset > max)
                        {
                            iOffset = max;
                        }
                        SetVScrollOffset(iOffset);
                        m_oScrollBar.Value = iOffset;
                        boolInvalidated = true;
                    }

                }

                if (m_bHScrollEnabled)
                {
                    // We need to remove the border border and little bit more for padding.
                    float fBuffer = Math.Max(2, BorderWidth * 2) * ActiveDocumentCanvas.DocumentContext.Scale * Redline.BaseScaleX;
                    // The buffer is at least 2 document units or twice the border width, scaled to
                    // pixels; border 1 at scale 2 gives 4 pixels. Scrolling left or right leaves
                    // the cursor that far inside the edge.
                    float fOffset = 0;

                    if (start.X < rectText.X)
                    {
                        fOffset = start.X - rectText.X - fBuffer;
                    }
                    else if (start.X > rectText.X + intWidth - fBuffer)
                    {
                        fOffset = start.X - (rectText.X + intWidth) + fBuffer;
                    }
                    else if ((m_fHScrollOffset != 0) && pDidDelete)
                    {
                        // After a deletion while scrolled, if the end of the text now falls short
                        // of the inner right edge, the offset turns negative. This aligns the text
                        // end with that edge and is clamped at 0 below.
                        BBPointF ptEnd = m_oRichTextEditor.GetEndCursorPosition();
                        ptEnd = ConvertRichTextToDocumentView(ptEnd.X, ptEnd.Y);

                        if ((ptEnd.X) < (rectText.X + intWidth - fBuffer))
                        {
                            fOffset = ptEnd.X - (rectText.X + intWidth) + fBuffer;
                        }
                    }

                    if (fOffset != 0)
                    {
                        // Horizontal scrolling has only a lower bound and no scrollbar to update.
                        int iOffset = HScrollOffset;
                        iOffset += (int)(fOffset);
                        if (iOffset < 0)
                        {
                            iOffset = 0;
                        }

                        SetHScrollOffset(iOffset);
                        boolInvalidated = true;

                    }
                }

                if (boolInvalidated)
                {
                    // The rich text is repainted only when one of the offsets changed.
                    InvalidateRichText(false);
                }
            }
        }

        /// <summary>
        /// If the scrollbar is enabled, refresh the scrollbar maximum, step sizes and position.
        /// </summary>
        private void UpdateScrollBar()
        {
            // Only vertical scrolling uses the bar. On pages rotated 90 or 270 degrees, the text
            // area's width is its on-screen height.
            if ((m_oRichTextEditor != null) && m_bVScrollEnabled)
            {
                DocumentContext oDocumentContext = ActiveDocumentCanvas.DocumentContext;
                if (oDocumentContext == null)
                {
                    return;
                }

                float fScale = oDocumentContext.Scale * Redline.BaseScaleY;
                BBRectangleF rectText = TextArea;
                int intFieldHeight;


                if (oDocumentContext.ActivePage.Rotate % 360 == 90 || oDocumentContext.ActivePage.Rotate % 360 == 270)
                {
                    intFieldHeight = (int)(fScale * rectText.Width);
                }
                else
                {
                    intFieldHeight = (int)(fScale * rectText.Height);
                }

                // The height of the wrapped text, in pixels.
                float fTextHeight = m_oRichTextEditor.GetPreferredSize(WordWrapModeEnu.Optimal).Height * fScale;

                // Suspend and Resume bracket the property changes below, so the bar refreshes
                // once.
                m_oScrollBar.SuspendRefresh();
                int max;
                max = (int)fTextHeight;
                // When the text fits, the maximum equals the field height and the bar is hidden.
                // Otherwise, a 60-pixel field with 150 pixels of text gets maximum 150,
                // LargeChange 60 and an offset range of 0 to 90.
                if (intFieldHeight >= max)
                {
                    max = intFieldHeight;
                    m_oScrollBar.Visible = false;
                }
                else
                {
                    m_oScrollBar.Visible = true;
                }

                if (max > 0)
                {

                    m_oScrollBar.Maximum = max;
                    m_oScrollBar.LargeChange = intFieldHeight;
                    // Each arrow step moves 9 pixels.
                    m_oScrollBar.SmallChange = 9;

                    //Need to update offset if text has been reduced
                    if (VScrollOffset > (max - m_oScrollBar.LargeChange))
                    {
                        SetVScrollOffset((int)(max - m_oScrollBar.LargeChange));
                    }
                }
                m_oScrollBar.Value = VScrollOffset;
                m_oScrollBar.ResumeRefresh(true);
            }
        }

        private void UpdateScrollBarPosition()
        {
            // Places the bar in screen coordinates 6 pixels right of the text area, reaching 3
            // pixels above and below it. A field less than four default widths tall gets a bar a
            // quarter of its height wide.
            if (m_bVScrollEnabled)
            {
                BBRectangleF oRect = ActiveDocumentCanvas.PDFToScreen(TextArea);

                //Make sure the scrollbar fits inside the widget
                float width = DocumentViewVScrollBar.DEFAULT_SCROLLBAR_WIDTH;
                if (oRect.Height < (width * 4))
                {
                    width = oRect.Height / 4;
                }

                BBRectangleF rectScrollBar = new BBRectangleF(oRect.X + oRect.Width + 3 + 3,
                    oRect.Y - 3, width, oRect.Height + 6);

                m_oScrollBar.Bounds = rectScrollBar;
            }
        }

        void m_oRichTextEditor_OnTextChanged(PDFRichText.TextChangeArgs pArgs)
        {
            // Keeps the scrollbar range in line with the text after each edit.
            UpdateScrollBar();
        }

        /// <summary>
        /// Offset the text area by the widget's orientation so that the field's linecap and alignment
        /// are honored. The xy, lower-right corner is still preserved.
        /// </summary>
        public override BBRectangleF TextArea
        {
            get
            {
                // Needs a bound widget. For example, rectangle (10,20,100,30) with center (60,35)
                // becomes (45,-15,30,100) when the combined rotation is sideways.
                BBRectangleF oWidgetRect = m_oWidget.RectangleF;

                // The modulo applies to the sum of the page rotation and Orientation.
                // A sideways widget swaps width and height around the same centre.
                if ((m_oWidget.Page.Rotate + m_oWidget.Orientation) % 360 == 90 || (m_oWidget.Page.Rotate + m_oWidget.Orientation) % 360 == 270)
                {
                    BBPointF center = GraphicUtil.FindCenter(oWidgetRect);
                    float width = oWidgetRect.Height;
                    float height = oWidgetRect.Width;

                    return new BBRectangleF(center.X - width / 2, center.Y - height / 2, width, height);
                }
                else
                {
                    return oWidgetRect;
                }
            }
        }

        public override BBRectangleF RectangleF
        {
            get
            {
                // Gives only a size, at the origin, taken from the active page rather than the
                // widget's page. The result is empty when no page is active.
                Page pPage = Redline.Core.ActivePage;
                if (pPage == null)
                {
                    return BBRectangleF.Empty;
                }

                BBSizeF s = m_oRichTextEditor.GetPreferredSize(WordWrapModeEnu.Optimal);

                float fTextWidth;
                float fTextHeight;
                // The text size is swapped into page orientation before being compared with the
                // text area, and swapped back on return.
                if (pPage.Rotate % 360 == 90 || (pPage.Rotate % 360) == 270)
                {
                    fTextWidth = s.Height;
                    fTextHeight = s.Width;
                }
                else
                {
                    fTextWidth = s.Width;
                    fTextHeight = s.Height;
                }

                BBRectangleF rectText = TextArea;

                // Width grows to fit the text. Height grows only for multiline fields, and a null
                // RichText counts as single-line.
                float fWidth = Math.Max(fTextWidth, rectText.Width);

                float fHeight;
                if (RichText?.Multiline ?? false)
                {
                    fHeight = Math.Max(fTextHeight, rectText.Height);
                }
                else
                {
                    fHeight = rectText.Height;
                }

                if (pPage.Rotate % 360 == 90 || pPage.Rotate % 360 == 270)
                {
                    return new BBRectangleF(0f, 0f, fHeight, fWidth);
                }
                else
                {
                    return new BBRectangleF(0f, 0f, fWidth, fHeight);
                }
            }
        }

        public override PDFRichText RichText
        {
            get
            {
                // Null when the widget's field is not a text field; m_oWidget must be bound.
                AcroFormFieldText o = m_oWidget.FormField as AcroFormFieldText;
                return o != null ? o.RichText : null;
            }
        }

        public override BBColor InteriorColor
        {
            get
            {
                // A transparent background is edited on white.
                BBColor o = m_oWidget.BackgroundColor;
                if (AnnotationWidget.IsColorTransparent(o))
                {
                    o = BBColor.White;
                }

                return o;
            }
        }

        protected override bool ClipInsideBorder { get { return true; } }

        protected override bool DrawBorder
        {
            // Always draw the border since an annotation might not have one.
            get
            {
                return true;
            }
        }

        protected override BBColor BorderColor
        {
            get { return m_oWidget.BorderColor; }
        }

        protected override float BorderWidth
        {
            get { return m_oWidget.BorderWidth; }
        }

        /// <summary>
        /// Mouse commits and any unlisted mode map to Blur. The result comes from SetValue, or is
        /// false when the field is not a text field. The view refreshes whenever a widget is bound,
        /// even if the value was rejected.
        /// </summary>
        public override bool CommitText()
        {
            IRefreshView oDocumentView = Redline.Core;

            if (m_oWidget != null)
            {
                CommitKeyEnu eKey = CommitKeyEnu.None;

                switch (m_eCommitMode)
                {
                    case CommitModeEnu.Mouse:
                        eKey = CommitKeyEnu.Blur;
                        break;
                    case CommitModeEnu.Enter:
                        eKey = CommitKeyEnu.Enter;
                        break;
                    case CommitModeEnu.Tab:
                        eKey = CommitKeyEnu.Tab;
                        break;
                    default:
                        eKey = CommitKeyEnu.Blur;
                        break;
                }

                AcroFormFieldText oFormField = m_oWidget.FormField as AcroFormFieldText;
                bool boolReturn = false;

                if (oFormField != null)
                {
                    boolReturn = oFormField.SetValue(eKey);
                }

                oDocumentView.DoViewRefresh(m_oWidget.Document, Mirilix.Core.Utilities.GraphicsUtil.RefreshFlags.Intent);

                return boolReturn;
            }

            return false;
        }

        /// <summary>
        /// Gets the display mode.
        /// </summary>
        /// <value>The display mode.</value>
        public override DisplayModeEnu DisplayMode
        {
            // Mutimap is returned exactly as the enum names it.
            get { return DisplayModeEnu.Mutimap; }
        }

        /// <summary>
        /// Gets the word wrap mode.
        /// </summary>
        /// <value>The word wrap mode.</value>
        public override WordWrapModeEnu WordWrapMode
        {
            get { return WordWrapModeEnu.Optimal; }
        }

        /// <summary>
        /// Runs a keystroke through the field's processing with CommitKeyEnu.None, since this is
        /// typing rather than a commit. It passes the current flat text, plus a rich-text copy only
        /// when the field supports rich text. The ref arguments carry any replacement text and
        /// selection back. DELAY_FOCUS stays set until PostTransformText clears it, so that call
        /// must follow.
        /// </summary>
        public override bool TransformText(bool pShift, bool pCtrl, ref string pText, ref IRichTextCopyItem pRichText, ref int pSelStart, ref int pSelEnd)
        {
            AcroFormFieldText oFormField = m_oWidget.FormField as AcroFormFieldText;
            string strValue = RichText.GetFlatText();
            IRichTextCopyItem oRichtTextCopy = null;
            if (SupporRichTextTransform)
            {
                oRichtTextCopy = RichText.Copy();
            }
            string change = "";

            //If we have an OnFocus event, we need to delay the focus till post transformation.
            JSField.DELAY_FOCUS = true;

            if (!oFormField.ProcessKeystroke(strValue, oRichtTextCopy,
                                            CommitKeyEnu.None, pShift, pCtrl, ref pText, ref change, ref pRichText, 
                                            ref pSelStart, ref pSelEnd))
            {
                return false;
            }

            return true;
        }

        public override bool SupporRichTextTransform
        {
            get
            {
                return RichText.SupportRichText;
            }
        }

        public override void PostTransformText()
        {
            // Runs the focus action recorded during keystroke processing, then clears both static
            // flags for the next keystroke.
            if (JSField.DELAY_FOCUS_FIELD != null)
            {
                m_oWidget.Document.Documents.DoFormFieldDoFocus(JSField.DELAY_FOCUS_FIELD);
            }
            JSField.DELAY_FOCUS = false;
            JSField.DELAY_FOCUS_FIELD = null;
        }

        public override bool KeyDown(KeyEventArgs e)
        {
            bool bReturn = base.KeyDown(e);

            // Escape and Tab are skipped because they leave the field. The interaction-key check
            // keeps this from running when a subclass's key is active. Delete and Back mark a
            // deletion for horizontal scroll-back.
            if (e.KeyData != Keys.Escape
                && e.KeyData != Keys.Tab
                && this.InputManager.CurrentInteraction.Key == "EditTextFieldContent")
            {
                ForceCursorVisible(e.KeyData == Keys.Delete || e.KeyData == Keys.Back);
            }

            return bReturn;
        }

        public override void KeyPress(KeyPressEventArgs e)
        {
            base.KeyPress(e);

            if (this.InputManager.CurrentInteraction.Key == "EditTextFieldContent")
            {
                // Characters 8 and 127 are the backspace and delete control characters.
                ForceCursorVisible(e.KeyChar == (char)(8) || e.KeyChar == (char)(127));
            }
        }

        public override void MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
        {
            BBPoint pt = e.Location.ToBB();
            // While vertical scrolling is on, moves over the scrollbar go to it first.
            if (m_bVScrollEnabled)
            {
                BBRectangleF rectScroll = m_oScrollBar.Bounds;

                if (rectScroll.Contains(pt))
                {
                    m_oScrollBar.MouseMove(e, this.InputManager);
                    return;
                }
            }

            DocumentContext dc = pDocumentCanvas.DocumentContext;
            Page page = dc.ActivePage;
            bool boolForms = false;
            AnnotationWidget oAnnotation = null;
            // Hit-tests every widget on the active page in screen coordinates. Only the first hit
            // is used, as oAnnotation is passed on only when boolForms is true.
            foreach (Annotation annot in page.Annotations)
            {
                oAnnotation = annot as AnnotationWidget;
                if (oAnnotation != null)
                {
                    if (pDocumentCanvas.PDFToScreen(dc.GetAnnotationRect(oAnnotation)).Contains(pt))
                    {
                        boolForms = true;
                        break;
                    }
                }
            }
            if (boolForms)
            {
                ProcessMouseMoveWidget(pDocumentCanvas, e, oAnnotation);
            }
            else
            {
                base.MouseMove(pDocumentCanvas, e, pAnnotation);
            }
        }

        public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            if (m_bVScrollEnabled)
            {
                // A press on the scrollbar starts a thumb or arrow action instead of moving the
                // text cursor.
                if (m_oScrollBar.Bounds.Contains(e.Location.ToBB()))
                {
                    m_oScrollBar.MouseDownLeft(e);
                    return;
                }
            }
            base.MouseDownLeft(e, pAnnotation);
        }

        protected override void CallRootMouseDown(MouseEventArgs e, Annotation pAnnotation)
        {
            DocumentCanvas pDocumentCanvas = ActiveDocumentCanvas;
            DocumentContext dc = pDocumentCanvas.DocumentContext;
            Page page = dc.ActivePage;
            bool boolForms = false;
            foreach (Annotation annot in page.Annotations)
            {
                AnnotationWidget oAnnotation = annot as AnnotationWidget;
                if (oAnnotation != null)
                {
                    if (pDocumentCanvas.PDFToScreen(dc.GetAnnotationRect(oAnnotation)).Contains(e.Location.ToBB()))
                    {
                        boolForms = true;
                        break;
                    }
                }
            }
            // The focused annotation is always cleared. A press on any widget of the page goes to
            // InputManager.MouseDown; anywhere else goes to the base handling.
            dc.ClearFocusedAnnotation();
            if (boolForms)
            {
                InputManager.MouseDown(e);
            }
            else
            {
                base.CallRootMouseDown(e, pAnnotation);
            }
        }

        public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            // While the scrollbar is held, drags go to it. Otherwise, after the base extends the
            // selection, ForceCursorVisible scrolls to follow it.
            if (m_bVScrollEnabled && m_oScrollBar.IsMouseDownLeft)
            {
                m_oScrollBar.MouseMoveLeft(e);
                return;
            }
            base.MouseMoveLeft(e, pAnnotation);
            ForceCursorVisible(false);

        }

        public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            // Not gated on m_bVScrollEnabled, so a release always ends a drag that the scrollbar
            // started.
            if (m_oScrollBar.IsMouseDownLeft)
            {
                m_oScrollBar.MouseUpLeft(e);
                return;
            }
            base.MouseUpLeft(e, pAnnotation);
        }

        public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            base.Paint(pDocumentCanvas, pGraphics);
            if (m_bVScrollEnabled)
            {
                // Repositioned on every paint, because zoom or page scrolling moves the field's
                // screen rectangle.
                UpdateScrollBarPosition();
                m_oScrollBar.Paint(pGraphics);
            }
        }

        /// <summary>
        /// Widget being edited: set by Init, cleared by Reset.
        /// </summary>
        private AnnotationWidget m_oWidget;
        private DocumentViewVScrollBar m_oScrollBar;

        /// <summary>
        /// Offsets in document units: pixel offset divided by document scale times the base scale.
        /// </summary>
        private float m_fVScrollOffset;
        private float m_fHScrollOffset;

        /// <summary>
        /// Set by Init from the field flags; at most one is true.
        /// </summary>
        private bool m_bVScrollEnabled;
        private bool m_bHScrollEnabled;
    }
}
