/*
 * Shows and edits the properties of one package row. SetFARow copies the row's name, formatted
 * sizes, modification date and description into the controls. It also makes both text boxes
 * read-only when the document's security flags forbid editing. Each edit of the name box runs
 * Validate(false), which strips disallowed characters at once; the OK button runs Validate(true),
 * which also trims the name and rejects a blank one. SetFARow must be given a document before OK
 * is pressed, because OnOK reads that document's flags.
 */
using Mirilix.Framework.Dialogs;
using DradeZa;
using Mirilix.Utilities.GUI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Mirilix.Framework.View.PackageView
{
    /// <exclude/>
    public class DialogPackageProperties : Dialog
    {
        private Document m_pDocument = null;
        private IContainer components = null;
        private FARow m_pFARow;
        /// <summary>
        /// Set while Validate runs, because Validate rewrites textBox_name.Text and that raises
        /// TextChanged, which calls Validate again; the nested call sees the flag, checks nothing
        /// and returns true.
        /// </summary>
        private bool m_imValidating;
        private Label label_name;
        private TextBox textBox_name;
        private Label label_size;
        private Label label_size_value;
        private Label label_compressedsize;
        private Label label_compressedsize_value;
        private Label label_moddate;
        private Label label_moddate_value;
        private TextBox textBox_desc;
        private Label label_desc;

        /// <exclude/>
        public DialogPackageProperties()
        {
            m_pFARow = null;
            InitializeComponent();
        }

        // properties

        /// <exclude/>
        public string FileName
        {
            get { return textBox_name.Text; }
        }

        /// <exclude/>
        public string Description
        {
            get { return textBox_desc.Text; }
        }

        // public member functions

        /// <exclude/>
        public void SetFARow(Document pDocument, FARow pRow)
        {
            m_pDocument = pDocument;
            m_pFARow = pRow;
            // A null row leaves every control untouched, but the document is still stored for
            // OnOK.
            if (m_pFARow == null)
                return;
            textBox_name.Text = m_pFARow.FileName;
            label_size_value.Text = m_pFARow.FileSizeFormated;
            label_compressedsize_value.Text = m_pFARow.CompressedFileSizeFormated;
            label_moddate_value.Text = m_pFARow.ModDateFormated;
            textBox_desc.Text = m_pFARow.Description;

            // Both branches set ReadOnly explicitly, so the state from an earlier call never
            // carries over.
            if (!m_pDocument.DocSecurityFlags.CanEdit)
            {
                textBox_desc.ReadOnly = true;
                textBox_name.ReadOnly = true;
            }
            else
            {
                textBox_desc.ReadOnly = false;
                textBox_name.ReadOnly = false;
            }
        }

        // private member functions

        private void OnOK(object sender, EventArgs e)
        {
            // Properties not editable if the document is not editable
            if (!m_pDocument.DocSecurityFlags.CanEdit)
            {
                // A document without edit rights closes the dialog as Cancel, whatever the boxes
                // hold.
                DialogResult = DialogResult.Cancel;
                return;
            }

            // Putting DialogResult back to None keeps the modal form open so the name can be
            // corrected after the error message.
            if (!Validate(true))
                DialogResult = DialogResult.None;
            return;
        }

        private bool Validate(bool pShowMessage)
        {
            bool bInvalid = false;
            if (!m_imValidating)
            {
                try
                {
                    m_imValidating = true;
                    if (pShowMessage)
                    {
                        // Only the OK path trims and rejects a blank name; while typing,
                        // surrounding spaces and an empty box are accepted.
                        textBox_name.Text = textBox_name.Text.Trim();

                        if (textBox_name.Text.Length == 0)
                        {
                            DialogMessage m = new DialogMessage(DialogMessage.DialogMessageEnum.Err, Mirilix.Properties.Resources.StrBlankSettings);
                            m.ShowDialog(this);
                            return false;
                        }
                    }

                    List<char> lInvalidFileName = new List<char>();

                    foreach (char i in textBox_name.Text)
                    {
                        // Letters, digits and separator characters such as the space pass; of the
                        // rest only the punctuation listed below is allowed, and anything else,
                        // for example '*' or '?', marks the name invalid.
                        if (Char.IsLetterOrDigit(i) || Char.IsSeparator(i))
                            continue;

                        switch (i)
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
                                continue;
                        }
                        bInvalid = true;
                        // Each bad character is recorded once, so 'a**b' lists '*' a single time
                        // and one Replace removes both.
                        if (!lInvalidFileName.Contains(i))
                            lInvalidFileName.Add(i);
                    }

                    if (bInvalid)
                    {
                        // The message appears on both paths, so typing a bad character shows it
                        // immediately.
                        DialogMessage m = new DialogMessage(DialogMessage.DialogMessageEnum.Err, Mirilix.Properties.Resources.StrInvalidCharacterSave);
                        m.ShowDialog(this);
                        // The caret is kept by stripping the same characters from the text before
                        // it: with 'ab*c' and the caret at 4, the prefix becomes 'abc' and the
                        // caret goes to 3; with the caret at 2 the prefix 'ab' is unchanged and
                        // the caret stays at 2.
                        int iCaret = textBox_name.SelectionStart;
                        string sPrefix = textBox_name.Text.Substring(0, Math.Min(iCaret, textBox_name.Text.Length));
                        foreach (char i in lInvalidFileName)
                        {
                            textBox_name.Text = textBox_name.Text.Replace(new string(i, 1), "");
                            sPrefix = sPrefix.Replace(new string(i, 1), "");
                        }
                        textBox_name.Select(sPrefix.Length, 0);
                    }
                }
                finally
                {
                    m_imValidating = false;
                }
            }
            return !bInvalid;
        }

        private void OnNameTextChanged(object sender, EventArgs e)
        {
            Validate(false);
        }

        /// <exclude/>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Text, sizes and positions come from the form's resources; code only sets names and the
        /// two event handlers. buttonOK and buttonCancel come from the Dialog base class, and the
        /// SetChildIndex calls bring each control to the front in turn, leaving buttonCancel
        /// frontmost.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DialogPackageProperties));
            this.label_name = new Label();
            this.textBox_name = new TextBox();
            this.label_size = new Label();
            this.label_size_value = new Label();
            this.label_compressedsize = new Label();
            this.label_compressedsize_value = new Label();
            this.label_moddate = new Label();
            this.label_moddate_value = new Label();
            this.textBox_desc = new TextBox();
            this.label_desc = new Label();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new System.EventHandler(this.OnOK);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // label_name
            // 
            resources.ApplyResources(this.label_name, "labelName");
            this.label_name.Name = "labelName";
            // 
            // textBox_name
            // 
            resources.ApplyResources(this.textBox_name, "textBoxName");
            this.textBox_name.Name = "textBoxName";
            this.textBox_name.TextChanged += new System.EventHandler(this.OnNameTextChanged);
            // 
            // label_size
            // 
            resources.ApplyResources(this.label_size, "labelSize");
            this.label_size.Name = "labelSize";
            // 
            // label_size_value
            // 
            resources.ApplyResources(this.label_size_value, "labelSizeValue");
            this.label_size_value.Name = "labelSizeValue";
            // 
            // label_compressedsize
            // 
            resources.ApplyResources(this.label_compressedsize, "labelCompressedSize");
            this.label_compressedsize.Name = "labelCompressedSize";
            // 
            // label_compressedsize_value
            // 
            resources.ApplyResources(this.label_compressedsize_value, "labelCompressedSizeValue");
            this.label_compressedsize_value.Name = "labelCompressedSizeValue";
            // 
            // label_moddate
            // 
            resources.ApplyResources(this.label_moddate, "labelModifiedDate");
            this.label_moddate.Name = "labelModifiedDate";
            // 
            // label_moddate_value
            // 
            resources.ApplyResources(this.label_moddate_value, "labelModifiedDateValue");
            this.label_moddate_value.Name = "labelModifiedDateValue";
            // 
            // textBox_desc
            // 
            resources.ApplyResources(this.textBox_desc, "textBoxDescription");
            this.textBox_desc.Name = "textBoxDescription";
            // 
            // label_desc
            // 
            resources.ApplyResources(this.label_desc, "labelDescription");
            this.label_desc.Name = "labelDescription";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.textBox_name);
            this.Controls.Add(this.label_size_value);
            this.Controls.Add(this.textBox_desc);
            this.Controls.Add(this.label_desc);
            this.Controls.Add(this.label_compressedsize);
            this.Controls.Add(this.label_moddate_value);
            this.Controls.Add(this.label_compressedsize_value);
            this.Controls.Add(this.label_moddate);
            this.Controls.Add(this.label_name);
            this.Controls.Add(this.label_size);
            this.Name = "DialogPackageProperties";
            this.Controls.SetChildIndex(this.label_size, 0);
            this.Controls.SetChildIndex(this.label_name, 0);
            this.Controls.SetChildIndex(this.label_moddate, 0);
            this.Controls.SetChildIndex(this.label_compressedsize_value, 0);
            this.Controls.SetChildIndex(this.label_moddate_value, 0);
            this.Controls.SetChildIndex(this.label_compressedsize, 0);
            this.Controls.SetChildIndex(this.label_desc, 0);
            this.Controls.SetChildIndex(this.textBox_desc, 0);
            this.Controls.SetChildIndex(this.label_size_value, 0);
            this.Controls.SetChildIndex(this.textBox_name, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

    }
}
