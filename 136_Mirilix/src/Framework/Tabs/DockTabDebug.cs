/*
 * Debug dock tab with three parts: a key/value table and a text console that any thread can feed,
 * a tool that repeatedly opens and closes a chosen file, and a list for running registered
 * features. Set, Count and Debug post their work to the UI thread with BeginInvoke, where
 * SetInvoke and DebugInvoke change the controls. They do this only when Redline.Core exists, its
 * parent window has a valid handle and this control's handle is created; otherwise the data is
 * dropped. The open/close test copies its settings into fields on the UI thread, then a background
 * thread calls Open, Close and SetText through Invoke for each cycle. Features are listed only
 * after the Load Features button is clicked.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Mirilix.Framework.Dock;
using Mirilix.Framework.View;
using Mirilix.Framework.User;
using System.Drawing;
using System.Threading;
using System.IO;
using DradeZa;
using Mirilix.Properties;

namespace Mirilix.Framework.Tabs
{
    /// <summary>
    /// Dock tab that provides debug data.
    /// </summary>
    public class DockTabDebug : DockTab
    {
        #region[Constructor]
        /// <summary>
        /// Default constructor
        /// </summary>
        public DockTabDebug()
        {
            InitializeComponent();
            // Created here so Count works at any time after construction.
            mCounts = new Dictionary<string, int>();
            mPanelFileTester.BackColor = System.Drawing.SystemColors.Control;
            
            // The subscription happens only if the core exists when the tab is built, so a tab
            // built earlier never receives document debug events.
            if (Redline.Core != null)
            { 
                Redline.Core.Documents.OnDebugKeyValue += new DradeZa.HandlerStringString(Documents_OnDebugKeyValue);
                Redline.Core.Documents.OnDebug += new DradeZa.HandlerString(Documents_OnDebug);
            }
        }

        /// <summary>
        /// Forwards to Set, which does the marshalling onto the UI thread.
        /// </summary>
        void Documents_OnDebugKeyValue(string pKey, string pValue)
        {
            Set(pKey, pValue);
        }

        /// <summary>
        /// Forwards to Debug, which does the marshalling onto the UI thread.
        /// </summary>
        void Documents_OnDebug(string pText)
        {
            Debug(pText);
        }


        #endregion[Constructor]
        #region Control Region

        /// <summary>
        /// Free resources when not used.
        /// </summary>
        /// <param name="disposing">Determines whether to release managed resources or not</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// This method is required for Windows Forms designer support. Only modify the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DockTabDebug));
            this.listViewDebug = new System.Windows.Forms.ListView();
            this.columnHeader1 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader2 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.textBoxConsole = new System.Windows.Forms.TextBox();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.toolStrip = new Mirilix.Utilities.GUI.Support.ColorUtil.MirilixToolStrip();
            this.toolStripButtonClearConsole = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonToggle = new System.Windows.Forms.ToolStripButton();
            this.mPanelFileTester = new System.Windows.Forms.Panel();
            this.labelOpenCloseProgress = new System.Windows.Forms.Label();
            this.buttonStart = new System.Windows.Forms.Button();
            this.numericUpDownDelay = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownCount = new System.Windows.Forms.NumericUpDown();
            this.labelDelay = new System.Windows.Forms.Label();
            this.labelCount = new System.Windows.Forms.Label();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.textBoxFile = new System.Windows.Forms.TextBox();
            this.labelOpenClose = new System.Windows.Forms.Label();
            this.splitContainerMain = new System.Windows.Forms.SplitContainer();
            this.buttonLoadFeatures = new System.Windows.Forms.Button();
            this.listViewFeatures = new System.Windows.Forms.ListView();
            this.columnHeaderFeature = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderShortcut = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderDisplay = new System.Windows.Forms.ColumnHeader();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.mPanelFileTester.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDelay)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownCount)).BeginInit();
            this.splitContainerMain.Panel1.SuspendLayout();
            this.splitContainerMain.Panel2.SuspendLayout();
            this.splitContainerMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // listViewDebug
            // 
            this.listViewDebug.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listViewDebug.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.listViewDebug.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewDebug.GridLines = true;
            this.listViewDebug.Location = new System.Drawing.Point(0, 0);
            this.listViewDebug.Name = "listViewDebug";
            this.listViewDebug.Size = new System.Drawing.Size(262, 144);
            this.listViewDebug.TabIndex = 0;
            this.listViewDebug.UseCompatibleStateImageBehavior = false;
            this.listViewDebug.View = System.Windows.Forms.View.Details;
            this.listViewDebug.Resize += new System.EventHandler(this.ListViewDebug_Resize);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Key";
            this.columnHeader1.Width = 100;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Value";
            this.columnHeader2.Width = 150;
            // 
            // textBoxConsole
            // 
            this.textBoxConsole.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxConsole.Location = new System.Drawing.Point(0, 0);
            this.textBoxConsole.Multiline = true;
            this.textBoxConsole.Name = "textBoxConsole";
            this.textBoxConsole.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxConsole.Size = new System.Drawing.Size(262, 113);
            this.textBoxConsole.TabIndex = 1;
            // 
            // splitContainer
            // 
            this.splitContainer.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.Location = new System.Drawing.Point(0, 0);
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.listViewDebug);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.textBoxConsole);
            this.splitContainer.Panel2.Controls.Add(this.toolStrip);
            this.splitContainer.Size = new System.Drawing.Size(266, 296);
            this.splitContainer.SplitterDistance = 148;
            this.splitContainer.TabIndex = 2;
            this.splitContainer.Text = "splitContainer1";
            // 
            // toolStrip
            // 
            this.toolStrip.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonClearConsole,
            this.toolStripButtonToggle});
            this.toolStrip.Location = new System.Drawing.Point(0, 113);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(262, 27);
            this.toolStrip.TabIndex = 2;
            this.toolStrip.Text = "toolStrip1";
            // 
            // toolStripButtonClearConsole
            // 
            this.toolStripButtonClearConsole.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonClearConsole.Image = global::Mirilix.Properties.Resources.delete;
            this.toolStripButtonClearConsole.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonClearConsole.Name = "toolStripButtonClearConsole";
            this.toolStripButtonClearConsole.Size = new System.Drawing.Size(23, 24);
            this.toolStripButtonClearConsole.Text = "Clear Console";
            this.toolStripButtonClearConsole.Click += new System.EventHandler(this.ToolStripButtonClear_Click);
            // 
            // toolStripButtonToggle
            // 
            this.toolStripButtonToggle.CheckOnClick = true;
            this.toolStripButtonToggle.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButtonToggle.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonToggle.Image")));
            this.toolStripButtonToggle.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonToggle.Name = "toolStripButtonToggle";
            this.toolStripButtonToggle.Size = new System.Drawing.Size(60, 24);
            this.toolStripButtonToggle.Text = "Toggle";
            // 
            // mPanelFileTester
            // 
            this.mPanelFileTester.Controls.Add(this.labelOpenCloseProgress);
            this.mPanelFileTester.Controls.Add(this.buttonStart);
            this.mPanelFileTester.Controls.Add(this.numericUpDownDelay);
            this.mPanelFileTester.Controls.Add(this.numericUpDownCount);
            this.mPanelFileTester.Controls.Add(this.labelDelay);
            this.mPanelFileTester.Controls.Add(this.labelCount);
            this.mPanelFileTester.Controls.Add(this.buttonBrowse);
            this.mPanelFileTester.Controls.Add(this.textBoxFile);
            this.mPanelFileTester.Controls.Add(this.labelOpenClose);
            this.mPanelFileTester.Dock = System.Windows.Forms.DockStyle.Top;
            this.mPanelFileTester.Location = new System.Drawing.Point(0, 0);
            this.mPanelFileTester.Name = "panelFileTester";
            this.mPanelFileTester.Size = new System.Drawing.Size(266, 118);
            this.mPanelFileTester.TabIndex = 1;
            // 
            // labelOpenCloseProgress
            // 
            this.labelOpenCloseProgress.AutoSize = true;
            this.labelOpenCloseProgress.Location = new System.Drawing.Point(164, 120);
            this.labelOpenCloseProgress.Name = "labelOpenCloseProgress";
            this.labelOpenCloseProgress.Size = new System.Drawing.Size(0, 17);
            this.labelOpenCloseProgress.TabIndex = 8;
            // 
            // buttonStart
            // 
            this.buttonStart.Location = new System.Drawing.Point(164, 82);
            this.buttonStart.Name = "buttonStart";
            this.buttonStart.Size = new System.Drawing.Size(99, 28);
            this.buttonStart.TabIndex = 7;
            this.buttonStart.Text = "Start";
            this.buttonStart.UseVisualStyleBackColor = true;
            this.buttonStart.Click += new System.EventHandler(this.buttonStart_Click);
            // 
            // numericUpDownDelay
            // 
            this.numericUpDownDelay.DecimalPlaces = 1;
            this.numericUpDownDelay.Location = new System.Drawing.Point(73, 86);
            this.numericUpDownDelay.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDownDelay.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownDelay.Name = "numericUpDownDelay";
            this.numericUpDownDelay.Size = new System.Drawing.Size(85, 22);
            this.numericUpDownDelay.TabIndex = 6;
            this.numericUpDownDelay.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            // 
            // numericUpDownCount
            // 
            this.numericUpDownCount.Increment = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numericUpDownCount.Location = new System.Drawing.Point(73, 58);
            this.numericUpDownCount.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numericUpDownCount.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDownCount.Name = "numericUpDownCount";
            this.numericUpDownCount.Size = new System.Drawing.Size(85, 22);
            this.numericUpDownCount.TabIndex = 5;
            this.numericUpDownCount.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // labelDelay
            // 
            this.labelDelay.Location = new System.Drawing.Point(3, 85);
            this.labelDelay.Name = "labelDelay";
            this.labelDelay.Size = new System.Drawing.Size(64, 23);
            this.labelDelay.TabIndex = 4;
            this.labelDelay.Text = "Delay:";
            this.labelDelay.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelCount
            // 
            this.labelCount.Location = new System.Drawing.Point(3, 57);
            this.labelCount.Name = "labelCount";
            this.labelCount.Size = new System.Drawing.Size(64, 23);
            this.labelCount.TabIndex = 3;
            this.labelCount.Text = "Count:";
            this.labelCount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // buttonBrowse
            // 
            this.buttonBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonBrowse.Location = new System.Drawing.Point(231, 27);
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Size = new System.Drawing.Size(32, 28);
            this.buttonBrowse.TabIndex = 2;
            this.buttonBrowse.Text = "...";
            this.buttonBrowse.UseVisualStyleBackColor = true;
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // textBoxFile
            // 
            this.textBoxFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxFile.Location = new System.Drawing.Point(3, 30);
            this.textBoxFile.Name = "textBoxFile";
            this.textBoxFile.Size = new System.Drawing.Size(222, 22);
            this.textBoxFile.TabIndex = 1;
            // 
            // labelOpenClose
            // 
            this.labelOpenClose.AutoSize = true;
            this.labelOpenClose.Location = new System.Drawing.Point(3, 10);
            this.labelOpenClose.Name = "labelOpenClose";
            this.labelOpenClose.Size = new System.Drawing.Size(184, 17);
            this.labelOpenClose.TabIndex = 0;
            this.labelOpenClose.Text = "Open/Close File Repeatadly";
            // 
            // splitContainerMain
            // 
            this.splitContainerMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerMain.Location = new System.Drawing.Point(0, 0);
            this.splitContainerMain.Name = "splitContainerMain";
            this.splitContainerMain.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainerMain.Panel1
            // 
            this.splitContainerMain.Panel1.Controls.Add(this.buttonLoadFeatures);
            this.splitContainerMain.Panel1.Controls.Add(this.listViewFeatures);
            this.splitContainerMain.Panel1.Controls.Add(this.mPanelFileTester);
            // 
            // splitContainerMain.Panel2
            // 
            this.splitContainerMain.Panel2.Controls.Add(this.splitContainer);
            this.splitContainerMain.Size = new System.Drawing.Size(266, 600);
            this.splitContainerMain.SplitterDistance = 300;
            this.splitContainerMain.TabIndex = 3;
            // 
            // buttonLoadFeatures
            // 
            this.buttonLoadFeatures.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonLoadFeatures.Location = new System.Drawing.Point(3, 124);
            this.buttonLoadFeatures.Name = "buttonLoadFeatures";
            this.buttonLoadFeatures.Size = new System.Drawing.Size(260, 173);
            this.buttonLoadFeatures.TabIndex = 3;
            this.buttonLoadFeatures.Text = "Load Features";
            this.buttonLoadFeatures.UseVisualStyleBackColor = true;
            this.buttonLoadFeatures.Click += new System.EventHandler(this.buttonLoadFeatures_Click);
            // 
            // listViewFeatures
            // 
            this.listViewFeatures.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listViewFeatures.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderFeature,
            this.columnHeaderDisplay,
            this.columnHeaderShortcut});
            this.listViewFeatures.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewFeatures.FullRowSelect = true;
            this.listViewFeatures.GridLines = true;
            this.listViewFeatures.Location = new System.Drawing.Point(0, 118);
            this.listViewFeatures.MultiSelect = false;
            this.listViewFeatures.Name = "listViewFeatures";
            this.listViewFeatures.Size = new System.Drawing.Size(266, 182);
            this.listViewFeatures.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.listViewFeatures.TabIndex = 2;
            this.listViewFeatures.UseCompatibleStateImageBehavior = false;
            this.listViewFeatures.View = System.Windows.Forms.View.Details;
            this.listViewFeatures.Visible = false;
            this.listViewFeatures.DoubleClick += new System.EventHandler(this.ListViewFeatures_DoubleClick);
            this.listViewFeatures.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ListViewFeatures_KeyDown);
            // 
            // columnHeaderFeature
            // 
            this.columnHeaderFeature.Text = "Feature";
            this.columnHeaderFeature.Width = 240;
            // 
            // columnHeaderShortcut
            // 
            this.columnHeaderShortcut.Text = "Shortcut";
            this.columnHeaderShortcut.Width = 80;
            // 
            // columnHeaderDisplay
            // 
            this.columnHeaderDisplay.Text = "Display";
            this.columnHeaderDisplay.Width = 240;
            // 
            // DockTabDebug
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.Controls.Add(this.splitContainerMain);
            this.Name = "DockTabDebug";
            this.Size = new System.Drawing.Size(266, 600);
            this.Text = "Debug";
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.Panel2.PerformLayout();
            this.splitContainer.ResumeLayout(false);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.mPanelFileTester.ResumeLayout(false);
            this.mPanelFileTester.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDelay)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownCount)).EndInit();
            this.splitContainerMain.Panel1.ResumeLayout(false);
            this.splitContainerMain.Panel2.ResumeLayout(false);
            this.splitContainerMain.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion

        /// <summary>
        /// Clear the table contents.
        /// </summary>
        public void ClearTable()
        {
            listViewDebug.Items.Clear();
        }

        /// <summary>
        /// Add or update a key-value pair in the table.
        /// </summary>
        /// <param name="pKeyA">Key for the key-value pair</param>
        /// <param name="pValue">Value for the key-value pair</param>
        private void SetInvoke(string pKeyA, string pValue)
        {
            // Linear search by key text; the first matching row has its Value cell replaced, so a
            // key added only through here appears once. For example, Set("Fps","30") then
            // Set("Fps","31") leaves one row reading 31.
            foreach (System.Windows.Forms.ListViewItem lItem in listViewDebug.Items)
            {
                if (lItem.Text == pKeyA)
                {
                    lItem.SubItems[1].Text = pValue;
                    return;
                }
            }

            // No row has this key yet, so a new row is appended with the value as its second cell.
            System.Windows.Forms.ListViewItem lListViewItemA = new System.Windows.Forms.ListViewItem(pKeyA);
            lListViewItemA.SubItems.Add(pValue);
            listViewDebug.Items.Add(lListViewItemA);
        }

        private void DebugInvoke(string pDebug)
        {
            // Rebuilds the whole Text string on every call, appending the entry and a newline.
            textBoxConsole.Text += pDebug + "\n";
        }

        /// <summary>
        /// Used for counting how many times something has been called.
        /// </summary>
        /// <param name="pKey">The key to count up</param>
        /// <returns>The count for that key</returns>
        public int Count(string pKey)
        {
            // A missing key starts at 0, so the first call returns 1; three calls to
            // Count("Paint") return 1, 2 and 3, and the table shows "3".
            if (!mCounts.ContainsKey(pKey))
            {
                mCounts[pKey] = 0;
            }
            int lCount = mCounts[pKey];
            lCount++;
            mCounts[pKey] = lCount;
            Set(pKey, lCount.ToString());
            return lCount;
        }

        /// <summary>
        /// Set the key-value pair
        /// </summary>
        /// <param name="pKey">The key</param>
        /// <param name="pValue">The value</param>
        public void Set(string pKey, string pValue)
        {
            // BeginInvoke needs a created handle, so these checks guard it; when any check fails
            // the value is dropped, not queued. BeginInvoke returns at once, so the caller never
            // waits for the UI.
            if (Redline.Core != null && Redline.Core.ParentWindowHasValidHandle && this.IsHandleCreated)
            {
                this.BeginInvoke(new DebugKeyValueHandler(SetInvoke), new object[] { pKey, pValue });
            }
        }

        /// <summary>
        /// Add text to the debug console.
        /// </summary>
        /// <param name="pDebug">The text to be added</param>
        public void Debug(string pDebug)
        {
            // Same guard as Set; text logged before the handle exists is lost.
            if (Redline.Core != null && Redline.Core.ParentWindowHasValidHandle && this.IsHandleCreated)
            {
                this.BeginInvoke(new DebugConsoleHandler(DebugInvoke), new object[] { pDebug });
            }
        }

        /// <summary>
        /// Delegate signatures match SetInvoke and DebugInvoke so they can be passed to
        /// BeginInvoke.
        /// </summary>
        internal delegate void DebugKeyValueHandler(string pKey, string pValue); //!< Delegate for keyvaluepair
        internal delegate void DebugConsoleHandler(string pDebug); //!< Delegate for the debug console
                
        private void ListViewDebug_Resize(object sender, EventArgs e)
        {
            // Only runs while the Key column is narrower than the list, so the Value width never
            // goes negative; a width of 262 with Key at 100 gives Value 161.
            if (listViewDebug.Columns[0].Width < listViewDebug.Width)
            {
                listViewDebug.Columns[1].Width = listViewDebug.Width - listViewDebug.Columns[0].Width - 1;
            }

        }

        private void ToolStripButtonClear_Click(object sender, EventArgs e)
        {
            textBoxConsole.Text = "";
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            OpenFileDialog lOpenFileDialog = new OpenFileDialog()
            {
                Filter = Resources.StrFilterPDF
            };
            // The path box changes only when the user confirms with OK.
            if (lOpenFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                textBoxFile.Text = lOpenFileDialog.FileName;
            }
        }

        private void buttonStart_Click(object sender, EventArgs e)
        {
            // Settings are copied to fields on the UI thread so the worker thread never reads the
            // controls; count ranges 10 to 1000 and delay 1 to 10 seconds in tenths.
            mOpenCloseCount = Decimal.ToInt32(numericUpDownCount.Value);
            mOpenCloseDelay = Decimal.ToSingle(numericUpDownDelay.Value);
            mOpenClosePath = textBoxFile.Text;
            // The check runs before the thread starts, so a missing file shows an error and
            // nothing runs.
            if (!File.Exists(mOpenClosePath))
            {
                Redline.Core.DoErrorMessage("File not found");
                return;
            }
            labelOpenCloseProgress.Text = "Starting";
            // A background thread does not keep the process alive when the application exits.
            Thread lThread = new Thread(ProcOpenClose)
            {
                IsBackground = true,
                Name = "OpenCloseThread"
            };
            lThread.Start();
        }

        private void ProcOpenClose()
        {
            // Each cycle waits 100 ms, opens, waits the delay, closes, then updates progress;
            // count 10 with delay 2.0 takes about 21 seconds plus open and close time. Invoke
            // blocks until the UI thread finishes, so Close never overlaps Open.
            for (int i = 0; i < mOpenCloseCount; i++)
            {
                Thread.Sleep(100);
                this.Invoke(new Handler(Open));
                // Seconds become milliseconds, so 2.5 gives 2500.
                Thread.Sleep((int)(mOpenCloseDelay * 1000));
                this.Invoke(new Handler(Close));
                // Shows progress such as "3 of 10".
                this.Invoke(new HandlerString(SetText), String.Format("{0} of {1}", (i + 1).ToString(), mOpenCloseCount.ToString()));
            }
            this.Invoke(new HandlerString(SetText), "Finished");
        }

        private void Open()
        {
            DradeZa.Documents.DocumentOpenResultEnu lDocumentOpenResult = default(DradeZa.Documents.DocumentOpenResultEnu);
            Redline.Core.Documents.Open(mOpenClosePath, out lDocumentOpenResult);
            Redline.Core.RefreshDisplay();
        }

        private void Close()
        {
            // Looks up the document by the same path that Open used.
            Redline.Core.Documents.Close(Redline.Core.Documents[mOpenClosePath], false);
            Redline.Core.RefreshDisplay();
        }

        private void SetText(string lProgressText)
        {
            labelOpenCloseProgress.Text = lProgressText;
        }

        #region Private Members

        private Dictionary<string, int> mCounts; //!< The dictionary of keys to counts

        private System.Windows.Forms.ListView listViewDebug;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.TextBox textBoxConsole;
        private System.Windows.Forms.SplitContainer splitContainer;
        private System.ComponentModel.IContainer components;
        private Mirilix.Utilities.GUI.Support.ColorUtil.MirilixToolStrip toolStrip;
        private System.Windows.Forms.ToolStripButton toolStripButtonClearConsole;
        #endregion

        private System.Windows.Forms.ToolStripButton toolStripButtonToggle;
        private System.Windows.Forms.Panel mPanelFileTester;
        private System.Windows.Forms.Label labelOpenCloseProgress;
        private System.Windows.Forms.Button buttonStart;
        private System.Windows.Forms.NumericUpDown numericUpDownDelay;
        private System.Windows.Forms.NumericUpDown numericUpDownCount;
        private System.Windows.Forms.Label labelDelay;
        private System.Windows.Forms.Label labelCount;
        private System.Windows.Forms.Button buttonBrowse;
        private System.Windows.Forms.TextBox textBoxFile;
        private System.Windows.Forms.Label labelOpenClose;
        private System.Windows.Forms.SplitContainer splitContainerMain;
        private System.Windows.Forms.ListView listViewFeatures;
        private System.Windows.Forms.ColumnHeader columnHeaderFeature;
        private System.Windows.Forms.ColumnHeader columnHeaderShortcut;
        private System.Windows.Forms.Button buttonLoadFeatures;
        private System.Windows.Forms.ColumnHeader columnHeaderDisplay;
        private int mOpenCloseCount;
        private string mOpenClosePath;
        private float mOpenCloseDelay;

        /// <summary>
        /// Reports the Toggle button's checked state, which flips on each click because of
        /// CheckOnClick.
        /// </summary>
        public bool Toggle
        {
            get { return toolStripButtonToggle.Checked; }
        }

        private void buttonLoadFeatures_Click(object sender, EventArgs e)
        {
            // The button is hidden at once, so it cannot be clicked again and the list is filled a
            // single time.
            this.buttonLoadFeatures.Visible = false;
            this.listViewFeatures.Visible = true;
            LoadFeatures();
        }

        private void LoadFeatures()
        {
            // BeginUpdate and EndUpdate hold back redrawing while every item from the feature
            // manager is added.
            listViewFeatures.BeginUpdate();
            foreach (AFeature i in Redline.Core.FeatureManager)
            {
                listViewFeatures.Items.Add(i.BuildListItem());
            }
            listViewFeatures.EndUpdate();
        }

        private void ListViewFeatures_DoubleClick(object sender, EventArgs e)
        {
            ExecuteFeature();
        }

        private void ListViewFeatures_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Marking Enter as handled stops the list from processing it further.
                e.Handled = true;
                ExecuteFeature();
            }
        }

        private void ExecuteFeature()
        {
            // MultiSelect is off, so the first selected item is the only one; items whose AFeature
            // is not a Feature are ignored.
            if (this.listViewFeatures.SelectedItems != null && this.listViewFeatures.SelectedItems.Count > 0)
            {
                FeatureListItem lFeatureListItem = this.listViewFeatures.SelectedItems[0] as FeatureListItem;
                Feature lFeature = lFeatureListItem.AFeature as Feature;
                if (lFeature != null)
                {
                    lFeature.Execute();
                }
            }
        }
    }
}
