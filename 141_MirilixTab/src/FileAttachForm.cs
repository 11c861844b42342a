/*
 * Modal dialog that edits one FileAttachment in place. It fills its controls from the attachment
 * and the plugin, lets the user browse for a file, type X/Y and pick a layout, and writes the
 * values back into that same instance. OK writes back only when the path and both coordinates are
 * non-empty, and otherwise keeps the dialog open. The point-picking button writes back without
 * that check and closes the dialog with Retry. Layout names are shown localized and stored
 * unlocalized, and the coordinate boxes are formatted through the plugin on Enter and when focus
 * leaves them.
 */
using System;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using SelviDex;
using Mirilix.Windows.Utilities;
using Mirilix.Tab;

namespace Mirilix.Tab
{
    public class FileAttachForm : Form
    {
        private GroupBox groupBoxSelectFile;
        private GroupBox groupBoxFileLocation;
        private Button buttonOK;
        private Button buttonCancel;
        private Button buttonHelp;
        private Label labelFileName;
        private TextBox textBoxFileName;
        private Button buttonBrowse;
        private Label labelX;
        private Label labelY;
        private Button buttonGetPoint;
        private Label labelLayoutTab;
        private ComboBox comboBoxLayoutTab;
        /// <summary>
        /// The instance the caller passed, not a copy: buttonOK_Click and buttonGetPoint_Click
        /// write straight into it, and File hands the same object back.
        /// </summary>
        private FileAttachment m_oFileAttach;
        private OpenFileDialog openFileDialog;
        private Units m_oUnits;
        private APlugin m_oPlugin;
        private System.Windows.Forms.Label labelInchY;
        private System.Windows.Forms.Label labelInchX;

        private Container components = null;
        private PushbuttonTextBox textBoxX;
        private PushbuttonTextBox textBoxY;

        public FileAttachForm(FileAttachment pFileAttach, APlugin pPlugin, ArrayList pLayouts, Units pUnits)
        {

            InitializeComponent();

            m_oPlugin = pPlugin;
            m_oUnits = pUnits;

            // Add all layouts to the combobox
            foreach (string layout in pLayouts)
            {
                comboBoxLayoutTab.Items.Add(LocalizationUtil.GetLocalizedKeyword(layout));
            }

            buttonGetPoint.Enabled = m_oPlugin.EnableGetPoint;
            buttonGetPoint.Visible = m_oPlugin.VisibleGetPoint;

            // The three named host apps get visible inch labels with 72-wide coordinate boxes
            // beside them; any other host hides the labels and widens the boxes to 104.
            switch (m_oPlugin.GlobalConversionSettings.AppName)
            {
                case "Word.plugin":
                case "Excel.plugin":
                case "PowerPoint.plugin":
                    {
                        labelInchX.Visible = true;
                        labelInchY.Visible = true;
                        textBoxX.Width = 72;
                        textBoxY.Width = 72;
                    }
                    break;
                default:
                    {
                        labelInchX.Visible = false;
                        labelInchY.Visible = false;
                        textBoxX.Width = 104;
                        textBoxY.Width = 104;
                    }
                    break;
            }

            labelLayoutTab.Text = Mirilix.Windows.Utilities.LocalizationUtil.GetDescriptorWithTabLabel(m_oPlugin.PageDescriptor);
            textBoxX.Attachment = m_oUnits;
            textBoxY.Attachment = m_oUnits;
            m_oFileAttach = pFileAttach;
            textBoxFileName.Text = m_oFileAttach.Path;
            // Coordinates are shown with the plugin's unit appended, e.g. X = 0.1 with unit "m"
            // gives "0.1m".
            textBoxX.Text = m_oFileAttach.X.ToString() + m_oPlugin.DefaultUnit();
            textBoxY.Text = m_oFileAttach.Y.ToString() + m_oPlugin.DefaultUnit();
            // The combo shows the localized form; buttonOK_Click turns it back into the stored
            // keyword with GetUnlocalizedKeyword.
            comboBoxLayoutTab.Text = LocalizationUtil.GetLocalizedKeyword(m_oFileAttach.Layout);

            // Text is entered and Enter is pressed formatting is applied.
            pPlugin.OnTextFormat(textBoxX);
            // Text is entered and Enter is pressed formatting is applied.
            pPlugin.OnTextFormat(textBoxY);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        public FileAttachment File
        {
            get { return m_oFileAttach; }
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FileAttachForm));
            this.groupBoxSelectFile = new System.Windows.Forms.GroupBox();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.textBoxFileName = new System.Windows.Forms.TextBox();
            this.labelFileName = new System.Windows.Forms.Label();
            this.groupBoxFileLocation = new System.Windows.Forms.GroupBox();
            this.textBoxY = new SelviDex.PushbuttonTextBox();
            this.textBoxX = new SelviDex.PushbuttonTextBox();
            this.labelInchX = new System.Windows.Forms.Label();
            this.labelInchY = new System.Windows.Forms.Label();
            this.comboBoxLayoutTab = new System.Windows.Forms.ComboBox();
            this.labelLayoutTab = new System.Windows.Forms.Label();
            this.buttonGetPoint = new System.Windows.Forms.Button();
            this.labelY = new System.Windows.Forms.Label();
            this.labelX = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.groupBoxSelectFile.SuspendLayout();
            this.groupBoxFileLocation.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxSelectFile
            // 
            resources.ApplyResources(this.groupBoxSelectFile, "groupBoxSelectFile");
            this.groupBoxSelectFile.Controls.Add(this.buttonBrowse);
            this.groupBoxSelectFile.Controls.Add(this.textBoxFileName);
            this.groupBoxSelectFile.Controls.Add(this.labelFileName);
            this.groupBoxSelectFile.Name = "groupBoxSelectFile";
            this.groupBoxSelectFile.TabStop = false;
            // 
            // buttonBrowse
            // 
            resources.ApplyResources(this.buttonBrowse, "buttonBrowse");
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // textBoxFileName
            // 
            resources.ApplyResources(this.textBoxFileName, "textBoxFileName");
            this.textBoxFileName.Name = "textBoxFileName";
            // 
            // labelFileName
            // 
            resources.ApplyResources(this.labelFileName, "labelFileName");
            this.labelFileName.Name = "labelFileName";
            // 
            // groupBoxFileLocation
            // 
            resources.ApplyResources(this.groupBoxFileLocation, "groupBoxFileLocation");
            this.groupBoxFileLocation.Controls.Add(this.textBoxY);
            this.groupBoxFileLocation.Controls.Add(this.textBoxX);
            this.groupBoxFileLocation.Controls.Add(this.labelInchX);
            this.groupBoxFileLocation.Controls.Add(this.labelInchY);
            this.groupBoxFileLocation.Controls.Add(this.comboBoxLayoutTab);
            this.groupBoxFileLocation.Controls.Add(this.labelLayoutTab);
            this.groupBoxFileLocation.Controls.Add(this.buttonGetPoint);
            this.groupBoxFileLocation.Controls.Add(this.labelY);
            this.groupBoxFileLocation.Controls.Add(this.labelX);
            this.groupBoxFileLocation.Name = "groupBoxFileLocation";
            this.groupBoxFileLocation.TabStop = false;
            // 
            // textBoxY
            // 
            resources.ApplyResources(this.textBoxY, "textBoxY");
            this.textBoxY.Attachment = null;
            this.textBoxY.Buffer = null;
            this.textBoxY.Data = null;
            this.textBoxY.Name = "textBoxY";
            this.textBoxY.Precision = ((short)(0));
            this.textBoxY.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxKeyPressHandler);
            this.textBoxY.Leave += new System.EventHandler(this.OnTextFormat);
            // 
            // textBoxX
            // 
            resources.ApplyResources(this.textBoxX, "textBoxX");
            this.textBoxX.Attachment = null;
            this.textBoxX.Buffer = null;
            this.textBoxX.Data = null;
            this.textBoxX.Name = "textBoxX";
            this.textBoxX.Precision = ((short)(0));
            this.textBoxX.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxKeyPressHandler);
            this.textBoxX.Leave += new System.EventHandler(this.OnTextFormat);
            // 
            // labelInchX
            // 
            resources.ApplyResources(this.labelInchX, "labelInchX");
            this.labelInchX.Name = "labelInchX";
            // 
            // labelInchY
            // 
            resources.ApplyResources(this.labelInchY, "labelInchY");
            this.labelInchY.Name = "labelInchY";
            // 
            // comboBoxLayoutTab
            // 
            this.comboBoxLayoutTab.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxLayoutTab, "comboBoxLayoutTab");
            this.comboBoxLayoutTab.Name = "comboBoxLayoutTab";
            // 
            // labelLayoutTab
            // 
            resources.ApplyResources(this.labelLayoutTab, "labelLayoutTab");
            this.labelLayoutTab.Name = "labelLayoutTab";
            // 
            // buttonGetPoint
            // 
            this.buttonGetPoint.DialogResult = System.Windows.Forms.DialogResult.Retry;
            resources.ApplyResources(this.buttonGetPoint, "buttonGetPoint");
            this.buttonGetPoint.Name = "buttonGetPoint";
            this.buttonGetPoint.Click += new System.EventHandler(this.buttonGetPoint_Click);
            // 
            // labelY
            // 
            resources.ApplyResources(this.labelY, "labelY");
            this.labelY.Name = "labelY";
            // 
            // labelX
            // 
            resources.ApplyResources(this.labelX, "labelX");
            this.labelX.Name = "labelX";
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            // 
            // buttonHelp
            // 
            resources.ApplyResources(this.buttonHelp, "buttonHelp");
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            // 
            // FileAttachForm
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.groupBoxFileLocation);
            this.Controls.Add(this.groupBoxSelectFile);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FileAttachForm";
            this.ShowInTaskbar = false;
            this.groupBoxSelectFile.ResumeLayout(false);
            this.groupBoxSelectFile.PerformLayout();
            this.groupBoxFileLocation.ResumeLayout(false);
            this.groupBoxFileLocation.PerformLayout();
            this.ResumeLayout(false);

        }

        private void buttonBrowse_Click(object sender, System.EventArgs e)
        {
            if (openFileDialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                textBoxFileName.Text = openFileDialog.FileName;
            }
        }

        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            if (textBoxFileName.Text.Trim() == "" || textBoxX.Text == "" || textBoxY.Text == "")
            {
                // Setting None cancels the close that buttonOK's DialogResult.OK would otherwise
                // cause, so the user can correct the inputs.
                DialogResult = System.Windows.Forms.DialogResult.None;
                PushbuttonPub.MsgBox(this.Handle, Properties.Resources.MSG_ERR_ATTACH_INPUTS);
            }
            else
            {
                m_oFileAttach.FileName = Path.GetFileName(textBoxFileName.Text);
                m_oFileAttach.Path = textBoxFileName.Text;
                // The boxes' Data values are unboxed as double rather than parsing Text, which
                // carries the unit suffix.
                m_oFileAttach.X = (double)textBoxX.Data;
                m_oFileAttach.Y = (double)textBoxY.Data;
                m_oFileAttach.Layout =
                    LocalizationUtil.GetUnlocalizedKeyword(comboBoxLayoutTab.Text);
            }
        }

        /// <summary>
        /// Runs before the dialog closes with Retry (the button's DialogResult), so the attachment
        /// carries the current inputs back to the tab for point picking; unlike OK it does no
        /// emptiness check.
        /// </summary>
        private void buttonGetPoint_Click(object sender, System.EventArgs e)
        {
            m_oFileAttach.FileName = Path.GetFileName(textBoxFileName.Text);
            m_oFileAttach.Path = textBoxFileName.Text;
            m_oFileAttach.X = (double)textBoxX.Data;
            m_oFileAttach.Y = (double)textBoxY.Data;
            m_oFileAttach.Layout =
                LocalizationUtil.GetUnlocalizedKeyword(comboBoxLayoutTab.Text);
        }

        private void textBoxKeyPressHandler(object sender, KeyPressEventArgs e)
        {
            // 0x0D is Enter; marking it handled keeps the key from reaching the box, and the
            // plugin formats the text instead.
            if (e.KeyChar == 0x0D)
            {
                e.Handled = true;
                m_oPlugin.OnTextFormat(sender);
            }
        }

        public void OnTextFormat(object sender, EventArgs e)
        {
            // The guard skips formatting while no plugin has been set on the form.
            if (m_oPlugin != null)
            {
                m_oPlugin.OnTextFormat(sender);
            }
        }

        private void buttonHelp_Click(object sender, EventArgs e)
        {
            // 48 is the same context ID FileAttachTab sets as its HelpContextID.
            PushbuttonPub.ShowHelp(this, 48);
        }
    }
}
