/*
 * Builds the toolbar of the 3D model tab and handles its commands. InitComponent creates the
 * buttons and their menus, wires each item to a handler in this class, adds them to m_tbToolstrip
 * and then selects rotate navigation. Most handlers first fetch the 3D control of the active
 * document's active 3D annotation through Get3DControl and skip their work when there is none.
 * They then change the control's render state, command center or animation engine, update the
 * matching button's text, image or checked items, and finish with control.Invalidate or
 * InvalidateAll and UpdateWindow. The cross-section split button shares one main-click slot
 * between two toggle handlers, which hand it back and forth between themselves.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Dock;
using Mirilix.Framework.Tabs.Model3D;
using Mirilix.Framework.View;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using DradeZa.Util;
using Mirilix.Properties;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities.GUI.DropDown;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI.TreeListView;

namespace Mirilix.Framework.Tabs
{
	public partial class DockTabModel3DTree : DockTab, ICollapsePanelContainer
	{
		/// <summary>
		/// Must run before any handler here, since they all read the m_btn fields assigned in this
		/// method. The navigate, render mode and lighting handlers cast menuItem.Tag to their enum,
		/// so the items built by the Create helpers must carry that enum value in Tag.
		/// </summary>
		private void InitComponent()
		{
			List<ToolStripItem> modelMenuItems = new List<ToolStripItem>();
			modelMenuItems.Add(new ToolStripMenuItem(Resources.StrShowAllParts, null, Event_ShowAllParts));
			modelMenuItems.Add(new ToolStripMenuItem(Resources.StrResetAllParts, null, Event_ResetAllParts));
			modelMenuItems.Add(new ToolStripMenuItem(Resources.StrFitModel, null, Event_FitModel));
			modelMenuItems.Add(new ToolStripMenuItem(Resources.StrSetSelectionColors, null, Event_EditSelectionColors));
			m_mnuShowMarkupIndicators = new ToolStripMenuItem(Resources.StrMarkupIndicators, null, Event_ToggleMarkupIndicator);
			// The check mark starts from the saved preference, so the menu shows the stored markup
			// indicator setting when the tab opens.
			m_mnuShowMarkupIndicators.Checked = PreferenceKeg.Annotation3DShowMarkupIndicators;
			modelMenuItems.Add(m_mnuShowMarkupIndicators);
			modelMenuItems.Add(new ToolStripSeparator());
			modelMenuItems.Add(new ToolStripMenuItem(Resources.StrFitToWindow, null, Event_FitToWindow));
			m_btnModel = new NorraReltripDropDownButton(Resources.StrModel, Resources._3d_model, modelMenuItems.ToArray());
			m_btnModel.DisplayStyle = ToolStripItemDisplayStyle.Image;
			
			List<ToolStripMenuItem> navigateMenuItems = new List<ToolStripMenuItem>();
			ToolStripMenuItem rotateMenuItem = CreateNavigateMenuItem(Resources.StrRotate, Resources._3d_rotate, Annotation3D.BB3DNavigateType.Rotate);
			navigateMenuItems.Add(rotateMenuItem);
			navigateMenuItems.Add(CreateNavigateMenuItem(Resources.StrSpin, Resources._3d_spin, Annotation3D.BB3DNavigateType.Spin));
			navigateMenuItems.Add(CreateNavigateMenuItem(Resources.StrPan, Resources._3d_pan, Annotation3D.BB3DNavigateType.Pan));
			navigateMenuItems.Add(CreateNavigateMenuItem(Resources.StrZoom, Resources._3d_zoom, Annotation3D.BB3DNavigateType.Zoom));
			navigateMenuItems.Add(CreateNavigateMenuItem(Resources.StrCamera, Resources._3d_camera, Annotation3D.BB3DNavigateType.Camera));
			navigateMenuItems.Add(CreateNavigateMenuItem(Resources.StrSelect, Resources._3d_select, Annotation3D.BB3DNavigateType.Select));
			// The button starts with empty text and the spin image. The Event_NavigateChanged call
			// at the end replaces both with the rotate item's text and image, unless
			// BB3DControl.BB3DHoverBar is null at that point.
			m_btnNavigate = new NorraReltripDropDownButton("", Resources._3d_spin, navigateMenuItems.ToArray());
			m_btnNavigate.DisplayStyle = ToolStripItemDisplayStyle.Image;

			List<ToolStripItem> playMenuItems = new List<ToolStripItem>();
			playMenuItems.Add(new ToolStripMenuItem(Resources.StrRotate, null, Event_PlayRotate));
			playMenuItems.Add(new ToolStripMenuItem(Resources.StrCycleViews, null, Event_PlayCycleViews));

			m_btnPlay = new NorraReltripSplitButton(Resources.StrPlay, Resources.play);
			// A click on the main part starts or stops playback. The drop-down items start a
			// specific animation instead.
			m_btnPlay.ButtonClick += m_btnPlay_Clicked;
			m_btnPlay.DropDownItems.AddRange(playMenuItems.ToArray());
			m_btnPlay.DisplayStyle = ToolStripItemDisplayStyle.Image;
			m_btnPlay.Enabled = true;

			// The text names the action the next click performs. Event_TogglePerspective swaps the
			// text and image each time the projection changes.
			m_btnPerspective = new ToolStripButton(Resources.StrSwitchToPerspective, Resources._3d_perspective, Event_TogglePerspective);
			m_btnPerspective.DisplayStyle = ToolStripItemDisplayStyle.Image;

			List<ToolStripItem> renderModeMenuItems = new List<ToolStripItem>();
			renderModeMenuItems.Add(CreateRenderModeMenuItem(Resources.StrSolid, RenderMode3D.RenderModeEnum.Solid));
			renderModeMenuItems.Add(CreateRenderModeMenuItem(Resources.StrTransparent, RenderMode3D.RenderModeEnum.Transparent));
			renderModeMenuItems.Add(CreateRenderModeMenuItem(Resources.StrSolidWireframe, RenderMode3D.RenderModeEnum.SolidWireframe));
			renderModeMenuItems.Add(CreateRenderModeMenuItem(Resources.StrSolidOutline, RenderMode3D.RenderModeEnum.SolidOutline));
			renderModeMenuItems.Add(CreateRenderModeMenuItem(Resources.StrIllustration, RenderMode3D.RenderModeEnum.Illustration));
			renderModeMenuItems.Add(CreateRenderModeMenuItem(Resources.StrShadedIllustration, RenderMode3D.RenderModeEnum.ShadedIllustration));
			renderModeMenuItems.Add(new ToolStripSeparator());
			renderModeMenuItems.Add(CreateRenderModeMenuItem(Resources.StrBoundingBox, RenderMode3D.RenderModeEnum.BoundingBox));
			renderModeMenuItems.Add(CreateRenderModeMenuItem(Resources.StrTransparentBoundingBox, RenderMode3D.RenderModeEnum.TransparentBoundingBox));
			renderModeMenuItems.Add(CreateRenderModeMenuItem(Resources.StrTransparentBoundingBoxOutline, RenderMode3D.RenderModeEnum.TransparentBoundingBoxOutline));
			renderModeMenuItems.Add(CreateRenderModeMenuItem(Resources.StrWireframe, RenderMode3D.RenderModeEnum.Wireframe));
			renderModeMenuItems.Add(CreateRenderModeMenuItem(Resources.StrShadedWireframe, RenderMode3D.RenderModeEnum.ShadedWireframe));
			renderModeMenuItems.Add(CreateRenderModeMenuItem(Resources.StrTransparentWireframe, RenderMode3D.RenderModeEnum.TransparentWireframe));
			renderModeMenuItems.Add(CreateRenderModeMenuItem(Resources.StrHiddenWireframe, RenderMode3D.RenderModeEnum.HiddenWireframe));
			renderModeMenuItems.Add(CreateRenderModeMenuItem(Resources.StrVertices, RenderMode3D.RenderModeEnum.Vertices));
			renderModeMenuItems.Add(CreateRenderModeMenuItem(Resources.StrShadedVertices, RenderMode3D.RenderModeEnum.ShadedVertices));

			m_btnRenderMode = new NorraReltripDropDownButton(Resources.StrRenderMode, Resources._3d_render_mode, renderModeMenuItems.ToArray());
			m_btnRenderMode.DisplayStyle = ToolStripItemDisplayStyle.Image;

			List<ToolStripItem> lightingMenuItems = new List<ToolStripItem>();
			lightingMenuItems.Add(CreateLightingMenuItem(Resources.StrArtwork, Lighting3D.Lighting3DEnum.Artwork));
			lightingMenuItems.Add(new ToolStripSeparator());

			lightingMenuItems.Add(CreateLightingMenuItem(Resources.StrNoLights, Lighting3D.Lighting3DEnum.NoLights));
			lightingMenuItems.Add(CreateLightingMenuItem(Resources.StrWhiteLights, Lighting3D.Lighting3DEnum.WhiteLight));
			lightingMenuItems.Add(CreateLightingMenuItem(Resources.StrDayLights, Lighting3D.Lighting3DEnum.DayLights));
			lightingMenuItems.Add(CreateLightingMenuItem(Resources.StrBrightLights, Lighting3D.Lighting3DEnum.BrightLights));
			lightingMenuItems.Add(CreateLightingMenuItem(Resources.StrPrimaryColorLights, Lighting3D.Lighting3DEnum.PrimaryColorLights));
			lightingMenuItems.Add(CreateLightingMenuItem(Resources.StrNightLights, Lighting3D.Lighting3DEnum.NightLights));
			lightingMenuItems.Add(CreateLightingMenuItem(Resources.StrBlueLights, Lighting3D.Lighting3DEnum.BlueLights));
			lightingMenuItems.Add(CreateLightingMenuItem(Resources.StrRedLights, Lighting3D.Lighting3DEnum.RedLights));
			lightingMenuItems.Add(CreateLightingMenuItem(Resources.StrCubeLights, Lighting3D.Lighting3DEnum.CubeLights));
			lightingMenuItems.Add(CreateLightingMenuItem(Resources.StrCADOptimizedLights, Lighting3D.Lighting3DEnum.CADOptimizedLights));
			lightingMenuItems.Add(CreateLightingMenuItem(Resources.StrHeadlampLights, Lighting3D.Lighting3DEnum.HeadlampLights));
			m_btnLighting = new NorraReltripDropDownButton(Resources.StrLighting, Resources._3d_lighting, lightingMenuItems.ToArray());
			m_btnLighting.DisplayStyle = ToolStripItemDisplayStyle.Image;

			// Only an image is given here. The current background color is drawn over it as a
			// swatch by m_btnBackground_Paint.
			m_btnBackground = new NorraReltripDropDownButton(Resources.tranny);

			ColorDropDown cdd = new ColorDropDown();
			cdd.EyeDropperAllowed = false;
			cdd.TransparentAllowed = false;

			m_btnBackground.ToolTipText = Resources.StrBackgroundColor;
			// The cast on the next line depends on this assignment, because it reads OnSelection
			// from the drop-down as a ColorDropDown.
			m_btnBackground.DropDown = cdd;
			m_btnBackground.Paint += m_btnBackground_Paint;
			((ColorDropDown)m_btnBackground.DropDown).OnSelection += SetBackgroundColor;

			List<ToolStripItem> crossSectionMenuItems = new List<ToolStripItem>();
			// Order matters: ToggleCrossSectionClick and ToggleSelectionBoxClick rewrite
			// DropDownItems[0] and DropDownItems[1] by index. The cross-section item must
			// therefore stay first and the section box item second.
			crossSectionMenuItems.Add(new ToolStripMenuItem(Resources.StrShowCrossSection, Resources._3d_cross_section_show, ToggleCrossSectionClick));
			crossSectionMenuItems.Add(new ToolStripMenuItem(Resources.StrShowSectionBox, Resources._3d_selection_box_off, ToggleSelectionBoxClick));
			crossSectionMenuItems.Add(new ToolStripMenuItem(Resources.StrAlignCamaraWithCuttingPlane, null, AlignCameraWithCuttingPlane));
			crossSectionMenuItems.Add(new ToolStripMenuItem(Resources.StrCrossSectionProperties, null, Event_Show3DCrossSectionProperties));

			m_btnCrossSection = new NorraReltripSplitButton(Resources.StrShowCrossSection, Resources._3d_cross_section_show);
			// The main click starts out bound to the cross-section toggle. The two toggle handlers
			// rebind it to whichever one was used last.
			m_btnCrossSection.ButtonClick += ToggleCrossSectionClick;
			m_btnCrossSection.DropDownItems.AddRange(crossSectionMenuItems.ToArray());
			m_btnCrossSection.DisplayStyle = ToolStripItemDisplayStyle.Image;
			m_btnCrossSection.Enabled = true;

			m_btnTransform = new ToolStripButton(Resources.StrTransform, Resources._3d_transformer_on, TransformToggleClick);
			m_btnTransform.DisplayStyle = ToolStripItemDisplayStyle.Image;

			m_tbToolstrip.Items.AddRange(new ToolStripItem[] {					
				m_btnModel,
				m_btnNavigate,
				m_btnPlay,
				m_btnPerspective,
				m_btnRenderMode,
				m_btnLighting,
				m_btnBackground,
				m_btnCrossSection,
				m_btnTransform
			});

			// Called after the buttons are added to the toolstrip. Only the four plain drop-down
			// buttons are passed here.
			ColorUtil.UpdateDropDownButton(m_btnModel);
			ColorUtil.UpdateDropDownButton(m_btnNavigate);
			ColorUtil.UpdateDropDownButton(m_btnRenderMode);
			ColorUtil.UpdateDropDownButton(m_btnLighting);

			// Acts as if the user had picked the rotate item. This checks that item, copies its
			// text and image onto the navigate button and sets rotate mode on the control, if one
			// exists. The handler ignores its EventArgs, so null is harmless.
			Event_NavigateChanged(rotateMenuItem, null);
		}

		/// <summary>
		/// Handles a color picked in the background ColorDropDown. It stores the color in the
		/// control's render state and invalidates the control so the view redraws. The swatch on
		/// the button picks up the color on its next paint; with no control, nothing changes.
		/// </summary>
		private void SetBackgroundColor(Color c)
		{
			BB3DControl control = Get3DControl();
			if (control != null)
			{
				control.CommandCenter.RenderState.BackgroundColor = c;
				control.Invalidate();
				UpdateWindow();
			}
		}

		private void m_btnBackground_Paint(object sender, PaintEventArgs e)
		{
			BB3DControl control = Get3DControl();
			// The swatch follows the live background color. It falls back to black when there is
			// no control or no render state.
			Brush brush = new SolidBrush(control != null && control.CommandCenter.RenderState != null ? control.CommandCenter.RenderState.BackgroundColor : Color.Black);
			if (brush != null)
			{
				e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
				// The swatch is a 3-pixel inset, 17-pixel rounded square with a 2-pixel corner
				// radius. Each value passes through FormsUtil.ScaleUIHiRes, so it grows with the
				// display scale.
				int xy = FormsUtil.ScaleUIHiRes(3);
				int wh = FormsUtil.ScaleUIHiRes(17);
				e.Graphics.FillPath(brush, GraphicUtil.BuildRoundedRectangle(new RectangleF(xy, xy, wh, wh), FormsUtil.ScaleUIHiRes(2)));
				brush.Dispose();
			}
		}

		/// <summary>
		/// Fills a rounded swatch with the selection color stored in preferences. Unlike the
		/// background swatch, these sizes are fixed pixel values and are not passed through
		/// ScaleUIHiRes.
		/// </summary>
		private void m_btnColor_Paint(object sender, PaintEventArgs e)
		{
			Brush brush = new SolidBrush(PreferenceKeg.Annotation3DSelectionColor);
			if (brush != null)
			{
				e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
				e.Graphics.FillPath(brush, GraphicUtil.BuildRoundedRectangle(new RectangleF(3, 3, 17, 17), 2));
				brush.Dispose();
			}
		}

		private void Event_FitModel(object sender, EventArgs e)
		{
			BB3DControl control = Get3DControl();
			if (control != null)
			{
				control.FitModel();
			}
		}

		/// <summary>
		/// Shows the selection settings dialog. Only on OK does it set Selected to true again on
		/// the part of each selected tree node, so those parts are redrawn with the new colors
		/// after the invalidate. Nodes whose first sub-item is not a TLSubItemModel3DNode are
		/// skipped, and the dialog is disposed whether or not OK was chosen.
		/// </summary>
		private void Event_EditSelectionColors(object sender, EventArgs e)
		{
			Dialog3DSelectionSettings selectionSettingsDialog = new Dialog3DSelectionSettings();

			if (selectionSettingsDialog.ShowDialog(this) == DialogResult.OK)
			{
				BB3DControl control = Get3DControl();
				if (control != null)
				{
					List<TLNode> selected = tlView.SelectedNodes;
					if (selected != null)
					{
						foreach (TLNode n in selected)
						{
							TLSubItemModel3DNode model3DNode = n.GetSubItem(0) as TLSubItemModel3DNode;
							if (model3DNode != null)
							{
								model3DNode.Part.Selected = true;
							}
						}
					}
					control.Invalidate();
				}
			}
			selectionSettingsDialog.Dispose();
		}

		private void Event_NavigateChanged(object sender, EventArgs e)
		{
            // Nothing happens, not even updating the check marks, while the static hover bar is
            // null.
            if(BB3DControl.BB3DHoverBar == null) return;
			ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
			if (menuItem != null)
			{
				// The foreach casts every drop-down item to ToolStripMenuItem, so the navigate
				// menu must hold only menu items, with no separators. The render mode and lighting
				// handlers, by contrast, type-check each item.
				foreach (ToolStripMenuItem item in m_btnNavigate.DropDownItems)
				{
					item.Checked = false;
				}
				m_btnNavigate.Image = menuItem.Image;
				m_btnNavigate.Text = menuItem.Text;

				BB3DControl control = Get3DControl();
				if (control != null)
				{
					// The control's navigate mode comes from the item's Tag. UpdateHandler(true)
					// then applies the new mode.
					control.BB3DNavigate = (Annotation3D.BB3DNavigateType)menuItem.Tag;
					control.UpdateHandler(true);
				}
				menuItem.Checked = true;
				UpdateWindow();
			}
		}

		/// <summary>
		/// Works as a play/stop toggle. A null or empty RunningName counts as nothing playing, so
		/// PlayCommand starts playback; any other name stops the running animation.
		/// </summary>
		private void m_btnPlay_Clicked(object sender, EventArgs e)
		{
			BB3DControl control = Get3DControl();
			if (control == null)
			{
				return;
			}
			if (string.IsNullOrEmpty(control.CommandCenter.AnimationEngine.RunningName))
			{
				control.CommandCenter.AnimationEngine.PlayCommand();
			}
			else
			{
				control.CommandCenter.AnimationEngine.Stop();
			}
		}

		private void Event_PlayRotate(object sender, EventArgs e)
		{
			BB3DControl control = Get3DControl();
			if (control != null)
			{
				control.CommandCenter.AnimationEngine.StartRotation();
			}
		}

		private void Event_PlayCycleViews(object sender, EventArgs e)
		{
			BB3DControl control = Get3DControl();
			if (control != null)
			{
				control.CommandCenter.AnimationEngine.StartCycleView();
			}
		}

		/// <summary>
		/// Switches between orthographic and perspective projection and calls ResetView(true) after
		/// each switch. For example, going from Orthographic to Perspective sets the text to
		/// switch-to-orthogonal, naming the next action. Any other projection type leaves the
		/// control unchanged, but UpdateWindow still runs.
		/// </summary>
		private void Event_TogglePerspective(object sender, EventArgs e)
		{
			BB3DControl control = Get3DControl();
			if (control != null)
			{
				switch (control.CommandCenter.RenderState.Projection.Type)
				{
					case Projection3D.ProjectionTypeEnum.Orthographic:
						control.SetProjectionType(Projection3D.ProjectionTypeEnum.Perspective);
						m_btnPerspective.Text = Resources.StrSwitchToOrthogonal;
						m_btnPerspective.Image = Resources._3d_perspective;
						control.ResetView(true);
						break;
					case Projection3D.ProjectionTypeEnum.Perspective:
						control.SetProjectionType(Projection3D.ProjectionTypeEnum.Orthographic);
						m_btnPerspective.Text = Resources.StrSwitchToPerspective;
						m_btnPerspective.Image = Resources._3d_isometric;
						control.ResetView(true);
						break;
				}
				UpdateWindow();
			}
		}

		/// <summary>
		/// Clears every check mark, skipping separators, and then checks the chosen item only when
		/// a control exists. With no control, the menu is left with nothing checked.
		/// </summary>
		private void Event_RenderModeChanged(object sender, EventArgs e)
		{
			ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
			if (menuItem != null)
			{
				foreach (ToolStripItem item in m_btnRenderMode.DropDownItems)
				{
					if (item is ToolStripMenuItem)
					{
						(item as ToolStripMenuItem).Checked = false;
					}
				}

				BB3DControl control = Get3DControl();
				if (control != null)
				{
					// Writes the mode from Tag into the render state before calling
					// UpdateRenderMode(true), which applies it.
					control.CommandCenter.RenderState.RenderMode = (RenderMode3D.RenderModeEnum)menuItem.Tag;
					menuItem.Checked = true;
					control.UpdateRenderMode(true);
					UpdateWindow();
				}
			}
		}

		/// <summary>
		/// Follows the same pattern as the render mode handler: clear all checks, store the Tag
		/// enum as LightingMode, check the item and call UpdateLighting. With no control, every
		/// item is left unchecked.
		/// </summary>
		private void Event_LightingChanged(object sender, EventArgs e)
		{
			ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
			if (menuItem != null)
			{
				foreach (ToolStripItem item in m_btnLighting.DropDownItems)
				{
					if (item is ToolStripMenuItem)
					{
						(item as ToolStripMenuItem).Checked = false;
					}
				}

				BB3DControl control = Get3DControl();
				if (control != null)
				{
					control.CommandCenter.RenderState.LightingMode = (Lighting3D.Lighting3DEnum)menuItem.Tag;
					menuItem.Checked = true;
					control.UpdateLighting();
					UpdateWindow();
				}
			}
		}

		/// <summary>
		/// Flips the transformer, then reads TransformerEnabled back instead of assuming the flip
		/// worked. The image shows the off icon while the transformer is on, so the icon names the
		/// action of the next click.
		/// </summary>
		private void TransformToggleClick(object sender, EventArgs e)
		{
			BB3DControl control = Get3DControl();
			if (control != null)
			{
				control.CommandCenter.EnableTransformer(!control.CommandCenter.TransformerEnabled);
				bool tv = control.CommandCenter.TransformerEnabled;
				m_btnTransform.Image = tv ? Resources._3d_transformer_off : Resources._3d_transformer_on;
				Event_SyncImages();
				control.InvalidateAll(false);
				UpdateWindow();
			}
		}

		/// <summary>
		/// Flips the cross section and reads the resulting state back to choose the texts and
		/// images. The first menu item copies the button's text but uses the opposite image. The
		/// section box item goes back to its default text and image.
		/// </summary>
		private void ToggleCrossSectionClick(Object sender, EventArgs e)
		{
			BB3DControl control = Get3DControl();
			if (control != null)
			{
				control.ToggleCrossSection(!control.CrossSectionEnabled);
				bool cv = control.CrossSectionEnabled;
				m_btnCrossSection.Text = cv ? Resources.StrHideCrossSection : Resources.StrShowCrossSection;
				m_btnCrossSection.Image = cv ? Resources._3d_cross_section_show : Resources._3d_cross_section_hide;
				m_btnCrossSection.DropDownItems[0].Text = m_btnCrossSection.Text;
				m_btnCrossSection.DropDownItems[0].Image = !cv ? Resources._3d_cross_section_show : Resources._3d_cross_section_hide;
				m_btnCrossSection.DropDownItems[1].Text = Resources.StrShowSectionBox;
				m_btnCrossSection.DropDownItems[1].Image = Resources._3d_selection_box_off;
				// Both handlers are removed before this one is added, so the main click ends up
				// with exactly one subscription. Two subscriptions of this handler would flip the
				// cross section twice per click and leave it unchanged.
				m_btnCrossSection.ButtonClick -= ToggleCrossSectionClick;
				m_btnCrossSection.ButtonClick -= ToggleSelectionBoxClick;
				m_btnCrossSection.ButtonClick += ToggleCrossSectionClick;
				Event_SyncImages();
				control.InvalidateAll(false);
				UpdateWindow();
			}
		}

		/// <summary>
		/// Calls ToggleSelectionBox with the negated CrossSectionEnabled and then reads
		/// CrossSectionEnabled as the resulting state. From that state it sets the button and the
		/// second menu item, and resets the first menu item to its defaults.
		/// </summary>
		private void ToggleSelectionBoxClick(Object sender, EventArgs e)
		{
			BB3DControl control = Get3DControl();
			if (control != null)
			{
				control.ToggleSelectionBox(!control.CrossSectionEnabled);
				bool sv = control.CrossSectionEnabled;
				m_btnCrossSection.Text = sv ? Resources.StrHideSectionBox : Resources.StrShowSectionBox;
				m_btnCrossSection.Image = sv ? Resources._3d_selection_box_off : Resources._3d_selection_box_on;
				m_btnCrossSection.DropDownItems[0].Text = Resources.StrShowCrossSection;
				m_btnCrossSection.DropDownItems[0].Image = Resources._3d_cross_section_show;
				m_btnCrossSection.DropDownItems[1].Text = m_btnCrossSection.Text;
				m_btnCrossSection.DropDownItems[1].Image = !sv ? Resources._3d_selection_box_off : Resources._3d_selection_box_on;
				// Rebinds the main click to this handler in the same way as the cross-section
				// toggle, so the last-used toggle is the one the button repeats.
				m_btnCrossSection.ButtonClick -= ToggleCrossSectionClick;
				m_btnCrossSection.ButtonClick -= ToggleSelectionBoxClick;
				m_btnCrossSection.ButtonClick += ToggleSelectionBoxClick;
				Event_SyncImages();
				control.InvalidateAll(false);
				UpdateWindow();
			}
		}

		/// <summary>
		/// Needs both a control and an annotation. If the cross section is off, it turns it on
		/// through the toolbar handler so the button and menu stay in step, and only then aligns
		/// the camera.
		/// </summary>
		private void AlignCameraWithCuttingPlane(object sender, EventArgs e)
		{
			BB3DControl control = Get3DControl();
			if (control != null && control.Annotation3D != null)
			{
				if (!control.CrossSectionEnabled)
				{
					ToggleCrossSectionClick(sender, e);
				}
				control.CommandCenter.AlignCameraWithCuttingPlane();
				control.InvalidateAll(false);
				UpdateWindow();
			}
		}

		/// <summary>
		/// Returns null when Redline.Core has no active document context. Otherwise it asks the
		/// document canvas for the control of the active 3D annotation, which may also be null, so
		/// every caller checks the result.
		/// </summary>
		private BB3DControl Get3DControl()
		{
			DocumentContext docslant = Redline.Core.ActiveDocumentContext;
			BB3DControl docctrl = null;
			if (docslant != null)
			{
				docctrl = docslant.DocumentCanvas.Get3DControl(docslant.ActiveAnnotation3D);
			}

			return docctrl;
		}
	}
}
