namespace Mirilix.Core.Utilities.UI
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Support;

    /// <summary>
    /// Summary description for BBInputBox.
    /// </summary>
    public class BBInputBox : Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;
        /// <summary>
        /// These controls are protected so derived dialogs can reach them.
        /// </summary>
        protected Button buttonCancel;
        protected Button buttonOK;
        protected TextBox textBoxInput;
        protected Label labelStatement;
        
        /// <summary>
        /// Default constructor
        /// </summary>
        public BBInputBox()
        {
            this.InitializeComponent();
        } // BBInputBox()


        /// <summary>
        /// Constructor with Form/Dialog caption text
        /// </summary>
        /// <param name="pCaption"></param>
        public BBInputBox(string pCaption)
        {
            this.InitializeComponent();
            // InitializeComponent must run first. The properties set after it use the controls it
            // creates.
            this.Text = pCaption;
        } // BBInputBox()


        /// <summary>
        /// Constructor with Form/Dialog caption and input box statement text
        /// </summary>
        /// <param name="pCaption"></param>
        /// <param name="pStatement"></param>
        public BBInputBox(string pCaption, string pStatement)
        {
            this.InitializeComponent();
            this.Text = pCaption;
            this.Statement = pStatement;
        } // BBInputBox()


        /// <summary>
        /// Constructor with Form/Dialog caption and input box statement text and password mask ability
        /// </summary>
        /// <param name="pCaption"></param>
        /// <param name="pStatement"></param>
        /// <param name="pUsePasswordChar"></param>
        public BBInputBox(string pCaption, string pStatement, bool pUsePasswordChar)
        {
            this.InitializeComponent();
            this.Text = pCaption;
            this.Statement = pStatement;
            // UseSystemPasswordChar masks the input with the system password character.
            this.UseSystemPasswordChar = pUsePasswordChar;
        } // BBInputBox()


        /// <summary>
        /// Gets/sets the statement text
        /// </summary>
        public string Statement
        {
            get
            { 
                return this.labelStatement.Text;
            } // get
            set
            {
                this.labelStatement.Text = value;
                // Integer division gives the number of whole lines beyond the first, and 2 lines
                // are added as margin. For example, width 600 in a 200-wide label with height 15
                // gives (3 + 2) * 15 = 75. The label width must not be zero.
                Size oSizeNeeded = DrawingUtil.MeasureText(this.Font, value, this.labelStatement.Width, TextFormatFlags.Default);
                int nHeightNeeded = (int)((oSizeNeeded.Width / this.labelStatement.Width + 2) * oSizeNeeded.Height);
                // The dialog only grows. Shorter text never shrinks the label or the form.
                if (this.labelStatement.Height < nHeightNeeded)
                {
                    // The form grows by the same amount as the label, so the other controls keep
                    // their space.
                    this.Height += (nHeightNeeded - this.labelStatement.Height);
                    this.labelStatement.Height = nHeightNeeded;
                } // if
            } // set
        } // Statement


        /// <summary>
        /// Gets/sets the input box text
        /// </summary>
        public string Value
        {
            get
            { 
                return this.textBoxInput.Text;
            } // get
            set
            {
                this.textBoxInput.Text = value;
            } // set
        } // Value


        /// <summary>
        /// Gets/sets whether or not to use the system password character
        /// </summary>
        public bool UseSystemPasswordChar
        { 
            get
            {
                return this.textBoxInput.UseSystemPasswordChar;
            } // get
            set
            {
                this.textBoxInput.UseSystemPasswordChar = value;
            } // set
        } // UseSystemPasswordChar


        /// <summary>
        /// Event handler for KeyDown in the input TextBox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBoxInput_KeyDown(object sender, KeyEventArgs e)
        {
            // if CR and OK is enabled then we can close like the user clicked the OK button
            if (e.KeyCode == Keys.Return && this.buttonOK.Enabled)
            {
                // Enter acts as OK only while OK is enabled, that is, while there is text. The
                // handler ignores its arguments, so nulls are passed.
                this.buttonOK_Click(null, null);
            } // if
        } // textBoxInput_KeyDown() 


        /// <summary>
        /// Event handler for TextChanged in the input TextBox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBoxInput_TextChanged(object sender, EventArgs e)
        {
            // OK is only available when there is some input
            if (string.IsNullOrEmpty(this.textBoxInput.Text))
            {
                // Any change that empties the box, including setting Value to an empty string,
                // disables OK.
                this.buttonOK.Enabled = false;
            }
            else
            {
                this.buttonOK.Enabled = true;
            } // else
        } // textBoxInput_TextChanged()


        /// <summary>
        /// Click event handler for the OK button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes the form when it is shown modally.
            this.DialogResult = DialogResult.OK;
        } // buttonOK_Click()


        /// <summary>
        /// Clean up any resources used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is never created in InitializeComponent, so it may be null.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            } // if

            base.Dispose(disposing);
        } // Dispose ()


        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager oResources = new System.ComponentModel.ComponentResourceManager(typeof(BBInputBox));
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.textBoxInput = new System.Windows.Forms.TextBox();
            this.labelStatement = new System.Windows.Forms.Label();
            this.SuspendLayout();

            // buttonCancel
            oResources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";

            // buttonOK
            oResources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);

            // textBoxInput
            oResources.ApplyResources(this.textBoxInput, "textBoxInput");
            this.textBoxInput.Name = "textBoxInput";
            this.textBoxInput.TextChanged += new System.EventHandler(this.textBoxInput_TextChanged);
            this.textBoxInput.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxInput_KeyDown);

            // labelStatement
            oResources.ApplyResources(this.labelStatement, "labelStatement");
            this.labelStatement.Name = "labelStatement";

            // BBInputBox
            oResources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.labelStatement);
            this.Controls.Add(this.textBoxInput);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Name = "BBInputBox";
            this.ShowIcon = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        } // InitializeComponent() 

        #endregion

    } // class: BBInputBox
} // namespace: Mirilix.Core.Utilities.UI
