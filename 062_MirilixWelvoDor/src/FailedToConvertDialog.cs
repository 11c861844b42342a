/*
 * Shows the result of a sheet-to-PDF conversion as a list of sheet names, each marked as failed in
 * red or succeeded in green. The constructor takes the full and failed sheet lists and switches
 * the "OpenInViewer" setting off, saving its old value. The OK click and form closing switch it
 * back on if it was on. A timer-driven pass can convert the listed sheets one at a time: each tick
 * calls Process for the row at m_Index, colours that row, advances the index and restarts the
 * timer. m_Index and m_FileNames are shared between the list builders, the tick handler and
 * Process, so Process must only run after a list builder has filled m_FileNames.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SelviDex;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using System.Diagnostics;

namespace Mirilix.WelvoDor
{
    public class FailedToConvertDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// Output path given by the caller; the folder browser can replace it, and Process saves
        /// its directory as "LastPDFFolder".
        /// </summary>
        protected string m_sOutputFileName = string.Empty;
        private System.Windows.Forms.Button buttonOK;
        private Button buttonStart;
        private System.Windows.Forms.ListView listFileList;
        private System.Windows.Forms.ColumnHeader columnHeaderSet;
        protected Timer m_oTimer;
        /// <summary>
        /// All sheet names, in display order; index i here matches row i in the list and entry i in
        /// m_FileNames.
        /// </summary>
        protected string[] m_whatToPlotList;
        /// <summary>
        /// Sheet names that failed to convert; a sheet counts as failed only if this list holds an
        /// exact match for its name.
        /// </summary>
        protected List<string> m_failedToConvertList;
        protected RevitPlugin m_revitPlugin;
        /// <summary>
        /// One entry per list row, holding the row's text; Process uses the entry at m_Index as its
        /// output path.
        /// </summary>
        protected List<string> m_FileNames = null;
        protected IntPtr m_pHwnd;
        /// <summary>
        /// Cursor for the timer-driven pass: the row being processed, reset to 0 when the pass
        /// finishes.
        /// </summary>
        protected int m_Index = 0;
        /// <summary>
        /// "OpenInViewer" value as it was before the constructor cleared it, kept so the OK and
        /// closing handlers can restore it.
        /// </summary>
        protected bool m_openInViewer = false;
       
        /// <summary>
        /// Stays false until the constructor has finished, so the checkbox handlers ignore events
        /// raised during setup.
        /// </summary>
        protected bool m_bInitialized = false;
        /// <summary>
        /// Set once any row fails during a timer pass; when the pass ends, a true value makes it
        /// show one warning box.
        /// </summary>
        protected bool m_bErrors = false;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Resolved on every access through the utilities factory; it is null when no worker is
        /// registered.
        /// </summary>
        protected static Mirilix.Core.Utilities.Interfaces.IAnalytics _analytics
        {
            get
            {
                return Core.Utilities.Dependencies.UtilitiesFactory.Worker?.GetAnalytics();
            }
        }

        public FailedToConvertDialog(string outputFileName, string[] arrFullSheets, string[] arrFailedSheets,
            RevitPlugin revitPlugin, IntPtr pHwnd)
        {
            m_pHwnd = pHwnd;
            m_revitPlugin = revitPlugin;
            m_sOutputFileName = outputFileName;
            m_whatToPlotList = arrFullSheets;
            m_failedToConvertList = new List<string>(arrFailedSheets);

            // The controls must exist before the localized texts and the column settings can be
            // applied to them.
            InitializeComponent();

            LocalizeTextContent();

            // A width of -1 tells the ListView to size the column to its widest item.
            this.listFileList.Columns[0].Width = -1;
            this.listFileList.HeaderStyle = ColumnHeaderStyle.None;
            this.listFileList.Items.Clear();

            // The current value is read before it is overwritten with "0" and saved with Update,
            // so closing the dialog can put back the user's choice.
            m_openInViewer = m_revitPlugin.GlobalConversionSettings.GetBool("OpenInViewer");
            this.m_revitPlugin.GlobalConversionSettings.Set("OpenInViewer", "0");
            this.m_revitPlugin.GlobalConversionSettings.Update();
            m_bInitialized = true;
            // Fills the list right away, so the dialog opens showing a status for every sheet.
            this.RefreshList();
        }

        private void LocalizeTextContent()
        {
            this.buttonOK.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.StrOK;
            columnHeaderSet.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.ColumnHeaderFile;
            this.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.Text_FailedToConvertDialog;
            this.buttonStart.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.ButtonStart_FailedToConvertDialog;
        }

        private void PopulateFileListLayout()
        {
            PopulateFileListLayout(false);
        }

        /// <summary>
        /// Builds one red row per sheet with a fixed " - Failed" suffix, whatever the failed list
        /// holds. Before the suffix is used, any invalid file-name characters are removed from it.
        /// A NotSupportedException is reported to analytics and then thrown again.
        /// </summary>
        private void PopulateFileListLayout(bool sheetNumberOnly)
        {
            try
            {
                this.listFileList.Items.Clear();
                int nSheet = m_whatToPlotList.Length;
                // GetInvalidFileNameChars is turned into a string so the loop below can go through
                // it one character at a time.
                string sInvalidChars = new string(Path.GetInvalidFileNameChars());

                m_FileNames = new List<string>();
                for (int i = 0; i < nSheet; ++i)
                {
                    string errormsg = " - Failed";
                    foreach (char c in sInvalidChars)
                    {
                        errormsg = errormsg.Replace(c.ToString(), "");
                    }
                    string ListItem = m_whatToPlotList[i] + errormsg;

                    ListViewItem item = listFileList.Items.Add(ListItem);
                    item.ForeColor = System.Drawing.Color.Red;
                    item.BackColor = System.Drawing.Color.White;
                    m_FileNames.Add(ListItem);
                }
            }
            catch (System.NotSupportedException nse)
            {
                _analytics.UnhandledException(nse, Name);
                throw;
            }
        }

        /// <summary>
        /// Rebuilds the list and m_FileNames from scratch, so each call replaces the old rows
        /// rather than adding to them. For example, with sheets "A101" and "A102" and only "A102"
        /// failed, the rows read "A101 - " plus the success text in green, then "A102 - " plus the
        /// failed text in red.
        /// </summary>
        private void PopulateFileListPageNumber()
        {
            this.listFileList.Items.Clear();

            bool bFail = false;
            int nSheet = m_whatToPlotList.Length;

            m_FileNames = new List<string>();
            for (int i = 0; i < nSheet; ++i)
            {
                bFail = m_failedToConvertList.Contains(m_whatToPlotList[i]);
                string sFail = Mirilix.Plugin.Localization.CoreLoc.Translated.StrFailed;
                string sSuccess = Mirilix.Plugin.Localization.CoreLoc.Translated.StrSuccess;

                string ListItem = m_whatToPlotList[i] + " - " + (bFail ? sFail : sSuccess);

                ListViewItem item = listFileList.Items.Add(ListItem);

                if (bFail)
                {
                    item.ForeColor = Color.Red;
                }
                else
                {
                    item.ForeColor = Color.Green;
                }

                item.BackColor = Color.White;
                m_FileNames.Add(ListItem);
            }
        }

        private void buttonStart_Click(object sender, EventArgs e)
        {
            // Close triggers FormClosing, which restores the viewer setting; the button's
            // DialogResult of Yes is what the caller gets back.
            EnableControls(true);
            this.RefreshList();
            this.Close();
        }

        private void buttonStop_Click(object sender, EventArgs e)
        {
            this.m_oTimer.Stop();
            // Moving the cursor to the end makes any later tick return without processing more
            // rows.
            m_Index = m_FileNames.Count;
            EnableControls(true);
            this.RefreshList();
        }

        /// <summary>
        /// Stops the timer first so no new tick starts while this row is processed. Any exception
        /// from Process is swallowed and leaves status false, so the row is coloured as a failure.
        /// </summary>
        private void m_oTimer_Tick(object sender, EventArgs e)
        {
            this.m_oTimer.Stop();
            bool status = false;
            try
            {
                if (m_Index < m_FileNames.Count)
                    status = Process();
            }
            catch (Exception)
            {

            }

            // Guards the row indexing below once the cursor has passed the last row.
            if (m_Index >= m_FileNames.Count)
                return;

            

            if (status == true)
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

            this.m_Index++;

            // The next row is highlighted in gray to show it is in progress, and the timer is
            // restarted to process it; after the last row the pass ends and the cursor is reset.
            if (m_Index < m_FileNames.Count)
            {
                this.listFileList.Items[m_Index].BackColor = System.Drawing.Color.Gray;
                this.m_oTimer.Start();
            }
            else
            {
                if (m_bErrors == true)
                {
                    MessageBox.Show(Mirilix.Plugin.Localization.CoreLoc.Translated.StrErrorMessage
                        , "Mirilix Revit Plugin", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                this.m_Index = 0;
                EnableControls(true);
            }
        }

        private void RefreshList()
        {
            PopulateFileListPageNumber();
            this.listFileList.Columns[0].Width = -1;
        }

        /// <summary>
        /// Converts the single sheet at m_Index. It plots that sheet into a new PubDoc, saves it to
        /// m_FileNames[m_Index], and returns true only if the plot succeeded and the save result
        /// passed every check below. The plugin's begin, notify and end hooks run around these
        /// steps in that order.
        /// </summary>
        private bool Process()
        {
            Mirilix.WelvoDor.RevitNativeDoc nativedoc = (Mirilix.WelvoDor.RevitNativeDoc)m_revitPlugin.GetActiveDoc();
            if (nativedoc != null)
            {
                nativedoc.ResetCallback();
            }
            PubDoc pubDoc = new PubDoc(null);
            JobOpts jopts = m_revitPlugin.GlobalConversionSettings.GetJobOptsCopy();
            XmlTextWriter stat = null;
            // Creates the folder of the output path before anything is written to it;
            // CreateDirectory does nothing if the folder already exists.
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(m_FileNames[m_Index]));
            nativedoc.Plugin.OnSaveAsBeginStub(m_FileNames[m_Index]);
            // Passing one sheet in the array limits the plot to the current row's sheet.
            string[] changedSheetArray = { m_whatToPlotList[m_Index] };
            if (nativedoc.PlotLayoutToPubDoc(pubDoc, changedSheetArray, jopts, true, true, stat, m_FileNames[m_Index]) != AddToPubDocResultEnu.pbAddToPubDocSuccessful)
                return false;

            nativedoc.Plugin.OnSaveAsNotifyStub(pubDoc);

            

            PbSaveAsResultEnu result;
            // Saving is only tried when the plot added at least one page; otherwise the result is
            // set to ConverterFailed.
            if (pubDoc.GetPageCount() > 0)
            {
                result = pubDoc.SaveAs(m_pHwnd, m_FileNames[m_Index],
                    this.m_revitPlugin.GlobalConversionSettings.AppName);
            }
            else
            {
                result = PbSaveAsResultEnu.ConverterFailed;
            }

            #region SaveAs Results Checker
            if (result == PbSaveAsResultEnu.UserCancel)
            {
                PushbuttonPub.log.Log(string.Empty, "User Cancelled");
                return false;
            }
            else if (result == PbSaveAsResultEnu.ViewerNotInstalled)
            {
                PushbuttonPub.log.Err(null, "ERROR: READER NOT INSTALLED", null);
                return false;
            }
            else if (result == PbSaveAsResultEnu.NoPsFiles)
            {
                PushbuttonPub.log.Err(null, "ERROR: NO PS FILES", null);
                return false;
            }
            else if (result < 0)
            {
                PushbuttonPub.log.Err(null,
                    "ERROR SAVING PDF FILE: " + (int)result + " : " + result + ", " + pubDoc.ConverterErrorDescription,
                    null);
                return false;
            }
            #endregion
            nativedoc.Plugin.OnSaveAsEndStub(m_FileNames[m_Index]);
            PushbuttonPub.log.Log(null, "PDF FILE SAVED");
            //Save last folder location
            m_revitPlugin.GlobalConversionSettings.SetString("LastPDFFolder", Path.GetDirectoryName(m_sOutputFileName));
            m_revitPlugin.GlobalConversionSettings.Update();
            return true;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Restores the viewer setting only if it was on when the dialog opened; FormClosing
            // does the same, so the setting is restored whichever way the dialog closes.
            if (m_openInViewer == true)
            {
                this.m_revitPlugin.GlobalConversionSettings.Set("OpenInViewer", "1");
                this.m_revitPlugin.GlobalConversionSettings.Update();
            }
        }

        private void FailedToConvertDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (m_openInViewer == true)
            {
                this.m_revitPlugin.GlobalConversionSettings.Set("OpenInViewer", "1");
                this.m_revitPlugin.GlobalConversionSettings.Update();
            }
        }

        /// <summary>
        /// Treats the focused row's text as a path and opens it with the shell's default program,
        /// but only if such a file exists.
        /// </summary>
        private void listFileList_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            ListView lv = ((System.Windows.Forms.ListView)sender);
            string filename = lv.FocusedItem.Text;
            if (System.IO.File.Exists(filename))
                System.Diagnostics.Process.Start(filename);
        }

        private void EnableControls(bool enable)
        {
            this.buttonOK.Enabled = enable;
            this.buttonStart.Enabled = enable;
        }

        /// <summary>
        /// Re-lists the sheets and stores "0" for the setting; the value written does not depend on
        /// the checkbox state.
        /// </summary>
        private void checkBoxFileName_Click(object sender, EventArgs e)
        {
            if (false == m_bInitialized)
                return;

            this.RefreshList();

            string val = "0";
            
            this.m_revitPlugin.GlobalConversionSettings.Set("PDFPerPageUseFilename", val);
            this.m_revitPlugin.GlobalConversionSettings.Update();
        }

        private void listFileList_SelectedIndexChanged(object sender, EventArgs e)
        {
            ListView lv = ((System.Windows.Forms.ListView)sender);
            ListViewItem focusedItem = lv.FocusedItem;
            if (focusedItem != null)
            {
                string filename = focusedItem.Text;
            }
        }

        private void buttonOpenFile_Click(object sender, EventArgs e)
        {
            ListViewItem focusedItem = listFileList.FocusedItem;
            if (focusedItem != null)
            {
                string filename = focusedItem.Text;
                System.Diagnostics.Process.Start(filename);
            }
        }

        /// <summary>
        /// Rejects characters not allowed in file names. A backslash is allowed only after a
        /// character other than a backslash or a space, so "a\" is accepted but "\" on its own,
        /// "a\\" and "a \" are refused.
        /// </summary>
        private void textBoxPrefix_KeyPress(object sender, KeyPressEventArgs e)
        {
            TextBox tb = ((System.Windows.Forms.TextBox)sender);
            if (e.KeyChar == '\\')
            {
                if (tb.Text == string.Empty ||
                   tb.Text[tb.Text.Length - 1] == '\\' ||
                   tb.Text[tb.Text.Length - 1] == ' ')
                {
                    e.Handled = true;
                    return;
                }
            }
            switch(e.KeyChar)
            {
                case '/':
                case ':':
                case '*':
                case '?':
                case '"':
                case '<':
                case '>':
                case '|':
                    e.Handled = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Unlike the prefix box, the suffix box refuses the backslash in every position, along
        /// with the other reserved characters.
        /// </summary>
        private void textBoxSuffix_KeyPress(object sender, KeyPressEventArgs e)
        {
            switch (e.KeyChar)
            {
                case '/':
                case ':':
                case '*':
                case '?':
                case '"':
                case '<':
                case '>':
                case '|':
                case '\\':
                    e.Handled = true;
                    break;
                default:
                    break;
            }
        }

        private void FailedToConvertDialog_Load(object sender, EventArgs e)
        {

        }
        private void FailedToConvertDialog_Resize(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// A confirmed folder becomes the output path with "default.pdf" added, for example C:\Out
        /// gives C:\Out\default.pdf; if the browser is cancelled, the old path stays. The list is
        /// refreshed in both cases.
        /// </summary>
        private void buttonChangeFolder_Click(object sender, EventArgs e)
        {
            using (var dialog = new Core.Utilities.UI.BBFolderBrowserDialog())
            {
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    this.m_sOutputFileName = dialog.SelectedPath + "\\default.pdf";
                }
            }
            this.RefreshList();
        }

        /// <summary>
        /// Like the file-name checkbox, this writes "0" whatever the checked state and rebuilds the
        /// list.
        /// </summary>
        private void checkBoxSheetNumberOnly_CheckedChanged(object sender, EventArgs e)
        {
            if (false == m_bInitialized)
                return;

            this.RefreshList();

            string val = "0";

            this.m_revitPlugin.GlobalConversionSettings.Set("PDFPerPageSheetNumberOnly", val);
            this.m_revitPlugin.GlobalConversionSettings.Update();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// Builds the controls and loads their layout from the form's resources. It gives OK a
        /// DialogResult of OK and Start a DialogResult of Yes, and wires every event handler the
        /// dialog uses. Layout is suspended while the controls are added and resumed once at the
        /// end.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Mirilix.WelvoDor.FailedToConvertDialog));
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonStart = new System.Windows.Forms.Button();
            this.listFileList = new System.Windows.Forms.ListView();
            this.columnHeaderSet = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonStart
            // 
            resources.ApplyResources(this.buttonStart, "buttonStart");
            this.buttonStart.DialogResult = System.Windows.Forms.DialogResult.Yes;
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
            // FailedToConvertDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listFileList);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonStart);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FailedToConvertDialog";
            this.ShowIcon = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FailedToConvertDialog_FormClosing);
            this.Load += new System.EventHandler(this.FailedToConvertDialog_Load);
            this.Resize += new System.EventHandler(this.FailedToConvertDialog_Resize);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
