/*
 * Shows a wait dialog while a list of remote documents finishes posting. A timer, started when the
 * form loads, walks the list in order and shows which document is still posting and its percent
 * progress. When no document from the current position onward is still in the Posting state, the
 * timer's handler closes the dialog with OK. Cancel asks each BFXRemoteDocument in the list to
 * stop posting, then refreshes the "File Exchange" dock tab if that tab is loaded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Remote;
using Mirilix.Redline.DockTabs;
using Mirilix.Framework.Dialogs;
using Mirilix.Redline.Properties;
using Microsoft.Ink;

namespace Mirilix.Redline.Dialogs
{
	using Redline = Mirilix.Framework.Redline;

	public class DialogRemoteSaveWait : Dialog
	{
		private IContainer components;

		private Label labelPleaseWait;

		private Label labelStatus;

		private Timer timerUpdate;

		/// <summary>
		/// Position of the first document not yet seen as finished. It only grows, so documents
		/// behind it are never checked again.
		/// </summary>
		private int m_iUpdateIndex;

		/// <summary>
		/// Holds the caller's list by reference and reads it on every tick, so changes to the
		/// documents' status show up in later ticks.
		/// </summary>
		private List<ARemoteDocument> m_cRemote;

		private PictureBox pictureBox;

		public DialogRemoteSaveWait(List<ARemoteDocument> pRemoteDocs)
		{
			m_iUpdateIndex = 0;
			m_cRemote = pRemoteDocs;
			InitializeComponent();
		}

		/// <summary>
		/// Moves m_iUpdateIndex forward past every document that is no longer posting
		/// (its status is not Posting); the index never moves back, so each tick resumes where the last
		/// one stopped. With an empty list the first tick closes the dialog with OK.
		/// </summary>
		private void instance_timerUpdate_Tick(object sender, EventArgs e)
		{
			int count = m_cRemote.Count;
			while (m_iUpdateIndex < count && m_cRemote[m_iUpdateIndex].Status != ARemoteDocument.StatusEnum.Posting)
			{
				m_iUpdateIndex++;
			}
			if (m_iUpdateIndex >= count)
			{
				DialogResult = DialogResult.OK;
			}
			else
			{
				// Shows a 1-based position, the total and the percent progress. For example, the
				// second of five documents at Progress 0.374 displays 2, 5 and 37.
				string text = string.Format(Resources.DialogRemoteSaveWait_SaveProgress_1___0___100_, (m_iUpdateIndex + 1).ToString(), count.ToString(), (m_cRemote[m_iUpdateIndex].Progress * 100f).ToString("0"));
				labelStatus.Text = text;
			}
		}

		private void DialogRemoteSaveWait_Load(object sender, EventArgs e)
		{
			// The timer is enabled only here, so status polling begins once the form has loaded.
			timerUpdate.Enabled = true;
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			foreach (ARemoteDocument item in m_cRemote)
			{
				(item as BFXRemoteDocument)?.CancelPost();
			}
			// The tab is fetched only when IsLoaded reports it. The cast gives null for a tab of
			// another type, and the refresh is then skipped.
			DockTabRemoteFiles dockTabRemoteFiles = Redline.Core.DockTabs.IsLoaded("File Exchange") ? Redline.Core.DockTabs["File Exchange"] as DockTabRemoteFiles : null;
			if (dockTabRemoteFiles != null)
			{
				dockTabRemoteFiles.RefreshAll();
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
			components = new Container();
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(DialogRemoteSaveWait));
			labelPleaseWait = new Label();
			labelStatus = new Label();
			timerUpdate = new Timer(components);
			pictureBox = new PictureBox();
			((ISupportInitialize)pictureBox).BeginInit();
			SuspendLayout();
			componentResourceManager.ApplyResources(buttonOK, "buttonOK");
			componentResourceManager.ApplyResources(buttonCancel, "buttonCancel");
			buttonCancel.Click += buttonCancel_Click;
			componentResourceManager.ApplyResources(labelPleaseWait, "labelPleaseWait");
			labelPleaseWait.Name = "labelPleaseWait";
			componentResourceManager.ApplyResources(labelStatus, "labelStatus");
			labelStatus.Name = "labelStatus";
			timerUpdate.Tick += instance_timerUpdate_Tick;
			pictureBox.Image = Resources.Save_3_Saving;
			componentResourceManager.ApplyResources(pictureBox, "pictureBox");
			pictureBox.Name = "pictureBox";
			pictureBox.TabStop = false;
			componentResourceManager.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(pictureBox);
			Controls.Add(labelStatus);
			Controls.Add(labelPleaseWait);
			Name = "DialogRemoteSaveWait";
			Load += DialogRemoteSaveWait_Load;
			Controls.SetChildIndex(labelPleaseWait, 0);
			Controls.SetChildIndex(labelStatus, 0);
			Controls.SetChildIndex(pictureBox, 0);
			Controls.SetChildIndex(buttonOK, 0);
			Controls.SetChildIndex(buttonCancel, 0);
			((ISupportInitialize)pictureBox).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
