/*
 * Shows a preview of one output file path per sheet entry, then writes those files one at a time.
 * The constructor loads stored naming settings into the controls, builds a timer and calls
 * RefreshList. RefreshList fills listFileList and m_FileNames in the same order as
 * m_whatToPlotList, so index n means the same sheet, target path and row everywhere. Start resets
 * m_Index and starts the timer. Each tick calls Process for m_Index, colors that row, advances the
 * index and restarts the timer until every entry is done. OpenInViewer is set to off while the
 * dialog is open and restored on cancel or close if it was on at the start.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mirilix.WelvoDor;
using Mirilix.Core.Analytics;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Plugin.Localization;
using SelviDex;


namespace Mirilix.WelvoDor
{
    #region ** PlotControl

    /// <summary>
    /// Form that owns the batch state: the sheet list, the derived file names, the current index
    /// and the timer that steps through them.
    /// </summary>
    public class OnePDFPerPageDialog : System.Windows.Forms.Form
    {
        #region ** Constants

        #endregion

        #region ** ivars
        private System.ComponentModel.IContainer components = null;
        System.Windows.Forms.Button buttonCancel;
        System.Windows.Forms.Button buttonStart;
        System.Windows.Forms.ListView listFileList;
        System.Windows.Forms.ColumnHeader columnHeaderSet;
        System.Windows.Forms.Button buttonStop;
        System.Windows.Forms.Label labelMessage;
        System.Windows.Forms.Label labelOverwrite;
        System.Windows.Forms.Button buttonOpenFile;
        System.Windows.Forms.Panel panel1;
        System.Windows.Forms.CheckBox checkBoxFileName;
        System.Windows.Forms.TextBox textBoxSuffix;
        System.Windows.Forms.Label labelSuffix;
        System.Windows.Forms.TextBox textBoxPrefix;
        System.Windows.Forms.Label labelPrefix;
        System.Windows.Forms.RadioButton radioButtonPageNumber;
        System.Windows.Forms.RadioButton radioButtonLayoutName;
        /// <summary>
        /// Drives the batch. Each tick stops the timer, and the timer is restarted only when
        /// another entry remains.
        /// </summary>
        protected System.Windows.Forms.Timer m_oTimer;
        /// <summary>
        /// Base output path. Its directory, its name without extension and its extension are split
        /// apart to build every target path. buttonChangeFolder_Click replaces it with
        /// "&lt;folder&gt;\default.pdf".
        /// </summary>
        protected string m_sOutputFileName = string.Empty;
        /// <summary>
        /// Sheet identifiers to write. Entry n is written to m_FileNames[n] and shown in list row
        /// n.
        /// </summary>
        protected string[] m_whatToPlotList;
        protected RevitPlugin m_revitPlugin;
        /// <summary>
        /// Rebuilt from scratch on every RefreshList, so it always matches the rows currently
        /// shown.
        /// </summary>
        protected List<string> m_FileNames;
        /// <summary>
        /// Window handle passed to PubDoc.SaveAs for each file.
        /// </summary>
        protected IntPtr m_pHwnd;
        /// <summary>
        /// Index of the entry being written. Setting it to m_FileNames.Count marks the run as
        /// stopped, so a pending tick does nothing.
        /// </summary>
        protected int m_Index;
        /// <summary>
        /// Value of the OpenInViewer setting before the constructor switched it off. Used to decide
        /// whether to turn it back on.
        /// </summary>
        protected bool m_openInViewer;
        /// <summary>
        /// Stays false while the constructor sets control states. Setting
        /// checkBoxSheetNumberOnly.Checked raises CheckedChanged, and this guard keeps that handler
        /// from refreshing the list or rewriting settings too early.
        /// </summary>
        protected bool m_bInitialized = false;
        /// <summary>
        /// Set when any entry fails during a run. It selects the warning or the success message
        /// once the last entry is done.
        /// </summary>
        protected bool m_bErrors = false;
        System.Windows.Forms.Button buttonChangeFolder;
        System.Windows.Forms.CheckBox checkBoxSheetNumberOnly;

        /// <summary>
        /// Looked up again on every access. The null-conditional makes it null when no worker is
        /// registered.
        /// </summary>
        protected static IAnalytics _analytics
        {
            get
            {
                return UtilitiesFactory.Worker?.GetAnalytics();
            }
        }
        #endregion

        #region ** constructors
        public OnePDFPerPageDialog(string outputFileName, string[] sheets, RevitPlugin revitPlugin, IntPtr pHwnd)
        {
            m_pHwnd = pHwnd;
            m_revitPlugin = revitPlugin;
            m_sOutputFileName = outputFileName;
            m_whatToPlotList = sheets;
            // Creates every control. All field accesses to controls below depend on it running
            // first.
            InitializeComponent();

            LocalizeTextContent();

            // Adjust column width to match listview width. Value of -1 means the col is as wide as the
            // largest item in the column.
            listFileList.Columns[0].Width = -1;
            // Change listview header style to none (hide header)
            listFileList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            // reset listview
            listFileList.Items.Clear();
            // Init OpenInViewer flag
            m_openInViewer = m_revitPlugin.GlobalConversionSettings.GetBool("OpenInViewer");
            // OpenInViewer is stored as "0" for as long as the dialog is open. buttonCancel_Click
            // and the FormClosing handler write "1" back only if m_openInViewer was true.
            m_revitPlugin.GlobalConversionSettings.Set("OpenInViewer", "0");
            m_revitPlugin.GlobalConversionSettings.Update();

            // Use filename checkbox
            bool usefilename = m_revitPlugin.GlobalConversionSettings.GetBool("PDFPerPageUseFilename");
            // Overrides the designer default (checked) with the stored choice.
            checkBoxFileName.Checked = usefilename;

            // Sheet Number Only checkbox
            bool sheetnumberonly = m_revitPlugin.GlobalConversionSettings.GetBool("PDFPerPageSheetNumberOnly");
            checkBoxSheetNumberOnly.Checked = sheetnumberonly;

            // Page name +  Page number radio buttons
            if (m_revitPlugin.GlobalConversionSettings.GetInt("PDFPerPagePageSuffix") == 0)
			{
                radioButtonLayoutName.Checked = true;
            }
			else
			{
                radioButtonPageNumber.Checked = true;
            }
            // Sheet-number-only affects only layout-name naming, so it is enabled just in that
            // mode.
            checkBoxSheetNumberOnly.Enabled = radioButtonLayoutName.Checked;

            // The timer is used to trigger the batch processing
            //
            m_oTimer = new System.Windows.Forms.Timer();
            // A short delay only. Because each tick stops the timer, one file is written per tick
            // however long it takes.
            m_oTimer.Interval = 10;	/* Every 10 ms seems like an effective speed */
            m_oTimer.Tick += new System.EventHandler(m_oTimer_Tick);

            // Set after the controls reflect the stored settings. From here on, handlers refresh
            // the list and persist changes.
            m_bInitialized = true;

            // Builds the initial preview and m_FileNames. buttonStart_Click needs both.
            RefreshList();
        }
 #endregion
        #region ** private methods
        /// <summary>
        /// Replaces the resource texts applied in InitializeComponent with localized strings.
        /// </summary>
        private void LocalizeTextContent()
        {
            this.Text = CoreLoc.Translated.Text_OnePDFPerPageDialog;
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

        /// <summary>
        /// Overload that uses full sheet names instead of sheet numbers.
        /// </summary>
        private void PopulateFileListLayout()
        {
            PopulateFileListLayout(false);
        }
        /// <summary>
        /// Builds each path as directory + prefix + [file name + " - "] + sheet name + suffix +
        /// extension. Example: output "C:\out\Job.pdf", prefix "A_", suffix "_v1", file-name option
        /// on, entry "DrawingSheet: S1: Plan". The entry is trimmed to "S1: Plan". If
        /// LocalizeSheetName returns it unchanged, the colon becomes "-" and the path is
        /// "C:\out\A_Job - S1- Plan_v1.pdf".
        /// </summary>
        private void PopulateFileListLayout(bool sheetNumberOnly)
        {
            try
            {
                string sDirChar;
                bool error = false;
                sDirChar = "\\";
                // Cleared first so the overwrite warning reflects only the list being built now.
                labelOverwrite.Text = string.Empty;
                this.listFileList.Items.Clear();
                RevitNativeDoc oRevitNativeDoc = (RevitNativeDoc)m_revitPlugin.GetActiveDoc();
                string sPrefix = this.textBoxPrefix.Text;
                string sSuffix = this.textBoxSuffix.Text;
                string sOutputFileName = Path.GetFullPath(m_sOutputFileName);
                string sFileName = Path.GetFileNameWithoutExtension(m_sOutputFileName);
                string sPath = Path.GetDirectoryName(m_sOutputFileName);
                // Adds a separator only when one is missing. A root directory such as "C:\"
                // already ends with one.
                if (!sPath.EndsWith(sDirChar))
                    sPath += sDirChar;
                string sSheetName;
                string sExt = Path.GetExtension(m_sOutputFileName);
                int nCount = m_whatToPlotList.Length;
                bool usefilename = this.checkBoxFileName.Checked;
                // Characters not allowed in a file name. They are stripped after colons have been
                // turned into "-", so colons become dashes rather than disappearing.
                string prohibitedChars = new string(Path.GetInvalidFileNameChars());
                this.m_FileNames = new List<string>();
                for (int n = 0; n < nCount; n++)
                {
                    sSheetName = string.Empty;
                    // Sheet-number naming applies only to entries that start with "DrawingSheet".
                    // All other entries go through the localized-name branch.
                    if (sheetNumberOnly && m_whatToPlotList[n].IndexOf("DrawingSheet") == 0) {
                        sSheetName = oRevitNativeDoc.GetSheetNumber( m_whatToPlotList[n] );
                    } else {
                        string shortName = String.Copy(m_whatToPlotList[n]);
                        shortName = shortName.Replace("DrawingSheet:", "").Trim();
                        sSheetName = oRevitNativeDoc.LocalizeSheetName( shortName );
                        sSheetName = sSheetName.Replace(":", "-");
                    }
                    // Removes every character that is not allowed, so a sheet name such as "A/B"
                    // becomes "AB".
                    foreach (var c in prohibitedChars)
                    {
                        sSheetName = sSheetName.Replace(c.ToString(), "");
                    }
                    string sFile = sPath + sPrefix;
                    if (usefilename)
                        sFile = sFile + sFileName + " - ";
                    sFile = sFile + sSheetName + sSuffix + sExt;
                    ListViewItem oRow = this.listFileList.Items.Add(sFile);
                    // Existing files are shown in red and trigger the overwrite warning. Starting
                    // is still allowed, and such files are overwritten.
                    if (File.Exists(sFile))
                    {
                        error = true;
                        oRow.ForeColor = System.Drawing.Color.Red;
                    }
                    oRow.BackColor = System.Drawing.Color.White;
                    m_FileNames.Add(sFile);
                }
                if (error)
                {
                    this.labelOverwrite.ForeColor = System.Drawing.Color.Red;
                    this.labelOverwrite.Text = CoreLoc.Translated.StrExistingFiles;
                }
            }
            catch (NotSupportedException err)
            {
                // Only NotSupportedException is reported to analytics. It is then rethrown to the
                // caller.
                _analytics.UnhandledException(err, this.Name);
                throw;
            }
        }

        /// <summary>
        /// Page-number naming. It uses the same layout as the layout-name mode, but with "page "
        /// plus the zero-based index in place of the sheet name. Example: the first entry for
        /// "C:\out\Job.pdf" with the file-name option on becomes "C:\out\Job - page 0.pdf".
        /// </summary>
        private void PopulateFileListPageNumber()
        {
            bool error = false;
            labelOverwrite.Text = string.Empty;
            this.listFileList.Items.Clear();
            RevitNativeDoc oRevitNativeDoc = (RevitNativeDoc)m_revitPlugin.GetActiveDoc();
            string sPrefix = this.textBoxPrefix.Text;
            string sSuffix = this.textBoxSuffix.Text;
            string sOutputFileName = Path.GetFullPath(m_sOutputFileName);
            string sFileName = Path.GetFileNameWithoutExtension(m_sOutputFileName);
            string sPath = Path.GetDirectoryName(m_sOutputFileName) + "\\";
            string sExt = Path.GetExtension(m_sOutputFileName);
            bool usefilename = this.checkBoxFileName.Checked;
            int nCount = m_whatToPlotList.Length;
            this.m_FileNames = new List<string>();
            for (int n = 0; n < nCount; n++)
            {
                string sFile = sPath + sPrefix;
                if (usefilename)
                    sFile = sFile + sFileName + " - ";
                // n starts at 0, so the first file is "page 0".
                sFile = sFile + "page " + n.ToString() + sSuffix + sExt;
                ListViewItem oRow = this.listFileList.Items.Add(sFile);
                if (File.Exists(sFile))
                {
                    error = true;
                    oRow.ForeColor = System.Drawing.Color.Red;
                }
                oRow.BackColor = System.Drawing.Color.White;
                m_FileNames.Add(sFile);
            }
            if (error)
            {
                this.labelOverwrite.ForeColor = System.Drawing.Color.Red;
                this.labelOverwrite.Text = CoreLoc.Translated.StrExistingFiles;
            }
        }

        #endregion

        #region ** control handlers
        /// <summary>
        /// Switches to page-number naming, refreshes the preview, then stores the mode as "1".
        /// </summary>
        private void radioButtonPageNumber_Click(object sender, EventArgs e)
        {
            if( !m_bInitialized )
                return;

            checkBoxSheetNumberOnly.Enabled = false;
            this.RefreshList();
            m_revitPlugin.GlobalConversionSettings.Set("PDFPerPagePageSuffix", "1");
            m_revitPlugin.GlobalConversionSettings.Update();
        }

        private void radioButtonLayoutName_Click(object sender, EventArgs e)
        {
            if (!m_bInitialized)
                return;

            // Layout-name naming re-enables the sheet-number-only option and stores the mode as
            // "0".
            checkBoxSheetNumberOnly.Enabled = true;
            this.RefreshList();
            m_revitPlugin.GlobalConversionSettings.Set("PDFPerPagePageSuffix", "0");
            m_revitPlugin.GlobalConversionSettings.Update();
        }

        /// <summary>
        /// Every edit rebuilds the whole preview and m_FileNames.
        /// </summary>
        private void textBoxPrefix_TextChanged(object sender, EventArgs e)
        {
            this.RefreshList();
        }

        private void textBoxSuffix_TextChanged(object sender, EventArgs e)
        {
            this.RefreshList();
        }

        /// <summary>
        /// Starts a batch over the current list. An empty list returns before the timer starts. The
        /// first file is written on the first tick, not here.
        /// </summary>
        private void buttonStart_Click(object sender, EventArgs e)
        {
            labelOverwrite.Text = string.Empty;
            m_bErrors = false;
            if (this.listFileList.Items.Count <= 0)
                return;
            // Gray marks the row currently being written.
            this.listFileList.Items[0].BackColor = System.Drawing.Color.Gray;
            this.labelMessage.Text = string.Format(CoreLoc.Translated.StrProcessing, m_FileNames[0]);
            // Disables the inputs so the list and m_FileNames cannot be rebuilt during the run.
            // Stop stays enabled.
            this.EnableControls(false);
            m_Index = 0;
            this.m_oTimer.Start();
        }

        /// <summary>
        /// Moves m_Index to the end so a tick already queued skips processing. RefreshList then
        /// rebuilds the rows and drops the result colors.
        /// </summary>
        private void buttonStop_Click(object sender, EventArgs e)
        {
            this.m_oTimer.Stop();
            m_Index = this.m_FileNames.Count;
            this.EnableControls(true);
            this.RefreshList();
        }

        /// <summary>
        /// Writes the entry at m_Index, marks its row green or red, and schedules the next one. An
        /// exception from Process is swallowed and counted as a failure.
        /// </summary>
        private void m_oTimer_Tick(object sender, EventArgs e)
        {
            // Stopped first so the next file is scheduled only after this one has finished.
            this.m_oTimer.Stop();
            bool success = false;
            try
            {
                if (m_Index < m_FileNames.Count)
                    success = this.Process();
            }
            catch (Exception)
            { }
            // False after Stop or form closing. The tick then leaves everything unchanged.
            if (m_Index < m_FileNames.Count)
            {
                this.labelMessage.Text = string.Empty;
                if (success)
                {
                    this.listFileList.Items[m_Index].BackColor = System.Drawing.Color.White;
                    this.listFileList.Items[m_Index].ForeColor = System.Drawing.Color.Green;
                }
                else
                {
                    m_bErrors = true;
                    this.listFileList.Items[m_Index].BackColor = System.Drawing.Color.DimGray;
                    this.listFileList.Items[m_Index].ForeColor = System.Drawing.Color.Red;
                }
                m_Index++;
                // More entries remain: highlight the next row and schedule another tick.
                if (m_Index < m_FileNames.Count)
                {
                    this.listFileList.Items[m_Index].BackColor = System.Drawing.Color.Gray;
                    this.labelMessage.Text = string.Format(CoreLoc.Translated.StrProcessing, m_FileNames[m_Index]);
                    this.m_oTimer.Start();
                }
                else
                {
                    // Last entry done: show the error dialog and label if any entry failed,
                    // otherwise the success label.
                    if (m_bErrors)
                    {
                        System.Windows.Forms.MessageBox.Show(CoreLoc.Translated.StrErrorMessage, "Mirilix Revit Plugin", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                        this.labelOverwrite.Text = CoreLoc.Translated.StrErrors;
                        this.labelOverwrite.ForeColor = System.Drawing.Color.Red;
                    }
                    else
                    {
                        this.labelOverwrite.ForeColor = System.Drawing.Color.Green;
                        this.labelOverwrite.Text = CoreLoc.Translated.StrSuccess;
                    }
                    // Reset so the next run starts from the first entry.
                    m_Index = 0;
                    this.EnableControls(true);
                }
            }
        }

        private void RefreshList()
        {
            // The rows are rebuilt and the selection is lost, so the open button waits for a new
            // selection.
            buttonOpenFile.Enabled = false;
            if (radioButtonLayoutName.Checked)
            {
                // The sheet-number option takes effect only in layout-name mode.
                this.PopulateFileListLayout(checkBoxSheetNumberOnly.Checked);
            }
            else
            {
                this.PopulateFileListPageNumber();
            }
            // A width of -1 resizes the column to its longest path.
            this.listFileList.Columns[0].Width = -1;
        }

        /// <summary>
        /// Writes entry m_Index to m_FileNames[m_Index] as a single-page document. Returns false if
        /// plotting fails or if SaveAs reports cancel, a missing viewer, no pages or a negative
        /// result.
        /// </summary>
        private bool Process()
        {
            RevitNativeDoc oRevitNativeDoc = (RevitNativeDoc)m_revitPlugin.GetActiveDoc();
            if (oRevitNativeDoc != null)
                oRevitNativeDoc.ResetCallback();
            PubDoc oPDFDoc = new PubDoc(null);
            // Each file gets its own copy of the job options.
            JobOpts oJobOpts = m_revitPlugin.GlobalConversionSettings.GetJobOptsCopy();
            System.Xml.XmlTextWriter oXMLPlotInfo = null;

            // Creates the target folder, including subfolders added through a backslash in the
            // prefix. Does nothing if the folder exists.
            System.IO.Directory.CreateDirectory(Path.GetDirectoryName(m_FileNames[m_Index]));
            oRevitNativeDoc.Plugin.OnSaveAsBeginStub(m_FileNames[m_Index]);
            string[] pages = new string[1];
            // Only this one entry is plotted into the new document.
            pages[0] = m_whatToPlotList[m_Index];
            AddToPubDocResultEnu res = oRevitNativeDoc.PlotLayoutToPubDoc(oPDFDoc, pages, oJobOpts, true, true, oXMLPlotInfo, m_FileNames[m_Index] );
            if (res != AddToPubDocResultEnu.pbAddToPubDocSuccessful) {
                return false;
            }
            oRevitNativeDoc.Plugin.OnSaveAsNotifyStub(oPDFDoc);
            PbSaveAsResultEnu err;
            // A document with zero pages is not saved and is treated as NoPsFiles.
            if (oPDFDoc.GetPageCount() > 0) {
                err = oPDFDoc.SaveAs( m_pHwnd, m_FileNames[m_Index], m_revitPlugin.GlobalConversionSettings.AppName);
            } else {
                err = PbSaveAsResultEnu.NoPsFiles;
            }
            if (err == PbSaveAsResultEnu.UserCancel)
            {
                PushbuttonPub.log.Log(string.Empty, "User Cancelled");
                return false;
            }
            if (err == PbSaveAsResultEnu.ViewerNotInstalled)
            {
                PushbuttonPub.log.Err(null, "ERROR: READER NOT INSTALLED", null);
                return false;
            }
            if (err == PbSaveAsResultEnu.NoPsFiles)
            {
                PushbuttonPub.log.Err(null, "ERROR: NO PS FILES", null);
                return false;
            }
            // Any other negative result is a save error and is logged with the converter's
            // description. Non-negative results count as success.
            if ((int)err < 0)
            {
                PushbuttonPub.log.Err(null, "ERROR SAVING PDF FILE: " + ((int)err).ToString() + " : " + err.ToString() + ", " + oPDFDoc.ConverterErrorDescription, null);
                return false;
            }
            oRevitNativeDoc.Plugin.OnSaveAsEndStub(m_FileNames[m_Index]);
            PushbuttonPub.log.Log(null, "PDF FILE SAVED");

            // The output folder is stored as LastPDFFolder after each successful file.
            m_revitPlugin.GlobalConversionSettings.SetString("LastPDFFolder", Path.GetDirectoryName(m_sOutputFileName));
            m_revitPlugin.GlobalConversionSettings.Update();

            return true;
        }

        /// <summary>
        /// buttonCancel has DialogResult.Cancel, so the form then closes and the FormClosing
        /// handler applies the same restore again.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            if (m_openInViewer)
            {
                m_revitPlugin.GlobalConversionSettings.Set("OpenInViewer", "1");
                m_revitPlugin.GlobalConversionSettings.Update();
            }
        }

        /// <summary>
        /// Ends any running batch: stops the timer and moves m_Index to the end so a queued tick
        /// does nothing.
        /// </summary>
        private void OnePDFPerPageDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.m_oTimer.Stop();
            m_Index = this.m_FileNames.Count;
            if (m_openInViewer)
            {
                m_revitPlugin.GlobalConversionSettings.Set("OpenInViewer", "1");
                m_revitPlugin.GlobalConversionSettings.Update();
            }
        }

        /// <summary>
        /// Opens the focused path with the shell, only if the file exists.
        /// </summary>
        private void listFileList_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // find selected file
            string selectedFile = (sender as System.Windows.Forms.ListView).FocusedItem.Text;
            // open file
            if (File.Exists(selectedFile))
            {
                System.Diagnostics.Process.Start(selectedFile);
            }
        }

        /// <summary>
        /// Switches between editing and running states. Stop is enabled only while running.
        /// </summary>
        private void EnableControls(bool enable)
        {
            // Text fields
            textBoxPrefix.Enabled = enable;
            textBoxSuffix.Enabled = enable;
            // Checkboxes
            checkBoxFileName.Enabled = enable;
            // Enabled only when editing is allowed and layout-name naming is selected.
            checkBoxSheetNumberOnly.Enabled = enable && radioButtonLayoutName.Checked;
            // Radio buttons
            radioButtonLayoutName.Enabled = enable;
            radioButtonPageNumber.Enabled = enable;
            // Buttons
            buttonChangeFolder.Enabled = enable;
            buttonCancel.Enabled = enable;
            buttonStart.Enabled = enable;
            // Labels
            labelPrefix.Enabled = enable;
            labelSuffix.Enabled = enable;
            // Only enable stop button while batch process is running
            buttonStop.Enabled = !enable;
        }

        /// <summary>
        /// Rebuilds the preview, then stores the file-name option as "1" or "0".
        /// </summary>
        private void checkBoxFileName_Click(object sender, EventArgs e)
        {
            if (!m_bInitialized)
                return;
            this.RefreshList();
            string m_option = "0";
            if (checkBoxFileName.Checked)
                m_option = "1";
            m_revitPlugin.GlobalConversionSettings.Set("PDFPerPageUseFilename", m_option);
            m_revitPlugin.GlobalConversionSettings.Update();
        }

        /// <summary>
        /// The open button is enabled only when the focused path exists on disk, for example after
        /// it has been written.
        /// </summary>
        private void listFileList_SelectedIndexChanged(object sender, EventArgs e)
        {
            System.Windows.Forms.ListViewItem f = (sender as System.Windows.Forms.ListView).FocusedItem;
            if (f != null)
            {
                String selectedFile = f.Text;
                if (File.Exists(selectedFile))
                {
                    buttonOpenFile.Enabled = true;
                }
                else
                {
                    buttonOpenFile.Enabled = false;
                }
            }

        }

        /// <summary>
        /// Launches the focused row's path through the shell. Nothing happens when no row is
        /// focused.
        /// </summary>
        private void buttonOpenFile_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.ListViewItem f = this.listFileList.FocusedItem;
            if (f != null)
            {
                System.Diagnostics.Process.Start(f.Text);
            }

        }

        /// <summary>
        /// Filters typed characters for the prefix. A backslash is allowed except as the first
        /// character or right after a backslash or space, so "sub\" places files in a subfolder.
        /// For example, "C:\out\sub\Job - S1.pdf" is written into the folder that Process creates.
        /// Reserved file-name characters are always blocked.
        /// </summary>
        private void textBoxPrefix_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            System.Windows.Forms.TextBox prefix = (System.Windows.Forms.TextBox)(sender);
            if (e.KeyChar == '\\')
            {
                if (prefix.Text == string.Empty || prefix.Text[prefix.Text.Count() - 1] == '\\' || prefix.Text[prefix.Text.Count() - 1] == ' ')
                {
                    e.Handled = true;
                }
            }

            switch(e.KeyChar)
            {
                case '"':
                case '*': //wildcard
                case '/':
                case ':':
                case '?': //wildcard
                case '<':
                case '>':
                case '|':
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// The suffix is part of the file name, so every reserved character, including backslash,
        /// is blocked.
        /// </summary>
        private void textBoxSuffix_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            switch (e.KeyChar)
            {
                case '"':
                case '*': //wildcard
                case '/':
                case ':':
                case '?': //wildcard
                case '\\':
                case '<':
                case '>':
                case '|':
                    e.Handled = true;
                    break;
            }
        }

        private void OnePDFPerPageDialog_Load(object sender, System.EventArgs e)
        {
        }

        private void OnePDFPerPageDialog_Resize(object sender, System.EventArgs e)
        {
        }

        #endregion
        /// <summary>
        /// Choosing a folder sets the output to "&lt;folder&gt;\default.pdf", so the file-name part
        /// becomes "default". The list is refreshed even when the browser is cancelled.
        /// </summary>
        private void buttonChangeFolder_Click(object sender, EventArgs e)
        {
            using (Mirilix.Core.Utilities.UI.BBFolderBrowserDialog oBrowser = new Mirilix.Core.Utilities.UI.BBFolderBrowserDialog())
            {
                if (oBrowser.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    m_sOutputFileName = oBrowser.SelectedPath + "\\default.pdf";
                }
            }
            this.RefreshList();
        }

        /// <summary>
        /// Uses CheckedChanged, which also fires when the constructor sets Checked. m_bInitialized
        /// skips that first call. Otherwise it refreshes the list and stores "1" or "0".
        /// </summary>
        private void checkBoxSheetNumberOnly_CheckedChanged(object sender, EventArgs e)
        {
            if (!m_bInitialized)
                return;

            RefreshList();
            string sheetnumberonly = "0";
            if (checkBoxSheetNumberOnly.Checked)
            {
                sheetnumberonly = "1";
            }
            m_revitPlugin.GlobalConversionSettings.Set("PDFPerPageSheetNumberOnly", sheetnumberonly);
            m_revitPlugin.GlobalConversionSettings.Update();

        }

        #region ** Windows Form Designer generated code

        /// <summary>
        /// Disposes the designer component container when disposing, then the form itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls, applies layout and text from resources, and wires every event
        /// handler. The file-name checkbox starts checked until the constructor applies the stored
        /// setting.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OnePDFPerPageDialog));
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
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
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
            this.listFileList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderSet});
            this.listFileList.Name = "listFileList";
            this.listFileList.UseCompatibleStateImageBehavior = false;
            this.listFileList.View = System.Windows.Forms.View.Details;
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
            this.labelOverwrite.ForeColor = System.Drawing.Color.Red;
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
            this.checkBoxFileName.CheckState = System.Windows.Forms.CheckState.Checked;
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
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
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
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnePDFPerPageDialog_FormClosing);
            this.Load += new System.EventHandler(this.OnePDFPerPageDialog_Load);
            this.Resize += new System.EventHandler(this.OnePDFPerPageDialog_Resize);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
    #endregion
}
