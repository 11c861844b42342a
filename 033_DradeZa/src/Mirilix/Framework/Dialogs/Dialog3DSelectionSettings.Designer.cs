namespace Mirilix.Framework.Dialogs
{
    public class Dialog3DSelectionSettings : Dialog
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.CheckBox checkBoxShowBoundingBox;
        private System.Windows.Forms.Label labelSelectionBoundingBoxColor;
        private System.Windows.Forms.Label labelSelectionColor;
        private System.Windows.Forms.Button buttonBoundingBoxColor;
        private System.Windows.Forms.Button buttonSelectionColor;
        #region LIC:Winforms 
        public Dialog3DSelectionSettings()
        {
            InitializeComponent();
		    checkBoxShowBoundingBox.Checked = DradeZa.PreferenceKeg.Annotation3DShowBBox;
            buttonBoundingBoxColor.BackColor = DradeZa.PreferenceKeg.Annotation3DBBoxColor;
            buttonSelectionColor.BackColor = DradeZa.PreferenceKeg.Annotation3DSelectionColor;
            Mirilix.Utilities.GUI.DropDown.ColorDropDown.AttachButton(buttonBoundingBoxColor, true, true, false, new Utilities.GUI.DropDown.ColorDropDownControl.ColorHandler(buttonBoundingBoxColor_OnParentColorChanged));
            Mirilix.Utilities.GUI.DropDown.ColorDropDown.AttachButton(buttonSelectionColor, true, true, false, new Utilities.GUI.DropDown.ColorDropDownControl.ColorHandler(buttonSelectionColor_OnParentColorChanged));
        }

        void buttonBoundingBoxColor_OnParentColorChanged(System.Drawing.Color pSelectedColor)
        {
            buttonBoundingBoxColor.BackColor = pSelectedColor;
        }

        void buttonSelectionColor_OnParentColorChanged(System.Drawing.Color pSelectedColor)
        {
            buttonSelectionColor.BackColor = pSelectedColor;
        }

        void buttonOK_Click(object sender, System.EventArgs e)
        {
            DradeZa.PreferenceKeg.Annotation3DShowBBox = checkBoxShowBoundingBox.Checked;
            DradeZa.PreferenceKeg.Annotation3DBBoxColor = buttonBoundingBoxColor.BackColor;
            DradeZa.PreferenceKeg.Annotation3DSelectionColor = buttonSelectionColor.BackColor;
        }
       
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Dialog3DSelectionSettings));
            this.checkBoxShowBoundingBox = new System.Windows.Forms.CheckBox();
            this.labelSelectionBoundingBoxColor = new System.Windows.Forms.Label();
            this.labelSelectionColor = new System.Windows.Forms.Label();
            this.buttonBoundingBoxColor = new System.Windows.Forms.Button();
            this.buttonSelectionColor = new System.Windows.Forms.Button();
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
            // checkBoxShowBoundingBox
            // 
            resources.ApplyResources(this.checkBoxShowBoundingBox, "checkBoxShowBoundingBox");
            this.checkBoxShowBoundingBox.Name = "checkBoxShowBoundingBox";
            this.checkBoxShowBoundingBox.UseVisualStyleBackColor = true;
            // 
            // labelSelectionBoundingBoxColor
            // 
            resources.ApplyResources(this.labelSelectionBoundingBoxColor, "labelSelectionBoundingBoxColor");
            this.labelSelectionBoundingBoxColor.Name = "labelSelectionBoundingBoxColor";
            // 
            // labelSelectionColor
            // 
            resources.ApplyResources(this.labelSelectionColor, "labelSelectionColor");
            this.labelSelectionColor.Name = "labelSelectionColor";
            // 
            // buttonBoundingBoxColor
            // 
            resources.ApplyResources(this.buttonBoundingBoxColor, "buttonBoundingBoxColor");
            this.buttonBoundingBoxColor.Name = "buttonBoundingBoxColor";
            this.buttonBoundingBoxColor.UseVisualStyleBackColor = true;
            // 
            // buttonSelectionColor
            // 
            resources.ApplyResources(this.buttonSelectionColor, "buttonSelectionColor");
            this.buttonSelectionColor.Name = "buttonSelectionColor";
            this.buttonSelectionColor.UseVisualStyleBackColor = true;
            // 
            // Dialog3DSelectionSettings
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.labelSelectionColor);
            this.Controls.Add(this.buttonSelectionColor);
            this.Controls.Add(this.checkBoxShowBoundingBox);
            this.Controls.Add(this.buttonBoundingBoxColor);
            this.Controls.Add(this.labelSelectionBoundingBoxColor);
            this.Name = "Dialog3DSelectionSettings";
            this.Controls.SetChildIndex(this.labelSelectionBoundingBoxColor, 0);
            this.Controls.SetChildIndex(this.buttonBoundingBoxColor, 0);
            this.Controls.SetChildIndex(this.checkBoxShowBoundingBox, 0);
            this.Controls.SetChildIndex(this.buttonSelectionColor, 0);
            this.Controls.SetChildIndex(this.labelSelectionColor, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
