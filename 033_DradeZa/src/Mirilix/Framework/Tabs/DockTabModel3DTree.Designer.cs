using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Resources;
using Mirilix.Framework;
using Mirilix.Utilities.GUI.TreeListView;

namespace Mirilix.Framework.Tabs
{
	public partial class DockTabModel3DTree : Mirilix.Framework.Dock.DockTab, ICollapsePanelContainer
	{
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(DockTabModel3DTree));
			this.aiv = new CollapsePanel();
			this.ajj = new TextBox();
			this.ail = new TLView();
			this.aim = new Utilities.GUI.Support.ColorUtil.MirilixToolStrip();
			this.ain = new ToolStripButton();
			this.aio = new ToolStripButton();
			this.ais = new ToolStripButton();
			this.aip = new ToolStripButton();
			this.aiq = new ToolStripButton();
			this.air = new ToolStripButton();
			this.aik = new CollapsePanel();
			this.ait = new TLView();
			this.aiu = new Utilities.GUI.Support.ColorUtil.MirilixToolStrip();
			this.aiw = new CollapsePanel();
			this.akf = new Button();
			this.ajf = new Button();
			this.aix = new NumericUpDown();
			this.aiy = new NumericUpDown();
			this.aiz = new NumericUpDown();
			this.aja = new ComboBox();
			this.ajg = new Label();
			this.ajh = new Label();
			this.aji = new Label();
			this.ajb = new Label();
			this.ajc = new Label();
			this.ajd = new Label();
			this.aje = new Label();
			this.ajk = new CollapsePanel();
			this.ake = new Button();
			this.ajx = new Button();
			this.ajy = new Label();
			this.ajz = new Label();
			this.aka = new Label();
			this.akb = new Label();
			this.akc = new Label();
			this.akd = new Label();
			this.ajt = new Label();
			this.aju = new Label();
			this.ajs = new Label();
			this.ajv = new Label();
			this.ajw = new Label();
			this.ajl = new Label();
			this.ajm = new NumericUpDown();
			this.ajn = new NumericUpDown();
			this.ajo = new NumericUpDown();
			this.ajp = new NumericUpDown();
			this.ajq = new NumericUpDown();
			this.ajr = new NumericUpDown();
			this.aiv.SuspendLayout();
			this.aim.SuspendLayout();
			this.aik.SuspendLayout();
			this.aiw.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.aix)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.aiy)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.aiz)).BeginInit();
			this.ajk.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ajm)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ajn)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ajo)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ajp)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ajq)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ajr)).BeginInit();
			this.SuspendLayout();
			// 
			// collapsePanelManageViews
			// 
			this.aiv.Collapsed = false;
			this.aiv.Controls.Add(this.ajj);
			this.aiv.Controls.Add(this.ail);
			this.aiv.Controls.Add(this.aim);
			resources.ApplyResources(this.aiv, "collapsePanelManageViews");
			this.aiv.HeaderPaddingOffset = 0;
			this.aiv.Name = "collapsePanelManageViews";
			this.aiv.SkipSuspendResumeOnCollapseChange = false;
			// 
			// textBoxPhantom
			// 
			resources.ApplyResources(this.ajj, "textBoxPhantom");
			this.ajj.Name = "textBoxPhantom";
			// 
			// tlViewManageViews
			// 
			this.ail.AutoNodeComparison = null;
			this.ail.BackColor = SystemColors.Window;
			this.ail.ChildrenSortComparison = null;
			resources.ApplyResources(this.ail, "tlViewManageViews");
			this.ail.HighlightNode = null;
			this.ail.Name = "tlViewManageViews";
			this.ail.ShowNodesWithNoChildren = false;
			this.ail.SortChildren = false;
			this.ail.SortItems = false;
			// 
			// toolStripManageViews
			// 
			this.aim.AllowDrop = true;
			this.aim.GripStyle = ToolStripGripStyle.Hidden;
			this.aim.ImageScalingSize = new Size(20, 20);
			this.aim.Items.AddRange(new ToolStripItem[] {
            this.ain,
            this.aio,
            this.ais,
            this.aip,
            this.aiq,
            this.air});
			resources.ApplyResources(this.aim, "toolStripManageViews");
			this.aim.Name = "toolStripManageViews";
			// 
			// toolStripButtonCreateNewView
			// 
			this.ain.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.ain.Image = global::Mirilix.Properties.Resources.plus;
			resources.ApplyResources(this.ain, "toolStripButtonCreateNewView");
			this.ain.Name = "toolStripButtonCreateNewView";
			this.ain.Click += new System.EventHandler(this.toolStripButtonCreateNewView_Click);
			// 
			// toolStripButtonDeleteView
			// 
			this.aio.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.aio.Image = global::Mirilix.Properties.Resources.delete;
			resources.ApplyResources(this.aio, "toolStripButtonDeleteView");
			this.aio.Name = "toolStripButtonDeleteView";
			this.aio.Click += new System.EventHandler(this.toolStripButtonDeleteView_Click);
			// 
			// toolStripButtonViewSettings
			// 
			this.ais.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.ais.Image = global::Mirilix.Properties.Resources.properties;
			resources.ApplyResources(this.ais, "toolStripButtonViewSettings");
			this.ais.Name = "toolStripButtonViewSettings";
			this.ais.Click += new System.EventHandler(this.toolStripButtonViewSettings_Click);
			// 
			// toolStripButtonPreviousView
			// 
			this.aip.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.aip.Image = global::Mirilix.Properties.Resources.nav_previous;
			resources.ApplyResources(this.aip, "toolStripButtonPreviousView");
			this.aip.Name = "toolStripButtonPreviousView";
			this.aip.Click += new System.EventHandler(this.toolStripButtonPreviousView_Click);
			// 
			// toolStripButtonNextView
			// 
			this.aiq.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.aiq.Image = global::Mirilix.Properties.Resources.nav_next;
			resources.ApplyResources(this.aiq, "toolStripButtonNextView");
			this.aiq.Name = "toolStripButtonNextView";
			this.aiq.Click += new System.EventHandler(this.toolStripButtonNextView_Click);
			// 
			// toolStripButtonDefaultView
			// 
			this.air.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.air.Image = global::Mirilix.Properties.Resources._3d_views;
			resources.ApplyResources(this.air, "toolStripButtonDefaultView");
			this.air.Name = "toolStripButtonDefaultView";
			this.air.Click += new System.EventHandler(this.toolStripButtonDefaultView_Click);
			// 
			// collapsePanel3DModelTree
			// 
			this.aik.Collapsed = false;
			this.aik.Controls.Add(this.ait);
			this.aik.Controls.Add(this.aiu);
			resources.ApplyResources(this.aik, "collapsePanel3DModelTree");
			this.aik.HeaderPaddingOffset = 0;
			this.aik.Name = "collapsePanel3DModelTree";
			this.aik.SkipSuspendResumeOnCollapseChange = false;
			// 
			// tlView3DModelTree
			// 
			this.ait.AutoNodeComparison = null;
			this.ait.BackColor = SystemColors.Window;
			this.ait.ChildrenSortComparison = null;
			resources.ApplyResources(this.ait, "tlView3DModelTree");
			this.ait.HighlightNode = null;
			this.ait.Name = "tlView3DModelTree";
			this.ait.ShowNodesWithNoChildren = false;
			this.ait.SortChildren = false;
			this.ait.SortItems = false;
			// 
			// toolStrip3DModelTree
			// 
			this.aiu.AllowDrop = true;
			this.aiu.GripStyle = ToolStripGripStyle.Hidden;
			this.aiu.ImageScalingSize = new Size(20, 20);
			resources.ApplyResources(this.aiu, "toolStrip3DModelTree");
			this.aiu.Name = "toolStrip3DModelTree";
			// 
			// collapsePanelCrossSection
			// 
			this.aiw.Collapsed = false;
			this.aiw.Controls.Add(this.akf);
			this.aiw.Controls.Add(this.ajf);
			this.aiw.Controls.Add(this.aix);
			this.aiw.Controls.Add(this.aiy);
			this.aiw.Controls.Add(this.aiz);
			this.aiw.Controls.Add(this.aja);
			this.aiw.Controls.Add(this.ajg);
			this.aiw.Controls.Add(this.ajh);
			this.aiw.Controls.Add(this.aji);
			this.aiw.Controls.Add(this.ajb);
			this.aiw.Controls.Add(this.ajc);
			this.aiw.Controls.Add(this.ajd);
			this.aiw.Controls.Add(this.aje);
			resources.ApplyResources(this.aiw, "collapsePanelCrossSection");
			this.aiw.HeaderPaddingOffset = 8;
			this.aiw.Name = "collapsePanelCrossSection";
			this.aiw.SkipSuspendResumeOnCollapseChange = false;
			this.aiw.MouseDown += new MouseEventHandler(this.collapsePanelCrossSection_MouseDown);
			this.aiw.MouseLeave += new EventHandler(this.collapsePanelCrossSection_MouseLeave);
			this.aiw.MouseMove += new MouseEventHandler(this.collapsePanelCrossSection_MouseMove);
			this.aiw.MouseUp += new MouseEventHandler(this.collapsePanelCrossSection_MouseUp);
			// 
			// buttonCrossSectionProperties
			// 
			resources.ApplyResources(this.ajf, "buttonCrossSectionProperties");
			this.ajf.Name = "buttonCrossSectionProperties";
			this.ajf.UseVisualStyleBackColor = true;
			this.ajf.Click += new System.EventHandler(this.buttonCrossSectionProperties_Click);
			// 
			// numericUpDownCrossSectionTilt2
			// 
			this.aix.DecimalPlaces = 2;
			resources.ApplyResources(this.aix, "numericUpDownCrossSectionTilt2");
			this.aix.Maximum = new decimal(new int[] {
            180,
            0,
            0,
            0});
			this.aix.Minimum = new decimal(new int[] {
            180,
            0,
            0,
            -2147483648});
			this.aix.Name = "numericUpDownCrossSectionTilt2";
			this.aix.ValueChanged += new System.EventHandler(this.numericUpDownCrossSectionTilt2_ValueChanged);
			// 
			// numericUpDownCrossSectionTilt1
			// 
			this.aiy.DecimalPlaces = 2;
			resources.ApplyResources(this.aiy, "numericUpDownCrossSectionTilt1");
			this.aiy.Maximum = new decimal(new int[] {
            180,
            0,
            0,
            0});
			this.aiy.Minimum = new decimal(new int[] {
            180,
            0,
            0,
            -2147483648});
			this.aiy.Name = "numericUpDownCrossSectionTilt1";
			this.aiy.ValueChanged += new System.EventHandler(this.numericUpDownCrossSectionTilt1_ValueChanged);
			// 
			// numericUpDownCrossSectionOffset
			// 
			this.aiz.DecimalPlaces = 2;
			resources.ApplyResources(this.aiz, "numericUpDownCrossSectionOffset");
			this.aiz.Maximum = new decimal(new int[] {
            300,
            0,
            0,
            0});
			this.aiz.Minimum = new decimal(new int[] {
            300,
            0,
            0,
            -2147483648});
			this.aiz.Name = "numericUpDownCrossSectionOffset";
			this.aiz.ValueChanged += new System.EventHandler(this.numericUpDownCrossSectionOffset_ValueChanged);
			// 
			// comboBoxCrossSectionPlane
			// 
			this.aja.DropDownStyle = ComboBoxStyle.DropDownList;
			this.aja.FormattingEnabled = true;
			this.aja.Items.AddRange(new object[] {
            resources.GetString("comboBoxCrossSectionPlane.Items"),
            resources.GetString("comboBoxCrossSectionPlane.Items1"),
            resources.GetString("comboBoxCrossSectionPlane.Items2"),
            resources.GetString("comboBoxCrossSectionPlane.Items3"),
            resources.GetString("comboBoxCrossSectionPlane.Items4"),
            resources.GetString("comboBoxCrossSectionPlane.Items5")});
			resources.ApplyResources(this.aja, "comboBoxCrossSectionPlane");
			this.aja.Name = "comboBoxCrossSectionPlane";
			this.aja.SelectedIndexChanged += new System.EventHandler(this.comboBoxCrossSectionPlane_SelectedIndexChanged);
			// 
			// labelCrossSectionDegrees2
			// 
			resources.ApplyResources(this.ajg, "labelCrossSectionDegrees2");
			this.ajg.Name = "labelCrossSectionDegrees2";
			// 
			// labelCrossSectionDegrees1
			// 
			resources.ApplyResources(this.ajh, "labelCrossSectionDegrees1");
			this.ajh.Name = "labelCrossSectionDegrees1";
			// 
			// labelCrossSectionPercent
			// 
			resources.ApplyResources(this.aji, "labelCrossSectionPercent");
			this.aji.Name = "labelCrossSectionPercent";
			// 
			// labelCrossSectionTilt2
			// 
			resources.ApplyResources(this.ajb, "labelCrossSectionTilt2");
			this.ajb.Name = "labelCrossSectionTilt2";
			// 
			// labelCrossSectionTilt
			// 
			resources.ApplyResources(this.ajc, "labelCrossSectionTilt");
			this.ajc.Name = "labelCrossSectionTilt";
			// 
			// labelCrossSectionOffset
			// 
			resources.ApplyResources(this.ajd, "labelCrossSectionOffset");
			this.ajd.Name = "labelCrossSectionOffset";
			// 
			// labelCrossSectionPlane
			// 
			resources.ApplyResources(this.aje, "labelCrossSectionPlane");
			this.aje.Name = "labelCrossSectionPlane";
			// 
			// collapsePanelSectionBox
			// 
			this.ajk.BackColor = SystemColors.Control;
			this.ajk.Collapsed = false;
			this.ajk.Controls.Add(this.ake);
			this.ajk.Controls.Add(this.ajx);
			this.ajk.Controls.Add(this.ajy);
			this.ajk.Controls.Add(this.ajz);
			this.ajk.Controls.Add(this.aka);
			this.ajk.Controls.Add(this.akb);
			this.ajk.Controls.Add(this.akc);
			this.ajk.Controls.Add(this.akd);
			this.ajk.Controls.Add(this.ajt);
			this.ajk.Controls.Add(this.aju);
			this.ajk.Controls.Add(this.ajs);
			this.ajk.Controls.Add(this.ajv);
			this.ajk.Controls.Add(this.ajw);
			this.ajk.Controls.Add(this.ajl);
			this.ajk.Controls.Add(this.ajm);
			this.ajk.Controls.Add(this.ajn);
			this.ajk.Controls.Add(this.ajo);
			this.ajk.Controls.Add(this.ajp);
			this.ajk.Controls.Add(this.ajq);
			this.ajk.Controls.Add(this.ajr);
			resources.ApplyResources(this.ajk, "collapsePanelSectionBox");
			this.ajk.HeaderPaddingOffset = 8;
			this.ajk.Name = "collapsePanelSectionBox";
			this.ajk.SkipSuspendResumeOnCollapseChange = false;
			// 
			// buttonSectionBoxReset
			// 
			resources.ApplyResources(this.ake, "buttonSectionBoxReset");
			this.ake.Name = "buttonSectionBoxReset";
			this.ake.UseVisualStyleBackColor = true;
			this.ake.Click += new System.EventHandler(this.buttonSectionBoxReset_Click);
			// 
			// buttonSectionBoxProperties
			// 
			resources.ApplyResources(this.ajx, "buttonSectionBoxProperties");
			this.ajx.Name = "buttonSectionBoxProperties";
			this.ajx.UseVisualStyleBackColor = true;
			this.ajx.Click += new System.EventHandler(this.buttonCrossSectionProperties_Click);
			// 
			// labelSectionBoxNXPercent
			// 
			resources.ApplyResources(this.ajy, "labelSectionBoxNXPercent");
			this.ajy.Name = "labelSectionBoxNXPercent";
			// 
			// labelSectionBoxNYPercent
			// 
			resources.ApplyResources(this.ajz, "labelSectionBoxNYPercent");
			this.ajz.Name = "labelSectionBoxNYPercent";
			// 
			// labelSectionBoxNZPercent
			// 
			resources.ApplyResources(this.aka, "labelSectionBoxNZPercent");
			this.aka.Name = "labelSectionBoxNZPercent";
			// 
			// labelSectionBoxPZPercent
			// 
			resources.ApplyResources(this.akb, "labelSectionBoxPZPercent");
			this.akb.Name = "labelSectionBoxPZPercent";
			// 
			// labelSectionBoxPYPercent
			// 
			resources.ApplyResources(this.akc, "labelSectionBoxPYPercent");
			this.akc.Name = "labelSectionBoxPYPercent";
			// 
			// labelSectionBoxPXPercent
			// 
			resources.ApplyResources(this.akd, "labelSectionBoxPXPercent");
			this.akd.Name = "labelSectionBoxPXPercent";
			// 
			// labelSectionBoxNZ
			// 
			resources.ApplyResources(this.ajt, "labelSectionBoxNZ");
			this.ajt.Name = "labelSectionBoxNZ";
			// 
			// labelSectionBoxNY
			// 
			resources.ApplyResources(this.aju, "labelSectionBoxNY");
			this.aju.Name = "labelSectionBoxNY";
			// 
			// labelSectionBoxNX
			// 
			resources.ApplyResources(this.ajs, "labelSectionBoxNX");
			this.ajs.Name = "labelSectionBoxNX";
			// 
			// labelSectionBoxPZ
			// 
			resources.ApplyResources(this.ajv, "labelSectionBoxPZ");
			this.ajv.Name = "labelSectionBoxPZ";
			// 
			// labelSectionBoxPY
			// 
			resources.ApplyResources(this.ajw, "labelSectionBoxPY");
			this.ajw.Name = "labelSectionBoxPY";
			// 
			// labelSectionBoxPX
			// 
			resources.ApplyResources(this.ajl, "labelSectionBoxPX");
			this.ajl.Name = "labelSectionBoxPX";
			// 
			// numericUpDownSectionBoxPZ
			// 
			this.ajm.DecimalPlaces = 2;
			resources.ApplyResources(this.ajm, "numericUpDownSectionBoxPZ");
			this.ajm.Maximum = new decimal(new int[] {
            300,
            0,
            0,
            0});
			this.ajm.Minimum = new decimal(new int[] {
            300,
            0,
            0,
            -2147483648});
			this.ajm.Name = "numericUpDownSectionBoxPZ";
			this.ajm.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
			this.ajm.ValueChanged += new System.EventHandler(this.numericUpDownSectionBoxPZ_ValueChanged);
			// 
			// numericUpDownSectionBoxPY
			// 
			this.ajn.DecimalPlaces = 2;
			resources.ApplyResources(this.ajn, "numericUpDownSectionBoxPY");
			this.ajn.Maximum = new decimal(new int[] {
            300,
            0,
            0,
            0});
			this.ajn.Minimum = new decimal(new int[] {
            300,
            0,
            0,
            -2147483648});
			this.ajn.Name = "numericUpDownSectionBoxPY";
			this.ajn.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
			this.ajn.ValueChanged += new System.EventHandler(this.numericUpDownSectionBoxPY_ValueChanged);
			// 
			// numericUpDownSectionBoxPX
			// 
			this.ajo.DecimalPlaces = 2;
			resources.ApplyResources(this.ajo, "numericUpDownSectionBoxPX");
			this.ajo.Maximum = new decimal(new int[] {
            300,
            0,
            0,
            0});
			this.ajo.Minimum = new decimal(new int[] {
            300,
            0,
            0,
            -2147483648});
			this.ajo.Name = "numericUpDownSectionBoxPX";
			this.ajo.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
			this.ajo.ValueChanged += new System.EventHandler(this.numericUpDownSectionBoxPX_ValueChanged);
			// 
			// numericUpDownSectionBoxNZ
			// 
			this.ajp.DecimalPlaces = 2;
			resources.ApplyResources(this.ajp, "numericUpDownSectionBoxNZ");
			this.ajp.Maximum = new decimal(new int[] {
            300,
            0,
            0,
            0});
			this.ajp.Minimum = new decimal(new int[] {
            300,
            0,
            0,
            -2147483648});
			this.ajp.Name = "numericUpDownSectionBoxNZ";
			this.ajp.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
			this.ajp.ValueChanged += new System.EventHandler(this.numericUpDownSectionBoxNZ_ValueChanged);
			// 
			// numericUpDownSectionBoxNY
			// 
			this.ajq.DecimalPlaces = 2;
			resources.ApplyResources(this.ajq, "numericUpDownSectionBoxNY");
			this.ajq.Maximum = new decimal(new int[] {
            300,
            0,
            0,
            0});
			this.ajq.Minimum = new decimal(new int[] {
            300,
            0,
            0,
            -2147483648});
			this.ajq.Name = "numericUpDownSectionBoxNY";
			this.ajq.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
			this.ajq.ValueChanged += new System.EventHandler(this.numericUpDownSectionBoxNY_ValueChanged);
			// 
			// numericUpDownSectionBoxNX
			// 
			this.ajr.DecimalPlaces = 2;
			resources.ApplyResources(this.ajr, "numericUpDownSectionBoxNX");
			this.ajr.Maximum = new decimal(new int[] {
            300,
            0,
            0,
            0});
			this.ajr.Minimum = new decimal(new int[] {
            300,
            0,
            0,
            -2147483648});
			this.ajr.Name = "numericUpDownSectionBoxNX";
			this.ajr.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
			this.ajr.ValueChanged += new System.EventHandler(this.numericUpDownSectionBoxNX_ValueChanged);
			// 
			// buttonCrossSectionReset
			// 
			resources.ApplyResources(this.akf, "buttonCrossSectionReset");
			this.akf.Name = "buttonCrossSectionReset";
			this.akf.UseVisualStyleBackColor = true;
			this.akf.Click += new System.EventHandler(this.buttonCrossSectionReset_Click);
			// 
			// DockTabModel3DTree
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.aik);
			this.Controls.Add(this.ajk);
			this.Controls.Add(this.aiw);
			this.Controls.Add(this.aiv);
			this.Name = "DockTabModel3DTree";
			this.aiv.ResumeLayout(false);
			this.aiv.PerformLayout();
			this.aim.ResumeLayout(false);
			this.aim.PerformLayout();
			this.aik.ResumeLayout(false);
			this.aik.PerformLayout();
			this.aiw.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.aix)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.aiy)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.aiz)).EndInit();
			this.ajk.ResumeLayout(false);
			this.ajk.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.ajm)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ajn)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ajo)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ajp)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ajq)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ajr)).EndInit();
			this.ResumeLayout(false);

		}
	}
}
