using System;
using System.Data;
using System.Windows.Forms;
using System.ComponentModel;

namespace Mirilix.Framework.Tabs.PageSet
{
    /// <summary>
    /// This dialog allows modification of embedded document categories of a list of pages.  It prevents
    /// modification to the applied template.
    /// </summary>
    public class DialogEmbeddedCategories : DialogCategories  {
        /// <summary>
        /// Must be assigned before the grid is filled. The constructor leaves it null, so
        /// XMLToDataGridView would throw.
        /// </summary>
        public DataSet m_oDataset;

        /// <summary>
        /// Initializes a new instance of the <see cref="DialogEmbeddedCategories"/> class.
        /// </summary>
        public DialogEmbeddedCategories() {
            m_oDataset = null;
            InitializeComponent();
        }

        /// <summary>
        /// Used to initiate the form
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        void OnFormLoad( object sender, EventArgs e ) {
            // Hides the template, import and save controls, so only the embedded categories can be
            // edited.
            labelTemplate.Visible = false;
            comboBoxTemplate.Visible = false;
            buttonImport.Visible = false;
            buttonSave.Visible = false;
            this.Text = Properties.Resources.StrEditEmbeddedCategories;
        }

        /// <summary>
        /// Populate the Data Grid from the XML for the selected template.
        /// </summary>
        protected override void XMLToDataGridView() {
            // An empty dataset gets its table built first, so Tables[0] exists for binding.
            if ( m_oDataset.Tables.Count == 0 )
                PageSetUtilities.BuildEmptyDataSet( m_oDataset );

            dataGridView.DataSource = m_oDataset.Tables[0];
            // Snapshot of the categories as loaded, taken after the grid is bound.
            m_oOriginalCategories = PageSetUtilities.CategoriesToList( m_oDataset.Tables[0] );
        }

        /// <summary>
        /// This method bypasses the closing check
        /// </summary>
        /// <param name="e"></param>
        protected override void DoFormClosing( FormClosingEventArgs e ) {
            
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing ) {
            if ( disposing )
                if ( components != null )
                    components.Dispose();
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify the contents of this method with the
        /// code editor.
        /// </summary>
        private void InitializeComponent() {
            this.Category = new DataGridViewTextBoxColumn();
            this.Filter = new DataGridViewTextBoxColumn();
            this.SuspendLayout();
            // 
            // Category
            // 
            this.Category.DataPropertyName = "Discipline";
            this.Category.FillWeight = 50F;
            this.Category.HeaderText = "Category";
            this.Category.Name = "dataGridViewTextBoxColumn1";
            this.Category.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // Filter
            // 
            this.Filter.DataPropertyName = "Abbrev";
            this.Filter.FillWeight = 50F;
            this.Filter.HeaderText = "Filter";
            this.Filter.Name = "dataGridViewTextBoxColumn2";
            this.Filter.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // DialogEmbeddedCategories
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 8F, 16F );
            this.Name = "DialogEmbeddedCategories";
            this.Load += new System.EventHandler( this.OnFormLoad );
            this.ResumeLayout( false );
            this.PerformLayout();

        }

        private IContainer components;
        private DataGridViewTextBoxColumn Category;
        private DataGridViewTextBoxColumn Filter;
    }
}
