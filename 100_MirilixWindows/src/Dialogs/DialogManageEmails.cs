/*
 * Edits e-mail templates kept as .xml files in one folder: the combo box holds a new-template
 * entry at index 0 followed by the file names without extension, and choosing an entry fills or
 * clears the To, Cc, Bcc, subject and message boxes. The first edit sets the modified flag, which
 * enables Save and makes a template change or OK offer to save first. The updating flag stops
 * programmatic text changes from counting as edits and stops the selection handler re-entering
 * itself.
 */
using Mirilix.Core.Utilities;
using Mirilix.Framework.Dialogs;
using Mirilix.Utilities.GUI;
using Mirilix.Windows.Properties;
using static Mirilix.Windows.Support.EmailTemplatesManager;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Mirilix.Windows.Dialogs
{
	public class DialogManageEmails : Dialog
	{
		/// <summary>
		/// Item 0 of the combo box; the code tests index 0, not this text, to recognise it.
		/// </summary>
		private static readonly string NewTemplateItem;

		private bool modified;

		private bool updating;

		/// <summary>
		/// Null or empty means the fields are not tied to a saved file, so PromptSaveChanges asks
		/// for a name instead of offering to save under this one.
		/// </summary>
		private string currentTemplateName;

		private IContainer components;

		private Label labelTemplate;

		private ComboBox comboBoxTemplate;

		private Button buttonSave;

		private Button buttonDelete;

		private Label labelTo;

		private Label labelCc;

		private Label labelBcc;

		private Label labelSubject;

		private Label labelMessage;

		private TextBox textBoxTo;

		private TextBox textBoxCc;

		private TextBox textBoxBcc;

		private TextBox textBoxSubject;

		private TextBox textBoxMessage;

		private GroupBox groupBoxTemplates;

		private TextBox textBoxLocation;

		private Label labelLocation;

		private Panel panelProfileBrowseContainer;

		private ToolStrip toolStripProfileBrowse;

		private ToolStripSplitButton toolStripSplitButtonLocationBrowse;

		private ToolStripMenuItem browseToolStripMenuItem;

		private ToolStripMenuItem resetToolStripMenuItem;

		private BBFolderBrowserDialog folderBrowserDialog;

		static DialogManageEmails()
		{
			NewTemplateItem = "<" + Resources.StrNew + ">";
		}

		public DialogManageEmails()
		{
			modified = false;
			updating = false;
			currentTemplateName = null;
			InitializeComponent();
			// LoadTemplates reads the folder from this box, so it must be filled first.
			textBoxLocation.Text = Revu.Application.Instance.TemplateFolder;
			LoadTemplates(NewTemplateItem);
		}

		private void LoadTemplates(string selectedName)
		{
			comboBoxTemplate.Items.Clear();
			comboBoxTemplate.Items.Add(NewTemplateItem);
			string folder = textBoxLocation.Text;
			// A missing folder leaves only the new entry; SaveTemplate creates the folder later.
			if (Directory.Exists(folder))
			{
				string[] files = Directory.GetFiles(folder, "*.xml");
				foreach (string path in files)
				{
					comboBoxTemplate.Items.Add(Path.GetFileNameWithoutExtension(path));
				}
			}
			comboBoxTemplate.SelectedItem = selectedName;
		}

		private void UpdateButtons()
		{
			buttonSave.Enabled = modified;
			// Index 0 is the new entry and -1 no selection, so only a file-backed template can be
			// deleted.
			buttonDelete.Enabled = (comboBoxTemplate.SelectedIndex > 0);
		}

		/// <summary>
		/// Returns false only when a save was tried and failed on an address; answering No or
		/// cancelling the name dialog returns true and the edits are dropped.
		/// </summary>
		private bool PromptSaveChanges()
		{
			if (modified)
			{
				if (!string.IsNullOrEmpty(currentTemplateName))
				{
					string message = string.Format(Resources.StrWouldYouLikeToSave, currentTemplateName);
					DialogQuestion dialogQuestion = new DialogQuestion();
					dialogQuestion.SetupQuestion(Resources.StrSaveTemplate, message, DialogQuestion.DialogQuestionEnum.Yes_No);
					if (dialogQuestion.ShowDialog(this) == DialogResult.Yes && !SaveTemplate(currentTemplateName))
					{
						return false;
					}
				}
				else
				{
					DialogSaveName dialogSaveName = CreateSaveNameDialog();
					if (dialogSaveName.ShowDialog(this) == DialogResult.OK)
					{
						string saveName = dialogSaveName.SaveName;
						if (!SaveTemplate(saveName))
						{
							return false;
						}
						comboBoxTemplate.Items.Add(saveName);
					}
				}
			}
			return true;
		}

		private DialogSaveName CreateSaveNameDialog()
		{
			DialogSaveName dialogSaveName = new DialogSaveName();
			List<string> list = new List<string>();
			// Starts at 1 so the new entry is not offered as an existing name.
			for (int i = 1; i < comboBoxTemplate.Items.Count; i++)
			{
				list.Add(comboBoxTemplate.Items[i].ToString());
			}
			dialogSaveName.SetSaveSettingList(Resources.StrSaveEmailTemplate, Resources.StrSaveEmailTemplateAs, list, currentTemplateName, false, true);
			return dialogSaveName;
		}

		private bool SaveTemplate(string name)
		{
			List<string> list = SplitAddresses(textBoxTo.Text);
			List<string> list2 = SplitAddresses(textBoxCc.Text);
			List<string> list3 = SplitAddresses(textBoxBcc.Text);
			string pEmailAddress;
			// Lists are checked in order To, Cc, Bcc; the first failing address is named in the
			// error and nothing is written.
			if (!ValidateAddresses(list, out pEmailAddress) || !ValidateAddresses(list2, out pEmailAddress) || !ValidateAddresses(list3, out pEmailAddress))
			{
				Mirilix.Framework.Redline.Core.DoErrorMessage(string.Format(Resources.StrIsNotAValidEmail, pEmailAddress));
				return false;
			}
			EmailTemplate emailTemplate = new EmailTemplate();
			emailTemplate.To = list;
			emailTemplate.Cc = list2;
			emailTemplate.Bcc = list3;
			emailTemplate.Subject = textBoxSubject.Text;
			emailTemplate.Body = textBoxMessage.Text;
			string folder = textBoxLocation.Text;
			if (!Directory.Exists(folder))
			{
				Directory.CreateDirectory(folder);
			}
			string path = Path.Combine(folder, name + ".xml");
			emailTemplate.Save(path);
			modified = false;
			return true;
		}

		private bool ValidateAddresses(List<string> addresses, out string invalidAddress)
		{
			invalidAddress = null;
			if (addresses != null)
			{
				foreach (string item in addresses)
				{
					if (!WebUtil.IsEmail(item))
					{
						invalidAddress = item;
						return false;
					}
				}
			}
			return true;
		}

		private string JoinAddresses(List<string> addresses)
		{
			// A null list gives null, which the text box shows as empty; otherwise addresses are
			// joined with "; ", a form SplitAddresses reads back.
			if (addresses == null)
			{
				return null;
			}
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < addresses.Count; i++)
			{
				stringBuilder.Append(addresses[i]);
				if (i < addresses.Count - 1)
				{
					stringBuilder.Append("; ");
				}
			}
			return stringBuilder.ToString();
		}

		private List<string> SplitAddresses(string text)
		{
			string[] parts = text.Split(';', ',', ' ', ':');
			List<string> list = new List<string>();
			foreach (string address in parts)
			{
				if (address.Length > 0 & address.Length < 255)
				{
					list.Add(address);
				}
			}
			return list;
		}

		private void comboBoxTemplate_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				// Restoring the previous selection below raises this event again; the flag makes
				// that call return at once.
				if (updating)
				{
					return;
				}
				updating = true;
				if (!PromptSaveChanges())
				{
					// A failed save restores the old selection and keeps the unsaved edits; the
					// return skips UpdateButtons.
					if (string.IsNullOrEmpty(currentTemplateName))
					{
						comboBoxTemplate.SelectedIndex = 0;
					}
					else
					{
						comboBoxTemplate.SelectedItem = currentTemplateName;
					}
					return;
				}
				if (comboBoxTemplate.SelectedIndex == 0)
				{
					textBoxTo.Text = string.Empty;
					textBoxCc.Text = string.Empty;
					textBoxBcc.Text = string.Empty;
					textBoxSubject.Text = string.Empty;
					textBoxMessage.Text = string.Empty;
					currentTemplateName = string.Empty;
				}
				else
				{
					string path = Path.Combine(textBoxLocation.Text, comboBoxTemplate.Text + ".xml");
					EmailTemplate emailTemplate = new EmailTemplate(path);
					textBoxTo.Text = JoinAddresses(emailTemplate.To);
					textBoxCc.Text = JoinAddresses(emailTemplate.Cc);
					textBoxBcc.Text = JoinAddresses(emailTemplate.Bcc);
					textBoxSubject.Text = ((emailTemplate.Subject != null) ? emailTemplate.Subject : string.Empty);
					textBoxMessage.Text = ((emailTemplate.Body != null) ? emailTemplate.Body : string.Empty);
					// The stored name comes from the loaded template, not from the combo text.
					currentTemplateName = emailTemplate.Name;
				}
				// TextChanged events raised while filling were ignored because updating was set,
				// so only this line decides the flag.
				modified = false;
			}
			finally
			{
				updating = false;
			}
			UpdateButtons();
		}

		private void buttonSave_Click(object sender, EventArgs e)
		{
			// Always asks for a name, then reloads the list selecting the saved name.
			DialogSaveName dialogSaveName = CreateSaveNameDialog();
			if (dialogSaveName.ShowDialog(this) == DialogResult.OK)
			{
				string saveName = dialogSaveName.SaveName;
				if (SaveTemplate(saveName))
				{
					LoadTemplates(saveName);
				}
			}
		}

		private void buttonDelete_Click(object sender, EventArgs e)
		{
			string path = Path.Combine(textBoxLocation.Text, comboBoxTemplate.Text + ".xml");
			if (File.Exists(path))
			{
				File.Delete(path);
			}
			LoadTemplates(NewTemplateItem);
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			if (!PromptSaveChanges())
			{
				// Leaving DialogResult at None keeps the dialog open after a failed save; the
				// folder is stored only when the prompt succeeds.
				base.DialogResult = DialogResult.None;
			}
			else
			{
				Revu.Application.Instance.TemplateFolder = textBoxLocation.Text;
			}
		}

		private void browse_Click(object sender, EventArgs e)
		{
			folderBrowserDialog.SelectedPath = textBoxLocation.Text;
			if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
			{
				textBoxLocation.Text = folderBrowserDialog.SelectedPath;
				LoadTemplates(NewTemplateItem);
			}
		}

		private void reset_Click(object sender, EventArgs e)
		{
			// Points to a fixed subfolder of the Personal special folder; SaveTemplate creates it
			// if it is missing.
			textBoxLocation.Text = Environment.GetFolderPath(Environment.SpecialFolder.Personal).ToString() + "\\Mirilix\\E-mail";
			LoadTemplates(NewTemplateItem);
		}

		private void textBox_TextChanged(object sender, EventArgs e)
		{
			// Only the first edit after a load or save changes state; later keystrokes do nothing.
			if (!modified && !updating)
			{
				modified = true;
				UpdateButtons();
			}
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
			System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(DialogManageEmails));
			labelTemplate = new Label();
			comboBoxTemplate = new ComboBox();
			buttonSave = new Button();
			buttonDelete = new Button();
			labelTo = new Label();
			labelCc = new Label();
			labelBcc = new Label();
			labelSubject = new Label();
			labelMessage = new Label();
			textBoxTo = new TextBox();
			textBoxCc = new TextBox();
			textBoxBcc = new TextBox();
			textBoxSubject = new TextBox();
			textBoxMessage = new TextBox();
			groupBoxTemplates = new GroupBox();
			panelProfileBrowseContainer = new Panel();
			toolStripProfileBrowse = new ToolStrip();
			toolStripSplitButtonLocationBrowse = new ToolStripSplitButton();
			browseToolStripMenuItem = new ToolStripMenuItem();
			resetToolStripMenuItem = new ToolStripMenuItem();
			textBoxLocation = new TextBox();
			labelLocation = new Label();
			folderBrowserDialog = new BBFolderBrowserDialog();
			groupBoxTemplates.SuspendLayout();
			panelProfileBrowseContainer.SuspendLayout();
			toolStripProfileBrowse.SuspendLayout();
			SuspendLayout();
			componentResourceManager.ApplyResources(buttonOK, "buttonOK");
			buttonOK.Click += new EventHandler(buttonOK_Click);
			componentResourceManager.ApplyResources(buttonCancel, "buttonCancel");
			componentResourceManager.ApplyResources(labelTemplate, "labelTemplate");
			labelTemplate.Name = "labelTemplate";
			comboBoxTemplate.DropDownStyle = ComboBoxStyle.DropDownList;
			comboBoxTemplate.FormattingEnabled = true;
			componentResourceManager.ApplyResources(comboBoxTemplate, "comboBoxTemplate");
			comboBoxTemplate.Name = "comboBoxTemplate";
			comboBoxTemplate.SelectedIndexChanged += new EventHandler(comboBoxTemplate_SelectedIndexChanged);
			componentResourceManager.ApplyResources(buttonSave, "buttonSave");
			buttonSave.Name = "buttonSave";
			buttonSave.UseVisualStyleBackColor = true;
			buttonSave.Click += new EventHandler(buttonSave_Click);
			componentResourceManager.ApplyResources(buttonDelete, "buttonDelete");
			buttonDelete.Name = "buttonDelete";
			buttonDelete.UseVisualStyleBackColor = true;
			buttonDelete.Click += new EventHandler(buttonDelete_Click);
			componentResourceManager.ApplyResources(labelTo, "labelTo");
			labelTo.Name = "labelTo";
			componentResourceManager.ApplyResources(labelCc, "labelCc");
			labelCc.Name = "labelCc";
			componentResourceManager.ApplyResources(labelBcc, "labelBcc");
			labelBcc.Name = "labelBcc";
			componentResourceManager.ApplyResources(labelSubject, "labelSubject");
			labelSubject.Name = "labelSubject";
			componentResourceManager.ApplyResources(labelMessage, "labelMessage");
			labelMessage.Name = "labelMessage";
			componentResourceManager.ApplyResources(textBoxTo, "textBoxTo");
			textBoxTo.Name = "textBoxTo";
			textBoxTo.TextChanged += new EventHandler(textBox_TextChanged);
			componentResourceManager.ApplyResources(textBoxCc, "textBoxCc");
			textBoxCc.Name = "textBoxCc";
			textBoxCc.TextChanged += new EventHandler(textBox_TextChanged);
			componentResourceManager.ApplyResources(textBoxBcc, "textBoxBcc");
			textBoxBcc.Name = "textBoxBcc";
			textBoxBcc.TextChanged += new EventHandler(textBox_TextChanged);
			componentResourceManager.ApplyResources(textBoxSubject, "textBoxSubject");
			textBoxSubject.Name = "textBoxSubject";
			textBoxSubject.TextChanged += new EventHandler(textBox_TextChanged);
			textBoxMessage.AcceptsReturn = true;
			componentResourceManager.ApplyResources(textBoxMessage, "textBoxMessage");
			textBoxMessage.Name = "textBoxMessage";
			textBoxMessage.TextChanged += new EventHandler(textBox_TextChanged);
			componentResourceManager.ApplyResources(groupBoxTemplates, "groupBoxTemplates");
			groupBoxTemplates.Controls.Add(panelProfileBrowseContainer);
			groupBoxTemplates.Controls.Add(textBoxLocation);
			groupBoxTemplates.Controls.Add(labelLocation);
			groupBoxTemplates.Controls.Add(textBoxBcc);
			groupBoxTemplates.Controls.Add(labelTo);
			groupBoxTemplates.Controls.Add(labelCc);
			groupBoxTemplates.Controls.Add(buttonDelete);
			groupBoxTemplates.Controls.Add(textBoxMessage);
			groupBoxTemplates.Controls.Add(labelBcc);
			groupBoxTemplates.Controls.Add(buttonSave);
			groupBoxTemplates.Controls.Add(textBoxSubject);
			groupBoxTemplates.Controls.Add(comboBoxTemplate);
			groupBoxTemplates.Controls.Add(textBoxTo);
			groupBoxTemplates.Controls.Add(labelTemplate);
			groupBoxTemplates.Controls.Add(textBoxCc);
			groupBoxTemplates.Controls.Add(labelMessage);
			groupBoxTemplates.Controls.Add(labelSubject);
			groupBoxTemplates.Name = "groupBoxTemplates";
			groupBoxTemplates.TabStop = false;
			componentResourceManager.ApplyResources(panelProfileBrowseContainer, "panelProfileBrowseContainer");
			panelProfileBrowseContainer.Controls.Add(toolStripProfileBrowse);
			panelProfileBrowseContainer.Name = "panelProfileBrowseContainer";
			componentResourceManager.ApplyResources(toolStripProfileBrowse, "toolStripProfileBrowse");
			toolStripProfileBrowse.GripStyle = ToolStripGripStyle.Hidden;
			toolStripProfileBrowse.Items.AddRange(new ToolStripItem[1]
			{
				toolStripSplitButtonLocationBrowse
			});
			toolStripProfileBrowse.Name = "toolStripProfileBrowse";
			toolStripSplitButtonLocationBrowse.AutoToolTip = false;
			toolStripSplitButtonLocationBrowse.DisplayStyle = ToolStripItemDisplayStyle.Text;
			toolStripSplitButtonLocationBrowse.DropDownItems.AddRange(new ToolStripItem[2]
			{
				browseToolStripMenuItem,
				resetToolStripMenuItem
			});
			componentResourceManager.ApplyResources(toolStripSplitButtonLocationBrowse, "toolStripSplitButtonLocationBrowse");
			toolStripSplitButtonLocationBrowse.Name = "toolStripSplitButtonLocationBrowse";
			toolStripSplitButtonLocationBrowse.Overflow = ToolStripItemOverflow.Never;
			toolStripSplitButtonLocationBrowse.ButtonClick += new EventHandler(browse_Click);
			browseToolStripMenuItem.Name = "browseToolStripMenuItem";
			componentResourceManager.ApplyResources(browseToolStripMenuItem, "browseToolStripMenuItem");
			browseToolStripMenuItem.Click += new EventHandler(browse_Click);
			resetToolStripMenuItem.Name = "resetToolStripMenuItem";
			componentResourceManager.ApplyResources(resetToolStripMenuItem, "resetToolStripMenuItem");
			resetToolStripMenuItem.Click += new EventHandler(reset_Click);
			componentResourceManager.ApplyResources(textBoxLocation, "textBoxLocation");
			textBoxLocation.Name = "textBoxLocation";
			textBoxLocation.ReadOnly = true;
			componentResourceManager.ApplyResources(labelLocation, "labelLocation");
			labelLocation.Name = "labelLocation";
			folderBrowserDialog.RootFolder = Environment.SpecialFolder.Desktop;
			componentResourceManager.ApplyResources(this, "$this");
			base.Controls.Add(groupBoxTemplates);
			base.Name = "DialogManageEmails";
			base.Controls.SetChildIndex(groupBoxTemplates, 0);
			base.Controls.SetChildIndex(buttonOK, 0);
			base.Controls.SetChildIndex(buttonCancel, 0);
			groupBoxTemplates.ResumeLayout(false);
			groupBoxTemplates.PerformLayout();
			panelProfileBrowseContainer.ResumeLayout(false);
			panelProfileBrowseContainer.PerformLayout();
			toolStripProfileBrowse.ResumeLayout(false);
			toolStripProfileBrowse.PerformLayout();
			ResumeLayout(false);
		}
	}
}
