/*
 * Prompts for a name and checks it before accepting it. SetSaveSettingList fills the dialog with a
 * title, the existing names and a starting name. It also sets two switches: one allows dots, the
 * other lets a clash with an existing name be confirmed. Each edit of the text box runs the
 * character check through TextChanged, which reports and strips the listed punctuation. OK runs
 * the same check plus trimming and an empty test, then compares the name against the list. A
 * suspend flag shared by these paths stops the text changes made by the check from re-entering it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Mirilix.Redline.Dialogs
{
	public class DialogSaveName : Dialog
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label labelSave;
		private System.Windows.Forms.TextBox textBoxSave;

		/// <summary>
		/// Set while SaveSettings rewrites the text box, so the TextChanged event this causes
		/// returns at once instead of checking the text again.
		/// </summary>
		private bool m_bSuspendEvents;
        private bool m_bAllowDot;
        private bool m_bAllowReplace;
        /// <summary>
        /// The name passed in at setup. OK skips the duplicate check while the text still equals
        /// it, so keeping the same name never counts as a clash.
        /// </summary>
        private string m_oOriginalName;
        private List<string> m_oNameList;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogSaveName));
            this.labelSave = new System.Windows.Forms.Label();
            this.textBoxSave = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // labelSave
            // 
            resources.ApplyResources(this.labelSave, "labelSave");
            this.labelSave.Name = "labelSave";
            // 
            // textBoxSave
            // 
            resources.ApplyResources(this.textBoxSave, "textBoxSave");
            this.textBoxSave.Name = "textBoxSave";
            this.textBoxSave.TextChanged += new System.EventHandler(this.textBoxSave_TextChanged);
            // 
            // DialogSaveName
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelSave);
            this.Controls.Add(this.textBoxSave);
            this.Name = "DialogSaveName";
            this.Controls.SetChildIndex(this.textBoxSave, 0);
            this.Controls.SetChildIndex(this.labelSave, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		public DialogSaveName()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

        /// <summary>
        /// Must run before the dialog is shown, because OK reads the name list and flags stored
        /// here. The title is prefixed to whatever the label already holds. Assigning the text box
        /// fires TextChanged, so the starting name goes through the character check.
        /// </summary>
        public void SetSaveSettingList(Redline pRedline, string pTitle, List<string> pNamesList, string pName, bool pAllowDot, bool pAllowReplace)
		{
            this.Text = pTitle;
            labelSave.Text = pTitle + labelSave.Text;
			m_bSuspendEvents = false;
            m_oRedline = pRedline;
			m_oNameList = pNamesList;
			textBoxSave.Text = pName;
			m_oOriginalName = pName;
            m_bAllowDot = pAllowDot;
            m_bAllowReplace = pAllowReplace;
		}

        public string SaveName { get { return textBoxSave.Text; } }

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// A failed check keeps the dialog open and skips the duplicate check below.
			if (!SaveSettings(true))
			{
				DialogResult = DialogResult.None;
				return;
			}

			if (m_oOriginalName != textBoxSave.Text)
			{
				// List.Contains uses exact, case-sensitive string equality, so "Plan" and "plan"
				// count as different names.
				if (m_oNameList.Contains(textBoxSave.Text))
				{
                    // With replace allowed, any answer but Yes sets DialogResult to None and keeps
                    // the dialog open; Yes lets the click finish without changing DialogResult.
                    if (m_bAllowReplace)
                    {
                        using (DialogQuestion pDialog = new DialogQuestion())
                        {
                            pDialog.SetupQuestion(Properties.Resources.TanslateWarningTitle, Properties.Resources.TanslateWarningStatement, DialogQuestion.DialogQuestionEnum.Yes_No);
                            if (pDialog.ShowDialog(this) != DialogResult.Yes)
                                DialogResult = DialogResult.None;
                        }
                    }
                    else
                    {
                        using (DialogMessage pDialog = new DialogMessage(m_oRedline, DialogMessage.DialogMessageEnum.Err, string.Format(Properties.Resources.RenameAlreadyExistError, SaveName)))
                            pDialog.ShowDialog(this);
                        // Without replace, a clash closes the dialog with No rather than keeping
                        // it open, so the caller has to tell No apart from OK.
                        DialogResult = DialogResult.No;
                    }
				}
			}
		}

		/// <summary>
		/// Returns false when characters had to be removed. With pCheckEmptyString it also trims
		/// the text and returns false if nothing is left. When it is called while already running,
		/// it does nothing and returns true.
		/// </summary>
		private bool SaveSettings(bool pCheckEmptyString)
		{
			bool bInvalidName = false;

			if (!m_bSuspendEvents)
			{
				try
				{
					m_bSuspendEvents = true;

					if (pCheckEmptyString)
					{
						textBoxSave.Text = textBoxSave.Text.Trim();
						if (textBoxSave.Text.Length == 0)
						{
							using (DialogMessage pDialog = new DialogMessage(m_oRedline, DialogMessage.DialogMessageEnum.Err, Properties.Resources.EmptyNameError))
								pDialog.ShowDialog(this);
							return false;
						}
					}

					//Check for invalid characters
					List<char> illegalChars = new List<char>();
					foreach (char c in textBoxSave.Text)
					{
						// Letters, digits and separators always pass; any other character fails
						// only if it is listed below, so a character such as '$' is kept. Example:
						// with dots disallowed, "a-b.c" collects '-' and '.', shows one error and
						// becomes "abc".
						if (!(char.IsLetterOrDigit(c) || char.IsSeparator(c)))
						{
							switch (c)
							{
								case '.':
									if (m_bAllowDot)
										break;
									//Don't break here fall through
									goto case '<';
								case '<':
								case '>':
								case ':':
								case '"':
								case '/':
								case '\\':
								case '|':
								case '?':
								case '*':
								case '~':
								case '@':
								case '^':
								case '`':
								case '!':
								case '#':
								case '%':
								case '&':
								case '{':
								case '}':
								case '(':
								case ')':
								case '=':
								case '-':
								case '_':
								case ',':
								case '+':
								case ';':
								case '[':
								case ']':
									bInvalidName = true;
									if (!illegalChars.Contains(c))
									{
										illegalChars.Add(c);
									}
									break;
							}
						}
					}

					if (bInvalidName)
					{
						using (DialogMessage pDialog = new DialogMessage(m_oRedline, DialogMessage.DialogMessageEnum.Err,
							Properties.Resources.InvalidCharacterMessage))
							pDialog.ShowDialog(this);

						foreach (char c in illegalChars)
						{
							textBoxSave.Text = textBoxSave.Text.Replace(c.ToString(), "");
						}
					}
				}
				finally
				{
					m_bSuspendEvents = false;
				}
			}
			return !bInvalidName;
		}

		private void textBoxSave_TextChanged(object sender, EventArgs e)
		{
			SaveSettings(false);
		}
	}
}
