/*
 * Asks for a name to save under, checks it against a set of allowed characters and against names
 * already taken. SetSaveSettingList must be called before OK is pressed, because it supplies the
 * list that buttonOK_Click searches. ValidateName runs on every text change and again on OK, where
 * it also trims the text and rejects a blank name.
 */
using Mirilix.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Framework.Dialogs
{
	public class DialogSaveName : Dialog
	{
		/// <summary>
		/// ValidateName rewrites textBoxSave.Text, which raises TextChanged and calls ValidateName
		/// again; the nested call sees this flag and returns true without checking.
		/// </summary>
		private bool validating;

		private bool allowDot;

		private bool allowReplace;

		private string originalName;

		private List<string> namesList;

		private IContainer components;

		private Label labelSave;

		private TextBox textBoxSave;

		public DialogSaveName()
		{
			InitializeComponent();
		}

		public void SetSaveSettingList(string pTitle, string pLabel, List<string> pNamesList, string pName, bool pAllowDot, bool pAllowReplace)
		{
			Text = pTitle;
			labelSave.Text = pLabel;
			validating = false;
			namesList = pNamesList;
			textBoxSave.Text = pName;
			originalName = pName;
			allowDot = pAllowDot;
			allowReplace = pAllowReplace;
		}

		public string SaveName => textBoxSave.Text;

		private void buttonOK_Click(object sender, EventArgs e)
		{
			if (!ValidateName(pQuiet: true))
			{
				// Resetting DialogResult to None keeps the modal dialog open so the name can be
				// corrected.
				DialogResult = DialogResult.None;
				return;
			}
			// Keeping the original name skips the duplicate check, even when that name is in the
			// list. The match is case-sensitive.
			if (originalName != textBoxSave.Text && namesList.Contains(textBoxSave.Text))
			{
				if (allowReplace)
				{
					DialogQuestion dialogQuestion = new DialogQuestion();
					dialogQuestion.SetupQuestion(Resources.StrOverwrite, Resources.StrOverriteSettingsQuestion, DialogQuestion.DialogQuestionEnum.Yes_No);
					if (dialogQuestion.ShowDialog(this) != DialogResult.Yes)
					{
						DialogResult = DialogResult.None;
					}
				}
				else
				{
					using (DialogMessage dialogMessage = new DialogMessage(DialogMessage.DialogMessageEnum.Err, string.Format(Resources.StrAlreadyExists, SaveName)))
						dialogMessage.ShowDialog(this);
					// Without replacement allowed, the dialog closes with No after the error.
					DialogResult = DialogResult.No;
				}
			}
		}

		private bool ValidateName(bool pQuiet)
		{
			bool result = false;
			if (!validating)
			{
				try
				{
					validating = true;
					if (pQuiet)
					{
						textBoxSave.Text = textBoxSave.Text.Trim();
						if (textBoxSave.Text.Length == 0)
						{
							using (DialogMessage dialogMessage = new DialogMessage(DialogMessage.DialogMessageEnum.Err, Resources.StrBlankSettings))
								dialogMessage.ShowDialog(this);
							return false;
						}
					}
					// Letters, digits, separators, the listed punctuation, and '.' when allowDot
					// is set all pass; each other character is collected once. For "a*b.c" with
					// allowDot false, the error shows and the text becomes "abc".
					List<char> list = new List<char>();
					string text = textBoxSave.Text;
					for (int i = 0; i < text.Length; i++)
					{
						char c = text[i];
						if (char.IsLetterOrDigit(c) || char.IsSeparator(c))
						{
							continue;
						}
						switch (c)
						{
						case '!':
						case '#':
						case '(':
						case ')':
						case '+':
						case '-':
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
						if (!allowDot || c != '.')
						{
							result = true;
							if (!list.Contains(c))
							{
								list.Add(c);
							}
						}
					}
					if (result)
					{
						using (DialogMessage dialogMessage = new DialogMessage(DialogMessage.DialogMessageEnum.Err, Resources.StrInvalidCharacterSave))
							dialogMessage.ShowDialog(this);
						foreach (char c2 in list)
						{
							textBoxSave.Text = textBoxSave.Text.Replace(new string(c2, 1), "");
						}
					}
				}
				finally
				{
					validating = false;
				}
			}
			return !result;
		}

		private void textBoxSave_TextChanged(object sender, EventArgs e)
		{
			ValidateName(pQuiet: false);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(DialogSaveName));
			labelSave = new Label();
			textBoxSave = new TextBox();
			SuspendLayout();
			componentResourceManager.ApplyResources(buttonOK, "buttonOK");
			buttonOK.Click += buttonOK_Click;
			componentResourceManager.ApplyResources(buttonCancel, "buttonCancel");
			componentResourceManager.ApplyResources(labelSave, "labelSave");
			labelSave.Name = "labelSave";
			componentResourceManager.ApplyResources(textBoxSave, "textBoxSave");
			textBoxSave.Name = "textBoxSave";
			textBoxSave.TextChanged += textBoxSave_TextChanged;
			componentResourceManager.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(labelSave);
			Controls.Add(textBoxSave);
			Name = "DialogSaveName";
			Controls.SetChildIndex(textBoxSave, 0);
			Controls.SetChildIndex(labelSave, 0);
			Controls.SetChildIndex(buttonOK, 0);
			Controls.SetChildIndex(buttonCancel, 0);
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
