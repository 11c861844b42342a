/*
 * Lets the user edit an annotation's rich text in place on the document canvas, wrapping a
 * RichTextEditor that does the text work while this abstract interaction supplies geometry, input
 * routing and painting. Init binds the subclass's RichText to the editor and registers it with the
 * EditTextManager. Reset commits any dirty text, unregisters the editor and detaches it. Mouse
 * events are hit-tested against the text area, mapped from screen to rich-text coordinates (scale,
 * page rotation, scroll offsets) and forwarded. Keys are split by modifier: some leave the mode,
 * some reach the editor. Paint draws the background, border, comb dividers, text, cursor and an
 * optional pen-input launcher icon. Focus changes, page switches and document switches disable the
 * editor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Dependencies.HitTesters;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Elements;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Support.Annotations.RichText;
using Mirilix.Windows.Support.SpellCheck;
using Mirilix.Windows.Support.TSF;
using Mirilix.Windows.Support.Units;
using Mirilix.Windows.Support.View;
using Mirilix.Windows.Support.View.Viewer;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.View.Viewer;
using Mirilix.Windows.View.Input.Edit;
using Mirilix.Windows.View.Viewer.Core;
using Mirilix.Windows.View.Viewer.Inks;
using Mirilix.Windows.View.Viewer.Rulers;
using Mirilix.Windows.View.Viewer.Strokes;
using Mirilix.Core.Utilities.Interop;
using Mirilix.Core.RecentsDb;
using Mirilix.Core.Framework.DocumentView;

using DradeZa.Annotations;
namespace Mirilix.Windows.View.Input.Edit
{
    /// <summary>
    /// Abstract base for in-place rich text editing. It is both the active interaction and the
    /// IRichTextEditorContainer the editor calls back into. Subclasses supply the text area, the
    /// rich text, the interior colour, commit logic and the display and word-wrap modes through the
    /// abstract members near the end of the class.
    /// </summary>
    public abstract class AEditRichText : AInteraction, IRichTextEditorContainer
    {
        /// <summary>
        /// Visual state of the pen-input launcher icon, used to pick its bitmap. MouseMove sets
        /// Hover over the icon, MouseDownLeft sets Pressed, and MouseUpLeft or a move off the icon
        /// returns it to Normal.
        /// </summary>
        protected enum PenInputLauncherStateEnu
        {
            Normal,
            Hover,
            Pressed
        }

        /// <summary>
        /// Screen rectangle invalidated by the previous InvalidateRichText call. It is unioned into
        /// the next invalidation so the old extent is repainted when the text area shrinks or
        /// moves. Empty means nothing has been invalidated yet.
        /// </summary>
        private BBRectangleF m_rCachedScreenInvalidRect = BBRectangleF.Empty;
        protected PenInputLauncherStateEnu m_ePenInputLauncherState;
        /// <summary>
        /// Screen-space bounds of the pen launcher icon. BuildPenInputLauncherRectangle recomputes
        /// it during painting and invalidation. It stays Empty until first built, and while empty
        /// the mouse hit tests on it never match.
        /// </summary>
        protected Rectangle m_oPenInputLauncherRect;
        #region Rich Text
        /// <summary>
        /// True only while LostFocus runs. It stops the Enabled=false made there from overwriting
        /// m_bCachedEnabled, which lets GotFocus later restore the editor.
        /// </summary>
        private bool m_bLosingFocus;
        protected RichTextEditor m_oRichTextEditor;
        /// <summary>
        /// Last Enabled value the editor reported outside of focus loss. GotFocus re-enables the
        /// editor only when this is true.
        /// </summary>
        private bool m_bCachedEnabled;
        /// <summary>
        /// Set by Init when any character's colour, or the default colour for empty text, has
        /// exactly the ARGB value of white. Paint then replaces a white or transparent interior
        /// with light gray so white text stays visible.
        /// </summary>
        private bool m_bContainsWhiteText;

        public event RichTextDelegates.RichTextHandler OnResize;

        /// <summary>
        /// Constructor for AEditRichText.
        /// </summary>
        /// <param name="pInputManager">The input manager</param>
        /// <param name="pUnitsManager">Unit manager</param>
        /// <param name="pBatchAnnotationManager">The batch annotation manager.</param>
        /// <param name="pKey">The interaction key.</param>
        public AEditRichText(InputManager pInputManager, UnitsManager pUnitsManager,
            BatchAnnotationManager pBatchAnnotationManager, string pKey)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            // The editor receives this container and the abstract DisplayMode and WordWrapMode
            // values during base construction. Overrides therefore run before the subclass
            // constructor body and must not depend on fields that constructor sets.
            m_oRichTextEditor = new RichTextEditor(this, DisplayMode, WordWrapMode);
            m_bCachedEnabled = false;
            m_bLosingFocus = false;
            // Editor events: a forced unregister sends input back to the default interaction, and
            // Enabled changes are cached for focus restoration.
            m_oRichTextEditor.OnForceUnregister += m_oRichTextEditor_OnForceUnregister;
            m_oRichTextEditor.OnEnabledChanged += m_oRichTextEditor_OnEnabledChanged;

            if (OnResize == null)
            {
                OnResize = null;
            }

            m_bOverAnnotation = false;
            m_oPenInputLauncherRect = Rectangle.Empty;
            m_rCachedScreenInvalidRect = BBRectangleF.Empty;

            m_bContainsWhiteText = false;

            // Defaults: a left press is hit-tested normally, and the commit is attributed to the
            // mouse until a key changes it.
            ForceContainsOnMouseDown = false;
            m_eCommitMode = CommitModeEnu.Mouse;
            // Disables the editor when the host closes so it stops painting during cleanup.
            Redline.Core.OnRedlineClosing += m_oRedline_OnRedlineClosing;
        }

        /// <summary>
        /// Raised by the editor when it asks to be dropped; the input manager switches to its
        /// default interaction.
        /// </summary>
        private void m_oRichTextEditor_OnForceUnregister()
        {
            InputManager.SetDefaultInteraction(false);
        }

        /// <summary>
        /// Called when Enabled state on the RichTextEditor changes.
        /// </summary>
        /// <param name="pEnabled">The state.</param>
        private void m_oRichTextEditor_OnEnabledChanged(Boolean pEnabled)
        {
            // Ignore the change LostFocus makes itself, so the value from before focus loss
            // survives for GotFocus.
            if (m_bLosingFocus)
                return;
            m_bCachedEnabled = pEnabled;
        }

        /// <summary>
        /// When an instance closes disable the RT editor so it will not attempt to drawn while artifacts are being cleaned up
        /// </summary>
        private void m_oRedline_OnRedlineClosing()
        {
            m_oRichTextEditor.Enabled = false;
        }

        /// <summary>
        /// Called when switching to a new DocumentContext.
        /// </summary>
        /// <param name="pDocumentContext">The new context.</param>
        public override void OnDocumentContextPageSwitch(DocumentContext pDocumentContext)
        {
            //turn off the editing state, so becomes a free text annotation
            m_oRichTextEditor.Enabled = false;
            // Switches to whatever interaction m_sReturnInterractionMode holds. Init sets that to
            // the default mode, and SetReturnInterractionMode may change it.
            InputManager.SetCurrentInteraction(m_sReturnInterractionMode);
        } // END:FUNCTION OnDocumentContextPageSwitch

        /// <summary>
        /// Called before a document switch is performed
        /// </summary>
        /// <param name="pDocumentContextOld">old document context</param>
        /// <param name="pDocumentContextNew">new document context</param>
        public override void OnBeforeDocumentContextSwitch(IDocumentContextCore pDocumentContextOld, IDocumentContextCore pDocumentContextNew)
        {
            // The editor is disabled before leaving so it does not draw or take input against the
            // old document.
            m_oRichTextEditor.Enabled = false;
            InputManager.SetDefaultInteraction(false);
        } // END:FUNCTION OnBeforeDocumentContextSwitch

        /// <summary>
        /// Called whenever a save occurs.
        /// </summary>
        /// <param name="pDocument">The document that was saved.</param>
        public override void OnDocSave(Document pDocument)
        {
            // Commits only when there are uncommitted edits and the saved document is the one
            // hosting this text. Saving another document leaves the pending edits in the editor.
            PDFRichText richText = RichText;
            if (richText != null && m_oRichTextEditor.Dirty)
            {
                // update rich text before save if we're the interraction

                if (richText.Host.Document == pDocument)
                {
                    CommitText();
                }
            }
        }

        /// <summary>
        /// Gets a value indicating that the editor will
        /// always return to the current annotation
        /// whereas if false will only return to the 
        /// default interaction
        /// </summary>
        public override bool AllowAnnotationSelection
        {
            get
            {
                return false;
            }
        }

        public override bool DrawAnnotationSelection
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Turns on or off the cursor
        /// </summary>
        public override void GotFocus()
        {
            // Re-enables only when the editor is currently off and was on before the focus loss.
            // An editor disabled for other reasons stays off.
            if (!m_oRichTextEditor.Enabled && m_bCachedEnabled)
            {
                m_oRichTextEditor.Enabled = true;
            }

            // Hands focus to the shared EditTextManager after the editor's state is settled.
            Redline.Core.EditTextManager.SetFocus();
        }

        public override void LostFocus()
        {
            try
            {
                // The flag is raised before base.LostFocus and the disable, so the
                // OnEnabledChanged handler skips caching. The finally clears it even if either
                // call throws.
                m_bLosingFocus = true;
                base.LostFocus();
                m_oRichTextEditor.Enabled = false;
            }
            finally
            {
                m_bLosingFocus = false;
            }
        }

        /// <summary>
        /// Gets the value indicating whether or not to intercept the SHIFT
        /// key.
        /// </summary>
        public override bool InterceptShift
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the value indicating whether or not this
        /// control is in a user determined locked state.
        /// </summary>
        public virtual bool Locked
        {
            // When true, the pen launcher is neither painted nor hit-tested in the mouse handlers.
            get { return false; }
        }

        /// <summary>
        /// Gets the boolean value telling whether or not the appropriate
        /// right-click menu item should be visible.
        /// </summary>
        public virtual bool ShowContextMenuProperties
        {
            get
            {
                // Subclasses override this and ShowProperties to offer a Properties entry; the
                // default shows the item and does nothing.
                return true;
            }
        }

        /// <summary>
        /// Gets invoked when the user selects the Properties menu item.
        /// </summary>
        public virtual void ShowProperties()
        {
        }

        /// <summary>
        /// Gets the boolean value telling whether or not to support a standard copy operation
        /// </summary>
        public virtual bool SupportCopy
        {
            get { return true; }
        }
        #endregion

        #region Vertical Scroll
        /// <summary>
        /// Gets the vertical scroll offset.
        /// </summary>
        public virtual int VScrollOffset
        {
            get
            {
                // Added to rich-text coordinates in ConvertScreenToRichText and subtracted in
                // ConvertRichTextToDocumentView and in both Paint transforms. The default of zero
                // means the content is never scrolled.
                return 0;
            }
        }
        #endregion

        #region Horizontal Scroll
        /// <summary>
        /// Gets the horizontal scroll offset.
        /// </summary>
        public virtual int HScrollOffset
        {
            get
            {
                return 0;
            }
        }
        #endregion

        #region Properties
        internal RichTextEditor RichTextEditor
        {
            get
            {
                return m_oRichTextEditor;
            }
        }

        /// <summary>
        /// Gets the cursor this interaction uses when it's active.
        /// </summary>
        public override Cursor Cursor
        {
            get
            {
                // m_bOverAnnotation is refreshed by each MouseMove and starts true after Init, so
                // the text cursor shows until the pointer is first seen outside.
                if (m_bOverAnnotation)
                {
                    return CursorManager.SelectText;
                }
                return OutsideAnnotationCursor;
            }
        }

        /// <summary>
        /// The cursor to use when over the document but not over the annotation.
        /// </summary>
        public virtual Cursor OutsideAnnotationCursor
        {
            get
            {
                // Subclasses may override this to show a different cursor outside the text area.
                return DefaultCursor;
            }
        }
        #endregion

        #region Return Interraction
        /// <summary>
        /// Interaction to return to on F2, on a page switch, or on a left click outside the text.
        /// Init resets it to the default mode, so SetReturnInterractionMode must be called after
        /// Init for its value to take effect.
        /// </summary>
        protected string m_sReturnInterractionMode;
        public void SetReturnInterractionMode(string pInterractionMode)
        {
            m_sReturnInterractionMode = pInterractionMode;
        }
        #endregion

        #region Init

        /// <summary>
        /// Initializes this interaction.
        /// </summary>
        public override void Init()
        {
            base.Init();
            // Clears input flags left over from the previous interaction before this one starts.
            InputManager.ClearInputFlags();

            PDFRichText richText = this.RichText;
            // The editor is bound before the scan below, and richText is dereferenced without a
            // null check. RichText must therefore be non-null whenever Init runs.
            m_oRichTextEditor.RichText = richText;

            // Compares whole ARGB integers, so only exact opaque white counts. Near-white colours
            // do not trigger the light-gray background.
            int w = BBColor.White.ToArgb();
            m_bContainsWhiteText = false;
            if (richText.Count > 0)
            {
                // Checks each character's parent colour and stops at the first white one.
                foreach (RTChar c in richText)
                {
                    if (c.Parent.Color.ToArgb() == w)
                    {
                        m_bContainsWhiteText = true;
                        break;
                    }
                }
            }
            else
            {
                // With no characters, the default colour decides, since the first typed text will
                // use it.
                m_bContainsWhiteText = richText.DefaultColor.ToArgb() == w;
            }

            // Registered here and unregistered in Reset. MouseUpLeft also unregisters it around
            // the pen-input dialog.
            Redline.Core.EditTextManager.RegisterEditor(m_oRichTextEditor);

            m_ePenInputLauncherState = PenInputLauncherStateEnu.Normal;
            m_sReturnInterractionMode = InputManager.DefaultInterractionMode;
            m_eCommitMode = CommitModeEnu.Mouse;
            // Assumes the pointer starts over the text so the text cursor is applied at once.
            // MouseMove corrects this on the next move.
            m_bOverAnnotation = true;
            InputManager.SetDocumentViewCursor(Cursor);
            // Clears any control point left from a previous interaction and repaints.
            ActiveDocumentCanvas.ActiveControlPoint = null;
            ActiveDocumentCanvas.Invalidate();
        } // END:FUNCTION Init

        public override void Reset()
        {
            // The commit must happen before the editor is detached below, while its RichText is
            // still bound.
            if (m_oRichTextEditor.Dirty)
                CommitText();

            Redline.Core.EditTextManager.UnregisterEditor(m_oRichTextEditor);

            m_oRichTextEditor.Enabled = false;
            m_oRichTextEditor.Reset();
            // Detaching the text last ensures nothing painted after Reset refers to this
            // annotation.
            m_oRichTextEditor.RichText = null;

            base.Reset();
        }
        #endregion

        #region Rich Text Editor
        /// <summary>
        /// When true, every left press is forwarded to the editor even outside the text area, so
        /// the click-outside exit in MouseDownLeft never runs.
        /// </summary>
        public bool ForceContainsOnMouseDown { get; set; }

        public override bool RefreshViewOnSwitch
        {
            get
            {
                return true;
            }
        }

        public override bool RefreshViewAfterSwitch
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Time of the last recorded double-click. Its default is DateTime.MinValue, so the first
        /// click never falls inside the double-click window.
        /// </summary>
        private DateTime m_oLastClickTime;
        /// <summary>
        /// Routes a left press in one of three ways: to the pen launcher, to the editor as a
        /// normalized click, or out of the mode followed by re-dispatch to the next interaction.
        /// </summary>
        public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            DocumentContext context = ActiveDocumentCanvas.DocumentContext;
            // Without a document context there is nothing to hit-test or convert.
            if (context == null) return;

            // A press on the launcher only shows the Pressed image. The dialog opens on the
            // matching MouseUpLeft.
            if (m_oPenInputLauncherRect.Contains(e.Location)
                && TabletUtil.USE_INTEGRATED_TIP
                && !Locked)
            {
                m_ePenInputLauncherState = PenInputLauncherStateEnu.Pressed;
                ActiveDocumentCanvas.Invalidate();
                return;
            }

            // The press and the text area are both compared in PDF space. The area grows by
            // SelectionBuffer on each side.
            BBPointF screenPoint = ActiveDocumentCanvas.ScreenToPDF(e.Location.ToBB());

            BBRectangleF screenArea = ActiveDocumentCanvas.ScreenToPDF(ScreenTextArea);
            screenArea.Inflate(SelectionBuffer, SelectionBuffer);

            using HitTestRegionCluster hitarea = new HitTestRegionCluster(screenArea.ToGDI());
            Annotation pOwnerAnnot = RichText.Host as Annotation;
            if (pOwnerAnnot != null) hitarea.Union(context.GetAnnotationSelectableRegion(pOwnerAnnot));

            // Any one of these makes the press count as inside: forced mode, inside the rectangle,
            // inside the combined hit region, or the event's annotation is this text's owner.
            if (ForceContainsOnMouseDown
                || screenArea.Contains(screenPoint)
                || hitarea.IsVisible(screenPoint.ToGDI())
                || (pAnnotation != null && pAnnotation == pOwnerAnnot))
            {
                // Determine clicks
                DateTime thisClick = DateTime.Now;
                Int32 totClicks = e.Clicks;
                PointF richTextPoint = ConvertScreenToRichText(e.X, e.Y);

                // A press within the system double-click time of the last recorded double-click
                // becomes a triple click. For example, with a 500 ms window, a press 200 ms after
                // a double-click is sent to the editor with Clicks = 3.
                if (thisClick.Subtract(m_oLastClickTime).TotalMilliseconds < SystemInformation.DoubleClickTime)
                {
                    totClicks = 3;
                }

                // Only double clicks refresh the timestamp. A promoted triple click does not, so
                // the window is measured from the double click.
                if (totClicks == 2)
                {
                    m_oLastClickTime = DateTime.Now;
                }

                // Create a normalized MouseEventArgs
                MouseEventArgs me = new MouseEventArgs(e.Button, totClicks, (int)richTextPoint.X, (int)richTextPoint.Y, e.Delta);
                m_oRichTextEditor.MouseDownLeft(me);
            }
            else if (LeaveMode(m_sReturnInterractionMode))
            {
                CallRootMouseDown(e, pAnnotation);
            }
        }

        /// <summary>
        /// Switches interaction while writing back the TempStickyInteractionMode value read before
        /// the switch, then refreshes the view of the active document. The base always returns
        /// true; overrides may return false to veto the dependent actions in MouseDownLeft and
        /// Ctrl+Z handling.
        /// </summary>
        protected virtual Boolean LeaveMode(string pNewInterractionMode)
        {
            Boolean stickyInteraction = InputManager.TempStickyInteractionMode;
            InputManager.SetCurrentInteraction(pNewInterractionMode);
            InputManager.TempStickyInteractionMode = stickyInteraction;
            Redline.Core.DoViewRefresh(ActiveDocumentCanvas.DocumentContext.Document);
            return true;
        }

        /// <summary>
        /// In the event that the fall-through doesn't catch the mouse down.
        /// </summary>
        /// <param name="e">The mouse event arguments.</param>
        /// <param name="pAnnotation">The current annotation.</param>
        protected virtual void CallRootMouseDown(MouseEventArgs e, Annotation pAnnotation)
        {
            var dc = ActiveDocumentCanvas;
            if (dc != null)
            {
                // Only call the doc view if the mouse down is outside of the editing area
                var context = dc.DocumentContext;
                var screenOffset = context.ScreenOffset;
                var width = context.GetScaledWidth();
                var height = context.GetScaledHeight();
                // Page bounds in canvas coordinates, from the context's screen offset and scaled
                // size. A press outside the page is also reported to the canvas as a page click.
                RectangleF rect = new RectangleF(screenOffset.X, screenOffset.Y, width, height);

                if (!rect.Contains(e.Location))
                {
                    dc.PageClick(e);
                }
            }
            InputManager.CurrentInteraction.MouseDownLeft(e, pAnnotation);
        }

        /// <summary>
        /// Margin, in PDF units, added on every side of the text area for the hit tests in
        /// MouseDownLeft and MouseMove. Zero by default.
        /// </summary>
        protected virtual float SelectionBuffer
        {
            get { return 0; }
        }

        /// <summary>
        /// Forwarded without any hit test. PreviewMouseDownRight decides whether this interaction
        /// gets the press at all.
        /// </summary>
        public override void MouseDownRight(MouseEventArgs e, Annotation pAnnotation)
        {
            // Convert Mouse
            PointF richTextPoint = ConvertScreenToRichText(e.X, e.Y);

            // Create a normalized MouseEventArgs
            MouseEventArgs me = new MouseEventArgs(e.Button, e.Clicks, (int)richTextPoint.X, (int)richTextPoint.Y, e.Delta);
            m_oRichTextEditor.MouseDownRight(me);
        } // END:FUNCTION MouseDownRight

        public override bool PreviewMouseDownRight(MouseEventArgs e)
        {
            // Claims right presses inside the screen text area so the editor's context menu is
            // used. Outside, the base class decides.
            if (ScreenTextArea.Contains(e.Location.ToBB()))
            {
                return true;
            }
            return base.PreviewMouseDownRight(e);
        } // END:FUNCTION PreviewMouseDownRight

        public override void MouseUpRight(MouseEventArgs e, Annotation pAnnotation)
        {
            // don't do anything here because the DocumentCanvas will manage
            // the context menu event and call the RichTextEditor, in reverse
            // order, if this inteaction doesn't handle the cancel
        }

        /// <summary>
        /// release the mouse button and finalize the rich text placement.
        /// </summary>
        public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            // Mouse Up outside of text edit area.
            if (!m_oRichTextEditor.Enabled)
                return;

            // Handle Pen Input Launcher
            if (m_oPenInputLauncherRect.Contains(e.Location)
                && TabletUtil.USE_INTEGRATED_TIP
                && !Locked)
            {
                // Unregister rich text editor so that we don't process
                // anything typed into the rich text editor
                Redline.Core.EditTextManager.UnregisterEditor(m_oRichTextEditor);

                // Display Pen Input dialog
                var rt = m_oRichTextEditor.RichText;
                Int32 cursorPos = m_oRichTextEditor.CursorPos;
                Int32 selectionPos = m_oRichTextEditor.SelectionPos;
                using DialogPenInput tabletInput = new DialogPenInput(rt, TransformText, SupporRichTextTransform, cursorPos, selectionPos);
                if (tabletInput.ShowDialog(Redline.Core.ParentWindow) == DialogResult.OK)
                {
                    // After OK the cursor moves to the end of the text (rt.Count), and the editor
                    // is marked dirty so Reset or a save commits the dialog's changes.
                    m_oRichTextEditor.UpdateCursor(rt.Count, -1, true);
                    m_oRichTextEditor.SetDirty();
                }

                // Re-register rich text editor
                Redline.Core.EditTextManager.RegisterEditor(m_oRichTextEditor);
                return;
            }

            // Convert Mouse
            PointF richTextPoint = ConvertScreenToRichText(e.X, e.Y);

            // Create a normalized MouseEventArgs
            MouseEventArgs me = new MouseEventArgs(e.Button, e.Clicks, (int)richTextPoint.X, (int)richTextPoint.Y, e.Delta);
            m_oRichTextEditor.MouseUpLeft(me);

            // Any release elsewhere drops a Pressed or Hover look and repaints only when the state
            // actually changes.
            if (m_ePenInputLauncherState != PenInputLauncherStateEnu.Normal)
            {
                m_ePenInputLauncherState = PenInputLauncherStateEnu.Normal;
                ActiveDocumentCanvas.Invalidate();
            }
        }

        /// <summary>
        /// Mouse is moved while the left mouse button is depressed.  This will be
        /// thrown BEFORE the MouseDownLeft.
        /// </summary>
        /// <param name="e">The mouse event args.</param>
        /// <param name="pAnnotation">The control where the event happened, can be null</param>
        public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            // Convert Mouse
            PointF richTextPoint = ConvertScreenToRichText(e.X, e.Y);

            // Create a normalized MouseEventArgs
            MouseEventArgs me = new MouseEventArgs(e.Button, e.Clicks, (int)richTextPoint.X, (int)richTextPoint.Y, e.Delta);
            m_oRichTextEditor.MouseMoveLeft(me);
        } // END:FUNCTION MouseMoveLeft

        /// <summary>
        /// True when the pointer is inside the inflated text area. Read by the Cursor property.
        /// </summary>
        Boolean m_bOverAnnotation;
        public override void MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
        {
            // Pen Input Launcher
            if (m_oPenInputLauncherRect.Contains(e.Location)
                && TabletUtil.USE_INTEGRATED_TIP
                && !Locked)
            {
                if (m_ePenInputLauncherState != PenInputLauncherStateEnu.Hover)
                {
                    m_ePenInputLauncherState = PenInputLauncherStateEnu.Hover;
                    pDocumentCanvas.Invalidate();
                }
                InputManager.SetDocumentViewCursor(Cursors.Arrow);
                return;
            }

            // Handle Cursor
            BBPointF docPoint = pDocumentCanvas.ScreenToPDF(e.Location.ToBB());
            BBRectangleF screenArea = pDocumentCanvas.ScreenToPDF(ScreenTextArea);
            screenArea.Inflate(SelectionBuffer, SelectionBuffer);
            m_bOverAnnotation = screenArea.Contains(docPoint);
            InputManager.SetDocumentViewCursor(Cursor);

            // Get rid of Pen Input Launcher
            if (m_ePenInputLauncherState != PenInputLauncherStateEnu.Normal)
            {
                m_ePenInputLauncherState = PenInputLauncherStateEnu.Normal;
                pDocumentCanvas.Invalidate();
            }
        }
        /// <summary>
        /// Left empty so this interaction suppresses the base handling of moves with the spacebar
        /// held.
        /// </summary>
        public override void MouseMoveSpacebar(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
        {
        }

        /// <summary>
        /// Lets subclasses reach AInteraction.MouseMove directly, skipping this class's cursor and
        /// launcher handling.
        /// </summary>
        protected void BypassMouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
        {
            base.MouseMove(pDocumentCanvas, e, pAnnotation);
        }

        /// <summary>
        /// Gets the screen rectangle.
        /// </summary>
        public BBRectangleF ScreenTextArea
        {
            get
            {
                BBRectangleF textArea = TextArea;

                // translate text area to screen coords
                DocumentCanvas canvas = ActiveDocumentCanvas;
                BBRectangleF screenRect = canvas.PDFToScreen(textArea);

                DocumentContext pageContext = canvas.DocumentContext;
                // Without a context, the unrotated screen rectangle is returned.
                if (pageContext == null) return screenRect;

                // Handle scale
                // textArea is always scaled properly
                BBPointF screenCenter = GraphicUtil.FindCenter(screenRect);

                // Rotate height if it's on its side
                Single newWidth = screenRect.Width;
                Single newHeight = screenRect.Height;

                // Only results of exactly 90 or 270 after the modulo swap the sides. Example: a 40
                // by 100 screen rect centred at (200,100) on a 90-degree page becomes 100 by 40 at
                // (150,80).
                Int32 pageRotate = pageContext.Rotation % 360;
                if (pageRotate == 90 || pageRotate == 270)
                {
                    Single temp = newWidth;
                    newWidth = newHeight;
                    newHeight = temp;
                }

                screenRect = new BBRectangleF(screenCenter.X - newWidth / 2,
                                              screenCenter.Y - newHeight / 2, newWidth, newHeight);

                return screenRect;
            }
        }

        /// <summary>
        /// Converts screen coordinates to Rich Text coordinates.
        /// </summary>
        /// <param name="pX">X coordinate</param>
        /// <param name="pY">Y coordinate</param>
        /// <returns>Point in Rich Text coordinates.</returns>
        protected PointF ConvertScreenToRichText(float pX, float pY)
        {
            var context = ActiveDocumentCanvas.DocumentContext;

            if (context == null)
                return new PointF(pX, pY);

            // Handle scaling
            Single pdfScaleX = Redline.BaseScaleX;
            Single pdfScaleY = Redline.BaseScaleY;
            if (SupportsScale)
            {
                pdfScaleX *= context.Scale;
                pdfScaleY *= context.Scale;
            }

            // Handle rotation
            Int32 pageRotate = context.Rotation % 360;

            // Get text area center
            BBRectangleF textArea = ActiveDocumentCanvas.PDFToScreen(TextArea);
            BBPointF center = GraphicUtil.FindCenter(textArea);
            Single centerOffsetX = -textArea.X;
            Single centerOffsetY = -textArea.Y;
            // The rectangle from PDFToScreen is unrotated here. Shifting by half the height-width
            // difference moves the origin to ScreenTextArea's swapped rectangle. For a 40 by 100
            // area, diff is 30, so X gains 30 and Y loses 30.
            if (pageRotate == 90 || pageRotate == 270)
            {
                Single diff = (textArea.Height - textArea.Width) / 2;
                centerOffsetX += diff;
                centerOffsetY += -diff;
            }

            // Adding the scroll offsets gives positions in content that may be scrolled above or
            // left of the visible area.
            centerOffsetY += VScrollOffset;
            centerOffsetX += HScrollOffset;

            // Do it
            pX += centerOffsetX;
            pX /= pdfScaleX;
            pY += centerOffsetY;
            pY /= pdfScaleY;

            return new PointF(pX, pY);
        }

        /// <summary>
        /// Maps a rich-text point to desktop screen coordinates: to canvas coordinates first,
        /// rounded to whole pixels, then through the canvas's PointToScreen.
        /// </summary>
        public System.Drawing.Point GetScreenPoint(System.Drawing.Point pPoint)
        {
            var bbPoint = ConvertRichTextToDocumentView(pPoint.X, pPoint.Y);
            return this.ActiveDocumentCanvas.PointToScreen(BBPoint.Round(bbPoint).ToGDI());
        }

        /// <summary>
        /// Converts Rich Text coordinates to Document View Coordinates.  This is a slight variation of ConvertScreenToRichText
        /// that uses the DocumentView as a reference instead of the DocumentCanvas.  Use this method for external (renderer)
        /// operations.
        /// </summary>
        /// <param name="pX"></param>
        /// <param name="pY"></param>
        /// <returns></returns>
        protected BBPointF ConvertRichTextToDocumentView(float pX, float pY)
        {
            var context = ActiveDocumentCanvas.DocumentContext;

            if (context == null)
                return new BBPointF(pX, pY);

            // Handle scaling
            Single pdfScaleX = Redline.BaseScaleX;
            Single pdfScaleY = Redline.BaseScaleY;

            if (SupportsScale)
            {
                pdfScaleX *= context.Scale;
                pdfScaleY *= context.Scale;
            }

            // Handle rotation
            Int32 pageRotate = context.Rotation % 360;

            // Get text area center
            BBRectangleF textArea = ActiveDocumentCanvas.PDFToScreen(TextArea);
            GraphicUtil.FindCenter(textArea);
            Single centerOffsetX = textArea.X;
            Single centerOffsetY = textArea.Y;

            // Mirror of the 90/270 adjustment in ConvertScreenToRichText, with opposite signs.
            if (pageRotate == 90 || pageRotate == 270)
            {
                Single diff = (textArea.Height - textArea.Width) / 2;
                centerOffsetX += -diff;
                centerOffsetY += diff;
            }

            centerOffsetY -= VScrollOffset;
            centerOffsetX -= HScrollOffset;

            // Do it
            pX *= pdfScaleX;
            pX += centerOffsetX;
            pY *= pdfScaleY;
            pY += centerOffsetY;

            return new BBPointF(pX, pY);
        }

        /// <summary>
        /// Makes Escape reach KeyDown, where it leaves the mode.
        /// </summary>
        public override bool InterceptEscape
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Override to be notified of a tab key press
        /// </summary>
        /// <param name="pShift">tab with shift</param>
        /// <param name="pCTRL">tab with ctrl</param>
        protected virtual void OnTabKey(Boolean pShift, Boolean pCTRL)
        {
        }

        /// <summary>
        /// Key Down is the top level keyPress handler.
        /// </summary>
        /// <param name="e">The key event args.</param>
        /// <returns>Boolean value telling whether to record this key.</returns>
        public override bool KeyDown(KeyEventArgs e)
        {
            Boolean control = (e.Modifiers & Keys.Control) == Keys.Control;
            Boolean alt = (e.Modifiers & Keys.Alt) == Keys.Alt;
            Boolean shift = (e.Modifiers & Keys.Shift) == Keys.Shift;

            if (!control && !alt && !shift)
            {
                switch (e.KeyCode)
                {
                    // Escape always goes to the default interaction, while F2 goes back to the
                    // stored return interaction.
                    case Keys.Escape:
                        {
                            LeaveMode(InputManager.DefaultInterractionMode);
                            return true;
                        }
                    case Keys.F2:
                        {
                            LeaveMode(m_sReturnInterractionMode); //Back to whatever it was before

                            return true;
                        }

                    case Keys.Return:
                        {
                            // Multiline text receives the newline. Single-line text records that
                            // Enter ended the edit and leaves the mode.
                            if (RichText.Multiline)
                            {
                                m_oRichTextEditor.KeyDown(e);
                            }
                            else
                            {
                                m_eCommitMode = CommitModeEnu.Enter;
                                LeaveMode(InputManager.DefaultInterractionMode);
                                return true;
                            }
                            break;
                        }

                    case Keys.Tab:
                        {
                            OnTabKey(false, false);
                            break;
                        }

                    default:
                        {
                            m_oRichTextEditor.KeyDown(e);
                            break;
                        }
                }
            }
            else if (!control && !alt)
            {
                if (e.KeyCode == Keys.Tab)
                {
                    OnTabKey(true, false);
                }
                else
                {
                    m_oRichTextEditor.KeyDown(e);
                }
            }
            else if (control && !alt && !shift && e.KeyCode == Keys.Z)
            {
                // Undo - Tellatro-115696 - Redline "Undo" not triggered if free text is open for editing
                if (Redline.Core.ActiveDocumentContext != null &&
                Redline.Core.ActiveDocumentContext.ActiveAnnotation != null &&
                Redline.Core.ActiveDocumentContext.ActiveAnnotation is AnnotationFreeText)
                {
                    if (!this.LeaveMode(this.InputManager.DefaultInterractionMode))  // Leave editing
                    {
                        return true;
                    }
                    return false; // Let it go so it can actually do undo.
                }

                m_oRichTextEditor.KeyDown(e);
            }
            else if (!alt && !shift)
            {
                switch (e.KeyCode)
                {
                    case Keys.Tab:
                        {
                            OnTabKey(false, true);
                            break;
                        }

                    case Keys.S:  // SAVE
                        {
                            InputManager.SetDefaultInteraction(false);
                            return false;
                        }

                    default:
                        {
                            m_oRichTextEditor.KeyDown(e);
                            break;
                        }
                }
            }
            else if (!alt)
            {
                if (e.KeyCode == Keys.S)
                {
                    InputManager.SetDefaultInteraction(false);
                    return false;
                }

                m_oRichTextEditor.KeyDown(e);
            }
            else
            {
                m_oRichTextEditor.KeyDown(e);
            }

            return true;
        } // END:FUNCTION KeyDown

        public override void KeyPress(KeyPressEventArgs e)
        {
            // For single-line text, KeyDown already acted on Return, so its character is dropped
            // here instead of being inserted.
            if (e.KeyChar == Convert.ToChar(Keys.Return) && !RichText.Multiline) return;

            m_oRichTextEditor.KeyPress(e);
        }
        #endregion

        #region RectangleF
        /// <summary>
        /// Gets the rectangle of the Text Area.  This is not the Screen Area.
        /// </summary>
        public virtual BBRectangleF RectangleF
        {
            get
            {
                int pageRotate = RichText.Host.Page.Rotate;
                BBRectangleF textArea = TextArea;
                switch (pageRotate)
                {
                    case 90:
                    case 270:
                        {
                            return new BBRectangleF(0, 0, textArea.Height, textArea.Width);
                        }
                    default:
                        {
                            return new BBRectangleF(0, 0, textArea.Width, textArea.Height);
                        }
                }
            }
        }
        #endregion

        #region ScreenBounds
        /// <summary>
        /// Gets ScreenBounds.
        /// </summary>
        public virtual Rectangle ScreenBounds
        {
            get
            {
                DocumentCanvas canvas = ActiveDocumentCanvas;
                RectangleF pdfRect = canvas.PDFToScreen(TextArea).ToGDI();
                return canvas.RectangleToScreen(Rectangle.Round(pdfRect));
            }
        }
        /// <summary>
        /// Gets Focused.
        /// </summary>
        public bool Focused
        {
            get
            {
                DocumentCanvas canvas = ActiveDocumentCanvas;
                Form frm = canvas.FindForm();
                if (frm != null && frm.Handle != User32.GetForegroundWindow())
                    return false;
                return canvas.Focused;
            }
        }
        #endregion

        #region Pen Input Launcher
        /// <summary>
        /// When true the launcher sits above the text area; otherwise it sits below.
        /// </summary>
        protected virtual bool FlipPenInputLauncherPosition
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Picks the bitmap for the current launcher state and places the icon flush with the right
        /// edge of ScreenTextArea, 8 pixels below it (or above it when flipped). It then pulls X
        /// left so the icon ends at least 8 pixels inside the canvas. Example: canvas width 800,
        /// icon 24 wide, computed X 790, clamped X 768. The caller owns the returned bitmap and
        /// disposes it. The left edge is not clamped.
        /// </summary>
        private void BuildPenInputLauncherRectangle(out Bitmap pPenLauncherImage)
        {
            BBRectangleF rect = ScreenTextArea;
            pPenLauncherImage = null;
            switch (m_ePenInputLauncherState)
            {
                case PenInputLauncherStateEnu.Normal:
                    pPenLauncherImage = Properties.Resources.Tellatro_tablet_normal;
                    break;
                case PenInputLauncherStateEnu.Hover:
                    pPenLauncherImage = Properties.Resources.Tellatro_tablet_hover;
                    break;
                case PenInputLauncherStateEnu.Pressed:
                    pPenLauncherImage = Properties.Resources.Tellatro_tablet_down;
                    break;
            }

            Int32 penImageWidth = pPenLauncherImage.Width;
            Int32 penImageHeight = pPenLauncherImage.Height;
            if (FlipPenInputLauncherPosition)
            {
                m_oPenInputLauncherRect = new Rectangle((Int32)(rect.X + rect.Width - penImageWidth), (Int32)(rect.Y - penImageHeight - 8), penImageWidth, penImageHeight);
            }
            else
            {
                m_oPenInputLauncherRect = new Rectangle((Int32)(rect.X + rect.Width - penImageWidth), (Int32)(rect.Y + rect.Height + 8), penImageWidth, penImageHeight);
            }

            // Shove it in so it's visible
            DocumentCanvas canvas = ActiveDocumentCanvas;
            if (m_oPenInputLauncherRect.X > canvas.Width - m_oPenInputLauncherRect.Width - 8)
            {
                m_oPenInputLauncherRect.X = canvas.Width - m_oPenInputLauncherRect.Width - 8;
            }
        }
        #endregion

        #region InvalidateRichText
        /// <summary>
        /// Records how editing ended. The constructor and Init reset it to Mouse, and KeyDown sets
        /// Enter before leaving single-line text on Return.
        /// </summary>
        protected CommitModeEnu m_eCommitMode;

        public enum CommitModeEnu
        {
            Mouse,
            Enter,
            Tab
        }

        internal delegate void InvalidateHandler(System.Drawing.Region pRegion);
        /// <summary>
        /// Invalidates everything the editor may have changed: the text area, its previous extent
        /// and the launcher icon. Calls from other threads are re-posted to the canvas thread with
        /// BeginInvoke. The call is ignored before the canvas handle exists or while the editor is
        /// disabled.
        /// </summary>
        public void InvalidateRichText(Boolean pForCursor)
        {
            DocumentCanvas canvas = ActiveDocumentCanvas;
            if (!canvas.IsHandleCreated)
            {
                return;
            }
            if (canvas.InvokeRequired)
            {
                canvas.BeginInvoke((HandlerBool)InvalidateRichText, pForCursor);
                return;
            }

            if (!m_oRichTextEditor.Enabled)
                return;

            // Cursor-blink invalidations are skipped while the canvas resizes. Content
            // invalidations still go through.
            if (pForCursor)
            {
                if (canvas.IsResizing)
                    return;
            }

            // Invalidate canvas
            BBRectangleF originalTextArea = TextArea;
            // The editor's layout rectangle is refreshed on every invalidation, so size and
            // rotation changes reach it before repainting.
            BBRectangleF textArea = RectangleF;
            m_oRichTextEditor.UpdateRectangle(textArea);

            BBRectangleF screenTextArea = ScreenTextArea;
            // The area grows by 10 pixels on each side and is unioned with the last one, so the
            // old area is cleared when the text area moves or shrinks.
            screenTextArea.Inflate(10, 10);
            System.Drawing.Region re = new System.Drawing.Region(screenTextArea.ToGDI());
            if (!m_rCachedScreenInvalidRect.IsEmpty)
                re.Union(m_rCachedScreenInvalidRect.ToGDI());
            m_rCachedScreenInvalidRect = screenTextArea;

            // Handle Pen Input Launcher
            if (TabletUtil.USE_INTEGRATED_TIP)
            {
                // Both the old and the freshly rebuilt launcher rectangles, inflated by 5 pixels,
                // are added, so the icon is erased at its old place and drawn at its new one. The
                // bitmap produced by the rebuild is disposed right away, since only the rectangle
                // is needed.
                if (!m_oPenInputLauncherRect.IsEmpty)
                {
                    RectangleF r = m_oPenInputLauncherRect;
                    r.Inflate(5, 5);
                    re.Union(r);
                }

                Bitmap tmp;
                BuildPenInputLauncherRectangle(out tmp);
                tmp.Dispose();

                RectangleF rect = m_oPenInputLauncherRect;
                rect.Inflate(5, 5);
                re.Union(rect);
            }

            // Subclasses see the region before it is invalidated and may extend it. It is disposed
            // at the end of this method, so they must not keep it.
            ProcessInvalidateRichText(re, pForCursor);

            // When the subclass reports an empty text area, nothing is invalidated on the canvas.
            if (originalTextArea != BBRectangleF.Empty)
            {
                canvas.Invalidate(re);
            }
            re.Dispose();
        }

        /// <summary>
        /// Hook for subclasses to add to or act on the invalid region before the canvas repaints.
        /// The default does nothing.
        /// </summary>
        protected virtual void ProcessInvalidateRichText(System.Drawing.Region pInvalidRegion, Boolean pForCursor)
        {
        }
        #endregion

        #region FocusJump
        /// <summary>
        /// Called back by the editor to move keyboard focus to the canvas.
        /// </summary>
        public void FocusJump()
        {
            ActiveDocumentCanvas.Focus();
        }
        #endregion

        #region TransformText
        /// <summary>
        /// Override to modify the keyboard input.  This is called BEFORE each Key Press.
        /// </summary>
        /// <param name="pShift">Shift key is down</param>
        /// <param name="pCtrl">Control key is down</param>
        /// <param name="pText">text that was typed and is about to be inserted</param>
        /// <param name="pRichText">RichText that was typed and is about to be inserted.  Updateing this text will inherit the current font properties (color, size, etc.)</param>
        /// <param name="pSelStart">The current selection start</param>
        /// <param name="pSelEnd">The current selection end</param>
        /// <returns>true to allow, false to disallow</returns>
        public virtual Boolean TransformText(bool pShift, bool pCtrl, ref string pText, ref IRichTextCopyItem pRichText, ref int pSelStart,
            ref int pSelEnd)
        {
            return true;
        }

        /// <summary>
        /// Handed to the pen-input dialog along with TransformText to say whether rich text may be
        /// transformed. False by default.
        /// </summary>
        public virtual Boolean SupporRichTextTransform
        {
            get { return false; }
        }

        public virtual void PostTransformText()
        {
        }
        #endregion

        #region SpellCheck
        /// <summary>
        /// Get spell check color based on background color
        /// </summary>
        public BBColor SpellCheckColor
        {
            get
            {
                if (InteriorColor.ToArgb() == APreferences.Keg.SpellingSpellCheckColor)
                {
                    return BBColor.Black;
                }
                return BBColor.FromArgb(APreferences.Keg.SpellingSpellCheckColor);
            }
        }
        #endregion

        #region IRichTextEditorContainer Members

        /// <summary>
        /// Members each subclass provides. TextArea is in PDF coordinates, since it is passed to
        /// PDFToScreen. OnDocSave and Reset call CommitText when the editor is dirty.
        /// </summary>
        protected abstract Annotation Annotation { get; }
        public abstract BBRectangleF TextArea { get; }
        public abstract PDFRichText RichText { get; }
        public abstract BBColor InteriorColor { get; }
        public abstract Boolean CommitText();
        public abstract ARTRenderer.DisplayModeEnu DisplayMode { get; }
        public abstract ARTRenderer.WordWrapModeEnu WordWrapMode { get; }

        /// <summary>
        /// Gets a handle to the canvas that allows for spell checker suggestions
        /// </summary>
        public IntPtr Handle
        {
            get { return ActiveDocumentCanvas.Handle; }
        }

        /// <summary>
        /// The explicit interface members all forward to RichTextEditorContainerStatics, so every
        /// editing interaction shares that behaviour.
        /// </summary>
        void IRichTextEditorContainer.RefreshDisplay()
        {
            RichTextEditorContainerStatics.RefreshDisplay();
        }

        void IRichTextEditorContainer.TerminateTSFCompositions()
        {
            RichTextEditorContainerStatics.TerminateTSFCompositions();
        }

        void IRichTextEditorContainer.OnTextChanged(PDFRichText.TextChangeArgs pArgs)
        {
            RichTextEditorContainerStatics.OnTextChanged(pArgs);
        }

        void IRichTextEditorContainer.OnCursorUpdated(bool pFromTSF)
        {
            RichTextEditorContainerStatics.OnCursorUpdated(pFromTSF);
        }

        LanguageID IRichTextEditorContainer.CurrentLanguage
        {
            get { return RichTextEditorContainerStatics.CurrentLanguage; }
        }

        Font IRichTextEditorContainer.BoldFont
        {
            get { return RichTextEditorContainerStatics.BoldFont; }
        }

        string[] IRichTextEditorContainer.GetSuggestions(string word)
        {
            return RichTextEditorContainerStatics.GetSuggestions(word);
        }

        void IRichTextEditorContainer.AddCustomWordToSpellingDictionary(string word)
        {
            RichTextEditorContainerStatics.AddCustomWordToSpellingDictionary(word);
        }

        List<ToolStripMenuItem> IRichTextEditorContainer.CreateReconverterMenuItems(int count, ContextMenuStrip contextMenuStrip)
        {
            return RichTextEditorContainerStatics.CreateReconverterMenuItems(count, contextMenuStrip);
        }

        List<BBTextStore.DisplayAttributeItem> IRichTextEditorContainer.GetTSFDisplayAttributes()
        {
            return RichTextEditorContainerStatics.GetTSFDisplayAttributes();
        }

        void IRichTextEditorContainer.CheckSpelling(List<SpellChecker.RichTextSpellingWord> spellingWords, PDFRichText richText, int skipPosition)
        {
            RichTextEditorContainerStatics.CheckSpelling(spellingWords, richText, skipPosition);
        }
        #endregion

        /// <summary>
        /// When true, the text itself is clipped to the text area inset by the full outline width,
        /// so glyphs cannot overlap the border.
        /// </summary>
        protected virtual Boolean ClipInsideBorder
        {
            get { return false; }
        }
        /// <summary>
        /// When true, Paint draws an outline BorderWidth wide, scaled by the horizontal scale
        /// factor.
        /// </summary>
        protected virtual Boolean DrawBorder
        {
            get { return false; }
        }
        protected virtual BBColor BorderColor
        {
            get { return BBColor.Black; }
        }
        protected virtual Single BorderWidth
        {
            get { return 1f; }
        }
        /// <summary>
        /// When false, the context zoom is ignored in every conversion and paint, and only the base
        /// scale applies.
        /// </summary>
        protected virtual Boolean SupportsScale { get { return true; } }

        /// <summary>
        /// Main paint pass. The following run between PushGS and PopGS: clip, fill the background,
        /// draw the border and comb dividers, then transform and paint the editor's text. The
        /// cursor and launcher are drawn after PopGS, outside the clip.
        /// </summary>
        public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            DocumentContext context = pDocumentCanvas.DocumentContext;
            if (context == null)
                return;
            #region New - with outline and clipping
            Single pdfScaleX = Redline.BaseScaleX;
            Single pdfScaleY = Redline.BaseScaleY;
            if (SupportsScale)
            {
                pdfScaleX *= context.Scale;
                pdfScaleY *= context.Scale;
            }

            Single outlineWidth = 0;
            if (DrawBorder)
            {
                outlineWidth = BorderWidth * pdfScaleX;
            }
            BBRectangleF textRect = ScreenTextArea;
            BBRectangleF clipRect = textRect;
            // The clip grows by half the outline width, since a stroke centred on the text edge
            // reaches that far outside it.
            clipRect.Inflate(outlineWidth / 2f, outlineWidth / 2f);

            pGraphics.PushGS(GSCloneEnum.GSGraphicsState);
            pGraphics.IntersectClip(clipRect);

            BBColor interior = InteriorColor;
            // Uses the flag from Init. A white or transparent interior becomes light gray only
            // when the text contains white.
            if (m_bContainsWhiteText)
            {
                int w = interior.ToArgb();
                bool isWhite = w == BBColor.White.ToArgb();
                bool isTransparent = w == BBColor.Transparent.ToArgb();
                if (isWhite || isTransparent) interior = BBColor.LightGray;
            }
            IPDFBrush brush = pGraphics.CreateBrush(interior);
            pGraphics.FillRectangle(brush, textRect);
            brush.Dispose();

            if (outlineWidth > 0)
            {
                IPDFPen pen = pGraphics.CreatePen(BorderColor, outlineWidth);
                // Inset by half the outline width so the stroke's outer edge lies on textRect. For
                // example, a 2-unit outline is drawn on a rectangle inset by 1.
                BBRectangleF borderRect = new BBRectangleF(textRect.X + outlineWidth / 2, textRect.Y + outlineWidth / 2,
                    textRect.Width - outlineWidth, textRect.Height - outlineWidth);
                ProcessDrawBorder(pGraphics, borderRect, pen, outlineWidth);

                // Comb controls draw lines through the textbox for each character
                if (RichText.Comb)
                {
                    int maxLength = RichText.MaxLength;
                    float interval = textRect.Width / maxLength;
                    for (int i = 1; i < maxLength; i++)
                    {
                        pGraphics.DrawLine(pen, new BBPointF(textRect.X + i * interval, borderRect.Y),
                            new BBPointF(textRect.X + i * interval, borderRect.Y + borderRect.Height));
                    }
                }

                pen.Dispose();
            }
            if (ClipInsideBorder)
            {
                clipRect = textRect;
                clipRect.Inflate(-outlineWidth, -outlineWidth);
                pGraphics.IntersectClip(clipRect);
            }
            // The transform scales rich-text coordinates, moves them onto ScreenTextArea's origin
            // and shifts them by the scroll offsets. It is kept after PopGS so the cursor points
            // can reuse it.
            var matrix = BBMatrix.Identity;
            matrix.Translate(-HScrollOffset, -VScrollOffset);
            matrix.MultiplyPrepend(new BBMatrix(pdfScaleX, 0, 0, pdfScaleY, textRect.X, textRect.Y));
            pGraphics.MultiplyTransform(matrix);
            m_oRichTextEditor.Paint(pGraphics, ARTRenderer.RenderModeEnu.Paint);
            pGraphics.PopGS();

            // Draw cursor
            if (m_oRichTextEditor.CursorToggle && !m_oRichTextEditor.IsInterimSelection)
            {
                // The editor's cursor endpoints go through the same matrix. A white pen is used on
                // dark interiors (after the light-gray substitution) so the cursor stays visible.
                BBPointF[] points = m_oRichTextEditor.GetCursor();
                matrix.TransformPoints(points);
                var pcursor = pGraphics.CreatePen(PDFColors.Black);
                if (BBColor.IsDark(interior))
                {
                    pcursor.Dispose();
                    pcursor = pGraphics.CreatePen(PDFColors.White);
                }
                pGraphics.DrawLine(pcursor, points[0], points[1]);
                pcursor.Dispose();
            }

            // Pen Input Launcher
            if (TabletUtil.USE_INTEGRATED_TIP
                && !Locked)
            {
                Bitmap penImage;
                BuildPenInputLauncherRectangle(out penImage);

                // Draw pen image
                if (!m_oPenInputLauncherRect.IsEmpty)
                {
                    pGraphics.DrawBitmap(penImage, m_oPenInputLauncherRect.ToBB(), null);
                }
                penImage.Dispose();
            }
            #endregion
        }

        /// <summary>
        /// Post-paint overlay pass on the window Graphics. With the Skia GPU engine, the matrix
        /// goes to the editor together with the canvas. Otherwise it is applied to g and cleared
        /// with ResetTransform afterwards, which removes any transform g had before as well.
        /// </summary>
        public override void Paint(DocumentCanvas pDocumentCanvas, Graphics g)
        {
            DocumentContext context = pDocumentCanvas.DocumentContext;
            if (context == null)
                return;
            // Handle scaling
            Single pdfScaleX = Redline.BaseScaleX;
            Single pdfScaleY = Redline.BaseScaleY;
            if (SupportsScale)
            {
                pdfScaleX *= context.Scale;
                pdfScaleY *= context.Scale;
            }

            BBRectangleF screenTextArea = ScreenTextArea;

            Matrix m = new Matrix();
            m.Translate(-HScrollOffset, -VScrollOffset);
            Matrix scale = new Matrix(pdfScaleX, 0, 0, pdfScaleY, screenTextArea.X, screenTextArea.Y);
            // Matrix.Multiply prepends by default, so a point is first scaled and moved to the
            // text-area origin and then shifted by the negative scroll offsets, as in
            // ConvertRichTextToDocumentView.
            m.Multiply(scale);
            scale.Dispose();

            if (APreferences.Keg.RenderEngine == APreferences.RenderingEngine2D.SkiaGPU)
            {
                m_oRichTextEditor.PostPaint(pDocumentCanvas, m.ToBB());
            }
            else
            {
                g.MultiplyTransform(m);
                m_oRichTextEditor.PostPaint(g);
                g.ResetTransform();
            }
            m.Dispose();
        }

        /// <summary>
        /// Draws the outline inside Paint's clip. Subclasses may draw other shapes. Paint disposes
        /// the pen afterwards, so an override must not keep it.
        /// </summary>
        protected virtual void ProcessDrawBorder(APDFGraphics pGraphics, BBRectangleF pBorderRect, IPDFPen pPen, float pBorderWidth)
        {
            pGraphics.DrawRectangle(pPen, pBorderRect);
        }
    }
}
