namespace Mirilix.Redline.Dialogs.Preferences.Panels
{
    partial class PreferencePanelMarkup
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBoxMarkup;
        private System.Windows.Forms.CheckBox checkBoxAutoSetAsDefault;
        private System.Windows.Forms.CheckBox checkBoxStickyInterractions;
        private System.Windows.Forms.CheckBox checkBoxAutoSizeFreeText;
        private System.Windows.Forms.CheckBox checkBoxCopySelectedTextIntoTextMarkups;
        private System.Windows.Forms.Label labelCopySelectedTextDescription;
        private System.Windows.Forms.ComboBox comboBoxDefaultImageEncoding;
        private System.Windows.Forms.Label labelDefaultImageEncoding;
        private System.Windows.Forms.CheckBox checkBoxEmbedFonts;
        private System.Windows.Forms.CheckBox checkBoxShowAuthorAndDateInPopup;
        private System.Windows.Forms.ComboBox comboBoxDragBehaviorForShapes;
        private System.Windows.Forms.Label labelDragBehaviorForShapes;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencePanelMarkup));
            this.groupBoxMarkup = new System.Windows.Forms.GroupBox();
            this.comboBoxDragBehaviorForShapes = new System.Windows.Forms.ComboBox();
            this.labelDragBehaviorForShapes = new System.Windows.Forms.Label();
            this.checkBoxShowAuthorAndDateInPopup = new System.Windows.Forms.CheckBox();
            this.checkBoxEmbedFonts = new System.Windows.Forms.CheckBox();
            this.comboBoxDefaultImageEncoding = new System.Windows.Forms.ComboBox();
            this.labelDefaultImageEncoding = new System.Windows.Forms.Label();
            this.labelCopySelectedTextDescription = new System.Windows.Forms.Label();
            this.checkBoxAutoSetAsDefault = new System.Windows.Forms.CheckBox();
            this.checkBoxCopySelectedTextIntoTextMarkups = new System.Windows.Forms.CheckBox();
            this.checkBoxStickyInterractions = new System.Windows.Forms.CheckBox();
            this.checkBoxAutoSizeFreeText = new System.Windows.Forms.CheckBox();
            this.groupBoxMarkup.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxMarkup
            // 
            this.groupBoxMarkup.Controls.Add(this.comboBoxDragBehaviorForShapes);
            this.groupBoxMarkup.Controls.Add(this.labelDragBehaviorForShapes);
            this.groupBoxMarkup.Controls.Add(this.checkBoxShowAuthorAndDateInPopup);
            this.groupBoxMarkup.Controls.Add(this.checkBoxEmbedFonts);
            this.groupBoxMarkup.Controls.Add(this.comboBoxDefaultImageEncoding);
            this.groupBoxMarkup.Controls.Add(this.labelDefaultImageEncoding);
            this.groupBoxMarkup.Controls.Add(this.labelCopySelectedTextDescription);
            this.groupBoxMarkup.Controls.Add(this.checkBoxAutoSetAsDefault);
            this.groupBoxMarkup.Controls.Add(this.checkBoxCopySelectedTextIntoTextMarkups);
            this.groupBoxMarkup.Controls.Add(this.checkBoxStickyInterractions);
            this.groupBoxMarkup.Controls.Add(this.checkBoxAutoSizeFreeText);
            resources.ApplyResources(this.groupBoxMarkup, "groupBoxMarkup");
            this.groupBoxMarkup.Name = "groupBoxMarkup";
            this.groupBoxMarkup.TabStop = false;
            // 
            // comboBoxDragBehaviorForShapes
            // 
            this.comboBoxDragBehaviorForShapes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDragBehaviorForShapes.FormattingEnabled = true;
            this.comboBoxDragBehaviorForShapes.Items.AddRange(new object[] {
            resources.GetString("comboBoxDragBehaviorForShapes.Items"),
            resources.GetString("comboBoxDragBehaviorForShapes.Items1")});
            resources.ApplyResources(this.comboBoxDragBehaviorForShapes, "comboBoxDragBehaviorForShapes");
            this.comboBoxDragBehaviorForShapes.Name = "comboBoxDragBehaviorForShapes";
            // 
            // labelDragBehaviorForShapes
            // 
            resources.ApplyResources(this.labelDragBehaviorForShapes, "labelDragBehaviorForShapes");
            this.labelDragBehaviorForShapes.Name = "labelDragBehaviorForShapes";
            // 
            // checkBoxShowAuthorAndDateInPopup
            // 
            resources.ApplyResources(this.checkBoxShowAuthorAndDateInPopup, "checkBoxShowAuthorAndDateInPopup");
            this.checkBoxShowAuthorAndDateInPopup.Name = "checkBoxShowAuthorAndDateInPopup";
            this.checkBoxShowAuthorAndDateInPopup.UseVisualStyleBackColor = true;
            // 
            // checkBoxEmbedFonts
            // 
            resources.ApplyResources(this.checkBoxEmbedFonts, "checkBoxEmbedFonts");
            this.checkBoxEmbedFonts.Name = "checkBoxEmbedFonts";
            this.checkBoxEmbedFonts.UseVisualStyleBackColor = true;
            // 
            // comboBoxDefaultImageEncoding
            // 
            this.comboBoxDefaultImageEncoding.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDefaultImageEncoding.FormattingEnabled = true;
            this.comboBoxDefaultImageEncoding.Items.AddRange(new object[] {
            resources.GetString("comboBoxDefaultImageEncoding.Items"),
            resources.GetString("comboBoxDefaultImageEncoding.Items1"),
            resources.GetString("comboBoxDefaultImageEncoding.Items2"),
            resources.GetString("comboBoxDefaultImageEncoding.Items3"),
            resources.GetString("comboBoxDefaultImageEncoding.Items4")});
            resources.ApplyResources(this.comboBoxDefaultImageEncoding, "comboBoxDefaultImageEncoding");
            this.comboBoxDefaultImageEncoding.Name = "comboBoxDefaultImageEncoding";
            // 
            // labelDefaultImageEncoding
            // 
            resources.ApplyResources(this.labelDefaultImageEncoding, "labelDefaultImageEncoding");
            this.labelDefaultImageEncoding.Name = "labelDefaultImageEncoding";
            // 
            // labelCopySelectedTextDescription
            // 
            resources.ApplyResources(this.labelCopySelectedTextDescription, "labelCopySelectedTextDescription");
            this.labelCopySelectedTextDescription.Name = "labelCopySelectedTextDescription";
            // 
            // checkBoxAutoSetAsDefault
            // 
            resources.ApplyResources(this.checkBoxAutoSetAsDefault, "checkBoxAutoSetAsDefault");
            this.checkBoxAutoSetAsDefault.Name = "checkBoxAutoSetAsDefault";
            this.checkBoxAutoSetAsDefault.UseVisualStyleBackColor = true;
            // 
            // checkBoxCopySelectedTextIntoTextMarkups
            // 
            resources.ApplyResources(this.checkBoxCopySelectedTextIntoTextMarkups, "checkBoxCopySelectedTextIntoTextMarkups");
            this.checkBoxCopySelectedTextIntoTextMarkups.Name = "checkBoxCopySelectedTextIntoTextMarkups";
            this.checkBoxCopySelectedTextIntoTextMarkups.UseVisualStyleBackColor = true;
            // 
            // checkBoxStickyInterractions
            // 
            resources.ApplyResources(this.checkBoxStickyInterractions, "checkBoxStickyInterractions");
            this.checkBoxStickyInterractions.Name = "checkBoxStickyInterractions";
            this.checkBoxStickyInterractions.UseVisualStyleBackColor = true;
            // 
            // checkBoxAutoSizeFreeText
            // 
            resources.ApplyResources(this.checkBoxAutoSizeFreeText, "checkBoxAutoSizeFreeText");
            this.checkBoxAutoSizeFreeText.Name = "checkBoxAutoSizeFreeText";
            this.checkBoxAutoSizeFreeText.UseVisualStyleBackColor = true;
            // 
            // PreferencePanelMarkup
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxMarkup);
            this.Name = "PreferencePanelMarkup";
            this.groupBoxMarkup.ResumeLayout(false);
            this.groupBoxMarkup.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
