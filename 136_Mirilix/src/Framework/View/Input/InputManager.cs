/*
 * Routes WinForms mouse, wheel, hover and keyboard input from document canvases to one current
 * interaction (tool) and keeps the shared input state that those handlers read and change. The
 * current interaction is the top of a stack of pushed interactions or, when the stack is empty,
 * the default interaction looked up by key. Interactions are built on first use from registered
 * loader delegates and then cached, so each key keeps one instance. Mouse handlers first hit-test
 * 3D-control close buttons, markup buttons and annotation triggers, update the selection in the
 * document context, then forward to the interaction. Modifier and space flags, timer-driven key
 * nudging or panning, edge autopan, tooltips and core document, view and preference events all
 * pass through here to the current interaction.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Util;
using Mirilix.Windows.PDF.Dependencies;

namespace Mirilix.Framework.View.Input;

public class InputManager : Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.IInteractionManager
{
    /// <summary>
    /// Snapshot of an interaction's cursor, taken when another interaction is pushed over it;
    /// PopInteraction restores it to all document views once that interaction is current again,
    /// then drops the snapshot.
    /// </summary>
    private class InteractionState
    {
        public Cursor Cursor { get; private set; }

        public InteractionState(AInteraction pInteraction)
        {
            // The cursor is read once here, so a cursor the covered interaction sets later is not
            // what Restore brings back.
            Cursor = pInteraction.Cursor;
        }

        internal void Restore()
        {
            // Goes through the core's InputManager, which sets the cursor on every document view's
            // canvas, not only the active one.
            Redline.Core.InputManager.SetDocumentViewCursor(Cursor);
        }
    }

    /// <summary>
    /// Direction handed to SetKeyPanDirection; the four directions start or keep the key-pan timer,
    /// and None stops it and ends any open batch of markup moves.
    /// </summary>
    public enum KeyPanDirectionEnu
    {
        Up,
        Down,
        Left,
        Right,
        None
    }

    internal delegate void MoveRelativeHandler(float pX, float pY);

    /// <summary>
    /// Raised by SetCurrentInteraction with the old key, the requested key and the push flag,
    /// before the old interaction is told; it is raised even when the key resolves to the
    /// interaction already current.
    /// </summary>
    public event HandlerStringStringBool OnBeforeInteractionModeSwitch;
    /// <summary>
    /// Raised with the requested key after the container has processed the switch and before the
    /// display refresh.
    /// </summary>
    public event HandlerString OnAfterInteractionModeSwitch;
    /// <summary>
    /// Raised just before Init on an interaction that is switched to, and just before Restore on
    /// the interaction uncovered by PopInteraction.
    /// </summary>
    public event Handler OnBeforeInteractionModeInit;

    //Events
    public event MouseEventHandler MouseDownEvent;
    /// <summary>
    /// Raised from doMouseMove with the sender canvas after rollover and tooltip handling;
    /// MouseMove returns before it on an unchanged PDF point, a markup-button hover or a 3D
    /// close-button hover, so those moves never raise it.
    /// </summary>
    public event MouseEventHandler MouseMoveEvent;
    /// <summary>
    /// Raised on each pointer move (not while panning) with the page coordinates under the
    /// pointer in the application's units.
    /// </summary>
    public event Action<BBPointF> OnCursorCoordinatesChanged;
    /// <summary>
    /// Raised first thing in MouseUp, before autopan stops and before any button handling.
    /// </summary>
    public event MouseEventHandler MouseUpEvent;

    //Internal stuff
    protected DocumentCanvas ActiveDocumentCanvas => Redline.Core.ActiveDocumentView.DocumentCanvas;

    /// <summary>
    /// Loader delegates keyed by interaction key; RegisterInteraction throws on a key already
    /// present, so each key has exactly one loader.
    /// </summary>
    private Dictionary<string, HandlerStringRetInteractionMode> interactionDict;
    /// <summary>
    /// Interactions already built, by key; GetInteraction fills it on first use so an interaction
    /// keeps its own state across switches. The constructor seeds it with the PanZoom interaction.
    /// </summary>
    private Dictionary<string, AInteraction> interactionCache;
    private Input3D input3D;
    private PopupHandler popupHandler;
    /// <summary>
    /// Screen (canvas client) point of the last press, in pixels, not PDF space.
    /// </summary>
    private BBPoint mouseDownPoint;
    /// <summary>
    /// PDF point of the last processed move; MouseMove drops any move that maps to the same point,
    /// and SimulateMouseMove sets it to Empty so the next move is always processed.
    /// </summary>
    private BBPointF mouseLocation;
    /// <summary>
    /// Used only in the constructor to seed the cache under its key.
    /// </summary>
    private AInteraction defaultIntMode;
    /// <summary>
    /// Pushed interactions with the last element current; an empty list means the default
    /// interaction is current.
    /// </summary>
    private List<AInteraction> InteractionStack;
    /// <summary>
    /// Cursor snapshots of interactions covered by a push, keyed by the covered interaction;
    /// cleared together with the stack.
    /// </summary>
    private Dictionary<AInteraction, InteractionState> interactionStates;

    /// <summary>
    /// The annotation that took the last press, or at KeyDown the focused or else the active
    /// annotation; the right-button release hands it to the interaction.
    /// </summary>
    private Annotation inputAnnotation;

    /// <summary>
    /// The PDF point that corresponds to where the mouse was on the last MouseMove or MouseDown event.
    /// </summary>
    public BBPointF CurrentPDFPoint => mouseLocation;

    /// <summary>
    /// The current annotation being manipulated.
    /// </summary>
    public Annotation CurrentInputAnnotation { get => inputAnnotation; set => inputAnnotation = value; }

    /// <summary>
    /// Forgets the annotation under input without touching the selection or focus in the document
    /// context.
    /// </summary>
    public void ClearCurrentInputAnnotation()
    {
        CurrentInputAnnotation = null;
    }

    /// <summary>
    /// The markup that the mouse last moved over or null if last MouseMove wasn't over one.
    /// </summary>
    public Annotation MouseOverAnnotation => mouseOver;

    /// <summary>
    /// MouseMove tooltip manager.
    /// </summary>
    public PopupHandler PopupHandler => popupHandler;

    /// <summary>
    /// Status message provided.
    /// </summary>
    public string StatusMessage
    {
        // Null is reachable only when the default key has neither a cached interaction nor a
        // registered loader, since GetInteraction then returns null.
        get
        {
            var interAction = CurrentInteraction;
            if (interAction != null)
                return interAction.Message;

            return Mirilix.Properties.Resources.StrReady;
        }
    }

    //private internal stuff
    private ToolTip tooltip;
    /// <summary>
    /// Annotation whose tooltip is showing; stays null while a URL or markup-button tooltip is
    /// shown, and MouseHover uses it to avoid showing the same annotation's tooltip twice.
    /// </summary>
    private Annotation tooltipAnnot;
    /// <summary>
    /// Page of the showing tooltip; non-null is what the document and page switch handlers treat as
    /// a live tooltip to end.
    /// </summary>
    private Page tooltipPage;
    private bool spaceDown = false;
    private bool shiftDown = false;
    /// <summary>
    /// While true, requests to release shift are swallowed by SetSHIFTDown; SetSHIFTLock(false)
    /// clears it and releases shift.
    /// </summary>
    private bool shiftLock = false;
    private bool ctrlDown = false;
    private bool altDown = false;
    private bool mouseOverDocCanvas = false;
    /// <summary>
    /// Backing flag of TempStickyInteractionMode; every interaction switch resets it to false.
    /// </summary>
    private bool _sticky_interactionMode_ = false;
    /// <summary>
    /// Screen point of a shift-press on an annotation; MouseUp counts the release as a multi-select
    /// click only within the control-point selection radius of it, and key-up resets it to Empty.
    /// </summary>
    private Point ShiftDownLoc = Point.Empty;
    private KeyPanDirectionEnu keyPanDirection = KeyPanDirectionEnu.None;
    /// <summary>
    /// Document with an open batch of markup nudges; the first nudge opens it and
    /// SetKeyPanDirection(None) ends it, so one held key makes one batch.
    /// </summary>
    private Document _batchDoc;
    private Timer keyPanTimer;
    private Timer autoPanTimer;
    /// <summary>
    /// Args of the move that last started autopan; autoPanTick reuses its button, clicks and delta
    /// with the current cursor position.
    /// </summary>
    private MouseEventArgs autoPanEventArgs;
    /// <summary>
    /// Key of the interaction used when the stack is empty; only switching to "Select" or "PanZoom"
    /// changes it.
    /// </summary>
    private string defaultInteraction;
    /// <summary>
    /// One-shot flag set by SetSkipFocusOnInteractionChange; a switch that completes clears it, an
    /// early return leaves it set.
    /// </summary>
    private bool noFocusSwitch;

    /// <summary>
    /// Annotation under the pointer from the last rollover trigger; updated only while the current
    /// interaction allows annotation selection.
    /// </summary>
    private Annotation mouseOver;

    /// <summary>
    /// Needs the core, its document list and the preferences object to exist already, since every
    /// handler below subscribes to them here.
    /// </summary>
    public InputManager()
    {
        interactionDict = new Dictionary<string, HandlerStringRetInteractionMode>();
        interactionCache = new Dictionary<string, AInteraction>();
        InteractionStack = new List<AInteraction>();
        interactionStates = new Dictionary<AInteraction, InteractionState>();
        // PanZoom is built directly and cached under its own key, so the default key resolves
        // without any registered loader.
        defaultIntMode = new PanZoomInteraction("PanZoom");
        interactionCache[defaultIntMode.Key] = defaultIntMode;
        popupHandler = new PopupHandler();
        defaultInteraction = "PanZoom";
        //Subscribe events
        Redline.Core.OnDocumentContextSwitch += Core_OnDocumentContextSwitch;
        Redline.Core.OnDocumentContextPageSwitch += Core_OnDocumentContextPageSwitch;
        Redline.Core.OnBeforeDocumentContextPageSwitch += Core_OnBeforeDocumentContextPageSwitch;
        Redline.Core.OnDocumentContextClosed += Core_OnDocumentContextClosed;
        Redline.Core.OnBeforeViewSwitch += Core_OnBeforeViewSwitch;
        Redline.Core.OnViewSwitch += Core_OnViewSwitch;
        Redline.Core.OnBeforeDocumentContextSwitch += Core_OnBeforeDocumentContextSwitch;
        Redline.Core.OnAnnotationsSwitch += Core_OnAnnotationsSwitch;
        Redline.Core.OnBeforeCheckClosingDocuments += Core_OnBeforeCheckClosingDocuments;
        Redline.Core.Documents.OnDocSave += Core_OnDocSave;
        Redline.Core.Documents.OnOptionalContentBeforeChanged += Core_OnOptionalContentBeforeChanged;
        Redline.Core.OnRedlineClosing += Core_OnRedlineClosing;

        tooltip = new ToolTip();
        // Both tooltip delays are in milliseconds.
        tooltip.ReshowDelay = 500;
        tooltip.AutomaticDelay = 500;

        tooltipAnnot = null;
        tooltipPage = null;
        spaceDown = false;
        shiftDown = false;
        ctrlDown = false;
        altDown = false;
        _sticky_interactionMode_ = false;
        ShiftDownLoc = Point.Empty;
        mouseOver = null;
        keyPanDirection = KeyPanDirectionEnu.None;
        keyPanTimer = new Timer();
        keyPanTimer.Enabled = false;
        // The first timed key-pan step waits 250 ms; keyPanTick then drops the interval to 10 ms,
        // giving a pause before fast repeats much like key repeat.
        keyPanTimer.Interval = 250;
        _batchDoc = null;
        autoPanTimer = new Timer();
        autoPanTimer.Enabled = false;
        // While enabled, autopan re-runs every 10 ms so the view keeps scrolling with the pointer
        // held still near an edge.
        autoPanTimer.Interval = 10;
        autoPanEventArgs = null;
        noFocusSwitch = false;
        keyPanTimer.Tick += keyPanTick;
        autoPanTimer.Tick += autoPanTick;
        DradeZa.APreferences.Keg.OnPreferencesUpdated += preferences_OnUpdated;

        mouseLocation = BBPointF.Empty;
    }

    /// <summary>
    /// Sets the cursor of every document view's canvas.
    /// </summary>
    public void SetDocumentViewCursor(Cursor pCursor)
    {
        // The cursor is assigned only where it differs, so canvases that already show it are left
        // alone.
        foreach (DocumentView view in Redline.Core.DocumentViews)
        {
            if (view.DocumentCanvas.Cursor != pCursor)
                view.DocumentCanvas.Cursor = pCursor;
        }
    }

    /// <summary>
    /// Hides and clears the tooltip on the active canvas and forgets its annotation and page, so
    /// MouseHover may show a tooltip again, even for the same annotation.
    /// </summary>
    private void endToolTip()
    {
        var canvas = ActiveDocumentCanvas;
        tooltip.Hide(canvas);
        tooltip.SetToolTip(canvas, null);
        tooltip.Active = false;
        tooltipAnnot = null;
        tooltipPage = null;
    }

    private void Core_OnDocumentContextSwitch(DocumentContext pDocumentContext)
    {
        // Any switch of document context ends a live tooltip before the interaction hears of the
        // switch.
        if (tooltipPage != null)
            endToolTip();
        CurrentInteraction.OnDocumentContextSwitch(pDocumentContext);
    }

    private void Core_OnDocumentContextPageSwitch(DocumentContext pDocumentContext)
    {
        // A page switch ends the tooltip only when the context's new active page is not the
        // tooltip's page.
        if (tooltipPage != null && pDocumentContext != null && pDocumentContext.ActivePage != tooltipPage)
            endToolTip();
        CurrentInteraction.OnDocumentContextPageSwitch(pDocumentContext);
    }

    private void Core_OnBeforeDocumentContextPageSwitch(DocumentContext pDocumentContext)
    {
        CurrentInteraction.OnBeforeDocumentContextPageSwitch(pDocumentContext);
    }

    private void Core_OnDocumentContextClosed(DocumentContext pDocumentContext)
    {
        // Closing a context ends the tooltip only when that context's active page is the tooltip's
        // page.
        if (tooltipPage != null && pDocumentContext != null && pDocumentContext.ActivePage == tooltipPage)
            endToolTip();
        CurrentInteraction.OnDocumentContextClosed(pDocumentContext);
    }

    private void Core_OnBeforeViewSwitch(DocumentView pDocumentView)
    {
        CurrentInteraction.OnBeforeViewSwitch(pDocumentView);
    }

    private void Core_OnViewSwitch(DocumentView pDocumentView)
    {
        CurrentInteraction.OnViewSwitch(pDocumentView);
    }

    private void Core_OnBeforeDocumentContextSwitch(DocumentContext pOldDC, DocumentContext pNewDC)
    {
        if (pNewDC != null)
        {
            // The 3D input device is created lazily on the first switch to a non-null context,
            // before the interaction is told.
            CreateInput3D();
        }

        CurrentInteraction.OnBeforeDocumentContextSwitch(pOldDC, pNewDC);
    }

    private void Core_OnAnnotationsSwitch(List<Annotation> pAnnots)
    {
        CurrentInteraction.OnAnnotationSwitch(pAnnots);
    }

    private void Core_OnBeforeCheckClosingDocuments(EventArgsCheckClosing pEventArgs)
    {
        // The current interaction can veto closing documents: a false return cancels the check.
        if (!CurrentInteraction.OnBeforeCheckClosingDocuments())
        {
            pEventArgs.Cancel = true;
        }
    }

    private void Core_OnDocSave(Document pDoc)
    {
        CurrentInteraction.OnDocSave(pDoc);
    }

    private void Core_OnOptionalContentBeforeChanged(Document pDoc)
    {
        CurrentInteraction.OnOptionalContentBeforeChanged(pDoc);
    }

    private void Core_OnRedlineClosing()
    {
        // Nothing to shut down when no context switch or property access ever created the 3D
        // input.
        if (input3D != null)
        {
            input3D.Shutdown();
        }
    }
    /// <summary>
    /// Idempotent: only the first call creates, initialises and subscribes; the device is connected
    /// only if the 3D mouse preference is on, and later preference changes go through
    /// preferences_OnUpdated.
    /// </summary>
    private void CreateInput3D()
    {
        if (input3D == null)
        {
            input3D = new Input3D();
            input3D.Initialize();

            input3D.OnSensorInput += On3DSensorInput;
            input3D.OnButtonDown += On3DButtonDown;

            if (APreferences.Keg.Mouse3D)
            {
                input3D.Connect();
            }
        }
    }

    /// <summary>
    /// Reading the property creates and possibly connects the device, so it never returns null.
    /// </summary>
    public Input3D Input3D
    {
        get
        {
            CreateInput3D();
            return input3D;
        }
    }

    /// <summary>
    /// 3D sensor translation and rotation values are passed unchanged to whatever interaction is
    /// current at that moment.
    /// </summary>
    private void On3DSensorInput(double pTx, double pTy, double pTz, double pRx, double pRy, double pRz)
    {
        CurrentInteraction.On3DSensorInput(pTx, pTy, pTz, pRx, pRy, pRz);
    }

    private void On3DButtonDown(int pButtonNumber)
    {
        CurrentInteraction.On3DButtonDown(pButtonNumber);
    }

    private void preferences_OnUpdated()
    {
        // disable or enable 3D controls on a doc if pref changes.

        if (input3D == null)  // no preference update matters if the 3D was never loaded
            return;

        // Connects or disconnects to follow the 3D mouse preference each time preferences are
        // updated.
        if (APreferences.Keg.Mouse3D)
        {
            input3D.Connect();
        }
        else
        {
            input3D.Disconnect();
        }
    }

    /// <summary>
    /// Last recorded mouse location where the mouse was pressed.
    /// </summary>
    public BBPoint MouseDownPoint
    {
        get { return mouseDownPoint; }
    }

    /// <summary>
    /// Returns true if the mouse is currently over a DocumentCanvas.
    /// </summary>
    public bool MouseOverDocCanvas
    {
        get { return mouseOverDocCanvas; }
        set { mouseOverDocCanvas = value; }
    }

    /// <summary>
    /// Only a document canvas sets the over-canvas flag and is passed to the container; the
    /// interaction is told about any control.
    /// </summary>
    internal void MouseEnter(Control pSender)
    {
        if (pSender is DocumentCanvas)
        {
            MouseOverDocCanvas = true;
            Redline.Core.Container.ProcessMouseEnter(pSender as DocumentCanvas);
        }

        CurrentInteraction.OnMouseEnter(pSender);
    }

    /// <summary>
    /// Any control's leave clears the flag, whether or not it was a document canvas.
    /// </summary>
    internal void MouseLeave(Control pSender)
    {
        MouseOverDocCanvas = false;
        CurrentInteraction.OnMouseLeave(pSender);
    }

    public void MouseDown(MouseEventArgs e)
    {
        MouseDown(e, false);  // default to a mouse pointer click
    }

    /// <summary>
    /// Records the press point and raises MouseDownEvent, hides any tooltip, then handles each
    /// pressed button in turn: buttons are tested as flags, so a press holding several buttons runs
    /// each branch in order. Left is pan with space held, else 3D close buttons, markup buttons and
    /// annotation triggers; right is a plain hit test; extra buttons step views.
    /// </summary>
    public void MouseDown(MouseEventArgs e, bool pIsTouch)
    {
        mouseDownPoint = e.Location.ToBB();

        if (MouseDownEvent != null)
            MouseDownEvent(this, e);

        var dc = ActiveDocumentCanvas;
        var ctx = dc.DocumentContext;
        var pg = ctx?.ActivePage;
        // PDF point of the press, used for the trigger and the right-button hit test.
        var mousePos = dc.ScreenToPDF(mouseDownPoint);

        if (tooltip.Active)
        {
            tooltip.SetToolTip(dc, null);
            tooltip.Active = false;
        }

        if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
        {
            // With space held, a left press acts as a middle (pan) press with no annotation,
            // skipping all hit testing.
            if (spaceDown)
            {
                if (inputAnnotation == null)
                        dc.DrawBuffer.PageClick(e);

                CurrentInteraction.MouseDownMiddle(e, null);
            }
            else
            {
                {
                    if (pg != null && ctx != null)
                    {
                        // A press on a 3D control's close button only marks it pressed and
                        // repaints its rectangle, then returns; MouseUp completes the click and no
                        // other handler sees this press.
                        foreach (var bb3d in dc.Get3DControls(pg))
                        {
                            var rectangle = bb3d.CloseButtonRectangle;
                            if (rectangle.Contains(e.Location))
                            {
                                bb3d.CloseButtonState = MarkupButtons.ButtonStateEnu.MouseDown;
                                ctx.DocumentCanvas.Invalidate(Rectangle.Round(rectangle));
                                return;
                            }
                        }
                    }

                    if (pg != null && ctx != null && CurrentInteraction.AllowAnnotationSelection)
                    {
                        // The following code does the button processing
                        if (MarkupButtons.MarkupButtonManager.ProcessMouseDown(ctx.DocumentCanvas, pg, e.Location))
                        {
                            return;
                        }

                        //Process trigger
                        var triggerItem = new TriggerItem(mousePos, TriggerItem.TriggerItemEnu.MouseDown, GetBBMouseEventArgs(e), pIsTouch);

                        List<Annotation> selectedAnnots = null;
                        if (Redline.Core.ActiveDocumentContext != null)
                        {
                            selectedAnnots = Redline.Core.ActiveDocumentContext.SelectedInGroupAnnotations;
                        }
                        var newInputAnnot = pg.Annotations.ProcessTrigger(triggerItem, ctx.Rotation, ctx.Scale * Redline.BaseScaleX, ctx.Scale * Redline.BaseScaleY, Redline.BaseScaleX, Redline.BaseScaleY, SHIFTDown, CTRLDown, ALTDown, selectedAnnots);
                        inputAnnotation = newInputAnnot;
                        // A hit on a popup makes the popup's parent the active annotation rather
                        // than the popup itself.
                        if (inputAnnotation is AnnotationPopup)
                        {
                            ctx.ActiveAnnotation = (inputAnnotation as AnnotationPopup).PopupParent;
                        }
                        else if (inputAnnotation != null)
                        {
                            // A shift-press records its location and leaves the selection alone so
                            // MouseUp can toggle multi-select; without shift, only annotations
                            // allowing simple selection become active. Focus is set either way
                            // when the annotation can take it.
                            if (shiftDown)
                            {
                                ShiftDownLoc = e.Location;
                            }
                            else if (inputAnnotation.AllowSimpleSelection)
                            {
                                ctx.ActiveAnnotation = inputAnnotation;
                            }

                            if (inputAnnotation.CanFocus)
                            {
                                ctx.SetFocusedAnnotation(inputAnnotation, true);
                            }
                        }
                        else
                        {
                            // A miss without shift clears the selection; a miss always clears
                            // focus.
                            if (!shiftDown)
                            {
                                ctx.ActiveAnnotation = null;
                            }
                            ctx.ClearFocusedAnnotation();
                        }

                        // The draw buffer sees the click only when no annotation took it.
                        if (inputAnnotation == null)
                            dc.DrawBuffer.PageClick(e);

                        CurrentInteraction.MouseDownLeft(e, inputAnnotation);
                    }
                    else
                    {
                        // A click outside any markup while an add tool is active, the markup it just
                        // added (of the tool's type) still the only selection, is one more add of the
                        // tool kept active.
                        if (CurrentInteraction.IsMarkup && !CurrentInteraction.IsEditMarkup && ctx != null && ctx.ActiveAnnotation != null
                            && ctx.ActiveAnnotations.Count == 1 && ctx.ActiveAnnotation.TYPE == Redline.Core.TempAnnotation?.TYPE)
                        {
                            TempStickyInterractionAddCount++;
                        }

                        if (inputAnnotation == null)
                            dc.DrawBuffer.PageClick(e);

                        CurrentInteraction.MouseDownLeft(e, null);
                    }

                }
            }
        }

        // A middle press is passed on with no annotation and no hit test.
        if ((e.Button & MouseButtons.Middle) == MouseButtons.Middle)
        {
            if (inputAnnotation == null)
                dc.DrawBuffer.PageClick(e);

            CurrentInteraction.MouseDownMiddle(e, null);
        }

        // A right press hit-tests with OverAnnotation instead of a trigger, so annotation trigger
        // actions don't run; a hit selects or focuses it. On a miss the selection is cleared
        // unless the interaction's PreviewMouseDownRight returns true.
        if ((e.Button & MouseButtons.Right) == MouseButtons.Right)
        {
            if (CurrentInteraction.AllowAnnotationSelection)
            {
                var newInputAnnot = ctx?.ActivePage.Annotations.OverAnnotation(mousePos, ctx.Rotation, ctx.Scale * Redline.BaseScaleX, Redline.BaseScaleX);
                inputAnnotation = newInputAnnot;
                if (ctx != null)
                {
                    if (inputAnnotation != null)
                    {
                        if (inputAnnotation.AllowSimpleSelection)
                        {
                            ctx.ActiveAnnotation = inputAnnotation;
                        }
                        else if (inputAnnotation.CanFocus)
                        {
                            ctx.SetFocusedAnnotation(inputAnnotation, true);
                        }
                    }
                    else if (!CurrentInteraction.PreviewMouseDownRight(e))
                    {
                        // Clear selection if not hit testing and not markup manager button.
                        ctx.ActiveAnnotation = null;
                        ctx.ClearFocusedAnnotation();
                    }
                }
            }
            else
            {
                // With selection not allowed, the right press carries no annotation, and
                // MouseUpRight later receives null too.
                inputAnnotation = null;
            }

            Redline.Core.RefreshDisplay();

            if (inputAnnotation == null)
                dc.DrawBuffer.PageClick(e);

            CurrentInteraction.MouseDownRight(e, inputAnnotation);
        }

        // The extra mouse buttons step the container back and forward through views, whatever the
        // interaction.
        if ((e.Button & MouseButtons.XButton1) == MouseButtons.XButton1)
        {
            Redline.Core.Container.PreviousView();
        }

        if ((e.Button & MouseButtons.XButton2) == MouseButtons.XButton2)
        {
            Redline.Core.Container.NextView();
        }
    }

    public void MouseUp(MouseEventArgs e)
    {
        MouseUp(e, false);  // default to a mouse pointer click
    }

    /// <summary>
    /// Raises MouseUpEvent and stops autopan first. A left release without space goes to markup
    /// buttons, then 3D close buttons, then annotation triggers, and with shift may toggle
    /// multi-select; middle and right releases go straight to the interaction.
    /// </summary>
    public void MouseUp(MouseEventArgs e, bool pIsTouch)
    {
        if (MouseUpEvent != null)
            MouseUpEvent(this, e);

        autoPanTimer.Enabled = false;

        if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
        {
            if (spaceDown)
            {
                CurrentInteraction.MouseUpMiddle(e, null);
            }
            else
            {
                var dc = ActiveDocumentCanvas;
                // With space held during the press, the release also goes out as a middle release
                // so pan presses and releases pair up.
                var page = dc.DocumentContext.ActivePage;
                var ctx = dc.DocumentContext;

                if (page != null && ctx != null)
                {
                    // The following code does the button processing
                    if (MarkupButtons.MarkupButtonManager.ProcessMouseUp(ctx.DocumentCanvas, page, e.Location))
                    {
                        return;
                    }

                    #region 3D Support

                    // A 3D close-button click completes only when released inside the button that
                    // was pressed; any button not in its normal state is reset and repainted
                    // either way.
                    foreach (var bb3d in dc.Get3DControls(page))
                    {
                        var rectangle = bb3d.CloseButtonRectangle;
                        var isClicked = false;
                        if (rectangle.Contains(e.Location))
                        {
                            isClicked = (bb3d.CloseButtonState == MarkupButtons.ButtonStateEnu.MouseDown);
                        }

                        if (bb3d.CloseButtonState != MarkupButtons.ButtonStateEnu.Normal)
                        {
                            bb3d.CloseButtonState = MarkupButtons.ButtonStateEnu.Normal;
                            ctx.DocumentCanvas.Invalidate(Rectangle.Round(rectangle));
                        }

                        // A completed close click switches to the default interaction and hides
                        // that control's markups, ending release handling.
                        if (isClicked)
                        {
                            SetCurrentInteraction(Mirilix.Framework.Redline.Core.InputManager.DefaultInterractionMode);
                            bb3d.ShowMarkups = false;
                            return;
                        }
                    }
                    #endregion

                    Annotation newInputAnnot = null;

                    var mousePos = dc.ScreenToPDF(e.Location.ToBB());
                    var triggerItem = new TriggerItem(mousePos, TriggerItem.TriggerItemEnu.MouseUp, GetBBMouseEventArgs(e), pIsTouch);
                    var interaction = CurrentInteraction;

                    // Start - Process trigger for rollovers
                    Annotation triggerTest = null;
                    // Triggers run on release only if the interaction allows them; their result
                    // becomes the input annotation only if it also allows selection.
                    if (interaction.AllowAnnotationTriggers)
                    {
                        List<Annotation> selectedAnnots = null;
                        if (Redline.Core.ActiveDocumentContext != null)
                        {
                            selectedAnnots = Redline.Core.ActiveDocumentContext.SelectedInGroupAnnotations;
                        }

                        triggerTest = page.Annotations.ProcessTrigger(triggerItem, ctx.Rotation, ctx.Scale * Redline.BaseScaleX, ctx.Scale * Redline.BaseScaleY, Redline.BaseScaleX, Redline.BaseScaleY, SHIFTDown, CTRLDown, ALTDown, selectedAnnots);
                    }
                    // End - Process trigger for rollovers

                    if (interaction.AllowAnnotationSelection)
                    {
                        //Process trigger
                        newInputAnnot = triggerTest;
                        interaction.MouseUpLeft(e, newInputAnnot);

                        // With selection allowed, a release over no annotation ends here, so the
                        // shift multi-select step below never runs for a miss.
                        if (newInputAnnot == null)
                            return;
                    }
                    else
                    {
                        interaction.MouseUpLeft(e, null);
                    }

                    // Read after MouseUpLeft, so the interaction can decide during the release
                    // whether multi-select is skipped.
                    var skipProcessMultiSelect = interaction.SkipProcessMultiSelect;

                    if (shiftDown)
                    {
                        var pt = e.Location;
                        // Both axes must be within the control-point selection radius of the
                        // shift-press; pressed at (100,100) and released at (103,98), the
                        // distances 3 and 2 count as a click for any radius above 3.
                        if (Math.Abs(pt.X - ShiftDownLoc.X) < ControlPoint.CONTROL_POINT_SELECTION_RADIUS &&
                                Math.Abs(e.Location.Y - ShiftDownLoc.Y) < ControlPoint.CONTROL_POINT_SELECTION_RADIUS)
                        {
                            if (newInputAnnot == null && CurrentInteraction.AllowAnnotationSelection)
                            {
                                mousePos = dc.ScreenToPDF(e.Location.ToBB());
                                triggerItem = new TriggerItem(mousePos, TriggerItem.TriggerItemEnu.MouseUp, GetBBMouseEventArgs(e), pIsTouch);
                                List<Annotation> selectedAnnots = null;
                                if (Redline.Core.ActiveDocumentContext != null)
                                {
                                    selectedAnnots = Redline.Core.ActiveDocumentContext.SelectedInGroupAnnotations;
                                }
                                newInputAnnot = page.Annotations.ProcessTrigger(triggerItem, ctx.Rotation, ctx.Scale * Redline.BaseScaleX, ctx.Scale * Redline.BaseScaleY, Redline.BaseScaleX, Redline.BaseScaleY, SHIFTDown, CTRLDown, ALTDown, selectedAnnots);
                            }
                            // The context toggles the annotation in the multi-selection unless the
                            // interaction asked to skip it.
                            if (newInputAnnot != null && !skipProcessMultiSelect)
                            {
                                ctx.ProcessMultiSelectAnnotation(newInputAnnot);
                            }
                        }
                    }
                }
                else
                {
                    // Without a page or context the interaction still gets the left release, with
                    // no annotation.
                    CurrentInteraction.MouseUpLeft(e, null);
                }
            }
        }

        if ((e.Button & MouseButtons.Middle) == MouseButtons.Middle)
            CurrentInteraction.MouseUpMiddle(e, null);

        // The right release gets the annotation chosen at the right press, not a fresh hit test.
        if ((e.Button & MouseButtons.Right) == MouseButtons.Right)
            CurrentInteraction.MouseUpRight(e, inputAnnotation);
    }

    /// <summary>
    /// Copies a WinForms mouse event into the engine's mouse args: button, clicks, position and
    /// wheel delta (the button values are the same flags).
    /// </summary>
    private static DradeZa.Dependencies.BBMouseEventArgs GetBBMouseEventArgs(MouseEventArgs e)
    {
        return new DradeZa.Dependencies.BBMouseEventArgs((DradeZa.Dependencies.BBMouseButtons)e.Button, e.Clicks, e.X, e.Y, e.Delta);
    }

    /// <summary>
    /// Replays a button-less move at the cursor's current position on the active canvas; clearing
    /// mouseLocation first makes MouseMove process it even if the pointer hasn't moved, which
    /// refreshes hover, rollover and status.
    /// </summary>
    public void SimulateMouseMove()
    {
        mouseLocation = BBPointF.Empty;
        var dc = ActiveDocumentCanvas;
        var mouseCurPdf = dc.PointToClient(Cursor.Position);
        MouseMove(ActiveDocumentCanvas, new MouseEventArgs(MouseButtons.None, 0, mouseCurPdf.X, mouseCurPdf.Y, 0));
    }

    public void MouseMove(Control pSender, MouseEventArgs e)
    {
        MouseMove(pSender, e, false);  // default to a mouse pointer click
    }

    /// <summary>
    /// Ignores non-canvas senders and canvases without a context or page. Unless the interaction is
    /// panning it runs autopan, status coordinates, markup-button, 3D-button and rollover handling,
    /// then checks the tooltip, raises MouseMoveEvent and sends one move call per pressed button,
    /// or a plain or spacebar move when none is pressed.
    /// </summary>
    public void MouseMove(Control pSender, MouseEventArgs e, bool pIsTouch)
    {
        var dc = pSender as DocumentCanvas;
        if (dc == null)
            return;
        var ctx = dc.DocumentContext;
        if (ctx == null)
            return;
        var page = ctx.ActivePage;
        if (page == null)
            return;

        var pPos = e.Location.ToBB();
        var mousePos = dc.ScreenToPDF(pPos);

        // Moves that map to the same PDF point as the last processed one are dropped entirely,
        // including events and interaction calls.
        if (GraphicUtil.ComparePoints(mousePos, mouseLocation))
            return;

        mouseLocation = mousePos;

        var interAction = CurrentInteraction;
        var isPanning = interAction.Panning;

        if (!isPanning)
        {
            doMouseMove_Autopan(dc, e);
            // The status point goes screen, PDF, page without its offset, then the flipped-axis
            // form; the event scales it by the unit multiplier, so a point (10, 20) with
            // multiplier 2 is reported as (20, 40).
            BBPointF pt = dc.ScreenToPDF(pPos);
            pt = page.RemovePageOffset(pt);
            pt = page.ConvertPointToFlippedAxis(pt, false);
            Redline.Core.Container.SetStatusXY(pt.ToGDI());
            if (OnCursorCoordinatesChanged != null)
            {
                float multiplier = Redline.Core.UnitsManager.GetUnitMultiplier();
                OnCursorCoordinatesChanged(new BBPointF(pt.X * multiplier, pt.Y * multiplier));
            }
        }

        // Process trigger for rollovers
        if (!isPanning && page != null)
        {
            // Run this first so it will overwrite markup rollover responses
            if (interAction.AllowAnnotationSelection)
            {
                // A move handled by a markup button returns before rollovers, tooltip checks and
                // the interaction.
                if (MarkupButtons.MarkupButtonManager.ProcessMouseMove(ctx.DocumentCanvas, page, e.Location))
                    return;
            }

            // With no markup tool active, 3D close buttons get hover states; a button still held
            // down counts as hover, and any hover sets the select cursor and ends the move here.
            if (interAction != null && !interAction.IsMarkup)
            {
                var isMarkupButtonHover = false;
                foreach (var bb3d in dc.Get3DControls(page))
                {
                    if (bb3d.CloseButtonState != MarkupButtons.ButtonStateEnu.MouseDown)
                    {
                        var rectangle = bb3d.CloseButtonRectangle;
                        var buttonState = rectangle.Contains(e.Location) ? MarkupButtons.ButtonStateEnu.MouseOver : MarkupButtons.ButtonStateEnu.Normal;
                        if (bb3d.CloseButtonState != buttonState)
                        {
                            bb3d.CloseButtonState = buttonState;
                            ctx.DocumentCanvas.Invalidate(Rectangle.Round(rectangle));
                        }
                        if (buttonState == MarkupButtons.ButtonStateEnu.MouseOver)
                        {
                            isMarkupButtonHover = true;
                        }
                    }
                    else
                    {
                        isMarkupButtonHover = true;
                    }
                }
                if (isMarkupButtonHover)
                {
                    SetDocumentViewCursor(AInteraction.CURSOR_MARKUP_SELECT);
                    return;
                }
            }

            // Trigger processing runs for rollovers on every unpanned move; its result replaces
            // mouseOver only while selection is allowed, otherwise mouseOver keeps its earlier
            // value.
            var triggerItem = new TriggerItem(mouseLocation, TriggerItem.TriggerItemEnu.MouseMove, GetBBMouseEventArgs(e), pIsTouch);
            List<Annotation> selectedAnnots = null;
            if (Redline.Core.ActiveDocumentContext != null)
            {
                selectedAnnots = Redline.Core.ActiveDocumentContext.SelectedInGroupAnnotations;
            }
            var triggerTest = page.Annotations.ProcessTrigger(triggerItem, ctx.Rotation, ctx.Scale * Redline.BaseScaleX, ctx.Scale * Redline.BaseScaleY, Redline.BaseScaleX, Redline.BaseScaleY, SHIFTDown, CTRLDown, ALTDown, selectedAnnots);
            if (CurrentInteraction.AllowAnnotationSelection)
            {
                mouseOver = triggerTest;
            }
        }

        // A tooltip stays while the pointer is still over its annotation (a grouped child counts
        // as its group parent) or, for a URL tooltip with hyperlinks allowed, still over a URL; in
        // any other case it is ended.
        if (tooltip.Active)
        {
            if (tooltipAnnot != null)
            {
                var mouseOverParent = mouseOver;
                if (mouseOver is AnnotationMarkup && (mouseOver as AnnotationMarkup).IsGroupedChild)
                    mouseOverParent = (mouseOver as AnnotationMarkup).GroupParent;

                if (mouseOverParent != tooltipAnnot)
                    endToolTip();
            }
            else if (interAction.AllowHyperlinksInPDF)
            {
                string url;
                if (!Redline.Core.TextManager.TryGetURL(e.Location.ToBB(), out url))
                    endToolTip();
            }
            else
            {
                endToolTip();
            }
        }

        // Set when any button branch runs; only a button-less move reaches the plain or spacebar
        // move handlers.
        bool isHandled = false;

        doMouseMove(pSender, e);

        if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
        {
            // Space with left held moves as a middle drag with no annotation.
            if (spaceDown)
                interAction.MouseMoveMiddle(e, null);
            else
                interAction.MouseMoveLeft(e, mouseOver);

            isHandled = true;
        }

        if ((e.Button & MouseButtons.Middle) == MouseButtons.Middle)
        {
            interAction.MouseMoveMiddle(e, mouseOver);

            isHandled = true;
        }

        if ((e.Button & MouseButtons.Right) == MouseButtons.Right)
        {
            interAction.MouseMoveRight(e, mouseOver);

            isHandled = true;
        }

        if (!isHandled)
        {
            if (spaceDown)
            {
                interAction.MouseMoveSpacebar(dc, e, mouseOver);
                return;
            }

            interAction.MouseMove(dc, e, mouseOver);
        }
    }

    /// <summary>
    /// Horizontal wheel input reaches the interaction only when both the horizontal scrollbar and
    /// horizontal wheel preferences are on.
    /// </summary>
    public void HMouseWheel(Control pSender, MouseEventArgs e)
    {
        if (APreferences.Keg.HorizontalScrollbar && APreferences.Keg.HorizontalMouseWheel)
        {
            var interAction = CurrentInteraction;
            interAction.HMouseWheel(e, null);
        }
    }

    /// <summary>
    /// Wheel input at a point outside the sender's client area is offered to the container first;
    /// what remains is re-expressed in the active canvas's client coordinates, since the sender may
    /// be another control.
    /// </summary>
    public void MouseWheel(Control pSender, MouseEventArgs e)
    {
        var pLocation = pSender.PointToScreen(e.Location);

        if (!pSender.ClientRectangle.Contains(e.Location) && Redline.Core.Container.ProcessMouseWheel(e, pLocation))
            return;

        var dc = ActiveDocumentCanvas;
        var pt = dc.PointToClient(pLocation);
        e = new MouseEventArgs(e.Button, e.Clicks, pt.X, pt.Y, e.Delta);

        var interAction = CurrentInteraction;

        interAction.MouseWheel(e, null);
    }

    /// <summary>
    /// Shows at most one tooltip, by priority: the hovered annotation's tooltip text, then a URL
    /// under the pointer, then a markup button's text. The finally block resets hover tracking on
    /// the canvas so hover can fire again, ignoring any error from doing so.
    /// </summary>
    public void MouseHover(EventArgs e)
    {
        var dc = ActiveDocumentCanvas;

        try
        {
            var interAction = CurrentInteraction;

            if ((!interAction.AllowAnnotationSelection) && (!interAction.AllowHyperlinksInPDF))
                return;

            // Rich-text editing interactions never get hover tooltips.
            if (interAction is Edit.AEditRichText)
                return;

            var page = (dc.DocumentContext != null) ? dc.DocumentContext.ActivePage : null;

            if (page == null)
                return;

            Annotation hoverAnnot = null;
            var ctx = dc.DocumentContext;

            if (page != null && ctx != null && interAction.AllowAnnotationSelection)
            {
                // The hit test uses mouseLocation, the PDF point of the last processed move, not a
                // point from this hover event.
                hoverAnnot = page.Annotations.OverAnnotation(mouseLocation, ctx.Rotation, ctx.Scale * Redline.BaseScaleX, Redline.BaseScaleX);
            }

            var tooltipMarkup = hoverAnnot as AnnotationMarkup;
            if (tooltipMarkup != null && tooltipMarkup.IsGroupedChild)
            {
                hoverAnnot = tooltipMarkup.GroupParent;
            }

            var toolTipText = (hoverAnnot != null) ? hoverAnnot.ToolTipText : null;

            var foundToolTip = false;
            // An annotation whose popup is open gets no tooltip, since the popup already shows it.
            foreach (AnnotationPopup popup in page.Annotations.PopupsWithRemote)
            {
                if (popup.PopupParent == hoverAnnot && popup.Open)
                {
                    foundToolTip = true;
                    break;
                }
            }

            // Free-text annotations and dimension lines are excluded from annotation tooltips.
            if (!foundToolTip && (!string.IsNullOrEmpty(toolTipText)) && !(hoverAnnot is AnnotationFreeText) &&
                !(hoverAnnot is AnnotationLine && (hoverAnnot as AnnotationLine).LineType == AnnotationLine.LineTypeEnum.LineDimension))
            {
                // The same annotation's tooltip is already showing, so nothing changes.
                if (hoverAnnot == tooltipAnnot)
                    return;

                var loc = dc.PDFToScreen(mouseLocation);
                tooltip.Active = true;
                // The tooltip is placed below the pointer by the height of the canvas cursor.
                tooltip.Show(toolTipText, dc, (int)loc.X, (int)loc.Y + dc.Cursor.Size.Height);
                tooltipAnnot = hoverAnnot;
                tooltipPage = page;
                return;
            }

            if (interAction.AllowHyperlinksInPDF)
            {
                var loc = dc.PDFToScreen(mouseLocation);

                string url;
                if (Redline.Core.TextManager.TryGetURL(loc, out url))
                {
                    tooltip.Active = true;
                    tooltip.Show(url, dc, (int)loc.X, (int)loc.Y + dc.Cursor.Size.Height);
                    tooltipPage = page;
                    return;
                }
            }

            if (CurrentInteraction.AllowAnnotationSelection)
            {
                var loc = dc.PDFToScreen(mouseLocation);

                string sT;
                if (MarkupButtons.MarkupButtonManager.TryProcessMouseHover(dc, page, Point.Round(loc.ToGDI()), out sT))
                {
                    tooltip.Active = true;
                    tooltip.Show(sT, dc, (int)loc.X, (int)loc.Y + dc.Cursor.Size.Height);
                    tooltipPage = page;
                    return;
                }
            }

            // Nothing qualified, so the tooltip is forgotten here without being hidden.
            tooltipAnnot = null;
            tooltipPage = null;
        }
        finally
        {
            try
            {
                Mirilix.Utilities.GUI.Support.FormsUtil.ResetMouseHover(dc.Handle);
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// The only place MouseMoveEvent is raised.
    /// </summary>
    private void doMouseMove(Control pSender, MouseEventArgs pE)
    {
        if (MouseMoveEvent != null)
            MouseMoveEvent(pSender, pE);
    }

    /// <summary>
    /// ZoomRectangle always zooms. Otherwise a layout preference picks: 0 scrolls, 1 zooms, any
    /// other value keeps the default of zoom; holding Ctrl inverts the result. A continuous layout
    /// with preference 0 and Ctrl held gives true.
    /// </summary>
    internal bool MouseWheelZoom
    {
        get
        {
            // see if mouse wheel should zoom
            // special case for annotation editing inline if you want to zoom
            if (Redline.Core.InputManager.CurrentInteraction.Key == "ZoomRectangle")
            {
                return true;
            }

            var zoom = true;
            var layout = Redline.Core.ActiveDocumentView.PageLayout;
            switch (layout)
            {
                case PageLayoutEnum.SinglePage:
                case PageLayoutEnum.TwoPageLeft:
                case PageLayoutEnum.TwoPageRight:
                    switch ((int)APreferences.Keg.MouseWheelZoomSingle)
                    {
                        case 0:
                            zoom = false;
                            break;

                        case 1:
                            zoom = true;
                            break;
                    }
                    break;

                case PageLayoutEnum.OneColumn:
                case PageLayoutEnum.TwoColumnLeft:
                case PageLayoutEnum.TwoColumnRight:
                    switch ((int)APreferences.Keg.MouseWheelZoomContinuous)
                    {
                        case 0:
                            zoom = false;
                            break;

                        case 1:
                            zoom = true;
                            break;
                    }
                    break;
            }

            if (ctrlDown)
                zoom = !zoom;

            return zoom;
        }
    }

    /// <summary>
    /// Scrolls the canvas when the pointer nears its edge. The interaction's AutoPan type and
    /// filter decide if autopan applies; then the pointer must be on the page's crop box, or past a
    /// canvas edge while the page still extends beyond it. Within 25 px of an edge the step is half
    /// the distance into that band, capped at 25, then limited so the page keeps a 5 px margin.
    /// </summary>
    internal void doMouseMove_Autopan(DocumentCanvas pCanvas, MouseEventArgs e)
    {
        var interAction = CurrentInteraction;
        var autopan = false;
        switch (interAction.AutoPan)
        {
            case AInteraction.AutoPanTypeEnu.MouseMove:
                autopan = true;
                break;

            case AInteraction.AutoPanTypeEnu.MouseMoveDown:
                autopan = e.Button != MouseButtons.None;
                break;
        }

        if (autopan)
            autopan = interAction.AutoPanFilter(e.Location);

        if (autopan)
        {
            autoPanEventArgs = e;
            var mouse = (BBPointF)e.Location.ToBB();
            var pLoc = pCanvas.ScreenToPDF(mouse);
            var ctx = pCanvas.DocumentContext;
            var page = ctx.ActivePage;
            var pgWidth = ctx.Width * ctx.Scale * Redline.BaseScaleX;
            var pgHeight = ctx.Height * ctx.Scale * Redline.BaseScaleY;

            autopan = page.CropBox.Contains(pLoc);
            if (!autopan)
            {
                // Past an edge, autopan holds only if the page still reaches out beyond that side;
                // a page whose left offset is already 5 or more cannot pan further right.
                if (mouse.X < 0 && ctx.Offset.X < 5)
                    autopan = true;
                else if (mouse.X > pCanvas.Width && ctx.Offset.X + pgWidth > pCanvas.Width - 5)
                    autopan = true;
                else if (mouse.Y < 0 && ctx.Offset.Y < 5)
                    autopan = true;
                else if (mouse.Y > pCanvas.Height && ctx.Offset.Y + pgHeight > pCanvas.Height - 5)
                    autopan = true;
            }

            if (autopan)
            {
                var deltaX = 0f;
                var deltaY = 0f;
                var width = pCanvas.Width;
                var height = pCanvas.Height;
                if (mouse.X < 25)
                {
                    // Pointer at x = 5 gives (25 - 5) / 2 = 10; at x = -40 it gives 32.5, capped
                    // to 25. Corners pan on both axes.
                    deltaX = Math.Min((25 - mouse.X) / 2, 25f);
                    if (mouse.Y < 25)
                        deltaY = Math.Min((25 - mouse.Y) / 2, 25f);
                    else if (mouse.Y > height - 25)
                        deltaY = -Math.Min((mouse.Y - (height - 25)) / 2, 25f);
                }
                else if (mouse.X > width - 25)
                {
                    deltaX = -Math.Min((mouse.X - (width - 25)) / 2, 25f);
                    if (mouse.Y < 25)
                        deltaY = Math.Min((25 - mouse.Y) / 2, 25f);
                    else if (mouse.Y > height - 25)
                        deltaY = -Math.Min((mouse.Y - (height - 25)) / 2, 25f);
                }
                else if (mouse.Y < 25)
                {
                    deltaX = 0;
                    deltaY = Math.Min((25 - mouse.Y) / 2, 25f);
                }
                else if (mouse.Y > height - 25)
                {
                    deltaX = 0;
                    deltaY = -Math.Min((mouse.Y - (height - 25)) / 2, 25f);
                }

                if (deltaX != 0 || deltaY != 0)
                {
                    // stuff has moved offscreen, might need to back off
                    if (deltaX != 0 && (ctx.Offset.X + deltaX) > 5)
                    {
                        deltaX = 5 - ctx.Offset.X;
                    }
                    else if (deltaX != 0 && (ctx.Offset.X + deltaX + pgWidth) < (width - 5))
                    {
                        deltaX = (width - 5) - (ctx.Offset.X + pgWidth);
                    }

                    if (deltaY != 0 && (ctx.Offset.Y + deltaY) > 5)
                    {
                        deltaY = 5 - ctx.Offset.Y;
                    }
                    else if (deltaY != 0 && (ctx.Offset.Y + deltaY + pgHeight) < (height - 5))
                    {
                        deltaY = (height - 5) - (ctx.Offset.Y + pgHeight);
                    }

                    // Only a real move keeps the timer running; falling through to the end
                    // disables it.
                    if (!BBMath.IsZero(deltaX) || !BBMath.IsZero(deltaY))
                    {
                        pCanvas.MoveRelative(deltaX, deltaY);
                        pCanvas.LightRefresh(false);
                        if (!autoPanTimer.Enabled)
                            autoPanTimer.Enabled = true;
                        return;
                    }
                }
            }
        }

        autoPanTimer.Enabled = false;
    }

    /// <summary>
    /// Rebuilds the stored args at the cursor's current position so panning continues while the
    /// pointer is still, then runs autopan and a full move.
    /// </summary>
    private void autoPanTick(object pSender, EventArgs e)
    {
        var canvas = ActiveDocumentCanvas;
        if (canvas != null)
        {
            var mouseLoc = canvas.PointToClient(Cursor.Position);
            autoPanEventArgs = new MouseEventArgs(autoPanEventArgs.Button, autoPanEventArgs.Clicks, mouseLoc.X, mouseLoc.Y, autoPanEventArgs.Delta);
            doMouseMove_Autopan(canvas, autoPanEventArgs);
            MouseMove(canvas, autoPanEventArgs);
        }
    }

    /// <summary>
    /// Get whether or not the spacebar is down.
    /// </summary>
    public bool SpaceBarDown => spaceDown;

    /// <summary>
    /// Gets whether or not ctrl is down.
    /// </summary>
    public bool CTRLDown
    {
        get { return ctrlDown; }
        internal set { ctrlDown = value; }
    }

    /// <summary>
    /// Gets whether or not shift is down.
    /// </summary>
    public bool SHIFTDown => shiftDown;

    /// <summary>
    /// Gets whether or not alt is down.
    /// </summary>
    public bool ALTDown => altDown;

    /// <summary>
    /// Grouped markups show individually while Alt is held or the context has a selection inside a
    /// group.
    /// </summary>
    public bool ShowIndividualGroupedMarkups(DocumentContext pDocumentContext)
    {
        return (altDown || (pDocumentContext.SelectedInGroupAnnotationsCount > 0));
    }

    /// <summary>
    /// Sets whether alt is down. Returns true if the state has changed
    /// </summary>
    public bool SetAltDown(bool pValue)
    {
        // Notifies the interaction and refreshes only on a real change, which is what the return
        // value reports.
        if (pValue && !altDown)
        {
            altDown = true;
            CurrentInteraction.OnALTDown();
            Redline.Core.RefreshDisplay();
            return true;
        }
        else if (!pValue && altDown)
        {
            altDown = false;
            CurrentInteraction.OnALTUp();
            Redline.Core.RefreshDisplay();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Makes the cutout of the annotation that the PDF point falls in the context's selected
    /// cutout; a point in none leaves the selection as it is.
    /// </summary>
    public static void SetSelectedCutoutIndex(Annotation pAnnotation, BBPointF pdfPoint, DocumentContext pDc)
    {
        // The first cutout region that contains the point wins; no annotation or no regions leaves
        // the selection unchanged.
        if (pAnnotation == null || pAnnotation.CutoutRegions == null)
            return;

        for (int i = 0; i < pAnnotation.CutoutRegions.Count; ++i)
        {
            if (pAnnotation.CutoutRegions[i].HitTest(pdfPoint))
            {
                pDc.SelectedCutoutIndex = i;
                return;
            }
        }
    }

    /// <summary>
    /// Gets whether shift is locked down.
    /// </summary>
    public bool GetSHIFTLock()
    {
        return shiftLock;
    }

    /// <summary>
    /// Locks shift down, or releases the lock and shift with it.
    /// </summary>
    public void SetSHIFTLock(bool pValue)
    {
        // Turning the lock off also releases shift, which the lock itself would otherwise swallow.
        shiftLock = pValue;

        if (!shiftLock)
            SetSHIFTDown(false);
    }

    /// <summary>
    /// Sets whether shift is down. Returns true if the state has changed
    /// </summary>
    public bool SetSHIFTDown(bool pValue)
    {
        // While shift is locked a release is taken as handled; SetSHIFTLock(false) releases it.
        if (!pValue && shiftLock)
            return true;

        // An interaction that intercepts shift gets no shift notifications: a release still clears
        // the flag, a press is ignored, and false is returned either way.
        var interAction = CurrentInteraction;
        if (interAction.InterceptShift)
        {
            if (!pValue)
                shiftDown = false;
            return false;
        }

        var dc = ActiveDocumentCanvas;
        // A change tells the container, then the interaction, then refreshes the display.
        if (pValue && !shiftDown)
        {
            shiftDown = true;
            Redline.Core.Container.ProcessShift(true);
            CurrentInteraction.OnSHIFTDown();
            Redline.Core.RefreshDisplay();
            return true;
        }
        else if (!pValue && shiftDown)
        {
            shiftDown = false;
            Redline.Core.Container.ProcessShift(false);
            CurrentInteraction.OnSHIFTUp();
            Redline.Core.RefreshDisplay();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Releases the modifier matching the key, stops key panning and its batch, then hands the key
    /// to the interaction.
    /// </summary>
    public void KeyUp(KeyEventArgs e)
    {
        var dc = ActiveDocumentCanvas;
        doKeyUp(dc, e);
        Redline.Core.InputManager.SetKeyPanDirection(KeyPanDirectionEnu.None);

        var interAction = CurrentInteraction;
        interAction.KeyUp(e);
    }

    /// <summary>
    /// Ignored while the core is closing. Refreshes the input annotation, handles Apps, Escape,
    /// Space and Return, records modifier presses, then offers the key to the interaction and, if
    /// unhandled, to the feature manager.
    /// </summary>
    public void KeyDown(KeyEventArgs e)
    {
        if (Redline.Core.Closing)
            return;

        var dc = ActiveDocumentCanvas;
        var ctx = dc.DocumentContext;
        // Shift presses leave the input annotation alone so a shift-press held for multi-select
        // keeps it.
        if (ctx != null && e.KeyCode != Keys.ShiftKey)
        {
            var annot = ctx.FocusedAnnotation;
            if (annot != null)
                inputAnnotation = annot;
            else
                inputAnnotation = ctx.ActiveAnnotation;
        }

        switch (e.KeyData)
        {
            //Handle invalid key events first
            case Keys.Apps:
                // Apps is rewritten to Shift+F10, so the modifier checks below see shift and the
                // interaction receives that combination.
                e = new KeyEventArgs(Keys.F10 | Keys.Shift);
                break;

            // Unless the interaction intercepts Escape it clears the selection and text selection
            // and goes to the default interaction; when already in the default with nothing
            // active, 3D controls collapse. Escape is suppressed and never reaches the
            // interaction.
            case Keys.Escape:
                {
                    var key = CurrentInteraction;
                    if (!key.InterceptEscape)
                    {
                        bool wasActive = (ctx != null && ctx.ActiveAnnotation == null && defaultInteraction == key.Key);
                        if (ctx != null)
                        {
                            ctx.SelectAnnotations(null);
                        }
                        key.DeselectAllText(pRefresh: false);
                        SetDefaultInteraction();
                        if (wasActive)
                        {
                            // Collapse all 3D controls
                            foreach (var bb3d in dc.Get3DControls(ctx.ActivePage))
                            {
                                bb3d.ShowMarkups = false;
                            }
                        }
                        e.SuppressKeyPress = true;
                        return;
                    }
                    break;
                }

            // Only the first space press notifies the interaction; a focused form widget also gets
            // every space press.
            case Keys.Space:
                if (!spaceDown)
                {
                    spaceDown = true;
                    CurrentInteraction.OnSpaceDown();
                }
                if (inputAnnotation != null && inputAnnotation is AnnotationWidget)
                {
                    var aww = inputAnnotation as AnnotationWidget;
                    aww.FormField.OnSpaceBarKey();
                }
                break;

            case Keys.Return:
                if (inputAnnotation != null && inputAnnotation is AnnotationWidget)
                {
                    var aww = inputAnnotation as AnnotationWidget;
                    aww.FormField.OnEnterKey();
                }
                break;
        }

        var invalidate = false;

        // Modifier presses come from e.Modifiers and act only on the transition from up to down.
        if (((e.Modifiers & Keys.Control) == Keys.Control) && !ctrlDown)
        {
            ctrlDown = true;
            CurrentInteraction.OnCTRLDown();
        }

        if (((e.Modifiers & Keys.Shift) == Keys.Shift) && !shiftDown)
            invalidate = SetSHIFTDown(true);

        if (((e.Modifiers & Keys.Alt) == Keys.Alt) && !altDown)
        {
            altDown = true;
            CurrentInteraction.OnALTDown();
            invalidate = true;
        }

        // The interaction gets the key first; the feature manager sees only keys it didn't handle.
        if (!CurrentInteraction.KeyDown(e))
            Redline.Core.FeatureManager.TryHandleKeyPress(e);

        if (invalidate)
            dc.Invalidate();
    }

    public void KeyPress(KeyPressEventArgs e)
    {
        var interAction = CurrentInteraction;
        interAction.KeyPress(e);
    }

    /// <summary>
    /// With no args every held modifier is released; otherwise only the one matching the released
    /// key. Shift goes through SetSHIFTDown, so its lock and intercept rules still apply.
    /// </summary>
    internal void doKeyUp(DocumentCanvas pDocumentCanvas, KeyEventArgs e = null)
    {
        var doSpace = true;
        var doShift = true;
        var doCTRL = true;
        var doAlt = true;

        if (e != null)
        {
            doSpace = false;
            doShift = false;
            doCTRL = false;
            doAlt = false;

            if (e.KeyCode == Keys.Space)
                doSpace = true;

            if (e.KeyValue == 16)
                doShift = true;

            if (e.KeyValue == 17)
                doCTRL = true;

            if (e.KeyValue == 18)
                doAlt = true;
        }

        if (doSpace && spaceDown)
        {
            spaceDown = false;
            CurrentInteraction.OnSpaceUp();
        }

        bool invalidate = false;

        if (doShift && shiftDown)
            invalidate = SetSHIFTDown(false);

        if (doCTRL && ctrlDown)
        {
            ctrlDown = false;
            CurrentInteraction.OnCTRLUp();
        }

        if (doAlt && altDown)
        {
            altDown = false;
            CurrentInteraction.OnALTUp();
            invalidate = true;
        }

        // Any key-up clears the shift-press location, ending a pending multi-select click.
        ShiftDownLoc = Point.Empty;
        if (invalidate)
            pDocumentCanvas.Invalidate();
    }

    /// <summary>
    /// Space, like the other modifiers, is cleared through its up handler.
    /// </summary>
    public void ClearInputFlags()
    {
        // Each modifier is released and its up handler called only if it was down.
        if (spaceDown)
        {
            spaceDown = false;
            CurrentInteraction.OnSpaceUp();
        }

        if (shiftDown)
            SetSHIFTDown(false);

        if (ctrlDown)
        {
            ctrlDown = false;
            CurrentInteraction.OnCTRLUp();
        }

        if (altDown)
        {
            altDown = false;
            CurrentInteraction.OnALTUp();
        }

        ShiftDownLoc = Point.Empty;
    }

    /// <summary>
    /// Leaving None does one move at once and sets the 250 ms first delay; changing direction while
    /// running only changes what the next tick does. None disables the timer and ends the batch
    /// opened by nudging.
    /// </summary>
    public void SetKeyPanDirection(KeyPanDirectionEnu pKeyPanDirection)
    {
        var timerStop = keyPanDirection == KeyPanDirectionEnu.None;
        keyPanDirection = pKeyPanDirection;
        switch (keyPanDirection)
        {
            case KeyPanDirectionEnu.Up:
            case KeyPanDirectionEnu.Down:
            case KeyPanDirectionEnu.Left:
            case KeyPanDirectionEnu.Right:
                if (timerStop)
                {
                    keyPanTimer.Interval = 250;
                    doMovement();
                }
                keyPanTimer.Enabled = true;
                break;

            case KeyPanDirectionEnu.None:
                keyPanTimer.Interval = 250;
                keyPanTimer.Enabled = false;
                if (_batchDoc != null)
                {
                    Redline.Core.BatchAnnotationManager.End(_batchDoc);
                    _batchDoc = null;
                }
                break;
        }
    }

    private void keyPanTick(object pSender, EventArgs e)
    {
        keyPanTimer.Interval = 10;
        doMovement();
    }

    /// <summary>
    /// Nudges the selected markups when the document allows comments and every selected annotation
    /// is unlocked, writable and not a text markup; otherwise pans the canvas 25 units per step.
    /// </summary>
    private void doMovement()
    {
        var dc = ActiveDocumentCanvas;
        var ctx = dc.DocumentContext;
        if (ctx == null)
            return;

        var hasMarkups = false;
        var annots = ctx.ActiveAnnotations;
        if (ctx.Document.DocSecurityFlags.CanComment)
        {
            hasMarkups = annots.Count > 0;
            foreach (var annot in annots)
            {
                if (annot.Locked || annot.ReadOnly)
                {
                    hasMarkups = false;
                    break;
                }
                var markup = annot as AnnotationMarkup;
                if (markup != null && markup.IsTextMarkup)
                    hasMarkups = false;
            }
        }

        if (hasMarkups)
        {
            float pixelStep;
            // With snap to grid the step is a quarter of the grid spacing, or a whole spacing with
            // shift: a 36-point grid gives 9 or 36. Without snapping it is 1, or 4.5 with shift.
            if (APreferences.Keg.SnapToGrid)
            {
                var gridSpacing = Redline.Core.UnitsManager.GridSpacingInPoints;
                pixelStep = gridSpacing / 4;
                if (Redline.Core.InputManager.SHIFTDown)
                    pixelStep = gridSpacing;
            }
            else
            {
                pixelStep = 1;
                if (Redline.Core.InputManager.SHIFTDown)
                    pixelStep = 4.5f;
            }
            var multiSelect = annots.Count > 1;

            var x = 0f;
            var y = 0f;
            // Up is positive y here, the opposite of canvas pixel order.
            switch (keyPanDirection)
            {
                case KeyPanDirectionEnu.Up:
                    y = pixelStep;
                    break;

                case KeyPanDirectionEnu.Down:
                    y = -pixelStep;
                    break;

                case KeyPanDirectionEnu.Left:
                    x = -pixelStep;
                    break;

                case KeyPanDirectionEnu.Right:
                    x = pixelStep;
                    break;

                case KeyPanDirectionEnu.None:
                    keyPanTimer.Stop();
                    return;
            }

            var count = annots.Count;
            if (count > 0)
            {
                // Need to adjust the step in terms of actual PDF space based on rotation
                var firstPage = annots[0].Page;
                // Rotates the step by the first annotation's page rotation; at 90 an up step (0,
                // s) becomes (-s, 0), at 180 it becomes (0, -s).
                var rotation = firstPage.Rotate % 360;
                switch (rotation)
                {
                    case 90:
                        var dum = x;
                        x = -y;
                        y = dum;
                        break;

                    case 180:
                        x = -x;
                        y = -y;
                        break;

                    case 270:
                        dum = x;
                        x = y;
                        y = -dum;
                        break;

                    case 0: // Nothing is needed for rotation 0..
                        break;
                }
                // The first nudge opens one batch on the first annotation's document; later nudges
                // join it until key panning stops.
                var batchDoc = annots[0].Document;
                if (_batchDoc == null)
                {
                    _batchDoc = batchDoc;
                    Redline.Core.BatchAnnotationManager.Begin(_batchDoc, Mirilix.Properties.Resources.StrMoveMarkups, ctx.GetPagePosition());
                }
                foreach (var annot in annots)
                {
                    var annotRect = ctx.GetAnnotationRect(annot);
                    // Each annotation moves from its current rectangle by the same step, with the
                    // multi-select flag set when more than one is selected.
                    annot.MoveTo(new BBPointF(annotRect.X + x, annotRect.Y + y), multiSelect, true);
                }
            }

            Redline.Core.GetInvoker().Invoke(new HandlerBool(dc.LightRefresh), false);
        }
        else
        {
            var x = 0f;
            var y = 0f;

            // These signs run opposite to the markup nudge for left and right: a left pan moves
            // the view by +25.
            switch (keyPanDirection)
            {
                case KeyPanDirectionEnu.Up:
                    x = 0;
                    y = 25f;
                    break;

                case KeyPanDirectionEnu.Down:
                    x = 0;
                    y = -25f;
                    break;

                case KeyPanDirectionEnu.Left:
                    x = 25f;
                    y = 0;
                    break;

                case KeyPanDirectionEnu.Right:
                    x = -25f;
                    y = 0;
                    break;

                case KeyPanDirectionEnu.None:
                    keyPanTimer.Stop();
                    return;
            }

            if (x != 0 || y != 0)
            {
                // Marshals the move onto the canvas's thread when called from another.
                if (dc.InvokeRequired)
                {
                    dc.Invoke(new MoveRelativeHandler(dc.MoveRelative), x, y);
                }
                else
                {
                    dc.MoveRelative(x, y);
                }

                Redline.Core.GetInvoker().Invoke(new HandlerBool(dc.LightRefresh), false);
            }
        }
    }

    /// <summary>
    /// Only the active canvas draws tool overlays: the container first, then every stacked
    /// interaction from bottom to top, or the default one when the stack is empty. The modal paint
    /// runs on every canvas, last.
    /// </summary>
    public void Paint(DocumentCanvas pDocumentCanvas, DradeZa.PDFGraphics.Rendering.APDFGraphics pGraphics)
    {
        if (pDocumentCanvas == ActiveDocumentCanvas)
        {
            Redline.Core.Container.ProcessPaint(pDocumentCanvas, pGraphics);

            if (InteractionStack.Count > 0)
            {
                foreach (var interAction in InteractionStack)
                {
                    interAction.Paint(pDocumentCanvas, pGraphics);
                }
            }
            else
            {
                CurrentInteraction.Paint(pDocumentCanvas, pGraphics);
            }
        }

        ModalPaintAction?.Invoke(pDocumentCanvas, pGraphics);
    }

    /// <summary>
    /// A paint that a modal job (one that holds the canvas while it runs) draws on every canvas,
    /// last, over all tools.
    /// </summary>
    public Action<DocumentCanvas, DradeZa.PDFGraphics.Rendering.APDFGraphics> ModalPaintAction { get; set; }

    public bool HasModalBehavior => ModalPaintAction != null;

    /// <summary>
    /// Same overlay order for GDI painting, without the container or modal paint.
    /// </summary>
    public void Paint(DocumentCanvas pDocumentCanvas, Graphics pGraphics)
    {
        if (pDocumentCanvas == ActiveDocumentCanvas)
        {
            if (InteractionStack.Count > 0)
            {
                foreach (var interAction in InteractionStack)
                {
                    interAction.Paint(pDocumentCanvas, pGraphics);
                }
            }
            else
            {
                CurrentInteraction.Paint(pDocumentCanvas, pGraphics);
            }
        }
    }

    /// <summary>
    /// Call to immediately draw the InputManager as a quick overlay over the current drawn Graphics object.
    /// </summary>
    public void QuickPaint(Graphics pGraphics)
    {
        // Draws straight onto the given graphics, with no canvas check.
        if (InteractionStack.Count > 0)
        {
            foreach (var interAction in InteractionStack)
            {
                interAction.QuickPaint(pGraphics);
            }
        }
        else
        {
            CurrentInteraction.QuickPaint(pGraphics);
        }
    }

    /// <summary>
    /// Registers an interaction with the InputManager so it can be found and created via SetCurrentInteraction(key).
    /// </summary>
    /// <param name="pKey">A string key to identify this interaction with. Must be unique.</param>
    /// <param name="pLoader">The delegate that constructs and returns the interaction.</param>
    public void RegisterInteraction(string pKey, HandlerStringRetInteractionMode pLoader)
    {
        // Keys are case-sensitive dictionary keys; a duplicate throws rather than replacing the
        // loader.
        if (interactionDict.ContainsKey(pKey))
            throw new Exception("Key already registered");

        interactionDict[pKey] = pLoader;
    }

    /// <summary>
    /// Checks to see if an interaction has been registered to the given key.
    /// </summary>
    public bool ContainsInteraction(string key)
    {
        return interactionDict.ContainsKey(key);
    }

    /// <summary>
    /// Get the current interaction.
    /// </summary>
    public AInteraction CurrentInteraction
    {
        // Top of the stack if any, else the default interaction by key.
        get
        {
            var stackSize = InteractionStack.Count;
            if (stackSize > 0)
                return InteractionStack[stackSize - 1];

            return GetInteraction(defaultInteraction);
        }
    }

    /// <summary>
    /// Cache first, then the registered loader, whose result is cached under the key; the loader
    /// gets the key, so one loader can serve several keys. An unknown key returns null.
    /// </summary>
    public AInteraction GetInteraction(string pKey)
    {
        AInteraction retInteraction = null;
        if (!interactionCache.TryGetValue(pKey, out retInteraction))
        {
            HandlerStringRetInteractionMode handler;
            if (interactionDict.TryGetValue(pKey, out handler))
            {
                retInteraction = handler(pKey);
                interactionCache[pKey] = retInteraction;
            }
        }
        return retInteraction;
    }

    /// <summary>
    /// The interaction just under the given one on the stack; the bottom one is masking the default
    /// interaction; an interaction not on the stack gives null.
    /// </summary>
    internal AInteraction getMaskedInteraction(AInteraction pInteraction)
    {
        var index = InteractionStack.IndexOf(pInteraction);
        if (index > 0)
        {
            return InteractionStack[index - 1];
        }
        else if (index == 0)
        {
            return GetInteraction(defaultInteraction);
        }

        return null;
    }

    //Interaction Controllers

    /// <summary>
    /// Sets the current interaction by key.
    /// </summary>
    /// <param name="pKey">A string key to identify this interaction with.</param>
    public void SetCurrentInteraction(string pKey)
    {
        SetCurrentInteraction(pKey, false);
    }

    /// <summary>
    /// Sets the current interaction by key.
    /// </summary>
    /// <param name="pKey">A string key to identify this interaction with.</param>
    /// <param name="pPush">Whether or not to push the interaction on the stack. If false, clears the stack.</param>
    public void SetCurrentInteraction(string pKey, bool pPush)
    {
        SetCurrentInteraction(pKey, pPush, false);
    }

    /// <summary>
    /// Sets the current interaction by key.
    /// </summary>
    /// <param name="pKey">A string key to identify this interaction with.</param>
    /// <param name="pPush">Whether or not to push the interaction on the stack. If false, clears the stack.</param>
    /// <param name="clearChainedInteraction">Whether the chain of interactions before this one ends.</param>
    public void SetCurrentInteraction(string pKey, bool pPush, bool clearChainedInteraction)
    {
        // Returns before load completes or when security refuses. A different interaction ends
        // sticky mode; Select and PanZoom clear the stack and become the default, any other key is
        // pushed, after clearing the stack unless pPush is set. The new interaction is then
        // initialised and given its cursor unless either side skips cursors.
        try
        {
            if (!Redline.Core.IsRedlineLoadComplete)
                return;

            // An unregistered key yields null; the next call then throws, and the catch below
            // reports it and switches to the default interaction.
            var interAction = GetInteraction(pKey);
            var oldInteraction = CurrentInteraction;
            interAction.BeginInteractionChain(oldInteraction.Key, clearChainedInteraction);

            var ctxDoc = Redline.Core.ActiveDocument;
            var docSec = DradeZa.Security.DocSecurityFlags.SECURITY_FLAGS_NONE;
            if (ctxDoc != null)
                docSec = ctxDoc.DocSecurityFlags;

            //Check security
            if (!interAction.ValidateSecurity(docSec))
                return;

            //Different interaction?
            var diffInteraction = (interAction != oldInteraction);

            var oldInteractionKey = oldInteraction.Key;
            var oldInteractionIsMarkup = false;
            var oldInteractionQDrawViewportsInDrawBuffer = oldInteraction.DrawViewportsInDrawBuffer;

            // Focus moves to the active canvas on a real switch unless
            // SetSkipFocusOnInteractionChange was called first.
            if (diffInteraction && !noFocusSwitch)
                Redline.Core.ActiveDocumentCanvas.Focus();

            if (OnBeforeInteractionModeSwitch != null)
                OnBeforeInteractionModeSwitch(oldInteractionKey, pKey, pPush);

            oldInteraction.OnBeforeInteractionModeSwitch(interAction, pPush);

            if (diffInteraction)
            {
                TempStickyInteractionMode = false;

                switch (pKey)
                {
                    //Special non-pushable, stack clearing interactions
                    case "Select":
                    case "PanZoom":
                        clearInteractionStack();
                        DefaultInteraction = pKey;
                        break;

                    default:
                        if (!pPush)
                            clearInteractionStack();

                        pushInteractionOnStack(interAction);
                        break;
                }

                if (oldInteraction != null)
                {
                    oldInteractionIsMarkup = oldInteraction.IsMarkup;
                }
                
                if (interAction != null)
                {
                    if (OnBeforeInteractionModeInit != null)
                        OnBeforeInteractionModeInit();
                    interAction.Init();
                    // Either side can keep the cursor from being set, the outgoing interaction as
                    // well as the new one.
                    if (!interAction.SkipSetCursor && !oldInteraction.SkipSetCursor)
                        Redline.Core.InputManager.SetDocumentViewCursor(interAction.Cursor);
                }
            }

            autoPanTimer.Enabled = false;

            Redline.Core.Container.ProcessInteractionModeSwitch(oldInteractionKey, pKey);

            if (OnAfterInteractionModeSwitch != null)
                OnAfterInteractionModeSwitch(pKey);

            // A full view refresh when either side is a markup tool or the viewport-drawing mode
            // changes; otherwise a lighter display refresh.
            if (interAction.IsMarkup || oldInteractionIsMarkup || interAction.DrawViewportsInDrawBuffer != oldInteractionQDrawViewportsInDrawBuffer)
                Redline.Core.DoViewRefresh();
            else
                Redline.Core.RefreshDisplay();

            noFocusSwitch = false;
        }
        catch (Exception ex)
        {
            DradeZa.Util.PDFUtil.Report.Err(ex);
            SetDefaultInteraction();
        }
    }

    /// <summary>
    /// Resets interactions top down before dropping them, and drops all cursor snapshots with them.
    /// </summary>
    private void clearInteractionStack()
    {
        for (var i = InteractionStack.Count - 1; i >= 0; i--)
        {
            InteractionStack[i].Reset();
        }

        InteractionStack.Clear();
        interactionStates.Clear();
        RaisePropertyChanged("CurrentInteraction");
    }

    /// <summary>
    /// Snapshots the cursor of the interaction being covered, which may be the default one, before
    /// pushing.
    /// </summary>
    private void pushInteractionOnStack(AInteraction pInteraction)
    {
        var curInteraction = CurrentInteraction;

        var interState = new InteractionState(curInteraction);
        interactionStates[curInteraction] = interState;

        InteractionStack.Add(pInteraction);
        RaisePropertyChanged("CurrentInteraction");
    }

    /// <summary>
    /// Pops the current interaction off the top of the stack, if the stack is empty throws an Exception.
    /// </summary>
    public void PopInteraction()
    {
        var stackSize = InteractionStack.Count;
        if (stackSize == 0)
            throw new Exception("Stack Empty");

        var oldInteraction = CurrentInteraction;
        InteractionStack.RemoveAt(stackSize - 1);
        oldInteraction.Reset();
        RaisePropertyChanged("CurrentInteraction");

        //See if we have a stored InteractionState for the newly current interaction
        var newInteraction = CurrentInteraction;

        InteractionState interState;
        var foundPrior = interactionStates.TryGetValue(newInteraction, out interState);
        if (foundPrior)
        {
            interState.Restore();
            interactionStates.Remove(newInteraction);
        }

        if (OnBeforeInteractionModeInit != null)
            OnBeforeInteractionModeInit();
        newInteraction.Restore();

        Redline.Core.RefreshDisplay();
    }

    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.IInteraction Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.IInteractionManager.CurrentInteraction => CurrentInteraction;

    private void RaisePropertyChanged(string pPropertyName)
    {
        PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(pPropertyName));
    }

    /// <summary>
    /// Counts the number of pushed interactions in the stack.
    /// </summary>
    public int InteractionDepth => InteractionStack.Count;

    /// <summary>
    /// Peeks the interaction at the given stack depth.  E.g. PeekInteraction(0); //current interaction
    /// </summary>
    public AInteraction PeekInteraction(int pDepth)
    {
        // Depth 0 is the top; with stack [A, B, C], depth 1 reads index 3 - 1 - 1 = 1, which is B.
        if (pDepth >= InteractionStack.Count)
            throw new ArgumentOutOfRangeException();

        return InteractionStack[InteractionStack.Count - pDepth - 1];
    }

    /// <summary>
    /// Call just before setting interaction to not switch the panel focus.
    /// </summary>
    public void SetSkipFocusOnInteractionChange()
    {
        noFocusSwitch = true;
    }

    /// <summary>
    /// Sets the current interaction mode only if the passed mode does not equal the current interaction mode
    /// </summary>
    /// <returns> Returns true if the current mode is set to pKey. Otherwise, returns false.</returns>
    public bool SetCurrentInteractionChecked(string pKey)
    {
        // Compares keys, not instances, and returns false when nothing changed.
        if (pKey == CurrentInteraction.Key)
            return false;

        SetCurrentInteraction(pKey);

        return true;
    }

    /// <summary>
    /// The current default interaction mode.
    /// </summary>
    public string DefaultInterractionMode => defaultInteraction;

    /// <summary>
    /// Checks to see if the default interaction is the current interaction.
    /// </summary>
    public bool IsDefaultInteractionMode => (CurrentInteraction.Key == defaultInteraction);

    /// <summary>
    /// Sets the default interaction and sets it as the current interaction.
    /// </summary>
    public void SetDefaultInteraction()
    {
        SetDefaultInteraction(true);
    }

    /// <summary>
    /// Refuses while an IGetPDF interaction is active, leaving flags and interaction as they are.
    /// </summary>
    public bool SetDefaultInteractionAndClearInputFlags()
    {
        var interAction = CurrentInteraction;
        if (interAction is Get.IGetPDF)
            return false;

        ClearInputFlags();
        SetDefaultInteraction(true);
        return true;
    }

    /// <summary>
    /// Sets the default interaction and sets it as the current interaction.
    /// </summary>
    /// <param name="pDoViewRefresh">Whether or not to invalidate the main DocumentCanvas. </param>
    public void SetDefaultInteraction(bool pDoViewRefresh)
    {
        // Runs a full switch, so the stack is cleared and every switch event fires.
        SetCurrentInteraction(defaultInteraction);
        if (pDoViewRefresh)
        {
            Redline.Core.DoViewRefresh(Redline.Core.ActiveDocumentView);
        }
    }

    /// <summary>
    /// Sets the current default interaction mode.
    /// </summary>
    private string DefaultInteraction { set => defaultInteraction = value; }

    /// <summary>
    /// Setting it, either way, restarts the add count at zero.
    /// </summary>
    public bool TempStickyInteractionMode
    {
        get { return _sticky_interactionMode_; }
        set
        {
            _sticky_interactionMode_ = value;
            TempStickyInterractionAddCount = 0;
        }
    }

    /// <summary>
    /// How many markups the current add tool has added while it stayed active (a click outside any
    /// markup while the one just added, of the tool's type, is still the only selection).
    /// </summary>
    public int TempStickyInterractionAddCount { get; set; }

    /// <summary>
    /// Sticky when the temporary flag is on or the Reuse preference is set.
    /// </summary>
    public bool StickyInterractionMode => _sticky_interactionMode_ | APreferences.Keg.Reuse;

    /// <summary>
    /// Select all annotations that can be.
    /// </summary>
    public void SelectAll()
    {
        // Picks unfiltered markups on the active page that are either not replies or are grouped.
        Redline.Core.Container.ProcessSelectAll();

        var dc = ActiveDocumentCanvas;
        var ctx = dc.DocumentContext;
        if (ctx != null)
        {
            var annots = new List<Annotation>();
            foreach(var a in ctx.ActivePage.Annotations)
            {
                var markup = a as AnnotationMarkup;
                if (markup != null && !markup.Filtered && (markup.InReplyTo == null || markup.IsGrouped))
                    annots.Add(a);
            }
            ctx.SelectAnnotations(annots);
        }
    }

    /// <summary>
    /// Select all text on a page.
    /// </summary>
    public void SelectAllText()
    {
        var dc = ActiveDocumentCanvas;
        var ctx = dc.DocumentContext;
        if (ctx == null)
            return;

        var docsec = ctx.Document.DocSecurityFlags;
        // Text selection is refused when the document doesn't allow copying.
        if (!docsec.CanCopy)
            return;

        CurrentInteraction.SelectAllText();
    }

    /// <summary>
    /// Deselect all text on a page.
    /// </summary>
    public void DeselectAllText()
    {
        var ctx = Redline.Core.ActiveDocumentContext;
        if (ctx == null)
            return;

        var docsec = ctx.Document.DocSecurityFlags;
        if (!docsec.CanCopy)
            return;

        // Clears the text selection and asks the interaction to refresh.
        CurrentInteraction.DeselectAllText(pRefresh: true);
    }
}
