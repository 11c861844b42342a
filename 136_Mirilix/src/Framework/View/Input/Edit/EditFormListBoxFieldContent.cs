/*
 * Edits a PDF list-box form field in place on the document canvas. It paints the field's
 * background, border, selected-option highlights, focus rectangle, option text and its own
 * vertical scroll bar. Mouse clicks and the Up, Down and Space keys change a local list of
 * selected indices. Init copies the field's selected items and top index into that local state,
 * and Reset writes them back unless the last change was already written through CommitOnSelChange.
 * Scrolling is kept as a PDF-space offset, _vPosition, and converted to screen pixels with the
 * context scale times Redline.BaseScaleY. A click outside the field returns to the default
 * interaction and replays the mouse down there.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Fonts;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.Forms;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Security;
using Mirilix.Framework.View.Controls;
using DradeZa.JavaScript;

namespace Mirilix.Framework.View.Input.Edit
{
    public class EditFormListBoxFieldContent : AInteraction
    {
        /// <summary>
        /// The widget being edited, set by Init and cleared by Reset; most members dereference it
        /// without a null check, so they are only valid between those two calls.
        /// </summary>
        private AnnotationWidget _targetWidgetAnnotation;
        private DocumentViewVScrollBar _vScrollBar;
        /// <summary>
        /// Vertical scroll offset in PDF units, measured from the first option. For example, top
        /// index 3 at font size 10 gives 3 * 10 * 1.15 = 34.5.
        /// </summary>
        private float _vPosition;

        /// <summary>
        /// Indices into field.Options, not option objects; Ctrl and Shift edits re-sort the list
        /// afterwards.
        /// </summary>
        private List<int> _selectedIndices;
        /// <summary>
        /// Anchor of a Shift range selection; -1 means there is no anchor yet.
        /// </summary>
        private int _findStartIndex;
        /// <summary>
        /// Focused option, which Up and Down move from; -1 means no option is focused.
        /// </summary>
        private int _findEndIndex;
        /// <summary>
        /// True when the last change was already written to the field because of CommitOnSelChange,
        /// so Reset does not write it again.
        /// </summary>
        private bool _hasCommittedOnce;
        /// <summary>
        /// Copied from field.MultiSelect. When false, Shift and Ctrl are treated as a plain click,
        /// Space does nothing and no focus rectangle is drawn.
        /// </summary>
        private bool _NormalFunction;
        /// <summary>
        /// Set while a click outside the field is forwarded to the default interaction; while it is
        /// set, MouseDownLeft handles any click as if it were inside the field.
        /// </summary>
        private bool _Busy;


        /// <summary>
        /// The scroll bar is created and subscribed only once here; Init and Paint only reposition
        /// and reconfigure it.
        /// </summary>
        public EditFormListBoxFieldContent(string pKey)
            : base(pKey)
        {
            _vScrollBar = new DocumentViewVScrollBar();
            _vScrollBar.OnScroll += new DocumentViewVScrollBar.ScrollHandler(ScrollBar_OnScroll);
            
            _selectedIndices = new List<int>();
            _hasCommittedOnce = false;
            _Busy = false;

        }

        /// <summary>
        /// Editing is allowed only when the document's security flags permit filling form fields.
        /// </summary>
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            return pDocSecurityFlags.CanFillFormFields;
        }

        public override bool AllowAnnotationSelection
        {
            get { return false; }
        }

        public override bool AllowAnnotationTriggers
        {
            get { return true; }
        }

        public override Cursor Cursor
        {
            get { return Cursors.Default; }
        }

        /// <summary>
        /// Switching pages ends in-place editing by returning to the default interaction, which
        /// leads to Reset writing any pending selection.
        /// </summary>
        public override void OnBeforeDocumentContextPageSwitch(DocumentContext pDocumentContext)
        {
            Redline.Core.InputManager.SetDefaultInteraction(false);
        }

        public override void OnBeforeDocumentContextSwitch(DocumentContext pDocumentContextOld, DocumentContext pDocumentContextNew)
        {
            Redline.Core.InputManager.SetDefaultInteraction(false);
        }

        /// <summary>
        /// Bails out early with no document context. Returns to the default interaction when the
        /// current input annotation is not a widget whose field is a list box.
        /// </summary>
        public override void Init()
        {
            DocumentCanvas canvas = ActiveDocumentCanvas;
            DocumentContext context = canvas.DocumentContext;
            if (context == null) { return; }

            _targetWidgetAnnotation = Redline.Core.InputManager.CurrentInputAnnotation as AnnotationWidget;
            if (_targetWidgetAnnotation == null) { Redline.Core.InputManager.SetDefaultInteraction(false); return; }

            AcroFormFieldChoiceListBox field = _targetWidgetAnnotation.FormField as AcroFormFieldChoiceListBox;
            if (field == null) { Redline.Core.InputManager.SetDefaultInteraction(false); return; }

            // Init stored items.
            _selectedIndices.Clear();
            _hasCommittedOnce = false;
            // IndexOf returns -1 for a selected item that is not found among the options; such
            // items are skipped.
            foreach (AcroFormFieldChoice.ChoiceOptionItem selectedItem in field.SelectedItems) { int selectedIndex = field.Options.IndexOf(selectedItem); if (selectedIndex >= 0) { _selectedIndices.Add(selectedIndex); } }

            // Anchor and focus start at the first and last entries in SelectedItems order. For
            // example, indices [2, 5] give anchor 2 and focus 5.
            if (_selectedIndices.Count > 0) { _findStartIndex = _selectedIndices[0];  _findEndIndex = _selectedIndices[_selectedIndices.Count - 1]; }
            else { _findStartIndex = -1; _findEndIndex = -1; }

            _NormalFunction = field.MultiSelect;

            // Must run after _targetWidgetAnnotation is assigned, because it reads the widget's
            // rectangle.
            _InitScrollbar();
            base.Init();

            // Init scrollbar.
            {
                // A transparent border color would make the scroll bar invisible, so black is used
                // instead.
                BBColor color = _targetWidgetAnnotation.BorderColor;
                if (DradeZa.Annotations.Annotation.IsColorTransparent(color)) { color = BBColor.Black; }
                _vScrollBar.Color = color.ToGDIColor();

                // Derives the PDF offset from the field's TopIndex; _Position then scales it to
                // pixels for the scroll bar.
                GetVPosition();
                _vScrollBar.Value = _Position;

                // May clamp the offset so the last option cannot scroll above the bottom of the
                // field, then sets the scroll bar value again.
                _RefreshScrollBar();

                // Force the canvas to re-paint.
                canvas.Invalidate();
            }
        }

        public override void Reset()
        {
            base.Reset();
            // Writes the selection and top index on exit unless a CommitOnSelChange write was the
            // last change of the session.
            if (_targetWidgetAnnotation != null && !_hasCommittedOnce)
            {
                // The top index written back is the first option that lies wholly inside the field
                // at the current scroll offset.
                AcroFormFieldChoiceListBox f = _targetWidgetAnnotation.FormField as AcroFormFieldChoiceListBox;
                f.SetOptimalTopIndex(GetIndexForVPosition());
                f.SetSelectedIndices(_selectedIndices);
            }
            // Clearing the target marks the interaction as inactive, so a second Reset writes
            // nothing.
            _targetWidgetAnnotation = null;
            
            // Force the canvas to re-paint.
            ActiveDocumentCanvas.Invalidate(); 
        }

        #region VPosition Methods

        /// <summary>
        /// Field rectangle in PDF space; PDFToScreen converts it wherever pixels are needed.
        /// </summary>
        private BBRectangleF _Bounds{ get { return _targetWidgetAnnotation.RectangleF; } }
        private int _Position
        {
            // Scroll offset in screen pixels, or 0 without a document context. For example, 34.5 *
            // (1.0 * 2) = 69 for a context scale of 1 and a BaseScaleY of 2.
            get
            {
                DocumentContext context = ActiveDocumentCanvas.DocumentContext;
                if (context == null) { return 0; }

                float scale = (context.Scale * Redline.BaseScaleY);
                return (int)(_vPosition * scale);
            }
        }

        /// <summary>
        /// Each option line is FontSize * 1.15 tall, so the offset is the top index times that
        /// height, with no border padding added.
        /// </summary>
        private void GetVPosition()
        {
            AcroFormFieldChoiceListBox field = _targetWidgetAnnotation.FormField as AcroFormFieldChoiceListBox;
            int topIndex = field.TopIndex;
            _vPosition = topIndex * _targetWidgetAnnotation.FontSize * 1.15f;
        }

        /// <summary>
        /// Inverse of _Position: pixels are divided by the same scale. Without a context the offset
        /// is left unchanged.
        /// </summary>
        private void SetVPosition(float pPosition)
        {
            DocumentContext context = ActiveDocumentCanvas.DocumentContext;
            if (context == null) { return; }

            float scale = (context.Scale * Redline.BaseScaleY);
            _vPosition = pPosition / scale;
        }

        private void ScrollBar_OnScroll(float pPosition)
        {
            // The scroll bar position is truncated to whole pixels before it is converted back to
            // PDF units.
            SetVPosition((int)pPosition);
            ScrollBar_RefreshScroll();
        }

        /// <summary>
        /// Repaints only the field's screen rectangle grown by 8 pixels on each side, not the whole
        /// canvas.
        /// </summary>
        private void ScrollBar_RefreshScroll()
        {
            // Invalidate the field
            DocumentCanvas canvas = ActiveDocumentCanvas;
            BBRectangleF rect = canvas.PDFToScreen(_Bounds);
            rect.Inflate(8, 8);
            using (Region region = new Region(rect.ToGDI()))
            {
                canvas.Invalidate(region);
            }
        }

        internal override void OnBeforeLightRefresh()
        {
            _RefreshScrollBar();
        }

        /// <summary>
        /// Sizes the scroll bar from the screen height of all options against the field height. For
        /// example, a 100 px field with 250 px of content gets Maximum 250 and LargeChange 100, and
        /// any offset above 150 is clamped to 150.
        /// </summary>
        private void _RefreshScrollBar()
        {
            DocumentCanvas canvas = ActiveDocumentCanvas;
            DocumentContext context = canvas.DocumentContext;
            if (context == null) { return; }
            float scale = (context.Scale * Redline.BaseScaleY);
            
            BBRectangleF fieldBounds = _Bounds;
            BBRectangleF fieldBoundsScreen = canvas.PDFToScreen(fieldBounds);
            int fieldHeightScreen = (int)fieldBoundsScreen.Height;

            // Content height comes from GetVPositionForIndex(Count), which includes the top
            // padding and twice the border width.
            int contentHeightScreen = (int)(_VisibleVPosition * scale);
            _vScrollBar.SuspendRefresh();

            // When everything fits, Maximum is set to the field height and the bar is hidden, so
            // the clamp below pins the offset to 0.
            if (fieldHeightScreen >= contentHeightScreen) // We can fit everything.
            {
                contentHeightScreen = fieldHeightScreen; // We should force field height to look right
                _vScrollBar.Visible = false; // We wont need the scroll bar
            }
            else
            {
                _vScrollBar.Visible = true; // We need to scroll.
            }

            // With a zero content height the range is left unset, but the value is still refreshed
            // below.
            if (contentHeightScreen > 0)
            {
                DradeZa.Forms.AcroFormField field = _targetWidgetAnnotation.FormField;
                float fontSize = _targetWidgetAnnotation.FontSize;
                int axisPointHeight = fieldHeightScreen;

                _vScrollBar.Maximum = contentHeightScreen;
                _vScrollBar.LargeChange = axisPointHeight;
                // One arrow step scrolls one option line in pixels.
                _vScrollBar.SmallChange = fontSize * 1.15f * scale;

                int wheelPosistion = _Position;
                if (wheelPosistion > contentHeightScreen - _vScrollBar.LargeChange)
                {
                    SetVPosition((int)(contentHeightScreen - _vScrollBar.LargeChange));
                }
            }

            _vScrollBar.Value = _Position;
            _vScrollBar.ResumeRefresh(true);
        }

        /// <summary>
        /// Places the scroll bar along the right edge of the field in screen pixels, narrowed for
        /// small fields. If the default width were 16, a 40 px tall field gives 40 &lt; 64, so the
        /// width becomes 10. Paint calls this every time, so the bar follows zoom and page
        /// scrolling.
        /// </summary>
        private void _InitScrollbar()
        {
            DocumentCanvas canvas = ActiveDocumentCanvas;
            BBRectangleF fieldBoundsScreen = canvas.PDFToScreen(_targetWidgetAnnotation.RectangleF);

            float scrollBarWidth = DocumentViewVScrollBar.DEFAULT_SCROLLBAR_WIDTH;
            // The height check wins: the width rule is applied only when the field is tall enough.
            if (fieldBoundsScreen.Height < scrollBarWidth * 4)
            {
                scrollBarWidth = fieldBoundsScreen.Height / 4;
            }
            else if (fieldBoundsScreen.Width < scrollBarWidth * 2)
            {
                scrollBarWidth = fieldBoundsScreen.Width / 2;
            }

            BBRectangleF bounds = new BBRectangleF((fieldBoundsScreen.X + fieldBoundsScreen.Width - scrollBarWidth), fieldBoundsScreen.Y, scrollBarWidth, fieldBoundsScreen.Height);
            _vScrollBar.Bounds = bounds;
        }

        #endregion

        /// <summary>
        /// Total content height in PDF units, measured as the offset just past the last option.
        /// </summary>
        private float _VisibleVPosition
        {
            get 
            {
                AcroFormFieldChoiceListBox @field = _targetWidgetAnnotation.FormField as AcroFormFieldChoiceListBox;

                return GetVPositionForIndex(@field.Options.Count); 
            }
        }
        /// <summary>
        /// Returns the PDF rectangle of one option's highlight, shifted by the scroll offset and
        /// turned to match the page rotation. With font size 10, index 0 has its bottom 11.5 + 1.5
        /// = 13 below the field's inner top and a height of 10 * 1.225 = 12.25.
        /// </summary>
        private BBRectangleF GetBoundsForIndex(int pIndex)
        {
            float fontSize = _targetWidgetAnnotation.FontSize;
            // The inset is twice the border width, but never less than 2 PDF units.
            float borderWidth = Math.Max(2, _targetWidgetAnnotation.BorderWidth * 2);

            float control_Point_Spacing = 1.15f - 1f;
            float vPositionBottom = ((pIndex + 1) * fontSize * 1.15f) + (control_Point_Spacing * fontSize);
            float optionRectangleHeight = fontSize * ((control_Point_Spacing * 1.5f) + 1);

            BBRectangleF fieldBounds = _targetWidgetAnnotation.RectangleF;
            // Any remainder other than 0, 90, 180 or 270, including a negative one, falls through
            // to the unrotated layout at the end.
            switch (_targetWidgetAnnotation.Page.Rotate % 360)
            {
                case 0:
                {
                    return new BBRectangleF(fieldBounds.X + (borderWidth/2), fieldBounds.Y + fieldBounds.Height - vPositionBottom + _vPosition - borderWidth, fieldBounds.Width - borderWidth, optionRectangleHeight);
                }
                case 90:
                {
                    return new BBRectangleF(fieldBounds.X + vPositionBottom - _vPosition - optionRectangleHeight + borderWidth, fieldBounds.Y + (borderWidth/2), optionRectangleHeight, fieldBounds.Height - borderWidth);
                }
                case 180:
                {
                    return new BBRectangleF(fieldBounds.X + (borderWidth/2), fieldBounds.Y + vPositionBottom - _vPosition + borderWidth - optionRectangleHeight, fieldBounds.Width - borderWidth, optionRectangleHeight);
                }
                case 270:
                {
                    return new BBRectangleF(fieldBounds.X - vPositionBottom  + _vPosition - borderWidth + fieldBounds.Width, fieldBounds.Y + (borderWidth / 2), optionRectangleHeight, fieldBounds.Height - borderWidth);
                }
            }

            return new BBRectangleF(fieldBounds.X + (borderWidth / 2), fieldBounds.Y + fieldBounds.Height - vPositionBottom + _vPosition - borderWidth, fieldBounds.Width - borderWidth, optionRectangleHeight);
        }

        /// <summary>
        /// The point is in PDF space. Returns the first option whose highlight contains it, or -1
        /// when the point is outside the field or between options. All options are tested, not only
        /// the visible ones.
        /// </summary>
        private int FindOptionIndex(BBPointF pPoint)
        {
            AcroFormFieldChoiceListBox field = _targetWidgetAnnotation.FormField as AcroFormFieldChoiceListBox;

            BBRectangleF fieldBounds = _Bounds;
            if (fieldBounds.Contains(pPoint))
            {
                for (int i = 0; i < field.Options.Count; i++)
                {
                    if (GetBoundsForIndex(i).Contains(pPoint)) { return i; }
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the first option whose highlight lies entirely inside the field, which is the
        /// topmost fully visible option, or -1 when none fits.
        /// </summary>
        private int GetIndexForVPosition()
        {
            AcroFormFieldChoiceListBox field = _targetWidgetAnnotation.FormField as AcroFormFieldChoiceListBox;

            BBRectangleF fieldBounds = _Bounds;

			for (int i = 0; i < field.Options.Count; i++)
            {
                BBRectangleF optionPosition = GetBoundsForIndex(i);

                if (fieldBounds.Contains(optionPosition))
                {
                    return i;
                }
			}
			
			return -1;
        }

        /// <summary>
        /// Offset of an option's top: its line offset plus 0.15 of a line and twice the border
        /// inset. For example, font size 10 and BorderWidth 1 give 34.5 + 1.5 + 4 = 40 for index 3.
        /// </summary>
        private float GetVPositionForIndex(int pIndex)
        {
            float fontSize = _targetWidgetAnnotation.FontSize;
            float borderWidth = Math.Max(2, _targetWidgetAnnotation.BorderWidth * 2);

            float vPosition = fontSize * 1.15f * pIndex;
            vPosition += fontSize * (1.15f - 1f);
            vPosition += borderWidth * 2;
             
            return vPosition;
        }

        public override void MouseDownLeft(MouseEventArgs e, DradeZa.Annotations.Annotation pAnnotation)
        {           
            BBPoint deviceLocation = e.Location.ToBB();

            // Clicks on a visible scroll bar go only to the bar and never change the selection.
            if (_vScrollBar.Visible && _vScrollBar.Bounds.Contains(deviceLocation))
            {
                _vScrollBar.MouseDownLeft(e);
                return;
            }

            BBRectangleF fieldBoundsScreen = ActiveDocumentCanvas.PDFToScreen(_Bounds);
            // _Busy lets a click replayed from the else branch below be handled here instead of
            // starting another forward.
            if (fieldBoundsScreen.Contains(deviceLocation) || _Busy)
            {
                bool shiftDown = SHIFTDown; 
                bool controlDown = CTRLDown; 

                int optionIndex = FindOptionIndex(ActiveDocumentCanvas.ScreenToPDF(deviceLocation));
                // In a single-select field, a click between options is ignored. In multi-select it
                // goes on with -1, so a plain or Shift click there clears the selection.
                if (optionIndex < 0 && !_NormalFunction) { return; }

                AcroFormFieldChoiceListBox field = _targetWidgetAnnotation.FormField as AcroFormFieldChoiceListBox;

                string currentOptionValue = "";
                // The current value is passed only when exactly one option is selected; otherwise
                // it is empty.
                if (_selectedIndices.Count == 1 && _selectedIndices[0] >= 0) { currentOptionValue = field.Options[_selectedIndices[0]].Value; }
                
                string optionName = "";
                string optionValue = "";
                if (optionIndex >= 0)
                {
                    optionName = field.Options[optionIndex].Option;
                    optionValue = field.Options[optionIndex].Value;
                }

                int selStart = -1;
                int selEnd = -1;
                IRichTextCopyItem valueCopyItal = null;
                
                // Passes the current value and the clicked option's name and value, marked as not
                // committed, to the field's keystroke processing.
                field.ProcessKeystroke(currentOptionValue, valueCopyItal, CommitKeyEnu.NotCommitted, shiftDown, controlDown, ref optionName, ref optionValue, ref valueCopyItal, ref selStart, ref selEnd);

                _findEndIndex = optionIndex;
                _hasCommittedOnce = false;

                // A plain click, or any click in a single-select field, makes the clicked option
                // the whole selection and moves the anchor there. Under CommitOnSelChange it is
                // written at once and flagged so Reset skips the write.
                if ((!shiftDown && !controlDown) || !_NormalFunction)
                {
                    _findStartIndex = _findEndIndex;
                    
                    _selectedIndices.Clear();
                    if (_findEndIndex >= 0) { _selectedIndices.Add(_findEndIndex); }
                    if (field.CommitOnSelChange)
                    {
                    _hasCommittedOnce = true;
                    field.SetOptimalTopIndex(GetIndexForVPosition());
                    field.SetSelectedIndices(_selectedIndices);
                }
                }
                else if (!shiftDown && controlDown == true)
                {
                    if (_findEndIndex >= 0)
                    {
                        if (_selectedIndices.Contains(_findEndIndex)) { _selectedIndices.RemoveAll(x => x == _findEndIndex); }
                        else { _selectedIndices.Add(_findEndIndex); }
                        _selectedIndices.Sort();
                    }
                }
                else
                {
                    // A Shift click without Ctrl replaces the selection with the range. With Ctrl
                    // held too, the range is added to the existing selection.
                    if (controlDown == false) { _selectedIndices.Clear(); }

                    // The range runs between the anchor and the clicked option in either
                    // direction. For example, anchor 5 and a click on 2 swap to 2..5 and add 2, 3,
                    // 4 and 5 without duplicates.
                    if (_findEndIndex >= 0)
                    {
                        if (_findStartIndex < 0) { _findStartIndex = _findEndIndex; }

                        int startIndex = _findStartIndex;
                        int endIndex = _findEndIndex;

                        if (startIndex > endIndex)
                        {
                            int temp = startIndex;
                            startIndex = endIndex;
                            endIndex = temp;
                        }

                        for (int i = startIndex; i <= endIndex; i++)
                        {
                            if (!_selectedIndices.Contains(i)) { _selectedIndices.Add(i); }
                        }

                        _selectedIndices.Sort();
                    }
                }
                           
                ScrollBar_RefreshScroll();
            }
            else
            {
                // A click outside the field hands control back to the default interaction and
                // replays the same mouse down there. The finally block clears _Busy even if that
                // call throws.
                try
                {
                    _Busy = true;
                    Redline.Core.InputManager.SetDefaultInteraction(false);
                    Redline.Core.InputManager.MouseDown(e);
                }
                finally
                {
                    _Busy = false;
                }
            }
        }
        public override void MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, DradeZa.Annotations.Annotation pAnnotation)
        {
            // Moves over a visible scroll bar go only to the bar.
            if (_vScrollBar.Visible && _vScrollBar.Bounds.Contains(e.Location.ToBB()))
            {
                _vScrollBar.MouseMove(e);
                return;
            }

            base.MouseMove(pDocumentCanvas, e, pAnnotation);
        }

        public override void MouseMoveLeft(MouseEventArgs e, DradeZa.Annotations.Annotation pAnnotation)
        {
            // Once a drag starts on the scroll bar, left-button moves go to it even when the
            // pointer leaves its bounds.
            if (_vScrollBar.IsMouseDownLeft)
            {
                _vScrollBar.MouseMoveLeft(e);
                return;
            }

            base.MouseMoveLeft(e, pAnnotation);
        }

        public override void MouseUpLeft(MouseEventArgs e, DradeZa.Annotations.Annotation pAnnotation)
        {
            // The release that ends a scroll bar drag goes to the bar and not to the base handler.
            if (_vScrollBar.IsMouseDownLeft)
            {
                _vScrollBar.MouseUpLeft(e);
                return;
            }
            base.MouseUpLeft(e, pAnnotation);
        }

        /// <summary>
        /// Returns true, meaning handled, for Up, Down, Space and for an empty list; other keys go
        /// to the base handler.
        /// </summary>
        public override bool KeyDown(KeyEventArgs e)
        {
            AcroFormFieldChoiceListBox field = _targetWidgetAnnotation.FormField as AcroFormFieldChoiceListBox;
            if (field.Options.Count == 0) { return true; }

            bool shiftDown = Redline.Core.InputManager.SHIFTDown;
            bool controlDown = Redline.Core.InputManager.CTRLDown;

            int optionIndex = _findEndIndex;

            bool touchedOption = false;

            switch (e.KeyCode)
            {
                case Keys.Up:
                {
                    // Up does nothing at the first option or when no option is focused.
                    if (_findEndIndex <= 0) { return true; }
                    optionIndex = _findEndIndex - 1;
                    touchedOption = true; 
                    break;
                }
                case Keys.Down:
                {
                    // Down from -1 moves to option 0, because -1 never equals Count - 1 while
                    // options exist.
                    if (_findEndIndex == field.Options.Count - 1) { return true; }
                    optionIndex = _findEndIndex + 1;
                    touchedOption = true; 
                    break;
                }
                case Keys.Space:
                {
                    // Space toggles the focused option only in multi-select, and leaves the anchor
                    // unchanged.
                    if (_NormalFunction == false || _findEndIndex < 0) { return true; }
                    _hasCommittedOnce = false;
                    if (_selectedIndices.Contains(_findEndIndex)) { _selectedIndices.RemoveAll(x => x == _findEndIndex); }
                    else { _selectedIndices.Add(_findEndIndex); _selectedIndices.Sort(); }
                    break;
                }
                default:
                {
                    return base.KeyDown(e);
                }
            }

            if (touchedOption == true) 
            {
                string currentOptionValue = "";
                if (_selectedIndices.Count == 1 && _selectedIndices[0] >= 0) { currentOptionValue = field.Options[_selectedIndices[0]].Value; }

                int selStart = -1;
                int selEnd = -1;
                IRichTextCopyItem valueCopyItem = null;

                string optionName = field.Options[optionIndex].Option;
                string optionValue = field.Options[optionIndex].Value;

                field.ProcessKeystroke(currentOptionValue, null, DradeZa.JavaScript.CommitKeyEnu.NotCommitted, shiftDown, controlDown, ref optionName, ref optionValue, ref valueCopyItem, ref selStart, ref selEnd);

                _findEndIndex = optionIndex;
                _hasCommittedOnce = false;

                // Same rule as a plain click: the focused option becomes the whole selection and
                // may be committed at once.
                if ((!shiftDown && !controlDown) || !_NormalFunction)
                {
                    _findStartIndex = _findEndIndex;

                    _selectedIndices.Clear();
                    if (_findEndIndex >= 0) { _selectedIndices.Add(_findEndIndex); }
                    if (field.CommitOnSelChange)
                    {
                        _hasCommittedOnce = true;
                        field.SetOptimalTopIndex(GetIndexForVPosition());
                        field.SetSelectedIndices(_selectedIndices);
                    }
                }
                else if (shiftDown)
                {
                    _selectedIndices.Clear();
                    if (_findStartIndex < 0) { _findStartIndex = _findEndIndex; }
                    int startIndex = _findStartIndex;
                    int endIndex = _findEndIndex;

                    if (startIndex > endIndex)
                    {
                        int temp = startIndex;
                        startIndex = endIndex;
                        endIndex = temp;
                    }

                    for (int i = startIndex; i <= endIndex; i++)
                    {
                        _selectedIndices.Add(i);
                    }

                    _selectedIndices.Sort();
                }
            }

            // Repaints after every handled key, including Space, which changes the selection but
            // not the focus.
            ScrollBar_RefreshScroll();

            return true;
        }


        public override void Paint(DocumentCanvas pDocumentCanvas, DradeZa.PDFGraphics.Rendering.APDFGraphics pGraphics)
        {
            // Recomputed on every paint so the scroll bar stays on the field's current screen
            // rectangle.
            _InitScrollbar();

            DocumentContext context = pDocumentCanvas.DocumentContext;
            float scale = context.Scale * Redline.BaseScaleX;

            BBRectangleF fieldBounds = pDocumentCanvas.PDFToScreen(_Bounds);

            // Background
            {
                BBColor bgcolor = _targetWidgetAnnotation.BackgroundColor;

                // A transparent background is painted white so the canvas does not show through
                // the open list.
                if (DradeZa.Annotations.Annotation.IsColorTransparent(bgcolor)) { bgcolor = BBColor.White; }

                using (IPDFBrush brush = pGraphics.CreateBrush(bgcolor))
                {
                    pGraphics.FillRectangle(brush, fieldBounds);
                }
            }
            
            // Border
            float borderWidth = _targetWidgetAnnotation.BorderWidth;

            BBRectangleF fieldInsetBounds = fieldBounds;
            if (borderWidth > 0)
            {
                // Draw the border
                fieldInsetBounds = _Bounds;
                fieldInsetBounds.Inflate(-(borderWidth / 2), -(borderWidth / 2));
                fieldInsetBounds = pDocumentCanvas.PDFToScreen(fieldInsetBounds);
                
                using (IPDFPen pen = pGraphics.CreatePen(_targetWidgetAnnotation.BorderColor, borderWidth * scale))
                {
                    pGraphics.DrawRectangle(pen, fieldInsetBounds);
                }

                // The inset bounds then shrink by another half stroke in pixels, so highlights and
                // text are clipped inside the border. With no border they stay equal to the field
                // bounds.
                fieldInsetBounds.Inflate(-(borderWidth * scale / 2), -(borderWidth * scale / 2));
            }

            // Option background
            pGraphics.IntersectClip(fieldInsetBounds);
            // Highlights are clipped to the inset bounds, so options scrolled partly out of view
            // show only their visible part.
            foreach (int index in _selectedIndices)
            {
                BBRectangleF optionBounds = pDocumentCanvas.PDFToScreen(GetBoundsForIndex(index));
                using (IPDFBrush brush = pGraphics.CreateBrush(BBColor.BB_LIGHTBLUE))
                {
                    pGraphics.FillRectangle(brush, optionBounds);
                }
            }
            pGraphics.ResetClip();

            // Option focus
            if (_findEndIndex >= 0 && _NormalFunction == true)
            {
                BBRectangleF optionFocusBounds = pDocumentCanvas.PDFToScreen(GetBoundsForIndex(_findEndIndex));

                float optionFocusBoundsMaxWidth = fieldInsetBounds.X + fieldInsetBounds.Width;
                if (_vScrollBar.Visible && _vScrollBar.Bounds.X < optionFocusBoundsMaxWidth) { optionFocusBoundsMaxWidth = _vScrollBar.Bounds.X; }
                
                optionFocusBounds.Width = optionFocusBoundsMaxWidth - optionFocusBounds.X;
                optionFocusBounds.Inflate(-0.5f, -0.5f);

                using (IPDFPen pen = pGraphics.CreatePen(BBColor.Black, 1f))
                {
                    pen.SetDashPattern(new float[] { 2, 2 });
                    pGraphics.DrawRectangle(pen, optionFocusBounds);
                }
            }


            pGraphics.IntersectClip(fieldInsetBounds);
            
            // The transform is saved here and restored after the text, so the scroll bar and later
            // painting use the original transform.
            BBMatrix currentTransform = pGraphics.Transform;

            AcroFormFieldChoiceListBox field = _targetWidgetAnnotation.FormField as AcroFormFieldChoiceListBox;

            {
                AFontItem fontItem = _targetWidgetAnnotation.FontItem;
                // A widget without a font item falls back to standard Helvetica from the font
                // cache.
                if (fontItem == null)
                {
                    IFontCache fontCache = DradeZa.Dependencies.Factory.Worker.GetFontCache();
                    string standardFontName = Standard14.GetNameFromStandard(Standard14.Standard14Enu.Helvetica);
                    fontItem = fontCache.Standard14Fonts[standardFontName];
                }
                AFont font = fontItem.Font;
                
                float fontSize = _targetWidgetAnnotation.FontSize;

                float actualFontSize = fontSize * scale;

                // The border width is reused as the screen-space text inset: max(2, 2 *
                // BorderWidth) times the scale, the same inset the highlights use in PDF units.
                borderWidth = Math.Max(2, borderWidth * 2) * scale;

                float scrollPosition = _Position;
                // Moves the origin to the field's top-left, past the inset and up by the scroll
                // offset. It then scales so one unit equals the font size and moves down one line
                // to the first baseline.
                pGraphics.TranslateTransform(fieldBounds.Location.X + (borderWidth), fieldBounds.Location.Y - scrollPosition + (borderWidth));
                pGraphics.ScaleTransform(actualFontSize, actualFontSize);
                pGraphics.TranslateTransform(0, 1);

                // Draw the text
                using (IPDFBrush textBrush = pGraphics.CreateBrush(_targetWidgetAnnotation.TextColor))
                using (IPDFBrush reverseTextBrush = pGraphics.CreateBrush(PDFColors.Black))
                {

                    for (int i = 0; i < field.Options.Count; i++)
                    {

                        // This baseline uses the same layout in plain pixels, so each option can
                        // be checked against the field. The font's ascent and descent are in
                        // thousandths of the font size.
                        float optionY = fieldBounds.Location.Y - scrollPosition + borderWidth + actualFontSize + (i * actualFontSize * 1.15f);
                        float optionYBottom = optionY - (actualFontSize * (fontItem.Ascent / 1000f));
                        float optionYTop = optionY - (actualFontSize * (fontItem.Descent / 1000f));

                        // Only options whose computed extent lies between the field's top and
                        // bottom are drawn.
                        if (optionYTop >= fieldBounds.Top && optionYBottom <= fieldBounds.Bottom)
                        {
                            var option = field.Options[i];

                            // Selected options are drawn in black over the light blue highlight;
                            // the others use the widget's text color.
                            IPDFBrush textBrushToUse = _selectedIndices.IndexOf(i) >= 0 ? reverseTextBrush : textBrush;
                            string txt = option.Option;
                            if (txt != null)
                            {
                                FontRenderer.DrawString(pGraphics, font, textBrushToUse, txt, (int)fontSize);
                            }
                        }

                        // The transform advances one 1.15 line for every option, drawn or not, so
                        // each line stays aligned with its index.
                        pGraphics.TranslateTransform(0, 1.15f);
                    }
                }

                pGraphics.Transform = currentTransform;
                pGraphics.ResetClip();

                // The scroll bar is painted last, after the clip is reset, so it draws on top of
                // the text.
                _vScrollBar.Paint(pGraphics);
            }
        }
    }
}
