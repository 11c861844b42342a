/*
 * Shows a modal dialog that edits the bookmark settings held in a BatchData object. ProcessShow
 * stores the plugin and the batch data, copies the stored bookmark settings into the controls with
 * LoadSettings, and shows the dialog. It writes the controls back with SaveSettings only when the
 * user closes the dialog with OK, so Cancel leaves the batch data untouched. No control holds the
 * dynamic text, so a field carries it from the load, through the edit dialog, to the save.
 * Check-changed handlers keep the option group and the edit button enabled in step with the enable
 * box and the dynamic choice.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SelviDex.Batch {
    /// <summary>
    /// Summary description for BatchBookmarksForm.
    /// </summary>
    public class BatchBookmarksForm : System.Windows.Forms.Form {
        private GroupBox groupBoxBookmarkOptions;
        private CheckBox checkBoxIncludeFileExtension;
        private Button buttonEditDynamic;
        private RadioButton radioButtonUseDynamic;
        private RadioButton radioButtonUseDrawingOnly;
        private CheckBox checkBoxIncludePageNumbers;
        private RadioButton radioButtonUseDrawingDashLayout;
        private RadioButton radioButtonUseLayout;
        private RadioButton radioButtonUseDrawingAndLayout;
        private Label labelTopLevelNode;
        private CheckBox checkBoxEnableGlobalBookmarkOptions;

        public Button buttonHelp;
        public Button buttonCancel;
        public Button buttonOk;

        APlugin m_oPlugin = null;
        BatchData m_oBatchData = null;
        /// <summary>
        /// Working copy of the dynamic bookmark text. LoadSettings fills it, the edit dialog
        /// replaces it only when that dialog returns OK, and SaveSettings writes it back, so edits
        /// are dropped if the main dialog is cancelled.
        /// </summary>
        string m_sDynamicText = null;

        private System.ComponentModel.IContainer components;

        public BatchBookmarksForm() {

            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Runs after InitializeComponent so the translated texts overwrite the texts applied
            // from the form's resources.
            LocalizeTextContent();
        }

        /// <summary>
        /// Returns true only when the user confirmed with OK and the settings were saved into
        /// pBatchData. pBatchData and its Bookmarks object must be non-null, because LoadSettings
        /// reads them before the dialog opens.
        /// </summary>
        internal bool ProcessShow( IWin32Window pOwner, APlugin pPlugin, BatchData pBatchData ) {

            m_oPlugin = pPlugin;
            m_oBatchData = pBatchData;

            // Must come before ShowDialog so the controls and m_sDynamicText show the stored
            // values when the dialog appears.
            LoadSettings();

            // OK comes from the DialogResult that InitializeComponent gives buttonOk. Closing the
            // dialog any other way returns false without writing anything.
            if ( this.ShowDialog( pOwner ) == DialogResult.OK ) {
                SaveSettings();

                return( true );
            }

            return( false );
        }

        private void LoadSettings () {

            checkBoxEnableGlobalBookmarkOptions.Checked = m_oBatchData.Bookmarks.Enabled;
            // Set directly as well, because assigning Checked raises CheckedChanged only when the
            // value changes. When the box already holds the stored value, no event fires and the
            // group would not follow.
            groupBoxBookmarkOptions.Enabled = m_oBatchData.Bookmarks.Enabled;

            // Disabled first so that only the Dynamic case turns the button back on.
            buttonEditDynamic.Enabled = false;
            // A type with no matching case leaves the radio buttons unchanged; SaveSettings then
            // keeps whichever radio button is checked, or leaves the type as it was if none is.
            switch ( m_oBatchData.Bookmarks.BookmarksType ) {

                case BatchBookmarksTypeEnu.DrawingAndLayout:
                    radioButtonUseDrawingAndLayout.Checked = true;
                    break;

                case BatchBookmarksTypeEnu.Drawing:
                    radioButtonUseDrawingOnly.Checked = true;
                    break;

                case BatchBookmarksTypeEnu.Layout:
                    radioButtonUseLayout.Checked = true;
                    break;

                case BatchBookmarksTypeEnu.DrawingDashLayout:
                    radioButtonUseDrawingDashLayout.Checked = true;
                    break;

                case BatchBookmarksTypeEnu.Dynamic:
                    buttonEditDynamic.Enabled = true;
                    radioButtonUseDynamic.Checked = true;
                    break;
            }
            // Read even when the type is not Dynamic, so the text survives a round trip through
            // the dialog unchanged.
            m_sDynamicText = m_oBatchData.Bookmarks.DynamicText;

            checkBoxIncludePageNumbers.Checked = m_oBatchData.Bookmarks.IncludePage;
            checkBoxIncludeFileExtension.Checked = m_oBatchData.Bookmarks.IncludeExtension;
        }

        private void SaveSettings () {

            // The options below are saved even when this box is cleared, so the choices in the
            // disabled group are kept.
            m_oBatchData.Bookmarks.Enabled = checkBoxEnableGlobalBookmarkOptions.Checked;

            // Mirrors the switch in LoadSettings. If no radio button is checked, BookmarksType
            // keeps its previous value.
            if ( radioButtonUseDrawingAndLayout.Checked ) {
                m_oBatchData.Bookmarks.BookmarksType = BatchBookmarksTypeEnu.DrawingAndLayout;
            } else if ( radioButtonUseDrawingOnly.Checked ) {
                m_oBatchData.Bookmarks.BookmarksType = BatchBookmarksTypeEnu.Drawing;
            } else if ( radioButtonUseLayout.Checked ) {
                m_oBatchData.Bookmarks.BookmarksType = BatchBookmarksTypeEnu.Layout;
            } else if ( radioButtonUseDrawingDashLayout.Checked ) {
                m_oBatchData.Bookmarks.BookmarksType = BatchBookmarksTypeEnu.DrawingDashLayout;
            } else if ( radioButtonUseDynamic.Checked ) {
                m_oBatchData.Bookmarks.BookmarksType = BatchBookmarksTypeEnu.Dynamic;
            }
            // Written whatever type is chosen. It holds the loaded text unless the edit dialog was
            // confirmed.
            m_oBatchData.Bookmarks.DynamicText = m_sDynamicText;

            m_oBatchData.Bookmarks.IncludePage = checkBoxIncludePageNumbers.Checked;
            m_oBatchData.Bookmarks.IncludeExtension = checkBoxIncludeFileExtension.Checked;
        }

        private void checkBoxEnableGlobalBookmarkOptions_CheckedChanged ( object sender, System.EventArgs e ) {

            // Disabling the group box also disables the radio buttons, check boxes and edit button
            // inside it.
            groupBoxBookmarkOptions.Enabled = checkBoxEnableGlobalBookmarkOptions.Checked;
        }

        private void radioButtonUseDynamic_CheckedChanged ( object sender, System.EventArgs e ) {

            // Fires both when the dynamic choice gains its check and when it loses it, so the edit
            // button follows either way.
            buttonEditDynamic.Enabled = radioButtonUseDynamic.Checked;
        }

        /// <summary>
        /// Opens the dynamic text editor seeded with the working text. The using declaration
        /// disposes the editor when this handler returns, and a cancelled edit leaves
        /// m_sDynamicText as it was.
        /// </summary>
        private void buttonEditDynamic_Click ( object sender, System.EventArgs e ) {

            using SelviDex.GUI.FormDynamicText fdt = new SelviDex.GUI.FormDynamicText();

            fdt.Multiline = false;
            fdt.OnHelp += new SelviDex.GUI.FormDynamicText.DynamicTextHandler( fdt_OnHelp );

            // A null working text is not passed on, so the editor keeps its own initial text in
            // that case.
            if ( m_sDynamicText != null ) {
                fdt.DynamicText = m_sDynamicText;
            }

            if ( fdt.ShowDialog( this ) == DialogResult.OK ) {
                m_sDynamicText = fdt.DynamicText;
            }
        }

        private void fdt_OnHelp () {

        }

        private void buttonHelp_Click(object sender, System.EventArgs e) {

            PushbuttonPub.ShowHelp(this, 425);
        }

        /// <summary>
        /// Sets the caption and each control text from the translated string table. The form
        /// caption reuses the bookmarks check box string.
        /// </summary>
        private void LocalizeTextContent() {
            Text = Mirilix.Plugin.Localization.CoreLoc.Translated.CheckBoxBookmarks;

            // Fill the label text controls
            this.buttonCancel.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.ButtonCancel;
            this.buttonEditDynamic.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.ButtonEditDynamic;
            this.buttonHelp.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.MenuHelp_Addin;
            this.buttonOk.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.M_oButtonOK;
            this.checkBoxEnableGlobalBookmarkOptions.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.CheckBoxEnableGlobalBookmarkOptions;
            this.checkBoxIncludeFileExtension.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.CheckBoxIncludeFileExtension;
            this.checkBoxIncludePageNumbers.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.CheckBoxIncludePageNumbers;
            this.groupBoxBookmarkOptions.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.GroupBoxBookmarkOptions;
            this.labelTopLevelNode.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelTopLevelNode;
            this.radioButtonUseDrawingAndLayout.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.RadioButtonUseDrawingAndLayout;
            this.radioButtonUseDrawingDashLayout.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.RadioButtonUseDrawingDashLayout;
            this.radioButtonUseDrawingOnly.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.RadioButtonUseDrawingOnly;
            this.radioButtonUseDynamic.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.RadioButtonUseDynamic;
            this.radioButtonUseLayout.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.RadioButtonUseLayout;
            this.buttonCancel.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.ButtonCancel;
            this.buttonHelp.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.MenuHelp_Addin;
            this.buttonOk.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.M_oButtonOK;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing ) {

            // Only an explicit Dispose call releases the designer components; the finalizer path
            // skips these managed objects.
            if( disposing ) {

                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( BatchBookmarksForm ) );
            this.groupBoxBookmarkOptions = new System.Windows.Forms.GroupBox();
            this.checkBoxIncludeFileExtension = new System.Windows.Forms.CheckBox();
            this.buttonEditDynamic = new System.Windows.Forms.Button();
            this.radioButtonUseDynamic = new System.Windows.Forms.RadioButton();
            this.radioButtonUseDrawingOnly = new System.Windows.Forms.RadioButton();
            this.checkBoxIncludePageNumbers = new System.Windows.Forms.CheckBox();
            this.radioButtonUseDrawingDashLayout = new System.Windows.Forms.RadioButton();
            this.radioButtonUseLayout = new System.Windows.Forms.RadioButton();
            this.radioButtonUseDrawingAndLayout = new System.Windows.Forms.RadioButton();
            this.labelTopLevelNode = new System.Windows.Forms.Label();
            this.checkBoxEnableGlobalBookmarkOptions = new System.Windows.Forms.CheckBox();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.groupBoxBookmarkOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxBookmarkOptions
            // 
            resources.ApplyResources( this.groupBoxBookmarkOptions, "groupBoxBookmarkOptions" );
            this.groupBoxBookmarkOptions.Controls.Add( this.checkBoxIncludeFileExtension );
            this.groupBoxBookmarkOptions.Controls.Add( this.buttonEditDynamic );
            this.groupBoxBookmarkOptions.Controls.Add( this.radioButtonUseDynamic );
            this.groupBoxBookmarkOptions.Controls.Add( this.radioButtonUseDrawingOnly );
            this.groupBoxBookmarkOptions.Controls.Add( this.checkBoxIncludePageNumbers );
            this.groupBoxBookmarkOptions.Controls.Add( this.radioButtonUseDrawingDashLayout );
            this.groupBoxBookmarkOptions.Controls.Add( this.radioButtonUseLayout );
            this.groupBoxBookmarkOptions.Controls.Add( this.radioButtonUseDrawingAndLayout );
            this.groupBoxBookmarkOptions.Controls.Add( this.labelTopLevelNode );
            this.groupBoxBookmarkOptions.Name = "groupBoxBookmarkOptions";
            this.groupBoxBookmarkOptions.TabStop = false;
            // 
            // checkBoxIncludeFileExtension
            // 
            resources.ApplyResources( this.checkBoxIncludeFileExtension, "checkBoxIncludeFileExtension" );
            this.checkBoxIncludeFileExtension.Name = "checkBoxIncludeFileExtension";
            this.checkBoxIncludeFileExtension.UseVisualStyleBackColor = true;
            // 
            // buttonEditDynamic
            // 
            resources.ApplyResources( this.buttonEditDynamic, "buttonEditDynamic" );
            this.buttonEditDynamic.Name = "buttonEditDynamic";
            this.buttonEditDynamic.UseVisualStyleBackColor = true;
            this.buttonEditDynamic.Click += new System.EventHandler( this.buttonEditDynamic_Click );
            // 
            // radioButtonUseDynamic
            // 
            resources.ApplyResources( this.radioButtonUseDynamic, "radioButtonUseDynamic" );
            this.radioButtonUseDynamic.Name = "radioButtonUseDynamic";
            this.radioButtonUseDynamic.TabStop = true;
            this.radioButtonUseDynamic.UseVisualStyleBackColor = true;
            this.radioButtonUseDynamic.CheckedChanged += new System.EventHandler( this.radioButtonUseDynamic_CheckedChanged );
            // 
            // radioButtonUseDrawingOnly
            // 
            resources.ApplyResources( this.radioButtonUseDrawingOnly, "radioButtonUseDrawingOnly" );
            this.radioButtonUseDrawingOnly.Name = "radioButtonUseDrawingOnly";
            this.radioButtonUseDrawingOnly.TabStop = true;
            this.radioButtonUseDrawingOnly.UseVisualStyleBackColor = true;
            // 
            // checkBoxIncludePageNumbers
            // 
            resources.ApplyResources( this.checkBoxIncludePageNumbers, "checkBoxIncludePageNumbers" );
            this.checkBoxIncludePageNumbers.Name = "checkBoxIncludePageNumbers";
            // 
            // radioButtonUseDrawingDashLayout
            // 
            resources.ApplyResources( this.radioButtonUseDrawingDashLayout, "radioButtonUseDrawingDashLayout" );
            this.radioButtonUseDrawingDashLayout.Name = "radioButtonUseDrawingDashLayout";
            // 
            // radioButtonUseLayout
            // 
            resources.ApplyResources( this.radioButtonUseLayout, "radioButtonUseLayout" );
            this.radioButtonUseLayout.Name = "radioButtonUseLayout";
            // 
            // radioButtonUseDrawingAndLayout
            // 
            resources.ApplyResources( this.radioButtonUseDrawingAndLayout, "radioButtonUseDrawingAndLayout" );
            this.radioButtonUseDrawingAndLayout.Name = "radioButtonUseDrawingAndLayout";
            // 
            // labelTopLevelNode
            // 
            resources.ApplyResources( this.labelTopLevelNode, "labelTopLevelNode" );
            this.labelTopLevelNode.Name = "labelTopLevelNode";
            // 
            // checkBoxEnableGlobalBookmarkOptions
            // 
            resources.ApplyResources( this.checkBoxEnableGlobalBookmarkOptions, "checkBoxEnableGlobalBookmarkOptions" );
            this.checkBoxEnableGlobalBookmarkOptions.Name = "checkBoxEnableGlobalBookmarkOptions";
            this.checkBoxEnableGlobalBookmarkOptions.UseVisualStyleBackColor = true;
            this.checkBoxEnableGlobalBookmarkOptions.CheckedChanged += new System.EventHandler( this.checkBoxEnableGlobalBookmarkOptions_CheckedChanged );
            // 
            // buttonHelp
            // 
            resources.ApplyResources( this.buttonHelp, "buttonHelp" );
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Click += new System.EventHandler( this.buttonHelp_Click );
            // 
            // buttonCancel
            // 
            resources.ApplyResources( this.buttonCancel, "buttonCancel" );
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            // 
            // buttonOk
            // 
            resources.ApplyResources( this.buttonOk, "buttonOk" );
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOk.Name = "buttonOk";
            // 
            // BatchBookmarksForm
            // 
            resources.ApplyResources( this, "$this" );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this.buttonHelp );
            this.Controls.Add( this.buttonCancel );
            this.Controls.Add( this.buttonOk );
            this.Controls.Add( this.checkBoxEnableGlobalBookmarkOptions );
            this.Controls.Add( this.groupBoxBookmarkOptions );
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BatchBookmarksForm";
            this.ShowInTaskbar = false;
            this.groupBoxBookmarkOptions.ResumeLayout( false );
            this.ResumeLayout( false );
            this.PerformLayout();

        }
        #endregion

    }
}
