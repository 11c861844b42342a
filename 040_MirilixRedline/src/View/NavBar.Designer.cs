namespace Mirilix.Redline.View
{
    partial class NavBar
    {
        /// <summary>Required designer variable.</summary>
        private System.ComponentModel.IContainer components;

        /// <summary>Clean up any resources being used.</summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NavBar));
            this.toolStripNavigation = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonFirst = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonPrev = new System.Windows.Forms.ToolStripButton();
            this.toolStripTextBoxPage = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripButtonNext = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonLast = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonBackward = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonForward = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonBlank3 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonShiftKey = new System.Windows.Forms.ToolStripButton();
            this.toolStripSplitButtonDimmer = new System.Windows.Forms.ToolStripSplitButton();
            this.toolStripMenuItemDimmer10 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemDimmer20 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemDimmer30 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemDimmer40 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemDimmer50 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemDimmer60 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemDimmer70 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemDimmer80 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemDimmer90 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemDimmer100 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripButtonDocumentProperties = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonSecurity = new System.Windows.Forms.ToolStripButton();
            this.toolbarModes = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonUnsplit = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonSplit = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonSplitHorizontal = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonBlank1 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonSinglePage = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonContinuous = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonSideBySide = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonContinuousSbS = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonBlank2 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonActualSize = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonFitPage = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonFitWidth = new System.Windows.Forms.ToolStripButton();
            this.panelLeft = new System.Windows.Forms.Panel();
            this.panelRight = new System.Windows.Forms.Panel();
            this.toolStripNavigation.SuspendLayout();
            this.toolbarModes.SuspendLayout();
            this.panelLeft.SuspendLayout();
            this.panelRight.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripNavigation
            // 
            resources.ApplyResources(this.toolStripNavigation, "toolStripNavigation");
            this.toolStripNavigation.GripMargin = new System.Windows.Forms.Padding(1);
            this.toolStripNavigation.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripNavigation.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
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
            this.toolStripSplitButtonDimmer,
            this.toolStripButtonDocumentProperties,
            this.toolStripButtonSecurity});
            this.toolStripNavigation.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStripNavigation.MinimumSize = new System.Drawing.Size(0, 26);
            this.toolStripNavigation.Name = "toolStripNavigation";
            this.toolStripNavigation.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // toolStripButtonFirst
            // 
            this.toolStripButtonFirst.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonFirst.Image = global::Mirilix.Redline.Properties.Resources.firstpage;
            resources.ApplyResources(this.toolStripButtonFirst, "toolStripButtonFirst");
            this.toolStripButtonFirst.Name = "toolStripButtonFirst";
            this.toolStripButtonFirst.Click += new System.EventHandler(this.toolStripFirst_Click);
            // 
            // toolStripButtonPrev
            // 
            this.toolStripButtonPrev.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonPrev.Image = global::Mirilix.Redline.Properties.Resources.prevpage;
            resources.ApplyResources(this.toolStripButtonPrev, "toolStripButtonPrev");
            this.toolStripButtonPrev.Name = "toolStripButtonPrev";
            this.toolStripButtonPrev.Click += new System.EventHandler(this.toolStripPrev_Click);
            // 
            // toolStripTextBoxPage
            // 
            resources.ApplyResources(this.toolStripTextBoxPage, "toolStripTextBoxPage");
            this.toolStripTextBoxPage.Name = "toolStripTextBoxPage";
            this.toolStripTextBoxPage.Enter += new System.EventHandler(this.toolStripPageTextBox_OnGotFocus);
            this.toolStripTextBoxPage.Leave += new System.EventHandler(this.toolStripPageTextBox_OnLostFocus);
            this.toolStripTextBoxPage.MouseUp += new System.Windows.Forms.MouseEventHandler(this.toolStripPageTextBox_OnMouseUp);
            this.toolStripTextBoxPage.KeyUp += new System.Windows.Forms.KeyEventHandler(this.toolStripPageTextBox_OnKeyUp);
            // 
            // toolStripButtonNext
            // 
            this.toolStripButtonNext.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonNext.Image = global::Mirilix.Redline.Properties.Resources.nextpage;
            resources.ApplyResources(this.toolStripButtonNext, "toolStripButtonNext");
            this.toolStripButtonNext.Name = "toolStripButtonNext";
            this.toolStripButtonNext.Click += new System.EventHandler(this.toolStripNext_Click);
            // 
            // toolStripButtonLast
            // 
            this.toolStripButtonLast.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonLast.Image = global::Mirilix.Redline.Properties.Resources.lastpage;
            resources.ApplyResources(this.toolStripButtonLast, "toolStripButtonLast");
            this.toolStripButtonLast.Name = "toolStripButtonLast";
            this.toolStripButtonLast.Click += new System.EventHandler(this.toolStripLast_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // toolStripButtonBackward
            // 
            this.toolStripButtonBackward.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonBackward.Image = global::Mirilix.Redline.Properties.Resources.backward;
            resources.ApplyResources(this.toolStripButtonBackward, "toolStripButtonBackward");
            this.toolStripButtonBackward.Name = "toolStripButtonBackward";
            this.toolStripButtonBackward.Click += new System.EventHandler(this.toolStripBackward_Click);
            // 
            // toolStripButtonForward
            // 
            this.toolStripButtonForward.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonForward.Image = global::Mirilix.Redline.Properties.Resources.forward;
            resources.ApplyResources(this.toolStripButtonForward, "toolStripButtonForward");
            this.toolStripButtonForward.Name = "toolStripButtonForward";
            this.toolStripButtonForward.Click += new System.EventHandler(this.toolStripForward_Click);
            // 
            // toolStripButtonBlank3
            // 
            this.toolStripButtonBlank3.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.None;
            resources.ApplyResources(this.toolStripButtonBlank3, "toolStripButtonBlank3");
            this.toolStripButtonBlank3.Name = "toolStripButtonBlank3";
            // 
            // toolStripButtonShiftKey
            // 
            this.toolStripButtonShiftKey.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonShiftKey.Image = global::Mirilix.Redline.Properties.Resources.shiftkey;
            resources.ApplyResources(this.toolStripButtonShiftKey, "toolStripButtonShiftKey");
            this.toolStripButtonShiftKey.Name = "toolStripButtonShiftKey";
            this.toolStripButtonShiftKey.Click += new System.EventHandler(this.toolStripShiftKey_Click);
            // 
            // toolStripSplitButtonDimmer
            // 
            this.toolStripSplitButtonDimmer.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripSplitButtonDimmer.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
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
            this.toolStripSplitButtonDimmer.Image = global::Mirilix.Redline.Properties.Resources.uncheckeddim;
            resources.ApplyResources(this.toolStripSplitButtonDimmer, "toolStripSplitButtonDimmer");
            this.toolStripSplitButtonDimmer.Name = "toolStripSplitButtonDimmer";
            this.toolStripSplitButtonDimmer.ButtonClick += new System.EventHandler(this.toolStripSplitButtonDimmer_Click);
            // 
            // toolStripMenuItemDimmer10
            // 
            this.toolStripMenuItemDimmer10.Name = "toolStripMenuItemDimmer10";
            resources.ApplyResources(this.toolStripMenuItemDimmer10, "toolStripMenuItemDimmer10");
            this.toolStripMenuItemDimmer10.Click += new System.EventHandler(this.toolStripSplitButtonDimmerItem_Click);
            // 
            // toolStripMenuItemDimmer20
            // 
            this.toolStripMenuItemDimmer20.Name = "toolStripMenuItemDimmer20";
            resources.ApplyResources(this.toolStripMenuItemDimmer20, "toolStripMenuItemDimmer20");
            this.toolStripMenuItemDimmer20.Click += new System.EventHandler(this.toolStripSplitButtonDimmerItem_Click);
            // 
            // toolStripMenuItemDimmer30
            // 
            this.toolStripMenuItemDimmer30.Name = "toolStripMenuItemDimmer30";
            resources.ApplyResources(this.toolStripMenuItemDimmer30, "toolStripMenuItemDimmer30");
            this.toolStripMenuItemDimmer30.Click += new System.EventHandler(this.toolStripSplitButtonDimmerItem_Click);
            // 
            // toolStripMenuItemDimmer40
            // 
            this.toolStripMenuItemDimmer40.Name = "toolStripMenuItemDimmer40";
            resources.ApplyResources(this.toolStripMenuItemDimmer40, "toolStripMenuItemDimmer40");
            this.toolStripMenuItemDimmer40.Click += new System.EventHandler(this.toolStripSplitButtonDimmerItem_Click);
            // 
            // toolStripMenuItemDimmer50
            // 
            this.toolStripMenuItemDimmer50.Name = "toolStripMenuItemDimmer50";
            resources.ApplyResources(this.toolStripMenuItemDimmer50, "toolStripMenuItemDimmer50");
            this.toolStripMenuItemDimmer50.Click += new System.EventHandler(this.toolStripSplitButtonDimmerItem_Click);
            // 
            // toolStripMenuItemDimmer60
            // 
            this.toolStripMenuItemDimmer60.Name = "toolStripMenuItemDimmer60";
            resources.ApplyResources(this.toolStripMenuItemDimmer60, "toolStripMenuItemDimmer60");
            this.toolStripMenuItemDimmer60.Click += new System.EventHandler(this.toolStripSplitButtonDimmerItem_Click);
            // 
            // toolStripMenuItemDimmer70
            // 
            this.toolStripMenuItemDimmer70.Name = "toolStripMenuItemDimmer70";
            resources.ApplyResources(this.toolStripMenuItemDimmer70, "toolStripMenuItemDimmer70");
            this.toolStripMenuItemDimmer70.Click += new System.EventHandler(this.toolStripSplitButtonDimmerItem_Click);
            // 
            // toolStripMenuItemDimmer80
            // 
            this.toolStripMenuItemDimmer80.Name = "toolStripMenuItemDimmer80";
            resources.ApplyResources(this.toolStripMenuItemDimmer80, "toolStripMenuItemDimmer80");
            this.toolStripMenuItemDimmer80.Click += new System.EventHandler(this.toolStripSplitButtonDimmerItem_Click);
            // 
            // toolStripMenuItemDimmer90
            // 
            this.toolStripMenuItemDimmer90.Name = "toolStripMenuItemDimmer90";
            resources.ApplyResources(this.toolStripMenuItemDimmer90, "toolStripMenuItemDimmer90");
            this.toolStripMenuItemDimmer90.Click += new System.EventHandler(this.toolStripSplitButtonDimmerItem_Click);
            // 
            // toolStripMenuItemDimmer100
            // 
            this.toolStripMenuItemDimmer100.Name = "toolStripMenuItemDimmer100";
            resources.ApplyResources(this.toolStripMenuItemDimmer100, "toolStripMenuItemDimmer100");
            this.toolStripMenuItemDimmer100.Click += new System.EventHandler(this.toolStripSplitButtonDimmerItem_Click);
            // 
            // toolStripButtonDocumentProperties
            // 
            this.toolStripButtonDocumentProperties.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonDocumentProperties.Image = global::Mirilix.Redline.Properties.Resources.documentproperties;
            resources.ApplyResources(this.toolStripButtonDocumentProperties, "toolStripButtonDocumentProperties");
            this.toolStripButtonDocumentProperties.Name = "toolStripButtonDocumentProperties";
            this.toolStripButtonDocumentProperties.Click += new System.EventHandler(this.toolStripDocumentProperties_Click);
            // 
            // toolStripButtonSecurity
            // 
            this.toolStripButtonSecurity.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonSecurity, "toolStripButtonSecurity");
            this.toolStripButtonSecurity.Name = "toolStripButtonSecurity";
            this.toolStripButtonSecurity.Click += new System.EventHandler(this.toolStripSecurity_Click);
            // 
            // toolbarModes
            // 
            resources.ApplyResources(this.toolbarModes, "toolStripModes");
            this.toolbarModes.GripMargin = new System.Windows.Forms.Padding(1);
            this.toolbarModes.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolbarModes.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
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
            this.toolbarModes.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolbarModes.MinimumSize = new System.Drawing.Size(0, 26);
            this.toolbarModes.Name = "toolStripModes";
            this.toolbarModes.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // toolStripButtonUnsplit
            // 
            this.toolStripButtonUnsplit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonUnsplit.Image = global::Mirilix.Redline.Properties.Resources.unsplit;
            resources.ApplyResources(this.toolStripButtonUnsplit, "toolStripButtonUnsplit");
            this.toolStripButtonUnsplit.Name = "toolStripButtonUnsplit";
            this.toolStripButtonUnsplit.Click += new System.EventHandler(this.toolStripUnsplit_Click);
            // 
            // toolStripButtonSplit
            // 
            this.toolStripButtonSplit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSplit.Image = global::Mirilix.Redline.Properties.Resources.split;
            resources.ApplyResources(this.toolStripButtonSplit, "toolStripButtonSplit");
            this.toolStripButtonSplit.Name = "toolStripButtonSplit";
            this.toolStripButtonSplit.Click += new System.EventHandler(this.toolStripSplit_Click);
            // 
            // toolStripButtonSplitHorizontal
            // 
            this.toolStripButtonSplitHorizontal.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSplitHorizontal.Image = global::Mirilix.Redline.Properties.Resources.splithorizontal;
            resources.ApplyResources(this.toolStripButtonSplitHorizontal, "toolStripButtonSplitHorizontal");
            this.toolStripButtonSplitHorizontal.Name = "toolStripButtonSplitHorizontal";
            this.toolStripButtonSplitHorizontal.Click += new System.EventHandler(this.toolStripUnsplitHorizontal_Click);
            // 
            // toolStripButtonBlank1
            // 
            this.toolStripButtonBlank1.AutoToolTip = false;
            this.toolStripButtonBlank1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.None;
            resources.ApplyResources(this.toolStripButtonBlank1, "toolStripButtonBlank1");
            this.toolStripButtonBlank1.Name = "toolStripButtonBlank1";
            // 
            // toolStripButtonSinglePage
            // 
            this.toolStripButtonSinglePage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSinglePage.Image = global::Mirilix.Redline.Properties.Resources.singlepage;
            resources.ApplyResources(this.toolStripButtonSinglePage, "toolStripButtonSinglePage");
            this.toolStripButtonSinglePage.Name = "toolStripButtonSinglePage";
            this.toolStripButtonSinglePage.Click += new System.EventHandler(this.toolStripSinglePage_Click);
            // 
            // toolStripButtonContinuous
            // 
            this.toolStripButtonContinuous.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonContinuous.Image = global::Mirilix.Redline.Properties.Resources.continuous;
            resources.ApplyResources(this.toolStripButtonContinuous, "toolStripButtonContinuous");
            this.toolStripButtonContinuous.Name = "toolStripButtonContinuous";
            this.toolStripButtonContinuous.Click += new System.EventHandler(this.toolStripContinuous_Click);
            // 
            // toolStripButtonSideBySide
            // 
            this.toolStripButtonSideBySide.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSideBySide.Image = global::Mirilix.Redline.Properties.Resources.sidebyside;
            resources.ApplyResources(this.toolStripButtonSideBySide, "toolStripButtonSideBySide");
            this.toolStripButtonSideBySide.Name = "toolStripButtonSideBySide";
            this.toolStripButtonSideBySide.Click += new System.EventHandler(this.toolStripSideBySide_Click);
            // 
            // toolStripButtonContinuousSbS
            // 
            this.toolStripButtonContinuousSbS.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonContinuousSbS.Image = global::Mirilix.Redline.Properties.Resources.continuoussidebyside;
            resources.ApplyResources(this.toolStripButtonContinuousSbS, "toolStripButtonContinuousSbS");
            this.toolStripButtonContinuousSbS.Name = "toolStripButtonContinuousSbS";
            this.toolStripButtonContinuousSbS.Click += new System.EventHandler(this.toolStripContinuousSbS_Click);
            // 
            // toolStripButtonBlank2
            // 
            this.toolStripButtonBlank2.AutoToolTip = false;
            this.toolStripButtonBlank2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.None;
            resources.ApplyResources(this.toolStripButtonBlank2, "toolStripButtonBlank2");
            this.toolStripButtonBlank2.Name = "toolStripButtonBlank2";
            // 
            // toolStripButtonActualSize
            // 
            this.toolStripButtonActualSize.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonActualSize.Image = global::Mirilix.Redline.Properties.Resources.actualsize;
            resources.ApplyResources(this.toolStripButtonActualSize, "toolStripButtonActualSize");
            this.toolStripButtonActualSize.Name = "toolStripButtonActualSize";
            this.toolStripButtonActualSize.Click += new System.EventHandler(this.toolStripActualSize_Click);
            // 
            // toolStripButtonFitPage
            // 
            this.toolStripButtonFitPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonFitPage.Image = global::Mirilix.Redline.Properties.Resources.fitpage;
            resources.ApplyResources(this.toolStripButtonFitPage, "toolStripButtonFitPage");
            this.toolStripButtonFitPage.Name = "toolStripButtonFitPage";
            this.toolStripButtonFitPage.Click += new System.EventHandler(this.toolStripFitPage_Click);
            // 
            // toolStripButtonFitWidth
            // 
            this.toolStripButtonFitWidth.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonFitWidth.Image = global::Mirilix.Redline.Properties.Resources.fitwidth;
            resources.ApplyResources(this.toolStripButtonFitWidth, "toolStripButtonFitWidth");
            this.toolStripButtonFitWidth.Name = "toolStripButtonFitWidth";
            this.toolStripButtonFitWidth.Click += new System.EventHandler(this.toolStripFitWidth_Click);
            // 
            // panelLeft
            // 
            this.panelLeft.Controls.Add(this.toolbarModes);
            resources.ApplyResources(this.panelLeft, "panelLeft");
            this.panelLeft.Name = "panelLeft";
            // 
            // panelRight
            // 
            this.panelRight.Controls.Add(this.toolStripNavigation);
            resources.ApplyResources(this.panelRight, "panelRight");
            this.panelRight.Name = "panelRight";
            // 
            // NavBar
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelRight);
            this.Controls.Add(this.panelLeft);
            this.Name = "NavBar";
            this.Load += new System.EventHandler(this.Redline_Load);
            this.Resize += new System.EventHandler(this.NavBarPanel_Resize);
            this.toolStripNavigation.ResumeLayout(false);
            this.toolStripNavigation.PerformLayout();
            this.toolbarModes.ResumeLayout(false);
            this.toolbarModes.PerformLayout();
            this.panelLeft.ResumeLayout(false);
            this.panelLeft.PerformLayout();
            this.panelRight.ResumeLayout(false);
            this.panelRight.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion Component Designer generated code

        private System.Windows.Forms.ToolStrip toolStripNavigation;
        private System.Windows.Forms.ToolStripButton toolStripButtonFirst;
        private System.Windows.Forms.ToolStripButton toolStripButtonPrev;
        private System.Windows.Forms.ToolStripTextBox toolStripTextBoxPage;
        private System.Windows.Forms.ToolStripButton toolStripButtonNext;
        private System.Windows.Forms.ToolStripButton toolStripButtonLast;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton toolStripButtonBackward;
        private System.Windows.Forms.ToolStripButton toolStripButtonForward;
        private System.Windows.Forms.ToolStrip toolbarModes;
        private System.Windows.Forms.ToolStripButton toolStripButtonUnsplit;
        private System.Windows.Forms.ToolStripButton toolStripButtonSplit;
        private System.Windows.Forms.ToolStripButton toolStripButtonSinglePage;
        private System.Windows.Forms.ToolStripButton toolStripButtonContinuous;
        private System.Windows.Forms.ToolStripButton toolStripButtonSideBySide;
        private System.Windows.Forms.ToolStripButton toolStripButtonContinuousSbS;
        private System.Windows.Forms.ToolStripButton toolStripButtonActualSize;
        private System.Windows.Forms.ToolStripButton toolStripButtonFitPage;
        private System.Windows.Forms.ToolStripButton toolStripButtonFitWidth;
        private System.Windows.Forms.Panel panelLeft;
        private System.Windows.Forms.Panel panelRight;
        private System.Windows.Forms.ToolStripButton toolStripButtonBlank1;
        private System.Windows.Forms.ToolStripButton toolStripButtonBlank2;
        private System.Windows.Forms.ToolStripButton toolStripButtonBlank3;
        private System.Windows.Forms.ToolStripButton toolStripButtonDocumentProperties;
        private System.Windows.Forms.ToolStripButton toolStripButtonSecurity;
        private System.Windows.Forms.ToolStripButton toolStripButtonShiftKey;
        private System.Windows.Forms.ToolStripSplitButton toolStripSplitButtonDimmer;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDimmer10;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDimmer20;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDimmer30;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDimmer40;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDimmer50;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDimmer60;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDimmer70;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDimmer80;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDimmer90;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDimmer100;
        private System.Windows.Forms.ToolStripButton toolStripButtonSplitHorizontal;
    }
}
