namespace NavisworksRibbon.Dialogs
{
    partial class Dialog3DSettings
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Dialog3DSettings));
            this.groupBoxAdd3DContent = new System.Windows.Forms.GroupBox();
            this.labelAddViews = new System.Windows.Forms.Label();
            this.labelUnits = new System.Windows.Forms.Label();
            this.radioButtonLandscape = new System.Windows.Forms.RadioButton();
            this.radioButtonPortrait = new System.Windows.Forms.RadioButton();
            this.comboBoxPageSize = new System.Windows.Forms.ComboBox();
            this.textBoxHeight = new Mirilix.Utilities.GUI.TextBoxEnterKey();
            this.textBoxWidth = new Mirilix.Utilities.GUI.TextBoxEnterKey();
            this.labelHeight = new System.Windows.Forms.Label();
            this.labelWidth = new System.Windows.Forms.Label();
            this.comboBoxAddStandardViews = new System.Windows.Forms.ComboBox();
            this.labelPageSize = new System.Windows.Forms.Label();
            this.groupBoxViews = new System.Windows.Forms.GroupBox();
            this.comboBoxDefaultRenderingMode = new System.Windows.Forms.ComboBox();
            this.labelDefaultRenderingMode = new System.Windows.Forms.Label();
            this.comboBoxDefaultLighting = new System.Windows.Forms.ComboBox();
            this.labelDefaultLighting = new System.Windows.Forms.Label();
            this.buttonBackgroundColor = new System.Windows.Forms.Button();
            this.labelDefaultBackgroundColor = new System.Windows.Forms.Label();
            this.groupBoxSettings = new System.Windows.Forms.GroupBox();
            this.checkBoxExportProperties = new System.Windows.Forms.CheckBox();
            this.checkBoxOpenInViewer = new System.Windows.Forms.CheckBox();
            this.groupBoxAdd3DContent.SuspendLayout();
            this.groupBoxViews.SuspendLayout();
            this.groupBoxSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // groupBoxAdd3DContent
            // 
            resources.ApplyResources(this.groupBoxAdd3DContent, "groupBoxAdd3DContent");
            this.groupBoxAdd3DContent.Controls.Add(this.labelAddViews);
            this.groupBoxAdd3DContent.Controls.Add(this.labelUnits);
            this.groupBoxAdd3DContent.Controls.Add(this.radioButtonLandscape);
            this.groupBoxAdd3DContent.Controls.Add(this.radioButtonPortrait);
            this.groupBoxAdd3DContent.Controls.Add(this.comboBoxPageSize);
            this.groupBoxAdd3DContent.Controls.Add(this.textBoxHeight);
            this.groupBoxAdd3DContent.Controls.Add(this.textBoxWidth);
            this.groupBoxAdd3DContent.Controls.Add(this.labelHeight);
            this.groupBoxAdd3DContent.Controls.Add(this.labelWidth);
            this.groupBoxAdd3DContent.Controls.Add(this.comboBoxAddStandardViews);
            this.groupBoxAdd3DContent.Controls.Add(this.labelPageSize);
            this.groupBoxAdd3DContent.Name = "groupBoxAdd3DContent";
            this.groupBoxAdd3DContent.TabStop = false;
            // 
            // labelAddViews
            // 
            resources.ApplyResources(this.labelAddViews, "labelAddViews");
            this.labelAddViews.Name = "labelAddViews";
            // 
            // labelUnits
            // 
            resources.ApplyResources(this.labelUnits, "labelUnits");
            this.labelUnits.Name = "labelUnits";
            // 
            // radioButtonLandscape
            // 
            resources.ApplyResources(this.radioButtonLandscape, "radioButtonLandscape");
            this.radioButtonLandscape.Name = "radioButtonLandscape";
            this.radioButtonLandscape.TabStop = true;
            this.radioButtonLandscape.UseVisualStyleBackColor = true;
            // 
            // radioButtonPortrait
            // 
            resources.ApplyResources(this.radioButtonPortrait, "radioButtonPortrait");
            this.radioButtonPortrait.Name = "radioButtonPortrait";
            this.radioButtonPortrait.TabStop = true;
            this.radioButtonPortrait.UseVisualStyleBackColor = true;
            this.radioButtonPortrait.CheckedChanged += new System.EventHandler(this.radioButtonPortrait_CheckedChanged);
            // 
            // comboBoxPageSize
            // 
            this.comboBoxPageSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPageSize.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxPageSize, "comboBoxPageSize");
            this.comboBoxPageSize.Name = "comboBoxPageSize";
            this.comboBoxPageSize.SelectedIndexChanged += new System.EventHandler(this.comboBoxPageSize_SelectedIndexChanged);
            // 
            // textBoxHeight
            // 
            resources.ApplyResources(this.textBoxHeight, "textBoxHeight");
            this.textBoxHeight.Name = "textBoxHeight";
            this.textBoxHeight.OnEnterKey += new Mirilix.Utilities.GUI.TextBoxEnterKey.EnterKeyHandler(this.textBoxHeight_OnEnterKey);
            this.textBoxHeight.Leave += new System.EventHandler(this.textBoxHeight_Leave);
            // 
            // textBoxWidth
            // 
            resources.ApplyResources(this.textBoxWidth, "textBoxWidth");
            this.textBoxWidth.Name = "textBoxWidth";
            this.textBoxWidth.OnEnterKey += new Mirilix.Utilities.GUI.TextBoxEnterKey.EnterKeyHandler(this.textBoxWidth_OnEnterKey);
            this.textBoxWidth.Leave += new System.EventHandler(this.textBoxWidth_Leave);
            // 
            // labelHeight
            // 
            resources.ApplyResources(this.labelHeight, "labelHeight");
            this.labelHeight.Name = "labelHeight";
            // 
            // labelWidth
            // 
            resources.ApplyResources(this.labelWidth, "labelWidth");
            this.labelWidth.Name = "labelWidth";
            // 
            // comboBoxAddStandardViews
            // 
            this.comboBoxAddStandardViews.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxAddStandardViews.FormattingEnabled = true;
            this.comboBoxAddStandardViews.Items.AddRange(new object[] {
            resources.GetString("comboBoxAddStandardViews.Items"),
            resources.GetString("comboBoxAddStandardViews.Items1"),
            resources.GetString("comboBoxAddStandardViews.Items2"),
            resources.GetString("comboBoxAddStandardViews.Items3"),
            resources.GetString("comboBoxAddStandardViews.Items4"),
            resources.GetString("comboBoxAddStandardViews.Items5")});
            resources.ApplyResources(this.comboBoxAddStandardViews, "comboBoxAddStandardViews");
            this.comboBoxAddStandardViews.Name = "comboBoxAddStandardViews";
            // 
            // labelPageSize
            // 
            resources.ApplyResources(this.labelPageSize, "labelPageSize");
            this.labelPageSize.Name = "labelPageSize";
            // 
            // groupBoxViews
            // 
            resources.ApplyResources(this.groupBoxViews, "groupBoxViews");
            this.groupBoxViews.Controls.Add(this.comboBoxDefaultRenderingMode);
            this.groupBoxViews.Controls.Add(this.labelDefaultRenderingMode);
            this.groupBoxViews.Controls.Add(this.comboBoxDefaultLighting);
            this.groupBoxViews.Controls.Add(this.labelDefaultLighting);
            this.groupBoxViews.Controls.Add(this.buttonBackgroundColor);
            this.groupBoxViews.Controls.Add(this.labelDefaultBackgroundColor);
            this.groupBoxViews.Name = "groupBoxViews";
            this.groupBoxViews.TabStop = false;
            // 
            // comboBoxDefaultRenderingMode
            // 
            this.comboBoxDefaultRenderingMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDefaultRenderingMode.DropDownWidth = 220;
            this.comboBoxDefaultRenderingMode.FormattingEnabled = true;
            this.comboBoxDefaultRenderingMode.Items.AddRange(new object[] {
            resources.GetString("comboBoxDefaultRenderingMode.Items"),
            resources.GetString("comboBoxDefaultRenderingMode.Items1"),
            resources.GetString("comboBoxDefaultRenderingMode.Items2"),
            resources.GetString("comboBoxDefaultRenderingMode.Items3"),
            resources.GetString("comboBoxDefaultRenderingMode.Items4"),
            resources.GetString("comboBoxDefaultRenderingMode.Items5"),
            resources.GetString("comboBoxDefaultRenderingMode.Items6"),
            resources.GetString("comboBoxDefaultRenderingMode.Items7"),
            resources.GetString("comboBoxDefaultRenderingMode.Items8"),
            resources.GetString("comboBoxDefaultRenderingMode.Items9"),
            resources.GetString("comboBoxDefaultRenderingMode.Items10"),
            resources.GetString("comboBoxDefaultRenderingMode.Items11"),
            resources.GetString("comboBoxDefaultRenderingMode.Items12"),
            resources.GetString("comboBoxDefaultRenderingMode.Items13"),
            resources.GetString("comboBoxDefaultRenderingMode.Items14")});
            resources.ApplyResources(this.comboBoxDefaultRenderingMode, "comboBoxDefaultRenderingMode");
            this.comboBoxDefaultRenderingMode.Name = "comboBoxDefaultRenderingMode";
            // 
            // labelDefaultRenderingMode
            // 
            resources.ApplyResources(this.labelDefaultRenderingMode, "labelDefaultRenderingMode");
            this.labelDefaultRenderingMode.Name = "labelDefaultRenderingMode";
            // 
            // comboBoxDefaultLighting
            // 
            this.comboBoxDefaultLighting.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDefaultLighting.FormattingEnabled = true;
            this.comboBoxDefaultLighting.Items.AddRange(new object[] {
            resources.GetString("comboBoxDefaultLighting.Items"),
            resources.GetString("comboBoxDefaultLighting.Items1"),
            resources.GetString("comboBoxDefaultLighting.Items2"),
            resources.GetString("comboBoxDefaultLighting.Items3"),
            resources.GetString("comboBoxDefaultLighting.Items4"),
            resources.GetString("comboBoxDefaultLighting.Items5"),
            resources.GetString("comboBoxDefaultLighting.Items6"),
            resources.GetString("comboBoxDefaultLighting.Items7"),
            resources.GetString("comboBoxDefaultLighting.Items8"),
            resources.GetString("comboBoxDefaultLighting.Items9"),
            resources.GetString("comboBoxDefaultLighting.Items10"),
            resources.GetString("comboBoxDefaultLighting.Items11")});
            resources.ApplyResources(this.comboBoxDefaultLighting, "comboBoxDefaultLighting");
            this.comboBoxDefaultLighting.Name = "comboBoxDefaultLighting";
            // 
            // labelDefaultLighting
            // 
            resources.ApplyResources(this.labelDefaultLighting, "labelDefaultLighting");
            this.labelDefaultLighting.Name = "labelDefaultLighting";
            // 
            // buttonBackgroundColor
            // 
            this.buttonBackgroundColor.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.buttonBackgroundColor, "buttonBackgroundColor");
            this.buttonBackgroundColor.Name = "buttonBackgroundColor";
            this.buttonBackgroundColor.UseVisualStyleBackColor = false;
            // 
            // labelDefaultBackgroundColor
            // 
            resources.ApplyResources(this.labelDefaultBackgroundColor, "labelDefaultBackgroundColor");
            this.labelDefaultBackgroundColor.Name = "labelDefaultBackgroundColor";
            // 
            // groupBoxSettings
            // 
            resources.ApplyResources(this.groupBoxSettings, "groupBoxSettings");
            this.groupBoxSettings.Controls.Add(this.checkBoxExportProperties);
            this.groupBoxSettings.Controls.Add(this.checkBoxOpenInViewer);
            this.groupBoxSettings.Name = "groupBoxSettings";
            this.groupBoxSettings.TabStop = false;
            // 
            // checkBoxExportProperties
            // 
            resources.ApplyResources(this.checkBoxExportProperties, "checkBoxExportProperties");
            this.checkBoxExportProperties.Checked = true;
            this.checkBoxExportProperties.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxExportProperties.Name = "checkBoxExportProperties";
            this.checkBoxExportProperties.UseVisualStyleBackColor = true;
            // 
            // checkBoxOpenInViewer
            // 
            resources.ApplyResources(this.checkBoxOpenInViewer, "checkBoxOpenInViewer");
            this.checkBoxOpenInViewer.Checked = true;
            this.checkBoxOpenInViewer.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxOpenInViewer.Name = "checkBoxOpenInViewer";
            this.checkBoxOpenInViewer.UseVisualStyleBackColor = true;
            // 
            // Dialog3DSettings
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxAdd3DContent);
            this.Controls.Add(this.groupBoxViews);
            this.Controls.Add(this.groupBoxSettings);
            this.Name = "Dialog3DSettings";
            this.Controls.SetChildIndex(this.groupBoxSettings, 0);
            this.Controls.SetChildIndex(this.groupBoxViews, 0);
            this.Controls.SetChildIndex(this.groupBoxAdd3DContent, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.groupBoxAdd3DContent.ResumeLayout(false);
            this.groupBoxAdd3DContent.PerformLayout();
            this.groupBoxViews.ResumeLayout(false);
            this.groupBoxSettings.ResumeLayout(false);
            this.groupBoxSettings.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxAdd3DContent;
        private System.Windows.Forms.GroupBox groupBoxViews;
        private System.Windows.Forms.ComboBox comboBoxDefaultRenderingMode;
        private System.Windows.Forms.Label labelDefaultRenderingMode;
        private System.Windows.Forms.ComboBox comboBoxDefaultLighting;
        private System.Windows.Forms.Label labelDefaultLighting;
        private System.Windows.Forms.Button buttonBackgroundColor;
        private System.Windows.Forms.Label labelDefaultBackgroundColor;
        private System.Windows.Forms.ComboBox comboBoxAddStandardViews;
        private System.Windows.Forms.Label labelUnits;
        private System.Windows.Forms.RadioButton radioButtonLandscape;
        private System.Windows.Forms.RadioButton radioButtonPortrait;
        private System.Windows.Forms.ComboBox comboBoxPageSize;
        private Mirilix.Utilities.GUI.TextBoxEnterKey textBoxHeight;
        private Mirilix.Utilities.GUI.TextBoxEnterKey textBoxWidth;
        private System.Windows.Forms.Label labelHeight;
        private System.Windows.Forms.Label labelWidth;
        private System.Windows.Forms.Label labelPageSize;
        private System.Windows.Forms.Label labelAddViews;
        private System.Windows.Forms.GroupBox groupBoxSettings;
        private System.Windows.Forms.CheckBox checkBoxOpenInViewer;
        private System.Windows.Forms.CheckBox checkBoxExportProperties;
    }
}
