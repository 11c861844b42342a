/*
 * Shows a dialog that groups a queue of batch commands into one list row per save sequence,
 * previews each output file name and colours it by whether it would overwrite an existing file.
 * ProcessShow builds the rows from the queue and shows the dialog only when at least one row
 * exists. Prefix and suffix edits recompute every row's preview without changing the commands.
 * Rename and delete act on selected rows, and a delete turns that row's commands into no-ops. OK
 * refuses to close while any previewed file is locked; otherwise it writes the final names into
 * the commands and the plot data they carry.
 */
using Mirilix.Brewery;
using Mirilix.Plugin.Localization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace SelviDex.Batch
{
    public class BatchOverwriteForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Set by ProcessShow and null before it; the queue itself is not changed here, only the
        /// commands it holds.
        /// </summary>
        private Queue<BatchCommand> m_oBatchCmdQ;
        /// <summary>
        /// Provides the stored "show this dialog" setting, the plugin's global conversion settings
        /// and the window handle used for message boxes.
        /// </summary>
        private IBatchCommandManager m_oBatchCmdMan;
        private Button buttonCancel;
        private Button buttonOK;
        private TextBox textBoxSuffix;
        private TextBox textBoxPrefix;
        private Label labelSuffix;
        private Label labelPrefix;
        private ColumnHeader columnHeaderFileName;
        private ListView listViewOutput;
        private ContextMenuStrip contextMenu;
        private ToolStripMenuItem menuItemPURename;
        private ToolStripMenuItem menuItemPUDelete;
        private CheckBox checkBoxShowOverwrite;
        private Button buttonHelp;
        private Label labelOverwrite;
        private ToolTip toolTip;
        private Label labelNoOverwrite;
        private Label labelMayOverwrite;
        private IContainer components;

        /// <summary>
        /// The tooltips go on labels that InitializeComponent creates, so they must be set after
        /// it.
        /// </summary>
        public BatchOverwriteForm(IBatchCommandManager pBatchCmdMan)
        {
            m_oBatchCmdMan = pBatchCmdMan;
            InitializeComponent();
            LocalizeTextContent();

            toolTip.SetToolTip(labelOverwrite, CoreLoc.Translated.LabelOverwriteToolTip);
            toolTip.SetToolTip(labelMayOverwrite, CoreLoc.Translated.BatchMsgOverwriteTipBlueLineIndicatesFileMayOverwrite);
            toolTip.SetToolTip(labelNoOverwrite, CoreLoc.Translated.BatchMsgOverwriteTipeNoOverwrite);

            m_oBatchCmdQ = null;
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
        /// Returns true when no row was built or the user confirmed with OK, and false on cancel.
        /// Example: BEGIN_SAVE, PLOT_DOC, PLOT_DOC, END_SAVE gives one row holding four commands.
        /// Plot or end commands before any begin are skipped, a begin with no end yields no row,
        /// and a second begin before an end drops the unfinished row.
        /// </summary>
        public bool ProcessShow(IWin32Window pOwner, Queue<BatchCommand> pBatchCmdQ)
        {
            listViewOutput.Items.Clear();
            textBoxPrefix.Text = "";
            textBoxSuffix.Text = "";
            // The checkbox starts from the stored setting and is written back only when OK
            // succeeds.
            checkBoxShowOverwrite.Checked = m_oBatchCmdMan.ShowBatchOverwriteDialog;
            m_oBatchCmdQ = pBatchCmdQ;
            OutputLVI oLVI = null;
            foreach (BatchCommand bc in m_oBatchCmdQ)
            {
                switch (bc.Command)
                {
                    case BatchCommandEnum.BATCH_BEGIN_SAVE:
                    case BatchCommandEnum.BATCH_BEGIN_SAVE_DISTILLERY:
                        oLVI = new OutputLVI(bc);
                        break;
                    case BatchCommandEnum.BATCH_PLOT_DOC:
                    case BatchCommandEnum.BATCH_PLOT_DOC_DISTILLERY:
                        if (oLVI != null)
                        {
                            oLVI.AddBatchCommand(bc);
                        }
                        break;
                    case BatchCommandEnum.BATCH_END_SAVE:
                    case BatchCommandEnum.BATCH_END_SAVE_DISTILLERY:
                        if (oLVI != null)
                        {
                            oLVI.AddBatchCommand(bc);
                            listViewOutput.Items.Add(oLVI);
                        }
                        break;
                }
            }
            // Short-circuit: with zero rows ShowDialog is never called and the batch proceeds.
            return (listViewOutput.Items.Count <= 0 || this.ShowDialog(pOwner) == DialogResult.OK);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(BatchOverwriteForm));
            listViewOutput = new ListView();
            columnHeaderFileName = new ColumnHeader();
            contextMenu = new ContextMenuStrip();
            menuItemPURename = new ToolStripMenuItem();
            menuItemPUDelete = new ToolStripMenuItem();
            buttonCancel = new Button();
            buttonOK = new Button();
            textBoxSuffix = new TextBox();
            textBoxPrefix = new TextBox();
            labelSuffix = new Label();
            labelPrefix = new Label();
            checkBoxShowOverwrite = new CheckBox();
            buttonHelp = new Button();
            labelNoOverwrite = new Label();
            labelMayOverwrite = new Label();
            labelOverwrite = new Label();
            toolTip = new ToolTip(components);
            SuspendLayout();
            // 
            // listViewOutput
            // 
            resources.ApplyResources(listViewOutput, "listViewOutput");
            listViewOutput.Columns.AddRange(new ColumnHeader[] { columnHeaderFileName });
            listViewOutput.ContextMenuStrip = contextMenu;
            listViewOutput.FullRowSelect = true;
            listViewOutput.Name = "listViewOutput";
            listViewOutput.UseCompatibleStateImageBehavior = false;
            listViewOutput.View = View.Details;
            listViewOutput.DoubleClick += listViewOutput_DoubleClick;
            listViewOutput.KeyDown += listViewOutput_KeyDown;
            // 
            // columnHeaderFileName
            // 
            resources.ApplyResources(columnHeaderFileName, "columnHeaderFileName");
            // 
            // contextMenu
            // 
            contextMenu.Items.AddRange(new ToolStripItem[] { menuItemPURename, menuItemPUDelete });
            // 
            // menuItemPURename
            // 
            menuItemPURename.MergeIndex = 0;
            resources.ApplyResources(menuItemPURename, "menuItemPURename");
            menuItemPURename.Click += menuItemPURename_Click;
            // 
            // menuItemPUDelete
            // 
            menuItemPUDelete.MergeIndex = 1;
            resources.ApplyResources(menuItemPUDelete, "menuItemPUDelete");
            menuItemPUDelete.Click += menuItemPUDelete_Click;
            // 
            // buttonCancel
            // 
            resources.ApplyResources(buttonCancel, "buttonCancel");
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Name = "buttonCancel";
            // 
            // buttonOK
            // 
            resources.ApplyResources(buttonOK, "buttonOK");
            buttonOK.Name = "buttonOK";
            buttonOK.Click += buttonOK_Click;
            // 
            // textBoxSuffix
            // 
            resources.ApplyResources(textBoxSuffix, "textBoxSuffix");
            textBoxSuffix.Name = "textBoxSuffix";
            textBoxSuffix.TextChanged += textBoxPrefix_TextChanged;
            textBoxSuffix.KeyPress += textBoxSuffix_KeyPress;
            // 
            // textBoxPrefix
            // 
            resources.ApplyResources(textBoxPrefix, "textBoxPrefix");
            textBoxPrefix.Name = "textBoxPrefix";
            textBoxPrefix.TextChanged += textBoxPrefix_TextChanged;
            textBoxPrefix.KeyPress += textBoxPrefix_KeyPress;
            // 
            // labelSuffix
            // 
            resources.ApplyResources(labelSuffix, "labelSuffix");
            labelSuffix.Name = "labelSuffix";
            // 
            // labelPrefix
            // 
            resources.ApplyResources(labelPrefix, "labelPrefix");
            labelPrefix.Name = "labelPrefix";
            // 
            // checkBoxShowOverwrite
            // 
            resources.ApplyResources(checkBoxShowOverwrite, "checkBoxShowOverwrite");
            checkBoxShowOverwrite.Name = "checkBoxShowOverwrite";
            // 
            // buttonHelp
            // 
            resources.ApplyResources(buttonHelp, "buttonHelp");
            buttonHelp.Name = "buttonHelp";
            buttonHelp.Click += buttonHelp_Click;
            // 
            // labelNoOverwrite
            // 
            resources.ApplyResources(labelNoOverwrite, "labelNoOverwrite");
            labelNoOverwrite.ForeColor = Color.Black;
            labelNoOverwrite.Name = "labelNoOverwrite";
            // 
            // labelMayOverwrite
            // 
            resources.ApplyResources(labelMayOverwrite, "labelMayOverwrite");
            labelMayOverwrite.ForeColor = Color.Blue;
            labelMayOverwrite.Name = "labelMayOverwrite";
            // 
            // labelOverwrite
            // 
            resources.ApplyResources(labelOverwrite, "labelOverwrite");
            labelOverwrite.ForeColor = Color.Red;
            labelOverwrite.Name = "labelOverwrite";
            toolTip.SetToolTip(labelOverwrite, CoreLoc.Translated.LabelOverwriteToolTip);
            // 
            // BatchOverwriteForm
            // 
            AcceptButton = buttonOK;
            resources.ApplyResources(this, "$this");
            CancelButton = buttonCancel;
            Controls.Add(labelNoOverwrite);
            Controls.Add(labelMayOverwrite);
            Controls.Add(labelOverwrite);
            Controls.Add(buttonHelp);
            Controls.Add(checkBoxShowOverwrite);
            Controls.Add(labelPrefix);
            Controls.Add(labelSuffix);
            Controls.Add(textBoxPrefix);
            Controls.Add(textBoxSuffix);
            Controls.Add(buttonOK);
            Controls.Add(buttonCancel);
            Controls.Add(listViewOutput);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "BatchOverwriteForm";
            ShowInTaskbar = false;
            Load += BatchOverwriteForm_Load;
            Resize += BatchOverwriteForm_Resize;
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion Windows Form Designer generated code

        /// <summary>
        /// Replaces the resource texts that ApplyResources set with translated strings, so it must
        /// run after InitializeComponent.
        /// </summary>
        private void LocalizeTextContent()
        {
            Text = CoreLoc.Translated.Text_BatchOverwriteForm;
            buttonCancel.Text = CoreLoc.Translated.ButtonCancel;
            buttonHelp.Text = CoreLoc.Translated.MenuHelp_Addin;
            buttonOK.Text = CoreLoc.Translated.MirilixMsgButtonText;
            checkBoxShowOverwrite.Text = CoreLoc.Translated.CheckBoxShowOverwrite;
            columnHeaderFileName.Text = CoreLoc.Translated.StrColumnFilename;
            labelMayOverwrite.Text = CoreLoc.Translated.LabelMayOverwrite;
            labelNoOverwrite.Text = CoreLoc.Translated.LabelNoOverwrite;
            labelOverwrite.Text = CoreLoc.Translated.SaveModeOverwrite;
            toolTip.SetToolTip(labelOverwrite, CoreLoc.Translated.LabelOverwriteToolTip);
            labelPrefix.Text = CoreLoc.Translated.LabelPrefix_BatchOverwriteForm;
            labelSuffix.Text = CoreLoc.Translated.LabelSuffix_BatchOverwriteForm;
            menuItemPUDelete.Text = CoreLoc.Translated.MenuItemPUDelete;
            menuItemPURename.Text = CoreLoc.Translated.MenuItemPURename;
        }

        private void BatchOverwriteForm_Resize(object sender, EventArgs e)
        {
            // Keeps the single column 32 pixels narrower than the list, e.g. a 400-pixel list
            // gives a 368-pixel column.
            listViewOutput.Columns[0].Width = listViewOutput.Width - 32;
        }

        /// <summary>
        /// Handles TextChanged for both prefix and suffix boxes and previews only, never
        /// committing. An exception from one row ends the loop, so the rows after it keep their old
        /// preview.
        /// </summary>
        private void textBoxPrefix_TextChanged(object sender, EventArgs e)
        {
            try
            {
                foreach (OutputLVI oLVI in listViewOutput.Items)
                {
                    oLVI.ProcessDisplay(textBoxPrefix.Text, textBoxSuffix.Text);
                }
            }
            catch (Exception)
            {
                // only process
            }
        }

        /// <summary>
        /// Typed characters in the first group are swallowed; ';', '=' and everything else pass. A
        /// backslash is not blocked here, so a prefix such as "old\" moves the output into a
        /// subfolder "old" of the original folder via Path.Combine.
        /// </summary>
        private void textBoxPrefix_KeyPress(object sender, KeyPressEventArgs e)
        {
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

                case ';':
                case '=':
                    break;
            }
        }

        /// <summary>
        /// The suffix also rejects backslash and then applies the prefix's rules.
        /// </summary>
        private void textBoxSuffix_KeyPress(object sender, KeyPressEventArgs e)
        {
            char ch = e.KeyChar;
            if (ch == '\\')
            {
                // check for '\'
                e.Handled = true;
                return;
            }
            this.textBoxPrefix_KeyPress(sender, e);
        }

        /// <summary>
        /// The Delete key acts like the context menu's delete on the selected rows.
        /// </summary>
        private void listViewOutput_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
                this.menuItemPUDelete_Click(sender, e);
        }

        private void listViewOutput_DoubleClick(object sender, EventArgs e)
        {
            this.menuItemPURename_Click(sender, e);
        }

        /// <summary>
        /// Works on the first selected row only. The row's plot data is copied into the global
        /// conversion settings so the save-as dialog opens with them, and copied back after a
        /// chosen name. The new name becomes the row's base name, and prefix and suffix are still
        /// applied to it.
        /// </summary>
        private void menuItemPURename_Click(object sender, EventArgs e)
        {
            if (listViewOutput.SelectedItems.Count > 0)
            {
                OutputLVI oLVI = ((OutputLVI)(listViewOutput.SelectedItems[0]));
                AConversionSettings pConvSettings = m_oBatchCmdMan.PbPub.Plugin.GlobalConversionSettings;
                PlotFileData pPlotFileData = (PlotFileData)oLVI.StartBatchCommand.Param;
                pPlotFileData.CopyTo(pConvSettings);
                pConvSettings.Update();
                JobOptions jo = null;
                PsDoc oPsDoc = new PsDoc((Mirilix.Brewery.GUI.IBBSaveAsDialogFactory)null, (Mirilix.Core.Utilities.IO.IFileSourceFactory)null);
                string sFileName =
                    oPsDoc.DoShowSaveAs(this, oLVI.StartBatchCommand.FileName, pConvSettings.AppName, pConvSettings.AppName, true, out jo);
                // A null or empty name means the dialog was cancelled; the row and its commands
                // keep their names.
                if ((sFileName != null) && (sFileName.Length > 0))
                {
                    pConvSettings.Reload();
                    pPlotFileData.CopyFrom(pConvSettings);
                    // Without commit, this writes the new base name into the commands but only
                    // previews the prefixed name.
                    oLVI.SetFileName(sFileName, textBoxPrefix.Text, textBoxSuffix.Text, false);
                }
            }
        }

        /// <summary>
        /// Commands of a removed row stay in the queue but are set to do nothing, then the row
        /// leaves the list.
        /// </summary>
        private void menuItemPUDelete_Click(object sender, EventArgs e)
        {
            foreach (OutputLVI oLVI in listViewOutput.SelectedItems)
            {
                oLVI.ProcessRemove();
                listViewOutput.Items.Remove(oLVI);
            }
        }

        /// <summary>
        /// Gets a new static functions instance.
        /// </summary>
        private static BrewStaticFunctions GetBreweryStaticFunctions()
        {
            return new BrewStaticFunctions();
        }

        /// <summary>
        /// Checks each row's shown name, which includes prefix and suffix, for a lock. Locked names
        /// are listed one per line in a message and the dialog stays open. Otherwise each row is
        /// committed from its base name, e.g. base C:\out\plan.pdf with prefix "A_" and suffix
        /// "_v2" becomes C:\out\A_plan_v2.pdf.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            BrewStaticFunctions oSF = GetBreweryStaticFunctions();
            List<string> oLockedFilenames = new List<string>();
            foreach (OutputLVI oLVI in listViewOutput.Items)
            {
                if (oSF.IsFileLocked(oLVI.Text))
                {
                    oLockedFilenames.Add(oLVI.Text);
                }
            }
            if (oLockedFilenames.Count > 0)
            {
                StringBuilder oSB = new StringBuilder();
                foreach (String sFN in oLockedFilenames)
                {
                    oSB.Append(sFN);
                    oSB.Append("\r\n");
                }
                String sMsg = oSB.ToString();
                sMsg = String.Format(CoreLoc.Translated.MSG_BATCH_LOCKED_FILES, sMsg);
                PushbuttonPub.MsgBox(m_oBatchCmdMan.PbPub.Plugin.Hwnd, sMsg);
                // buttonOK has no DialogResult of its own, so the form closes only when this
                // handler sets OK.
                this.DialogResult = DialogResult.None;
            }
            else
            {
                foreach (OutputLVI oLVI in listViewOutput.Items)
                {
                    oLVI.SetFileName(oLVI.FileName, textBoxPrefix.Text, textBoxSuffix.Text, true);
                }
                // The checkbox choice is saved only on a successful OK, never on cancel.
                m_oBatchCmdMan.ShowBatchOverwriteDialog = checkBoxShowOverwrite.Checked;
                this.DialogResult = DialogResult.OK;
            }
        }

        private void buttonHelp_Click(object sender, EventArgs e)
        {
            // Opens the help with this form as owner.
            PushbuttonPub.ShowHelp(this, 410);
        }

        private void BatchOverwriteForm_Load(object sender, EventArgs e)
        {
        }
    }

    /// <summary>
    /// A list row for one save sequence. It keeps every command added for removal, the begin and
    /// end commands for renaming, and shows the previewed name as its Text.
    /// </summary>
    internal class OutputLVI : ListViewItem
    {
        private BatchCommand m_oStartBatchCmd;
        private BatchCommand m_oEndBatchCmd;
        private String m_sFileName;
        private List<BatchCommand> m_oBatchCmds;

        public BatchCommand StartBatchCommand { get { return m_oStartBatchCmd; } }

        public BatchCommand EndBatchCommand { get { return m_oEndBatchCmd; } }

        /// <summary>
        /// This is the base name from the begin command, without prefix and suffix until a commit
        /// writes the final name into it.
        /// </summary>
        public String FileName { get { return m_oStartBatchCmd.FileName; } }

        /// <summary>
        /// ProcessShow always passes a begin command here, so the start is set before
        /// ProcessDisplay dereferences it.
        /// </summary>
        public OutputLVI(BatchCommand pBC)
            : base()
        {
            m_oStartBatchCmd = null;
            m_oEndBatchCmd = null;
            m_oBatchCmds = new List<BatchCommand>();
            AddBatchCommand(pBC);
            ProcessDisplay("", "");
        }

        /// <summary>
        /// Every command is kept for ProcessRemove; only begin and end types set start and end, and
        /// a later one replaces an earlier one.
        /// </summary>
        public void AddBatchCommand(BatchCommand pBC)
        {
            m_oBatchCmds.Add(pBC);
            switch (pBC.Command)
            {
                case BatchCommandEnum.BATCH_BEGIN_SAVE:
                case BatchCommandEnum.BATCH_BEGIN_SAVE_DISTILLERY:
                    m_oStartBatchCmd = pBC;
                    break;

                case BatchCommandEnum.BATCH_END_SAVE:
                case BatchCommandEnum.BATCH_END_SAVE_DISTILLERY:
                    m_oEndBatchCmd = pBC;
                    break;
            }
        }

        public void ProcessDisplay(String prefix, String suffix)
        {
            ProcessDisplay(prefix, suffix, false);
        }

        /// <summary>
        /// Builds folder + prefix + stem + suffix + extension from the begin command's name. Red
        /// means that exact file exists. For the listed image extensions, blue means a file
        /// matching stem followed by anything, with the same extension, exists, e.g. plan1.png when
        /// plan.png does not. Anything else, or a failed folder search, is black.
        /// </summary>
        private void ProcessDisplay(String prefix, String suffix, bool pCommit)
        {
            m_sFileName =
                Path.Combine(Path.GetDirectoryName(m_oStartBatchCmd.FileName),
                    prefix + Path.GetFileNameWithoutExtension(m_oStartBatchCmd.FileName) + suffix + Path.GetExtension(m_oStartBatchCmd.FileName));
            this.Text = m_sFileName;
            if (File.Exists(m_sFileName))
            {
                this.ForeColor = Color.Red;
            }
            else
            {
                // The extension is lowercased so ".PNG" and ".png" take the same case.
                switch (Path.GetExtension(m_sFileName).ToLower())
                {
                    case ".jpg":
                    case ".jpe":
                    case ".bmp":
                    case ".png":
                    case ".gif":
                    case ".wfm":
                    case ".jpeg":
                        String sFileNameNoExt = Path.GetFileNameWithoutExtension(m_sFileName);
                        sFileNameNoExt += "*";
                        String sFileName = sFileNameNoExt + Path.GetExtension(m_sFileName);
                        try
                        {
                            // '*' after the stem makes GetFiles match any name that starts with it
                            // in that folder.
                            string[] aFileNames = Directory.GetFiles(Path.GetDirectoryName(m_sFileName), sFileName);
                            if ((aFileNames != null) && (aFileNames.Length > 0))
                            {
                                this.ForeColor = Color.Blue;
                            }
                            else
                            {
                                this.ForeColor = Color.Black;
                            }
                        }
                        catch (Exception)
                        {
                            this.ForeColor = Color.Black;
                        }
                        break;

                    default:
                        this.ForeColor = Color.Black;
                        break;
                }
            }
            // Committing writes the composed name into the begin and end commands. After that, the
            // base name already contains prefix and suffix.
            if (pCommit)
            {
                m_oStartBatchCmd.FileName = m_sFileName;
                if (m_oEndBatchCmd != null)
                    m_oEndBatchCmd.FileName = m_sFileName;
            }
        }

        /// <summary>
        /// The base name is set first so ProcessDisplay composes from it. On commit the plot data
        /// also gets the final composed name. Nothing happens if the row has no begin command.
        /// </summary>
        public void SetFileName(String pFileName, String prefix, String suffix, bool pCommit)
        {
            if (m_oStartBatchCmd != null)
            {
                m_oStartBatchCmd.FileName = pFileName;
                if (m_oEndBatchCmd != null)
                    m_oEndBatchCmd.FileName = pFileName;
                ProcessDisplay(prefix, suffix, pCommit);
                if (pCommit)
                {
                    PlotFileData pPlotFileData = (PlotFileData)m_oStartBatchCmd.Param;
                    pPlotFileData.SetFileName(m_sFileName);
                }
            }
        }

        /// <summary>
        /// Commands are not taken out of the queue but set to BATCH_NOTHING, so the batch run skips
        /// them while the queue stays intact.
        /// </summary>
        public void ProcessRemove()
        {
            // mark to do nothing in the batch cmd processing
            foreach (BatchCommand oBC in m_oBatchCmds)
            {
                oBC.Command = BatchCommandEnum.BATCH_NOTHING;
            }
        }
    }
}
