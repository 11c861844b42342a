/*
 * Modal dialog that collects one image resolution in DPI as digit-only text. The constructor
 * builds the controls and then replaces their captions with translated strings. Key presses are
 * filtered to digits and backspace, and Enter triggers OK. Text changes disable OK while the box
 * is empty, and the OK click range-checks the number, keeping the dialog open when the check
 * fails. Callers read ImageDPI after ShowDialog returns.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Admin.Library;
using Mirilix.Core.Brand;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Logger;
using Mirilix.Plugin.Localization;

namespace Mirilix.Admin
{
    /// <summary>
    /// Image resolution entry dialog
    /// </summary>
    public partial class FormImageResAdd : Form
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public FormImageResAdd()
        {
            InitializeComponent();

            // Runs after InitializeComponent so the translated captions overwrite the ones applied
            // from the form's resources.
            LocalizeTextContent();
        }

        /// <summary>
        /// This function helps with the localization.
        /// </summary>
        private void LocalizeTextContent()
        {
            this.Text = CoreLoc.Translated.Text_FormImageResAdd;

            this.buttonCancel.Text = CoreLoc.Translated.ButtonCancel;
            this.buttonOk.Text = CoreLoc.Translated.M_oButtonOK;
            this.labelDPI.Text = CoreLoc.Translated.LabelDPI;            
            this.labelImageResolution.Text = CoreLoc.Translated.LabelImageResolution;
        }

        #region Accessors
        /// <summary>
        /// The entered image resolution.
        /// </summary>
        public string ImageDPI
        {
            get
            {
                // Returns the raw text. After an OK close it has passed the 4 to 3200 check in
                // buttonOk_Click; after Cancel it is unchecked.
                return this.textBoxImageRes.Text;
            }
        }


        #endregion Accessors
        #region Event Handlers

        /// <summary>
        /// This function catches key strokes to restrict which keys are OK to use.  
        /// </summary>
        private void textBoxImageRes_KeyPress(Object sender, KeyPressEventArgs e)
        {
            try
            {
                // Setting Handled drops the character before the text box sees it.
                switch (e.KeyChar)
                {
                    // ENTER will be the OK button                        
                    case (char)13:                        
                        // Enter goes through the OK click, so it runs the same validation as a
                        // mouse click.
                        this.buttonOk.PerformClick();
                        break;

                    // Valid charactors pass through
                    case (char)8:     // Backspace
                    case (char)48:    // 0
                    case (char)49:    // 1
                    case (char)50:    // 2
                    case (char)51:    // 3
                    case (char)52:    // 4
                    case (char)53:    // 5
                    case (char)54:    // 6
                    case (char)55:    // 7
                    case (char)56:    // 8
                    case (char)57:    // 9                        
                        break;

                    // All other keys are invalid for this form                    
                    default:
                        e.Handled = true;
                        break;
                }
            }
            catch (System.Exception)
            {
                e.Handled = true;
            }
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            try
            {
                try
                {
                    int tmp = int.Parse(this.textBoxImageRes.Text);
                    // Accepted range is 4 to 3200 inclusive: 4 and 3200 pass, while 3 or 3201
                    // clear the box and show the error.
                    if (tmp < 4 || tmp > 3200)
                    {                        
                        // Clearing the box fires TextChanged, which disables OK until a new digit
                        // is typed.
                        this.textBoxImageRes.Text = "";
                        string message = string.Format(CoreLoc.Translated.ErrorValidValues, 4, 3200);
                        MessageBox.Show(this, message, AdminConst.APP_NAME, MessageBoxButtons.OK, MessageBoxIcon.Error);                    
                        // buttonOk carries DialogResult.OK, so the form would close after this
                        // handler. Resetting the result to None keeps the dialog open for another
                        // entry.
                        this.DialogResult = DialogResult.None;
                        return;
                    }
                }
                catch( Exception )
                {
                    // int.Parse throws when the digits exceed the int range, for example
                    // 99999999999. That input gets the same message as an out-of-range value.
                    string message = string.Format(CoreLoc.Translated.ErrorValidValues, 4, 3200);
                    MessageBox.Show(this, message, AdminConst.APP_NAME, MessageBoxButtons.OK, MessageBoxIcon.Error);                    
                    textBoxImageRes.Text = "";
                    this.DialogResult = DialogResult.None;
                    return;
                }
                
            }
            catch (Exception)
            {
            }            
        }

        private void textBoxImageRes_TextChanged(object sender, EventArgs e)
        {
            // Only emptiness is checked here; the range check waits for the OK click.
            this.buttonOk.Enabled = textBoxImageRes.Text.Length > 0;
        }
        #endregion Event Handlers
    }
       
}
