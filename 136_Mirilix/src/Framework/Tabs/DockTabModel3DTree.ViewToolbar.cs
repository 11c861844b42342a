/*
 * Builds and drives the toolbar of the 3D model tree tab. BuildViewToolbar creates dropdown, split
 * and plain buttons for model commands, navigation tools, animation, projection, render mode,
 * lighting, background color, cross sections and the transformer, and adds them to aql. The click
 * handlers fetch the active scene through GetActiveScene3D at click time, change that scene's
 * render state, navigation, animation engine or section settings, invalidate it, and refresh the
 * toolbar item that shows the state. Some state is shared by position: the cross-section handlers
 * address apl's dropdown entries by index and rewire its main button, and the navigation, render
 * and lighting handlers cast each clicked item's Tag back to an enum. UpdateLights,
 * UpdateModelRender and UpdateCuttingPlaneBehaviour resync check marks and enabled flags from the
 * active scene.
 */
#region Using Directives

using Mirilix.Core.Graphics;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Tabs.Model3D;
using Mirilix.Framework.View;
using Mirilix.Framework.View.BB3D;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFGraphics3D.Scene;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities.GUI.DropDown;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI.TreeListView;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

#endregion

namespace Mirilix.Framework.Tabs
{
    public partial class DockTabModel3DTree : Dock.DockTab, ICollapsePanelContainer
    {
        /// <summary>
        /// Creates the nine toolbar items and stores them in the fields ape through apm. It must
        /// run before any handler below, since those handlers dereference these fields. It ends by
        /// selecting the rotate tool, so the navigation button starts with a defined face and check
        /// mark.
        /// </summary>
        private void BuildViewToolbar()
        {
            //Model Dropdown
            List<ToolStripItem> modelSubItems = new List<ToolStripItem>();
            modelSubItems.Add(new ToolStripMenuItem(Properties.Resources.StrShowAllParts, null, ShowAllMenu_Click));
            modelSubItems.Add(new ToolStripMenuItem(Properties.Resources.StrResetAllParts, null, ResetAllMenu_Click));
            modelSubItems.Add(new ToolStripMenuItem(Properties.Resources.StrFitModel, null, fitModel_Click));
            modelSubItems.Add(new ToolStripMenuItem(Properties.Resources.StrSetSelectionColors, null, toolSettings_Click));

            // apn is kept in a field, unlike its neighbours, and its check mark starts from the
            // stored preference rather than from any scene.
            apn = new ToolStripMenuItem(Properties.Resources.StrMarkupIndicators, null, OnShowMarkupIndicatorsClick);
            apn.Checked = APreferences.Keg.Annotation3DShowMarkupIndicators;
            modelSubItems.Add(apn);

            modelSubItems.Add(new ToolStripSeparator());
            modelSubItems.Add(new ToolStripMenuItem(Properties.Resources.StrFitToWindow, null, HandleFitAnnotationToCanvasItem));

            // The text and resource image go to the button, but DisplayStyle Image below hides the
            // text. The menu items keep their own labels.
            ape = new NorraReltripDropDownButton(Properties.Resources.StrModel, Properties.Resources._3d_model, modelSubItems.ToArray());
            ape.DisplayStyle = ToolStripItemDisplayStyle.Image;

            //Tools Dropdown
            List<ToolStripMenuItem> toolSubItems = new List<ToolStripMenuItem>();
            // Kept in a local so the final line of this method can select rotate as the initial
            // tool. toolRotateMode_Click later casts each of these items' Tag to BB3DNavigateType.
            var rotateOption = GenerateToolStripMenuItem_Tag3DMode(Properties.Resources.StrRotate, Properties.Resources._3d_rotate, Annotation3D.BB3DNavigateType.Rotate);
            toolSubItems.Add(rotateOption);
            toolSubItems.Add(GenerateToolStripMenuItem_Tag3DMode(Properties.Resources.StrSpin, Properties.Resources._3d_spin, Annotation3D.BB3DNavigateType.Spin));
            toolSubItems.Add(GenerateToolStripMenuItem_Tag3DMode(Properties.Resources.StrPan, Properties.Resources._3d_pan, Annotation3D.BB3DNavigateType.Pan));
            toolSubItems.Add(GenerateToolStripMenuItem_Tag3DMode(Properties.Resources.StrZoom, Properties.Resources._3d_zoom, Annotation3D.BB3DNavigateType.Zoom));
            toolSubItems.Add(GenerateToolStripMenuItem_Tag3DMode(Properties.Resources.StrCamera, Properties.Resources._3d_camera, Annotation3D.BB3DNavigateType.Camera));
            toolSubItems.Add(GenerateToolStripMenuItem_Tag3DMode(Properties.Resources.StrSelect, Properties.Resources._3d_select, Annotation3D.BB3DNavigateType.Select));

            // Starts with an empty caption and the spin image. Both are replaced by the rotate
            // item's image and text when toolRotateMode_Click runs at the end of this method.
            apf = new NorraReltripDropDownButton(string.Empty, Properties.Resources._3d_spin, toolSubItems.ToArray());
            apf.DisplayStyle = ToolStripItemDisplayStyle.Image;

            //Animation Dropdown
            List<ToolStripItem> animationSubItems = new List<ToolStripItem>();
            animationSubItems.Add(new ToolStripMenuItem(Properties.Resources.StrRotate, null, startRotation_Click));
            animationSubItems.Add(new ToolStripMenuItem(Properties.Resources.StrCycleViews, null, startCycleViews_Click));

            // Split button: clicking the main face runs toolbarAnimations_Click, which starts or
            // stops the animation engine. The dropdown entries start a specific animation instead.
            apg = new NorraReltripSplitButton(Properties.Resources.StrPlay, Properties.Resources.play);
            apg.ButtonClick += toolbarAnimations_Click;
            apg.DropDownItems.AddRange(animationSubItems.ToArray());
            apg.DisplayStyle = ToolStripItemDisplayStyle.Image;
            apg.Enabled = true;

            //Perspective
            aph = new ToolStripButton(Properties.Resources.StrSwitchToPerspective, Properties.Resources._3d_perspective, toggleProjectionMode_Click);
            // The initial text and perspective image assume the scene starts orthographic.
            // toggleProjectionMode_Click rewrites both on each switch.
            aph.DisplayStyle = ToolStripItemDisplayStyle.Image;
            
            //RenderMode Dropdown
            List<ToolStripItem> renderSubItems = new List<ToolStripItem>();
            // toolRenderMode_Click and UpdateModelRender cast the Tag of every ToolStripMenuItem
            // in this list to RenderModeEnum. The separators are skipped because they are not menu
            // items.
            renderSubItems.Add(GenerateToolStripMenuItem_TagRenderMode(Properties.Resources.StrSolid, RenderMode3D.RenderModeEnum.Solid));
            renderSubItems.Add(GenerateToolStripMenuItem_TagRenderMode(Properties.Resources.StrTransparent, RenderMode3D.RenderModeEnum.Transparent));
            renderSubItems.Add(GenerateToolStripMenuItem_TagRenderMode(Properties.Resources.StrSolidWireframe, RenderMode3D.RenderModeEnum.SolidWireframe));
            renderSubItems.Add(GenerateToolStripMenuItem_TagRenderMode(Properties.Resources.StrSolidOutline, RenderMode3D.RenderModeEnum.SolidOutline));
            renderSubItems.Add(GenerateToolStripMenuItem_TagRenderMode(Properties.Resources.StrIllustration, RenderMode3D.RenderModeEnum.Illustration));
            renderSubItems.Add(GenerateToolStripMenuItem_TagRenderMode(Properties.Resources.StrShadedIllustration, RenderMode3D.RenderModeEnum.ShadedIllustration));
            renderSubItems.Add(new ToolStripSeparator());
            renderSubItems.Add(GenerateToolStripMenuItem_TagRenderMode(Properties.Resources.StrBoundingBox, RenderMode3D.RenderModeEnum.BoundingBox));
            renderSubItems.Add(GenerateToolStripMenuItem_TagRenderMode(Properties.Resources.StrTransparentBoundingBox, RenderMode3D.RenderModeEnum.TransparentBoundingBox));
            renderSubItems.Add(GenerateToolStripMenuItem_TagRenderMode(Properties.Resources.StrTransparentBoundingBoxOutline, RenderMode3D.RenderModeEnum.TransparentBoundingBoxOutline));
            renderSubItems.Add(GenerateToolStripMenuItem_TagRenderMode(Properties.Resources.StrWireframe, RenderMode3D.RenderModeEnum.Wireframe));
            renderSubItems.Add(GenerateToolStripMenuItem_TagRenderMode(Properties.Resources.StrShadedWireframe, RenderMode3D.RenderModeEnum.ShadedWireframe));
            renderSubItems.Add(GenerateToolStripMenuItem_TagRenderMode(Properties.Resources.StrTransparentWireframe, RenderMode3D.RenderModeEnum.TransparentWireframe));
            renderSubItems.Add(GenerateToolStripMenuItem_TagRenderMode(Properties.Resources.StrHiddenWireframe, RenderMode3D.RenderModeEnum.HiddenWireframe));
            renderSubItems.Add(GenerateToolStripMenuItem_TagRenderMode(Properties.Resources.StrVertices, RenderMode3D.RenderModeEnum.Vertices));
            renderSubItems.Add(GenerateToolStripMenuItem_TagRenderMode(Properties.Resources.StrShadedVertices, RenderMode3D.RenderModeEnum.ShadedVertices));
            
            api = new NorraReltripDropDownButton(Properties.Resources.StrRenderMode, Properties.Resources._3d_render_mode, renderSubItems.ToArray());
            api.DisplayStyle = ToolStripItemDisplayStyle.Image;

            //Lighting Dropdown
            List<ToolStripItem> lightSubItems = new List<ToolStripItem>();
            // toolLightMode_Click and UpdateLights cast each menu item's Tag to Lighting3DEnum, so
            // every non-separator entry here must come from the same generator.
            lightSubItems.Add(GenerateToolStripMenuItem_TagLightSource(Properties.Resources.StrArtwork, Lighting3D.Lighting3DEnum.Artwork));
            lightSubItems.Add(new ToolStripSeparator());
            lightSubItems.Add(GenerateToolStripMenuItem_TagLightSource(Properties.Resources.StrNoLights, Lighting3D.Lighting3DEnum.None));
            lightSubItems.Add(GenerateToolStripMenuItem_TagLightSource(Properties.Resources.StrWhiteLights, Lighting3D.Lighting3DEnum.White));
            lightSubItems.Add(GenerateToolStripMenuItem_TagLightSource(Properties.Resources.StrDayLights, Lighting3D.Lighting3DEnum.Day));
            lightSubItems.Add(GenerateToolStripMenuItem_TagLightSource(Properties.Resources.StrBrightLights, Lighting3D.Lighting3DEnum.Hard));
            lightSubItems.Add(GenerateToolStripMenuItem_TagLightSource(Properties.Resources.StrPrimaryColorLights, Lighting3D.Lighting3DEnum.Primary));
            lightSubItems.Add(GenerateToolStripMenuItem_TagLightSource(Properties.Resources.StrNightLights, Lighting3D.Lighting3DEnum.Night));
            lightSubItems.Add(GenerateToolStripMenuItem_TagLightSource(Properties.Resources.StrBlueLights, Lighting3D.Lighting3DEnum.Blue));
            lightSubItems.Add(GenerateToolStripMenuItem_TagLightSource(Properties.Resources.StrRedLights, Lighting3D.Lighting3DEnum.Red));
            lightSubItems.Add(GenerateToolStripMenuItem_TagLightSource(Properties.Resources.StrCubeLights, Lighting3D.Lighting3DEnum.Cube));
            lightSubItems.Add(GenerateToolStripMenuItem_TagLightSource(Properties.Resources.StrCADOptimizedLights, Lighting3D.Lighting3DEnum.CAD));
            lightSubItems.Add(GenerateToolStripMenuItem_TagLightSource(Properties.Resources.StrHeadlampLights, Lighting3D.Lighting3DEnum.Headlamp));
            apj = new NorraReltripDropDownButton(
                Properties.Resources.StrLighting, Properties.Resources._3d_lighting, lightSubItems.ToArray());
            apj.DisplayStyle = ToolStripItemDisplayStyle.Image;

            //BackgroundColor Dropdown
            apk = new NorraReltripDropDownButton(Properties.Resources.tranny);
            // The eyedropper and transparent choices are switched off, so a pick can only come
            // from the drop-down's opaque colors.
            ColorDropDown colorDropDown = new ColorDropDown();
            colorDropDown.EyeDropperAllowed = false;
            colorDropDown.TransparentAllowed = false;
            // apk is built from an image only, so the tooltip carries the label.
            // toolbarBackgroundColor_Paint draws a swatch of the current background over the
            // button.
            apk.ToolTipText = Properties.Resources.StrBackgroundColor;
            apk.DropDown = colorDropDown;
            apk.Paint += toolbarBackgroundColor_Paint;
            (apk.DropDown as ColorDropDown).OnSelection += new Mirilix.Windows.Utilities.UI.DropDown.ColorDropDownControl.ColorHandler(ApplyBackgroundColor);
            //Cross Sections
            List<ToolStripMenuItem> crossSectionsSubItems = new List<ToolStripMenuItem>();
            // The order of these four entries matters. enableCuttingPlane_Click and
            // enableSectionBox_Click rewrite entries 0 and 1 by index, and
            // UpdateCuttingPlaneBehaviour enables entry 2 by index, so inserting or reordering
            // items breaks them.
            crossSectionsSubItems.Add(new ToolStripMenuItem(Properties.Resources.StrShowCrossSection, Properties.Resources._3d_cross_section_show, enableCuttingPlane_Click));
            crossSectionsSubItems.Add(new ToolStripMenuItem(Properties.Resources.StrShowSectionBox, Properties.Resources._3d_selection_box_off, enableSectionBox_Click));
            crossSectionsSubItems.Add(new ToolStripMenuItem(Properties.Resources.StrAlignCamaraWithCuttingPlane, null, alignCameraWithCuttingPlane_Click));
            crossSectionsSubItems.Add(new ToolStripMenuItem(Properties.Resources.StrCrossSectionProperties, null, OnPropertiesClick));
            
            apl = new NorraReltripSplitButton(Properties.Resources.StrShowCrossSection, Properties.Resources._3d_cross_section_show);
            // This is the initial main-button action only. Both section handlers detach and
            // reattach handlers here, so the face repeats whichever section kind was last toggled.
            apl.ButtonClick += enableCuttingPlane_Click;
            apl.DropDownItems.AddRange(crossSectionsSubItems.ToArray());
            apl.DisplayStyle = ToolStripItemDisplayStyle.Image;
            apl.Enabled = true;

            //Transformation
            apm = new ToolStripButton(Properties.Resources.StrTransform, Properties.Resources._3d_transformer_on, enableTransformer_Click);
            apm.DisplayStyle = ToolStripItemDisplayStyle.Image;

            // The array order is the left-to-right order on the toolbar.
            aql.Items.AddRange(new ToolStripItem[] { ape, apf, apg, aph, api, apj, apk, apl, apm });

            // Applied only to the four plain dropdown buttons, not to the split buttons, the color
            // button or the plain buttons.
            ColorUtil.UpdateDropDownButton(ape);
            ColorUtil.UpdateDropDownButton(apf);
            ColorUtil.UpdateDropDownButton(api);
            ColorUtil.UpdateDropDownButton(apj);

            // Runs the rotate handler directly with a null EventArgs. The handler ignores the args
            // and needs only the sender to be the ToolStripMenuItem.
            toolRotateMode_Click(rotateOption, null);
        }

        private void ApplyBackgroundColor(Color c)
        {
            // With no active scene the chosen color is discarded, and nothing is stored for a
            // later scene.
            Scene3D scene = GetActiveScene3D();
            if (scene != null)
            {
                scene.RenderState.BackgroundColor = c.ToBBColor();
                // The scene is invalidated so it is redrawn in the new color. Update() then
                // repaints this tab, which also makes the background swatch repaint.
                scene.InvalidateAll();
                Update();
            }
        }

        private void toolbarBackgroundColor_Paint(object sender, PaintEventArgs e)
        {
            Scene3D scene = GetActiveScene3D();
            // Falls back to black when there is no scene or render state, so the swatch still
            // draws something.
            Brush b = new SolidBrush(scene != null && scene.RenderState != null ? scene.RenderState.BackgroundColor.ToGDIColor() : Color.Black);
            if (b != null)
            {
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                // The offset of 3, size of 17 and corner radius of 2 all pass through
                // ScaleUIHiRes, so the swatch keeps its place inside the button on high-DPI
                // displays.
                int offset = FormsUtil.ScaleUIHiRes(3);
                int diameter = FormsUtil.ScaleUIHiRes(17);
                e.Graphics.FillPath(b, DradeZa.Util.WinGraphicUtil.BuildRoundedRectangle(new BBRectangleF(offset, offset, diameter, diameter), FormsUtil.ScaleUIHiRes(2)));
                // The brush is created on every paint, so it is disposed here after drawing.
                b.Dispose();
            }
        }

        private void toolbarTransform_Paint(object sender, PaintEventArgs e)
        {
            // The color comes from the global preference, not from the active scene, so the swatch
            // shows the same selection color for every document.
            Brush b = new SolidBrush(APreferences.Keg.Annotation3DSelectionColor.ToGDIColor());
            if (b != null)
            {
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                // Unlike the background swatch, these coordinates are fixed pixel values with no
                // DPI scaling.
                e.Graphics.FillPath(b, DradeZa.Util.WinGraphicUtil.BuildRoundedRectangle(new BBRectangleF(3, 3, 17, 17), 2));
                b.Dispose();
            }
        }

        private void fitModel_Click(object sender, EventArgs e)
        {
            Scene3D scene = GetActiveScene3D();
            if (scene != null)
            {
                scene.FitModel();
            }
        }

        /// <summary>
        /// Opens the selection settings dialog. Only on OK does it mark the parts behind the tree's
        /// selected nodes as selected again and redraw, so they appear with the new selection
        /// colors. On cancel nothing is touched.
        /// </summary>
        private void toolSettings_Click(object sender, EventArgs e)
        {
            Dialog3DSelectionSettings d = new Dialog3DSelectionSettings();
            if (d.ShowDialog(this) == DialogResult.OK)
            {
                Scene3D scene = GetActiveScene3D();
                if (scene != null)
                {
                    var nodes = aqk.SelectedNodes;
                    if (nodes != null)
                    {
                        TLSubItemModel3DNode subItem;
                        foreach (TLNode node in nodes)
                        {
                            // Only nodes whose first subitem is a model part node contribute. Any
                            // other node is skipped silently.
                            subItem = node.GetSubItem(0) as TLSubItemModel3DNode;
                            if (subItem != null)
                            {
                                subItem.Part.Selected = true;
                            }
                        }
                    }
                    scene.InvalidateAll();
                }
            }
            // The dialog is disposed on both the OK and the cancel path.
            d.Dispose();
        }

        private void toolSelectMode_Click(object sender, EventArgs e)
        {
        }

        private void toolSignalMode_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Handles every entry in the navigation tool dropdown. The clicked item becomes the only
        /// checked entry, and its image and text are copied onto apf so the button face shows the
        /// current tool.
        /// </summary>
        private void toolRotateMode_Click(object sender, EventArgs e)
        {
            var item = sender as ToolStripMenuItem;
            if (item != null)
            {
                // The loop types each entry as ToolStripMenuItem, which holds because the tool
                // list contains only menu items. Adding a separator to apf would make this loop
                // throw.
                foreach (ToolStripMenuItem entry in apf.DropDownItems)
                {
                    entry.Checked = false;
                }
                apf.Image = item.Image;
                apf.Text = item.Text;

                //Sync with 3D Engine
                Scene3D scene = GetActiveScene3D();
                if (scene != null)
                {
                    // The navigation type is taken from the item's Tag. Every item in apf must
                    // therefore come from CreateToolOption with a Annotation3D.BB3DNavigateType tag, or this
                    // cast throws.
                    scene.BB3DNavigate = (Annotation3D.BB3DNavigateType)item.Tag;
                    scene.OnSelectNavigation(true);
                }

                // The check mark and the button face change even when no scene is active. The
                // scene's navigation is then left to be set on a later click.
                item.Checked = true;

                Update();
            }
        }

        /// <summary>
        /// Works as a play/stop toggle. A null or empty RunningName means nothing is playing, so
        /// Start is called; any name means an animation is running, so Stop is called.
        /// </summary>
        private void toolbarAnimations_Click(object sender, EventArgs e)
        {
            Scene3D scene = GetActiveScene3D();
            if (scene == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(scene.AnimationEngine.RunningName))
            {
                scene.AnimationEngine.Start();
            }
            else
            {
                scene.AnimationEngine.Stop();
            }
        }

        private void startRotation_Click(object sender, EventArgs e)
        {
            Scene3D scene = GetActiveScene3D();
            if (scene != null)
            {
                scene.AnimationEngine.StartRotation();
            }
        }

        private void startCycleViews_Click(object sender, EventArgs e)
        {
            Scene3D scene = GetActiveScene3D();
            if (scene != null)
            {
                scene.AnimationEngine.StartCycleView();
            }
        }

        /// <summary>
        /// Flips between the two projection types. The button text names the mode the next click
        /// switches to, for example after going perspective it offers "switch to orthogonal". Any
        /// other projection type falls through the switch unchanged.
        /// </summary>
        private void toggleProjectionMode_Click(object sender, EventArgs e)
        {
            Scene3D scene = GetActiveScene3D();
            if (scene != null)
            {
                switch (scene.RenderState.Projection.Type)
                {
                    case Projection3D.ProjectionTypeEnum.Orthographic:
                        scene.SetProjectionType(Projection3D.ProjectionTypeEnum.Perspective);
                        aph.Text = Properties.Resources.StrSwitchToOrthogonal;
                        aph.Image = Properties.Resources._3d_perspective;
                        // After the type changes, the projection is recomputed with the parts the
                        // command center is currently transforming.
                        scene.UpdateProjection(null, scene.CommandCenter.TransformingParts, true);
                        break;

                    case Projection3D.ProjectionTypeEnum.Perspective:
                        scene.SetProjectionType(Projection3D.ProjectionTypeEnum.Orthographic);
                        aph.Text = Properties.Resources.StrSwitchToPerspective;
                        aph.Image = Properties.Resources._3d_isometric;
                        scene.UpdateProjection(null, scene.CommandCenter.TransformingParts, true);
                        break;
                }

                Update();
            }
        }

        /// <summary>
        /// The separators in the render menu are skipped when clearing check marks. With no active
        /// scene every entry is left unchecked and the render mode is not changed.
        /// </summary>
        private void toolRenderMode_Click(object sender, EventArgs e)
        {
            var item = sender as ToolStripMenuItem;
            if (item != null)
            {
                foreach (ToolStripItem entry in api.DropDownItems)
                {
                    if (entry is ToolStripMenuItem)
                    {
                        (entry as ToolStripMenuItem).Checked = false;
                    }
                }
                Scene3D scene = GetActiveScene3D();
                if (scene != null)
                {
                    scene.RenderState.SetRenderMode((RenderMode3D.RenderModeEnum)item.Tag);
                    item.Checked = true;
                    // The new mode is set in the render state first. UpdateRendering then rebuilds
                    // the display from it, so reversing these two calls would render the old mode.
                    scene.UpdateRendering(true);
                    Update();
                }
            }
        }

        /// <summary>
        /// Mirrors the render-mode handler for lighting. All entries are unchecked, then the
        /// clicked one is checked only if a scene exists to apply it to.
        /// </summary>
        private void toolLightMode_Click(object sender, EventArgs e)
        {
            var item = sender as ToolStripMenuItem;
            if (item != null)
            {
                foreach (ToolStripItem entry in apj.DropDownItems)
                {
                    if (entry is ToolStripMenuItem)
                    {
                        (entry as ToolStripMenuItem).Checked = false;
                    }
                }
                Scene3D scene = GetActiveScene3D();
                if (scene != null)
                {
                    scene.RenderState.LightingMode = (Lighting3D.Lighting3DEnum)item.Tag;
                    item.Checked = true;
                    // UpdateLighting applies the mode just written to the render state, and
                    // InvalidateAll redraws the scene with it.
                    scene.UpdateLighting();
                    scene.InvalidateAll();
                    Update();
                }
            }
        }

        
        /// <summary>
        /// Toggles the transformer on the scene's command center. The resulting state is read back
        /// rather than assumed, and it picks the button image.
        /// </summary>
        private void enableTransformer_Click(object sender, EventArgs e)
        {
            Scene3D scene = GetActiveScene3D();
            if (scene != null)
            {
                CommandCenter3D cc3D = scene.CommandCenter as CommandCenter3D;
                cc3D.SetTransformerEnabled(!cc3D.TransformerEnabled);
                bool enable = cc3D.TransformerEnabled;
                apm.Image = enable ? Properties.Resources._3d_transformer_off : Properties.Resources._3d_transformer_on;
                // Called after the transformer change so the cutting-plane menu entry's enabled
                // state is rechecked.
                UpdateCuttingPlaneBehaviour();
                scene.InvalidateAll();
                Update();
            }
        }

        /// <summary>
        /// Toggles the cutting plane and then redraws the whole section UI from the resulting
        /// CrossSectionEnabled value. Entry 0 gets the same text as the main face but the opposite
        /// icon, and entry 1 is reset to its "show section box" defaults.
        /// </summary>
        private void enableCuttingPlane_Click(object sender, EventArgs e)
        {
            Scene3D scene = GetActiveScene3D();
            if (scene != null)
            {
                scene.EnableSectionPlane(!scene.CrossSectionEnabled);
                bool en = scene.CrossSectionEnabled;
                apl.Text = en ? Properties.Resources.StrHideCrossSection : Properties.Resources.StrShowCrossSection;
                apl.Image = (en) ? Properties.Resources._3d_cross_section_show : Properties.Resources._3d_cross_section_hide;
                (apl.DropDownItems[0] as ToolStripMenuItem).Text = apl.Text;
                (apl.DropDownItems[0] as ToolStripMenuItem).Image = (!en) ? Properties.Resources._3d_cross_section_show : Properties.Resources._3d_cross_section_hide;
                (apl.DropDownItems[1] as ToolStripMenuItem).Text = Properties.Resources.StrShowSectionBox;
                (apl.DropDownItems[1] as ToolStripMenuItem).Image = Properties.Resources._3d_selection_box_off;
                // Both handlers are detached before one is attached again. Removing a handler that
                // is not attached does nothing, so the button ends with exactly one subscription.
                // Without this, a second click would add a second toggle handler, and two toggles
                // per click would cancel each other out.
                apl.ButtonClick -= enableCuttingPlane_Click;
                apl.ButtonClick -= enableSectionBox_Click;
                apl.ButtonClick += enableCuttingPlane_Click;
                UpdateCuttingPlaneBehaviour();
                scene.InvalidateAll();
                Update();
            }
        }

        /// <summary>
        /// Counterpart of enableCuttingPlane_Click for the section box. It toggles with the same
        /// CrossSectionEnabled flag, reads the state back, resets entry 0 to its cutting-plane
        /// defaults and points the main button at this handler.
        /// </summary>
        private void enableSectionBox_Click(object sender, EventArgs e)
        {
            Scene3D scene = GetActiveScene3D();
            if (scene != null)
            {
                scene.EnableSectionBox(!scene.CrossSectionEnabled);
                bool en = scene.CrossSectionEnabled;
                apl.Text = en ? Properties.Resources.StrHideSectionBox : Properties.Resources.StrShowSectionBox;
                apl.Image = (en) ? Properties.Resources._3d_selection_box_off : Properties.Resources._3d_selection_box_on;
                (apl.DropDownItems[0] as ToolStripMenuItem).Text = Properties.Resources.StrShowCrossSection;
                (apl.DropDownItems[0] as ToolStripMenuItem).Image = Properties.Resources._3d_cross_section_show;
                (apl.DropDownItems[1] as ToolStripMenuItem).Text = apl.Text;
                (apl.DropDownItems[1] as ToolStripMenuItem).Image = (!en) ? Properties.Resources._3d_selection_box_off : Properties.Resources._3d_selection_box_on;
                // The same detach-then-attach step as in enableCuttingPlane_Click, so the split
                // button's face triggers the section box next.
                apl.ButtonClick -= enableCuttingPlane_Click;
                apl.ButtonClick -= enableSectionBox_Click;
                apl.ButtonClick += enableSectionBox_Click;
                UpdateCuttingPlaneBehaviour();
                scene.InvalidateAll();
                Update();
            }
        }

        /// <summary>
        /// Needs a scene with an annotation. If no section is enabled, it first turns the cutting
        /// plane on through the full enable handler, which also updates labels and rewires the main
        /// button, and only then aligns the camera.
        /// </summary>
        private void alignCameraWithCuttingPlane_Click(object sender, EventArgs e)
        {
            Scene3D scene = GetActiveScene3D();
            if (scene != null)
            {
                if (scene.Annotation3D != null)
                {
                    if (!scene.CrossSectionEnabled)
                    {
                        enableCuttingPlane_Click(sender, e);
                    }

                    scene.AlignCameraWithCuttingPlane();
                    scene.InvalidateAll();
                    Update();
                }
            }
        }

        /// <summary>
        /// Returns null when there is no active document or it has no active 3D scene. Every
        /// handler checks for null and does nothing in that case.
        /// </summary>
        /// <summary>
        /// Checks the lighting entry of the active scene's lighting mode; with no scene none is checked.
        /// </summary>
        private void UpdateLights()
        {
            // Resyncs check marks after the active scene changes, not after a click.
            Scene3D scene = GetActiveScene3D();
            foreach (ToolStripItem entry in apj.DropDownItems)
            {
                if (entry is ToolStripMenuItem)
                {
                    (entry as ToolStripMenuItem).Checked = scene != null && scene.RenderState != null && (Lighting3D.Lighting3DEnum)entry.Tag == scene.RenderState.LightingMode;
                }
            }
        }

        /// <summary>
        /// Checks the render-mode entry of the active scene's render mode; with no scene none is checked.
        /// </summary>
        private void UpdateModelRender()
        {
            Scene3D scene = GetActiveScene3D();
            foreach (ToolStripItem entry in api.DropDownItems)
            {
                if (entry is ToolStripMenuItem)
                {
                    (entry as ToolStripMenuItem).Checked = scene != null && scene.RenderState != null && (RenderMode3D.RenderModeEnum)entry.Tag == scene.RenderState.RenderMode;
                }
            }
        }

        /// <summary>
        /// Aligning the camera with the cutting plane is offered only while a section is shown.
        /// </summary>
        private void UpdateCuttingPlaneBehaviour()
        {
            Scene3D scene = GetActiveScene3D();
            // Index 2 is the align-camera entry added third in BuildViewToolbar. It is disabled
            // when there is no scene.
            apl.DropDownItems[2].Enabled = scene != null && scene.CrossSectionEnabled;
        }

        /// <summary>
        /// True when the active document shows a 3D model whose views this tab manages.
        /// </summary>
        internal bool HasPDFBeamDoc()
        {
            return GetActiveScene3D() != null;
        }

        /// <summary>
        /// The scene is read fresh from the core document context on each call and nothing is
        /// cached, so every handler acts on whichever document is active when it runs.
        /// </summary>
        private Scene3D GetActiveScene3D()
        {
            DocumentContext activeContext = Redline.Core.ActiveDocumentContext;
            if (activeContext != null && activeContext.ActiveScene3D != null)
            {
                return activeContext.ActiveScene3D;
            }
            return null;
        }

        /// <summary>
        /// Asks the active document's canvas for the control showing the active scene's annotation.
        /// Returns null when there is no document context or no active scene.
        /// </summary>
        private BB3DControl GetActive3DControl()
        {
            DocumentContext activeContext = Redline.Core.ActiveDocumentContext;
            BB3DControl control = null;
            if (activeContext != null && activeContext.ActiveScene3D != null)
            {
                control = activeContext.DocumentCanvas.Get3DControl(activeContext.ActiveScene3D.Annotation3D); ;
            }
            return control;
        }
    }
}
