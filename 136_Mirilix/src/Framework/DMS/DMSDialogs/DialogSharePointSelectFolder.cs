/*
 * Turns a SharePoint browse dialog into a folder picker. On load it relabels the buttons, makes
 * the name box read-only, hides the file-type combo and allows only single selection. No extension
 * passes the filter, and OK is enabled unless both LibraryFolder and the name box are empty.
 * Picking an item either navigates into it or copies its name into the box, and OK appends that
 * name to LibraryFolder.
 */
using System.ComponentModel;

namespace Mirilix.Framework.DMS.DMSDialogs
{
    public class DialogSharePointSelectFolder : DialogSharePointBrowseBase
    {
        private System.ComponentModel.IContainer components = null;

        public DialogSharePointSelectFolder()
        {
            InitializeComponent();
        }

        protected override void CustomLoadActions()
        {
            buttonRetry.Text = Mirilix.Properties.Resources.StrSelectFromDisk;
            buttonOK.Text = Mirilix.Properties.Resources.StrSelect;
            labelFilename.Text = Mirilix.Properties.Resources.StrFolderNameColon;
            // The name box starts 6 pixels right of its label and stretches to the Cancel button's
            // right edge, taking the space the hidden file-type combo leaves.
            textBoxFileName.Left = labelFilename.Right + 6;
            textBoxFileName.Width = buttonCancel.Right - textBoxFileName.Left;
            textBoxFileName.ReadOnly = true;
            textBoxFileName.BackColor = System.Drawing.Color.White;
            comboBoxFileType.Visible = false;
            listViewSharePointBrowse.MultiSelect = false;
        }

        protected override bool ExtensionAllowedByFilter(string pExtension)
        {
            return false;
        }

        protected override void EvaluatebuttonOkState()
        {
            if (DisableOKSiteRoot())
            {
                buttonOK.Enabled = false;
            }
            else
            {
                buttonOK.Enabled = true;
            }
        }

        protected override bool DisableOKSiteRoot()
        {
            // Both must be empty, so a chosen name alone enables OK even at the site root.
            if (string.IsNullOrEmpty(LibraryFolder) && string.IsNullOrEmpty(textBoxFileName.Text))
            {
                return true;
            }
            return false;
        }

        protected override void CommonListViewItemSelected(bool pOkToNavigate, bool pOkToExit)
        {
            if (listViewSharePointBrowse.SelectedItems.Count > 0)
            {
                // When navigation is not allowed, the selection only fills the name box.
                if (pOkToNavigate == true)
                {
                    NavigateVertically(true);
                }
                else
                {
                    UpdateFileNameText(false);
                }
            }
        }

        protected override void DoButtonOK()
        {
            // An empty name keeps LibraryFolder as the folder being viewed.
            if (!string.IsNullOrEmpty(textBoxFileName.Text))
            {
                // For example, "Docs" and "Reports" give "Docs/Reports", but an empty
                // LibraryFolder gives "/Reports".
                LibraryFolder = string.Format("{0}/{1}", LibraryFolder, textBoxFileName.Text);
            }
        }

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogSharePointSelectFolder));
            this.SuspendLayout();
            resources.ApplyResources(this.comboBoxFileType, "comboBoxFileType");
            resources.ApplyResources(this.comboBoxLibraryFolder, "comboBoxLibraryFolder");
            resources.ApplyResources(this.comboBoxSharePointSite, "comboBoxSharePointSite");
            resources.ApplyResources(this, "$this");
            this.Name = "DialogSharePointSelectFolder";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
