/*
 * Builds a small modal input form in code: a statement label above a text box, plus OK and Cancel
 * buttons, each taking layout and text from resources keyed by name. Callers set the caption and
 * statement through the constructors, show the form and read Value after OK. OK follows the text
 * box, being enabled only while its text is non-empty after a change. Enter in the text box acts
 * as OK, and Escape triggers the Cancel button.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Utilities.GUI
{
	public class BBInputBox : Form
	{
		private IContainer components;
		protected Button buttonCancel;
		protected Button buttonOK;
		protected TextBox textBoxInput;
		protected Label labelStatement;

		public BBInputBox()
		{
			this.initializeInputBox();
		}

		public BBInputBox(string pCaption)
		{
			// initializeInputBox runs first so that the caption, statement and password setting
			// applied afterwards take precedence over resource values.
			this.initializeInputBox();
			this.Text = pCaption;
		}

		public BBInputBox(string pCaption, string pStatement)
		{
			this.initializeInputBox();

			this.Text = pCaption;
			this.Statement = pStatement;
		}

		public BBInputBox(string pCaption, string pStatement, bool pUsePasswordChar)
		{
			this.initializeInputBox();

			this.Text = pCaption;
			this.Statement = pStatement;
			this.UseSystemPasswordChar = pUsePasswordChar;
		}

		private void initializeInputBox()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(BBInputBox));
			this.buttonCancel = new Button();
			this.buttonOK = new Button();
			this.textBoxInput = new TextBox();
			this.labelStatement = new Label();
			// Layout is suspended while controls are created and given resources, then resumed
			// once after all are added.
			this.SuspendLayout();
			resources.ApplyResources(this.buttonCancel, LookupStrings.DecodeString("ᓋᓞᓝᓝᓘᓗᒬᓊᓗᓌᓎᓕ"));
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Name = LookupStrings.DecodeString("ᓋᓞᓝᓝᓘᓗᒬᓊᓗᓌᓎᓕ");
			resources.ApplyResources(this.buttonOK, LookupStrings.DecodeString("ᓋᓞᓝᓝᓘᓗᒸᒴ"));
			this.buttonOK.DialogResult = DialogResult.OK;
			this.buttonOK.Name = LookupStrings.DecodeString("ᓋᓞᓝᓝᓘᓗᒸᒴ");
			this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
			resources.ApplyResources(this.textBoxInput, LookupStrings.DecodeString("ᓝᓎᓡᓝᒫᓘᓡᒲᓗᓙᓞᓝ"));
			this.textBoxInput.Name = LookupStrings.DecodeString("ᓝᓎᓡᓝᒫᓘᓡᒲᓗᓙᓞᓝ");
			this.textBoxInput.TextChanged += new EventHandler(this.textBox_TextChanged);
			this.textBoxInput.KeyDown += new KeyEventHandler(this.textBox_KeyDown);
			resources.ApplyResources(this.labelStatement, LookupStrings.DecodeString("ᓕᓊᓋᓎᓕᒼᓝᓊᓝᓎᓖᓎᓗᓝ"));
			this.labelStatement.Name = LookupStrings.DecodeString("ᓕᓊᓋᓎᓕᒼᓝᓊᓝᓎᓖᓎᓗᓝ");
			resources.ApplyResources(this, LookupStrings.DecodeString("ᒍᓝᓑᓒᓜ"));
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.labelStatement);
			this.Controls.Add(this.textBoxInput);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Name = LookupStrings.DecodeString("ᒫᒫᒲᓗᓙᓞᓝᒫᓘᓡ");
			this.ShowIcon = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		public string Statement
		{
			get
			{
				return this.labelStatement.Text;
			}
			set
			{
				this.labelStatement.Text = value;
				// Grows the label and the form when the text needs more height. With a measured
				// width of 300, a label width of 100 and a line height of 13, (300/100 + 2) * 13 =
				// 65, so a 20-pixel label grows by 45 and the form by the same amount. The label
				// never shrinks.
				Size size = Mirilix.Utilities.GUI.Support.DrawingUtil.MeasureText(this.Font, value, this.labelStatement.Width);
				int requiredHeight = (size.Width / this.labelStatement.Width + 2) * size.Height;
				if (this.labelStatement.Height < requiredHeight)
				{
					base.Height += requiredHeight - this.labelStatement.Height;
					this.labelStatement.Height = requiredHeight;
				}
			}
		}

		public string Value
		{
			get
			{
				return this.textBoxInput.Text;
			}
			set
			{
				this.textBoxInput.Text = value;
			}
		}

		public bool UseSystemPasswordChar
		{
			get
			{
				return this.textBoxInput.UseSystemPasswordChar;
			}
			set
			{
				this.textBoxInput.UseSystemPasswordChar = value;
			}
		}

		private void textBox_TextChanged(object sender, EventArgs e)
		{
			// This runs only when the text changes, so before the first change OK keeps whatever
			// state the resources give it.
			if (string.IsNullOrEmpty(this.textBoxInput.Text))
			{
				this.buttonOK.Enabled = false;
				return;
			}
			this.buttonOK.Enabled = true;
		}

		private void textBox_KeyDown(object sender, KeyEventArgs e)
		{
			// The Enabled check stops Enter from accepting an empty entry.
			if (e.KeyCode == Keys.Return && this.buttonOK.Enabled)
			{
				this.buttonOK_Click(null, null);
			}
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			// Setting DialogResult on a modal form closes it; the Enter key reaches here directly
			// with null arguments.
			base.DialogResult = DialogResult.OK;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
