using System;
using System.Windows.Forms;

namespace Server_Config_Tool
{
    /// <summary>
    /// Dialog for editing one plugin set statement of a watched folder: the plugin, the setting's
    /// name, its value and whether the plugin restores the setting after the job. The settings
    /// below are shown with display text; the Translate methods map the plugin's values to that
    /// text on load, the Reverse methods map it back before saving.
    /// </summary>
    public class FormSubSet : ASub
    {
        #region Variables
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labelPlugin;
        private System.Windows.Forms.ComboBox comboBoxPlugin;
        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.Label labelValue;
        private System.Windows.Forms.TextBox textBoxValue;
        private System.Windows.Forms.CheckBox checkBoxRestore;

        // AutoCAD's plot types, by their value.
        private static readonly string[,] s_aPlotType = {
            { "0", "Display" }, { "1", "Extents" }, { "2", "Limits" },
            { "3", "View" }, { "4", "Window" }, { "5", "Layout" } };
        // Excel's comment print locations, by their value.
        private static readonly string[,] s_aPrintComments = {
            { "-4142", "None" }, { "1", "At end of sheet" }, { "16", "As displayed on sheet" } };
        // Excel's cell error print modes, by their value.
        private static readonly string[,] s_aPrintCellErrors = {
            { "0", "displayed" }, { "1", "<blank>" }, { "2", "--" }, { "3", "#N/A" } };
        // PowerPoint's print output types, by their value.
        private static readonly string[,] s_aOutputType = {
            { "0", "Slides" }, { "1", "Handouts (1 slide per page)" }, { "2", "Handouts (2 slides per page)" },
            { "3", "Handouts (3 slides per page)" }, { "4", "Handouts (4 slides per page)" },
            { "5", "Handouts (6 slides per page)" }, { "6", "Handouts (9 slides per page)" },
            { "7", "Outline" }, { "8", "Notes Pages" }, { "9", "Build Slides" } };
        #endregion

        public FormSubSet(float pDpiFactor)
        {
            InitializeComponent();

            int width = (int)(300f * pDpiFactor);
            int height = (int)(140f * pDpiFactor);

            this.ClientSize = new System.Drawing.Size(width, height);
        }

        #region Properties
        public String Plugin
        {
            get { return this.comboBoxPlugin.Text; }
            set { this.comboBoxPlugin.Text = value; }
        }

        public String SetName
        {
            get { return this.textBoxName.Text; }
            set { this.textBoxName.Text = value; }
        }

        public String Value
        {
            get { return this.textBoxValue.Text; }
            set { this.textBoxValue.Text = value; }
        }

        public bool Restore
        {
            get { return this.checkBoxRestore.Checked; }
            set { this.checkBoxRestore.Checked = value; }
        }
        #endregion

        #region Translation
        public static String TranslatePlotType(String pValue)
        {
            return Translate(s_aPlotType, pValue, 0, 1);
        }

        public static String TranslatePlotTypeReverse(String pText)
        {
            return Translate(s_aPlotType, pText, 1, 0);
        }

        public static String TranslatePrintComments(String pValue)
        {
            return Translate(s_aPrintComments, pValue, 0, 1);
        }

        public static String TranslatePrintCommentsReverse(String pText)
        {
            return Translate(s_aPrintComments, pText, 1, 0);
        }

        public static String TranslatePrintCellErrors(String pValue)
        {
            return Translate(s_aPrintCellErrors, pValue, 0, 1);
        }

        public static String TranslatePrintCellErrorsReverse(String pText)
        {
            return Translate(s_aPrintCellErrors, pText, 1, 0);
        }

        public static String TranslateOutputType(String pValue)
        {
            return Translate(s_aOutputType, pValue, 0, 1);
        }

        public static String TranslateOutputTypeReverse(String pText)
        {
            return Translate(s_aOutputType, pText, 1, 0);
        }

        // A value found in the from column gives the same row's to column; anything else (an
        // entry typed by hand) is kept as it is.
        private static String Translate(string[,] pTable, String pText, int pFrom, int pTo)
        {
            for (int i = 0; i < pTable.GetLength(0); i++)
            {
                if (pTable[i, pFrom] == pText)
                    return pTable[i, pTo];
            }
            return pText;
        }
        #endregion

        protected override void buttonOK_Click(object sender, EventArgs e)
        {
            if (this.comboBoxPlugin.Text == "" || this.textBoxName.Text == "")
            {
                this.DialogResult = DialogResult.None;
                MessageBox.Show(this, "The plugin and the name cannot be blank!", "Set Editor Error");
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelPlugin = new System.Windows.Forms.Label();
            this.comboBoxPlugin = new System.Windows.Forms.ComboBox();
            this.labelName = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.labelValue = new System.Windows.Forms.Label();
            this.textBoxValue = new System.Windows.Forms.TextBox();
            this.checkBoxRestore = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            //
            // labelPlugin
            //
            this.labelPlugin.AutoSize = true;
            this.labelPlugin.Location = new System.Drawing.Point(12, 15);
            this.labelPlugin.Name = "labelPlugin";
            this.labelPlugin.Text = "Plugin:";
            //
            // comboBoxPlugin
            //
            this.comboBoxPlugin.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxPlugin.Items.AddRange(new object[] { "AutoCAD.Plugin" });
            this.comboBoxPlugin.Location = new System.Drawing.Point(70, 12);
            this.comboBoxPlugin.Name = "comboBoxPlugin";
            this.comboBoxPlugin.Size = new System.Drawing.Size(336, 21);
            this.comboBoxPlugin.TabIndex = 0;
            //
            // labelName
            //
            this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(12, 42);
            this.labelName.Name = "labelName";
            this.labelName.Text = "Name:";
            //
            // textBoxName
            //
            this.textBoxName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxName.Location = new System.Drawing.Point(70, 39);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new System.Drawing.Size(336, 20);
            this.textBoxName.TabIndex = 1;
            //
            // labelValue
            //
            this.labelValue.AutoSize = true;
            this.labelValue.Location = new System.Drawing.Point(12, 68);
            this.labelValue.Name = "labelValue";
            this.labelValue.Text = "Value:";
            //
            // textBoxValue
            //
            this.textBoxValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxValue.Location = new System.Drawing.Point(70, 65);
            this.textBoxValue.Name = "textBoxValue";
            this.textBoxValue.Size = new System.Drawing.Size(336, 20);
            this.textBoxValue.TabIndex = 2;
            //
            // checkBoxRestore
            //
            this.checkBoxRestore.AutoSize = true;
            this.checkBoxRestore.Location = new System.Drawing.Point(70, 92);
            this.checkBoxRestore.Name = "checkBoxRestore";
            this.checkBoxRestore.TabIndex = 3;
            this.checkBoxRestore.Text = "Restore after the job";
            //
            // FormSubSet
            //
            this.Controls.Add(this.labelPlugin);
            this.Controls.Add(this.comboBoxPlugin);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.textBoxName);
            this.Controls.Add(this.labelValue);
            this.Controls.Add(this.textBoxValue);
            this.Controls.Add(this.checkBoxRestore);
            this.Name = "FormSubSet";
            this.Text = "Set Editor";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
