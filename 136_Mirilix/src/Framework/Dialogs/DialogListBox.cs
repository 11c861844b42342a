/*
 * Builds a modal picker that shows a statement and a list of items, and OK is refused until an
 * item is selected. Double-clicking a selected item closes the dialog with OK. An optional manage
 * callback lets the caller change the underlying data, and the list is then refilled from the
 * items the callback returns. The caller reads the choice through SelectedItem.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using Redline = Mirilix.Framework.Redline;

namespace Mirilix.Framework.Dialogs
{
	public class DialogListBox : Dialog
	{
	    /// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private string strErrorMessage;
		/// <summary>
		/// Callback for the manage button. It is optional, and the button is visible only when one
		/// is given.
		/// </summary>
		private DialogListBox.HandlerDialogListBox iOnManage;
		private System.Windows.Forms.Label labelStatement;
		private System.Windows.Forms.ListBox listBox;
		private System.Windows.Forms.Button buttonManage;

		public delegate IEnumerable<object> HandlerDialogListBox(DialogListBox pListBox);

		/// <summary>
		/// Fills the list inside BeginUpdate and EndUpdate, so the list box redraws once instead of
		/// once per item.
		/// </summary>
		public DialogListBox(string pStatement, IEnumerable<object> pItems, string pErrorMessage, HandlerDialogListBox pOnManage)
		{
			this.InitializeComponent();
			this.labelStatement.Text = pStatement;
			try
			{
				this.listBox.BeginUpdate();
				foreach (object objItem in pItems)
				{
					this.listBox.Items.Add(objItem);
				}
			}
			finally
			{
				this.listBox.EndUpdate();
			}
			this.strErrorMessage = pErrorMessage;
			this.iOnManage = pOnManage;
			this.buttonManage.Visible = (this.iOnManage != null);
		}

		/// <summary>
		/// A null argument returns early and leaves the current items in place. Otherwise the list
		/// is cleared and refilled with the new items.
		/// </summary>
		public void ReloadItems(IEnumerable<object> pItems)
		{
			try
			{
				if (pItems == null)
				{
					return;
				}
				this.listBox.Items.Clear();
				this.listBox.BeginUpdate();
				foreach (object objItem in pItems)
				{
					this.listBox.Items.Add(objItem);
				}
			}
			finally
			{
				this.listBox.EndUpdate();
			}
		}

		public object SelectedItem
		{
			[System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return this.listBox.SelectedItem;
			}
		}

		/// <summary>
		/// Shows the caller's error message and resets DialogResult to None, which keeps the dialog
		/// open while nothing is selected.
		/// </summary>
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			if (this.listBox.SelectedItem == null)
			{
				Redline.Core.DoErrorMessage(this.strErrorMessage);
				this.DialogResult = System.Windows.Forms.DialogResult.None;
			}
		}

		private void listBox_DoubleClick(object sender, System.EventArgs e)
		{
			if (this.listBox.SelectedItem != null)
			{
				this.DialogResult = System.Windows.Forms.DialogResult.OK;
			}
		}

		/// <summary>
		/// Passes this dialog to the callback and reloads the list from its return value. A null
		/// return keeps the existing items.
		/// </summary>
		private void buttonManage_Click(object sender, System.EventArgs e)
		{
			if (this.iOnManage != null)
			{
				this.ReloadItems(this.iOnManage(this));
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		[System.Diagnostics.DebuggerStepThrough]
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogListBox));
			this.labelStatement = new System.Windows.Forms.Label();
			this.listBox = new System.Windows.Forms.ListBox();
			this.buttonManage = new System.Windows.Forms.Button();
			this.SuspendLayout();

			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			resources.ApplyResources(this.buttonCancel, "buttonCancel");

			resources.ApplyResources(this.labelStatement, "labelStatement");
			this.labelStatement.Name = "labelStatement";
			resources.ApplyResources(this.listBox, "listBox");
			this.listBox.FormattingEnabled = true;
			this.listBox.Name = "listBox";
			this.listBox.DoubleClick += new System.EventHandler(this.listBox_DoubleClick);
			resources.ApplyResources(this.buttonManage, "buttonManage");
			this.buttonManage.Name = "buttonManage";
			this.buttonManage.UseVisualStyleBackColor = true;
			this.buttonManage.Click += new System.EventHandler(this.buttonManage_Click);
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.labelStatement);
			this.Controls.Add(this.listBox);
			this.Controls.Add(this.buttonManage);
			this.Name = "DialogListBox";
			this.Controls.SetChildIndex(this.buttonManage, 0);
			this.Controls.SetChildIndex(this.listBox, 0);
			this.Controls.SetChildIndex(this.labelStatement, 0);
			this.Controls.SetChildIndex(this.buttonOK, 0);
			this.Controls.SetChildIndex(this.buttonCancel, 0);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
