/*
 * Lets the user pick a line and moves the edit box's caret to the start of that line. Init must
 * run before the dialog is shown, because it stores the edit box and sets the spinner's range and
 * starting value, and the OK handler later reads both back.
 */
using System;

using System.Windows.Forms;

namespace Mirilix.Script
{
    public partial class DialogGoToLine : Form
    {
        ScriptEditBox m_oScriptEditBox;

        public DialogGoToLine()
        {
            InitializeComponent();
            m_oScriptEditBox = null;
        }

        /// <summary>
        /// Lines are shown 1-based. With 40 lines the label ends "(1-40):", the range is 1..40, and
        /// the start value is the caret's 0-based line plus one.
        /// </summary>
        public void Init(ScriptEditBox pScriptEditBox)
        {
            m_oScriptEditBox = pScriptEditBox;

            int nLineCount = m_oScriptEditBox.Lines.Length;
            if (nLineCount > 0)
            {
                labelLineNumber.Text = Properties.Resources.StrLineNumber + "(1-" + nLineCount.ToString() + "):";
                numericUpDownLineNumber.Minimum = 1;
                numericUpDownLineNumber.Maximum = nLineCount;
                numericUpDownLineNumber.Value = m_oScriptEditBox.GetLineFromCharIndex(m_oScriptEditBox.SelectionStart) + 1;
            }
            else
            {
                labelLineNumber.Text = Properties.Resources.StrLineNumber + ":";
                numericUpDownLineNumber.Minimum = 0;
                numericUpDownLineNumber.Maximum = 1;
            }
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            // Converts back to the 0-based index the edit box uses, so 5 becomes 4. A value of 0,
            // possible only for an empty box, stays 0.
            int nLine = (int)numericUpDownLineNumber.Value;
            if (nLine > 0)
            {
                nLine--;
            }

            m_oScriptEditBox.SelectionStart = m_oScriptEditBox.GetFirstCharIndexFromLine(nLine);
            m_oScriptEditBox.SelectionLength = 0;
        }
    }
}
