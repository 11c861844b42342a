/*
 * A Windows Forms replacement for the standard message box. MsgBox maps the caller's icon enum
 * onto MessageBoxIcon, logs the text at a level chosen by that icon, sets the caption and image,
 * and sizes the text box and form to the text. It then centers the requested buttons, shows the
 * form modally and converts the DialogResult with Util.ConvertToBB. A Help button appears only
 * when a help file path was given, and both it and F1 open the topic held in m_iHelpID. Sizing
 * must finish before button layout, because the centering math reads the form's final Width.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Text;
using System.Runtime.InteropServices;

using Mirilix.Core.Logger;
using Mirilix.Core.Registration.Dependencies;
using Mirilix.Core.Registration.Properties;

namespace Mirilix.Core.Registration.Dialogs
{
    internal class WinMsgBox : Form, IUIMsgBox
    {

        const string ERROR = "Error";
        const string INFORMATION = "Information";
        const string QUESTION = "Question";
        const string WARNING = "Warning";

        /// <summary>
        /// A null help file hides the Help button and turns ShowHelp into a no-op.
        /// </summary>
        protected string              m_sHelpFile;
        string                m_sTitle;
        ILogger               m_LogFile;
        protected IUIMsgBoxEnums.MSGBOX_BUTTONS     m_mbb;
        protected MessageBoxIcon        m_mbi;
        /// <summary>
        /// The topic id used by F1 and the Help button; the default of 10 equals
        /// MsgBoxIDs.AccessLicense, and each MsgBox call overwrites it.
        /// </summary>
        int                   m_iHelpID = 0xa;
        System.ComponentModel.IContainer     components;
        TextBox               textBoxMsg;
        PictureBox            pictureBox;
        ImageList             imageList;
        protected Button      button1;
        protected Button      button2;
        protected Button      button3;
        protected Button      buttonHelp;
        /// <summary>
        /// Stays false until OnLoad, so SizeChanged events raised while MsgBox sizes the form do
        /// not re-enter SizeTextBox.
        /// </summary>
        bool            m_bLoaded;
        [DllImport( "user32.dll", CharSet = CharSet.Auto)]
        public static extern bool                 SetForegroundWindow( IntPtr hWnd);

        /// <summary>
        /// Leaves the help file, title and logger null; the Help button's visibility is not changed
        /// here.
        /// </summary>
        public WinMsgBox() {
            InitializeComponent();
            m_bLoaded = false;
        }

        public WinMsgBox( string pHelpFile) {
            InitializeComponent();

            m_sTitle        = null;
            m_LogFile       = null;

            m_sHelpFile     = pHelpFile;
            m_bLoaded       = false;
            buttonHelp.Visible = pHelpFile != null;
        }

        public WinMsgBox( string pHelpFile, string pTitle, ILogger pLogFile) {
            InitializeComponent();

            m_sTitle        = pTitle;
            m_LogFile       = pLogFile;

            m_sHelpFile     = pHelpFile;
            m_bLoaded       = false;
            buttonHelp.Visible = pHelpFile != null;
        }

        /// <summary>
        /// The flag is set before base.OnLoad raises Load, so size changes from Load handlers
        /// onward re-run SizeTextBox.
        /// </summary>
        protected override void OnLoad(EventArgs e) {
            m_bLoaded = true;
            base.OnLoad(e);
        }

        // IUIMsgBox members
        public string Title {
          get { return m_sTitle; }
          set { m_sTitle = value; }
        }

        public ILogger Log {
          get { return m_LogFile; }
          set { m_LogFile = value; }
        }

        public virtual BBRegDialogResult MsgBox(object pOwnerWindow, string strMsg, IUIMsgBoxEnums.MSGBOX_BUTTONS buttons = IUIMsgBoxEnums.MSGBOX_BUTTONS.OK,
          IUIMsgBoxEnums.MSGBOX_ICON icon = IUIMsgBoxEnums.MSGBOX_ICON.NONE, int iHelpID = 0xa)
        {
            // The owner must be null or an IWin32Window; any other type makes the cast throw.
            IWin32Window owner = (IWin32Window)pOwnerWindow;
            // With no owner, or an owner whose handle is zero, the box is made topmost and brought
            // to the foreground.
            this.TopMost = owner == null || owner.Handle == IntPtr.Zero;
            if (this.TopMost)
            {
                WinMsgBox.SetForegroundWindow(Handle);
            }
            m_mbb = buttons;
            m_mbi = MessageBoxIcon.None;
            m_iHelpID = iHelpID;
            // Turns escaped line-break text into real CRLF breaks. The backslash-r-backslash-n
            // form is replaced first; replacing backslash-n first would leave a literal
            // backslash-r in front of each new break.
            textBoxMsg.Text = strMsg.Replace("\\r\\n", "\r\n").Replace("\\n", "\r\n");

            // Sets the caption, icon and form size; it must run before SetupButtonsToDisplay,
            // which centers the buttons against the Width computed here.
            MsgBoxHelper(icon);

            SetupButtonsToDisplay();

            // Even with a zero-handle owner, ShowDialog(owner) is still used; only a null owner
            // takes the ownerless overload.
            return owner == null ? Util.ConvertToBB(ShowDialog()) : Util.ConvertToBB(ShowDialog(owner));
        }

        /// <summary>
        /// Several caller icons share one MessageBoxIcon: ERROR, HAND and STOP map to Hand,
        /// INFORMATION maps to Asterisk, and WARNING maps to Exclamation.
        /// </summary>
        protected void     MsgBoxHelper( IUIMsgBoxEnums.MSGBOX_ICON icon) {
            switch ( icon) {
            case IUIMsgBoxEnums.MSGBOX_ICON.NONE:        m_mbi = MessageBoxIcon.None;        break;
            case IUIMsgBoxEnums.MSGBOX_ICON.ASTERISK:    m_mbi = MessageBoxIcon.Asterisk;    break;
            case IUIMsgBoxEnums.MSGBOX_ICON.ERROR:       m_mbi = MessageBoxIcon.Hand;        break;
            case IUIMsgBoxEnums.MSGBOX_ICON.EXCLAMATION: m_mbi = MessageBoxIcon.Exclamation; break;
            case IUIMsgBoxEnums.MSGBOX_ICON.HAND:        m_mbi = MessageBoxIcon.Hand;        break;
            case IUIMsgBoxEnums.MSGBOX_ICON.INFORMATION: m_mbi = MessageBoxIcon.Asterisk;    break;
            case IUIMsgBoxEnums.MSGBOX_ICON.QUESTION:    m_mbi = MessageBoxIcon.Question;    break;
            case IUIMsgBoxEnums.MSGBOX_ICON.STOP:        m_mbi = MessageBoxIcon.Hand;        break;
            case IUIMsgBoxEnums.MSGBOX_ICON.WARNING:     m_mbi = MessageBoxIcon.Exclamation; break;
            default:                           m_mbi = MessageBoxIcon.None;        break;
            }

            // Logging runs only when a logger is set: Hand goes to Err, Exclamation goes to Warn,
            // and None, Question and Asterisk go to Log.
            if ( m_LogFile != null) {
                switch ( m_mbi) {
                case MessageBoxIcon.Hand:
                    m_LogFile.Err( "SDK.Util.MsgBox()", textBoxMsg.Text, null);
                    break;

                case MessageBoxIcon.None:
                case MessageBoxIcon.Question:
                case MessageBoxIcon.Asterisk:
                    m_LogFile.Log( "SDK.Util.MsgBox()", textBoxMsg.Text);
                    break;

                case MessageBoxIcon.Exclamation:
                    m_LogFile.Warn( "SDK.Util.MsgBox()", textBoxMsg.Text);
                    break;
                }
            }

            // The image index follows the icon, so the image list must hold at least four images;
            // None shows no image.
            switch ( m_mbi) {
            case MessageBoxIcon.None:
            default:                 this.Text = INFORMATION; pictureBox.Image = null; break;
            case MessageBoxIcon.Asterisk:    this.Text = INFORMATION; pictureBox.Image = imageList.Images[0];  break;
            case MessageBoxIcon.Hand:        this.Text = ERROR;       pictureBox.Image = imageList.Images[1];  break;
            case MessageBoxIcon.Question:    this.Text = QUESTION;    pictureBox.Image = imageList.Images[2];  break;
            case MessageBoxIcon.Exclamation: this.Text = WARNING;     pictureBox.Image = imageList.Images[3];  break;
            }

            // A title set through the constructor or the Title property replaces the icon-based
            // caption.
            if ( m_sTitle != null)
                this.Text = m_sTitle;

            SizeTextBox();
        }

        /// <summary>
        /// Lays the buttons out in equal slots, each as wide as the widest of the four buttons plus
        /// a 12-pixel gap, starting at (Width - slots * slotWidth) / 2, with one extra slot when a
        /// help file is set. Example: Width 400, slot 87 and OK_CANCEL with help give 3 slots and a
        /// start of (400 - 261) / 2 = 69, so OK sits at 69, Cancel at 156 and Help at 243.
        /// </summary>
        void    SetupButtonsToDisplay() {
            // determine starting buttons
            int iButtonWidth = 12;

            int iWidthOfAButton  = Math.Max(this.button1.Width, Math.Max(this.button2.Width, Math.Max(this.button3.Width, this.buttonHelp.Width))) + iButtonWidth ;
            int iLeftButton = 0;
            int iHelpButtonOffset = m_sHelpFile != null ? 1 : 0;

            this.buttonHelp.Text = Resources.MsgBtnHelp;

            switch ( m_mbb) {
                // Any value outside the six known layouts leaves the designer layout untouched.
                default:
                    return;

                case IUIMsgBoxEnums.MSGBOX_BUTTONS.ABORT_RETRY_IGNORE:
                    // show 3 buttons in the center of the dialog
                    iLeftButton = (Width - (3 + iHelpButtonOffset) * iWidthOfAButton) / 2;
                    this.button1.Text = Resources.MsgBtnAbort;
                    this.button1.Left = iLeftButton;
                    // A button's DialogResult closes the modal form and becomes the value that
                    // ShowDialog returns.
                    this.button1.DialogResult = DialogResult.Abort;

                    this.button2.Text = Resources.MsgBtnRetry;
                    this.button2.Left = iLeftButton += iWidthOfAButton;
                    this.button2.DialogResult = DialogResult.Retry;

                    this.button3.Text = Resources.MsgBtnIgnore;
                    this.button3.Left = iLeftButton += iWidthOfAButton;
                    this.button3.DialogResult = DialogResult.Ignore;

                    this.buttonHelp.Left = iLeftButton += iWidthOfAButton;
                    break;

                case IUIMsgBoxEnums.MSGBOX_BUTTONS.OK:
                    // show an OK button in the middle of the dialog
                    iLeftButton = (Width - (1 + iHelpButtonOffset) * iWidthOfAButton) / 2;
                    this.button1.Text = Resources.MsgBtnOK;
                    this.button1.Left = iLeftButton;
                    this.button1.DialogResult = DialogResult.OK;

                    this.button2.Visible = false;

                    this.button3.Visible = false;

                    // Help always takes the slot after the last visible button, and it is placed
                    // there even when it is hidden.
                    this.buttonHelp.Left = iLeftButton += iWidthOfAButton;
                    break;

                case IUIMsgBoxEnums.MSGBOX_BUTTONS.OK_CANCEL:
                    // show 2 buttons in the center of the dialog
                    iLeftButton = (Width - (2 + iHelpButtonOffset) * iWidthOfAButton) / 2;
                    this.button1.Text = Resources.MsgBtnOK;
                    this.button1.Left = iLeftButton;
                    this.button1.DialogResult = DialogResult.OK;

                    this.button2.Text = Resources.MsgBtnCancel;
                    this.button2.Left = iLeftButton += iWidthOfAButton;
                    this.button2.DialogResult = DialogResult.Cancel;

                    this.button3.Visible = false;

                    this.buttonHelp.Left = iLeftButton += iWidthOfAButton;
                    break;

                case IUIMsgBoxEnums.MSGBOX_BUTTONS.RETRY_CANCEL:
                    // show 2 buttons in the center of the dialog
                    iLeftButton = (Width - (2 + iHelpButtonOffset) * iWidthOfAButton) / 2;
                    this.button1.Text = Resources.MsgBtnRetry;
                    this.button1.Left = iLeftButton;
                    this.button1.DialogResult = DialogResult.Retry;

                    this.button2.Text = Resources.MsgBtnCancel;
                    this.button2.Left = iLeftButton += iWidthOfAButton;
                    this.button2.DialogResult = DialogResult.Cancel;

                    this.button3.Visible = false;

                    this.buttonHelp.Left = iLeftButton += iWidthOfAButton;
                    break;

                case IUIMsgBoxEnums.MSGBOX_BUTTONS.YES_NO:
                    // show 2 buttons in the center of the dialog
                    iLeftButton = (Width - (2 + iHelpButtonOffset) * iWidthOfAButton) / 2;
                    this.button1.Text = Resources.MsgBtnYes;
                    this.button1.Left = iLeftButton;
                    this.button1.DialogResult = DialogResult.Yes;

                    this.button2.Text = Resources.MsgBtnNo;
                    this.button2.Left = iLeftButton += iWidthOfAButton;
                    this.button2.DialogResult = DialogResult.No;

                    this.button3.Visible = false;

                    this.buttonHelp.Left = iLeftButton += iWidthOfAButton;
                    break;

                case IUIMsgBoxEnums.MSGBOX_BUTTONS.YES_NO_CANCEL:
                    // show 3 buttons in the center of the dialog
                    iLeftButton = (Width - (3 + iHelpButtonOffset) * iWidthOfAButton) / 2;
                    this.button1.Text = Resources.MsgBtnYes;
                    this.button1.Left = iLeftButton;
                    this.button1.DialogResult = DialogResult.Yes;

                    this.button2.Text = Resources.MsgBtnNo;
                    this.button2.Left = iLeftButton += iWidthOfAButton;
                    this.button2.DialogResult = DialogResult.No;

                    this.button3.Text = Resources.MsgBtnCancel;
                    this.button3.Left = iLeftButton += iWidthOfAButton;
                    this.button3.DialogResult = DialogResult.Cancel;

                    this.buttonHelp.Left = iLeftButton += iWidthOfAButton;
                    break;
            }
        }

        /// <summary>
        /// Widens the text box to its longest line, measured on the Graphics of a throwaway 1x1
        /// bitmap, but never below 368 pixels, and gives it one font height plus one pixel per
        /// line. Example: 3 lines at font height 13 give 42 pixels; the form then adds the text box
        /// offsets plus 84 pixels in height and 32 in width.
        /// </summary>
        void    SizeTextBox() {
            int iLines = textBoxMsg.Lines.Length;

            // get the maximum width of the text area
            Bitmap bmp = new Bitmap(1, 1);
            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage( bmp);
            int     x = 368;
            SizeF   sz;

            foreach ( string sMsg in this.textBoxMsg.Lines) {
                sz = g.MeasureString( sMsg, textBoxMsg.Font);

                if ( sz.Width > x)
                    x = (int) sz.Width;
            }
            g.Dispose();
            bmp.Dispose();

            // set the control width and height
            this.textBoxMsg.Height = iLines * (this.textBoxMsg.Font.Height + 1);
            this.textBoxMsg.Width = x;

            this.Height = this.textBoxMsg.Height + this.textBoxMsg.Top + 84;
            this.Width  = this.textBoxMsg.Width +  this.textBoxMsg.Left + 32;
        }

        /// <summary>
        /// Builds the controls from the form's resources; button1 defaults to OK, and button2 and
        /// button3 default to Cancel until SetupButtonsToDisplay reassigns them. Size changes of
        /// both the text box and the form, and F1, are routed to the handlers below.
        /// </summary>
        private void InitializeComponent() {
            this.components  = new System.ComponentModel.Container();

            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof(WinMsgBox));

            this.textBoxMsg   = new TextBox();
            this.pictureBox   = new PictureBox();
            this.imageList    = new ImageList( this.components);
            this.button1      = new Button();
            this.button2      = new Button();
            this.button3      = new Button();
            this.buttonHelp   = new Button();

            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();

            this.textBoxMsg.BackColor               = System.Drawing.SystemColors.Control;
            this.textBoxMsg.BorderStyle             = BorderStyle.None;
            resources.ApplyResources(this.textBoxMsg, "textBoxMsg");
            this.textBoxMsg.Name                    = "textBoxMsg";
            this.textBoxMsg.ReadOnly                = true;
            this.textBoxMsg.TabStop                 = false;
            this.textBoxMsg.SizeChanged             += new EventHandler( this.textBoxMsg_SizeChanged);

            resources.ApplyResources(this.pictureBox, "pictureBox");
            this.pictureBox.Name                    = "pictureBox";
            this.pictureBox.TabStop                 = false;

            this.imageList.ImageStream              = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor         = Color.Magenta;
            this.imageList.Images.SetKeyName(0, "");
            this.imageList.Images.SetKeyName(1, "");
            this.imageList.Images.SetKeyName(2, "");
            this.imageList.Images.SetKeyName(3, "");

            resources.ApplyResources(this.button1, "button1");
            this.button1.DialogResult               = System.Windows.Forms.DialogResult.OK;
            this.button1.Name                       = "button1";

            resources.ApplyResources(this.button2, "button2");
            this.button2.DialogResult               = System.Windows.Forms.DialogResult.Cancel;
            this.button2.Name                       = "button2";
            this.button2.Click                      += new EventHandler(this.button2_Click);

            resources.ApplyResources(this.button3, "button3");
            this.button3.DialogResult               = System.Windows.Forms.DialogResult.Cancel;
            this.button3.Name                       = "button3";
            this.button3.Click                      += new EventHandler(this.button3_Click);

            resources.ApplyResources(this.buttonHelp, "buttonHelp");
            this.buttonHelp.Name                    = "buttonHelp";
            this.buttonHelp.Click                   += new EventHandler(this.buttonHelp_Click);

            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this.textBoxMsg);
            this.FormBorderStyle                    = FormBorderStyle.FixedDialog;
            this.MaximizeBox                        = false;
            this.MinimizeBox                        = false;
            this.Name                               = "BBMsgBox";
            this.ShowInTaskbar                      = false;
            this.SizeChanged                        += new EventHandler(this.textBoxMsg_SizeChanged);
            this.HelpRequested                      += new HelpEventHandler(this.Util_HelpRequested);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public void ShowHelp(object pParentControl, int pHelpId)
        {
            Control parentControl = (Control)pParentControl;
            try
            {
                // With no parent control, a new Form serves as the parent of the help window;
                // errors from the help viewer are logged through m_LogFile.
                if (m_sHelpFile != null)
                {
                    Help.ShowHelp(
                    parentControl != null ? parentControl : new Form(),
                                  m_sHelpFile,
                                  HelpNavigator.TopicId,
                                  pHelpId.ToString());
                }
            }
            catch (Exception e)
            {
                m_LogFile.Err( "BBMsgBox.ShowHelp", null, e);
            }
        }

        void    Util_HelpRequested(object sender, HelpEventArgs hlpevent) {
            ShowHelp( this, m_iHelpID);
            // Marks F1 as handled so the request does not pass on to a parent control.
            hlpevent.Handled = true;
        }

        void    buttonHelp_Click(object sender, EventArgs e) {
            ShowHelp( this, m_iHelpID);
        }

        void button3_Click(object sender, EventArgs e)
        {
        }

        void button2_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// After load, resizing the form or the text box re-fits the text box to its current text.
        /// </summary>
        void textBoxMsg_SizeChanged(object sender, EventArgs e) {
            if ( !m_bLoaded)
                return;

            SizeTextBox();
        }
    }
}
