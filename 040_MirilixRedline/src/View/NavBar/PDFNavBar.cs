/*
 * Builds and drives a document toolbar made of two tool strips: layout, split and zoom buttons in
 * a left panel, and page, history, shift, dimmer, properties and security controls in a right
 * panel. Handlers mostly forward to the workspace container cached in the constructor or to the
 * active tab's document context. RefreshDisplay then reads the same objects back to set enabled,
 * checked, image and text state. View history is a back stack, a forward stack and one current
 * context per workspace, and closing a document drops its entries.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Mirilix.Windows;
using Mirilix.Windows.View;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Mirilix.Redline.Properties;
using Mirilix.Redline.Dialogs;
using Mirilix.Windows.View.DocumentTab.PDFTab;
using Mirilix.Windows.View.NavBar;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.View;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Utilities.GUI.Support;


using DradeZa.Util;
using DradeZa;

using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Win32;

namespace Mirilix.Windows.View.NavBar
{
    using Revu = Mirilix.Windows.Revu;
    using Redline = Mirilix.Framework.Redline;
    using PDFTabInfo = Mirilix.Framework.View.DocumentContext;
    using ViewManager = Mirilix.Windows.View.WorkspaceControl;
    using PDFDocumentTab = Mirilix.Windows.View.DocumentTab.PDFTab.PDFTabHeaderControl;
    /// <summary>
    /// Navigation bar control for a PDF document
    /// </summary>
    public class PDFNavBar : ANavBar
    {
        /// <summary>
        /// Indiciates that the tablet PC flicks are allowed
        /// </summary>
        private static readonly  bool USE_FLICKS = TabletUtil.IsTabletPC;

        /// <summary>
        /// The designer's component container is disposed only on an explicit dispose; the base
        /// call runs in both cases so the control itself is still released.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();

                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Creates every tool strip item, fills the two strips in display order, wires each handler
        /// and docks the modes strip into the left panel and the navigation strip into the right
        /// one. Layout is suspended until every item is added. Sizes, positions and texts not set
        /// here come from the resource file through ApplyResources. All ten dimmer items share one
        /// click handler, which tells them apart by sender.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PDFNavBar));
            this.toolStripNavigation = new ColorUtil.MirilixToolStrip();
            this.toolStripButtonFirst = new ToolStripButton();
            this.toolStripButtonPrev = new ToolStripButton();
            this.toolStripTextBoxPage = new ToolStripTextBox();
            this.toolStripButtonNext = new ToolStripButton();
            this.toolStripButtonLast = new ToolStripButton();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.toolStripButtonBackward = new ToolStripButton();
            this.toolStripButtonForward = new ToolStripButton();
            this.toolStripButtonBlank3 = new ToolStripButton();
            this.toolStripButtonShiftKey = new ToolStripButton();
            this.toolStripSplitButtonProfiles = new ToolStripSplitButton();
            this.toolStripSplitButtonDimmer = new ToolStripSplitButton();
            this.toolStripMenuItemDimmer10 = new ToolStripMenuItem();
            this.toolStripMenuItemDimmer20 = new ToolStripMenuItem();
            this.toolStripMenuItemDimmer30 = new ToolStripMenuItem();
            this.toolStripMenuItemDimmer40 = new ToolStripMenuItem();
            this.toolStripMenuItemDimmer50 = new ToolStripMenuItem();
            this.toolStripMenuItemDimmer60 = new ToolStripMenuItem();
            this.toolStripMenuItemDimmer70 = new ToolStripMenuItem();
            this.toolStripMenuItemDimmer80 = new ToolStripMenuItem();
            this.toolStripMenuItemDimmer90 = new ToolStripMenuItem();
            this.toolStripMenuItemDimmer100 = new ToolStripMenuItem();
            this.toolStripButtonDocumentProperties = new ToolStripButton();
            this.toolStripSplitButtonSecurity = new ToolStripSplitButton();
            this.documentSecurityToolStripMenuItem = new ToolStripMenuItem();
            this.changePermissionsToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripModes = new ColorUtil.MirilixToolStrip();
            this.toolStripButtonUnsplit = new ToolStripButton();
            this.toolStripButtonSplit = new ToolStripButton();
            this.toolStripButtonSplitHorizontal = new ToolStripButton();
            this.toolStripButtonBlank1 = new ToolStripButton();
            this.toolStripButtonSinglePage = new ToolStripButton();
            this.toolStripButtonContinuous = new ToolStripButton();
            this.toolStripButtonSideBySide = new ToolStripButton();
            this.toolStripButtonContinuousSbS = new ToolStripButton();
            this.toolStripButtonBlank2 = new ToolStripButton();
            this.toolStripButtonActualSize = new ToolStripButton();
            this.toolStripButtonFitPage = new ToolStripButton();
            this.toolStripButtonFitWidth = new ToolStripButton();
            this.panelLeft = new Panel();
            this.panelRight = new Panel();
            this.toolStripNavigation.SuspendLayout();
            this.toolStripModes.SuspendLayout();
            this.panelLeft.SuspendLayout();
            this.panelRight.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripNavigation
            // 
            resources.ApplyResources(this.toolStripNavigation, "toolStripNavigation");
            this.toolStripNavigation.GripMargin = new Padding(1);
            this.toolStripNavigation.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStripNavigation.ImageScalingSize = new Size(20, 20);
            this.toolStripNavigation.Items.AddRange(new ToolStripItem[] {
            this.toolStripButtonFirst,
            this.toolStripButtonPrev,
            this.toolStripTextBoxPage,
            this.toolStripButtonNext,
            this.toolStripButtonLast,
            this.toolStripSeparator1,
            this.toolStripButtonBackward,
            this.toolStripButtonForward,
            this.toolStripButtonBlank3,
            this.toolStripButtonShiftKey,
            this.toolStripSplitButtonProfiles,
            this.toolStripSplitButtonDimmer,
            this.toolStripButtonDocumentProperties,
            this.toolStripSplitButtonSecurity});
            this.toolStripNavigation.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStripNavigation.MinimumSize = new Size(0, 26);
            this.toolStripNavigation.Name = "toolStripNavigation";
            // 
            // toolStripButtonFirst
            // 
            this.toolStripButtonFirst.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonFirst.Image = Resources.FirstPage;
            resources.ApplyResources(this.toolStripButtonFirst, "toolStripButtonFirst");
            this.toolStripButtonFirst.Name = "toolStripButtonFirst";
            this.toolStripButtonFirst.Click += new EventHandler(this.toolStripButtonFirst_Click);
            // 
            // toolStripButtonPrev
            // 
            this.toolStripButtonPrev.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonPrev.Image = Resources.PrevPage;
            resources.ApplyResources(this.toolStripButtonPrev, "toolStripButtonPrev");
            this.toolStripButtonPrev.Name = "toolStripButtonPrev";
            this.toolStripButtonPrev.Click += new EventHandler(this.toolStripButtonPrev_Click);
            // 
            // toolStripTextBoxPage
            // 
            resources.ApplyResources(this.toolStripTextBoxPage, "toolStripTextBoxPage");
            this.toolStripTextBoxPage.Name = "toolStripTextBoxPage";
            this.toolStripTextBoxPage.Leave += new EventHandler(this.toolStripTextBoxPage_Leave);
            this.toolStripTextBoxPage.Enter += new EventHandler(this.toolStripTextBoxPage_Enter);
            this.toolStripTextBoxPage.KeyUp += new KeyEventHandler(this.toolStripTextBoxPage_KeyUp);
            this.toolStripTextBoxPage.MouseUp += new MouseEventHandler(this.toolStripTextBoxPage_MouseUp);
            // 
            // toolStripButtonNext
            // 
            this.toolStripButtonNext.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonNext.Image = Resources.NextPage;
            resources.ApplyResources(this.toolStripButtonNext, "toolStripButtonNext");
            this.toolStripButtonNext.Name = "toolStripButtonNext";
            this.toolStripButtonNext.Click += new EventHandler(this.toolStripButtonNext_Click);
            // 
            // toolStripButtonLast
            // 
            this.toolStripButtonLast.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonLast.Image = Resources.LastPage;
            resources.ApplyResources(this.toolStripButtonLast, "toolStripButtonLast");
            this.toolStripButtonLast.Name = "toolStripButtonLast";
            this.toolStripButtonLast.Click += new EventHandler(this.toolStripButtonLast_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // toolStripButtonBackward
            // 
            this.toolStripButtonBackward.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonBackward.Image = Resources.BackArrow;
            resources.ApplyResources(this.toolStripButtonBackward, "toolStripButtonBackward");
            this.toolStripButtonBackward.Name = "toolStripButtonBackward";
            this.toolStripButtonBackward.Click += new EventHandler(this.toolStripButtonBackward_Click);
            // 
            // toolStripButtonForward
            // 
            this.toolStripButtonForward.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonForward.Image = Resources.ForwardArrow;
            resources.ApplyResources(this.toolStripButtonForward, "toolStripButtonForward");
            this.toolStripButtonForward.Name = "toolStripButtonForward";
            this.toolStripButtonForward.Click += new EventHandler(this.toolStripButtonForward_Click);
            // 
            // toolStripButtonBlank3
            // 
            this.toolStripButtonBlank3.DisplayStyle = ToolStripItemDisplayStyle.None;
            resources.ApplyResources(this.toolStripButtonBlank3, "toolStripButtonBlank3");
            this.toolStripButtonBlank3.Name = "toolStripButtonBlank3";
            // 
            // toolStripButtonShiftKey
            // 
            this.toolStripButtonShiftKey.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonShiftKey.Image = Resources.ShiftKey;
            resources.ApplyResources(this.toolStripButtonShiftKey, "toolStripButtonShiftKey");
            this.toolStripButtonShiftKey.Name = "toolStripButtonShiftKey";
            this.toolStripButtonShiftKey.Click += new EventHandler(this.toolStripButtonShiftKey_Click);
            // 
            // toolStripSplitButtonProfiles
            // 
            this.toolStripSplitButtonProfiles.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripSplitButtonProfiles.Image = Resources.Profiles;
            resources.ApplyResources(this.toolStripSplitButtonProfiles, "toolStripSplitButtonProfiles");
            this.toolStripSplitButtonProfiles.Name = "toolStripSplitButtonProfiles";
            this.toolStripSplitButtonProfiles.ButtonClick += new EventHandler(this.toolStripSplitButtonProfiles_ButtonClick);
            // 
            // toolStripSplitButtonDimmer
            // 
            this.toolStripSplitButtonDimmer.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripSplitButtonDimmer.DropDownItems.AddRange(new ToolStripItem[] {
            this.toolStripMenuItemDimmer10,
            this.toolStripMenuItemDimmer20,
            this.toolStripMenuItemDimmer30,
            this.toolStripMenuItemDimmer40,
            this.toolStripMenuItemDimmer50,
            this.toolStripMenuItemDimmer60,
            this.toolStripMenuItemDimmer70,
            this.toolStripMenuItemDimmer80,
            this.toolStripMenuItemDimmer90,
            this.toolStripMenuItemDimmer100});
            this.toolStripSplitButtonDimmer.Image = Resources.Dimmer;
            resources.ApplyResources(this.toolStripSplitButtonDimmer, "toolStripSplitButtonDimmer");
            this.toolStripSplitButtonDimmer.Name = "toolStripSplitButtonDimmer";
            this.toolStripSplitButtonDimmer.ButtonClick += new EventHandler(this.toolStripSplitButtonDimmer_ButtonClick);
            // 
            // toolStripMenuItemDimmer10
            // 
            this.toolStripMenuItemDimmer10.Name = "toolStripMenuItemDimmer10";
            resources.ApplyResources(this.toolStripMenuItemDimmer10, "toolStripMenuItemDimmer10");
            this.toolStripMenuItemDimmer10.Click += new EventHandler(this.ToolStripMenuItemDimmerClick);
            // 
            // toolStripMenuItemDimmer20
            // 
            this.toolStripMenuItemDimmer20.Name = "toolStripMenuItemDimmer20";
            resources.ApplyResources(this.toolStripMenuItemDimmer20, "toolStripMenuItemDimmer20");
            this.toolStripMenuItemDimmer20.Click += new EventHandler(this.ToolStripMenuItemDimmerClick);
            // 
            // toolStripMenuItemDimmer30
            // 
            this.toolStripMenuItemDimmer30.Name = "toolStripMenuItemDimmer30";
            resources.ApplyResources(this.toolStripMenuItemDimmer30, "toolStripMenuItemDimmer30");
            this.toolStripMenuItemDimmer30.Click += new EventHandler(this.ToolStripMenuItemDimmerClick);
            // 
            // toolStripMenuItemDimmer40
            // 
            this.toolStripMenuItemDimmer40.Name = "toolStripMenuItemDimmer40";
            resources.ApplyResources(this.toolStripMenuItemDimmer40, "toolStripMenuItemDimmer40");
            this.toolStripMenuItemDimmer40.Click += new EventHandler(this.ToolStripMenuItemDimmerClick);
            // 
            // toolStripMenuItemDimmer50
            // 
            this.toolStripMenuItemDimmer50.Name = "toolStripMenuItemDimmer50";
            resources.ApplyResources(this.toolStripMenuItemDimmer50, "toolStripMenuItemDimmer50");
            this.toolStripMenuItemDimmer50.Click += new EventHandler(this.ToolStripMenuItemDimmerClick);
            // 
            // toolStripMenuItemDimmer60
            // 
            this.toolStripMenuItemDimmer60.Name = "toolStripMenuItemDimmer60";
            resources.ApplyResources(this.toolStripMenuItemDimmer60, "toolStripMenuItemDimmer60");
            this.toolStripMenuItemDimmer60.Click += new EventHandler(this.ToolStripMenuItemDimmerClick);
            // 
            // toolStripMenuItemDimmer70
            // 
            this.toolStripMenuItemDimmer70.Name = "toolStripMenuItemDimmer70";
            resources.ApplyResources(this.toolStripMenuItemDimmer70, "toolStripMenuItemDimmer70");
            this.toolStripMenuItemDimmer70.Click += new EventHandler(this.ToolStripMenuItemDimmerClick);
            // 
            // toolStripMenuItemDimmer80
            // 
            this.toolStripMenuItemDimmer80.Name = "toolStripMenuItemDimmer80";
            resources.ApplyResources(this.toolStripMenuItemDimmer80, "toolStripMenuItemDimmer80");
            this.toolStripMenuItemDimmer80.Click += new EventHandler(this.ToolStripMenuItemDimmerClick);
            // 
            // toolStripMenuItemDimmer90
            // 
            this.toolStripMenuItemDimmer90.Name = "toolStripMenuItemDimmer90";
            resources.ApplyResources(this.toolStripMenuItemDimmer90, "toolStripMenuItemDimmer90");
            this.toolStripMenuItemDimmer90.Click += new EventHandler(this.ToolStripMenuItemDimmerClick);
            // 
            // toolStripMenuItemDimmer100
            // 
            this.toolStripMenuItemDimmer100.Name = "toolStripMenuItemDimmer100";
            resources.ApplyResources(this.toolStripMenuItemDimmer100, "toolStripMenuItemDimmer100");
            this.toolStripMenuItemDimmer100.Click += new EventHandler(this.ToolStripMenuItemDimmerClick);
            // 
            // toolStripButtonDocumentProperties
            // 
            this.toolStripButtonDocumentProperties.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonDocumentProperties.Image = Resources.DocumentProperties;
            resources.ApplyResources(this.toolStripButtonDocumentProperties, "toolStripButtonDocumentProperties");
            this.toolStripButtonDocumentProperties.Name = "toolStripButtonDocumentProperties";
            this.toolStripButtonDocumentProperties.Click += new EventHandler(this.toolStripMenuItemDocumentProperties_Click);
            // 
            // toolStripSplitButtonSecurity
            // 
            this.toolStripSplitButtonSecurity.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripSplitButtonSecurity.DropDownItems.AddRange(new ToolStripItem[] {
            this.documentSecurityToolStripMenuItem,
            this.changePermissionsToolStripMenuItem});
            resources.ApplyResources(this.toolStripSplitButtonSecurity, "toolStripSplitButtonSecurity");
            this.toolStripSplitButtonSecurity.Name = "toolStripSplitButtonSecurity";
            this.toolStripSplitButtonSecurity.ButtonClick += new EventHandler(this.toolStripSplitButtonSecurity_ButtonClick);
            // 
            // documentSecurityToolStripMenuItem
            // 
            this.documentSecurityToolStripMenuItem.Name = "documentSecurityToolStripMenuItem";
            resources.ApplyResources(this.documentSecurityToolStripMenuItem, "documentSecurityToolStripMenuItem");
            this.documentSecurityToolStripMenuItem.Click += new EventHandler(this.toolStripMenuItemDocumentSecurity_Click);
            // 
            // changePermissionsToolStripMenuItem
            // 
            this.changePermissionsToolStripMenuItem.Name = "changePermissionsToolStripMenuItem";
            resources.ApplyResources(this.changePermissionsToolStripMenuItem, "changePermissionsToolStripMenuItem");
            this.changePermissionsToolStripMenuItem.Click += new EventHandler(this.toolStripMenuItemChangePermissions_Click);
            // 
            // toolStripModes
            // 
            resources.ApplyResources(this.toolStripModes, "toolStripModes");
            this.toolStripModes.GripMargin = new Padding(1);
            this.toolStripModes.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStripModes.ImageScalingSize = new Size(20, 20);
            this.toolStripModes.Items.AddRange(new ToolStripItem[] {
            this.toolStripButtonUnsplit,
            this.toolStripButtonSplit,
            this.toolStripButtonSplitHorizontal,
            this.toolStripButtonBlank1,
            this.toolStripButtonSinglePage,
            this.toolStripButtonContinuous,
            this.toolStripButtonSideBySide,
            this.toolStripButtonContinuousSbS,
            this.toolStripButtonBlank2,
            this.toolStripButtonActualSize,
            this.toolStripButtonFitPage,
            this.toolStripButtonFitWidth});
            this.toolStripModes.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStripModes.MinimumSize = new Size(0, 26);
            this.toolStripModes.Name = "toolStripModes";
            // 
            // toolStripButtonUnsplit
            // 
            this.toolStripButtonUnsplit.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonUnsplit.Image = Resources.Unsplit;
            resources.ApplyResources(this.toolStripButtonUnsplit, "toolStripButtonUnsplit");
            this.toolStripButtonUnsplit.Name = "toolStripButtonUnsplit";
            this.toolStripButtonUnsplit.Click += new EventHandler(this.toolStripButtonUnsplit_Click);
            // 
            // toolStripButtonSplit
            // 
            this.toolStripButtonSplit.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSplit.Image = Resources.Split;
            resources.ApplyResources(this.toolStripButtonSplit, "toolStripButtonSplit");
            this.toolStripButtonSplit.Name = "toolStripButtonSplit";
            this.toolStripButtonSplit.Click += new EventHandler(this.toolStripButtonSplit_Click);
            // 
            // toolStripButtonSplitHorizontal
            // 
            this.toolStripButtonSplitHorizontal.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSplitHorizontal.Image = Resources.SplitHorizontal;
            resources.ApplyResources(this.toolStripButtonSplitHorizontal, "toolStripButtonSplitHorizontal");
            this.toolStripButtonSplitHorizontal.Name = "toolStripButtonSplitHorizontal";
            this.toolStripButtonSplitHorizontal.Click += new EventHandler(this.toolStripButtonSplitHorizontal_Click);
            // 
            // toolStripButtonBlank1
            // 
            this.toolStripButtonBlank1.AutoToolTip = false;
            this.toolStripButtonBlank1.DisplayStyle = ToolStripItemDisplayStyle.None;
            resources.ApplyResources(this.toolStripButtonBlank1, "toolStripButtonBlank1");
            this.toolStripButtonBlank1.Name = "toolStripButtonBlank1";
            // 
            // toolStripButtonSinglePage
            // 
            this.toolStripButtonSinglePage.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSinglePage.Image = Resources.SinglePage;
            resources.ApplyResources(this.toolStripButtonSinglePage, "toolStripButtonSinglePage");
            this.toolStripButtonSinglePage.Name = "toolStripButtonSinglePage";
            this.toolStripButtonSinglePage.Click += new EventHandler(this.toolStripButtonSinglePage_Click);
            // 
            // toolStripButtonContinuous
            // 
            this.toolStripButtonContinuous.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonContinuous.Image = Resources.Continuous;
            resources.ApplyResources(this.toolStripButtonContinuous, "toolStripButtonContinuous");
            this.toolStripButtonContinuous.Name = "toolStripButtonContinuous";
            this.toolStripButtonContinuous.Click += new EventHandler(this.toolStripButtonContinuous_Click);
            // 
            // toolStripButtonSideBySide
            // 
            this.toolStripButtonSideBySide.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSideBySide.Image = Resources.SideBySide;
            resources.ApplyResources(this.toolStripButtonSideBySide, "toolStripButtonSideBySide");
            this.toolStripButtonSideBySide.Name = "toolStripButtonSideBySide";
            this.toolStripButtonSideBySide.Click += new EventHandler(this.toolStripButtonSideBySide_Click);
            // 
            // toolStripButtonContinuousSbS
            // 
            this.toolStripButtonContinuousSbS.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonContinuousSbS.Image = Resources.ContinuousSideBySide;
            resources.ApplyResources(this.toolStripButtonContinuousSbS, "toolStripButtonContinuousSbS");
            this.toolStripButtonContinuousSbS.Name = "toolStripButtonContinuousSbS";
            this.toolStripButtonContinuousSbS.Click += new EventHandler(this.toolStripButtonContinuousSbS_Click);
            // 
            // toolStripButtonBlank2
            // 
            this.toolStripButtonBlank2.AutoToolTip = false;
            this.toolStripButtonBlank2.DisplayStyle = ToolStripItemDisplayStyle.None;
            resources.ApplyResources(this.toolStripButtonBlank2, "toolStripButtonBlank2");
            this.toolStripButtonBlank2.Name = "toolStripButtonBlank2";
            // 
            // toolStripButtonActualSize
            // 
            this.toolStripButtonActualSize.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonActualSize.Image = Resources.ActualSize;
            resources.ApplyResources(this.toolStripButtonActualSize, "toolStripButtonActualSize");
            this.toolStripButtonActualSize.Name = "toolStripButtonActualSize";
            this.toolStripButtonActualSize.Click += new EventHandler(this.toolStripButtonActualSize_Click);
            // 
            // toolStripButtonFitPage
            // 
            this.toolStripButtonFitPage.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonFitPage.Image = Resources.FitPage;
            resources.ApplyResources(this.toolStripButtonFitPage, "toolStripButtonFitPage");
            this.toolStripButtonFitPage.Name = "toolStripButtonFitPage";
            this.toolStripButtonFitPage.Click += new EventHandler(this.toolStripButtonFitPage_Click);
            // 
            // toolStripButtonFitWidth
            // 
            this.toolStripButtonFitWidth.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonFitWidth.Image = Resources.FitWidth;
            resources.ApplyResources(this.toolStripButtonFitWidth, "toolStripButtonFitWidth");
            this.toolStripButtonFitWidth.Name = "toolStripButtonFitWidth";
            this.toolStripButtonFitWidth.Click += new EventHandler(this.toolStripButtonFitWidth_Click);
            // 
            // panelLeft
            // 
            this.panelLeft.Controls.Add(this.toolStripModes);
            resources.ApplyResources(this.panelLeft, "panelLeft");
            this.panelLeft.Name = "panelLeft";
            // 
            // panelRight
            // 
            this.panelRight.Controls.Add(this.toolStripNavigation);
            resources.ApplyResources(this.panelRight, "panelRight");
            this.panelRight.Name = "panelRight";
            // 
            // PDFNavBar
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panelRight);
            this.Controls.Add(this.panelLeft);
            this.Name = "PDFNavBar";
            this.Resize += new EventHandler(this.PDFNavBar_Resize);
            this.toolStripNavigation.ResumeLayout(false);
            this.toolStripNavigation.PerformLayout();
            this.toolStripModes.ResumeLayout(false);
            this.toolStripModes.PerformLayout();
            this.panelLeft.ResumeLayout(false);
            this.panelLeft.PerformLayout();
            this.panelRight.ResumeLayout(false);
            this.panelRight.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Creates a new instance of the <c>PDFNavBar</c>.
        /// </summary>
        public PDFNavBar()
        {
            // Zero means the page box is not focused; Enter sets 1 and the first MouseUp then
            // selects all text and moves to 2.
            m_tTextBoxFocus = 0;

            //populate the window state for the toolbars
            InitializeComponent();


            // The history stores start empty; RefreshDisplay and Backward read them without null
            // checks, so they must exist before any handler runs.
            m_lBackTab     = new List<PDFTabInfo>();
            m_lFwdTab      = new List<PDFTabInfo>();
            // Keyed by workspace control, so each workspace keeps its own current context and
            // moving in one does not overwrite another's.
            m_dActiveTab   = new Dictionary<ViewManager,PDFTabInfo>();

            // The overflow drop-down's back color is set separately here and again in
            // OnColorUpdate so it follows the current color table.
            toolStripModes.Renderer       = ColorUtil.BB_RENDERER_TOOLBAR;
            toolStripModes.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
       
            toolStripNavigation.Renderer  = ColorUtil.BB_RENDERER_TOOLBAR;
            toolStripNavigation.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;


            // Restyles the two split buttons; OnColorUpdate repeats this after a color change.
            ColorUtil.UpdateSplitButton(toolStripSplitButtonDimmer);
            ColorUtil.UpdateSplitButton(toolStripSplitButtonSecurity);

            // Starts with the unlocked image and tooltip until RefreshDisplay reads a document's
            // password settings.
            UpdateLockImage(LockImageEnu.Unlock);

            // The document manager is cached here. History methods and RefreshDisplay rely on it.
            m_doManager = Revu.Application.DockContainer.DocumentViewManager;
            // Subscribes to document close so history entries that refer to a closed document are
            // dropped through ClearHistory(Document).
            Revu.Application.Documents.OnDocClose += OnDocClose;
        }
        /// <summary>
        /// Reapplies color-dependent styling after a theme change: overflow drop-down colors,
        /// split-button styling and the nine icons that have an alternate image. When
        /// USE_ALTERNATE_ICONS is true each image is swapped for its alternate; the shift button
        /// uses ShiftKeyDisabled as its alternate.
        /// </summary>
        protected internal override void OnColorUpdate()
        {
            base.OnColorUpdate();

            toolStripModes.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
            toolStripNavigation.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;

            ColorUtil.UpdateSplitButton(toolStripSplitButtonDimmer);
            ColorUtil.UpdateSplitButton(toolStripSplitButtonSecurity);

            toolStripButtonFitPage.Image  = ColorUtil.USE_ALTERNATE_ICONS ? Resources.FitPageAlt : Resources.FitPage;
            toolStripButtonFitWidth.Image = ColorUtil.USE_ALTERNATE_ICONS ? Resources.FitWidthAlt : Resources.FitWidth;
            toolStripButtonFirst.Image    = ColorUtil.USE_ALTERNATE_ICONS ? Resources.FirstPageAlt : Resources.FirstPage;
            toolStripButtonPrev.Image     = ColorUtil.USE_ALTERNATE_ICONS ? Resources.PrevPageAlt : Resources.PrevPage;
            toolStripButtonNext.Image     = ColorUtil.USE_ALTERNATE_ICONS ? Resources.NextPageAlt : Resources.NextPage;
            toolStripButtonLast.Image     = ColorUtil.USE_ALTERNATE_ICONS ? Resources.LastPageAlt : Resources.LastPage;
            toolStripButtonBackward.Image = ColorUtil.USE_ALTERNATE_ICONS ? Resources.BackArrowAlt : Resources.BackArrow;
            toolStripButtonForward.Image  = ColorUtil.USE_ALTERNATE_ICONS ? Resources.ForwardArrowAlt : Resources.ForwardArrow;
            toolStripButtonShiftKey.Image = ColorUtil.USE_ALTERNATE_ICONS ? Resources.ShiftKeyDisabled : Resources.ShiftKey;
        }
        #region Protected Methods
        /// <summary>
        /// Profiles button
        /// </summary>
        internal override ToolStripSplitButton ProfileButton
        {
            // Exposes the profiles split button to the base class; its main button part goes
            // through DoProfileClick.
            get { return toolStripSplitButtonProfiles; }
        }
        #endregion

        /// <summary>
        /// RefreshDisplay maps two password flags onto these states: Open for a user password only,
        /// Owner for an owner password or remote document only, Both for both, Unlock for neither.
        /// </summary>
        internal enum LockImageEnu { Unlock, Open, Owner, Both }
        /// <summary>
        /// Updates the security toolstrip image based on the current document if loaded
        /// </summary>
        internal void UpdateLockImage(LockImageEnu pLockType)
        {
            // Each case sets both the image and the tooltip and appends the Ctrl+L shortcut text;
            // a value outside the four cases leaves the button unchanged.
            switch (pLockType)
            {
                case LockImageEnu.Unlock:
                    toolStripSplitButtonSecurity.Image = (Resources.Lock_none);
                    toolStripSplitButtonSecurity.ToolTipText = Resources.Lock_Unlocked + " (Ctrl+L)";
                    break;
                case LockImageEnu.Open:
                    toolStripSplitButtonSecurity.Image = (Resources.Lock_open);
                    toolStripSplitButtonSecurity.ToolTipText = Resources.Lock_OpenUnlocked + " (Ctrl+L)";
                    break;
                case LockImageEnu.Owner:
                    toolStripSplitButtonSecurity.Image = (Resources.Lock_owner);
                    toolStripSplitButtonSecurity.ToolTipText = Resources.Lock_OwnerUnlocked + " (Ctrl+L)";
                    break;
                case LockImageEnu.Both:
                    toolStripSplitButtonSecurity.Image = (Resources.Lock_both);
                    toolStripSplitButtonSecurity.ToolTipText = Resources.Lock_Locked + " (Ctrl+L)";
                    break;
            }
        }
       
        /// <summary>
        /// Runs for each closed document and drops all history tied to it, so Backward and Forward
        /// find no entry for it afterwards.
        /// </summary>
        void OnDocClose(Document pDoc)
        {
            ClearHistory(pDoc);
        }
        #region History
        /// <summary>
        /// Places the specified tab information into the forward history based on given view manager
        /// </summary>
        /// <param name="pInfo">The tab info to move</param>
        internal void AddForwardHistory(PDFTabInfo pInfo)
        {
            // No history is recorded while the document is undone or redone, or once its tab has closed.
            // Otherwise restoring state or loading a view would push spurious back entries.
            if (pInfo.Document.IsInUndoRedo || GetViewManager(pInfo) == null)
            {
                return; //ignore things for certain loading -> especially Home
            }
           
            // Looked up again after the guard, so it is non-null from here on.
            ViewManager vm = GetViewManager(pInfo);
            PDFTabInfo dLastInfo = null;
            // The first context seen for a workspace only seeds its current slot and adds nothing
            // to the back stack. Later calls compare against that slot: an equal context is
            // ignored, otherwise the previous one is pushed. Example: contexts A, B, B, C give
            // back stack [A, B] and current C.
            if ( !m_dActiveTab.TryGetValue(vm,out dLastInfo)) //just set the first
            {
                m_dActiveTab[vm] = pInfo.Clone(pInfo.DocumentCanvas);
                return;
            }
            else if (dLastInfo.Equals(pInfo)) //if nothing has changed
            {
                return;
            }

            // A new step discards forward history, as in a browser: after going back twice and
            // then navigating elsewhere, both forward entries are gone.
            m_lFwdTab.Clear(); //clear all forward history since we are adding something new

            PDFTabInfo oLast = dLastInfo;

            // The list is used as a stack; Backward takes entries from its end.
            m_lBackTab.Add(oLast); //save history

          
            m_dActiveTab[vm] = pInfo.Clone(pInfo.DocumentCanvas); //record the current state of things
            // The application-wide refresh runs after the stacks change, so the back and forward
            // buttons can follow the new sizes.
            Revu.Application.RefreshDisplay();
        }

        /// <summary>
        /// Removes all backward/forward history related to the given document
        /// </summary>
        /// <param name="pDoc">The PDF document that should have the history cleared</param>
        internal void ClearHistory(Document pDoc)
        {
            // Both lists are walked from the end so each RemoveAt leaves the indices of entries
            // not yet checked unchanged.
            for (int j = m_lBackTab.Count - 1; j >= 0; j--)
            {
                if (m_lBackTab[j].Document == pDoc)
                    m_lBackTab.RemoveAt(j);
            }

            for (int j = m_lFwdTab.Count - 1; j >= 0; j--)
            {
                if (m_lFwdTab[j].Document == pDoc)
                    m_lFwdTab.RemoveAt(j);
            }

            // A copy of the keys is enumerated so entries can be removed from the dictionary
            // inside the loop; a null current slot is skipped.
            foreach (ViewManager key in new List<ViewManager>(m_dActiveTab.Keys))
            {
                PDFTabInfo check = m_dActiveTab[key];
                if (check != null && check.Document == pDoc)
                {
                    m_dActiveTab.Remove(key);
                }
            }
        }
        /// <summary>
        /// Removes specific forward and backward history for the given view and document
        /// </summary>
        /// <param name="pView">The view manager associated with the history</param>
        /// <param name="pInfo">The tab information to remove</param>
        internal void ClearView(ViewManager pView,PDFTabInfo pInfo)
        {
            // Only entries matching both the document and the workspace are removed, so history of
            // the same document in another workspace stays.
            for (int i = m_lBackTab.Count-1; i >= 0; i--)
            {
                if (m_lBackTab[i].Document == pInfo.Document && GetViewManager(m_lBackTab[i]) == pView )
                {
                    m_lBackTab.RemoveAt(i);
                }
            }

            for (int i = m_lFwdTab.Count - 1; i >= 0; i--)
            {
                if (m_lFwdTab[i].Document == pInfo.Document && GetViewManager(m_lFwdTab[i]) == pView)
                {
                    m_lFwdTab.RemoveAt(i);
                }
            }

            // TryGetValue leaves check null when the workspace has no current slot, which the null
            // test below handles.
            PDFTabInfo check = null;
            m_dActiveTab.TryGetValue(pView, out check);
            if ( check != null && check.Document == pInfo.Document && GetViewManager(check) == pView )
            {
                m_dActiveTab.Remove(pView);
            }

            // Unlike AddForwardHistory, only this bar is refreshed.
            RefreshDisplay();
        }
        /// <summary>
        /// Clears the PDF navigation bar for backward and forward histories, as well as for active tabs
        /// </summary>
        public void ClearHistory()
        {
            // Settling timers are stopped first, as in Forward and Backward. Unlike the
            // per-document overload, every entry is removed regardless of its document.
            foreach (ViewManager pViewManager in m_doManager)
            {
                pViewManager.DocumentCanvas.StopSettlingTimer();
            }

            m_lBackTab.Clear();
            m_lFwdTab.Clear();
            m_dActiveTab.Clear();
        }

        /// <summary>
        /// Continues tabs down the forward history
        /// </summary>
        public void Forward()
        {
            // Pops the newest forward entry, pushes the workspace's current context onto the back
            // stack if there is one, makes the popped entry current and jumps to its stored page
            // position. Example: back [A], current B, forward [C] becomes back [A, B], current C,
            // forward [].
            if (m_lFwdTab != null && m_lFwdTab.Count > 0 )
            {
                // Every workspace canvas in the container has its settling timer stopped before
                // the jump; Backward and ClearHistory do the same.
                foreach ( ViewManager pViewManager in m_doManager )
                {
                    pViewManager.DocumentCanvas.StopSettlingTimer();
                }

                int last = m_lFwdTab.Count - 1;
                PDFTabInfo pFwd = m_lFwdTab[last]; //get the forward tab
                m_lFwdTab.RemoveAt(last);//remove from the forward history

                PDFTabInfo pBack = null;
                // The current slot updated is the one for the workspace owning the entry's tab,
                // which may differ from the active workspace.
                ViewManager m = GetViewManager(pFwd);

                if ( m_dActiveTab.TryGetValue(m,out pBack)) //move the current state to the background history, if it existed
                {
                    m_lBackTab.Add(pBack);
                }

                m_dActiveTab[m] = pFwd; //set the new state to applied state

                m_doManager.GoToPagePosition(((IDocumentContextCore)pFwd).GetPagePosition(), false, true, true);//attempt to get TabInformation to call
              
                // Refreshes this bar so the back and forward buttons match the new stack sizes.
                RefreshDisplay();
            }
        }

        /// <summary>
        /// Continue tabs down the backward history
        /// </summary>
        public void Backward()
        {
            // Mirror of Forward: back [A, B], current C, forward [] becomes back [A], current B,
            // forward [C]. Nothing happens when the back stack is empty.
            if (m_lBackTab.Count > 0 )
            {
                foreach (ViewManager pViewManager in m_doManager)
                {
                    pViewManager.DocumentCanvas.StopSettlingTimer();
                }

                int last = m_lBackTab.Count - 1;
                PDFTabInfo pBack = m_lBackTab[last]; //get the backward tab
                m_lBackTab.RemoveAt(last); //remove from backward history
                
                PDFTabInfo pFwd = null;
                ViewManager m = GetViewManager(pBack);
                
                if ( m_dActiveTab.TryGetValue(m, out pFwd)) //only save history if history exists
                {
                    m_lFwdTab.Add(pFwd);
                }

                m_dActiveTab[m] = pBack; //set the new state of things

                m_doManager.GoToPagePosition(((IDocumentContextCore)pBack).GetPagePosition(), false, true, true);

                RefreshDisplay();
            }
        }

        /// <summary>
        /// True while the respective stack holds at least one entry; RefreshDisplay applies the
        /// same tests to the toolbar buttons.
        /// </summary>
        public bool ContainsBackwardHistory
        {
            get { return m_lBackTab.Count > 0; }
        }

        public bool ContainsForwardHistory
        {
            get { return m_lFwdTab.Count > 0; }
        }

        /// <summary>
        /// The workspace whose tab shows the given context; null once that tab has been closed.
        /// </summary>
        private static ViewManager GetViewManager(PDFTabInfo pInfo)
        {
            // The context's Tag is expected to hold its tab header; any other value also yields
            // null.
            PDFDocumentTab pTab = pInfo.Tag as PDFDocumentTab;
            return pTab != null ? pTab.WorkspaceControl : null;
        }
        #endregion

        /// <summary>
        /// Recomputes all button state. The page buttons and text, history buttons, lock image and
        /// security menu are set only when the active workspace's active tab is a PDF tab. Split,
        /// layout, zoom, dimmer and shift state are set in every case. It runs after history moves
        /// and after failed page entry, so everything shown is rebuilt rather than kept.
        /// </summary>
        internal override void RefreshDisplay()
        {
            if (Revu.Application.ActiveDocument != null)
            {
                // The shift button is shown only on tablet PCs, and its visibility is updated only
                // while a document is active.
                toolStripButtonShiftKey.Visible = USE_FLICKS;
            }

            PDFDocumentTab pTab = m_doManager.ActiveWorkspaceControl.ActiveTabHeader as PDFDocumentTab;

            int page;
     
            if (pTab != null)
            {
                page = pTab.DocumentContext.ActivePageIndex;
                Page pPage = pTab.DocumentContext.ActivePage;

                // For a document attached inside a package, security editing follows the package
                // document: allowed only if that package has no security or its owner password is
                // unlocked. Standalone documents stay enabled.
                bool lockState = true;
                if (pTab.Document.IsPackageAttachment)
                {
                    Document pDoc = pTab.Document.ParentPackageDocument.PackageDoc;

                    lockState = (!pDoc.SecurityEnabled || pDoc.SecurityOwnerUnlocked);
                }

                changePermissionsToolStripMenuItem.Enabled = lockState;
                
                // Items from index 3 on are the policy entries added by UpdateSecurityMenu.
                SetEnabledSecurityMenu(lockState);


                if (pTab.Document.DocCatalog != null)
                {
                    

                    int pageCount = pTab.Document.DocCatalog.Pages.Count;
                    // A null label, from PageLabel or when there is no current page, drops the
                    // parentheses; a non-null label gives "label (n of m)".
                    string label = pPage != null ? pPage.PageLabel(false) : null;

                    // page is zero-based. With 10 pages on index 0, Prev and First are disabled
                    // and Next and Last enabled; on index 9 it is the reverse. A one-page document
                    // disables all four.
                    toolStripButtonPrev.Enabled = (page > 0);
                    toolStripButtonNext.Enabled = (page < pageCount - 1);
                    toolStripButtonFirst.Enabled = (page != 0);
                    toolStripButtonLast.Enabled = (page != pageCount - 1);


                    // Example with 10 pages on index 2: with label "iii" the text is "iii (3
                    // RDocPageOf 10)", without a label "3 RDocPageOf 10", where RDocPageOf is the
                    // localized resource text.
                    StringBuilder sb = new StringBuilder();
                    if (label != null)
                    {
                        sb.Append(label);
                        sb.Append(" (");
                    }

                    sb.Append(page + 1);
                    sb.Append(" ");
                    sb.Append(Resources.RDocPageOf);
                    sb.Append(" ");
                    sb.Append(pageCount);
                    if (label != null)
                    {
                        sb.Append(')');
                    }

                    this.toolStripTextBoxPage.Text = sb.ToString();

                    // The box width is the measured text plus 4 pixels. The box grows to fit or
                    // shrinks to no less than 100 pixels, and the right panel takes the strip's
                    // new preferred width. Example: text measuring 60 gives 64, so a 120-pixel box
                    // shrinks to 100.
                    Size r = TextRenderer.MeasureText(toolStripTextBoxPage.Text, toolStripTextBoxPage.Font);

                    r.Width += 4; //4 extra pixels
                    if (r.Width > toolStripTextBoxPage.Width)
                    {
                        toolStripTextBoxPage.Width = r.Width;
                        panelRight.Width = toolStripNavigation.PreferredSize.Width;
                    }
                    else if (r.Width < toolStripTextBoxPage.Width)
                    {
                        toolStripTextBoxPage.Width = Math.Max(100, r.Width);
                        panelRight.Width = toolStripNavigation.PreferredSize.Width;
                    }

                    toolStripTextBoxPage.Invalidate();

                }
                else
                {
                    // Without a catalog no page count is available, so the page controls are
                    // disabled and the text cleared.
                    toolStripButtonPrev.Enabled = false;
                    toolStripButtonNext.Enabled = false;
                    toolStripButtonFirst.Enabled = false;
                    toolStripButtonLast.Enabled = false;
                    toolStripTextBoxPage.Text = "";
                }

                // History buttons follow the shared stacks, not the active tab, so they can be
                // enabled for entries that belong to another workspace or document.
                toolStripButtonBackward.Enabled = m_lBackTab.Count > 0;
                toolStripButtonForward.Enabled = m_lFwdTab.Count > 0;

                // Remote documents count as owner-protected. Example: a user password alone gives
                // Open; a user password on a remote document gives Both.
                if (pTab.Document.SecurityUserPasswordSet)
                {
                    if (pTab.Document.SecurityOwnerPasswordSet ||
                        pTab.Document.IsRemote)
                    {
                        UpdateLockImage(LockImageEnu.Both);
                    }
                    else
                    {
                        UpdateLockImage(LockImageEnu.Open);
                    }
                }
                else
                {
                    if (pTab.Document.SecurityOwnerPasswordSet ||
                        pTab.Document.IsRemote)
                    {
                        UpdateLockImage(LockImageEnu.Owner);
                    }
                    else
                    {
                        UpdateLockImage(LockImageEnu.Unlock);
                    }
                }
            }

            // Both split buttons share CanSplit; unsplit only needs the active workspace to be
            // split.
            toolStripButtonSplitHorizontal.Enabled = toolStripButtonSplit.Enabled = m_doManager.CanSplit();
            toolStripButtonUnsplit.Enabled = m_doManager.ActiveWorkspaceControl.IsSplit;

            PageLayoutEnum layout = m_doManager.ActiveWorkspaceControl.DocumentView.PageLayout;
            toolStripButtonSinglePage.Checked       = layout == PageLayoutEnum.SinglePage;
            toolStripButtonContinuous.Checked       = layout == PageLayoutEnum.OneColumn;
            // Left- and right-start variants of the two-page layouts check the same button,
            // although the buttons themselves always set the right-start variant.
            toolStripButtonSideBySide.Checked       = layout == PageLayoutEnum.TwoPageRight || layout == PageLayoutEnum.TwoPageLeft;
            toolStripButtonContinuousSbS.Checked    = layout == PageLayoutEnum.TwoColumnLeft || layout == PageLayoutEnum.TwoColumnRight;

            // The layout buttons other than single page are disabled while the current interaction
            // is EditText.
            bool disabled = Revu.Application.InputManager.CurrentInteraction.Key == "EditText";
            toolStripButtonContinuous.Enabled     = !disabled;
            toolStripButtonSideBySide.Enabled     = !disabled;
            toolStripButtonContinuousSbS.Enabled  = !disabled;


            PDFDocumentTab p = m_doManager.ActiveWorkspaceControl.ActiveTabHeader as PDFDocumentTab;
            // Without a PDF tab the zoom type is treated as Custom, which leaves all three zoom
            // buttons unchecked.
            ZoomFitEnu e = p == null ? ZoomFitEnu.Custom : p.DocumentContext.ScaleType;

            toolStripButtonActualSize.Checked  = e == ZoomFitEnu.Actual;
            toolStripButtonFitPage.Checked     = e == ZoomFitEnu.Page;
            toolStripButtonFitWidth.Checked    = e == ZoomFitEnu.Width;

            if (Revu.Application.ActiveDocumentCanvas.Dimmer)
            {
                toolStripSplitButtonDimmer.Image = Resources.DimmerOn;
            }
            else
            {
                toolStripSplitButtonDimmer.Image = Resources.Dimmer;
            }


            // Only an exact match checks a dimmer item, so a stored percentage outside the ten
            // steps from 10 to 100 leaves all of them unchecked.
            int dim = APreferences.Keg.PageDimPercent;
            toolStripMenuItemDimmer10.Checked = dim == 10;
            toolStripMenuItemDimmer20.Checked = dim == 20;
            toolStripMenuItemDimmer30.Checked = dim == 30;
            toolStripMenuItemDimmer40.Checked = dim == 40;
            toolStripMenuItemDimmer50.Checked = dim == 50;

            toolStripMenuItemDimmer60.Checked = dim == 60;
            toolStripMenuItemDimmer70.Checked = dim == 70;
            toolStripMenuItemDimmer80.Checked = dim == 80;
            toolStripMenuItemDimmer90.Checked = dim == 90;
            toolStripMenuItemDimmer100.Checked = dim == 100;

            // Mirrors the input manager's shift state, which the shift button toggles.
            toolStripButtonShiftKey.Checked = Revu.Application.InputManager.SHIFTDown;
        }

        #region Document Navigation Events
        /// <summary>
        /// Each page button acts on the active workspace's tab and does nothing for a non-PDF tab;
        /// the page change itself is left to the document context.
        /// </summary>
        private void toolStripButtonPrev_Click(object sender, EventArgs e)
        {
            PDFDocumentTab pTab = m_doManager.ActiveWorkspaceControl.ActiveTabHeader as PDFDocumentTab; 
            if ( pTab != null )
                pTab.DocumentContext.PrevPage();

        }

        private void toolStripButtonNext_Click(object sender, EventArgs e)
        {
            PDFDocumentTab pTab = m_doManager.ActiveWorkspaceControl.ActiveTabHeader as PDFDocumentTab; 
            if (pTab != null)
                pTab.DocumentContext.NextPage();

        }

        private void toolStripButtonFirst_Click(object sender, EventArgs e)
        {
            PDFDocumentTab pTab = m_doManager.ActiveWorkspaceControl.ActiveTabHeader as PDFDocumentTab;
            if (pTab != null)
                pTab.DocumentContext.FirstPage();
        }

        private void toolStripButtonLast_Click(object sender, EventArgs e)
        {
            PDFDocumentTab pTab = m_doManager.ActiveWorkspaceControl.ActiveTabHeader as PDFDocumentTab; 

            if (pTab != null)
                pTab.DocumentContext.LastPage();
        }

        /// <summary>
        /// The toolbar history buttons share the public Backward and Forward methods.
        /// </summary>
        private void toolStripButtonBackward_Click(object sender, EventArgs e)
        {
            Backward();
        }

        private void toolStripButtonForward_Click(object sender, EventArgs e)
        {
            Forward();
        }

        /// <summary>
        /// Each split change is followed by the application-wide refresh, because split state
        /// decides which split buttons RefreshDisplay enables.
        /// </summary>
        private void toolStripButtonUnsplit_Click(object sender, EventArgs e)
        {
            m_doManager.DoUnsplit();
            Revu.Application.RefreshDisplay();
        }

        private void toolStripButtonSplit_Click(object sender, EventArgs e)
        {
            m_doManager.DoSplit(Orientation.Vertical);
            Revu.Application.RefreshDisplay();
        }

        private void toolStripButtonSplitHorizontal_Click(object sender, EventArgs e)
        {
            m_doManager.DoSplit(Orientation.Horizontal);
            Revu.Application.RefreshDisplay();
        }

        /// <summary>
        /// Layout buttons only set the active view's PageLayout; their checked state is set by
        /// RefreshDisplay.
        /// </summary>
        private void toolStripButtonSinglePage_Click(object sender, EventArgs e)
        {
            m_doManager.ActiveWorkspaceControl.DocumentView.PageLayout = PageLayoutEnum.SinglePage;
        }
        private void toolStripButtonContinuous_Click(object sender, EventArgs e)
        {
            m_doManager.ActiveWorkspaceControl.DocumentView.PageLayout = PageLayoutEnum.OneColumn;
        }
        private void toolStripButtonSideBySide_Click(object sender, EventArgs e)
        {
            m_doManager.ActiveWorkspaceControl.DocumentView.PageLayout = PageLayoutEnum.TwoPageRight;
        }
        private void toolStripButtonContinuousSbS_Click(object sender, EventArgs e)
        {
            m_doManager.ActiveWorkspaceControl.DocumentView.PageLayout = PageLayoutEnum.TwoColumnRight;
        }
        /// <summary>
        /// Captures the Keys.ENTER values associated with the current document tab text; otherwise, generates a new document display refresh
        /// </summary>
        /// <param name="sender">The object that called the event</param>
        /// <param name="e">The keyboard values</param>
        private void toolStripTextBoxPage_KeyUp(object sender, KeyEventArgs e)
        {
            // On Return, the document's page collection resolves the typed text to a page index
            // and the page is set. If nothing matches or SetPage returns false, RefreshDisplay
            // rewrites the box with the current page. Focus then returns to the document canvas.
            // Other keys are ignored, and any exception is swallowed.
            try
            {
                if (e.KeyCode == Keys.Return)
                {
                    PDFDocumentTab pTab = m_doManager.ActiveWorkspaceControl.ActiveTabHeader as PDFDocumentTab; 

                    int search = pTab != null ? pTab.Document.Pages.FindPageIndex(toolStripTextBoxPage.Text) : -1;
                    bool setText = false;
                    if ( search != -1 )
                    {
                        setText = pTab != null ? pTab.DocumentContext.SetPage(search, true) : false ;
                    }
                    
                    if ( !setText )
                        RefreshDisplay();

                    Revu.Application.ActiveDocumentCanvas.Focus();
                }
            }
            catch { }
            
        }

        private void toolStripTextBoxPage_MouseUp(object sender, MouseEventArgs e)
        {
            // Selects all text on the first click after the box gains focus; state 2 stops later
            // clicks from reselecting, and Leave resets to 0.
            if ( m_tTextBoxFocus == 1 )
            {
                toolStripTextBoxPage.SelectAll();
                m_tTextBoxFocus = 2;
            }
        }

        private void toolStripTextBoxPage_Enter(object sender, EventArgs e)
        {
            m_tTextBoxFocus = 1; //we need to do this processing because MouseUp after click will de-select the text, so we need to init after click
        }

        private void toolStripTextBoxPage_Leave(object sender, EventArgs e)
        {
            m_tTextBoxFocus = 0;
        }

        /// <summary>
        /// Zoom buttons ask the active workspace canvas to fit; RefreshDisplay reads the resulting
        /// scale type from the active tab to check the matching button.
        /// </summary>
        private void toolStripButtonActualSize_Click(object sender, EventArgs e)
        {
            m_doManager.ActiveWorkspaceControl.DocumentCanvas.ZoomFit(ZoomFitEnu.Actual);
        }

        private void toolStripButtonFitPage_Click(object sender, EventArgs e)
        {
            m_doManager.ActiveWorkspaceControl.DocumentCanvas.ZoomFit(ZoomFitEnu.Page);
        }

        private void toolStripButtonFitWidth_Click(object sender, EventArgs e)
        {
            m_doManager.ActiveWorkspaceControl.DocumentCanvas.ZoomFit(ZoomFitEnu.Width);
        }
     
        #endregion

        #region Layout
        /// <summary>
        /// Sizes each panel to its strip's preferred size, and the bar to the modes strip's height;
        /// the navigation strip's height does not set the bar's height.
        /// </summary>
        public override void UpdateSizes()
        {
            panelLeft.Width = toolStripModes.PreferredSize.Width;
            panelRight.Width = toolStripNavigation.PreferredSize.Width;

            panelLeft.Height = toolStripModes.PreferredSize.Height;
            panelRight.Height = toolStripNavigation.PreferredSize.Height;

            Height = toolStripModes.PreferredSize.Height;
        }

        /// <summary>
        /// Sets the bar's height, as the workspace container restores it from the user settings.
        /// </summary>
        public void UpdateHeight(int pHeight)
        {
            // Panel layout is not redone here; if the height changes, the Resize handler still
            // runs.
            Height = pHeight;
        }

        /// <summary>
        /// The right navigation panel has priority: it takes its preferred width, capped at the bar
        /// width, and the left panel gets what remains but at least 16 pixels. A final check trims
        /// the right panel if both still overflow. Example: bar 500, navigation 350, modes 300
        /// gives right 350 and left 150. With bar 300 and navigation 350, left keeps 16 and right
        /// gets 284.
        /// </summary>
        private void PDFNavBar_Resize(object sender, EventArgs e)
        {
            if (panelRight.Width != toolStripNavigation.PreferredSize.Width)
            {
                Size prefNav = toolStripNavigation.PreferredSize;
                if ((prefNav.Width < Width) )
                {
                    panelRight.Width = toolStripNavigation.PreferredSize.Width;
                }
                else
                {
                    panelRight.Width = Width;
                }
            }

            if (panelLeft.Width + panelRight.Width > Width)
            {
                panelLeft.Width = Math.Max(Width - panelRight.Width, 16);
            }
            else if (panelLeft.Width != toolStripModes.PreferredSize.Width)
            {
                Size prefModes = toolStripModes.PreferredSize;
                // Once there is room again, the left panel grows back to its preferred width or to
                // the space remaining.
                if ((prefModes.Width + panelRight.Width) < Width )
                {
                    panelLeft.Width = toolStripModes.PreferredSize.Width;
                }
                else
                {
                    panelLeft.Width = Width - panelRight.Width;
                }
            }

            

            if (panelRight.Width > Width - panelLeft.Width)
            {
                panelRight.Width = Width - panelLeft.Width; 
            }
        }
        #endregion

        private void toolStripSplitButtonProfiles_ButtonClick(object sender, EventArgs e)
        {
            DoProfileClick();
        }

        private void toolStripMenuItemDocumentProperties_Click(object sender, EventArgs e)
        {
            // Both properties entry points open the same dialog: on the general tab here, on the
            // security tab for the security button and its menu item.
            Redline.Core.ShowDocumentProperties(DialogDocumentProperties.DialogDocumentPropertiesTab.general);
        }

        private void toolStripSplitButtonSecurity_ButtonClick(object sender, EventArgs e)
        {
            Redline.Core.ShowDocumentProperties(DialogDocumentProperties.DialogDocumentPropertiesTab.security);
        }

        private void toolStripMenuItemDocumentSecurity_Click(object sender, EventArgs e)
        {
            Redline.Core.ShowDocumentProperties(DialogDocumentProperties.DialogDocumentPropertiesTab.security);
        }

        private void toolStripMenuItemChangePermissions_Click(object sender, EventArgs e)
        {
            Revu.Application.DocumentChangeSecurity(false);
        }

        private void toolStripButtonShiftKey_Click(object sender, EventArgs e)
        {
            // The new state is the opposite of the button's checked state; RefreshDisplay later
            // re-checks the button from the input manager, and the canvas is invalidated so it
            // redraws.
            bool isDown = !toolStripButtonShiftKey.Checked;
            Revu.Application.InputManager.SetSHIFTDown(isDown);
            Revu.Application.ActiveDocumentCanvas.Invalidate();
        }

        private void ToolStripMenuItemDimmerClick(object sender, EventArgs e)
        {
            // Any sender other than the ten dimmer items leaves percent at 0, and the method
            // returns without changes.
            int percent = 0;

            if (sender == toolStripMenuItemDimmer10)
                percent = 10;
            else if (sender == toolStripMenuItemDimmer20)
                percent = 20;
            else if (sender == toolStripMenuItemDimmer30)
                percent = 30;
            else if (sender == toolStripMenuItemDimmer40)
                percent = 40;
            else if (sender == toolStripMenuItemDimmer50)
                percent = 50;
            else if (sender == toolStripMenuItemDimmer60)
                percent = 60;
            else if (sender == toolStripMenuItemDimmer70)
                percent = 70;
            else if (sender == toolStripMenuItemDimmer80)
                percent = 80;
            else if (sender == toolStripMenuItemDimmer90)
                percent = 90;
            else if (sender == toolStripMenuItemDimmer100)
                percent = 100;

            if (percent == 0)
            {
                return;
            }
            // The preference is stored for any valid item. If dimming is off it is turned on;
            // otherwise the document is refreshed only when the percentage changed. Example:
            // dimming on at 30, choosing 50 stores 50 and refreshes, while choosing 30 again does
            // nothing visible.
            bool update = !(APreferences.Keg.PageDimPercent == percent);

            APreferences.Keg.PageDimPercent = percent;

            if ( !Revu.Application.ActiveDocumentCanvas.Dimmer ) //basically, to change the dimming pre-set
            {
                Revu.Application.ActiveDocumentCanvas.Dimmer = true;
            }
            else if ( update )
            {
                Revu.Application.RefreshDocument(true);
            }
        }

        private void toolStripSplitButtonDimmer_ButtonClick(object sender, EventArgs e)
        {
            // The split button's main part toggles dimming; the drop-down items pick the level.
            Revu.Application.ActiveDocumentCanvas.Dimmer = !Revu.Application.ActiveDocumentCanvas.Dimmer;
        }

        /// <summary>
        /// Paints the header background across the whole control, then a one-pixel border along the
        /// bottom row.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            Rectangle r = new Rectangle(0, 0, Width, Height);
            DrawingUtil.DrawHeader(e.Graphics, r);

            Pen p = new Pen((ColorUtil.BB_COLOR_TABLE).ToolStripBorder);
            e.Graphics.DrawLine(p, 0, r.Height - 1, r.Width, r.Height - 1);
            p.Dispose();
        }

        /// <summary>
        /// The first two drop-down items are fixed; when any policy exists, index 2 is a separator
        /// and policies follow from index 3. Example: names ["", "A", "B"] become ["A", "B"], items
        /// past index 3 are removed, a separator is added if only the two fixed items remain, then
        /// A and B are appended. With no policies, everything past the two fixed items is removed.
        /// </summary>
        internal void UpdateSecurityMenu()
        {
            ToolStripSplitButton pButton = toolStripSplitButtonSecurity;
            if (pButton == null) return;

            List<string> policyNames = Revu.Application.DocSecurityPolicyManager.DocSecurityPolicyNames;

            if (policyNames.Count > 0 && string.IsNullOrEmpty(policyNames[0]))
            {
                policyNames.RemoveAt(0);
            }

            int startIndex = policyNames.Count > 0 ? 3 : 2;
            while (pButton.DropDown.Items.Count > startIndex)
            {
                pButton.DropDown.Items.RemoveAt(startIndex);
            }

            if (policyNames.Count > 0 && pButton.DropDown.Items.Count == 2)
            {
                pButton.DropDown.Items.Add(new ToolStripSeparator());
            }

            foreach (string policy in policyNames)
            {
                ToolStripMenuItem pItem = new ToolStripMenuItem(policy);
                pItem.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
                // Every policy item shares the manager's OnSetSecurity handler, which receives the
                // clicked item as sender.
                pItem.Click += Revu.Application.DocSecurityPolicyManager.OnSetSecurity;
                pButton.DropDownItems.Add(pItem);
            }
        }

        internal void SetEnabledSecurityMenu(bool pState)
        {
            ToolStripSplitButton pButton = toolStripSplitButtonSecurity;
            if (pButton == null) return;

            // Starting at index 3 leaves the two fixed items and the separator untouched, so only
            // policy items follow pState.
            for (int i = 3; i < pButton.DropDownItems.Count; i++)
            {
                pButton.DropDownItems[i].Enabled = pState;
            }
        }

        private IContainer components = null;
        private ColorUtil.MirilixToolStrip toolStripNavigation;
        private ToolStripButton toolStripButtonFirst;
        private ToolStripButton toolStripButtonPrev;
        private ToolStripTextBox toolStripTextBoxPage;
        private ToolStripButton toolStripButtonNext;
        private ToolStripButton toolStripButtonLast;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton toolStripButtonBackward;
        private ToolStripButton toolStripButtonForward;
        private ColorUtil.MirilixToolStrip toolStripModes;
        private ToolStripButton toolStripButtonUnsplit;
        private ToolStripButton toolStripButtonSplit;
        private ToolStripButton toolStripButtonSinglePage;
        private ToolStripButton toolStripButtonContinuous;
        private ToolStripButton toolStripButtonSideBySide;
        private ToolStripButton toolStripButtonContinuousSbS;
        private ToolStripButton toolStripButtonActualSize;
        private ToolStripButton toolStripButtonFitPage;
        private ToolStripButton toolStripButtonFitWidth;
        private Panel panelLeft;
        private Panel panelRight;
        private ToolStripButton toolStripButtonBlank1;
        private ToolStripButton toolStripButtonBlank2;
        private ToolStripButton toolStripButtonBlank3;
        private ToolStripButton toolStripButtonDocumentProperties;
        private ToolStripButton toolStripButtonShiftKey;
        private ToolStripSplitButton toolStripSplitButtonDimmer;
        private ToolStripMenuItem toolStripMenuItemDimmer10;
        private ToolStripMenuItem toolStripMenuItemDimmer20;
        private ToolStripMenuItem toolStripMenuItemDimmer30;
        private ToolStripMenuItem toolStripMenuItemDimmer40;
        private ToolStripMenuItem toolStripMenuItemDimmer50;
        private ToolStripMenuItem toolStripMenuItemDimmer60;
        private ToolStripMenuItem toolStripMenuItemDimmer70;
        private ToolStripMenuItem toolStripMenuItemDimmer80;
        private ToolStripMenuItem toolStripMenuItemDimmer90;
        private ToolStripMenuItem toolStripMenuItemDimmer100;
        private ToolStripButton toolStripButtonSplitHorizontal;
        private ToolStripSplitButton toolStripSplitButtonProfiles;
        private ToolStripSplitButton toolStripSplitButtonSecurity;
        private ToolStripMenuItem documentSecurityToolStripMenuItem;
        private ToolStripMenuItem changePermissionsToolStripMenuItem;

        /// <summary>
        /// Cached from the dock container in the constructor; the handlers, history moves and
        /// RefreshDisplay all go through it.
        /// </summary>
        private MainWorkspaceContainerControl m_doManager;
        /// <summary>
        /// Back stack with the newest entry at the end.
        /// </summary>
        private List<PDFTabInfo> m_lBackTab;
        /// <summary>
        /// Forward stack with the newest entry at the end; emptied whenever AddForwardHistory
        /// records a new step.
        /// </summary>
        private List<PDFTabInfo> m_lFwdTab;
        /// <summary>
        /// Current context per workspace; Backward and Forward push the displaced entry onto the
        /// opposite stack.
        /// </summary>
        private Dictionary<ViewManager, PDFTabInfo> m_dActiveTab;
        /// <summary>
        /// Page box focus state: 0 unfocused, 1 focused awaiting the first MouseUp, 2 text already
        /// selected.
        /// </summary>
        private int m_tTextBoxFocus;

    }
}
