/*
 * Builds and shows the right-click menu for the 3D view of the model table tab.
 * ShowBB3DControlContextMenu collects ToolStripItems into one list in a fixed order. First come
 * part visibility and copy entries, then commands and a per-part render mode submenu that depend
 * on the current selection, then navigation tools. View, render, lighting and cross-section
 * options follow, but only when the control has an Annotation3D, and model tree and fit-to-window
 * entries come last. Check states come from the selection in TLView, the scene's render state and
 * stored preferences, and the finished list is shown through m_oContextMenu.
 */
using Mirilix.Core.Localization;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Util;
using Mirilix.Windows.Dock;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.View;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;


#nullable disable


namespace Mirilix.Windows.Tabs
{
    public partial class DockTabModelTable : DockTab
    {
        /// <summary>
        /// Assembles the menu from the control's scene, the tree selection and preferences, then
        /// shows it at pPoint relative to pBB3DControl. Menu order follows the order of the Add
        /// calls, so moving a block moves its entries in the menu.
        /// </summary>
        internal void ShowBB3DControlContextMenu(BB3DControl pBB3DControl, Point pPoint,
            PDFGraphics3D.Scene.SceneNode pPart, Core.BB3D.BBVector3 pIntersection)
        {
            // Any exception while building or showing the menu is caught and reported below, so a
            // failure means no menu appears rather than an error reaching the caller.
            try
            {
                // The scene context is read here but used only inside the Annotation3D block, for
                // projection, render mode, lighting and cross-section state.
                Core.Application.Rendering.BB3D.GlobalSceneContext pContext = pBB3DControl.Scene;

                // Top-level items gather here and are added to the menu strip in one AddRange at
                // the end.
                List<ToolStripItem> oMenuItems = new List<ToolStripItem>();
                // "Show all parts" is the first entry in every menu, whatever is selected.
                oMenuItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrShowAllParts, null, OnPartsShowAll));

                // The selection comes from the tree list view, not from the 3D hit. A null or
                // empty selection offers "reset all parts", and any selection offers "reset
                // selected parts" instead.
                List<Windows.UI.WinForms.Controls.TreeListView.TLNode> oNodes = TLView.SelectedNodes;
                if (oNodes != null && oNodes.Count > 0)
                {
                    oMenuItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrResetSelectedParts, null, OnPartsResetSelected));
                }
                else
                {
                    oMenuItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrResetAllParts, null, OnPartsReset));
                }

                // Copy-as-image is always added, but it is enabled only when the control has an
                // Annotation3D whose document security flags allow copying. Without an annotation
                // it stays disabled.
                ToolStripMenuItem copyAsImage = new NorraReltripMenuItem(CoreLoc.Translated.StrCopyAsImage, null, OnCopyAsImage);
                oMenuItems.Add(copyAsImage);
                copyAsImage.Enabled = pBB3DControl?.Annotation3D != null ? pBB3DControl.Annotation3D.Document.DocSecurityFlags.CanCopy : false;

                // These counters and the set summarise the selection so that the show/hide,
                // transparency and render mode items can reflect it. They stay at their initial
                // values when nothing is selected.
                int iVisibles = 0;
                int iTransparents = 0;
                HashSet<PDFGraphics3D.RenderMode3D.RenderModeEnum> oSelectedNodeRenderModes = new HashSet<PDFGraphics3D.RenderMode3D.RenderModeEnum>();
                // Everything inside this block appears only when at least one tree node is
                // selected.
                if (oNodes != null && oNodes.Count > 0)
                {
                    // iNodeCount counts every selected tree node, including nodes whose Tag is not
                    // a SceneNode. The visible and transparent counts below count only scene
                    // nodes, and both are compared against this total.
                    int iNodeCount = oNodes.Count;
                    foreach (Windows.UI.WinForms.Controls.TreeListView.TLNode iNode in oNodes)
                    {
                        // Nodes whose Tag is not a SceneNode are skipped by the null check and add
                        // nothing to the counters or the set.
                        PDFGraphics3D.Scene.SceneNode pNode = (iNode.Tag as PDFGraphics3D.Scene.SceneNode);
                        if (pNode != null)
                        {
                            if (pNode.Visible)
                            {
                                iVisibles++;
                            }
                            // A node counts as transparent only when its render mode is overridden
                            // as transparent solid.
                            if (pNode.RenderModeOverriddenAs(PDFGraphics3D.RenderMode3D.RenderModeEnum.RenderModeTransparentSolid))
                            {
                                iTransparents++;
                            }
                            // The set collects each distinct override render mode found in the
                            // selection. For example, three nodes with modes Solid, Solid and Wire
                            // give a set of two entries.
                            if (!oSelectedNodeRenderModes.Contains(pNode.OverrideRenderMode))
                            {
                                oSelectedNodeRenderModes.Add(pNode.OverrideRenderMode);
                            }
                        }
                    }
                    // The 3D hit point is stored only when there is a selection, just before the
                    // center-to-point entry is added. With no selection the field keeps whatever
                    // value it held before.
                    _pointToCenterTo = pIntersection;

                    if (oNodes.Count > 0)
                    {
                        oMenuItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrCopy, null, OnSelectedPartsCopy));
                    }

                    oMenuItems.Add(new NorraReltripSeparator());

                    oMenuItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrCenterPoint, null, OnCenterToPoint));

                    oMenuItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrCenterPart, null, OnPartCenter));

                    oMenuItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrZoomToPart, null, OnPartZoomTo));

                    oMenuItems.Add(new NorraReltripSeparator());

                    // Show is offered when fewer nodes are visible than are selected, and Hide
                    // when at least one is visible. With 3 selected and 2 visible both entries
                    // appear, with 3 of 3 visible only Hide appears, and with 0 of 3 only Show.
                    if (iVisibles < iNodeCount)
                    {
                        oMenuItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrFeatureShow, null, OnPartShow));
                    }

                    if (iVisibles > 0)
                    {
                        oMenuItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrFeatureHide, null, OnPartHide));
                    }

                    oMenuItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrIsolate, null, OnPartIsolate));

                    oMenuItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrIsolatePart, null, OnPartIsolateParent));

                    // The transparency item shows a tri-state check. If none of the selected nodes
                    // are transparent it is unchecked, if all are it is checked, and a mix such as
                    // 1 of 3 gives Indeterminate.
                    ToolStripMenuItem oTransparentMenu = new NorraReltripMenuItem(CoreLoc.Translated.StrTransparent, null, OnPartTransparent);
                    if (iTransparents == 0)
                    {
                        oTransparentMenu.CheckState = CheckState.Unchecked;
                    }
                    else if (iTransparents == iNodeCount)
                    {
                        oTransparentMenu.CheckState = CheckState.Checked;
                    }
                    else
                    {
                        oTransparentMenu.CheckState = CheckState.Indeterminate;
                    }
                    oMenuItems.Add(oTransparentMenu);

                    // Show RenderMode menu items
                    List<ToolStripItem> renderModes = new List<ToolStripItem>();
                    // The per-part render mode list starts with a "none" entry mapped to the
                    // invisible mode, which the global list further down does not have. Each entry
                    // receives the set of modes gathered from the selection.
                    renderModes.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrBlendModeNone, PDFGraphics3D.RenderMode3D.RenderModeEnum.RenderModeInVisible, oSelectedNodeRenderModes));
                    renderModes.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrLineStyleSolid, PDFGraphics3D.RenderMode3D.RenderModeEnum.RenderModeSolid, oSelectedNodeRenderModes));
                    renderModes.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrTransparent, PDFGraphics3D.RenderMode3D.RenderModeEnum.RenderModeTransparentSolid, oSelectedNodeRenderModes));
                    renderModes.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrSolidWireframe, PDFGraphics3D.RenderMode3D.RenderModeEnum.RenderModeSolidWire, oSelectedNodeRenderModes));
                    renderModes.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrSolidOutline,
                        PDFGraphics3D.RenderMode3D.RenderModeEnum.RenderModeFaceWithEdges, oSelectedNodeRenderModes));
                    renderModes.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrIllustration,
                        PDFGraphics3D.RenderMode3D.RenderModeEnum.RenderModeIllustration, oSelectedNodeRenderModes));

                    renderModes.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrShadedIllustration,
                        PDFGraphics3D.RenderMode3D.RenderModeEnum.RenderModeShadedIllustration, oSelectedNodeRenderModes));

                    renderModes.Add(new NorraReltripSeparator());

                    renderModes.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrBoundingBox, PDFGraphics3D.RenderMode3D.RenderModeEnum.RenderModeBoundingBoxSolidOverride, oSelectedNodeRenderModes));
                    renderModes.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrTransparentBoundingBox, PDFGraphics3D.RenderMode3D.RenderModeEnum.RenderModeBoundingBoxTransparentOverride, oSelectedNodeRenderModes));
                    renderModes.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrTransparentBoundingBoxOutline, PDFGraphics3D.RenderMode3D.RenderModeEnum.RenderModeBoundingBoxWireOverride, oSelectedNodeRenderModes));
                    renderModes.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrWireframe, PDFGraphics3D.RenderMode3D.RenderModeEnum.RenderModeWire, oSelectedNodeRenderModes));
                    renderModes.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrShadedWireframe, PDFGraphics3D.RenderMode3D.RenderModeEnum.RenderModeShadedWire, oSelectedNodeRenderModes));
                    renderModes.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrTransparentWireframe, PDFGraphics3D.RenderMode3D.RenderModeEnum.RenderModeWireTransparent, oSelectedNodeRenderModes));
                    renderModes.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrHiddenWireframe, PDFGraphics3D.RenderMode3D.RenderModeEnum.RenderModeHidden, oSelectedNodeRenderModes));
                    renderModes.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrVertices, PDFGraphics3D.RenderMode3D.RenderModeEnum.RenderModePoints, oSelectedNodeRenderModes));
                    renderModes.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrShadedVertices, PDFGraphics3D.RenderMode3D.RenderModeEnum.RenderModeShadedPoints, oSelectedNodeRenderModes));

                    // The per-part render modes become a single submenu entry rather than
                    // top-level items.
                    oMenuItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrPartRenderMode, null, renderModes.ToArray()));
                }

                oMenuItems.Add(new NorraReltripSeparator());

                // Navigation tools are added regardless of selection. Each entry gets a label, an
                // image name and the navigate type it selects.
                List<ToolStripMenuItem> navigationModes = new List<ToolStripMenuItem>();
                navigationModes.Add(BuildMenuItemNavigate(CoreLoc.Translated.StrRotate, "_3DRotate", Annotation3D.BB3DNavigateType.Rotate));
                navigationModes.Add(BuildMenuItemNavigate(CoreLoc.Translated.StrSpin, "_3DSpin", Annotation3D.BB3DNavigateType.Spin));
                navigationModes.Add(BuildMenuItemNavigate(CoreLoc.Translated.StrFeaturePan, "_3DPan", Annotation3D.BB3DNavigateType.Pan));
                navigationModes.Add(BuildMenuItemNavigate(CoreLoc.Translated.StrToolStripZoom, "_3DZoom", Annotation3D.BB3DNavigateType.Zoom));
                navigationModes.Add(BuildMenuItemNavigate(CoreLoc.Translated.StrCamera, "_3DCamera", Annotation3D.BB3DNavigateType.Camera));
                navigationModes.Add(BuildMenuItemNavigate(CoreLoc.Translated.StrFeatureSelect, "_3DSelect", Annotation3D.BB3DNavigateType.Select));
                // The Tools submenu reuses the image name of the navigate drop-down button.
                oMenuItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrTools, _toolStripDropDownButtonNavigate.ImageName, navigationModes.ToArray()));

                // View, render, lighting and cross-section options, with their trailing separator,
                // exist only when the control has an Annotation3D. Without one the menu goes
                // straight from Tools to the final entries.
                if (pBB3DControl.Annotation3D != null)
                {

                    List<ToolStripItem> oDefaultViewMenu = new List<ToolStripItem>();
                    // The default view entry has a null Tag, which sets it apart from the named
                    // views below, whose Tag is the View3D object. All of these entries share the
                    // OnViewSelected handler.
                    ToolStripMenuItem oViewMenu = new NorraReltripMenuItem(CoreLoc.Translated.StrDefaultView, "DefaultView", OnViewSelected);
                    oViewMenu.Tag = null;
                    oDefaultViewMenu.Add(oViewMenu);

                    // The separator and named views are added only when the annotation defines at
                    // least one view, so an annotation without views lists just the default entry.
                    if (pBB3DControl.Annotation3D.Views.Count > 0)
                    {
                        oDefaultViewMenu.Add(new NorraReltripSeparator());
                        foreach (PDFGraphics3D.View3D oView in pBB3DControl.Annotation3D.Views)
                        {
                            // Each named view is labelled with its ExternalName and listed in the
                            // order of the Views collection.
                            oViewMenu = new NorraReltripMenuItem(oView.ExternalName, null, OnViewSelected);
                            oViewMenu.Tag = oView;
                            oDefaultViewMenu.Add(oViewMenu);
                        }
                    }
                    oMenuItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrViews, null, oDefaultViewMenu.ToArray()));


                    List<ToolStripItem> oViewOptionsMenu = new List<ToolStripItem>();

                    // Only orthographic and perspective projections produce an entry, offering a
                    // switch to the other one through the same handler. Any other projection type
                    // adds nothing here.
                    switch (pContext.RenderState.Projection.Type)
                    {
                        case PDFGraphics3D.Projection3D.ProjectionTypeEnum.ProjectionOrthographic:
                            {
                                oViewOptionsMenu.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrSwitchToPerspective, "_3DPerspective", OnPerspectiveSwitch));
                            }
                            break;
                        case PDFGraphics3D.Projection3D.ProjectionTypeEnum.ProjectionPerspective:
                            {
                                oViewOptionsMenu.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrSwitchToOrthogonal, "_3DOrthographic", OnPerspectiveSwitch));
                            }
                            break;
                    }

                    // The global render mode list uses the two-argument builder and has no
                    // per-selection set. Its check state is applied by the loop below instead.
                    List<ToolStripItem> oRenderModes = new List<ToolStripItem>();
                    oRenderModes.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrLineStyleSolid, PDFGraphics3D.RenderMode3D.RenderModeEnum.RenderModeSolid));
                    oRenderModes.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrTransparent, PDFGraphics3D.RenderMode3D.RenderModeEnum.RenderModeTransparentSolid));
                    oRenderModes.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrSolidWireframe, PDFGraphics3D.RenderMode3D.RenderModeEnum.RenderModeSolidWire));
                    oRenderModes.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrSolidOutline,
                        PDFGraphics3D.RenderMode3D.RenderModeEnum.RenderModeFaceWithEdges));
                    oRenderModes.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrIllustration,
                        PDFGraphics3D.RenderMode3D.RenderModeEnum.RenderModeIllustration));

                    oRenderModes.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrShadedIllustration,
                        PDFGraphics3D.RenderMode3D.RenderModeEnum.RenderModeShadedIllustration));

                    oRenderModes.Add(new NorraReltripSeparator());

                    oRenderModes.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrBoundingBox, PDFGraphics3D.RenderMode3D.RenderModeEnum.RenderModeBoundingBoxSolidOverride));
                    oRenderModes.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrTransparentBoundingBox, PDFGraphics3D.RenderMode3D.RenderModeEnum.RenderModeBoundingBoxTransparentOverride));
                    oRenderModes.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrTransparentBoundingBoxOutline, PDFGraphics3D.RenderMode3D.RenderModeEnum.RenderModeBoundingBoxWireOverride));
                    oRenderModes.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrWireframe, PDFGraphics3D.RenderMode3D.RenderModeEnum.RenderModeWire));
                    oRenderModes.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrShadedWireframe, PDFGraphics3D.RenderMode3D.RenderModeEnum.RenderModeShadedWire));
                    oRenderModes.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrTransparentWireframe, PDFGraphics3D.RenderMode3D.RenderModeEnum.RenderModeWireTransparent));
                    oRenderModes.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrHiddenWireframe, PDFGraphics3D.RenderMode3D.RenderModeEnum.RenderModeHidden));
                    oRenderModes.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrVertices, PDFGraphics3D.RenderMode3D.RenderModeEnum.RenderModePoints));
                    oRenderModes.Add(BuildMenuItemRenderMode(CoreLoc.Translated.StrShadedVertices, PDFGraphics3D.RenderMode3D.RenderModeEnum.RenderModeShadedPoints));

                    // Only menu items are tested, so the separator is skipped by the type pattern.
                    // An entry is checked when its Tag, cast to the render mode enum, equals the
                    // scene's current render mode.
                    foreach (ToolStripItem oTSI in oRenderModes)
                    {
                        if (oTSI is ToolStripMenuItem tsmi && (PDFGraphics3D.RenderMode3D.RenderModeEnum)tsmi.Tag == pContext.RenderState.RenderMode)
                        {
                            (oTSI as ToolStripMenuItem).Checked = true;
                        }
                    }

                    oViewOptionsMenu.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrRenderMode, "_3DRenderMode", oRenderModes.ToArray()));

                    List<ToolStripItem> oLightingModes = new List<ToolStripItem>();

                    // The artwork lighting entry and its separator appear only when the scene has
                    // artwork lights.
                    if (pContext.ArtWorkLights != null)
                    {
                        oLightingModes.Add(BuildMenuItemLighting(CoreLoc.Translated.StrArtwork, PDFGraphics3D.Lighting3D.Lighting3DEnum.Lighting3DDefaultSceneLights));
                        oLightingModes.Add(new NorraReltripSeparator());
                    }

                    oLightingModes.Add(BuildMenuItemLighting(CoreLoc.Translated.StrBlendModeNone, PDFGraphics3D.Lighting3D.Lighting3DEnum.Lighting3DNone));
                    oLightingModes.Add(BuildMenuItemLighting(CoreLoc.Translated.StrWhite, PDFGraphics3D.Lighting3D.Lighting3DEnum.Lighting3DWhite));
                    oLightingModes.Add(BuildMenuItemLighting(CoreLoc.Translated.StrDay1, PDFGraphics3D.Lighting3D.Lighting3DEnum.Lighting3DDay));
                    oLightingModes.Add(BuildMenuItemLighting(CoreLoc.Translated.StrBright, PDFGraphics3D.Lighting3D.Lighting3DEnum.Lighting3DBright));
                    oLightingModes.Add(BuildMenuItemLighting(CoreLoc.Translated.StrPrimaryColor, PDFGraphics3D.Lighting3D.Lighting3DEnum.Lighting3DPrimaryColor));
                    oLightingModes.Add(BuildMenuItemLighting(CoreLoc.Translated.StrNight, PDFGraphics3D.Lighting3D.Lighting3DEnum.Lighting3DNight));
                    oLightingModes.Add(BuildMenuItemLighting(CoreLoc.Translated.StrBlue, PDFGraphics3D.Lighting3D.Lighting3DEnum.Lighting3DBlue));
                    oLightingModes.Add(BuildMenuItemLighting(CoreLoc.Translated.StrRed, PDFGraphics3D.Lighting3D.Lighting3DEnum.Lighting3DRed));
                    oLightingModes.Add(BuildMenuItemLighting(CoreLoc.Translated.StrCube, PDFGraphics3D.Lighting3D.Lighting3DEnum.Lighting3DCube));
                    oLightingModes.Add(BuildMenuItemLighting(CoreLoc.Translated.StrCADOptimized, PDFGraphics3D.Lighting3D.Lighting3DEnum.Lighting3DCADOptimized));
                    oLightingModes.Add(BuildMenuItemLighting(CoreLoc.Translated.StrHeadlamp, PDFGraphics3D.Lighting3D.Lighting3DEnum.Lighting3DHeadLight));

                    // The lighting entry whose Tag equals the current lighting mode is checked.
                    // The artwork separator fails the menu item test and is skipped.
                    foreach (ToolStripItem oTSI in oLightingModes)
                    {
                        if (oTSI is ToolStripMenuItem tsmi && (PDFGraphics3D.Lighting3D.Lighting3DEnum)tsmi.Tag == pContext.RenderState.LightingMode)
                        {
                            (oTSI as ToolStripMenuItem).Checked = true;
                        }
                    }

                    oViewOptionsMenu.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrLighting, "_3DLighting", oLightingModes.ToArray()));

                    // The background color entry has no check state or submenu and only connects
                    // to its handler.
                    oViewOptionsMenu.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrBackgroundColor, null, OnSelectBackgroundColor));

                    // bHasSectionBox holds the value of SectionPlaneEnabled and bHasSectionPlane
                    // holds SectionBoxEnabled. The labels and icons below follow these values as
                    // assigned, with the first driving the cross-section entry and the second the
                    // section box entry.
                    bool bHasSectionBox = pContext.SectionPlaneEnabled;
                    bool bHasSectionPlane = pContext.SectionBoxEnabled;
                    List<ToolStripItem> oSectionPlaneOptions = new List<ToolStripItem>();

                    // Hide / Show CrossSectioning Planes
                    oSectionPlaneOptions.Add(new NorraReltripMenuItem(bHasSectionBox ? CoreLoc.Translated.StrHideCrossSection : CoreLoc.Translated.StrShowCrossSection,
                        bHasSectionBox ? "_3DCrossSectionOn" : "_3DCrossSectionOff", OnSectionPlaneToggle));
                    // Hide / Show CrossSectioning Boxes
                    oSectionPlaneOptions.Add(new NorraReltripMenuItem(bHasSectionPlane ? CoreLoc.Translated.StrHideSectionBox : CoreLoc.Translated.StrShowSectionBox,
                        bHasSectionPlane ? "_3DSectionBoxOn" : "_3DSectionBoxOff", OnSectionBoxToggle));

                    // Let the user align the camera to the crosssection plane normal
                    oSectionPlaneOptions.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrAlignCamaraWithCuttingPlane, null, OnCrossSectionAlignCamara));
                    // The icon of the cross-section parent entry depends on the manager's current
                    // type. When it is Plane, the icon follows SectionPlaneEnabled; for any other
                    // type it follows SectionBoxEnabled. The same three sub-entries are used in
                    // both cases.
                    if (pContext.RenderState.CrossSectionManager.CurrentType == PDFGraphics3D.Scene.CrossSectionManager.CrossSectionType.Plane)
                    {
                        oViewOptionsMenu.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrCrossSection, bHasSectionBox ? "_3DCrossSectionOn" : "_3DCrossSectionOff", oSectionPlaneOptions.ToArray()));
                    }
                    else
                    {
                        oViewOptionsMenu.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrCrossSection, bHasSectionPlane ? "_3DSectionBoxOn" : "_3DSectionBoxOff", oSectionPlaneOptions.ToArray()));
                    }

                    ToolStripMenuItem oShowMarkupIndicator = new NorraReltripMenuItem(CoreLoc.Translated.StrMarkupIndicators, null, OnShowMarkupIndicator);
                    // The markup indicator entry's check mark mirrors the stored preference at the
                    // moment the menu is built.
                    oShowMarkupIndicator.Checked = APreferences.Keg.Annotation3DShowMarkupIndicators;
                    oViewOptionsMenu.Add(oShowMarkupIndicator);

                    oViewOptionsMenu.Add(new NorraReltripSeparator());

                    // The toolbar entry's label depends on the stored toolbar preference, but both
                    // labels use the same OnHideShowToolbar handler.
                    oViewOptionsMenu.Add(APreferences.Keg.Annotation3DShowToolbar ?
                        new NorraReltripMenuItem(CoreLoc.Translated.StrHide3DHoverToolbar, null, OnHideShowToolbar) :
                        new NorraReltripMenuItem(CoreLoc.Translated.StrShow3DHoverBar, null, OnHideShowToolbar));

                    oMenuItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrViewOptions, null, oViewOptionsMenu.ToArray()));
                    oMenuItems.Add(new NorraReltripSeparator());
                }


                // Visible is this tab's own visibility. The entry for showing the model tree is
                // offered only while the tab is hidden.
                if (!Visible)
                {
                    oMenuItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrShowModelTree, "_3DModelTree", OnShowModelTreeView));
                }

                // Fit to window is always the last entry.
                oMenuItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrFitToWindow, null, OnFitToWindow));

                // A new menu strip is created on every call and replaces the one held in
                // m_oContextMenu. The Closed handler is attached to this new instance only.
                m_oContextMenu = new BBContextMenuStrip();
                m_oContextMenu.Items.AddRange(oMenuItems.ToArray());

                BB3DControl oBB3DControl = pBB3DControl;
                m_oContextMenu.Closed += PartContextMenuClosed;
                // The menu opens at pPoint, taken in the control's client coordinates.
                m_oContextMenu.Show(oBB3DControl, pPoint);
            }
            catch (Exception ex)
            {
                // Errors are passed to the reporting utility rather than rethrown, so the caller
                // never sees an exception from building the menu.
                PDFUtil.Report.Err(ex);
            }
        }
    }

}
