namespace Mirilix.Framework.View.Input.Edit
{
    using Mirilix.Core.Graphics;
    using Mirilix.Core.Utilities.Interop;

    using Mirilix.Framework.Support.Annotations.RichText;
    using DradeZa;
    using DradeZa.Annotations;
    using DradeZa.Fonts.RichText;
    using DradeZa.Fonts.RichText.Renderers;
    using DradeZa.PDFGraphics.Rendering;
    using DradeZa.Util;
    using Mirilix.Utilities.Interop;
    using Mirilix.Windows.PDF;
    using Mirilix.Windows.PDF.PDFGraphicsWin.GDI;
    using PDFBitmapGDI = DradeZa.PDFGraphicsWin.GDI.PDFBitmapGDI;
    using PDFGraphicsTypes = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;


    /// <summary>
    /// This class implements all the base functionality that an AREDPEN interation would require to 
    /// convert to RichText.
    /// </summary>
    public abstract class AEditRichText : AInteraction, IRichTextEditorContainer
    {
        //--------------------------------------------------------------------------------------
        #region Nested Class

        /// <summary>
        /// How the text gets committed
        /// </summary>
        public enum CommitModeEnu
        {
            /// <summary>
            /// Default.  Clicking the mouse outside the text area will commit
            /// </summary>
            Mouse,

            /// <summary>
            /// Pressing the Enter key will commit
            /// </summary>
            Enter,

            /// <summary>
            /// Pressing the Tab key will commit
            /// </summary>
            Tab

        }// CommitModeEnu

        #endregion // Nested Class
        //--------------------------------------------------------------------------------------
        #region Delegates

        internal delegate void InvalidateHandler(Region pRegion);

        #endregion // Delegates
        //--------------------------------------------------------------------------------------
        #region Events

        /// <summary>
        /// Fires if the RichTextEditor changes size
        /// </summary>
        public event RichTextEditor.RichTextHandler OnResize;

        #endregion // Events
        //--------------------------------------------------------------------------------------
        #region Public Properties

        /// <summary>
        /// State of the pen input launcher button
        /// </summary>
        protected enum PenInputLauncherStateEnu
        {
            Normal,

            Hover,

            Pressed
        }

        #endregion // Public Properties
        //--------------------------------------------------------------------------------------
        #region Private/Protected Fields

        protected PenInputLauncherStateEnu m_ePenInputLauncherState;

        /// <summary>
        /// Represents the pen input launcher rect in screen coordinates
        /// </summary>
        protected System.Drawing.Rectangle m_oPenInputLauncherRect;

        private BBRectangleF m_oFocusRect;

        protected RichTextEditor m_oRichTextEditor;

        private bool m_bReenable;

        private bool m_bReentry;

        // Is the mouse over the text area?
        private bool m_bTextAreaHover;

        private bool m_bIsLightBG;

        protected CommitModeEnu m_eCommitMode = CommitModeEnu.Mouse;

        //--------------------------------------------------------------------------------------
        protected string m_sReturnInterractionMode;

        private bool m_bForceContainsOnMouseDown;

        #endregion // Private/Protected Fields
        //--------------------------------------------------------------------------------------
        #region Protected Properties

        protected abstract Annotation Annotation { get; }

        #endregion // Protected Properties
        //--------------------------------------------------------------------------------------
        #region Constructors

        public AEditRichText(string pKey) : this(null, null, null, pKey)
        {
        }

        public AEditRichText(InputManager pInputManager, Mirilix.Framework.Support.Units.UnitsManager pUnitsManager, Mirilix.Framework.Support.Annotations.BatchAnnotationManager pBatchAnnotationManager, string pKey) : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            m_oRichTextEditor = new RichTextEditor(this, DisplayMode, WordWrapMode);
            m_bReenable = false;
            m_bReentry = false;

            m_oRichTextEditor.OnForceUnregister += new RichTextEditor.RichTextHandler(LateForceUnregister);
            m_oRichTextEditor.OnEnabledChanged += new HandlerBool(LateEditorEnabledChanged);

            if (OnResize == null) OnResize = null;

            m_bTextAreaHover = false;
            m_oPenInputLauncherRect = Rectangle.Empty;

            m_oFocusRect = BBRectangleF.Empty;

            m_bIsLightBG = false;

            ForceContainsOnMouseDown = false;

            m_eCommitMode = CommitModeEnu.Mouse;
            Redline.Core.OnRedlineClosing += new Handler(RedlineCore_OnRedlineClosing);
        }

        private void LateForceUnregister()
        {
            Redline.Core.InputManager.SetDefaultInteraction(false);
        }

        private void LateEditorEnabledChanged(bool pEnabled)
        {
            // While LostFocus runs, m_bReentry is set, so disabling the editor there does not
            // clear m_bReenable. GotFocus can then tell whether the editor was enabled before
            // focus was lost.
            if (m_bReentry) return;

            m_bReenable = pEnabled;
        }

        #endregion // Constructors
        //--------------------------------------------------------------------------------------
        #region Public Methods

        private void RedlineCore_OnRedlineClosing()
        {
            // Flush any pending changes
            m_oRichTextEditor.Enabled = false;
        }

        /// <summary>
        /// Release the editor when navigating away from the doucument
        /// </summary>
        public override void OnDocumentContextPageSwitch(DocumentContext pDocumentContext)
        {
            // Flush any pending changes
            m_oRichTextEditor.Enabled = false;
            // A page switch returns to the interaction saved in m_sReturnInterractionMode, while a
            // document switch or closing falls back to the default.
            Redline.Core.InputManager.SetCurrentInteraction(m_sReturnInterractionMode);
        }

        /// <summary>
        /// Release the editor before navigating away from the document
        /// </summary>
        public override void OnBeforeDocumentContextSwitch(DocumentContext pDocumentContextOld, DocumentContext pDocumentContextNew)
        {
            // Flush any pending changes
            m_oRichTextEditor.Enabled = false;
            Redline.Core.InputManager.SetDefaultInteraction(false);
        }

        /// <summary>
        /// Make sure we commit the richtext before saving
        /// </summary>
        public override void OnDocSave(Document pDocument)
        {
            PDFRichText oToken = RichText;

            // The dirty check skips needless commits. The document check commits only text whose
            // host belongs to the document being saved.
            if (oToken != null && m_oRichTextEditor.Dirty)
            {
                // the dirty check prevents unneeded commits
                if (oToken.Host.Document == pDocument)
                {
                    CommitText();
                }
            }

        }// OnDocSave

        /// <summary>
        /// Find animation will override this to false to allow the active annotation to be set
        /// with highlighting.
        /// </summary>
        public override bool AllowAnnotationSelection
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Find animation will override this to false to allow the active annotation to be set
        /// with highlighting.
        /// </summary>
        public override bool DrawAnnotationSelection
        {
            get
            {
                return false;
            }
        }

        public override void GotFocus()
        {
            // The editor is re-enabled only if it was enabled when focus was lost. An editor that
            // was switched off deliberately stays off.
            if (!m_oRichTextEditor.Enabled && m_bReenable == true)
            {
                m_oRichTextEditor.Enabled = true;
            }
            Redline.Core.EditTextManager.SetFocus();
        }

        /// <summary>
        /// In WPF, the editors may be shifted and extremely unpredictable.
        /// We need to ensure that as we lose focus, we cancel out any editors being used
        /// in the interaction.
        /// </summary>
        public override void LostFocus()
        {
            try
            {
                // The flag must be set before the editor is disabled below. Otherwise the
                // resulting OnEnabledChanged(false) would overwrite m_bReenable.
                m_bReentry = true;
                base.LostFocus();
                m_oRichTextEditor.Enabled = false;
            }
            finally
            {
                // This runs in finally so the guard is lifted even if base.LostFocus or disabling
                // the editor throws. Otherwise later enable changes would be ignored.
                m_bReentry = false;
            }
        }

        /// <summary>
        /// Shift is only used to insert a new line
        /// </summary>
        public override bool InterceptShift
        {
            get
            {
                return true;
            }
        }

        public virtual bool Locked
        {
            get
            {
                return false;
            }
        }

        public virtual bool ShowContextMenuProperties
        {
            get
            {
                return true;
            }
        }

        public virtual void ShowProperties()
        {
            // overridden in derived classes
            return;
        }

        public virtual bool SupportCopy
        {
            get
            {
                return true;
            }
        }

        public virtual int VScrollOffset
        {
            get
            {
                return 0;
            }
        }

        public virtual int HScrollOffset
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// The editor hosted by this interaction
        /// </summary>
        internal RichTextEditor Editor
        {
            get
            {
                return m_oRichTextEditor;
            }
        }

        #endregion // Public Methods
        //--------------------------------------------------------------------------------------
        #region Public Properties

        public override Cursor Cursor
        {
            get
            {
                if (m_bTextAreaHover == true)
                {
                    return CURSOR_IBEAM;
                }
                else
                {
                    return OutsideAnnotationCursor;
                }
            }
        }

        /// <summary>
        /// Use this cursor instead of the default when outside the annotation area
        /// </summary>
        public virtual Cursor OutsideAnnotationCursor
        {
            get
            {
                return this.DefaultCursor;
            }
        }

        #endregion // Public Methods
        //--------------------------------------------------------------------------------------
        #region Protected Methods

        public void SetReturnInterractionMode(string pInterractionMode)
        {
            this.m_sReturnInterractionMode = pInterractionMode;
        }

        public override void Init()
        {
            base.Init();

            Redline.Core.InputManager.ClearInputFlags();

            PDFRichText oRichText = RichText;

            m_oRichTextEditor.RichText = oRichText;

            int iWhiteColor = BBColor.White.ToArgb();

            m_bIsLightBG = false;

            // Any white character marks the background as light, and the first match ends the
            // scan. Paint then swaps a white or transparent interior for light gray so white text
            // stays visible.
            if (oRichText.Count > 0)
            {
                foreach (RTChar pRTChar in oRichText)
                {
                    BBColor oColor = pRTChar.Parent.Color;
                    // Colors are compared as full ARGB values, so a white with a different alpha
                    // does not count as white.
                    if (oColor.ToArgb() == iWhiteColor)
                    {
                        m_bIsLightBG = true;
                        break;
                    }
                }
            }
            else
            {
                // With no characters, the default color decides, so typing white into an empty box
                // also gets the gray background.
                m_bIsLightBG = (oRichText.DefaultColor.ToArgb() == iWhiteColor);
            }

            Redline.Core.EditTextManager.RegisterEditor(m_oRichTextEditor);

            m_ePenInputLauncherState = PenInputLauncherStateEnu.Normal;

            m_sReturnInterractionMode = Redline.Core.InputManager.DefaultInterractionMode;

            m_eCommitMode = CommitModeEnu.Mouse;

            // This starts as true so the I-beam cursor shows before the first mouse move updates
            // it.
            m_bTextAreaHover = true;

            Redline.Core.InputManager.SetDocumentViewCursor(this.Cursor);

            ActiveDocumentCanvas.Invalidate();
        }

        public override void Reset()
        {
            // Commit while the editor still holds the text. The steps below disable the editor,
            // reset it and drop the RichText.
            if (m_oRichTextEditor.Dirty)
            {
                CommitText();
            }

            // Unregister before disabling and clearing, so the edit text manager no longer routes
            // input to an editor that is being torn down.
            Redline.Core.EditTextManager.UnregisterEditor(m_oRichTextEditor);

            m_oRichTextEditor.Enabled = false;
            m_oRichTextEditor.Reset();
            m_oRichTextEditor.RichText = null;
            base.Reset();
        }

        public bool ForceContainsOnMouseDown
        {
            get
            {
                return m_bForceContainsOnMouseDown;
            }
            set
            {
                m_bForceContainsOnMouseDown = value;
            }
        }

        public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            DocumentContext oDocumentContext = ActiveDocumentCanvas.DocumentContext;
            if (oDocumentContext == null) return;
            // The pen launcher reacts only when the integrated tablet tip is in use and the editor
            // is not locked. MouseUpLeft, MouseMove and Paint test the same three conditions and
            // must stay in step with this one.
            if (m_oPenInputLauncherRect.Contains(e.Location) && TabletUtil.USE_INTEGRATED_TIP && Locked == false)
            {
                this.m_ePenInputLauncherState = PenInputLauncherStateEnu.Pressed;
                ActiveDocumentCanvas.Invalidate();
            }
            else
            {
                // The hit test runs in PDF coordinates. The screen text area is converted back and
                // grown by SelectionBuffer on each side.
                BBPointF oPointPDF = ActiveDocumentCanvas.ScreenToPDF(e.Location.ToBB());
                BBRectangleF oScreenRect = ActiveDocumentCanvas.ScreenToPDF(ScreenTextArea);
                float iBuffer = SelectionBuffer;

                oScreenRect.Inflate(iBuffer, iBuffer);
                using Region oRegion = new Region(oScreenRect.ToGDI());
                Annotation pDocumentAnnotation = RichText.Host as Annotation;
                if (pDocumentAnnotation != null)
                {
                    // The host annotation's selectable region is added, so clicks on its visible
                    // body also stay in the editor.
                    using Region oSelectableRegion = oDocumentContext.GetAnnotationSelectableRegion(pDocumentAnnotation);
                    oRegion.Union(oSelectableRegion);
                }
                
                // ForceContainsOnMouseDown makes every click count as inside. A click reported on
                // the host annotation itself also counts.
                if (m_bForceContainsOnMouseDown || oScreenRect.Contains(oPointPDF) || oRegion.IsVisible(oPointPDF.ToGDI()) || (pAnnotation != null && pAnnotation == pDocumentAnnotation))
                {
                    // The point is moved into rich text coordinates and truncated to int for the
                    // new event args.
                    PointF oPoint = ConvertScreenToRichText(e.X, e.Y);
                    MouseEventArgs oMouseEvent = new MouseEventArgs(e.Button, e.Clicks, (int)oPoint.X, (int)oPoint.Y, e.Delta);
                    m_oRichTextEditor.MouseDownLeft(oMouseEvent);
                }
                else
                {
                    // A click outside leaves the mode and then replays the same click to the
                    // interaction that is current afterwards. It only does so when LeaveMode
                    // returns true.
                    if (LeaveMode(m_sReturnInterractionMode))
                    {
                        // This mouse down is a mouse down in the PDF, and we want to transfer it so that other
                        // interractions get called.

                        CallRootMouseDown(e, pAnnotation);

                    }
                }
            }
        }

        /// <summary>
        /// Sets the interraction mode.  Override this to check for annotations being filled
        /// with text.
        /// </summary>
        /// <param name="pNewInterractionMode"></param>
        /// <returns>True if the user has been changed so we shouldn't execute the MouseDown down again.</returns>
        protected virtual bool LeaveMode(string pNewInterractionMode)
        {
            // SetCurrentInteraction may change the sticky flag, so the previous value is saved and
            // restored around the switch.
            bool bCurrent = Redline.Core.InputManager.TempStickyInteractionMode;
            Redline.Core.InputManager.SetCurrentInteraction(pNewInterractionMode);
            Redline.Core.InputManager.TempStickyInteractionMode = bCurrent;
            return true;
        }

        /// <summary>
        /// Calling root and different for Screen and Text Box editors.
        /// </summary>
        protected virtual void CallRootMouseDown(MouseEventArgs e, Annotation pAnnotation)
        {
            var oDocumentCanvas = ActiveDocumentCanvas;
            if (oDocumentCanvas != null)
            {
                DocumentContext oDocumentContext = oDocumentCanvas.DocumentContext;

                BBPointF oOffset = oDocumentContext.Offset;
                float iWidth = oDocumentContext.GetScaledWidth();
                float iHeight = oDocumentContext.GetScaledHeight();

                // compensates for the scroll to add/edit comment 
                var oDocumentRect = new RectangleF(oOffset.X, oOffset.Y, iWidth, iHeight);

                // A click that falls outside the scaled page rectangle at the document offset is
                // passed to PageClick first.
                if (!oDocumentRect.Contains(e.Location))
                    oDocumentCanvas.DrawBuffer.PageClick(e);
            }

            // After LeaveMode, CurrentInteraction is the new interaction, so this sends the click
            // on rather than back into this editor.
            Redline.Core.InputManager.CurrentInteraction.MouseDownLeft(e, pAnnotation);
        }

        /// <summary>
        /// Controls the mouse selection area around the text. 
        /// </summary>
        protected virtual float SelectionBuffer { get { return 0f; } }

        public override void MouseDownRight(MouseEventArgs e, Annotation pAnnotation)
        {
            PointF oPoint = ConvertScreenToRichText(e.X, e.Y);
            MouseEventArgs oMouseEvent = new MouseEventArgs(e.Button, e.Clicks, (int)oPoint.X, (int)oPoint.Y, e.Delta);
            m_oRichTextEditor.MouseDownRight(oMouseEvent);
        }

        public override bool PreviewMouseDownRight(MouseEventArgs e)
        {
            if (ScreenTextArea.Contains(e.Location.ToBB())) return true;

            return base.PreviewMouseDownRight(e);
        }

        public override void MouseUpRight(MouseEventArgs e, Annotation pAnnotation)
        {
        }

        public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            // A mouse up is ignored while the editor is disabled. This also leaves the launcher
            // state unchanged.
            if (m_oRichTextEditor.Enabled == false) return;

            if (m_oPenInputLauncherRect.Contains(e.Location) && TabletUtil.USE_INTEGRATED_TIP && Locked == false)
            {
                // The editor is unregistered while the modal pen dialog is open and registered
                // again afterwards, on both OK and cancel.
                Redline.Core.EditTextManager.UnregisterEditor(m_oRichTextEditor);

                PDFRichText oRichText = m_oRichTextEditor.RichText;
                int iCursorPos = m_oRichTextEditor.CursorPos;
                int iSelectionPos = m_oRichTextEditor.SelectionPos;

                using Dialogs.DialogPenInput oDialog = new Dialogs.DialogPenInput(oRichText, TransformText, SupporRichTextTransform, iCursorPos, iSelectionPos);
                if (oDialog.ShowDialog(Redline.Core.ParentWindow) == DialogResult.OK)
                {
                    // On OK, the cursor is placed at the end of the text, whose length may have
                    // changed in the dialog, and the editor is marked dirty so the change is
                    // committed.
                    m_oRichTextEditor.UpdateCursor(oRichText.Count, -1, true);
                    m_oRichTextEditor.SetDirty();
                }

                Redline.Core.EditTextManager.RegisterEditor(m_oRichTextEditor);
            }
            else
            {
                PointF oPoint = ConvertScreenToRichText(e.X, e.Y);
                MouseEventArgs oMouseEvent = new MouseEventArgs(e.Button, e.Clicks, (int)oPoint.X, (int)oPoint.Y, e.Delta);
                m_oRichTextEditor.MouseUpLeft(oMouseEvent);

                // The button is released only on a mouse up away from it. The canvas is repainted
                // only when the state actually changes.
                if (m_ePenInputLauncherState != PenInputLauncherStateEnu.Normal)
                {
                    m_ePenInputLauncherState = PenInputLauncherStateEnu.Normal;
                    ActiveDocumentCanvas.Invalidate();
                }
            }
        }

        public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            PointF oPoint = ConvertScreenToRichText(e.X, e.Y);
            MouseEventArgs oMouseEvent = new MouseEventArgs(e.Button, e.Clicks, (int)oPoint.X, (int)oPoint.Y, e.Delta);
            m_oRichTextEditor.MouseMoveLeft(oMouseEvent);
        }

        public override void MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
        {
            if (m_oPenInputLauncherRect.Contains(e.Location) && TabletUtil.USE_INTEGRATED_TIP && Locked == false)
            {
                // Invalidating only on a state change avoids repainting on every mouse move over
                // the button.
                if (m_ePenInputLauncherState != PenInputLauncherStateEnu.Hover)
                {
                    m_ePenInputLauncherState = PenInputLauncherStateEnu.Hover;
                    pDocumentCanvas.Invalidate();
                }
                Redline.Core.InputManager.SetDocumentViewCursor(Cursors.Arrow);
            }
            else
            {
                Point oScreenPoint = e.Location;
                BBPointF oPointPDF = pDocumentCanvas.ScreenToPDF(oScreenPoint.ToBB());
                BBRectangleF oScreenRect = pDocumentCanvas.ScreenToPDF(this.ScreenTextArea);
                float iBuffer = SelectionBuffer;
                oScreenRect.Inflate(iBuffer, iBuffer);
                // This uses the same buffered rectangle as MouseDownLeft, so the I-beam shows
                // exactly where a click would stay in the editor.
                m_bTextAreaHover = oScreenRect.Contains(oPointPDF);

                Redline.Core.InputManager.SetDocumentViewCursor(this.Cursor);

                if (m_ePenInputLauncherState != PenInputLauncherStateEnu.Normal)
                {
                    m_ePenInputLauncherState = PenInputLauncherStateEnu.Normal;
                    pDocumentCanvas.Invalidate();
                }
            }
        }

        public override void MouseMoveSpacebar(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
        {
        }

        protected void BypassMouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
        {
            base.MouseMove(pDocumentCanvas, e, pAnnotation);
        }

        /// <summary>
        /// Return the screen coordinates of the text area for this
        /// editor
        /// </summary>
        public BBRectangleF ScreenTextArea
        {
            get
            {
                BBRectangleF oTextArea = TextArea;
                DocumentCanvas oDocumentCanvas = ActiveDocumentCanvas;
                BBRectangleF oScreenRect = oDocumentCanvas.PDFToScreen(oTextArea);
                DocumentContext oDocumentContext = oDocumentCanvas.DocumentContext;


                if (oDocumentContext == null) return oScreenRect;

                BBPointF oScreenPoint = GraphicUtil.FindCenter(oScreenRect);

                float iCenterWidth = oScreenRect.Width;
                float iCenterHeight = oScreenRect.Height;

                float iSwapper;
                // If this is rotated 90 or 270 degrees, swap
                switch (oDocumentContext.Rotation % 360)
                {
                    case 90:
                    case 270:
                        iSwapper = iCenterWidth;
                        iCenterWidth = iCenterHeight;
                        iCenterHeight = iSwapper;
                        break;
                }

                oScreenRect = new BBRectangleF(oScreenPoint.X - (iCenterWidth / 2),
                    oScreenPoint.Y - (iCenterHeight / 2),
                    iCenterWidth,
                    iCenterHeight);
                return oScreenRect;
            }
        }

        /// <summary>
        /// This is the inverse of ConvertRichTextToDocumentView: subtract the text area origin, add
        /// scroll, then divide by scale. Both methods must change together. Example: area X 50,
        /// scale 2, screen X 70 gives rich text X 10.
        /// </summary>
        protected PointF ConvertScreenToRichText(float pX, float pY)
        {
            DocumentContext oDocumentContext = ActiveDocumentCanvas.DocumentContext;
            if (oDocumentContext == null) return new PointF(pX, pY);

            // An annotation may have a scaling factor, or not.  We need to know when calculating the screen offsets
            float iXOrient = Redline.BaseScaleX;
            float iYOrient = Redline.BaseScaleY;
            // Without SupportsScale, only the base scale applies, so the text keeps its size at
            // any zoom.
            if (this.SupportsScale)
            {
                iXOrient *= oDocumentContext.Scale;
                iYOrient *= oDocumentContext.Scale;
            }

            // Normalize the orientation
            int iOrientation = oDocumentContext.Rotation % 360;

            // We need to use contect rect to convert the x/y to the vertical/horizontal coordinates
            BBRectangleF oContextRect = ActiveDocumentCanvas.PDFToScreen(TextArea);
            BBPointF oRectCenter = GraphicUtil.FindCenter(oContextRect);

            // Now we need to convert the PDFToScreen coords into the global coords
            // (always horizontal, not dependent of orientation)
            float iTextXOffset = -oContextRect.X;
            float iTextYOffset = -oContextRect.Y;

            // Rotation at 90 and 270 degrees are off, so recalculate offsets to compensate
            float iDelta;
            switch (iOrientation)
            {
                case 90:
                case 270:
                    // At 90 and 270, the screen rect is the unrotated area with its sides swapped.
                    // This shifts the origin to the center-aligned swapped box. Example: height
                    // 100 and width 40 give a delta of 30.
                    iDelta = (oContextRect.Height - oContextRect.Width) / 2;
                    iTextXOffset += iDelta;
                    iTextYOffset += -iDelta;
                    break;
                default:
                    break;
            }
            // if scrolling down then have to account for the amount scrolled
            iTextXOffset += HScrollOffset;
            iTextYOffset += VScrollOffset;

            // Offset the screen x/y coords because we use a richtext that ultimately gets translated based
            // on an anchor rectangle
            pX += iTextXOffset;
            pX /= iXOrient;
            pY += iTextYOffset;
            pY /= iYOrient;
            return new PointF(pX, pY);
        }


        /// <summary>
        /// Converts rich text coordinates into screen coordinates
        /// </summary>
        /// <param name="pPoint"></param>
        /// <returns></returns>
        public Point GetScreenPoint(Point pPoint)
        {
            BBPointF oTextCoords = ConvertRichTextToDocumentView(pPoint.X, pPoint.Y);

            return ActiveDocumentCanvas.PointToScreen(BBPoint.Round(oTextCoords).ToGDI());
        }

        /// <summary>
        /// This multiplies by scale and then adds the origin and subtracts scroll, mirroring
        /// ConvertScreenToRichText step for step.
        /// </summary>
        protected BBPointF ConvertRichTextToDocumentView(float pX, float pY)
        {
            DocumentContext oDocumentContext = ActiveDocumentCanvas.DocumentContext;
            if (oDocumentContext == null) return new BBPointF(pX, pY);

            // An annotation may have a scaling factor, or not.  We need to know when calculating the screen offsets
            float iXOrient = Redline.BaseScaleX;
            float iYOrient = Redline.BaseScaleY;
            if (this.SupportsScale)
            {
                iXOrient *= oDocumentContext.Scale;
                iYOrient *= oDocumentContext.Scale;
            }
            // Normalize the orientation
            int iOrientation = oDocumentContext.Rotation % 360;

            // We need to use contect rect to convert the x/y to the vertical/horizontal coordinates
            BBRectangleF oContextRect = ActiveDocumentCanvas.PDFToScreen(TextArea);
            BBPointF oRectCenter = GraphicUtil.FindCenter(oContextRect);

            // Now we need to convert the PDFToScreen coords into the global coords
            // (always horizontal, not dependent of orientation)
            float iTextXOffset = oContextRect.X;
            float iTextYOffset = oContextRect.Y;

            // Rotation at 90 and 270 degrees are off, so recalculate offsets to compensate,
            // since when not default orientation (0 or 180) we want to have the scrolling be on the vertical axis
            float iDelta;
            switch (iOrientation)
            {
                case 90:
                case 270:
                    // The delta is the same as in ConvertScreenToRichText, with the signs
                    // reversed.
                    iDelta = (oContextRect.Height - oContextRect.Width) / 2;
                    iTextXOffset += -iDelta;
                    iTextYOffset += iDelta;
                    break;
                default:
                    break;
            }
            // if scrolling down then have to account for the amount scrolled
            iTextYOffset -= VScrollOffset;
            iTextXOffset -= HScrollOffset;

            // Offset the screen x/y coords because we use a richtext that ultimately gets translated based
            // on an anchor rectangle
            pX *= iXOrient;
            pX += iTextXOffset;
            pY *= iYOrient;
            pY += iTextYOffset;
            return new BBPointF(pX, pY);
        }

        public override bool InterceptEscape
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// A way to alter the behavior of padless text boxes and textboxes with custom
        /// behaviors of tabbing.  Examples are padless count tags or text boxes.
        /// </summary>
        protected virtual void OnTabKey(bool pShift, bool pCTRL)
        {
        }


        public override bool KeyDown(KeyEventArgs e)
        {
            // Keys are split by Ctrl, then Alt, then Shift. Keys that are not handled go to the
            // editor, and every path but Ctrl+S and Ctrl+Shift+S returns true.
            if ((e.Modifiers & Keys.Control) != Keys.Control)
            {
                if ((e.Modifiers & Keys.Alt) != Keys.Alt)
                {
                    if ((e.Modifiers & Keys.Shift) != Keys.Shift)
                    {
                        switch (e.KeyCode)
                        {
                            case Keys.Tab:
                                this.OnTabKey(false, false);
                                break;
                            case Keys.Escape:
                                // When LeaveMode refuses, the key is consumed without reaching the
                                // editor.
                                if (!LeaveMode(Redline.Core.InputManager.DefaultInterractionMode)) return true;

                                break;
                            case Keys.F2:
                                if (!LeaveMode(m_sReturnInterractionMode)) return true;

                                break;
                            case Keys.Return:
                                // Single-line text treats Enter as a commit by leaving to the
                                // default mode. Multiline text passes it on as a new line.
                                if (!this.RichText.Multiline)
                                {
                                    m_eCommitMode = CommitModeEnu.Enter;
                                    if (!LeaveMode(Redline.Core.InputManager.DefaultInterractionMode)) return true;
                              
                                }
                                else
                                {
                                    m_oRichTextEditor.KeyDown(e);
                                }
                                break;
                            default:
                                m_oRichTextEditor.KeyDown(e);
                                break;

                        }// switch
                    }
                    else
                    {// Shift Key
                        switch (e.KeyCode)
                        {
                            case Keys.Tab:
                                this.OnTabKey(true, false);
                                break;

                            default:
                                m_oRichTextEditor.KeyDown(e);
                                break;

                        }// switch
                    }
                }
                else
                {// Alt
                    m_oRichTextEditor.KeyDown(e);
                }
            }
            else
            {// Ctrl Key

                if ((e.Modifiers & Keys.Alt) != Keys.Alt)
                {
                    if ((e.Modifiers & Keys.Shift) != Keys.Shift)
                    {
                        switch (e.KeyCode)
                        {
                            case Keys.Tab:
                                this.OnTabKey(false, true);
                                break;

                            case Keys.S:
                                // Ctrl+S leaves to the default interaction and returns false,
                                // unlike every other key path.
                                Redline.Core.InputManager.SetDefaultInteraction(false);
                                return false;

                            default:
                                m_oRichTextEditor.KeyDown(e);
                                break;
                        }
                    }
                    else
                    {// Shift Key
                        switch (e.KeyCode)
                        {
                            case Keys.S:
                                Redline.Core.InputManager.SetDefaultInteraction(false);
                                return false;

                            default:
                                m_oRichTextEditor.KeyDown(e);
                                break;

                        }// switch
                    }
                }
                else
                {// Alt
                    m_oRichTextEditor.KeyDown(e);
                }
            }

            return true;
        }

        public override void KeyPress(KeyPressEventArgs e)
        {
            // This matches the Enter handling in KeyDown. The carriage return (13) that follows
            // Enter must not insert a line break into single-line text.
            if (e.KeyChar == 13 && !this.RichText.Multiline)
            {
                return;
            }

            m_oRichTextEditor.KeyPress(e);
        }

        public abstract PDFRichText RichText { get; }

        public abstract BBColor InteriorColor { get; }

        public abstract bool CommitText();

        public abstract BBRectangleF TextArea { get; }

        public virtual BBRectangleF RectangleF
        {
            get
            {
                // The origin is zero, and width and height swap at 90 and 270 page rotation so the
                // editor lays text out in unrotated space.
                int iOrientation = this.RichText.Host.Page.Rotate;
                BBRectangleF oPDFRect = this.TextArea;
                switch (iOrientation)
                {
                    case 90:
                    case 270:
                        return new BBRectangleF(0, 0, oPDFRect.Height, oPDFRect.Width);
                    default:
                        return new BBRectangleF(0, 0, oPDFRect.Width, oPDFRect.Height);
                }
            }
        }
        
        public virtual System.Drawing.Rectangle ScreenBounds
        {
            get
            {
                DocumentCanvas oDocumentCanvas = ActiveDocumentCanvas;

                RectangleF oRect = oDocumentCanvas.PDFToScreen(this.TextArea).ToGDI();

                // The result is converted from canvas client coordinates to screen coordinates for
                // OS calls.
                return oDocumentCanvas.RectangleToScreen(Rectangle.Round(oRect));
            }
        }

        public abstract ARTRenderer.DisplayModeEnu DisplayMode
        {
            get;
        }

        public abstract ARTRenderer.WordWrapModeEnu WordWrapMode
        {
            get;
        }

        public bool Focused
        {
            get
            {
                DocumentCanvas oCanvas = ActiveDocumentCanvas;

                Form oForm = oCanvas.FindForm();
                if (oForm != null)
                {
                    if (oForm.Handle != User32.GetForegroundWindow())
                    {
                        // Controls will keep their .Focused flag set to true 
                        // even when the form loses it. Since we also have
                        // controls like EditRichTextBox and PadlessCountTag that 
                        // are controls on top of the document, we need this
                        // additional check to make sure we have REAL focus.
                        return false;
                    }
                }

                return oCanvas.Focused;
            }
        }

        /// <summary>
        /// Code can set this to flip the PenInput button position
        /// </summary>
        protected virtual bool FlipPenInputLauncherPosition { get { return false; } }

        void UpdatePenInputLauncherPosition(out System.Drawing.Bitmap penInputLauncher)
        {
            // Update the pen input button position
            BBRectangleF oScreenTextArea = this.ScreenTextArea;

            penInputLauncher = null;
            // The bitmap follows the launcher state, so its size sets the button rect.
            switch (this.m_ePenInputLauncherState)
            {
                case PenInputLauncherStateEnu.Normal:
                    penInputLauncher = Mirilix.Properties.Resources.Revu_tablet_normal;
                    break;
                case PenInputLauncherStateEnu.Hover:
                    penInputLauncher = Mirilix.Properties.Resources.Revu_tablet_hover;
                    break;
                case PenInputLauncherStateEnu.Pressed:
                    penInputLauncher = Mirilix.Properties.Resources.Revu_tablet_down;
                    break;
            }

            int iWidth = penInputLauncher.Width;
            int iHeight = penInputLauncher.Height;

            // The button sits 8 pixels above or below the text area, right-aligned with it.
            if (this.FlipPenInputLauncherPosition)
            {
                // Get a pos.  Right above the textarea placed horizontally.
                m_oPenInputLauncherRect = new Rectangle((int)(oScreenTextArea.X + oScreenTextArea.Width - iWidth),
                                                        (int)(oScreenTextArea.Y - iHeight - 8.0f),
                                                        iWidth, iHeight);
            }
            else
            {
                // Get a pos.  Right below the textarea placed horizontally.
                m_oPenInputLauncherRect = new Rectangle((int)(oScreenTextArea.X + oScreenTextArea.Width - iWidth),
                                                        (int)(oScreenTextArea.Y + oScreenTextArea.Height + 8.0f),
                                                        iWidth, iHeight);
            }

            // Make sure that we see it completely on screen, and if we don't,
            // then nudge it into position
            DocumentCanvas oCanvas = ActiveDocumentCanvas;

            // This keeps an 8 pixel gap from the canvas right edge. Example: canvas 800 and button
            // 32 wide give a maximum X of 760. Only the right edge is corrected.
            if (((int)m_oPenInputLauncherRect.X) > (oCanvas.Width - m_oPenInputLauncherRect.Width - 8/*gap*/))
            {
                m_oPenInputLauncherRect.X = (oCanvas.Width - m_oPenInputLauncherRect.Width - 8);
            }
        }

        public void InvalidateRichText(bool pForCursor)
        {
            DocumentCanvas oDocumentCanvas = ActiveDocumentCanvas;
            // Without a handle, neither BeginInvoke nor Invalidate can run, so the call is
            // dropped.
            if (!oDocumentCanvas.IsHandleCreated)
            {
                return;
            }
            // Calls from other threads, such as cursor blinking, are marshalled to the UI thread
            // and re-enter this method there.
            if (oDocumentCanvas.InvokeRequired)
            {
                oDocumentCanvas.BeginInvoke(new HandlerBool(InvalidateRichText), new object[] { pForCursor });
                return;
            }
            if (!m_oRichTextEditor.Enabled) return;
            // Cursor-only repaints are skipped while the draw buffer is in sweeten.
            if (pForCursor && oDocumentCanvas.DrawBuffer.IsInSweeten) return;

            BBRectangleF oPDFRect = this.TextArea;
            BBRectangleF oRect = this.RectangleF;

            // The editor gets the unrotated PDF size before the invalid region is built.
            m_oRichTextEditor.UpdateRectangleF(oRect);

            BBRectangleF oScreenRect = ScreenTextArea;
            // The 10 pixel margin covers the border and cursor drawn at the edges.
            oScreenRect.Inflate(10, 10);

            Region oRegion = new Region(oScreenRect.ToGDI());

            if (!m_oFocusRect.IsEmpty)
            {
                // The previous rect is added so the old position is repainted when the area moves
                // or shrinks.
                oRegion.Union(m_oFocusRect.ToGDI());
            }

            m_oFocusRect = oScreenRect;

            if (TabletUtil.USE_INTEGRATED_TIP)
            {
                if (m_oPenInputLauncherRect.IsEmpty == false)
                {
                    // Invalidate the previous launcher position, since its location may change
                    RectangleF oSubRect_Launcher = m_oPenInputLauncherRect;
                    oSubRect_Launcher.Inflate(5, 5);
                    oRegion.Union(oSubRect_Launcher);
                }

                // Will set m_oPenInputLauncherRect
                Bitmap penInputLauncher;
                UpdatePenInputLauncherPosition(out penInputLauncher);
                penInputLauncher.Dispose();

                RectangleF oSubRect = m_oPenInputLauncherRect;
                oSubRect.Inflate(5, 5);
                oRegion.Union(oSubRect);
            } // Button draw

            ProcessInvalidateRichText(oRegion, pForCursor);
            // ProcessInvalidateRichText still runs for an empty area, but the canvas is then not
            // invalidated.
            if (oPDFRect != BBRectangleF.Empty)
            {
                oDocumentCanvas.Invalidate(oRegion);
            }
            oRegion.Dispose();
        }

        protected virtual void ProcessInvalidateRichText(Region pInvalidRegion, bool pForCursor)
        {
        }

        /// <summary>
        /// If the user clicks off onto the toolbar or elsewhere, we need to focus on the overall
        /// screen to allow for events then to be passed in.
        /// </summary>
        public void FocusJump()
        {
            ActiveDocumentCanvas.Focus();
        }

        /// <summary>
        /// How if any transforms to the text are applied.  Returns false if the transform was cancelled.
        /// Args are in/out.  Start and end are the selection point in the string.
        /// PDFRichText is instance of text dragged from the testing box
        /// </summary>
        public virtual bool TransformText(bool pShift, bool pCtrl, ref string pText, ref DradeZa.Fonts.RichText.IRichTextCopyItem pRichText, ref int pSelStart, ref int pSelEnd)
        {
            return true;
        }

        /// <summary>
        /// Return true if this supports Richtext transformations from pen to ink.
        /// </summary>
        public virtual bool SupporRichTextTransform { get { return false; } }

        /// <summary>
        /// Called after transformations on the text.
        /// </summary>
        public virtual void PostTransformText() { }

        /// <summary>
        /// Spell check color determined by background lightness or darkness
        /// </summary>
        public BBColor SpellCheckColor
        {
            get
            {
                // When the interior already has the spell check color, black is used so the
                // underline stays visible.
                if (InteriorColor.ToArgb() == DradeZa.APreferences.Keg.SpellingSpellCheckColor)
                {
                    return BBColor.Black;
                }
                return BBColor.FromArgb(DradeZa.APreferences.Keg.SpellingSpellCheckColor);
            }
        }

        /// <summary>
        /// The handle we need to pass to various OS calls
        /// </summary>
        public IntPtr Handle
        {
            get
            {
                return ActiveDocumentCanvas.Handle;
            }
        }

        #region Find Settings

        /// <summary>
        /// Whether painting is clipped to the inside of the border.
        /// </summary>
        protected virtual bool ClipInsideBorder { get { return false; } }

        /// <summary>
        /// Whether a border is drawn around the text area.
        /// </summary>
        protected virtual bool DrawBorder { get { return false; } }

        protected virtual BBColor BorderColor { get { return BBColor.Black; } }

        protected virtual float BorderWidth { get { return 1f; } }

        /// <summary>
        /// Whether the document zoom applies to the text.
        /// </summary>
        protected virtual bool SupportsScale { get { return true; } }

        /// <summary>
        /// Whether spell check squiggles should be clipped
        /// </summary>
        protected virtual bool ClipSpellCheckUnderlines { get { return false; } }

        #endregion Find Settings


        ///
        /// Paints the area with redline.  Offset is current position
        /// 
        public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            DocumentContext oDocumentContext = pDocumentCanvas.DocumentContext;
            if (oDocumentContext == null) return;

            // An annotation may have a scaling factor, or not.  We need to know when calculating the screen
            // positioning of the drawn border and clip region
            float iXOrient = Redline.BaseScaleX;
            float iYOrient = Redline.BaseScaleY;
            if (this.SupportsScale)
            {
                iXOrient *= oDocumentContext.Scale;
                iYOrient *= oDocumentContext.Scale;
            }

            float fBorderWidth = 0.0f;

            if (DrawBorder)
            {
                // Border width scales with the X factor only.
                fBorderWidth = this.BorderWidth * iXOrient;
            }

            BBRectangleF oTextArea = ScreenTextArea;
            BBRectangleF oBoardArea = oTextArea;
            // The clip grows by half the border, because the border is drawn on a rect inset by
            // half its width and its stroke is centered on that rect.
            oBoardArea.Inflate(fBorderWidth / 2, fBorderWidth / 2);
            
            pGraphics.IntersectClip(oBoardArea);

            // Background
            BBColor backgroundColor = this.InteriorColor;

            // Check if we match behavior of other annotations that are white
            if (m_bIsLightBG)
            {
                 int iWhite = BBColor.White.ToArgb();
                int iColor = backgroundColor.ToArgb();
                bool bIsWhite = (iColor == iWhite);
                bool bIsTransparent = (iColor == BBColor.Transparent.ToArgb());

                // The gray swap applies only when the text contains white, so ordinary white boxes
                // keep their color.
                if (bIsWhite || bIsTransparent)
                {
                    backgroundColor = BBColor.LightGray;
                }
            }

            PDFGraphicsTypes.IPDFBrush oBrush = pGraphics.CreateBrush(backgroundColor);
            pGraphics.FillRectangle(oBrush, oTextArea);
            oBrush.Dispose();

          

            if (fBorderWidth > 0)
            {
                PDFGraphicsTypes.IPDFPen oPen = pGraphics.CreatePen(this.BorderColor, fBorderWidth);
                BBRectangleF rect = new BBRectangleF(oTextArea.X + fBorderWidth / 2, oTextArea.Y + fBorderWidth / 2, oTextArea.Width - fBorderWidth, oTextArea.Height - fBorderWidth);
                this.ProcessDrawBorder(pGraphics, rect, oPen, fBorderWidth);
                if (RichText.Comb)
                {
                    int iMaxLen = RichText.MaxLength;
                    // Comb fields split the width into MaxLength equal cells with MaxLength-1
                    // dividers. Example: width 200 and MaxLength 5 put lines at 40, 80, 120 and
                    // 160.
                    float fBoxSize = oTextArea.Width / (float)iMaxLen;
                    for (int i = 1; i < iMaxLen; i++)
                    {
                        pGraphics.DrawLine(oPen,
                            new BBPointF(oTextArea.X + i * fBoxSize, rect.Y),
                            new BBPointF(oTextArea.X + i * fBoxSize, rect.Y + rect.Height));
                    }
                }
                oPen.Dispose();
            }

            // When set, the text is clipped to the area shrunk by a full border width so glyphs
            // cannot paint over the border.
            if (ClipInsideBorder)
            {
                oBoardArea = oTextArea;
                oBoardArea.Inflate(-fBorderWidth, -fBorderWidth);

                pGraphics.IntersectClip(oBoardArea);
            }

            BBMatrix oDefaultMatrix = pGraphics.Transform;

            BBMatrix oTransform = BBMatrix.Identity;
            // This matrix is the same mapping as ConvertRichTextToDocumentView without the
            // rotation delta: scroll, then scale, then the text area origin.
            oTransform.Translate(-this.HScrollOffset, -this.VScrollOffset);
            oTransform.MultiplyPrepend(new BBMatrix(iXOrient, 0f, 0f, iYOrient, oTextArea.X, oTextArea.Y));
            pGraphics.MultiplyTransform(oTransform);

            m_oRichTextEditor.Paint(pGraphics, ARTRenderer.RenderModeEnu.Normal, ClipSpellCheckUnderlines);

            // The transform is restored before the cursor is drawn. The cursor points are instead
            // mapped explicitly by the same matrix into screen space.
            pGraphics.Transform = oDefaultMatrix;

            if (m_oRichTextEditor.CursorToggle && !m_oRichTextEditor.IsInterimSelection)
            {
                BBPointF[] arrPoints = m_oRichTextEditor.GetCursor();

                oTransform.TransformPoints(arrPoints);

                PDFGraphicsTypes.IPDFPen oCursorPen = pGraphics.CreatePen(PDFColors.Blue);
                // The cursor turns red on a dark background so it stays visible.
                if (BBColor.IsDark(backgroundColor))
                {
                    oCursorPen.Dispose();
                    oCursorPen = pGraphics.CreatePen(PDFColors.Red);
                }
                pGraphics.DrawLine(oCursorPen, arrPoints[0], arrPoints[1]);
                oCursorPen.Dispose();
            }
            // The clip is reset before the launcher is drawn, because the button lies outside the
            // text area.
            pGraphics.ResetClip();

            if (TabletUtil.USE_INTEGRATED_TIP && Locked == false)
            {
                Bitmap penInputLauncher;
                UpdatePenInputLauncherPosition(out penInputLauncher);

                if (m_oPenInputLauncherRect.IsEmpty == false)
                {
                    pGraphics.DrawRenderSurface(new PDFBitmapGDI(penInputLauncher), (float)m_oPenInputLauncherRect.X, (float)m_oPenInputLauncherRect.Y, (float)m_oPenInputLauncherRect.Width, (float)m_oPenInputLauncherRect.Height);
                } // Button draw
                penInputLauncher.Dispose();
            }
        }

        public override void Paint(DocumentCanvas pDocumentCanvas, Graphics g)
        {
            DocumentContext oDocumentContext = pDocumentCanvas.DocumentContext;
            if (oDocumentContext == null) return;

            // An annotation may have a scaling factor, or not.  We need to know when calculating the screen offsets
            float iXOrient = Redline.BaseScaleX;
            float iYOrient = Redline.BaseScaleY;
            if (this.SupportsScale)
            {
                iXOrient *= oDocumentContext.Scale;
                iYOrient *= oDocumentContext.Scale;
            }

            BBRectangleF oScreenRect = this.ScreenTextArea;

            // This builds the same scroll, scale and origin mapping for the GDI overlay pass. The
            // transform is reset afterwards.
            Matrix oTransform = new Matrix();
            oTransform.Translate(-this.HScrollOffset, -this.VScrollOffset);
            Matrix oScale = new Matrix(iXOrient, 0f, 0f, iYOrient, oScreenRect.X, oScreenRect.Y);
            oTransform.Multiply(oScale);
            oScale.Dispose();

            g.MultiplyTransform(oTransform);

            m_oRichTextEditor.PostPaint(g);

            g.ResetTransform();
            oTransform.Dispose();
        }

        protected virtual void ProcessDrawBorder(APDFGraphics pGraphics, BBRectangleF pBorderRect, DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFPen pPen, float pBorderWidth)
        {
            pGraphics.DrawRectangle(pPen, pBorderRect);
        }

        #endregion // Protected Methods
        //--------------------------------------------------------------------------------------
    }// AEditRichText
}// Mirilix.Framework.View.Input.Edit
