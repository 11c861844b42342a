/*
 * Wizard page for choosing where output files for a watched folder go: next to the source, in a
 * named subfolder under it, in one common folder, or in a tree that mirrors the source. The four
 * radio buttons switch a single path text box between hidden, editable and browse-only.
 * m_sOutputPathCache lets the subfolder mode show just the last path segment while keeping the
 * parent folder so it can be rejoined later. When the page first shows with an empty path, it
 * fills in a default from the shared data, and UpdateData writes the chosen mode keyword and path
 * back on Next.
 */
using System;
using System.Web;
using System.Linq;
using System.IO;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.XPath;






using System.ComponentModel;




namespace Server_Wizard
{
    public class BBWatched2 : Server_Wizard.ABB
    {
        private System.ComponentModel.IContainer components;

        #region Component Declarations ////////////////////////////////////////

        private System.Windows.Forms.Button buttonBrowse;
        private System.Windows.Forms.RadioButton radioButtonMirror;
        private System.Windows.Forms.RadioButton radioButtonOneOutput;
        private System.Windows.Forms.RadioButton radioButtonSubFolder;
        private System.Windows.Forms.RadioButton radioButtonSameFolder;
        private System.Windows.Forms.TextBox textBoxOutputFolder;
        private System.Windows.Forms.ToolTip toolTipWatchedOutput;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialogOutput;
        private System.Windows.Forms.Label labelWatchedOutput;
        private System.Windows.Forms.GroupBox groupBoxWatchedOutput;

        #endregion ///////////////////////////////////////////////////////////

        /// <summary>
        /// Holds the parent folder split off while the subfolder option shows only the subfolder
        /// name; empty means the text box holds a full path.
        /// </summary>
        string m_sOutputPathCache;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
                components.Dispose();
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components =
                new System.ComponentModel.Container();
            System.ComponentModel.
                ComponentResourceManager resources =
                    new System.ComponentModel.
                        ComponentResourceManager( typeof( BBWatched2 ) );
            this.groupBoxWatchedOutput = new System.Windows.Forms.GroupBox();
            this.textBoxOutputFolder = new System.Windows.Forms.TextBox();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.radioButtonMirror = new System.Windows.Forms.RadioButton();
            this.radioButtonOneOutput = new System.Windows.Forms.RadioButton();
            this.radioButtonSubFolder = new System.Windows.Forms.RadioButton();
            this.radioButtonSameFolder = new System.Windows.Forms.RadioButton();
            this.toolTipWatchedOutput = new System.Windows.Forms.ToolTip( this.components );
            this.folderBrowserDialogOutput = new System.Windows.Forms.FolderBrowserDialog();
            this.labelWatchedOutput = new System.Windows.Forms.Label();
            this.groupBoxWatchedOutput.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxWatchedOutput
            // 
            this.groupBoxWatchedOutput.Controls.Add( this.textBoxOutputFolder );
            this.groupBoxWatchedOutput.Controls.Add( this.buttonBrowse );
            this.groupBoxWatchedOutput.Controls.Add( this.radioButtonMirror );
            this.groupBoxWatchedOutput.Controls.Add( this.radioButtonOneOutput );
            this.groupBoxWatchedOutput.Controls.Add( this.radioButtonSubFolder );
            this.groupBoxWatchedOutput.Controls.Add( this.radioButtonSameFolder );
            this.groupBoxWatchedOutput.Location = new System.Drawing.Point( 23, 110 );
            this.groupBoxWatchedOutput.Name = "groupBoxWatchedOutput";
            this.groupBoxWatchedOutput.Size = new System.Drawing.Size( 390, 103 );
            this.groupBoxWatchedOutput.TabIndex = 7;
            this.groupBoxWatchedOutput.TabStop = false;
            this.groupBoxWatchedOutput.Text = "Choose Output Configuration";
            // 
            // textBoxOutputFolder
            // 
            this.textBoxOutputFolder.Location = new System.Drawing.Point( 15, 72 );
            this.textBoxOutputFolder.Name = "textBoxOutputFolder";
            this.textBoxOutputFolder.ReadOnly = true;
            this.textBoxOutputFolder.Size = new System.Drawing.Size( 273, 20 );
            this.textBoxOutputFolder.TabIndex = 5;
            // 
            // buttonBrowse
            // 
            this.buttonBrowse.Location = new System.Drawing.Point( 298, 71 );
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Size = new System.Drawing.Size( 81, 23 );
            this.buttonBrowse.TabIndex = 4;
            this.buttonBrowse.Text = "Browse...";
            this.buttonBrowse.UseVisualStyleBackColor = true;
            this.buttonBrowse.Click += new System.EventHandler( this.buttonBrowse_Click );
            // 
            // radioButtonMirror
            // 
            this.radioButtonMirror.AutoSize = true;
            this.radioButtonMirror.Location = new System.Drawing.Point( 188, 42 );
            this.radioButtonMirror.Name = "radioButtonMirror";
            this.radioButtonMirror.Size = new System.Drawing.Size( 145, 17 );
            this.radioButtonMirror.TabIndex = 3;
            this.radioButtonMirror.Text = "Mirror Source Folder Tree";
            this.toolTipWatchedOutput.SetToolTip( this.radioButtonMirror, "Specify a base output folder.  Output files will\r\nbe created in subfolders follo" +
        "wing the same\r\nfolder tree structure as the source folders." );
            this.radioButtonMirror.UseVisualStyleBackColor = true;
            this.radioButtonMirror.CheckedChanged += new System.EventHandler( this.radioButtonMirror_CheckedChanged );
            // 
            // radioButtonOneOutput
            // 
            this.radioButtonOneOutput.AutoSize = true;
            this.radioButtonOneOutput.Checked = true;
            this.radioButtonOneOutput.Location = new System.Drawing.Point( 188, 19 );
            this.radioButtonOneOutput.Name = "radioButtonOneOutput";
            this.radioButtonOneOutput.Size = new System.Drawing.Size( 156, 17 );
            this.radioButtonOneOutput.TabIndex = 2;
            this.radioButtonOneOutput.TabStop = true;
            this.radioButtonOneOutput.Text = "One Common Output Folder";
            this.toolTipWatchedOutput.SetToolTip( this.radioButtonOneOutput, "A single output folder will be used,\r\neven for files from source subfolders." );
            this.radioButtonOneOutput.UseVisualStyleBackColor = true;
            this.radioButtonOneOutput.CheckedChanged += new System.EventHandler( this.radioButtonOneOutput_CheckedChanged );
            // 
            // radioButtonSubFolder
            // 
            this.radioButtonSubFolder.AutoSize = true;
            this.radioButtonSubFolder.Location = new System.Drawing.Point( 15, 42 );
            this.radioButtonSubFolder.Name = "radioButtonSubFolder";
            this.radioButtonSubFolder.Size = new System.Drawing.Size( 137, 17 );
            this.radioButtonSubFolder.TabIndex = 1;
            this.radioButtonSubFolder.Text = "Subfolder under Source";
            this.toolTipWatchedOutput.SetToolTip( this.radioButtonSubFolder, "Specify a valid name for the output folder." );
            this.radioButtonSubFolder.UseVisualStyleBackColor = true;
            this.radioButtonSubFolder.CheckedChanged += new System.EventHandler( this.radioButtonSubFolder_CheckedChanged );
            // 
            // radioButtonSameFolder
            // 
            this.radioButtonSameFolder.AutoSize = true;
            this.radioButtonSameFolder.Location = new System.Drawing.Point( 15, 19 );
            this.radioButtonSameFolder.Name = "radioButtonSameFolder";
            this.radioButtonSameFolder.Size = new System.Drawing.Size( 135, 17 );
            this.radioButtonSameFolder.TabIndex = 0;
            this.radioButtonSameFolder.Text = "Same Folder as Source";
            this.toolTipWatchedOutput.SetToolTip( this.radioButtonSameFolder, "It is not necessary to specify an output path in this case." );
            this.radioButtonSameFolder.UseVisualStyleBackColor = true;
            this.radioButtonSameFolder.CheckedChanged += new System.EventHandler( this.radioButtonSameFolder_CheckedChanged );
            // 
            // folderBrowserDialogOutput
            // 
            this.folderBrowserDialogOutput.Description = "Please choose an output folder:";
            // 
            // labelWatchedOutput
            // 
            this.labelWatchedOutput.Location = new System.Drawing.Point( 23, 50 );
            this.labelWatchedOutput.Name = "labelWatchedOutput";
            this.labelWatchedOutput.Size = new System.Drawing.Size( 390, 53 );
            this.labelWatchedOutput.TabIndex = 8;
            this.labelWatchedOutput.Text = resources.GetString( "labelWatchedOutput.Text" );
            // 
            // BBWatched2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.Controls.Add( this.labelWatchedOutput );
            this.Controls.Add( this.groupBoxWatchedOutput );
            this.Name = "BBWatched2";
            this.VisibleChanged += new System.EventHandler( this.BBWatched2_VisibleChanged );
            this.Controls.SetChildIndex( this.groupBoxWatchedOutput, 0 );
            this.Controls.SetChildIndex( this.labelWatchedOutput, 0 );
            this.groupBoxWatchedOutput.ResumeLayout( false );
            this.groupBoxWatchedOutput.PerformLayout();
            this.ResumeLayout( false );
            this.PerformLayout();
        }
        #endregion

        public BBWatched2( ABB	pParent, SrvWizData	pData )
            : base( pParent, pData )
        {
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // set page title
            this.labelTitle.Text = "Configure Watched Folders    (Step 2 of 3)";

            // Both start empty so the first VisibleChanged fills in the default path and no split
            // is pending.
            this.textBoxOutputFolder.Text = "";
            this.m_sOutputPathCache = "";

        } // end BBWatched2()



        #region Public Functions

        // connected to Next button (card panel)
        public override void UpdateData()
        {
            // set output path textBox value
            this.m_oData.OutputFolderPath = this.textBoxOutputFolder.Text;

            // decipher radioButton choice and set data
            if ( this.radioButtonSameFolder.Checked == true )
            {
                this.m_oData.OutputChoice = "same";
                // Same-folder mode needs no path, so the one copied above is discarded.
                this.m_oData.OutputFolderPath = "";
            }
            else if ( this.radioButtonSubFolder.Checked == true )
            {
                // After the split in radioButtonSubFolder_CheckedChanged, the text box, and so
                // OutputFolderPath, holds only the subfolder name, e.g. Output rather than
                // C:\Watch\Output.
                this.m_oData.OutputChoice = "sub";
            }
            else if ( this.radioButtonOneOutput.Checked == true )
            {
                this.m_oData.OutputChoice = "common";
            }
            else
            {
                // This is the fallback for any state not matched above, which in this radio group
                // is the mirror button.
                this.m_oData.OutputChoice = "mirror";
            }

        } // end UpdateData()





        #endregion



        #region Local Functions

        private void radioButtonSubFolder_CheckedChanged( object sender, System.EventArgs e )
        {
            if ( this.radioButtonSubFolder.Checked == true )
            {
                this.textBoxOutputFolder.Visible = true;
                this.textBoxOutputFolder.ReadOnly = false;
                // The box is editable because the user types a name, and Browse is off since a
                // folder picker returns a full path.
                this.buttonBrowse.Enabled = false;

                // split the full path into the cached parent folder and the subfolder name
                if ( this.m_sOutputPathCache == "" )
                {
                    // Example: C:\Watch\Output gives cache C:\Watch and text Output. A root such
                    // as C:\ has no parent, so GetDirectoryName returns null, the cache stays
                    // empty and the text is kept whole. The empty-cache check stops a second split
                    // if the handler runs again while already split.
                    this.m_sOutputPathCache = Path.GetDirectoryName(this.textBoxOutputFolder.Text) ?? "";
                    if ( this.m_sOutputPathCache != "" )
                        this.textBoxOutputFolder.Text = Path.GetFileName(this.textBoxOutputFolder.Text);
                }
            }
        } // end radioButtonSubFolder_CheckedChanged()

        private void radioButtonSameFolder_CheckedChanged( object sender, System.EventArgs e )
        {
            if ( this.radioButtonSameFolder.Checked == true )
            {
                this.textBoxOutputFolder.Visible = false;
                // The box is hidden and read-only; UpdateData clears the path in this mode anyway.
                this.textBoxOutputFolder.ReadOnly = true;
                this.buttonBrowse.Enabled = false;
            }
        } // end radioButtonSameFolder_CheckedChanged()

        private void radioButtonOneOutput_CheckedChanged( object sender, System.EventArgs e )
        {
            if ( this.radioButtonOneOutput.Checked == true )
            {
                this.MirrorCommon();
            }
        } // end radioButtonOneOutput_CheckedChanged()

        private void radioButtonMirror_CheckedChanged( object sender, System.EventArgs e )
        {
            if ( this.radioButtonMirror.Checked == true )
            {
                this.MirrorCommon();
            }
        } // end radioButtonMirror_CheckedChanged()

        /// <summary>
        /// Common and mirror modes share this. The path is read-only so it changes only through
        /// Browse, and any pending subfolder split is undone.
        /// </summary>
        private void MirrorCommon()
        {
            this.textBoxOutputFolder.Visible = true;
            this.textBoxOutputFolder.ReadOnly = true;
            this.buttonBrowse.Enabled = true;

            if ( this.m_sOutputPathCache != "" )
            {
                // The parts are rejoined with a backslash, e.g. cache C:\Watch and text Output
                // give C:\Watch\Output. The cache is then cleared so the join happens only once.
                this.textBoxOutputFolder.Text = this.m_sOutputPathCache +
                                                "\\" + this.textBoxOutputFolder.Text;
                this.m_sOutputPathCache = "";
            }
        }

        private void BBWatched2_VisibleChanged( object sender, System.EventArgs e )
        {
            // This runs on both hide and show. Only a visible page with an empty path gets the
            // default, so a path chosen earlier survives going Back and then Next.
            if ( ( true == this.Visible ) && ( "" == this.textBoxOutputFolder.Text ) )
            {
                this.m_sOutputPathCache = "";
                // The two parts are concatenated as they are, with no separator added.
                this.textBoxOutputFolder.Text =
                    this.m_oData.WatchedFolderPath + this.m_oData.DEFAULT_OUTPUT_FOLDER;
                // This direct call acts only when the subfolder option is already selected; it
                // then splits the new default path. Resetting the cache just above ensures that
                // split is not skipped.
                this.radioButtonSubFolder_CheckedChanged( this, System.EventArgs.Empty );
            }
        }

        private void buttonBrowse_Click( object sender, System.EventArgs e )
        {
            DialogResult selection = this.folderBrowserDialogOutput.ShowDialog( this );

            // Cancel leaves the current path. Browse is enabled only in common and mirror modes,
            // where the cache is empty, so the full selected path simply replaces the text.
            if ( selection == DialogResult.OK )
            {
                this.textBoxOutputFolder.Text = this.folderBrowserDialogOutput.SelectedPath;
            }
        } // end buttonBrowse_Click()

        #endregion

    } // end class
}
