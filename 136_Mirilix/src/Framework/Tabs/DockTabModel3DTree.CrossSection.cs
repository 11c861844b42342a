/*
 * Drives the cross-section panel of the 3D tree tab. Change handlers read the panel's numeric and
 * list controls, push the values into the active scene's single section plane or six-plane section
 * box, then invalidate the scene and refresh the tab. The public setters write values back into
 * those controls. SetCrossSectionOffset raises the shared app flag while it writes, and
 * BeginLoad/EndLoad raise and lower the same flag, so guarded handlers skip values that arrive
 * from code rather than from the user. The file also toggles 3D toolbar and markup preferences,
 * supplies header offsets for the collapse panels, selects views in the tree and unhooks core
 * events on dispose.
 */
using Mirilix.Framework.Dock;
using Mirilix.Framework.Tabs.Model3D;
using DradeZa;
using Mirilix.Utilities.GUI.TreeListView;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Mirilix.Framework;
using Mirilix.Framework.View;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFGraphics3D.Scene;

namespace Mirilix.Framework.Tabs
{
	public partial class DockTabModel3DTree : DockTab, ICollapsePanelContainer
	{
		/// <summary>
		/// Flips the stored toolbar preference. Turning it off hides the shared hover bar when one
		/// exists. Turning it on asks the active 3D control to show its toolbar. With no active
		/// control, only the preference changes.
		/// </summary>
		private void OnShowToolbarClick(object a, EventArgs e)
		{
			if (APreferences.Keg.Annotation3DShowToolbar)
			{
				APreferences.Keg.Annotation3DShowToolbar = false;
				if (BB3DControl.BB3DHoverBar != null)
				{
					BB3DControl.BB3DHoverBar.Hide();
				}
			}
			else
			{
				APreferences.Keg.Annotation3DShowToolbar = true;
				BB3DControl bB3DControl = GetActive3DControl();
				bB3DControl?.ShowHoverToolbar();
			}
		}

		private void OnShowMarkupIndicatorsClick(object a, EventArgs e)
		{
			// The preference is flipped first so that all three refresh calls draw with the new
			// value.
			APreferences.Keg.Annotation3DShowMarkupIndicators = !APreferences.Keg.Annotation3DShowMarkupIndicators;
			RefreshViews();
			UpdateAll3D();
			Update();
		}

		private void OnAlignmentChanged(object a, EventArgs e)
		{
			// The app guard skips this while values are being loaded or written by code, so the
			// plane is not realigned twice.
			if (!app)
			{
				Scene3D scene3D = GetActiveScene3D();
				if (scene3D != null)
				{
					SectionPlane sectionPlane = scene3D.RenderState.CrossSectionManager.GetSectionPlane(aps);
					// The list's selected index is cast straight to PlaneAlignment, so the item
					// order of aqr must match the enum order. The plane is placed through the
					// center of the model's world bounding box.
					sectionPlane.SetAlignmentPlane((SectionPlane.PlaneAlignment)aqr.SelectedIndex, scene3D.PartGroup.WorldBB.Center);
					scene3D.InvalidateAll();
					Update();
				}
				Update();
			}
		}

		public void ToggleCrossSectionPanel()
		{
			Scene3D scene3D = GetActiveScene3D();
			if (scene3D != null)
			{
				SuspendLayout();
				// In plane mode aqn is shown and arb hidden, and in box mode the reverse. The
				// shown panel copies the collapsed state of the one being hidden, so switching
				// keeps the user's expanded or collapsed choice. Layout is suspended so both
				// visibility changes cause one relayout.
				bool flag = scene3D.RenderState.CrossSectionManager.CurrentType == CrossSectionManager.CrossSectionType.SectionPlane;
				if (flag)
				{
					aqn.Collapsed = arb.Collapsed;
				}
				else
				{
					arb.Collapsed = aqn.Collapsed;
				}
				aqn.Visible = flag;
				arb.Visible = !aqn.Visible;
				ResumeLayout(true);
			}
		}

		public float GetCrossSectionOffset(SectionPlane.CrossSectionValueID pID)
		{
			// Maps each value ID to its control. An ID with no case returns 0.
			return pID switch
			{
				SectionPlane.CrossSectionValueID.CrossSection => (float)aqq.Value, 
				SectionPlane.CrossSectionValueID.PositiveX => (float)arg.Value, 
				SectionPlane.CrossSectionValueID.PositiveY => (float)arf.Value, 
				SectionPlane.CrossSectionValueID.PositiveZ => (float)are.Value, 
				SectionPlane.CrossSectionValueID.NegativeX => (float)arj.Value, 
				SectionPlane.CrossSectionValueID.NegativeY => (float)ari.Value, 
				SectionPlane.CrossSectionValueID.NegativeZ => (float)arh.Value, 
				_ => 0f, 
			};
		}

		public void SetCrossSectionOffset(SectionPlane.CrossSectionValueID pID, float pPercent)
		{
			// The previous flag is saved and restored rather than cleared, so a call made inside
			// BeginLoad/EndLoad leaves the tab still in loading state afterwards.
			bool wasLoading = app;
			app = true;
			switch (pID)
			{
				case SectionPlane.CrossSectionValueID.CrossSection:
					// Only the single-plane offset is clamped, to the range -300 to 300. For
					// example, 450 becomes 300 and -500 becomes -300. Box face values are written
					// as given.
					pPercent = Math.Max(Math.Min(pPercent, 300f), -300f);
					aqq.Value = (decimal)pPercent;
					break;
				case SectionPlane.CrossSectionValueID.PositiveX:
					arg.Value = (decimal)pPercent;
					break;
				case SectionPlane.CrossSectionValueID.PositiveY:
					arf.Value = (decimal)pPercent;
					break;
				case SectionPlane.CrossSectionValueID.PositiveZ:
					are.Value = (decimal)pPercent;
					break;
				case SectionPlane.CrossSectionValueID.NegativeX:
					arj.Value = (decimal)pPercent;
					break;
				case SectionPlane.CrossSectionValueID.NegativeY:
					ari.Value = (decimal)pPercent;
					break;
				case SectionPlane.CrossSectionValueID.NegativeZ:
					arh.Value = (decimal)pPercent;
					break;
			}
			app = wasLoading;
		}

		public void SetCurrentCrossSectionIndex(int pIndex)
		{
			// This index picks the plane that every single-plane handler and the properties dialog
			// act on.
			aps = pIndex;
			Update();
		}

		/// <summary>
		/// Unlike SetCrossSectionOffset, this does not raise the app flag, so any handler on the
		/// control runs unless the caller has called BeginLoad first.
		/// </summary>
		public void SetCrossSectionTilt1(float pDegree)
		{
			aqp.Value = (decimal)pDegree;
		}

		public void SetCrossSectionTilt2(float pDegree)
		{
			aqo.Value = (decimal)pDegree;
		}

		public void BeginLoad()
		{
			app = true;
		}

		public void EndLoad()
		{
			// Clears the flag outright rather than restoring an earlier value, so nested Begin/End
			// pairs end loading at the first EndLoad.
			app = false;
		}

		private void OnOffsetChanged(object a, EventArgs e)
		{
			if (!app)
			{
				Scene3D scene3D = GetActiveScene3D();
				if (scene3D != null)
				{
					SectionPlane sectionPlane = scene3D.RenderState.CrossSectionManager.GetSectionPlane(aps);
					if (sectionPlane != null)
					{
						// The control value is a percentage that SetOffsetPercent resolves against
						// the model's world bounding box. A single plane only needs a redraw, with
						// no rebuild.
						sectionPlane.SetOffsetPercent(scene3D.PartGroup.WorldBB, (float)aqq.Value);
						scene3D.InvalidateAll();
						Update();
					}
				}
			}
		}

		private void OnTilt1Changed(object a, EventArgs e)
		{
			if (!app)
			{
				Scene3D scene3D = GetActiveScene3D();
				if (scene3D != null)
				{
					SectionPlane sectionPlane = scene3D.RenderState.CrossSectionManager.GetSectionPlane(aps);
					// Both tilts reset the plane and then move the on-screen transformer,
					// so the handle follows the tilted plane.
					sectionPlane.SetTilt1((float)aqp.Value);
					scene3D.CommandCenter.UpdateCSTransformerPosition(sectionPlane);
					scene3D.InvalidateAll();
					Update();
				}
			}
		}

		private void OnTilt2Changed(object a, EventArgs e)
		{
			if (!app)
			{
				Scene3D scene3D = GetActiveScene3D();
				if (scene3D != null)
				{
					SectionPlane sectionPlane = scene3D.RenderState.CrossSectionManager.GetSectionPlane(aps);
					sectionPlane.SetTilt2((float)aqo.Value);
					scene3D.CommandCenter.UpdateCSTransformerPosition(sectionPlane);
					scene3D.InvalidateAll();
					Update();
				}
			}
		}

		/// <summary>
		/// Each box face handler moves one of the six section box planes by its control's
		/// percentage and moves the on-screen transformer to that plane. It then rebuilds the
		/// cross-section with the current renderer before redrawing. The six handlers differ only
		/// in which plane and which control they pair.
		/// </summary>
		private void OnBoxPZChanged(object a, EventArgs e)
		{
			if (!app)
			{
				Scene3D scene3D = GetActiveScene3D();
				if (scene3D != null)
				{
					SectionPlane sectionPlane = scene3D.RenderState.CrossSectionManager.SectionBox.CrossSectionPZ;
					sectionPlane.SetOffsetPercent(scene3D.PartGroup.WorldBB, (float)are.Value);
					scene3D.CommandCenter.UpdateCSTransformerPosition(sectionPlane);
					// The rebuild is what makes a moved box face change the cut geometry.
					// Invalidating alone would redraw the old section.
					scene3D.RenderState.CrossSectionManager.Rebuild(scene3D.RenderState.CurrentRenderer, scene3D.PartGroup, false);
					scene3D.InvalidateAll();
					Update();
				}
			}
		}

		private void OnBoxPYChanged(object a, EventArgs e)
		{
			if (!app)
			{
				Scene3D scene3D = GetActiveScene3D();
				if (scene3D != null)
				{
					SectionPlane sectionPlane = scene3D.RenderState.CrossSectionManager.SectionBox.CrossSectionPY;
					sectionPlane.SetOffsetPercent(scene3D.PartGroup.WorldBB, (float)arf.Value);
					scene3D.CommandCenter.UpdateCSTransformerPosition(sectionPlane);
					scene3D.RenderState.CrossSectionManager.Rebuild(scene3D.RenderState.CurrentRenderer, scene3D.PartGroup, false);
					scene3D.InvalidateAll();
					Update();
				}
			}
		}

		private void OnBoxPXChanged(object a, EventArgs e)
		{
			if (!app)
			{
				Scene3D scene3D = GetActiveScene3D();
				if (scene3D != null)
				{
					SectionPlane sectionPlane = scene3D.RenderState.CrossSectionManager.SectionBox.CrossSectionPX;
					sectionPlane.SetOffsetPercent(scene3D.PartGroup.WorldBB, (float)arg.Value);
					scene3D.CommandCenter.UpdateCSTransformerPosition(sectionPlane);
					scene3D.RenderState.CrossSectionManager.Rebuild(scene3D.RenderState.CurrentRenderer, scene3D.PartGroup, false);
					scene3D.InvalidateAll();
					Update();
				}
			}
		}

		private void OnBoxNZChanged(object a, EventArgs e)
		{
			if (!app)
			{
				Scene3D scene3D = GetActiveScene3D();
				if (scene3D != null)
				{
					SectionPlane sectionPlane = scene3D.RenderState.CrossSectionManager.SectionBox.CrossSectionNZ;
					sectionPlane.SetOffsetPercent(scene3D.PartGroup.WorldBB, (float)arh.Value);
					scene3D.CommandCenter.UpdateCSTransformerPosition(sectionPlane);
					scene3D.RenderState.CrossSectionManager.Rebuild(scene3D.RenderState.CurrentRenderer, scene3D.PartGroup, false);
					scene3D.InvalidateAll();
					Update();
				}
			}
		}

		private void OnBoxNYChanged(object a, EventArgs e)
		{
			if (!app)
			{
				Scene3D scene3D = GetActiveScene3D();
				if (scene3D != null)
				{
					SectionPlane sectionPlane = scene3D.RenderState.CrossSectionManager.SectionBox.CrossSectionNY;
					sectionPlane.SetOffsetPercent(scene3D.PartGroup.WorldBB, (float)ari.Value);
					scene3D.CommandCenter.UpdateCSTransformerPosition(sectionPlane);
					scene3D.RenderState.CrossSectionManager.Rebuild(scene3D.RenderState.CurrentRenderer, scene3D.PartGroup, false);
					scene3D.InvalidateAll();
					Update();
				}
			}
		}

		private void OnBoxNXChanged(object a, EventArgs e)
		{
			if (!app)
			{
				Scene3D scene3D = GetActiveScene3D();
				if (scene3D != null)
				{
					SectionPlane sectionPlane = scene3D.RenderState.CrossSectionManager.SectionBox.CrossSectionNX;
					sectionPlane.SetOffsetPercent(scene3D.PartGroup.WorldBB, (float)arj.Value);
					scene3D.CommandCenter.UpdateCSTransformerPosition(sectionPlane);
					scene3D.RenderState.CrossSectionManager.Rebuild(scene3D.RenderState.CurrentRenderer, scene3D.PartGroup, false);
					scene3D.InvalidateAll();
					Update();
				}
			}
		}

		private void OnPropertiesClick(object a, EventArgs e)
		{
			if (app)
			{
				return;
			}
			Scene3D scene3D = GetActiveScene3D();
			if (scene3D != null)
			{
				DialogCrossSectionProperties dialogCrossSectionProperties = new DialogCrossSectionProperties();
				// The capacity of six covers the most the box path can add. In plane mode the
				// dialog edits only the current plane, and in box mode it edits every plane in the
				// manager's list.
				List<SectionPlane> list = new List<SectionPlane>(6);
				if (scene3D.RenderState.CrossSectionManager.CurrentType == CrossSectionManager.CrossSectionType.SectionPlane)
				{
					list.Add(scene3D.RenderState.CrossSectionManager.GetSectionPlane(aps));
				}
				else
				{
					list.AddRange(scene3D.RenderState.CrossSectionManager.SectionPlaneList);
				}
				dialogCrossSectionProperties.Init(scene3D, list);
				dialogCrossSectionProperties.ShowDialog(Redline.Core.ParentWindow);
				// ShowDialog does not dispose a form when it closes, so the dialog is disposed
				// here once it returns. The scene is then redrawn to show any edited properties.
				dialogCrossSectionProperties.Dispose();
				scene3D.InvalidateAll();
				Update();
			}
		}

		/// <summary>
		/// These members belong to ICollapsePanelContainer: backgrounds are drawn only in headers,
		/// and panels start at the top with no offset.
		/// </summary>
		public bool BackgroundInHeadersOnly => true;

		public int TopOffset => 0;

		/// <summary>
		/// Panel aqm is offset by the height of aqd, and aqb by the height of aql. Any other panel
		/// gets 0.
		/// </summary>
		public int GetHeaderOffset(CollapsePanel pCollapsePanel)
		{
			if (pCollapsePanel == aqm)
			{
				return aqd.Height;
			}
			if (pCollapsePanel == aqb)
			{
				return aql.Height;
			}
			return 0;
		}

		internal void ShowTabExpanded()
		{
			ShowTab();
			// Expands aqm after the tab is shown, so the tab appears with that panel open.
			aqm.Collapsed = false;
		}

		private void OnResetBoxClick(object a, EventArgs e)
		{
			if (app)
			{
				return;
			}
			Scene3D scene3D = GetActiveScene3D();
			if (scene3D != null)
			{
				SectionBox sectionBox = scene3D.RenderState.CrossSectionManager.SectionBox;
				if (sectionBox != null)
				{
					// The box offsets are reset against the world bounding box first. Each default
					// is then routed through the core's value-set call, one call per face for all
					// six faces.
					sectionBox.ResetOffsets(scene3D.PartGroup.WorldBB);
					Redline.Core.DoCrossSectionValueSet(SectionPlane.CrossSectionValueID.PositiveX, (float)sectionBox.OffsetPXDefault);
					Redline.Core.DoCrossSectionValueSet(SectionPlane.CrossSectionValueID.PositiveY, (float)sectionBox.OffsetPYDefault);
					Redline.Core.DoCrossSectionValueSet(SectionPlane.CrossSectionValueID.PositiveZ, (float)sectionBox.OffsetPZDefault);
					Redline.Core.DoCrossSectionValueSet(SectionPlane.CrossSectionValueID.NegativeX, (float)sectionBox.OffsetNXDefault);
					Redline.Core.DoCrossSectionValueSet(SectionPlane.CrossSectionValueID.NegativeY, (float)sectionBox.OffsetNYDefault);
					Redline.Core.DoCrossSectionValueSet(SectionPlane.CrossSectionValueID.NegativeZ, (float)sectionBox.OffsetNZDefault);
					scene3D.InvalidateAll();
					Update();
				}
			}
		}

		private void OnAlignmentClick(object a, EventArgs e)
		{
			if (!app)
			{
				// A click reuses the alignment-change logic, so choosing the already selected
				// alignment still reapplies it.
				OnAlignmentChanged(a, e);
			}
		}

		internal void SelectView(View3D a)
		{
			// Nodes are matched by reference on their View3D tag. The first match is selected. If
			// none matches, the selection stays as it was.
			foreach (TLNode node in aqc.Nodes)
			{
				if (node.Tag as View3D == a)
				{
					aqc.SelectedNode = node;
					break;
				}
			}
		}

		private void ᐁ(DradeZa.Annotations.Annotation3D a, DradeZa.PDFGraphics3D.Rendering.A3DRenderer r)
		{
			// Adapts the model-loaded event, which also passes a renderer, to the single-argument
			// overload. The renderer is ignored.
			ᐁ(a);
		}

		protected override void Dispose(bool disposing)
		{
			// The core outlives the tab, so its events are unhooked here; otherwise they keep the
			// disposed tab alive and still rebuild its trees.
			if (Redline.Core != null)
			{
				Redline.Core.OnColorUpdate -= new DradeZa.Handler(ᐆ);
				Redline.Core.OnAnnotation3DSwitch -= new DradeZa.Handler(ᐅ);
				Redline.Core.OnAnnotation3DUpdateCrossSectionValues -= new HandlerCSIDfloat(Documents_OnAnnotation3DUpdateCrossSectionValues);
				Redline.Core.OnDocumentContextSwitch -= new HandlerDocumentContext(ᐁ);
				Redline.Core.Documents.OnDocRebuild -= new HandlerDocument(ᐁ);
				Redline.Core.Documents.OnAnnotation3DModelLoaded -= new HandlerAnnotation3DRenderer(ᐁ);
				Redline.Core.Documents.OnAnnotation3DAddView -= new HandlerAnnotation3DView3D(ᐁ);
				Redline.Core.Documents.OnAnnotation3DUpdateView -= new HandlerAnnotation3DBool(ᐁ);
				Redline.Core.Documents.OnAnnotation3DMarkupChanged -= new HandlerAnnotation3DAnnotation(ᐁ);
				Redline.Core.BatchAnnotationManager.OnEndBatch -= new Mirilix.Framework.Support.Annotations.BatchAnnotationManager.AnnotationListHandler(ᐁ);
				Redline.Core.Documents.OnAnnotationAdd -= new HandlerAnnotation(ᐁ);
				Redline.Core.Documents.OnAnnotationDelete -= new HandlerAnnotation(ᐂ);
			}
			// Event unhooking above runs on both dispose paths, but aqa is disposed only when
			// called with disposing set to true.
			if (disposing && aqa != null)
			{
				aqa.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
