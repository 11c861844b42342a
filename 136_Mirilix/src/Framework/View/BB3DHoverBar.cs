/*
 * Hosts a borderless tool window with one toolbar that reads and changes the 3D scene of a single
 * attached BB3DControl. The constructor builds the toolbar items, sets up two timers and
 * subscribes to core color, view-update and document-close events. It also follows the main
 * window's Move event so the bar moves with it. Attach and Detach bind or release the control.
 * RefreshToolStrip copies the scene's navigation, views, animation, projection, lighting, render
 * mode, background color, cross section and transformer state into the items. Click handlers write
 * changes back to the scene, repaint the control and ask the model tree tab to update. A
 * re-entrancy flag, a menu-open flag and a selection-update flag coordinate these paths, and Snap,
 * SetPosition and the auto-snap flag decide where the bar sits.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using System.Data;
using System.Drawing.Drawing2D;
using Mirilix.Framework.Dependencies;
using Mirilix.Properties;
using Mirilix.Framework.Support.Frame;
using Mirilix.Framework.Tabs;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using DradeZa.Util;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI.DropDown;
using Mirilix.Utilities.GUI.Support;
using static Mirilix.Utilities.GUI.Support.ColorUtil;
using DradeZa.Util;
using Mirilix.Core.Graphics;
using Mirilix.Windows.PDF;

namespace Mirilix.Framework.View
{
   /// <summary>
   /// Floating toolbar for navigating and rendering the 3D content shown by a BB3DControl
   /// </summary>
   public class BB3DHoverBar : FormToolWindowFrame
   {
      /// <summary>
      /// Shared by every instance; the indicator image is created once, the first time
      /// MarkupIndicatorImage is read.
      /// </summary>
      private static Lazy<Image> imageLoader;

      /// <summary>
      /// Holds every toolbar item. It is created inside InitializeComponent and must exist before
      /// InitializeFrame and UpdateClientSize run, because both read it.
      /// </summary>
      private MirilixToolStrip m_tbs;

      /// <summary>
      /// The one control this bar drives. It is null before Attach and after Detach, and most
      /// handlers test it before touching the scene.
      /// </summary>
      private BB3DControl m_BB3DControl;

      /// <summary>
      /// Last known screen location of the main form. The main-window Move handler subtracts it
      /// from the new location to get how far the window moved.
      /// </summary>
      private Point m_mainFrmPT;

      /// <summary>
      /// Where the bar was last placed. SetPosition and OnLocationChanged both write it, so it also
      /// reflects user drags; it is the base for the offset when auto-snap is off.
      /// </summary>
      private Point m_SnapPosition;

      /// <summary>
      /// When true, Snap places the bar above the control. OnResizeEnd clears it when the user
      /// leaves the bar 32 px or more from the snap point, and sets it again when the bar is
      /// dropped near that point.
      /// </summary>
      private bool m_AutoSnapMode;

      /// <summary>
      /// Runs for 3000 ms after the bar is shown at full opacity; its tick only dims the bar back
      /// to 0.90.
      /// </summary>
      private System.Windows.Forms.Timer m_TimerShowTime;

      /// <summary>
      /// Runs for 5000 ms; its tick hides the bar. It is started on mouse leave and menu close, and
      /// stopped on mouse enter and menu open.
      /// </summary>
      private System.Windows.Forms.Timer m_TimerFadeOut;

      /// <summary>
      /// Navigation drop-down; its image is copied from whichever navigation item is checked.
      /// </summary>
      private NorraReltripDropDownButton BBhomeButton;

      /// <summary>
      /// List of views. Its item order is the order of Annotation3D.Views, so a combo index is used
      /// directly as a view index.
      /// </summary>
      private ToolStripComboBox BBcboViews;

      /// <summary>
      /// The main part of the split button starts or stops animation. The drop-down starts a
      /// rotation or a view cycle.
      /// </summary>
      private NorraReltripSplitButton BBtransformer;

      /// <summary>
      /// Shows the projection that a click switches to, not the current one.
      /// </summary>
      private ToolStripButton BBprojectionType;

      private NorraReltripDropDownButton BBrenderMode;

      private NorraReltripDropDownButton BBlightingMode;

      /// <summary>
      /// Background color button; BBbgColor_Paint draws a swatch of the scene's background color on
      /// it.
      /// </summary>
      private NorraReltripDropDownButton bgButton;

      /// <summary>
      /// Exactly one ButtonClick handler is kept on this button, either BBcrosssection_Click or
      /// BBsectionbox_Click, depending on whether a section plane or a section box is in use.
      /// </summary>
      private NorraReltripSplitButton BBcrosssection;

      private ToolStripButton BBtransform;

      /// <summary>
      /// Created only when a "3D Model tree" dock tab exists at construction, and null otherwise,
      /// so each use tests it first.
      /// </summary>
      private NorraReltripDropDownButton BBOverFlowMenu;

      /// <summary>
      /// Its check mark mirrors the Annotation3DShowMarkupIndicators preference.
      /// </summary>
      private ToolStripMenuItem miMarkupIndicators;

      /// <summary>
      /// True while the render, lighting or background drop-down is open; while it is set,
      /// mouseLeave and HideTimerStart do not start the fade-out.
      /// </summary>
      private bool m_bCurrentlyMenuOpen;

      /// <summary>
      /// Re-entrancy guard for RefreshToolStrip; it is set during the refresh and cleared in its
      /// finally block.
      /// </summary>
      private bool s_InRefreshToolStrip;

      /// <summary>
      /// True while RefreshToolStrip rewrites the combo selection, so
      /// BBcboViews_SelectedIndexChanged ignores selection changes made by code.
      /// </summary>
      private bool m_updatingChecks;

      /// <summary>
      /// Runs once per type, before the first use of the class.
      /// </summary>
      static BB3DHoverBar()
      {
         // Only the factory is stored here; the resource is fetched when Value is first read.
         imageLoader = new Lazy<Image>(() => Resources._3d_markup_16x16);
      }

      /// <summary>
      /// Image drawn beside views that have markups
      /// </summary>
      internal static Image MarkupIndicatorImage
      {
         get
         {
            return imageLoader.Value;
         }
      }

      /// <summary>
      /// Default constructor
      /// </summary>
      public BB3DHoverBar()
      {
         s_InRefreshToolStrip = false;

         m_BB3DControl = null;

         m_bCurrentlyMenuOpen = false;

         m_updatingChecks = false;

         // The bar has a fixed size; it follows the toolbar's preferred size through
         // UpdateClientSize.
         Sizable = false;

         // Layout is suspended so the scaling and window properties are applied together, then
         // resumed without a forced layout pass.
         this.SuspendLayout();
         {
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

            this.Name = "BB3DHoverBar";
            this.ShowInTaskbar = false;
            // A single space, not an empty string, is used as the window text.
            this.Text = " ";
         }
         this.ResumeLayout(false);

         //
         // Set up the timers first
         //
         //
         // Total display time timer
         //
         m_TimerShowTime = new System.Windows.Forms.Timer();
         m_TimerShowTime.Enabled = false;
         // 3 seconds at full opacity before dimming.
         m_TimerShowTime.Interval = 3000;
         m_TimerShowTime.Tick += new EventHandler(TimerShowTime_Tick);
         //
         // Time out timer
         //
         m_TimerFadeOut = new System.Windows.Forms.Timer();
         m_TimerFadeOut.Enabled = false;
         // 5 seconds without the mouse over the bar before it hides.
         m_TimerFadeOut.Interval = 5000;
         m_TimerFadeOut.Tick += new EventHandler(TimerFadeOut_Tick);

         //
         // Set with opacity
         //
         this.Opacity = 0.90;

         //
         // Init the BB ToolStrip class
         //
         InitializeComponent();
         // Needs m_tbs from InitializeComponent; the frame is custom unless classic UI mode is on.
         InitializeFrame(m_tbs, !WinPreferences.Keg.UIClassicMode);

         // Without a core, no events are subscribed and the bar does not follow the main window.
         if (Redline.Core != null)
         {
            //
            // Register for close events - keys and context settings
            //
            Redline.Core.OnColorUpdate += new Handler(Core_OnColorUpdate);
            // Any 3D view update, camera or not, refreshes the whole toolbar.
            Redline.Core.Documents.OnAnnotation3DUpdateView += new HandlerAnnotation3DBool(Annotation3D_OnUpdateView);
            // Routes to the Hide(DocumentContext) overload, which also stops the fade-out timer.
            Redline.Core.OnDocumentContextClosed += new HandlerDocumentContext(this.Hide);

            Form _main = null;

            // If the parent window is not a WinForms Control, no main form is found and move
            // tracking is skipped.
            var _c = Redline.Core.ParentWindow as Control;
            if (_c != null)
            {
               _main = _c.FindForm();
            }

            if (_main != null)
            {
               // Baseline for the first move delta.
               m_mainFrmPT = _main.Location;

               //
               // Integration with the main application window.  This has two purposes:
               // 1) The PDFBeam 3D bar should always stay on top of the main window
               // 2) When the main window moves, we want the 3D hower bar to move relative to its parent window.
               //
               _main.Move += delegate
               {
                  // The main form is looked up again on every move rather than reusing the form
                  // found at construction.
                  Form main = null;
                  {
                     Control c = Redline.Core.ParentWindow as Control;
                     if (c != null)
                     {
                        main = c.FindForm();
                     }
                  }

                  if (main != null)
                  {
                     Point ptMainLoc = main.Location;

                     // In auto-snap mode the bar goes back above the control; the delta below is
                     // not used.
                     if (m_AutoSnapMode)
                     {
                        this.Snap();
                     }
                     else
                     {
                        // Worked example: the main window moves from (100,100) to (130,90), giving
                        // a delta of (30,-10); a bar last placed at (400,200) moves to (430,190).
                        int posX = ptMainLoc.X - m_mainFrmPT.X;
                        int posY = ptMainLoc.Y - m_mainFrmPT.Y;

                        SetPosition(new Point(m_SnapPosition.X + posX, m_SnapPosition.Y + posY));
                     }

                     // Resets the baseline so the next Move applies only its own delta.
                     m_mainFrmPT = ptMainLoc;
                  }
               };
            }
         }

         //
         // Start the toolbar size init
         //
         UpdateClientSize();

         //Re-enable Auto-Snap Mode on default
         m_AutoSnapMode = true;

         //
         // Init the Look for the toolbar
         //
         Core_OnColorUpdate();
      }

      /// <summary>
      /// Both arguments are ignored; every update refreshes the full toolbar.
      /// </summary>
      void Annotation3D_OnUpdateView(Annotation3D view, bool isCamera)
      {
         RefreshToolStrip();
      }

      /// <summary>
      /// Called when a document context is closed
      /// </summary>
      void Hide(DocumentContext obj)
      {
         // Stops the pending fade-out before hiding so the timer is not left running.
         HideTimerStop();
         this.Hide();
      }

      /// <summary>
      /// Called when we attach to a BB3DControl class type.  
      /// Attach is called automatically from the BB3DControl.CreateHandle method.
      /// This object can only attach to ONE BB3DControl, but it is possible for the 
      /// BB3DControl to detach and attach to itself
      /// </summary>
      /// <param name="pBB3DControl">A BB3DControl class type for attaching the 3D hover bar</param>
      public void Attach(BB3DControl pBB3DControl)
      {
         //
         // This method should be called when the parent BB3DControl is created.
         //
         if (m_BB3DControl != pBB3DControl)
         {
            // Runs only for a different control, so attaching the same control twice does not
            // subscribe its Move handler twice.
            m_BB3DControl = pBB3DControl;
            m_BB3DControl.Move += new EventHandler(m_BB3DControl_Move);
            // The bar starts fully opaque; the show timer later dims it to 0.90.
            this.Opacity = 1f;
            m_TimerShowTime.Start();

            // Copies the new control's scene state into the items and snaps the bar into place.
            RefreshToolStrip();
         }
      }

      /// <summary>
      /// Called when we detach from a BB3DControl class type.  
      /// Detach is called automatically from the BB3DControl.CreateHandle method.
      /// </summary>
      /// <param name="pBB3DControl">A BB3DControl class type for detaching the 3D hover bar</param>
      public void Detach(BB3DControl pBB3DControl)
      {
         //
         // This method should be called whe the parent BB3DControl is destroyed.
         //
         if (m_BB3DControl == pBB3DControl)
         {
            // A new delegate instance unsubscribes the earlier one because delegates compare equal
            // by target and method.
            m_BB3DControl.Move -= new EventHandler(m_BB3DControl_Move);
            m_BB3DControl = null;
            // This calls the parameterless Hide of the form, not the DocumentContext overload, so
            // the timers are not stopped here.
            this.Hide();
         }
      }

      /// <summary>
      /// Called when the BB3DControl that the 3D hover bar is attached to moves. 
      /// The 3D hover bar should keep the same position relative to the BB3DControl.
      /// </summary>
      void m_BB3DControl_Move(object sender, EventArgs e)
      {
         //
         // Opengl control has moved - move the toolbox
         //
         this.Snap();
      }

      /// <summary>
      /// Called to show the 3D hover bar for a few seconds
      /// </summary>
      void TimerShowTime_Tick(object sender, EventArgs e)
      {
         // Total time showing the toolbar
         m_TimerShowTime.Stop();

         //just reset the opasity to look like a new form
         if (this.Visible)
         {
            // The tick only dims a visible bar; hiding is left to the fade-out timer.
            this.Opacity = 0.90;
         }
      }

      /// <summary>
      /// Called to remove the 3D hover bar after not showing it for a while
      /// </summary>
      void TimerFadeOut_Tick(object sender, EventArgs e)
      {
         // Both timers stop, so a hidden bar has no pending dim or hide.
         m_TimerShowTime.Stop();
         m_TimerFadeOut.Stop();
         if (this.Visible)
         {
            this.Hide();
         }
      }

      /// <summary>
      /// Called to start the timer to remove the 3D hover bar after not showing it for a while
      /// </summary>
      public void HideTimerStart()
      {
         // While a drop-down is open the fade-out is not started; SetBBToStop starts it when the
         // menu closes.
         if (!m_bCurrentlyMenuOpen)
         {
            m_TimerFadeOut.Start();
         }
      }

      /// <summary>
      /// Called to stop the timer to remove the 3D hover bar after not showing it for a while
      /// </summary>
      public void HideTimerStop()
      {
         // Only the fade-out is stopped; a running show timer still dims the bar.
         m_TimerFadeOut.Stop();
      }

      /// <summary>
      ///  Returns the preferred location for the 3D hover bar 
      ///  which is just above the BB3DControl
      /// </summary>
      private Point PreferedSnapPosition
      {
         get
         {
            // With no control attached this returns Point.Empty.
            if (m_BB3DControl != null)
            {
               // Both points below are converted through the parent, so they are in screen
               // coordinates.
               Control parent = m_BB3DControl.Parent;
               // The parent's screen origin serves purely as a lower clamp.
               Point app = parent.PointToScreen(Point.Empty);
               // The control's Location is relative to its parent, so this gives the control's
               // top-left corner on screen.
               Point pt = parent.PointToScreen(m_BB3DControl.Location);

               // The bar sits its own height plus 4 px above the control, but never left of or
               // above the parent's client origin. Example: parent origin (50,80), control at
               // (60,100), bar height 30: X = max(60,50) = 60, Y = max(100-34,80) = 80.
               return new Point(Math.Max(pt.X, app.X), Math.Max(pt.Y - (this.Height + 4), app.Y));
            }

            //Shouldn't happen, but just in case
            return Point.Empty;
         }
      }

      /// <summary>
      /// The bar is shown without taking focus from the window the user is working in.
      /// </summary>
      protected override bool ShowWithoutActivation { get { return true; } }

      /// <summary>
      /// Changes the size of the toolbar
      /// </summary>
      public void UpdateClientSize()
      {
         // Fits the client area to the toolbar; it is called again whenever the frame style
         // changes.
         Size preferredSize = m_tbs.PreferredSize;
         ClientSize = preferredSize;
      }

      /// <summary>
      /// Called when the BB3DControl is created to size the 3D hover bar and set its desired relative position
      /// </summary>
      protected override Size PreferredContentSize
      {
         get 
         { 
            // Both dimensions come from the toolbar's preferred size.
            Size preferedSize = m_tbs.PreferredSize;
            return new Size(preferedSize.Width, m_tbs.PreferredSize.Height);
         }
      }

      /// <summary>
      /// Called when the look of the editor has changed and not the look of the 3D hover bar
      /// </summary>
      void Core_OnColorUpdate()
      {
         // Repaints first so the new colors show even when the frame mode is unchanged.
         this.Refresh();

         //
         // Toggle the classic mode with the resource here since is should be initiated when this is created
         //
         bool newClassicMode = BB_COLOR_TABLE.ClassicMode;
         {
            // The frame is custom only outside classic mode. It changes only when the mode
            // actually flips, and then the size and the snap position are recalculated because the
            // frame affects the window size.
            bool newCustomFrame = !newClassicMode;
            if (newCustomFrame != this.CustomFrame)
            {
               this.CustomFrame = newCustomFrame;

               UpdateClientSize();

               Snap();
            }
         }

         // Reapplies drop-down styling after a color change; BBOverFlowMenu is absent when no
         // model tree tab existed.
         UpdateDropDownButton(BBhomeButton);
         UpdateSplitButton(BBtransformer);
         UpdateDropDownButton(BBrenderMode);
         UpdateDropDownButton(BBlightingMode);
         UpdateSplitButton(BBcrosssection);
         if (BBOverFlowMenu != null)
         {
            UpdateDropDownButton(BBOverFlowMenu);
         }
      }

      /// <summary>
      /// Build a menu for the navigation
      /// </summary>
      private ToolStripMenuItem AddNavigateMenuItem(string text, Image image, Annotation3D.BB3DNavigateType tagNavType)
      {
         // The Tag carries the navigation type, which ChangeNavigateModel and RefreshToolStrip
         // cast back.
         ToolStripMenuItem ret = new ToolStripMenuItem(text, image, new EventHandler(ChangeNavigateModel))
         {
            Tag = tagNavType,
         };

         return ret;
      }

      /// <summary>
      /// Build a menu for the rendering
      /// </summary>
      private ToolStripMenuItem AddItemRenderMode(string text, RenderMode3D.RenderModeEnum tagRenderMode)
      {
         // The Tag carries the render mode, which RenderingMenuClicked casts back.
         ToolStripMenuItem ret = new ToolStripMenuItem(text, null, new EventHandler(RenderingMenuClicked))
         {
            Tag = tagRenderMode,
         };

         return ret;
      }

      /// <summary>
      /// Build a menu for the rendering that is not currenly enabled
      /// </summary>
      private ToolStripMenuItem AddItemRenderModeNotEnabled(string text, RenderMode3D.RenderModeEnum tagRenderMode)
      {
         ToolStripMenuItem ret = new ToolStripMenuItem(text, null, new EventHandler(RenderingMenuClicked))
         {
            Tag = tagRenderMode,
            Enabled = false
         };

         return ret;
      }

      /// <summary>
      /// Build a menu for the lights
      /// </summary>
      private ToolStripItem AddItemLightingMode(string text, Lighting3D.Lighting3DEnum tagLightingMode)
      {
         // The Tag carries the lighting mode, which LightingMenuClicked casts back.
         ToolStripMenuItem ret = new ToolStripMenuItem(text, null, new EventHandler(LightingMenuClicked))
         {
            Tag = tagLightingMode,
         };

         return ret;
      }

      /// <summary>
      /// The default settings for the UI and Logic
      /// </summary>
      private void InitializeComponent()
      {
         //
         // Build the NavigateModel Selector
         //
         //
         //Rotation Model Chooser
         //
         ToolStripMenuItem menuRotate, menuSpin, menuPan, menuZoom, menuCam, menuSelect;
         List<ToolStripMenuItem> listMenuItems = new List<ToolStripMenuItem>()
         {
            //new 3D Navigations
            (menuRotate = this.AddNavigateMenuItem(Resources.StrRotate, Resources._3d_rotate, Annotation3D.BB3DNavigateType.Rotate)),
            (menuSpin = this.AddNavigateMenuItem(Resources.StrSpin, Resources._3d_spin, Annotation3D.BB3DNavigateType.Spin)),
            (menuPan = this.AddNavigateMenuItem(Resources.StrPan, Resources._3d_pan, Annotation3D.BB3DNavigateType.Pan)),
            (menuZoom = this.AddNavigateMenuItem(Resources.StrZoom, Resources._3d_zoom, Annotation3D.BB3DNavigateType.Zoom)),
            (menuCam = this.AddNavigateMenuItem(Resources.StrCamera, Resources._3d_camera, Annotation3D.BB3DNavigateType.Camera)),
            (menuSelect = this.AddNavigateMenuItem(Resources.StrSelect, Resources._3d_select, Annotation3D.BB3DNavigateType.Select))
         };
         BBhomeButton = new NorraReltripDropDownButton(string.Empty, Resources._3d_spin, listMenuItems.ToArray());
         BBhomeButton.DisplayStyle = ToolStripItemDisplayStyle.Image;

         //
         //Home Buttons
         //
         ToolStripButton BBhome = new ToolStripButton(Resources.StrHome, Resources._3d_views, new EventHandler(BBhome_Click));
         BBhome.DisplayStyle = ToolStripItemDisplayStyle.Image;

         BBcboViews = new ToolStripComboBox();
         BBcboViews.MouseEnter += new EventHandler(mouseEnter);
         BBcboViews.MouseLeave += new EventHandler(mouseLeave);
         BBcboViews.SelectedIndexChanged += new EventHandler(BBcboViews_SelectedIndexChanged);
         BBcboViews.ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
         BBcboViews.ComboBox.DropDownWidth = 250;
         BBcboViews.ComboBox.DrawMode = DrawMode.OwnerDrawFixed;
         BBcboViews.ComboBox.DrawItem += new DrawItemEventHandler(ComboBox_DrawItem);

         //
         // The Play buttons
         //
         List<ToolStripItem> rgPlayItems = new List<ToolStripItem>();
         {
            rgPlayItems.Add(new ToolStripMenuItem(Resources.StrRotate, null, new EventHandler(RotationModelMenuItem_Click)));
            rgPlayItems.Add(new ToolStripMenuItem(Resources.StrCycleViews, null, new EventHandler(ViewModelMenuItem_Click)));
         }
         BBtransformer = new NorraReltripSplitButton(Resources.StrPlay, Resources.play, rgPlayItems.ToArray());
         BBtransformer.ButtonClick += new EventHandler(BBtransformer_Click);
         BBtransformer.DisplayStyle = ToolStripItemDisplayStyle.Image;
         BBtransformer.Enabled = true;

         //
         // The Projection button
         //
         BBprojectionType = new ToolStripButton(Resources.StrSwitchToPerspective, Resources._3d_perspective, new EventHandler(BBprojectionType_Click));
         BBprojectionType.DisplayStyle = ToolStripItemDisplayStyle.Image;

         //
         // The rendering button with menu
         //
         List<ToolStripItem> rgRenderModes = new List<ToolStripItem>();
         {
            rgRenderModes.Add(this.AddItemRenderMode(Resources.StrSolid, RenderMode3D.RenderModeEnum.Solid));
            rgRenderModes.Add(this.AddItemRenderMode(Resources.StrTransparent, RenderMode3D.RenderModeEnum.Transparent));
            rgRenderModes.Add(this.AddItemRenderMode(Resources.StrSolidWireframe, RenderMode3D.RenderModeEnum.SolidWireframe));
            rgRenderModes.Add(this.AddItemRenderMode(Resources.StrSolidOutline, RenderMode3D.RenderModeEnum.SolidOutline));
            rgRenderModes.Add(this.AddItemRenderMode(Resources.StrIllustration, RenderMode3D.RenderModeEnum.Illustration));
            rgRenderModes.Add(this.AddItemRenderMode(Resources.StrShadedIllustration, RenderMode3D.RenderModeEnum.ShadedIllustration));
            rgRenderModes.Add(new ToolStripSeparator());
            rgRenderModes.Add(this.AddItemRenderMode(Resources.StrBoundingBox, RenderMode3D.RenderModeEnum.BoundingBox));
            rgRenderModes.Add(this.AddItemRenderMode(Resources.StrTransparentBoundingBox, RenderMode3D.RenderModeEnum.TransparentBoundingBox));
            rgRenderModes.Add(this.AddItemRenderMode(Resources.StrTransparentBoundingBoxOutline, RenderMode3D.RenderModeEnum.TransparentBoundingBoxOutline));
            rgRenderModes.Add(this.AddItemRenderMode(Resources.StrWireframe, RenderMode3D.RenderModeEnum.Wireframe));
            rgRenderModes.Add(this.AddItemRenderMode(Resources.StrShadedWireframe, RenderMode3D.RenderModeEnum.ShadedWireframe));
            rgRenderModes.Add(this.AddItemRenderMode(Resources.StrTransparentWireframe, RenderMode3D.RenderModeEnum.TransparentWireframe));
            rgRenderModes.Add(this.AddItemRenderMode(Resources.StrHiddenWireframe, RenderMode3D.RenderModeEnum.HiddenWireframe));
            rgRenderModes.Add(this.AddItemRenderMode(Resources.StrVertices, RenderMode3D.RenderModeEnum.Vertices));
            rgRenderModes.Add(this.AddItemRenderMode(Resources.StrShadedVertices, RenderMode3D.RenderModeEnum.ShadedVertices));
         }
         BBrenderMode = new NorraReltripDropDownButton(string.Empty, Resources._3d_render_mode, rgRenderModes.ToArray());
         BBrenderMode.DropDownOpened += new EventHandler(SetBBToRunning);
         BBrenderMode.DropDownClosed += new EventHandler(SetBBToStop);

         //
         // The lighting drop down
         //
         List<ToolStripItem> rgLightingModes = new List<ToolStripItem>();
         {
            rgLightingModes.Add(this.AddItemLightingMode(Resources.StrArtwork, Lighting3D.Lighting3DEnum.Artwork));
            rgLightingModes.Add(new ToolStripSeparator());
            rgLightingModes.Add(this.AddItemLightingMode(Resources.StrNoLights, Lighting3D.Lighting3DEnum.None));
            rgLightingModes.Add(this.AddItemLightingMode(Resources.StrWhiteLights, Lighting3D.Lighting3DEnum.White));
            rgLightingModes.Add(this.AddItemLightingMode(Resources.StrDayLights, Lighting3D.Lighting3DEnum.Day));
            rgLightingModes.Add(this.AddItemLightingMode(Resources.StrBrightLights, Lighting3D.Lighting3DEnum.Hard));
            rgLightingModes.Add(this.AddItemLightingMode(Resources.StrPrimaryColorLights, Lighting3D.Lighting3DEnum.Primary));
            rgLightingModes.Add(this.AddItemLightingMode(Resources.StrNightLights, Lighting3D.Lighting3DEnum.Night));
            rgLightingModes.Add(this.AddItemLightingMode(Resources.StrBlueLights, Lighting3D.Lighting3DEnum.Blue));
            rgLightingModes.Add(this.AddItemLightingMode(Resources.StrRedLights, Lighting3D.Lighting3DEnum.Red));
            rgLightingModes.Add(this.AddItemLightingMode(Resources.StrCubeLights, Lighting3D.Lighting3DEnum.Cube));
            rgLightingModes.Add(this.AddItemLightingMode(Resources.StrCADOptimizedLights, Lighting3D.Lighting3DEnum.CAD));
            rgLightingModes.Add(this.AddItemLightingMode(Resources.StrHeadlampLights, Lighting3D.Lighting3DEnum.Headlamp));
         }
         BBlightingMode = new NorraReltripDropDownButton(string.Empty, Resources._3d_lighting, rgLightingModes.ToArray());
         BBlightingMode.DropDownOpened += new EventHandler(SetBBToRunning);
         BBlightingMode.DropDownClosed += new EventHandler(SetBBToStop);

         //
         // Build the colors
         //
         bgButton = new NorraReltripDropDownButton((Image)Resources.tranny);
         ColorDropDown ddc = new ColorDropDown { EyeDropperAllowed = false, TransparentAllowed = false };


         bgButton.DropDown = ddc;
         bgButton.DropDownOpened += new EventHandler(SetBBToRunning);
         bgButton.DropDownClosed += new EventHandler(SetBBToStop);
         bgButton.Paint += new PaintEventHandler(BBbgColor_Paint);
         ((ColorDropDown)bgButton.DropDown).OnSelection += new Mirilix.Windows.Utilities.UI.DropDown.ColorDropDownControl.ColorHandler(ColorDropDown_OnSelection);

         //
         // Cross section
         //
         var rgCrossSection = new List<ToolStripItem>
         {
            new ToolStripMenuItem(Resources.StrShowCrossSection, Resources._3d_cross_section_show, new EventHandler(BBcrosssection_Click)),
            new ToolStripMenuItem(Resources.StrShowSectionBox, Resources._3d_selection_box_off, new EventHandler(BBsectionbox_Click)),
            new ToolStripMenuItem(Resources.StrAlignCamaraWithCuttingPlane, null, new EventHandler(BBalign_Click)),
            new ToolStripMenuItem(Resources.StrCrossSectionProperties, null, new EventHandler(BBcrosssectionprops_Click))
         };
         BBcrosssection = new NorraReltripSplitButton(Resources.StrShowCrossSection, Resources._3d_cross_section_show);
         BBcrosssection.ButtonClick += new EventHandler(BBcrosssection_Click);
         BBcrosssection.DropDownItems.AddRange(rgCrossSection.ToArray());
         BBcrosssection.DisplayStyle = ToolStripItemDisplayStyle.Image;
         BBcrosssection.Enabled = true;

         BBtransform = new ToolStripButton(Resources.StrTransform, Resources._3d_transformer_on, new EventHandler(BBtransform_Click));
         BBtransform.DisplayStyle = ToolStripItemDisplayStyle.Image;

         List<ToolStripItem> prefMenu = new List<ToolStripItem>();

         //
         // Markup Indicators
         //
         DockTabModel3DTree mytree = Redline.Core.DockTabs["3D Model tree"] as DockTabModel3DTree;

         if (mytree != null && mytree.HasPDFBeamDoc())
         {
            prefMenu.Add(new ToolStripMenuItem(Resources.StrManageViews, null, new EventHandler(ManageViews_Click)));
         }

         miMarkupIndicators = new ToolStripMenuItem(Resources.StrMarkupIndicators, null, new EventHandler(BBtrackedchanges_Click));
         miMarkupIndicators.Checked = APreferences.Keg.Annotation3DShowMarkupIndicators;
         prefMenu.Add(miMarkupIndicators);

         prefMenu.Add(new ToolStripSeparator());

         //
         // Hide BB3D hover bar
         //
         prefMenu.Add(new ToolStripMenuItem(Resources.StrHide3DHoverToolbar, null, new EventHandler(BBContext_HideAll)));

         //
         // If we have a look at PDFBeam, lets add a 3D tree
         //
         if (Redline.Core.DockTabs["3D Model tree"] != null)
         {
            BBOverFlowMenu = new NorraReltripDropDownButton(string.Empty, Resources.properties, prefMenu.ToArray());
            m_tbs = new MirilixToolStrip(BBhomeButton, BBhome, BBcboViews, BBtransformer, BBprojectionType, BBrenderMode, BBlightingMode, bgButton, BBcrosssection, BBtransform, BBOverFlowMenu);
         }
         else
         {
            m_tbs = new MirilixToolStrip(BBhomeButton, BBhome, BBcboViews, BBtransformer, BBprojectionType, BBrenderMode, BBlightingMode, bgButton, BBcrosssection, BBtransform);
         }

         m_tbs.ImageScalingSize = FormsUtil.ImageScalingSize;
         m_tbs.GripStyle = ToolStripGripStyle.Hidden;
         m_tbs.Dock = DockStyle.None;
         m_tbs.BackColor = Color.Transparent;
         m_tbs.MouseEnter += new EventHandler(mouseEnter);
         m_tbs.MouseLeave += new EventHandler(mouseLeave);

         m_tbs.Renderer = BB_RENDERER_TOOLBAR;

         UpdateDropDownButton(BBhomeButton);
         UpdateDropDownButton(BBrenderMode);
         UpdateDropDownButton(BBlightingMode);
         if (BBOverFlowMenu != null)
         {
            UpdateDropDownButton(BBOverFlowMenu);
         }

         if (m_BB3DControl != null)
         {
            switch (m_BB3DControl.Scene.BB3DNavigate)
            {
               case Annotation3D.BB3DNavigateType.Rotate:
                  this.ChangeNavigateModel(menuRotate, null);
                  break;

               case Annotation3D.BB3DNavigateType.Spin:
                  this.ChangeNavigateModel(menuSpin, null);
                  break;

               case Annotation3D.BB3DNavigateType.Pan:
                  this.ChangeNavigateModel(menuPan, null);
                  break;

               case Annotation3D.BB3DNavigateType.Zoom:
                  this.ChangeNavigateModel(menuZoom, null);
                  break;

               case Annotation3D.BB3DNavigateType.Camera:
                  this.ChangeNavigateModel(menuCam, null);
                  break;

               case Annotation3D.BB3DNavigateType.Select:
                  this.ChangeNavigateModel(menuSelect, null);
                  break;
            }
         }
      }

      /// <summary>
      /// Owner-draws each combo item: its text is the view's ExternalName, and a markup icon is
      /// drawn on the left when the view has markups.
      /// </summary>
      private void ComboBox_DrawItem(object sender, DrawItemEventArgs e)
      {
         try
         {
            // The view list is read at draw time, so the combo index maps straight to a view.
            var cameras = m_BB3DControl.Annotation3D.Views;
            // Skips index -1, which is drawn when nothing is selected, and any index beyond the
            // current view count.
            if (e.Index >= 0 && e.Index < cameras.Count)
            {
               var camera = cameras[e.Index];

               //need to draw the background ourselves since it is drawing the backcolor of the windows control itself
               if ((e.State & DrawItemState.Disabled) == DrawItemState.Disabled)
                  e.Graphics.FillRectangle(SystemBrushes.Control, e.Bounds);
               else
                  e.DrawBackground();

               // High-quality smoothing is used for the icon edges.
               e.Graphics.SmoothingMode = SmoothingMode.HighQuality;

               //draws text and a icon/indicator that the camera has markups
               Color textColor = e.ForeColor;
               // 16 px is reserved on the left even without an icon, so text in the drop-down list
               // stays aligned.
               int leftMargin = 16;

               //account for disabled state or otherwise set non-standard msg color
               if ((e.State & DrawItemState.Disabled) == DrawItemState.Disabled)
                  textColor = SystemColors.GrayText;

               //draw an icon if the camera (view) has markups
               if (camera.HasMarkups())
               {
                  if (FormsUtil.IsHiRes)
                  {
                     // On high-DPI screens the icon is 75% of the item height, with a floor of 16
                     // px. Example: height 32 gives 24; height 18 gives 13, which is raised to 16.
                     leftMargin = (int)(e.Bounds.Height * .75f);

                     if (leftMargin < 16)
                        leftMargin = 16;
                  }

                  // The interpolation mode is saved and restored so the scaled icon does not
                  // change later drawing on the shared Graphics.
                  InterpolationMode tmpIPMode = e.Graphics.InterpolationMode;

                  e.Graphics.InterpolationMode = InterpolationMode.High;
                  // The icon is centered vertically. Example: bounds height 24 and icon size 16
                  // give a top offset of (24-16)/2 = 4.
                  e.Graphics.DrawImage(MarkupIndicatorImage, e.Bounds.X + 1, e.Bounds.Y + (e.Bounds.Height - leftMargin) / 2, leftMargin, leftMargin);
                  e.Graphics.InterpolationMode = tmpIPMode;
               }
               else if ((e.State & DrawItemState.ComboBoxEdit) == DrawItemState.ComboBoxEdit)
               {
                  //Editable item
                  leftMargin = 0;
               }

               // Text is centered vertically and keeps the caller's clip and transform.
               TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping |
                                          TextFormatFlags.PreserveGraphicsTranslateTransform;
               string text = camera.ExternalName;
               // The text rectangle starts after the margin and is narrowed by the same amount.
               Rectangle tmpBounds = new Rectangle(leftMargin + e.Bounds.X, e.Bounds.Y, e.Bounds.Width - leftMargin, e.Bounds.Height);

               TextRenderer.DrawText(e.Graphics, text, e.Font, tmpBounds, textColor, flags);
            }
         }
         catch (Exception ex)
         {
            // Errors are reported instead of escaping from the paint callback.
            PDFUtil.Report.Err(ex);
         }
      }

      /// <summary>
      /// Applies the picked color to the scene as its background, repaints the control and updates
      /// the model tree; it does nothing with no control attached.
      /// </summary>
      void ColorDropDown_OnSelection(Color obj)
      {
         if (m_BB3DControl != null)
         {
            m_BB3DControl.Scene.RenderState.BackgroundColor = obj.ToBBColor();

            m_BB3DControl.InvalidateAll(false);
            UpdateModelTree();
         }
      }

      /// <summary>
      /// Draws a rounded swatch of the scene's current background color over the button.
      /// </summary>
      void BBbgColor_Paint(object sender, PaintEventArgs e)
      {
         if (m_BB3DControl != null && m_BB3DControl.Scene.RenderState != null)
         {
            // The brush is disposed by hand after the fill, once drawing is done.
            Brush b = new SolidBrush(m_BB3DControl.Scene.RenderState.BackgroundColor.ToGDIColor());

            if (b != null)
            {
               e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

               // At normal DPI the swatch is inset 3 px, is 17 px square and has a 2 px corner
               // radius; all three scale together.
               int padding = FormsUtil.ScaleUIHiRes(3);
               int sShift = FormsUtil.ScaleUIHiRes(17);
               using (GraphicsPath path = WinGraphicUtil.BuildRoundedRectangle(new BBRectangleF(padding, padding, sShift, sShift), (float)FormsUtil.ScaleUIHiRes(2)))
               {
                  e.Graphics.FillPath(b, path);
               }

               b.Dispose();
            }
         }
      }

      /// <summary>
      /// When a drop-down opens, the fade-out stops and the menu-open flag blocks mouseLeave from
      /// restarting it.
      /// </summary>
      private void SetBBToRunning(object sender, EventArgs e)
      {
         HideTimerStop();
         m_bCurrentlyMenuOpen = true;
      }

      /// <summary>
      /// After a drop-down closes, both timers restart: the bar dims after 3 s and hides after 5 s
      /// unless the mouse comes back.
      /// </summary>
      private void SetBBToStop(object sender, EventArgs e)
      {
         m_bCurrentlyMenuOpen = false;
         m_TimerShowTime.Start();
         m_TimerFadeOut.Start();
      }

      /// <summary>
      /// Hovering cancels the dimming and the hiding and shows the bar fully opaque.
      /// </summary>
      private void mouseEnter(object sender, EventArgs e)
      {
         m_TimerShowTime.Stop();
         m_TimerFadeOut.Stop();
         this.Opacity = 1f;
      }

      /// <summary>
      /// Leaving the bar starts the dim and hide countdowns unless a drop-down is still open.
      /// </summary>
      private void mouseLeave(object sender, EventArgs e)
      {
         if (!m_bCurrentlyMenuOpen)
         {
            m_TimerShowTime.Start();
            m_TimerFadeOut.Start();
         }
      }

      /// <summary>
      /// Copies the attached control's scene state into every item, then snaps the bar. It can be
      /// called from any thread.
      /// </summary>
      public void RefreshToolStrip()
      {
         // Guards against recursion, such as a refresh triggered by the combo selection change or
         // by the Snap made inside this method.
         if (s_InRefreshToolStrip)
         {
            return;
         }

         // Marshals the call to the UI thread and blocks until it finishes there.
         if (this.InvokeRequired)
         {
            this.Invoke(new Handler(RefreshToolStrip));
            return;
         }

         try
         {
            //
            // Update the enabling of the toolstrip
            //
            bool bEnabled = m_BB3DControl != null && m_BB3DControl.Annotation3D != null;
            {
               // Items are enabled only when a control with an annotation is attached. The views
               // combo, the transform button and the overflow menu are not changed here.
               this.BBhomeButton.Enabled = bEnabled;
               this.BBtransformer.Enabled = bEnabled;
               BBprojectionType.Enabled = bEnabled;
               this.BBrenderMode.Enabled = bEnabled;
               this.BBlightingMode.Enabled = bEnabled;
               this.bgButton.Enabled = bEnabled;
               this.BBcrosssection.Enabled = bEnabled;
            }

            // The guard is set only after the enabling step. The finally block clears it,
            // including on the early return just below.
            s_InRefreshToolStrip = true;

            //
            // This should not take place if the attached annotation is null
            //
            if (m_BB3DControl == null || m_BB3DControl.Annotation3D == null)
            {
               // Without an annotation only the enabling is updated.
               return;
            }

            //
            // Update navigation
            //
            if (m_BB3DControl != null)
            {
               foreach (ToolStripMenuItem tsbItem in this.BBhomeButton.DropDownItems)
               {
                  // This is an assignment inside the condition: Checked gets the comparison
                  // result, and the matching item's image is copied to the button.
                  if (tsbItem.Checked = m_BB3DControl.Scene.BB3DNavigate == (Annotation3D.BB3DNavigateType)tsbItem.Tag)
                  {
                     this.BBhomeButton.Image = tsbItem.Image;
                  }
               }
            }
            //
            // Update the cameras
            //
            if (BBcboViews != null && !BBcboViews.IsDisposed)
            {
               // The combo is rebuilt only when the number of views changed or any name at the
               // same index differs.
               var cameras = m_BB3DControl.Annotation3D.Views;
               //test if recreate views combobox is needed
               var recreate = BBcboViews.Items.Count != cameras.Count;

               if (!recreate)
               {
                  for (var i = 0; i < cameras.Count; i++)
                  {
                     // The stored items are the ExternalName strings added when the combo was
                     // rebuilt.
                     if (BBcboViews.Items[i].ToString() != cameras[i].ExternalName)
                     {
                        recreate = true;
                     }
                  }
               }

               try
               {
                  // Keeps the selection handler from treating the selection set by code as a user
                  // choice.
                  m_updatingChecks = true;
                  var currentView = m_BB3DControl.Scene.RenderState.CurrentView;
                  // With no current view the name is null, and no item is selected unless a view's
                  // InternalName is also null.
                  var currentViewInternalName = currentView?.InternalName;
                  int selected = -1;

                  if (recreate)
                  {
                     BBcboViews.Items.Clear();

                     for (var i = 0; i < cameras.Count; i++)
                     {
                        BBcboViews.Items.Add(cameras[i].ExternalName);
                        if (cameras[i].InternalName == currentViewInternalName)
                        {
                           // Equals i, because one item is added per view in order.
                           selected = BBcboViews.Items.Count - 1;
                        }
                     }
                  }
                  else
                  {
                     for (var i = 0; i < cameras.Count; i++)
                     {
                        if (cameras[i].InternalName == currentViewInternalName)
                        {
                           selected = i;
                        }
                     }
                  }

                  // Setting -1 clears the selection; an empty combo is left untouched.
                  if (BBcboViews.Items.Count > 0)
                  {
                     BBcboViews.SelectedIndex = selected;
                  }
               }
               finally
               {
                  m_updatingChecks = false;
               }
            }

            //
            // Play buttons
            //
            {
               // The null branch below shows play; any other name shows pause, and the item with
               // the same text is checked.
               string s = m_BB3DControl.Scene.AnimationEngine.RunningName;
               ToolStripMenuItem trItem = null;
               foreach (ToolStripItem tsbItem in this.BBtransformer.DropDownItems)
               {
                  trItem = tsbItem as ToolStripMenuItem;
                  if (trItem != null)
                  {
                     trItem.Checked = tsbItem.Text == s;
                  }
               }

               if (s == null)
               {
                  //
                  // Nothing is playing
                  //
                  this.BBtransformer.Image = Resources.play;
               }
               else
               {
                  //
                  // Something is playign
                  //
                  this.BBtransformer.Image = Resources.pause;
               }
               // The last menu item, the view cycle, is enabled only when there are at least two
               // views.
               trItem.Enabled = m_BB3DControl.Annotation3D.Views.Count > 1;
            }

            //
            // Projection button
            //
            DradeZa.PDFGraphics3D.Scene.RenderState3D rs3D = this.m_BB3DControl.Scene.RenderState;
            // The button shows the projection a click switches to; an unknown type leaves it as it
            // was.
            if (rs3D != null)
            {
               switch (rs3D.Projection.Type)
               {
                  case Projection3D.ProjectionTypeEnum.Orthographic:
                     BBprojectionType.Text = Resources.StrSwitchToPerspective;
                     BBprojectionType.Image = Resources._3d_isometric;
                     break;

                  case Projection3D.ProjectionTypeEnum.Perspective:
                     BBprojectionType.Text = Resources.StrSwitchToOrthogonal;
                     BBprojectionType.Image = Resources._3d_perspective;
                     break;
               }
            }

            //
            // render buttons
            //
            {
               // idx counts every item, separators included, so it follows build order: 0 Artwork,
               // 1 separator, 2 None, and so on up to 12 Headlamp.
               int idx = -1;
               foreach (ToolStripItem tsbItem in this.BBlightingMode.DropDownItems)
               {
                  idx++;
                  if (tsbItem is ToolStripMenuItem)
                  {
                     (tsbItem as ToolStripMenuItem).Checked = false;

                     // The artwork item is enabled only when the scene has artwork lights.
                     if (idx == 0)
                     { // artwork light
                        (tsbItem as ToolStripMenuItem).Enabled = m_BB3DControl.Scene.ArtWorkLights != null;
                     }
                  }
               }

               if (rs3D != null)
               {
                  // These indices are hard-coded and must match the order the lighting items are
                  // built in.
                  switch (rs3D.LightingMode)
                  {
                     case Lighting3D.Lighting3DEnum.Artwork:
                        (BBlightingMode.DropDownItems[0] as ToolStripMenuItem).Checked = true;
                        break;
                     case Lighting3D.Lighting3DEnum.None:
                        (BBlightingMode.DropDownItems[2] as ToolStripMenuItem).Checked = true;
                        break;
                     case Lighting3D.Lighting3DEnum.White:
                        (BBlightingMode.DropDownItems[3] as ToolStripMenuItem).Checked = true;
                        break;
                     case Lighting3D.Lighting3DEnum.Day:
                        (BBlightingMode.DropDownItems[4] as ToolStripMenuItem).Checked = true;
                        break;
                     case Lighting3D.Lighting3DEnum.Hard:
                        (BBlightingMode.DropDownItems[5] as ToolStripMenuItem).Checked = true;
                        break;
                     case Lighting3D.Lighting3DEnum.Primary:
                        (BBlightingMode.DropDownItems[6] as ToolStripMenuItem).Checked = true;
                        break;
                     case Lighting3D.Lighting3DEnum.Night:
                        (BBlightingMode.DropDownItems[7] as ToolStripMenuItem).Checked = true;
                        break;
                     case Lighting3D.Lighting3DEnum.Blue:
                        (BBlightingMode.DropDownItems[8] as ToolStripMenuItem).Checked = true;
                        break;
                     case Lighting3D.Lighting3DEnum.Red:
                        (BBlightingMode.DropDownItems[9] as ToolStripMenuItem).Checked = true;
                        break;
                     case Lighting3D.Lighting3DEnum.Cube:
                        (BBlightingMode.DropDownItems[10] as ToolStripMenuItem).Checked = true;
                        break;
                     case Lighting3D.Lighting3DEnum.CAD:
                        (BBlightingMode.DropDownItems[11] as ToolStripMenuItem).Checked = true;
                        break;
                     case Lighting3D.Lighting3DEnum.Headlamp:
                        (BBlightingMode.DropDownItems[12] as ToolStripMenuItem).Checked = true;
                        break;

                  }
               }

               // Render items are unchecked first. The switch below uses build-order indices 0-5,
               // skips the separator at 6, and uses 7-15 for the modes after it.
               foreach (ToolStripItem tsbItem in this.BBrenderMode.DropDownItems)
               {
                  if (tsbItem is ToolStripMenuItem)
                  {
                     (tsbItem as ToolStripMenuItem).Checked = false;
                  }
               }

               if (rs3D != null)
               {
                  switch (rs3D.RenderMode)
                  {
                     case RenderMode3D.RenderModeEnum.Solid:
                        {
                           (BBrenderMode.DropDownItems[0] as ToolStripMenuItem).Checked = true;
                        }
                        break;

                     case RenderMode3D.RenderModeEnum.Transparent:
                        {
                           (BBrenderMode.DropDownItems[1] as ToolStripMenuItem).Checked = true;
                        }
                        break;

                     case RenderMode3D.RenderModeEnum.SolidWireframe:
                        {
                           (BBrenderMode.DropDownItems[2] as ToolStripMenuItem).Checked = true;
                        }
                        break;

                     case RenderMode3D.RenderModeEnum.SolidOutline:
                        {
                           (BBrenderMode.DropDownItems[3] as ToolStripMenuItem).Checked = true;
                        }
                        break;

                     case RenderMode3D.RenderModeEnum.Illustration:
                        {
                           (BBrenderMode.DropDownItems[4] as ToolStripMenuItem).Checked = true;
                        }
                        break;

                     case RenderMode3D.RenderModeEnum.ShadedIllustration:
                        {
                           (BBrenderMode.DropDownItems[5] as ToolStripMenuItem).Checked = true;
                        }
                        break;

                     case RenderMode3D.RenderModeEnum.BoundingBox:
                        {
                           (BBrenderMode.DropDownItems[7] as ToolStripMenuItem).Checked = true;
                        }
                        break;

                     case RenderMode3D.RenderModeEnum.TransparentBoundingBox:
                        {
                           (BBrenderMode.DropDownItems[8] as ToolStripMenuItem).Checked = true;
                        }
                        break;

                     case RenderMode3D.RenderModeEnum.TransparentBoundingBoxOutline:
                        {
                           (BBrenderMode.DropDownItems[9] as ToolStripMenuItem).Checked = true;
                        }
                        break;

                     case RenderMode3D.RenderModeEnum.Wireframe:
                        {
                           (BBrenderMode.DropDownItems[10] as ToolStripMenuItem).Checked = true;
                        }
                        break;

                     case RenderMode3D.RenderModeEnum.ShadedWireframe:
                        {
                           (BBrenderMode.DropDownItems[11] as ToolStripMenuItem).Checked = true;
                        }
                        break;

                     case RenderMode3D.RenderModeEnum.TransparentWireframe:
                        {
                           (BBrenderMode.DropDownItems[12] as ToolStripMenuItem).Checked = true;
                        }
                        break;

                     case RenderMode3D.RenderModeEnum.HiddenWireframe:
                        {
                           (BBrenderMode.DropDownItems[13] as ToolStripMenuItem).Checked = true;
                        }
                        break;

                     case RenderMode3D.RenderModeEnum.Vertices:
                        {
                           (BBrenderMode.DropDownItems[14] as ToolStripMenuItem).Checked = true;
                        }
                        break;

                     case RenderMode3D.RenderModeEnum.ShadedVertices:
                        {
                           (BBrenderMode.DropDownItems[15] as ToolStripMenuItem).Checked = true;
                        }
                        break;

                  }

                  ((ColorDropDown)bgButton.DropDown).SetActiveColor(rs3D.BackgroundColor.ToGDIColor());
               }
            }

            //
            // markup indicators
            //
            miMarkupIndicators.Checked = APreferences.Keg.Annotation3DShowMarkupIndicators;

            //
            // Cross section
            //
            {
               // One flag covers both the section plane and the section box.
               bool enabled = m_BB3DControl.Scene.CrossSectionEnabled;

               // Both handlers are removed and one is added back, so exactly one ButtonClick
               // handler remains; removing a handler that is not subscribed has no effect.
               BBcrosssection.ButtonClick -= new EventHandler(BBcrosssection_Click);
               BBcrosssection.ButtonClick -= new EventHandler(BBsectionbox_Click);

               //
               // Cross Section
               //
               if (m_BB3DControl.CommandCenter == null ||
                   m_BB3DControl.Scene.RenderState.CrossSectionManager.CurrentType == DradeZa.PDFGraphics3D.Scene.CrossSectionManager.CrossSectionType.SectionPlane)
               {
                  // The button's text and image show the current state, while the first drop-down
                  // item shows the opposite image.
                  BBcrosssection.Text = enabled ? Resources.StrHideCrossSection : Resources.StrShowCrossSection;
                  BBcrosssection.Image = enabled ? Resources._3d_cross_section_show : Resources._3d_cross_section_hide;
                  BBcrosssection.DropDownItems[0].Text = BBcrosssection.Text;
                  BBcrosssection.DropDownItems[0].Image = !enabled ? Resources._3d_cross_section_show : Resources._3d_cross_section_hide;

                  BBcrosssection.DropDownItems[1].Text = Resources.StrShowSectionBox;
                  BBcrosssection.DropDownItems[1].Image = Resources._3d_selection_box_off;

                  BBcrosssection.ButtonClick += new EventHandler(BBcrosssection_Click);
               }
               else
               {
                  // In section-box mode the second drop-down item mirrors the button, and the
                  // first item resets to "show cross section".
                  BBcrosssection.Text = enabled ? Resources.StrHideSectionBox : Resources.StrShowSectionBox;
                  BBcrosssection.Image = enabled ? Resources._3d_selection_box_off : Resources._3d_selection_box_on;
                  BBcrosssection.DropDownItems[0].Text = Resources.StrShowCrossSection;
                  BBcrosssection.DropDownItems[0].Image = Resources._3d_cross_section_show;
                  BBcrosssection.DropDownItems[1].Text = BBcrosssection.Text;
                  BBcrosssection.DropDownItems[1].Image = !enabled ? Resources._3d_selection_box_off : Resources._3d_selection_box_on;

                  BBcrosssection.ButtonClick += new EventHandler(BBsectionbox_Click);
               }
            }

            //
            // Transformer button
            //
            {
               // Treated as off when there is no CommandCenter.
               if (m_BB3DControl.CommandCenter != null && m_BB3DControl.CommandCenter.TransformerEnabled)
               {
                  BBtransform.Image = Resources._3d_transformer_off;
               }
               else
               {
                  BBtransform.Image = Resources._3d_transformer_on;
               }
            }

            // Repositions the bar after the refresh; this has no effect when auto-snap is off.
            Snap();

         }
         finally
         {
            // Lets the next refresh run.
            s_InRefreshToolStrip = false;
         }
      }

      /// <summary>
      /// Unchecks every navigation item, copies the chosen item's image to the button, writes its
      /// Tag to the scene, notifies the scene, then checks the chosen item.
      /// </summary>
      private void ChangeNavigateModel(object sender, EventArgs e)
      {
         ToolStripMenuItem tsiSender = sender as ToolStripMenuItem;
         if (tsiSender != null)
         {
            foreach (ToolStripMenuItem tsbItem in this.BBhomeButton.DropDownItems)
            {
               tsbItem.Checked = false;
            }

            this.BBhomeButton.Image = tsiSender.Image;

            if (m_BB3DControl != null)
            {
               // Tag was set to the navigation type when the item was built.
               m_BB3DControl.Scene.BB3DNavigate = (Annotation3D.BB3DNavigateType)tsiSender.Tag;
               m_BB3DControl.Scene.OnSelectNavigation(true);
            }

            tsiSender.Checked = true;

            this.UpdateModelTree();
         }
      }

      /// <summary>
      /// Works only while the bar is visible. It selects the default view in the tree, passes a
      /// null view to SetAsCurrentView, resets the parts and refreshes the toolbar.
      /// </summary>
      private void BBhome_Click(object sender, EventArgs e)
      {
         if (m_BB3DControl != null && Visible)
         {
            DockTabModel3DTree mytree = (DockTabModel3DTree)Redline.Core.DockTabs["3D Model tree"];
            if (mytree != null)
            {
               mytree.SelectView(m_BB3DControl.Annotation3D.DefaultView);
            }

            m_BB3DControl.Scene.SetAsCurrentView(null, true);
            m_BB3DControl.Scene.ResetParts();
            //
            //Update button toolstrip
            //
            RefreshToolStrip();
         }
      }

      /// <summary>
      /// Ignores selections made by code (m_updatingChecks) and selections made while the bar is
      /// hidden. The combo index is used directly as an index into Views.
      /// </summary>
      private void BBcboViews_SelectedIndexChanged(object sender, EventArgs e)
      {
         try
         {
            if (m_BB3DControl != null && Visible && !m_updatingChecks)
            {
               var selected = BBcboViews.SelectedIndex;
               if (selected != -1)
               {
                  DockTabModel3DTree mytree = (DockTabModel3DTree)Redline.Core.DockTabs["3D Model tree"];

                  if (mytree != null)
                  {
                     mytree.SelectView(m_BB3DControl.Annotation3D.Views[selected]);
                  }

                  // The tree is updated before the scene so both show the same view, and the
                  // refresh then syncs the rest of the bar.
                  m_BB3DControl.Scene.SetAsCurrentView(m_BB3DControl.Annotation3D.Views[selected], true);
                  //
                  //Update button toolstrip
                  //
                  RefreshToolStrip();
               }
            }
         }
         catch (Exception ex)
         {
            PDFUtil.Report.Err(ex);
         }
      }

      /// <summary>
      /// A null or empty RunningName means nothing is playing, so a click starts the animation;
      /// otherwise it stops it.
      /// </summary>
      private void BBtransformer_Click(object sender, EventArgs e)
      {
         if (m_BB3DControl != null)
         {
            if (string.IsNullOrEmpty(m_BB3DControl.Scene.AnimationEngine.RunningName))
            {
               m_BB3DControl.Scene.AnimationEngine.Start();
            }
            else
            {
               m_BB3DControl.Scene.AnimationEngine.Stop();
            }
         }
      }

      private void RotationModelMenuItem_Click(object sender, EventArgs e)
      {
         if (m_BB3DControl != null)
         {
            m_BB3DControl.Scene.AnimationEngine.StartRotation();
         }
      }

      private void ViewModelMenuItem_Click(object sender, EventArgs e)
      {
         if (m_BB3DControl != null)
         {
            m_BB3DControl.Scene.AnimationEngine.StartCycleView();
         }
      }

      /// <summary>
      /// Flips between orthographic and perspective, makes the button show the other option, and
      /// updates the projection using the CommandCenter's transforming parts.
      /// </summary>
      private void BBprojectionType_Click(object sender, EventArgs e)
      {
         switch (m_BB3DControl.Scene.RenderState.Projection.Type)
         {
            case Projection3D.ProjectionTypeEnum.Orthographic:
               {
                  m_BB3DControl.Scene.SetProjectionType(Projection3D.ProjectionTypeEnum.Perspective);

                  BBprojectionType.Text = Resources.StrSwitchToOrthogonal;
                  BBprojectionType.Image = Resources._3d_perspective;

                  m_BB3DControl.Scene.UpdateProjection(null, m_BB3DControl.CommandCenter.TransformingParts, true);
               }
               break;

            case Projection3D.ProjectionTypeEnum.Perspective:
               {
                  m_BB3DControl.Scene.SetProjectionType(Projection3D.ProjectionTypeEnum.Orthographic);

                  BBprojectionType.Text = Resources.StrSwitchToPerspective;
                  BBprojectionType.Image = Resources._3d_isometric;

                  m_BB3DControl.Scene.UpdateProjection(null, m_BB3DControl.CommandCenter.TransformingParts, true);
               }
               break;
         }

         UpdateModelTree();
      }

      /// <summary>
      /// Unchecks all render items, applies the clicked item's mode from its Tag, checks that item
      /// and repaints the control.
      /// </summary>
      private void RenderingMenuClicked(object sender, EventArgs e)
      {
         ToolStripMenuItem tsmiSender = sender as ToolStripMenuItem;
         if (tsmiSender != null)
         {
            foreach (ToolStripItem tsbItem in this.BBrenderMode.DropDownItems)
            {
               if (tsbItem is ToolStripMenuItem)
               {
                  (tsbItem as ToolStripMenuItem).Checked = false;
               }
            }

            m_BB3DControl.Scene.RenderState.SetRenderMode((RenderMode3D.RenderModeEnum)tsmiSender.Tag);
            tsmiSender.Checked = true;

            m_BB3DControl.InvalidateAll(false);

            // Update the model tree
            UpdateModelTree();
         }
      }

      /// <summary>
      /// Unchecks all lighting items, passes the clicked item's mode to the scene, checks that item
      /// and updates the model tree.
      /// </summary>
      private void LightingMenuClicked(object sender, EventArgs e)
      {
         ToolStripMenuItem tsmiSender = sender as ToolStripMenuItem;
         if (tsmiSender != null)
         {
            foreach (ToolStripItem tsbItem in this.BBlightingMode.DropDownItems)
            {
               if (tsbItem is ToolStripMenuItem)
               {
                  (tsbItem as ToolStripMenuItem).Checked = false;
               }
            }

            m_BB3DControl.Scene.SetLightingMode((Lighting3D.Lighting3DEnum)tsmiSender.Tag);
            tsmiSender.Checked = true;

            // Update the model tree
            UpdateModelTree();
         }
      }

      /// <summary>
      /// Toggles the transformer and reads the state back, so the image matches what the
      /// CommandCenter reports.
      /// </summary>
      private void BBtransform_Click(object sender, EventArgs e)
      {
         if (m_BB3DControl != null)
         {
            m_BB3DControl.CommandCenter.SetTransformerEnabled(!m_BB3DControl.CommandCenter.TransformerEnabled);
            bool bTransformerShowing = m_BB3DControl.CommandCenter.TransformerEnabled;

            //Update the image to match current state of the transformer
            BBtransform.Image = bTransformerShowing ? Resources._3d_transformer_off : Resources._3d_transformer_on;

            m_BB3DControl.InvalidateAll(false);

            // Update the model tree
            UpdateModelTree();
         }
      }

      /// <summary>
      /// Toggles the section plane through the shared flag, updates the labels and rewires the
      /// split button so its main part toggles the plane.
      /// </summary>
      void BBcrosssection_Click(object sender, EventArgs e)
      {
         if (m_BB3DControl != null)
         {
            m_BB3DControl.Scene.EnableSectionPlane(!m_BB3DControl.Scene.CrossSectionEnabled);
            bool enabled = m_BB3DControl.Scene.CrossSectionEnabled;

            BBcrosssection.Text = enabled ? Resources.StrHideCrossSection : Resources.StrShowCrossSection;
            BBcrosssection.Image = enabled ? Resources._3d_cross_section_show : Resources._3d_cross_section_hide;
            BBcrosssection.DropDownItems[0].Text = BBcrosssection.Text;
            BBcrosssection.DropDownItems[0].Image = !enabled ? Resources._3d_cross_section_show : Resources._3d_cross_section_hide;

            BBcrosssection.DropDownItems[1].Text = Resources.StrShowSectionBox;
            BBcrosssection.DropDownItems[1].Image = Resources._3d_selection_box_off;

            // Change the click method for the state
            BBcrosssection.ButtonClick -= new EventHandler(BBcrosssection_Click);
            BBcrosssection.ButtonClick -= new EventHandler(BBsectionbox_Click);
            BBcrosssection.ButtonClick += new EventHandler(BBcrosssection_Click);

            m_BB3DControl.InvalidateAll(false);
            UpdateModelTree();
         }
      }

      /// <summary>
      /// Toggles the section box through the shared flag, updates the labels and rewires the split
      /// button so its main part toggles the box.
      /// </summary>
      void BBsectionbox_Click(object sender, EventArgs e)
      {
         if (m_BB3DControl != null)
         {
            m_BB3DControl.Scene.EnableSectionBox(!m_BB3DControl.Scene.CrossSectionEnabled);
            bool enabled = m_BB3DControl.Scene.CrossSectionEnabled;

            //matching point mode for cross section
            BBcrosssection.Text = enabled ? Resources.StrHideSectionBox : Resources.StrShowSectionBox;
            BBcrosssection.Image = enabled ? Resources._3d_selection_box_off : Resources._3d_selection_box_on;
            BBcrosssection.DropDownItems[0].Text = Resources.StrShowCrossSection;
            BBcrosssection.DropDownItems[0].Image = Resources._3d_cross_section_show;
            BBcrosssection.DropDownItems[1].Text = BBcrosssection.Text;
            BBcrosssection.DropDownItems[1].Image = !enabled ? Resources._3d_selection_box_off : Resources._3d_selection_box_on;

            // Change the click method for the state
            BBcrosssection.ButtonClick -= new EventHandler(BBcrosssection_Click);
            BBcrosssection.ButtonClick -= new EventHandler(BBsectionbox_Click);
            BBcrosssection.ButtonClick += new EventHandler(BBsectionbox_Click);

            m_BB3DControl.InvalidateAll(false);
            UpdateModelTree();
         }
      }

      /// <summary>
      /// Does nothing when the model tree tab is absent.
      /// </summary>
      void ManageViews_Click(object sender, EventArgs e)
      {
         DockTabModel3DTree mytree = Redline.Core.DockTabs["3D Model tree"] as DockTabModel3DTree;
         mytree?.ShowTabExpanded();
      }

      /// <summary>
      /// Does nothing when the model tree tab is absent.
      /// </summary>
      void BBcrosssectionprops_Click(object sender, EventArgs e)
      {
         DockTabModel3DTree mytree = Redline.Core.DockTabs["3D Model tree"] as DockTabModel3DTree;
         mytree?.HandleDisplayCrossSectionPropertyItem();
      }

      /// <summary>
      /// If cross sections are off, a section plane is turned on first through BBcrosssection_Click
      /// before the camera is aligned to the cutting plane.
      /// </summary>
      void BBalign_Click(object sender, EventArgs e)
      {
         var b = m_BB3DControl;
         if (b != null && b.Annotation3D != null)
         {
            if (!b.Scene.CrossSectionEnabled)
            {
               BBcrosssection_Click(sender, e);
            }

            b.Scene.AlignCameraWithCuttingPlane();

            b.InvalidateAll(false);
            UpdateModelTree();
         }
      }

      /// <summary>
      /// Flips the stored preference, mirrors it in the check mark, then updates the tree and
      /// repaints the control.
      /// </summary>
      private void BBtrackedchanges_Click(object sender, EventArgs e)
      {
         APreferences.Keg.Annotation3DShowMarkupIndicators = !APreferences.Keg.Annotation3DShowMarkupIndicators;
         miMarkupIndicators.Checked = APreferences.Keg.Annotation3DShowMarkupIndicators;
         UpdateModelTree();
         m_BB3DControl.InvalidateAll(false);
      }

      /// <summary>
      /// Saves the preference as off before hiding the bar.
      /// </summary>
      private void BBContext_HideAll(object sender, EventArgs e)
      {
         APreferences.Keg.Annotation3DShowToolbar = false;
         this.Hide();
      }

      #region Positioning Logic

      /// <summary>
      /// Snap to the preferred position just above the attached BB3DControl
      /// </summary>
      public void Snap()
      {
         // Does nothing while auto-snap is off or no control is attached.
         if (m_AutoSnapMode && m_BB3DControl != null)
         {
            SetPosition(PreferedSnapPosition);
         }
      }

      /// <summary>
      /// ResizeEnd is also raised when the user finishes dragging the form. Dropping within 31 px
      /// of the snap point on both axes turns auto-snap back on; for example, 20 px right and 10 px
      /// down snaps, while 40 px right turns auto-snap off.
      /// </summary>
      protected override void OnResizeEnd(EventArgs e)
      {
         base.OnResizeEnd(e);

         Point currentPosition = Location;
         Point snapPosition = PreferedSnapPosition;

         //If we're about at the snap position, re-enable auto-snap mode
         if (Math.Abs(currentPosition.X - snapPosition.X) < 32 && Math.Abs(currentPosition.Y - snapPosition.Y) < 32)
         {
            m_AutoSnapMode = true;
            Snap();
         }
         else
         {
            m_AutoSnapMode = false;
         }
      }

      private void SetPosition(Point pt)
      {
         // The position is recorded before moving; OnLocationChanged writes the same value again.
         m_SnapPosition = pt;
         Location = pt;
      }

      protected override void OnLocationChanged(EventArgs e)
      {
         base.OnLocationChanged(e);
         // Any location change, including a user drag, becomes the base that main-window moves
         // offset when auto-snap is off.
         m_SnapPosition = Location;
      }

      #endregion

      /// <summary>
      /// Update existing model tree (if it exists) to make it visually match
      /// the 3D view
      /// </summary>
      private void UpdateModelTree()
      {
         // Does nothing when the model tree tab is absent.
         DockTabModel3DTree mytree = Redline.Core.DockTabs["3D Model tree"] as DockTabModel3DTree;
         mytree?.Update();
      }
   }
}
