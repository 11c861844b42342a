using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.UI.Support;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Security;
using DradeZa.Util;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Framework.View.Controls;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace Mirilix.Windows.View.Input.Edit
{
    using Redline = Mirilix.Framework.Redline;
    /// <summary>
    /// This class edits the annotation popup's content
    /// </summary>
    public class EditPopupRichTextContent : AEditRichText
    {
        #region fields

        /// <summary>
        /// The <see cref="AnnotationPopup"/> this editor is for
        /// </summary>
        private AnnotationPopup m_oAnnotationPopup;

        /// <summary>
        /// Whether the popup was just double clicked and the next mouse down should be ignored
        /// </summary>
        private bool m_bJustDoubleClickedPopup;

        /// <summary>
        /// This is a timer to delay the commit refresh when closing an open popup
        /// </summary>
        private Timer m_oCommitRefreshTimer;

        /// <summary>
        /// The scroll bar for scrolling of popups content
        /// </summary>
        private DocumentViewVScrollBar m_oScrollBar;

        /// <summary>
        /// The scroll offset in document view coordinates
        /// </summary>
        private int m_iScrollOffset;

        #endregion

        #region constructors

        /// <summary>
        /// Constructs a new <see cref="EditPopupRichTextContent"/> with the specified arguments.
        /// </summary>
        /// <param name="pInputManager">The current input manager</param>
        /// <param name="pUnitsManager">The current units manager</param>
        /// <param name="pBatchAnnotationManager">The batch annotation manager</param>
        /// <param name="pKey">The key for which set of interactions are used to edit this markup</param>
        public EditPopupRichTextContent(InputManager pInputManager, UnitsManager pUnitsManager,
            BatchAnnotationManager pBatchAnnotationManager, string pKey) : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            // One-shot delay: Reset starts it and the Tick handler stops it first, so each close
            // of the popup gives a single view refresh 250 ms later.
            m_oCommitRefreshTimer = new Timer();
            m_oCommitRefreshTimer.Interval = 250;
            m_oCommitRefreshTimer.Tick += m_oCommitRefreshTimer_Tick;

            // The scroll bar is not a child control. This interaction places it, forwards mouse
            // events to it and paints it itself.
            m_oScrollBar = new DocumentViewVScrollBar();
            // Dragging the bar changes the offset used to draw the text. The keyboard and wheel
            // paths set the offset directly instead.
            m_oScrollBar.OnScroll += m_oScrollBar_OnScroll;

            // Typing can change the preferred text height, so the scroll range is recalculated on
            // every text change.
            m_oRichTextEditor.OnTextChanged += m_oRichTextEditor_OnTextChanged;
        }
        #endregion

        /// <summary>
        /// Specifies the fact that this interaction should draw selection squares on the markup.
        /// </summary>
        public override bool DrawAnnotationSelection
        {
            get { return true; }
        }

        /// <summary>
        /// Checks whether this interaction has the necessary security rights to modify the annotation based upon the flags passed in.
        /// </summary>
        /// <param name="pDocSecurityFlags">The doc security flags of the current context</param>
        /// <returns>Always returns true</returns>
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags) => true;

        #region event handlers

        /// <summary>
        /// Rev Text text change event
        /// </summary>
        /// <param name="pArgs">Event params</param>
        private void m_oRichTextEditor_OnTextChanged(PDFRichText.TextChangeArgs pArgs)
        {
            UpdateScrollbar();
        }

        /// <summary>
        /// Properites function
        /// </summary>
        public override void ShowProperties()
        {
            Redline.Core.FeatureManager["ShowPropertiesTab"].Execute();
        }

        /// <summary>
        /// Called when the user presses the tab key.
        /// </summary>
        /// <param name="pShift">Specifies whether the shift key is pressed at the time of this event.</param>
        /// <param name="pCTRL">Specifies is the ctrl key is depressed at the time of this event.</param>
        protected override void OnTabKey(bool pShift, bool pCTRL)
        {
            // Only Ctrl+Tab does anything here; a plain Tab is consumed by this override with no
            // action.
            if (pCTRL)
            {
                Revu.Application.SwitchToNextLikeRichTextAnnotation(Annotation);
            }
        }

        #endregion

        #region interaction

        /// <summary>
        /// Initializes this interaction. This function gets called when we switch to this interaction.
        /// </summary>
        public override void Init()
        {
            // Popup metrics need a document context. Returning here leaves m_oAnnotationPopup
            // holding whatever it held before.
            if (ActiveDocumentCanvas.DocumentContext == null)
                return;

            m_bJustDoubleClickedPopup = false;

            m_oAnnotationPopup = InputManager.CurrentInputAnnotation as AnnotationPopup;
            // A parent markup is required: RichText, Locked, the scroll bar colour and commit all
            // go through PopupParent without a null check.
            if (m_oAnnotationPopup == null || m_oAnnotationPopup.PopupParent == null)
            {
                InputManager.SetDefaultInteraction(false);
                return;
            }

            // The bar is positioned before base.Init, and the range is computed after it, because
            // UpdateScrollbar reads the editor's preferred size.
            m_oAnnotationPopup.Editing = true;

            // Update the scrollbar bounds.
            UpdateScrollBarPosition();

            base.Init();

            // Each editing session starts scrolled to the top.
            m_iScrollOffset = 0;
            m_oScrollBar.Value = 0;
            UpdateScrollbar();
        }

        /// <summary>
        /// Gets the current scroll offset this interaction is using.
        /// </summary>
        public override int VScrollOffset { get { return m_iScrollOffset; } }

        /// <summary>
        /// Occurs when the scroll value of the scrollbar is changed.
        /// </summary>
        /// <param name="pValue">The new scroll value.</param>
        void m_oScrollBar_OnScroll(float pValue)
        {
            // Because document view invalidation could be slow, just invalidate the scrollbar's new position and ignore the previous rectangle.
            // Note: this could result in a 'jumpy' scrollbar, which is undesired, but it is acceptable for now.

            m_iScrollOffset = (int)(pValue);
            // Metrics are fetched again on every scroll because the popup may have moved or been
            // resized since the last call.
            BBRectangle contentRect, boundsRect, clippingRect, displayRect;
            InputManager.PopupHandler.GetPopupMetrics(ActiveDocumentCanvas, m_oAnnotationPopup, /*more accurate popup bounds*/0, /*inflate buffer*/0,
                /*out*/ out contentRect, out boundsRect, out clippingRect, out displayRect);
            BBRectangleF rect = boundsRect;
            // Eight pixels of slack around the popup bounds so the bar and border edges repaint
            // with the content.
            rect.Inflate(8, 8);
            ActiveDocumentCanvas.Invalidate(BBRectangle.Round(rect).ToGDI());
        }

        /// <summary>
        /// Updates the scrollbar with new range and value.
        /// </summary>
        private void UpdateScrollbar()
        {
            if (m_oRichTextEditor != null)
            {
                // Calculate new scrollbar specs.
                BBRectangle contentRect, boundsRect, clippingRect, displayRect;
                InputManager.PopupHandler.GetPopupMetrics(ActiveDocumentCanvas, m_oAnnotationPopup, /*more accurate popup bounds*/0, /*inflate buffer*/0,
                    /*out*/ out contentRect, out boundsRect, out clippingRect, out displayRect);
                // The preferred height is in rich-text units and is scaled into view units to
                // match boundsRect, e.g. 200 × 1.5 = 300.
                int height = (int)(m_oRichTextEditor.GetPreferredSize(ARTRenderer.WordWrapModeEnu.Normal).Height * Redline.BaseScaleY); // need to scale to DV

                // Suspending refresh makes the colour, range and step changes below cause a single
                // repaint on ResumeRefresh.
                m_oScrollBar.SuspendRefresh();

                // Calculate the scrollbar's extent.
                if (boundsRect.Height >= height)
                {
                    // The content fits, so the extent is clamped to the visible height. That makes
                    // Maximum − LargeChange = 0, and the bar is disabled.
                    height = boundsRect.Height;
                    m_oScrollBar.Enabled = false;
                }
                else
                    m_oScrollBar.Enabled = true;

                // Set the scrollbar's color.
                m_oScrollBar.Color = m_oAnnotationPopup.PopupParent.FilterColor.ToGDIColor();

                // Calculate the scrollbar's max value depending on the extent and the large change value. This will allow us to scroll to the very end of the control.
                if (height > 0)
                {
                    // The highest reachable value is Maximum − LargeChange, e.g. content 300 and
                    // box 120 allow offsets 0 to 180.
                    m_oScrollBar.Maximum = height;
                    m_oScrollBar.LargeChange = boundsRect.Height;
                    m_oScrollBar.SmallChange = 9f;

                    // Ensure that the scrollbar value does not exceed it's bounds.
                    if (m_iScrollOffset > height - m_oScrollBar.LargeChange)
                        m_iScrollOffset = (int)(height - m_oScrollBar.LargeChange);
                }

                m_oScrollBar.ResumeRefresh(true);
            }
        }

        /// <summary>
        /// Called if the mouse button is scrolled.
        /// </summary>
        /// <param name="e">The event arguments to work with.</param>
        /// <param name="pAnnotation">If there is an annotation under the mouse.</param>
        public override void MouseWheel(MouseEventArgs e, Annotation pAnnotation)
        {
            // Normalize the delta. Should be either -1 or 1, but could be a multiple of -1 or 1.
            float fTicks = Math.Abs(e.Delta / 120f);

            // Convert the number of ticks. Scroll the scrollbar up or down based on the delta.
            if (e.Delta > 0)
                ScrollUp(fTicks);
            else
                ScrollDown(fTicks);
        }

        /// <summary>
        /// Handles scroll up events.
        /// </summary>
        /// <param name="pTicks">The number of ticks to scroll up by.</param>
        internal void ScrollUp(float pTicks)
        {
            float fCurrentValue = m_oScrollBar.Value;
            // Clamped at 0 so scrolling up past the top stops there.
            float value = m_oScrollBar.Value - FormsUtil.GetScrollJump(m_oScrollBar.SmallChange, m_oScrollBar.LargeChange, pTicks);
            if (value < 0)
                value = 0;

            // No repaint when the value is already at the limit, which avoids redrawing on every
            // notch at the top.
            if (!BBMath.Equals(fCurrentValue, value))
            {
                m_iScrollOffset = (int)value;
                m_oScrollBar.Value = value;
                InvalidateRichText(false);
            }
        }

        /// <summary>
        /// Handles scroll down events.
        /// </summary>
        /// <param name="pTicks">The number of ticks to scroll down by.</param>
        internal void ScrollDown(float pTicks)
        {
            // Increment the scrollbar.
            float fCurrentValue = m_oScrollBar.Value;
            float value = m_oScrollBar.Value + FormsUtil.GetScrollJump(m_oScrollBar.SmallChange, m_oScrollBar.LargeChange, pTicks);
            // Clamped first to the last full page, then to 0. The 0 clamp covers content shorter
            // than the box, where Maximum − LargeChange is negative.
            if (value > (m_oScrollBar.Maximum - m_oScrollBar.LargeChange))
                value = m_oScrollBar.Maximum - m_oScrollBar.LargeChange;

            if (value < 0)
                value = 0;

            if (!BBMath.Equals(fCurrentValue, value))
            {
                m_iScrollOffset = (int)value;
                m_oScrollBar.Value = value;
                InvalidateRichText(false);
            }
        }

        /// <summary>
        /// Forces the annotation popup's text to be visible if it isn't already.
        /// </summary>
        public void ForceCursorVisible()
        {
            BBRectangle rectPopup, rectClipping, rectDisplay, rectBuffered;
            InputManager.PopupHandler.GetPopupMetrics(ActiveDocumentCanvas, m_oAnnotationPopup, /*more accurate popup bounds*/0, /*inflate buffer*/0,
                /*out*/ out rectPopup, out rectClipping, out rectDisplay, out rectBuffered);

            // cursor[0] is the top of the caret and cursor[1] its bottom, in rich-text
            // coordinates.
            BBPointF[] cursor = m_oRichTextEditor.GetCursor();
            BBPointF cursortop = ConvertRichTextToDocumentView(cursor[0].X, cursor[0].Y);
            BBPointF cursorbottom = ConvertRichTextToDocumentView(cursor[1].X, cursor[1].Y);
            int popupheight = rectClipping.Height;

            float yoffset = 0;
            // A negative offset scrolls up and a positive one scrolls down, just far enough to
            // show the caret. For example, caret top 90 with clip top 100 gives −10.
            if (cursortop.Y < rectClipping.Y)
                yoffset = cursortop.Y - rectClipping.Y;
            else if (cursorbottom.Y > rectClipping.Y + popupheight)
                yoffset = cursorbottom.Y - (rectClipping.Y + popupheight);

            if (yoffset != 0)
            {
                // Kept at 0 or above, so short content can never produce a negative maximum
                // offset.
                int nMaxContentOffset = Math.Max((int)(m_oScrollBar.Maximum - m_oScrollBar.LargeChange), 0);

                m_iScrollOffset += (int)(yoffset);

                if (m_iScrollOffset < 0)
                    m_iScrollOffset = 0;
                else if (m_iScrollOffset > nMaxContentOffset)
                    m_iScrollOffset = nMaxContentOffset;

                m_oScrollBar.Value = m_iScrollOffset;
                InvalidateRichText(false);
            }
        }

        /// <summary>
        /// Updates the bounds of the scrollbar.
        /// </summary>
        private void UpdateScrollBarPosition()
        {
            // First get the clipping rect.
            BBRectangle contentRect, boundsRect, clippingRect, displayRect;
            InputManager.PopupHandler.GetPopupMetrics(ActiveDocumentCanvas, m_oAnnotationPopup, /*more accurate popup bounds*/0, /*inflate buffer*/0,
                /*out*/ out contentRect, out boundsRect, out clippingRect, out displayRect);

            // Calculate the new position of the scrollbar.
            BBRectangleF rect = new BBRectangleF(boundsRect.X + boundsRect.Width - DocumentViewVScrollBar.DEFAULT_SCROLLBAR_WIDTH, boundsRect.Y,
                DocumentViewVScrollBar.DEFAULT_SCROLLBAR_WIDTH, boundsRect.Height);
            m_oScrollBar.Bounds = rect;
        }

        /// <summary>
        /// Resets the state of this control.
        /// This typically removes all active/pending annoations and sets the flag for whether or not this interaction has shift down.
        /// </summary>
        public override void Reset()
        {
            // base.Reset runs even when Init bailed out. The popup-specific teardown only happens
            // once a popup was set.
            base.Reset();

            if (m_oAnnotationPopup == null)
            {
                return;
            }

            m_oAnnotationPopup.Editing = false;
            // The refresh is deferred through the timer instead of being done here.
            m_oCommitRefreshTimer.Start();
        }

        /// <summary>
        /// Returns whether this interaction is supposed to be currently locked
        /// </summary>
        public override bool Locked
        {
            get
            {
                // This assumes Init found a popup with a parent; both are dereferenced without a
                // null check.
                AnnotationMarkup annot = m_oAnnotationPopup.PopupParent;   //Popups are annoying to lock b/c of the reply logic that's in the UI
                if (!annot.Document.DocSecurityFlags.CanComment)
                {
                    return true;
                }
                if (!annot.CanEditContents)
                {
                    return true;
                }

                // Checked in order: comment permission, then editable contents, then the markup's
                // own lock and read-only flags.
                return annot.Locked || annot.ReadOnly;
            }
        }

        /// <summary>
        /// This property, when true, display the context menu to show properties and then switch to that interaction.
        /// </summary>
        public override bool ShowContextMenuProperties { get { return false; } }

        /// <summary>
        /// Gets this control's current Cursor.
        /// </summary>
        public override Cursor Cursor
        {
            get { return ActiveDocumentCanvas.Cursor; }
        }

        /// <summary>
        /// This indicates whether the popup was just double clicked and that the corresponding mouse up should be ignored.
        /// </summary>
        public bool JustDoubleClickedPopup
        {
            get { return m_bJustDoubleClickedPopup; }
            set { m_bJustDoubleClickedPopup = value; }
        }

        /// <summary>
        /// This interaction supports selection of the annotation -- set true
        /// </summary>
        public override bool AllowAnnotationSelection { get { return true; } }

        /// <summary>
        /// Called when the key on the keyboard is pressed
        /// </summary>
        /// <param name="e">Info about the event</param>
        /// <returns>Whether it was handled</returns>
        public override bool KeyDown(KeyEventArgs e)
        {
            // Escape and F2 both leave editing. Text is written back only when commenting is
            // allowed and the parent is not read-only; otherwise the popup just closes.
            if (e.KeyData == Keys.Escape || e.KeyData == Keys.F2)
            {
                //Make sure to commit the rev text if the user just hit escape
                if (m_oAnnotationPopup.Document.DocSecurityFlags.CanComment && !m_oAnnotationPopup.PopupParent.ReadOnly)
                {
                    // Edit is called before the state changes and Rebuild after them, the same
                    // bracket CommitText uses on the markup.
                    m_oAnnotationPopup.Edit();
                    m_oAnnotationPopup.Open = false;
                    m_oAnnotationPopup.Rebuild();
                }
                else
                {
                    m_oAnnotationPopup.Open = false;
                }

                // The interaction is switched before the refresh, so the refresh draws without
                // this editor active.
                InputManager.SetCurrentInteraction(m_sReturnInterractionMode);
                (Redline.Core as IRefreshView).DoViewRefresh(m_oAnnotationPopup.Document, GraphicsUtil.RefreshFlags.NewAnnotations);
                return true;
            }

            // The finally block scrolls the caret into view even if base.KeyDown throws or returns
            // early.
            try
            {
                return base.KeyDown(e);
            }
            finally
            {
                ForceCursorVisible();
            }
        }

        /// <summary>
        /// Called when a key-press event occurs when the key is pressed down.
        /// </summary>
        /// <param name="e">Information about the event.</param>
        public override void KeyPress(KeyPressEventArgs e)
        {
            base.KeyPress(e);
            ForceCursorVisible();
        }

        /// <summary>
        /// Called when the mouse is moved
        /// </summary>
        /// <param name="pDocumentCanvas"></param>
        /// <param name="e">Info about the event</param>
        /// <param name="pAnnotation">Annoatation undre the cursor</param>
        public override void MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
        {
            // The pen launcher takes priority over the scroll bar and text. The canvas is
            // invalidated only when its state actually changes.
            if (m_oPenInputLauncherRect.Contains(e.Location) && TabletUtil.USE_INTEGRATED_TIP)
            {
                if (m_ePenInputLauncherState != PenInputLauncherStateEnu.Hover)
                {
                    m_ePenInputLauncherState = PenInputLauncherStateEnu.Hover;
                    pDocumentCanvas.Invalidate();
                }

                InputManager.SetDocumentViewCursor(Cursors.Arrow);

                return;
            }
            else
            {
                if (m_ePenInputLauncherState != PenInputLauncherStateEnu.Normal)
                {
                    m_ePenInputLauncherState = PenInputLauncherStateEnu.Normal;
                    pDocumentCanvas.Invalidate();
                }
            }

            // The scroll bar gets first claim on the pointer, ahead of the popup handler and the
            // text.
            if (m_oScrollBar.Bounds.Contains(e.Location.ToBB()))
            {
                // Scrollbar has the mouse.
                m_oScrollBar.MouseMove(e);
            }
            else if (!InputManager.PopupHandler.MouseMove(pDocumentCanvas, e, m_oAnnotationPopup, false))//If it didn't get handled by the popup mouse move
            {
                if (pAnnotation == null)
                {
                    // Outside any annotation, the cursor matches the text-selection mode the user
                    // will return to.
                    if (m_sReturnInterractionMode == "ReviewText" || m_sReturnInterractionMode == "SelectText")
                    {
                        InputManager.SetDocumentViewCursor(CursorManager.SelectText);
                    }
                    else
                    {
                        InputManager.SetDocumentViewCursor(DefaultCursor);
                    }
                }

                BypassMouseMove(pDocumentCanvas, e, pAnnotation);
            }
        }

        /// <summary>
        /// Called when the left mouse button is pressed.
        /// </summary>
        /// <param name="e">Information about the event.</param>
        /// <param name="pAnnotation">Annotation under the cursor</param>
        public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            // The mouse-down that follows a double click is swallowed once, and the flag is
            // cleared.
            if(m_bJustDoubleClickedPopup)
            {
                m_bJustDoubleClickedPopup = false;
                return;
            }

            //====Pen Input Launcher====//
            if (m_oPenInputLauncherRect.Contains(e.Location) && TabletUtil.USE_INTEGRATED_TIP)
            {
                m_ePenInputLauncherState = PenInputLauncherStateEnu.Pressed;
                ActiveDocumentCanvas.Invalidate();
                return;
            }

            // If the user wants to interact with the scrollbar, propagate it to that element. Otherwise continue.
            BBRectangleF rect = m_oScrollBar.Bounds;
            if (rect.Contains(e.Location.ToBB()))
            {
                m_oScrollBar.MouseDownLeft(e);
                return;
            }

            // Get the popup metrics including the popup edit buffer.
            BBRectangle rectPopup, rectClipping, rectDisplay, rectBuffered;
            InputManager.PopupHandler.GetPopupMetrics(ActiveDocumentCanvas, m_oAnnotationPopup, /*more accurate popup bounds*/0, /*inflate buffer*/0,
                /*out*/ out rectPopup, out rectClipping, out rectDisplay, out rectBuffered);

            // A press inside the popup but outside the clipping area (frame or title) starts
            // moving the popup instead of editing text.
            if (rectPopup.Contains(e.Location.ToBB()))
            {
                if (rectClipping.Contains(e.Location.ToBB()))
                {
                    try
                    {
                        // The flag is reset in finally so a throwing base handler cannot leave it
                        // set for later clicks.
                        ForceContainsOnMouseDown = true;
                        base.MouseDownLeft(e, pAnnotation);
                    }
                    finally
                    {
                        ForceContainsOnMouseDown = false;
                    }
                }
                else
                {
                    // Switch to the 'move popup' interaction
                    InputManager.SetCurrentInteraction("EditPopupBox");
                    ((InputManager.CurrentInteraction as EditPopupBox)).ReturnInterractionMode = m_sReturnInterractionMode;
                    // The same press is forwarded to the new interaction so the move starts
                    // without a second click.
                    InputManager.CurrentInteraction.MouseDownLeft(e, m_oAnnotationPopup);
                }
            }
            else
            {
                // The text is committed on an outside click only when returning to a text mode.
                // Otherwise the popup's open state is left unchanged.
                if (m_sReturnInterractionMode == "ReviewText" || m_sReturnInterractionMode == "SelectText")
                {
                    //Make sure to commit the rev text if the user clicked outside the popup
                    if (m_oAnnotationPopup.Document.DocSecurityFlags.CanComment && !m_oAnnotationPopup.PopupParent.ReadOnly)
                    {
                        m_oAnnotationPopup.Edit();
                        m_oAnnotationPopup.Open = false;
                        m_oAnnotationPopup.Rebuild();
                    }
                    else
                    {
                        m_oAnnotationPopup.Open = false;
                    }
                }

                // The press is replayed in the return interaction so it also acts on whatever was
                // clicked.
                InputManager.SetCurrentInteraction(m_sReturnInterractionMode);
                InputManager.CurrentInteraction.MouseDownLeft(e, pAnnotation);
            }
        }

        /// <summary>
        /// Called when the mouse is moved with the left button down.
        /// </summary>
        /// <param name="e">Information about the event.</param>
        /// <param name="pAnnotation">Annotation under the cursor</param>
        public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            // Once the bar has the button down it keeps the drag, even if the pointer leaves its
            // bounds.
            if (m_oScrollBar.IsMouseDownLeft)
            {
                m_oScrollBar.MouseMoveLeft(e);
            }
            else
            {
                base.MouseMoveLeft(e, pAnnotation);
                // During a drag selection the view follows the caret.
                ForceCursorVisible();
            }
        }

        /// <summary>
        /// Called when the left button is released.
        /// </summary>
        /// <param name="e">Information about the event</param>
        /// <param name="pAnnotation">Annotation under the cursor</param>
        public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            if (m_oScrollBar.IsMouseDownLeft)
            {
                m_oScrollBar.MouseUpLeft(e);
            }
            else
            {
                base.MouseUpLeft(e, pAnnotation);
            }
        }

        #endregion

        #region drawing
        /// <summary>
        /// The <see cref="Annotation"/> that the interaction is going to be editing
        /// </summary>
        protected override Annotation Annotation => m_oAnnotationPopup;

        /// <summary>
        /// The area that the text takes up on screen.
        /// </summary>
        public override BBRectangleF TextArea
        {
            get
            {
                BBRectangle rectPopup, rectClipping, rectDisplay, rectBuffered;
                DocumentCanvas documentView = ActiveDocumentCanvas;
                InputManager.PopupHandler.GetPopupMetrics(documentView, m_oAnnotationPopup, /*more accurate popup bounds*/0, /*inflate buffer*/0,
                    /*out*/ out rectPopup, out rectClipping, out rectDisplay, out rectBuffered);

                // The text area excludes the strip covered by the scroll bar.
                rectClipping.Width -= (int)m_oScrollBar.Bounds.Width;
                // At 90 or 270 degrees the width and height are swapped about the same centre,
                // e.g. 100×40 becomes 40×100.
                switch (documentView.DocumentContext.Rotation % 360)
                {
                    case 90:
                    case 270:
                        {
                            BBPointF center = GraphicUtil.FindCenter(rectClipping);
                            float height = rectClipping.Height;
                            float width = rectClipping.Width;
                            return ActiveDocumentCanvas.ScreenToPDF(new BBRectangleF(center.X - (height / 2), center.Y - (width / 2), height, width));
                        }
                    default:
                        return ActiveDocumentCanvas.ScreenToPDF(rectClipping);
                }
            }
        }

        /// <summary>
        /// Returns the area the text can span in local coordinates
        /// </summary>
        public override BBRectangleF RectangleF
        {
            get
            {
                // Need the rectangle the control would be in if scrolled all the way up, compensating for the scrollbar's width.
                BBRectangle rectPopup, rectClipping, rectDisplay, rectBuffered;
                InputManager.PopupHandler.GetPopupMetrics(ActiveDocumentCanvas, m_oAnnotationPopup, /*more accurate popup bounds*/0, /*inflate buffer*/0,
                    /*out*/ out rectPopup, out rectClipping, out rectDisplay, out rectBuffered);
                rectClipping.Width -= (int)m_oScrollBar.Bounds.Width;

                // Calculate the ideal height so the entire text fits.
                float height = m_oRichTextEditor.GetPreferredSize(ARTRenderer.WordWrapModeEnu.Normal).Height;
                // The origin is the unscrolled top. The width is converted from view to rich-text
                // units; the height is already in rich-text units.
                return new BBRectangleF(0, 0, rectClipping.Width / Redline.BaseScaleX, height);
            }
        }

        /// <summary>
        /// Returns the rich text the should be editing
        /// </summary>
        public override PDFRichText RichText => m_oAnnotationPopup.PopupParent.RichText;

        /// <summary>
        /// The collor inside of the editor rectangle
        /// </summary>
        public override BBColor InteriorColor => BBColor.Transparent;

        /// <summary>
        /// Commits the current RevText in the editor to the PDF.
        /// </summary>
        public override bool CommitText()
        {
            // Returns false without writing when there is no popup or parent.
            if (m_oAnnotationPopup == null) { return false; }
            AnnotationMarkup markup = m_oAnnotationPopup.PopupParent;
            if (markup == null) { return false; }

            // Only the flat text is passed to the markup, inside an Edit/Rebuild bracket.
            string strRevText = m_oRichTextEditor.RichText.GetFlatText();
            markup.Edit();
            markup.UpdateContentsFromRichText(strRevText);
            markup.Rebuild();
            InvalidateRichText(false);
            return true;
        }

        private void m_oCommitRefreshTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first keeps the timer one-shot. The document may be null if the popup was
            // cleared.
            m_oCommitRefreshTimer.Stop();
            (Redline.Core as IRefreshView).DoViewRefresh(m_oAnnotationPopup?.Document, GraphicsUtil.RefreshFlags.None);
        }

        /// <summary>
        /// Pure virtual member that subclasses must override. 
        /// Describes how the text will be displayed.
        /// When the markup fills the whole screen, it might be a good idea to use the FullView Mode
        /// </summary>
        public override ARTRenderer.DisplayModeEnu DisplayMode { get { return ARTRenderer.DisplayModeEnu.Editor; } }

        /// <summary>
        /// Pure virtual member that subclasses must override.
        /// Indicates how to wrap lines
        /// </summary>
        public override ARTRenderer.WordWrapModeEnu WordWrapMode { get { return ARTRenderer.WordWrapModeEnu.Normal; } }

        /// <summary>
        /// This tool will either provide its own way of setting the scale, or it supports it through the richtext
        /// </summary>
        protected override bool SupportsScale => false;

        /// <summary>
        /// Paints the current move.
        /// </summary>
        /// <param name="pDocumentCanvas">The document view to paint to.</param>
        /// <param name="pGraphics">The PDFGraphics to work with.</param>
        public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            // The base text is painted first, then the bar is positioned and drawn on top of it.
            base.Paint(pDocumentCanvas, pGraphics);

            // Update the scrollbar bounds to ensure appropriate placement.
            UpdateScrollBarPosition();

            // Must be updated after drawing because the underlying control won't be known until the drawing is complete.
            m_oScrollBar.SuspendRefresh();
            m_oScrollBar.Color = m_oAnnotationPopup.PopupParent.FilterColor.ToGDIColor();
            // false avoids requesting another refresh from inside Paint.
            m_oScrollBar.ResumeRefresh(false);

            // Draw the scrollbar.
            m_oScrollBar.Paint(pGraphics);
        }

        #endregion
    }
}
