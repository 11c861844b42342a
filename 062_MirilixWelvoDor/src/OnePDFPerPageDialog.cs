/*
 * Shows a dialog that exports a list of sheets as one PDF file per sheet. The constructor loads
 * saved naming preferences and turns the OpenInViewer setting off while the dialog is open. Cancel
 * or closing the dialog sets it back to "1". RefreshList rebuilds the target paths from the output
 * path, the prefix and suffix, and either the sheet name/number or the page index. Start drives a
 * timer loop: each Tick runs Process for the entry at m_Index, colours that row, advances the
 * index and restarts the timer. m_whatToPlotList, m_FileNames and the list rows are kept aligned
 * by index.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.UI;
using SelviDex;
using Mirilix.Plugin.Localization;

namespace Mirilix.WelvoDor
{
	public class OnePDFPerPageDialog : System.Windows.Forms.Form
	{
        /// <summary>
        /// Looked up again on every access; the null-conditional yields null when no Worker is
        /// registered.
        /// </summary>
        protected static Core.Utilities.Interfaces.IAnalytics _analytics => Core.Utilities.Dependencies.UtilitiesFactory.Worker?.GetAnalytics();
        #region Private Members

        /// <summary>
        /// Every generated name takes its folder, base name and extension from this path.
        /// buttonChangeFolder replaces it with "&lt;folder&gt;\default.pdf", so the base name then
        /// becomes "default".
        /// </summary>
        protected string m_sOutputFileName = string.Empty;
		protected System.Windows.Forms.Timer m_oTimer = null;
		/// <summary>
		/// One output file is produced per entry, and entry i pairs with m_FileNames[i] and list
		/// row i.
		/// </summary>
		protected string[] m_whatToPlotList = null;
		protected RevitPlugin m_revitPlugin = null;
		/// <summary>
		/// Replaced wholesale by each RefreshList, in the same order as the rows it adds.
		/// </summary>
		protected List<string> m_FileNames = null;
		protected nint m_pHwnd;
		/// <summary>
		/// Index of the file the timer loop is on. Setting it to m_FileNames.Count marks the loop
		/// as finished, so a later Tick exits early.
		/// </summary>
		protected int m_Index;
		/// <summary>
		/// Holds the OpenInViewer value from before the dialog opened, so Cancel and FormClosing
		/// can restore it.
		/// </summary>
		protected bool m_openInViewer;
		/// <summary>
		/// The constructor sets Checked on checkBoxSheetNumberOnly, which raises CheckedChanged.
		/// This flag stops that handler from rebuilding the list and writing the setting back
		/// before setup is complete.
		/// </summary>
		protected bool m_bInitialized = false;
		/// <summary>
		/// Set when any file in the current run fails; read once after the last file to choose the
		/// summary message.
		/// </summary>
		protected bool m_bErrors = false;

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonStart;
		private System.Windows.Forms.ColumnHeader columnHeaderSet;
		private System.Windows.Forms.ListView listFileList;
		private System.Windows.Forms.Button buttonStop;
		private Label labelMessage;
		private Label labelOverwrite;
		private Button buttonOpenFile;
		private Panel panel1;
		private CheckBox checkBoxFileName;
		private TextBox textBoxSuffix;
		private Label labelSuffix;
		private TextBox textBoxPrefix;
		private Label labelPrefix;
		private RadioButton radioButtonPageNumber;
        private RadioButton radioButtonLayoutName;
		private Button buttonChangeFolder;
		private CheckBox checkBoxSheetNumberOnly;

		#endregion

		#region Constructions and Destruction

		public OnePDFPerPageDialog(string outputFileName, String[] sheets, RevitPlugin revitPlugin, nint pHwnd)
		{
			m_pHwnd = pHwnd;
			m_revitPlugin = revitPlugin;
			m_sOutputFileName = outputFileName;
			m_whatToPlotList = sheets;

			InitializeComponent();
            LocalizeTextContent();

            // Display the last column as autosize
			listFileList.Columns[0].Width = -1;
			// Hide the header column
			listFileList.HeaderStyle = ColumnHeaderStyle.None;
			// Clear the listview
			listFileList.Items.Clear();

			// The setting is read first and then forced to "0" and persisted, so the saves made
			// from this dialog run with it off.
			m_openInViewer = m_revitPlugin.GlobalConversionSettings.GetBool("OpenInViewer");
			m_revitPlugin.GlobalConversionSettings.Set("OpenInViewer", "0");
			m_revitPlugin.GlobalConversionSettings.Update();

			// Load preference
			bool stuff = m_revitPlugin.GlobalConversionSettings.GetBool("PDFPerPageUseFilename");
			checkBoxFileName.Checked = stuff;

			bool sheetNumberOnly = m_revitPlugin.GlobalConversionSettings.GetBool("PDFPerPageSheetNumberOnly");
			checkBoxSheetNumberOnly.Checked = sheetNumberOnly;

			// A stored 0 selects layout-name mode; any other value selects page-number mode.
			int gg = m_revitPlugin.GlobalConversionSettings.GetInt("PDFPerPagePageSuffix");
			if (gg == 0)
			{
				// Layout name
				radioButtonLayoutName.Checked = true;
			}
			else
			{
				// Page number
				radioButtonPageNumber.Checked = true;
			}
			// The sheet-number option only affects layout-name mode, so it is enabled only in that
			// mode.
			checkBoxSheetNumberOnly.Enabled = radioButtonLayoutName.Checked;

			// Each Tick handles one file; a 10 ms interval lets the form repaint between files.
			m_oTimer = new System.Windows.Forms.Timer();
			m_oTimer.Interval = 10;
			m_oTimer.Tick += m_oTimer_Tick;

            m_bInitialized = true;
			// Runs after m_bInitialized is set, so the list is built once with the preferences
			// loaded above.
			RefreshList();
        }

        private void LocalizeTextContent()
        {
            Text = CoreLoc.Translated.Text_OnePDFPerPageDialog;
			buttonChangeFolder.Text = CoreLoc.Translated.ButtonChangeFolder;
			buttonOpenFile.Text = CoreLoc.Translated.ButtonOpenFile;
			buttonStart.Text = CoreLoc.Translated.MirilixMsgButtonText;
			buttonStop.Text = CoreLoc.Translated.ButtonStop;
			buttonCancel.Text = CoreLoc.Translated.ButtonCancel;
            checkBoxFileName.Text = CoreLoc.Translated.CheckBoxFileName;
			checkBoxSheetNumberOnly.Text = CoreLoc.Translated.CheckBoxSheetNumberOnly;
            labelPrefix.Text = CoreLoc.Translated.LabelPrefix_OnePDFPerPageDialog;
            labelSuffix.Text = CoreLoc.Translated.LabelSuffix_OnePDFPerPageDialog;
			labelOverwrite.Text = CoreLoc.Translated.SaveModeOverwrite;
			radioButtonLayoutName.Text = CoreLoc.Translated.RadioButtonLayoutName;
			radioButtonPageNumber.Text = CoreLoc.Translated.RadioButtonPageNumber;
			columnHeaderSet.Text = CoreLoc.Translated.ColumnHeaderSet_FailedToConvertDialog;
        }

		private void PopulateFileListLayout() { PopulateFileListLayout(false); }

		/// <summary>
		/// Builds one path per sheet as folder + prefix + optional "base - " + name + suffix +
		/// extension. Example: output "C:\out\proj.pdf", prefix "A_", suffix "_v1", file-name box
		/// checked, sheet "DrawingSheet: S1", and LocalizeSheetName returns "S1". The result is
		/// "C:\out\A_proj - S1_v1.pdf". Rows whose file already exists turn red and the overwrite
		/// warning is shown.
		/// </summary>
		private void PopulateFileListLayout(bool sheetNumberOnly)
		{
			try
			{
				const string makeNice = "\\";
				var existingFileFound = false;
				labelOverwrite.Text = String.Empty;
				listFileList.Items.Clear();

				var doc = (RevitNativeDoc)m_revitPlugin.GetActiveDoc();

				var prefix = textBoxPrefix.Text;
				var suffix = textBoxSuffix.Text;

				var masterName = Path.GetFullPath(m_sOutputFileName);
				var outputFileNameBase = Path.GetFileNameWithoutExtension(m_sOutputFileName);
				// GetDirectoryName already returns a trailing backslash for a drive root such as
				// "C:\". The check avoids doubling it.
				var fileFolder = Path.GetDirectoryName(m_sOutputFileName);
				if (!fileFolder.EndsWith(makeNice))
					fileFolder += makeNice;
				var extension = Path.GetExtension(m_sOutputFileName);

				var numToPlot = m_whatToPlotList.Length;
				var useFilename = checkBoxFileName.Checked;

				var invalidChars = new string(Path.GetInvalidFileNameChars());
				m_FileNames = new List<string>();
				for (int i=0; i<numToPlot; i++)
				{
					string name = String.Empty;
                    // Only entries that begin with "DrawingSheet" use the sheet number. Other
                    // entries take the name branch even when the option is checked.
                    if (sheetNumberOnly && m_whatToPlotList[i].IndexOf("DrawingSheet") == 0)
					{
						name = doc.GetSheetNumber(m_whatToPlotList[i]);
					}
					else
					{
						var whats = String.Copy(m_whatToPlotList[i]);
						// The colon becomes "-" before the invalid-character pass below. That pass
						// would otherwise delete it and run the words together.
						whats = whats.Replace("DrawingSheet:", "").Trim();
						name = doc.LocalizeSheetName(whats);
						name = name.Replace(":", "-");
					}
					// Remove invalid filename characters
					foreach (var c in invalidChars)
					{
						name = name.Replace(c.ToString(), "");
					}

					// Build filename
					var filename = fileFolder + prefix;
					if (useFilename)
						filename += outputFileNameBase + " - ";
					filename += name + suffix + extension;

					// Add new item to the view list
					var item = listFileList.Items.Add(filename);
					// The check reflects the disk at the moment the list is built; it is not
					// updated during a run.
					if (File.Exists(filename))
					{
						existingFileFound = true;
						item.ForeColor = Color.Red;
					}
					item.BackColor = Color.White;
					m_FileNames.Add(filename);
				}
				if (existingFileFound)
				{
					labelOverwrite.ForeColor = Color.Red;
					labelOverwrite.Text = CoreLoc.Translated.StrExistingFiles;
				}
			}
			catch (NotSupportedException ex)
			{
                // The exception is logged and then rethrown, so the caller still receives it.
                _analytics.UnhandledException(ex, Name);
                throw;
			}
		}

		/// <summary>
		/// Page mode names files by the zero-based list index. Example: three sheets with no
		/// prefix, no suffix and the file-name box unchecked give "page 0.pdf", "page 1.pdf" and
		/// "page 2.pdf" in the output folder.
		/// </summary>
		private void PopulateFileListPageNumber()
		{
			var existingFileFound = false;
			labelOverwrite.Text = String.Empty;
			listFileList.Items.Clear();

			var doc = (RevitNativeDoc)m_revitPlugin.GetActiveDoc();

			var prefix = textBoxPrefix.Text;
			var suffix = textBoxSuffix.Text;

			var masterName = Path.GetFullPath(m_sOutputFileName);
			var outputFileNameBase = Path.GetFileNameWithoutExtension(m_sOutputFileName);
			var fileFolder = Path.GetDirectoryName(m_sOutputFileName) + "\\";
			var extension = Path.GetExtension(m_sOutputFileName);
			var useFilename = checkBoxFileName.Checked;
			var numToPlot = m_whatToPlotList.Length;
			m_FileNames = new List<string>();
			for (int i=0; i<numToPlot; i++)
			{
				var filename = fileFolder + prefix;
				if (useFilename)
				    filename += outputFileNameBase + " - ";
				filename += "page " + i + suffix + extension;

				// Add new item to the view list
				var item = listFileList.Items.Add(filename);
				if (File.Exists(filename))
				{
					existingFileFound = true;
					item.ForeColor = Color.Red;
				}
				item.BackColor = Color.White;
				m_FileNames.Add(filename);
			}
			if (existingFileFound)
			{
				labelOverwrite.ForeColor = Color.Red;
                labelOverwrite.Text = CoreLoc.Translated.StrExistingFiles;
			}
		}

		#endregion

		#region Control Event Handlers

		/// <summary>
		/// Refreshes the list first, then persists "1" to match what the constructor reads.
		/// </summary>
		private void radioButtonPageNumber_Click(object sender, EventArgs e)
		{
			if (!m_bInitialized)
				return;

			checkBoxSheetNumberOnly.Enabled = false;
			RefreshList();

			m_revitPlugin.GlobalConversionSettings.Set("PDFPerPagePageSuffix", "1");
			m_revitPlugin.GlobalConversionSettings.Update();
		}

		/// <summary>
		/// Persists "0", the value the constructor maps to layout-name mode.
		/// </summary>
		private void radioButtonLayoutName_Click(object sender, EventArgs e)
		{
			if (!m_bInitialized)
				return;

			checkBoxSheetNumberOnly.Enabled = true;
			RefreshList();

			m_revitPlugin.GlobalConversionSettings.Set("PDFPerPagePageSuffix", "0");
			m_revitPlugin.GlobalConversionSettings.Update();
		}

		private void textBoxPrefix_TextChanged(object sender, EventArgs e)
		{
			RefreshList();
		}

		private void textBoxSuffix_TextChanged(object sender, EventArgs e)
		{
			RefreshList();
		}

		/// <summary>
		/// Does nothing when the list is empty. Otherwise it greys the first row as in progress,
		/// locks the inputs, and starts the loop at index 0.
		/// </summary>
		private void buttonStart_Click(object sender, System.EventArgs e)
		{
			labelOverwrite.Text = String.Empty;
			m_bErrors = false;
			if (listFileList.Items.Count > 0)
			{
				listFileList.Items[0].BackColor = Color.Gray;
                labelMessage.Text = String.Format(CoreLoc.Translated.StrProcessing, m_FileNames[0]);
				EnableControls(false);
				m_Index = 0;
				m_oTimer.Start();
			}
		}

		/// <summary>
		/// Pushing m_Index to Count makes any pending Tick return without touching rows.
		/// RefreshList then rebuilds the rows, which discards the result colours.
		/// </summary>
		private void buttonStop_Click(object sender, EventArgs e)
		{
			m_oTimer.Stop();
			m_Index = m_FileNames.Count;
			EnableControls(true);
			RefreshList();
		}

		/// <summary>
		/// The timer is stopped first so a slow Process cannot be re-entered by another Tick. It is
		/// restarted only while files remain.
		/// </summary>
		private void m_oTimer_Tick(object sender, System.EventArgs e)
		{
            m_oTimer.Stop();

			bool bSuccess = false;

			// Process and save our file
			try
			{
				// Any exception from Process leaves bSuccess false, so that file is counted as
				// failed and the run continues.
				if (m_Index < m_FileNames.Count)
					bSuccess = Process();
			}
			catch (Exception)
			{
				//when there is an error and exception will be shown on pdf program
				//so we should not display a messagebox at the record.
			}

			// Returns early when Stop or FormClosing has moved the index to the end.
			if (m_Index >= m_FileNames.Count)
				return;

			// Clear status message
			labelMessage.Text = String.Empty;

			// Display success or failure
			if (bSuccess)
			{
				listFileList.Items[m_Index].BackColor = Color.White;
				listFileList.Items[m_Index].ForeColor = Color.Green;
			}
			else
			{
				m_bErrors = true;
				listFileList.Items[m_Index].BackColor = Color.DimGray;
				listFileList.Items[m_Index].ForeColor = Color.Red;
			}

			// Increment index
			m_Index++;
			// Either moves on to the next row or, after the last file, shows the summary, resets
			// the index and re-enables the inputs.
			if (m_Index < m_FileNames.Count)
			{
				listFileList.Items[m_Index].BackColor = Color.Gray;
                labelMessage.Text = String.Format(CoreLoc.Translated.StrProcessing, m_FileNames[m_Index]);
				m_oTimer.Start();
			}
			else
			{
				if (m_bErrors)
				{
					MessageBox.Show(CoreLoc.Translated.StrErrorMessage, "Mirilix Revit Plugin", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    labelOverwrite.Text = CoreLoc.Translated.StrErrors;
					labelOverwrite.ForeColor = Color.Red;
				}
				else
				{
					labelOverwrite.ForeColor = Color.Green;
                    labelOverwrite.Text = CoreLoc.Translated.StrSuccess;
				}
				m_Index = 0;
				EnableControls(true);
			}
		}

		#endregion

		#region Other Methods

		/// <summary>
		/// Open File is disabled because the rows it referred to are about to be replaced. It is
		/// re-enabled by a new selection.
		/// </summary>
		private void RefreshList()
		{
			// Disable Open File Button
			buttonOpenFile.Enabled = false;

			if (radioButtonLayoutName.Checked)
				PopulateFileListLayout(checkBoxSheetNumberOnly.Checked);
			else
				PopulateFileListPageNumber();

			// Display the last column as autosize
			listFileList.Columns[0].Width = -1;
		}

		/// <summary>
		/// Exports the single sheet at m_Index to m_FileNames[m_Index] and returns true only when
		/// the save succeeds. The steps run in order: reset the callback, create the folder, call
		/// the begin stub, plot into a fresh PubDoc, call the notify stub, then save. Returning
		/// false on any step skips the end stub and the LastPDFFolder update.
		/// </summary>
		bool Process()
		{
            var doc = (RevitNativeDoc)m_revitPlugin.GetActiveDoc();
            doc?.ResetCallback();

            var Data = new PubDoc(null);
			var JobOpts = m_revitPlugin.GlobalConversionSettings.GetJobOptsCopy();
			XmlTextWriter streaml = null;

			// Creates any missing folders, including subfolders introduced through a backslash in
			// the prefix. It does nothing if the folder exists.
			Directory.CreateDirectory(Path.GetDirectoryName(m_FileNames[m_Index]));
			doc.Plugin.OnSaveAsBeginStub(m_FileNames[m_Index]);

			// A one-element array makes each call plot exactly one sheet.
			var layoutList = new [] {m_whatToPlotList[m_Index]};
			AddToPubDocResultEnu res = doc.PlotLayoutToPubDoc(Data, layoutList, JobOpts, true, true, streaml, m_FileNames[m_Index]);
			if (res != AddToPubDocResultEnu.PS_ERROR_NONE)
				return false;

			// Notify callback inside RevitBroker SaveToPubDoc
			// The only way to wait until callback handler
			doc.Plugin.OnSaveAsNotifyStub(Data);

			PbSaveAsResultEnu rt;
			// When nothing was plotted, -1 is used as a local marker for "no pages" instead of
			// calling SaveAs.
			if (Data.GetPageCount() > 0)
				rt = Data.SaveAs(m_pHwnd, m_FileNames[m_Index], m_revitPlugin.GlobalConversionSettings.AppName);
			else
				rt = (PbSaveAsResultEnu) (- 1);
			if (rt == PbSaveAsResultEnu.PS_SAVEAS_CANCELLED)
			{
				PushbuttonPub.log.Log(string.Empty, "User Cancelled");
				return false;
			}
			else if (rt == PbSaveAsResultEnu.PS_SAVEAS_PS_READER_NOT_INSTALLED)
			{
				PushbuttonPub.log.Err((string) null, "ERROR: READER NOT INSTALLED", (Exception) null);
				return false;
			}
			else if (rt == (PbSaveAsResultEnu) (- 1))
			{
				PushbuttonPub.log.Err((string) null, "ERROR: NO PS FILES", (Exception) null);
				return false;
			}
			else if (rt < 0)
			{
				PushbuttonPub.log.Err((string) null, "ERROR SAVING PDF FILE: " + (int) rt + " : " + (object) rt + ", " + Data.ConverterErrorDescription, (Exception) null);
				return false;
			}
			else
			{
				doc.Plugin.OnSaveAsEndStub(m_FileNames[m_Index]);
				PushbuttonPub.log.Log((string) null, "PDF FILE SAVED");
			}

			// Save the last used folder
			m_revitPlugin.GlobalConversionSettings.SetString("LastPDFFolder", Path.GetDirectoryName(m_sOutputFileName));
			m_revitPlugin.GlobalConversionSettings.Update();

			return true;
		}

		#endregion

		#region Mirilix Control Code

		/// <summary>
		/// The button's DialogResult closes the form, so FormClosing runs afterwards and repeats
		/// this restore.
		/// </summary>
		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			if (m_openInViewer)
			{
				m_revitPlugin.GlobalConversionSettings.Set("OpenInViewer", "1");
				m_revitPlugin.GlobalConversionSettings.Update();
			}
		}

		/// <summary>
		/// Stops the loop the same way Stop does, then restores OpenInViewer if it was on
		/// originally.
		/// </summary>
		private void OnePDFPerPageDialog_FormClosing(object sender, FormClosingEventArgs e)
		{
			m_oTimer.Stop();
			m_Index = m_FileNames.Count;
			if (m_openInViewer)
			{
				m_revitPlugin.GlobalConversionSettings.Set("OpenInViewer", "1");
				m_revitPlugin.GlobalConversionSettings.Update();
			}
		}

		/// <summary>
		/// Opens the focused row's file with its shell-associated program, but only if the file
		/// exists.
		/// </summary>
		private void listFileList_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			var selectedItem = (ListView) sender;
			var filePath = selectedItem.FocusedItem.Text;

			if (File.Exists(filePath))
			{
				var psi = new ProcessStartInfo { FileName = filePath, UseShellExecute = true };
				System.Diagnostics.Process.Start(psi);
			}
		}

		#endregion

		#region Private Utilities

		/// <summary>
		/// Toggles all inputs together and sets Stop to the opposite state. The sheet-number box
		/// also requires layout-name mode.
		/// </summary>
		private void EnableControls(bool enable)
		{
			textBoxPrefix.Enabled = enable;
			textBoxSuffix.Enabled = enable;
			checkBoxFileName.Enabled = enable;
			checkBoxSheetNumberOnly.Enabled = enable && radioButtonLayoutName.Checked;
			radioButtonLayoutName.Enabled = enable;
			buttonChangeFolder.Enabled = enable;
			radioButtonPageNumber.Enabled = enable;
			buttonCancel.Enabled = enable;
			buttonStart.Enabled = enable;
			labelPrefix.Enabled = enable;
			labelSuffix.Enabled = enable;
			buttonStop.Enabled = !enable;
		}

		#endregion

		/// <summary>
		/// Uses Click, like the radio buttons, then persists "1" or "0" for the constructor to
		/// read.
		/// </summary>
		private void checkBoxFileName_Click(object sender, EventArgs e)
		{
			if (!m_bInitialized)
				return;

			RefreshList();

			var checkedString = "0";
			if (checkBoxFileName.Checked)
				checkedString = "1";

			m_revitPlugin.GlobalConversionSettings.Set("PDFPerPageUseFilename", checkedString);
			m_revitPlugin.GlobalConversionSettings.Update();
		}

		/// <summary>
		/// Open File is enabled only when the focused row's file exists on disk right now.
		/// </summary>
		private void listFileList_SelectedIndexChanged(object sender, EventArgs e)
		{
			var selectedItem = (ListView) sender;
			var item = selectedItem.FocusedItem;
			if (item != null)
			{
				var filePath = item.Text;
				buttonOpenFile.Enabled = File.Exists(filePath);
			}
		}

		private void buttonOpenFile_Click(object sender, EventArgs e)
		{
			var item = listFileList.FocusedItem;
			if (item != null)
			{
				var filePath = item.Text;
				var psi = new ProcessStartInfo { FileName = filePath, UseShellExecute = true };
				System.Diagnostics.Process.Start(psi);
			}
		}

		/// <summary>
		/// A backslash is allowed in the prefix, so it can place files in a subfolder such as
		/// "sub\". It is refused when the box is empty or the text ends in a backslash or a space.
		/// The characters listed in the switch are always rejected.
		/// </summary>
		private void textBoxPrefix_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Disable invalid filename characters
			// Ignoring the possibility of illegal \ placement becasuse we're not taking a directory
			TextBox box = (TextBox) sender;

			if (e.KeyChar == '\\')
			{
				// Don't begin a filename with a backslash
				if (box.Text == String.Empty || box.Text[box.Text.Length - 1] == '\\' || box.Text[box.Text.Length - 1] == ' ')
				{
					e.Handled = true;
					return;
				}
			}

			switch (e.KeyChar)
			{
			case '"':
			case '*':
			case '/':
			case ':':
			case '<':
			case '>':
			case '?':
			case '|':
				e.Handled = true;
				break;
			}
		}

		/// <summary>
		/// The suffix also rejects the backslash, so it can never introduce a folder level.
		/// </summary>
		private void textBoxSuffix_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Disable invalid filename characters
			switch (e.KeyChar)
			{
			case '"':
			case '*':
			case '/':
			case ':':
			case '<':
			case '>':
			case '?':
			case '|':
			case '\\':
				e.Handled = true;
				break;
			}
		}

		private void OnePDFPerPageDialog_Load(object sender, EventArgs e)
		{

		}

		private void OnePDFPerPageDialog_Resize(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Only the chosen folder is kept, and the base name becomes "default". With the file-name
		/// box checked, names then contain "default - ". The list is rebuilt even if the browser is
		/// cancelled.
		/// </summary>
		private void buttonChangeFolder_Click(object sender, EventArgs e)
		{
			// Show the Folder Browser dialog.
			using (var folderBrowserDialog1 = new BBFolderBrowserDialog())
			{
				var dr = folderBrowserDialog1.ShowDialog();
				if (dr == DialogResult.OK)
				{
					// User selected a folder, patch in a default file name
					m_sOutputFileName = folderBrowserDialog1.SelectedPath + "\\default.pdf";
				}
			}
			RefreshList();
		}

		/// <summary>
		/// Uses CheckedChanged, which also fires on programmatic changes; the m_bInitialized guard
		/// covers the one made in the constructor.
		/// </summary>
		private void checkBoxSheetNumberOnly_CheckedChanged(object sender, EventArgs e)
		{
			if (!m_bInitialized) return;

			RefreshList();

			var checkedString = "0";
			if (checkBoxSheetNumberOnly.Checked)
				checkedString = "1";

			m_revitPlugin.GlobalConversionSettings.Set("PDFPerPageSheetNumberOnly", checkedString);
			m_revitPlugin.GlobalConversionSettings.Update();
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(OnePDFPerPageDialog));
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonStart = new System.Windows.Forms.Button();
			this.listFileList = new System.Windows.Forms.ListView();
			this.columnHeaderSet = new System.Windows.Forms.ColumnHeader();
			this.buttonStop = new System.Windows.Forms.Button();
			this.labelMessage = new System.Windows.Forms.Label();
			this.labelOverwrite = new System.Windows.Forms.Label();
			this.buttonOpenFile = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.checkBoxSheetNumberOnly = new System.Windows.Forms.CheckBox();
			this.checkBoxFileName = new System.Windows.Forms.CheckBox();
			this.textBoxSuffix = new System.Windows.Forms.TextBox();
			this.labelSuffix = new System.Windows.Forms.Label();
			this.textBoxPrefix = new System.Windows.Forms.TextBox();
			this.labelPrefix = new System.Windows.Forms.Label();
			this.radioButtonPageNumber = new System.Windows.Forms.RadioButton();
			this.radioButtonLayoutName = new System.Windows.Forms.RadioButton();
			this.buttonChangeFolder = new System.Windows.Forms.Button();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonStart
			// 
			resources.ApplyResources(this.buttonStart, "buttonStart");
			this.buttonStart.Name = "buttonStart";
			this.buttonStart.UseVisualStyleBackColor = true;
			this.buttonStart.Click += new System.EventHandler(this.buttonStart_Click);
			// 
			// listFileList
			// 
			resources.ApplyResources(this.listFileList, "listFileList");
			this.listFileList.Columns.AddRange(new ColumnHeader[] {
																	this.columnHeaderSet});
			this.listFileList.Name = "listFileList";
			this.listFileList.UseCompatibleStateImageBehavior = false;
			this.listFileList.View = View.Details;
			this.listFileList.SelectedIndexChanged += new System.EventHandler(this.listFileList_SelectedIndexChanged);
			this.listFileList.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listFileList_MouseDoubleClick);
			// 
			// columnHeaderSet
			// 
			resources.ApplyResources(this.columnHeaderSet, "columnHeaderSet");
			// 
			// buttonStop
			// 
			resources.ApplyResources(this.buttonStop, "buttonStop");
			this.buttonStop.Name = "buttonStop";
			this.buttonStop.UseVisualStyleBackColor = true;
			this.buttonStop.Click += new System.EventHandler(this.buttonStop_Click);
			// 
			// labelMessage
			// 
			resources.ApplyResources(this.labelMessage, "labelMessage");
			this.labelMessage.Name = "labelMessage";
			// 
			// labelOverwrite
			// 
			resources.ApplyResources(this.labelOverwrite, "labelOverwrite");
			this.labelOverwrite.ForeColor = Color.Red;
			this.labelOverwrite.Name = "labelOverwrite";
			// 
			// buttonOpenFile
			// 
			resources.ApplyResources(this.buttonOpenFile, "buttonOpenFile");
			this.buttonOpenFile.Name = "buttonOpenFile";
			this.buttonOpenFile.UseVisualStyleBackColor = true;
			this.buttonOpenFile.Click += new System.EventHandler(this.buttonOpenFile_Click);
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Controls.Add(this.checkBoxSheetNumberOnly);
			this.panel1.Controls.Add(this.checkBoxFileName);
			this.panel1.Controls.Add(this.textBoxSuffix);
			this.panel1.Controls.Add(this.labelSuffix);
			this.panel1.Controls.Add(this.textBoxPrefix);
			this.panel1.Controls.Add(this.labelPrefix);
			this.panel1.Controls.Add(this.radioButtonPageNumber);
			this.panel1.Controls.Add(this.radioButtonLayoutName);
			this.panel1.Name = "panel1";
			// 
			// checkBoxSheetNumberOnly
			// 
			resources.ApplyResources(this.checkBoxSheetNumberOnly, "checkBoxSheetNumberOnly");
			this.checkBoxSheetNumberOnly.Name = "checkBoxSheetNumberOnly";
			this.checkBoxSheetNumberOnly.UseVisualStyleBackColor = true;
			this.checkBoxSheetNumberOnly.CheckedChanged += new System.EventHandler(this.checkBoxSheetNumberOnly_CheckedChanged);
			// 
			// checkBoxFileName
			// 
			this.checkBoxFileName.Checked = true;
			this.checkBoxFileName.CheckState = CheckState.Checked;
			resources.ApplyResources(this.checkBoxFileName, "checkBoxFileName");
			this.checkBoxFileName.Name = "checkBoxFileName";
			this.checkBoxFileName.UseVisualStyleBackColor = true;
			this.checkBoxFileName.Click += new System.EventHandler(this.checkBoxFileName_Click);
			// 
			// textBoxSuffix
			// 
			resources.ApplyResources(this.textBoxSuffix, "textBoxSuffix");
			this.textBoxSuffix.Name = "textBoxSuffix";
			this.textBoxSuffix.TextChanged += new System.EventHandler(this.textBoxSuffix_TextChanged);
			this.textBoxSuffix.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxSuffix_KeyPress);
			// 
			// labelSuffix
			// 
			resources.ApplyResources(this.labelSuffix, "labelSuffix");
			this.labelSuffix.Name = "labelSuffix";
			// 
			// textBoxPrefix
			// 
			resources.ApplyResources(this.textBoxPrefix, "textBoxPrefix");
			this.textBoxPrefix.Name = "textBoxPrefix";
			this.textBoxPrefix.TextChanged += new System.EventHandler(this.textBoxPrefix_TextChanged);
			this.textBoxPrefix.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxPrefix_KeyPress);
			// 
			// labelPrefix
			// 
			resources.ApplyResources(this.labelPrefix, "labelPrefix");
			this.labelPrefix.Name = "labelPrefix";
			// 
			// radioButtonPageNumber
			// 
			resources.ApplyResources(this.radioButtonPageNumber, "radioButtonPageNumber");
			this.radioButtonPageNumber.Name = "radioButtonPageNumber";
			this.radioButtonPageNumber.Click += new System.EventHandler(this.radioButtonPageNumber_Click);
			// 
			// radioButtonLayoutName
			// 
			resources.ApplyResources(this.radioButtonLayoutName, "radioButtonLayoutName");
			this.radioButtonLayoutName.Name = "radioButtonLayoutName";
			this.radioButtonLayoutName.Click += new System.EventHandler(this.radioButtonLayoutName_Click);
			// 
			// buttonChangeFolder
			// 
			resources.ApplyResources(this.buttonChangeFolder, "buttonChangeFolder");
			this.buttonChangeFolder.Name = "buttonChangeFolder";
			this.buttonChangeFolder.UseVisualStyleBackColor = true;
			this.buttonChangeFolder.Click += new System.EventHandler(this.buttonChangeFolder_Click);
			// 
			// OnePDFPerPageDialog
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.buttonChangeFolder);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.buttonOpenFile);
			this.Controls.Add(this.labelOverwrite);
			this.Controls.Add(this.labelMessage);
			this.Controls.Add(this.buttonStop);
			this.Controls.Add(this.listFileList);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonStart);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "OnePDFPerPageDialog";
			this.ShowIcon = false;
			this.FormClosing += new FormClosingEventHandler(this.OnePDFPerPageDialog_FormClosing);
			this.Load += new System.EventHandler(this.OnePDFPerPageDialog_Load);
			this.Resize += new System.EventHandler(this.OnePDFPerPageDialog_Resize);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
    }
}
