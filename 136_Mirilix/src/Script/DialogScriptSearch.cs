/*
 * A modeless find dialog for a ScriptEditBox. Init supplies the edit box, and ShowFind fills the
 * search text from the selection or the current word before showing the dialog. Find calls
 * FindPrevious or FindNext depending on the search-up box. Both search the edit box's text
 * relative to its current selection, with optional case and whole-word matching, and select the
 * hit. When nothing is found the selection is left unchanged and the search does not wrap. A close
 * by the user is turned into a hide, so the same instance can be reused.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Utilities;
using Mirilix.Script.Commands;

namespace Mirilix.Script
{
    public class DialogScriptSearch:System.Windows.Forms.Form
    {
        private ScriptEditBox m_oScriptEditBox = null;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labelFind;
        private System.Windows.Forms.TextBox textBoxFindText;
        private System.Windows.Forms.CheckBox checkBoxMatchCase;
        private System.Windows.Forms.CheckBox checkBoxMatchWholeWord;
        private System.Windows.Forms.CheckBox checkBoxSearchUp;
        private System.Windows.Forms.Button buttonFindNext;
        private System.Windows.Forms.Button buttonCancel;

        public DialogScriptSearch()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            //
            // Other Initialization
            m_oScriptEditBox = null;
        }

        public void Init(ScriptEditBox pScriptEditBox)
        {
            m_oScriptEditBox = pScriptEditBox;
        }

        #region Buttons
        private void findNextButton_Click(object sender, EventArgs e)
        {
            Find();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.Hide();
        }
        #endregion Buttons

        #region Control Events
        public void Find()
        {
            if ( checkBoxSearchUp.Checked )
                FindPrevious();
            else
                FindNext();
        }


        public void FindNext()
        {
            try
            {
                string pattern = textBoxFindText.Text;

                if (!string.IsNullOrEmpty(pattern) )
                {
                    int selStart = m_oScriptEditBox.SelectionStart;
                    string sourceString = m_oScriptEditBox.Text;

                    // Searching starts after the end of the current selection, so repeating Find
                    // moves on instead of finding the selected text again. For example, a
                    // selection at 10 of length 4 searches from 14.
                    int firstInstance = sourceString.IndexOf(pattern, selStart + m_oScriptEditBox.SelectionLength, checkBoxMatchCase.Checked ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase);

                    // A match is rejected when a letter or digit touches either side of it, and
                    // the search then resumes one character past its start. For example, "run" in
                    // "rerun run" is rejected at 2 (preceded by 'e') and accepted at 6.
                    while (firstInstance != -1 && checkBoxMatchWholeWord.Checked &&
                        ((firstInstance > 0 && Char.IsLetterOrDigit(sourceString[firstInstance - 1])) ||
                        (firstInstance + pattern.Length < sourceString.Length && Char.IsLetterOrDigit(sourceString[firstInstance + pattern.Length]))))
                    {
                        firstInstance = sourceString.IndexOf(pattern, firstInstance + 1, checkBoxMatchCase.Checked ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase);
                    }

                    // With no acceptable match the selection stays where it was; there is no
                    // wrap-around to the start.
                    if (firstInstance > -1)
                    {
                        m_oScriptEditBox.SelectionStart = firstInstance;
                        m_oScriptEditBox.SelectionLength = pattern.Length;
                    } 
                }
            }
            catch
            {
                //this will and should catch any exceptions thrown on index of out of range;
            }
            
        }

        public void FindPrevious()
        {
            try
            {

                string pattern = textBoxFindText.Text;
                if (!string.IsNullOrEmpty(pattern))
                {
                    int selStart = m_oScriptEditBox.SelectionStart;
                    string sourceString = m_oScriptEditBox.Text;

                    // The backward search starts one character before the selection, so a hit must
                    // end at or before that position. For a selection at 20, only matches lying
                    // within characters 0 to 19 are found.
                    int nextInstance = sourceString.LastIndexOf(pattern, selStart - 1, checkBoxMatchCase.Checked ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase);

                    while (nextInstance != -1 && checkBoxMatchWholeWord.Checked &&
                        ((nextInstance > 0 && Char.IsLetterOrDigit(sourceString[nextInstance - 1])) ||
                        (nextInstance + pattern.Length < sourceString.Length && Char.IsLetterOrDigit(sourceString[nextInstance + pattern.Length]))))
                    {
                        // Resuming one before the rejected match keeps stepping backward, so the
                        // loop always moves toward the start of the text.
                        nextInstance = sourceString.LastIndexOf(pattern, nextInstance -1, checkBoxMatchCase.Checked ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase);
                    }

                    if (nextInstance > -1)
                    {
                        m_oScriptEditBox.SelectionStart = nextInstance;
                        m_oScriptEditBox.SelectionLength = pattern.Length;
                    }
                }
            }
            catch
            {
                //this will and should catch any exceptions thrown on index of out of range;
            }
            
        }
        #endregion Control Events

        internal void ShowFind(bool pMatchCase, bool pMatchWholeWord)
        {
            // With no selection, the word at the caret is used as the search text.
            string searchText = m_oScriptEditBox.SelectedText;
            if (string.IsNullOrEmpty(searchText))
            {
                searchText = m_oScriptEditBox.GetCurrentWord(false, (char)0);
            }
            textBoxFindText.Text = searchText;
            checkBoxMatchCase.Checked = pMatchCase;
            checkBoxMatchWholeWord.Checked = pMatchWholeWord;
            if (!this.Visible)
            {
                // Shown with the edit box as owner the first time; if it is already visible it is
                // only focused.
                this.Show(m_oScriptEditBox);
            }
            else
            {
                this.Focus();
            }
            // The text is selected so the user's first keystroke replaces the search text.
            textBoxFindText.SelectAll();
            textBoxFindText.Focus();
        }

        private void textBoxFindText_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            switch (e.KeyData)
            {
                // Return repeats the search in the direction currently chosen.
                case Keys.Return:
                    Find();
                    break;

                case Keys.Escape:
                    this.Hide();
                    break;
                default:
                    break;
            }
        }

        private void DialogScriptSearch_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // Only a close by the user is cancelled; other close reasons are allowed to proceed.
            // The form is hidden in both cases.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
            }
            this.Hide();
        }

        #region Windows Form Designer generated code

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogScriptSearch));
            this.labelFind = new System.Windows.Forms.Label();
            this.textBoxFindText = new System.Windows.Forms.TextBox();
            this.checkBoxMatchCase = new System.Windows.Forms.CheckBox();
            this.checkBoxMatchWholeWord = new System.Windows.Forms.CheckBox();
            this.checkBoxSearchUp = new System.Windows.Forms.CheckBox();
            this.buttonFindNext = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelFind
            // 
            resources.ApplyResources(this.labelFind, "labelFind");
            this.labelFind.Name = "labelFind";
            // 
            // textBoxFindText
            // 
            resources.ApplyResources(this.textBoxFindText, "textBoxFindText");
            this.textBoxFindText.Name = "textBoxFindText";
            this.textBoxFindText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxFindText_KeyDown);
            // 
            // checkBoxMatchCase
            // 
            resources.ApplyResources(this.checkBoxMatchCase, "checkBoxMatchCase");
            this.checkBoxMatchCase.Name = "checkBoxMatchCase";
            this.checkBoxMatchCase.UseVisualStyleBackColor = true;
            // 
            // checkBoxMatchWholeWord
            // 
            resources.ApplyResources(this.checkBoxMatchWholeWord, "checkBoxMatchWholeWord");
            this.checkBoxMatchWholeWord.Name = "checkBoxMatchWholeWord";
            this.checkBoxMatchWholeWord.UseVisualStyleBackColor = true;
            // 
            // checkBoxSearchUp
            // 
            resources.ApplyResources(this.checkBoxSearchUp, "checkBoxSearchUp");
            this.checkBoxSearchUp.Name = "checkBoxSearchUp";
            this.checkBoxSearchUp.UseVisualStyleBackColor = true;
            // 
            // buttonFindNext
            // 
            resources.ApplyResources(this.buttonFindNext, "buttonFindNext");
            this.buttonFindNext.Name = "buttonFindNext";
            this.buttonFindNext.UseVisualStyleBackColor = true;
            this.buttonFindNext.Click += new System.EventHandler(this.findNextButton_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // DialogScriptSearch
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonFindNext);
            this.Controls.Add(this.checkBoxSearchUp);
            this.Controls.Add(this.checkBoxMatchWholeWord);
            this.Controls.Add(this.checkBoxMatchCase);
            this.Controls.Add(this.textBoxFindText);
            this.Controls.Add(this.labelFind);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogScriptSearch";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DialogScriptSearch_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
