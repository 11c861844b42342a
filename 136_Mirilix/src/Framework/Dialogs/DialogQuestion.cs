using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Properties;

namespace Mirilix.Framework.Dialogs
{
	/// <summary>
	/// A message dialog that asks a question: its buttons follow the chosen layout (Yes/No,
	/// OK/Cancel ...), and an optional check box (e.g. "do not show this message again") sits
	/// under the question.
	/// </summary>
	public class DialogQuestion : DialogMessage
	{
		/// <summary>
		/// The button layouts. "Yes to all" closes the dialog with DialogResult.Ignore.
		/// </summary>
		public enum DialogQuestionEnum
		{
			Yes_No,
			Yes_No_Cancel,
			OK,
			OK_Cancel,
			Continue_Cancel,
			Allow_Block,
			Yes_YesAll_No,
			Yes_YesAll_Cancel,
			Yes_No_Retry,
			Open_Save_Cancel,
			YesNo = Yes_No,
			YesNoCancel = Yes_No_Cancel,
		}

		private CheckBox checkBox;
		private bool m_bCheckBoxVisible;
		private Button buttonThird;

		public DialogQuestion()
			: base(DialogMessageEnum.Msg)
		{
			checkBox = new CheckBox();
			checkBox.AutoSize = true;
			checkBox.Visible = false;
			checkBox.Location = new Point(buttonOK.Left > 60 ? 60 : 12, 0);
			buttonThird = new Button();
			buttonThird.Size = buttonCancel.Size;
			buttonThird.Top = buttonOK.Top;
			buttonThird.Anchor = buttonOK.Anchor;
			buttonThird.Visible = false;
			Controls.Add(checkBox);
			Controls.Add(buttonThird);
		}

		/// <summary>
		/// Sets the title, the question and the buttons.
		/// </summary>
		public void SetupQuestion(string pTitle, string pQuestion, DialogQuestionEnum pButtons)
		{
			Text = pTitle;
			Statement = pQuestion;
			buttonThird.Visible = false;
			switch (pButtons)
			{
				case DialogQuestionEnum.OK:
					SetButton(buttonOK, Resources.StrOK, DialogResult.OK);
					EnableCancel = false;
					break;
				case DialogQuestionEnum.OK_Cancel:
					SetButton(buttonOK, Resources.StrOK, DialogResult.OK);
					SetButton(buttonCancel, Resources.StrCancel, DialogResult.Cancel);
					EnableCancel = true;
					break;
				case DialogQuestionEnum.Continue_Cancel:
					SetButton(buttonOK, Resources.StrContinue, DialogResult.OK);
					SetButton(buttonCancel, Resources.StrCancel, DialogResult.Cancel);
					EnableCancel = true;
					break;
				case DialogQuestionEnum.Allow_Block:
					SetButton(buttonOK, Resources.StrAllow, DialogResult.OK);
					SetButton(buttonCancel, Resources.StrBlock, DialogResult.Cancel);
					EnableCancel = true;
					break;
				case DialogQuestionEnum.Yes_No:
					SetButton(buttonOK, Resources.StrYes, DialogResult.Yes);
					SetButton(buttonCancel, Resources.StrNo, DialogResult.No);
					EnableCancel = true;
					break;
				case DialogQuestionEnum.Yes_No_Cancel:
					SetButton(buttonOK, Resources.StrYes, DialogResult.Yes);
					SetButton(buttonThird, Resources.StrNo, DialogResult.No);
					SetButton(buttonCancel, Resources.StrCancel, DialogResult.Cancel);
					EnableThreeButtons();
					break;
				case DialogQuestionEnum.Yes_YesAll_No:
					SetButton(buttonOK, Resources.StrYes, DialogResult.Yes);
					SetButton(buttonThird, YesToAllText, DialogResult.Ignore);
					SetButton(buttonCancel, Resources.StrNo, DialogResult.No);
					EnableThreeButtons();
					break;
				case DialogQuestionEnum.Yes_YesAll_Cancel:
					SetButton(buttonOK, Resources.StrYes, DialogResult.Yes);
					SetButton(buttonThird, YesToAllText, DialogResult.Ignore);
					SetButton(buttonCancel, Resources.StrCancel, DialogResult.Cancel);
					EnableThreeButtons();
					break;

				case DialogQuestionEnum.Yes_No_Retry:
					SetButton(buttonOK, Resources.StrYes, DialogResult.Yes);
					SetButton(buttonThird, Resources.StrNo, DialogResult.No);
					SetButton(buttonCancel, Resources.StrRetry, DialogResult.Retry);
					EnableThreeButtons();
					break;

				case DialogQuestionEnum.Open_Save_Cancel:
					// Open answers Yes and Save answers No, as a Yes_No_Cancel question would.
					SetButton(buttonOK, Mirilix.Core.Localization.Properties.Resources.StrOpen, DialogResult.Yes);
					SetButton(buttonThird, Mirilix.Core.Localization.Properties.Resources.StrSave, DialogResult.No);
					SetButton(buttonCancel, Resources.StrCancel, DialogResult.Cancel);
					EnableThreeButtons();
					break;
			}
		}

		/// <summary>
		/// Whether the check box under the question shows.
		/// </summary>
		public bool CheckBoxVisible
		{
			get { return m_bCheckBoxVisible; }
			set
			{
				if (m_bCheckBoxVisible == value)
					return;
				m_bCheckBoxVisible = value;
				checkBox.Visible = value;
				// Statement places the check box under the text and grows the form to fit it.
				Statement = Statement;
			}
		}

		/// <summary>
		/// The text of the check box.
		/// </summary>
		public string CheckBoxMessage
		{
			get { return checkBox.Text; }
			set { checkBox.Text = value; }
		}

		/// <summary>
		/// Whether the check box is checked.
		/// </summary>
		public bool CheckBoxValue
		{
			get { return checkBox.Checked; }
			set { checkBox.Checked = value; }
		}

		protected override Control AdditionalControl
		{
			get { return (checkBox != null && m_bCheckBoxVisible) ? checkBox : null; }
		}

		/// <summary>
		/// The caption of the "Yes to all" button, read from the framework's strings.
		/// </summary>
		private static string YesToAllText
		{
			get { return Resources.ResourceManager.GetString("StrYesToAll", Resources.Culture); }
		}

		private static void SetButton(Button pButton, string pText, DialogResult pResult)
		{
			if (pText != null)
				pButton.Text = pText;
			pButton.DialogResult = pResult;
		}

		private void EnableThreeButtons()
		{
			EnableCancel = true;
			int gap = Margin.Right * 2;
			buttonThird.Visible = true;
			buttonThird.Top = buttonOK.Top;
			buttonThird.Left = buttonCancel.Left;
			buttonCancel.Left = buttonThird.Right + gap;
			buttonOK.Left = buttonThird.Left - gap - buttonOK.Width;
		}
	}
}
