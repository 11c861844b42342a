/*
 * Edits a PDF list-box form field in place on the document canvas. Init copies the field's
 * selection into a local list of option indices, with a focus index and an anchor index, and
 * places a custom vertical scroll bar over the widget. Mouse and key handlers change that local
 * selection and pass each choice through the field's ProcessKeystroke. They write the selection to
 * the field at once only when CommitOnSelChange is set; otherwise Reset writes it back if nothing
 * was committed since the last change. Paint draws the whole field with rows laid out from the
 * widget's font size at a 1.15 line pitch. The scroll position is held in PDF units and converted
 * to scroll-bar pixels through the document scale.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DradeZa.Annotations;
using DradeZa.Fonts.Cache;
using DradeZa.Forms;
using DradeZa.Fonts.Type1.Standard14;
using Mirilix;
using Mirilix.Framework.View.Controls;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Fonts;
using DradeZa.Fonts.RichText;
using DradeZa;
using Mirilix.Utilities.GUI.Support;
using Mirilix.JavaScript;

namespace Mirilix.Framework.View.Input.Edit
{
    public class EditFormListBoxFieldContent : AInteraction
    {
        /// <summary>
        /// Widget under edit, set by Init and cleared by Reset. Most members use it without a null
        /// check, so they only work between those two calls.
        /// </summary>
        private AnnotationWidget mWidget;

        /// <summary>
        /// Scroll bar created once in the constructor and re-bounded, re-ranged and painted by this
        /// class.
        /// </summary>
        private DocumentViewVScrollBar mScrollBar;
        /// <summary>
        /// Scroll distance from the top of the list, in PDF units. ScrollValue multiplies it by
        /// Scale × BaseScaleY to get scroll-bar units, and SetScrollValue divides by the same
        /// factor to go back.
        /// </summary>
        private float mScrollOffset;

        /// <summary>
        /// Indices into Options of the selected items. The toggle and range branches re-sort it
        /// after each change, and RemoveAll drops every copy of an index.
        /// </summary>
        private List<int> mSelectedIndices;
        /// <summary>
        /// Option that mouse and arrow keys last moved to, or -1 for none. Arrow keys step from it,
        /// and the dashed focus box is drawn around it.
        /// </summary>
        private int mFocusIndex;
        /// <summary>
        /// Fixed end of a Shift range. Plain clicks and plain arrows move it to the focus; -1 means
        /// no anchor yet, and a Shift range then starts at the focus.
        /// </summary>
        private int mAnchorIndex;

        /// <summary>
        /// True once the selection has been written to the field through CommitOnSelChange. Every
        /// later change clears it again, and Reset writes back only while it is false.
        /// </summary>
        private bool mCommitted;
        private bool mMultiSelect;
        /// <summary>
        /// Set only while a click outside the field is re-dispatched through
        /// InputManager.MouseDown. If MouseDownLeft runs again during that call, the flag sends it
        /// into the field branch instead of forwarding it again.
        /// </summary>
        private bool mForwardingMouse;

        public EditFormListBoxFieldContent(string pKey) : base(pKey)
        {
            this.mScrollBar = new DocumentViewVScrollBar();
            // Scroll events are subscribed once here, so every Init after this reuses the same
            // handler.
            this.mScrollBar.OnScroll += this.OnScrollBarScroll;

            this.mSelectedIndices = new List<int>();

            this.mCommitted = false;
            this.mForwardingMouse = false;
        }

        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            // The interaction is only allowed when the document's security flags permit filling
            // form fields.
            return pDocSecurityFlags.CanFillFormFields;
        }

        #region Interaction settings

        public override bool AllowAnnotationSelection
        {
            get
            {
                return false;
            }
        }
        public override bool AllowAnnotationTriggers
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
        #endregion

        public override void OnBeforeDocumentContextPageSwitch(DocumentContext pDocumentContext)
        {
            // Any page switch hands control back to the default interaction before the switch
            // happens.
            Redline.Core.InputManager.SetDefaultInteraction(false);
            return;
        }

        public override void OnBeforeDocumentContextSwitch(DocumentContext pDocumentContextOld, DocumentContext pDocumentContextNew)
        {
            // Same for switching documents: editing does not carry over to the new document
            // context.
            Redline.Core.InputManager.SetDefaultInteraction(false);
            return;
        }

        public override void Init()
        {
            DocumentCanvas documentCanvas = this.ActiveDocumentCanvas;

            DocumentContext documentContext = documentCanvas.DocumentContext;
            if (documentContext == null)
            {
                return;
            }

            // The widget comes from the input manager's current annotation. If it is not a widget,
            // or its field is not a list box, the interaction falls back to the default and
            // mWidget stays unusable.
            this.mWidget = Redline.Core.InputManager.CurrentInputAnnotation as AnnotationWidget;
            if (this.mWidget == null)
            {
                Redline.Core.InputManager.SetDefaultInteraction(false);
                return;
            }

            AcroFormFieldChoiceListBox acroFormFieldChoiceListBox = this.mWidget.FormField as AcroFormFieldChoiceListBox;
            if (acroFormFieldChoiceListBox == null)
            {
                Redline.Core.InputManager.SetDefaultInteraction(false);
                return;
            }

            // Clearing first means a reused instance never keeps indices from a previous field.
            this.mSelectedIndices.Clear();
            this.mCommitted = false;
            foreach (AcroFormFieldChoice.ChoiceOptionItem choiceOptionItem in acroFormFieldChoiceListBox.SelectedItems)
            {
                // An item not found among the options (-1) is skipped.
                int optionIndex = acroFormFieldChoiceListBox.Options.IndexOf(choiceOptionItem);
                if (optionIndex >= 0)
                {
                    this.mSelectedIndices.Add(optionIndex);
                }
            }

            // Anchor is the first loaded index and focus the last. For example, selected options 2
            // and 5 give anchor 2 and focus 5. With nothing selected both are -1, and Down then
            // moves the focus to option 0.
            if (this.mSelectedIndices.Count > 0)
            {
                this.mAnchorIndex = this.mSelectedIndices[0];
                this.mFocusIndex = this.mSelectedIndices[this.mSelectedIndices.Count - 1];
            }
            else
            {
                this.mAnchorIndex = -1;
                this.mFocusIndex = -1;
            }

            this.mMultiSelect = acroFormFieldChoiceListBox.MultiSelect;

            // Bounds come from the widget's current screen rectangle, so they are recomputed again
            // on every Paint.
            this.UpdateScrollBarBounds();

            base.Init();

            Color borderColor = this.mWidget.BorderColor;
            // A transparent border would make the scroll bar invisible, so black is used instead.
            if (Annotation.IsColorTransparent(borderColor))
            {
                borderColor = Color.Black;
            }
            this.mScrollBar.Color = borderColor;

            // The field's TopIndex is turned into mScrollOffset before the scroll bar value is
            // taken from it. UpdateScrollBar then sets the range and clamps the offset to it.
            this.InitScrollOffset();
            this.mScrollBar.Value = this.ScrollValue;

            this.UpdateScrollBar();
            documentCanvas.Invalidate();
        }
        
        public override void Reset()
        {
            base.Reset();

            // An uncommitted selection is written back here. The top index is the first option
            // fully inside the field, so reopening shows the same rows. Once committed, the field
            // already holds the current selection.
            if (this.mWidget != null && !mCommitted)
            {
                AcroFormFieldChoiceListBox acroFormFieldChoiceListBox = this.mWidget.FormField as AcroFormFieldChoiceListBox;
                acroFormFieldChoiceListBox.SetOptimalTopIndex(this.GetFirstVisibleIndex());
                acroFormFieldChoiceListBox.SetSelectedIndices(this.mSelectedIndices);
            }
            // After this, members that dereference mWidget cannot run until the next Init.
            this.mWidget = null;
            
            ActiveDocumentCanvas.Invalidate();
        }

        #region Scroll bar

        private RectangleF FieldRectangle
        {
            get
            {
                return this.mWidget.RectangleF;
            }
        }

        private int ScrollValue
        {
            get
            {
                DocumentContext documentContext = this.ActiveDocumentCanvas.DocumentContext;
                if (documentContext == null)
                {
                    // Without a document context there is no scale, so the position reads as 0.
                    return 0;
                }

                float num = documentContext.Scale * Redline.BaseScaleY;
                // Truncated to whole scroll-bar units; SetScrollValue inverts this.
                return (int)(this.mScrollOffset * num);
            }
        }

        private void InitScrollOffset()
        {
            AcroFormFieldChoiceListBox acroFormFieldChoiceListBox = this.mWidget.FormField as AcroFormFieldChoiceListBox;

            int topIndex = acroFormFieldChoiceListBox.TopIndex;
            // Top index 0 maps to no scroll at all.
            if (topIndex == 0)
            {
                this.mScrollOffset = 0f;
                return;
            }

            // One row is 1.15 font sizes. For example, top index 3 at font size 10 gives an offset
            // of 34.5 PDF units.
            this.mScrollOffset = (float)topIndex * this.mWidget.FontSize * 1.15f;
        }

        private void SetScrollValue(float value)
        {
            DocumentContext documentContext = this.ActiveDocumentCanvas.DocumentContext;
            if (documentContext == null)
            {
                return;
            }

            float num = documentContext.Scale * Redline.BaseScaleY;
            // For example, with Scale × BaseScaleY equal to 2, a scroll value of 69 gives an
            // offset of 34.5 PDF units.
            this.mScrollOffset = value / num;
        }

        private void OnScrollBarScroll(float value)
        {
            // The value is cut to a whole number to match ScrollValue's integer units, and only
            // the field area is repainted.
            this.SetScrollValue((float)((int)value));
            this.InvalidateField();
        }

        private void InvalidateField()
        {
            DocumentCanvas documentCanvas = this.ActiveDocumentCanvas;
            RectangleF rectF = documentCanvas.PDFToScreen(this.FieldRectangle);
            // An 8-pixel margin around the field is repainted too, so drawing at its edges is
            // refreshed.
            rectF.Inflate(8f, 8f);
            using (Region region = new Region(rectF))
            {
                documentCanvas.Invalidate(region);
            }
        }

        internal override void OnBeforeLightRefresh()
        {
            // Keeps the scroll range and position in step with the current zoom before a light
            // refresh.
            this.UpdateScrollBar();
            return;
        }

        private void UpdateScrollBar()
        {
            DocumentCanvas documentCanvas = this.ActiveDocumentCanvas;

            DocumentContext documentContext = documentCanvas.DocumentContext;
            if (documentContext == null)
            {
                return;
            }

            float num = documentContext.Scale * Redline.BaseScaleY;
            RectangleF rectangleF = this.FieldRectangle;
            RectangleF rectangleF2 = documentCanvas.PDFToScreen(rectangleF);
            // num2 is the field's visible height in pixels and num3 the pixel height of all
            // options with their margins.
            int num2 = (int)rectangleF2.Height;
            int num3 = (int)(this.ContentHeight * num);

            this.mScrollBar.SuspendRefresh();
            // When everything fits, the range is set to the visible height and the bar is hidden.
            if (num2 >= num3)
            {
                num3 = num2;
                this.mScrollBar.Visible = false;
            } 
            else
            {
                this.mScrollBar.Visible = true;
            }
            
            if (num3 > 0)
            {
                float num5 = this.mWidget.FontSize;

                // LargeChange is one field-height page and SmallChange one row of 1.15 font sizes
                // in pixels.
                this.mScrollBar.Maximum = num3;
                this.mScrollBar.LargeChange = num2;
                this.mScrollBar.SmallChange = (float)num5 * 1.15f * num;

                int val = this.ScrollValue;
                // Keeps the last page flush with the bottom. For example, with 100 pixels visible
                // and 300 of content, a value of 250 is pulled back to 200. Zooming out can
                // trigger this.
                if (val > num3 - this.mScrollBar.LargeChange)
                {
                    this.SetScrollValue((float)((int)(num3 - this.mScrollBar.LargeChange)));
                }
            }
            this.mScrollBar.Value = this.ScrollValue;
            // Refresh is suspended while Visible, the range and Value change, then resumed once.
            this.mScrollBar.ResumeRefresh(true);
        }

        private void UpdateScrollBarBounds()
        {
            DocumentCanvas documentCanvas = this.ActiveDocumentCanvas;

            RectangleF rectangleF = documentCanvas.PDFToScreen(this.mWidget.RectangleF);
            float num = DocumentViewVScrollBar.DEFAULT_SCROLLBAR_WIDTH;
            // The bar is narrowed for small fields, with only one rule applied because of else-if.
            // A field shorter than four default widths gets a quarter of its height; otherwise,
            // one narrower than two default widths gets half its width. For example, a
            // 40-pixel-tall field gets a 10-pixel bar when 4 default widths exceed 40.
            if (rectangleF.Height < num * 4f)
            {
                num = rectangleF.Height / 4f;
            }
            else if (rectangleF.Width < num * 2f)
            {
                num = rectangleF.Width / 2f;
            }

            // The bar is docked inside the field's right edge at full field height.
            RectangleF scrollBounds = new RectangleF(rectangleF.X + rectangleF.Width - num, rectangleF.Y, num, rectangleF.Height);
            this.mScrollBar.Bounds = scrollBounds;
        }

        #endregion
        #region Sizing and Intersection

        private float ContentHeight
        {
            get
            {
                AcroFormFieldChoiceListBox acroFormFieldChoiceListBox = this.mWidget.FormField as AcroFormFieldChoiceListBox;
                // Height in PDF units of every option plus the top and border margins, computed by
                // MeasureHeight.
                return this.MeasureHeight(acroFormFieldChoiceListBox.Options.Count);
            }
        }

        private RectangleF GetOptionRectangle(int pIndex)
        {
            float num = this.mWidget.FontSize;
            // num2 is the border inset, at least 2 units and otherwise twice the border width.
            float num2 = Math.Max(2f, this.mWidget.BorderWidth * 2f);
            float num3 = 0.14999998f;
            // num4 is the distance from the field's top to the bottom of row i, and width is the
            // band thickness of 1.225 font sizes. For example, at font size 10, row 0 gives num4 =
            // 11.5 + 1.5 = 13 and a band 12.25 thick.
            float num4 = (float)(pIndex + 1) * num * 1.15f + num3 * num;

            float width = num * (num3 * 1.5f + 1f);

            RectangleF rectangleF = this.mWidget.RectangleF;

            // Rotations 90, 180 and 270 turn the same layout for the page rotation. Any other
            // result of the modulo, including a negative one, uses the unrotated layout.
            switch (this.mWidget.Page.Rotate % 360)
            {
                case 0:
                default:
                    // PDF y grows upward, so the band bottom sits num4 below the top, is raised by
                    // the scroll offset and is inset by the border.
                    return new RectangleF(rectangleF.X + num2 / 2f, rectangleF.Y + rectangleF.Height - num4 + this.mScrollOffset - num2, rectangleF.Width - num2, width);
                case 90:
                    return new RectangleF(rectangleF.X + num4 - this.mScrollOffset - width + num2, rectangleF.Y + num2 / 2f, width, rectangleF.Height - num2);
                case 180:
                    return new RectangleF(rectangleF.X + num2 / 2f, rectangleF.Y + num4 - this.mScrollOffset + num2 - width, rectangleF.Width - num2, width);
                case 270:
                    return new RectangleF(rectangleF.X - num4 + this.mScrollOffset - num2 + rectangleF.Width, rectangleF.Y + num2 / 2f, width, rectangleF.Height - num2);
            }
        }

        private int HitTestOption(PointF pPoint)
        {
            AcroFormFieldChoiceListBox acroFormFieldChoiceListBox = this.mWidget.FormField as AcroFormFieldChoiceListBox;

            RectangleF rectangleF = this.FieldRectangle;
            // A point outside the field never hits, so rows scrolled out of view cannot be picked.
            if (rectangleF.Contains(pPoint))
            {
                // Bands are 1.225 font sizes thick on a 1.15 pitch, so neighbours overlap
                // slightly. The scan returns the first match, which favours the lower index in the
                // overlap.
                for (int i = 0; i < acroFormFieldChoiceListBox.Options.Count; i++)
                {
                    if (this.GetOptionRectangle(i).Contains(pPoint))
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the first row whose band lies wholly inside the field, or -1 when none fits, for
        /// example when the field is shorter than one band.
        /// </summary>
        private int GetFirstVisibleIndex()
        {
            AcroFormFieldChoiceListBox acroFormFieldChoiceListBox = this.mWidget.FormField as AcroFormFieldChoiceListBox;

            RectangleF bounds = this.FieldRectangle;
            for (int i = 0; i < acroFormFieldChoiceListBox.Options.Count; i++)
            {
                RectangleF rectangleF = this.GetOptionRectangle(i);
                if (bounds.Contains(rectangleF))
                {
                    return i;
                }
            }

            return -1;
        }
        #endregion

        private float MeasureHeight(int val)
        {
            float num = this.mWidget.FontSize; 
            float num2 = Math.Max(2f, this.mWidget.BorderWidth * 2f);
            // num3 starts as the rows' total height at 1.15 font sizes each.
            float num3 = num * 1.15f * (float)val;
            // The same 0.15 font-size top margin that GetOptionRectangle adds.
            num3 += num * 0.14999998f;
            // Border inset at top and bottom. For example, 4 options at font size 10 with border
            // width 1 give 46 + 1.5 + 4 = 51.5 units.
            num3 += num2 * 2f;
            return num3;
        }

        #region Mouse

        public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            // Presses on a visible scroll bar go to it and never change the selection.
            if (this.mScrollBar.Visible && this.mScrollBar.Bounds.Contains(e.Location))
            {
                this.mScrollBar.MouseDownLeft(e);
                return;
            }

            RectangleF rectangleF = this.ActiveDocumentCanvas.PDFToScreen(this.FieldRectangle);
            // Field test in screen coordinates. A forwarded click also enters here, so it is
            // handled as a field click instead of being forwarded again.
            if (rectangleF.Contains(e.Location) || this.mForwardingMouse)
            {
                bool flag = this.SHIFTDown;
                bool flag2 = this.CTRLDown;

                int optionIndex = this.HitTestOption(this.ActiveDocumentCanvas.ScreenToPDF(e.Location));
                // A click on empty space does nothing in single-select mode. In multi-select mode
                // it continues with focus -1, so a plain click clears the selection.
                if (optionIndex < 0 && !this.mMultiSelect)
                {
                    return;
                }

                AcroFormFieldChoiceListBox acroFormFieldChoiceListBox = this.mWidget.FormField as AcroFormFieldChoiceListBox;
                string originalValue = string.Empty;
                // The previous value is passed only when exactly one option is selected; otherwise
                // it stays empty.
                if (this.mSelectedIndices.Count == 1)
                {
                    originalValue = acroFormFieldChoiceListBox.Options[this.mSelectedIndices[0]].Value;
                }

                string keystrokeValue = string.Empty;
                string willCommitValue = string.Empty;
                if (optionIndex >= 0)
                {
                    keystrokeValue = acroFormFieldChoiceListBox.Options[optionIndex].Option;
                    willCommitValue = acroFormFieldChoiceListBox.Options[optionIndex].Value;
                }

                int selStart = -1;
                int selEnd = -1;
                RichTextCopyItem richTextValue = null;
                // Every click is passed through the field's ProcessKeystroke with the previous
                // value, the clicked option's text and export value, and the Shift/Ctrl state.
                acroFormFieldChoiceListBox.ProcessKeystroke(originalValue, null, CommitKeyEnu.CommittedMouse, flag, flag2, ref keystrokeValue, ref willCommitValue, ref richTextValue, ref selStart, ref selEnd);
                this.mFocusIndex = optionIndex;
                this.mCommitted = false;

                // Plain clicks, and any click in single-select mode, replace the selection with
                // the clicked row and move the anchor there. CommitOnSelChange writes this result
                // to the field straight away.
                if ((!flag && !flag2) || !this.mMultiSelect)
                {
                    this.mAnchorIndex = this.mFocusIndex;
                    this.mSelectedIndices.Clear();
                    if (this.mFocusIndex >= 0)
                    {
                        this.mSelectedIndices.Add(this.mFocusIndex);
                    }
                    if (acroFormFieldChoiceListBox.CommitOnSelChange)
                    {
                        this.mCommitted = true;
                        acroFormFieldChoiceListBox.SetOptimalTopIndex(this.GetFirstVisibleIndex());
                        acroFormFieldChoiceListBox.SetSelectedIndices(this.mSelectedIndices);
                    }
                }
                else if (!flag && flag2)
                {
                    // Ctrl-click toggles the clicked row. Like Shift ranges, it is never committed
                    // here, even with CommitOnSelChange, and is left for Reset to write back.
                    if (this.mFocusIndex >= 0)
                    {
                        if (this.mSelectedIndices.Contains(this.mFocusIndex))
                        {
                            this.mSelectedIndices.RemoveAll(x => x == this.mFocusIndex);
                        }
                        else
                        {
                            this.mSelectedIndices.Add(this.mFocusIndex);
                        }

                        this.mSelectedIndices.Sort();
                    }
                }
                else
                {
                    // Shift with Ctrl adds the anchor-to-focus range to the existing selection,
                    // while Shift alone replaces the selection.
                    if (!flag2)
                    {
                        this.mSelectedIndices.Clear();
                    }
                    if (this.mFocusIndex >= 0)
                    {
                        // With no anchor yet, the range starts at the clicked row.
                        if (this.mAnchorIndex < 0)
                        {
                            this.mAnchorIndex = this.mFocusIndex;
                        }
                        int num3 = this.mAnchorIndex;
                        int num5 = this.mFocusIndex;
                        // The ends are swapped so the loop always counts upward. For example,
                        // anchor 5 and click 2 add rows 2 through 5.
                        if (num3 > num5)
                        {
                            int num6 = num3;
                            num3 = num5;
                            num5 = num6;
                        }

                        for (int j = num3; j <= num5; j++)
                        {
                            // The Contains check avoids duplicates when Ctrl+Shift merges a range
                            // into the existing selection.
                            if (!this.mSelectedIndices.Contains(j))
                            {
                                this.mSelectedIndices.Add(j);
                            }
                        }

                        this.mSelectedIndices.Sort();
                    }
                }

                this.InvalidateField();
                return;
            }

            try
            {
                // A click outside the field ends editing: the default interaction is restored and
                // the same click is replayed through the input manager.
                this.mForwardingMouse = true;
                Redline.Core.InputManager.SetDefaultInteraction(false);
                Redline.Core.InputManager.MouseDown(e);
            }
            finally
            {
                this.mForwardingMouse = false;
            }
        }

        public override void MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
        {
            // Hover over the scroll bar goes to it.
            if (this.mScrollBar.Visible && this.mScrollBar.Bounds.Contains(e.Location))
            {
                this.mScrollBar.MouseMove(e);
                return;
            }
            base.MouseMove(pDocumentCanvas, e, pAnnotation);
        }

        public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            // While the bar holds the left button, drags go to it even outside its bounds.
            if (this.mScrollBar.IsMouseDownLeft)
            {
                this.mScrollBar.MouseMoveLeft(e);
                return;
            }
            base.MouseMoveLeft(e, pAnnotation);
        }

        public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            // The release likewise goes to the bar that took the press.
            if (this.mScrollBar.IsMouseDownLeft)
            {
                this.mScrollBar.MouseUpLeft(e);
                return;
            }
            base.MouseUpLeft(e, pAnnotation);
        }

        #endregion

        public override bool KeyDown(KeyEventArgs e)
        {
            AcroFormFieldChoiceListBox acroFormFieldChoiceListBox = this.mWidget.FormField as AcroFormFieldChoiceListBox;
            // With no options, every key is swallowed as handled.
            if (acroFormFieldChoiceListBox.Options.Count == 0)
            {
                return true;
            }

            bool flag = Redline.Core.InputManager.SHIFTDown;
            bool flag2 = Redline.Core.InputManager.CTRLDown;

            int optionIndex = this.mFocusIndex;
            bool flag3 = false;

            Keys keyCode = e.KeyCode;
            switch (keyCode)
            {
                case Keys.Up:
                    // Up at the first row, or with no focus, does nothing but still counts as
                    // handled.
                    if (this.mFocusIndex <= 0)
                    {
                        return true;
                    }
                    optionIndex = this.mFocusIndex - 1;
                    flag3 = true;
                    break;

                case Keys.Down:
                    // Down stops at the last row. From focus -1 it goes to row 0.
                    if (this.mFocusIndex == acroFormFieldChoiceListBox.Options.Count - 1)
                    {
                        return true;
                    }
                    optionIndex = this.mFocusIndex + 1;
                    flag3 = true;
                    break;

                case Keys.Space:
                    // Space toggles the focused row, and only in multi-select mode with a focus.
                    if (!this.mMultiSelect || this.mFocusIndex < 0)
                    {
                        return true;
                    }
                    this.mCommitted = false;
                    if (this.mSelectedIndices.Contains(this.mFocusIndex))
                    {
                        this.mSelectedIndices.RemoveAll(x => x == this.mFocusIndex);
                    }
                    else
                    {
                        this.mSelectedIndices.Add(this.mFocusIndex);
                        this.mSelectedIndices.Sort();
                    }
                    break;

                case Keys.Right:
                default:
                    // Every other key, Right included, goes to the base class.
                    return base.KeyDown(e);
            }

            // Only arrow moves get here. Space has already changed the selection and just needs a
            // repaint.
            if (flag3)
            {
                string originalValue = string.Empty;
                if (this.mSelectedIndices.Count == 1)
                {
                    originalValue = acroFormFieldChoiceListBox.Options[this.mSelectedIndices[0]].Value;
                }

                int selStart = -1;
                int selEnd = -1;
                RichTextCopyItem richTextValue = null;
                string keystrokeValue = acroFormFieldChoiceListBox.Options[optionIndex].Option;
                string willCommitValue = acroFormFieldChoiceListBox.Options[optionIndex].Value;
                acroFormFieldChoiceListBox.ProcessKeystroke(originalValue, null, CommitKeyEnu.CommittedMouse, flag, flag2, ref keystrokeValue, ref willCommitValue, ref richTextValue, ref selStart, ref selEnd);
                this.mFocusIndex = optionIndex;
                this.mCommitted = false;

                // Plain arrows, and all arrows in single-select mode, select only the new row and
                // commit if CommitOnSelChange. Ctrl+arrow in multi-select mode matches neither
                // branch, so it moves only the focus box.
                if ((!flag && !flag2) || !this.mMultiSelect)
                {
                    this.mAnchorIndex = this.mFocusIndex;
                    this.mSelectedIndices.Clear();
                    if (this.mFocusIndex >= 0)
                    {
                        this.mSelectedIndices.Add(this.mFocusIndex);
                    }
                    if (acroFormFieldChoiceListBox.CommitOnSelChange)
                    {
                        this.mCommitted = true;
                        acroFormFieldChoiceListBox.SetOptimalTopIndex(this.GetFirstVisibleIndex());
                        acroFormFieldChoiceListBox.SetSelectedIndices(this.mSelectedIndices);
                    }
                }
                else if (flag)
                {
                    // Shift+arrow rebuilds the selection as the anchor-to-focus range. For
                    // example, anchor 3 and three Down presses from 3 select rows 3 through 6.
                    this.mSelectedIndices.Clear();
                    if (this.mAnchorIndex < 0)
                    {
                        this.mAnchorIndex = this.mFocusIndex;
                    }
                    int num = this.mAnchorIndex;
                    int num2 = this.mFocusIndex;
                    if (num > num2)
                    {
                        int num3 = num;
                        num = num2;
                        num2 = num3;
                    }

                    for (int i = num; i <= num2; i++)
                    {
                        this.mSelectedIndices.Add(i);
                    }
                    this.mSelectedIndices.Sort();
                }
            }

            this.InvalidateField();
            return true;
        }

        public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            // Bounds are refreshed on each paint because zoom or page scrolling may have moved the
            // widget on screen.
            this.UpdateScrollBarBounds();
            DocumentContext documentContext = pDocumentCanvas.DocumentContext;
            // num converts PDF units to screen pixels horizontally.
            float num = documentContext.Scale * Redline.BaseScaleX;

            RectangleF screenRect = pDocumentCanvas.PDFToScreen(this.FieldRectangle);

            // Background
            Color backgroundColor = this.mWidget.BackgroundColor;
            // A transparent background is painted white so the page content does not show through
            // the list.
            if (Annotation.IsColorTransparent(backgroundColor))
            {
                backgroundColor = Color.White;
            }

            IPDFBrush pDFBrush = pGraphics.CreateBrush(backgroundColor);
            pGraphics.FillRectangle(pDFBrush, screenRect);

            pDFBrush.Dispose();

            // Border
            float borderWidth = this.mWidget.BorderWidth;

            // The pen is centred on the field rectangle inset by half the border width, so the
            // stroke stays inside the field. For example, border width 2 at scale 1.5 gives a
            // 3-pixel pen.
            RectangleF innerScreenRect = screenRect;
            if (borderWidth > 0f)
            {
                innerScreenRect = this.FieldRectangle;
                innerScreenRect.Inflate(-(borderWidth / 2f), -(borderWidth / 2f));
                innerScreenRect = pDocumentCanvas.PDFToScreen(innerScreenRect);

                IPDFPen pDFPen = pGraphics.CreatePen(this.mWidget.BorderColor, borderWidth * num);
                pGraphics.DrawRectangle(pDFPen, innerScreenRect);

                pDFPen.Dispose();
                // The rectangle shrinks by another half stroke in pixels, so the clip below leaves
                // the border untouched.
                innerScreenRect.Inflate(-(borderWidth * num / 2f), -(borderWidth * num / 2f));
            }

            // Highlights are clipped to the interior, so partly scrolled rows do not paint over
            // the border.
            pGraphics.ClipPath = pGraphics.CreateClipPath(innerScreenRect);

            // Selections
            foreach (int current in this.mSelectedIndices)
            {
                RectangleF rectangleF5 = pDocumentCanvas.PDFToScreen(this.GetOptionRectangle(current));

                IPDFBrush iPDFBrush = pGraphics.CreateBrush(ColorUtil.BB_LIGHTBLUE);
                pGraphics.FillRectangle(iPDFBrush, rectangleF5);

                iPDFBrush.Dispose();
            }
            pGraphics.ResetClip();

            // The focus box is drawn unclipped and only in multi-select mode.
            if (this.mFocusIndex >= 0 && this.mMultiSelect)
            {
                RectangleF rectangleF6 = pDocumentCanvas.PDFToScreen(this.GetOptionRectangle(this.mFocusIndex));

                float num2 = innerScreenRect.X + innerScreenRect.Width;
                // The box ends at the scroll bar's left edge when the bar is visible and intrudes
                // into the interior.
                if (this.mScrollBar.Visible)
                {
                    RectangleF bounds = this.mScrollBar.Bounds;
                    if (bounds.X < num2)
                    {
                        RectangleF bounds2 = this.mScrollBar.Bounds;
                        num2 = bounds2.X;
                    }
                }

                rectangleF6.Width = num2 - rectangleF6.X;
                // A half-pixel inset keeps the 1-pixel dashed line inside the row.
                rectangleF6.Inflate(-0.5f, -0.5f);

                IPDFPen pDFPen2 = pGraphics.CreatePen(Color.Black, 1f);
                pDFPen2.DashPattern = new float[]
				{
					2f,
					2f
				};
                pGraphics.DrawRectangle(pDFPen2, rectangleF6);

                pDFPen2.Dispose();
            }

            // Text is clipped to the same interior as the highlights.
            pGraphics.ClipPath = pGraphics.CreateClipPath(innerScreenRect);

            // Text Drawing
            System.Drawing.Drawing2D.Matrix transform = pGraphics.Transform;
            AcroFormFieldChoiceListBox acroFormFieldChoiceListBox = this.mWidget.FormField as AcroFormFieldChoiceListBox;

            FontItem.AFontItem aFontItem = this.mWidget.FontItem;
            // Without a widget font, standard Helvetica from the document font cache is used.
            if (aFontItem == null)
            {
                FontCache fontCache = this.mWidget.Document.Documents.FontCache;
                string nameFromStandard = Standard14.GetNameFromStandard(Standard14.Standard14Enu.Helvetica);
                aFontItem = fontCache.Standard14Fonts[nameFromStandard];
            }

            Mirilix.Fonts.AFont aFont = aFontItem.Font;

            float num3 = this.mWidget.FontSize;
            // num4 is the font size in pixels, num5 the border inset in pixels and num6 the scroll
            // position in scroll-bar units.
            float num4 = num3 * num;
            float num5 = Math.Max(2f, borderWidth * 2f) * num;

            float num6 = this.ScrollValue;
            // The origin moves to the inset top-left, raised by the scroll. One unit is then
            // scaled to one font size, and the origin steps down one unit to the first baseline.
            pGraphics.TranslateTransform(screenRect.Location.X + num5, screenRect.Location.Y - num6 + num5);
            pGraphics.ScaleTransform(num4, num4);
            pGraphics.TranslateTransform(0f, 1f);

            IPDFBrush brush = pGraphics.CreateBrush(this.mWidget.TextColor);
            IPDFBrush brush2 = pGraphics.CreateBrush(PDFColors.White);
            for (int i = 0; i < acroFormFieldChoiceListBox.Options.Count; i++)
            {
                // Baseline of option i in screen space, mirroring the transform steps: the first
                // row sits one font size below the scrolled, border-inset top, and each later row
                // adds 1.15 font sizes.
                float num7 = screenRect.Location.Y - num6 + num5 + num4 + (float)i * num4 * 1.15f;
                // Glyph top and bottom use Ascent and Descent in thousandths of the font size. A
                // row is drawn only if that extent overlaps the field vertically.
                float num8 = num7 - num4 * (float)aFontItem.Ascent / 1000f;
                float num9 = num7 - num4 * (float)aFontItem.Descent / 1000f;

                if (num9 >= screenRect.Top && num8 <= screenRect.Bottom)
                {
                    AcroFormFieldChoice.ChoiceOptionItem choiceOptionItem = acroFormFieldChoiceListBox.Options[i];
                    // Selected rows are drawn in white over their light-blue highlight.
                    IPDFBrush brush3 = (this.mSelectedIndices.IndexOf(i) < 0) ? brush : brush2;

                    string option = choiceOptionItem.Option;
                    if (option != null)
                    {
                        // The font size passed to the renderer is truncated to a whole number.
                        FontRenderer.DrawString(pGraphics, aFont, brush3, option, (int)num3);
                    }
                }

                // The transform moves down one row every time, including for skipped rows, so
                // later rows keep their positions.
                pGraphics.TranslateTransform(0f, 1.15f);
            }

            brush2.Dispose();
            brush.Dispose();

            // Transform and clip are restored so the scroll bar is painted unclipped in plain
            // screen coordinates, above everything else.
            pGraphics.Transform = transform;
            pGraphics.ResetClip();

            this.mScrollBar.Paint(pGraphics);
        }
    }
}
