/*
 * Builds and shows the right-click menu for a 3D annotation control, and handles several of that
 * menu's clicks. ShowBB3DControlContextMenu assembles one flat list of items in a fixed order:
 * general part commands, then a part block only when tree nodes are selected, then navigation
 * tools, then views and view options when the control has an annotation, and finally model tree
 * and fit entries. The selected tree nodes from ait drive which part entries appear and how their
 * check marks are set. The finished menu is kept in m_oContextMenu so CloseBB3DControlContextMenu
 * can close it later. The click handlers here find their target through Redline.Core's active
 * document each time, rather than through the control the menu was opened on.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.NORTEVEX;
using Mirilix.Framework.Tabs.Model3D;
using Mirilix.Framework.View;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using DradeZa.Util;
using Mirilix.Properties;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI.TreeListView;

namespace Mirilix.Framework.Tabs {
    /// <summary>
    /// The purpose of the DockTabModel3DTree class is to show a tree listing of 
    /// a 3D object. 
    /// </summary>
    public partial class DockTabModel3DTree : Mirilix.Framework.Dock.DockTab, ICollapsePanelContainer {
        /// <summary>
        /// Opens the menu at location, relative to oBB3DControl. hitPoint is stored only when tree
        /// nodes are selected, and part is not read here. Any exception while building or showing
        /// is passed to PDFUtil.Report.Err, and then no menu appears.
        /// </summary>
        internal void ShowBB3DControlContextMenu(BB3DControl oBB3DControl, Point location, PDFGraphics3D.APart3D part, BBVector3 hitPoint) {
            try {
                List<ToolStripItem> listItem = new List<ToolStripItem>();

                // Show all parts is always the first entry, with or without a selection.
                listItem.Add(new ToolStripMenuItem(Resources.StrShowAllParts, null, new EventHandler(ᐛ)));
                // The tree selection decides the menu's shape: a null list is treated the same as
                // an empty one.
                List<TLNode> selectedNodes = ait.SelectedNodes;
                if (selectedNodes != null && selectedNodes.Count > 0) {
                    // With a selection, the reset entry applies only to the selected parts;
                    // otherwise it offers to reset all parts.
                    listItem.Add(new ToolStripMenuItem(Resources.StrResetSelectedParts, null, new EventHandler(ᐝ)));
                } else {
                    listItem.Add(new ToolStripMenuItem(Resources.StrResetAllParts, null, new EventHandler(ᐜ)));
                }


                ToolStripMenuItem menuItemCopyAsImage = new ToolStripMenuItem(Resources.StrCopyAsImage, null, new EventHandler(ᐞ));
                listItem.Add(menuItemCopyAsImage);

                // Copy as image stays in the menu but is disabled unless there is a control with
                // an annotation whose document's security flags allow copying.
                menuItemCopyAsImage.Enabled = (oBB3DControl != null && oBB3DControl.Annotation3D != null && oBB3DControl.Annotation3D.Document.DocSecurityFlags.CanCopy);


                int checkedCount = 0;
                int transparentCount = 0;
                // Stays -1 when nothing is selected, and is set to the node count inside the
                // selection branch, which is the only place it is compared.
                int selectedCount = -1;
                List<ToolStripItem> renderModeItems = null;
                // Gathers the distinct override render modes of the selected parts, and is passed
                // to each per-part render mode item built below.
                HashSet<PDFGraphics3D.RenderMode3D.RenderModeEnum> renderModeEnums = new HashSet<PDFGraphics3D.RenderMode3D.RenderModeEnum>();

                if (selectedNodes != null && selectedNodes.Count > 0) {
                    selectedCount = selectedNodes.Count;
                    foreach (TLNode item in selectedNodes) {
                        // Only nodes whose first sub item is a TLSubItemModel3DNode feed the
                        // counts, but selectedCount includes every node. Example: 3 selected
                        // nodes, one of another kind, 2 checked, gives checkedCount 2 and
                        // selectedCount 3.
                        TLSubItemModel3DNode subItemModel3DNode = item.GetSubItem(0) as TLSubItemModel3DNode;
                        if (subItemModel3DNode != null) {
                            if (subItemModel3DNode.Checked) {
                                checkedCount++;
                            }
                            if (subItemModel3DNode.Part.RenderModeOverriddenAs(PDFGraphics3D.RenderMode3D.RenderModeEnum.Transparent)) {
                                transparentCount++;
                            }
                            if (!renderModeEnums.Contains(subItemModel3DNode.Part.OverrideRenderMode)) {
                                renderModeEnums.Add(subItemModel3DNode.Part.OverrideRenderMode);
                            }
                        }
                    }
                    // The clicked 3D point is kept in aig only on this path, so it is not updated
                    // when the menu opens without a selection.
                    aig = hitPoint;
                    // Count is already known to be positive here, so Copy is always added in this
                    // branch.
                    if (selectedNodes.Count > 0) {
                        listItem.Add(new ToolStripMenuItem(Resources.StrCopy, null, new EventHandler(ᐭ)));
                    }
                    listItem.Add(new ToolStripSeparator());

                    listItem.Add(new ToolStripMenuItem(Resources.StrCenterPoint, null, new EventHandler(ᐦ)));
                    listItem.Add(new ToolStripMenuItem(Resources.StrCenterPart, null, new EventHandler(ᐥ)));
                    listItem.Add(new ToolStripMenuItem(Resources.StrZoomToPart, null, new EventHandler(ᐤ)));
                    listItem.Add(new ToolStripSeparator());
                    // Show appears when at least one selected node is unchecked, and Hide when at
                    // least one is checked. Both appear for a mixed selection: with 3 selected and
                    // 1 checked, 1 < 3 adds Show and 1 > 0 adds Hide.
                    if (checkedCount < selectedCount) {
                        listItem.Add(new ToolStripMenuItem(Resources.StrShow, null, new EventHandler(ᐠ)));
                    }
                    if (checkedCount > 0) {
                        listItem.Add(new ToolStripMenuItem(Resources.StrHide, null, new EventHandler(ᐟ)));
                    }
                    listItem.Add(new ToolStripMenuItem(Resources.StrIsolate, null, new EventHandler(ᐡ)));
                    listItem.Add(new ToolStripMenuItem(Resources.StrIsolatePart, null, new EventHandler(ᐢ)));

                    ToolStripMenuItem menuItem1 = new ToolStripMenuItem(Resources.StrTransparent, null, new EventHandler(ᐣ));

                    // Gives a tri-state check: with 4 selected, 0 transparent is Unchecked, 4 is
                    // Checked, and 2 is Indeterminate. A selected node of another type never adds
                    // to transparentCount, so the mark can then never be Checked.
                    if (transparentCount == 0) {
                        menuItem1.CheckState = CheckState.Unchecked;
                    } else if (transparentCount == selectedCount) {
                        menuItem1.CheckState = CheckState.Checked;
                    } else {
                        menuItem1.CheckState = CheckState.Indeterminate;
                    }
                    
                    listItem.Add(menuItem1);

                    // Per-part render mode submenu. Unlike the view-wide list below, it starts
                    // with a NoRendering entry.
                    renderModeItems = new List<ToolStripItem>();


                    renderModeItems.Add(ᐁ(Resources.StrNone, RenderMode3D.RenderModeEnum.NoRendering, renderModeEnums));
                    renderModeItems.Add(ᐁ(Resources.StrSolid, RenderMode3D.RenderModeEnum.Solid, renderModeEnums));
                    renderModeItems.Add(ᐁ(Resources.StrTransparent, RenderMode3D.RenderModeEnum.SemitransparentSolid, renderModeEnums));
                    renderModeItems.Add(ᐁ(Resources.StrSolidWireframe, RenderMode3D.RenderModeEnum.SolidWireframe, renderModeEnums));
                    renderModeItems.Add(ᐁ(Resources.StrSolidOutline, RenderMode3D.RenderModeEnum.SolidOutline, renderModeEnums));
                    renderModeItems.Add(ᐁ(Resources.StrIllustration, RenderMode3D.RenderModeEnum.Illustration, renderModeEnums));
                    renderModeItems.Add(ᐁ(Resources.StrShadedIllustration, RenderMode3D.RenderModeEnum.ShadedIllustration, renderModeEnums));
                    renderModeItems.Add(new ToolStripSeparator());

                    renderModeItems.Add(ᐁ(Resources.StrBoundingBox, RenderMode3D.RenderModeEnum.BoundingBox, renderModeEnums));
                    renderModeItems.Add(ᐁ(Resources.StrTransparentBoundingBox, RenderMode3D.RenderModeEnum.BoundingBoxSolid, renderModeEnums));
                    renderModeItems.Add(ᐁ(Resources.StrTransparentBoundingBoxOutline, RenderMode3D.RenderModeEnum.BoundingBoxSolidOutline, renderModeEnums));
                    renderModeItems.Add(ᐁ(Resources.StrWireframe, RenderMode3D.RenderModeEnum.Wireframe, renderModeEnums));
                    renderModeItems.Add(ᐁ(Resources.StrShadedWireframe, RenderMode3D.RenderModeEnum.ShadedWireframe, renderModeEnums));
                    renderModeItems.Add(ᐁ(Resources.StrTransparentWireframe, RenderMode3D.RenderModeEnum.SemitransparentWireframe, renderModeEnums));
                    renderModeItems.Add(ᐁ(Resources.StrHiddenWireframe, RenderMode3D.RenderModeEnum.HiddenWireframe, renderModeEnums));
                    renderModeItems.Add(ᐁ(Resources.StrVertices, RenderMode3D.RenderModeEnum.Vertices, renderModeEnums));
                    renderModeItems.Add(ᐁ(Resources.StrShadedVertices, RenderMode3D.RenderModeEnum.ShadedVertices, renderModeEnums));

                    // The string, image and item array constructor turns the list into a submenu.
                    listItem.Add(new ToolStripMenuItem(Resources.StrPartRenderMode, null, renderModeItems.ToArray()));
                }

                listItem.Add(new ToolStripSeparator());
                
                {
                    // Navigation tool entries, each built by the ᐁ overload from a label, an icon
                    // and a navigate type. The parent entry borrows its icon from aho.
                    List<ToolStripMenuItem> listItemMode = new List<ToolStripMenuItem>();
                    listItemMode.Add(ᐁ(Resources.StrRotate, Resources._3d_rotate, Annotation3D.BB3DNavigateType.Rotate));
                    listItemMode.Add(ᐁ(Resources.StrSpin, Resources._3d_spin, Annotation3D.BB3DNavigateType.Spin));
                    listItemMode.Add(ᐁ(Resources.StrPan, Resources._3d_pan, Annotation3D.BB3DNavigateType.Pan));
                    listItemMode.Add(ᐁ(Resources.StrZoom, Resources._3d_zoom, Annotation3D.BB3DNavigateType.Zoom));
                    listItemMode.Add(ᐁ(Resources.StrCamera, Resources._3d_camera, Annotation3D.BB3DNavigateType.Camera));
                    listItemMode.Add(ᐁ(Resources.StrSelect, Resources._3d_select, Annotation3D.BB3DNavigateType.Select));
                    listItem.Add(new ToolStripMenuItem(Resources.StrTools, aho.Image, listItemMode.ToArray()));
                }

                {
                    //.Tag is the View3D
                    if (oBB3DControl.Annotation3D != null) {
                        // The default view entry carries a null Tag, so clicking it passes null as
                        // the view to SetAsCurrentView.
                        List<ToolStripItem> viewList = new List<ToolStripItem>();

                        ToolStripMenuItem viewMenuItem = new ToolStripMenuItem(Resources.StrDefaultView, Resources._3d_views, new EventHandler(OnViewMenuItemClick));
                        viewMenuItem.Tag = null;
                        viewList.Add(viewMenuItem);

                        // The separator and the named view entries are added only when the
                        // annotation has views, each entry tagged with its View3D.
                        if (oBB3DControl.Annotation3D.Views.Count > 0) {
                            viewList.Add(new ToolStripSeparator());

                            foreach (View3D view in oBB3DControl.Annotation3D.Views) {
                                viewMenuItem = new ToolStripMenuItem(view.ExternalName, null, new EventHandler(OnViewMenuItemClick));
                                viewMenuItem.Tag = view;
                                viewList.Add(viewMenuItem);
                            }
                        }

                        listItem.Add(new ToolStripMenuItem(Resources.StrViews, null, viewList.ToArray()));

                        List<ToolStripItem> listItemRenderMode = new List<ToolStripItem>();

                        // One toggle entry is labelled for the opposite projection, and both
                        // labels share handler ᐉ. A projection type other than these two adds no
                        // toggle.
                        switch (oBB3DControl.CommandCenter.RenderState.Projection.Type) {
                            case Projection3D.ProjectionTypeEnum.Orthographic:
                                listItemRenderMode.Add(new ToolStripMenuItem(Resources.StrSwitchToPerspective, Resources._3d_perspective, new EventHandler(ᐉ)));
                                break;
                            case Projection3D.ProjectionTypeEnum.Perspective:
                                listItemRenderMode.Add(new ToolStripMenuItem(Resources.StrSwitchToOrthogonal, Resources._3d_isometric, new EventHandler(ᐉ)));
                                break;
                        }

                        // The variable is reused for the view-wide render mode list. The per-part
                        // list was already copied into its submenu by ToArray, so this does not
                        // change it.
                        renderModeItems = new List<ToolStripItem>();

                        renderModeItems.Add(ᐁ(Resources.StrSolid, RenderMode3D.RenderModeEnum.Solid));
                        renderModeItems.Add(ᐁ(Resources.StrTransparent, RenderMode3D.RenderModeEnum.SemitransparentSolid));
                        renderModeItems.Add(ᐁ(Resources.StrSolidWireframe, RenderMode3D.RenderModeEnum.SolidWireframe));
                        renderModeItems.Add(ᐁ(Resources.StrSolidOutline, RenderMode3D.RenderModeEnum.SolidOutline));
                        renderModeItems.Add(ᐁ(Resources.StrIllustration, RenderMode3D.RenderModeEnum.Illustration));
                        renderModeItems.Add(ᐁ(Resources.StrShadedIllustration, RenderMode3D.RenderModeEnum.ShadedIllustration));
                        renderModeItems.Add(new ToolStripSeparator());

                        renderModeItems.Add(ᐁ(Resources.StrBoundingBox, RenderMode3D.RenderModeEnum.BoundingBox));
                        renderModeItems.Add(ᐁ(Resources.StrTransparentBoundingBox, RenderMode3D.RenderModeEnum.BoundingBoxSolid));
                        renderModeItems.Add(ᐁ(Resources.StrTransparentBoundingBoxOutline, RenderMode3D.RenderModeEnum.BoundingBoxSolidOutline));
                        renderModeItems.Add(ᐁ(Resources.StrWireframe, RenderMode3D.RenderModeEnum.Wireframe));
                        renderModeItems.Add(ᐁ(Resources.StrShadedWireframe, RenderMode3D.RenderModeEnum.ShadedWireframe));
                        renderModeItems.Add(ᐁ(Resources.StrTransparentWireframe, RenderMode3D.RenderModeEnum.SemitransparentWireframe));
                        renderModeItems.Add(ᐁ(Resources.StrHiddenWireframe, RenderMode3D.RenderModeEnum.HiddenWireframe));
                        renderModeItems.Add(ᐁ(Resources.StrVertices, RenderMode3D.RenderModeEnum.Vertices));
                        renderModeItems.Add(ᐁ(Resources.StrShadedVertices, RenderMode3D.RenderModeEnum.ShadedVertices));


                        // Checks the entry matching the current view render mode. The `is` test
                        // skips the separator, and the cast expects ᐁ to have put the enum in Tag.
                        // A Tag of another type would throw, and the outer catch would then drop
                        // the whole menu.
                        foreach (ToolStripItem item in renderModeItems) {
                            if (item is ToolStripMenuItem && (RenderMode3D.RenderModeEnum)(item as ToolStripMenuItem).Tag == oBB3DControl.CommandCenter.RenderState.RenderMode) {
                                (item as ToolStripMenuItem).Checked = true;
                            }
                        }

                        listItemRenderMode.Add(new ToolStripMenuItem(Resources.StrRenderMode, Resources._3d_render_mode, renderModeItems.ToArray()));

                        //Lighting mode;
                        List<ToolStripItem> listItemLightingMode = new List<ToolStripItem>();
                        // The Artwork lighting entry and its separator appear only when the
                        // annotation's ᐁ() returns non-null.
                        if (oBB3DControl.Annotation3D.ᐁ() != null) {
                            listItemLightingMode.Add(ᐁ(Resources.StrArtwork, Lighting3D.Lighting3DEnum.Artwork));
                            listItemLightingMode.Add(new ToolStripSeparator());
                        }
                        listItemLightingMode.Add(ᐁ(Resources.StrNoLights, Lighting3D.Lighting3DEnum.NoLights));
                        listItemLightingMode.Add(ᐁ(Resources.StrWhiteLights, Lighting3D.Lighting3DEnum.WhiteLights));
                        listItemLightingMode.Add(ᐁ(Resources.StrDayLights, Lighting3D.Lighting3DEnum.DayLights));
                        listItemLightingMode.Add(ᐁ(Resources.StrBrightLights, Lighting3D.Lighting3DEnum.BrightLights));
                        listItemLightingMode.Add(ᐁ(Resources.StrPrimaryColorLights, Lighting3D.Lighting3DEnum.PrimaryColorLights));
                        listItemLightingMode.Add(ᐁ(Resources.StrNightLights, Lighting3D.Lighting3DEnum.NightLights));
                        listItemLightingMode.Add(ᐁ(Resources.StrBlueLights, Lighting3D.Lighting3DEnum.BlueLights));
                        listItemLightingMode.Add(ᐁ(Resources.StrRedLights, Lighting3D.Lighting3DEnum.RedLights));
                        listItemLightingMode.Add(ᐁ(Resources.StrCubeLights, Lighting3D.Lighting3DEnum.CubeLights));
                        listItemLightingMode.Add(ᐁ(Resources.StrCADOptimizedLights, Lighting3D.Lighting3DEnum.CADOptimizedLights));
                        listItemLightingMode.Add(ᐁ(Resources.StrHeadlampLights, Lighting3D.Lighting3DEnum.HeadlampLights));

                        // Marks the current lighting mode in the same way as the render mode loop.
                        // The separator is skipped, and Tag must hold a Lighting3DEnum.
                        foreach (ToolStripItem item in listItemLightingMode) {
                            if (item is ToolStripMenuItem && (Lighting3D.Lighting3DEnum)(item as ToolStripMenuItem).Tag == oBB3DControl.CommandCenter.RenderState.LightingMode) {
                                (item as ToolStripMenuItem).Checked = true;
                            }
                        }

                        listItemRenderMode.Add(new ToolStripMenuItem(Resources.StrLighting, Resources._3d_lighting, listItemLightingMode.ToArray()));

                        listItemRenderMode.Add(new ToolStripMenuItem(Resources.StrBackgroundColor, null, new EventHandler(OnBackgroundColorClick)));
                        // Section states are read once. They choose the show or hide label and
                        // icon of each toggle and the icon of the parent entry.
                        bool sectionPlaneIsVisible = oBB3DControl.SectionPlaneEnabled;
                        bool sectionBoxIsVisible = oBB3DControl.SectionBoxEnabled;

                        List<ToolStripItem> listItemCrossSection = new List<ToolStripItem>();

                        listItemCrossSection.Add(new ToolStripMenuItem(sectionPlaneIsVisible ? Resources.StrHideCrossSection : Resources.StrShowCrossSection, sectionPlaneIsVisible ? Resources._3d_cross_section_hide : Resources._3d_cross_section_show, new EventHandler(ᐍ)));

                        listItemCrossSection.Add(new ToolStripMenuItem(sectionBoxIsVisible ? Resources.StrHideSectionBox : Resources.StrShowSectionBox, sectionBoxIsVisible ? Resources._3d_selection_box_on : Resources._3d_selection_box_off, new EventHandler(ᐎ)));

                        listItemCrossSection.Add(new ToolStripMenuItem(Resources.StrAlignCamaraWithCuttingPlane, null, new EventHandler(ᐏ)));
                        listItemCrossSection.Add(new ToolStripMenuItem(Resources.StrCrossSectionProperties, null, new EventHandler(OnCrossSectionPropertiesClick)));

                        // The parent cross section icon follows the plane state when the current
                        // type is Plane, and the box state for any other type.
                        if (oBB3DControl.CommandCenter.RenderState.CrossSectionManager.CurrentType == CrossSectionManager.Type.Plane) {
                            listItemRenderMode.Add(new ToolStripMenuItem(Resources.StrCrossSection, sectionPlaneIsVisible ? Resources._3d_cross_section_show : Resources._3d_cross_section_hide, listItemCrossSection.ToArray()));
                        } else {
                            listItemRenderMode.Add(new ToolStripMenuItem(Resources.StrCrossSection, sectionBoxIsVisible ? Resources._3d_selection_box_off : Resources._3d_selection_box_on, listItemCrossSection.ToArray()));

                        }

                        // The check mark reflects the stored preference. Handler ᐴ is attached for
                        // clicks.
                        ToolStripMenuItem item1 = new ToolStripMenuItem(Resources.StrMarkupIndicators, null, new EventHandler(ᐴ));
                        item1.Checked = PreferenceKeg.Annotation3DShowMarkupIndicators;

                        listItemRenderMode.Add(item1);
                        
                        listItemRenderMode.Add(new ToolStripSeparator());
                        // The label follows the current toolbar preference, and both labels use
                        // the same handler ᐳ.
                        if (PreferenceKeg.Annotation3DShowToolbar) {
                            listItemRenderMode.Add(new ToolStripMenuItem(Resources.StrHide3DHoverToolbar, null, new EventHandler(ᐳ)));
                        } else {
                            listItemRenderMode.Add(new ToolStripMenuItem(Resources.StrShow3DHoverToolbar, null, new EventHandler(ᐳ)));
                        }

                        listItem.Add(new ToolStripMenuItem(Resources.StrViewOptions, null, listItemRenderMode.ToArray()));
                        listItem.Add(new ToolStripSeparator());
                    }
                }

                

                // Offers to show the model tree only while this tab is not visible.
                if (!Visible) {
                    listItem.Add(new ToolStripMenuItem(Resources.StrShowModelTree, Resources._3d_model, new EventHandler(OnShowModelTreeClick)));
                }

                
                listItem.Add(new ToolStripMenuItem(Resources.StrFitToWindow, null, new EventHandler(OnFitToWindowClick)));

                // A new menu is built on each call, and its reference replaces the previous one in
                // m_oContextMenu.
                m_oContextMenu = FormsUtil.BuildContextMenu();

                m_oContextMenu.Items.AddRange(listItem.ToArray());

                // ColorUtil.UpdateContextMenu runs after every item has been added, so it reaches
                // them all.
                ColorUtil.UpdateContextMenu(m_oContextMenu);
                Control ownerControl = oBB3DControl;
                // Handler ᐁ is attached to Closed on each new menu before it is shown.
                m_oContextMenu.Closed += ᐁ;
                m_oContextMenu.Show(ownerControl, location);
            } catch (Exception ex) {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Closes the last menu built, if any. The reference is not cleared, so a later call closes
        /// that same menu object again.
        /// </summary>
        public void CloseBB3DControlContextMenu() {
            if (m_oContextMenu != null) {
                m_oContextMenu.Close();
            }
        }


        /// <summary>
        /// Applies the clicked view to the active document's annotation, not to the control the
        /// menu was opened on. The item's Tag is the View3D, or null for the default view. The part
        /// group comes from that annotation's canvas control, and nothing happens if either is
        /// missing.
        /// </summary>
        private void OnViewMenuItemClick(object sender, EventArgs e) {
            if (Redline.Core != null) {
                DocumentContext documentContext = Redline.Core.ActiveDocumentContext;
                Annotation3D annotation3D = null;
                BB3DControl oBB3DControl = null;
                ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
                if (documentContext != null && menuItem != null) {
                    View3D view3D = menuItem.Tag as View3D;
                    annotation3D = documentContext.ActiveAnnotation3D;
                    oBB3DControl = documentContext.DocumentCanvas.Get3DControl(annotation3D);
                    if (annotation3D != null && oBB3DControl != null) {
                        annotation3D.CommandCenter.SetAsCurrentView(view3D, oBB3DControl.CommandCenter.PartGroup, true);
                    }
                }
            }
        }

        /// <summary>
        /// Opens a full color dialog preset to the current 3D background color. Only on OK does it
        /// store the new color and then call ᐋ() and ᐁ(false) in that order.
        /// </summary>
        private void OnBackgroundColorClick(object sender, EventArgs e) {
            DocumentContext documentContext = Redline.Core.ActiveDocumentContext;
            if (documentContext != null) {
                Annotation3D annotation3D = documentContext.ActiveAnnotation3D;
                if (annotation3D != null) {
                    using (ColorDialog ColorDialog = new ColorDialog()) {
                        ColorDialog.Color = annotation3D.CommandCenter.RenderState.BackgroundColor;
                        ColorDialog.AllowFullOpen = true;
                        ColorDialog.AnyColor = true;
                        ColorDialog.FullOpen = true;
                        ColorDialog.SolidColorOnly = false;

                        if (ColorDialog.ShowDialog(this) == DialogResult.OK) {
                            annotation3D.CommandCenter.RenderState.BackgroundColor = ColorDialog.Color;
                            ᐋ();
                            ᐁ(false);
                        }
                    }
                }
            }
        }

        private void OnCrossSectionPropertiesClick(object sender, EventArgs e) {
            ShowCrossSectionProperties();
        }

        /// <summary>
        /// Shows the tab first, then expands the aiw and ajk panels so the cross section settings
        /// are in view.
        /// </summary>
        internal void ShowCrossSectionProperties() {
            ShowTab();
            aiw.Collapsed = false;
            ajk.Collapsed = false;
        }

        /// <summary>
        /// Brings this tab into view. The menu offers this entry only while the tab is hidden.
        /// </summary>
        private void OnShowModelTreeClick(object sender, EventArgs e) {
            ShowTab();
        }

        /// <summary>
        /// Converts the active annotation's rectangle from PDF to screen coordinates and zooms the
        /// document canvas to it. Nothing happens without an active document or annotation.
        /// </summary>
        private void OnFitToWindowClick(object sender, EventArgs e) {
            DocumentContext documentContext = Redline.Core.ActiveDocumentContext;
            if (documentContext != null) {
                Annotation3D annotation3D = documentContext.ActiveAnnotation3D;
                if (annotation3D != null) {
                    documentContext.DocumentCanvas.ZoomToRectangle(documentContext.DocumentCanvas.PDFToScreen(annotation3D.Rect));
                }
            }
        }
    }
}
