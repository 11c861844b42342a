using System;
using Mirilix.Core.Utilities;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Resources;
using System.Reflection;
using Mirilix.Core.Logger;

namespace Mirilix.Core.Utilities.UI
{
#if !CORE_BBMSGBOX
    /// <summary>
    /// Message dialog driven by a "+"-separated string; MsgBox describes the format.
    /// </summary>
    public class BBMsgBox : System.Windows.Forms.Form
    {

        private const string                    ASTERISK    = "Asterisk";
        private const string                    ERROR       = "Error";
        private const string                    EXCLAMATION = "Exclamation";
        private const string                    HAND        = "Hand";
        private const string                    INFORMATION = "Information";
        private const string                    QUESTION    = "Question";
        private const string                    STOP        = "Stop";
        private const string                    WARNING     = "Warning";
        private const string                    ABORT_RETRY_IGNORE  = "AbortRetryIgnore";
        private const string                    OK                  = "OK";
        private const string                    OK_CANCEL           = "OKCancel";
        private const string                    RETRY_CANCEL        = "RetryCancel";
        private const string                    YES_NO              = "YesNo";
        private const string                    YES_NO_CANCEL       = "YesNoCancel";
        private const string                    YES_NO_ALL          = "YesNoAll";
        /// <summary>
        /// Separates the help id, the keywords and the message text.
        /// </summary>
        protected static char[]  s_Delimiters  = { '+' };
        protected System.Resources.ResourceManager m_oResourceManager;
        protected string                        m_sHelpFile;
        private string                          m_sTitle;
        private ILogger                         m_LogFile;
        /// <summary>
        /// Help topic used when the first token is not a number.
        /// </summary>
        private int                             m_iHelpID = 10;
        protected BBMessageBoxButtons           m_mbb;
        protected MessageBoxIcon                m_mbi;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox textBoxMsg;
        private System.Windows.Forms.PictureBox pictureBox;
        private System.Windows.Forms.ImageList imageList;
        protected System.Windows.Forms.Button button1;
        protected System.Windows.Forms.Button button2;
        protected System.Windows.Forms.Button button3;
        protected System.Windows.Forms.Button buttonHelp;
        private bool m_bLoaded;
        protected enum BBMessageBoxButtons
        {
            AbortRetryIgnore = 2,
            OK = 0,
            OKCancel = 1,
            RetryCancel = 5,
            YesNo = 4,
            YesNoCancel = 3
        };

        /// <summary>
        /// Raises an ownerless box above other windows.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        public BBMsgBox()
        {
            InitializeComponent();
            m_bLoaded = false;
        }
        public BBMsgBox(string pResource, System.Reflection.Assembly pAssembly, string pHelpFile)
        {
            InitializeComponent();
            m_sTitle    = null;
            m_LogFile   = null;
            m_sHelpFile = pHelpFile;
            m_bLoaded   = false;

            m_oResourceManager = new System.Resources.ResourceManager(pResource, pAssembly);
            // The help button is shown only when a help file is given.
            this.buttonHelp.Visible = (pHelpFile != null);
        }
        public BBMsgBox(string pResource, System.Reflection.Assembly pAssembly, string pHelpFile, string pTitle, ILogger pLogFile)
        {
            InitializeComponent();
            m_sTitle = pTitle;
            m_LogFile = pLogFile;
            m_sHelpFile = pHelpFile;
            m_bLoaded = false;

            m_oResourceManager = new System.Resources.ResourceManager(pResource, pAssembly);
            this.buttonHelp.Visible = (pHelpFile != null);
        }

        /// <summary>
        /// m_bLoaded gates textBoxMsg_SizeChanged. Resizes during construction and during the
        /// SizeTextBox call in MsgBoxHelper are ignored until the form has loaded.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            m_bLoaded = true;
            base.OnLoad(e);
        }
        public string Title
        {
            get
            {
                return m_sTitle;
            }
            set
            {
                m_sTitle = value;
            }
        }

        public ILogger Log
        {
            get
            {
                return m_LogFile;
            }
            set
            {
                m_LogFile = value;
            }
        }

        /// <summary>
        /// Returns only the message text of resource pErrorId, formatted with pParams. The help id
        /// and keywords are dropped.
        /// </summary>
        public string GetResourceString(string pErrorId, params string[] pParams)
        {
            if (m_oResourceManager != null)
            {
                // Strings take the form helpId+keyword+...+text, for example
                // "120+Error+OKCancel+Cannot open {0}". Only the last piece is text. At most 10
                // pieces are made, so a '+' inside the text survives only once nine pieces already
                // precede it. Otherwise the text before it is read as a keyword.
                string[]    result_str = m_oResourceManager.GetString(pErrorId).Split(s_Delimiters, 10);
                // A string with no '+' yields one piece, and this returns null instead of the
                // plain text.
                if (result_str.Length >= 2)
                {
                    System.Text.StringBuilder error_str = new System.Text.StringBuilder();

                    error_str.AppendFormat(result_str[result_str.Length - 1].Replace(@"\n", "\r\n"), pParams);

                    // Literal "\r\n" is replaced before literal "\n". In the other order, "\r\n"
                    // would leave a visible "\r" in front of the line break. This pass also
                    // converts escapes that came in through pParams, because those were inserted
                    // after the first replace.
                    return (error_str.ToString().Replace(@"\r\n", "\r\n").Replace(@"\n", "\r\n"));
                }
            }
            return (null);
        }

        public virtual System.Windows.Forms.DialogResult MsgBox(System.Windows.Forms.IWin32Window pOwner, string pMsg)
        {
            // With no owner, or an owner without a window handle, the box is kept on top and
            // brought to the foreground so it cannot end up behind other windows.
            this.TopMost = (pOwner == null) || (pOwner.Handle == IntPtr.Zero);
            if (this.TopMost)
            {
                SetForegroundWindow(this.Handle);
            }
            // Reset on every call so a reused instance does not keep the previous icon or button
            // set. A message with no keywords gets OK and no icon.
            m_mbb = BBMessageBoxButtons.OK;
            m_mbi = System.Windows.Forms.MessageBoxIcon.None;
            // Uses the same format as resource strings. Text without a '+' is never shown, and the
            // call returns DialogResult.None.
            string[] lResult = pMsg.Split(s_Delimiters, 10);

            if (lResult.Length >= 2)
            {
                MsgBoxHelper(lResult);
                // Runs after MsgBoxHelper because it centres the buttons in the width that
                // SizeTextBox has just set.
                SetupButtonsToDisplay();
                // Help is hidden for the "Unpaid" package only after layout, so its slot was still
                // reserved. button1 is moved right by half the help button width to take up part
                // of that slot.
                if (Dependencies.UtilitiesFactory.Worker.GetEntitlementService().ProductPackageName == "Unpaid")
                {
                    this.button1.Left += this.buttonHelp.Width/2;
                    this.buttonHelp.Visible = false;
                }

                if (pOwner == null)
                    return ShowDialog();
                else
                    return ShowDialog(pOwner);
            }
            return System.Windows.Forms.DialogResult.None;
        }

        protected void MsgBoxHelper(string[] tokens)
        {
            // Get help id which is always in first token
            try
            {
                // A non-numeric first token falls back to topic 10, the same value the field
                // starts with.
                m_iHelpID = Int32.Parse(tokens[0]);
            }
            catch (Exception)
            {
                m_iHelpID = 10;
            }

            // Convert all "\n" to CrLf
            System.Text.StringBuilder pTextMsg = new System.Text.StringBuilder(tokens[tokens.Length - 1].Replace(@"\n", "\r\n"));

            // Only tokens between the help id and the text are keywords, in any order. A later
            // keyword of the same kind overrides an earlier one, and unrecognized tokens are
            // skipped.
            for (int i = 1; i < tokens.Length - 1; i++)
            {
                switch (tokens[i])
                {
                    case ASTERISK:
                        m_mbi = System.Windows.Forms.MessageBoxIcon.Asterisk;
                        break;
                    case ERROR:
                        m_mbi = System.Windows.Forms.MessageBoxIcon.Hand;
                        break;
                    case EXCLAMATION:
                        m_mbi = System.Windows.Forms.MessageBoxIcon.Exclamation;
                        break;
                    case HAND:
                        m_mbi = System.Windows.Forms.MessageBoxIcon.Hand;
                        break;
                    case INFORMATION:
                        m_mbi = System.Windows.Forms.MessageBoxIcon.Asterisk;
                        break;
                    case QUESTION:
                        m_mbi = System.Windows.Forms.MessageBoxIcon.Question;
                        break;
                    case STOP:
                        m_mbi = System.Windows.Forms.MessageBoxIcon.Hand;
                        break;
                    case WARNING:
                        m_mbi = System.Windows.Forms.MessageBoxIcon.Exclamation;
                        break;
                    case ABORT_RETRY_IGNORE:
                        m_mbb = BBMessageBoxButtons.AbortRetryIgnore;
                        break;
                    case OK:
                        m_mbb = BBMessageBoxButtons.OK;
                        break;
                    case OK_CANCEL:
                        m_mbb = BBMessageBoxButtons.OKCancel;
                        break;
                    case RETRY_CANCEL:
                        m_mbb = BBMessageBoxButtons.RetryCancel;
                        break;
                    case YES_NO:
                        m_mbb = BBMessageBoxButtons.YesNo;
                        break;
                    case YES_NO_CANCEL:
                        m_mbb = BBMessageBoxButtons.YesNoCancel;
                        break;
                }
            }
            if (m_LogFile != null)
            {
                // Severity follows the resolved icon. Error, Hand and Stop are logged as errors,
                // Warning and Exclamation as warnings, and everything else as plain entries. The
                // text is logged before the escape conversion below.
                switch (m_mbi)
                {
                    case MessageBoxIcon.Hand:
                        m_LogFile.Err("SDK.Util.MsgBox()", pTextMsg.ToString(), null);
                        break;
                    case MessageBoxIcon.None:
                    case MessageBoxIcon.Question:
                    case MessageBoxIcon.Asterisk:
                        m_LogFile.Log("SDK.Util.MsgBox()", pTextMsg.ToString());
                        break;
                    case MessageBoxIcon.Exclamation:
                        m_LogFile.Warn("SDK.Util.MsgBox()", pTextMsg.ToString());
                        break;
                }
            }
            // Same order as in GetResourceString: literal "\r\n" first, then "\n", so neither
            // escape shows up as visible characters.
            textBoxMsg.Text = pTextMsg.ToString().Replace(@"\r\n", "\r\n").Replace(@"\n", "\r\n");

            // Set icon
            switch (m_mbi)
            {
                // Image indexes are fixed by icon: 0 Asterisk, 1 Hand, 2 Question, 3 Exclamation.
                // The image list must keep four images in that order. With no icon the picture
                // stays empty.
                default:
                    this.Text = INFORMATION;
                    pictureBox.Image = null;
                    break;
                case System.Windows.Forms.MessageBoxIcon.Asterisk:
                    this.Text = INFORMATION;
                    pictureBox.Image = imageList.Images[0];
                    break;
                case System.Windows.Forms.MessageBoxIcon.Hand:
                    this.Text = ERROR;
                    pictureBox.Image = imageList.Images[1];
                    break;
                case System.Windows.Forms.MessageBoxIcon.Question:
                    this.Text = QUESTION;
                    pictureBox.Image = imageList.Images[2];
                    break;
                case System.Windows.Forms.MessageBoxIcon.Exclamation:
                    this.Text = WARNING;
                    pictureBox.Image = imageList.Images[3];
                    break;
            }

            // Override with caller's title, if any
            if (m_sTitle != null)
            {
                // The caller's title wins over the caption chosen from the icon.
                this.Text = m_sTitle;
            }

            // Must run after the text is set and before the buttons are laid out, because button
            // positions come from the resulting form width.
            SizeTextBox();
        }

        private void SetupButtonsToDisplay()
        {
            // Every button gets the same slot: the widest of the four plus this padding. With
            // 75-pixel buttons the slot is 87.
            const int buttonPadding = 12;
            // find the max width of the buttons
            int controlWidth = Math.Max(this.button1.Width, Math.Max(this.button2.Width, Math.Max(this.button3.Width, this.buttonHelp.Width))) + buttonPadding;

            int iHelp = 0;
            int left = 0;
            
            // A slot is reserved whenever a help file is set, whether or not the help button ends
            // up visible.
            if (m_sHelpFile != null)
                iHelp = 1;
            
            button2.Visible = true;
            button3.Visible = true;
            switch (this.m_mbb)
            {
                case BBMessageBoxButtons.AbortRetryIgnore:
                    // Centred. With Width 400, three buttons plus help and an 87 slot, left = (400
                    // - 4*87)/2 = 26. Each following button sits one slot further right.
                    left = (this.Width - (3 + iHelp) * controlWidth) / 2;
                    button1.Text = Core.Localization.CoreLoc.Translated.MsgBtnAbort;
                    button1.Left = left;
                    button1.DialogResult = DialogResult.Abort;
                    button2.Text = Core.Localization.CoreLoc.Translated.MsgBtnRetry;
                    button2.Left = left = left + controlWidth;
                    button2.DialogResult = DialogResult.Retry;
                    button3.Text = Core.Localization.CoreLoc.Translated.MsgBtnIgnore;
                    button3.Left = left = left + controlWidth;
                    button3.DialogResult = DialogResult.Ignore;
                    buttonHelp.Left = left = left + controlWidth;
                    break;
                case BBMessageBoxButtons.OK:
                    left = (this.Width - (1 + iHelp) * controlWidth) / 2;
                    button1.Text = Core.Localization.CoreLoc.Translated.StrOK;
                    button1.Left = left;
                    button1.DialogResult = DialogResult.OK;
                    button2.Visible = false;
                    button3.Visible = false;
                    buttonHelp.Left = left = left + controlWidth;
                    break;
                case BBMessageBoxButtons.OKCancel:
                    left = (this.Width - (2 + iHelp) * controlWidth) / 2;
                    button1.Text = Core.Localization.CoreLoc.Translated.StrOK;
                    button1.Left = left;
                    button1.DialogResult = DialogResult.OK;
                    button2.Text = Core.Localization.CoreLoc.Translated.StrCancelAmp;
                    button2.Left = left = left + controlWidth;
                    button2.DialogResult = DialogResult.Cancel;
                    button3.Visible = false;
                    buttonHelp.Left = left = left + controlWidth;
                    break;
                case BBMessageBoxButtons.RetryCancel:
                    left = (this.Width - (2 + iHelp) * controlWidth) / 2;
                    button1.Text = Core.Localization.CoreLoc.Translated.MsgBtnRetry;
                    button1.Left = left;
                    button1.DialogResult = DialogResult.Retry;
                    button2.Text = Core.Localization.CoreLoc.Translated.StrCancelAmp;
                    button2.Left = left = left + controlWidth;
                    button2.DialogResult = DialogResult.Cancel;
                    button3.Visible = false;
                    buttonHelp.Left = left = left + controlWidth;
                    break;
                case BBMessageBoxButtons.YesNo:
                    left = (this.Width - (2 + iHelp) * controlWidth) / 2;
                    button1.Text = Core.Localization.CoreLoc.Translated.MsgBtnYes;
                    button1.Left = left;
                    button1.DialogResult = DialogResult.Yes;
                    button2.Text = Core.Localization.CoreLoc.Translated.StrNoAmp;
                    button2.Left = left = left + controlWidth;
                    button2.DialogResult = DialogResult.No;
                    button3.Visible = false;
                    buttonHelp.Left = left = left + controlWidth;
                    break;
                case BBMessageBoxButtons.YesNoCancel:
                    left = (this.Width - (3 + iHelp) * controlWidth) / 2;
                    button1.Text = Core.Localization.CoreLoc.Translated.MsgBtnYes;
                    button1.Left = left;
                    button1.DialogResult = DialogResult.Yes;
                    button2.Text = Core.Localization.CoreLoc.Translated.StrNoAmp;
                    button2.Left = left = left + controlWidth;
                    button2.DialogResult = DialogResult.No;
                    button3.Text = Core.Localization.CoreLoc.Translated.StrCancelAmp;
                    button3.Left = left = left + controlWidth;
                    button3.DialogResult = DialogResult.Cancel;
                    buttonHelp.Left = left = left + controlWidth;
                    break;
            }
        }
        /// <summary>
        /// Widens the text box to its longest measured line, never below 368. Each line gets font
        /// height plus 1, so 3 lines at height 13 give 42. The form is then sized around the box
        /// with fixed margins.
        /// </summary>
        private void SizeTextBox()
        {
            int lineCount = textBoxMsg.Lines.Length;
            // The 1x1 bitmap only supplies a Graphics object for MeasureString.
            Bitmap bitmap = new Bitmap(1, 1);
            Graphics graphics = Graphics.FromImage(bitmap);
            int controlWidth = 368;
            foreach (string line in textBoxMsg.Lines)
            {
                var sz = graphics.MeasureString(line, textBoxMsg.Font);
                if (sz.Width > controlWidth)
                {
                    controlWidth = (int)sz.Width;
                }
            }
            graphics.Dispose();
            bitmap.Dispose();
            textBoxMsg.Height = lineCount * (textBoxMsg.Font.Height + 1);
            textBoxMsg.Width = controlWidth;

            // Size box to wrap textbox
            this.Height = textBoxMsg.Height + textBoxMsg.Top + 84;
            this.Width = textBoxMsg.Width + textBoxMsg.Left + 32;
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BBMsgBox));
            this.textBoxMsg = new System.Windows.Forms.TextBox();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.buttonHelp = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();
            this.textBoxMsg.BackColor = System.Drawing.SystemColors.Control;
            this.textBoxMsg.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.textBoxMsg, "textBoxMsg");
            this.textBoxMsg.Name = "textBoxMsg";
            this.textBoxMsg.ReadOnly = true;
            this.textBoxMsg.TabStop = false;
            this.textBoxMsg.SizeChanged += new System.EventHandler(this.textBoxMsg_SizeChanged);
            resources.ApplyResources(this.pictureBox, "pictureBox");
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabStop = false;
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Magenta;
            this.imageList.Images.SetKeyName(0, "");
            this.imageList.Images.SetKeyName(1, "");
            this.imageList.Images.SetKeyName(2, "");
            this.imageList.Images.SetKeyName(3, "");
            resources.ApplyResources(this.button1, "button1");
            this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button1.Name = "button1";
            resources.ApplyResources(this.button2, "button2");
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button2.Name = "button2";
            this.button2.Click += new System.EventHandler(this.button2_Click);
            resources.ApplyResources(this.button3, "button3");
            this.button3.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button3.Name = "button3";
            this.button3.Click += new System.EventHandler(this.button3_Click);
            resources.ApplyResources(this.buttonHelp, "buttonHelp");
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this.textBoxMsg);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BBMsgBox";
            this.ShowInTaskbar = false;
            this.SizeChanged += new System.EventHandler(this.textBoxMsg_SizeChanged);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.Util_HelpRequested);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Opens the topic in the help file. Nothing happens without a help file, a null parent is
        /// replaced by a new Form, and failures are logged instead of thrown.
        /// </summary>
        public void ShowHelp(Control pParent, int pHelpId)
        {
            try
            {
                if (m_sHelpFile != null)
                {
                    System.Windows.Forms.Help.ShowHelp(pParent ?? new System.Windows.Forms.Form(), m_sHelpFile, HelpNavigator.TopicId, pHelpId.ToString());
                }
            }
            catch (Exception err)
            {
                m_LogFile?.Err("BBMsgBox.ShowHelp", null, err);
            }
        }

        #endregion

        private void Util_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            ShowHelp(this, m_iHelpID);
            // Marking the event handled keeps F1 from also reaching the owner's help handling.
            hlpevent.Handled = true;
        }

        private void buttonHelp_Click(object sender, System.EventArgs e)
        {
            ShowHelp(this, m_iHelpID);
        }

        private void button3_Click(object sender, System.EventArgs e)
        {
        }

        private void button2_Click(object sender, System.EventArgs e)
        {
        }

        private void textBoxMsg_SizeChanged(object sender, System.EventArgs e)
        {
            if (!m_bLoaded)
                return;
            SizeTextBox();
        }
    }
#endif

    /// <summary>
    /// Same dialog with a "do not show again" check box and buttons aligned to the right edge.
    /// </summary>
    public class BBMsgBoxShowAgain : BBMsgBox
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox checkBoxDoNotShowAgain;

        public BBMsgBoxShowAgain()
            : base()
        {
            // The base constructor has already built the shared controls; this adds the check box
            // and moves it in front of them.
            InitializeComponent();
        }

        public BBMsgBoxShowAgain(string pResource, System.Reflection.Assembly pAssembly, string pHelpFile)
            : base(pResource, pAssembly, pHelpFile)
        {
            InitializeComponent();
        }

        public BBMsgBoxShowAgain(string pResource, System.Reflection.Assembly pAssembly, string pHelpFile, string pTitle, ILogger pLogFile)
            : base(pResource, pAssembly, pHelpFile, pTitle, pLogFile)
        {
            InitializeComponent();
        }
        public override System.Windows.Forms.DialogResult MsgBox(System.Windows.Forms.IWin32Window pOwner, string pMsg)
        {
            // Unlike the base class, this does not bring the window to the foreground. It also
            // skips the "Unpaid" check, so help stays visible whenever a help file is set.
            this.TopMost = (pOwner == null) || (pOwner.Handle == IntPtr.Zero);
            m_mbb = BBMessageBoxButtons.OK;
            m_mbi = System.Windows.Forms.MessageBoxIcon.None;
            string[] lResult = pMsg.Split(s_Delimiters, 10);

            if (lResult.Length >= 2)
            {
                MsgBoxHelper(lResult);
                SetupButtonsToDisplayRightAligned();
                return ShowDialog(pOwner);
            }
            return System.Windows.Forms.DialogResult.None;
        }

        private void SetupButtonsToDisplayRightAligned()
        {
            const int buttonPadding = 12;
            // The slot width comes from button1 alone, so the layout relies on the other buttons
            // being no wider.
            var controlWidth = button1.Width + buttonPadding;
            int iHelp = 0;
            int left = 0;

            if (m_sHelpFile != null)
                iHelp = 1;

            button2.Visible = true;
            button3.Visible = true;
            switch (this.m_mbb)
            {
                case BBMessageBoxButtons.AbortRetryIgnore:
                    // Right-aligned: left = Width - 6 - buttons*slot. With Width 400, three
                    // buttons plus help and an 87 slot, left = 400 - 6 - 348 = 46.
                    left = this.Width - buttonPadding/2 - (3 + iHelp) * controlWidth;
                    button1.Text = Core.Localization.CoreLoc.Translated.MsgBtnAbort;
                    button1.Left = left;
                    button1.DialogResult = DialogResult.Abort;
                    button2.Text = Core.Localization.CoreLoc.Translated.MsgBtnRetry;
                    button2.Left = left = left + controlWidth;
                    button2.DialogResult = DialogResult.Retry;
                    button3.Text = Core.Localization.CoreLoc.Translated.MsgBtnIgnore;
                    button3.Left = left = left + controlWidth;
                    button3.DialogResult = DialogResult.Ignore;
                    buttonHelp.Left = left = left + controlWidth;
                    break;
                case BBMessageBoxButtons.OK:
                    left = this.Width - buttonPadding / 2 - (1 + iHelp) * controlWidth;
                    button1.Text = Core.Localization.CoreLoc.Translated.StrOK;
                    button1.Left = left;
                    button1.DialogResult = DialogResult.OK;
                    button2.Visible = false;
                    button3.Visible = false;
                    buttonHelp.Left = left = left + controlWidth;
                    break;
                case BBMessageBoxButtons.OKCancel:
                    left = this.Width - buttonPadding / 2 - (2 + iHelp) * controlWidth;
                    button1.Text = Core.Localization.CoreLoc.Translated.StrOK;
                    button1.Left = left;
                    button1.DialogResult = DialogResult.OK;
                    button2.Text = Core.Localization.CoreLoc.Translated.StrCancelAmp;
                    button2.Left = left = left + controlWidth;
                    button2.DialogResult = DialogResult.Cancel;
                    button3.Visible = false;
                    buttonHelp.Left = left = left + controlWidth;
                    break;
                case BBMessageBoxButtons.RetryCancel:
                    left = this.Width - buttonPadding / 2 - (2 + iHelp) * controlWidth;
                    button1.Text = Core.Localization.CoreLoc.Translated.MsgBtnRetry;
                    button1.Left = left;
                    button1.DialogResult = DialogResult.Retry;
                    button2.Text = Core.Localization.CoreLoc.Translated.StrCancelAmp;
                    button2.Left = left = left + controlWidth;
                    button2.DialogResult = DialogResult.Cancel;
                    button3.Visible = false;
                    buttonHelp.Left = left = left + controlWidth;
                    break;
                case BBMessageBoxButtons.YesNo:
                    left = this.Width - buttonPadding / 2 - (2 + iHelp) * controlWidth;
                    button1.Text = Core.Localization.CoreLoc.Translated.MsgBtnYes;
                    button1.Left = left;
                    button1.DialogResult = DialogResult.Yes;
                    button2.Text = Core.Localization.CoreLoc.Translated.StrNoAmp;
                    button2.Left = left = left + controlWidth;
                    button2.DialogResult = DialogResult.No;
                    button3.Visible = false;
                    buttonHelp.Left = left = left + controlWidth;
                    break;
                case BBMessageBoxButtons.YesNoCancel:
                    left = this.Width - buttonPadding / 2 - (3 + iHelp) * controlWidth;
                    button1.Text = Core.Localization.CoreLoc.Translated.MsgBtnYes;
                    button1.Left = left;
                    button1.DialogResult = DialogResult.Yes;
                    button2.Text = Core.Localization.CoreLoc.Translated.StrNoAmp;
                    button2.Left = left = left + controlWidth;
                    button2.DialogResult = DialogResult.No;
                    button3.Text = Core.Localization.CoreLoc.Translated.StrCancelAmp;
                    button3.Left = left = left + controlWidth;
                    button3.DialogResult = DialogResult.Cancel;
                    buttonHelp.Left = left = left + controlWidth;
                    break;
            }
        }

        /// <summary>
        /// Reading this property clears the check box. Read it once per display; a second read
        /// returns false.
        /// </summary>
        public bool DoNotShowAgain
        {
            get
            {
                bool val = checkBoxDoNotShowAgain.Checked;
                checkBoxDoNotShowAgain.Checked = false;
                return (val);
            }
        }

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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

        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BBMsgBoxShowAgain));
            this.checkBoxDoNotShowAgain = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            resources.ApplyResources(this.checkBoxDoNotShowAgain, "checkBoxDoNotShowAgain");
            this.checkBoxDoNotShowAgain.Name = "checkBoxDoNotShowAgain";
            this.checkBoxDoNotShowAgain.UseVisualStyleBackColor = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.checkBoxDoNotShowAgain);
            this.Name = "BBMsgBoxShowAgain";
            this.Controls.SetChildIndex(this.button1, 0);
            this.Controls.SetChildIndex(this.button2, 0);
            this.Controls.SetChildIndex(this.button3, 0);
            this.Controls.SetChildIndex(this.buttonHelp, 0);
            this.Controls.SetChildIndex(this.checkBoxDoNotShowAgain, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
