/*
 * Keeps a 3D dock tab's view list, toolbar menus and cross-section panels in step with the active
 * document's 3D scene, and handles the buttons that add, edit, delete, step through and set
 * default views and that show or hide parts. Update moves itself onto the UI thread, raises the
 * app flag for its whole run, matches the aqc selection to the scene's current view, and then sets
 * every control's state from the scene. Its finally block lowers the flag and usually calls
 * ClearTimers. Each editing handler reads the active document context, checks the CanEdit security
 * flag, and wraps its change in TransactionStart and TransactionEnd, calling TransactionCancel
 * when an exception is reported. After a change the handlers call RebuildViews and RefreshViews so
 * the list and hover bar show the result; the part functions recursively set check marks and
 * repaint through UpdateAll3D, which honours the same app flag.
 */
#define TRACE
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
 
using ML = Mirilix.Core.Graphics.BBMath;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Util;
using Mirilix.Utilities;
using SR = Mirilix.Properties.Resources;
using DW = System.Drawing.Drawing2D;
using Mirilix.Windows;
using Mirilix.Framework.Dock;
using Mirilix.Framework.View;
using DradeZa.Security;
using Mirilix.Framework.Tabs.Model3D;
using DradeZa.PDFGraphics;
using DradeZa.Fonts;
using DradeZa.Actions;
using DradeZa.JavaScript;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFGraphics3D.Scene;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities.GUI.TreeListView;
using System.CodeDom.Compiler;
using Mirilix.Properties;
using DradeZa.PDFGraphics3D.Animation;
using Mirilix.Framework.Dialogs;
using System.Collections.Concurrent;
using Mirilix.Core.Graphics;
using System.Linq;
using Mirilix.Windows.PDF.PDFGraphicsWin.GDI;

namespace Mirilix.Framework.Tabs
{
    public partial class DockTabModel3DTree : DockTab, ICollapsePanelContainer
    {
        /// <summary>
        /// Brings the tab into line with the active 3D scene and can be called from any thread. Off
        /// the UI thread it calls Invoke, which waits for the UI-thread run to finish, and then
        /// returns so the body runs only once, on the UI thread.
        /// </summary>
        internal void Update() 
        {
            if (this.InvokeRequired) 
            {
                this.Invoke(new DradeZa.Handler(Update));
                return;
            }

            // Decides whether ClearTimers runs in the finally block. It turns false only in the
            // single case further down where the user's earlier selection is kept while apw is
            // enabled.
            bool bClear = true;

            try
            {
                //Prevent reentry
                app = true;

                // With no active document context, oAnnot3D stays null, so every control below
                // ends up disabled or reset.
                DocumentContext oDocCx = (DocumentContext)Redline.Core.ActiveDocumentContext;

                Scene3D oScene3D = null;
                Annotation3D oAnnot3D = null;

                if (oDocCx != null)
                {
                    // When more than one node is selected in TLViewManageViews, the aqc selection
                    // is left untouched so the multi-selection survives.
                    bool bMulti = TLViewManageViews.SelectedNodes.Count > 1;
                    TLNode oLastSelNode = aqc.SelectedNode;

                    if (!bMulti)
                    {
                        // The selection is cleared first, so if no node matches the current view
                        // below, no view stays selected.
                        aqc.SelectedNode = null;
                    }

                    if (oDocCx.ActiveScene3D != null)
                    {
                        oScene3D = oDocCx.ActiveScene3D;
                        oAnnot3D = oScene3D.Annotation3D;
                    }

                    // apd holds a hash code that is compared with the annotation's. With no
                    // annotation it is reset to -1; on a match only the selection is reconciled,
                    // and otherwise RefreshViews runs instead.
                    if (oAnnot3D == null)
                    {
                        apd = -1;
                    }
                    else
                    if (oAnnot3D.GetHashCode() == apd)
                    {
                        if (!bMulti && aqc.Nodes.Count > 0)
                        {
                            // The current view is identified by InternalName, falling back to
                            // ExternalName when that is empty. The name stays null when the scene
                            // has no current view.
                            string sCurrViewName = null;

                            if (oScene3D.RenderState.CurrentView != null)
                            {
                                sCurrViewName = oScene3D.RenderState.CurrentView.InternalName;

                                if (string.IsNullOrEmpty(sCurrViewName))
                                {
                                    sCurrViewName = oScene3D.RenderState.CurrentView.ExternalName;
                                }
                            }

                            // Each node's Tag is expected to be a View3D. Every node whose
                            // CheckName accepts the name is handled, so when several match, the
                            // last one decides the selection.
                            foreach (TLNode oNewSelNode in aqc.Nodes)
                            {
                                if ((oNewSelNode.Tag as View3D).CheckName(sCurrViewName))
                                {
                                    // The matching node is selected and scrolled into view only
                                    // when it was already selected or nothing was. Otherwise the
                                    // earlier selection is restored, so a user's pick is not
                                    // replaced by the scene's current view.
                                    if (oNewSelNode == oLastSelNode || oLastSelNode == null)
                                    {
                                        aqc.SelectedNode = oNewSelNode;
                                        aqc.ForceNodeVisible(oNewSelNode, false);
                                    }
                                    else
                                    {
                                        aqc.SelectedNode = oLastSelNode;

                                        // the animation will cause 2 delayed events, 1 for setting bClear to false and 1 for clearing
                                        if (apw.Enabled)
                                        {
                                            bClear = false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        RefreshViews();
                    }
                }

                // Editing is allowed only when an annotation exists and its document's security
                // flags permit editing. With no annotation this is false.
                bool bCanEdit = oAnnot3D != null && oAnnot3D.Document.DocSecurityFlags.CanEdit;

                {
                    // The step buttons follow the same bounds as OnButtonNextClick and
                    // OnButtonPreviousClick. With 3 nodes and ChildIndex 2 selected, aqh is
                    // disabled because 2 < 2 fails, and aqg is enabled because 2 > 0. At
                    // ChildIndex 0 it is the other way round.
                    TLNode oNewSelNode = aqc.SelectedNode;

                    aqe.Enabled = bCanEdit;
                    aqi.Enabled = oAnnot3D != null;
                    aqj.Enabled = oNewSelNode != null && bCanEdit;
                    aqh.Enabled = oNewSelNode != null && oNewSelNode.ChildIndex < aqc.Nodes.Count - 1;
                    aqg.Enabled = oNewSelNode != null && oNewSelNode.ChildIndex > 0;
                    aqf.Enabled = oNewSelNode != null && bCanEdit;
                    // The tree and toolbar items below depend only on an annotation being present,
                    // not on edit rights.
                    aqc.Enabled = oAnnot3D != null;

                    apf.Enabled = oAnnot3D != null;
                    apg.Enabled = oAnnot3D != null;
                    aph.Enabled = oAnnot3D != null;

                    api.Enabled = oAnnot3D != null;
                    apj.Enabled = oAnnot3D != null;
                    ape.Enabled = oAnnot3D != null;
                    apl.Enabled = oAnnot3D != null;
                    apm.Enabled = oAnnot3D != null;

                    // The box and the plane at index aps are read only when there is a current
                    // view, so the two branches below never touch a missing view's cross-section
                    // manager.
                    bool bCurrentView = oScene3D != null && oScene3D.RenderState.CurrentView != null;
                    SectionBox oSectionBox = bCurrentView ? oScene3D.RenderState.CrossSectionManager.SectionBox : null;
                    SectionPlane oSectionPlane = bCurrentView ? oScene3D.RenderState.CrossSectionManager.GetSectionPlane(aps) : null;

                    // The box panel is shown only when the box type is active, a box exists and
                    // cross sections are enabled. The plane panel needs the plane type and an
                    // enabled plane at aps.
                    if (bCurrentView && oScene3D.RenderState.CrossSectionManager.CurrentType == CrossSectionManager.CrossSectionType.SectionBox
                        && oSectionBox != null && oScene3D.RenderState.CrossSectionManager.IsCrossSectionEnabled)
                    {
                        aqn.Visible = false;
                        arb.Visible = true;
                        // Each box value is that face's offset expressed as a percent of the part
                        // group's world bounding box, converted to decimal for the control.
                        arg.Value = (decimal)oSectionBox.GetPXOffsetPercent(oScene3D.PartGroup.WorldBB);
                        arj.Value = (decimal)oSectionBox.GetNXOffsetPercent(oScene3D.PartGroup.WorldBB);
                        arf.Value = (decimal)oSectionBox.GetPYOffsetPercent(oScene3D.PartGroup.WorldBB);
                        ari.Value = (decimal)oSectionBox.GetNYOffsetPercent(oScene3D.PartGroup.WorldBB);
                        are.Value = (decimal)oSectionBox.GetPZOffsetPercent(oScene3D.PartGroup.WorldBB);
                        arh.Value = (decimal)oSectionBox.GetNZOffsetPercent(oScene3D.PartGroup.WorldBB);

                        //Editing Controls
                        ark.Enabled = true;
                        // Box mode enables every box editing control and slider. The plane panel
                        // aqn is hidden, so its controls keep whatever state they had.
                        arm.Enabled = true;
                        arl.Enabled = true;
                        ard.Enabled = true;
                        aro.Enabled = true;
                        arn.Enabled = true;
                        arq.Enabled = true;
                        arr.Enabled = true;
                        ars.Enabled = true;
                        arv.Enabled = true;
                        aru.Enabled = true;
                        art.Enabled = true;

                        // Slider
                        arg.Enabled = true;
                        arj.Enabled = true;
                        arf.Enabled = true;
                        ari.Enabled = true;
                        are.Enabled = true;
                        arh.Enabled = true;
                        arw.Enabled = true;
                        arp.Enabled = true;
                    }
                    else if (bCurrentView && oScene3D.RenderState.CrossSectionManager.CurrentType == CrossSectionManager.CrossSectionType.SectionPlane
                        && oSectionPlane != null && oSectionPlane.Enabled)
                    {
                        // Plane mode shows the plane panel and hides the box panel. The box
                        // controls are not changed in this branch.
                        aqn.Visible = true;
                        arb.Visible = false;

                        // The alignment enum value is cast straight to an item index, so the order
                        // of aqr's items must match the enum's order.
                        aqr.SelectedIndex = (int)oSectionPlane.GetAlignmentPlane();
                        aqq.Value = (decimal)oSectionPlane.GetOffsetPercent(oScene3D.PartGroup.WorldBB);
                        aqp.Value = (decimal)oSectionPlane.GetTilt1();
                        aqo.Value = (decimal)oSectionPlane.GetTilt2();
                        aqt.Text = oSectionPlane.GetTiltLabel1();
                        aqs.Text = oSectionPlane.GetTiltLabel2();

                        // Update the control states
                        aqv.Enabled = true;
                        aqz.Enabled = true;
                        aqt.Enabled = true;
                        aqs.Enabled = true;
                        aqu.Enabled = true;
                        aqy.Enabled = true;
                        aqx.Enabled = true;
                        aqr.Enabled = true;
                        aqq.Enabled = true;
                        aqp.Enabled = true;
                        aqo.Enabled = true;
                        arx.Enabled = true;
                        aqw.Enabled = true;
                    }
                    else
                    {
                        // With no usable section, the plane panel is shown but disabled. The box
                        // sliders go back to 100 and the plane fields to 0, and index -1 leaves
                        // aqr with no selected item.
                        aqn.Visible = true;
                        arb.Visible = false;

                        arg.Value = 100;
                        arj.Value = 100;
                        arf.Value = 100;
                        ari.Value = 100;
                        are.Value = 100;
                        arh.Value = 100;

                        //Editing Controls
                        ark.Enabled = false;
                        arm.Enabled = false;
                        arl.Enabled = false;
                        ard.Enabled = false;
                        aro.Enabled = false;
                        arn.Enabled = false;
                        arq.Enabled = false;
                        arr.Enabled = false;
                        ars.Enabled = false;
                        arv.Enabled = false;
                        aru.Enabled = false;
                        art.Enabled = false;

                        // Slider
                        arg.Enabled = false;
                        arj.Enabled = false;
                        arf.Enabled = false;
                        ari.Enabled = false;
                        are.Enabled = false;
                        arh.Enabled = false;
                        arw.Enabled = false;
                        arp.Enabled = false;

                        aqr.SelectedIndex = -1;
                        aqq.Value = 0;
                        aqp.Value = 0;
                        aqo.Value = 0;

                        // Update the control states
                        aqv.Enabled = false;
                        aqz.Enabled = false;
                        aqt.Enabled = false;
                        aqs.Enabled = false;
                        aqu.Enabled = false;
                        aqy.Enabled = false;
                        aqx.Enabled = false;
                        aqr.Enabled = false;
                        aqq.Enabled = false;
                        aqp.Enabled = false;
                        aqo.Enabled = false;
                        arx.Enabled = false;
                        aqw.Enabled = false;
                    }

                    // The menu states below come from the scene, so they are updated only when a
                    // scene exists; otherwise the items keep their last state while the enabling
                    // above turns them off.
                    if (oScene3D != null)
                    {
                        foreach (ToolStripMenuItem oChoice in apf.DropDownItems)
                        {
                            // The assignment inside the condition both sets each item's Checked
                            // and tests it. Every item's Tag must hold a BB3DNavigateType for the
                            // cast, and the checked item's image and text are copied onto the apf
                            // button.
                            if (oChoice.Checked = (oScene3D.BB3DNavigate == (Annotation3D.BB3DNavigateType)oChoice.Tag))
                            {
                                apf.Image = oChoice.Image;
                                apf.Text = oChoice.Text;
                            }
                        }
                        
                        //Set active Animation
                        {
                            // RunningName is null when no animation runs. Only items whose Text
                            // equals the running name get checked, and non-menu items are skipped.
                            string sAnimationRunningName = oScene3D.AnimationEngine.RunningName;
                            ToolStripMenuItem oState = null;
                            
                            foreach (ToolStripItem oItem in apg.DropDownItems)
                            {
                                oState = oItem as ToolStripMenuItem;
                               
                                if(oState != null)
                                {
                                    oState.Checked = (oItem.Text == sAnimationRunningName);
                                }
                            }

                            // The button shows play while nothing runs and pause while an
                            // animation is running.
                            if(sAnimationRunningName == null)
                            {
                                apg.Image = Mirilix.Properties.Resources.play;
                            }
                            else
                            {
                                apg.Image = Mirilix.Properties.Resources.pause;
                            }

                            // After the loop oState holds the cast of the last drop-down item, so
                            // only that item is enabled or disabled. It is enabled only when the
                            // annotation has more than one view.
                            oState.Enabled = (oScene3D.Annotation3D.Views.Count > 1);
                        }

                        //Handle not loaded
                        if (oScene3D.RenderState != null)
                        {
                            // The button offers the other projection: in perspective it reads as
                            // switching to orthogonal with the perspective image, and in
                            // orthographic it offers perspective.
                            switch(oScene3D.RenderState.Projection.Type)
                            {
                                case Projection3D.ProjectionTypeEnum.Perspective:
                                    aph.Text = SR.StrSwitchToOrthogonal;
                                    aph.Image = Mirilix.Properties.Resources._3d_perspective;
                                    break;

                                case Projection3D.ProjectionTypeEnum.Orthographic:
                                    aph.Text = SR.StrSwitchToPerspective;
                                    aph.Image = Mirilix.Properties.Resources._3d_isometric;
                                    break;
                            }

                            // Render mode items are checked by comparing their Tag with the
                            // scene's render mode, while other item types such as separators are
                            // skipped.
                            foreach (ToolStripItem oItem in api.DropDownItems)
                            {
                                if (oItem is ToolStripMenuItem)
                                {
                                     ( oItem as ToolStripMenuItem).Checked = oScene3D.RenderState.RenderMode == (RenderMode3D.RenderModeEnum)oItem.Tag;
                                }
                            }

                            // nIndex counts every drop-down item, separators included, so index 0
                            // is always the first item. That first item is enabled only when the
                            // scene has artwork lights.
                            int nIndex = -1;

                            //Set Lighting Items
                            foreach (ToolStripItem oItem in apj.DropDownItems)
                            {
                                nIndex++;

                                if (oItem is ToolStripMenuItem)
                                {
                                    ( oItem as ToolStripMenuItem).Checked = oScene3D.RenderState.LightingMode == (Lighting3D.Lighting3DEnum)oItem.Tag;

                                    //Enable/Diable the artwork item
                                    if(nIndex == 0)
                                    {
                                        ( oItem as ToolStripMenuItem).Enabled =  oScene3D.ArtWorkLights != null;
                                    }
                                }
                            }
                        }

                        // Show markup indicators
                        apn.Checked = APreferences.Keg.Annotation3DShowMarkupIndicators;
                        // apn takes the markup-indicator setting from the preferences, and ape is
                        // then invalidated so it repaints.
                        ape.Invalidate();

                        // Show/Hide border
                        bool bShowSectionBox = (oScene3D.CrossSectionEnabled);

                        if (oScene3D.RenderState != null)
                        {
                            // Both handlers are removed before one is added. This keeps apl from
                            // piling up duplicate ButtonClick handlers across repeated Update
                            // calls and means only the current mode's toggle fires.
                            apl.ButtonClick -= enableCuttingPlane_Click;
                            apl.ButtonClick -= enableSectionBox_Click;

                            // In plane mode the main button and item 0 toggle the cross-section,
                            // with item 0 showing the opposite icon, and item 1 offers the section
                            // box. Box mode mirrors this. apl must have at least two drop-down
                            // items.
                            if (oScene3D.RenderState.CrossSectionManager.CurrentType == CrossSectionManager.CrossSectionType.SectionPlane)
                            {
                                apl.Text = bShowSectionBox ? SR.StrHideCrossSection : SR.StrShowCrossSection;
                                apl.Image = bShowSectionBox ? Resources._3d_cross_section_show : Resources._3d_cross_section_hide;

                                apl.DropDownItems[0].Text = apl.Text;
                                apl.DropDownItems[0].Image = bShowSectionBox ? Resources._3d_cross_section_hide : Resources._3d_cross_section_show;

                                apl.DropDownItems[1].Text = SR.StrShowSectionBox;
                                apl.DropDownItems[1].Image = Resources._3d_selection_box_off;

                                apl.ButtonClick += enableCuttingPlane_Click;
                            }
                            else
                            {
                                apl.Text = bShowSectionBox ? SR.StrHideSectionBox : SR.StrShowSectionBox;
                                apl.Image = bShowSectionBox ? Resources._3d_selection_box_off : Resources._3d_selection_box_on;

                                apl.DropDownItems[0].Text = SR.StrShowCrossSection;
                                apl.DropDownItems[0].Image = Resources._3d_cross_section_show;

                                apl.DropDownItems[1].Text = apl.Text;
                                apl.DropDownItems[1].Image = bShowSectionBox ? Resources._3d_selection_box_on : Resources._3d_selection_box_off;

                                apl.ButtonClick += enableSectionBox_Click;
                            }
                        }

                        // The icon shows the opposite state: the off image while the transformer
                        // is enabled, the on image while it is not.
                        if (oScene3D.CommandCenter.TransformerEnabled)
                        {
                            apm.Image = Resources._3d_transformer_off;
                        }
                        else
                        {
                            apm.Image = Resources._3d_transformer_on;
                        }
                    }

                    //Tell the extender to re-layout its content, if necessary
                    if (m_oExtender != null)
                    {
                        m_oExtender.RefreshDisplay();
                    }
                }
            }
            finally
            {
                // The flag is lowered even when an exception escapes, so later calls guarded by
                // app are not blocked for good.
                app = false;

                // ClearTimers is skipped only in the kept-selection case with apw enabled, as the
                // comment above that case explains.
                if (bClear)
                {
                    ClearTimers();
                }
            }
        }

        /// <summary>
        /// Only refreshes the static hover bar's tool strip when one exists; the view tree itself
        /// is not rebuilt here.
        /// </summary>
        void RefreshViews()
        {
            if(Mirilix.Framework.View.BB3DControl.BB3DHoverBar != null)
            {
                Mirilix.Framework.View.BB3DControl.BB3DHoverBar.RefreshToolStrip();
            }
        }
       
        #region Trees and Tree Controls

        #region Events

        /// <summary>
        /// Adds a view only when the document is editable and the dialog, set up with true, returns
        /// Yes. Any other dialog result changes nothing.
        /// </summary>
        void OnButtonAddClick(object sender, EventArgs e)
        {
            DocumentContext oDocCx = (DocumentContext)Redline.Core.ActiveDocumentContext;

            Annotation3D oAnnot3D = null;

            Scene3D oScene3D = null;

            if (oDocCx != null && oDocCx.ActiveScene3D != null)
            {
                oScene3D = oDocCx.ActiveScene3D;
                oAnnot3D = oDocCx.ActiveScene3D.Annotation3D;

                if (oAnnot3D != null && oScene3D != null && oAnnot3D.Document.DocSecurityFlags.CanEdit)
                {
                    Dialog3DView oDialogView = new Dialog3DView();

                    oDialogView.Init(oScene3D, true);

                    if (oDialogView.ShowDialog(this) == DialogResult.Yes)
                    {
                        try
                        {
                            // The transaction is labelled as adding a 3D view and tied to the page
                            // position of the active page. An exception reports the error and
                            // cancels the transaction, so a half-added view is not kept.
                            oAnnot3D.Document.TransactionStart(Resources.StrAdd3DView, DocTransRebuildEnum.none, oDocCx.GetPagePosition(oDocCx.ActivePageIndex));

                            oAnnot3D.AddNewView3D(oDialogView.GetView3D(true), false);

                            oAnnot3D.Document.TransactionEnd();
                        }
                        catch (Exception oEx)
                        {
                            PDFUtil.Report.Err(oEx);

                            oAnnot3D.Document.TransactionCancel(true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts in-place editing of the selected node's label when that node holds a View3D and
        /// the document is editable.
        /// </summary>
        void OnLabelEditClick(object sender, EventArgs e)
        {
            DocumentContext oDocCx = (DocumentContext)Redline.Core.ActiveDocumentContext;

            Annotation3D oAnnot3D = null;

            if (oDocCx != null && oDocCx.ActiveScene3D != null)
            {
                oAnnot3D = oDocCx.ActiveScene3D.Annotation3D;

                if (oAnnot3D != null && oAnnot3D.Document.DocSecurityFlags.CanEdit)
                {
                    TLNode oSelNode = aqc.SelectedNode;

                    if (oSelNode != null && oSelNode.Tag is View3D)
                    {
                        EditTextBox(oSelNode);
                    }
                }
            }
        }

        /// <summary>
        /// Opens the view dialog for the selected view. OK edits an existing view and Yes adds a
        /// new one; any other result does nothing.
        /// </summary>
        void OnButtonEditClick(object sender, EventArgs e)
        {
            DocumentContext oDocCx = (DocumentContext)Redline.Core.ActiveDocumentContext;

            Annotation3D oAnnot3D = null;
            Scene3D oScene3D = null;

            if (oDocCx != null && oDocCx.ActiveScene3D != null)
            {
                oScene3D = oDocCx.ActiveScene3D;
                oAnnot3D = oScene3D.Annotation3D;

                if (oAnnot3D != null && oScene3D != null && oAnnot3D.Document.DocSecurityFlags.CanEdit)
                {
                    TLNode oSelNode = aqc.SelectedNode;

                    if (oSelNode != null && oSelNode.Tag is View3D)
                    {
                        //Kind of a hack
                        if (oScene3D.RenderState.CurrentView == null || (oSelNode.Tag as View3D).InternalName != oScene3D.RenderState.CurrentView.InternalName)
                        {
                            SetView3DAsCurrent(oSelNode);
                        }
                    }

                    bool bViewAdded = false;

                    Dialog3DView oDialogView = new Dialog3DView();

                    oDialogView.Init(oScene3D, false);

                    switch (oDialogView.ShowDialog(this))
                    {
                        case DialogResult.OK:
                            View3D oView = oDialogView.GetView3D(false);

                            if (oView != null)
                            {
                                try
                                {
                                    oAnnot3D.Document.TransactionStart(Resources.StrAdd3DView, DocTransRebuildEnum.none, oDocCx.GetPagePosition(oDocCx.ActivePageIndex));

                                    // bViewAdded stays false when EditView3D fails or throws. In
                                    // that case the edited view is not made current and the edit
                                    // notification is not raised.
                                    bViewAdded = oAnnot3D.EditView3D(oView);

                                    oAnnot3D.Document.TransactionEnd();
                                }
                                catch (Exception oEx)
                                {
                                    PDFUtil.Report.Err(oEx);

                                    oAnnot3D.Document.TransactionCancel(true);
                                }

                                if (bViewAdded)
                                {
                                    oScene3D.SetAsCurrentView(oView, true);

                                    oAnnot3D.Document.Documents.DoAnnotation3DEditView(oAnnot3D);
                                }

                                // The list rebuild and refresh run whenever the dialog returned a
                                // view, whether or not the edit succeeded, so the tree shows the
                                // document's actual state.
                                RebuildViews(null);

                                RefreshViews();

                                oScene3D.UpdateCurrentView(true);
                            }
                            break;

                        // Yes from the edit dialog adds a new view, the same way OnButtonAddClick
                        // does, and then rebuilds the list and updates the current view.
                        case DialogResult.Yes:
                            try
                            {
                                oAnnot3D.Document.TransactionStart(Resources.StrAdd3DView, DocTransRebuildEnum.none, oDocCx.GetPagePosition(oDocCx.ActivePageIndex));

                                oAnnot3D.AddNewView3D(oDialogView.GetView3D(true), false);

                                oAnnot3D.Document.TransactionEnd();
                            }
                            catch (Exception oEx)
                            {
                                PDFUtil.Report.Err(oEx);

                                oAnnot3D.Document.TransactionCancel(true);
                            }

                            RebuildViews(null);

                            RefreshViews();

                            oScene3D.UpdateCurrentView(true);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Deletes every selected view after a single confirmation. The default view cannot be
        /// deleted: each selected default shows an error message and is left out, while the rest
        /// still go ahead.
        /// </summary>
        void OnButtonDeleteClick(object sender, EventArgs e)
        {
            DocumentContext oDocCx = (DocumentContext)Redline.Core.ActiveDocumentContext;

            Annotation3D oAnnot3D = null;
            Mirilix.Framework.View.BB3DControl
                            oBB3DCNTRL = null;

            if (oDocCx != null && oDocCx.ActiveScene3D != null)
            {
                oAnnot3D = oDocCx.ActiveScene3D.Annotation3D;
                oBB3DCNTRL = oDocCx.DocumentCanvas.Get3DControl(oAnnot3D);

                if (oAnnot3D != null && oBB3DCNTRL != null && oAnnot3D.Document.DocSecurityFlags.CanEdit)
                {
                    List<TLNode> oSelNodes = aqc.SelectedNodes;

                    if (oSelNodes != null && oSelNodes.Count > 0)
                    {
                        //One confirmation for all deletions... odd structure -- it allows us to ignore default view, while asking to delete the rest...
                        //FOR MULTI SELECTION
                        List<View3D> oActualViews = new List<View3D>(oSelNodes.Count);

                        foreach (TLNode oNode in oSelNodes)
                        {
                            // Only nodes with a valid ChildIndex count; anything else is skipped
                            // silently.
                            if (oNode.ChildIndex >= 0)
                            {
                                View3D oCurrView = oNode.Tag as View3D;

                                if (oAnnot3D.IsDefaultView3D(oCurrView.InternalName))
                                {
                                    Redline.DoErrorMessageStatic(String.Format(SR.ErrCanNotDeleteDefault3DView, oCurrView.ExternalName), null, false);
                                    continue;
                                }

                                oActualViews.Add(oCurrView);
                            }
                        }

                        if (oActualViews.Count > 0)
                        {
                            DialogQuestion oDialog = new DialogQuestion();

                            // One view is named in the question. Several views use the count
                            // followed by a space and the plural word, so 3 views produce "3 "
                            // plus that word.
                            if (oActualViews.Count == 1)
                            {
                                oDialog.SetupQuestion(SR.StrDelete3DView, String.Format(SR.StrAreYouSureDelete3DView, oActualViews[0].ExternalName), DialogQuestion.DialogQuestionEnum.Yes_No);
                            }
                            else
                            {
                                oDialog.SetupQuestion(SR.StrDelete3DView, String.Format(SR.StrAreYouSureYouWantToDelete, oActualViews.Count + " " + SR.StrViews), DialogQuestion.DialogQuestionEnum.Yes_No);
                            }
                               

                            if (oDialog.ShowDialog(this) == DialogResult.Yes)
                            {
                                try
                                {
                                    // All deletions share one transaction, so an exception on any
                                    // of them cancels the whole batch and no view is removed.
                                    oAnnot3D.Document.TransactionStart(SR.StrDelete3DView, DocTransRebuildEnum.none, oDocCx.GetPagePosition(oDocCx.ActivePageIndex));

                                    foreach (View3D oView in oActualViews)
                                    {
                                        oAnnot3D.DeleteView3D(oView.InternalName);
                                    }

                                    oAnnot3D.Document.TransactionEnd();
                                }
                                catch (Exception oEx)
                                {
                                    PDFUtil.Report.Err(oEx);

                                    oAnnot3D.Document.TransactionCancel(true);
                                }

                                // The rebuild, refresh and repaint run after any confirmed
                                // attempt, including a cancelled one.
                                RebuildViews(null);


                                RefreshViews();

                                oBB3DCNTRL.InvalidateAll(true);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Makes the selected view the annotation's default. It does nothing when the view is
        /// already the default, and it asks first when the current default would be lost.
        /// </summary>
        void OnButtonSetDefaultClick(object sender, EventArgs e)
        {
            DocumentContext oDocCx = (DocumentContext)Redline.Core.ActiveDocumentContext;

            Annotation3D oAnnot3D = null;

            if (oDocCx != null && oDocCx.ActiveScene3D != null)
            {
                oAnnot3D = oDocCx.ActiveScene3D.Annotation3D;

                if (oAnnot3D != null && oAnnot3D.Document.DocSecurityFlags.CanEdit)
                {
                    TLNode oSelNode = aqc.SelectedNode;

                    if (oSelNode != null && oSelNode.ChildIndex >= 0)
                    {
                        View3D oView = oSelNode.Tag as View3D;

                        if (oAnnot3D.IsDefaultView3D(oView.InternalName))
                        {
                            return;
                        }

                        //If there is not already a default view it was just the bounding box so if you
                        //set the current view as default, you are going to lose it -- in which case, alert the user
                        if (!oAnnot3D.IsDefaultView3DInList())
                        {
                            DialogQuestion oDialog = new DialogQuestion();

                            oDialog.SetupQuestion(SR.StrSetDefault3DView, String.Format(SR.StrCurrent3DViewDefaultWillBeLost, oView.ExternalName), DialogQuestion.DialogQuestionEnum.Yes_No);

                            if (oDialog.ShowDialog(this) != DialogResult.Yes)
                            {
                                return;
                            }
                        }

                        try
                        {
                            Bitmap oBitMap = null;

                            // Before the change, the scene switches to the chosen view and renders
                            // it. The 3D control's image at its current size is then stored with
                            // the new default.
                            Scene3D oScene3D = GetActiveScene3D();
                            Mirilix.Framework.View.BB3DControl
                                            oBB = GetActive3DControl();

                            if (oScene3D != null)
                            {
                                View3D oPreviousView = oScene3D.RenderState.CurrentView;
                                oScene3D.SetAsCurrentView(oView, false);

                                oScene3D.UpdateCurrentView(true);

                                oBitMap = oBB.GetImage(oAnnot3D, oBB.Size.ToBB(), false, false);
                            }

                            // This transaction, unlike the other handlers', is started with no
                            // page position.
                            oAnnot3D.Document.TransactionStart(SR.StrSetDefault3DView, DocTransRebuildEnum.none, null);

                            oAnnot3D.SetAsDefaultView(oView.InternalName, oBitMap.ToPDFBitmap());

                            oAnnot3D.Document.TransactionEnd();
                        }
                        catch (Exception oEx)
                        {
                            PDFUtil.Report.Err(oEx);

                            oAnnot3D.Document.TransactionCancel(true);
                        }

                        // The rebuild and refreshes, including the whole display's refresh, run
                        // even after a failed attempt.
                        RebuildViews(null);

                        RefreshViews();

                        Redline.Core.RefreshDisplay();
                    }
                }
            }
        }

        /// <summary>
        /// Selects the node above the current one and makes it current; the assignment hands the
        /// newly selected node to SetView3DAsCurrent. With ChildIndex 2 selected, Nodes[1] becomes
        /// selected.
        /// </summary>
        void OnButtonPreviousClick(object sender, EventArgs e)
        {
            TLNode oSelNode = aqc.SelectedNode;

            if (oSelNode != null && oSelNode.ChildIndex > 0)
            {
                SetView3DAsCurrent(aqc.SelectedNode = aqc.Nodes[oSelNode.ChildIndex - 1]);
            }
        }

        /// <summary>
        /// Mirrors OnButtonPreviousClick one node down. With 4 nodes, ChildIndex 3 is the last one,
        /// so nothing happens.
        /// </summary>
        void OnButtonNextClick(object sender, EventArgs e)
        {
            TLNode oSelNode = aqc.SelectedNode;

            if (oSelNode != null && oSelNode.ChildIndex < aqc.Nodes.Count - 1)
            {
                SetView3DAsCurrent(aqc.SelectedNode = aqc.Nodes[oSelNode.ChildIndex + 1]);
            }
        }

        /// <summary>
        /// Clears the selection and passes null, leaving the scene with no selected view as
        /// current.
        /// </summary>
        void OnButtonDeactivateClick(object sender, EventArgs e)
        {
            aqc.SelectedNode = null;
            SetView3DAsCurrent(null );
        }

        #endregion

        #endregion

        #region Component Tree Functions

        /// <summary>
        /// app blocks reentry from control events raised while the 3D control is
        /// invalidating. The finally block makes sure the flag is reset.
        /// </summary>
        void UpdateAll3D()
        {
            // While app is raised, for example during Update, the repaint is skipped entirely
            // rather than put off.
            if (!app)
            {
                try
                {
                    app = true;

                    DocumentContext oDocCx = (DocumentContext)Redline.Core.ActiveDocumentContext;

                    if (oDocCx != null && oDocCx.ActiveScene3D != null)
                    {
                        Mirilix.Framework.View.BB3DControl
                                        oBB3DCNTRL = oDocCx.DocumentCanvas.Get3DControl(oDocCx.ActiveScene3D.Annotation3D);

                        oBB3DCNTRL.InvalidateAll(true);
                    }
                }
                finally
                {
                    app = false;
                }
            }
        }

        /// <summary>
        /// Sets the check mark on every node under each root of aqk, then repaints the 3D control
        /// once and refreshes the hover bar. With no roots the loop is skipped, but the repaint and
        /// refresh still run.
        /// </summary>
        public void PartsShowAll(bool pShow)
        {
            List<TLNode> oRootNodes = aqk.Nodes;

            if (oRootNodes != null && oRootNodes.Count > 0)
            {
                foreach (TLNode oNode in oRootNodes)
                {
                    SetCheckedAllPart(oNode, pShow);
                }
            }

            UpdateAll3D();
            RefreshViews();
        }

        /// <summary>
        /// Walks the tree depth first. A node whose first sub-item is not a TLSubItemModel3DNode
        /// keeps its state, but its children are still visited.
        /// </summary>
        void SetCheckedAllPart(TLNode pSubNode, bool check)
        {
            TLSubItemModel3DNode oSubItem = pSubNode.GetSubItem(0) as TLSubItemModel3DNode;

            if (oSubItem != null)
            { 
                oSubItem.Checked = check;
            }
            
            foreach (TLNode oChildNode in pSubNode.Children)
            {
                SetCheckedAllPart(oChildNode, check);
            }
        }

        //Reset scene
        void InitialPartVisibilityForScene3d()
        {
            // Resets every part of the active scene through ResetParts; with no document or scene
            // it does nothing.
            DocumentContext oDocCx = (DocumentContext)Redline.Core.ActiveDocumentContext;
            Scene3D oScene = oDocCx != null ? oDocCx.ActiveScene3D : null;

            if (oScene != null)
            {
                oScene.ResetParts();
            }
        }

        //Reset scene
        void InitialPartVisibilityForScene3d(List<SceneNode> pParts)
        {
            // Same as the overload above, but hands the given list to ResetParts so only those
            // parts are reset.
            DocumentContext oDocCx = (DocumentContext)Redline.Core.ActiveDocumentContext;
            Scene3D oScene = oDocCx != null ? oDocCx.ActiveScene3D : null;
            
            if (oScene != null)
            {
                oScene.ResetParts(pParts);
            }
        }

        #endregion

    }
}
