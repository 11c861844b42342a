using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Checks the text typed in a DialogSpecifyText; returns false, with the message to show, when
    /// the text cannot be used.
    /// </summary>
    public delegate bool ValidateInputHandler(string pInput, out string pMessage);

    /// <summary>
    /// Asks for one line of text (a name) under a title and a label. OK closes it only when every
    /// ValidateInputEvent handler accepts the text; the first refusal is shown and the box keeps
    /// the focus.
    /// </summary>
    public class DialogSpecifyText : Dialog
    {
        private Label labelPrompt;
        private TextBox textBoxInput;

        public event ValidateInputHandler ValidateInputEvent;

        public DialogSpecifyText(string pTitle, string pLabel)
            : this(pTitle, pLabel, -1)
        {
        }

        /// <param name="pMaxLength">The longest text the box takes; -1 for no limit.</param>
        public DialogSpecifyText(string pTitle, string pLabel, int pMaxLength)
        {
            InitializeComponent();
            Text = pTitle;
            labelPrompt.Text = pLabel;
            if (pMaxLength > 0)
                textBoxInput.MaxLength = pMaxLength;
        }

        /// <summary>
        /// The text as typed.
        /// </summary>
        public string InputText
        {
            get { return textBoxInput.Text; }
            set { textBoxInput.Text = value; }
        }

        /// <summary>
        /// Runs the handlers in the order they were added and stops at the first that refuses.
        /// </summary>
        public bool ValidateInput(out string pMessage)
        {
            pMessage = null;
            if (ValidateInputEvent == null)
                return true;
            foreach (ValidateInputHandler handler in ValidateInputEvent.GetInvocationList())
            {
                if (!handler(InputText, out pMessage))
                    return false;
            }
            return true;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            string message;
            if (ValidateInput(out message))
                return;
            Redline.Core.DoErrorMessage(message);
            DialogResult = DialogResult.None;
            textBoxInput.Focus();
        }

        private void InitializeComponent()
        {
            labelPrompt = new Label();
            textBoxInput = new TextBox();
            SuspendLayout();
            labelPrompt.AutoSize = true;
            labelPrompt.Location = new Point(12, 12);
            labelPrompt.Name = "labelPrompt";
            textBoxInput.Location = new Point(12, 32);
            textBoxInput.Name = "textBoxInput";
            textBoxInput.Width = ClientSize.Width - 24;
            textBoxInput.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            buttonOK.Click += new EventHandler(buttonOK_Click);
            Controls.Add(labelPrompt);
            Controls.Add(textBoxInput);
            Name = "DialogSpecifyText";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
