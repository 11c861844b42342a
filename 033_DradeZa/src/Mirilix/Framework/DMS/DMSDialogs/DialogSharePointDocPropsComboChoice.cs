/*
 * Shows a modal dialog in which the user picks one value from a drop-down list, taking its caption
 * and label text from the two-string constructor. Callers fill the list with SetChoices first, may
 * then preselect a value through SelectedChoice, and read the value back after OK.
 */
using System;
using System.Windows.Forms;

namespace Mirilix.Framework.DMS.DMSDialogs
{
    public class DialogSharePointDocPropsComboChoice : Mirilix.Framework.Dialogs.Dialog
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ComboBox comboBoxChoices;
        private System.Windows.Forms.Label labelName;

        public DialogSharePointDocPropsComboChoice()
        {
            InitializeComponent();
        }

        public DialogSharePointDocPropsComboChoice(string pCaption, string pName)
        {
            InitializeComponent();
            this.Text = pCaption;
            labelName.Text = pName;
        }

        public string SelectedChoice
        {
            get
            {
                return comboBoxChoices.Text;
            }
            set
            {
                // A value that is not in the list leaves the current selection as it is.
                try
                {
                    if (comboBoxChoices.Items.Contains(value))
                    {
                        comboBoxChoices.SelectedIndex = comboBoxChoices.Items.IndexOf(value);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Skips element 0, because the caller passes a split type string whose first segment is
        /// the type name. It also drops "__REQUIRED__" entries, so
        /// {"Choice","A","__REQUIRED__","B"} fills the list with A and B.
        /// </summary>
        public void SetChoices(string[] pChoices)
        {
            comboBoxChoices.Items.Clear();
            for (int i = 1; i < pChoices.Length; i++)
            {
                if (pChoices[i] != "__REQUIRED__")
                {
                    comboBoxChoices.Items.Add(pChoices[i]);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogSharePointDocPropsComboChoice));
            this.comboBoxChoices = new System.Windows.Forms.ComboBox();
            this.labelName = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // comboBoxChoices
            // 
            this.comboBoxChoices.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxChoices.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxChoices, "comboBoxChoices");
            this.comboBoxChoices.Name = "comboBoxChoices";
            // 
            // labelName
            // 
            resources.ApplyResources(this.labelName, "labelName");
            this.labelName.Name = "labelName";
            // 
            // DialogSharePointDocPropsComboChoice
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.comboBoxChoices);
            this.Controls.Add(this.labelName);
            this.Name = "DialogSharePointDocPropsComboChoice";
            this.Controls.SetChildIndex(this.labelName, 0);
            this.Controls.SetChildIndex(this.comboBoxChoices, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
