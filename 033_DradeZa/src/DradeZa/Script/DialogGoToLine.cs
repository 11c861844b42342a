/*
 * Modal dialog that moves the caret of a ScriptEditBox to a line the user picks; Init must run
 * before OK is pressed, since the click handler uses the box it stores.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Properties;

namespace DradeZa.Script
{
	public class DialogGoToLine : System.Windows.Forms.Form
	{
		public DialogGoToLine()
		{
			this.InitializeComponent();
			this.scriptEditBox = null;
		}

		/// <summary>
		/// With N lines the spinner allows 1 to N and starts on the caret's line, converted from
		/// zero-based to one-based; an empty box allows 0 to 1.
		/// </summary>
		public void Init(ScriptEditBox pScriptEditBox)
		{
			this.scriptEditBox = pScriptEditBox;
			int num = this.scriptEditBox.Lines.Length;
			if (num > 0)
			{
				this.labelLineNumber.Text = Resources.StrLineNumber + "(1-" + num.ToString() + "):";
				this.numericUpDownLineNumber.Minimum = new decimal(1);
				this.numericUpDownLineNumber.Maximum = num;
				this.numericUpDownLineNumber.Value = this.scriptEditBox.GetLineFromCharIndex(this.scriptEditBox.SelectionStart) + 1;
				return;
			}
			this.labelLineNumber.Text = Resources.StrLineNumber + ":";
			this.numericUpDownLineNumber.Minimum = new decimal(0);
			this.numericUpDownLineNumber.Maximum = new decimal(1);
		}

		private void buttonOk_Click(object sender, System.EventArgs e)
		{
			// Converts the one-based choice to a line index, leaving 0 as 0; e.g. 5 puts the caret
			// at the start of index 4 with nothing selected.
			int num = (int)this.numericUpDownLineNumber.Value;
			if (num > 0)
			{
				num--;
			}
			this.scriptEditBox.SelectionStart = this.scriptEditBox.GetFirstCharIndexFromLine(num);
			this.scriptEditBox.SelectionLength = 0;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(DialogGoToLine));
			this.labelLineNumber = new System.Windows.Forms.Label();
			this.numericUpDownLineNumber = new System.Windows.Forms.NumericUpDown();
			this.buttonOk = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)this.numericUpDownLineNumber).BeginInit();
			base.SuspendLayout();
			componentResourceManager.ApplyResources(this.labelLineNumber, "labelLineNumber");
			this.labelLineNumber.Name = "labelLineNumber";
			componentResourceManager.ApplyResources(this.numericUpDownLineNumber, "numericUpDownLineNumber");
			this.numericUpDownLineNumber.Name = "numericUpDownLineNumber";
			componentResourceManager.ApplyResources(this.buttonOk, "buttonOk");
			this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.UseVisualStyleBackColor = true;
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			componentResourceManager.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			base.AcceptButton = this.buttonOk;
			componentResourceManager.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.CancelButton = this.buttonCancel;
			base.Controls.Add(this.buttonCancel);
			base.Controls.Add(this.buttonOk);
			base.Controls.Add(this.numericUpDownLineNumber);
			base.Controls.Add(this.labelLineNumber);
			base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "DialogGoToLine";
			base.ShowIcon = false;
			base.ShowInTaskbar = false;
			((System.ComponentModel.ISupportInitialize)this.numericUpDownLineNumber).EndInit();
			base.ResumeLayout(false);
		}

		private ScriptEditBox scriptEditBox;

		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.Label labelLineNumber;

		private System.Windows.Forms.NumericUpDown numericUpDownLineNumber;

		private System.Windows.Forms.Button buttonOk;

		private System.Windows.Forms.Button buttonCancel;
	}
}
