namespace Mirilix.Framework.Dialogs
{
    public partial class Dialog3DView
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labelViewName;
        private System.Windows.Forms.TextBox textBoxViewName;
        private System.Windows.Forms.GroupBox groupBoxCameraProperies;
        private System.Windows.Forms.ComboBox comboBoxProjection;
        private System.Windows.Forms.Label labelProjection;
        private System.Windows.Forms.Button buttonSelect;
        private System.Windows.Forms.Button buttonNew;
        private System.Windows.Forms.GroupBox groupBoxDisplaySettings;
        private System.Windows.Forms.CheckBox checkBoxCrossSectionInfo;
        private System.Windows.Forms.CheckBox checkBoxNodeVisibility;
        private System.Windows.Forms.ComboBox comboBoxRenderMode;
        private System.Windows.Forms.CheckBox checkBoxRenderMode;
        private System.Windows.Forms.ComboBox comboBoxLighting;
        private System.Windows.Forms.CheckBox checkBoxLighting;
        private System.Windows.Forms.Button buttonBackgroundColor;
        private System.Windows.Forms.CheckBox checkBoxBackgroundColor;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripSelect;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemSelectModel;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemSelectFace;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemSelect3Points;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemFixToPart;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemTargetPoint;
        private System.Windows.Forms.Label labelPosition;

        #region LIC:Winforms 

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Dialog3DView));
            this.labelViewName = new System.Windows.Forms.Label();
            this.textBoxViewName = new System.Windows.Forms.TextBox();
            this.groupBoxCameraProperies = new System.Windows.Forms.GroupBox();
            this.labelPosition = new System.Windows.Forms.Label();
            this.buttonSelect = new System.Windows.Forms.Button();
            this.labelProjection = new System.Windows.Forms.Label();
            this.comboBoxProjection = new System.Windows.Forms.ComboBox();
            this.buttonNew = new System.Windows.Forms.Button();
            this.groupBoxDisplaySettings = new System.Windows.Forms.GroupBox();
            this.checkBoxCrossSectionInfo = new System.Windows.Forms.CheckBox();
            this.checkBoxNodeVisibility = new System.Windows.Forms.CheckBox();
            this.comboBoxRenderMode = new System.Windows.Forms.ComboBox();
            this.checkBoxRenderMode = new System.Windows.Forms.CheckBox();
            this.comboBoxLighting = new System.Windows.Forms.ComboBox();
            this.checkBoxLighting = new System.Windows.Forms.CheckBox();
            this.buttonBackgroundColor = new System.Windows.Forms.Button();
            this.checkBoxBackgroundColor = new System.Windows.Forms.CheckBox();
            this.contextMenuStripSelect = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemSelectModel = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemSelectFace = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemSelect3Points = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemFixToPart = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemTargetPoint = new System.Windows.Forms.ToolStripMenuItem();
            this.groupBoxCameraProperies.SuspendLayout();
            this.groupBoxDisplaySettings.SuspendLayout();
            this.contextMenuStripSelect.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new System.EventHandler(this.Save);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // labelViewName
            // 
            resources.ApplyResources(this.labelViewName, "labelViewName");
            this.labelViewName.Name = "labelViewName";
            // 
            // textBoxViewName
            // 
            resources.ApplyResources(this.textBoxViewName, "textBoxViewName");
            this.textBoxViewName.Name = "textBoxViewName";
            // 
            // groupBoxCameraProperies
            // 
            resources.ApplyResources(this.groupBoxCameraProperies, "groupBoxCameraProperies");
            this.groupBoxCameraProperies.Controls.Add(this.labelPosition);
            this.groupBoxCameraProperies.Controls.Add(this.buttonSelect);
            this.groupBoxCameraProperies.Controls.Add(this.labelProjection);
            this.groupBoxCameraProperies.Controls.Add(this.comboBoxProjection);
            this.groupBoxCameraProperies.Name = "groupBoxCameraProperies";
            this.groupBoxCameraProperies.TabStop = false;
            // 
            // labelPosition
            // 
            resources.ApplyResources(this.labelPosition, "labelPosition");
            this.labelPosition.Name = "labelPosition";
            // 
            // buttonSelect
            // 
            this.buttonSelect.Image = global::Mirilix.Properties.Resources.down_arrow_16x16;
            resources.ApplyResources(this.buttonSelect, "buttonSelect");
            this.buttonSelect.Name = "buttonSelect";
            this.buttonSelect.UseVisualStyleBackColor = true;
            this.buttonSelect.Click += (s, e) => this.contextMenuStripSelect.Show(this.buttonSelect, 0, this.buttonSelect.Height);
            // 
            // labelProjection
            // 
            resources.ApplyResources(this.labelProjection, "labelProjection");
            this.labelProjection.Name = "labelProjection";
            // 
            // comboBoxProjection
            // 
            this.comboBoxProjection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxProjection.FormattingEnabled = true;
            this.comboBoxProjection.Items.AddRange(new object[] {
            resources.GetString("comboBoxProjection.Items"),
            resources.GetString("comboBoxProjection.Items1")});
            resources.ApplyResources(this.comboBoxProjection, "comboBoxProjection");
            this.comboBoxProjection.Name = "comboBoxProjection";
            // 
            // buttonNew
            // 
            resources.ApplyResources(this.buttonNew, "buttonNew");
            this.buttonNew.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.buttonNew.Name = "buttonNew";
            this.buttonNew.UseVisualStyleBackColor = true;
            this.buttonNew.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // groupBoxDisplaySettings
            // 
            resources.ApplyResources(this.groupBoxDisplaySettings, "groupBoxDisplaySettings");
            this.groupBoxDisplaySettings.Controls.Add(this.checkBoxCrossSectionInfo);
            this.groupBoxDisplaySettings.Controls.Add(this.checkBoxNodeVisibility);
            this.groupBoxDisplaySettings.Controls.Add(this.comboBoxRenderMode);
            this.groupBoxDisplaySettings.Controls.Add(this.checkBoxRenderMode);
            this.groupBoxDisplaySettings.Controls.Add(this.comboBoxLighting);
            this.groupBoxDisplaySettings.Controls.Add(this.checkBoxLighting);
            this.groupBoxDisplaySettings.Controls.Add(this.buttonBackgroundColor);
            this.groupBoxDisplaySettings.Controls.Add(this.checkBoxBackgroundColor);
            this.groupBoxDisplaySettings.Name = "groupBoxDisplaySettings";
            this.groupBoxDisplaySettings.TabStop = false;
            // 
            // checkBoxCrossSectionInfo
            // 
            resources.ApplyResources(this.checkBoxCrossSectionInfo, "checkBoxCrossSectionInfo");
            this.checkBoxCrossSectionInfo.Name = "checkBoxCrossSectionInfo";
            this.checkBoxCrossSectionInfo.UseVisualStyleBackColor = true;
            // 
            // checkBoxNodeVisibility
            // 
            resources.ApplyResources(this.checkBoxNodeVisibility, "checkBoxNodeVisibility");
            this.checkBoxNodeVisibility.Name = "checkBoxNodeVisibility";
            this.checkBoxNodeVisibility.UseVisualStyleBackColor = true;
            this.checkBoxNodeVisibility.CheckedChanged += new System.EventHandler(this.checkBoxNodeVisibility_CheckedChanged);
            // 
            // comboBoxRenderMode
            // 
            this.comboBoxRenderMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRenderMode.DropDownWidth = 180;
            this.comboBoxRenderMode.FormattingEnabled = true;
            this.comboBoxRenderMode.Items.AddRange(new object[] {
            resources.GetString("comboBoxRenderMode.Items"),
            resources.GetString("comboBoxRenderMode.Items1"),
            resources.GetString("comboBoxRenderMode.Items2"),
            resources.GetString("comboBoxRenderMode.Items3"),
            resources.GetString("comboBoxRenderMode.Items4"),
            resources.GetString("comboBoxRenderMode.Items5"),
            resources.GetString("comboBoxRenderMode.Items6"),
            resources.GetString("comboBoxRenderMode.Items7"),
            resources.GetString("comboBoxRenderMode.Items8"),
            resources.GetString("comboBoxRenderMode.Items9"),
            resources.GetString("comboBoxRenderMode.Items10"),
            resources.GetString("comboBoxRenderMode.Items11"),
            resources.GetString("comboBoxRenderMode.Items12"),
            resources.GetString("comboBoxRenderMode.Items13"),
            resources.GetString("comboBoxRenderMode.Items14")});
            resources.ApplyResources(this.comboBoxRenderMode, "comboBoxRenderMode");
            this.comboBoxRenderMode.Name = "comboBoxRenderMode";
            // 
            // checkBoxRenderMode
            // 
            resources.ApplyResources(this.checkBoxRenderMode, "checkBoxRenderMode");
            this.checkBoxRenderMode.Name = "checkBoxRenderMode";
            this.checkBoxRenderMode.UseVisualStyleBackColor = true;
            this.checkBoxRenderMode.CheckedChanged += new System.EventHandler(this.checkBoxRenderMode_CheckedChanged);
            // 
            // comboBoxLighting
            // 
            this.comboBoxLighting.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxLighting.FormattingEnabled = true;
            this.comboBoxLighting.Items.AddRange(new object[] {
            resources.GetString("comboBoxLighting.Items"),
            resources.GetString("comboBoxLighting.Items1"),
            resources.GetString("comboBoxLighting.Items2"),
            resources.GetString("comboBoxLighting.Items3"),
            resources.GetString("comboBoxLighting.Items4"),
            resources.GetString("comboBoxLighting.Items5"),
            resources.GetString("comboBoxLighting.Items6"),
            resources.GetString("comboBoxLighting.Items7"),
            resources.GetString("comboBoxLighting.Items8"),
            resources.GetString("comboBoxLighting.Items9"),
            resources.GetString("comboBoxLighting.Items10"),
            resources.GetString("comboBoxLighting.Items11")});
            resources.ApplyResources(this.comboBoxLighting, "comboBoxLighting");
            this.comboBoxLighting.Name = "comboBoxLighting";
            // 
            // checkBoxLighting
            // 
            resources.ApplyResources(this.checkBoxLighting, "checkBoxLighting");
            this.checkBoxLighting.Name = "checkBoxLighting";
            this.checkBoxLighting.UseVisualStyleBackColor = true;
            this.checkBoxLighting.CheckedChanged += new System.EventHandler(this.checkBoxLighting_CheckedChanged);
            // 
            // buttonBackgroundColor
            // 
            resources.ApplyResources(this.buttonBackgroundColor, "buttonBackgroundColor");
            this.buttonBackgroundColor.Name = "buttonBackgroundColor";
            this.buttonBackgroundColor.UseVisualStyleBackColor = true;
            // 
            // checkBoxBackgroundColor
            // 
            resources.ApplyResources(this.checkBoxBackgroundColor, "checkBoxBackgroundColor");
            this.checkBoxBackgroundColor.Name = "checkBoxBackgroundColor";
            this.checkBoxBackgroundColor.UseVisualStyleBackColor = true;
            this.checkBoxBackgroundColor.CheckedChanged += new System.EventHandler(this.checkBoxBackgroundColor_CheckedChanged);
            // 
            // contextMenuStripSelect
            // 
            this.contextMenuStripSelect.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemSelectModel,
            this.toolStripMenuItemSelectFace,
            this.toolStripMenuItemSelect3Points,
            this.toolStripMenuItemFixToPart,
            this.toolStripMenuItemTargetPoint});
            this.contextMenuStripSelect.Name = "contextMenuStripSelect";
            resources.ApplyResources(this.contextMenuStripSelect, "contextMenuStripSelect");
            // 
            // toolStripMenuItemSelectModel
            // 
            this.toolStripMenuItemSelectModel.Name = "toolStripMenuItemSelectModel";
            resources.ApplyResources(this.toolStripMenuItemSelectModel, "toolStripMenuItemSelectModel");
            // 
            // toolStripMenuItemSelectFace
            // 
            this.toolStripMenuItemSelectFace.Name = "toolStripMenuItemSelectFace";
            resources.ApplyResources(this.toolStripMenuItemSelectFace, "toolStripMenuItemSelectFace");
            // 
            // toolStripMenuItemSelect3Points
            // 
            this.toolStripMenuItemSelect3Points.Name = "toolStripMenuItemSelect3Points";
            resources.ApplyResources(this.toolStripMenuItemSelect3Points, "toolStripMenuItemSelect3Points");
            // 
            // toolStripMenuItemFixToPart
            // 
            this.toolStripMenuItemFixToPart.Name = "toolStripMenuItemFixToPart";
            resources.ApplyResources(this.toolStripMenuItemFixToPart, "toolStripMenuItemFixToPart");
            // 
            // toolStripMenuItemTargetPoint
            // 
            this.toolStripMenuItemTargetPoint.Name = "toolStripMenuItemTargetPoint";
            resources.ApplyResources(this.toolStripMenuItemTargetPoint, "toolStripMenuItemTargetPoint");
            // 
            // Dialog3DView
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.labelViewName);
            this.Controls.Add(this.textBoxViewName);
            this.Controls.Add(this.buttonNew);
            this.Controls.Add(this.groupBoxCameraProperies);
            this.Controls.Add(this.groupBoxDisplaySettings);
            this.Name = "Dialog3DView";
            this.Controls.SetChildIndex(this.groupBoxDisplaySettings, 0);
            this.Controls.SetChildIndex(this.groupBoxCameraProperies, 0);
            this.Controls.SetChildIndex(this.buttonNew, 0);
            this.Controls.SetChildIndex(this.textBoxViewName, 0);
            this.Controls.SetChildIndex(this.labelViewName, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.groupBoxCameraProperies.ResumeLayout(false);
            this.groupBoxDisplaySettings.ResumeLayout(false);
            this.groupBoxDisplaySettings.PerformLayout();
            this.contextMenuStripSelect.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion //winforms
    }
}
