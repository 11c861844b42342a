using System;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using System.Resources;

using Mirilix.Utilities.Brand;
using Mirilix.Utilities;
using Mirilix.Properties;

namespace Mirilix.Framework.Dialogs
{
    /// <summary>
    /// Message box.
    /// </summary>
    public class DialogMessage : Dialog
    {
        /// <summary>
        /// Diaglog message types.
        /// </summary>
        public enum DialogMessageEnum
        {
            /// <summary>
            /// None
            /// </summary>
            None,

            /// <summary>
            /// Error
            /// </summary>
            Err,

            /// <summary>
            /// Warning
            /// </summary>
            Warn,

            /// <summary>
            /// Message
            /// </summary>
            Msg,

            /// <summary>
            /// Question (the message image is the question mark)
            /// </summary>
            Question,

            /// <summary>
            /// Warning: the name the Studio panels use for Warn
            /// </summary>
            Warning = Warn,

            /// <summary>
            /// Message confirmed with OK
            /// </summary>
            ok = 5,
        };

        private Dialog.DialogBoxImageEnu _image;
        private System.Drawing.Image _customImage;
        private string _urlHelp = null;
        private bool _linkHeightAdded = false;

        protected System.Windows.Forms.PictureBox pictureBox;
        private System.ComponentModel.IContainer components;
        protected TextBoxLineCount textBoxStatement;
        private LinkLabel linkLabelHelp;

        /// <summary>
        /// Constructor.
        /// </summary>
        public DialogMessage()
        {
            // Every constructor must call InitializeComponent before touching the statement,
            // buttons or link label, because those controls do not exist until it runs.
            InitializeComponent();

            Statement = "";
            EnableCancel = false;
            Image = Dialog.DialogBoxImageEnu.None;
            _customImage = null;

            _urlHelp = null;
            // The help link stays hidden unless a URL is given to the three-argument constructor.
            linkLabelHelp.Visible = false;  // Don't show the link label if there is not URL to point at
        }

        /// <summary>
        /// Constructor to create a message dialog with the specified type.
        /// </summary>
        /// <param name="pDiaglogMsgType">Dialog type.</param>
        public DialogMessage(DialogMessageEnum pDiaglogMsgType)
        {
            InitializeComponent();

            Statement = "";
            EnableCancel = false;
            DiaglogMsgType = pDiaglogMsgType;

            _customImage = null;
            _urlHelp = null;
            linkLabelHelp.Visible = false;  // Don't show the link label if there is not URL to point at
        }

        /// <summary>
        /// Constructor to create a message dialog with the specified type and message.
        /// </summary>
        /// <param name="pDiaglogMsgType">Dialog type.</param>
        /// <param name="pStatement">Message to display.</param>
        public DialogMessage(DialogMessageEnum pDiaglogMsgType, string pStatement)
        {
            InitializeComponent();

            Statement = pStatement;
            EnableCancel = false;
            DiaglogMsgType = pDiaglogMsgType;

            _customImage = null;
            _urlHelp = null;
            linkLabelHelp.Visible = false;  // Don't show the link label if there is not URL to point at
        }

        /// <summary>
        /// Constructor to create a message dialog with the specified type, message and help URL.
        /// </summary>
        /// <param name="pDiaglogMsgType"></param>
        /// <param name="pStatement"></param>
        /// <param name="pHelpURL"></param>
        public DialogMessage(DialogMessageEnum pDiaglogMsgType, string pStatement, string pHelpURL)
        {
            InitializeComponent();

            // _urlHelp must be set before Statement is assigned, because the Statement setter
            // reserves room for the link only when a URL is present.
            _urlHelp = pHelpURL;
            linkLabelHelp.Visible = (_urlHelp != null);
            // The link shows the URL itself as its text. "Help" is used only when the URL is null,
            // and in that case the link is hidden.
            linkLabelHelp.Text = (_urlHelp != null) ? _urlHelp : "Help";
            
            Statement = pStatement;
            EnableCancel = false;
            // Setting the type sets both the window title and the icon, so a later Image or Text
            // assignment overrides it.
            DiaglogMsgType = pDiaglogMsgType;

            _customImage = null;
        }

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
            System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(DialogMessage));
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.textBoxStatement = new DialogMessage.TextBoxLineCount();
            this.linkLabelHelp = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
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
            // pictureBox
            // 
            componentResourceManager.ApplyResources(this.pictureBox, "pictureBox");
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabStop = false;
            // 
            // textBoxStatement
            // 
            this.textBoxStatement.BackColor = System.Drawing.SystemColors.Control;
            this.textBoxStatement.BorderStyle = System.Windows.Forms.BorderStyle.None;
            componentResourceManager.ApplyResources(this.textBoxStatement, "textBoxStatement");
            this.textBoxStatement.Name = "textBoxStatement";
            this.textBoxStatement.ReadOnly = true;
            this.textBoxStatement.TabStop = false;
            // 
            // linkLabelHelp
            // 
            componentResourceManager.ApplyResources(this.linkLabelHelp, "linkLabelHelp");
            this.linkLabelHelp.Name = "linkLabelHelp";
            this.linkLabelHelp.TabStop = true;
            this.linkLabelHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelHelp_LinkClicked);
            // 
            // DialogMessage
            // 
            componentResourceManager.ApplyResources(this, "$this");
            this.Controls.Add(this.linkLabelHelp);
            this.Controls.Add(this.textBoxStatement);
            this.Controls.Add(this.pictureBox);
            this.Name = "DialogMessage";
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.pictureBox, 0);
            this.Controls.SetChildIndex(this.textBoxStatement, 0);
            this.Controls.SetChildIndex(this.linkLabelHelp, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion


        #region Properties
        /// <summary>
        /// Get/set image in dialog box.
        /// </summary>
        public Dialog.DialogBoxImageEnu Image
        {
            get { return _image; }
            // Custom falls back to None when no custom image has been set, so the getter never
            // reports Custom with an empty picture box.
            set
            {
                _image = value;
                switch ( _image )
                {
                    case Dialog.DialogBoxImageEnu.None:
                        pictureBox.Image = null;
                        break;

                    case Dialog.DialogBoxImageEnu.Warning:
                        pictureBox.Image = Resources.warning;
                        break;

                    case Dialog.DialogBoxImageEnu.Error:
                        pictureBox.Image = Resources.error;
                        break;

                    case Dialog.DialogBoxImageEnu.Message:
                        pictureBox.Image = Mirilix.Properties.Resources.question_generic;
                        break;

                    case Dialog.DialogBoxImageEnu.Custom:
                        if ( _customImage != null )
                            pictureBox.Image = _customImage;
                        else
                        {
                            _image = Dialog.DialogBoxImageEnu.None;
                            pictureBox.Image = null;
                        }
                        break;

                    case Dialog.DialogBoxImageEnu.MeasurementDialog:
                        pictureBox.Image = Resources.measure_length_40x40;
                        break;

                    case Dialog.DialogBoxImageEnu.Add:
                        pictureBox.Image = Resources.plus_40x40;
                        break;
                }
            }
        }

        /// <summary>
        /// Get/set custom image.
        /// </summary>
        public System.Drawing.Image CustomImage
        {
            get { return _customImage; }
            set
            {
                // The image must be stored before switching to Custom. Otherwise the Image setter
                // would see no custom image and fall back to None. Assigning null therefore ends
                // at None.
                _customImage = value;
                Image = Dialog.DialogBoxImageEnu.Custom;
            }
        }

        /// <summary>
        /// Set dialog message type.
        /// </summary>
        public DialogMessageEnum DiaglogMsgType
        {
            // Write-only. The type is not stored, and only the title and image it produces remain
            // readable.
            set
            {
                switch ( value )
                {
                    case DialogMessageEnum.Err:
                        Text = GetTitle() + ": " + Resources.StrError;
                        Image = Dialog.DialogBoxImageEnu.Error;
                        break;

                    case DialogMessageEnum.Warn:
                        Text = GetTitle() + ": " + Resources.StrWarning;
                        Image = Dialog.DialogBoxImageEnu.Warning;
                        break;

                    case DialogMessageEnum.Msg:
                    case DialogMessageEnum.Question:
                    case DialogMessageEnum.ok:
                        Text = this.GetTitle();
                        Image = Dialog.DialogBoxImageEnu.Message;
                        break;

                    case DialogMessageEnum.None:
                        Text = GetTitle();
                        Image = Dialog.DialogBoxImageEnu.None;
                        break;
                }
            }
        }

        /// <summary>
        /// Uses the running container's title when the core exists, and the short brand name before
        /// it has been created.
        /// </summary>
        private string GetTitle()
        {
            if (Redline.Core != null)
            {
                return Redline.Core.Container.Title;
            }
            else
            {
                return BrandManager.ProductNameShort;
            }
        }

        /// <summary>
        /// Get/set message to display.
        /// </summary>
        public string Statement
        {
            get { return this.textBoxStatement.Text; }

            // The form grows or shrinks by the change in text box height, so the rest of the
            // layout keeps its position relative to the bottom. Each assignment is relative to the
            // current height, not to a fixed base.
            set
            {
                int iOldHeight = this.textBoxStatement.Height;
                this.textBoxStatement.Text = value;
                // One spare line of height is added. For example, 3 wrapped lines at a 13 px font
                // give (3 + 1) * 13 = 52 px. LineCount reflects wrapping at the current width, so
                // the width must be set before this runs.
                this.textBoxStatement.Height = (this.textBoxStatement.LineCount + 1) * this.textBoxStatement.Font.Height;
                int iDeltaHeight = this.textBoxStatement.Height - iOldHeight;

                this.Height += iDeltaHeight;

                // Add the height of the link label for the help file URL
                if (_urlHelp != null)
                {
                    this.linkLabelHelp.Location = new Point( this.textBoxStatement.Location.X, this.textBoxStatement.Location.Y + this.textBoxStatement.Size.Height );
                    // The link height is added only once, so setting Statement again does not grow
                    // the form by the link height again.
                    if (!_linkHeightAdded)
                    {
                        this.Height += this.linkLabelHelp.Height;
                        _linkHeightAdded = true;
                    }
                }

                Control ctrl = this.AdditionalControl;
                if (ctrl != null)
                {
                    // The extra control sits 8 px below whichever is lower, the icon or the text,
                    // so short messages do not overlap the icon.
                    int iBottom = Math.Max(this.pictureBox.Bottom, this.textBoxStatement.Bottom);
                    ctrl.Location = new Point(ctrl.Location.X, iBottom + 8);
                    this.Height += ctrl.Height + 8;
                }
            }
        }

        /// <summary>
        /// An anchor for a control to be added right below the statement (for example in DialogMessageWithMoreOption) 
        /// </summary>
        protected virtual Control AdditionalControl
        {
            // Subclasses return a control here so that Statement places it under the text and
            // grows the form to fit it.
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Set to true to enable cancel button.
        /// </summary>
        public bool EnableCancel
        {
            get
            {
                return this.buttonCancel.Visible;
            }

            set
            {
                // Buttons are placed from the form's current width. Resizing the form later does
                // not move them unless this property is set again.
                int offset = 0;
                this.buttonCancel.Visible = value;

                int offsetModifier = this.Margin.Right * 2;
                if (value)
                {
                    // With Cancel shown, OK moves left to leave room for Cancel plus the margins.
                    // Cancel always sits one gap (twice the right margin) to OK's right.
                    offset = this.Size.Width - (this.buttonOK.Size.Width + offsetModifier * 4 + buttonCancel.Size.Width);
                }
                else if (CenterOkButtonWithNoCancel)
                {
                    // With no Cancel, OK is centred unless a subclass turns
                    // CenterOkButtonWithNoCancel off.
                    offset = (this.Size.Width - this.buttonOK.Size.Width) / 2;
                }
                else
                {
                    offset = this.Size.Width - (this.buttonOK.Size.Width + offsetModifier * 3);
                }
                
                this.buttonOK.Left = offset;
                this.buttonCancel.Left = offset + this.buttonOK.Size.Width + offsetModifier;
            }
        }

        /// <summary>
        /// The text on the cancel button.
        /// </summary>
        public string CancelButtonText
        {
            get { return this.buttonCancel.Text; }
            set { this.buttonCancel.Text = value; }
        }

        /// <summary>
        /// The text on the OK button.
        /// </summary>
        public string OKButtonText
        {
            get { return this.buttonOK.Text; }
            set { this.buttonOK.Text = value; }
        }

        /// <summary>
        /// Set to true to focus the cancel button and make it the Enter button, so that pressing Enter declines.
        /// </summary>
        public bool FocusCancel
        {
            get { return this.AcceptButton == this.buttonCancel; }
            set
            {
                this.AcceptButton = value ? this.buttonCancel : this.buttonOK;
                this.ActiveControl = value ? this.buttonCancel : this.buttonOK;
            }
        }


        /// <summary>
        /// Set to true to enable retry/cancel button.
        /// </summary>
        public bool EnableRetry
        {
            get
            {
                // Retry mode is detected from OK's dialog result, so the caller should check for
                // DialogResult.Retry rather than OK.
                return this.buttonOK.DialogResult == DialogResult.Retry;
            }

            set
            {
                if ( value )
                {
                    this.buttonOK.DialogResult = DialogResult.Retry;
                    this.buttonOK.Text = Resources.StrRetry;

                    // Translated "Retry" text can be wider than the button. OK is widened and
                    // shifted left so it still ends one gap before Cancel.
                    if (LocalizationUtil.IsInternational)
                    {
                        int prefferWidth = this.buttonOK.PreferredSize.Width;
                        if (prefferWidth > this.buttonOK.Width)
                        {
                            this.buttonOK.Width = prefferWidth;
                            this.buttonOK.Left = this.buttonCancel.Left - (this.buttonOK.Width + (this.Margin.Right * 2));
                        }
                    }
                    // Retry mode makes the dialog topmost and centred on the screen, so it stays
                    // visible even without an owner window.
                    ShowInTaskbar = true;
                    StartPosition = FormStartPosition.CenterScreen;
                    TopMost = true;
                }
                else
                {
                    this.buttonOK.DialogResult = DialogResult.OK;
                    this.buttonOK.Text = Resources.StrOK;
                    ShowInTaskbar = true;
                    // Leaving retry mode does not clear TopMost, which was set when retry was
                    // turned on.
                    StartPosition = FormStartPosition.CenterParent;
                }
            }
        }

        /// <summary>
        /// Flag to indicate if we want to center the ok button when the cancel button is not shown
        /// </summary>
        protected virtual bool CenterOkButtonWithNoCancel
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Handle when the user clicks on the link URL
        /// </summary>
        private void linkLabelHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Any failure to open the URL is swallowed, so a bad link never brings down the
                // dialog.
                if ( _urlHelp != null )
                    Process.Start( _urlHelp );
            }
            catch { }
        }
        #endregion
        #region TextBoxLineCount
        /// <summary>
        /// Specialized TextBox that reports line information.  Used for small dialogs.
        /// </summary>
        protected class TextBoxLineCount : TextBox
        {
            /// <summary>
            /// Constructor.
            /// </summary>
            public TextBoxLineCount()
            {
            }

            #region Properties
            /// <summary>
            /// Get number of lines in text box.
            /// </summary>
            public int LineCount
            {
                get
                {
                    // Asks the native edit control for its line count, including wrapped lines.
                    // Reading Handle creates the control's window if it does not exist yet.
                    Message m = Message.Create(this.Handle, 0xBA, IntPtr.Zero, IntPtr.Zero);
                    this.DefWndProc(ref m);
                    return m.Result.ToInt32();
                }
            }

            /// <summary>
            /// Get starting character offset for a given line.
            /// </summary>
            public int LineIndex(int Index)
            {
                // Returns the character offset where the given zero-based line starts.
                Message m = Message.Create(this.Handle, 0xBB, (IntPtr)Index, IntPtr.Zero);
                this.DefWndProc(ref m);
                return m.Result.ToInt32();
            }

            /// <summary>
            /// Get number of characters in a given line.
            /// </summary>
            public int LineLength(int Index)
            {
                // Index is passed straight to the native control without any range check.
                Message m = Message.Create(this.Handle, 0xC1, (IntPtr)Index, IntPtr.Zero);
                this.DefWndProc(ref m);
                return m.Result.ToInt32();
            }
            #endregion

        }
        #endregion
    }
}
