using System.IO;
using System.Collections.Generic;
using System.Xml.XPath;
using System.Windows.Forms;
using System.ComponentModel;

using DradeZa;
using Mirilix.Utilities;
using DradeZa.Util;
using Mirilix.Utilities.GUI;

using Mirilix.Redline.Dialogs;

using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Dialogs.PagesManagement;

namespace Mirilix.Redline.Dialogs.PagesManagement
{
    using PDF = DradeZa;
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Dialog for choosing which pages of the current document to insert, with the file name shown.
    /// </summary>
    public class DialogInsertPagesSelect : DialogPageManBase
    {
        // members
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelFileName;

        // methods
        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( DialogInsertPagesSelect ) );
            this.labelFileName = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // radioButtonSelectedPages
            // 
            resources.ApplyResources( this.radioButtonSelectedPages, "radioButtonSelectedPages" );
            // 
            // labelFileName
            // 
            resources.ApplyResources( this.labelFileName, "labelFileName" );
            this.labelFileName.Name = "labelFileName";
            // 
            // DialogInsertPagesSelect
            // 
            resources.ApplyResources( this, "$this" );
            this.Controls.Add( this.labelFileName );
            this.Name = "DialogInsertPagesSelect";
            this.Controls.SetChildIndex( this.radioButtonSelectedPages, 0 );
            this.Controls.SetChildIndex( this.labelFileName, 0 );
            this.Controls.SetChildIndex( this.buttonOK, 0 );
            this.Controls.SetChildIndex( this.buttonCancel, 0 );
            this.Controls.SetChildIndex( this.comboBoxPages, 0 );
            this.Controls.SetChildIndex( this.labelPages, 0 );
            this.Controls.SetChildIndex( this.labelPagesOf, 0 );
            this.ResumeLayout( false );
            this.PerformLayout();

        }
        public DialogInsertPagesSelect()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The base current page is 0 based, while page numbers shown here are 1 based. With
        /// iInsertAfterPage 4, the end page becomes 5.
        /// </summary>
        internal void Init( Document pDocument, int iCurrentPage, int iInsertAfterPage )  
        {
            // common strings
            this.Text = Properties.Resources.msgInsertPages;

            // call base current page indexing is 0 based but page index will be 1 based
            base.Init( pDocument, iCurrentPage, null );

            // set the default to insert pages within the open document
            radioButtonSelectedPages.Checked = true;

            // populate the filename
            labelFileName.Text = Path.GetFileName( CurrentDocItem.Document.FileName );
            
            // Don't mix up the page selections in case the same document is at the insertion of Pages and the Source of the Pages
            CurrentDocItem.EndPageSet( ( iInsertAfterPage + 1 ), true );
            // The text box shows the end page as stored by EndPageSet, not the computed number.
            comboBoxPages.Text = CurrentDocItem.EndPage.ToString();
        }
        /// <summary>
        /// Shows the pages of a file of the insert list, with its pages and active page selected.
        /// </summary>
        internal void Start( Redline pRedline, Document pDocument, List<int> pSelectedPages, int iActivePage )
        {
            this.Text = Properties.Resources.msgInsertPages;
            base.Init( pDocument, iActivePage, pSelectedPages );
            labelFileName.Text = Path.GetFileName( pDocument.FileName );
        }
        /// <summary>
        /// The pages chosen in the dialog.
        /// </summary>
        internal List<int> GetSelectedInfo()
        {
            return CurrentDocItem.Pages;
        }
        /// <summary>
        /// The active page of the file shown.
        /// </summary>
        internal int GetActivePage()
        {
            return CurrentDocItem.CurrentPageIndex;
        }

    }
}
