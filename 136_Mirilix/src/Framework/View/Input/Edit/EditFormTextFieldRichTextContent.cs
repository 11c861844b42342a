using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Forms;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.JavaScript;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Security;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;
using RichTextCopyItem = DradeZa.Fonts.RichText.RichTextCopyItem;
using Mirilix.Framework.View.Controls;
using Mirilix.Framework.View.Input;
using DradeZa.PDFGraphics;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI.MonthCalendarContextMenu;
using DradeZa.Forms.XFA;

namespace Mirilix.Framework.View.Input.Edit
{
    /// <summary>
    /// Interaction for editing the content of a AcroField of type EditTextField
    /// </summary>
    public class EditFormTextFieldRichTextContent : AEditRichText
    {
        /// <summary>
        /// Widget annotation being edited
        /// </summary>
        private AnnotationWidget m_pWidget;

        /// <summary>
        /// Scrollbar for multi-line fields
        /// </summary>
        private DocumentViewVScrollBar m_oVerticalScrollBar;

        /// <summary>
        /// Rich text vertical scroll offset cached in document view coordinates
        /// </summary>
        private float m_fDocViewVScrollOffset;

        /// <summary>
        /// Rich text horizontal scroll offset cached in document view coordinates
        /// </summary>
        private float m_fDocViewHScrollOffset;

        /// <summary>
        /// Indicates if this field shows the vertical scrollbar
        /// </summary>
        private bool m_bIsVerticalTextField;

        /// <summary>
        /// Indicates if this field shows the horizontal scrollbar
        /// </summary>
        private bool m_bIsHorizontalTextField;

        /// <summary>
        /// Modifier for target XFA field.
        /// </summary>
        private PDFXFAFormFieldText m_oModifiedXFAField;

        // Context menu extensions.
        private Mirilix.Utilities.GUI.MonthCalendarContextMenu.MonthCalendarContextMenuStrip m_oContextMenu = 
            new Utilities.GUI.MonthCalendarContextMenu.MonthCalendarContextMenuStrip();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pKey">Unique name of this interaction</param>
        public EditFormTextFieldRichTextContent(string pKey) : this(null, null, null, pKey)
        {
        }

        /// <summary>
        /// Constructor for the field editors that the program registers with its input, units and
        /// batch annotation managers.
        /// </summary>
        /// <param name="pKey">Unique name of this interaction</param>
        public EditFormTextFieldRichTextContent(InputManager pInputManager, Mirilix.Framework.Support.Units.UnitsManager pUnitsManager, Mirilix.Framework.Support.Annotations.BatchAnnotationManager pBatchAnnotationManager, string pKey)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            // Every offset and flag is cleared here and set again in Init, so a fresh instance
            // holds no widget until Init runs.
            m_pWidget = null;
            m_fDocViewVScrollOffset = 0;
            m_fDocViewHScrollOffset = 0;
            m_bIsVerticalTextField = false;
            m_bIsHorizontalTextField = false;

            // One scroll bar is kept for the life of the interaction and reused for each field
            // edited. Its scroll events come back in pixels and are stored through
            // SetVScrollOffset.
            m_oVerticalScrollBar = new DocumentViewVScrollBar();
            m_oVerticalScrollBar.OnScroll += new DocumentViewVScrollBar.ScrollHandler(doScrollVertical);

            // Any text change can change the wrapped height, so the scroll bar range is recomputed
            // on every edit.
            m_oRichTextEditor.OnTextChanged += new PDFRichText.HandlerTextChange(m_oRichTextEditor_OnTextChanged);

            // Link context menu extensions.
            m_oContextMenu.DateChanged += new DateExactEventHandler(oContextMenu_DateChanged);
            m_oContextMenu.DateSelected += new DateExactEventHandler(oContextMenu_DateSelected);
        }

        /// <summary>
        /// Extension for context menu, if date selected.
        /// </summary>
        private void oContextMenu_DateSelected(object sender, DateTime args)
        {
            if (m_oModifiedXFAField != null)
            {
                // The chosen date is written to the XFA field as yyyy-MM-dd, whatever the field's
                // own display format.
                m_oModifiedXFAField.SetValue(args.ToString("yyyy-MM-dd"));
            }

            // Close context menu after processing user input.
            m_oContextMenu.Close();
        }

        /// <summary>
        /// Extension for context menu, if date item checked
        /// </summary>
        private void oContextMenu_DateChanged(object sender, DateTime args)
        {
            // The date is written while the user is still browsing, so the field follows the
            // highlighted date before it is confirmed.
            if (m_oModifiedXFAField != null)
            {
                m_oModifiedXFAField.SetValue(args.ToString("yyyy-MM-dd"));
            }
        }

        private void m_oModifiedXFAField_ShowContextMenu(object sender, EventArgs e)
        {
            // Use the mouse position when we receive this event.

            // Show context menu. 
            Point gdiMousePosition = Cursor.Position;
            // Cursor.Position is in screen coordinates. It is converted to canvas client
            // coordinates so the menu opens at the pointer.
            Point pt = Redline.Core.ActiveDocumentCanvas.PointToClient(gdiMousePosition);
            m_oContextMenu.Show(Redline.Core.ActiveDocumentCanvas, pt);
        }

        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            // Editing a text field needs the fill-form permission, not the modify permission.
            return pDocSecurityFlags.CanFillFormFields;
        }

        /// <summary>
        /// Indicates if annotation triggers (JavaScripts such as onValidate) are called when calling EditAnnotation.CommitChanges()
        /// </summary>
        public override bool AllowAnnotationTriggers
        {
            get { return true; }
        }

        protected override Annotation Annotation
        {
            get
            {
                return m_pWidget;
            }
        }

        /// <summary>
        /// Handle the Tab key being pressed
        /// </summary>
        protected override void OnTabKey(bool pShift, bool pCTRL)
        {
            // Don't allow the tab key if pressed with CTRL. This is the
            // rich text key for toggling highlight, which we need to ignore
            if (pCTRL)
            {
                return;
            }

            DocumentContext oDocumentContext = ActiveDocumentCanvas.DocumentContext;
            if (oDocumentContext == null) { return; }

            // Indicate that we are committing the text with the tab key
            m_eCommitMode = CommitModeEnu.Tab;

            // Ensure text is committed and we are properly leaving this interaction
            if (this.LeaveMode(Redline.Core.InputManager.DefaultInterractionMode))
            {
                // Focus moves to the previous or next field only when LeaveMode succeeds. If the
                // commit scripts reject the value, the user stays in this field.
                if (pShift)
                {
                    oDocumentContext.SelectPreviousAnnotation();
                }
                else
                {
                    oDocumentContext.SelectNextAnnotation();
                }
            }
        }

        /// <summary>
        /// Indicates if this interaction should show the Context Menu properties
        /// </summary>
        public override bool ShowContextMenuProperties
        {
            get { return false; }
        }

        /// <summary>
        /// Indicates if this interaction should support copying the current object or text
        /// </summary>
        public override bool SupportCopy
        {
            // Allow copy, unless it's a password field.
            get
            {
                // Copy is turned off for password fields so the masked text cannot reach the
                // clipboard.
                return !RichText.Password;
            }
        }

        /// <summary>
        /// Indicates if the target should be clipped for the spellcheck underlines
        /// </summary>
        protected override bool ClipSpellCheckUnderlines
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Returns the orientation of the annotation.
        /// </summary>
        private int fnOrientation
        {
            get
            {
                // A value of 0 means no rotation when no widget is being edited.
                if (m_pWidget != null) 
                    return m_pWidget.Orientation; 
                else 
                    return 0;
            }
        }

        /// <summary>
        /// Leaving runs a pending commit first. A false return keeps this interaction active, and
        /// the caller must not switch modes.
        /// </summary>
        protected override bool LeaveMode(string pNewInterractionMode)
        {
            // In some cases, we may have bypassed the normal commit operations and left this
            // mode without the text being comitted. Make sure we commit now before leaving
            // (e.g. :Fields.js:250, :AFSpecial_Keystroke-8-9.js:54).
            if (m_oRichTextEditor.Dirty)
            {
                try
                {
                    // A false result means the field's scripts rejected the value. The edit is set
                    // up again with all text selected so the user can retype it.
                    if (!this.CommitText())
                    {
                        // Since user declined exit, start re-initiailze edit process.,
                        Init();
                        m_oRichTextEditor.SelectAll();
                        return false;
                    }
                }
                finally
                {
                    // The dirty flag is cleared even when the commit is declined or throws, so the
                    // same edit is not committed twice. A later leave only commits again after new
                    // typing.
                    m_oRichTextEditor.ClearDirty();
                }
            }
            return base.LeaveMode(pNewInterractionMode);
        }

        public override void Init()
        {
            DocumentContext oDocumentContext = ActiveDocumentCanvas.DocumentContext;
            if (oDocumentContext == null) { return; }

            // The widget must come from the input manager's current annotation. Without a text
            // widget the interaction falls back to the default mode and sets nothing else up.
            m_pWidget = Redline.Core.InputManager.CurrentInputAnnotation as AnnotationWidget;
            if (m_pWidget == null)
            {
                // Somehow we got put into this mode without the editing the widget.
                // Return to the default interraction mode.
                Redline.Core.InputManager.SetDefaultInteraction(false);
                return;
            }

            // Get the field object
            AcroFormFieldText oFieldText = m_pWidget.FormField as AcroFormFieldText;
            if (oFieldText == null)
            {
                // Field is not a text widget
                Redline.Core.InputManager.SetDefaultInteraction(false);
                return;
            }

            // Common init
            PositionScrollbars();
            base.Init();

            // Setup the vertical scroll bar
            BBColor color = m_pWidget.BorderColor;
            // A transparent border would leave the scroll bar invisible, so black is used instead.
            if (Annotation.IsColorTransparent(color))
            {
                color = BBColor.Black;
            }

            m_oVerticalScrollBar.Color = WinExtentions.ToGDIColor(color);
            // The bar starts hidden. UpdateVerticalScrollMaximum shows it only when the text is
            // taller than the visible area.
            m_oVerticalScrollBar.Visible = false;

            // Configure the scrolling directions. Fields that do not scroll never scroll.
            m_bIsVerticalTextField = (oFieldText.DoNotScroll == false) && (oFieldText.Multiline);
            m_bIsHorizontalTextField = (oFieldText.DoNotScroll == false) && (oFieldText.Multiline == false);
            // Offsets are reset before the maximum is computed, so the clamp in
            // UpdateVerticalScrollMaximum starts from the top of the text.
            SetVScrollOffset(0);
            SetHScrollOffset(0);
            m_oVerticalScrollBar.Value = 0;
            UpdateVerticalScrollMaximum();

            // Test if this field should support context menus. 
            if (m_oModifiedXFAField != null)
            {
                m_oModifiedXFAField.ShowContextMenu -= new EventHandler(m_oModifiedXFAField_ShowContextMenu);
            }
            m_oModifiedXFAField = m_pWidget.FormField as PDFXFAFormFieldText;
            // Only XFA text fields raise ShowContextMenu. For any other field the calendar menu is
            // never shown.
            if (m_oModifiedXFAField != null)
            {
                m_oModifiedXFAField.ShowContextMenu += new EventHandler(m_oModifiedXFAField_ShowContextMenu);
            }
        }

        /// <summary>
        /// Reset the interaction
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            m_pWidget = null;
        }

        /// <summary>
        /// Vertical scroll offset for document view in pixel coordinates
        /// </summary>
        public override int VScrollOffset
        {
            get
            {
                if (m_bIsVerticalTextField == false)
                {
                    return 0;
                }

                DocumentContext oDocumentContext = ActiveDocumentCanvas.DocumentContext;
                if (oDocumentContext == null) { return 0; }

                // The offset is kept in document units and turned into pixels on demand, so it
                // stays correct when the zoom changes. Example: 20 units at Scale 1.5 and
                // BaseScaleY 1 give 30 px.
                float fScale = oDocumentContext.Scale * Redline.BaseScaleY;
                return (int)(m_fDocViewVScrollOffset * fScale);
            }
        }

        private void SetVScrollOffset(int nValue)
        {
            DocumentContext oDocumentContext = ActiveDocumentCanvas.DocumentContext;
            if (oDocumentContext == null) { return; }

            float fScale = oDocumentContext.Scale * Redline.BaseScaleY;
            // This is the inverse of VScrollOffset. Example: 30 px at a combined scale of 1.5 is
            // stored as 20 units.
            m_fDocViewVScrollOffset = nValue / fScale;
        }

        /// <summary>
        /// Horizontal scroll offset for document view in pixel coordinates
        /// </summary>
        public override int HScrollOffset
        {
            get
            {
                if (m_bIsHorizontalTextField == false)
                {
                    return 0;
                }

                DocumentContext oDocumentContext = ActiveDocumentCanvas.DocumentContext;
                if (oDocumentContext == null) { return 0; }

                float fScale = oDocumentContext.Scale * Redline.BaseScaleX;
                // The same conversion as the vertical offset, using the X base scale.
                return (int)(m_fDocViewHScrollOffset * fScale);
            }
        }

        private void SetHScrollOffset(int nValue)
        {
            DocumentContext pDocumentContext = this.ActiveDocumentCanvas.DocumentContext;
            if (pDocumentContext == null) 
                return;

            float fScale = pDocumentContext.Scale * Redline.BaseScaleX;
            // Pixels are turned into document units, so the horizontal offset also survives a zoom
            // change.
            m_fDocViewHScrollOffset = (float)nValue / fScale;
        }

        private void doScrollVertical(float value)
        {
            SetVScrollOffset((int)value);

            BBRectangleF oPDFRect = ActiveDocumentCanvas.PDFToScreen(TextArea);
            // The redraw area is enlarged by 8 px so the border drawn around the text area is
            // repainted too.
            oPDFRect.Inflate(8.0f, 8.0f);
            ActiveDocumentCanvas.Invalidate(Rectangle.Round(oPDFRect.ToGDI()));
        }

        internal override void OnBeforeLightRefresh()
        {
            // The zoom may have changed since the last edit, so the pixel range of the scroll bar
            // is refreshed before each light refresh.
            UpdateVerticalScrollMaximum();
        }

        /// <summary>
        /// Indicates if this field scrolls in either direction
        /// </summary>
        private bool IsScrolling
        {
            get
            {
                return m_bIsVerticalTextField || m_bIsHorizontalTextField;
            }
        }

        /// <summary>
        /// Called by interaction logic to ensure that the rich text cursor is always visible while typing
        /// </summary>
        /// <param name="pDidDelete">True if the last operation was a delete</param>
        public void ForceCursorVisible(bool pDidDelete)
        {
            // Nothing to do for fields that don't scroll.
            if (!IsScrolling)
            {
                return;
            }

            // GetCursor gives two points, the start and end of the caret or selection. Index 0 is
            // checked against the top or left edge and index 1 against the bottom or right edge.
            BBPointF[] pCursors = m_oRichTextEditor.GetCursor();

            BBPointF pDocViewStartCursor = ConvertRichTextToDocumentView(pCursors[0].X, pCursors[0].Y);
            BBPointF pDocViewEndCursor = ConvertRichTextToDocumentView(pCursors[1].X, pCursors[1].Y);

            // Bounds of the text area area
            BBRectangleF pTextArea = ActiveDocumentCanvas.PDFToScreen(TextArea);
            int nTextAreaHeight = (int)pTextArea.Height;
            int nTextAreaWidth = (int)pTextArea.Width;
            
            bool bDidShift = false;

            // Handle vertical scroll
            if (m_bIsVerticalTextField)
            {
                float fVerticalDelta = 0.0f;
                // The delta is negative when the start is above the visible area and positive when
                // the end is below it. Example: with the top at 100 and the start at 90, the text
                // scrolls 10 px up.
                if (pDocViewStartCursor.Y < pTextArea.Y)
                {
                    fVerticalDelta = pDocViewStartCursor.Y - pTextArea.Y;
                }
                else if (pDocViewEndCursor.Y > (pTextArea.Y + nTextAreaHeight))
                {
                    fVerticalDelta = pDocViewEndCursor.Y - (pTextArea.Y + nTextAreaHeight);
                }

                if (fVerticalDelta != 0.0f)
                {
                    // The largest offset is the content height minus the visible height. Example:
                    // Maximum 300 and LargeChange 120 allow offsets from 0 to 180.
                    int nMaximumOffset = (int)(m_oVerticalScrollBar.Maximum - m_oVerticalScrollBar.LargeChange);
                    int nVerticalOffset = this.VScrollOffset;
                    nVerticalOffset += (int)fVerticalDelta;

                    if (nVerticalOffset < 0)
                    {
                        nVerticalOffset = 0;
                    }
                    else if (nVerticalOffset > nMaximumOffset)
                    {
                        nVerticalOffset = nMaximumOffset;
                    }

                    this.SetVScrollOffset(nVerticalOffset);
                    m_oVerticalScrollBar.Value = nVerticalOffset;

                    bDidShift = true;
                }
            }

            // Handle horizontal scroll
            if (m_bIsHorizontalTextField)
            {
                DocumentContext pDocumentContext = ActiveDocumentCanvas.DocumentContext;
                // A gap is kept beside the caret: at least 2 document units, or twice the border
                // width, turned into pixels. Example: border 1.5 at a scale of 2 gives 3 units,
                // which is 6 px.
                float fScaledBorderPadding = Math.Max(2.0f, BorderWidth * 2.0f) * pDocumentContext.Scale * Redline.BaseScaleX; // space after cursor
                float fHorizontalDelta = 0.0f;
                if (pDocViewStartCursor.X < pTextArea.X)
                {
                    fHorizontalDelta = pDocViewStartCursor.X - pTextArea.X - fScaledBorderPadding;
                }
                else if (pDocViewEndCursor.X > (pTextArea.X + nTextAreaWidth - fScaledBorderPadding))
                {
                    fHorizontalDelta = pDocViewEndCursor.X - (pTextArea.X + nTextAreaWidth) + fScaledBorderPadding;
                }
                else if (m_fDocViewHScrollOffset != 0.0f)
                {
                    if (pDidDelete)
                    {
                        BBPointF p = m_oRichTextEditor.GetEndCursorPosition();
                        p = ConvertRichTextToDocumentView(p.X, p.Y);
                        // After a deletion the text is pulled back so its end sits at the
                        // right-hand gap. The negative delta shrinks the offset, and the clamp
                        // below stops it at 0.
                        if (p.X < pTextArea.X + nTextAreaWidth - fScaledBorderPadding)
                        {
                            fHorizontalDelta = p.X - (pTextArea.X + nTextAreaWidth) + fScaledBorderPadding;
                        }
                    }
                }
                
                if (fHorizontalDelta != 0.0f)
                {
                    int nHorizontalOffset = this.HScrollOffset;
                    nHorizontalOffset += (int)fHorizontalDelta;

                    // The horizontal offset has only a lower bound of 0. The caret checks above
                    // limit how far it can grow.
                    if (nHorizontalOffset < 0)
                    {
                        nHorizontalOffset = 0;
                    }
                    
                    this.SetHScrollOffset(nHorizontalOffset);

                    bDidShift = true;
                }
            }

            if (bDidShift == true)
            {
                // Recalculate the area since it's changed
                m_pWidget.ReloadAppearances();
                this.InvalidateRichText(false);
            }
        }

        /// <summary>
        /// Updates the vertical ScrollBar control to reflect the current state of the RichText in the AcroFormFieldText.
        /// </summary>
        private void UpdateVerticalScrollMaximum()
        {
            // Exit if there isn't a rich text editor.
            if (m_oRichTextEditor == null)
            {
                // Scroll ranges exist only for multiline fields that may scroll, and only once an
                // editor exists.
                return;
            }

            // Bail out if this field doesn't scroll vertically.
            if (!m_bIsVerticalTextField)
            {
                return;
            }

            DocumentCanvas oDocumentCanvas = ActiveDocumentCanvas;
            DocumentContext oDocumentContext = oDocumentCanvas.DocumentContext;
            if (oDocumentContext == null) 
                return; 

            // Get information about the axial scale.
            float fAxialScale = oDocumentContext.Scale * Redline.BaseScaleY;
            BBRectangleF frame = this.TextArea;

            // Determine the visible height based on rotation.
            int nVisibleHeight;
            // On a page turned 90 or 270 degrees, the visible height on screen comes from the text
            // area's width.
            switch (oDocumentContext.ActivePage.Rotate % 360)
            {
                // For rotated cases use width.
                case 90:
                case 270:
                    nVisibleHeight = (int)(fAxialScale * frame.Width);
                    break;

                // For unrotated cases use height.
                case 0:
                case 180:
                default:
                    nVisibleHeight = (int)(fAxialScale * frame.Height);
                    break;
            }

            // Adjust frame for wrap mode.
            BBSizeF textSize = m_oRichTextEditor.GetPreferredSize(ARTRenderer.WordWrapModeEnu.Normal);

            float fHeight = textSize.Height * fAxialScale;

            // Manipulate the scroll bar details.
            m_oVerticalScrollBar.SuspendRefresh();
            int nMaximum = (int)fHeight;
            // When the text fits, the maximum is set to the visible height. Maximum minus
            // LargeChange is then 0, so the offset is clamped to the top.
            if (nVisibleHeight >= nMaximum)
            {
                nMaximum = nVisibleHeight;
                m_oVerticalScrollBar.Visible = false;
            }
            else
            {
                m_oVerticalScrollBar.Visible = true;
            }

            // Set the properties and ensure expected state, including the value if there is an adjustment.
            if (nMaximum > 0)
            {
                m_oVerticalScrollBar.Maximum = nMaximum;
                m_oVerticalScrollBar.LargeChange = nVisibleHeight;
                m_oVerticalScrollBar.SmallChange = 9F;
                int nCurrentValue = this.VScrollOffset;
                // If the text shrank, an offset past the new end is pulled back so no empty space
                // shows below the last line.
                if (nCurrentValue > (nMaximum - m_oVerticalScrollBar.LargeChange))
                {
                    this.SetVScrollOffset((int)(nMaximum - m_oVerticalScrollBar.LargeChange));
                }
            }

            m_oVerticalScrollBar.Value = VScrollOffset;
            m_oVerticalScrollBar.ResumeRefresh(true);

        }

        /// <summary>
        /// Places the scroll bar next to the text area. This should be called whenever the text area changes, including on resize and scroll.
        /// </summary>
        private void PositionScrollbars()
        {
            if (m_bIsVerticalTextField)
            {
                DocumentCanvas oDocumentCanvas = ActiveDocumentCanvas;

                // Determine the extents of the text field and scroll bar.
                BBRectangleF rcWidgetFrame = oDocumentCanvas.PDFToScreen(this.TextArea);
                float fScrollbarWidth = DocumentViewVScrollBar.DEFAULT_SCROLLBAR_WIDTH;
                // On short fields the bar width is capped at a quarter of the field height.
                // Example: a 40 px tall field gets a bar at most 10 px wide.
                if (rcWidgetFrame.Height < (fScrollbarWidth * 4.0f))
                {
                    fScrollbarWidth = rcWidgetFrame.Height / 4.0F;
                }
                // The bar sits 6 px right of the text area and reaches 3 px above and below it,
                // outside the border.
                BBRectangleF rcScrollBar = new BBRectangleF(rcWidgetFrame.X + rcWidgetFrame.Width + 3 + 3, rcWidgetFrame.Y - 3, fScrollbarWidth, rcWidgetFrame.Height + 6);

                // Set the scrollbar bounds.
                m_oVerticalScrollBar.Bounds = rcScrollBar;
            }
        }

        private void m_oRichTextEditor_OnTextChanged(PDFRichText.TextChangeArgs pArgs)
        {
            UpdateVerticalScrollMaximum();
        }

        /// <summary>
        /// The area in which the text is drawn
        /// </summary>
        public override BBRectangleF TextArea
        {
            get
            {
                BBRectangleF rect = m_pWidget.RectangleF;
                
                // Rotate so text position is correct
                int nOrientation = (m_pWidget.Page.Rotate + m_pWidget.Orientation) % 360;
                if (nOrientation == 90 || nOrientation == 270)
                {
                    // Width and height are swapped around the same centre. Example: a 100x20 area
                    // becomes 20x100 with the same centre point.
                    BBPointF oCenter = GraphicUtil.FindCenter(rect);
                    float fTmp = rect.Height;
                    float fTmp2 = rect.Width;
                    return new BBRectangleF(oCenter.X - fTmp / 2, oCenter.Y - fTmp2 / 2, fTmp, fTmp2);
                }

                return rect;
            }
        }
    
        /// <summary>
        /// Returns the rectangle (in PDF absolute oDocumentView coordinates) of the current input annotation.  This
        /// differs from annotation.RectangleF because this returns the logical RectangleF of the annotation, not
        /// the actual DataStore rect
        /// 
        /// Note that when the edit box content is deliberately expanded, this function will return a rectangle that
        /// may ignore the normal scrolling behaviors.  If expansion is requested, then during the init operation the
        /// rect may be adjusted to attempt to resize the widget, while still keeping it within its container.
        /// </summary>
        public override BBRectangleF RectangleF
        {
            get
            {
                // The size depends on the active page, so Empty is returned when no page is
                // active.
                Page page = Redline.Core.ActivePage;
                if (page == null)
                {
                    return BBRectangleF.Empty;
                }

                // Calculate the size of the text so that we have a target size needed to fit.
                // This is needed for multiline fields that wrap lines.
                BBSizeF textSize = m_oRichTextEditor.GetPreferredSize(ARTRenderer.WordWrapModeEnu.Normal);
                float fWidth;
                float fHeight;
                // The measured text size is turned to page axes before it is compared with the
                // text area.
                switch (page.Rotate % 360)
                {
                    case 90:
                    case 270:
                        fWidth = textSize.Height;
                        fHeight = textSize.Width;
                        break;
                    case 0:
                    case 180:
                    default:
                        fWidth = textSize.Width;
                        fHeight = textSize.Height;
                        break;
                }

                // Calculate an expanded frame taking into account any required offsets.
                BBRectangleF rcFrame = TextArea;
                // The rectangle only grows, never shrinks. Single-line fields keep their frame
                // height and grow only in width. The origin is always 0,0, so only the size is
                // meaningful.
                float expandedWidth = Math.Max(fWidth, rcFrame.Width);
                float expandedHeight = RichText.Multiline ? Math.Max(fHeight, rcFrame.Height) : rcFrame.Height;

                switch (page.Rotate % 360)
                {
                    case 90:
                    case 270:
                        return new BBRectangleF(0, 0, expandedHeight, expandedWidth);

                    case 0:
                    case 180:
                    default:
                        return new BBRectangleF(0, 0, expandedWidth, expandedHeight);
                }
            }
        }

        /// <summary>
        /// Returns the PDFRichText object of the current input annotation
        /// </summary>
        public override PDFRichText RichText
        {
            get
            {
                AcroFormFieldText formField = m_pWidget.FormField as AcroFormFieldText;
                
                if (formField != null)
                {
                    return formField.RichText;
                }

                // Not a rich text field
                return null;
            }
        }

        /// <summary>
        /// Looks up the interior color of this form field
        /// </summary>
        public override BBColor InteriorColor
        {
            get
            {
                // A transparent background is drawn as white so the text being edited stays
                // readable.
                BBColor color = m_pWidget.BackgroundColor;
                if (Annotation.IsColorTransparent(color))
                {
                    color = BBColor.White;
                }
                return color;
            }
        }

        /// <summary>
        /// Indicates if the interior of the widget should be clipped when drawing
        /// </summary>
        protected override bool ClipInsideBorder
        {
            get { return true; }
        }

        /// <summary>
        /// Indicates if the border of this widget should be drawn
        /// </summary>
        protected override bool DrawBorder
        {
            get { return true; }
        }

        /// <summary>
        /// Retrieves the border color of the widget being edited
        /// </summary>
        protected override BBColor BorderColor
        {
            get { return m_pWidget.BorderColor; }
        }

        /// <summary>
        /// Looks up the border width of the widget being edited
        /// </summary>
        protected override float BorderWidth
        {
            get { return m_pWidget.BorderWidth; }
        }

        /// <summary>
        /// Requests the RichText control commit its contents
        /// </summary>
        /// <returns>False if the exit operation should be cancelled</returns>
        public override bool CommitText()
        {
            if (m_pWidget != null)
            {
                // Fixup the value type for the target event.
                CommitKeyEnu commitReason = CommitKeyEnu.CommittedMouse;
                switch (m_eCommitMode)
                {
                    case CommitModeEnu.Mouse: 
                        commitReason = CommitKeyEnu.CommittedMouse;
                        break;

                    case CommitModeEnu.Enter: 
                        commitReason = CommitKeyEnu.CommittedEnter;
                        break; 

                    case CommitModeEnu.Tab: 
                        commitReason = CommitKeyEnu.CommittedTab;
                        break; 
                }                     

                AcroFormFieldText pFieldText = m_pWidget.FormField as AcroFormFieldText;
                // SetValue runs the field's commit scripts with this reason. Its result decides
                // whether leaving the field goes ahead.
                bool bResult = pFieldText.SetValue(commitReason);
                Redline.Core.DoViewRefresh();
                return bResult;
            }
            // With no widget the commit reports false, which cancels the leave.
            return false;
        }

        /// <summary>
        /// Indicates how the RichText objects should display their content
        /// </summary>
        public override ARTRenderer.DisplayModeEnu DisplayMode
        {
            get { return ARTRenderer.DisplayModeEnu.FormField; }
        }

        /// <summary>
        /// Indicates how the text wrap mode of the RichText objects
        /// </summary>
        public override ARTRenderer.WordWrapModeEnu WordWrapMode
        {
            get { return ARTRenderer.WordWrapModeEnu.Normal; }
        }

        /// <summary>
        /// This method is called to allow underlying annotation to apply password and exclusive text field masking of input text.
        /// </summary>
        /// <param name="pShift">Indicates if the shift key is down</param>
        /// <param name="pCtrl">Indicates if the CTRL key is down</param>
        /// <param name="pText">Return String.</param>
        /// <param name="pRichText">Complete RichText string.</param>
        /// <param name="pSelStart">Caret position.</param>
        /// <param name="pSelEnd">Anchor position.</param>
        public override bool TransformText(bool pShift, bool pCtrl, ref string pText, ref IRichTextCopyItem pRichText, ref int pSelStart, ref int pSelEnd)
        {
            AcroFormFieldText formField = m_pWidget.FormField as AcroFormFieldText;
            
            // The current contents are read before the keystroke is applied, so the keystroke
            // scripts see the value from before the change.
            String  content = RichText.GetFlatText(); // Get current contents before clearing input.
            // The old rich text stays null unless the field supports rich text.
            IRichTextCopyItem oldRichText = null; // Fake null, but needed to get around callback logic.

            // If supporting rich text, get new value.
            if (SupporRichTextTransform) 
            { 
                oldRichText = RichText.Copy();
            }

            // Call text changed event. 
            String fixupText = "";
            // While keystroke scripts run, focus requests are held in DELAY_FOCUS_FIELD.
            // PostTransformText applies them and clears both values.
            JSField.DELAY_FOCUS = true;
            bool changedText = formField.ProcessKeystroke(content, oldRichText, CommitKeyEnu.NotCommitted, pShift, pCtrl,
                                           ref pText, ref fixupText, ref pRichText, ref pSelStart, ref pSelEnd);

            return changedText;
        }

        /// <summary>
        /// Does this interaction support the rich text transform
        /// </summary>
        public override bool SupporRichTextTransform
        {
            get
            {
                // Only true if this form field supports rich text
                return RichText.SupportRichText;
            }
        }

        /// <summary>
        /// Called when we are done transform text and have returned control back to the UI.
        /// </summary>
        public override void PostTransformText()
        {
            // A focus change held back during the keystroke scripts is applied only after control
            // returns to the UI.
            if (JSField.DELAY_FOCUS_FIELD != null)
            {
                m_pWidget.Document.Documents.DoFormFieldDoFocus(JSField.DELAY_FOCUS_FIELD);
            }

            // Both values are cleared each time, so a held focus request is never applied twice.
            JSField.DELAY_FOCUS = false;
            JSField.DELAY_FOCUS_FIELD = null;
        }

        #region DocumentInteraction Overrides
        /// <summary>
        /// Helper for keyboard events
        /// </summary>
        /// <param name="e">Input Event</param>
        public override bool KeyDown(KeyEventArgs e)
        {
            // Forward to parent
            bool bIsHandled = base.KeyDown(e);
            // Escape and Tab leave the field, and the base handler may already have switched
            // interactions. The caret is kept visible only while this interaction is still
            // current.
            if (e.KeyData != Keys.Escape && e.KeyData != Keys.Tab && Redline.Core.InputManager.CurrentInteraction.Key == "EditTextFieldContent")
            {
                ForceCursorVisible(e.KeyData == Keys.Delete || e.KeyData == Keys.Back);
            }

            return bIsHandled;
        }

        /// <summary>
        /// Helper for keyboard events
        /// </summary>
        /// <param name="e">Input Event</param>
        public override void KeyPress(KeyPressEventArgs e)
        {
            // Forward to parent
            base.KeyPress(e);

            if (Redline.Core.InputManager.CurrentInteraction.Key == "EditTextFieldContent")
            {
                // Characters 8 and 127 are backspace and delete. Both may leave a scrolled
                // single-line field with spare space on the right.
                ForceCursorVisible(e.KeyChar == (char)8 || e.KeyChar == (char)127);
            }
        }

        /// <summary>
        /// Called before passing the event to the tools
        /// </summary>
        /// <param name="DocumentCanvas">DocumentCanvas that the event occurred in</param>
        /// <param name="e">Mouse event arguments</param>
        /// <param name="annotation">The top-most annotation</param>
        public override void MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
        {
            BBPoint oPoint = e.Location.ToBB();

            // The scroll bar can be visible for multi-line widgets
            if (m_bIsVerticalTextField)
            {
                // While the pointer is over the scroll bar, the bar takes the event and widget
                // hover is skipped.
                if (m_oVerticalScrollBar.Bounds.Contains(oPoint))
                {
                    m_oVerticalScrollBar.MouseMove(e);
                    return;
                }
            }

            // Check if we are over any widgets
            DocumentContext pDocumentContext = pDocumentCanvas.DocumentContext;
            Page page = pDocumentContext.ActivePage;
            bool bInWidget = false;
            AnnotationWidget pWidget = null;
            // After the loop, pWidget holds the last widget checked. It is used only when
            // bInWidget is true.
            foreach (Annotation p in page.Annotations)
            {
                pWidget = p as AnnotationWidget;
                if (pWidget != null)
                {
                    BBRectangleF oRect = pDocumentCanvas.PDFToScreen(pDocumentContext.GetAnnotationRect(pWidget));
                    if (oRect.Contains(oPoint))
                    {
                        bInWidget = true;
                        break;
                    }
                }
            }

            // Over widget ?
            if (bInWidget)
            {
                ProcessMouseMoveWidget(pDocumentCanvas, e, pWidget);
            }
            else
            {
                // Forward to base
                base.MouseMove(pDocumentCanvas, e, pAnnotation);
            }
        }

        /// <summary>
        /// Called when the left mouse button is pressed down
        /// </summary>
        /// <param name="e">Mouse event arguments</param>
        /// <param name="annotation">The top-most annotation</param>
        public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            // The scroll bar can be visible for multi-line widgets
            if (m_bIsVerticalTextField)
            {
                // A click on the scroll bar goes only to the bar, so it does not move the caret.
                if (m_oVerticalScrollBar.Bounds.Contains(e.Location.ToBB()))
                {
                    m_oVerticalScrollBar.MouseDownLeft(e);
                    return;
                }
            }

            // Forward to base
            base.MouseDownLeft(e, pAnnotation);
        }

        /// <summary>
        /// Handles the call on the root canvas to determine the annotation under the cursor.
        /// </summary>
        /// <param name="e">Mouse event arguments</param>
        /// <param name="pAnnotation">The annotation the mouse is over</param>
        protected override void CallRootMouseDown(MouseEventArgs e, Annotation pAnnotation)
        {
            DocumentCanvas pDocumentCanvas = ActiveDocumentCanvas; 

            // Check if we are over any widgets
            DocumentContext pDocumentContext = pDocumentCanvas.DocumentContext;
            Page page = pDocumentContext.ActivePage;
            BBRectangleF oPDFWidgetAreaRect;
            AnnotationWidget pWidget;
            foreach (Annotation p in page.Annotations)
            {
                pWidget = p as AnnotationWidget;
                if (pWidget != null)
                {
                    oPDFWidgetAreaRect = pDocumentCanvas.PDFToScreen(pDocumentContext.GetAnnotationRect(pWidget));
                    if (oPDFWidgetAreaRect.Contains(e.Location.ToBB()))
                    {
                        // Focus is cleared first, and the click is sent again through the input
                        // manager so that a new interaction can take it.
                        pDocumentContext.ClearFocusedAnnotation();
                        Redline.Core.InputManager.MouseDown(e);        // In this case, the interaction is waiting for the MouseDown reevent to shift interactions         
                        return;
                    }
                }
            }

            // No new widget was clicked, so call the base version
            pDocumentContext.ClearFocusedAnnotation();
            base.CallRootMouseDown(e, pAnnotation); 
        }

        /// <summary>
        /// Called when the vertical scroll bar's thumb button
        /// has been moved with the mouse button down
        /// </summary>
        /// <param name="e">Mouse event arguments</param>
        /// <param name="annotation">The top-most annotation</param>
        public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            // Check if the scroll bar is active
            if (m_bIsVerticalTextField && m_oVerticalScrollBar.IsMouseDownLeft)
            {
                // While the thumb is dragged, the caret is not forced into view, so the caret does
                // not pull the text back.
                m_oVerticalScrollBar.MouseMoveLeft(e);
                // The cursor is not visible when dragging with the mouse.
            }
            else
            {
                base.MouseMoveLeft(e, pAnnotation);
                // A drag selection may move past the visible edge, so the text scrolls to follow
                // it.
                ForceCursorVisible(false); 
            }
        }

        /// <summary>
        /// Called when the vertical scroll bar's thumb button
        /// is down and the left mouse button is release
        /// </summary>
        /// <param name="e">Mouse event arguments</param>
        /// <param name="annotation">The top-most annotation</param>
        public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            // The release is not checked against the vertical flag. If the bar took the mouse
            // down, it always gets the matching mouse up.
            if (m_oVerticalScrollBar.IsMouseDownLeft)
            {
                m_oVerticalScrollBar.MouseUpLeft(e);
            }
            else
            {
                base.MouseUpLeft(e, pAnnotation);
            }
        }

        /// <summary>
        /// Paints this input interaction
        /// </summary>
        /// <param name="pdfGraphics">PDFGraphics to paint to</param>
        public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            // Forward to the base
            base.Paint(pDocumentCanvas, pGraphics);

            // For vertical text fields, show the scroll bars
            if (m_bIsVerticalTextField)
            {
                // The bar is positioned on every paint, because zooming and page scrolling move
                // the text area on screen.
                PositionScrollbars();
                m_oVerticalScrollBar.Paint(pGraphics);
            }
        }
        #endregion
    }
}
