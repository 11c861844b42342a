namespace Mirilix.Framework.Dialogs.Preferences.Panels
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    using Mirilix.Framework.Dependencies;
    using Mirilix.Utilities.GUI.DropDown;

    partial class PreferencePanelGridSnap
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencePanelGridSnap));
            this.groupBoxUnitsAndGrid = new System.Windows.Forms.GroupBox();
            this.labelGridUnits = new System.Windows.Forms.Label();
            this.numericUpDownGridSpacing = new System.Windows.Forms.NumericUpDown();
            this.labelGridSpacing = new System.Windows.Forms.Label();
            this.checkBoxSnapToGrid = new System.Windows.Forms.CheckBox();
            this.checkBoxShowGrid = new System.Windows.Forms.CheckBox();
            this.groupBoxSnapToContent = new System.Windows.Forms.GroupBox();
            this.checkBoxSnapToMarkup = new System.Windows.Forms.CheckBox();
            this.listViewSnap = new System.Windows.Forms.ListView();
            this.columnHeaderSnap = new System.Windows.Forms.ColumnHeader();
            this.labelLow = new System.Windows.Forms.Label();
            this.labelHigh = new System.Windows.Forms.Label();
            this.trackBarSensitivity = new System.Windows.Forms.TrackBar();
            this.buttonSnapColor = new System.Windows.Forms.Button();
            this.labelSnapColor = new System.Windows.Forms.Label();
            this.labelSensitivity = new System.Windows.Forms.Label();
            this.checkBoxSnapToContent = new System.Windows.Forms.CheckBox();
            this.comboBoxUnits = new System.Windows.Forms.ComboBox();
            this.groupBoxUnits = new System.Windows.Forms.GroupBox();
            this.labelUnitsDescription = new System.Windows.Forms.Label();
            this.groupBoxUnitsAndGrid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownGridSpacing)).BeginInit();
            this.groupBoxSnapToContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSensitivity)).BeginInit();
            this.groupBoxUnits.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxUnitsAndGrid
            // 
            resources.ApplyResources(this.groupBoxUnitsAndGrid, "groupBoxUnitsAndGrid");
            this.groupBoxUnitsAndGrid.Controls.Add(this.labelGridUnits);
            this.groupBoxUnitsAndGrid.Controls.Add(this.numericUpDownGridSpacing);
            this.groupBoxUnitsAndGrid.Controls.Add(this.labelGridSpacing);
            this.groupBoxUnitsAndGrid.Controls.Add(this.checkBoxSnapToGrid);
            this.groupBoxUnitsAndGrid.Controls.Add(this.checkBoxShowGrid);
            this.groupBoxUnitsAndGrid.Name = "groupBoxUnitsAndGrid";
            this.groupBoxUnitsAndGrid.TabStop = false;
            // 
            // labelGridUnits
            // 
            resources.ApplyResources(this.labelGridUnits, "labelGridUnits");
            this.labelGridUnits.Name = "labelGridUnits";
            // 
            // numericUpDownGridSpacing
            // 
            this.numericUpDownGridSpacing.DecimalPlaces = 4;
            this.numericUpDownGridSpacing.Increment = new decimal(new int[] {
            25,
            0,
            0,
            196608});
            resources.ApplyResources(this.numericUpDownGridSpacing, "numericUpDownGridSpacing");
            this.numericUpDownGridSpacing.Maximum = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.numericUpDownGridSpacing.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownGridSpacing.Name = "numericUpDownGridSpacing";
            this.numericUpDownGridSpacing.Value = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            // 
            // labelGridSpacing
            // 
            resources.ApplyResources(this.labelGridSpacing, "labelGridSpacing");
            this.labelGridSpacing.Name = "labelGridSpacing";
            // 
            // checkBoxSnapToGrid
            // 
            resources.ApplyResources(this.checkBoxSnapToGrid, "checkBoxSnapToGrid");
            this.checkBoxSnapToGrid.Name = "checkBoxSnapToGrid";
            this.checkBoxSnapToGrid.UseVisualStyleBackColor = true;
            // 
            // checkBoxShowGrid
            // 
            resources.ApplyResources(this.checkBoxShowGrid, "checkBoxShowGrid");
            this.checkBoxShowGrid.Name = "checkBoxShowGrid";
            this.checkBoxShowGrid.UseVisualStyleBackColor = true;
            // 
            // groupBoxSnapToContent
            // 
            this.groupBoxSnapToContent.Controls.Add(this.checkBoxSnapToMarkup);
            this.groupBoxSnapToContent.Controls.Add(this.listViewSnap);
            this.groupBoxSnapToContent.Controls.Add(this.labelLow);
            this.groupBoxSnapToContent.Controls.Add(this.labelHigh);
            this.groupBoxSnapToContent.Controls.Add(this.trackBarSensitivity);
            this.groupBoxSnapToContent.Controls.Add(this.buttonSnapColor);
            this.groupBoxSnapToContent.Controls.Add(this.labelSnapColor);
            this.groupBoxSnapToContent.Controls.Add(this.labelSensitivity);
            this.groupBoxSnapToContent.Controls.Add(this.checkBoxSnapToContent);
            resources.ApplyResources(this.groupBoxSnapToContent, "groupBoxSnapToContent");
            this.groupBoxSnapToContent.Name = "groupBoxSnapToContent";
            this.groupBoxSnapToContent.TabStop = false;
            // 
            // checkBoxSnapToMarkup
            // 
            resources.ApplyResources(this.checkBoxSnapToMarkup, "checkBoxSnapToMarkup");
            this.checkBoxSnapToMarkup.Name = "checkBoxSnapToMarkup";
            this.checkBoxSnapToMarkup.UseVisualStyleBackColor = true;
            this.checkBoxSnapToMarkup.CheckedChanged += new System.EventHandler(this.checkBoxSnapToMarketup_CheckedChanged);
            // 
            // listViewSnap
            // 
            this.listViewSnap.CheckBoxes = true;
            this.listViewSnap.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderSnap});
            this.listViewSnap.FullRowSelect = true;
            this.listViewSnap.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listViewSnap.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewSnap.Items"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewSnap.Items1"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewSnap.Items2"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewSnap.Items3"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewSnap.Items4"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewSnap.Items5"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewSnap.Items6")))});
            resources.ApplyResources(this.listViewSnap, "listViewSnap");
            this.listViewSnap.Name = "listViewSnap";
            this.listViewSnap.UseCompatibleStateImageBehavior = false;
            this.listViewSnap.View = System.Windows.Forms.View.Details;
            // 
            // columnHeaderSnap
            // 
            resources.ApplyResources(this.columnHeaderSnap, "columnHeaderSnap");
            // 
            // labelLow
            // 
            resources.ApplyResources(this.labelLow, "labelLow");
            this.labelLow.Name = "labelLow";
            // 
            // labelHigh
            // 
            resources.ApplyResources(this.labelHigh, "labelHigh");
            this.labelHigh.Name = "labelHigh";
            // 
            // trackBarSensitivity
            // 
            resources.ApplyResources(this.trackBarSensitivity, "trackBarSensitivity");
            this.trackBarSensitivity.Maximum = 25;
            this.trackBarSensitivity.Minimum = 5;
            this.trackBarSensitivity.Name = "trackBarSensitivity";
            this.trackBarSensitivity.TickFrequency = 5;
            this.trackBarSensitivity.Value = 5;
            // 
            // buttonSnapColor
            // 
            resources.ApplyResources(this.buttonSnapColor, "buttonSnapColor");
            this.buttonSnapColor.Name = "buttonSnapColor";
            this.buttonSnapColor.UseVisualStyleBackColor = true;
            // 
            // labelSnapColor
            // 
            resources.ApplyResources(this.labelSnapColor, "labelSnapColor");
            this.labelSnapColor.Name = "labelSnapColor";
            // 
            // labelSensitivity
            // 
            resources.ApplyResources(this.labelSensitivity, "labelSensitivity");
            this.labelSensitivity.Name = "labelSensitivity";
            // 
            // checkBoxSnapToContent
            // 
            resources.ApplyResources(this.checkBoxSnapToContent, "checkBoxSnapToContent");
            this.checkBoxSnapToContent.Name = "checkBoxSnapToContent";
            this.checkBoxSnapToContent.UseVisualStyleBackColor = true;
            this.checkBoxSnapToContent.CheckedChanged += new System.EventHandler(this.checkBoxSnapToContent_CheckedChanged);
            // 
            // comboBoxUnits
            // 
            this.comboBoxUnits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxUnits.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxUnits, "comboBoxUnits");
            this.comboBoxUnits.Name = "comboBoxUnits";
            this.comboBoxUnits.SelectedIndexChanged += new System.EventHandler(this.comboBoxUnits_SelectedIndexChanged);
            // 
            // groupBoxUnits
            // 
            this.groupBoxUnits.Controls.Add(this.labelUnitsDescription);
            this.groupBoxUnits.Controls.Add(this.comboBoxUnits);
            resources.ApplyResources(this.groupBoxUnits, "groupBoxUnits");
            this.groupBoxUnits.Name = "groupBoxUnits";
            this.groupBoxUnits.TabStop = false;
            // 
            // labelUnitsDescription
            // 
            resources.ApplyResources(this.labelUnitsDescription, "labelUnitsDescription");
            this.labelUnitsDescription.Name = "labelUnitsDescription";
            // 
            // PreferencePanelGridSnap
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxUnits);
            this.Controls.Add(this.groupBoxSnapToContent);
            this.Controls.Add(this.groupBoxUnitsAndGrid);
            this.Name = "PreferencePanelGridSnap";
            this.groupBoxUnitsAndGrid.ResumeLayout(false);
            this.groupBoxUnitsAndGrid.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownGridSpacing)).EndInit();
            this.groupBoxSnapToContent.ResumeLayout(false);
            this.groupBoxSnapToContent.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSensitivity)).EndInit();
            this.groupBoxUnits.ResumeLayout(false);
            this.groupBoxUnits.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxUnitsAndGrid;
        private System.Windows.Forms.Label labelGridUnits;
        private System.Windows.Forms.NumericUpDown numericUpDownGridSpacing;
        private System.Windows.Forms.Label labelGridSpacing;
        private System.Windows.Forms.CheckBox checkBoxSnapToGrid;
        private System.Windows.Forms.CheckBox checkBoxShowGrid;
        private System.Windows.Forms.GroupBox groupBoxSnapToContent;
        private System.Windows.Forms.GroupBox groupBoxUnits;
        private System.Windows.Forms.Label labelUnitsDescription;
        private System.Windows.Forms.ComboBox comboBoxUnits;
        private System.Windows.Forms.TrackBar trackBarSensitivity;
        private System.Windows.Forms.Button buttonSnapColor;
        private System.Windows.Forms.Label labelSnapColor;
        private System.Windows.Forms.Label labelSensitivity;
        private System.Windows.Forms.CheckBox checkBoxSnapToContent;
        private Label labelLow;
        private Label labelHigh;
        private ListView listViewSnap;
        private ColumnHeader columnHeaderSnap;
        private CheckBox checkBoxSnapToMarkup;        
    }
}
