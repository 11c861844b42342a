/*
 * Shows a pre-run dialog for a queue of batch commands, listing one row per output file the queue
 * will save. The user can add a prefix or suffix to every name, rename or drop single rows, and
 * see by colour whether a file would be overwritten. ProcessShow groups each begin-save command,
 * its plot commands and its end-save command into an OutputLVI row, then opens the dialog modally.
 * The rows hold the queue's own BatchCommand objects, so renaming, committing and removing rows
 * change the queue in place. On OK, any locked file keeps the dialog open; otherwise every row
 * writes its final name back into its commands.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace SelviDex.Batch
{
    public class BatchOverwriteForm : Form
    {
        /// <summary>
        /// Set by ProcessShow. Rows keep references to the same command objects, so edits made here
        /// reach the caller's queue.
        /// </summary>
        Queue<BatchCommand> m_oBatchCmdQ;
        IBatchCommandManager m_oBatchCmdMan;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.TextBox textBoxSuffix;
        private System.Windows.Forms.TextBox textBoxPrefix;
        private System.Windows.Forms.Label labelSuffix;
        private System.Windows.Forms.Label labelPrefix;
        private System.Windows.Forms.ColumnHeader columnHeaderFileName;
        private System.Windows.Forms.ListView listViewOutput;
        private System.Windows.Forms.ContextMenu contextMenu;
        private System.Windows.Forms.MenuItem menuItemPURename;
        private System.Windows.Forms.MenuItem menuItemPUDelete;
        private System.Windows.Forms.CheckBox checkBoxShowOverwrite;
        private System.Windows.Forms.Button buttonHelp;
        private System.Windows.Forms.Label labelOverwrite;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Label labelNoOverwrite;
        private System.Windows.Forms.Label labelMayOverwrite;
        private System.ComponentModel.IContainer components;

        public BatchOverwriteForm(IBatchCommandManager pBatchCmdMan)
        {
            this.m_oBatchCmdMan = pBatchCmdMan;
            InitializeComponent();
            LocalizeTextContent();
            this.toolTip.SetToolTip(this.labelOverwrite, Mirilix.Plugin.Localization.CoreLoc.Translated.LabelOverwriteToolTip);
            this.toolTip.SetToolTip(this.labelMayOverwrite, Mirilix.Plugin.Localization.CoreLoc.Translated.BatchMsgOverwriteTipBlueLineIndicatesFileMayOverwrite);
            this.toolTip.SetToolTip(this.labelNoOverwrite, Mirilix.Plugin.Localization.CoreLoc.Translated.BatchMsgOverwriteTipeNoOverwrite);
            // Stays null until ProcessShow supplies a queue.
            this.m_oBatchCmdQ = null;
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
        /// Returns true without showing the dialog when no complete begin-to-end group was found.
        /// Otherwise it returns whether the user left with OK. The form is reused: list and affix
        /// boxes are reset on each call.
        /// </summary>
        public bool ProcessShow(IWin32Window pOwner,Queue<BatchCommand> pBatchCmdQ)
        {
		    this.listViewOutput.Items.Clear();
		    this.textBoxPrefix.Text = "";
            this.textBoxSuffix.Text = "";
		    this.checkBoxShowOverwrite.Checked = this.m_oBatchCmdMan.ShowBatchOverwriteDialog;
		    this.m_oBatchCmdQ = pBatchCmdQ;
		    // Current group. A begin command starts a new one; plot and end commands found before
		    // any begin are dropped.
		    OutputLVI oLVI = null;
		    foreach (BatchCommand oBatchCmd in m_oBatchCmdQ)
            {
                switch (oBatchCmd.Command)
                {
                    case BatchCommandEnum.BATCH_BEGIN_SAVE:
                    case BatchCommandEnum.BATCH_BEGIN_SAVE_DISTILLERY:
                        oLVI = new OutputLVI(oBatchCmd);
                        break;
                    case BatchCommandEnum.BATCH_PLOT_DOC:
                    case BatchCommandEnum.BATCH_PLOT_DOC_DISTILLERY:
                        if( oLVI != null )
                            oLVI.AddBatchCommand( oBatchCmd );
                        break;
                    // A row reaches the list only when its end command arrives, so a begin with no
                    // matching end is never shown.
                    case BatchCommandEnum.BATCH_END_SAVE:
                    case BatchCommandEnum.BATCH_END_SAVE_DISTILLERY:
                        if( oLVI != null )
                        {
                            oLVI.AddBatchCommand( oBatchCmd );
                            this.listViewOutput.Items.Add( oLVI);
                        }
                        break;
                }
            }
    			
		    if( this.listViewOutput.Items.Count <= 0 )
			    return true;

		    return (this.ShowDialog(pOwner) == System.Windows.Forms.DialogResult.OK);
	    }

        /// <summary>
        /// Both text boxes share textBoxPrefix_TextChanged, so editing either one refreshes every
        /// row. Texts set from resources here are replaced by LocalizeTextContent, which the
        /// constructor calls afterwards.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BatchOverwriteForm));
            this.listViewOutput = new System.Windows.Forms.ListView();
            this.columnHeaderFileName = new System.Windows.Forms.ColumnHeader();
            this.contextMenu = new System.Windows.Forms.ContextMenu();
            this.menuItemPURename = new System.Windows.Forms.MenuItem();
            this.menuItemPUDelete = new System.Windows.Forms.MenuItem();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.textBoxSuffix = new System.Windows.Forms.TextBox();
            this.textBoxPrefix = new System.Windows.Forms.TextBox();
            this.labelSuffix = new System.Windows.Forms.Label();
            this.labelPrefix = new System.Windows.Forms.Label();
            this.checkBoxShowOverwrite = new System.Windows.Forms.CheckBox();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.labelNoOverwrite = new System.Windows.Forms.Label();
            this.labelMayOverwrite = new System.Windows.Forms.Label();
            this.labelOverwrite = new System.Windows.Forms.Label();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // listViewOutput
            // 
            resources.ApplyResources(this.listViewOutput, "listViewOutput");
            this.listViewOutput.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderFileName});
            this.listViewOutput.ContextMenu = this.contextMenu;
            this.listViewOutput.FullRowSelect = true;
            this.listViewOutput.Name = "listViewOutput";
            this.listViewOutput.UseCompatibleStateImageBehavior = false;
            this.listViewOutput.View = System.Windows.Forms.View.Details;
            this.listViewOutput.DoubleClick += new System.EventHandler(this.listViewOutput_DoubleClick);
            this.listViewOutput.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listViewOutput_KeyDown);
            // 
            // columnHeaderFileName
            // 
            resources.ApplyResources(this.columnHeaderFileName, "columnHeaderFileName");
            // 
            // contextMenu
            // 
            this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemPURename,
            this.menuItemPUDelete});
            // 
            // menuItemPURename
            // 
            this.menuItemPURename.Index = 0;
            resources.ApplyResources(this.menuItemPURename, "menuItemPURename");
            this.menuItemPURename.Click += new System.EventHandler(this.menuItemPURename_Click);
            // 
            // menuItemPUDelete
            // 
            this.menuItemPUDelete.Index = 1;
            resources.ApplyResources(this.menuItemPUDelete, "menuItemPUDelete");
            this.menuItemPUDelete.Click += new System.EventHandler(this.menuItemPUDelete_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // textBoxSuffix
            // 
            resources.ApplyResources(this.textBoxSuffix, "textBoxSuffix");
            this.textBoxSuffix.Name = "textBoxSuffix";
            this.textBoxSuffix.TextChanged += new System.EventHandler(this.textBoxPrefix_TextChanged);
            this.textBoxSuffix.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxSuffix_KeyPress);
            // 
            // textBoxPrefix
            // 
            resources.ApplyResources(this.textBoxPrefix, "textBoxPrefix");
            this.textBoxPrefix.Name = "textBoxPrefix";
            this.textBoxPrefix.TextChanged += new System.EventHandler(this.textBoxPrefix_TextChanged);
            this.textBoxPrefix.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxPrefix_KeyPress);
            // 
            // labelSuffix
            // 
            resources.ApplyResources(this.labelSuffix, "labelSuffix");
            this.labelSuffix.Name = "labelSuffix";
            // 
            // labelPrefix
            // 
            resources.ApplyResources(this.labelPrefix, "labelPrefix");
            this.labelPrefix.Name = "labelPrefix";
            // 
            // checkBoxShowOverwrite
            // 
            resources.ApplyResources(this.checkBoxShowOverwrite, "checkBoxShowOverwrite");
            this.checkBoxShowOverwrite.Name = "checkBoxShowOverwrite";
            // 
            // buttonHelp
            // 
            resources.ApplyResources(this.buttonHelp, "buttonHelp");
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            // 
            // labelNoOverwrite
            // 
            resources.ApplyResources(this.labelNoOverwrite, "labelNoOverwrite");
            this.labelNoOverwrite.ForeColor = System.Drawing.Color.Black;
            this.labelNoOverwrite.Name = "labelNoOverwrite";
            // 
            // labelMayOverwrite
            // 
            resources.ApplyResources(this.labelMayOverwrite, "labelMayOverwrite");
            this.labelMayOverwrite.ForeColor = System.Drawing.Color.Blue;
            this.labelMayOverwrite.Name = "labelMayOverwrite";
            // 
            // labelOverwrite
            // 
            resources.ApplyResources(this.labelOverwrite, "labelOverwrite");
            this.labelOverwrite.ForeColor = System.Drawing.Color.Red;
            this.labelOverwrite.Name = "labelOverwrite";
            this.toolTip.SetToolTip(this.labelOverwrite, Mirilix.Plugin.Localization.CoreLoc.Translated.LabelOverwriteToolTip);
            // 
            // BatchOverwriteForm
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.labelNoOverwrite);
            this.Controls.Add(this.labelMayOverwrite);
            this.Controls.Add(this.labelOverwrite);
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.checkBoxShowOverwrite);
            this.Controls.Add(this.labelPrefix);
            this.Controls.Add(this.labelSuffix);
            this.Controls.Add(this.textBoxPrefix);
            this.Controls.Add(this.textBoxSuffix);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.listViewOutput);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BatchOverwriteForm";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.BatchOverwriteForm_Load);
            this.Resize += new System.EventHandler(this.BatchOverwriteForm_Resize);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Must run after InitializeComponent, because it overwrites the control texts that were
        /// loaded from resources.
        /// </summary>
        private void LocalizeTextContent()
        {
            this.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.Text_BatchOverwriteForm;
            this.buttonCancel.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.ButtonCancel;
            this.buttonHelp.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.MenuHelp_Addin;
            this.buttonOK.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.MirilixMsgButtonText;
            this.checkBoxShowOverwrite.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.CheckBoxShowOverwrite;
            this.columnHeaderFileName.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.StrColumnFilename;
            this.labelMayOverwrite.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelMayOverwrite;
            this.labelNoOverwrite.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelNoOverwrite;
            this.labelOverwrite.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.SaveModeOverwrite;
            this.toolTip.SetToolTip(this.labelOverwrite, Mirilix.Plugin.Localization.CoreLoc.Translated.LabelOverwriteToolTip);
            this.labelPrefix.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelPrefix_BatchOverwriteForm;
            this.labelSuffix.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelSuffix_BatchOverwriteForm;
            this.menuItemPUDelete.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.MenuItemPUDelete;
            this.menuItemPURename.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.MenuItemPURename;
        }
        
        private void BatchOverwriteForm_Resize(object sender, System.EventArgs e)
	    {
		    // Keeps the single column nearly as wide as the list, e.g. a 400-pixel list gives a
		    // 368-pixel column.
		    listViewOutput.Columns[0].Width = listViewOutput.Width - 32;
	    }

	    private void textBoxPrefix_TextChanged(object sender, System.EventArgs e)
	    {
		    // Recomputes every row's displayed name and colour from the current prefix and suffix.
		    // Any exception from building a path is swallowed, so the rows keep their last state.
		    try
		    {
			    foreach(OutputLVI oLVI in listViewOutput.Items)
			    {
				    oLVI.ProcessDisplay( textBoxPrefix.Text, textBoxSuffix.Text );
			    }
		    }
		    catch(Exception)
		    {
		    }
	    }

	    /// <summary>
	    /// Suppresses characters that Windows forbids in file names. Semicolon and equals are
	    /// listed but fall through unblocked.
	    /// </summary>
	    private void textBoxPrefix_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
	    {
		    switch( e.KeyChar )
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

			    case ';':		// Ignore single semi-colon usage.
				    break;

			    case '=':		// Ignore single equals usage.
				    break;
		    }
	    }

	    private void textBoxSuffix_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
	    {
		    // Only the suffix box also blocks backslash. Every other key goes through the prefix
		    // rules.
		    if( e.KeyChar == '\\' )
		    {
			    e.Handled = true;
		    }
		    else
		    {
			    textBoxPrefix_KeyPress( sender, e );
		    }
	    }

	    private void listViewOutput_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
	    {
		    if( e.KeyCode == System.Windows.Forms.Keys.Delete )
		    {
			    menuItemPUDelete_Click(sender,e);		// remove it!
		    }
	    }

	    private void listViewOutput_DoubleClick(object sender, System.EventArgs e)
	    {
		    menuItemPURename_Click(sender,e);		// Rename it!
	    }

	    /// <summary>
	    /// Acts only on the first selected row. Its saved PlotFileData is loaded into the plugin's
	    /// global conversion settings so that the Save As dialog starts from this document's
	    /// settings.
	    /// </summary>
	    private void menuItemPURename_Click(object sender, System.EventArgs e)
	    {
		    if( listViewOutput.SelectedItems.Count > 0 )
		    {
			    OutputLVI oLVI = (OutputLVI) listViewOutput.SelectedItems[0];
			    AConversionSettings oSettings = m_oBatchCmdMan.PbPub.Plugin.GlobalConversionSettings;
			    PlotFileData oPFD = (PlotFileData) oLVI.StartBatchCommand.Param;
			    oPFD.CopyTo( oSettings );		// pull out settings used for this document earlier
			    oSettings.Update();
			    Mirilix.Brewery.JobOptions oJO;
                Mirilix.Brewery.PsDoc oPsDoc = new Mirilix.Brewery.PsDoc(null, null);
                string sNewFileName = oPsDoc.DoShowSaveAs(this, oLVI.StartBatchCommand.FileName,oSettings.AppName,oSettings.AppName, true/*pExceptionForFileFormatIsOk*/, out oJO);
                // A null or empty name means the dialog was cancelled, and the row is left
                // untouched. Otherwise the settings the dialog may have changed are reloaded and
                // copied back into this row's PlotFileData.
                if (sNewFileName != null && sNewFileName.Length > 0)
                {
                    oSettings.Reload();
                    oPFD.CopyFrom(oSettings);
                    // Not committed: the chosen name becomes the row's base name, and the prefix
                    // and suffix are still added only on OK.
                    oLVI.SetFileName(sNewFileName, this.textBoxPrefix.Text, this.textBoxSuffix.Text, false);
                }
		    }
	    }

	    private void menuItemPUDelete_Click(object sender, System.EventArgs e)
	    {
		    // Marks each selected row's commands as BATCH_NOTHING before removing the row from the
		    // list.
		    foreach(OutputLVI oLVI in listViewOutput.SelectedItems)
		    {
			    oLVI.ProcessRemove();		// remove it!
			    listViewOutput.Items.Remove( oLVI );
		    }
	    }

        private static Mirilix.Brewery.BrewStaticFunctions GetBreweryStaticFunctions()
        {
            return new Mirilix.Brewery.BrewStaticFunctions();
        }

        private void buttonOK_Click(object sender, EventArgs e)
	    {
		    // The lock check uses each row's displayed text, which is the name with the prefix and
		    // suffix applied.
		    Mirilix.Brewery.BrewStaticFunctions oBrewStatics = BatchOverwriteForm.GetBreweryStaticFunctions();
		    var oLockedFileList = new List<string>();
		    foreach(OutputLVI oLVI in listViewOutput.Items)
		    {
			    if (oBrewStatics.IsFileLocked(oLVI.Text))
				    oLockedFileList.Add (oLVI.Text);
		    }

		    if (oLockedFileList.Count > 0)
		    {
			    var sLockedFiles = new System.Text.StringBuilder();
			    foreach (string file in oLockedFileList)
				    sLockedFiles.Append (file + "\r\n");
			    string sMsg = string.Format(Mirilix.Plugin.Localization.CoreLoc.Translated.MSG_BATCH_LOCKED_FILES, sLockedFiles.ToString());
			    PushbuttonPub.MsgBox(this.m_oBatchCmdMan.PbPub.Plugin.Hwnd,sMsg);
			    // DialogResult None stops the form from closing, so the user can free the files
			    // and press OK again.
			    this.DialogResult = DialogResult.None;
			    return;
		    }

		    // Commits from the unprefixed base name, so the affixes are applied exactly once.
		    // Example: C:\out\doc.pdf with prefix "A_" and suffix "_v2" becomes
		    // C:\out\A_doc_v2.pdf.
		    foreach(OutputLVI oLVI in listViewOutput.Items)
		    {
			    oLVI.SetFileName( oLVI.FileName, this.textBoxPrefix.Text, this.textBoxSuffix.Text, true );
		    }
            // The checkbox setting is saved only on a successful OK; Cancel discards it.
            this.m_oBatchCmdMan.ShowBatchOverwriteDialog = checkBoxShowOverwrite.Checked;
            this.DialogResult = DialogResult.OK;
        }

        private void buttonHelp_Click(object sender, EventArgs e)
        {
            PushbuttonPub.ShowHelp(this, 410);
        }

        private void BatchOverwriteForm_Load(object sender, EventArgs e)
        {
        }
    }

    /// <summary>
    /// One list row per output file. It collects the commands of one begin-to-end group, derives
    /// the displayed name from the start command's file name plus the prefix and suffix, and
    /// colours the row red for an existing file, blue for an image name that may collide, and black
    /// otherwise.
    /// </summary>
    class OutputLVI : System.Windows.Forms.ListViewItem
    {
	    BatchCommand m_oStartBatchCmd;
	    BatchCommand m_oEndBatchCmd;
	    /// <summary>
	    /// Last name computed by ProcessDisplay. FileName returns the start command's name instead,
	    /// which is the base name without affixes until a commit.
	    /// </summary>
	    string m_sFileName;
	    List<BatchCommand> m_oBatchCmds;

	    public BatchCommand StartBatchCommand { get { return m_oStartBatchCmd; } }
        public BatchCommand EndBatchCommand { get { return m_oEndBatchCmd; } }
        public string FileName { get { return m_oStartBatchCmd.FileName; } }

	    /// <summary>
	    /// pBC must be a begin-save command, because ProcessDisplay reads the start command's file
	    /// name right away.
	    /// </summary>
	    public OutputLVI(BatchCommand pBC)
	    { 
		    m_oStartBatchCmd = null;
		    m_oEndBatchCmd = null;
		    m_oBatchCmds = new List<BatchCommand>();
		    AddBatchCommand( pBC );
		    ProcessDisplay("","");
	    }

	    /// <summary>
	    /// Every command is kept for ProcessRemove. Only begin and end commands are also stored as
	    /// the start and end of the group.
	    /// </summary>
	    public void AddBatchCommand( BatchCommand pBC )
	    {
		    m_oBatchCmds.Add(pBC);
		    switch( pBC.Command )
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

	    public void ProcessDisplay( string prefix, string suffix )
	    {
		    ProcessDisplay( prefix, suffix, false );
	    }

        private void ProcessDisplay(string prefix, string suffix, bool pCommit)
        {
	    // Inserts the prefix and suffix around the bare name, keeping the directory and extension.
	    // Example: prefix "A_", suffix "_v2" and D:\x\pic.png give D:\x\A_pic_v2.png.
	    m_sFileName = Path.Combine(Path.GetDirectoryName(m_oStartBatchCmd.FileName),
                                        prefix + Path.GetFileNameWithoutExtension(m_oStartBatchCmd.FileName) + suffix + Path.GetExtension(m_oStartBatchCmd.FileName));
            this.Text = m_sFileName;
	    if( System.IO.File.Exists( m_sFileName ) )
	    {
		    this.ForeColor = System.Drawing.Color.Red;
	    }
	    else
	    {
            switch (Path.GetExtension(m_sFileName).ToLower())
            {
                case ".jpg":
                case ".jpe":
                case ".bmp":
                case ".png":
                case ".gif":
                case ".wfm":
                case ".jpeg":
                    {
                        // For image types, the pattern name*ext (e.g. A_pic_v2*.png) finds
                        // existing files that share the name stem, and any match colours the row
                        // blue. The break inside the if leaves the switch before the black
                        // assignment.
                        string imageSearchPattern = Path.GetFileNameWithoutExtension(m_sFileName) + "*" + Path.GetExtension(m_sFileName);
                        try
                        {
                            string[] oOverwriteableImageFiles = System.IO.Directory.GetFiles(Path.GetDirectoryName(m_sFileName), imageSearchPattern);
                            if (oOverwriteableImageFiles != null && oOverwriteableImageFiles.Length > 0)
                            {
                                this.ForeColor = System.Drawing.Color.Blue;
                                break;
                            }
                        }
                        catch (System.Exception)
                        {
                        }
                        // Reached when nothing matched or the directory search threw, for example
                        // because the directory does not exist.
                        this.ForeColor = System.Drawing.Color.Black;
                        break;
                    }
                default:
                    this.ForeColor = System.Drawing.Color.Black;
                    break;
            }
		    
	    }
		    // Only a commit writes the affixed name into the start and end commands; a plain
		    // display leaves them holding the base name.
		    if( pCommit )
		    {
			    m_oStartBatchCmd.FileName = m_sFileName;
			    if( this.m_oEndBatchCmd != null )
				    m_oEndBatchCmd.FileName = m_sFileName;
		    }
	    }

	    /// <summary>
	    /// Sets the base name on the commands first, then derives the displayed, and on commit the
	    /// final, name from it. On commit the final name is also handed to the start command's
	    /// PlotFileData. Does nothing for a row without a start command.
	    /// </summary>
	    public void SetFileName( string pFileName, string prefix, string suffix, bool pCommit )
	    {
		    if( m_oStartBatchCmd != null )
		    {
			    m_oStartBatchCmd.FileName = pFileName;
			    if( this.m_oEndBatchCmd != null )
				    m_oEndBatchCmd.FileName = pFileName;
			    ProcessDisplay( prefix, suffix, pCommit );
			    if( pCommit )
				    ((PlotFileData)m_oStartBatchCmd.Param).SetFileName( m_sFileName );
		    }
	    }

	    /// <summary>
	    /// Sets every command of the group, begin, plots and end, to BATCH_NOTHING in the shared
	    /// queue.
	    /// </summary>
	    public void ProcessRemove()
	    {
		    foreach(BatchCommand oBC in m_oBatchCmds)
			    oBC.Command = BatchCommandEnum.BATCH_NOTHING; // will be ignored now
	    }
    }
}
