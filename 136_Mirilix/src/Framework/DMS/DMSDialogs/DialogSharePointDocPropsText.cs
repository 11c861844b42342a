/*
 * Edits one text or numeric property value with a length cap and optional range checks. KeyDown
 * decides whether the next key press is a delete or a Control shortcut. KeyPress then blocks
 * typing at the cap and, in number mode, anything but digits and '.'. TextChanged trims text that
 * still exceeds the cap, such as pasted text. buttonOK_Click parses numbers, scales money values,
 * checks them against the ranges from SetValidationRanges and keeps the dialog open on failure;
 * callers set Value and the ranges before showing it and read Value afterwards.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs;

namespace Mirilix.Framework.DMS.DMSDialogs
{
    public class DialogSharePointDocPropsText : Dialog
    {
        /// <summary>
        /// Set while TextChanged trims the text, so the assignment it makes does not run the check
        /// again.
        /// </summary>
        private bool _suppressTextChanged;
        /// <summary>
        /// Set by KeyDown for the key press that follows it.
        /// </summary>
        private bool _allowCharDeletes;
        private bool _isNumber;
        private decimal? _lowRange;
        private decimal? _highRange;
        private bool _isMoney;
        private int _maxLength;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.TextBox textBoxFieldValue;

        public DialogSharePointDocPropsText()
        {
            InitializeComponent();
        }

        public DialogSharePointDocPropsText(string pCaption, string pName, int pMaxLength, bool pNumber = false)
        {
            InitializeComponent();
            
            Text = pCaption;
            labelName.Text = pName;
            _maxLength = pMaxLength;
            _suppressTextChanged = false;
            _allowCharDeletes = false;
            _isNumber = pNumber;
        }

        /// <summary>
        /// Setting Value raises TextChanged, so a value longer than the cap is trimmed.
        /// </summary>
        internal string Value
        {
            get { return textBoxFieldValue.Text; }
            set { textBoxFieldValue.Text = value; }
        }

        internal void SetValidationRanges(bool pIsMoney, decimal? pLowRange, decimal? pHighRange)
        {
            _isMoney = pIsMoney;
            _lowRange = pLowRange;
            _highRange = pHighRange;
        }

        // **************************
        //  Event Handlers
        //

        private void textBoxFieldValue_TextChanged(object sender, EventArgs e)
        {
            if (_suppressTextChanged) { return; }
            
            // Trims to the cap: with a cap of 5, pasting abcdefg leaves abcde.
            if (textBoxFieldValue.Text.Length > _maxLength)
            {
                _suppressTextChanged = true;
                textBoxFieldValue.Text = textBoxFieldValue.Text.Substring(0, _maxLength);
                _suppressTextChanged = false;
            }
        }

        private void textBoxFieldValue_KeyDown(object sender, KeyEventArgs e)
        {
            _allowCharDeletes = false;
            // Only Control on its own counts, because the whole modifier set must equal Control;
            // Control with Shift or Alt does not.
            if (ModifierKeys == Keys.Control)
            {
                _allowCharDeletes = true;
            }
            if (e.KeyCode == Keys.Back || e.KeyCode == Keys.Delete)
            {
                _allowCharDeletes = true;
            }
        }

        private void textBoxFieldValue_KeyPress(object sender, KeyPressEventArgs e)
        {
            // At the cap, every typed character is rejected unless KeyDown marked a delete or a
            // Control key.
            if (_allowCharDeletes == false && textBoxFieldValue.Text.Length == _maxLength)
            {
                e.Handled = true;
                return;
            }

            // Number mode accepts only digits and '.', so signs and any other separators are
            // rejected as typed.
            if (_allowCharDeletes == false && _isNumber && !Char.IsDigit(e.KeyChar) && e.KeyChar != '.') 
            {
                e.Handled = true;
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (_isNumber)
            {
                // An empty field passes without any check.
                if (textBoxFieldValue.Text != "")
                {
                    decimal value;
                    // Parsing uses the invariant culture, so '.' is always the decimal separator.
                    if (Decimal.TryParse(textBoxFieldValue.Text, NumberStyles.Number, CultureInfo.InvariantCulture, out value))
                    {
                        if (_isMoney)
                        {
                            // Money values are divided by 100 only for the range checks, so 1250
                            // is checked as 12.50. Value still returns the typed text.
                            value = value / 100;
                        }

                        // With both bounds, the value must lie within them inclusive. With one
                        // bound, only that side is checked; with none, any parsed number passes.
                        if (_lowRange.HasValue && _highRange.HasValue)
                        {
                            if (value < _lowRange || value > _highRange)
                            {
                                Redline.Core.DoErrorMessage(String.Format(Properties.Resources.ErrStrSharePointDocPropertiesNumOutOfRange, Redline.Globals.strE, _lowRange, Redline.Globals.strDash, Redline.Globals.strDash, _highRange, Redline.Globals.strDotCring));
                                // Setting DialogResult to None stops this click from closing the
                                // dialog, leaving the user to correct the value.
                                this.DialogResult = DialogResult.None;
                                return;
                            }
                        }
                        else if (_lowRange.HasValue)
                        {
                            if (value < _lowRange)
                            {
                                Redline.Core.DoErrorMessage(String.Format(Properties.Resources.ErrStrSharePointDocPropertiesNumTooLow, Redline.Globals.strE, _lowRange, Redline.Globals.strDotCring));
                                this.DialogResult = DialogResult.None;
                                return;
                            }
                        }
                        else if (_highRange.HasValue)
                        {
                            if (value > _highRange)
                            {
                                Redline.Core.DoErrorMessage(String.Format(Properties.Resources.ErrStrSharePointDocPropertiesNumTooHigh, Redline.Globals.strE, _highRange, Redline.Globals.strDotCring));
                                this.DialogResult = DialogResult.None;
                                return;
                            }
                        } 
                    }
                    else
                    {
                        // Text that does not parse as a number also shows an error and keeps the
                        // dialog open.
                        Redline.Core.DoErrorMessage(Properties.Resources.ErrStrSharePointDocPropertiesNumInvalid);
                        this.DialogResult = DialogResult.None;
                    }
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

        /// <summary>
        /// Builds the controls from resources and hooks buttonOK_Click to the inherited OK button,
        /// along with the text box's TextChanged, KeyDown and KeyPress handlers.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogSharePointDocPropsText));
            this.labelName = new System.Windows.Forms.Label();
            this.textBoxFieldValue = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // labelName
            // 
            resources.ApplyResources(this.labelName, "labelName");
            this.labelName.Name = "labelName";
            // 
            // textBoxFieldValue
            // 
            resources.ApplyResources(this.textBoxFieldValue, "textBoxFieldValue");
            this.textBoxFieldValue.Name = "textBoxFieldValue";
            this.textBoxFieldValue.TextChanged += new System.EventHandler(this.textBoxFieldValue_TextChanged);
            this.textBoxFieldValue.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxFieldValue_KeyDown);
            this.textBoxFieldValue.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxFieldValue_KeyPress);
            // 
            // DialogSharePointDocPropsText
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.textBoxFieldValue);
            this.Controls.Add(this.labelName);
            this.Name = "DialogSharePointDocPropsText";
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.labelName, 0);
            this.Controls.SetChildIndex(this.textBoxFieldValue, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
