/*
 * Modal password prompt whose OK and Cancel buttons set the dialog result; Password returns the
 * typed text.
 */
using System.Windows.Forms;

namespace DradeZa.Tools.ParsePDF
{
    internal partial class FormPromptForPW : Form
    {
        public FormPromptForPW()
        {
            InitializeComponent();
        }

        public string Password
        {
            get { return textBoxPW.Text; }
        }
    }
}
