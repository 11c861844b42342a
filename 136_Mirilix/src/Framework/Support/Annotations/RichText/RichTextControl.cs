/*
 * Hosts a RichTextEditor inside a user control with its own vertical scroll bar. Painting, mouse
 * handling and cursor handling all map between rich-text units and control pixels in the same way:
 * multiply by Redline.BaseScaleX and BaseScaleY and subtract mVScrollValue on the y axis, or do
 * the inverse. mVScrollValue is the shared scroll state and is mirrored in vScrollBar.Value by the
 * scroll, wheel and cursor-following code. Entering the control registers the editor with
 * Redline.Core.EditTextManager. Leaving unregisters it, commits if dirty, raises the leave event
 * and resets the editor. The editor exists only when Redline.Core was non-null at construction.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using DradeZa;
using DradeZa.Fonts.RichText;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Fonts.RichText.Elements;
using Mirilix.Core.Graphics;
using DradeZa.Fonts.RichText.Renderers;
using Mirilix.Windows.PDF.PDFGraphicsWin;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Framework.Support.Annotations.RichText
{
    public class RichTextControl : UserControl, IRichTextEditorContainer
    {
        public delegate void RichTextControlHandler();
        public delegate bool RichTextControlBoolReturnHandler();

        /// <summary>
        /// Backing delegates for the three events below. Each stays null until a handler is added,
        /// and every raise site checks for null.
        /// </summary>
        private RichTextControlHandler OnCommitRichTextHandler;
        private RichTextControlHandler OnLeaveRichTextHandler;
        private RichTextControlHandler OnBeforeFocusJumpHandler;

        private RichTextEditor mRichTextEditor;
        private RichTextEditor.TransformTextHandler mTransformTextHandler;
        /// <summary>
        /// Vertical scroll offset in control pixels. It is subtracted from scaled rich-text y
        /// values and mirrored in vScrollBar.Value.
        /// </summary>
        private int mVScrollValue;
        /// <summary>
        /// Optional control that receives focus when the editor is force-unregistered; when it is
        /// null, PrivateForceLeave falls back to the parent.
        /// </summary>
        private Control mForceLeaveControl;
        /// <summary>
        /// True when the text contains a white character, which makes Paint use a black background.
        /// </summary>
        private bool mColorIsWhite;
        private RichTextEditor.RichTextHandler OnResizeHandler;

        public enum ApplyToActionType
        {
            Tag, Selection, Annotation
        }

        public event RichTextControlHandler OnCommitRichText
        {
            add { OnCommitRichTextHandler += value; }
            remove { OnCommitRichTextHandler -= value; }
        }

        public event RichTextControlHandler OnLeaveRichText
        {
            add { OnLeaveRichTextHandler += value; }
            remove { OnLeaveRichTextHandler -= value; }
        }

        public event RichTextControlHandler OnBeforeFocusJump
        {
            add { OnBeforeFocusJumpHandler += value; }
            remove { OnBeforeFocusJumpHandler -= value; }
        }

        public RichTextControl()
        {
            InitializeComponent();

            mRichTextEditor = null;
            mTransformTextHandler = null;
            mSupporRichTextTransform = false;


            mVScrollValue = 0;
            mForceLeaveControl = null;
            mColorIsWhite = false;

            MouseWheel += RichTextControl_MouseWheel;

            if (Redline.Core != null)
            {
                // Created only when Redline.Core exists; otherwise RichText stays null and Paint
                // draws only the background and frame. A forced unregister from the editor moves
                // focus away through PrivateForceLeave.
                mRichTextEditor = new RichTextEditor(this, ARTRenderer.DisplayModeEnu.Editor, ARTRenderer.WordWrapModeEnu.Normal);
                mRichTextEditor.OnForceUnregister += PrivateForceLeave;
            }
        }

        public PDFRichText RichText
        {
            get
            {
                if (mRichTextEditor != null)
                {
                    return mRichTextEditor.RichText;
                }
                return null;
            }
            set
            {
                if (mRichTextEditor == null)
                {
                    return;
                }
                // Reassigning the same object does nothing, so the change handler is never
                // attached twice.
                if (mRichTextEditor.RichText != value)
                {
                    // unregister old handler
                    if (mRichTextEditor.RichText != null)
                    {
                        // Detached from the old text first, so later edits to it no longer update
                        // this scroll bar.
                        mRichTextEditor.RichText.OnTextChanged -= PrivateRichTextChanged;
                    }

                    mRichTextEditor.RichText = value;

                    if (mRichTextEditor.RichText != null)
                    {
                        mRichTextEditor.RichText.OnTextChanged += PrivateRichTextChanged;

                        // The scroll range is recomputed only for non-null text; a null value
                        // keeps the previous range.
                        UpdateScrollBar();
                    }

                    // text is colored white - we need a black background
                    mColorIsWhite = false;
                    if ( value != null )
                    {
                        // Colours are compared as whole ARGB values, so only exact opaque white
                        // matches. For example, 0xFFFFFFFF matches, but a half-transparent white
                        // does not.
                        int lWhiteARGB = Color.White.ToArgb();
                        if ( value.Count > 0 )
                        {
                            // there is text to analyse
                            foreach( RTChar ch in value )
                            {
                                // Each character's Parent is cast to AElement, and the scan stops
                                // at the first white one found.
                                BBColor lColor = ((AElement)ch.Parent).Color;
                                if ( lColor.ToArgb() == lWhiteARGB )
                                {
                                    mColorIsWhite = true;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // there is no text, use default color to find out if background must be white or black
                            mColorIsWhite = value.DefaultColor.ToArgb() == lWhiteARGB;
                        }
                    }


                    Invalidate();
                }
            }
        }

        public Control ForceLeaveControl
        {
            get { return mForceLeaveControl; }
            set { mForceLeaveControl = value; }
        }

        #region IRichTextEditorContainer interface implementation
        public RichTextEditor RichTextEditor
        {
            get { return mRichTextEditor; }
        }

        public RichTextEditor.TransformTextHandler TransformTextHandler
        {
            get { return mTransformTextHandler; }
            set { mTransformTextHandler = value; }
        }
        #endregion

        // implementation of IContextPopupMenuItemProvider

        public bool Locked
        {
            get
            {
                return false;
            }
        }


        public bool ShowContextMenuProperties
        {
            get { return false; }
        }

        public void ShowProperties()
        {
            // dummy, never called
        }
        // end implementation of IContextPopupMenuItemProvider


        public bool SupportCopy
        {
            get { return true; }
        }

        public bool TransformText(bool pShift, bool pCtrl, ref string pText, ref IRichTextCopyItem pRichText, ref int pSelStart, ref int pSelEnd)
        {
            // Without a transform handler, the method returns true and leaves the text and
            // selection as passed.
            if (mTransformTextHandler == null)
            {
                return true;
            }
            return mTransformTextHandler(pShift, pCtrl, ref pText, ref pRichText, ref pSelStart, ref pSelEnd);
        }

        private bool mSupporRichTextTransform = false;

        public bool SupporRichTextTransform
        {
            get { return mSupporRichTextTransform; }
            set { mSupporRichTextTransform = value; }
        }

        public void PostTransformText()
        {
        }

        /// <summary>
        /// Read from the preferences on every access, so a changed preference takes effect the next
        /// time it is used.
        /// </summary>
        public BBColor SpellCheckColor
        {
            get { return BBColor.FromArgb(APreferences.Keg.SpellingSpellCheckColor); }
        }


        /// <summary>
        /// Width left for text after the scroll bar and its 2 px margin. For example, a control 150
        /// px wide with a 21 px bar gives 127.
        /// </summary>
        public int ScrollBarAdjustedWidth
        {
            get { return this.Width - vScrollBar.Width - 2; }
        }

        // transform a point within the rich text into local space
        // ATTENTION: I am not sure on this. This changes in time...
        // this simple way works so far if the RichTextControl is the root
        public BBPointF TransformPointRichTextToControl( BBPointF pPointF )
        {
            // Example with BaseScaleY 1.5 and mVScrollValue 40: rich-text y 100 maps to 100*1.5-40
            // = 110 px.
            return new BBPointF(pPointF.X * Redline.BaseScaleX, pPointF.Y * Redline.BaseScaleY - mVScrollValue);
        }

        // transform a point within the local space into the rich text
        // ATTENTION: I am not sure on this. This changes in time...
        // this simple way works so far if the RichTextControl is the root
        public BBPointF TransformPointControlToRichText( BBPointF pPointF )
        {
            // Inverse of the float mapping above: control y 110 gives (110+40)/1.5 = 100.
            return new BBPointF(pPointF.X / Redline.BaseScaleX, (pPointF.Y + mVScrollValue) / Redline.BaseScaleY);
        }

        // transform a point within the rich text into local space
        // ATTENTION: I am not sure on this. This changes in time...
        // this simple way works so far if the RichTextControl is the root
        public BBPoint TransformPointRichTextToControl(BBPoint pPoint)
        {
            // The int casts truncate toward zero. At scale 1.5, x 11 gives 16, and 16 maps back to
            // 10, so a round trip can lose a unit.
            return new BBPoint((int)(pPoint.X * Redline.BaseScaleX), (int)(pPoint.Y * Redline.BaseScaleY - mVScrollValue));
        }

        public Point GetScreenPoint(Point pPoint)
        {
            // pPoint is taken in rich-text units, mapped into the control and then into screen
            // coordinates.
            Point lP = TransformPointRichTextToControl(pPoint.ToBB()).ToGDI();
            return PointToScreen(lP);
        }

        // transform a point within the local space into the rich text
        // ATTENTION: I am not sure on this. This changes in time...
        // this simple way works so far if the RichTextControl is the root
        public BBPoint TransformPointControlToRichText(BBPoint pPoint)
        {
            return new BBPoint((int)(pPoint.X / Redline.BaseScaleX), (int)((pPoint.Y + mVScrollValue) / Redline.BaseScaleY));
        }

        // .................................. some things to assist the scripting ....................



        public void InsertText( String pText )
        {
            // Requires the editor to exist; the repaint shows the inserted text.
            mRichTextEditor.InsertText( pText );
            Invalidate();
        }

        // .................................. scrolling stuff ....................................

        private void UpdateScrollBar()
        {
            // Needs both the editor and the text; otherwise the bar keeps its last settings.
            if (mRichTextEditor != null && this.RichText != null )
            {
                BBSizeF lSize = mRichTextEditor.GetPreferredSize(ARTRenderer.WordWrapModeEnu.Normal);

                float lHeightF = lSize.Height;

                // Content height in control pixels. A zero or negative result leaves the bar
                // unchanged.
                int lHeight = (int)(lHeightF * Redline.BaseScaleY);
                if (lHeight > 0)
                {
                    vScrollBar.Minimum = 0;
                    vScrollBar.Maximum = lHeight;
                    // One page equals the control height. The stored offset is clamped so the last
                    // page stays filled. That clamp stops at 0 when the content is shorter
                    // than the view.
                    vScrollBar.LargeChange = this.Height;
                    vScrollBar.SmallChange = 9;

                    // Example: content 400 px, control 196 px, stored offset 300. Since 300 > 204,
                    // the offset becomes 204. Content of 150 px gives max(150-196, 0) = 0.
                    if ( mVScrollValue > lHeight - vScrollBar.LargeChange )
                    {
                        mVScrollValue = Math.Max(lHeight - vScrollBar.LargeChange, 0);
                        vScrollBar.Value = mVScrollValue;
                    }
                }
            }
        }

        public void ForceCursorVisible()
        {
            // The cursor is a two-point segment. The first point is checked against the top edge
            // and the second against the bottom.
            BBPointF[] lCursor = mRichTextEditor.GetCursor();
            BBPointF lP1 = TransformPointRichTextToControl(lCursor[0]);
            BBPointF lP2 = TransformPointRichTextToControl(lCursor[1]);

            int lViewHeight = this.Height;

            // now force cursor to be visible
            float lDY = 0;
            // The top edge takes priority: if both ends are out of view, the view scrolls up to
            // the first point.
            if (lP1.Y < 0)
            {
                lDY = lP1.Y;
            }
            else if (lP2.Y > lViewHeight)
            {
                lDY = lP2.Y - lViewHeight;
            }
            if (lDY != 0)
            {
                // Same bound as in UpdateScrollBar. Example: with a 196 px view and the cursor
                // bottom at 230, dY is 34. It is added to the offset, which is then clamped to the
                // range 0 to Maximum-LargeChange.
                int lMaxScroller = Math.Max((vScrollBar.Maximum - vScrollBar.LargeChange),0);
                mVScrollValue += (int)lDY;
                if (mVScrollValue < 0)
                {
                    mVScrollValue = 0;
                }
                else if (mVScrollValue > lMaxScroller)
                {
                    mVScrollValue = lMaxScroller;
                }

                vScrollBar.Value = mVScrollValue;

                Invalidate();
            }
        }

        void PrivateRichTextChanged(PDFRichText.TextChangeArgs a)
        {
            if(IsHandleCreated)
            {
                // Queued with BeginInvoke, so the scroll range is recomputed later from the UI
                // message queue. Without a handle, there is nothing to update.
                BeginInvoke(new Handler(UpdateScrollBar));
            }
        }

        void RichTextControl_MouseDown(object sender, MouseEventArgs e)
        {
            // Mouse positions are converted to rich-text units and repacked into new args before
            // they reach the editor. Only left and right presses are forwarded.
            BBPoint lPt = TransformPointControlToRichText( e.Location.ToBB() );
            MouseEventArgs lArgs = new MouseEventArgs(e.Button, e.Clicks, lPt.X, lPt.Y, e.Delta);

             switch (e.Button)
            {
                case MouseButtons.Left:
                    mRichTextEditor.MouseDownLeft(lArgs);
                    break;
                case MouseButtons.Right:
                    mRichTextEditor.MouseDownRight(lArgs);
                    break;
            }
       }

        void RichTextControl_MouseUp(object sender, MouseEventArgs e)
        {
            // Only left-button releases are forwarded.
            BBPoint lPt = TransformPointControlToRichText(e.Location.ToBB());
            MouseEventArgs lArgs = new MouseEventArgs(e.Button, e.Clicks, lPt.X, lPt.Y, e.Delta);

            switch (e.Button)
            {
                case MouseButtons.Left:
                    mRichTextEditor.MouseUpLeft(lArgs);
                    break;
            }
        }

        void RichTextControl_MouseMove(object sender, MouseEventArgs e)
        {
            BBPoint lPt = TransformPointControlToRichText(e.Location.ToBB());
            MouseEventArgs lArgs = new MouseEventArgs(e.Button, e.Clicks, lPt.X, lPt.Y, e.Delta);

            switch (e.Button)
            {
                // Moves count only while the left button is held. Following the cursor makes a
                // drag selection scroll the view.
                case MouseButtons.Left:
                    mRichTextEditor.MouseMoveLeft(lArgs);
                    ForceCursorVisible();
                    break;
            }

       }

        private void vScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            // Keeps the offset in step with the bar and repaints.
            mVScrollValue = e.NewValue;
            Invalidate();
        }

        void RichTextControl_MouseWheel(object sender, MouseEventArgs e)
        {
            // One wheel notch is 120 delta units. For example, a Delta of -240 gives speed 2 and
            // scrolls down.
            float lDelta = Math.Abs((float)e.Delta / 120);
            if (e.Delta > 0)
            {
                doWheelUp(lDelta);
            }
            else
            {
                doWheelDown(lDelta);
            }
        }

        internal void doWheelUp(float pSpeed)
        {
            int lValueOld = vScrollBar.Value;
            // The step size comes from FormsUtil.GetScrollJump for the given speed, and the result
            // is clamped at Minimum.
            int lValue = vScrollBar.Value - FormsUtil.GetScrollJump(vScrollBar,pSpeed);
            if (lValue < vScrollBar.Minimum)
            {
                lValue = vScrollBar.Minimum;
            }
            if (lValueOld != lValue)
            {
                ScrollEventArgs lArgs = new ScrollEventArgs(ScrollEventType.SmallDecrement, lValueOld, lValue);
                // Setting Value in code does not raise the bar's Scroll event, so the handler is
                // called directly to update mVScrollValue and repaint.
                vScrollBar_Scroll(vScrollBar, lArgs);
                vScrollBar.Value = lArgs.NewValue;
            }
        }

        internal void doWheelDown(float pSpeed)
        {
            int lValueOld = vScrollBar.Value;
            int lValue = vScrollBar.Value + FormsUtil.GetScrollJump(vScrollBar,pSpeed);
            // Clamped to the last full page, then to 0 for content shorter than the view. For
            // example, Maximum 150 with LargeChange 196 gives -46, then 0.
            if (lValue > vScrollBar.Maximum - vScrollBar.LargeChange)
            {
                lValue = vScrollBar.Maximum - vScrollBar.LargeChange;
            }
            if (lValue < 0)
            {
                lValue = 0;
            }
            if (lValueOld != lValue)
            {
                ScrollEventArgs lArgs = new ScrollEventArgs(ScrollEventType.SmallIncrement, lValueOld, lValue);
                vScrollBar_Scroll(vScrollBar, lArgs);
                vScrollBar.Value = lArgs.NewValue;
            }
        }

        void RichTextControl_KeyDown(object sender, KeyEventArgs e)
        {

            // The key is marked handled before it is forwarded to the editor; afterwards the
            // cursor is scrolled into view.
            e.Handled = true;

            mRichTextEditor.KeyDown(e);

            ForceCursorVisible();
        }

        void RichTextControl_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Characters reach the editor the same way keys do, followed by the same cursor
            // scroll.
            e.Handled = true;
            mRichTextEditor.KeyPress(e);

            ForceCursorVisible();
        }

        /// <summary>
        /// Returning true claims every other key, including Tab and the arrows, as input for
        /// KeyDown instead of focus navigation.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            //dirty hack to get escape saved to DialogRichTextPopup.mPressedEscape. If this causes issues the hack can be removed
            if (keyData==Keys.Escape)
                return false;

            return true;
        }

        /// <summary>
        /// 27 is the Escape character; every other character is treated as input.
        /// </summary>
        protected override bool IsInputChar(char charCode)
        {
            //dirty hack to get escape saved to DialogRichTextPopup.mPressedEscape. If this causes issues the hack can be removed
            if (charCode == 27)
                return false;

            return true;
        }


        private void RichTextControl_Paint(object sender, PaintEventArgs e)
        {
            // Background fills stop before the scroll bar strip; only the frame spans the full
            // width.
            int lW = ScrollBarAdjustedWidth;
            int lH = this.Height;

            APDFGraphics lGfx = new DradeZa.PDFGraphicsWin.PDFGraphicsGDI(e.Graphics, APDFGraphicsType.Normal);

            lGfx.SmoothingMode = PDFSmoothingMode.AntiAlias;

            // the following code is basically taken from GeomUtils.PDF.cs annotation
            // it differs because of the editing stuff. For form fields the field fill color is
            // drawn and the editor may erase it partially.

            bool lEnabled = this.Enabled;

            // draw background, color for editor may be changed by the renderer though
            // (e.g. spell checked words)
            if (lEnabled)
            {
                // Black behind white text and white otherwise; a disabled control is always filled
                // grey.
                if (mColorIsWhite)
                {
                    lGfx.FillRectangle(lGfx.CreateBrush(PDFColors.Black),
                        0, 0, lW, lH);
                }
                else
                {
                    lGfx.FillRectangle(lGfx.CreateBrush(PDFColors.White),
                        0, 0, lW, lH);
                }
            }
            else
            {
                lGfx.FillRectangle(lGfx.CreateBrush(new BBColor(Color.Gainsboro)),
                    0, 0, lW, lH);
            }

            if ( mRichTextEditor != null )
            {
                // Shifts up by the scroll offset and scales by the base factors, the same mapping
                // TransformPointRichTextToControl applies, so the editor paints in rich-text
                // units.
                lGfx.TranslateTransform( 0, -mVScrollValue );
                lGfx.ScaleTransform(Redline.BaseScaleX, Redline.BaseScaleY);

                mRichTextEditor.Paint(lGfx, lEnabled ? ARTRenderer.RenderModeEnu.Normal : ARTRenderer.RenderModeEnu.Disabled );

                mRichTextEditor.PostPaint( e.Graphics );

                // Reset before drawing the cursor, because its points are converted by hand;
                // keeping the transform would apply scale and scroll twice.
                lGfx.ResetTransform();

                // draw cursor
                if( mRichTextEditor.CursorToggle && ! mRichTextEditor.IsInterimSelection )
                {
                    BBPointF[] lCursor = mRichTextEditor.GetCursor();
                    lGfx.DrawLine( lGfx.CreatePen(PDFColors.Blue), 
                       TransformPointRichTextToControl(lCursor[0]), TransformPointRichTextToControl(lCursor[1]));
                }
            }

            // draw the editbox indicator
            lGfx.DrawRectangle(lGfx.CreatePen(PDFColors.Black), 0, 0, Width - 1, Height - 1);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);

            // Informs the text manager every time the control gets focus.
            Redline.Core.EditTextManager.SetFocus();
        }


        private void RichTextControl_Enter(object sender, EventArgs e)
        {
            // set any editor as focus, so the input definitions apply
            ForceEnter();
        }

        private void RichTextControl_Leave(object sender, EventArgs e)
        {
            ForceLeave();
        }

        public void ForceEnter()
        {
            if (Redline.Core != null)
            {
                // Registering makes this editor the active one, which ForceLeave checks later.
                Redline.Core.EditTextManager.RegisterEditor(mRichTextEditor);
            }
        }

        public bool ForceLeave(bool pRefresh = true)
        {
            // Acts only while this editor is active and focus was not stolen; otherwise it returns
            // false and changes nothing. Commit runs before Reset, so Dirty is read before the
            // editor is reset.
            if (Redline.Core != null && Redline.Core.EditTextManager.ActiveEditor == mRichTextEditor && !Redline.Core.EditTextManager.IsFocusStolen)
            {
                Redline.Core.EditTextManager.UnregisterEditor(mRichTextEditor);

                if (mRichTextEditor.Dirty)
                {
                    if (OnCommitRichTextHandler != null)
                    {
                        OnCommitRichTextHandler();
                    }
                }
                if (OnLeaveRichTextHandler != null)
                {
                    OnLeaveRichTextHandler();
                }

                mRichTextEditor.Reset();

                if (pRefresh)
                {
                    // Passing pRefresh as false skips the view refresh.
                    Redline.Core.DoViewRefresh();
                }

                return true;
            }
            return false;
        }

        private void PrivateForceLeave()
        {
            // Focus goes to ForceLeaveControl when it is set, and otherwise to the parent. If the
            // parent cannot take focus or already has it, the active document view gets it.
            if (mForceLeaveControl != null)
            {
                mForceLeaveControl.Focus();
            }
            else
            {
                Control lP = Parent;
                if (lP != null)
                {
                    bool lFocused = false;
                    if (lP.CanFocus && !lP.Focused)
                    {
                        lFocused = lP.Focus();
                    }
                    if (!lFocused)
                    {
                        // parent cannot take the focus, which might be the case for sub-views.
                        // In that case, set the focus back to the active document view
                        Redline.Core.ActiveDocumentView.Focus();
                    }
                }
            }
        }

        private void RichTextControl_Resize(object sender, EventArgs e)
        {
            // Keeps the 2 px inset at top and bottom set in Load, then recomputes the range, since
            // LargeChange equals the height.
            vScrollBar.Height = Height - 4;

            if (OnResizeHandler != null)
            {
                OnResizeHandler();
            }
            UpdateScrollBar();
        }

        public event RichTextEditor.RichTextHandler OnResize
        {
            add { OnResizeHandler += value; }
            remove { OnResizeHandler -= value; }
        }

        public void InvalidateRichText(bool pForCursor)
        {
            // currently just ignore pForCursor, but use the opportunity to check threaded invokation
            if (InvokeRequired)
            {
                // Off the UI thread, the repaint is queued to it. pForCursor does not change the
                // outcome.
                BeginInvoke(new RichTextControlHandler(Invalidate));
            }
            else
            {
                Invalidate();
            }
        }

        public BBRectangleF RectangleF
        {
            get
            {
                BBSizeF lSF = mRichTextEditor.GetPreferredSize(ARTRenderer.WordWrapModeEnu.Normal);

                float lH = lSF.Height;

                // The reported height is at least the view height in rich-text units. For example,
                // Height 196 at scale 2 gives 98, so 60 units of content report 98.
                float lMin = this.Height / Redline.BaseScaleY;

                if (lH == 0)
                {
                    lH = this.Height / Redline.BaseScaleY;
                }

                // The width likewise excludes the scroll bar strip, converted to rich-text units.
                return new BBRectangleF(0, 0, ScrollBarAdjustedWidth / Redline.BaseScaleX, Math.Max(lMin,lH));
            }
        }

        public Rectangle ScreenBounds
        {
            get
            {
                // Same text area as painting, in screen coordinates.
                Rectangle lBounds = new Rectangle(0, 0, ScrollBarAdjustedWidth, this.Height);
                return this.RectangleToScreen(lBounds);
            }
        }

        public void FocusJump()
        {
            if (OnBeforeFocusJumpHandler != null)
            {
                // Lets the host prepare before focus moves, as the popup does by activating its
                // window.
                OnBeforeFocusJumpHandler();
            }

            this.Focus();
        }

        private void RichTextControl_Load(object sender, EventArgs e)
        {
            // Right-aligned with a 2 px margin, matching ScrollBarAdjustedWidth.
            vScrollBar.Location = new Point(this.Width - vScrollBar.Width - 2, 2);
            vScrollBar.Height = this.Height - 4;
        }

        protected override bool CanEnableIme
        {
            // Allows input-method editors to compose text in this control.
            get { return true; }
        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Wires the mouse, key, focus, paint, load and resize events to the handlers above; the
        /// wheel is hooked in the constructor instead.
        /// </summary>
        private void InitializeComponent()
        {
            this.vScrollBar = new System.Windows.Forms.VScrollBar();
            this.SuspendLayout();
            // 
            // vScrollBar
            // 
            this.vScrollBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.vScrollBar.Cursor = System.Windows.Forms.Cursors.Default;
            this.vScrollBar.Location = new System.Drawing.Point(129, 0);
            this.vScrollBar.Name = "vScrollBar";
            this.vScrollBar.Size = new System.Drawing.Size(21, 150);
            this.vScrollBar.TabIndex = 0;
            this.vScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollBar_Scroll);
            // 
            // RichTextControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.vScrollBar);
            this.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.DoubleBuffered = true;
            this.Name = "RichTextControl";
            this.Enter += new System.EventHandler(this.RichTextControl_Enter);
            this.Load += new System.EventHandler(this.RichTextControl_Load);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.RichTextControl_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.RichTextControl_MouseMove);
            this.Leave += new System.EventHandler(this.RichTextControl_Leave);
            this.Resize += new System.EventHandler(this.RichTextControl_Resize);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.RichTextControl_KeyPress);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.RichTextControl_Paint);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.RichTextControl_MouseUp);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.RichTextControl_KeyDown);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.VScrollBar vScrollBar;
    }
}
