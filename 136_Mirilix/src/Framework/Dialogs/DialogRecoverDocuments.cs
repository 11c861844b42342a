/*
 * Shows the documents waiting to be recovered and lets the user act on one selected row at a time:
 * mark it for later, mark it for removal, or reload it. LoadDocuments must run first. It puts each
 * RecoverDocument into a row's Tag, and every handler reads and changes the status through that
 * Tag, so the changes land on the caller's own objects. After each status change, UpdateButtons
 * redraws the selected row through UpdateItem and sets the three buttons from the new status.
 */
using Mirilix.Framework.Support.Undo.Recovery;
using Mirilix.Properties;
using Mirilix.Utilities.GUI.Support;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DradeZa.Util;

namespace Mirilix.Framework.Dialogs
{
	public class DialogRecoverDocuments : Dialog
	{
		private List<RecoverDocument> documents;

		private IContainer components;

		private Label labelStatement;

		private ListView listViewRecoverItems;

		private Button buttonLater;

		private Button buttonRemove;

		private Label labelQuestion;

		private ColumnHeader columnHeaderFilename;

		private ColumnHeader columnHeaderPath;

		private ColumnHeader columnHeaderStatus;

		private Button buttonRecover;

		public DialogRecoverDocuments()
		{
			InitializeComponent();
			// The icon is swapped only when Redline.Core exists and its Container.Reader is true;
			// otherwise the icon from the form's resources stays.
			if (Redline.Core != null && Redline.Core.Container.Reader)
			{
				Icon = Resources.Vu;
			}
		}

		internal bool LoadDocuments(List<RecoverDocument> recoverDocuments)
		{
			documents = recoverDocuments;
			// A document whose row cannot be built is marked Remove and left out of the list, so
			// one bad entry does not stop the others from loading.
			foreach (RecoverDocument document in recoverDocuments)
			{
				try
				{
					ListViewItem item = new ListViewItem();
					item.Tag = document;
					UpdateItem(item);
					listViewRecoverItems.Items.Add(item);
				}
				catch (Exception ex)
				{
					document.RecoverStatus = RecoverDocument.RecoverDocumentStatus.Remove;
					PDFUtil.Report.Err(ex);
				}
			}
			// No row is selected yet, so all three buttons start disabled. The result is false for
			// an empty list or when every row failed.
			buttonLater.Enabled = false;
			buttonRemove.Enabled = false;
			buttonRecover.Enabled = false;
			return listViewRecoverItems.Items.Count > 0;
		}

		/// <summary>
		/// Fills the name, folder and status columns from the row's Tag. SubItems[0] is the row's
		/// own text, so a fresh row has fewer than three sub-items and gets two added, while a row
		/// seen before has its existing ones overwritten.
		/// </summary>
		private void UpdateItem(ListViewItem item)
		{
			RecoverDocument recoverDocument = item.Tag as RecoverDocument;
			string filePath = recoverDocument.FullFileName;
			// A name such as "<new>Doc1" shows as "Doc1", and the folder column shows
			// StrRecoverPathNew instead of a directory.
			if (filePath.StartsWith("<new>"))
			{
				item.Text = filePath.Substring("<new>".Length);
				if (item.SubItems.Count < 3)
				{
					item.SubItems.Add(Resources.StrRecoverPathNew);
					item.SubItems.Add(recoverDocument.RecoverStateString);
				}
				else
				{
					item.SubItems[1].Text = Resources.StrRecoverPathNew;
					item.SubItems[2].Text = recoverDocument.RecoverStateString;
				}
				return;
			}
			string remoteFileName = recoverDocument.RemoteFileName;
			// When RemoteFileName gives a non-empty value, it replaces the path and is shown without its
			// extension, so "C:\a\b.pdf" shows as "b". Otherwise the file name keeps its
			// extension.
			if (!string.IsNullOrEmpty(remoteFileName))
			{
				filePath = remoteFileName;
				item.Text = Path.GetFileNameWithoutExtension(filePath);
			}
			else
			{
				item.Text = Path.GetFileName(filePath);
			}
			if (item.SubItems.Count < 3)
			{
				item.SubItems.Add(Path.GetDirectoryName(filePath));
				item.SubItems.Add(recoverDocument.RecoverStateString);
			}
			else
			{
				item.SubItems[1].Text = Path.GetDirectoryName(filePath);
				item.SubItems[2].Text = recoverDocument.RecoverStateString;
			}
		}

		private void UpdateButtons()
		{
			// The selected row's text is refreshed first, because its status may just have
			// changed. New, Found and NotFound allow Later and Remove; Remove allows Later and
			// Recover; Later allows Remove and Recover; None, Closed and Invalid allow nothing.
			if (listViewRecoverItems.SelectedItems.Count == 1)
			{
				ListViewItem listViewItem = listViewRecoverItems.SelectedItems[0];
				UpdateItem(listViewItem);
				switch ((listViewItem.Tag as RecoverDocument).RecoverStatus)
				{
				case RecoverDocument.RecoverDocumentStatus.None:
				case RecoverDocument.RecoverDocumentStatus.Closed:
				case RecoverDocument.RecoverDocumentStatus.Invalid:
					buttonLater.Enabled = false;
					buttonRemove.Enabled = false;
					buttonRecover.Enabled = false;
					break;
				case RecoverDocument.RecoverDocumentStatus.New:
				case RecoverDocument.RecoverDocumentStatus.Found:
				case RecoverDocument.RecoverDocumentStatus.NotFound:
					buttonLater.Enabled = true;
					buttonRemove.Enabled = true;
					buttonRecover.Enabled = false;
					break;
				case RecoverDocument.RecoverDocumentStatus.Remove:
					buttonLater.Enabled = true;
					buttonRemove.Enabled = false;
					buttonRecover.Enabled = true;
					break;
				case RecoverDocument.RecoverDocumentStatus.Later:
					buttonLater.Enabled = false;
					buttonRemove.Enabled = true;
					buttonRecover.Enabled = true;
					break;
				}
			}
			else
			{
				// With no row or several rows selected, Recover keeps whatever state it had. Every
				// click handler ignores these cases anyway.
				buttonLater.Enabled = true;
				buttonRemove.Enabled = false;
			}
		}

		private void buttonLater_Click(object sender, EventArgs e)
		{
			if (listViewRecoverItems.SelectedItems.Count == 1)
			{
				ListViewItem listViewItem = listViewRecoverItems.SelectedItems[0];
				(listViewItem.Tag as RecoverDocument).RecoverStatus = RecoverDocument.RecoverDocumentStatus.Later;
				UpdateButtons();
			}
		}

		private void buttonRemove_Click(object sender, EventArgs e)
		{
			if (listViewRecoverItems.SelectedItems.Count == 1)
			{
				ListViewItem listViewItem = listViewRecoverItems.SelectedItems[0];
				(listViewItem.Tag as RecoverDocument).RecoverStatus = RecoverDocument.RecoverDocumentStatus.Remove;
				UpdateButtons();
			}
		}

		private void listViewRecoverItems_KeyDown(object sender, KeyEventArgs e)
		{
			if (listViewRecoverItems.SelectedItems.Count == 1)
			{
				ListViewItem listViewItem = listViewRecoverItems.SelectedItems[0];
				RecoverDocument recoverDocument = listViewItem.Tag as RecoverDocument;
				// Delete marks the row Remove and L marks it Later; any other key changes nothing,
				// but the row and buttons are still refreshed.
				switch (e.KeyCode)
				{
				case Keys.Delete:
					recoverDocument.RecoverStatus = RecoverDocument.RecoverDocumentStatus.Remove;
					break;
				case Keys.L:
					recoverDocument.RecoverStatus = RecoverDocument.RecoverDocumentStatus.Later;
					break;
				}
				UpdateButtons();
			}
		}

		private void listViewRecoverItems_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateButtons();
		}

		private void buttonRecover_Click(object sender, EventArgs e)
		{
			if (listViewRecoverItems.SelectedItems.Count == 1)
			{
				ListViewItem listViewItem = listViewRecoverItems.SelectedItems[0];
				RecoverDocument recoverDocument = listViewItem.Tag as RecoverDocument;
				recoverDocument.ReloadCache();
				// The status shown afterwards is whatever ReloadCache leaves on the document.
				UpdateButtons();
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			FormsUtil.LayoutListViewColumns(listViewRecoverItems);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// buttonOK and buttonCancel come from the Dialog base class. Each SetChildIndex(x, 0)
		/// moves that control to the front, so buttonRecover, set last, ends frontmost.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(DialogRecoverDocuments));
			labelStatement = new Label();
			listViewRecoverItems = new ListView();
			columnHeaderFilename = new ColumnHeader();
			columnHeaderPath = new ColumnHeader();
			columnHeaderStatus = new ColumnHeader();
			buttonLater = new Button();
			buttonRemove = new Button();
			labelQuestion = new Label();
			buttonRecover = new Button();
			SuspendLayout();
			componentResourceManager.ApplyResources(buttonOK, "buttonOK");
			componentResourceManager.ApplyResources(buttonCancel, "buttonCancel");
			componentResourceManager.ApplyResources(labelStatement, "labelStatement");
			labelStatement.Name = "labelStatement";
			componentResourceManager.ApplyResources(listViewRecoverItems, "listViewRecoverItems");
			listViewRecoverItems.Columns.AddRange(new ColumnHeader[3]
			{
				columnHeaderFilename,
				columnHeaderPath,
				columnHeaderStatus
			});
			listViewRecoverItems.FullRowSelect = true;
			listViewRecoverItems.Name = "listViewRecoverItems";
			listViewRecoverItems.UseCompatibleStateImageBehavior = false;
			listViewRecoverItems.View = System.Windows.Forms.View.Details;
			listViewRecoverItems.SelectedIndexChanged += listViewRecoverItems_SelectedIndexChanged;
			listViewRecoverItems.KeyDown += listViewRecoverItems_KeyDown;
			componentResourceManager.ApplyResources(columnHeaderFilename, "columnHeaderFilename");
			componentResourceManager.ApplyResources(columnHeaderPath, "columnHeaderPath");
			componentResourceManager.ApplyResources(columnHeaderStatus, "columnHeaderStatus");
			componentResourceManager.ApplyResources(buttonLater, "buttonLater");
			buttonLater.Name = "buttonLater";
			buttonLater.UseVisualStyleBackColor = true;
			buttonLater.Click += buttonLater_Click;
			componentResourceManager.ApplyResources(buttonRemove, "buttonRemove");
			buttonRemove.Name = "buttonRemove";
			buttonRemove.UseVisualStyleBackColor = true;
			buttonRemove.Click += buttonRemove_Click;
			componentResourceManager.ApplyResources(labelQuestion, "labelQuestion");
			labelQuestion.Name = "labelQuestion";
			componentResourceManager.ApplyResources(buttonRecover, "buttonRecover");
			buttonRecover.Name = "buttonRecover";
			buttonRecover.UseVisualStyleBackColor = true;
			buttonRecover.Click += buttonRecover_Click;
			componentResourceManager.ApplyResources(this, "$this");
			Controls.Add(buttonRecover);
			Controls.Add(labelStatement);
			Controls.Add(buttonRemove);
			Controls.Add(buttonLater);
			Controls.Add(labelQuestion);
			Controls.Add(listViewRecoverItems);
			FormBorderStyle = FormBorderStyle.Sizable;
			Name = "DialogRecoverDocuments";
			ShowIcon = true;
			ShowInTaskbar = true;
			TopMost = true;
			Controls.SetChildIndex(listViewRecoverItems, 0);
			Controls.SetChildIndex(labelQuestion, 0);
			Controls.SetChildIndex(buttonLater, 0);
			Controls.SetChildIndex(buttonRemove, 0);
			Controls.SetChildIndex(labelStatement, 0);
			Controls.SetChildIndex(buttonOK, 0);
			Controls.SetChildIndex(buttonCancel, 0);
			Controls.SetChildIndex(buttonRecover, 0);
			ResumeLayout(false);
		}
	}
}
