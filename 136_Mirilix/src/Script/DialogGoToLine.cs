/*
 * Provides a Windows Forms dialog that moves the caret of a ScriptEditBox to a chosen line. Init
 * must be called before the dialog is shown: it stores the edit box, sets the number range from
 * the box's line count and starts the value at the caret's line. The OK handler turns the shown
 * 1-based number into a 0-based line index and places the caret at the start of that line with no
 * selection.
 */
using Mirilix.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Script
{
    /// <summary>
    /// Dialog used for Goto a line in a script.
    /// </summary>
    public class DialogGoToLine : Form
    {
        /// <summary>
        /// The edit box is null until Init sets it, and OnButtonOk uses it without a null check.
        /// </summary>
        private ScriptEditBox   m_oScriptEditBox;
        private IContainer      m_oComponents;
        private Label           labelLineNumber;
        private NumericUpDown   numericUpDownLineNumber;
        private Button          buttonOk;
        private Button          buttonCancel;

        /// <summary>Constructor.</summary>
        public DialogGoToLine()
        {
            this.InitializeComponent();
            this.m_oScriptEditBox = null;
        }

        /// <summary>Initialize dialog.</summary>
        /// <param name="pScriptEditBox">ScriptEditBox object that has a scriptable container.</param>
        public void Init(ScriptEditBox pScriptEditBox)
        {
            this.m_oScriptEditBox = pScriptEditBox;

            Int32 oCnt = this.m_oScriptEditBox.Lines.Length;

            if (oCnt > 0)
            {
                // The label shows the allowed range, for example "(1-40):" for a script with 40
                // lines.
                this.labelLineNumber.Text               = Resources.StrLineNumber + "(1-" + oCnt.ToString() + "):";

                this.numericUpDownLineNumber.Minimum    = 1;
                this.numericUpDownLineNumber.Maximum    = oCnt;
                // GetLineFromCharIndex is 0-based, so 1 is added. For example, a caret on the
                // third line gives 2, which is shown as 3.
                this.numericUpDownLineNumber.Value      = this.m_oScriptEditBox.GetLineFromCharIndex(this.m_oScriptEditBox.SelectionStart) + 1;
            }
            else
            {
                this.labelLineNumber.Text               = Resources.StrLineNumber + ":";

                // With no lines, the range is 0 to 1, so the value can still be set to 0.
                this.numericUpDownLineNumber.Minimum    = 0;
                this.numericUpDownLineNumber.Maximum    = 1;
            }
        }


        /// <summary>Moves the caret to the start of the chosen line.</summary>
        private void OnButtonOk(Object sender, EventArgs e)
        {
            Int32 oLine = (Int32)this.numericUpDownLineNumber.Value;

            // Only positive values are decremented, so a value of 0 goes to line index 0 instead
            // of -1.
            if (oLine > 0)
                oLine--;

            // The caret is placed at the first character of the line, and the selection length is
            // set to 0 so nothing is left selected.
            this.m_oScriptEditBox.SelectionStart    = this.m_oScriptEditBox.GetFirstCharIndexFromLine(oLine);
            this.m_oScriptEditBox.SelectionLength   = 0;
        }

        /// <summary>Clean up any resources being used.</summary>
        protected override void Dispose(Boolean disposing)
        {
            if (disposing && (this.m_oComponents != null))
                this.m_oComponents.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sizes, positions and texts come from the form's resources through
        /// ComponentResourceManager. The OK and Cancel buttons are set as the accept and cancel
        /// buttons, so Enter and Escape act like clicking them.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager componentResourceManager = new ComponentResourceManager( typeof( DialogGoToLine ) );

            this.labelLineNumber = new Label();
            this.numericUpDownLineNumber = new NumericUpDown();
            this.buttonOk = new Button();
            this.buttonCancel = new Button();

            ((ISupportInitialize)(this.numericUpDownLineNumber)).BeginInit();
            this.SuspendLayout();

            //
            // labelLineNumber
            //
            componentResourceManager.ApplyResources( this.labelLineNumber, "labelLineNumber" );
            this.labelLineNumber.Name = "labelLineNumber";

            //
            // numericUpDownLineNumber
            //
            componentResourceManager.ApplyResources( this.numericUpDownLineNumber, "numericUpDownLineNumber" );
            this.numericUpDownLineNumber.Name = "numericUpDownLineNumber";

            //
            // buttonOk
            //
            componentResourceManager.ApplyResources( this.buttonOk, "buttonOk" );
            this.buttonOk.DialogResult  = DialogResult.OK;
            this.buttonOk.Name          = "buttonOk";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new EventHandler(this.OnButtonOk);

            //
            // buttonCancel
            //
            componentResourceManager.ApplyResources( this.buttonCancel, "buttonCancel" );
            this.buttonCancel.DialogResult  = DialogResult.Cancel;
            this.buttonCancel.Name          = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;

            //
            // DialogGoToLine
            //
            this.AcceptButton       = this.buttonOk;
            componentResourceManager.ApplyResources( this, "$this" );
            this.AutoScaleMode      = AutoScaleMode.Font;
            this.CancelButton       = this.buttonCancel;
            this.Controls.Add( this.buttonCancel );
            this.Controls.Add( this.buttonOk );
            this.Controls.Add( this.numericUpDownLineNumber );
            this.Controls.Add( this.labelLineNumber );
            this.FormBorderStyle    = FormBorderStyle.FixedDialog;
            this.MaximizeBox        = false;
            this.MinimizeBox        = false;
            this.Name               = "DialogGoToLine";
            this.ShowIcon           = false;
            this.ShowInTaskbar      = false;

            ((ISupportInitialize)(this.numericUpDownLineNumber)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
