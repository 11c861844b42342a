/*
 * A modeless find dialog that searches the edit box's Text from the current selection and selects
 * the match it finds. ShowSearch fills in the pattern and options, then shows the window or
 * refocuses it. Find, called from the button or Enter, searches down or up according to the
 * search-up box. A user close only hides the window, so one instance and its settings persist
 * between searches.
 */
using System;
using System.Windows.Forms;

namespace Mirilix.Script
{
    public partial class DialogScriptSearch : Form
    {
        ScriptEditBox m_oScriptEditBox;

        public DialogScriptSearch()
        {
            InitializeComponent();
            m_oScriptEditBox = null;
        }

        public void Init(ScriptEditBox pScriptEditBox)
        {
            m_oScriptEditBox = pScriptEditBox;
        }

        private void buttonFindNext_Click(object sender, EventArgs e)
        {
            Find();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            Hide();
        }

        public void Find()
        {
            if(checkBoxSearchUp.Checked)
            {
                FindPrevious();
            }
            else
            {
                FindNext();
            }
        }

        /// <summary>
        /// Starts at the end of the current selection, so repeating the search moves past the match
        /// just selected. Comparison is ordinal and ignores case unless match-case is checked. If
        /// no match is found before the end, or an exception is caught, the selection stays as it
        /// was.
        /// </summary>
        public void FindNext()
        {
            try
            {
                string pattern = textBoxFindText.Text;
                if (!string.IsNullOrEmpty(pattern))
                {
                    int nStart = m_oScriptEditBox.SelectionStart;
                    string buf = m_oScriptEditBox.Text;
                    int nMatch = buf.IndexOf(pattern, nStart + m_oScriptEditBox.SelectionLength, checkBoxMatchCase.Checked ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
                    // With whole-word on, a hit with a letter or digit on either side is rejected
                    // and the search runs again one character later. For "in" in "print in", index
                    // 2 follows 'r' and is skipped, while index 6 is accepted.
                    while (nMatch != -1 && checkBoxMatchWholeWord.Checked && ((nMatch > 0 && Char.IsLetterOrDigit(buf[nMatch - 1])) || (nMatch + pattern.Length < buf.Length && Char.IsLetterOrDigit(buf[nMatch + pattern.Length]))))
                    {
                        nMatch = buf.IndexOf(pattern, nMatch + 1, checkBoxMatchCase.Checked ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
                    }
                    if (nMatch > -1)
                    {
                        m_oScriptEditBox.SelectionStart = nMatch;
                        m_oScriptEditBox.SelectionLength = pattern.Length;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Follows the same rules as FindNext but moves backward. Without a match, or on any caught
        /// exception, the selection is left unchanged.
        /// </summary>
        public void FindPrevious()
        {
            try
            {
                string pattern = textBoxFindText.Text;
                if (!string.IsNullOrEmpty(pattern))
                {
                    int nStart = m_oScriptEditBox.SelectionStart;
                    string buf = m_oScriptEditBox.Text;
                    // This searches backward from just before the selection, so the selected
                    // match itself is not found again.
                    int nMatch = buf.LastIndexOf(pattern, nStart - 1, checkBoxMatchCase.Checked ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
                    // Applies the same whole-word test, retrying from one character before the
                    // rejected hit.
                    while (nMatch != -1 && checkBoxMatchWholeWord.Checked && ((nMatch > 0 && Char.IsLetterOrDigit(buf[nMatch - 1])) || (nMatch + pattern.Length < buf.Length && Char.IsLetterOrDigit(buf[nMatch + pattern.Length]))))
                    {
                        nMatch = buf.LastIndexOf(pattern, nMatch - 1, checkBoxMatchCase.Checked ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
                    }
                    if (nMatch > -1)
                    {
                        m_oScriptEditBox.SelectionStart = nMatch;
                        m_oScriptEditBox.SelectionLength = pattern.Length;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Uses the selected text, or the word at the caret when nothing is selected, as the
        /// pattern. The window is shown owned by the edit box.
        /// </summary>
        internal void ShowSearch(bool pMatchCase, bool pMatchWholeWord)
        {
            string str = m_oScriptEditBox.SelectedText;
            if (string.IsNullOrEmpty(str))
            {
                str = m_oScriptEditBox.GetCurrentWord(false, '\0');
            }
            textBoxFindText.Text = str;

            checkBoxMatchCase.Checked = pMatchCase;
            checkBoxMatchWholeWord.Checked = pMatchWholeWord;

            if (!Visible)
            {
                Show(m_oScriptEditBox);
            }
            else
            {
                Focus();
            }

            // Selecting the pattern lets new typing replace it at once.
            textBoxFindText.SelectAll();
            textBoxFindText.Focus();
        }

        /// <summary>
        /// Enter runs Find in the current direction, and Escape hides the dialog.
        /// </summary>
        private void textBoxFindText_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyData)
            {
                case Keys.Enter:
                    Find();
                    break;
                case Keys.Escape:
                    Hide();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// A user close is cancelled and the form hidden, so the same instance and its fields are
        /// reused by the next ShowSearch. Other close reasons still proceed after the hide.
        /// </summary>
        private void DialogScriptSearch_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {//ユーザー操作でClose
                e.Cancel = true;
            }
            Hide();
        }
    }
}
