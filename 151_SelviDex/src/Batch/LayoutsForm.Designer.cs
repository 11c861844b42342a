namespace SelviDex.Batch
{
    partial class LayoutsForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.Windows.Forms.RadioButton radioButtonPlotAll;
        private System.Windows.Forms.RadioButton radioButtonPlotSelected;
        private System.Windows.Forms.CheckedListBox checkedListBoxLayouts;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonHelp;
        private System.Windows.Forms.Button buttonShowAll;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LayoutsForm));
            this.radioButtonPlotAll = new System.Windows.Forms.RadioButton();
            this.radioButtonPlotSelected = new System.Windows.Forms.RadioButton();
            this.checkedListBoxLayouts = new System.Windows.Forms.CheckedListBox();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.buttonShowAll = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // radioButtonPlotAll
            // 
            resources.ApplyResources(this.radioButtonPlotAll, "radioButtonPlotAll");
            this.radioButtonPlotAll.Name = "radioButtonPlotAll";
            this.radioButtonPlotAll.Click += new System.EventHandler(this.radioButtonPlotAll_Click);
            // 
            // radioButtonPlotSelected
            // 
            this.radioButtonPlotSelected.Checked = true;
            resources.ApplyResources(this.radioButtonPlotSelected, "radioButtonPlotSelected");
            this.radioButtonPlotSelected.Name = "radioButtonPlotSelected";
            this.radioButtonPlotSelected.TabStop = true;
            this.radioButtonPlotSelected.Click += new System.EventHandler(this.radioButtonPlotAll_Click);
            // 
            // checkedListBoxLayouts
            // 
            resources.ApplyResources(this.checkedListBoxLayouts, "checkedListBoxLayouts");
            this.checkedListBoxLayouts.CheckOnClick = true;
            this.checkedListBoxLayouts.Name = "checkedListBoxLayouts";
            // 
            // buttonOk
            // 
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOk.Name = "buttonOk";
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            // 
            // buttonHelp
            // 
            resources.ApplyResources(this.buttonHelp, "buttonHelp");
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            // 
            // buttonShowAll
            // 
            resources.ApplyResources(this.buttonShowAll, "buttonShowAll");
            this.buttonShowAll.DialogResult = System.Windows.Forms.DialogResult.Ignore;
            this.buttonShowAll.Name = "buttonShowAll";
            this.buttonShowAll.Click += new System.EventHandler(this.buttonShowAll_Click);
            // 
            // LayoutsForm
            // 
            this.AcceptButton = this.buttonOk;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.buttonShowAll);
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.checkedListBoxLayouts);
            this.Controls.Add(this.radioButtonPlotSelected);
            this.Controls.Add(this.radioButtonPlotAll);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LayoutsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);

        }
        #endregion

    }
}
