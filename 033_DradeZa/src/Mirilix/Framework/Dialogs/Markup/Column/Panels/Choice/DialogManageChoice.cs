/*
 * Edits one choice entry: its item text, a subject, an optional numeric value and a default flag.
 * The subject box is registered for autocompletion in the constructor and unregistered when the
 * form closes. On OK, item text already present in the caller's set is rejected and the dialog
 * stays open. A 10 ms timer focuses and selects the item text once the form has loaded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using DradeZa.Util;
using Redline;

namespace Mirilix.Framework.Dialogs.Markup.Column.Panels.Choice
{
    public class DialogManageChoice : Dialog
    {
        private IContainer f_components = null;

        /// <summary>
        /// Item texts that count as duplicates; lookups use the set's own comparer, and whether the
        /// entry being edited is in it is up to the caller.
        /// </summary>
        private HashSet<string> hashset;

        public DialogManageChoice(HashSet<string> pDuplicateHash)
        {
            InitializeComponent();

            hashset = pDuplicateHash;

            // Paired with the unregister call in onClosing.
            Core.AutoCompleteManager.RegisterTextBox(txtBoxSubject, "Subject"); 

            // The full decimal range allows any value that fits in a decimal, shown to two decimal
            // places.
            numericUpDownValue.Minimum = Decimal.MinValue;
            numericUpDownValue.Maximum = Decimal.MaxValue;
            numericUpDownValue.DecimalPlaces = 2;
        }

        public string Item
        {
            get { return txtBoxItem.Text; }
            set
            {
                txtBoxItem.Text = value;
            }
        }

        public string Subject
        {
            get { return txtBoxSubject.Text; }
            set
            {
                txtBoxSubject.Text = value;
            }
        }

        /// <summary>
        /// Empty means no value is assigned. The value is written as double text using PDFUtil.NFI.
        /// A double keeps about 15 significant digits, so 1234567.89 is written as 1234567.89.
        /// </summary>
        public string NumericValue
        {
            get
            {
                if (checkBoxAssignNumericValue.Checked)
                {
                    // The decimal is converted to double before formatting.
                    return ((double)numericUpDownValue.Value).ToString(PDFUtil.NFI);
                }

                return String.Empty;
            }
            set
            {
                // Null or empty unticks the checkbox, so the getter returns empty again.
                if (String.IsNullOrEmpty(value))
                {
                    checkBoxAssignNumericValue.Checked = false;
                    return;
                }

                checkBoxAssignNumericValue.Checked = true;

                double tmpValue;

                // Text that does not parse leaves the box ticked with its previous number; a
                // parsed value beyond decimal's range makes the decimal cast throw
                // OverflowException.
                if (double.TryParse(value, NumberStyles.Float, PDFUtil.NFI, out tmpValue))
                {
                    numericUpDownValue.Value = (decimal)tmpValue;
                }
            }
        }

        public bool Default
        {
            get { return checkBoxDefault.Checked; }
            set
            {
                checkBoxDefault.Checked = value;
            }
        }

        protected override void OnLoad(EventArgs pArgs)
        {
            base.OnLoad(pArgs);

            Timer tmpTimer = new Timer();
            tmpTimer.Interval = 10;
            tmpTimer.Tick += new System.EventHandler(onLoaded);
            tmpTimer.Start();
        }

        /// <summary>
        /// Unregisters the subject box so the autocomplete manager drops it when the dialog closes.
        /// </summary>
        private void onClosing(object pSender, System.Windows.Forms.FormClosingEventArgs pArgs)
        {
            Core.AutoCompleteManager.UnregisterTextBox(txtBoxSubject);
        }

        /// <summary>
        /// The number box is enabled only while a value is to be assigned, including after the
        /// NumericValue setter changes the checkbox.
        /// </summary>
        private void checkBoxAssignNumericValue_CheckedChanged(object sender, EventArgs e)
        {
            numericUpDownValue.Enabled = checkBoxAssignNumericValue.Checked;
        }

        protected override void Dispose(bool pDisposing)
        {
            if (pDisposing && (f_components != null))
            {
                f_components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogManageChoice));
            this.labelItem = new System.Windows.Forms.Label();
            this.txtBoxItem = new System.Windows.Forms.TextBox();
            this.labelSubject = new System.Windows.Forms.Label();
            this.txtBoxSubject = new System.Windows.Forms.TextBox();
            this.checkBoxAssignNumericValue = new System.Windows.Forms.CheckBox();
            this.numericUpDownValue = new System.Windows.Forms.NumericUpDown();
            this.labelDescription = new System.Windows.Forms.Label();
            this.checkBoxDefault = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownValue)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new System.EventHandler(this.onOkSelected);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // labelItem
            // 
            resources.ApplyResources(this.labelItem, "labelItem");
            this.labelItem.Name = "labelItem";
            // 
            // txtBoxItem
            // 
            resources.ApplyResources(this.txtBoxItem, "textBoxItem");
            this.txtBoxItem.Name = "textBoxItem";
            // 
            // labelSubject
            // 
            resources.ApplyResources(this.labelSubject, "labelSubject");
            this.labelSubject.Name = "labelSubject";
            // 
            // txtBoxSubject
            // 
            resources.ApplyResources(this.txtBoxSubject, "textBoxSubject");
            this.txtBoxSubject.Name = "textBoxSubject";
            // 
            // checkBoxAssignNumericValue
            // 
            resources.ApplyResources(this.checkBoxAssignNumericValue, "checkBoxAssignNumericValue");
            this.checkBoxAssignNumericValue.Name = "checkBoxAssignNumericValue";
            this.checkBoxAssignNumericValue.UseVisualStyleBackColor = true;
            this.checkBoxAssignNumericValue.CheckedChanged += new System.EventHandler(this.checkBoxAssignNumericValue_CheckedChanged);
            // 
            // numericUpDownValue
            // 
            resources.ApplyResources(this.numericUpDownValue, "numericUpDownValue");
            this.numericUpDownValue.Name = "numericUpDownValue";
            // 
            // labelDescription
            // 
            resources.ApplyResources(this.labelDescription, "labelDescription");
            this.labelDescription.Name = "labelDescription";
            // 
            // checkBoxDefault
            // 
            resources.ApplyResources(this.checkBoxDefault, "checkBoxDefault");
            this.checkBoxDefault.Name = "checkBoxDefault";
            this.checkBoxDefault.UseVisualStyleBackColor = true;
            // 
            // DialogManageChoice
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.labelDescription);
            this.Controls.Add(this.txtBoxItem);
            this.Controls.Add(this.txtBoxSubject);
            this.Controls.Add(this.labelItem);
            this.Controls.Add(this.labelSubject);
            this.Controls.Add(this.checkBoxAssignNumericValue);
            this.Controls.Add(this.numericUpDownValue);
            this.Controls.Add(this.checkBoxDefault);
            this.Name = "DialogManageChoice";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.onClosing);
            this.Controls.SetChildIndex(this.checkBoxDefault, 0);
            this.Controls.SetChildIndex(this.numericUpDownValue, 0);
            this.Controls.SetChildIndex(this.checkBoxAssignNumericValue, 0);
            this.Controls.SetChildIndex(this.labelSubject, 0);
            this.Controls.SetChildIndex(this.labelItem, 0);
            this.Controls.SetChildIndex(this.txtBoxSubject, 0);
            this.Controls.SetChildIndex(this.txtBoxItem, 0);
            this.Controls.SetChildIndex(this.labelDescription, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownValue)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Label labelItem;
        private TextBox txtBoxItem;
        private Label labelSubject;
        private TextBox txtBoxSubject;
        private CheckBox checkBoxAssignNumericValue;
        private NumericUpDown numericUpDownValue;
        private Label labelDescription;
        private CheckBox checkBoxDefault;

        /// <summary>
        /// Stops the timer on its first tick, then selects the item text so typing replaces it.
        /// </summary>
        private void onLoaded(object pSender, EventArgs pE)
        {
            (pSender as Timer).Stop();

            txtBoxItem.Focus();
            txtBoxItem.SelectAll();
        }

        /// <summary>
        /// With {"Red"} in the set, "Red" is rejected and setting DialogResult to None keeps the
        /// dialog open; an empty item passes unless the set contains "".
        /// </summary>
        private void onOkSelected(object pSender, EventArgs pArgs)
        {
            if (hashset.Contains(Item))
            {
                Core.DoErrorMessage(Properties.Resources.ErrStrChoiceItemMustBeUnique);
                DialogResult = DialogResult.None;
            }
        }
    }
}
