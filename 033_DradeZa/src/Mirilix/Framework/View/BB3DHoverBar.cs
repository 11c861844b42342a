/*
 * Floating tool window that sits just above a BB3DControl and gives the user controls for it:
 * navigation mode, saved views, animation, projection, render style, lighting, background colour,
 * cross-section, transformer and markup indicators. Attach binds the bar to one viewer, and
 * RefreshToolStrip pulls that viewer's state into the buttons. Each menu handler pushes a change
 * into the viewer's CommandCenter or RenderState, redraws the viewer and asks the 3D model tree
 * tab to update its views. Two one-shot timers return the bar to 90% opacity after 3 seconds and
 * hide it after 5 seconds without mouse contact, and open drop-downs hold off the hiding. Snap
 * keeps the bar over the viewer; once the user drags it away, it moves by the same offset as the
 * main form.
 */
using Mirilix.Utilities.GUI.DropDown;
using Mirilix.Utilities.GUI.Support;
using DradeZa;
using DradeZa.PDFGraphics3D;
using DradeZa.Util;
using DradeZa.Annotations;
using Mirilix.Framework.Support.Frame;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.View.BB3D;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Framework.View
{
    /// <summary>
    /// Lightweight frame that hovers over a 3D viewer and allows the user to
    /// easily interact with the model.  The frame snaps to a position just above its 3D view.
    /// </summary>
    public class BB3DHoverBar : FormToolWindowFrame
    {
        /// <summary>
        /// The constructor must call BuildToolBar before InitializeFrame and UpdateClientSize,
        /// because both work on the toolStrip that BuildToolBar creates. BuildToolBar also reads
        /// Redline.Core.DockTabs to decide whether the properties button is built.
        /// </summary>
        public BB3DHoverBar()
        {
            refreshing = false;
            ownerView = null;
            dropDownOpen = false;
            updatingViews = false;
            Sizable = false;

            this.SuspendLayout();

            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "BB3DHoverBar";
            this.ShowInTaskbar = false;
            this.Text = " ";

            this.ResumeLayout(false);

            // Fade timer: 3000 ms after the last interaction, label_Tick lowers the opacity from
            // the full 1.0 used while active back to the resting 0.9. The handler stops the timer
            // on its first tick, so it behaves as a one-shot.
            fadeTimer = new System.Windows.Forms.Timer();
            fadeTimer.Enabled = false;
            fadeTimer.Interval = 3000;
            fadeTimer.Tick += new System.EventHandler(label_Tick);

            // Hide timer: after 5000 ms, label_HideTick hides the whole bar. It is started on
            // mouse leave, after a tracked drop-down closes, or by HideTimerStart.
            hideTimer = new System.Windows.Forms.Timer();
            hideTimer.Enabled = false;
            hideTimer.Interval = 5000;
            hideTimer.Tick += new System.EventHandler(label_HideTick);

            // Resting opacity. Attach and ToolStrip_MouseEnter raise it to 1.0, and the fade timer
            // brings it back to this value.
            this.Opacity = 0.9;

            BuildToolBar();

            // The second argument turns the custom frame on only when the preference is not in
            // classic mode. BB_COLOR_TABLE_Changed later keeps CustomFrame in step with the colour
            // table.
            InitializeFrame(toolStrip, !PreferenceKeg.UIClassicMode);

            // Subscriptions are made only when the core exists. Colour-table changes restyle the
            // bar, 3D view updates refresh the buttons, closing a document context hides the bar,
            // and moves of the main form carry the bar along.
            if (Redline.Core != null)
            {
                Redline.Core.OnColorUpdate += new Mirilix.Utilities.Support.Handler(BB_COLOR_TABLE_Changed);
                Redline.Core.Documents.OnAnnotation3DUpdateView += new HandlerAnnotation3DBool(Documents_OnAnnotation3DUpdateView);
                Redline.Core.OnDocumentContextClosed += new HandlerDocumentContext(Core_OnDocumentContextClosed);
                Form core = Redline.Core.ParentControl.FindForm();
                if (core != null)
                {
                    // Remembers the form's starting position so that core_Move can compute how far
                    // the form has moved.
                    lastParentLocation = core.Location;
                    core.Move += core_Move;
                }
            }

            UpdateClientSize();

            // Starts in snapped mode so the first Snap after Attach places the bar over the
            // viewer. BB_COLOR_TABLE_Changed then applies the current colours and frame style.
            snapped = true;
            BB_COLOR_TABLE_Changed();
        }

        /// <summary>
        /// Handles moves of the main form. A snapped bar is placed again relative to the viewer. An
        /// unsnapped bar keeps its offset by moving the same distance: a form moving from (100,100)
        /// to (130,90) shifts a bar at (400,50) to (430,40).
        /// </summary>
        void core_Move(object sender, EventArgs e)
        {
            Form core = Redline.Core.ParentControl.FindForm();
            if (core != null)
            {
                Point newLocation = core.Location;
                if (snapped)
                {
                    Snap();
                }
                else
                {
                    int deltaX = newLocation.X - lastParentLocation.X;
                    int deltaY = newLocation.Y - lastParentLocation.Y;
                    SetSnapLocation(new Point(snapLocation.X + deltaX, snapLocation.Y + deltaY));
                }
                // Stored after either branch so the next delta is measured from this move, not
                // from the form's original position.
                lastParentLocation = newLocation;
            }
        }

        /// <summary>
        /// Closing a document context stops any pending hide countdown and hides the bar at once.
        /// </summary>
        private void Core_OnDocumentContextClosed(Mirilix.Framework.Support.Model.DocumentContext obj)
        {
            HideTimerStop();
            Hide();
        }

        private void Documents_OnAnnotation3DUpdateView(Annotation3D annotation, bool value)
        {
            RefreshToolStrip();
        }

        /// <summary>
        /// Binds the bar to a viewer. Attaching the same control again does nothing, so no second
        /// Move handler is added. A new control gets a Move subscription so the bar follows it. The
        /// bar is then shown fully opaque, the fade timer starts, and the buttons are refreshed
        /// from the new viewer's state.
        /// </summary>
        public void Attach(BB3DControl pBB3DControl)
        {
            if (ownerView != pBB3DControl)
            {
                ownerView = pBB3DControl;
                ownerView.Move += new EventHandler(OwnerView_Move);
                Opacity = 1.0;
                fadeTimer.Start();
                RefreshToolStrip();
            }
        }

        /// <summary>
        /// Unbinds only when the given control is the current owner, so a Detach from a viewer that
        /// was already replaced leaves the bar alone. Removing a newly created delegate still
        /// works, because delegate equality compares the target and the method.
        /// </summary>
        public void Detach(BB3DControl pBB3DControl)
        {
            if (ownerView == pBB3DControl)
            {
                ownerView.Move -= new EventHandler(OwnerView_Move);
                ownerView = null;
                Hide();
            }
        }

        /// <summary>
        /// Keeps the bar over the viewer when the viewer control moves. Snap does nothing while the
        /// bar is unsnapped.
        /// </summary>
        void OwnerView_Move(object sender, EventArgs e)
        {
            Snap();
        }

        /// <summary>
        /// Fade timer tick: a one-shot return to resting opacity, skipped while the bar is hidden.
        /// </summary>
        void label_Tick(object sender, EventArgs e)
        {
            fadeTimer.Stop();
            if (Visible)
            {
                Opacity = 0.9;
            }
        }

        /// <summary>
        /// Hide timer tick: stops both timers so neither fires again on the hidden bar, then hides
        /// it.
        /// </summary>
        void label_HideTick(object sender, EventArgs e)
        {
            fadeTimer.Stop();
            hideTimer.Stop();
            if (Visible)
            {
                Hide();
            }
        }

        /// <summary>
        /// A hide countdown started from outside is ignored while a tracked drop-down is open, so
        /// the bar does not vanish under an open menu.
        /// </summary>
        public void HideTimerStart()
        {
            if (!dropDownOpen)
            {
                hideTimer.Start();
            }
        }

        public void HideTimerStop()
        {
            hideTimer.Stop();
        }

        #region Create the window

        /// <summary>
        /// Lets the bar appear without taking activation and focus from the window that holds the
        /// viewer.
        /// </summary>
        protected override bool ShowWithoutActivation { get { return true; } }

        /// <summary>
        /// Sizes the client area to exactly the tool strip's preferred size. It is called again
        /// whenever the frame style changes.
        /// </summary>
        public void UpdateClientSize()
        {
            Size req = toolStrip.PreferredSize;
            ClientSize = req;
        }

        /// <summary>
        /// Content size reported to the frame base class: the tool strip's preferred width and
        /// height.
        /// </summary>
        protected override Size PreferredContentSize
        {
            get
            {
                Size req = toolStrip.PreferredSize;
                return new Size(req.Width, toolStrip.PreferredSize.Height);
            }
        }

        /// <summary>
        /// Reacts to colour-table changes. When classic mode flips, the custom frame is toggled.
        /// Because that changes the window's Height, which GetParentPoint uses, the size is
        /// recomputed and the bar is snapped again. The drop-down and split buttons are then
        /// restyled; the properties button only when it was built.
        /// </summary>
        private void BB_COLOR_TABLE_Changed()
        {
            Refresh();

            bool classicMode = ColorUtil.BB_COLOR_TABLE.ClassicMode;

            bool customFrame = !classicMode;
            if (customFrame != CustomFrame)
            {
                CustomFrame = customFrame;
                UpdateClientSize();
                Snap();
            }

            ColorUtil.UpdateDropDownButton(navigateButton);
            ColorUtil.UpdateSplitButton(playButton);
            ColorUtil.UpdateDropDownButton(renderModeButton);
            ColorUtil.UpdateDropDownButton(lightingButton);
            ColorUtil.UpdateSplitButton(crossSectionButton);
            if (propertiesButton != null)
            {
                ColorUtil.UpdateDropDownButton(propertiesButton);
            }
        }

        /// <summary>
        /// Creates a navigation item whose Tag holds the navigation type. NavigateMenuItem_Click
        /// and RefreshToolStrip read it back by casting.
        /// </summary>
        private ToolStripMenuItem NewNavigationMenuItem(string text, Image image, Annotation3D.BB3DNavigateType navType)
        {
            ToolStripMenuItem tsmi = new ToolStripMenuItem(text, image, new EventHandler(NavigateMenuItem_Click));
            tsmi.Tag = navType;
            return tsmi;
        }

        /// <summary>
        /// Creates a render-style item; its Tag holds the render mode that ResetRenderModes assigns
        /// to the RenderState.
        /// </summary>
        private ToolStripMenuItem NewRenderMenuItem(string text, RenderMode3D.RenderModeEnum renderType)
        {
            ToolStripMenuItem tsmi = new ToolStripMenuItem(text, null, new EventHandler(ResetRenderModes));
            tsmi.Tag = renderType;
            return tsmi;
        }

        /// <summary>
        /// Creates a lighting item; its Tag holds the lighting mode that ResetLightModes passes to
        /// SetLightingMode.
        /// </summary>
        private ToolStripItem NewLightingMenuItem(string text, DradeZa.PDFGraphics3D.Lighting3D.Lighting3DEnum lightType)
        {
            ToolStripMenuItem tsmi = new ToolStripMenuItem(text, null, new EventHandler(ResetLightModes));
            tsmi.Tag = lightType;
            return tsmi;
        }

        /// <summary>
        /// Builds every tool strip item, wires its handlers, and picks the item set depending on
        /// whether the model tree dock tab exists. Item order in the style and lighting drop-downs
        /// matters, because RefreshToolStrip checks entries by fixed index. Adding, removing or
        /// reordering items, separators included, means changing those index tables as well.
        /// </summary>
        private void BuildToolBar()
        {
            #region Mode DropDown

            ToolStripMenuItem rotate, spin, pan, zoom, camera, select;
            List<ToolStripMenuItem> mods = new List<ToolStripMenuItem>();
            mods.Add(rotate = NewNavigationMenuItem(Properties.Resources.StrRotate, Properties.Resources._3d_rotate, Annotation3D.BB3DNavigateType.Rotate));
            mods.Add(spin = NewNavigationMenuItem(Properties.Resources.StrSpin, Properties.Resources._3d_spin, Annotation3D.BB3DNavigateType.Spin));
            mods.Add(pan = NewNavigationMenuItem(Properties.Resources.StrPan, Properties.Resources._3d_pan, Annotation3D.BB3DNavigateType.Pan));
            mods.Add(zoom = NewNavigationMenuItem(Properties.Resources.StrZoom, Properties.Resources._3d_zoom, Annotation3D.BB3DNavigateType.Zoom));
            mods.Add(camera = NewNavigationMenuItem(Properties.Resources.StrCamera, Properties.Resources._3d_camera, Annotation3D.BB3DNavigateType.Camera));
            mods.Add(select = NewNavigationMenuItem(Properties.Resources.StrSelect, Properties.Resources._3d_select, Annotation3D.BB3DNavigateType.Select));

            // The navigate button starts with the spin icon. RefreshToolStrip and
            // NavigateMenuItem_Click replace it with the icon of the active mode.
            navigateButton = new NorraReltripDropDownButton(string.Empty, Properties.Resources._3d_spin, mods.ToArray());
            navigateButton.DisplayStyle = ToolStripItemDisplayStyle.Image;

            #endregion

            // Home button: xpand_Click resets the viewer to its default view.
            ToolStripButton xpand = new ToolStripButton(Properties.Resources.StrHome, Properties.Resources._3d_views, new EventHandler(xpand_Click));
            xpand.DisplayStyle = ToolStripItemDisplayStyle.Image;

            // Saved-views list. The hosted combo box raises its own mouse events, so it shares the
            // tool strip's enter and leave handlers. Owner drawing lets the default view show the
            // markup icon.
            viewsComboBox = new ToolStripComboBox();
            viewsComboBox.MouseEnter += new System.EventHandler(ToolStrip_MouseEnter);
            viewsComboBox.MouseLeave += new System.EventHandler(ToolStrip_MouseLeave);
            viewsComboBox.SelectedIndexChanged += new System.EventHandler(ViewsComboBox_SelectedIndexChanged);
            viewsComboBox.ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            viewsComboBox.ComboBox.DropDownWidth = 250;
            viewsComboBox.ComboBox.DrawMode = DrawMode.OwnerDrawFixed;
            viewsComboBox.ComboBox.DrawItem += new DrawItemEventHandler(ViewsComboBox_DrawItem);

            #region Play DropDown
            // Order matters here. RefreshToolStrip enables the last menu item (Cycle Views) only
            // when there is more than one view, and it checks the item whose Text matches the
            // running animation name.
            List<ToolStripItem> play = new List<ToolStripItem>();
            play.Add(new ToolStripMenuItem(Properties.Resources.StrRotate, null, new EventHandler(PlayRotate_Click)));
            play.Add(new ToolStripMenuItem(Properties.Resources.StrCycleViews, null, new EventHandler(PlayCycleViews_Click)));
            playButton = new NorraReltripSplitButton(Properties.Resources.StrPlay, Properties.Resources.play, play.ToArray());
            // The main part of the split button starts the view-zoom animation or stops the one
            // running. The arrow opens the rotate and cycle-views items.
            playButton.ButtonClick += new EventHandler(PlayButton_Click);
            playButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            playButton.Enabled = true;
            #endregion

            #region Perspective Toggle
            projectionButton = new ToolStripButton(Properties.Resources.StrSwitchToPerspective, Properties.Resources._3d_perspective, new EventHandler(ProjectionButton_Click));
            projectionButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            #endregion

            #region Style DropDown
            // Indices in this menu: 0 to 5 are the solid and illustration modes, 6 is a separator,
            // and 7 to 15 are the bounding-box, wireframe and vertex modes. RefreshToolStrip
            // relies on these positions.
            List<ToolStripItem> style = new List<ToolStripItem>();
            style.Add(NewRenderMenuItem(Properties.Resources.StrSolid, RenderMode3D.RenderModeEnum.Solid));
            style.Add(NewRenderMenuItem(Properties.Resources.StrTransparent, RenderMode3D.RenderModeEnum.Transparent));
            style.Add(NewRenderMenuItem(Properties.Resources.StrSolidWireframe, RenderMode3D.RenderModeEnum.SolidWireframe));
            style.Add(NewRenderMenuItem(Properties.Resources.StrSolidOutline, RenderMode3D.RenderModeEnum.SolidOutline));
            style.Add(NewRenderMenuItem(Properties.Resources.StrIllustration, RenderMode3D.RenderModeEnum.Illustration));
            style.Add(NewRenderMenuItem(Properties.Resources.StrShadedIllustration, RenderMode3D.RenderModeEnum.ShadedIllustration));
            style.Add(new ToolStripSeparator());
            style.Add(NewRenderMenuItem(Properties.Resources.StrBoundingBox, RenderMode3D.RenderModeEnum.BoundingBox));
            style.Add(NewRenderMenuItem(Properties.Resources.StrTransparentBoundingBox, RenderMode3D.RenderModeEnum.TransparentBoundingBox));
            style.Add(NewRenderMenuItem(Properties.Resources.StrTransparentBoundingBoxOutline, RenderMode3D.RenderModeEnum.TransparentBoundingBoxOutline));
            style.Add(NewRenderMenuItem(Properties.Resources.StrWireframe, RenderMode3D.RenderModeEnum.Wireframe));
            style.Add(NewRenderMenuItem(Properties.Resources.StrShadedWireframe, RenderMode3D.RenderModeEnum.ShadedWireframe));
            style.Add(NewRenderMenuItem(Properties.Resources.StrTransparentWireframe, RenderMode3D.RenderModeEnum.TransparentWireframe));
            style.Add(NewRenderMenuItem(Properties.Resources.StrHiddenWireframe, RenderMode3D.RenderModeEnum.HiddenWireframe));
            style.Add(NewRenderMenuItem(Properties.Resources.StrVertices, RenderMode3D.RenderModeEnum.Vertices));
            style.Add(NewRenderMenuItem(Properties.Resources.StrShadedVertices, RenderMode3D.RenderModeEnum.ShadedVertices));

            renderModeButton = new NorraReltripDropDownButton(string.Empty, Properties.Resources._3d_render_mode, style.ToArray());
            // Open and closed tracking pauses auto-hiding while this menu is open. The navigate,
            // play, cross-section and properties drop-downs do not register these handlers.
            renderModeButton.DropDownOpened += new EventHandler(ModeDropDown_Opened);
            renderModeButton.DropDownClosed += new EventHandler(ModeDropDown_Closed);
            #endregion

            #region Lighting
            // Indices in this menu: 0 is Artwork, 1 is a separator, and 2 to 12 are the other
            // modes in the order added. RefreshToolStrip checks items by these positions and
            // enables index 0 only when the annotation has assets.
            List<ToolStripItem> lights = new List<ToolStripItem>();
            lights.Add(NewLightingMenuItem(Properties.Resources.StrArtwork, DradeZa.PDFGraphics3D.Lighting3D.Lighting3DEnum.Artwork));
            lights.Add(new ToolStripSeparator());
            lights.Add(NewLightingMenuItem(Properties.Resources.StrNoLights, DradeZa.PDFGraphics3D.Lighting3D.Lighting3DEnum.None));
            lights.Add(NewLightingMenuItem(Properties.Resources.StrWhiteLights, DradeZa.PDFGraphics3D.Lighting3D.Lighting3DEnum.White));
            lights.Add(NewLightingMenuItem(Properties.Resources.StrDayLights, DradeZa.PDFGraphics3D.Lighting3D.Lighting3DEnum.Day));
            lights.Add(NewLightingMenuItem(Properties.Resources.StrBrightLights, DradeZa.PDFGraphics3D.Lighting3D.Lighting3DEnum.Hard));
            lights.Add(NewLightingMenuItem(Properties.Resources.StrPrimaryColorLights, DradeZa.PDFGraphics3D.Lighting3D.Lighting3DEnum.Primary));
            lights.Add(NewLightingMenuItem(Properties.Resources.StrNightLights, DradeZa.PDFGraphics3D.Lighting3D.Lighting3DEnum.Night));
            lights.Add(NewLightingMenuItem(Properties.Resources.StrBlueLights, DradeZa.PDFGraphics3D.Lighting3D.Lighting3DEnum.Blue));
            lights.Add(NewLightingMenuItem(Properties.Resources.StrRedLights, DradeZa.PDFGraphics3D.Lighting3D.Lighting3DEnum.Red));
            lights.Add(NewLightingMenuItem(Properties.Resources.StrCubeLights, DradeZa.PDFGraphics3D.Lighting3D.Lighting3DEnum.Cube));
            lights.Add(NewLightingMenuItem(Properties.Resources.StrCADOptimizedLights, DradeZa.PDFGraphics3D.Lighting3D.Lighting3DEnum.CAD));
            lights.Add(NewLightingMenuItem(Properties.Resources.StrHeadlampLights, DradeZa.PDFGraphics3D.Lighting3D.Lighting3DEnum.Headlamp));

            lightingButton = new NorraReltripDropDownButton(string.Empty, Properties.Resources._3d_lighting, lights.ToArray());
            lightingButton.DropDownOpened += new EventHandler(ModeDropDown_Opened);
            lightingButton.DropDownClosed += new EventHandler(ModeDropDown_Closed);
            #endregion

            #region Background
            // The background button opens a colour picker without eyedropper or transparency. Its
            // Paint handler draws a swatch of the current background colour over the button.
            backgroundButton = new NorraReltripDropDownButton(Properties.Resources.tranny);
            ColorDropDown bgcdd = new ColorDropDown();
            bgcdd.EyeDropperAllowed = false;
            bgcdd.TransparentAllowed = false;
            backgroundButton.DropDown = bgcdd;
            backgroundButton.DropDownOpened += new EventHandler(ModeDropDown_Opened);
            backgroundButton.DropDownClosed += new EventHandler(ModeDropDown_Closed);
            backgroundButton.Paint += new PaintEventHandler(DropDownButton_Paint);
            ((backgroundButton.DropDown as ColorDropDown)).OnSelection += new ColorDropDownControl.ColorHandler(ColorDropDown_OnSelection);

            #endregion

            #region Cross-section DropDown
            // Items 0 and 1 are the cut-plane and section-box toggles. RefreshToolStrip,
            // CrossSection_ButtonClick and SectionBox_ButtonClick rewrite their text and icons by
            // index.
            List<ToolStripItem> crossSectionItems = new List<ToolStripItem>();
            crossSectionItems.Add(new ToolStripMenuItem(Properties.Resources.StrShowCrossSection, Properties.Resources._3d_cross_section_show, new EventHandler(CrossSection_ButtonClick)));
            crossSectionItems.Add(new ToolStripMenuItem(Properties.Resources.StrShowSectionBox, Properties.Resources._3d_selection_box_off, new EventHandler(SectionBox_ButtonClick)));
            crossSectionItems.Add(new ToolStripMenuItem(Properties.Resources.StrAlignCamaraWithCuttingPlane, null, new EventHandler(AlignCameraWithCuttingPlane_Clicked)));
            crossSectionItems.Add(new ToolStripMenuItem(Properties.Resources.StrCrossSectionProperties, null, new EventHandler(CrossSectionProperties_Clicked)));

            crossSectionButton = new NorraReltripSplitButton(Properties.Resources.StrShowCrossSection, Properties.Resources._3d_cross_section_show);
            // At first the split button's main click toggles the cut plane. Later code rebinds it
            // to SectionBox_ButtonClick for part-group sections.
            crossSectionButton.ButtonClick += new EventHandler(CrossSection_ButtonClick);
            crossSectionButton.DropDownItems.AddRange(crossSectionItems.ToArray());
            crossSectionButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            crossSectionButton.Enabled = true;
            #endregion

            #region Transformer Toggle
            transformerButton = new ToolStripButton(Properties.Resources.StrTransform, Properties.Resources._3d_transformer_on, new EventHandler(TransformerButton_Click));
            transformerButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            #endregion

            #region PropertiesDropDown
            List<ToolStripItem> propMenuItems = new List<ToolStripItem>();
            // "Manage views" is offered only when the model tree tab exists and its window is
            // folded. This is checked once, at construction.
            DockTabModel3DTree modelTree = Redline.Core.DockTabs["3D Model tree"] as DockTabModel3DTree;
            if (modelTree != null && modelTree.IsWindowFolded())
            {
                propMenuItems.Add(new ToolStripMenuItem(Properties.Resources.StrManageViews, null, new EventHandler(OpenModelTreeWindow)));
            }
            markupIndicatorsMenuItem = new ToolStripMenuItem(Properties.Resources.StrMarkupIndicators, null, new EventHandler(MarkupIndicators_Click));
            // The check mark mirrors the persisted preference and is read again on every refresh.
            markupIndicatorsMenuItem.Checked = PreferenceKeg.Annotation3DShowMarkupIndicators;
            propMenuItems.Add(markupIndicatorsMenuItem);
            propMenuItems.Add(new ToolStripSeparator());
            propMenuItems.Add(new ToolStripMenuItem(Properties.Resources.StrHide3DHoverToolbar, null, new EventHandler(Hide3DHoverToolbar_Click)));

            // The properties button is added only when the model tree tab is present. Otherwise
            // propertiesButton stays null, which is why the code that styles it tests for null.
            if (Redline.Core.DockTabs["3D Model tree"] != null)
            {
                propertiesButton = new NorraReltripDropDownButton(string.Empty, Mirilix.Properties.Resources.properties, propMenuItems.ToArray());

                toolStrip = new ColorUtil.MirilixToolStrip(new ToolStripItem[] { navigateButton, xpand, viewsComboBox, playButton, projectionButton, renderModeButton, lightingButton, backgroundButton, crossSectionButton, transformerButton, propertiesButton });
            }
            else
            {
                toolStrip = new ColorUtil.MirilixToolStrip(new ToolStripItem[] { navigateButton, xpand, viewsComboBox, playButton, projectionButton, renderModeButton, lightingButton, backgroundButton, crossSectionButton, transformerButton });
            }
            // The strip is not docked, so the form sizes itself to the strip through
            // UpdateClientSize. The transparent back colour lets the frame's own background show
            // through.
            toolStrip.ImageScalingSize = FormsUtil.ImageScalingSize;
            toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            toolStrip.Dock = DockStyle.None;
            toolStrip.BackColor = Color.Transparent;
            toolStrip.MouseEnter += new EventHandler(ToolStrip_MouseEnter);
            toolStrip.MouseLeave += new EventHandler(ToolStrip_MouseLeave);
            toolStrip.Renderer = ColorUtil.BB_RENDERER_TOOLBAR;

            #endregion

            // Make sure everything is up to date
            ColorUtil.UpdateDropDownButton(navigateButton);
            ColorUtil.UpdateDropDownButton(renderModeButton);
            ColorUtil.UpdateDropDownButton(lightingButton);
            if (propertiesButton != null)
            {
                ColorUtil.UpdateDropDownButton(propertiesButton);
            }
            // Checks the navigate item that matches the owner's mode. This takes effect only if a
            // viewer is already bound when the tool strip is built.
            if (ownerView != null)
            {
                switch (ownerView.BB3DNavigate)
                {
                    case Annotation3D.BB3DNavigateType.Rotate:
                        this.NavigateMenuItem_Click(rotate, null);
                        break;
                    case Annotation3D.BB3DNavigateType.Spin:
                        this.NavigateMenuItem_Click(spin, null);
                        break;
                    case Annotation3D.BB3DNavigateType.Pan:
                        this.NavigateMenuItem_Click(pan, null);
                        break;
                    case Annotation3D.BB3DNavigateType.Zoom:
                        this.NavigateMenuItem_Click(zoom, null);
                        break;
                    case Annotation3D.BB3DNavigateType.Camera:
                        this.NavigateMenuItem_Click(camera, null);
                        break;
                    case Annotation3D.BB3DNavigateType.Select:
                        this.NavigateMenuItem_Click(select, null);
                        break;
                }
            }
        }

        /// <summary>
        /// Owner-draws one entry of the views list. The index is checked against the owner's
        /// current Views, so a stale combo index draws nothing. Any exception, such as having no
        /// viewer attached, is reported and the entry is skipped instead of breaking the paint.
        /// </summary>
        void ViewsComboBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            try
            {
                List<View3D> views = ownerView.Annotation3D.Views;
                if (e.Index >= 0 && e.Index < views.Count)
                {
                    View3D view = views[e.Index];

                    if ((e.State & DrawItemState.Disabled) == DrawItemState.Disabled)
                    {
                        e.Graphics.FillRectangle(SystemBrushes.Control, e.Bounds);
                    }
                    else
                    {
                        e.DrawBackground();
                    }
                    e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

                    Color textColor = e.ForeColor;
                    if ((e.State & DrawItemState.Disabled) == DrawItemState.Disabled)
                    {
                        textColor = SystemColors.GrayText;
                    }

                    // The default view gets the markup icon: 16 px normally, or on high DPI 75% of
                    // the row height but not less than 16. A 28 px row gives (int)21.0 = 21 px,
                    // centred vertically and 1 px from the left.
                    int imageSide = 16;
                    if (view.IsDefaultView())
                    {
                        if (FormsUtil.IsHiRes)
                        {
                            imageSide = (int)(e.Bounds.Height * 0.75f);
                            if (imageSide < 16)
                            {
                                imageSide = 16;
                            }
                        }

                        // The interpolation mode is saved and restored so that high-quality
                        // scaling does not carry over into later drawing on the shared Graphics.
                        var interpolation = e.Graphics.InterpolationMode;
                        e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
                        e.Graphics.DrawImage(MarkupIcon, e.Bounds.X + 1,
                            e.Bounds.Y + (e.Bounds.Height - imageSide) / 2, imageSide, imageSide);
                        e.Graphics.InterpolationMode = interpolation;
                    }
                    else if ((e.State & DrawItemState.ComboBoxEdit) == DrawItemState.ComboBoxEdit)
                    {
                        // Reset image size so we don't get indenting in edit mode
                        imageSide = 0;
                    }
                    TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform;
                    string text = view.ExternalName;

                    // Text starts after the icon width. In the drop-down list, non-default views
                    // keep the 16 px gap so their names line up with the default view's name; in
                    // the edit box they are drawn flush left.
                    Rectangle textRegion = new Rectangle(imageSide + e.Bounds.X, e.Bounds.Y, e.Bounds.Width - imageSide, e.Bounds.Height);
                    TextRenderer.DrawText(e.Graphics, text, e.Font, textRegion, textColor, flags);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                /* graceful failure */
            }
        }

        /// <summary>
        /// Applies the picked background colour to the viewer's render state, redraws the viewer
        /// and updates the model tree's views. Does nothing without a viewer.
        /// </summary>
        void ColorDropDown_OnSelection(Color bgColor)
        {
            if (ownerView != null)
            {
                ownerView.CommandCenter.RenderState.BackgroundColor = bgColor;
                ownerView.InvalidateAll( false );
                RefreshAlternativeViews();
            }
        }

        /// <summary>
        /// Draws the current background colour as a rounded square: 17 px wide at a 3 px offset
        /// with a 2 px corner radius, all scaled for high DPI. The brush is created for each paint
        /// and disposed afterwards.
        /// </summary>
        void DropDownButton_Paint(object sender, PaintEventArgs e)
        {
            if (ownerView != null && ownerView.CommandCenter.RenderState != null)
            {
                Brush fillColor = new SolidBrush(ownerView.CommandCenter.RenderState.BackgroundColor);
                if (fillColor != null)
                {
                    e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    int offset = FormsUtil.ScaleUIHiRes(3);
                    int size = FormsUtil.ScaleUIHiRes(17);
                    using (System.Drawing.Drawing2D.GraphicsPath path = GraphicUtil.BuildRoundedRectangle(new RectangleF(offset, offset, size, size), FormsUtil.ScaleUIHiRes(2)))
                    {
                        e.Graphics.FillPath(fillColor, path);
                    }
                    fillColor.Dispose();
                }
            }
        }

        /// <summary>
        /// While a tracked drop-down is open, the hide countdown is stopped and flagged so that
        /// mouse leave and HideTimerStart do not restart it.
        /// </summary>
        void ModeDropDown_Opened(object sender, EventArgs e)
        {
            HideTimerStop();
            dropDownOpen = true;
        }

        /// <summary>
        /// On close, both timers restart whatever the mouse position. The bar then fades after 3 s
        /// and hides after 5 s unless the mouse comes back.
        /// </summary>
        void ModeDropDown_Closed(object sender, EventArgs e)
        {
            dropDownOpen = false;
            fadeTimer.Start();
            hideTimer.Start();
        }

        /// <summary>
        /// Mouse over the strip or the views list keeps the bar fully opaque and cancels any
        /// pending fade or hide.
        /// </summary>
        void ToolStrip_MouseEnter(object sender, EventArgs e)
        {
            fadeTimer.Stop();
            hideTimer.Stop();
            Opacity = 1.0;
        }

        /// <summary>
        /// Leaving starts the fade and hide countdowns, unless a tracked drop-down is open and
        /// still needs the bar.
        /// </summary>
        void ToolStrip_MouseLeave(object sender, EventArgs e)
        {
            if (!dropDownOpen)
            {
                fadeTimer.Start();
                hideTimer.Start();
            }
        }

        ///<summary>
        /// This method should be called whenever used for major document changes that would affect
        /// the state of the toolbar.  Making edits to the 3D model after loading a new file, for example.
        /// </summary>
        public void RefreshToolStrip()
        {
            // Re-entrancy guard: handlers that fire while this method updates controls call back
            // into it and return at once.
            if (this.refreshing)
            {
                return;
            }

            // When called off the UI thread, the call is marshalled with Invoke, which blocks
            // until it has run, before any control is touched.
            if (this.InvokeRequired)
            {
                Invoke(new Handler(RefreshToolStrip));
                return;
            }
            try
            {
                // Model-dependent buttons are enabled only when the viewer holds an Annotation3D.
                // The home button, views list, transformer and properties buttons are not toggled
                // here.
                bool enabled = ownerView != null && ownerView.Annotation3D != null;
                navigateButton.Enabled = enabled;
                playButton.Enabled = enabled;
                projectionButton.Enabled = enabled;
                renderModeButton.Enabled = enabled;
                lightingButton.Enabled = enabled;
                backgroundButton.Enabled = enabled;
                crossSectionButton.Enabled = enabled;
                this.refreshing = true;

                if (ownerView == null || ownerView.Annotation3D == null)
                {
                    // Nothing more to do because we have no data
                    return;
                }

                // Navigate Drop Down
                if (ownerView != null)
                {
                    // The assignment inside the condition both sets each item's check mark and
                    // tests it. Only the item for the current mode ends up checked, and its icon
                    // is copied to the button.
                    foreach (ToolStripMenuItem item in navigateButton.DropDownItems)
                    {
                        if (item.Checked = (ownerView.BB3DNavigate == (Annotation3D.BB3DNavigateType)item.Tag))
                        {
                            navigateButton.Image = item.Image;
                        }
                    }
                }

                // View Combo box
                if (viewsComboBox != null && !viewsComboBox.IsDisposed)
                {
                    // Do we need to build the views up again?
                    List<View3D> views = ownerView.Annotation3D.Views;
                    // The list is rebuilt only when the count or any name differs from the owner's
                    // views. Examples: three items against four views, or "Front" at index 1 where
                    // that view is now named "Top". Otherwise the existing items stay and only the
                    // selection moves.
                    bool resetViews = !(viewsComboBox.Items.Count == views.Count);
                    if (!resetViews)
                    {
                        for (int i = 0; i < views.Count; i++)
                        {
                            if (viewsComboBox.Items[i].ToString() != views[i].ExternalName)
                            {
                                resetViews = true;
                            }
                        }

                    }

                    try
                    {
                        // Set while the selection is changed in code, so
                        // ViewsComboBox_SelectedIndexChanged does not apply the view again. The
                        // finally block clears it even if something throws.
                        this.updatingViews = true;

                        // Views are matched by InternalName. With no current view, or none
                        // matching, currentIndex stays -1, and assigning it clears the selection.
                        View3D currentView = ownerView.CommandCenter.RenderState.CurrentView;
                        String currentViewID = currentView != null ? currentView.InternalName : null;
                        int currentIndex = -1;

                        if (resetViews)
                        {
                            viewsComboBox.Items.Clear();
                            for (int i = 0; i < views.Count; i++)
                            {
                                viewsComboBox.Items.Add(views[i].ExternalName);
                                if (views[i].InternalName == currentViewID)
                                {
                                    currentIndex = viewsComboBox.Items.Count - 1;
                                }
                            }
                        }
                        else
                        {
                            for (int i = 0; i < views.Count; i++)
                            {
                                if (views[i].InternalName == currentViewID)
                                {
                                    currentIndex = i;
                                }
                            }
                        }

                        // The selection is set only when the list has items.
                        if (viewsComboBox.Items.Count > 0)
                        {
                            viewsComboBox.SelectedIndex = currentIndex;
                        }
                    }
                    finally
                    {
                        this.updatingViews = false;
                    }
                }

                // Animation
                string runningAnimation = ownerView.CommandCenter.AnimationEngine.RunningName;
                // The play item whose Text equals the running animation name gets the check mark.
                // The button shows pause while any animation runs and play otherwise.
                ToolStripMenuItem item2 = null;
                foreach (ToolStripItem playItem in playButton.DropDownItems)
                {
                    item2 = playItem as ToolStripMenuItem;
                    if (item2 != null)
                    {
                        item2.Checked = playItem.Text == runningAnimation;
                    }
                }
                if (runningAnimation == null)
                {
                    playButton.Image = Properties.Resources.play;
                }
                else
                {
                    playButton.Image = Properties.Resources.pause;
                }

                // After the loop, item2 is the last menu item, Cycle Views. It is enabled only
                // when the annotation has at least two views.
                item2.Enabled = ownerView.Annotation3D.Views.Count > 1;

                // Projection Mode 
                RenderState3D rs = ownerView.CommandCenter.RenderState;
                if (rs != null)
                {
                    // The button text names the projection that a click switches to. Orthographic
                    // shows the isometric icon and perspective shows the perspective icon.
                    switch (rs.Projection.Type)
                    {
                        case DradeZa.PDFGraphics3D.Projection3D.ProjectionTypeEnum.Orthographic:
                            projectionButton.Text = Properties.Resources.StrSwitchToPerspective;
                            projectionButton.Image = Properties.Resources._3d_isometric;
                            break;
                        case DradeZa.PDFGraphics3D.Projection3D.ProjectionTypeEnum.Perspective:
                            projectionButton.Text = Properties.Resources.StrSwitchToOrthogonal;
                            projectionButton.Image = Properties.Resources._3d_perspective;
                            break;
                    }
                }

                // Clear Current Lighting 
                int index = -1;
                // First clears every lighting check, counting separators in the index. Item 0
                // (Artwork) is enabled only when CollectAssets returns a non-null result.
                foreach (ToolStripItem lightItem in lightingButton.DropDownItems)
                {
                    ++index;
                    if (lightItem is ToolStripMenuItem)
                    {
                        (lightItem as ToolStripMenuItem).Checked = false;
                        if (index == 0)
                        {
                            (lightItem as ToolStripMenuItem).Enabled = (ownerView.Annotation3D.CollectAssets() == null) ? false : true;
                        }
                    }
                }

                // Update Current Lighting
                if (rs != null)
                {
                    // Maps the lighting mode to its fixed menu index, skipping the separator at 1.
                    // Artwork and any mode not listed check item 0.
                    switch (rs.LightingMode)
                    {
                        case DradeZa.PDFGraphics3D.Lighting3D.Lighting3DEnum.Artwork:
                        default:
                            (lightingButton.DropDownItems[0] as ToolStripMenuItem).Checked = true;
                            break;
                        case DradeZa.PDFGraphics3D.Lighting3D.Lighting3DEnum.None:
                            (lightingButton.DropDownItems[2] as ToolStripMenuItem).Checked = true;
                            break;
                        case DradeZa.PDFGraphics3D.Lighting3D.Lighting3DEnum.White:
                            (lightingButton.DropDownItems[3] as ToolStripMenuItem).Checked = true;
                            break;
                        case DradeZa.PDFGraphics3D.Lighting3D.Lighting3DEnum.Day:
                            (lightingButton.DropDownItems[4] as ToolStripMenuItem).Checked = true;
                            break;
                        case DradeZa.PDFGraphics3D.Lighting3D.Lighting3DEnum.Night:
                            (lightingButton.DropDownItems[7] as ToolStripMenuItem).Checked = true;
                            break;
                        case DradeZa.PDFGraphics3D.Lighting3D.Lighting3DEnum.Hard:
                            (lightingButton.DropDownItems[5] as ToolStripMenuItem).Checked = true;
                            break;
                        case DradeZa.PDFGraphics3D.Lighting3D.Lighting3DEnum.Primary:
                            (lightingButton.DropDownItems[6] as ToolStripMenuItem).Checked = true;
                            break;
                        case DradeZa.PDFGraphics3D.Lighting3D.Lighting3DEnum.Blue:
                            (lightingButton.DropDownItems[8] as ToolStripMenuItem).Checked = true;
                            break;
                        case DradeZa.PDFGraphics3D.Lighting3D.Lighting3DEnum.Red:
                            (lightingButton.DropDownItems[9] as ToolStripMenuItem).Checked = true;
                            break;
                        case DradeZa.PDFGraphics3D.Lighting3D.Lighting3DEnum.Cube:
                            (lightingButton.DropDownItems[10] as ToolStripMenuItem).Checked = true;
                            break;
                        case DradeZa.PDFGraphics3D.Lighting3D.Lighting3DEnum.CAD:
                            (lightingButton.DropDownItems[11] as ToolStripMenuItem).Checked = true;
                            break;
                        case DradeZa.PDFGraphics3D.Lighting3D.Lighting3DEnum.Headlamp:
                            (lightingButton.DropDownItems[12] as ToolStripMenuItem).Checked = true;
                            break;
                    }
                }

                // Clear Current Rendering Style
                foreach (ToolStripItem renderStyle in renderModeButton.DropDownItems)
                {
                    if (renderStyle is ToolStripMenuItem)
                    {
                        (renderStyle as ToolStripMenuItem).Checked = false;
                    }
                }

                // Current Rendering Style
                if (rs != null)
                {
                    // Maps the render mode to its fixed menu index, skipping the separator at 6.
                    // Solid and any mode not listed check item 0.
                    switch (rs.RenderMode)
                    {
                        case RenderMode3D.RenderModeEnum.Solid:
                        default:
                            (renderModeButton.DropDownItems[0] as ToolStripMenuItem).Checked = true;
                            break;
                        case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.Transparent:
                            (renderModeButton.DropDownItems[1] as ToolStripMenuItem).Checked = true;
                            break;
                        case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.SolidWireframe:
                            (renderModeButton.DropDownItems[2] as ToolStripMenuItem).Checked = true;
                            break;
                        case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.SolidOutline:
                            (renderModeButton.DropDownItems[3] as ToolStripMenuItem).Checked = true;
                            break;
                        case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.Illustration:
                            (renderModeButton.DropDownItems[4] as ToolStripMenuItem).Checked = true;
                            break;
                        case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.ShadedIllustration:
                            (renderModeButton.DropDownItems[5] as ToolStripMenuItem).Checked = true;
                            break;
                        case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.BoundingBox:
                            (renderModeButton.DropDownItems[7] as ToolStripMenuItem).Checked = true;
                            break;
                        case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.TransparentBoundingBox:
                            (renderModeButton.DropDownItems[8] as ToolStripMenuItem).Checked = true;
                            break;
                        case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.TransparentBoundingBoxOutline:
                            (renderModeButton.DropDownItems[9] as ToolStripMenuItem).Checked = true;
                            break;
                        case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.Wireframe:
                            (renderModeButton.DropDownItems[10] as ToolStripMenuItem).Checked = true;
                            break;
                        case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.ShadedWireframe:
                            (renderModeButton.DropDownItems[11] as ToolStripMenuItem).Checked = true;
                            break;
                        case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.TransparentWireframe:
                            (renderModeButton.DropDownItems[12] as ToolStripMenuItem).Checked = true;
                            break;
                        case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.HiddenWireframe:
                            (renderModeButton.DropDownItems[13] as ToolStripMenuItem).Checked = true;
                            break;
                        case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.Vertices:
                            (renderModeButton.DropDownItems[14] as ToolStripMenuItem).Checked = true;
                            break;
                        case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.ShadedVertices:
                            (renderModeButton.DropDownItems[15] as ToolStripMenuItem).Checked = true;
                            break;
                    }
                }

                // Background Color DropDown
                if (rs != null)
                {
                    (backgroundButton.DropDown as ColorDropDown).SetActiveColor(rs.BackgroundColor);
                }

                // Show Markup Indicators
                markupIndicatorsMenuItem.Checked = PreferenceKeg.Annotation3DShowMarkupIndicators;

                //  Cross-section DropDown 
                bool crossSectionEnabled = ownerView.CrossSectionEnabled;
                // Both handlers are removed before one is added, so the main click stays bound to
                // a single action: the section box for part-group sections, the cut plane
                // otherwise. Removing a handler that is not attached does nothing.
                crossSectionButton.ButtonClick -= new EventHandler(CrossSection_ButtonClick);
                crossSectionButton.ButtonClick -= new EventHandler(SectionBox_ButtonClick);
                // Part-group sections show section-box labels on the button and on item 1. Item 0
                // goes back to the plain show-cross-section text.
                if (ownerView.CommandCenter != null && ownerView.CommandCenter.RenderState.CrossSectionManager.CurrentType == CrossSectionManager.CrossSectionTypeEnum.PartGroup)
                {
                    crossSectionButton.Text = crossSectionEnabled ? Properties.Resources.StrHideSectionBox : Properties.Resources.StrShowSectionBox;
                    crossSectionButton.Image = crossSectionEnabled ? Properties.Resources._3d_selection_box_off : Properties.Resources._3d_selection_box_on;
                    crossSectionButton.DropDownItems[0].Text = Properties.Resources.StrShowCrossSection;
                    crossSectionButton.DropDownItems[0].Image = Properties.Resources._3d_cross_section_show;
                    crossSectionButton.DropDownItems[1].Text = crossSectionButton.Text;
                    crossSectionButton.DropDownItems[1].Image = !crossSectionEnabled ? Properties.Resources._3d_selection_box_off : Properties.Resources._3d_selection_box_on;

                    crossSectionButton.ButtonClick += new EventHandler(SectionBox_ButtonClick);
                }
                else
                {
                    //This path is for cut plane
                    crossSectionButton.Text = crossSectionEnabled ? Properties.Resources.StrHideCrossSection : Properties.Resources.StrShowCrossSection;
                    crossSectionButton.Image = crossSectionEnabled ? Properties.Resources._3d_cross_section_show : Properties.Resources._3d_cross_section_hide;
                    crossSectionButton.DropDownItems[0].Text = crossSectionButton.Text;
                    crossSectionButton.DropDownItems[0].Image = !crossSectionEnabled ? Properties.Resources._3d_cross_section_show : Properties.Resources._3d_cross_section_hide;
                    crossSectionButton.DropDownItems[1].Text = Properties.Resources.StrShowSectionBox;
                    crossSectionButton.DropDownItems[1].Image = Properties.Resources._3d_selection_box_off;

                    crossSectionButton.ButtonClick += new EventHandler(CrossSection_ButtonClick);
                }

                // Transformer State
                if (ownerView.CommandCenter.TransformerEnabled)
                {
                    // While the transformer is enabled the icon shows the off state, which is what
                    // a click switches to.
                    transformerButton.Image = Properties.Resources._3d_transformer_off;
                }
                else
                {
                    transformerButton.Image = Properties.Resources._3d_transformer_on;
                }

                // Places the bar over the viewer again once the state has been refreshed.
                Snap();
            }
            finally
            {
                this.refreshing = false;
            }
        }

        /// <summary>
        /// Switches navigation mode. The sender's Tag gives the mode. All items are unchecked and
        /// the button takes the item's icon. The mode is pushed to the owner, which is told through
        /// OnNavigateChanged, and the model tree views are updated. BuildToolBar can also call this
        /// directly with null EventArgs.
        /// </summary>
        void NavigateMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem tsmi = sender as ToolStripMenuItem;
            if (tsmi != null)
            {
                foreach (ToolStripMenuItem item in navigateButton.DropDownItems)
                {
                    item.Checked = false;
                }
                navigateButton.Image = tsmi.Image;
                if (ownerView != null)
                {
                    ownerView.BB3DNavigate = (Annotation3D.BB3DNavigateType)tsmi.Tag;
                    ownerView.OnNavigateChanged(true);
                }
                tsmi.Checked = true;
                RefreshAlternativeViews();
            }
        }

        /// <summary>
        /// Home: with a visible bar and a viewer, selects the default view in the model tree if the
        /// tab exists. It then passes a null view to SetAsCurrentView with the current part group,
        /// re-renders, and refreshes the bar.
        /// </summary>
        void xpand_Click(object sender, EventArgs e)
        {
            // Reset the view
            if (ownerView != null && this.Visible)
            {
                DockTabModel3DTree tree = (DockTabModel3DTree)Redline.Core.DockTabs["3D Model tree"];
                if (tree != null)
                {
                    tree.SelectView(ownerView.Annotation3D.DefaultView);
                }
                ownerView.CommandCenter.SetAsCurrentView(null, ownerView.CommandCenter.PartGroup, true);
                ownerView.CommandCenter.RefreshViews();
                RefreshToolStrip();
            }
        }

        void ViewsComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (ownerView != null && this.Visible && !this.updatingViews)
                {
                    // Combo indices line up with Annotation3D.Views because RefreshToolStrip fills
                    // the list in that order. An index of -1 (no selection) is ignored.
                    int index = viewsComboBox.SelectedIndex;
                    if (index != -1)
                    {
                        DockTabModel3DTree tree = (DockTabModel3DTree)Redline.Core.DockTabs["3D Model tree"];
                        if (tree != null)
                        {
                            tree.SelectView(ownerView.Annotation3D.Views[index]);
                        }
                        ownerView.CommandCenter.SetAsCurrentView(ownerView.Annotation3D.Views[index], ownerView.CommandCenter.PartGroup, true);
                        RefreshToolStrip();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from selecting a view are reported and swallowed, so a failed view change
                // does not escape the event handler.
                PDFUtil.Report.Err(ex);
                // Graceful failure
            }
        }

        /// <summary>
        /// Main Play click: starts the view-zoom animation when none is running (null or empty
        /// name), otherwise stops the current one.
        /// </summary>
        void PlayButton_Click(object sender, EventArgs e)
        {
            if (ownerView != null)
            {
                if (string.IsNullOrEmpty(ownerView.CommandCenter.AnimationEngine.RunningName))
                {
                    ownerView.CommandCenter.AnimationEngine.StartViewZoom();
                }
                else
                {
                    ownerView.CommandCenter.AnimationEngine.Stop();
                }
            }
        }

        /// <summary>
        /// Starts the rotation animation on the bound viewer; does nothing without one.
        /// </summary>
        void PlayRotate_Click(object sender, EventArgs e)
        {
            if (ownerView != null)
            {
                ownerView.CommandCenter.AnimationEngine.StartRotation();
            }
        }

        /// <summary>
        /// Starts cycling through the saved views on the bound viewer; does nothing without one.
        /// </summary>
        void PlayCycleViews_Click(object sender, EventArgs e)
        {
            if (ownerView != null)
            {
                ownerView.CommandCenter.AnimationEngine.StartCycleView();
            }
        }

        /// <summary>
        /// Toggles between orthographic and perspective projection, sets the button's text and icon
        /// to the next target, and asks the viewer to render on its next commit. Any other
        /// projection type changes nothing apart from the tree update.
        /// </summary>
        void ProjectionButton_Click(object sender, EventArgs e)
        {
            switch (ownerView.CommandCenter.RenderState.Projection.Type)
            {//Cycle isometric to projective
                case DradeZa.PDFGraphics3D.Projection3D.ProjectionTypeEnum.Orthographic:
                    ownerView.ChangeProjectionType(DradeZa.PDFGraphics3D.Projection3D.ProjectionTypeEnum.Perspective);
                    projectionButton.Text = Properties.Resources.StrSwitchToOrthogonal;
                    projectionButton.Image = Mirilix.Properties.Resources._3d_perspective;
                    ownerView.RenderMainViewerNextCommit(true);
                    break;
                case DradeZa.PDFGraphics3D.Projection3D.ProjectionTypeEnum.Perspective:
                    ownerView.ChangeProjectionType(DradeZa.PDFGraphics3D.Projection3D.ProjectionTypeEnum.Orthographic);
                    projectionButton.Text = Properties.Resources.StrSwitchToPerspective;
                    projectionButton.Image = Mirilix.Properties.Resources._3d_isometric;
                    ownerView.RenderMainViewerNextCommit(true);
                    break;
            }
            RefreshAlternativeViews();
        }

        /// <summary>
        /// Applies the render mode stored in the clicked item's Tag. The type check skips
        /// separators when clearing the marks.
        /// </summary>
        void ResetRenderModes(object sender, EventArgs e)
        {
            ToolStripMenuItem tsmi = sender as ToolStripMenuItem;
            if (tsmi != null)
            {
                foreach (ToolStripItem item in renderModeButton.DropDownItems)
                {
                    if (item is ToolStripMenuItem)
                    {
                        (item as ToolStripMenuItem).Checked = false;
                    }
                }
                ownerView.CommandCenter.RenderState.RenderMode = (RenderMode3D.RenderModeEnum)tsmi.Tag;
                tsmi.Checked = true;
                ownerView.InvalidateAll(false);
                RefreshAlternativeViews();
            }
        }

        /// <summary>
        /// Applies the lighting mode from the clicked item's Tag through the command center, then
        /// checks only that item.
        /// </summary>
        void ResetLightModes(object sender, EventArgs e)
        {
            ToolStripMenuItem tsmi = sender as ToolStripMenuItem;
            if (tsmi != null)
            {
                foreach (ToolStripItem item in lightingButton.DropDownItems)
                {
                    if (item is ToolStripMenuItem)
                    {
                        (item as ToolStripMenuItem).Checked = false;
                    }
                }
                ownerView.CommandCenter.SetLightingMode((DradeZa.PDFGraphics3D.Lighting3D.Lighting3DEnum)tsmi.Tag);
                tsmi.Checked = true;
                RefreshAlternativeViews();
            }
        }

        /// <summary>
        /// Toggles the transformer, then reads the state back from the command center before
        /// choosing the icon, so the icon follows the actual result.
        /// </summary>
        void TransformerButton_Click(object sender, EventArgs e)
        {
            if (ownerView != null)
            {
                ownerView.CommandCenter.ToggleTransformer(!ownerView.CommandCenter.TransformerEnabled);
                bool transformerEnabled = ownerView.CommandCenter.TransformerEnabled;
                transformerButton.Image = transformerEnabled ? Properties.Resources._3d_transformer_off : Properties.Resources._3d_transformer_on;
                ownerView.InvalidateAll(false);
                RefreshAlternativeViews();
            }
        }

        /// <summary>
        /// Toggles the cut plane and sets the button and item 0 to the resulting state. It then
        /// rebinds the main click to this handler and puts item 1 back to the default section-box
        /// text and icon.
        /// </summary>
        void CrossSection_ButtonClick(object sender, EventArgs e)
        {
            if (ownerView != null)
            {
                ownerView.ToggleCutSectionPlaneManager(!ownerView.CrossSectionEnabled);
                bool isEnabled = ownerView.CrossSectionEnabled;
                crossSectionButton.Text = isEnabled ? Properties.Resources.StrHideCrossSection : Properties.Resources.StrShowCrossSection;
                crossSectionButton.Image = isEnabled ? Properties.Resources._3d_cross_section_show : Properties.Resources._3d_cross_section_hide;

                crossSectionButton.DropDownItems[0].Text = crossSectionButton.Text;
                crossSectionButton.DropDownItems[0].Image = isEnabled ? Properties.Resources._3d_cross_section_hide : Properties.Resources._3d_cross_section_show;
                crossSectionButton.DropDownItems[1].Text = Properties.Resources.StrShowSectionBox;
                crossSectionButton.DropDownItems[1].Image = Properties.Resources._3d_selection_box_off;

                crossSectionButton.ButtonClick -= new EventHandler(CrossSection_ButtonClick);
                crossSectionButton.ButtonClick -= new EventHandler(SectionBox_ButtonClick);
                crossSectionButton.ButtonClick += new EventHandler(CrossSection_ButtonClick);

                ownerView.InvalidateAll(false);
                RefreshAlternativeViews();
            }
        }

        /// <summary>
        /// Toggles the section box, using CrossSectionEnabled as the current state. It mirrors
        /// CrossSection_ButtonClick but updates item 1 and rebinds the main click to this handler.
        /// </summary>
        void SectionBox_ButtonClick(object sender, EventArgs e)
        {
            if (ownerView != null)
            {
                ownerView.ToggleCutPlaneBoundingBox(!ownerView.CrossSectionEnabled);
                bool crossSectionEnabled = ownerView.CrossSectionEnabled;
                crossSectionButton.Text = crossSectionEnabled ? Properties.Resources.StrHideSectionBox : Properties.Resources.StrShowSectionBox;
                crossSectionButton.Image = crossSectionEnabled ? Properties.Resources._3d_selection_box_off : Properties.Resources._3d_selection_box_on;

                crossSectionButton.DropDownItems[0].Text = Properties.Resources.StrShowCrossSection;
                crossSectionButton.DropDownItems[0].Image = Properties.Resources._3d_cross_section_show;
                crossSectionButton.DropDownItems[1].Text = crossSectionButton.Text;
                crossSectionButton.DropDownItems[1].Image = !crossSectionEnabled ? Properties.Resources._3d_selection_box_off : Properties.Resources._3d_selection_box_on;

                crossSectionButton.ButtonClick -= new EventHandler(CrossSection_ButtonClick);
                crossSectionButton.ButtonClick -= new EventHandler(SectionBox_ButtonClick);
                crossSectionButton.ButtonClick += new EventHandler(SectionBox_ButtonClick);

                ownerView.InvalidateAll(false);
                RefreshAlternativeViews();
            }
        }

        /// <summary>
        /// Opens the model tree window from the properties menu; does nothing when the tab is
        /// absent.
        /// </summary>
        void OpenModelTreeWindow(object sender, EventArgs e)
        {
            DockTabModel3DTree tree = Redline.Core.DockTabs["3D Model tree"] as DockTabModel3DTree;
            if (tree != null)
            {
                tree.OpenWindow();
            }
        }

        /// <summary>
        /// Opens the cross-section options in the model tree tab; does nothing when the tab is
        /// absent.
        /// </summary>
        void CrossSectionProperties_Clicked(object sender, EventArgs e)
        {
            DockTabModel3DTree tree = Redline.Core.DockTabs["3D Model tree"] as DockTabModel3DTree;
            if (tree != null)
            {
                tree.OpenCrossectionOptions();
            }
        }

        /// <summary>
        /// Aligns the camera with the cutting plane. If the cross-section is off, it is first
        /// turned on through CrossSection_ButtonClick, which also updates the button and rebinds
        /// its click. Then the camera is moved and the viewer redrawn.
        /// </summary>
        void AlignCameraWithCuttingPlane_Clicked(object sender, EventArgs e)
        {
            if ((ownerView != null) && (ownerView.Annotation3D != null))
            {
                // Cut plane must be enabled
                if (!ownerView.CrossSectionEnabled)
                {
                    CrossSection_ButtonClick(sender, e);
                }
                ownerView.CommandCenter.MoveCameraToCutPlane();
                ownerView.InvalidateAll(false);
                RefreshAlternativeViews();
            }
        }

        /// <summary>
        /// Flips the persisted markup-indicator preference, mirrors it in the menu check, and
        /// redraws the model tree views and the viewer.
        /// </summary>
        void MarkupIndicators_Click(object sender, EventArgs e)
        {
            PreferenceKeg.Annotation3DShowMarkupIndicators = !PreferenceKeg.Annotation3DShowMarkupIndicators;
            markupIndicatorsMenuItem.Checked = PreferenceKeg.Annotation3DShowMarkupIndicators;
            RefreshAlternativeViews();
            ownerView.InvalidateAll( false );
        }

        void Hide3DHoverToolbar_Click(object sender, EventArgs e)
        {
            // Saves the preference that turns the hover bar off, so the setting persists beyond
            // this hide.
            PreferenceKeg.Annotation3DShowToolbar = false;
            this.Hide();
        }

        #endregion

        #region Frame Position

        /// <summary>
        /// Moves the bar to its computed place above the viewer, but only while snapped and
        /// attached.
        /// </summary>
        public void Snap()
        {
            if (snapped && ownerView != null)
            {
                SetSnapLocation(GetParentPoint());
            }
        }

        /// <summary>
        /// Screen point for the bar's top-left corner: 4 px above the viewer, clamped so it never
        /// goes left of or above the viewer parent's client origin. With the parent origin at
        /// screen (100,200) and the viewer at (10,30), p2 is (110,230). A 40 px tall bar gives y =
        /// max(230-44, 200) = 200, so the bar sits at (110,200). Returns Point.Empty without a
        /// viewer.
        /// </summary>
        private Point GetParentPoint()
        {
            if (ownerView != null)
            {
                Control pmc = ownerView.Parent;
                Point p1 = pmc.PointToScreen(Point.Empty);
                Point p2 = pmc.PointToScreen(ownerView.Location);
                return new Point(Math.Max(p2.X, p1.X), Math.Max(p2.Y - (this.Height + 4), p1.Y));
            }
            return Point.Empty;
        }

        /// <summary>
        /// When the user finishes moving or resizing the bar, it snaps again if it is within 32 px
        /// of the computed point on both axes, for example 20 px right and 10 px down. Otherwise it
        /// stays where it was dropped and core_Move carries it along with the main form.
        /// </summary>
        protected override void OnResizeEnd(EventArgs e)
        {
            base.OnResizeEnd(e);
            Point location = Location;
            Point parentPoint = GetParentPoint();
            if (Math.Abs(location.X - parentPoint.X) < 32 && Math.Abs(location.Y - parentPoint.Y) < 32)
            {
                snapped = true;
                Snap();
            }
            else
            {
                snapped = false;
            }
        }

        /// <summary>
        /// Records the target point before moving, so snapLocation holds it even before
        /// OnLocationChanged stores the actual Location.
        /// </summary>
        private void SetSnapLocation(Point p)
        {
            snapLocation = p;
            Location = p;
        }

        /// <summary>
        /// Keeps snapLocation in step with every location change, user drags included, so core_Move
        /// shifts the bar from where it really is.
        /// </summary>
        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
            snapLocation = Location;
        }

        /// <summary>
        /// Asks the model tree tab, if present, to update its views after a change to the viewer's
        /// state.
        /// </summary>
        private void RefreshAlternativeViews()
        {
            DockTabModel3DTree tree = Redline.Core.DockTabs["3D Model tree"] as DockTabModel3DTree;
            if (tree != null)
            {
                tree.TriggerViewUpdate(false);
            }
        }

        #endregion

        #region Icon Cache
        /// <summary>
        /// The markup icon is loaded from resources once, on first use, and shared by all bars.
        /// </summary>
        private static readonly Lazy<Image> markupIcon = new Lazy<Image>(() => Properties.Resources._3d_markup_16x16);

        internal static Image MarkupIcon
        {
            get { return markupIcon.Value; }
        }
        #endregion

        #region Fields

        /// <summary>
        /// The single tool strip holding every item. BuildToolBar creates it and UpdateClientSize
        /// sizes the frame to it.
        /// </summary>
        private ColorUtil.MirilixToolStrip toolStrip;
        /// <summary>
        /// Parent viewer of the frame
        /// </summary>
        private BB3DControl ownerView;
        /// <summary>
        /// Main form position seen at the last move, used to compute the next move's delta.
        /// </summary>
        private Point lastParentLocation;
        /// <summary>
        /// Current bar location; core_Move offsets it while the bar is unsnapped.
        /// </summary>
        private Point snapLocation;
        /// <summary>
        /// True while the bar follows the viewer. Cleared when the user drops the bar 32 px or more
        /// from its computed point.
        /// </summary>
        private bool snapped;
        private System.Windows.Forms.Timer fadeTimer;
        private System.Windows.Forms.Timer hideTimer;
        private NorraReltripDropDownButton navigateButton;
        private System.Windows.Forms.ToolStripComboBox viewsComboBox;
        private NorraReltripSplitButton playButton;
        private System.Windows.Forms.ToolStripButton projectionButton;

        private NorraReltripDropDownButton renderModeButton;
        private NorraReltripDropDownButton lightingButton;
        private NorraReltripDropDownButton backgroundButton;
        private NorraReltripSplitButton crossSectionButton;
        private System.Windows.Forms.ToolStripButton transformerButton;
        private NorraReltripDropDownButton propertiesButton;
        private ToolStripMenuItem markupIndicatorsMenuItem;

        /// <summary>
        /// True while the render style, lighting or background drop-down is open; it suppresses
        /// auto-hiding.
        /// </summary>
        private bool dropDownOpen;
        /// <summary>
        /// Re-entrancy flag for RefreshToolStrip.
        /// </summary>
        private bool refreshing;
        /// <summary>
        /// True while RefreshToolStrip changes the combo selection, so the selection handler
        /// ignores that change.
        /// </summary>
        private bool updatingViews;

        #endregion
    }
}
