/*
 * Option panel for a checkmark column that stores the default state under "DefaultValue" as "True"
 * or "False". Combo index 0 means true and index 1 means false; the constructor starts at false,
 * and LoadData changes it only when the key holds text that parses as a boolean.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;

namespace Mirilix.Framework.Dialogs.Markup.Column.Panels
{
    public class ColumnPanelCheckmark : AColumnPanel
    {
        public ColumnPanelCheckmark()
        {
            InitializeComponent();

            // Index 1 (false) is the default when the dictionary gives no usable value.
            comboBoxDefault.SelectedIndex = 1;
        }

        public override void LoadData(Dictionary<string, string> pData)
        {
            string defaultValueStr = null;
            bool defaultValue = false;

            // A missing key or text that does not parse leaves the current selection unchanged.
            if (pData.TryGetValue("DefaultValue", out defaultValueStr)
                && Boolean.TryParse(defaultValueStr, out defaultValue))
            {
                comboBoxDefault.SelectedIndex = (defaultValue ? 0 : 1);
            }
        }

        public override bool SaveData(Dictionary<string, string> pData)
        {
            // bool.ToString writes "True" or "False", which Boolean.TryParse in LoadData reads
            // back; the panel always accepts.
            pData["DefaultValue"] = (comboBoxDefault.SelectedIndex == 0).ToString();
            return true;
        }

        protected override void Dispose(bool pDisposing)
        {
            if (pDisposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(pDisposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColumnPanelCheckmark));
            this.labelDefault = new System.Windows.Forms.Label();
            this.comboBoxDefault = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // labelDefault
            // 
            resources.ApplyResources(this.labelDefault, "labelDefault");
            this.labelDefault.Name = "labelDefault";
            // 
            // comboBoxDefault
            // 
            this.comboBoxDefault.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDefault.FormattingEnabled = true;
            this.comboBoxDefault.Items.AddRange(new object[] {
            resources.GetString("comboBoxDefault.Items"),
            resources.GetString("comboBoxDefault.Items1")});
            resources.ApplyResources(this.comboBoxDefault, "comboBoxDefault");
            this.comboBoxDefault.Name = "comboBoxDefault";
            // 
            // ColumnPanelCheckmark
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.comboBoxDefault);
            this.Controls.Add(this.labelDefault);
            this.Name = "ColumnPanelCheckmark";
            this.ResumeLayout(false);

        }

        #endregion

        private IContainer components = null;
        private Label labelDefault;
        private ComboBox comboBoxDefault;
    }
}
