using System;
using System.IO;
using System.Windows.Forms;
using Mirilix.Plugin.Localization;
using static Mirilix.Plugin.Localization.CoreLoc;
using Mirilix.Core.Utilities.Dependencies;
using SelviDex;

namespace Mirilix.Tab
{
    /// <summary>
    /// FormGlobalSettings.
    /// </summary>
    public class FormGlobalSettings : System.Windows.Forms.Form
    {
        #region Constants

        public static readonly string REG_FILE_PROPERTIES = @"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\SwFileProperties";

        public const string KEY_ENABLE_GLOBAL_SETTINGS = "EnableGlobalSettings";
        public const string KEY_SHOW_ON_NEW            = "ShowOnNew";

        public const string KEY_TEMPLATE_FOLDER                = "TemplateFolder";
        public const string KEY_USE_SAME_TEMPLATE_FOR_ALL      = "UseSameForAll";
        public const string KEY_DEFAULT_TEMPLATE               = "DefaultTemplate";
        public const string KEY_DRAWING_ENABLED                = "DrawingEnabled";
        public const string KEY_PART_ENABLED                   = "PartEnabled";
        public const string KEY_ASSEMBLY_ENABLED               = "AssemblyEnabled";
        public const string KEY_DRAWING_TEMPLATE               = "DrawingTemplate";
        public const string KEY_PART_TEMPLATE                  = "PartTemplate";
        public const string KEY_ASSEMBLY_TEMPLATE              = "AssemblyTemplate";

        #endregion


        private System.Windows.Forms.GroupBox groupBoxDefaultTemplates;
        private System.Windows.Forms.Label labelDefaultForAll;
        private System.Windows.Forms.TextBox textBoxDefaultForAll;
        private System.Windows.Forms.Button buttonBrowseDefualtForAll;   
     

        private System.Windows.Forms.CheckBox checkBoxDefaultDrawing;
        private System.Windows.Forms.TextBox textBoxDefaultDrawing;
        private System.Windows.Forms.CheckBox checkBoxDefaultPart;
        private System.Windows.Forms.TextBox textBoxDefaultPart;
        private System.Windows.Forms.CheckBox checkBoxDefaultAssembly;
        private System.Windows.Forms.TextBox textBoxDefaultAssembly;
        private System.Windows.Forms.Button buttonBrowseDrawing;
        private System.Windows.Forms.Button buttonBrowsePart;
        private System.Windows.Forms.Button buttonBrowseAssembly;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonHelp;
        private System.Windows.Forms.CheckBox checkBoxShowOnNew;
        private System.Windows.Forms.Panel panelSingle;
        private System.Windows.Forms.Panel panelAll;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private CheckBox checkBoxUseDefaultTemplateForAll;
        private CheckBox checkBoxEnableGlobalSettings;

        /// <summary>
        /// CTX.
        /// </summary>
        public FormGlobalSettings()
        {
            // Required for Windows Form Designer support.
            this.InitializeComponent();

            // Translate text.
            this.LocalizeTextContent();

            m_sTemplateFolder = "";

            this.LoadSettings();

            this.ProcessSettings(); 
           
        }


        #region Methods

        /// <summary>
        /// Translate the UI.
        /// </summary>
        private void LocalizeTextContent()
        {
            this.Text = CoreLoc.Translated.Text_FormGlobalSettings;
            this.buttonBrowseAssembly.Text = CoreLoc.Translated.ButtonSetFolder;
            this.buttonBrowseDefualtForAll.Text = CoreLoc.Translated.ButtonSetFolder;
            this.buttonBrowseDrawing.Text = CoreLoc.Translated.ButtonSetFolder;
            this.buttonBrowsePart.Text = CoreLoc.Translated.ButtonSetFolder;
            this.checkBoxDefaultAssembly.Text = CoreLoc.Translated.CheckBoxDefaultAssembly;
            this.checkBoxDefaultDrawing.Text = CoreLoc.Translated.CheckBoxDefaultDrawing;
            this.checkBoxDefaultPart.Text = CoreLoc.Translated.CheckBoxDefaultPart;
            this.checkBoxEnableGlobalSettings.Text = CoreLoc.Translated.CheckBoxEnableGlobalSettings;
            this.checkBoxShowOnNew.Text = CoreLoc.Translated.CheckBoxShowOnNew;
            this.checkBoxUseDefaultTemplateForAll.Text = CoreLoc.Translated.CheckBoxUseDefaultTemplateForAll;
            this.groupBoxDefaultTemplates.Text = CoreLoc.Translated.GroupBoxDefaultTemplates;
            this.labelDefaultForAll.Text = CoreLoc.Translated.LabelDefaultForAll;
            this.buttonCancel.Text = CoreLoc.Translated.ButtonCancel;
            this.buttonHelp.Text = CoreLoc.Translated.ShowHelpToolStripMenuItem;
            this.buttonOK.Text = CoreLoc.Translated.M_oButtonOK;
        }




        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void LoadSettings()
        {
            try
            {
                IBBRegistryKey key = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(REG_FILE_PROPERTIES);
                if (key != null)
                {
                    m_sTemplateFolder = (string)key.GetValue(KEY_TEMPLATE_FOLDER, "");

                    // Default template for all.
                    textBoxDefaultForAll.Text = (string)key.GetValue(KEY_DEFAULT_TEMPLATE, "");

                    textBoxDefaultDrawing.Text = (string)key.GetValue(KEY_DRAWING_TEMPLATE, "");
                    textBoxDefaultPart.Text = (string)key.GetValue(KEY_PART_TEMPLATE, "");
                    textBoxDefaultAssembly.Text = (string)key.GetValue(KEY_ASSEMBLY_TEMPLATE, "");

                    checkBoxEnableGlobalSettings.Checked = bool.Parse((string)key.GetValue(KEY_ENABLE_GLOBAL_SETTINGS, "False"));
                    checkBoxShowOnNew.Checked = bool.Parse((string)key.GetValue(KEY_SHOW_ON_NEW, "False"));
                    checkBoxUseDefaultTemplateForAll.Checked = bool.Parse((string)key.GetValue(KEY_USE_SAME_TEMPLATE_FOR_ALL, "True"));

                    checkBoxDefaultDrawing.Checked = bool.Parse((string)key.GetValue(KEY_DRAWING_ENABLED, "False"));
                    checkBoxDefaultPart.Checked = bool.Parse((string)key.GetValue(KEY_PART_ENABLED, "False"));
                    checkBoxDefaultAssembly.Checked = bool.Parse((string)key.GetValue(KEY_ASSEMBLY_ENABLED, "False"));

                    key.Close();
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("", "", ex);
            }
        }

        private void ProcessSettings()
        {
            this.checkBoxUseDefaultTemplateForAll_CheckedChanged(null, null);

            this.checkBoxDefaultDrawing_CheckedChanged(null, null);
            this.checkBoxDefaultPart_CheckedChanged(null, null);
            this.checkBoxDefaultAssembly_CheckedChanged(null, null);

            this.checkBoxEnableGlobalSettings_CheckedChanged(null, null);
        }

        private void SaveSettings()
        {
            try
            {
                IBBRegistryKey key = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(REG_FILE_PROPERTIES);
                if (key != null)
                {
                    key.SetValue(KEY_TEMPLATE_FOLDER, m_sTemplateFolder);

                    // Default template for all.
                    key.SetValue(KEY_DEFAULT_TEMPLATE, textBoxDefaultForAll.Text);

                    key.SetValue(KEY_DRAWING_TEMPLATE, textBoxDefaultDrawing.Text);
                    key.SetValue(KEY_PART_TEMPLATE, textBoxDefaultPart.Text);
                    key.SetValue(KEY_ASSEMBLY_TEMPLATE, textBoxDefaultAssembly.Text);

                    key.SetValue(KEY_ENABLE_GLOBAL_SETTINGS, checkBoxEnableGlobalSettings.Checked.ToString());
                    key.SetValue(KEY_SHOW_ON_NEW, checkBoxShowOnNew.Checked.ToString());
                    key.SetValue(KEY_USE_SAME_TEMPLATE_FOR_ALL, checkBoxUseDefaultTemplateForAll.Checked.ToString());

                    key.SetValue(KEY_DRAWING_ENABLED, checkBoxDefaultDrawing.Checked.ToString());
                    key.SetValue(KEY_PART_ENABLED, checkBoxDefaultPart.Checked.ToString());
                    key.SetValue(KEY_ASSEMBLY_ENABLED, checkBoxDefaultAssembly.Checked.ToString());

                    key.Close();
                }

            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("", "", ex);
            }
        }


        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(FormGlobalSettings));

            this.groupBoxDefaultTemplates = new System.Windows.Forms.GroupBox();
            this.panelAll = new System.Windows.Forms.Panel();
            this.buttonBrowseAssembly = new System.Windows.Forms.Button();
            this.buttonBrowsePart = new System.Windows.Forms.Button();
            this.buttonBrowseDrawing = new System.Windows.Forms.Button();
            this.textBoxDefaultAssembly = new System.Windows.Forms.TextBox();
            this.checkBoxDefaultAssembly = new System.Windows.Forms.CheckBox();
            this.textBoxDefaultPart = new System.Windows.Forms.TextBox();
            this.checkBoxDefaultPart = new System.Windows.Forms.CheckBox();
            this.textBoxDefaultDrawing = new System.Windows.Forms.TextBox();
            this.checkBoxDefaultDrawing = new System.Windows.Forms.CheckBox();
            this.panelSingle = new System.Windows.Forms.Panel();
            this.buttonBrowseDefualtForAll = new System.Windows.Forms.Button();
            this.textBoxDefaultForAll = new System.Windows.Forms.TextBox();
            this.labelDefaultForAll = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.checkBoxShowOnNew = new System.Windows.Forms.CheckBox();
            this.checkBoxUseDefaultTemplateForAll = new System.Windows.Forms.CheckBox();
            this.checkBoxEnableGlobalSettings = new System.Windows.Forms.CheckBox();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.groupBoxDefaultTemplates.SuspendLayout();
            this.panelAll.SuspendLayout();
            this.panelSingle.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxDefaultTemplates
            // 
            this.groupBoxDefaultTemplates.Controls.Add(this.panelAll);
            this.groupBoxDefaultTemplates.Controls.Add(this.panelSingle);
            resources.ApplyResources(this.groupBoxDefaultTemplates, "groupBoxDefaultTemplates");
            this.groupBoxDefaultTemplates.Name = "groupBoxDefaultTemplates";
            this.groupBoxDefaultTemplates.TabStop = false;
            // 
            // panelAll
            // 
            this.panelAll.Controls.Add(this.buttonBrowseAssembly);
            this.panelAll.Controls.Add(this.buttonBrowsePart);
            this.panelAll.Controls.Add(this.buttonBrowseDrawing);
            this.panelAll.Controls.Add(this.textBoxDefaultAssembly);
            this.panelAll.Controls.Add(this.checkBoxDefaultAssembly);
            this.panelAll.Controls.Add(this.textBoxDefaultPart);
            this.panelAll.Controls.Add(this.checkBoxDefaultPart);
            this.panelAll.Controls.Add(this.textBoxDefaultDrawing);
            this.panelAll.Controls.Add(this.checkBoxDefaultDrawing);
            resources.ApplyResources(this.panelAll, "panelAll");
            this.panelAll.Name = "panelAll";
            // 
            // buttonBrowseAssembly
            // 
            resources.ApplyResources(this.buttonBrowseAssembly, "buttonBrowseAssembly");
            this.buttonBrowseAssembly.Name = "buttonBrowseAssembly";
            this.buttonBrowseAssembly.Click += new System.EventHandler(this.buttonBrowseAssembly_Click);
            // 
            // buttonBrowsePart
            // 
            resources.ApplyResources(this.buttonBrowsePart, "buttonBrowsePart");
            this.buttonBrowsePart.Name = "buttonBrowsePart";
            this.buttonBrowsePart.Click += new System.EventHandler(this.buttonBrowsePart_Click);
            // 
            // buttonBrowseDrawing
            // 
            resources.ApplyResources(this.buttonBrowseDrawing, "buttonBrowseDrawing");
            this.buttonBrowseDrawing.Name = "buttonBrowseDrawing";
            this.buttonBrowseDrawing.Click += new System.EventHandler(this.buttonBrowseDrawing_Click);
            // 
            // textBoxDefaultAssembly
            // 
            resources.ApplyResources(this.textBoxDefaultAssembly, "textBoxDefaultAssembly");
            this.textBoxDefaultAssembly.Name = "textBoxDefaultAssembly";
            // 
            // checkBoxDefaultAssembly
            // 
            resources.ApplyResources(this.checkBoxDefaultAssembly, "checkBoxDefaultAssembly");
            this.checkBoxDefaultAssembly.Name = "checkBoxDefaultAssembly";
            this.checkBoxDefaultAssembly.CheckedChanged += new System.EventHandler(this.checkBoxDefaultAssembly_CheckedChanged);
            // 
            // textBoxDefaultPart
            // 
            resources.ApplyResources(this.textBoxDefaultPart, "textBoxDefaultPart");
            this.textBoxDefaultPart.Name = "textBoxDefaultPart";
            // 
            // checkBoxDefaultPart
            // 
            resources.ApplyResources(this.checkBoxDefaultPart, "checkBoxDefaultPart");
            this.checkBoxDefaultPart.Name = "checkBoxDefaultPart";
            this.checkBoxDefaultPart.CheckedChanged += new System.EventHandler(this.checkBoxDefaultPart_CheckedChanged);
            // 
            // textBoxDefaultDrawing
            // 
            resources.ApplyResources(this.textBoxDefaultDrawing, "textBoxDefaultDrawing");
            this.textBoxDefaultDrawing.Name = "textBoxDefaultDrawing";
            // 
            // checkBoxDefaultDrawing
            // 
            resources.ApplyResources(this.checkBoxDefaultDrawing, "checkBoxDefaultDrawing");
            this.checkBoxDefaultDrawing.Name = "checkBoxDefaultDrawing";
            this.checkBoxDefaultDrawing.CheckedChanged += new System.EventHandler(this.checkBoxDefaultDrawing_CheckedChanged);
            // 
            // panelSingle
            // 
            this.panelSingle.Controls.Add(this.buttonBrowseDefualtForAll);
            this.panelSingle.Controls.Add(this.textBoxDefaultForAll);
            this.panelSingle.Controls.Add(this.labelDefaultForAll);
            resources.ApplyResources(this.panelSingle, "panelSingle");
            this.panelSingle.Name = "panelSingle";
            // 
            // buttonBrowseDefualtForAll
            // 
            resources.ApplyResources(this.buttonBrowseDefualtForAll, "buttonBrowseDefualtForAll");
            this.buttonBrowseDefualtForAll.Name = "buttonBrowseDefualtForAll";
            this.buttonBrowseDefualtForAll.Click += new System.EventHandler(this.buttonBrowseDefualtForAll_Click);
            // 
            // textBoxDefaultForAll
            // 
            resources.ApplyResources(this.textBoxDefaultForAll, "textBoxDefaultForAll");
            this.textBoxDefaultForAll.Name = "textBoxDefaultForAll";
            // 
            // labelDefaultForAll
            // 
            resources.ApplyResources(this.labelDefaultForAll, "labelDefaultForAll");
            this.labelDefaultForAll.Name = "labelDefaultForAll";
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            // 
            // buttonHelp
            // 
            resources.ApplyResources(this.buttonHelp, "buttonHelp");
            this.buttonHelp.Name = "buttonHelp";
            // 
            // checkBoxShowOnNew
            // 
            resources.ApplyResources(this.checkBoxShowOnNew, "checkBoxShowOnNew");
            this.checkBoxShowOnNew.Name = "checkBoxShowOnNew";
            // 
            // checkBoxUseDefaultTemplateForAll
            // 
            resources.ApplyResources(this.checkBoxUseDefaultTemplateForAll, "checkBoxUseDefaultTemplateForAll");
            this.checkBoxUseDefaultTemplateForAll.Name = "checkBoxUseDefaultTemplateForAll";
            this.checkBoxUseDefaultTemplateForAll.CheckedChanged += new System.EventHandler(this.checkBoxUseDefaultTemplateForAll_CheckedChanged);
            // 
            // checkBoxEnableGlobalSettings
            // 
            resources.ApplyResources(this.checkBoxEnableGlobalSettings, "checkBoxEnableGlobalSettings");
            this.checkBoxEnableGlobalSettings.Name = "checkBoxEnableGlobalSettings";
            this.checkBoxEnableGlobalSettings.CheckedChanged += new System.EventHandler(this.checkBoxEnableGlobalSettings_CheckedChanged);
            // 
            // FormGlobalSettings
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.checkBoxEnableGlobalSettings);
            this.Controls.Add(this.checkBoxUseDefaultTemplateForAll);
            this.Controls.Add(this.checkBoxShowOnNew);
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.groupBoxDefaultTemplates);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormGlobalSettings";
            this.ShowInTaskbar = false;
            this.groupBoxDefaultTemplates.ResumeLayout(false);
            this.panelAll.ResumeLayout(false);
            this.panelAll.PerformLayout();
            this.panelSingle.ResumeLayout(false);
            this.panelSingle.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
        #endregion


        private OpenFileDialog openFileDialog;
        private string m_sTemplateFolder;

        private void buttonBrowseDefualtForAll_Click(object sender, EventArgs e)
        {
            try
            {
                openFileDialog.InitialDirectory = m_sTemplateFolder;
                if (openFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    textBoxDefaultForAll.Text = openFileDialog.FileName;
                    m_sTemplateFolder = Path.GetDirectoryName(textBoxDefaultForAll.Text);
                }
            }
            catch (Exception excep)
            {
                PushbuttonPub.log.Err("", "", excep);
            }
        }

        private void buttonBrowseDrawing_Click(object sender, EventArgs e)
        {
            try
            {
                openFileDialog.InitialDirectory = m_sTemplateFolder;
                if (openFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    textBoxDefaultDrawing.Text = openFileDialog.FileName;
                    m_sTemplateFolder = Path.GetDirectoryName(textBoxDefaultDrawing.Text);
                }
            }
            catch (Exception excep)
            {
                PushbuttonPub.log.Err("", "", excep);
            }
        }

        private void buttonBrowsePart_Click(object sender, EventArgs e)
        {
            try
            {
                openFileDialog.InitialDirectory = m_sTemplateFolder;
                if (openFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    textBoxDefaultPart.Text = openFileDialog.FileName;
                    m_sTemplateFolder = Path.GetDirectoryName(textBoxDefaultPart.Text);
                }
            }
            catch (Exception excep)
            {
                PushbuttonPub.log.Err("", "", excep);
            }
        }

        private void buttonBrowseAssembly_Click(object sender, EventArgs e)
        {
            try
            {
                openFileDialog.InitialDirectory = m_sTemplateFolder;
                if (openFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    textBoxDefaultAssembly.Text = openFileDialog.FileName;
                    m_sTemplateFolder = Path.GetDirectoryName(textBoxDefaultAssembly.Text);
                }
            }
            catch (Exception excep)
            {
                PushbuttonPub.log.Err("", "", excep);
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            this.SaveSettings();
        }

        private void checkBoxUseDefaultTemplateForAll_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxUseDefaultTemplateForAll.Checked == true)
            {

                panelSingle.Visible = true;
                panelAll.Visible = false;
            }
            else
            {
                panelSingle.Visible = false;
                panelAll.Visible = true;
            }
        }

        private void checkBoxDefaultDrawing_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxDefaultDrawing.Checked)
            {
                textBoxDefaultDrawing.Enabled = true;
                buttonBrowseDrawing.Enabled = true;
            }
            else
            {
                textBoxDefaultDrawing.Text = "";
                textBoxDefaultDrawing.Enabled = false;
                buttonBrowseDrawing.Enabled = false;
            }
        }

        private void checkBoxDefaultPart_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxDefaultPart.Checked)
            {
                textBoxDefaultPart.Enabled = true;
                buttonBrowsePart.Enabled = true;
            }
            else
            {
                textBoxDefaultPart.Text = "";
                textBoxDefaultPart.Enabled = false;
                buttonBrowsePart.Enabled = false;
            }
        }

        private void checkBoxDefaultAssembly_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxDefaultAssembly.Checked)
            {
                textBoxDefaultAssembly.Enabled = true;
                buttonBrowseAssembly.Enabled = true;
            }
            else
            {
                textBoxDefaultAssembly.Text = "";
                textBoxDefaultAssembly.Enabled = false;
                buttonBrowseAssembly.Enabled = false;
            }
        }

        private void checkBoxEnableGlobalSettings_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxEnableGlobalSettings.Checked)
            {
                checkBoxShowOnNew.Enabled = true;
                checkBoxUseDefaultTemplateForAll.Enabled = true;
                groupBoxDefaultTemplates.Enabled = true;
            }
            else
            {
                checkBoxShowOnNew.Enabled = false;
                checkBoxUseDefaultTemplateForAll.Enabled = false;
                groupBoxDefaultTemplates.Enabled = false;
            }
        }
    }
}
