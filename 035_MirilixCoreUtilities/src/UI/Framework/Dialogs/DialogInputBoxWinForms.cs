// The input box that 230's save-as dialog asks a password with: the message dialog with a prompt and one text box
// below the statement, an OK and a Cancel button; Value is the text entered.
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Core.Utilities.UI.Framework
{
    public class DialogInputBoxWinForms : DialogMessageWinForms
    {
        private readonly Panel panelInput;
        private readonly Label labelPrompt;
        private readonly TextBox textBoxValue;

        public DialogInputBoxWinForms(string pTitle)
        {
            Text = pTitle;
            labelPrompt = new Label { Name = "labelPrompt", AutoSize = true, Location = new Point(0, 3) };
            textBoxValue = new TextBox { Name = "textBoxValue", Location = new Point(80, 0), Size = new Size(232, 20) };
            panelInput = new Panel { Name = "panelInput", Size = new Size(312, 24) };
            panelInput.Controls.AddRange(new Control[] { labelPrompt, textBoxValue });
            Controls.Add(panelInput);
            EnableCancel = true;
            Statement = string.Empty;
        }

        protected override Control AdditionalControl
        {
            get { return panelInput; }
        }

        public string Prompt
        {
            get { return labelPrompt.Text; }
            set { labelPrompt.Text = value; }
        }

        public bool UseSystemPasswordChar
        {
            get { return textBoxValue.UseSystemPasswordChar; }
            set { textBoxValue.UseSystemPasswordChar = value; }
        }

        /// <summary>
        /// The icon beside the statement: a warning icon or the message icon.
        /// </summary>
        public DialogWinForms.DialogBoxImageEnu Image
        {
            set { DiaglogMsgType = value == DialogWinForms.DialogBoxImageEnu.eImageWarning ? DialogMessageEnum.Warning : DialogMessageEnum.Msg; }
        }

        public string Value
        {
            get { return textBoxValue.Text; }
            set { textBoxValue.Text = value; }
        }

        /// <summary>
        /// Selects the whole entry, so the next keystroke replaces it.
        /// </summary>
        public void SelectAll()
        {
            textBoxValue.SelectAll();
        }
    }
}
