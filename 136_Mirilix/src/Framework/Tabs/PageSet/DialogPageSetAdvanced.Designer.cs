namespace Mirilix.Framework.Tabs.PageSet
{
    partial class DialogPageSetAdvanced
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogPageSetAdvanced));
            this.groupBoxAdvancedOptions = new System.Windows.Forms.GroupBox();
            this.checkBoxFlattenMarkups = new System.Windows.Forms.CheckBox();
            this.checkBoxUnflattenMarkups = new System.Windows.Forms.CheckBox();
            this.checkBoxCopyMarkups = new System.Windows.Forms.CheckBox();
            this.labelRevisionFilter = new System.Windows.Forms.Label();
            this.checkBoxStampPrevious = new System.Windows.Forms.CheckBox();
            this.comboBoxRevisionFilter = new System.Windows.Forms.ComboBox();
            this.comboBoxAddendumField = new System.Windows.Forms.ComboBox();
            this.labelAddendumField = new System.Windows.Forms.Label();
            this.labelNote2 = new System.Windows.Forms.Label();
            this.labelWildCard = new System.Windows.Forms.Label();
            this.labelNote = new System.Windows.Forms.Label();
            this.comboBoxAddendum = new System.Windows.Forms.ComboBox();
            this.labelAddendumAction = new System.Windows.Forms.Label();
            this.comboBoxPreviousRevistion = new System.Windows.Forms.ComboBox();
            this.textBoxAddendumKey = new System.Windows.Forms.TextBox();
            this.labelPreviousRevisions = new System.Windows.Forms.Label();
            this.labelAddendumFilter = new System.Windows.Forms.Label();
            this.groupBoxAdvancedOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // groupBoxAdvancedOptions
            // 
            resources.ApplyResources(this.groupBoxAdvancedOptions, "groupBoxAdvancedOptions");
            this.groupBoxAdvancedOptions.Controls.Add(this.checkBoxFlattenMarkups);
            this.groupBoxAdvancedOptions.Controls.Add(this.checkBoxUnflattenMarkups);
            this.groupBoxAdvancedOptions.Controls.Add(this.checkBoxCopyMarkups);
            this.groupBoxAdvancedOptions.Controls.Add(this.labelRevisionFilter);
            this.groupBoxAdvancedOptions.Controls.Add(this.checkBoxStampPrevious);
            this.groupBoxAdvancedOptions.Controls.Add(this.comboBoxRevisionFilter);
            this.groupBoxAdvancedOptions.Controls.Add(this.comboBoxAddendumField);
            this.groupBoxAdvancedOptions.Controls.Add(this.labelAddendumField);
            this.groupBoxAdvancedOptions.Controls.Add(this.labelNote2);
            this.groupBoxAdvancedOptions.Controls.Add(this.labelWildCard);
            this.groupBoxAdvancedOptions.Controls.Add(this.labelNote);
            this.groupBoxAdvancedOptions.Controls.Add(this.comboBoxAddendum);
            this.groupBoxAdvancedOptions.Controls.Add(this.labelAddendumAction);
            this.groupBoxAdvancedOptions.Controls.Add(this.comboBoxPreviousRevistion);
            this.groupBoxAdvancedOptions.Controls.Add(this.textBoxAddendumKey);
            this.groupBoxAdvancedOptions.Controls.Add(this.labelPreviousRevisions);
            this.groupBoxAdvancedOptions.Controls.Add(this.labelAddendumFilter);
            this.groupBoxAdvancedOptions.Name = "groupBoxAdvancedOptions";
            this.groupBoxAdvancedOptions.TabStop = false;
            // 
            // checkBoxFlattenMarkups
            // 
            resources.ApplyResources(this.checkBoxFlattenMarkups, "checkBoxFlattenMarkups");
            this.checkBoxFlattenMarkups.Name = "checkBoxFlattenMarkups";
            this.checkBoxFlattenMarkups.UseVisualStyleBackColor = true;
            // 
            // checkBoxUnflattenMarkups
            // 
            resources.ApplyResources(this.checkBoxUnflattenMarkups, "checkBoxUnflattenMarkups");
            this.checkBoxUnflattenMarkups.Name = "checkBoxUnflattenMarkups";
            this.checkBoxUnflattenMarkups.UseVisualStyleBackColor = true;
            // 
            // checkBoxCopyMarkups
            // 
            resources.ApplyResources(this.checkBoxCopyMarkups, "checkBoxCopyMarkups");
            this.checkBoxCopyMarkups.Name = "checkBoxCopyMarkups";
            this.checkBoxCopyMarkups.UseVisualStyleBackColor = true;
            this.checkBoxCopyMarkups.CheckedChanged += new System.EventHandler(this.checkBoxCopyMarkups_CheckedChanged);
            // 
            // labelRevisionFilter
            // 
            resources.ApplyResources(this.labelRevisionFilter, "labelRevisionFilter");
            this.labelRevisionFilter.Name = "labelRevisionFilter";
            // 
            // checkBoxStampPrevious
            // 
            resources.ApplyResources(this.checkBoxStampPrevious, "checkBoxStampPrevious");
            this.checkBoxStampPrevious.Name = "checkBoxStampPrevious";
            this.checkBoxStampPrevious.UseVisualStyleBackColor = true;
            // 
            // comboBoxRevisionFilter
            // 
            resources.ApplyResources(this.comboBoxRevisionFilter, "comboBoxRevisionFilter");
            this.comboBoxRevisionFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRevisionFilter.FormattingEnabled = true;
            this.comboBoxRevisionFilter.Items.AddRange(new object[] {
            resources.GetString("comboBoxRevisionFilter.Items"),
            resources.GetString("comboBoxRevisionFilter.Items1"),
            resources.GetString("comboBoxRevisionFilter.Items2")});
            this.comboBoxRevisionFilter.Name = "comboBoxRevisionFilter";
            this.comboBoxRevisionFilter.SelectedIndexChanged += new System.EventHandler(this.comboBoxRevisionFilter_SelectedIndexChanged);
            // 
            // comboBoxAddendumField
            // 
            resources.ApplyResources(this.comboBoxAddendumField, "comboBoxAddendumField");
            this.comboBoxAddendumField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxAddendumField.FormattingEnabled = true;
            this.comboBoxAddendumField.Items.AddRange(new object[] {
            resources.GetString("comboBoxAddendumField.Items"),
            resources.GetString("comboBoxAddendumField.Items1")});
            this.comboBoxAddendumField.Name = "comboBoxAddendumField";
            // 
            // labelAddendumField
            // 
            resources.ApplyResources(this.labelAddendumField, "labelAddendumField");
            this.labelAddendumField.Name = "labelAddendumField";
            // 
            // labelNote2
            // 
            resources.ApplyResources(this.labelNote2, "labelNote2");
            this.labelNote2.Name = "labelNote2";
            // 
            // labelWildCard
            // 
            resources.ApplyResources(this.labelWildCard, "labelWildCard");
            this.labelWildCard.Name = "labelWildCard";
            // 
            // labelNote
            // 
            resources.ApplyResources(this.labelNote, "labelNote");
            this.labelNote.Name = "labelNote";
            // 
            // comboBoxAddendum
            // 
            resources.ApplyResources(this.comboBoxAddendum, "comboBoxAddendum");
            this.comboBoxAddendum.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxAddendum.FormattingEnabled = true;
            this.comboBoxAddendum.Items.AddRange(new object[] {
            resources.GetString("comboBoxAddendum.Items"),
            resources.GetString("comboBoxAddendum.Items1"),
            resources.GetString("comboBoxAddendum.Items2")});
            this.comboBoxAddendum.Name = "comboBoxAddendum";
            // 
            // labelAddendumAction
            // 
            resources.ApplyResources(this.labelAddendumAction, "labelAddendumAction");
            this.labelAddendumAction.Name = "labelAddendumAction";
            // 
            // comboBoxPreviousRevistion
            // 
            resources.ApplyResources(this.comboBoxPreviousRevistion, "comboBoxPreviousRevistion");
            this.comboBoxPreviousRevistion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPreviousRevistion.FormattingEnabled = true;
            this.comboBoxPreviousRevistion.Items.AddRange(new object[] {
            resources.GetString("comboBoxPreviousRevistion.Items"),
            resources.GetString("comboBoxPreviousRevistion.Items1"),
            resources.GetString("comboBoxPreviousRevistion.Items2"),
            resources.GetString("comboBoxPreviousRevistion.Items3"),
            resources.GetString("comboBoxPreviousRevistion.Items4")});
            this.comboBoxPreviousRevistion.Name = "comboBoxPreviousRevistion";
            // 
            // textBoxAddendumKey
            // 
            resources.ApplyResources(this.textBoxAddendumKey, "textBoxAddendumKey");
            this.textBoxAddendumKey.Name = "textBoxAddendumKey";
            // 
            // labelPreviousRevisions
            // 
            resources.ApplyResources(this.labelPreviousRevisions, "labelPreviousRevisions");
            this.labelPreviousRevisions.Name = "labelPreviousRevisions";
            // 
            // labelAddendumFilter
            // 
            resources.ApplyResources(this.labelAddendumFilter, "labelAddendumFilter");
            this.labelAddendumFilter.Name = "labelAddendumFilter";
            // 
            // DialogPageSetAdvanced
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxAdvancedOptions);
            this.Name = "DialogPageSetAdvanced";
            this.Controls.SetChildIndex(this.groupBoxAdvancedOptions, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.groupBoxAdvancedOptions.ResumeLayout(false);
            this.groupBoxAdvancedOptions.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox groupBoxAdvancedOptions;
        private System.Windows.Forms.ComboBox comboBoxAddendum;
        private System.Windows.Forms.Label labelAddendumAction;
        private System.Windows.Forms.ComboBox comboBoxPreviousRevistion;
        private System.Windows.Forms.TextBox textBoxAddendumKey;
        private System.Windows.Forms.Label labelPreviousRevisions;
        private System.Windows.Forms.Label labelAddendumFilter;
        private System.Windows.Forms.Label labelNote2;
        private System.Windows.Forms.Label labelNote;
        private System.Windows.Forms.Label labelWildCard;
        private System.Windows.Forms.ComboBox comboBoxAddendumField;
        private System.Windows.Forms.Label labelAddendumField;
        private System.Windows.Forms.ComboBox comboBoxRevisionFilter;
        private System.Windows.Forms.CheckBox checkBoxCopyMarkups;
        private System.Windows.Forms.Label labelRevisionFilter;
        private System.Windows.Forms.CheckBox checkBoxStampPrevious;
        private System.Windows.Forms.CheckBox checkBoxFlattenMarkups;
        private System.Windows.Forms.CheckBox checkBoxUnflattenMarkups;
    }
}
