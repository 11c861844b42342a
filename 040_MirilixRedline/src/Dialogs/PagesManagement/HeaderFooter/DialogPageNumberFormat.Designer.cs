namespace Mirilix.Redline.Dialogs.PagesManagement.HeaderFooter
{
    partial class DialogPageNumberFormat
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogPageNumberFormat));
            this.label1 = new System.Windows.Forms.Label();
            this.listBoxDateFormat = new System.Windows.Forms.ListBox();
            this.labelStasrtPageNumber = new System.Windows.Forms.Label();
            this.numericUpDownStartPageNumber = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownStartPageNumber)).BeginInit();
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
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // listBoxDateFormat
            // 
            resources.ApplyResources(this.listBoxDateFormat, "listBoxDateFormat");
            this.listBoxDateFormat.FormattingEnabled = true;
            this.listBoxDateFormat.Name = "listBoxDateFormat";
            this.listBoxDateFormat.DoubleClick += new System.EventHandler(this.Do_Dialog_OK);
            // 
            // labelStasrtPageNumber
            // 
            resources.ApplyResources(this.labelStasrtPageNumber, "labelStasrtPageNumber");
            this.labelStasrtPageNumber.Name = "labelStasrtPageNumber";
            // 
            // numericUpDownStartPageNumber
            // 
            resources.ApplyResources(this.numericUpDownStartPageNumber, "numericUpDownStartPageNumber");
            this.numericUpDownStartPageNumber.Maximum = new decimal(new int[] {
            1000000000,
            0,
            0,
            0});
            this.numericUpDownStartPageNumber.Name = "numericUpDownStartPageNumber";
            this.numericUpDownStartPageNumber.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // DialogPageNumberFormat
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listBoxDateFormat);
            this.Controls.Add(this.labelStasrtPageNumber);
            this.Controls.Add(this.numericUpDownStartPageNumber);
            this.Controls.Add(this.label1);
            this.Name = "DialogPageNumberFormat";
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.numericUpDownStartPageNumber, 0);
            this.Controls.SetChildIndex(this.labelStasrtPageNumber, 0);
            this.Controls.SetChildIndex(this.listBoxDateFormat, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownStartPageNumber)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListBox listBoxDateFormat;
        private System.Windows.Forms.Label labelStasrtPageNumber;
        private System.Windows.Forms.NumericUpDown numericUpDownStartPageNumber;
    }
}
