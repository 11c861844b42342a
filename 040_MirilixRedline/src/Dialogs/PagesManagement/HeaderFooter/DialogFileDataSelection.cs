using System;
using System.ComponentModel;
using System.Windows.Forms;
using DradeZa;

namespace Mirilix.Redline.Dialogs.PagesManagement.HeaderFooter
{
    /// <summary>
    /// Lets the user pick one document data key for a header or footer and previews its current
    /// value for the given document and active page. The chosen key is read back through
    /// SelectedItem.
    /// </summary>
    public class DialogFileDataSelection : Mirilix.Framework.Dialogs.Dialog
    {
        private Document m_oDocument = null; //!< Document.
        private string m_sFileDataItem; //!< File data item as selected in combo box.
        private int m_nPageActive; //!< Active page number.

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ComboBox comboBoxSelectItem;
        private System.Windows.Forms.Label labelSelectItem;
        private System.Windows.Forms.Label labelItemValue;
        private System.Windows.Forms.TextBox textBoxItemValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="DialogFileDataSelection"/> class.
        /// </summary>
        public DialogFileDataSelection()
        {
            InitializeComponent();
            this.InitializeValues();
            // Setting the index raises SelectedIndexChanged, which sets m_sFileDataItem. Without
            // it SelectedItem stays null until the user picks an entry. The document is still null
            // here, so the value box stays empty until SetDocument is called.
            this.comboBoxSelectItem.SelectedIndex = 0; // fill with 'FileName'
        }

        #region Implementation

        /// <summary>
        /// Initializes the values.
        /// </summary>
        private void InitializeValues()
        {
            // Items are cleared before the batch update, so the clear repaints on its own; the
            // adds are batched between BeginUpdate and EndUpdate.
            this.comboBoxSelectItem.Items.Clear();
            this.comboBoxSelectItem.BeginUpdate();
            // The first argument is the key that SetTextBoxValue switches on and SelectedItem
            // returns; it must match those case labels exactly. The second is only the localized
            // text the combo box shows. Index 0 must stay FileName for the constructor's default.
            this.comboBoxSelectItem.Items.Add(new FileDataItem("FileName", Properties.Resources.StrDataFileName));
            this.comboBoxSelectItem.Items.Add(new FileDataItem("Path", Properties.Resources.StrDataPath));
            this.comboBoxSelectItem.Items.Add(new FileDataItem("PageLabel", Properties.Resources.StrDataPageLabel));
            this.comboBoxSelectItem.Items.Add(new FileDataItem("Title", Properties.Resources.StrDataTitle));
            this.comboBoxSelectItem.Items.Add(new FileDataItem("Author", Properties.Resources.StrDataAuthor));
            this.comboBoxSelectItem.Items.Add(new FileDataItem("Subject", Properties.Resources.StrDataSubject));
            this.comboBoxSelectItem.Items.Add(new FileDataItem("Project", Properties.Resources.StrDataProject));
            this.comboBoxSelectItem.Items.Add(new FileDataItem("Revisor", Properties.Resources.StrDataRevisor));
            this.comboBoxSelectItem.Items.Add(new FileDataItem("Client", Properties.Resources.StrDataClient));
            this.comboBoxSelectItem.Items.Add(new FileDataItem("CreationDate", Properties.Resources.StrDataCreationDate));
            this.comboBoxSelectItem.Items.Add(new FileDataItem("ModDate", Properties.Resources.StrDataModDate));
            this.comboBoxSelectItem.Items.Add(new FileDataItem("UserName", Properties.Resources.StrDataUserName));
            this.comboBoxSelectItem.EndUpdate();
        }

        /// <summary>
        /// Sets the document.
        /// </summary>
        /// <param name="pRedline">The redline.</param>
        /// <param name="pDocument">The document.</param>
        /// <param name="pActivePage">The active page.</param>
        public void SetDocument(Mirilix.Framework.Redline pRedline, Document pDocument, int pActivePage)
        {
            // Must be called after construction for any value to appear. A null document leaves
            // the value box empty.
            this.m_oDocument = pDocument;
            this.m_nPageActive = pActivePage;
            this.SetTextBoxValue();
        }

        /// <summary>
        /// Handles the SelectedIndexChanged event of the comboBoxItems control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        void comboBoxItems_SelectedIndexChanged(object sender, EventArgs e)
        {
            FileDataItem oFileDataItem = this.comboBoxSelectItem.SelectedItem as FileDataItem;
            // An empty key is stored when no FileDataItem is selected.
            this.m_sFileDataItem = oFileDataItem != null ? oFileDataItem.Key : string.Empty;
            this.SetTextBoxValue();
        }

        /// <summary>
        /// Sets the text box value.
        /// </summary>
        private void SetTextBoxValue()
        {
            // Cleared first so that a key with no matching case and no document-info value, or an
            // empty key, shows an empty box rather than the previous item's value.
            this.textBoxItemValue.Text = "";
            if (this.m_oDocument != null)
            {
                switch (this.m_sFileDataItem)
                {
                    // FileName, Path and UserName return at once, so document info is never
                    // consulted for these keys, even when it holds a value under the same name.
                    case "FileName":
                        this.textBoxItemValue.Text = System.IO.Path.GetFileName(this.m_oDocument.FileName);
                        return;
                    case "Path":
                        // Path.GetFullPath resolves a relative file name against the process's
                        // current directory, so the shown path can differ from the stored one.
                        this.textBoxItemValue.Text = System.IO.Path.GetFullPath(this.m_oDocument.FileName);
                        return;
                    case "UserName":
                        this.textBoxItemValue.Text = Environment.UserName;
                        return;
                    case "PageLabel":
                        // Bounds check against the page collection, so a negative or stale active
                        // page falls back to the literal text "PageLabel" and no indexing is
                        // attempted.
                        if (m_nPageActive >= 0 && m_oDocument.DocCatalog.Pages.Count > m_nPageActive)
                            this.textBoxItemValue.Text = m_oDocument.DocCatalog.Pages[m_nPageActive].PageLabel(true);
                        else
                            this.textBoxItemValue.Text = "PageLabel";
                        break;
                }

                // Runs for every key without an early return, including "PageLabel" after the
                // break. A non-empty document-info value for the key replaces the text set above;
                // a null or empty one leaves it as it is.
                string oTextBoxValue = m_oDocument.DocumentInfo.GetInfo(this.m_sFileDataItem);
                if (!string.IsNullOrEmpty(oTextBoxValue))
                    this.textBoxItemValue.Text = oTextBoxValue;
            }
            else
                this.textBoxItemValue.Text = "";
        }

        /// <summary>
        /// Gets the selected item
        /// </summary>
        public string SelectedItem
        {
            get { return this.m_sFileDataItem; }
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control"/> and its child controls and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogFileDataSelection));
            this.comboBoxSelectItem = new System.Windows.Forms.ComboBox();
            this.labelSelectItem = new System.Windows.Forms.Label();
            this.labelItemValue = new System.Windows.Forms.Label();
            this.textBoxItemValue = new System.Windows.Forms.TextBox();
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
            // comboBoxSelectItem
            // 
            this.comboBoxSelectItem.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSelectItem.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxSelectItem, "comboBoxSelectItem");
            this.comboBoxSelectItem.Name = "comboBoxSelectItem";
            this.comboBoxSelectItem.SelectedIndexChanged += new System.EventHandler(this.comboBoxItems_SelectedIndexChanged);
            // 
            // labelSelectItem
            // 
            resources.ApplyResources(this.labelSelectItem, "labelSelectItem");
            this.labelSelectItem.Name = "labelSelectItem";
            // 
            // labelItemValue
            // 
            resources.ApplyResources(this.labelItemValue, "labelItemValue");
            this.labelItemValue.Name = "labelItemValue";
            // 
            // textBoxItemValue
            // 
            resources.ApplyResources(this.textBoxItemValue, "textBoxItemValue");
            this.textBoxItemValue.Name = "textBoxItemValue";
            this.textBoxItemValue.ReadOnly = true;
            // 
            // DialogFileDataSelection
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.labelSelectItem);
            this.Controls.Add(this.labelItemValue);
            this.Controls.Add(this.comboBoxSelectItem);
            this.Controls.Add(this.textBoxItemValue);
            this.Name = "DialogFileDataSelection";
            this.Controls.SetChildIndex(this.textBoxItemValue, 0);
            this.Controls.SetChildIndex(this.comboBoxSelectItem, 0);
            this.Controls.SetChildIndex(this.labelItemValue, 0);
            this.Controls.SetChildIndex(this.labelSelectItem, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// Helper class that represents a file data item in the combo box.
        /// </summary>
        private class FileDataItem
        {
            /// <summary>
            /// Internal key, kept apart from the localized display string so the selection is
            /// independent of the UI language.
            /// </summary>
            private string m_sKey;
            private string m_sDisplayString;

            /// <summary>
            /// Initializes a new instance of the <see cref="FileDataItem"/> class.
            /// </summary>
            /// <param name="pKey">The key.</param>
            /// <param name="pDisplayString">Display string of item.</param>
            public FileDataItem(string pKey, string pDisplayString)
            {
                m_sKey = pKey;
                m_sDisplayString = pDisplayString;
            }

            #region Properties

            /// <summary>
            /// Gets the key.
            /// </summary>
            public string Key
            {
                get { return m_sKey; }
            }

            /// <summary>
            /// Gets the display string.
            /// </summary>
            public string DisplayString
            {
                get { return m_sDisplayString; }
            }

            #endregion

            /// <summary>
            /// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
            /// </summary>
            /// <returns>
            /// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
            /// </returns>
            public override string ToString()
            {
                // The combo box shows an item's ToString result, so this returns the localized
                // display string rather than the key.
                return this.m_sDisplayString;
            }
        }
    }
}
