namespace Mirilix.Redline.Dialogs.PagesManagement
{
    partial class DialogPageImposition
    {
        /// <summary> 
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Pulire le risorse in uso.
        /// </summary>
        /// <param name="disposing">ha valore true se le risorse gestite devono essere eliminate, false in caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione Windows Form

        /// <summary> 
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogPageImposition));
            this.groupBoxPageRange = new System.Windows.Forms.GroupBox();
            this.groupBoxOptions = new System.Windows.Forms.GroupBox();
            this.comboBoxPageLayout = new System.Windows.Forms.ComboBox();
            this.comboBoxRotateContent = new System.Windows.Forms.ComboBox();
            this.comboBoxPageImposition = new System.Windows.Forms.ComboBox();
            this.labelPageLayout = new System.Windows.Forms.Label();
            this.labelRotateContent = new System.Windows.Forms.Label();
            this.labelPageImposition = new System.Windows.Forms.Label();
            this.groupBoxOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelPagesOf
            // 
            resources.ApplyResources(this.labelPagesOf, "labelPagesOf");
            // 
            // textBoxEndPage
            // 
            resources.ApplyResources(this.textBoxEndPage, "textBoxEndPage");
            // 
            // labelPageTo
            // 
            resources.ApplyResources(this.labelPageTo, "labelPageTo");
            // 
            // textBoxStartPage
            // 
            resources.ApplyResources(this.textBoxStartPage, "textBoxStartPage");
            // 
            // radioButtonPages
            // 
            resources.ApplyResources(this.radioButtonPages, "radioButtonPages");
            // 
            // radioButtonSelectedPages
            // 
            resources.ApplyResources(this.radioButtonSelectedPages, "radioButtonSelectedPages");
            // 
            // radioButtonAllPages2
            // 
            resources.ApplyResources(this.radioButtonAllPages2, "radioButtonAllPages2");
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // groupBoxPageRange
            // 
            resources.ApplyResources(this.groupBoxPageRange, "groupBoxPageRange");
            this.groupBoxPageRange.Name = "groupBoxPageRange";
            this.groupBoxPageRange.TabStop = false;
            // 
            // groupBoxOptions
            // 
            this.groupBoxOptions.Controls.Add(this.comboBoxPageLayout);
            this.groupBoxOptions.Controls.Add(this.comboBoxRotateContent);
            this.groupBoxOptions.Controls.Add(this.comboBoxPageImposition);
            this.groupBoxOptions.Controls.Add(this.labelPageLayout);
            this.groupBoxOptions.Controls.Add(this.labelRotateContent);
            this.groupBoxOptions.Controls.Add(this.labelPageImposition);
            resources.ApplyResources(this.groupBoxOptions, "groupBoxOptions");
            this.groupBoxOptions.Name = "groupBoxOptions";
            this.groupBoxOptions.TabStop = false;
            // 
            // comboBoxPageLayout
            // 
            this.comboBoxPageLayout.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPageLayout.FormattingEnabled = true;
            this.comboBoxPageLayout.Items.AddRange(new object[] {
            resources.GetString("comboBoxPageLayout.Items"),
            resources.GetString("comboBoxPageLayout.Items1"),
            resources.GetString("comboBoxPageLayout.Items2"),
            resources.GetString("comboBoxPageLayout.Items3")});
            resources.ApplyResources(this.comboBoxPageLayout, "comboBoxPageLayout");
            this.comboBoxPageLayout.Name = "comboBoxPageLayout";
            // 
            // comboBoxRotateContent
            // 
            this.comboBoxRotateContent.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRotateContent.FormattingEnabled = true;
            this.comboBoxRotateContent.Items.AddRange(new object[] {
            resources.GetString("comboBoxRotateContent.Items"),
            resources.GetString("comboBoxRotateContent.Items1"),
            resources.GetString("comboBoxRotateContent.Items2"),
            resources.GetString("comboBoxRotateContent.Items3"),
            resources.GetString("comboBoxRotateContent.Items4")});
            resources.ApplyResources(this.comboBoxRotateContent, "comboBoxRotateContent");
            this.comboBoxRotateContent.Name = "comboBoxRotateContent";
            // 
            // comboBoxPageImposition
            // 
            this.comboBoxPageImposition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPageImposition.FormattingEnabled = true;
            this.comboBoxPageImposition.Items.AddRange(new object[] {
            resources.GetString("comboBoxPageImposition.Items"),
            resources.GetString("comboBoxPageImposition.Items1"),
            resources.GetString("comboBoxPageImposition.Items2"),
            resources.GetString("comboBoxPageImposition.Items3"),
            resources.GetString("comboBoxPageImposition.Items4"),
            resources.GetString("comboBoxPageImposition.Items5"),
            resources.GetString("comboBoxPageImposition.Items6"),
            resources.GetString("comboBoxPageImposition.Items7"),
            resources.GetString("comboBoxPageImposition.Items8"),
            resources.GetString("comboBoxPageImposition.Items9"),
            resources.GetString("comboBoxPageImposition.Items10")});
            resources.ApplyResources(this.comboBoxPageImposition, "comboBoxPageImposition");
            this.comboBoxPageImposition.Name = "comboBoxPageImposition";
            // 
            // labelPageLayout
            // 
            resources.ApplyResources(this.labelPageLayout, "labelPageLayout");
            this.labelPageLayout.Name = "labelPageLayout";
            // 
            // labelRotateContent
            // 
            resources.ApplyResources(this.labelRotateContent, "labelRotateContent");
            this.labelRotateContent.Name = "labelRotateContent";
            // 
            // labelPageImposition
            // 
            resources.ApplyResources(this.labelPageImposition, "labelPageImposition");
            this.labelPageImposition.Name = "labelPageImposition";
            // 
            // DialogPageImposition
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxPageRange);
            this.Controls.Add(this.groupBoxOptions);
            this.Name = "DialogPageImposition";
            this.Controls.SetChildIndex(this.groupBoxOptions, 0);
            this.Controls.SetChildIndex(this.groupBoxPageRange, 0);
            this.Controls.SetChildIndex(this.radioButtonCurrentView, 0);
            this.Controls.SetChildIndex(this.radioButtonCurrentPage, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.radioButtonSelectedPages, 0);
            this.Controls.SetChildIndex(this.radioButtonPages, 0);
            this.Controls.SetChildIndex(this.textBoxStartPage, 0);
            this.Controls.SetChildIndex(this.labelPageTo, 0);
            this.Controls.SetChildIndex(this.textBoxEndPage, 0);
            this.Controls.SetChildIndex(this.labelPagesOf, 0);
            this.Controls.SetChildIndex(this.radioButtonAllPages2, 0);
            this.groupBoxOptions.ResumeLayout(false);
            this.groupBoxOptions.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxPageRange;
        private System.Windows.Forms.GroupBox groupBoxOptions;
        private System.Windows.Forms.Label labelPageLayout;
        private System.Windows.Forms.Label labelRotateContent;
        private System.Windows.Forms.Label labelPageImposition;
        private System.Windows.Forms.ComboBox comboBoxPageLayout;
        private System.Windows.Forms.ComboBox comboBoxRotateContent;
        private System.Windows.Forms.ComboBox comboBoxPageImposition;
    }
}
