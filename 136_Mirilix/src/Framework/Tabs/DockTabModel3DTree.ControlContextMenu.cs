/*
 * Builds and shows the right-click menu for a 3D view, and handles the items here that act on the
 * active scene, the document canvas and this tab. ShowBB3DControlContextMenu collects the items in
 * display order. First come commands for all parts, then part commands and a per-part render mode
 * submenu when the tree has a selection, then the navigation tools. When the control has a 3D
 * annotation, the views and view option submenus follow. The tree selection and the scene's render
 * state decide which items appear, which are enabled and which are checked. The new menu replaces
 * m_oContextMenu, so CloseBB3DControlContextMenu always acts on the last menu built.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using Mirilix.Framework.Tabs.Model3D;
using Mirilix.Framework.View;
using Mirilix.Core.Registration;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.Util;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Core.NORTEVEX;
using Mirilix.Properties;
using Mirilix.Windows.PDF;
using DradeZa.Annotations;

namespace Mirilix.Framework.Tabs
{
    public partial class DockTabModel3DTree : Dock.DockTab, ICollapsePanelContainer
    {
        /// <summary>
        /// Handles when a right click was committed on the 3D view
        /// </summary>
        /// <param name="sender">The 3D control</param>
        /// <param name="p">The location of the click</param>
        /// <param name="selectedPart">The part under the click</param>
        /// <param name="position">The 3D position of the click</param>
        internal void ShowBB3DControlContextMenu(BB3DControl sender, System.Drawing.Point p, SceneNode selectedPart, BBVector3 position)
        {
            // Every step, from reading the scene to showing the menu, is inside this try, so an
            // exception at any point is reported and no menu appears.
            try
            {
                // The scene is read once from the clicked control and later drives the projection,
                // render mode, lighting and section items.
                Scene3D oParentScene = sender.Scene;

                // Build the list of menu items to show to the user
                List<ToolStripItem> oContextMenuItems = new List<ToolStripItem>();
                // Show All Parts is always the first item, whatever the selection.
                oContextMenuItems.Add(new ToolStripMenuItem(Resources.StrShowAllParts, null, new EventHandler(ShowAllMenu_Click)));

                // Get the selected node
                List<TLNode> oSelectedNodes = aqk.SelectedNodes;
                // Only one of the two reset items is added: with a selection the reset targets the
                // selected parts, and with none it targets all parts.
                if (oSelectedNodes != null && oSelectedNodes.Count > 0)
                    oContextMenuItems.Add(new ToolStripMenuItem(Resources.StrResetSelectedParts, null, new EventHandler(ResetSelectedMenu_Click)));
                else
                    oContextMenuItems.Add(new ToolStripMenuItem(Resources.StrResetAllParts, null, new EventHandler(ResetAllMenu_Click)));

                ToolStripMenuItem oCopyRenderAsImage = new ToolStripMenuItem(Resources.StrCopyAsImage, null, new EventHandler(HandleCopyRenderAsImageItem));
                oContextMenuItems.Add(oCopyRenderAsImage);
                // The copy item stays in the menu but is disabled unless the control has a 3D
                // annotation whose document's security flags allow copying.
                oCopyRenderAsImage.Enabled = sender != null && sender.Annotation3D != null && sender.Annotation3D.Document.DocSecurityFlags.CanCopy;

                // These counters are filled from the selected tree nodes and decide which Show,
                // Hide and Transparent items appear and how they are checked.
                int nShowCount = 0;
                int nTransparencyCount = 0;
                // Starts at -1 and is set to the selection count only when there is a selection;
                // the comparisons that use it run only in that case.
                int totalNodeCount = -1;

                List<ToolStripItem> renderModeOptions = null;
                // Holds each distinct override render mode among the selected parts. For example,
                // two Solid parts and one Wireframe part give {Solid, Wireframe}.
                HashSet<RenderMode3D.RenderModeEnum> renderModeSet = new HashSet<RenderMode3D.RenderModeEnum>();

                // Every item from here to the part render mode submenu is added only when the tree
                // has selected nodes.
                if (oSelectedNodes != null && oSelectedNodes.Count > 0)
                {
                    // This counts every selected node, including nodes whose first sub item is not
                    // a model node and which the loop skips. For example, three selected nodes,
                    // one of them skipped and two checked, give nShowCount 2, which is below 3, so
                    // Show is still offered.
                    totalNodeCount = oSelectedNodes.Count;

                    foreach (TLNode oNode in oSelectedNodes)
                    {
                        // Only the first sub item is examined; a node without a
                        // TLSubItemModel3DNode there adds nothing to the counts or to the set.
                        TLSubItemModel3DNode oModelNode = oNode.GetSubItem(0) as TLSubItemModel3DNode;
                        if (oModelNode != null)
                        {
                            // A checked model node counts as shown.
                            if (oModelNode.Checked)
                                nShowCount++;
                            // A part counts as transparent only when its render mode is overridden
                            // as Transparent.
                            if (oModelNode.Part.RenderModeOverriddenAs(RenderMode3D.RenderModeEnum.Transparent))
                                nTransparencyCount++;
                            if (!renderModeSet.Contains(oModelNode.Part.OverrideRenderMode))
                                renderModeSet.Add(oModelNode.Part.OverrideRenderMode);
                        }
                    }

                    // The 3D position of the click is stored only on this path, where the center
                    // point item is offered; without a selection the field keeps its earlier
                    // value.
                    apx = position;

                    if (oSelectedNodes.Count > 0)
                        oContextMenuItems.Add(new ToolStripMenuItem(Resources.StrCopy, null, new EventHandler(CopyMenu_Click)));
                    oContextMenuItems.Add(new ToolStripSeparator());

                    oContextMenuItems.Add(new ToolStripMenuItem(Resources.StrCenterPoint, null, new EventHandler(CenterPointMenu_Click)));
                    oContextMenuItems.Add(new ToolStripMenuItem(Resources.StrCenterPart, null, new EventHandler(CenterMenu_Click)));
                    oContextMenuItems.Add(new ToolStripMenuItem(Resources.StrZoomToPart, null, new EventHandler(FitMenu_Click)));

                    oContextMenuItems.Add(new ToolStripSeparator());

                    // Show appears only when at least one selected node is hidden. Hide appears
                    // only when at least one is shown. With three selected and two shown, both
                    // appear.
                    if (nShowCount < totalNodeCount)
                        oContextMenuItems.Add(new ToolStripMenuItem(Resources.StrShow, null, new EventHandler(ShowMenu_Click)));
                    if(nShowCount > 0)
                        oContextMenuItems.Add(new ToolStripMenuItem(Resources.StrHide, null, new EventHandler(HideMenu_Click)));
                    // Both isolate items are offered for any non-empty selection.
                    oContextMenuItems.Add(new ToolStripMenuItem(Resources.StrIsolate, null, new EventHandler(IsolateMenu_Click)));
                    oContextMenuItems.Add(new ToolStripMenuItem(Resources.StrIsolatePart, null, new EventHandler(IsolateParentMenu_Click)));

                    ToolStripMenuItem oPartTransparency = new ToolStripMenuItem(Resources.StrTransparent, null, new EventHandler(TransparentMenu_Click));
                    // The transparency item is tri-state. With three selected, 0 transparent gives
                    // Unchecked, 3 gives Checked, and 1 or 2 give Indeterminate.
                    if (nTransparencyCount == 0)
                        oPartTransparency.CheckState = CheckState.Unchecked;
                    else if (nTransparencyCount == totalNodeCount)
                        oPartTransparency.CheckState = CheckState.Checked;
                    else
                        oPartTransparency.CheckState = CheckState.Indeterminate;
                    oContextMenuItems.Add(oPartTransparency);

                    // Each per-part item gets the set of modes found on the selection; unlike the
                    // scene-wide list further down, this list includes None.
                    renderModeOptions = new List<ToolStripItem>();
                    renderModeOptions.Add(CreateRenderModeMenuItem(Resources.StrNone, RenderMode3D.RenderModeEnum.None, renderModeSet));
                    renderModeOptions.Add(CreateRenderModeMenuItem(Resources.StrSolid, RenderMode3D.RenderModeEnum.Solid, renderModeSet));
                    renderModeOptions.Add(CreateRenderModeMenuItem(Resources.StrTransparent, RenderMode3D.RenderModeEnum.Transparent, renderModeSet));
                    renderModeOptions.Add(CreateRenderModeMenuItem(Resources.StrSolidWireframe, RenderMode3D.RenderModeEnum.SolidWireframe, renderModeSet));
                    renderModeOptions.Add(CreateRenderModeMenuItem(Resources.StrSolidOutline, RenderMode3D.RenderModeEnum.SolidOutline, renderModeSet));
                    renderModeOptions.Add(CreateRenderModeMenuItem(Resources.StrIllustration, RenderMode3D.RenderModeEnum.Illustration, renderModeSet));
                    renderModeOptions.Add(CreateRenderModeMenuItem(Resources.StrShadedIllustration, RenderMode3D.RenderModeEnum.ShadedIllustration, renderModeSet));
                    // The separator splits the modes into two groups, as in the scene-wide
                    // submenu.
                    renderModeOptions.Add(new ToolStripSeparator());
                    renderModeOptions.Add(CreateRenderModeMenuItem(Resources.StrBoundingBox, RenderMode3D.RenderModeEnum.BoundingBox, renderModeSet));
                    renderModeOptions.Add(CreateRenderModeMenuItem(Resources.StrTransparentBoundingBox, RenderMode3D.RenderModeEnum.TransparentBoundingBox, renderModeSet));
                    renderModeOptions.Add(CreateRenderModeMenuItem(Resources.StrTransparentBoundingBoxOutline, RenderMode3D.RenderModeEnum.TransparentBoundingBoxOutline, renderModeSet));
                    renderModeOptions.Add(CreateRenderModeMenuItem(Resources.StrWireframe, RenderMode3D.RenderModeEnum.Wireframe, renderModeSet));
                    renderModeOptions.Add(CreateRenderModeMenuItem(Resources.StrShadedWireframe, RenderMode3D.RenderModeEnum.ShadedWireframe, renderModeSet));
                    renderModeOptions.Add(CreateRenderModeMenuItem(Resources.StrTransparentWireframe, RenderMode3D.RenderModeEnum.TransparentWireframe, renderModeSet));
                    renderModeOptions.Add(CreateRenderModeMenuItem(Resources.StrHiddenWireframe, RenderMode3D.RenderModeEnum.HiddenWireframe, renderModeSet));
                    renderModeOptions.Add(CreateRenderModeMenuItem(Resources.StrVertices, RenderMode3D.RenderModeEnum.Vertices, renderModeSet));
                    renderModeOptions.Add(CreateRenderModeMenuItem(Resources.StrShadedVertices, RenderMode3D.RenderModeEnum.ShadedVertices, renderModeSet));

                    // ToArray copies the items into the submenu, so reusing renderModeOptions for
                    // the scene-wide list later leaves this submenu unchanged.
                    oContextMenuItems.Add(new ToolStripMenuItem(Resources.StrPartRenderMode, null, renderModeOptions.ToArray()));
                }

                // The separator and the Tools submenu after it are added with or without a
                // selection.
                oContextMenuItems.Add(new ToolStripSeparator());

                // Tools submenu

                List<ToolStripMenuItem> oToolMenuItems = new List<ToolStripMenuItem>();
                // There are six navigation tools, each built with its label, icon and navigate
                // type.
                oToolMenuItems.Add(GenerateToolStripMenuItem_Tag3DMode(Resources.StrRotate, Resources._3d_rotate, Annotation3D.BB3DNavigateType.Rotate));
                oToolMenuItems.Add(GenerateToolStripMenuItem_Tag3DMode(Resources.StrSpin, Resources._3d_spin, Annotation3D.BB3DNavigateType.Spin));
                oToolMenuItems.Add(GenerateToolStripMenuItem_Tag3DMode(Resources.StrPan, Resources._3d_pan, Annotation3D.BB3DNavigateType.Pan));
                oToolMenuItems.Add(GenerateToolStripMenuItem_Tag3DMode(Resources.StrZoom, Resources._3d_zoom, Annotation3D.BB3DNavigateType.Zoom));
                oToolMenuItems.Add(GenerateToolStripMenuItem_Tag3DMode(Resources.StrCamera, Resources._3d_camera, Annotation3D.BB3DNavigateType.Camera));
                oToolMenuItems.Add(GenerateToolStripMenuItem_Tag3DMode(Resources.StrSelect, Resources._3d_select, Annotation3D.BB3DNavigateType.Select));

                // The Tools submenu reuses the image of apf as its icon.
                oContextMenuItems.Add(new ToolStripMenuItem(Resources.StrTools, apf.Image, oToolMenuItems.ToArray()));

                // View menu
                if (sender.Annotation3D != null)
                {
                    // The Views submenu and the view options are added only when the clicked
                    // control has a 3D annotation.
                    List<ToolStripItem> viewMenuItems = new List<ToolStripItem>();
                    ToolStripMenuItem defaultViewItem = new ToolStripMenuItem(Resources.StrDefaultView, Resources._3d_views, new EventHandler(HandleViewsMenuPressed));
                    // A null Tag marks the default view; HandleViewsMenuPressed passes that null
                    // to SetAsCurrentView.
                    defaultViewItem.Tag = null;
                    viewMenuItems.Add(defaultViewItem);

                    // The separator appears only when the annotation has named views to list below
                    // the default one.
                    if (sender.Annotation3D.Views.Count > 0)
                    {
                        viewMenuItems.Add(new ToolStripSeparator());

                        foreach (View3D oView in sender.Annotation3D.Views)
                        {
                            // Each view is labelled with its ExternalName and carries its View3D
                            // in Tag, which is how the shared handler knows which view was picked.
                            ToolStripMenuItem oStrip = new ToolStripMenuItem(oView.ExternalName, null, new EventHandler(HandleViewsMenuPressed));
                            oStrip.Tag = oView;
                            viewMenuItems.Add(oStrip);
                        }
                    }
                    oContextMenuItems.Add(new ToolStripMenuItem(Resources.StrViews, null, viewMenuItems.ToArray()));

                    List<ToolStripItem> viewOptionsMenuItems = new List<ToolStripItem>();

                    // The item offers the opposite of the current projection. Any projection type
                    // other than these two adds no toggle item.
                    switch (oParentScene.RenderState.Projection.Type)
                    {
                        case Projection3D.ProjectionTypeEnum.Orthographic:
                            viewOptionsMenuItems.Add(new ToolStripMenuItem(Resources.StrSwitchToPerspective, Resources._3d_perspective, new EventHandler(toggleProjectionMode_Click)));
                            break;
                        case Projection3D.ProjectionTypeEnum.Perspective:
                            viewOptionsMenuItems.Add(new ToolStripMenuItem(Resources.StrSwitchToOrthogonal, Resources._3d_isometric, new EventHandler(toggleProjectionMode_Click)));
                            break;
                    }

                    // The scene-wide render mode list starts fresh. It has no None entry, and its
                    // items are tagged with their mode for the check pass below.
                    renderModeOptions = new List<ToolStripItem>();
                    renderModeOptions.Add(GenerateToolStripMenuItem_TagRenderMode(Resources.StrSolid, RenderMode3D.RenderModeEnum.Solid));
                    renderModeOptions.Add(GenerateToolStripMenuItem_TagRenderMode(Resources.StrTransparent, RenderMode3D.RenderModeEnum.Transparent));
                    renderModeOptions.Add(GenerateToolStripMenuItem_TagRenderMode(Resources.StrSolidWireframe, RenderMode3D.RenderModeEnum.SolidWireframe));
                    renderModeOptions.Add(GenerateToolStripMenuItem_TagRenderMode(Resources.StrSolidOutline, RenderMode3D.RenderModeEnum.SolidOutline));
                    renderModeOptions.Add(GenerateToolStripMenuItem_TagRenderMode(Resources.StrIllustration, RenderMode3D.RenderModeEnum.Illustration));
                    renderModeOptions.Add(GenerateToolStripMenuItem_TagRenderMode(Resources.StrShadedIllustration, RenderMode3D.RenderModeEnum.ShadedIllustration));
                    renderModeOptions.Add(new ToolStripSeparator());
                    renderModeOptions.Add(GenerateToolStripMenuItem_TagRenderMode(Resources.StrBoundingBox, RenderMode3D.RenderModeEnum.BoundingBox));
                    renderModeOptions.Add(GenerateToolStripMenuItem_TagRenderMode(Resources.StrTransparentBoundingBox, RenderMode3D.RenderModeEnum.TransparentBoundingBox));
                    renderModeOptions.Add(GenerateToolStripMenuItem_TagRenderMode(Resources.StrTransparentBoundingBoxOutline, RenderMode3D.RenderModeEnum.TransparentBoundingBoxOutline));
                    renderModeOptions.Add(GenerateToolStripMenuItem_TagRenderMode(Resources.StrWireframe, RenderMode3D.RenderModeEnum.Wireframe));
                    renderModeOptions.Add(GenerateToolStripMenuItem_TagRenderMode(Resources.StrShadedWireframe, RenderMode3D.RenderModeEnum.ShadedWireframe));
                    renderModeOptions.Add(GenerateToolStripMenuItem_TagRenderMode(Resources.StrTransparentWireframe, RenderMode3D.RenderModeEnum.TransparentWireframe));
                    renderModeOptions.Add(GenerateToolStripMenuItem_TagRenderMode(Resources.StrHiddenWireframe, RenderMode3D.RenderModeEnum.HiddenWireframe));
                    renderModeOptions.Add(GenerateToolStripMenuItem_TagRenderMode(Resources.StrVertices, RenderMode3D.RenderModeEnum.Vertices));
                    renderModeOptions.Add(GenerateToolStripMenuItem_TagRenderMode(Resources.StrShadedVertices, RenderMode3D.RenderModeEnum.ShadedVertices));

                    // Separators are skipped by the type test. Only the item whose tagged mode
                    // equals the scene's current render mode is checked.
                    foreach (ToolStripItem s in renderModeOptions)
                    {
                        // The unboxing cast needs each menu item's Tag to hold a RenderModeEnum;
                        // any other Tag would throw, and the catch at the end would report it.
                        if (s is ToolStripMenuItem && (RenderMode3D.RenderModeEnum)(s as ToolStripMenuItem).Tag == oParentScene.RenderState.RenderMode)
                            (s as ToolStripMenuItem).Checked = true;
                    }
                    
                    viewOptionsMenuItems.Add(new ToolStripMenuItem(Resources.StrRenderMode, Resources._3d_render_mode, renderModeOptions.ToArray()));

                    List<ToolStripItem> lightingModes = new List<ToolStripItem>();
                    // The Artwork option and its separator appear only when the scene has artwork
                    // lights.
                    if (oParentScene.ArtWorkLights != null)
                    {
                        lightingModes.Add(GenerateToolStripMenuItem_TagLightSource(Resources.StrArtwork, Lighting3D.Lighting3DEnum.Artwork));
                        lightingModes.Add(new ToolStripSeparator());
                    }
                    lightingModes.Add(GenerateToolStripMenuItem_TagLightSource(Resources.StrNoLights, Lighting3D.Lighting3DEnum.None));
                    lightingModes.Add(GenerateToolStripMenuItem_TagLightSource(Resources.StrWhiteLights, Lighting3D.Lighting3DEnum.White));
                    lightingModes.Add(GenerateToolStripMenuItem_TagLightSource(Resources.StrDayLights, Lighting3D.Lighting3DEnum.Day));
                    lightingModes.Add(GenerateToolStripMenuItem_TagLightSource(Resources.StrBrightLights, Lighting3D.Lighting3DEnum.Hard));
                    lightingModes.Add(GenerateToolStripMenuItem_TagLightSource(Resources.StrPrimaryColorLights, Lighting3D.Lighting3DEnum.Primary));
                    lightingModes.Add(GenerateToolStripMenuItem_TagLightSource(Resources.StrNightLights, Lighting3D.Lighting3DEnum.Night));
                    lightingModes.Add(GenerateToolStripMenuItem_TagLightSource(Resources.StrBlueLights, Lighting3D.Lighting3DEnum.Blue));
                    lightingModes.Add(GenerateToolStripMenuItem_TagLightSource(Resources.StrRedLights, Lighting3D.Lighting3DEnum.Red));
                    lightingModes.Add(GenerateToolStripMenuItem_TagLightSource(Resources.StrCubeLights, Lighting3D.Lighting3DEnum.Cube));
                    lightingModes.Add(GenerateToolStripMenuItem_TagLightSource(Resources.StrCADOptimizedLights, Lighting3D.Lighting3DEnum.CAD));
                    lightingModes.Add(GenerateToolStripMenuItem_TagLightSource(Resources.StrHeadlampLights, Lighting3D.Lighting3DEnum.Headlamp));

                    foreach (ToolStripItem s in lightingModes)
                    {
                        // As with render modes, the Tag must hold a Lighting3D.Lighting3DEnum, and only the
                        // item for the scene's current lighting mode is checked.
                        if (s is ToolStripMenuItem && (Lighting3D.Lighting3DEnum)(s as ToolStripMenuItem).Tag == oParentScene.RenderState.LightingMode)
                            (s as ToolStripMenuItem).Checked = true;
                    }
                    
                    // The lighting submenu is added after the check pass, so it shows the scene's
                    // current lighting mode as checked.
                    viewOptionsMenuItems.Add(new ToolStripMenuItem(Resources.StrLighting, Resources._3d_lighting, lightingModes.ToArray()));
                    // The background color item is always present in the view options.
                    viewOptionsMenuItems.Add(new ToolStripMenuItem(Resources.StrBackgroundColor, null, new EventHandler(HandleChangeBackgroundColorItem)));

                    // Both section states are read once, so the labels, item icons and submenu
                    // icon all use the same values.
                    bool isSectionPlaneEnabled = oParentScene.SectionPlaneEnabled;
                    bool isSectionBoxEnabled = oParentScene.SectionBoxEnabled;

                    // Section
                    List<ToolStripItem> sectionViewItems = new List<ToolStripItem>();
                    // The label and icon flip with the current state, so the item offers to hide
                    // an enabled cross section or show a disabled one.
                    sectionViewItems.Add(new ToolStripMenuItem(isSectionPlaneEnabled ? Resources.StrHideCrossSection : Resources.StrShowCrossSection,
                        isSectionPlaneEnabled ? Resources._3d_cross_section_hide : Resources._3d_cross_section_show, new EventHandler(enableCuttingPlane_Click)));
                    // The section box item flips its label and icon in the same way, using the
                    // section box state.
                    sectionViewItems.Add(new ToolStripMenuItem(isSectionBoxEnabled ? Resources.StrHideSectionBox : Resources.StrShowSectionBox,
                        isSectionBoxEnabled ? Resources._3d_selection_box_on : Resources._3d_selection_box_off, new EventHandler(enableSectionBox_Click)));
                    sectionViewItems.Add(new ToolStripMenuItem(Resources.StrAlignCamaraWithCuttingPlane, null, new EventHandler(alignCameraWithCuttingPlane_Click)));
                    sectionViewItems.Add(new ToolStripMenuItem(Resources.StrCrossSectionProperties, null, new EventHandler(HandleDisplayCrossSectionPropertyItem)));

                    // The Cross Section submenu icon follows the cutting plane's state when the
                    // manager's current type is SectionPlane, and the section box's state
                    // otherwise.
                    if (oParentScene.RenderState.CrossSectionManager.CurrentType == CrossSectionManager.CrossSectionType.SectionPlane)
                        viewOptionsMenuItems.Add(new ToolStripMenuItem(Resources.StrCrossSection, isSectionPlaneEnabled ? Resources._3d_cross_section_show : Resources._3d_cross_section_hide, sectionViewItems.ToArray()));
                    else
                        viewOptionsMenuItems.Add(new ToolStripMenuItem(Resources.StrCrossSection, isSectionBoxEnabled ? Resources._3d_selection_box_off : Resources._3d_selection_box_on, sectionViewItems.ToArray()));

                    // Markup indicators
                    ToolStripMenuItem oMarkupIndicators = new ToolStripMenuItem(Resources.StrMarkupIndicators, null, new EventHandler(OnShowMarkupIndicatorsClick));
                    // The check mark mirrors the stored preference at the time the menu is built.
                    oMarkupIndicators.Checked = APreferences.Keg.Annotation3DShowMarkupIndicators;
                    viewOptionsMenuItems.Add(oMarkupIndicators);

                    viewOptionsMenuItems.Add(new ToolStripSeparator());

                    // Both labels use the same OnShowToolbarClick handler; only the wording
                    // follows the preference.
                    if (APreferences.Keg.Annotation3DShowToolbar == true)
                        viewOptionsMenuItems.Add(new ToolStripMenuItem(Resources.StrHide3DHoverToolbar, null, new EventHandler(OnShowToolbarClick)));
                    else
                        viewOptionsMenuItems.Add(new ToolStripMenuItem(Resources.StrShow3DHoverToolbar, null, new EventHandler(OnShowToolbarClick)));

                    // All view option items gathered above go into one submenu, followed by a
                    // separator.
                    oContextMenuItems.Add(new ToolStripMenuItem(Resources.StrViewOptions, null, viewOptionsMenuItems.ToArray()));

                    oContextMenuItems.Add(new ToolStripSeparator());
                }

                // Show Model Tree is offered only while this tab is not visible.
                if (Visible == false)
                    oContextMenuItems.Add(new ToolStripMenuItem(Resources.StrShowModelTree, Resources._3d_model, new EventHandler(HandleShowModelMenuItem)));
                // Fit To Window is always the last item.
                oContextMenuItems.Add(new ToolStripMenuItem(Resources.StrFitToWindow, null, new EventHandler(HandleFitAnnotationToCanvasItem)));

                // Show the context menu
                m_oContextMenu = FormsUtil.BuildContextMenu();
                // A new menu is built on every right click and stored in m_oContextMenu, replacing
                // any earlier one.
                m_oContextMenu.Items.AddRange(oContextMenuItems.ToArray());
                // This call comes after AddRange, so it sees every item of the finished menu.
                ColorUtil.UpdateContextMenu(m_oContextMenu);

                Control oCurrentControl = sender;
                // ContextMenu_Closed is attached to each new menu before it is shown.
                m_oContextMenu.Closed += new ToolStripDropDownClosedEventHandler(ContextMenu_Closed);
                // The point is taken relative to the clicked control, so the menu opens at the
                // click location.
                m_oContextMenu.Show(oCurrentControl, p);
            }
            catch (Exception ex)
            {
                // Errors are reported rather than rethrown, so a failed build does not escape the
                // right-click handling.
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Closes the menu from the last right click; it does nothing if no menu has been built
        /// yet.
        /// </summary>
        public void CloseBB3DControlContextMenu()
        {
            if(m_oContextMenu != null)
                m_oContextMenu.Close();
        }

        /// <summary>
        /// Copies the active 3D view, rendered as an image, to the clipboard.
        /// </summary>
        private void HandleCopyRenderAsImageItem(object sender, EventArgs e)
        {
            // This acts on the active 3D control, not on the control that was right-clicked, and
            // does nothing when there is none.
            BB3DControl control = GetActive3DControl();
            if (control != null)
                control.CopySnapShotToClipboard();
        }

        /// <summary>
        /// Handles when a preset view has been chosen by the user
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The arguments</param>
        private void HandleViewsMenuPressed(object sender, EventArgs e)
        {
            // The handler does nothing when there is no core, no active document context or no
            // active 3D scene, or when the sender is not a menu item.
            if (Redline.Core != null)
            {
                DocumentContext oCurrentContext = Redline.Core.ActiveDocumentContext;
                ToolStripMenuItem oMenuItem = sender as ToolStripMenuItem;
                if (oCurrentContext != null && oCurrentContext.ActiveScene3D != null && oMenuItem != null)
                {
                    // This yields null for the default view item and for any Tag that is not a
                    // View3D.
                    View3D oView = oMenuItem.Tag as View3D;
                    Scene3D oScene = oCurrentContext.ActiveScene3D;
                    if (oScene != null)
                        oScene.SetAsCurrentView(oView, true);
                }
            }
        }

        /// <summary>
        /// Handles when the user chosen to change the background color
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The arguments</param>
        private void HandleChangeBackgroundColorItem(object sender, EventArgs e)
        {
            // The color is applied to the scene of the active document context.
            DocumentContext oCurrentContext = Redline.Core.ActiveDocumentContext;
            if (oCurrentContext != null && oCurrentContext.ActiveScene3D != null)
            {
                Scene3D oContextScene = oCurrentContext.ActiveScene3D;
                if (oContextScene != null)
                {
                    // The dialog is disposed when the block ends, whether or not a color was
                    // chosen.
                    using (ColorDialog d = new ColorDialog())
                    {
                        // The dialog opens on the scene's current background color, converted to a
                        // GDI color.
                        d.Color = oContextScene.RenderState.BackgroundColor.ToGDIColor();
                        d.AllowFullOpen = true;
                        d.AnyColor = true;
                        // FullOpen opens the custom color part of the dialog at once, and AnyColor
                        // allows any color to be picked.
                        d.FullOpen = true;
                        d.SolidColorOnly = false;

                        // The background is changed only on OK; cancelling leaves the scene
                        // unchanged.
                        if (d.ShowDialog(this) == DialogResult.OK)
                        {
                            // The chosen GDI color is converted back to the scene's color type
                            // before it is stored.
                            oContextScene.RenderState.BackgroundColor = d.Color.ToBBColor();

                            // The 3D views are refreshed after the color is stored, then this
                            // control is repainted.
                            UpdateAll3D();
                            Update();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles when the user wants to see the section property collapsed panel
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The arguments</param>
        private void HandleDisplayCrossSectionPropertyItem(object sender, EventArgs e)
        {
            // Forwards to the parameterless overload, which other code can call without event
            // arguments.
            HandleDisplayCrossSectionPropertyItem();
        }

        /// <summary>
        /// Handles when the mouse right click occurred on the 3D annotation and the user wants to see the
        /// cross section properties
        /// </summary>
        internal void HandleDisplayCrossSectionPropertyItem()
        {
            // The tab is shown first, then aqb and aqm are expanded.
            ShowTab();
            aqb.Collapsed = false;
            aqm.Collapsed = false;
        }

        /// <summary>
        /// Handles when the model tree menu needs to be shown
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The arguments</param>
        private void HandleShowModelMenuItem(object sender, EventArgs e)
        {
            // Shows this tab, which holds the model tree.
            ShowTab();
        }

        /// <summary>
        /// Handles when the current active 3D annotation needs to fit to the window.
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The arguments</param>
        private void HandleFitAnnotationToCanvasItem(object sender, EventArgs e)
        {
            // Only the active document context's scene and canvas are used, not the control that
            // raised the menu.
            DocumentContext oContext = Redline.Core.ActiveDocumentContext;
            if (oContext != null && oContext.ActiveScene3D != null)
            {
                // Nothing happens when the active scene has no 3D annotation.
                Annotation3D oAnnot = oContext.ActiveScene3D.Annotation3D;
                if (oAnnot != null)
                {
                    // The annotation's Rect is in PDF coordinates, so it is mapped to screen
                    // coordinates before the canvas zooms to fit it.
                    oContext.DocumentCanvas.ZoomToRectangle(oContext.DocumentCanvas.PDFToScreen(oAnnot.Rect));
                }
            }
        }
    }
}
