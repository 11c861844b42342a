/*
 * Dialog for viewing and editing one entry of a package's file list. SetFARow copies the entry's
 * name, formatted sizes, modified date and description into the controls, and FileName and
 * Description hand the edited text back to the caller. Both text boxes are read-only when the
 * document forbids commenting, and in that case OK closes with Cancel. The name is checked on
 * every text change and again on OK, where it is also trimmed and must not be empty. Characters
 * outside the allowed set are reported and stripped from the box.
 */
using System;
using System.Windows.Forms;
using DradeZa;
using System.Collections.Generic;
using System.ComponentModel;
using Mirilix.Redline.Dialogs;
using Mirilix.Redline.Properties;

namespace Mirilix.Redline.View.DocumentTab.PackageTab
{
	public class DialogPackageProperties : Dialog
	{
        private IContainer components;

        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.Label labelSize;
        private System.Windows.Forms.Label labelSizeValue;
        private System.Windows.Forms.Label labelCompressedSize;
        private System.Windows.Forms.Label labelCompressedSizeValue;
        private System.Windows.Forms.Label labelModifiedDate;
        private System.Windows.Forms.Label labelModifiedDateValue;
        private System.Windows.Forms.Label labelDescription;
        private System.Windows.Forms.TextBox textBoxDescription;

        private Document m_pDocument;
        private FARow m_oRow;

        /// <summary>
        /// Set while CheckFileName runs. Assigning textBoxName.Text inside the check raises
        /// TextChanged, and this flag makes that nested call return true at once instead of
        /// validating again.
        /// </summary>
        private bool m_bValidateNameRunning;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogPackageProperties));
            this.labelName = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.labelSize = new System.Windows.Forms.Label();
            this.labelSizeValue = new System.Windows.Forms.Label();
            this.labelCompressedSize = new System.Windows.Forms.Label();
            this.labelCompressedSizeValue = new System.Windows.Forms.Label();
            this.labelModifiedDate = new System.Windows.Forms.Label();
            this.labelModifiedDateValue = new System.Windows.Forms.Label();
            this.labelDescription = new System.Windows.Forms.Label();
            this.textBoxDescription = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new System.EventHandler(this.Button_OKClick);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // labelName
            // 
            resources.ApplyResources(this.labelName, "labelName");
            this.labelName.Name = "labelName";
            // 
            // textBoxName
            // 
            resources.ApplyResources(this.textBoxName, "textBoxName");
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.TextChanged += new System.EventHandler(this.TextBox_FileNameTextChanged);
            // 
            // labelSize
            // 
            resources.ApplyResources(this.labelSize, "labelSize");
            this.labelSize.Name = "labelSize";
            // 
            // labelSizeValue
            // 
            resources.ApplyResources(this.labelSizeValue, "labelSizeValue");
            this.labelSizeValue.Name = "labelSizeValue";
            // 
            // labelCompressedSize
            // 
            resources.ApplyResources(this.labelCompressedSize, "labelCompressedSize");
            this.labelCompressedSize.Name = "labelCompressedSize";
            // 
            // labelCompressedSizeValue
            // 
            resources.ApplyResources(this.labelCompressedSizeValue, "labelCompressedSizeValue");
            this.labelCompressedSizeValue.Name = "labelCompressedSizeValue";
            // 
            // labelModifiedDate
            // 
            resources.ApplyResources(this.labelModifiedDate, "labelModifiedDate");
            this.labelModifiedDate.Name = "labelModifiedDate";
            // 
            // labelModifiedDateValue
            // 
            resources.ApplyResources(this.labelModifiedDateValue, "labelModifiedDateValue");
            this.labelModifiedDateValue.Name = "labelModifiedDateValue";
            // 
            // labelDescription
            // 
            resources.ApplyResources(this.labelDescription, "labelDescription");
            this.labelDescription.Name = "labelDescription";
            // 
            // textBoxDescription
            // 
            resources.ApplyResources(this.textBoxDescription, "textBoxDescription");
            this.textBoxDescription.Name = "textBoxDescription";
            // 
            // DialogPackageProperties
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.textBoxName);
            this.Controls.Add(this.labelSizeValue);
            this.Controls.Add(this.textBoxDescription);
            this.Controls.Add(this.labelDescription);
            this.Controls.Add(this.labelCompressedSize);
            this.Controls.Add(this.labelModifiedDateValue);
            this.Controls.Add(this.labelCompressedSizeValue);
            this.Controls.Add(this.labelModifiedDate);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.labelSize);
            this.Name = "DialogPackageProperties";
            this.Controls.SetChildIndex(this.labelSize, 0);
            this.Controls.SetChildIndex(this.labelName, 0);
            this.Controls.SetChildIndex(this.labelModifiedDate, 0);
            this.Controls.SetChildIndex(this.labelCompressedSizeValue, 0);
            this.Controls.SetChildIndex(this.labelModifiedDateValue, 0);
            this.Controls.SetChildIndex(this.labelCompressedSize, 0);
            this.Controls.SetChildIndex(this.labelDescription, 0);
            this.Controls.SetChildIndex(this.textBoxDescription, 0);
            this.Controls.SetChildIndex(this.labelSizeValue, 0);
            this.Controls.SetChildIndex(this.textBoxName, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

		#region "Constructor of class DialogPackageProperties"
		public DialogPackageProperties()
		{
			m_oRow = null;
			InitializeComponent();
		}
		#endregion

		#region "Public interface to 'PackageFiles'"
        public string FileName
        {
            get { return textBoxName.Text; }
        }

        public string Description
        {
            get { return textBoxDescription.Text; }
        }

        /// <summary>
        /// Must be called before OK is clicked, because Button_OKClick reads the document's
        /// security flags. A null row stores the document but leaves the fields and their read-only
        /// state unchanged.
        /// </summary>
        public void SetFARow(Document pDocument, FARow pRow)
        {
            m_pDocument = pDocument;

            m_oRow = pRow;

            if (m_oRow == null)
                return;

            textBoxName.Text = m_oRow.FileName;
            labelSizeValue.Text = m_oRow.FileSizeFormated;
            labelCompressedSizeValue.Text = m_oRow.CompressedFileSizeFormated;
            labelModifiedDateValue.Text = m_oRow.ModDateFormated;
            textBoxDescription.Text = m_oRow.Description;

            if (this.m_pDocument.DocSecurityFlags.CanComment == false) 
            {
                this.textBoxDescription.ReadOnly = true;
                this.textBoxName.ReadOnly = true;
            } 
            else 
            {
                this.textBoxDescription.ReadOnly = false;
                this.textBoxName.ReadOnly = false;
            }
        }
		#endregion

        private void Button_OKClick(object sender, System.EventArgs e)
        {
            if (this.m_pDocument.DocSecurityFlags.CanComment == false)
            {
                // Without comment rights nothing may be changed, so the dialog closes as cancelled
                // and the name is not checked.
                this.DialogResult = DialogResult.Cancel;
                return;
            }

            if (!CheckFileName(true))
            {
                // Setting None keeps the form open so the user can correct the name.
                this.DialogResult = DialogResult.None;
            }
        }

        private bool CheckFileName(bool bShowMessage)
        {
            bool bModified = false;
            if (!m_bValidateNameRunning)
            {
                try
                {
                    m_bValidateNameRunning = true;

                    // Only the OK path trims the name and rejects an empty one. Typing into the
                    // box skips both, so an empty or padded name is allowed while editing.
                    if (bShowMessage)
                    {
                        textBoxName.Text = textBoxName.Text.Trim();
                        if (textBoxName.Text.Length == 0)
                        {
                            // Please enter a name.
                            DialogMessage oDialogMessage = new DialogMessage(m_oRedline, DialogMessage.DialogMessageEnum.Err, Resources.RFM_PackageProps_NameEmptyMessage);
                            oDialogMessage.ShowDialog(this);
                            return false;
                        }
                    }

                    List<char> oCharList = new List<char>();
                    foreach (char oChar in textBoxName.Text)
                    {
                        // Letters, digits, separator characters such as space, and the punctuation
                        // listed below are allowed. Any other character marks the name as changed
                        // and is collected once.
                        if (!(char.IsLetterOrDigit(oChar) || char.IsSeparator(oChar)))
                        {
                            switch (oChar)
                            {
                                case '!':
                                case '#':
                                case '(':
                                case ')':
                                case '+':
                                case '-':
                                case '.':
                                case ':':
                                case ';':
                                case '=':
                                case '@':
                                case '[':
                                case ']':
                                case '_':
                                case '{':
                                case '|':
                                case '}':
                                    break;
                                default:
                                    {
                                        bModified = true;
                                        if (!oCharList.Contains(oChar))
                                        {
                                            oCharList.Add(oChar);
                                        }
                                    }
                                    break;
                            }
                        }
                    }

                    if (bModified)
                    {
                        // Automatically renamed this file because its name contains illegal characters.
                        DialogMessage oDialogMessage = new DialogMessage(m_oRedline, DialogMessage.DialogMessageEnum.Err, Resources.RFM_PackageProps_FileNameInvalid);
                        oDialogMessage.ShowDialog(this);

                        // Removes every collected character from the text and from the part before
                        // the caret, then puts the caret at the shortened prefix length so it
                        // stays beside the same character. E.g. "a*b?c" with the caret after "b"
                        // (3): characters '*' and '?', text "abc", prefix "ab", caret at 2.
                        int iCaret = textBoxName.SelectionStart;
                        string sPrefix = textBoxName.Text.Substring(0, Math.Min(iCaret, textBoxName.Text.Length));
                        foreach (char oChar in oCharList)
                        {
                            textBoxName.Text = textBoxName.Text.Replace(new string(oChar, 1), "");
                            sPrefix = sPrefix.Replace(new string(oChar, 1), "");
                        }
                        textBoxName.Select(sPrefix.Length, 0);
                    }

                }
                finally
                {
                    m_bValidateNameRunning = false;
                }
            }

            // Returns false when characters were stripped, even though the box now holds a valid
            // name. A nested call blocked by the flag returns true.
            return !bModified;
        }

        private void TextBox_FileNameTextChanged(object sender, System.EventArgs e)
        {
            // Runs the check without the empty-name rule, so illegal characters are reported and
            // stripped as they are typed or pasted.
            CheckFileName(false);
        }
    }
}
