/*
 * Asks which pages to delete from a document and deletes them inside one document transaction.
 * Init sets the title and hands the page-range setup to the base dialog. The OK handler collects
 * the chosen pages and rejects an empty list or one as long as the document's page count, then
 * calls ApplyDelete between TransactionStart and TransactionEnd. The static ApplyDelete overloads
 * work without the dialog, and the public one refuses to delete every page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Mirilix.Utilities.GUI.Support;
using DradeZa;
using System.Windows.Forms;
using Mirilix.Redline.Controls.DataStructures;
using Mirilix.Redline.Dock.Dialogs;
using Mirilix.Redline.Properties;

namespace Mirilix.Redline.Dialogs.PagesManagement
{
    /// <summary>
    /// Structure used for delete page operation.
    /// </summary>
    public class DialogDeletePages : DialogPageManBase
    {
        // Required designer variable.
        private IContainer components = null;

        //############################################################

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        //############################################################

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogDeletePages));
            this.SuspendLayout();
            // 
            // radioButtonAllPages
            // 
            resources.ApplyResources(this.radioButtonAllPages2, "radioButtonAllPages2");
            // 
            // buttonOK
            // 
            this.buttonOK.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // DialogDeletePages
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "DialogDeletePages";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        public DialogDeletePages()
        {
            InitializeComponent();
        }
        //############################################################
        // Methods:
        //############################################################

        /// <summary>
        /// Props this dialog up and gets user input in order to delete
        /// pages from the active document.
        /// </summary>
        internal override bool Init(Redline pRedline, Document pActiveDocument, int pActivePage,
            List<int> pSelectedPages)
        {
            Text = Resources.Dialog_DeletePages_Title;
            base.Init(pRedline, pActiveDocument, pActivePage, pSelectedPages);

            // With no selected-pages list, the radio button for a typed page range starts checked.
            if (pSelectedPages == null)
                radioButtonPages.Checked = true;

            return true;
        }

      

        #region events

        private void OKButton_Click(object sender, EventArgs e)
        {
            List<int> pages = GetPagesList();
            // An empty list shows a message, and DialogResult None keeps the dialog open so the
            // user can choose again.
            if (pages.Count == 0)
            {
                DialogMessage oMsg = new DialogMessage(m_oRedline,
                    DialogMessage.DialogMessageEnum.Msg);
                oMsg.Statement = Resources.Msg_NothingToDelete;
                oMsg.ShowDialog(this);
                DialogResult = DialogResult.None;
            }
            else
            {
                // The document we are trying to delete from.
                Document doc = m_oCurrentDocItem.Document;
                // A list at least as long as the page count is rejected before any transaction
                // starts, and the dialog stays open. For example, 5 entries on a 5-page document
                // are refused.
                if (pages.Count >= doc.DocCatalog.Pages.Count)
                {
                    m_oRedline.DoErrorMessage(Resources.Msg_DocPageDelItemsExceed);
                    DialogResult = DialogResult.None;
                    return;
                }

                // The finally block ends the forced-rebuild transaction even if ApplyDelete
                // throws.
                doc.TransactionStart(Resources.Dialog_DeletePages_Title,
                    DocTransRebuildEnum.Force, null);
                try
                {
                    ApplyDelete(doc, pages);

                }
                finally
                {
                    doc.TransactionEnd();
                }
                // CleanUp is reached only after a delete was attempted, not on the early-return
                // paths.
                CleanUp();
            }
        }
        #endregion

        /// <summary>
        /// Applies the delete operation to the passed in document.
        /// The pages passed in is zero based.
        /// </summary>
        /// <returns> True if success.</returns>
        public static bool ApplyDelete( Document pDoc, List<int> pages )
        {
            // Passes false, so a list covering every page returns false without deleting anything.
            return ApplyDelete(pDoc, pages, false);
        }

        /// <summary>
        /// Returns false for a null document or list, or when the entry count reaches the page
        /// count unless allowDeleteAll is set; otherwise it deletes through the catalog and returns
        /// true. The check counts list entries, so a repeated index counts twice: [0,0] on a 2-page
        /// document is refused.
        /// </summary>
        internal static bool ApplyDelete(Document pDoc, List<int> pages, bool allowDeleteAll)
        {
            if (pDoc == null || pages == null || ( pages.Count >= pDoc.DocCatalog.Pages.Count && !allowDeleteAll ) )
                return false;

            // Delete the specified pages.
            pDoc.DocCatalog.PageDelete(pages, false);

            return true;
        }
    }
}
