using System;
using System.Linq;
using System.Windows.Forms;

using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.UI.DropDown;
using System.Drawing;
using Res = Mirilix.Core.Utilities.Properties.Resources;


namespace Mirilix.Core.Utilities.UI.Framework.Dialogs
{
    /// <summary>
    /// A dialog allowing easy configuration of a Yes/No or Yes/YesToAll/No dialog
    /// </summary>
    public class DialogQuestionWinForms : DialogMessageWinForms
    {
        #region Enums
        /// <summary>
        /// Dialog Options
        /// </summary>
        public enum DialogQuestionEnum
        {
            /// <summary>
            ///      Yes No
            /// </summary>
            Yes_No = 0,
            /// <summary>
            ///      Yes - No - Retry
            /// </summary>
            Yes_No_Retry = 1,
            /// <summary>
            ///      Yes - Yes To All - No
            /// </summary>
            Yes_YesAll_No = 2,
            /// <summary>
            ///      Yes - Yes To All - Cancel
            /// </summary>
            Yes_YesAll_Cancel = 3,
            /// <summary>
            ///      Continue - Cancel
            /// </summary>
            Continue_Cancel = 4,
            /// <summary>
            ///      Yes - No - Cancel
            /// </summary>
            Yes_No_Cancel = 5,
            /// <summary>
            ///      OK only
            /// </summary>
            OK = 6,
            /// <summary>
            ///      OK - Cancel
            /// </summary>
            OK_Cancel = 7,
            /// <summary>
            ///      Allow - Block
            /// </summary>
            Allow_Block = 8,
            /// <summary>
            ///      No - Yes - Cancel
            /// </summary>
            No_Yes_Cancel = 9,
        };
        #endregion

        #region Members
        private bool m_bFocusCancel; // are we focusing on the cancel button
        private bool m_bCheckboxVisible;
        private bool m_bShowOK = true; // whether the chosen layout uses the OK button
        #endregion

        #region Constructors/Initialization

        /// <summary>
        /// Constructor for the dialog
        /// </summary>
        public DialogQuestionWinForms()
        {
            // The picture box is sized before InitializeComponent so that the resources applied
            // there lay out the form around a 64 by 64 icon.
            this.pictureBox.Size = new System.Drawing.Size(64, 64);
            this.InitializeComponent();
            this.m_bFocusCancel = false;
            this.m_bCheckboxVisible = false;
            // Question dialogs always start with the plain message type; callers pick the buttons
            // through SetupQuestion rather than the message type.
            this.DiaglogMsgType = DialogMessageEnum.Msg;
            this.Load += new EventHandler(DialogQuestion_Load);
        }

        /// <summary>
        /// Initialization for the DialogQuestion
        /// </summary>
        /// <param name="pTitle">Dialog Title</param>
        /// <param name="pMessage">Dialog Main Content Message</param>
        /// <param name="pQuestionEnum">Yes/No or Yes/No to All, Retry, Cancel</param>
        public DialogQuestionWinForms(string pTitle, string pMessage, DialogQuestionEnum pQuestionEnum)
            : this()
        {
            SetupQuestion(pTitle, pMessage, pQuestionEnum);
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Focusing the cancel button directly during Load does not stick, so the focus is deferred
        /// to a short timer that fires once the form is shown.
        /// </summary>
        private void DialogQuestion_Load(object sender, EventArgs e)
        {
            if (this.m_bFocusCancel)
            {
                Timer oT = new Timer() { Interval = 10 };
                oT.Tick += new EventHandler(buttonCancelTimer_Tick);
                oT.Start(); // for some reason we have to start the timer to get the cancel button focus
            }
        }

        /// <summary>
        /// The timer stops itself on its first tick so this runs once. The OK button, hidden by
        /// FocusCancel so it could not take focus, is shown again only after Cancel holds the
        /// focus, and only when the chosen layout uses it.
        /// </summary>
        private void buttonCancelTimer_Tick(object sender, EventArgs e)
        {
            (sender as Timer).Stop();
            this.buttonCancel.Focus();
            this.buttonOK.Visible = m_bShowOK;
        }

        
        #endregion

        #region Public Members
        /// <summary>
        /// Sets or gets if the checkbox is visible
        /// </summary>
        public bool CheckBoxVisible
        {
            get { return m_bCheckboxVisible; }
            set {
                m_bCheckboxVisible = value;
                checkBox.Visible = m_bCheckboxVisible;
                // Reassigning Statement to itself makes the base dialog recompute its size now
                // that the checkbox is shown or hidden.
                Statement = Statement; // Process the auto resizing
            }
        }

        /// <summary>
        /// Sets or gets the checkbox message
        /// </summary>
        public string CheckBoxMessage
        {
            get { return checkBox.Text; }
            set
            {
                checkBox.Text = value;
            }
        }

        /// <summary>
        /// Sets or gets if the checkbox is checked
        /// </summary>
        public bool CheckBoxValue
        {
            get { return checkBox.Checked; }
            set { checkBox.Checked = value; }
        }

        /// <summary>
        /// Provides the additional dock panel control to be used in the derived classes
        /// </summary>
        protected override Control AdditionalControl
        {
            // Returning null when the checkbox is hidden keeps the base layout from reserving
            // space for it.
            get { return m_bCheckboxVisible ? checkBox : null; }
        }

        /// <summary>
        /// Set focus to the cancel option
        /// </summary>
        public bool FocusCancel
        {
            // Setting true hides OK and clears AcceptButton so Enter cannot confirm; the Load timer
            // shows OK again when the chosen layout uses it. Setting false restores OK as the
            // accept button and brings it to the front.
            get { return m_bFocusCancel; }
            set 
            { 
                m_bFocusCancel = value;
                if (m_bFocusCancel)
                {
                    buttonOK.Visible = false;
                    AcceptButton = null;
                    // Index 0 puts the button at the top of the z-order.
                    this.Controls.SetChildIndex(buttonCancel, 0);
                    buttonCancel.Focus();
                }
                else
                {
                    buttonOK.Visible = true;
                    AcceptButton = buttonOK;
                    this.Controls.SetChildIndex(buttonOK, 0);
                    buttonOK.Focus();                    
                }
            }
        }

        /// <summary>
        /// sets up the the question
        /// </summary>
        /// <param name="pTitle">Dialog title</param>
        /// <param name="pQuestion">Question (main dialog content)</param>
        /// <param name="pDQenum">Enum to specify which buttons to show</param>
        public void SetupQuestion(string pTitle, string pQuestion, DialogQuestionEnum pDQenum)
        {
            Text = pTitle;
            // Messages read from .resx arrive with literal backslash sequences, so they are turned
            // back into real line breaks here. A null question throws at this point.
            Statement = pQuestion.Replace("\\r\\n", "\r\n"); // WinForm replace all "\r\n" from .resx with "\\r\\n"
            m_bShowOK = pDQenum != DialogQuestionEnum.OK;

            // The three buttons are reused for every layout; text and DialogResult are reassigned
            // per case, so the result a caller receives depends on the case, not on the button's
            // name. Cases that leave buttonYesToAll's text unset keep its designer text and the
            // Ignore result it was given there.
            switch (pDQenum)
            {
                case DialogQuestionEnum.Yes_No:
                    buttonOK.Visible = true;
                    buttonOK.Text = Res.StrYes;
                    buttonOK.DialogResult = DialogResult.Yes;
                    buttonYesToAll.Visible = false;
                    buttonCancel.Visible = true;
                    buttonCancel.Text = Res.StrNo;
                    buttonCancel.DialogResult = DialogResult.No;
                    break;

                // Here buttonOK shows No and buttonYesToAll shows Yes, so the visual order is Yes,
                // No, Retry.
                case DialogQuestionEnum.Yes_No_Retry:
                    buttonOK.Visible = true;
                    buttonOK.Text = Res.StrNo;
                    buttonOK.DialogResult = DialogResult.No;
                    buttonYesToAll.Visible = true;
                    buttonYesToAll.Text = Res.StrYes;
                    buttonYesToAll.DialogResult = DialogResult.Yes;
                    buttonCancel.Visible = true;
                    buttonCancel.Text = Res.StrRetry;
                    buttonCancel.DialogResult = DialogResult.Retry;

                    // When a localized Retry is wider than the button, it is widened and all three
                    // buttons are shifted left from the right edge, keeping 20 pixels plus margins
                    // clear. For example, with a form width of 400, a 90 wide Cancel and a right
                    // margin of 3, Cancel.Left becomes 400 - (90 + 3 + 20) = 287.
                    int nCancelWidth = buttonCancel.PreferredSize.Width;
                    if (nCancelWidth > buttonCancel.Width)
                    {                      
                        buttonCancel.Width = nCancelWidth;                        
                        buttonCancel.Left = Width - (buttonCancel.Width + buttonCancel.Margin.Right + 20);
                        buttonOK.Left = buttonCancel.Left - (buttonOK.Width + buttonOK.Margin.Right + buttonCancel.Margin.Left);
                        buttonYesToAll.Left = buttonOK.Left - (buttonYesToAll.Width + buttonYesToAll.Margin.Right + buttonOK.Margin.Left);
                    }                    
                    break;

                case DialogQuestionEnum.Yes_YesAll_Cancel:
                    buttonOK.Visible = true;
                    buttonOK.Text = Res.StrYes;
                    buttonOK.DialogResult = DialogResult.Yes;
                    buttonYesToAll.Visible = true;
                    buttonCancel.Visible = true;
                    buttonCancel.Text = Res.StrCancel;
                    buttonCancel.DialogResult = DialogResult.Cancel;  
                    break;
                case DialogQuestionEnum.Yes_YesAll_No:
                    buttonOK.Visible = true;
                    buttonOK.Text = Res.StrYes;
                    buttonOK.DialogResult = DialogResult.Yes;
                    buttonYesToAll.Visible = true;
                    buttonCancel.Visible = true;
                    buttonCancel.Text = Res.StrNo;
                    buttonCancel.DialogResult = DialogResult.No;
                    break;

                case DialogQuestionEnum.Continue_Cancel:
                    buttonOK.Visible = true;
                    buttonOK.Text = Res.StrContinue;
                    buttonOK.DialogResult = DialogResult.OK;
                    // A long localized Continue widens OK towards the left, so its right edge
                    // stays where it was.
                    int nTextWidth = buttonOK.PreferredSize.Width;
                    if (nTextWidth > buttonOK.Width)
                    {
                        int nChange = nTextWidth - buttonOK.Width;
                        buttonOK.Width = nTextWidth;
                        buttonOK.Left -= nChange;
                    }
                    buttonYesToAll.Visible = false;
                    buttonCancel.Visible = true;
                    buttonCancel.Text = Res.StrCancel;
                    buttonCancel.DialogResult = DialogResult.Cancel;
                    break;

                // As with Yes_No_Retry, buttonYesToAll carries Yes and buttonOK carries No so the
                // buttons read Yes, No, Cancel.
                case DialogQuestionEnum.Yes_No_Cancel:
                    buttonOK.Visible = true;
                    buttonOK.Text = Res.StrNo;
                    buttonOK.DialogResult = DialogResult.No;
                    buttonYesToAll.Visible = true;
                    buttonYesToAll.Text = Res.StrYes;
                    buttonYesToAll.DialogResult = DialogResult.Yes;
                    buttonCancel.Visible = true;
                    buttonCancel.Text = Res.StrCancel;
                    buttonCancel.DialogResult = DialogResult.Cancel; 
                    break;

                // Only the cancel slot is shown, relabelled OK and returning OK, so Escape and the
                // single button both give OK.
                case DialogQuestionEnum.OK:
                    buttonOK.Visible = false;
                    buttonYesToAll.Visible = false;
                    buttonCancel.Visible = true;
                    buttonCancel.Text = Res.StrOK;
                    buttonCancel.DialogResult = DialogResult.OK;
                    break;

                case DialogQuestionEnum.OK_Cancel:
                    buttonOK.Visible = true;
                    buttonOK.Text = Res.StrOK;
                    buttonOK.DialogResult = DialogResult.OK;
                    buttonYesToAll.Visible = false;
                    buttonCancel.Visible = true;
                    buttonCancel.Text = Res.StrCancel;
                    buttonCancel.DialogResult = DialogResult.Cancel;
                    break;

                case DialogQuestionEnum.Allow_Block:
                    buttonOK.Visible = true;
                    buttonOK.Text = Res.StrAllow;
                    buttonOK.DialogResult = DialogResult.OK;
                    buttonYesToAll.Visible = false;
                    buttonCancel.Visible = true;
                    buttonCancel.Text = Res.StrBlock;
                    buttonCancel.DialogResult = DialogResult.Cancel;
                    break;

                // The Yes and No texts go in the OK and YesToAll slots, mirrored from
                // Yes_No_Cancel.
                case DialogQuestionEnum.No_Yes_Cancel:
                    buttonOK.Visible = true;
                    buttonOK.Text = Res.StrYes;
                    buttonOK.DialogResult = DialogResult.Yes;
                    buttonYesToAll.Visible = true;
                    buttonYesToAll.Text = Res.StrNo;
                    buttonYesToAll.DialogResult = DialogResult.No;
                    buttonCancel.Visible = true;
                    buttonCancel.Text = Res.StrCancel;
                    buttonCancel.DialogResult = DialogResult.Cancel;
                    break;
            }
        }
        #endregion

        #region Initialize
        /// <summary>
        /// Only the components container created for this class is disposed here; the base class
        /// disposes its own controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogQuestionWinForms));
            this.buttonYesToAll = new System.Windows.Forms.Button();
            this.checkBox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // textBoxStatement
            // 
            resources.ApplyResources(this.textBoxStatement, "textBoxStatement");            
            this.textBoxStatement.TabStop = false;
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.Yes;
            resources.ApplyResources(this.buttonOK, "buttonOK");
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // buttonYesToAll
            // 
            resources.ApplyResources(this.buttonYesToAll, "buttonYesToAll");
            this.buttonYesToAll.DialogResult = System.Windows.Forms.DialogResult.Ignore;
            this.buttonYesToAll.Name = "buttonYesToAll";
            this.buttonYesToAll.UseVisualStyleBackColor = true;
            // 
            // checkBox
            // 
            resources.ApplyResources(this.checkBox, "checkBox");
            this.checkBox.Name = "checkBox";
            this.checkBox.UseVisualStyleBackColor = true;
            // 
            // DialogQuestion
            // 
            resources.ApplyResources(this, "$this");            
            this.Controls.Add(this.checkBox);
            this.Controls.Add(this.buttonYesToAll);
            this.EnableCancel = true;
            this.Name = "DialogQuestion";
            this.Controls.SetChildIndex(this.buttonYesToAll, 0);
            this.Controls.SetChildIndex(this.checkBox, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.textBoxStatement, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Controls
        private System.Windows.Forms.Button buttonYesToAll;
        private System.Windows.Forms.CheckBox checkBox;
        private System.ComponentModel.IContainer components;
        #endregion
    }
}
