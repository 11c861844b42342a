/*
 * Shows the version history of one file held in SharePoint as a list, newest first, and lets the
 * user view, restore or delete a version through a context menu. SetVersionData, called directly
 * or by the four-argument constructor, stores the DMSSharePoint object and the version DataTable,
 * sets which menu items are visible, and calls BuildVersionList to turn each row into a
 * SharePointVersionItem. Restore and delete go through the DMSSharePoint object, which hands back
 * a fresh table. That table replaces versionData and the list is rebuilt from it. Exceptions in
 * each handler go to PDFUtil.Report.Err instead of propagating.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.DMS.SharePoint;
using DradeZa.Util;
using Mirilix.Properties;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Framework.DMS.DMSDialogs
{
	public class DialogSharePointVersionHistory : Dialog
	{
		/// <summary>
		/// Leaves dms and versionData unset, so the list stays empty until SetVersionData is
		/// called.
		/// </summary>
		public DialogSharePointVersionHistory()
		{
			this.InitializeComponent();
		}

		public DialogSharePointVersionHistory(DMSSharePoint pDMS, DataTable pData, string pFilePath, ADMSCheckoutState pCheckoutState)
		{
			this.InitializeComponent();
			this.SetVersionData(pDMS, pData, pFilePath, pCheckoutState);
		}

		public void SetVersionData(DMSSharePoint pDMS, DataTable pData, string pFilePath, ADMSCheckoutState pCheckoutState)
		{
			this.dms = pDMS;
			this.versionData = pData;
			this.checkoutState = pCheckoutState;
			// When the file is checked out by someone else, restore and delete are hidden; the
			// Opening handler only toggles Enabled, so they stay hidden.
			if (this.checkoutState == ADMSCheckoutState.NotMe)
			{
				this.restoreToolStripMenuItem.Visible = false;
				this.deleteToolStripMenuItem.Visible = false;
			}
			// Viewing an older version is offered only for PDF files; ToLower makes the check
			// case-insensitive, so "Report.PDF" keeps View. A null path throws here.
			if (!pFilePath.ToLower().EndsWith(".pdf"))
			{
				this.viewToolStripMenuItem.Visible = false;
			}
			this.textBoxFilePath.Text = pFilePath;
			this.BuildVersionList();
		}

		private void viewToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				// Each handler acts only on exactly one selected item; MultiSelect is off, so this
				// mainly guards the case where nothing is selected.
				if (this.listViewVersions.SelectedItems.Count == 1)
				{
					DataRow dataRow = ((SharePointVersionItem)this.listViewVersions.SelectedItems[0]).LinkedDataRow;
					if (dataRow != null)
					{
						// The row's versionUrl and version columns identify the version to fetch;
						// a missing column or a non-string value throws and is reported below.
						this.dms.GetPreviousFileVersion((string)dataRow["versionUrl"], (string)dataRow["version"]);
					}
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		private void restoreToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				if (this.listViewVersions.SelectedItems.Count == 1)
				{
					DialogQuestion dialogQuestion = new DialogQuestion();
					dialogQuestion.SetupQuestion(Resources.StrRestoreVersion, Resources.WarnStrRestoreVersion, DialogQuestion.DialogQuestionEnum.OK_Cancel);
					if (dialogQuestion.ShowDialog(this) == DialogResult.OK)
					{
						DataRow dataRow = ((SharePointVersionItem)this.listViewVersions.SelectedItems[0]).LinkedDataRow;
						// Items[0] is the top row, which BuildVersionList fills with the item
						// flagged as latest when one exists; its created value is passed along
						// with the selected version.
						DataRow dataRow2 = ((SharePointVersionItem)this.listViewVersions.Items[0]).LinkedDataRow;
						// DataRow comparison is by reference here, so nothing is restored when the
						// selected row is the top row itself.
						if (dataRow != null && dataRow2 != null && dataRow != dataRow2)
						{
							DataTable dataTable;
							bool restored = this.dms.RestoreVersion(this.textBoxFilePath.Text, (string)dataRow["version"], (string)dataRow2["created"], out dataTable);
							if (restored)
							{
								// On success the returned table replaces the old one and the list
								// shows the state after the restore; on failure the list is left
								// as it was.
								this.versionData = dataTable;
								this.BuildVersionList();
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				if (this.listViewVersions.SelectedItems.Count == 1)
				{
					DialogQuestion dialogQuestion = new DialogQuestion();
					dialogQuestion.SetupQuestion(Resources.StrDeleteVersion, Resources.WarnStrDeleteVersion, DialogQuestion.DialogQuestionEnum.Yes_No);
					// Unlike restore, delete asks Yes/No, so only DialogResult.Yes proceeds.
					if (dialogQuestion.ShowDialog(this) == DialogResult.Yes)
					{
						DataRow dataRow = ((SharePointVersionItem)this.listViewVersions.SelectedItems[0]).LinkedDataRow;
						if (dataRow != null)
						{
							DataTable dataTable;
							bool deleted = this.dms.DeleteVersion(this.textBoxFilePath.Text, (string)dataRow["version"], out dataTable);
							if (deleted)
							{
								this.versionData = dataTable;
								this.BuildVersionList();
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		private void contextMenuStripVersions_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				if (this.listViewVersions.SelectedItems.Count == 1)
				{
					// The latest version cannot be restored or deleted from the menu; View stays
					// enabled for it.
					if (((SharePointVersionItem)this.listViewVersions.SelectedItems[0]).IsLatestVersion)
					{
						this.restoreToolStripMenuItem.Enabled = false;
						this.deleteToolStripMenuItem.Enabled = false;
					}
					else
					{
						this.restoreToolStripMenuItem.Enabled = true;
						this.deleteToolStripMenuItem.Enabled = true;
					}
				}
				else
				{
					// Cancelling stops the menu from opening at all when no item, or more than
					// one, is selected.
					e.Cancel = true;
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
				e.Cancel = true;
			}
		}

		private void BuildVersionList()
		{
			try
			{
				// Rebuilds from versionData on every call, so items from the previous table are
				// cleared first.
				this.listViewVersions.Items.Clear();
				var list = new System.Collections.Generic.List<SharePointVersionItem>();
				foreach (DataRow dataRow in this.versionData.Rows)
				{
					var sharePointVersionItem = new SharePointVersionItem(dataRow);
					// isLatest is compared with the exact string "Yes"; any other value, such as
					// "yes", leaves the item unflagged.
					if ((string)dataRow["isLatest"] == "Yes")
					{
						sharePointVersionItem.IsLatestVersion = true;
					}
					sharePointVersionItem.Text = (string)dataRow["version"];
					string createdText = (string)dataRow["created"];
					DateTime d;
					// If parsing fails, TryParse leaves d as DateTime.MinValue and that date is
					// shown. This shown text is what SharePointVersionItem.CompareCreated parses
					// again when sorting.
					DateTime.TryParse(createdText, out d);
					createdText = d.ToShortDateString() + " " + d.ToShortTimeString();
					sharePointVersionItem.SubItems.Add(createdText);
					sharePointVersionItem.SubItems.Add((string)dataRow["createdBy"]);
					string sizeText = (string)dataRow["versionSize"];
					// Inserts thousands separators by position: "1234567" becomes "1,234567" here
					// and "1,234,567 KB" below; "4096" becomes "4,096 KB"; "512" becomes "512 KB".
					if (sizeText.Length > 6)
					{
						sizeText = sizeText.Insert(sizeText.Length - 6, ",");
					}
					if (sizeText.Length > 3)
					{
						sizeText = sizeText.Insert(sizeText.Length - 3, ",") + " KB";
					}
					else
					{
						sizeText += " KB";
					}
					sharePointVersionItem.SubItems.Add(sizeText);
					sharePointVersionItem.SubItems.Add((string)dataRow["versionComments"]);
					list.Add(sharePointVersionItem);
				}
				// A single item needs no ordering. With two or more, the first item flagged latest
				// is lifted out, the rest are sorted by SharePointVersionItem.CompareTo (oldest
				// first) and reversed to newest first, and the latest item goes back on top.
				if (list.Count > 1)
				{
					SharePointVersionItem sharePointVersionItem2 = null;
					foreach (SharePointVersionItem sharePointVersionItem3 in list)
					{
						if (sharePointVersionItem3.IsLatestVersion)
						{
							sharePointVersionItem2 = sharePointVersionItem3;
							list.Remove(sharePointVersionItem3);
							// Breaking right after Remove ends the foreach before the list's
							// enumerator can detect the change and throw.
							break;
						}
					}
					list.Sort();
					list.Reverse();
					if (sharePointVersionItem2 != null)
					{
						list.Insert(0, sharePointVersionItem2);
					}
				}
				foreach (SharePointVersionItem value in list)
				{
					this.listViewVersions.Items.Add(value);
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			FormsUtil.LayoutListViewColumns(this.listViewVersions);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

        #region Designer generated code
		/// <summary>
		/// Builds the controls, applies their resource values, and attaches the Opening and Click
		/// handlers to the context menu; the file path box is read-only.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(DialogSharePointVersionHistory));
			this.listViewVersions = new System.Windows.Forms.ListView();
			this.columnHeaderVersion = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderModifiedDate = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderModifiedBy = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderSize = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderComments = new System.Windows.Forms.ColumnHeader();
			this.contextMenuStripVersions = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.restoreToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.labelFilePath = new System.Windows.Forms.Label();
			this.textBoxFilePath = new System.Windows.Forms.TextBox();
			this.contextMenuStripVersions.SuspendLayout();
			base.SuspendLayout();
			componentResourceManager.ApplyResources(this.buttonOK, "buttonOK");
			componentResourceManager.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.TabStop = false;
			componentResourceManager.ApplyResources(this.listViewVersions, "listViewVersions");
			this.listViewVersions.Columns.AddRange(new System.Windows.Forms.ColumnHeader[]
			{
				this.columnHeaderVersion,
				this.columnHeaderModifiedDate,
				this.columnHeaderModifiedBy,
				this.columnHeaderSize,
				this.columnHeaderComments
			});
			this.listViewVersions.ContextMenuStrip = this.contextMenuStripVersions;
			this.listViewVersions.FullRowSelect = true;
			this.listViewVersions.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listViewVersions.HideSelection = false;
			this.listViewVersions.MultiSelect = false;
			this.listViewVersions.Name = "listViewVersions";
			this.listViewVersions.UseCompatibleStateImageBehavior = false;
			this.listViewVersions.View = System.Windows.Forms.View.Details;
			componentResourceManager.ApplyResources(this.columnHeaderVersion, "columnHeaderVersion");
			componentResourceManager.ApplyResources(this.columnHeaderModifiedDate, "columnHeaderModifiedDate");
			componentResourceManager.ApplyResources(this.columnHeaderModifiedBy, "columnHeaderModifiedBy");
			componentResourceManager.ApplyResources(this.columnHeaderSize, "columnHeaderSize");
			componentResourceManager.ApplyResources(this.columnHeaderComments, "columnHeaderComments");
			this.contextMenuStripVersions.Items.AddRange(new System.Windows.Forms.ToolStripItem[]
			{
				this.viewToolStripMenuItem,
				this.restoreToolStripMenuItem,
				this.deleteToolStripMenuItem
			});
			this.contextMenuStripVersions.Name = "contextMenuStripVersions";
			componentResourceManager.ApplyResources(this.contextMenuStripVersions, "contextMenuStripVersions");
            this.contextMenuStripVersions.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripVersions_Opening);
			this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
			componentResourceManager.ApplyResources(this.viewToolStripMenuItem, "viewToolStripMenuItem");
            this.viewToolStripMenuItem.Click += new System.EventHandler(this.viewToolStripMenuItem_Click);
			this.restoreToolStripMenuItem.Name = "restoreToolStripMenuItem";
			componentResourceManager.ApplyResources(this.restoreToolStripMenuItem, "restoreToolStripMenuItem");
            this.restoreToolStripMenuItem.Click += new System.EventHandler(this.restoreToolStripMenuItem_Click);
			this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
			componentResourceManager.ApplyResources(this.deleteToolStripMenuItem, "deleteToolStripMenuItem");
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
			componentResourceManager.ApplyResources(this.labelFilePath, "labelFilePath");
			this.labelFilePath.Name = "labelFilePath";
			componentResourceManager.ApplyResources(this.textBoxFilePath, "textBoxFilePath");
			this.textBoxFilePath.Name = "textBoxFilePath";
			this.textBoxFilePath.ReadOnly = true;
			componentResourceManager.ApplyResources(this, "$this");
			base.Controls.Add(this.labelFilePath);
			base.Controls.Add(this.listViewVersions);
			base.Controls.Add(this.textBoxFilePath);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
			base.Name = "DialogSharePointVersionHistory";
			base.Controls.SetChildIndex(this.textBoxFilePath, 0);
			base.Controls.SetChildIndex(this.listViewVersions, 0);
			base.Controls.SetChildIndex(this.buttonCancel, 0);
			base.Controls.SetChildIndex(this.buttonOK, 0);
			base.Controls.SetChildIndex(this.labelFilePath, 0);
			this.contextMenuStripVersions.ResumeLayout(false);
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		private System.Windows.Forms.ListView listViewVersions;

		private System.Windows.Forms.ColumnHeader columnHeaderVersion;

		private System.Windows.Forms.ColumnHeader columnHeaderModifiedDate;

		private System.Windows.Forms.ColumnHeader columnHeaderModifiedBy;

		private System.Windows.Forms.ColumnHeader columnHeaderSize;

		private System.Windows.Forms.ColumnHeader columnHeaderComments;

		private System.Windows.Forms.Label labelFilePath;

		private System.Windows.Forms.TextBox textBoxFilePath;

		private System.Windows.Forms.ContextMenuStrip contextMenuStripVersions;

		private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;

		private System.Windows.Forms.ToolStripMenuItem restoreToolStripMenuItem;

		private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        #endregion
		/// <summary>
		/// dms makes the SharePoint calls; versionData is the table the list is built from, and it
		/// is swapped for the returned table after a restore or delete.
		/// </summary>
		private DMSSharePoint dms;
		private DataTable versionData;
		private ADMSCheckoutState checkoutState;
		private IContainer components;
	}
}
