/*
 * Asks for a category name and its filter and, when the user closes with OK, checks them against
 * an existing category table before letting the dialog close. The new pair is appended to a copy
 * of the table, so the table passed to the constructor is only read. The caller reads the entered
 * text through Category and Filter. Empty fields or a failed validation cancel the close.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs;

namespace Mirilix.Framework.Tabs.PageSet
{
    /// <summary>
    /// Dialog that asks for a new category and its filter.
    /// </summary>
    public class DialogNewCategory : Dialog {
        /// <summary>
        /// Existing categories: column 0 holds the category and column 1 the filter, matching how
        /// the trial row is filled below.
        /// </summary>
        private DataTable categories;

        public DialogNewCategory(DataTable pDataTable) {
            InitializeComponent();
            categories = pDataTable;
        }

        public string Category {
            get { return m_tbCategory.Text; }
        }

        public string Filter {
            get { return m_tbFilter.Text; }
        }
        /// <summary>
        /// A closeing check to make sure the category and filter exist
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnFormClosing( object sender, FormClosingEventArgs e ) {
            // Cancel or any other non-OK result closes without any check.
            if ( DialogResult != DialogResult.OK )
                return;

            // The copy includes the existing rows, so the validators see the candidate alongside
            // every current entry without changing the caller's table.
            DataTable newTable = categories.Copy();

            DataRow newRow = newTable.NewRow();
            newRow[0] = m_tbCategory.Text;
            newRow[1] = m_tbFilter.Text;
            newTable.Rows.Add(newRow);

            // Empty checks show a message and set e.Cancel, which keeps the dialog open with the
            // typed text intact.
            if ( String.IsNullOrEmpty(m_tbCategory.Text) ) {
                MessageBox.Show( Properties.Resources.ErrStrEmptyCategory );
                e.Cancel = true;
                return;
            }
            if ( String.IsNullOrEmpty(m_tbFilter.Text) ) {
                MessageBox.Show( Properties.Resources.ErrStrEmptyCategoryFilter );
                e.Cancel = true;
                return;
            }
            // A false result from either validator also keeps the dialog open. This method shows
            // no message for it.
            if ( !PageSetUtilities.ValidateCategories( newTable ) ) {
                e.Cancel = true;
                return;
            }
            if ( !PageSetUtilities.ValidateFilters( newTable ) ) {
                e.Cancel = true;
                return;
            }
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogNewCategory));
            this.m_labelCategory = new System.Windows.Forms.Label();
            this.m_tbCategory = new System.Windows.Forms.TextBox();
            this.m_labelFilter = new System.Windows.Forms.Label();
            this.m_tbFilter = new System.Windows.Forms.TextBox();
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
            // m_labelCategory
            // 
            resources.ApplyResources(this.m_labelCategory, "labelCategory");
            this.m_labelCategory.Name = "labelCategory";
            // 
            // m_tbCategory
            // 
            resources.ApplyResources(this.m_tbCategory, "textBoxCategory");
            this.m_tbCategory.Name = "textBoxCategory";
            // 
            // m_labelFilter
            // 
            resources.ApplyResources(this.m_labelFilter, "labelFilter");
            this.m_labelFilter.Name = "labelFilter";
            // 
            // m_tbFilter
            // 
            resources.ApplyResources(this.m_tbFilter, "textBoxFilter");
            this.m_tbFilter.Name = "textBoxFilter";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_tbFilter);
            this.Controls.Add(this.m_labelFilter);
            this.Controls.Add(this.m_tbCategory);
            this.Controls.Add(this.m_labelCategory);
            this.Name = "DialogNewCategory";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
            this.Controls.SetChildIndex(this.m_labelCategory, 0);
            this.Controls.SetChildIndex(this.m_tbCategory, 0);
            this.Controls.SetChildIndex(this.m_labelFilter, 0);
            this.Controls.SetChildIndex(this.m_tbFilter, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        private IContainer components;
        private Label m_labelCategory;
        private TextBox m_tbCategory;
        private Label m_labelFilter;
        private TextBox m_tbFilter;
    }
}
