// The message dialog that 248's converter program and 191's ScriptDocument show, and the base of
// DialogQuestionWinForms: an icon, the statement, an OK button and a Cancel button shown on demand.
// Setting the statement sizes the dialog to the text and to the derived dialog's additional control.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Core.Utilities.UI.Framework
{
    public class DialogMessageWinForms : Form
    {
        public enum DialogMessageEnum
        {
            Warning,
            Error,
            Msg
        }

        protected PictureBox pictureBox;
        protected TextBox textBoxStatement;
        protected Button buttonOK;
        protected Button buttonCancel;
        private DialogMessageEnum m_eType;
        private bool m_bEnableCancel;

        public DialogMessageWinForms()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(380, 120);
            pictureBox = new PictureBox { Name = "pictureBox", Location = new Point(12, 12), Size = new Size(32, 32), SizeMode = PictureBoxSizeMode.Zoom };
            textBoxStatement = new TextBox
            {
                Name = "textBoxStatement", Location = new Point(56, 12), Size = new Size(312, 64),
                Multiline = true, ReadOnly = true, BorderStyle = BorderStyle.None, BackColor = SystemColors.Control,
                Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right
            };
            buttonOK = new Button
            {
                Name = "buttonOK", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(293, 86), Size = new Size(75, 24),
                Anchor = AnchorStyles.Bottom | AnchorStyles.Right
            };
            buttonCancel = new Button
            {
                Name = "buttonCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(212, 86), Size = new Size(75, 24),
                Anchor = AnchorStyles.Bottom | AnchorStyles.Right, Visible = false
            };
            Controls.AddRange(new Control[] { pictureBox, textBoxStatement, buttonOK, buttonCancel });
            AcceptButton = buttonOK;
            DiaglogMsgType = DialogMessageEnum.Msg;
        }

        public DialogMessageWinForms(DialogMessageEnum pType, string pMessage)
            : this()
        {
            Text = pType == DialogMessageEnum.Error ? "Error" : "Warning";
            DiaglogMsgType = pType;
            Statement = pMessage;
        }

        /// <summary>
        /// The kind of message; it picks the icon.
        /// </summary>
        public DialogMessageEnum DiaglogMsgType
        {
            get { return m_eType; }
            set
            {
                m_eType = value;
                Icon icon = value == DialogMessageEnum.Error ? SystemIcons.Error
                    : value == DialogMessageEnum.Warning ? SystemIcons.Warning : SystemIcons.Information;
                pictureBox.Image = icon.ToBitmap();
            }
        }

        /// <summary>
        /// Shows the Cancel button and makes Escape press it.
        /// </summary>
        public bool EnableCancel
        {
            get { return m_bEnableCancel; }
            set
            {
                m_bEnableCancel = value;
                buttonCancel.Visible = value;
                CancelButton = value ? buttonCancel : null;
            }
        }

        /// <summary>
        /// A control that a derived dialog shows below the statement (null: none).
        /// </summary>
        protected virtual Control AdditionalControl
        {
            get { return null; }
        }

        /// <summary>
        /// The message. The statement box grows to the text (at least the icon's height), the
        /// additional control goes below it, and the dialog's height follows, keeping the buttons
        /// at the bottom.
        /// </summary>
        public string Statement
        {
            get { return textBoxStatement.Text; }
            set
            {
                textBoxStatement.Text = value;
                int buttonsTop = Math.Min(buttonOK.Top, buttonCancel.Top);
                int bottomSpace = ClientSize.Height - buttonsTop;
                Size text = TextRenderer.MeasureText(value ?? string.Empty, textBoxStatement.Font,
                    new Size(textBoxStatement.Width, int.MaxValue), TextFormatFlags.WordBreak | TextFormatFlags.TextBoxControl);
                textBoxStatement.Height = Math.Max(text.Height + 6, pictureBox.Bottom - textBoxStatement.Top);
                int contentBottom = textBoxStatement.Bottom;
                Control additional = AdditionalControl;
                if (additional != null)
                {
                    additional.Location = new Point(textBoxStatement.Left, contentBottom + 6);
                    contentBottom = additional.Bottom;
                }
                ClientSize = new Size(ClientSize.Width, contentBottom + 12 + bottomSpace);
            }
        }
    }
}
