/*
 * Runs a floating tool window that sits just above a 3D view control and exposes that scene's
 * navigation, views, animation, projection, render mode, lighting, background, cross-section and
 * transform settings. The constructor builds the strip, hooks application and owner-form events,
 * then attaches to one control and its scene context; Attach and scene-state changes decide
 * whether the bar may appear at all. Scene, animation and document events funnel into
 * RefreshToolStrip, which rereads the scene and resyncs the buttons, while the menu handlers write
 * the user's choices back into the scene. Two timers dim and then hide the bar after the pointer
 * leaves, and a static delegate keeps only one bar visible at a time.
 */
using System.Drawing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Application;
using Mirilix.Core.Application.Rendering.BB3D;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Core.Utilities;
using Mirilix.Core.Localization;
using Mirilix.Framework.Support.Frame;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using Mirilix.Fonts;
using Mirilix.Windows.Tabs.Model3D;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interop;
using Lighting3DEnum = DradeZa.PDFGraphics3D.Lighting3D.Lighting3DEnum;
using ProjectionTypeEnum = DradeZa.PDFGraphics3D.Projection3D.ProjectionTypeEnum;
using RenderState3D = DradeZa.PDFGraphics3D.Scene.RenderState3D;
using CrossSectionManager = DradeZa.PDFGraphics3D.Scene.CrossSectionManager;

namespace Mirilix.Windows.View
{
    public class BB3DHoverBar : FormToolWindowFrame
    {
        /// <summary>
        /// Static, so shared by every hover bar in the process. Each instance adds
        /// HoverBarMadeVisible in its constructor and removes it in CustomDispose, and Show invokes
        /// the delegate with the bar being shown so every other visible bar hides itself. Because
        /// the delegate is static, it holds a reference to each subscribed bar until that bar's
        /// CustomDispose runs.
        /// </summary>
        private static Action<BB3DHoverBar> _hoverBarMadeVisible;

        #region Fields

        /// <summary>
        /// Idle opacity, applied at construction and by the dim timer; Show, Attach and mouse-enter
        /// raise opacity to 1, and Hide drops it to 0.
        /// </summary>
        private const double OPACITY_DIM = 0.9;
        /// <summary>
        /// Milliseconds, the unit Timer.Interval takes: three seconds after the dim timer starts, a
        /// visible bar drops to OPACITY_DIM.
        /// </summary>
        private const int DIM_INTERVAl = 3000;
        /// <summary>
        /// Milliseconds before the hide timer hides the bar; when both timers start together the
        /// bar dims at 3 s and disappears at 5 s.
        /// </summary>
        private const int HIDE_INTERVAl = 5000;
        /// <summary>
        /// The strip that hosts every button; built in LoadToolStrip, handed to InitializeFrame,
        /// and its PreferredSize drives both ClientSize and PreferredContentSize.
        /// </summary>
        private NorraReltrip m_oToolStrip;

        /// <summary>
        /// The attached 3D control; null before Attach and after CustomDispose, which is why almost
        /// every handler checks it before touching Scene.
        /// </summary>
        private BB3DControl m_oBB3DControl = null;

        /// <summary>
        /// The scene context whose BB3DStateChanged event feeds OnBB3DStateChanged; replaced by
        /// Attach and cleared by CustomDispose.
        /// </summary>
        private VisibleSceneContext _visibleSceneContext;

        /// <summary>
        /// Last known location of the owner form; form_Move subtracts it from the form's new
        /// location to get how far the form moved, then stores the new location.
        /// </summary>
        private Point m_oFormLocation;

        /// <summary>
        /// Last location the bar was placed at, kept by SetLocation and OnLocationChanged;
        /// form_Move shifts it by the owner form's movement when the bar is not snapped.
        /// </summary>
        private Point m_oCachedLocation;

        /// <summary>
        /// True while the bar follows the control through SnapPosition; OnResizeEnd recomputes it
        /// from how close the user left the bar to that position.
        /// </summary>
        private bool m_bSnapped;

        /// <summary>
        /// Used as a one-shot: DimTimer_Tick stops it before dimming, so it must be started again
        /// to dim again.
        /// </summary>
        private Timer m_oDimTimer;

        /// <summary>
        /// Stopped by its own tick, by mouse-enter, by any drop-down opening and by HideTimerStop.
        /// </summary>
        private Timer m_oHideTimer;

        private NorraReltripDropDownButton m_oToolStripDropDownButtonNavigate;

        private NorraReltripView3DDropDown m_oToolStripDropDownViews;

        private NorraReltripSplitButton m_oToolStripSplitButtonPlayPause;

        private NorraReltripButton m_oToolStripButtonProjectionType;

        private NorraReltripDropDownButton m_oToolStripDropDownButtonRenderMode;

        private NorraReltripDropDownButton m_oToolStripDropDownButtonLighting;

        private NorraReltripColorPicker m_oToolStripDropDownButtonBackgroundColor;

        private NorraReltripSplitButton m_oToolStripSplitButtonCrossSectionToggle;

        private NorraReltripButton m_oToolStripButtonTransformToggle;

        private NorraReltripDropDownButton m_oToolStripDropDownButtonOptions;

        /// <summary>
        /// Kept as a field so RefreshToolStrip and OnShowMarkupIndicators can set its check mark;
        /// the item is always created, but it is placed on the strip only inside the Options
        /// drop-down.
        /// </summary>
        private NorraReltripMenuItem m_oToolStripMenuItemMarkupIndicator;

        /// <summary>
        /// Resolved from the factory on every access rather than cached.
        /// </summary>
        private IAnalytics Analytics
        {
            get
            {
                return UtilitiesFactory.Worker.GetAnalytics();
            }
        }

        /// <summary>
        /// Set while any drop-down of the strip is open; HideTimerStart and mouse-leave then do not
        /// start the timers, so an open menu is not dimmed away and hidden through those paths.
        /// </summary>
        private bool m_bDropDownOpened = false;

        /// <summary>
        /// Reentrancy guard for RefreshToolStrip, set inside its try block and cleared in its
        /// finally block.
        /// </summary>
        private bool m_bRefreshingToolStrip = false;

        /// <summary>
        /// Passed on to the views drop-down that LoadToolStrip builds.
        /// </summary>
        private readonly IShowMessage _messageManager;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Copy of HoverBarAllowed from the scene context's current state; set by Attach and
        /// OnBB3DStateChanged, and checked together with the Annotation3DShowToolbar preference by
        /// Attach and RefreshToolStrip.
        /// </summary>
        private bool _hoverBarAllowedByState = true;

        /// <summary>
        /// Order matters here: the strip must exist before InitializeFrame receives it and before
        /// UpdateClientSize reads its size, and Attach runs last so the control's events are wired
        /// to a fully built bar.
        /// </summary>
        public BB3DHoverBar(IShowMessage messageManager, BB3DControl bb3DControl, VisibleSceneContext sceneDisplayContext)
        {
            // Fixed size; the client area is sized to the strip rather than by the user.
            Sizable = false;
            _messageManager = messageManager;
            // The form properties are set between SuspendLayout and ResumeLayout(false) so the
            // form does not lay out again after each property.
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(8F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "BB3DHoverBar";
            this.ShowInTaskbar = false;
            this.Text = " ";
            this.ResumeLayout(false);

            // Both timers are created disabled; nothing counts down until Attach, a mouse-leave or
            // a drop-down close starts them.
            m_oDimTimer = new Timer();
            m_oDimTimer.Enabled = false;
            m_oDimTimer.Interval = DIM_INTERVAl;
            m_oDimTimer.Tick += DimTimer_Tick;

            m_oHideTimer = new Timer();
            m_oHideTimer.Enabled = false;
            m_oHideTimer.Interval = HIDE_INTERVAl;
            m_oHideTimer.Tick += HideTimer_Tick;

            // The bar starts at idle opacity; Attach raises it to 1 at the end of construction.
            Opacity = OPACITY_DIM;

            LoadToolStrip();

            // InitializeFrame receives the strip, so it has to follow LoadToolStrip.
            InitializeFrame(m_oToolStrip, true);

            // Application-level hooks are made only when the core object exists; CustomDispose
            // checks the same condition before removing them.
            if (Redline.Core != null)
            {
                Redline.Core.Documents.OnAnnotation3DUpdateView += Documents_OnAnnotation3DUpdateView;
                Redline.Core.OnDocumentContextClosed += Core_OnDocumentContextClosed;
                Redline.Core.OnBeforeDocumentContextSwitch += Core_OnBeforeDocumentContextSwitch;

                // Making the main form the Owner keeps the bar above that form and minimises it
                // with it, and the form's Move event drives form_Move. The form's location is
                // recorded now so the first move yields a correct offset.
                Form frmParent = null;
                Control ctrl = Redline.Core.ParentWindow as Control;
                if (ctrl != null)
                {
                    frmParent = ctrl.FindForm();
                }

                if (frmParent != null)
                {
                    base.Owner = frmParent;
                    m_oFormLocation = frmParent.Location;
                    frmParent.Move += form_Move;
                }
            }

            // CustomDispose runs on Disposed and removes the subscriptions made here and in
            // Attach.
            this.Disposed += CustomDispose;

            // A preference change re-runs RefreshToolStrip, which is also where the toolbar
            // preference gate is read.
            GlobalSceneContext.Annotation3DPreferenceChanged += RefreshToolStrip;

            _hoverBarMadeVisible += HoverBarMadeVisible;
            // Sizes the window to the freshly built strip before the first placement.
            UpdateClientSize();

            // A new bar starts snapped above its control.
            m_bSnapped = true;

            Attach(bb3DControl, sceneDisplayContext);
        }

        /// <summary>
        /// Reverses the subscriptions made by the constructor and Attach, nulling the control and
        /// context fields so later handlers find nothing attached. The owner form is looked up
        /// again from the core's parent window, because no reference to it is kept.
        /// </summary>
        public void CustomDispose(object sender, EventArgs args)
        {
            if (m_oBB3DControl != null)
            {
                m_oBB3DControl.Scene.RenderMetaStateChanged -= RefreshToolStrip;
                // Animation handlers are removed only when the scene has an animation engine.
                if (m_oBB3DControl.Scene.AnimationEngine != null)
                {
                    m_oBB3DControl.Scene.AnimationEngine.AnimationStarted -= RefreshToolStrip;
                    m_oBB3DControl.Scene.AnimationEngine.AnimationStopped -= RefreshToolStrip;
                }
                m_oBB3DControl.Move -= m_oBB3DControl_Move;
                m_oBB3DControl = null;
            }

            if (_visibleSceneContext != null)
            {
                _visibleSceneContext.BB3DStateChanged -= OnBB3DStateChanged;
                _visibleSceneContext = null;
            }

            GlobalSceneContext.Annotation3DPreferenceChanged -= RefreshToolStrip;

            _hoverBarMadeVisible -= HoverBarMadeVisible;

            if (Redline.Core != null)
            {
                Redline.Core.Documents.OnAnnotation3DUpdateView -= Documents_OnAnnotation3DUpdateView;
                Redline.Core.OnDocumentContextClosed -= Core_OnDocumentContextClosed;
                Redline.Core.OnBeforeDocumentContextSwitch -= Core_OnBeforeDocumentContextSwitch;

                Form frmParent = (Redline.Core.ParentWindow as Control)?.FindForm();
                if (frmParent != null)
                {
                    frmParent.Move -= form_Move;
                }
            }
        }

        /// <summary>
        /// Handler for the shared static delegate: the bar that was just shown passes itself in and
        /// is skipped, and every other visible bar hides.
        /// </summary>
        public void HoverBarMadeVisible(BB3DHoverBar visibleHoverBar)
        {
            if (Visible && visibleHoverBar != this)
            {
                Hide();
            }
        }

        #endregion Constructor

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
        }

        /// <summary>
        /// Shows the bar owned by the given control, then places it above the attached control with
        /// the same formula as SnapPosition, at full opacity. When no control is attached or it has
        /// no parent, the method returns right after showing, so no refresh runs and other bars are
        /// not told to hide. Placement uses m_oBB3DControl, not the owner argument.
        /// </summary>
        public void Show(BB3DControl owner)
        {
            base.Show(owner);

            Control ctrlOwner = m_oBB3DControl?.Parent;
            if (ctrlOwner == null)
            {
                return;
            }

            Point screenLoc = ctrlOwner.PointToScreen(Point.Empty);
            Point ctrlLoc = ctrlOwner.PointToScreen(m_oBB3DControl.Location);
            
            // Example: parent client origin on screen at (100, 200), control at (10, 50) within
            // it, bar Height 30. The control's screen point is (110, 250), so X = max(110, 100) =
            // 110 and Y = max(250 − 34, 200) = 216. The Max calls keep the bar from going above or
            // left of the parent's client area.
            Location = new Point(Math.Max(ctrlLoc.X, screenLoc.X),
                Math.Max(ctrlLoc.Y - (Height + 4), screenLoc.Y));

            Opacity = 1;

            RefreshToolStrip();
            // Broadcast last, after the refresh, so other bars hide only once this one is placed
            // and up to date.
            _hoverBarMadeVisible?.Invoke(this);
        }

        /// <summary>
        /// Hides the bar and sets opacity to 0, so the next Show or Attach has to raise it to 1
        /// again. This method hides the inherited Control.Hide, so a call made through a base-type
        /// reference skips the opacity step.
        /// </summary>
        public void Hide()
        {
            base.Hide();
            Opacity = 0;
        }

        /// <summary>
        /// When snapped, the position is recomputed from the control. Otherwise the cached location
        /// is shifted by the owner form's movement: a form moving from (0, 0) to (50, 20) with the
        /// bar at (300, 400) puts the bar at (350, 420). The stored form location is updated in
        /// both cases.
        /// </summary>
        void form_Move(object sender, EventArgs e)
        {
            Form parentWindow = null;
            Control revuParentWindow = Redline.Core.ParentWindow as Control;
            if (revuParentWindow != null)
            {
                parentWindow = revuParentWindow.FindForm();
            }

            if (parentWindow != null)
            {
                Point screen = parentWindow.Location;
                if (m_bSnapped)
                {
                    Snap();
                }
                else
                {
                    int dx = screen.X - m_oFormLocation.X;
                    int dy = screen.Y - m_oFormLocation.Y;
                    SetLocation(new Point(m_oCachedLocation.X + dx, m_oCachedLocation.Y + dy));
                }

                m_oFormLocation = screen;
            }
        }

        /// <summary>
        /// Hides a visible bar when the context it shows is being left for another context on the
        /// same document canvas. Switching to a context on a different canvas, or leaving a context
        /// this bar does not show, leaves the bar as it is.
        /// </summary>
        void Core_OnBeforeDocumentContextSwitch(IDocumentContextCore pOldContext, IDocumentContextCore pNewContext)
        {
            if (Visible && m_oBB3DControl != null)
            {
                if (pOldContext == m_oBB3DControl.DocumentContext)
                {
                    if (pNewContext?.DocumentCanvas == pOldContext?.DocumentCanvas)
                    {
                        Hide();
                    }
                }
            }
        }

        /// <summary>
        /// Closing the attached control's document first stops the hide timer, so no pending hide
        /// tick remains, then hides the bar.
        /// </summary>
        void Core_OnDocumentContextClosed(IDocumentContextCore pDocumentContext)
        {
            if (m_oBB3DControl?.DocumentContext == pDocumentContext)
            {
                HideTimerStop();
                Hide();
            }
        }

        /// <summary>
        /// Refreshes only for updates to the annotation that the attached control shows;
        /// pTransition is not used.
        /// </summary>
        private void Documents_OnAnnotation3DUpdateView(Annotation3D pAnnotation3D, bool pTransition)
        {
            if (pAnnotation3D == m_oBB3DControl.Annotation3D)
            {
                RefreshToolStrip();
            }
        }

        /// <summary>
        /// Does nothing when the same control is passed again, so timers and opacity are reset only
        /// on a real change. Otherwise it detaches the old control and context, stores the new
        /// ones, and wires render-state and animation start and stop events to RefreshToolStrip and
        /// the control's Move to re-snapping. The bar then goes to full opacity with the dim timer
        /// running, and it is refreshed only if both the preference and the state allow it;
        /// otherwise a visible bar hides.
        /// </summary>
        private void Attach(BB3DControl pBB3DControl, VisibleSceneContext context)
        {
            if (m_oBB3DControl != pBB3DControl)
            {
                if (m_oBB3DControl != null)
                {
                    m_oBB3DControl.Scene.RenderMetaStateChanged -= RefreshToolStrip;
                    m_oBB3DControl.Scene.AnimationEngine.AnimationStarted -= RefreshToolStrip;
                    m_oBB3DControl.Scene.AnimationEngine.AnimationStopped -= RefreshToolStrip;
                    m_oBB3DControl.Move -= m_oBB3DControl_Move;
                }

                if (_visibleSceneContext != null)
                {
                    _visibleSceneContext.BB3DStateChanged -= OnBB3DStateChanged;
                }

                _visibleSceneContext = context;
                // Taken from the new context's active state before the control field is replaced.
                _hoverBarAllowedByState = context.ActiveState.HoverBarAllowed;
                m_oBB3DControl = pBB3DControl;

                if (_visibleSceneContext != null)
                {
                    _visibleSceneContext.BB3DStateChanged += OnBB3DStateChanged;
                }

                if (m_oBB3DControl != null)
                {
                    m_oBB3DControl.Scene.RenderMetaStateChanged += RefreshToolStrip;
                    m_oBB3DControl.Scene.AnimationEngine.AnimationStarted += RefreshToolStrip;
                    m_oBB3DControl.Scene.AnimationEngine.AnimationStopped += RefreshToolStrip;
                    m_oBB3DControl.Move += m_oBB3DControl_Move;
                }

                Opacity = 1;

                // Only the dim timer starts here; the hide timer waits for a mouse-leave or a
                // drop-down close.
                m_oDimTimer.Start();

                if (APreferences.Keg.Annotation3DShowToolbar && _hoverBarAllowedByState)
                {
                    // RefreshToolStrip syncs the buttons and re-snaps, but does not itself show a
                    // hidden bar.
                    RefreshToolStrip();
                }
                else if (Visible)
                {
                    Hide();
                }
            }
        }

        /// <summary>
        /// The body is posted with BeginInvoke to the core's invoker, so it runs later and reads
        /// the fields as they are at that point, not as they were when the event fired. With no
        /// control or context the bar hides. A state that forbids the bar hides it; a state that
        /// allows it shows a hidden bar only when the toolbar preference is on, the control is
        /// visible and the state is not the out-of-focus one.
        /// </summary>
        private void OnBB3DStateChanged(VisibleSceneContext context, ABB3DState newState)
        {
            Redline.Core.GetInvoker().BeginInvoke(new Action(
                () =>{
                
                if (m_oBB3DControl == null || _visibleSceneContext == null)
                {
                    Hide();
                    return;
                }
                
                // The flag is stored before the show/hide decision. RefreshToolStrip, reached
                // through Show, sees the new value during this call.
                _hoverBarAllowedByState = newState.HoverBarAllowed;

                if (!newState.HoverBarAllowed)
                {
                    Hide();
                }
                else if (!this.Visible
                         && APreferences.Keg.Annotation3DShowToolbar
                         && m_oBB3DControl != null
                         && m_oBB3DControl.Visible
                         && !(newState is BB3DStateOutOfFocus))
                {
                    Show(m_oBB3DControl);
                }
            }));
        }

        /// <summary>
        /// Any move of the control re-snaps the bar; Snap does nothing when the bar is not snapped.
        /// </summary>
        private void m_oBB3DControl_Move(object sender, EventArgs e)
        {
            Snap();
        }

        /// <summary>
        /// Dims once and stops; a hidden bar keeps the zero opacity that Hide gave it.
        /// </summary>
        private void DimTimer_Tick(object sender, System.EventArgs e)
        {
            m_oDimTimer.Stop();
            if (Visible)
            {
                Opacity = OPACITY_DIM;
            }
        }

        /// <summary>
        /// Stops both timers, then hides the bar if it is visible; an already hidden bar is left as
        /// it is.
        /// </summary>
        private void HideTimer_Tick(object sender, System.EventArgs e)
        {
            m_oDimTimer.Stop();
            m_oHideTimer.Stop();
            if (Visible)
            {
                Hide();
            }
        }

        /// <summary>
        /// Lets callers start the countdown to hiding; the call is ignored while a drop-down is
        /// open.
        /// </summary>
        public void HideTimerStart()
        {
            if (!m_bDropDownOpened)
            {
                m_oHideTimer.Start();
            }
        }

        public void HideTimerStop()
        {
            m_oHideTimer.Stop();
        }

        /// <summary>
        /// Returning true lets the bar appear without taking focus from the window the user is
        /// working in.
        /// </summary>
        protected override bool ShowWithoutActivation
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Sets the client area to exactly the strip's preferred size; the constructor calls it
        /// once after the strip is built.
        /// </summary>
        public void UpdateClientSize()
        {
            Size size = m_oToolStrip.PreferredSize;
            ClientSize = size;
        }

        /// <summary>
        /// Rebuilt from the strip's current preferred size on each read, matching what
        /// UpdateClientSize applies.
        /// </summary>
        protected override Size PreferredContentSize
        {
            get
            {
                return new Size(m_oToolStrip.PreferredSize.Width, m_oToolStrip.PreferredSize.Height); 
            }
        }

        /// <summary>
        /// The navigation type travels in Tag; OnNavigate and RefreshToolStrip cast it back, so
        /// every entry in the Navigate drop-down must carry a BB3DNavigateType.
        /// </summary>
        private ToolStripMenuItem BuildMenuItemNavigate(string pText, string pImageName,
            Annotation3D.BB3DNavigateType pNavigateType)
        {
            return new NorraReltripMenuItem(pText, pImageName, OnNavigate) { Tag = pNavigateType };
        }

        /// <summary>
        /// Tag carries the render mode that OnRenderMode passes to SetRenderMode.
        /// </summary>
        private ToolStripMenuItem BuildMenuItemRenderMode(string pText, RenderMode3D.RenderModeEnum pRenderModeEnum)
        {
            return new NorraReltripMenuItem(pText, null, OnRenderMode) { Tag = pRenderModeEnum };
        }

        /// <summary>
        /// Same as BuildMenuItemRenderMode, except the item starts disabled.
        /// </summary>
        private ToolStripMenuItem BuildMenuItemRenderModeDisabled(string pText, RenderMode3D.RenderModeEnum pRenderModeEnum)
        {
            return new NorraReltripMenuItem(pText, null, OnRenderMode) { Tag = pRenderModeEnum, Enabled = false };
        }

        /// <summary>
        /// Tag carries the lighting mode that OnLighting passes to SetLightingMode.
        /// </summary>
        private ToolStripItem BuildMenuItemLighting(string pText, Lighting3DEnum pLighting3DEnum)
        {
            return new NorraReltripMenuItem(pText, null, OnLighting) { Tag = pLighting3DEnum };
        }

        /// <summary>
        /// Builds every button and drop-down and assembles the strip. The item order in the render
        /// and lighting drop-downs carries meaning: RefreshToolStrip checks their entries by fixed
        /// index, so inserting or moving an entry here means updating those indices too. Each
        /// drop-down hooks the open and close handlers so the timers pause while a menu is open.
        /// </summary>
        private void LoadToolStrip()
        {
            //Navigation
            ToolStripMenuItem itemRotate, itemSpin, itemPan, itemZoom, itemCamera, itemSelect;
            // The Navigate drop-down holds menu items only, with no separators, because
            // RefreshToolStrip and OnNavigate cast each of its entries to a menu item.
            var items = new List<ToolStripMenuItem>();
            items.Add(itemRotate = BuildMenuItemNavigate(CoreLoc.Translated.StrRotate, "_3DRotate", Annotation3D.BB3DNavigateType.Rotate));
            items.Add(itemSpin = BuildMenuItemNavigate(CoreLoc.Translated.StrSpin, "_3DSpin", Annotation3D.BB3DNavigateType.Spin));
            items.Add(itemPan = BuildMenuItemNavigate(CoreLoc.Translated.StrFeaturePan, "_3DPan", Annotation3D.BB3DNavigateType.Pan));
            items.Add(itemZoom = BuildMenuItemNavigate(CoreLoc.Translated.StrToolStripZoom, "_3DZoom", Annotation3D.BB3DNavigateType.Zoom));
            items.Add(itemCamera = BuildMenuItemNavigate(CoreLoc.Translated.StrCamera, "_3DCamera", Annotation3D.BB3DNavigateType.AdaptiveCamera));
            items.Add(itemSelect = BuildMenuItemNavigate(CoreLoc.Translated.StrFeatureSelect, "_3DSelect", Annotation3D.BB3DNavigateType.Select));

            // The named item variables are kept for the initial-state switch at the end of this
            // method.
            m_oToolStripDropDownButtonNavigate = new NorraReltripDropDownButton(CoreLoc.Translated.Str3DNavigation, "_3DSpin", items.ToArray());
            m_oToolStripDropDownButtonNavigate.DisplayStyle = ToolStripItemDisplayStyle.Image;
            m_oToolStripDropDownButtonNavigate.DropDownOpened += ToolStrip_OnDropDownMenuOpen;
            m_oToolStripDropDownButtonNavigate.DropDownClosed += ToolStrip_OnDropDownMenuClose;

            //Home
            var toolStripButtonHome = new NorraReltripButton(CoreLoc.Translated.StrDefaultView, "DefaultView", OnHome);
            toolStripButtonHome.DisplayStyle = ToolStripItemDisplayStyle.Image;

            //Views
            m_oToolStripDropDownViews = new NorraReltripView3DDropDown(_messageManager);
            // The views control hooks the mouse events and also its combo box's drop-down events,
            // so an open views list pauses the timers like any other drop-down.
            m_oToolStripDropDownViews.MouseEnter += ToolStrip_MouseEnter;
            m_oToolStripDropDownViews.MouseLeave += ToolStrip_MouseLeave;
            ((ComboBox)m_oToolStripDropDownViews.DropDown).DropDown += ToolStrip_OnDropDownMenuOpen;
            ((ComboBox)m_oToolStripDropDownViews.DropDown).DropDownClosed += ToolStrip_OnDropDownMenuClose;

            //Animation
            var toolStripMenuPlayPause = new List<ToolStripItem>();
            // Order matters: after its loop, RefreshToolStrip holds the last menu item here, cycle
            // views, and disables it when the annotation has at most one view.
            toolStripMenuPlayPause.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrRotate, null, OnAnimationRotate));
            toolStripMenuPlayPause.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrCycleViews, null, OnAnimationCycleViews));
            m_oToolStripSplitButtonPlayPause = new NorraReltripSplitButton(CoreLoc.Translated.StrPlay, "Play", toolStripMenuPlayPause.ToArray(), CoreLoc.Translated.StrPlay);
            m_oToolStripSplitButtonPlayPause.ButtonClick += OnPlayPause;
            m_oToolStripSplitButtonPlayPause.DisplayStyle = ToolStripItemDisplayStyle.Image;
            m_oToolStripSplitButtonPlayPause.Enabled = true;
            m_oToolStripSplitButtonPlayPause.DropDownOpened += ToolStrip_OnDropDownMenuOpen;
            m_oToolStripSplitButtonPlayPause.DropDownClosed += ToolStrip_OnDropDownMenuClose;
            
            //Projection
            m_oToolStripButtonProjectionType = new NorraReltripButton(CoreLoc.Translated.StrSwitchToPerspective, "_3DPerspective", OnPerspectiveSwitch, CoreLoc.Translated.StrSwitchToPerspective);
            m_oToolStripButtonProjectionType.DisplayStyle = ToolStripItemDisplayStyle.Image;

            //RenderMode + Surface Options
            var toolStripMenuRender = new List<ToolStripItem>();
            // Index order, which RefreshToolStrip relies on: Solid 0, Trans 1, SolidWire 2,
            // SolidOutline 3, ShadedIllustration 4, TransShadedIllustration 5, separator 6,
            // BoundingBox 7, TransparentBoundingBox 8, TransparentBoundingBoxOutline 9, Wire 10,
            // ShadedWire 11, TransWire 12, SolidWireOutline 13, SolidShowEdges 14,
            // SolidShowEdgesShaded 15.
            toolStripMenuRender.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrLineStyleSolid, RenderMode3D.RenderModeEnum.Solid));
            toolStripMenuRender.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrTransparent, RenderMode3D.RenderModeEnum.Trans));
            toolStripMenuRender.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrSolidWireframe, RenderMode3D.RenderModeEnum.SolidWire));
            toolStripMenuRender.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrSolidOutline, RenderMode3D.RenderModeEnum.SolidOutline));
            toolStripMenuRender.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrIllustration, RenderMode3D.RenderModeEnum.ShadedIllustration));
            toolStripMenuRender.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrShadedIllustration, RenderMode3D.RenderModeEnum.TransShadedIllustration));
            toolStripMenuRender.Add(new NorraReltripSeparator());
            toolStripMenuRender.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrBoundingBox, RenderMode3D.RenderModeEnum.BoundingBox));
            toolStripMenuRender.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrTransparentBoundingBox, RenderMode3D.RenderModeEnum.TransparentBoundingBox));
            toolStripMenuRender.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrTransparentBoundingBoxOutline, RenderMode3D.RenderModeEnum.TransparentBoundingBoxOutline));
            toolStripMenuRender.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrWireframe, RenderMode3D.RenderModeEnum.Wire));
            toolStripMenuRender.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrShadedWireframe, RenderMode3D.RenderModeEnum.ShadedWire));
            toolStripMenuRender.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrTransparentWireframe, RenderMode3D.RenderModeEnum.TransWire));
            toolStripMenuRender.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrHiddenWireframe, RenderMode3D.RenderModeEnum.SolidWireOutline));
            toolStripMenuRender.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrVertices, RenderMode3D.RenderModeEnum.SolidShowEdges));
            toolStripMenuRender.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrShadedVertices, RenderMode3D.RenderModeEnum.SolidShowEdgesShaded));

            m_oToolStripDropDownButtonRenderMode = new NorraReltripDropDownButton(CoreLoc.Translated.StrRenderOptions, "_3DRenderMode", toolStripMenuRender.ToArray());
            m_oToolStripDropDownButtonRenderMode.DropDownOpened += ToolStrip_OnDropDownMenuOpen;
            m_oToolStripDropDownButtonRenderMode.DropDownClosed += ToolStrip_OnDropDownMenuClose;

            //Lighting DropDownButton
            var toolStripMenuLighting = new List<ToolStripItem>();
            // Index order, which RefreshToolStrip relies on: Artwork 0, separator 1, Fullbright 2,
            // White 3, Day1 4, Bright 5, Hemi 6, Night 7, Blue 8, Red 9, Cube 10, CAD_Optimized
            // 11, Head 12. Entry 0 is also the one that is disabled when the scene has no artwork
            // lights.
            toolStripMenuLighting.Add(BuildMenuItemLighting(CoreLoc.Translated.StrArtwork, Lighting3DEnum.Artwork));
            toolStripMenuLighting.Add(new NorraReltripSeparator());
            toolStripMenuLighting.Add(BuildMenuItemLighting(CoreLoc.Translated.StrBlendModeNone, Lighting3DEnum.Fullbright));
            toolStripMenuLighting.Add(BuildMenuItemLighting(CoreLoc.Translated.StrWhite, Lighting3DEnum.White));
            toolStripMenuLighting.Add(BuildMenuItemLighting(CoreLoc.Translated.StrDay1, Lighting3DEnum.Day1));
            toolStripMenuLighting.Add(BuildMenuItemLighting(CoreLoc.Translated.StrBright, Lighting3DEnum.Bright));
            toolStripMenuLighting.Add(BuildMenuItemLighting(CoreLoc.Translated.StrPrimaryColor, Lighting3DEnum.Hemi));
            toolStripMenuLighting.Add(BuildMenuItemLighting(CoreLoc.Translated.StrNight, Lighting3DEnum.Night));
            toolStripMenuLighting.Add(BuildMenuItemLighting(CoreLoc.Translated.StrBlue, Lighting3DEnum.Blue));
            toolStripMenuLighting.Add(BuildMenuItemLighting(CoreLoc.Translated.StrRed, Lighting3DEnum.Red));
            toolStripMenuLighting.Add(BuildMenuItemLighting(CoreLoc.Translated.StrCube, Lighting3DEnum.Cube));
            toolStripMenuLighting.Add(BuildMenuItemLighting(CoreLoc.Translated.StrCADOptimized, Lighting3DEnum.CAD_Optimized));
            toolStripMenuLighting.Add(BuildMenuItemLighting(CoreLoc.Translated.StrHeadlamp, Lighting3DEnum.Head));

            m_oToolStripDropDownButtonLighting = new NorraReltripDropDownButton(CoreLoc.Translated.StrLighting, "_3DLighting", toolStripMenuLighting.ToArray());
            m_oToolStripDropDownButtonLighting.DropDownOpened += ToolStrip_OnDropDownMenuOpen;
            m_oToolStripDropDownButtonLighting.DropDownClosed += ToolStrip_OnDropDownMenuClose;

            //Background Color
            m_oToolStripDropDownButtonBackgroundColor = new NorraReltripColorPicker(CoreLoc.Translated.StrBackgroundColor);
            // No eye dropper and no transparent choice; a picked color goes straight to the scene
            // through OnBackColorSelected.
            m_oToolStripDropDownButtonBackgroundColor.ShowEyeDropper = false;
            m_oToolStripDropDownButtonBackgroundColor.AllowTransparent = false;
            m_oToolStripDropDownButtonBackgroundColor.SelectedColorChanged += OnBackColorSelected;

            // Section Plane
            var toolStripMenuSectionType = new List<ToolStripItem>();
            // Entry 0 is the plane toggle and entry 1 the box toggle; RefreshToolStrip and both
            // toggle handlers relabel them by these indices, and entry 2 is never relabelled.
            toolStripMenuSectionType.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrShowCrossSection, "_3DCrossSectionOff", OnSectionPlaneToggle));
            toolStripMenuSectionType.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrShowSectionBox, "_3DSectionBoxOff", OnSectionBoxToggle));
            toolStripMenuSectionType.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrAlignCamaraWithCuttingPlane, null, OnCrossSectionAlignCamara));

            m_oToolStripSplitButtonCrossSectionToggle = new NorraReltripSplitButton(CoreLoc.Translated.StrShowCrossSection, "_3DCrossSectionOff", CoreLoc.Translated.StrShowCrossSection);
            // The button starts wired to the plane toggle; RefreshToolStrip and the toggle
            // handlers later swap it to match the section type in use.
            m_oToolStripSplitButtonCrossSectionToggle.ButtonClick += OnSectionPlaneToggle;
            m_oToolStripSplitButtonCrossSectionToggle.DropDownItems.AddRange(toolStripMenuSectionType.ToArray());
            m_oToolStripSplitButtonCrossSectionToggle.DisplayStyle = ToolStripItemDisplayStyle.Image;
            m_oToolStripSplitButtonCrossSectionToggle.Enabled = true;
            m_oToolStripSplitButtonCrossSectionToggle.DropDownOpened += ToolStrip_OnDropDownMenuOpen;
            m_oToolStripSplitButtonCrossSectionToggle.DropDownClosed += ToolStrip_OnDropDownMenuClose;

            //Transformer
            m_oToolStripButtonTransformToggle = new NorraReltripButton(CoreLoc.Translated.StrTransform, "_3DTransformerOff", OnTransformToggle, CoreLoc.Translated.StrTransform);
            m_oToolStripButtonTransformToggle.DisplayStyle = ToolStripItemDisplayStyle.Image;


            //Options
            m_oToolStripMenuItemMarkupIndicator = new NorraReltripMenuItem(CoreLoc.Translated.StrMarkupIndicators, null, OnShowMarkupIndicators);
            // The check mark starts from the stored preference.
            m_oToolStripMenuItemMarkupIndicator.Checked = APreferences.Keg.Annotation3DShowMarkupIndicators;

            // The Options drop-down, holding markup indicators and hide-toolbar, is added only
            // when a dock tab with this key exists. Otherwise the Options button field stays null,
            // while the markup item is still created and kept up to date by RefreshToolStrip.
            if (Redline.Core.DockTabs["3D Model tree"] != null)
            {
                var toolStripOptions = new List<ToolStripItem>();
                toolStripOptions.Add(m_oToolStripMenuItemMarkupIndicator);
                toolStripOptions.Add(new NorraReltripSeparator());
                toolStripOptions.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrHide3DHoverToolbar, null, OnHideToolbar));

                m_oToolStripDropDownButtonOptions = new NorraReltripDropDownButton(CoreLoc.Translated.StrOptions, "Preferences", toolStripOptions.ToArray());
                m_oToolStripDropDownButtonOptions.DropDownOpened += ToolStrip_OnDropDownMenuOpen;
                m_oToolStripDropDownButtonOptions.DropDownClosed += ToolStrip_OnDropDownMenuClose;


                m_oToolStrip = new NorraReltrip(toolStripButtonHome, m_oToolStripDropDownViews, m_oToolStripSplitButtonPlayPause,
                    new NorraReltripSeparator(),
                    m_oToolStripDropDownButtonNavigate, m_oToolStripButtonProjectionType,
                    m_oToolStripDropDownButtonRenderMode, m_oToolStripDropDownButtonLighting,
                    m_oToolStripDropDownButtonBackgroundColor,
                    m_oToolStripSplitButtonCrossSectionToggle, m_oToolStripButtonTransformToggle,
                    new NorraReltripSeparator(),
                    m_oToolStripDropDownButtonOptions);
            }
            else
            {
                m_oToolStrip = new NorraReltrip(toolStripButtonHome, m_oToolStripDropDownViews, m_oToolStripSplitButtonPlayPause,
                    new NorraReltripSeparator(),
                    m_oToolStripDropDownButtonNavigate, m_oToolStripButtonProjectionType,
                    m_oToolStripDropDownButtonRenderMode, m_oToolStripDropDownButtonLighting,
                    m_oToolStripDropDownButtonBackgroundColor,
                    m_oToolStripSplitButtonCrossSectionToggle, m_oToolStripButtonTransformToggle
                    );   
            }
            m_oToolStrip.GripStyle = ToolStripGripStyle.Hidden;

            //Set Properties for Toolstrip
            m_oToolStrip.Dock = DockStyle.None;
            // The pointer entering or leaving the strip pauses or restarts the dim and hide
            // timers.
            m_oToolStrip.MouseEnter += ToolStrip_MouseEnter;
            m_oToolStrip.MouseLeave += ToolStrip_MouseLeave;

            #region Initial Properties setting

            // Checks the navigate entry that matches the scene's current mode by calling
            // OnNavigate, which also writes the mode back and logs analytics; with no control
            // attached yet, the block is skipped.
            if (m_oBB3DControl != null)
            {
                switch (m_oBB3DControl.Scene.BB3DNavigate)
                {
                    case Annotation3D.BB3DNavigateType.Rotate:
                        OnNavigate(itemRotate, null);
                        break;
                    case Annotation3D.BB3DNavigateType.Spin:
                        OnNavigate(itemSpin, null);
                        break;
                    case Annotation3D.BB3DNavigateType.Pan:
                        OnNavigate(itemPan, null);
                        break;
                    case Annotation3D.BB3DNavigateType.Zoom:
                        OnNavigate(itemZoom, null);
                        break;
                    case Annotation3D.BB3DNavigateType.AdaptiveCamera:
                        OnNavigate(itemCamera, null);
                        break;
                    case Annotation3D.BB3DNavigateType.Select:
                        OnNavigate(itemSelect, null);
                        break;
                }

            }

            #endregion
        }

        /// <summary>
        /// Converts the GDI color to the scene's color type; RefreshToolStrip converts the other
        /// way when painting the picker button.
        /// </summary>
        private void OnBackColorSelected(Color pSelectedColor)
        {
            if (m_oBB3DControl != null)
            {
                m_oBB3DControl.Scene.RenderState.BackgroundColor = pSelectedColor.ToBBColor();
            }
        }

        /// <summary>
        /// Only the hide timer is stopped when a menu opens; the dim timer is left as it is.
        /// </summary>
        private void ToolStrip_OnDropDownMenuOpen(object sender, EventArgs e)
        {
            HideTimerStop();
            m_bDropDownOpened = true;
        }

        /// <summary>
        /// Both timers restart when a menu closes, without checking where the pointer is; the next
        /// mouse-enter stops them again.
        /// </summary>
        private void ToolStrip_OnDropDownMenuClose(object sender, EventArgs e)
        {
            m_bDropDownOpened = false;
            m_oDimTimer.Start();
            m_oHideTimer.Start();
        }

        /// <summary>
        /// The pointer over the bar cancels any pending dim or hide and restores full opacity.
        /// </summary>
        private void ToolStrip_MouseEnter(object sender, EventArgs e)
        {
            m_oDimTimer.Stop();
            m_oHideTimer.Stop();
            Opacity = 1;
        }

        /// <summary>
        /// While a menu is open the timers are left stopped, because the menu's close handler
        /// starts them.
        /// </summary>
        private void ToolStrip_MouseLeave(object sender, EventArgs e)
        {
            if (!m_bDropDownOpened)
            {
                m_oDimTimer.Start();
                m_oHideTimer.Start();
            }
        }

        /// <summary>
        /// Rereads the attached scene and brings each control on the strip in line with it:
        /// navigate checks and icon, the views list, play/pause icon and checks, projection label,
        /// lighting and render-mode checks, background color, cross-section wiring and the
        /// transform icon, then it re-snaps. Calls from another thread repost themselves with
        /// BeginInvoke. Layout and drawing stay suspended during the work and are resumed in
        /// finally, including when the null check inside the try returns early.
        /// </summary>
        public void RefreshToolStrip()
        {
            #region Pre-checks

            // Prevents extraneous reentrancy from the menu updates. In general,
            // this method doesn't change state in response to control status
            // updates, they are updated in response to state changes, but
            // re-verifying here ensures the UI status is definitely correct.
            if (m_bRefreshingToolStrip)
            {
                return;
            }

            // The preference and state gates run before marshalling, on the calling thread, so a
            // call made while the bar is not allowed is dropped rather than queued.
            if (!APreferences.Keg.Annotation3DShowToolbar || !_hoverBarAllowedByState)
            {
                return; //Possible race-condition
            }

            // BeginInvoke posts the same method to the form's thread and returns at once; the
            // posted call passes every pre-check again.
            if (InvokeRequired)
            {
                BeginInvoke(new Handler(RefreshToolStrip));
                return;
            }

            #endregion

            try
            {
                SuspendLayout();
                User32.SuspendDrawing(this);
                // The flag is set only after suspending, and the finally block clears it even when
                // the null check below returns.
                m_bRefreshingToolStrip = true;

                if (m_oBB3DControl == null || m_oBB3DControl.Annotation3D == null)
                {
                    // Probably race-condition, just ignore
                    return;
                }

                #region Navigation + Home

                bool bEnabled = m_oBB3DControl != null && m_oBB3DControl.Annotation3D != null;


                m_oToolStripDropDownButtonNavigate.Enabled = bEnabled;

                m_oToolStripSplitButtonPlayPause.Enabled = bEnabled;

                m_oToolStripButtonProjectionType.Enabled = bEnabled;

                m_oToolStripDropDownButtonRenderMode.Enabled = bEnabled;
                m_oToolStripDropDownButtonLighting.Enabled = bEnabled;
                m_oToolStripDropDownButtonBackgroundColor.Enabled = bEnabled;
                m_oToolStripSplitButtonCrossSectionToggle.Enabled = bEnabled;

                if (m_oBB3DControl != null)
                {
                    // The assignment inside the condition sets each entry's check mark and, for
                    // the entry that matches the scene's mode, copies its icon onto the drop-down
                    // button. If no entry matches, the button keeps its previous icon.
                    foreach (NorraReltripMenuItem item in m_oToolStripDropDownButtonNavigate.DropDownItems.Cast<NorraReltripMenuItem>())
                    {
                        if (item.Checked = (m_oBB3DControl.Scene.BB3DNavigate == (Annotation3D.BB3DNavigateType)item.Tag))
                        {
                            m_oToolStripDropDownButtonNavigate.ImageName = item.ImageName;
                        }
                    }
                }

                #endregion

                #region Views

                if (m_oToolStripDropDownViews != null && !m_oToolStripDropDownViews.IsDisposed)
                {
                    m_oToolStripDropDownViews.RefreshDisplay(m_oBB3DControl.Scene);
                }

                #endregion

                #region Play/Pause

                // An entry is checked only when its text equals the engine's RunningName. After
                // the loop the variable holds the last menu entry, cycle views, which is enabled
                // only with two or more views; an annotation with one view disables it. A null
                // RunningName shows the Play icon, any other value Pause.
                if (m_oBB3DControl.Scene.AnimationEngine != null)
                {
                    string s = m_oBB3DControl.Scene.AnimationEngine.RunningName;
                    ToolStripMenuItem toolStripMenuActivePlayView = null;
                    foreach (ToolStripItem item in m_oToolStripSplitButtonPlayPause.DropDownItems)
                    {
                        toolStripMenuActivePlayView = item as ToolStripMenuItem;
                        if (toolStripMenuActivePlayView != null)
                        {
                            toolStripMenuActivePlayView.Checked = (item.Text == s);
                        }
                    }

                    if (s == null)
                    {
                        m_oToolStripSplitButtonPlayPause.ImageName = "Play";
                    }
                    else
                    {
                        m_oToolStripSplitButtonPlayPause.ImageName = "Pause";
                    }

                    if (toolStripMenuActivePlayView != null)
                    {
                        toolStripMenuActivePlayView.Enabled = (m_oBB3DControl.Annotation3D.Views.Count > 1);
                    }
                }

                #endregion

                #region Projection + Lighting + RenderMode

                // Only the orthographic and perspective types change the button: its label names
                // the type a click switches to, while its icon shows the current one.
                RenderState3D state = m_oBB3DControl.Scene.RenderState;

                // Projection type
                if (state != null)
                {
                    switch (state.Projection.Type)
                    {
                        case ProjectionTypeEnum.Orthographic:
                            m_oToolStripButtonProjectionType.Text = CoreLoc.Translated.StrSwitchToPerspective;
                            m_oToolStripButtonProjectionType.ImageName = "_3DOrthographic";
                            break;
                        case ProjectionTypeEnum.Perspective:
                            m_oToolStripButtonProjectionType.Text = CoreLoc.Translated.StrSwitchToOrthogonal;
                            m_oToolStripButtonProjectionType.ImageName = "_3DPerspective";
                            break;
                    }
                }

                // Lighting setting
                var iIndex = -1;
                foreach (ToolStripItem item in m_oToolStripDropDownButtonLighting.DropDownItems)
                {
                    iIndex++;
                    if (item is ToolStripMenuItem)
                    {
                        (item as ToolStripMenuItem).Checked = false;
                        if (iIndex == 0)
                        {
                            (item as ToolStripMenuItem).Enabled = m_oBB3DControl.Scene.ArtWorkLights != null;
                        }
                    }
                }

                if (state != null)
                {
                    switch (state.LightingMode)
                    {
                        case Lighting3DEnum.Artwork:
                            ((ToolStripMenuItem)m_oToolStripDropDownButtonLighting.DropDownItems[0]).Checked = true;
                            break;
                        case Lighting3DEnum.Night:
                            ((ToolStripMenuItem)m_oToolStripDropDownButtonLighting.DropDownItems[7]).Checked = true;
                            break;
                        case Lighting3DEnum.White:
                            ((ToolStripMenuItem)m_oToolStripDropDownButtonLighting.DropDownItems[3]).Checked = true;
                            break;
                        case Lighting3DEnum.Day1:
                            ((ToolStripMenuItem)m_oToolStripDropDownButtonLighting.DropDownItems[4]).Checked = true;
                            break;
                        case Lighting3DEnum.Bright:
                            ((ToolStripMenuItem)m_oToolStripDropDownButtonLighting.DropDownItems[5]).Checked = true;
                            break;
                        case Lighting3DEnum.Hemi:
                            ((ToolStripMenuItem) m_oToolStripDropDownButtonLighting.DropDownItems[6]).Checked = true;
                            break;
                        case Lighting3DEnum.Blue:
                            ((ToolStripMenuItem)m_oToolStripDropDownButtonLighting.DropDownItems[8]).Checked = true;
                            break;
                        case Lighting3DEnum.Red:
                            ((ToolStripMenuItem)m_oToolStripDropDownButtonLighting.DropDownItems[9]).Checked = true;
                            break;
                        case Lighting3DEnum.Cube:
                            ((ToolStripMenuItem)m_oToolStripDropDownButtonLighting.DropDownItems[10]).Checked = true;
                            break;
                        case Lighting3DEnum.CAD_Optimized:
                            ((ToolStripMenuItem)m_oToolStripDropDownButtonLighting.DropDownItems[11]).Checked = true;
                            break;
                        case Lighting3DEnum.Head:
                            ((ToolStripMenuItem)m_oToolStripDropDownButtonLighting.DropDownItems[12]).Checked = true;
                            break;
                        case Lighting3DEnum.Fullbright:
                            ((ToolStripMenuItem)m_oToolStripDropDownButtonLighting.DropDownItems[2]).Checked = true;
                            break;
                    }
                }

                // Render Mode setting
                foreach (ToolStripItem item in m_oToolStripDropDownButtonRenderMode.DropDownItems)
                {
                    if (item is ToolStripMenuItem)
                    {
                        (item as ToolStripMenuItem).Checked = false;
                    }
                }
                if (state != null)
                {
                    switch (state.RenderMode)
                    {
                        case RenderMode3D.RenderModeEnum.Solid:
                            ((ToolStripMenuItem)m_oToolStripDropDownButtonRenderMode.DropDownItems[0]).Checked = true;
                            break;
                        case RenderMode3D.RenderModeEnum.SolidWire:
                            ((ToolStripMenuItem)m_oToolStripDropDownButtonRenderMode.DropDownItems[2]).Checked = true;
                            break;
                        case RenderMode3D.RenderModeEnum.Trans:
                            ((ToolStripMenuItem)m_oToolStripDropDownButtonRenderMode.DropDownItems[1]).Checked = true;
                            break;

                        case RenderMode3D.RenderModeEnum.TransWire:
                            ((ToolStripMenuItem)m_oToolStripDropDownButtonRenderMode.DropDownItems[12]).Checked = true;
                            break;
                        case RenderMode3D.RenderModeEnum.TransparentBoundingBox:
                            ((ToolStripMenuItem)m_oToolStripDropDownButtonRenderMode.DropDownItems[8]).Checked = true;
                            break;

                        case RenderMode3D.RenderModeEnum.TransparentBoundingBoxOutline:
                            ((ToolStripMenuItem)m_oToolStripDropDownButtonRenderMode.DropDownItems[9]).Checked = true;
                            break;
                        case RenderMode3D.RenderModeEnum.BoundingBox:
                            ((ToolStripMenuItem)m_oToolStripDropDownButtonRenderMode.DropDownItems[7]).Checked = true;
                            break;
                        case RenderMode3D.RenderModeEnum.Wire:
                            ((ToolStripMenuItem)m_oToolStripDropDownButtonRenderMode.DropDownItems[10]).Checked = true;
                            break;
                        case RenderMode3D.RenderModeEnum.ShadedWire:
                            ((ToolStripMenuItem)m_oToolStripDropDownButtonRenderMode.DropDownItems[11]).Checked = true;
                            break;
                        case RenderMode3D.RenderModeEnum.SolidWireOutline:
                            ((ToolStripMenuItem)m_oToolStripDropDownButtonRenderMode.DropDownItems[13]).Checked = true;
                            break;
                        case RenderMode3D.RenderModeEnum.SolidShowEdges:
                            ((ToolStripMenuItem)m_oToolStripDropDownButtonRenderMode.DropDownItems[14]).Checked = true;
                            break;
                        case RenderMode3D.RenderModeEnum.SolidShowEdgesShaded:
                            ((ToolStripMenuItem)m_oToolStripDropDownButtonRenderMode.DropDownItems[15]).Checked = true;
                            break;
                        case RenderMode3D.RenderModeEnum.ShadedIllustration:
                            ((ToolStripMenuItem)m_oToolStripDropDownButtonRenderMode.DropDownItems[4]).Checked = true;
                            break;
                        
                        case RenderMode3D.RenderModeEnum.SolidOutline:
                            ((ToolStripMenuItem)m_oToolStripDropDownButtonRenderMode.DropDownItems[3]).Checked = true;
                            break;
                        case RenderMode3D.RenderModeEnum.TransShadedIllustration:
                            ((ToolStripMenuItem)m_oToolStripDropDownButtonRenderMode.DropDownItems[5]).Checked = true;
                            break;
                        
                    }
                    // The background color shows as the picker button's back color, converted from
                    // the scene's color type and repainted at once.
                    m_oToolStripDropDownButtonBackgroundColor.BackColor = state.BackgroundColor.ToGDIColor();
                    m_oToolStripDropDownButtonBackgroundColor.Invalidate();
                }

                #endregion

                #region Section Border

                ((ToolStripMenuItem)m_oToolStripMenuItemMarkupIndicator).Checked = APreferences.Keg.Annotation3DShowMarkupIndicators;
                
                //Cross Section
                var crossSectionEnabled = m_oBB3DControl.Scene.CrossSectionEnabled;
                // Both possible handlers are removed before one is added back, so the split button
                // ends with exactly one click handler whatever it had before; removing a handler
                // that is not attached does nothing in C#. When there is no cross-section manager,
                // neither handler is added back.
                m_oToolStripSplitButtonCrossSectionToggle.ButtonClick -= OnSectionPlaneToggle;
                m_oToolStripSplitButtonCrossSectionToggle.ButtonClick -= OnSectionBoxToggle;
                
                if (m_oBB3DControl.Scene.RenderState?.CrossSectionManager != null)
                {
                    // For the plane type, the button and entry 0 follow the enabled flag while
                    // entry 1 is reset to its show-box text; the else branch mirrors this for the
                    // box type. The labels name what a click will do: Hide text while enabled,
                    // Show text while disabled.
                    if ((m_oBB3DControl.Scene.RenderState.CrossSectionManager.CurrentType == CrossSectionManager.CrossSectionType.Plane))
                    {
                        m_oToolStripSplitButtonCrossSectionToggle.Text = crossSectionEnabled ? CoreLoc.Translated.StrHideCrossSection : CoreLoc.Translated.StrShowCrossSection;
                        m_oToolStripSplitButtonCrossSectionToggle.ImageName = crossSectionEnabled ? "_3DCrossSectionOn" : "_3DCrossSectionOff";

                        var menuItemCrossSectionToggle = (NorraReltripMenuItem)m_oToolStripSplitButtonCrossSectionToggle.DropDownItems[0];
                        menuItemCrossSectionToggle.Text = m_oToolStripSplitButtonCrossSectionToggle.Text;
                        menuItemCrossSectionToggle.ImageName = crossSectionEnabled ? "_3DCrossSectionOn" : "_3DCrossSectionOff";
                        
                        var menuItemSectionBoxToggle = (NorraReltripMenuItem)m_oToolStripSplitButtonCrossSectionToggle.DropDownItems[1];
                        menuItemSectionBoxToggle.Text = CoreLoc.Translated.StrShowSectionBox;
                        menuItemSectionBoxToggle.ImageName = "_3DSectionBoxOff";
                        
                        m_oToolStripSplitButtonCrossSectionToggle.ButtonClick += OnSectionPlaneToggle;
                    }
                    else
                    {
                        m_oToolStripSplitButtonCrossSectionToggle.Text = crossSectionEnabled ? CoreLoc.Translated.StrHideSectionBox : CoreLoc.Translated.StrShowSectionBox;
                        m_oToolStripSplitButtonCrossSectionToggle.ImageName = crossSectionEnabled ? "_3DSectionBoxOn" : "_3DSectionBoxOff";

                        var menuItemCrossSectionToggle = (NorraReltripMenuItem)m_oToolStripSplitButtonCrossSectionToggle.DropDownItems[0];
                        menuItemCrossSectionToggle.Text = CoreLoc.Translated.StrShowCrossSection;
                        menuItemCrossSectionToggle.ImageName = "_3DCrossSectionOff";

                        var menuItemSectionBoxToggle = (NorraReltripMenuItem)m_oToolStripSplitButtonCrossSectionToggle.DropDownItems[1];
                        menuItemSectionBoxToggle.Text = m_oToolStripSplitButtonCrossSectionToggle.Text;
                        menuItemSectionBoxToggle.ImageName = crossSectionEnabled ? "_3DSectionBoxOn" : "_3DSectionBoxOff";

                        m_oToolStripSplitButtonCrossSectionToggle.ButtonClick += OnSectionBoxToggle;
                    }
                }

                #endregion

                #region Transform Toggle

                // The transform icon follows the scene's TransformerEnabled flag.
                if (m_oBB3DControl.Scene.TransformerEnabled)
                {
                    m_oToolStripButtonTransformToggle.ImageName = "_3DTransformerOn";
                }
                else
                {
                    m_oToolStripButtonTransformToggle.ImageName = "_3DTransformerOff";
                }

                #endregion
                // Re-snaps at the end, once the strip has been updated.
                Snap();
            }
            finally
            {
                // The guard is cleared first so the next refresh can run; layout and drawing
                // resume after it.
                m_bRefreshingToolStrip = false;
                ResumeLayout();
                User32.ResumeDrawing(this);
            }
        }

        #region Event handling from sub StatusBarItem

        /// <summary>
        /// Serves both user clicks and the initial selection in LoadToolStrip, and ignores senders
        /// that are not strip menu items. It clears all checks, copies the entry's icon to the
        /// drop-down, writes the Tag's mode to the scene, calls OnSelectNavigation and logs an
        /// event named after the mode, for example "SelectNavigationModePan" for Pan, then checks
        /// the chosen entry.
        /// </summary>
        private void OnNavigate(object sender, EventArgs e)
        {
            if (m_oBB3DControl == null)
            {
                return;
            }

            NorraReltripMenuItem toolStripMenuItem = sender as NorraReltripMenuItem;
            if (toolStripMenuItem != null)
            {
                foreach (var item in m_oToolStripDropDownButtonNavigate.DropDownItems)
                {
                    ((ToolStripMenuItem)item).Checked = false;
                }
                m_oToolStripDropDownButtonNavigate.ImageName = toolStripMenuItem.ImageName;
                m_oBB3DControl.Scene.BB3DNavigate = (Annotation3D.BB3DNavigateType)toolStripMenuItem.Tag;
                m_oBB3DControl.Scene.OnSelectNavigation(true);

                Analytics.EventTrack(AnalyticsCategory.Markup, "SelectNavigationMode" + m_oBB3DControl.Scene.BB3DNavigate.ToString());

                toolStripMenuItem.Checked = true;
            }

        }

        /// <summary>
        /// Works only while the bar is visible: resets parts, sets the current view to null, then
        /// refreshes so the strip shows the scene's new settings.
        /// </summary>
        private void OnHome(object sender, EventArgs e)
        {
            if (m_oBB3DControl != null && Visible)
            {
                m_oBB3DControl.Scene.ResetParts();
                m_oBB3DControl.Scene.SetAsCurrentView(null, true);
                RefreshToolStrip();
            }

        }

        /// <summary>
        /// Starts the animation when RunningName is null or empty and stops it otherwise; the icon
        /// and checks are updated by RefreshToolStrip through the start and stop events wired in
        /// Attach.
        /// </summary>
        private void OnPlayPause(object sender, EventArgs e)
        {
            if (m_oBB3DControl != null)
            {
                if (String.IsNullOrEmpty(m_oBB3DControl.Scene.AnimationEngine.RunningName))
                {
                    m_oBB3DControl.Scene.AnimationEngine.Start();
                }
                else
                {
                    m_oBB3DControl.Scene.AnimationEngine.Stop();
                }
            }
        }

        /// <summary>
        /// Starts the rotation animation; the strip is brought up to date through the same engine
        /// events.
        /// </summary>
        private void OnAnimationRotate(object sender, EventArgs e)
        {
            if(m_oBB3DControl != null )
                m_oBB3DControl.Scene.AnimationEngine.StartRotation();
        }

        private void OnAnimationCycleViews(object sender, EventArgs e)
        {
            if (m_oBB3DControl != null)
                m_oBB3DControl.Scene.AnimationEngine.StartCycleView();
        }

        /// <summary>
        /// Switches between the two projection types, updates the button directly, then calls
        /// UpdateProjection. If the control, scene, render state or projection is null, the
        /// null-conditional chain yields null, no case matches and nothing happens.
        /// </summary>
        private void OnPerspectiveSwitch(object sender, EventArgs e)
        {
            switch (m_oBB3DControl?.Scene?.RenderState?.Projection?.Type)
            {
                case ProjectionTypeEnum.Orthographic:
                    m_oBB3DControl.Scene.SetProjectionType(ProjectionTypeEnum.Perspective);

                    m_oToolStripButtonProjectionType.Text = CoreLoc.Translated.StrSwitchToOrthogonal;
                    m_oToolStripButtonProjectionType.ImageName = "_3DPerspective";
                    m_oBB3DControl.Scene.UpdateProjection(true);
                    break;
                case ProjectionTypeEnum.Perspective:
                    m_oBB3DControl.Scene.SetProjectionType(ProjectionTypeEnum.Orthographic);

                    m_oToolStripButtonProjectionType.Text = CoreLoc.Translated.StrSwitchToPerspective;
                    m_oToolStripButtonProjectionType.ImageName = "_3DOrthographic";
                    m_oBB3DControl.Scene.UpdateProjection(true);
                    break;
            }
        }

        /// <summary>
        /// Clears every render-mode check, applies the Tag's mode to the render state and checks
        /// the clicked entry; the separator is skipped by the type test.
        /// </summary>
        private void OnRenderMode(object sender, EventArgs e)
        {
            RenderState3D state = m_oBB3DControl?.Scene?.RenderState;
            
            if (state == null)
            {
                return;
            }
            
            ToolStripMenuItem toolStripMenuItem = sender as ToolStripMenuItem;
            if (toolStripMenuItem != null)
            {
                foreach (object item in m_oToolStripDropDownButtonRenderMode.DropDownItems)
                {
                    if (item is ToolStripMenuItem)
                    {
                        (item as ToolStripMenuItem).Checked = false;
                    }
                }

                state.SetRenderMode((RenderMode3D.RenderModeEnum)toolStripMenuItem.Tag);

                toolStripMenuItem.Checked = true;
            }
        }

        /// <summary>
        /// Same pattern as OnRenderMode, except that the lighting mode is set on the scene rather
        /// than on its render state.
        /// </summary>
        private void OnLighting(object sender, EventArgs e)
        {
            var scene = m_oBB3DControl?.Scene;
            if (scene == null)
            {
                return;
            }

            ToolStripMenuItem toolStripMenuItem = sender as ToolStripMenuItem;
            if (toolStripMenuItem != null)
            {
                foreach (object item in m_oToolStripDropDownButtonLighting.DropDownItems)
                {
                    if (item is ToolStripMenuItem)
                    {
                        (item as ToolStripMenuItem).Checked = false;
                    }
                }

                scene.SetLightingMode((Lighting3DEnum)toolStripMenuItem.Tag);
                toolStripMenuItem.Checked = true;
            }
        }

        /// <summary>
        /// Flips TransformerEnabled, then reads it back from the scene for the icon.
        /// </summary>
        private void OnTransformToggle(object sender, EventArgs e)
        {
            if (m_oBB3DControl != null)
            {
                m_oBB3DControl.Scene.TransformerEnabled = !m_oBB3DControl.Scene.TransformerEnabled;
                bool enabled = m_oBB3DControl.Scene.TransformerEnabled;
                m_oToolStripButtonTransformToggle.ImageName = (enabled ? "_3DTransformerOn" : "_3DTransformerOff");
            }
        }
        
        /// <summary>
        /// Passes the inverse of CrossSectionEnabled to EnableSectionPlane, then reads the flag
        /// back so the labels show what the scene actually ended up with. The button and entry 0
        /// get plane text and icon, entry 1 is reset to its show-box text, and the button is
        /// rewired so its next click toggles the plane. OnCrossSectionAlignCamara also calls this.
        /// </summary>
        private void OnSectionPlaneToggle(object sender, EventArgs e)
        {
            if (m_oBB3DControl != null)
            {
                m_oBB3DControl.Scene.EnableSectionPlane(!m_oBB3DControl.Scene.CrossSectionEnabled);
                bool enabled = m_oBB3DControl.Scene.CrossSectionEnabled;
                m_oToolStripSplitButtonCrossSectionToggle.Text = enabled ? CoreLoc.Translated.StrHideCrossSection : CoreLoc.Translated.StrShowCrossSection;
                m_oToolStripSplitButtonCrossSectionToggle.ImageName = enabled ? "_3DCrossSectionOn" : "_3DCrossSectionOff";

                var menuItemCrossSectionToggle = (NorraReltripMenuItem)m_oToolStripSplitButtonCrossSectionToggle.DropDownItems[0];
                menuItemCrossSectionToggle.Text = m_oToolStripSplitButtonCrossSectionToggle.Text;
                menuItemCrossSectionToggle.ImageName = enabled ? "_3DCrossSectionOn" : "_3DCrossSectionOff";

                var menuItemSectionBoxToggle = (NorraReltripMenuItem)m_oToolStripSplitButtonCrossSectionToggle.DropDownItems[1];
                menuItemSectionBoxToggle.Text = CoreLoc.Translated.StrShowSectionBox;
                menuItemSectionBoxToggle.ImageName = "_3DSectionBoxOff";

                m_oToolStripSplitButtonCrossSectionToggle.ButtonClick -= OnSectionPlaneToggle;
                m_oToolStripSplitButtonCrossSectionToggle.ButtonClick -= OnSectionBoxToggle;
                m_oToolStripSplitButtonCrossSectionToggle.ButtonClick += OnSectionPlaneToggle;
            }
        }

        /// <summary>
        /// Mirror of OnSectionPlaneToggle for the section box: entry 1 follows the state, entry 0
        /// is reset to its show-plane text, and the button is rewired to the box toggle.
        /// </summary>
        private void OnSectionBoxToggle(object sender, EventArgs e)
        {
            if (m_oBB3DControl != null)
            {
                m_oBB3DControl.Scene.EnableSectionBox(!m_oBB3DControl.Scene.CrossSectionEnabled);
                bool enabled = m_oBB3DControl.Scene.CrossSectionEnabled;
                m_oToolStripSplitButtonCrossSectionToggle.Text = enabled ? CoreLoc.Translated.StrHideSectionBox : CoreLoc.Translated.StrShowSectionBox;
                m_oToolStripSplitButtonCrossSectionToggle.ImageName = enabled ? "_3DSectionBoxOn" : "_3DSectionBoxOff";

                var menuItemCrossSectionToggle = (NorraReltripMenuItem)m_oToolStripSplitButtonCrossSectionToggle.DropDownItems[0];
                menuItemCrossSectionToggle.Text = CoreLoc.Translated.StrShowCrossSection;
                menuItemCrossSectionToggle.ImageName = "_3DCrossSectionOff";

                var menuItemSectionBoxToggle = (NorraReltripMenuItem)m_oToolStripSplitButtonCrossSectionToggle.DropDownItems[1];
                menuItemSectionBoxToggle.Text = m_oToolStripSplitButtonCrossSectionToggle.Text;
                menuItemSectionBoxToggle.ImageName = enabled ? "_3DSectionBoxOn" : "_3DSectionBoxOff";

                m_oToolStripSplitButtonCrossSectionToggle.ButtonClick -= OnSectionPlaneToggle;
                m_oToolStripSplitButtonCrossSectionToggle.ButtonClick -= OnSectionBoxToggle;
                m_oToolStripSplitButtonCrossSectionToggle.ButtonClick += OnSectionBoxToggle;
            }
        }
        
        /// <summary>
        /// Needs an annotation as well as a control; when no cross-section is enabled it turns the
        /// plane on first, then aligns the camera.
        /// </summary>
        private void OnCrossSectionAlignCamara(object sender, EventArgs e)
        {
            if (m_oBB3DControl != null && m_oBB3DControl.Annotation3D != null)
            {
                if (!m_oBB3DControl.Scene.CrossSectionEnabled)
                {
                    OnSectionPlaneToggle(sender, e);
                }
                m_oBB3DControl.Scene.AlignCameraWithCuttingPlane();
            }
        }
        
        /// <summary>
        /// Passes the inverse of the stored preference to the scene, then sets the check mark from
        /// the preference as it stands after the call, not from the value that was passed.
        /// </summary>
        private void OnShowMarkupIndicators(object sender, EventArgs e)
        {
            if (m_oBB3DControl == null)
            {
                return;
            }
            
            m_oBB3DControl?.Scene?.SetShowMarkupIndicator(!APreferences.Keg.Annotation3DShowMarkupIndicators);
            ((ToolStripMenuItem)m_oToolStripMenuItemMarkupIndicator).Checked = APreferences.Keg.Annotation3DShowMarkupIndicators;
        }

        /// <summary>
        /// Clears the shared toolbar preference, then hides this bar. With the preference off,
        /// RefreshToolStrip returns early, Attach hides, and OnBB3DStateChanged does not show, for
        /// every bar that reads it.
        /// </summary>
        private void OnHideToolbar(object sender, EventArgs e)
        {
            APreferences.Keg.Annotation3DShowToolbar = false;
            Hide();
        }
        
        #endregion

        /// <summary>
        /// Moves only a snapped bar with a control attached; SetLocation also updates the cached
        /// location.
        /// </summary>
        public void Snap()
        {
            if (m_bSnapped && m_oBB3DControl != null)
            {
                SetLocation(SnapPosition);
            }
        }

        /// <summary>
        /// Same formula as Show: the bar's bottom edge sits 4 px above the control, clamped to the
        /// parent's client top-left. Example: parent origin (100, 200), control at (0, 20), Height
        /// 30 gives X = max(100, 100) = 100 and Y = max(220 − 34, 200) = 200. With no control or no
        /// parent it returns Point.Empty, the screen origin.
        /// </summary>
        private Point SnapPosition
        {
            get
            {
                if (m_oBB3DControl != null && m_oBB3DControl.Parent != null)
                {
                    Control parent = m_oBB3DControl.Parent;

                    Point screenLocation = parent.PointToScreen(Point.Empty);

                    Point controlLocation = parent.PointToScreen(m_oBB3DControl.Location);
                    Point point = new Point(Math.Max(controlLocation.X, screenLocation.X),
                        Math.Max(controlLocation.Y - (Height + 4), screenLocation.Y));
                    return point;
                }
                return Point.Empty;
            }
        }
        /// <summary>
        /// When the user finishes moving or resizing, the bar snaps if both axes are within 32 px
        /// of SnapPosition. Left at (120, 210) with the snap point at (110, 216), the differences
        /// are 10 and 6, so it snaps. Left at (200, 216), the X difference of 90 unsnaps it, and
        /// from then on form_Move keeps its offset instead.
        /// </summary>
        protected override void OnResizeEnd(EventArgs e)
        {
            base.OnResizeEnd(e);

            Point point = Location;
            Point controlLocation = SnapPosition;
            if (Math.Abs(point.X - controlLocation.X) < 32 && Math.Abs(point.Y - controlLocation.Y) < 32)
            {
                m_bSnapped = true;
                Snap();
            }
            else
            {
                m_bSnapped = false;
            }

        }

        /// <summary>
        /// The cache is set before Location so form_Move's offset uses it; OnLocationChanged then
        /// stores the same value again.
        /// </summary>
        private void SetLocation(Point pPoint)
        {
            m_oCachedLocation = pPoint;
            Location = pPoint;
        }

        /// <summary>
        /// Keeps the cache in line with any location change, including those not made through
        /// SetLocation.
        /// </summary>
        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
            m_oCachedLocation = Location;
        }
    }
}
