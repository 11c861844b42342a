using System;
using System.ComponentModel;
using System.Windows.Forms;

using System.Resources;

using Mirilix.Utilities;
using Mirilix.Properties;

namespace Mirilix.Framework.Dialogs
{
    /// <summary>
    /// Input box.
    /// </summary>
    public class DialogMultilineInputBox : Dialog
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox textBoxInput;
        protected System.Windows.Forms.Label labelStatement;

        /// <summary>
        /// Constructor.
        /// </summary>
        public DialogMultilineInputBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Constructor with caption and statement.
        /// </summary>
        public DialogMultilineInputBox(string pCaption, string pStatement)
        {
            // The caption and statement are applied after InitializeComponent, so they override
            // the text set from resources.
            InitializeComponent();

            this.Text = pCaption;
            Statement = pStatement;
        }

        #region Properties
        /// <summary>
        /// Get/set message to display.
        /// </summary>
        public string Statement
        {
            get { return this.labelStatement.Text; }

            set
            {
                this.labelStatement.Text = value;
            }
        }

        /// <summary>
        /// Get/set value.
        /// </summary>
        public string Value
        {
            // The text box accepts Return, so the value can hold line breaks and Enter does not
            // press the default button.
            get { return this.textBoxInput.Text; }

            set
            {
                this.textBoxInput.Text = value;
            }
        }

        #endregion

        #region Event Handlers
        /// <summary>
        /// Handle when the form is loaded.
        /// </summary>
        private void DialogInputBox_Load(object sender, EventArgs e)
        {

        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(DialogMultilineInputBox));
            this.textBoxInput = new System.Windows.Forms.TextBox();
            this.labelStatement = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            componentResourceManager.ApplyResources(this.buttonOK, "buttonOK");
            // 
            // buttonCancel
            // 
            componentResourceManager.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // textBoxInput
            // 
            this.textBoxInput.AcceptsReturn = true;
            componentResourceManager.ApplyResources(this.textBoxInput, "textBoxInput");
            this.textBoxInput.Name = "textBoxInput";
            // 
            // labelStatement
            // 
            componentResourceManager.ApplyResources(this.labelStatement, "labelStatement");
            this.labelStatement.Name = "labelStatement";
            // 
            // DialogMultilineInputBox
            // 
            componentResourceManager.ApplyResources(this, "$this");
            this.Controls.Add(this.labelStatement);
            this.Controls.Add(this.textBoxInput);
            this.Name = "DialogMultilineInputBox";
            this.Load += new System.EventHandler(this.DialogInputBox_Load);
            this.Controls.SetChildIndex(this.textBoxInput, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.labelStatement, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}

namespace Mirilix.Framework.Dialogs
{
    /// <summary>
    /// Single-line input box: a message dialog whose statement is followed by a prompt label and a
    /// text box. OK closes it with the text in Value.
    /// </summary>
    public class DialogInputBox : DialogMessage
    {
        protected Label labelPrompt;
        protected TextBox textBox;
        // The statement text, under which the prompt and the text box sit.
        protected Control labelStatement;

        /// <summary>
        /// Constructor with caption.
        /// </summary>
        public DialogInputBox(string pCaption)
            : this(pCaption, string.Empty, string.Empty)
        {
        }

        /// <summary>
        /// Constructor with caption and statement.
        /// </summary>
        public DialogInputBox(string pCaption, string pStatement)
            : this(pCaption, pStatement, string.Empty)
        {
        }

        /// <summary>
        /// Constructor with caption, statement and the prompt before the text box.
        /// </summary>
        public DialogInputBox(string pCaption, string pStatement, string pPrompt)
            : base(DialogMessageEnum.Msg)
        {
            labelStatement = textBoxStatement;
            labelPrompt = new Label();
            labelPrompt.AutoSize = true;
            textBox = new TextBox();
            // The prompt stays level with the text box wherever Statement places it.
            textBox.LocationChanged += textBox_LocationChanged;
            Controls.Add(labelPrompt);
            Controls.Add(textBox);

            Text = pCaption;
            Prompt = pPrompt;
            EnableCancel = true;
            // Statement places the text box under the text and grows the form to hold it.
            Statement = pStatement;
        }

        /// <summary>
        /// Constructor of the framework's older dialogs, which hand over the Redline.
        /// </summary>
        public DialogInputBox(Redline pRedline, string pCaption, string pStatement, string pPrompt, bool pPassword)
            : this(pCaption, pStatement, pPrompt, pPassword)
        {
        }

        /// <summary>
        /// Constructor that also limits the length of the text.
        /// </summary>
        public DialogInputBox(string pCaption, string pStatement, string pPrompt, int pMaxLength)
            : this(pCaption, pStatement, pPrompt)
        {
            textBox.MaxLength = pMaxLength;
        }

        /// <summary>
        /// Constructor that hides the typed text when pPassword is true.
        /// </summary>
        public DialogInputBox(string pCaption, string pStatement, string pPrompt, bool pPassword)
            : this(pCaption, pStatement, pPrompt)
        {
            textBox.UseSystemPasswordChar = pPassword;
        }

        #region Properties
        /// <summary>
        /// Get/set the label before the text box; the text box takes the rest of the line.
        /// </summary>
        public string Prompt
        {
            get { return labelPrompt.Text; }
            set
            {
                labelPrompt.Text = value;
                int left = textBoxStatement.Left + (string.IsNullOrEmpty(value) ? 0 : labelPrompt.PreferredWidth + 4);
                labelPrompt.Left = textBoxStatement.Left;
                textBox.SetBounds(left, textBox.Top, Math.Max(0, textBoxStatement.Right - left), textBox.Height);
                textBox.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
            }
        }

        /// <summary>
        /// Get/set the text typed.
        /// </summary>
        public string Value
        {
            get { return textBox.Text; }
            set { textBox.Text = value; }
        }

        /// <summary>
        /// The text box the value is typed in, for callers that attach completion to it.
        /// </summary>
        public TextBox TextBox
        {
            get { return textBox; }
        }

        /// <summary>
        /// Get/set whether the typed text shows as password characters.
        /// </summary>
        public bool UseSystemPasswordChar
        {
            get { return textBox.UseSystemPasswordChar; }
            set { textBox.UseSystemPasswordChar = value; }
        }
        #endregion

        /// <summary>
        /// Selects the whole text, so typing replaces it.
        /// </summary>
        public void SelectAll()
        {
            textBox.SelectAll();
        }

        protected override Control AdditionalControl
        {
            get { return textBox; }
        }

        private void textBox_LocationChanged(object sender, EventArgs e)
        {
            labelPrompt.Top = textBox.Top + (textBox.Height - labelPrompt.PreferredHeight) / 2;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            textBox.Focus();
        }
    }
}
