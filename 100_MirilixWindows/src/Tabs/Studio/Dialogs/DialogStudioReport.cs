using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Sessions.ReportGeneration;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
	using PageSizeEnum = Mirilix.Studio.Client.PageSizeEnum;
	using ReportTypeEnum = Mirilix.Studio.Client.ReportTypeEnum;
	using SessionReportOptions = Mirilix.Windows.Tabs.Studio.Sessions.ReportGeneration.SessionReportOptions;

	/// <summary>
	/// Options of the session report: its kind (the summary alone, a package or a combined file of
	/// the session's documents), title, notes, paper, and the lists and columns the summary shows.
	/// On OK the options are kept in preferences for this session, the report is written where the
	/// user chooses and opened.
	/// </summary>
	public class DialogStudioReport : Mirilix.Framework.Dialogs.Dialog
	{
		private ISession m_oSession;
		private SessionReportOptions m_oOptions;

		private TableLayoutPanel tableLayoutPanel;
		private ComboBox comboBoxReportType;
		private TextBox textBoxTitle;
		private TextBox textBoxNotesTitle;
		private TextBox textBoxNotes;
		private ComboBox comboBoxPageSize;
		private CheckBox checkBoxLandscape;
		private CheckBox checkBoxShowAttendees;
		private CheckBox checkBoxShowDocuments;
		private CheckBox checkBoxIncludeFiltered;
		private CheckBox checkBoxColumnDate;
		private CheckBox checkBoxColumnTime;
		private CheckBox checkBoxColumnDocument;
		private CheckBox checkBoxColumnPage;

		public DialogStudioReport()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Fills the dialog with the options saved for this session, or the default options when
		/// the saved ones belong to another session.
		/// </summary>
		public void SetupSessionReport(ISession pSession)
		{
			m_oSession = pSession;
			m_oOptions = SessionReportOptions.FromPreferences(pSession.SessionID);

			// The kinds are listed in the enum's order, so the index is the value.
			comboBoxReportType.SelectedIndex = (int)m_oOptions.ReportType;
			textBoxTitle.Text = m_oOptions.Title;
			textBoxNotesTitle.Text = m_oOptions.NotesTitle;
			textBoxNotes.Text = m_oOptions.Notes;
			comboBoxPageSize.SelectedItem = m_oOptions.PageSize;
			checkBoxLandscape.Checked = m_oOptions.Landscape;
			checkBoxShowAttendees.Checked = m_oOptions.ShowAttendees;
			checkBoxShowDocuments.Checked = m_oOptions.ShowDocuments;
			checkBoxIncludeFiltered.Checked = m_oOptions.IncludeFilteredReportItems;
			checkBoxColumnDate.Checked = m_oOptions.ColumnDate;
			checkBoxColumnTime.Checked = m_oOptions.ColumnTime;
			checkBoxColumnDocument.Checked = m_oOptions.ColumnDocument;
			checkBoxColumnPage.Checked = m_oOptions.ColumnPage;
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			string path;
			using (var saveDialog = new SaveFileDialog())
			{
				saveDialog.Filter = Resources.StrPDFFilesFilter;
				saveDialog.DefaultExt = "pdf";
				if (saveDialog.ShowDialog(this) != DialogResult.OK)
				{
					// The dialog stays open so the user can choose again or cancel.
					DialogResult = DialogResult.None;
					return;
				}
				path = saveDialog.FileName;
			}

			m_oOptions.ReportType = (ReportTypeEnum)comboBoxReportType.SelectedIndex;
			m_oOptions.Title = textBoxTitle.Text;
			m_oOptions.NotesTitle = textBoxNotesTitle.Text;
			m_oOptions.Notes = textBoxNotes.Text;
			m_oOptions.PageSize = (PageSizeEnum)comboBoxPageSize.SelectedItem;
			m_oOptions.Landscape = checkBoxLandscape.Checked;
			m_oOptions.ShowAttendees = checkBoxShowAttendees.Checked;
			m_oOptions.ShowDocuments = checkBoxShowDocuments.Checked;
			m_oOptions.IncludeFilteredReportItems = checkBoxIncludeFiltered.Checked;
			m_oOptions.ColumnDate = checkBoxColumnDate.Checked;
			m_oOptions.ColumnTime = checkBoxColumnTime.Checked;
			m_oOptions.ColumnDocument = checkBoxColumnDocument.Checked;
			m_oOptions.ColumnPage = checkBoxColumnPage.Checked;
			m_oOptions.SessionName = m_oSession.SessionName;
			m_oOptions.FullPath = path;
			m_oOptions.Enabled = true;
			m_oOptions.SavedSessionID = m_oSession.SessionID;
			m_oOptions.SaveToPreferences();

			Cursor = Cursors.WaitCursor;
			try
			{
				// The report reads the session's own documents, so no finalized documents are
				// handed over.
				var generator = new SessionReportGenerator(m_oSession);
				generator.CreateReport(m_oOptions, path, new FinalizeSessionModel.DocumentResourceContainer());

				DradeZa.Documents.DocumentOpenResultEnu result;
				Mirilix.Framework.Redline.Core.Documents.Open(path, out result);
			}
			catch (Exception exception)
			{
				Mirilix.Framework.Redline.Core.DoErrorMessage(exception.Message);
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		private void InitializeComponent()
		{
			tableLayoutPanel = new TableLayoutPanel();
			comboBoxReportType = new ComboBox();
			textBoxTitle = new TextBox();
			textBoxNotesTitle = new TextBox();
			textBoxNotes = new TextBox();
			comboBoxPageSize = new ComboBox();
			checkBoxLandscape = new CheckBox();
			checkBoxShowAttendees = new CheckBox();
			checkBoxShowDocuments = new CheckBox();
			checkBoxIncludeFiltered = new CheckBox();
			checkBoxColumnDate = new CheckBox();
			checkBoxColumnTime = new CheckBox();
			checkBoxColumnDocument = new CheckBox();
			checkBoxColumnPage = new CheckBox();
			SuspendLayout();

			comboBoxReportType.DropDownStyle = ComboBoxStyle.DropDownList;
			comboBoxReportType.Items.AddRange(new object[] { Resources.StrSummary, CoreLoc.Translated.StrPDFPackageReport, CoreLoc.Translated.StrCombineFilesReport });
			comboBoxPageSize.DropDownStyle = ComboBoxStyle.DropDownList;
			foreach (PageSizeEnum pageSize in Enum.GetValues(typeof(PageSizeEnum)))
			{
				comboBoxPageSize.Items.Add(pageSize);
			}
			textBoxNotes.Multiline = true;
			textBoxNotes.ScrollBars = ScrollBars.Vertical;
			textBoxNotes.Height = 80;

			checkBoxLandscape.Text = CoreLoc.Translated.StrLandscape;
			checkBoxShowAttendees.Text = CoreLoc.Translated.StrIncludeAttendeesList;
			checkBoxShowDocuments.Text = CoreLoc.Translated.StrIncludeDocumentsList;
			checkBoxIncludeFiltered.Text = CoreLoc.Translated.StrIncludeFilteredRecordItems;
			checkBoxColumnDate.Text = Resources.StrDate;
			checkBoxColumnTime.Text = Resources.StrTime;
			checkBoxColumnDocument.Text = Resources.StrDocument;
			checkBoxColumnPage.Text = Resources.StrPage;

			var columnsPanel = new FlowLayoutPanel { AutoSize = true, Dock = DockStyle.Fill };
			columnsPanel.Controls.AddRange(new Control[] { checkBoxColumnDate, checkBoxColumnTime, checkBoxColumnDocument, checkBoxColumnPage });

			tableLayoutPanel.ColumnCount = 2;
			tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			tableLayoutPanel.Dock = DockStyle.Top;
			tableLayoutPanel.AutoSize = true;
			tableLayoutPanel.Padding = new Padding(8);
			AddRow(Resources.StrReport, comboBoxReportType);
			AddRow(CoreLoc.Translated.StrTitleColon, textBoxTitle);
			AddRow(CoreLoc.Translated.StrNotesColon, textBoxNotesTitle);
			AddRow(string.Empty, textBoxNotes);
			AddRow(CoreLoc.Translated.StrPaperSizeColon, comboBoxPageSize);
			AddRow(string.Empty, checkBoxLandscape);
			AddRow(string.Empty, checkBoxShowAttendees);
			AddRow(string.Empty, checkBoxShowDocuments);
			AddRow(string.Empty, checkBoxIncludeFiltered);
			AddRow(Resources.StrColumns, columnsPanel);

			buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			buttonOK.Click += buttonOK_Click;

			ClientSize = new Size(480, 430);
			buttonCancel.Location = new Point(ClientSize.Width - buttonCancel.Width - 12, ClientSize.Height - buttonCancel.Height - 12);
			buttonOK.Location = new Point(buttonCancel.Left - buttonOK.Width - 6, buttonCancel.Top);
			Controls.Add(tableLayoutPanel);
			Name = "DialogStudioReport";
			Text = CoreLoc.Translated.StrReportOptions;
			StartPosition = FormStartPosition.CenterParent;
			ResumeLayout(false);
			PerformLayout();
		}

		private void AddRow(string pLabel, Control pControl)
		{
			pControl.Dock = DockStyle.Fill;
			if (pControl is CheckBox checkBox)
			{
				checkBox.AutoSize = true;
			}
			tableLayoutPanel.Controls.Add(new Label { Text = pLabel, AutoSize = true, Anchor = AnchorStyles.Left }, 0, tableLayoutPanel.RowCount);
			tableLayoutPanel.Controls.Add(pControl, 1, tableLayoutPanel.RowCount);
			tableLayoutPanel.RowCount++;
		}
	}
}
