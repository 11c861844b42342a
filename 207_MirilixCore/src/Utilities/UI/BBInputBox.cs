using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Core.Utilities.UI
{
    /// <summary>
    /// Dialog that prompts the user for a single line of text.
    /// </summary>
    public class BBInputBox : System.Windows.Forms.Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        protected Button buttonCancel;
        protected Button buttonOK;
        protected TextBox textBoxInput;
        protected Label labelStatement;

        // *** CTOR: BBInputBox ***
        public BBInputBox()
        {
            // Required for Windows Form Designer support
            InitializeComponent();
        }

        public BBInputBox( String pCaption )
        {
            // Required for Windows Form Designer support
            InitializeComponent();
            this.Text = pCaption;
        }

        public BBInputBox( String pCaption, String pStatement )
        {
            // Required for Windows Form Designer support
            InitializeComponent();
            this.Text = pCaption;
            // The Statement setter measures against the label's width and may grow the form. It
            // therefore has to run after InitializeComponent has created the controls.
            this.Statement = pStatement;
        }

        public BBInputBox( String pCaption, String pStatement, Boolean pUsePasswordChar )
        {
            // Required for Windows Form Designer support
            InitializeComponent();
            this.Text = pCaption;
            this.Statement = pStatement;
            this.UseSystemPasswordChar = pUsePasswordChar;
        }


        // *** PROPERTY: Statement ***
        /// <summary>
        /// The statement displayed above the input field
        /// </summary>
        /// <value>Statement text</value>
        public String Statement
        {
            set
            {
                this.labelStatement.Text = value;

                // Check that the text will fit in the label, if not we are going to have to resize the window;
                Size oSize = Mirilix.Core.Utilities.UI.Support.DrawingUtil.MeasureText( this.Font, value, labelStatement.Width, TextFormatFlags.Default );
                // Integer division applies here, and the result is in pixels, not lines. For
                // example, a measured width of 600, a label width of 250 and a height of 15 give
                // (2 + 2) * 15 = 60.
                int nLinesRequired = ( ( oSize.Width / labelStatement.Width ) + 2 ) * oSize.Height; // give a little for word-wrap
                if( nLinesRequired > labelStatement.Height )
                {
                    // The form grows by exactly the label's increase. Neither of them ever
                    // shrinks, so a shorter statement set later keeps the larger size.
                    this.Height += ( nLinesRequired - labelStatement.Height );
                    labelStatement.Height = nLinesRequired;
                }
            }

            get
            {
                return this.labelStatement.Text;
            }
        }

        // *** PROPERTY: Value ***
        /// <summary>
        /// The value that was input
        /// </summary>
        /// <value>User Entered Value</value>
        public String Value
        {
            get
            {
                return this.textBoxInput.Text;
            }
            set
            {
                this.textBoxInput.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the system password character should be used
        /// </summary>
        /// <value>System Password Character</value>
        public bool UseSystemPasswordChar
        {
            get
            {
                return textBoxInput.UseSystemPasswordChar;
            }
            set
            {
                textBoxInput.UseSystemPasswordChar = value;
            }
        }

        // *** TextInput changed ***
        private void textBoxInput_TextChanged( object sender, System.EventArgs e )
        {
            // OK is disabled while the box is empty. This handler runs only when the text changes,
            // so the initial state comes from the resources.
            if( string.IsNullOrEmpty( textBoxInput.Text ) )
                buttonOK.Enabled = false;
            else
                buttonOK.Enabled = true;
        }

        private void textBoxInput_KeyDown( object sender, KeyEventArgs e )
        {
            // The form sets no AcceptButton, so Enter is handled here. It accepts only while OK is
            // enabled, which means empty input can't be confirmed from the keyboard.
            if( e.KeyCode == Keys.Enter )
            {
                if( buttonOK.Enabled )
                {
                    // The handler ignores its arguments, so null is passed for both.
                    this.buttonOK_Click( null, null );
                }
            }
        }

        // *** buttonOK_Click ***
        private void buttonOK_Click( object sender, System.EventArgs e )
        {
            // buttonOK already closes the form through its own DialogResult. This assignment is
            // what closes the form on the Enter path.
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                // InitializeComponent never creates components, so it can be null here.
                if( components != null )
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( BBInputBox ) );
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.textBoxInput = new System.Windows.Forms.TextBox();
            this.labelStatement = new System.Windows.Forms.Label();
            this.SuspendLayout();     
            // 
            // buttonCancel
            // 
            resources.ApplyResources( this.buttonCancel, "buttonCancel" );
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            // 
            // buttonOK
            // 
            resources.ApplyResources( this.buttonOK, "buttonOK" );
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Click += new System.EventHandler( this.buttonOK_Click );
            // 
            // textBoxInput
            // 
            resources.ApplyResources( this.textBoxInput, "textBoxInput" );
            this.textBoxInput.Name = "textBoxInput";
            this.textBoxInput.TextChanged += new System.EventHandler( this.textBoxInput_TextChanged );
            this.textBoxInput.KeyDown += new KeyEventHandler( textBoxInput_KeyDown );
            // 
            // labelStatement
            // 
            resources.ApplyResources( this.labelStatement, "labelStatement" );
            this.labelStatement.Name = "labelStatement";
            // 
            // BBInputBox
            // 
            resources.ApplyResources( this, "$this" );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add( this.labelStatement );
            this.Controls.Add( this.textBoxInput );
            this.Controls.Add( this.buttonCancel );
            this.Controls.Add( this.buttonOK );
            this.Name = "BBInputBox";
            this.ShowIcon = false;
            this.ResumeLayout( false );
            this.PerformLayout();
        }
    }
}
