/*
 * Links the tab's cross-section widgets to the section planes of the BB3DControl returned by
 * getSelectedControl, and also switches two annotation preferences. Each change handler reads a
 * value from a widget, finds a SectionPlane through the control's CrossSectionManager, applies the
 * value, repaints with InvalidateAll(false) and refreshes the panel through
 * updateCrossSectionPanel. The plane is either the one at index aib or one of the six planes of
 * the SectionBox. All handlers share the ahy flag: while it is true they return at once, so values
 * written from code, between BeginLoad and EndLoad or inside SetCrossSectionOffset, are not sent
 * back to the planes. The partial class also supplies header offsets for ICollapsePanelContainer
 * and disposes aij.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Mirilix.Framework.Dock;
using Mirilix.Framework.Tabs.Model3D;
using Mirilix.Framework.View;
using Mirilix.Framework.View.BB3D;
using DradeZa.PDFGraphics3D;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Utilities.GUI.Support.ColorUtil;
using CrossSectionManager = Mirilix.Framework.View.BB3D.CrossSectionManager;
using CrossSection = Mirilix.Framework.View.BB3D.SectionPlane.PlaneAlignment;

namespace Mirilix.Framework.Tabs
{
    public partial class DockTabModel3DTree : DockTab, ICollapsePanelContainer
    {
        #region Hover Bar

        private void OnToggleHoverToolbar(object a, EventArgs b)
        {
            // The preference is flipped in both branches. Turning it off hides the hover bar
            // reached through the BB3DControl type, if one exists. Turning it on shows the toolbar
            // only on the selected control, so with nothing selected the flag is set but nothing
            // appears.
            if (DradeZa.PreferenceKeg.Annotation3DShowToolbar)
            {
                DradeZa.PreferenceKeg.Annotation3DShowToolbar = false;
                if (BB3DControl.BB3DHoverBar != null)
                    BB3DControl.BB3DHoverBar.Hide();
            }
            else
            {
                DradeZa.PreferenceKeg.Annotation3DShowToolbar = true;
                BB3DControl control = getSelectedControl();
                if (control != null)
                    control.ShowHoverToolbar();
            }
        }


        #endregion

        #region Annotation Handles
        private void OnToggleMarkupIndicators(object a, EventArgs b)
        {
            // The preference is flipped before the three refresh calls so that each of them reads
            // the new value.
            DradeZa.PreferenceKeg.Annotation3DShowMarkupIndicators = !DradeZa.PreferenceKeg.Annotation3DShowMarkupIndicators; ;
            updateAnnotationHandles();
            updateToolStripStates();
            updateCrossSectionPanel();
        }
        #endregion Annotation Handles

        #region Curr Cross Section
        private void OnCrossSectionAlignmentChanged(object a, EventArgs b)
        {
            // User changed the combo box selection to switch between three 
            // cross sections via three different normal vectors.
            if (ahy)
                return;

            // The combo box index is cast straight to the alignment enum, so the order of the
            // combo items must match the order of the enum values.
            BB3DControl control = getSelectedControl();
            if (control != null)
            {
                SectionPlane plane = control.CommandCenter.RenderState.CrossSectionManager.GetSectionPlane(aib);
                plane.SetAlignment(control.CommandCenter.PartGroup, (CrossSection)aja.SelectedIndex);
                control.InvalidateAll(false);
                updateCrossSectionPanel();
            }
            updateCrossSectionPanel();
        }

        /// <summary>
        /// Toggles the between showing the set of cross sections (in or out of the cube),
        /// and the section plane/deprecated cross section
        /// </summary>
        public void ToggleCrossSectionPanel()
        {
            BB3DControl control = getSelectedControl();
            if (control != null)
            {
                // Layout is suspended so that the collapse and visibility changes cause one layout
                // pass in ResumeLayout(true).
                this.SuspendLayout();
                bool visible = (control.CommandCenter.RenderState.CrossSectionManager.CurrentType == CrossSectionManager.CrossSectionType.SectionPlane);
                // The panel about to be shown copies the Collapsed state of the panel about to be
                // hidden. For example, if ajk was collapsed and the mode becomes SectionPlane, aiw
                // also shows collapsed.
                if (visible)
                    aiw.Collapsed = ajk.Collapsed;
                else
                    ajk.Collapsed = aiw.Collapsed;

                // Exactly one of aiw and ajk is visible: aiw in SectionPlane mode, ajk in any
                // other mode.
                aiw.Visible = visible;
                ajk.Visible = !aiw.Visible;
                this.ResumeLayout(true);
            }
        }


        /// <summary>
        /// Retrieves the cross section offset value from its specific control
        /// </summary>
        /// <param name="pID"></param>
        /// <returns>Returns offset in local space coordinates</returns>
        public float GetCrossSectionOffset(SectionPlane.CrossSectionValueID pID)
        {
            // Each value ID maps to one widget, and its decimal Value is narrowed to float.
            switch (pID)
            {
                case SectionPlane.CrossSectionValueID.CrossSection:
                    return (float)aiz.Value;
                case SectionPlane.CrossSectionValueID.PositiveX:
                    return (float)ajo.Value;
                case SectionPlane.CrossSectionValueID.PositiveY:
                    return (float)ajn.Value;
                case SectionPlane.CrossSectionValueID.PositiveZ:
                    return (float)ajm.Value;
                case SectionPlane.CrossSectionValueID.NegativeX:
                    return (float)ajr.Value;
                case SectionPlane.CrossSectionValueID.NegativeY:
                    return (float)ajq.Value;
                case SectionPlane.CrossSectionValueID.NegativeZ:
                    return (float)ajp.Value;
                default:
                    // An unknown ID gives 0f, which cannot be told apart from a real zero offset.
                    return 0f;
            }
        }

        /// <summary>
        /// Sets the cross section offset value to the correct control
        /// </summary>
        /// <param name="pID"></param>
        /// <param name="pPercent">Value in local coordinates, max of 300</param>
        public void SetCrossSectionOffset(SectionPlane.CrossSectionValueID pID, float pPercent)
        {
            // The earlier value of ahy is saved and restored rather than cleared, so a call made
            // between BeginLoad and EndLoad leaves suppression on. Handlers raised by the
            // assignments below return early.
            var oldVal = ahy;
            ahy = true; // prevent updates
            switch (pID)
            {
                case SectionPlane.CrossSectionValueID.CrossSection:
                    // Only the single cross-section value is clamped to [-300, 300]. For example,
                    // 450 gives Min(450, 300) = 300 and then Max(300, -300) = 300, while -500
                    // becomes -300. The six box values are passed through unclamped.
                    pPercent = Math.Max(Math.Min(pPercent, 300f), -300f);
                    // The float-to-decimal cast throws OverflowException for NaN, infinity or
                    // values outside the decimal range.
                    aiz.Value = (decimal)pPercent;
                    break;
                case SectionPlane.CrossSectionValueID.PositiveX:
                    ajo.Value = (decimal)pPercent;
                    break;
                case SectionPlane.CrossSectionValueID.PositiveY:
                    ajn.Value = (decimal)pPercent;
                    break;
                case SectionPlane.CrossSectionValueID.PositiveZ:
                    ajm.Value = (decimal)pPercent;
                    break;
                case SectionPlane.CrossSectionValueID.NegativeX:
                    ajr.Value = (decimal)pPercent;
                    break;
                case SectionPlane.CrossSectionValueID.NegativeY:
                    ajq.Value = (decimal)pPercent;
                    break;
                case SectionPlane.CrossSectionValueID.NegativeZ:
                    ajp.Value = (decimal)pPercent;
                    break;
            }
            ahy = oldVal;
        }

        public void SetCurrentCrossSectionIndex(int pIndex)
        {
            // aib is the plane index that the alignment, offset, tilt and properties handlers pass
            // to GetSectionPlane, so it must be set before those handlers run.
            aib = pIndex;
            updateCrossSectionPanel();
        }

        public void SetCrossSectionTilt1(float pDegree)
        {
            // Unlike SetCrossSectionOffset, this does not set ahy, so a change handler on aiy is
            // not suppressed unless BeginLoad is in effect.
            aiy.Value = (decimal)pDegree;
        }

        public void SetCrossSectionTilt2(float pDegree)
        {
            // As with the first tilt, ahy is left unchanged here.
            aix.Value = (decimal)pDegree;
        }

        #endregion Curr Cross Section

        #region BeginLoad / End Load
        public void BeginLoad()
        {
            // BeginLoad and EndLoad set ahy without counting calls, so an inner EndLoad also ends
            // suppression for any outer BeginLoad.
            ahy = true;
        }

        public void EndLoad()
        {
            ahy = false;
        }
        #endregion

        #region Cross Section
        private void OnCrossSectionOffsetChanged(object a, EventArgs b)
        {
            // User changed the cross section offset.
            if (ahy)
                return;

            BB3DControl control = getSelectedControl();
            if (control != null)
            {
                // A null plane is skipped here, so an out-of-range aib does nothing beyond the
                // lookup.
                SectionPlane plane = control.CommandCenter.RenderState.CrossSectionManager.GetSectionPlane(aib);
                if (plane != null)
                {
                    // The offset is applied to the control's associated part groups, while the
                    // alignment handler passes only CommandCenter.PartGroup.
                    plane.SetOffset(control.GetAssociatedPartGroups(), (float)aiz.Value);
                    control.InvalidateAll(false);
                    updateCrossSectionPanel();
                }
            }
        }

        private void OnCrossSectionTiltChanged(object a, EventArgs b)
        {
            // User changed the cross section tilt.
            if (ahy)
                return;

            BB3DControl control = getSelectedControl();
            if (control != null)
            {
                SectionPlane plane = control.CommandCenter.RenderState.CrossSectionManager.GetSectionPlane(aib);
                // The first tilt is applied without a separate UpdatePlane call, unlike the second
                // tilt below.
                plane.SetTilt(control.GetAssociatedPartGroups(), (float)aiy.Value, true);
                control.InvalidateAll(false);
                updateCrossSectionPanel();
            }
        }

        private void OnCrossSectionTilt2Changed(object a, EventArgs b)
        {
            // User changed the cross section second tilt.
            if (ahy)
                return;

            BB3DControl control = getSelectedControl();
            if (control != null)
            {
                SectionPlane plane = control.CommandCenter.RenderState.CrossSectionManager.GetSectionPlane(aib);
                plane.SetTilt2(control.GetAssociatedPartGroups(), (float)aix.Value, true);
                // After SetTilt2, UpdatePlane is called before the repaint.
                plane.UpdatePlane();
                control.InvalidateAll(false);
                updateCrossSectionPanel();
            }
        }
        #endregion Cross Section

        #region Parallel Planes

        /// <summary>
        /// The six handlers below share one pattern: pick a fixed SectionBox plane, apply the
        /// matching widget's offset, call UpdatePlane, rebuild the cross-section manager, repaint
        /// and refresh the panel.
        /// </summary>
        private void OnPositiveZOffsetChanged(object a, EventArgs b)
        {
            // It's in the plus z direction
            if (ahy)
                return;

            BB3DControl control = getSelectedControl();
            if(control != null)
            {
                SectionPlane plane = control.CommandCenter.RenderState.CrossSectionManager.SectionBox.CrossSectionPZ;
                plane.SetOffset(control.GetAssociatedPartGroups(), (float)ajm.Value);
                plane.UpdatePlane();
                // The three positive-axis handlers rebuild the manager reached through
                // control.Annotation3D.CommandCenter. The negative-axis handlers rebuild
                // control.CommandCenter's own manager.
                control.Annotation3D.CommandCenter.RenderState.CrossSectionManager.Rebuild(control.CommandCenter.RenderState.RenderContext, control.CommandCenter.PartGroup, false);
                control.InvalidateAll(false);
                updateCrossSectionPanel();
            }
        }

        private void OnPositiveYOffsetChanged(object a, EventArgs b)
        {
            // It's in the plus y direction
            if (ahy)
                return;

            BB3DControl control = getSelectedControl();
            if (control != null)
            {
                SectionPlane plane = control.CommandCenter.RenderState.CrossSectionManager.SectionBox.CrossSectionPY;
                plane.SetOffset(control.GetAssociatedPartGroups(), (float)ajn.Value);
                plane.UpdatePlane();
                control.Annotation3D.CommandCenter.RenderState.CrossSectionManager.Rebuild(control.CommandCenter.RenderState.RenderContext, control.CommandCenter.PartGroup, false);
                control.InvalidateAll(false);
                updateCrossSectionPanel();
            }
        }

        private void OnPositiveXOffsetChanged(object a, EventArgs b)
        {
            if (ahy)
                return;

            BB3DControl control = getSelectedControl();
            if (control != null)
            {
                SectionPlane plane = control.CommandCenter.RenderState.CrossSectionManager.SectionBox.CrossSectionPX;
                plane.SetOffset(control.GetAssociatedPartGroups(), (float)ajo.Value);
                plane.UpdatePlane();
                control.Annotation3D.CommandCenter.RenderState.CrossSectionManager.Rebuild(control.CommandCenter.RenderState.RenderContext, control.CommandCenter.PartGroup, false);
                control.InvalidateAll(false);
                updateCrossSectionPanel();
            }
        }

        private void OnNegativeZOffsetChanged(object a, EventArgs b)
        {
            // It's in the minus z direction
            if (ahy)
                return;

            BB3DControl control = getSelectedControl();
            if (control != null)
            {
                SectionPlane plane = control.CommandCenter.RenderState.CrossSectionManager.SectionBox.CrossSectionNZ;
                plane.SetOffset(control.GetAssociatedPartGroups(), (float)ajp.Value);
                plane.UpdatePlane();
                // Here the rebuild goes through control.CommandCenter directly, using the same
                // render context and part group arguments as the positive-axis handlers.
                control.CommandCenter.RenderState.CrossSectionManager.Rebuild(control.CommandCenter.RenderState.RenderContext, control.CommandCenter.PartGroup, false);
                control.InvalidateAll(false);
                updateCrossSectionPanel();
            }
        }

        private void OnNegativeYOffsetChanged(object a, EventArgs b)
        {
            // It's in the minus y direction
            if (ahy)
                return;

            BB3DControl control = getSelectedControl();
            if (control != null)
            {
                SectionPlane plane = control.CommandCenter.RenderState.CrossSectionManager.SectionBox.CrossSectionNY;
                plane.SetOffset(control.GetAssociatedPartGroups(), (float)ajq.Value);
                plane.UpdatePlane();
                control.CommandCenter.RenderState.CrossSectionManager.Rebuild(control.CommandCenter.RenderState.RenderContext, control.CommandCenter.PartGroup, false);
                control.InvalidateAll(false);
                updateCrossSectionPanel();
            }
        }

        private void OnNegativeXOffsetChanged(object a, EventArgs b)
        {
            if (ahy)
                return;

            BB3DControl control = getSelectedControl();
            if (control != null)
            {
                SectionPlane plane = control.CommandCenter.RenderState.CrossSectionManager.SectionBox.CrossSectionNX;
                plane.SetOffset(control.GetAssociatedPartGroups(), (float)ajr.Value);
                plane.UpdatePlane();
                control.CommandCenter.RenderState.CrossSectionManager.Rebuild(control.CommandCenter.RenderState.RenderContext, control.CommandCenter.PartGroup, false);
                control.InvalidateAll(false);
                updateCrossSectionPanel();
            }
        }

        private void OnCrossSectionProperties(object a, EventArgs b)
        {
            if (ahy)
                return;

            BB3DControl control = getSelectedControl();
            if (control != null)
            {
                DialogCrossSectionProperties dlg = new DialogCrossSectionProperties();
                // In SectionPlane mode the dialog receives only the plane at aib. In any other
                // mode it receives every plane in SectionPlaneList. The capacity of 6 matches the
                // six box planes handled above.
                List<SectionPlane> planes = new List<SectionPlane>(6);
                if (control.CommandCenter.RenderState.CrossSectionManager.CurrentType == CrossSectionManager.CrossSectionType.SectionPlane)
                    planes.Add(control.CommandCenter.RenderState.CrossSectionManager.GetSectionPlane(aib));
                else
                    planes.AddRange(control.CommandCenter.RenderState.CrossSectionManager.SectionPlaneList);
                dlg.Init(control, planes);
                // ShowDialog blocks until the dialog closes. A form shown this way is not disposed
                // on close, which is why Dispose follows.
                dlg.ShowDialog(Redline.Core.ParentControl);
                dlg.Dispose();
                // The view and panel are refreshed after the dialog closes so that they reflect
                // whatever the dialog changed on the planes.
                control.InvalidateAll(false);
                updateCrossSectionPanel();
            }
        }
        #endregion Parallel Planes


        #region ICollapsePanelContainer
        /// <summary>
        /// Both properties return constants, so backgrounds are drawn only in headers and there is
        /// no top offset.
        /// </summary>
        public bool BackgroundInHeadersOnly { get { return true; } }

        public int TopOffset { get { return 0; } }
        public int GetHeaderOffset(CollapsePanel pCollapsePanel)
        {
            // Each of the two known panels gets the height of its paired control as header offset.
            // Any other panel gets 0.
            if (pCollapsePanel == aiv)
                return aim.Height;
            else if (pCollapsePanel == aik)
                return aiu.Height;
            return 0;
        }

        #endregion ICollapsePanelContainer

        internal void ShowAndExpand()
        {
            // Show the tab and expand its panel.
            this.ShowTab();
            // The tab is shown first and then aiv is expanded.
            aiv.Collapsed = false;
        }

        private void OnSectionBoxCenterChanged(object a, EventArgs b)
        {
            // User changed the section box center offset.
            if (ahy)
                return;

            BB3DControl control = getSelectedControl();
            if (control != null)
            {
                SectionBox sbox = control.CommandCenter.RenderState.CrossSectionManager.SectionBox;
                if (sbox != null)
                {
                    // Recenter uses CommandCenter.PartGroup and takes no widget value. The
                    // SectionBox is null-checked before use.
                    sbox.Recenter(control.CommandCenter.PartGroup);
                    control.InvalidateAll(false);
                    updateCrossSectionPanel();
                }
            }
        }

        private void OnSectionBoxSizeChanged(object a, EventArgs b)
        { 
            // User changed the section box offset size.  
            if (ahy)
                return;
            // Resizing reuses the alignment handler, which reapplies the current combo alignment
            // to the plane at aib. The ahy check above repeats the check inside that handler.
            OnCrossSectionAlignmentChanged(a, b); 
        }

        // This will try to select the given view3D in the 3D model tree.
        internal void SelectView(View3D pView)
        {
            // walk the tree loking for the 3D model.
            foreach (TLNode node in ail.Nodes)
            {
                // Only the top-level nodes of ail are searched, and the first match wins. A Tag
                // that is not a View3D becomes null, so a null pView selects the first such node.
                // If nothing matches, the selection is left unchanged.
                if (node.Tag as View3D == pView)
                {
                    ail.SelectedNode = node;
                    break;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // aij is disposed only on an explicit dispose and not from a finalizer, and
            // base.Dispose always runs afterwards.
            if (disposing && (aij != null))
            {
                aij.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
