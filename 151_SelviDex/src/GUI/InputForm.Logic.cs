/*
 * A modal prompt for one line of text: the caller passes two predicates, may set Caption and
 * InputText, shows the dialog and reads InputText after it closes with OK. Pressing OK or Enter
 * runs the name check, then the duplicate check, and the dialog stays open with an error message
 * until both return true.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Plugin.Localization;

namespace SelviDex.GUI
{
	public partial class InputForm : Form
	{
        public delegate bool ValidateName(String pName);
        public delegate bool ValidateDuplicate(String pName);
        private ValidateName m_oValidateName; 
        private ValidateDuplicate m_oValidateDuplicates; 

		public InputForm(ValidateName pValidateName, ValidateDuplicate pValidateDuplicates)
		{
			InitializeComponent();
			// Localized texts are applied after InitializeComponent so they replace the designer
			// resources; setting Caption later replaces the localized title in turn.
			LocalizeTextContent();

            m_oValidateName = pValidateName; 
            m_oValidateDuplicates = pValidateDuplicates; 
            			
		}

		public string Caption
		{
			get { return Text; }
			set { Text = value; }
		}

		public string InputText
		{
			get { return textBoxText.Text; }
			set { textBoxText.Text = value; }
		}

		private void LocalizeTextContent()
		{
			buttonOK.Text = CoreLoc.Translated.StrOK;
			buttonCancel.Text = CoreLoc.Translated.StrCancelAmp;
			Text = CoreLoc.Translated.Text_InputForm;

		}

		private void InputForm_Load(object sender, EventArgs e)
		{
			textBoxText.Select();
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
            if (!m_oValidateName(InputText))
            {
                // None cancels the close that buttonOK's own DialogResult would otherwise cause.
                this.DialogResult = DialogResult.None;
                PushbuttonPub.MsgBox(this.Handle, CoreLoc.Translated.MSG_ERR_MGSPS_INVALID_NAME);

            }
            else if (!m_oValidateDuplicates(InputText))
            {
                this.DialogResult = DialogResult.None;
                PushbuttonPub.MsgBox(this.Handle, CoreLoc.Translated.MSG_ERR_MGSPS_UNIQUE_NAME);
            }
            else
            {
                DialogResult = DialogResult.OK;
            }
		}
	}
}
