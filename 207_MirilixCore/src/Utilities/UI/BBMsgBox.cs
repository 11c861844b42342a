namespace Mirilix.Core.Utilities.UI
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Reflection;
    using System.Resources;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows.Forms;
    using Mirilix.Core.Localization;
    using Mirilix.Core.Logger;

    /// <summary>
    /// Message Box class. Displays a string resource as an image and resource string.
    /// </summary>
    public class BBMsgBox : Form
    {
        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);
        /// <summary>
        /// The set of buttons the message box displays.
        /// </summary>
        protected enum BBMessageBoxButtons
        {
            /// <summary>
            /// These values equal those of MessageBoxButtons, so a cast between the two keeps the
            /// meaning.
            /// </summary>
            AbortRetryIgnore = 2,
            OK = 0,
            OKCancel = 1,
            RetryCancel = 5,
            YesNo = 4,
            YesNoCancel = 3,
        }

        /// <summary>
        /// Error Strings.
        /// </summary>
        private const string ASTERISK = "Asterisk";
        /// <summary>
        /// Keywords are matched exactly and case-sensitively against the tokens; several of them
        /// map to the same icon.
        /// </summary>
        private const string ERROR = "Error";
        private const string EXCLAMATION = "Exclamation";
        private const string HAND = "Hand";
        private const string INFORMATION = "Information";
        private const string QUESTION = "Question";
        private const string STOP = "Stop";
        private const string WARNING = "Warning";

        private const string ABORT_RETRY_IGNORE = "AbortRetryIgnore";
        private const string OK              = "OK";
        private const string OK_CANCEL       = "OKCancel";
        private const string RETRY_CANCEL    = "RetryCancel";
        private const string YES_NO          = "YesNo";
        private const string YES_NO_CANCEL   = "YesNoCancel";
        private const string YES_NO_ALL      = "YesNoAll";

        protected static char[] s_Delimiters = new []{'+'};
        protected ResourceManager m_oResourceManager = null;
        protected string m_sHelpFile = null; // help file name

        private string m_sTitle = null;  // overrides other message box title
        private ILogger m_LogFile = null;  // allow virtual files to log

        // msg box settings
        protected BBMessageBoxButtons m_mbb;
        protected MessageBoxIcon m_mbi;
		
		/// <summary>
        /// Constructor for message box.
        /// </summary>
        public BBMsgBox()
        {
            InitializeComponent();
            m_bLoaded = false;
        }

        /// <summary>
        /// Constructor for message box.
        /// </summary>
        /// <param name="pResource">Name of the resource where the C# were generated.</param>
        /// <param name="pAssembly">Executable that contains the error msg resource file.</param>
        /// <param name="pHelpFile">For Census this is the help file. This field is redundant for other applications and can be null.</param>
        public BBMsgBox(string pResource, Assembly pAssembly, string pHelpFile)
		{
			InitializeComponent(); 
            m_sTitle = null;
            m_LogFile = null;
            m_sHelpFile = pHelpFile;
            m_bLoaded = false;
            m_oResourceManager = new ResourceManager(pResource, pAssembly);
            // The Help button is shown only when a help file is given; SetHelp later does not
            // change its visibility.
            this.buttonHelp.Visible = (pHelpFile != null);
		}

        /// <summary>
        /// Constructor for message box.
        /// </summary>
        /// <param name="pResource">Name of the resource where the C# were generated.</param>
        /// <param name="pAssembly">Executable that contains the error msg resource file.</param>
        /// <param name="pHelpFile">For Census this is the help file. This field is redundant for other applications and can be null.</param>
        /// <param name="pTitle">Title of the message box.</param>
        /// <param name="pLogFile">Log file to write the message to. Character feeds and returns are removed.</param>
        public BBMsgBox(string pResource, Assembly pAssembly, string pHelpFile, string pTitle, ILogger pLogFile)
        {
            InitializeComponent();
            m_sTitle = pTitle;
            m_LogFile = pLogFile;
            m_sHelpFile = pHelpFile;
            m_bLoaded = false;
            m_oResourceManager = new ResourceManager(pResource, pAssembly);
            this.buttonHelp.Visible = (pHelpFile != null);
        }

        protected override void OnLoad(EventArgs e)
        {
            // The flag is set before base.OnLoad so that Load handlers and later size changes
            // already resize the text box.
            m_bLoaded = true;
            base.OnLoad(e);
        }

        /// <summary>
        /// Returns and sets the title of the form.
        /// </summary>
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

        /// <summary>
        /// Gets and sets an existing log for the message box to use.
        /// </summary>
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
        /// For Windows Form applications, use a resource string and fill in any parameters.
        ///   Converts the resource string into a message box line suitable to send to a message box.
        /// </summary>
        /// <param name="pErrorId">The constant they use to identify the resource string.</param>
        /// <param name="pParams">A standard param array - Any number of parameters can be entered.
        /// It will keep expanding DString-style fields - ones with control characters, like {0}
        /// until the number of parameters is used up.</param>
        /// <returns>Returns an error string extracted from the resource file.</returns>
        public string GetResourceString(string pErrorId, params string[] pParams)
        {
            if (m_oResourceManager != null)
            {
                // pErrorId must name an existing resource. GetString returns null for a missing
                // one, and Split would then throw.
                string[] tokens = m_oResourceManager.GetString(pErrorId).Split(s_Delimiters, 10);

                if (tokens.Length >= 2)
                {
                    StringBuilder sTextAndHelp = new StringBuilder();

                    // The placeholders must not reference more parameters than pParams holds, or
                    // AppendFormat throws a FormatException. Only the last token is returned, so
                    // the id, icon and button fields are dropped and the result is text only.
                    sTextAndHelp.AppendFormat(
                        tokens[tokens.Length - 1].Replace("\\n", "\r\n"),
                        pParams);
                    // The escaped pair is replaced before the single "\n" so that it becomes one
                    // line break and no stray "\r" is left. This second pass converts escapes that
                    // arrived through the parameters.
                    return sTextAndHelp.ToString().Replace("\\r\\n", "\r\n").Replace("\\n", "\r\n");
                }
            }
            // With the parameterless constructor there is no resource manager, so this is always
            // the result.
            return null;
        }

        /// <summary>
        /// Called by a number of functions below to fill in a message box, can be
        ///  loaded from a resource or otherwise up to the caller.
        /// </summary>
        /// <param name="pOwner">Windows Form that owns the message box</param>
        /// <param name="pMsg">The message to display in the message box.</param>
        /// <returns>Returns an appropriate dialog result.</returns>
        public virtual DialogResult MsgBox(IWin32Window pOwner, string pMsg)
        {
            //Determine if the caller topmost flag should have been set.
            this.TopMost = pOwner == null || pOwner.Handle == System.IntPtr.Zero;
            if (this.TopMost)
            {
                SetForegroundWindow(Handle);
            }

            // Defaults are reset on every call so a reused instance does not keep the previous
            // message's buttons or icon.
            m_mbb = BBMessageBoxButtons.OK;
            m_mbi = MessageBoxIcon.None;
            // The message comes from the last token only, and the split stops at ten parts, so a
            // '+' inside the message text cuts off everything before it unless the string already
            // holds nine delimiters. For example "12+Error+OK+Disk full" gives help id 12, the
            // Error icon, OK buttons and the text "Disk full".
            string[] tokens = pMsg.Split(s_Delimiters, 10);
            if (tokens.Length >= 2)
            {
                MsgBoxHelper(tokens);
                // This must run after MsgBoxHelper, because it centres the buttons on this.Width,
                // which SizeTextBox sets from the message.
                SetupButtonsToDisplay();

                if (pOwner == null)
                {
                    return ShowDialog();
                }

                return ShowDialog(pOwner);
            }
            // A message with no '+' shows no dialog at all.
            return DialogResult.None;
        }

        /// <summary>
        /// Contains logic needed to convert message box message with ids and params into a displayable
        /// message.
        /// </summary>
        /// <param name="tokens"></param>
        protected void MsgBoxHelper(string[] tokens)
        {
            //
            // Parse resource string into it's constituent pieces. The pieces are..
            // 0. Identifier
            // 1. Message type (OK, warning, error, and etc.)
            // 2. The message button ids. (OK, retry cancel, etc)
            // 3. The resource string with potential tokens that need to be filled.
            //

            //
            // Resource messages start with the help id first.
            //
            try
            {
                m_iHelpID = Int32.Parse(tokens[0]);
            }
            catch (Exception)
            {
                // Any id that does not parse as an integer, including an empty one, falls back to
                // 10, the same value the field starts with.
                m_iHelpID = 10;
            }
            //
            // Resource messages have the message to display at the end of the string.
            //
            StringBuilder sMsg = new StringBuilder(tokens[tokens.Length - 1].Replace("\\n", "\r\n"));
            //
            // Parse the data as to what the message box button type and icon style to use.
            //
            for (int i = 1; i < tokens.Length - 1; ++i)
            {
                switch (tokens[i])
                {
                    case ASTERISK:
                        m_mbi = MessageBoxIcon.Information;
                        break;
                    case ERROR:
                        m_mbi = MessageBoxIcon.Error;
                        break;
                    case EXCLAMATION:
                        m_mbi = MessageBoxIcon.Warning;
                        break;
                    case HAND:
                        m_mbi = MessageBoxIcon.Error;
                        break;
                    case INFORMATION:
                        m_mbi = MessageBoxIcon.Information;
                        break;
                    case QUESTION:
                        m_mbi = MessageBoxIcon.Question;
                        break;
                    case STOP:
                        m_mbi = MessageBoxIcon.Error;
                        break;
                    case WARNING:
                        m_mbi = MessageBoxIcon.Warning;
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
                    default:
                        break;
                }
            }
			
			// The log gets the message after "\n" has been expanded but before "\r\n" escapes are,
			// and it is written before the dialog is shown.
			if (m_LogFile != null)
            {
                switch (m_mbi)
                {
                    case MessageBoxIcon.Error:
                        m_LogFile.Err("SDK.Util.MsgBox()", sMsg.ToString(), null);
                        break;

                    // MessageBoxIcon.Warning has the same value as Exclamation, so this case logs
                    // both the Warning and Exclamation keywords. Error, Hand and Stop likewise
                    // share one value.
                    case MessageBoxIcon.Exclamation:
                        m_LogFile.Warn("SDK.Util.MsgBox()", sMsg.ToString());
                        break;

                    case MessageBoxIcon.None:
                    case MessageBoxIcon.Question:
                    case MessageBoxIcon.Information:
                        m_LogFile.Log("SDK.Util.MsgBox()", sMsg.ToString());
                        break;

                    default:
                        break;
                }
            }
			
			this.textBoxMsg.Text = sMsg.ToString().Replace("\\r\\n", "\r\n").Replace("\\n", "\r\n");
            switch(m_mbi) 
            {
                case MessageBoxIcon.Error:
				    this.Text = BBMsgBox.ERROR;
					// These indices assume the image list order 0 Information, 1 Error, 2
					// Question, 3 Warning; reordering the images changes which icon is shown.
					pictureBox.Image = imageList.Images[1];
                    break;
                case MessageBoxIcon.Exclamation:
                    this.Text = BBMsgBox.WARNING;
                    pictureBox.Image = imageList.Images[3];
                    break;
                case MessageBoxIcon.Question:
                    this.Text = BBMsgBox.QUESTION;
                    pictureBox.Image = imageList.Images[2];
                    break;
                case MessageBoxIcon.Information:
                    this.Text = BBMsgBox.INFORMATION;
                    pictureBox.Image = imageList.Images[0];
                    break;
                default:
                    this.Text = BBMsgBox.INFORMATION;
					pictureBox.Image = null;
                    break;
            }
            // The caller's title is applied last so it always wins over the icon-based title.
            if (m_sTitle != null)
            {
                this.Text = m_sTitle;
            }
			
			SizeTextBox();
        }

        private void SetupButtonsToDisplay()
        {
            int buttonSpace = 12; // Points between button edges
            int buttonwidth = Math.Max(button1.Width, Math.Max(button2.Width, Math.Max(button3.Width, buttonHelp.Width))) + buttonSpace;
            int Hpos = 0;
            // The help slot is counted from the help file, not from the button's Visible state;
            // the constructors set both from the same argument.
            int nHelp = (m_sHelpFile == null) ? 0 : 1;

            button2.Visible = true;
            button3.Visible = true;
            switch (m_mbb)
            {
                case BBMessageBoxButtons.OK:
                    // Buttons are centred as one group that includes the help slot. For example,
                    // with a widest button of 75 the step is 87; on a 400-wide form, OKCancel with
                    // help starts at (400 - 3*87) / 2 = 69, then puts buttons at 156 and help at
                    // 243.
                    Hpos = (this.Width - (1 + nHelp) * buttonwidth) / (2); // Center buttons
                    button1.Text = CoreLoc.Translated.StrOK;
                    button1.Left = Hpos;
                    // Setting DialogResult on a button makes ShowDialog close and return that
                    // value when the button is clicked.
                    button1.DialogResult = DialogResult.OK;
                    button2.Visible = false;
                    button3.Visible = false;
                    buttonHelp.Left = (Hpos += buttonwidth);
                    break;

                case BBMessageBoxButtons.OKCancel:
                    Hpos = (this.Width - (2 + nHelp) * buttonwidth) / (2); // Center buttons
                    button1.Text = CoreLoc.Translated.StrOK;
                    button1.Left = Hpos;
                    button1.DialogResult = DialogResult.OK;
                    button2.Text = CoreLoc.Translated.StrCancelAmp;
                    button2.Left = (Hpos += buttonwidth);
                    button2.DialogResult = DialogResult.Cancel;
                    button3.Visible = false;
                    buttonHelp.Left = (Hpos += buttonwidth);
                    break;

                case BBMessageBoxButtons.YesNoCancel:
                    Hpos = (this.Width - (3 + nHelp) * buttonwidth) / (2); // Center buttons
                    button1.Text = CoreLoc.Translated.MsgBtnYes;
                    button1.Left = Hpos;
                    button1.DialogResult = DialogResult.Yes;
                    button2.Text = CoreLoc.Translated.StrNoAmp;
                    button2.Left = (Hpos += buttonwidth);
                    button2.DialogResult = DialogResult.No;
                    button3.Text = CoreLoc.Translated.StrCancelAmp;
                    button3.Left = (Hpos += buttonwidth);
			        button3.DialogResult = DialogResult.Cancel;
                    buttonHelp.Left = (Hpos += buttonwidth);
                    break;

                case BBMessageBoxButtons.YesNo:
                    Hpos = (this.Width - (2 + nHelp) * buttonwidth) / (2); // Center buttons
                    button1.Text = CoreLoc.Translated.MsgBtnYes;
                    button1.Left = Hpos;
                    button1.DialogResult = DialogResult.Yes;
                    button2.Text = CoreLoc.Translated.StrNoAmp;
                    button2.Left = (Hpos += buttonwidth);
                    button2.DialogResult = DialogResult.No;
                    button3.Visible = false;
                    buttonHelp.Left = (Hpos += buttonwidth);
                    break;

                case BBMessageBoxButtons.AbortRetryIgnore:
                    Hpos = (this.Width - (3 + nHelp) * buttonwidth) / (2); // Center buttons
                    button1.Text = CoreLoc.Translated.MsgBtnAbort;
                    button1.Left = Hpos;
                    button1.DialogResult = DialogResult.Abort;
                    button2.Text = CoreLoc.Translated.MsgBtnRetry;
                    button2.Left = (Hpos += buttonwidth);
                    button2.DialogResult = DialogResult.Retry;
                    button3.Text = CoreLoc.Translated.MsgBtnIgnore;
                    button3.Left = (Hpos += buttonwidth);
			        button3.DialogResult = DialogResult.Ignore;
                    buttonHelp.Left = (Hpos += buttonwidth);
                    break;

                case BBMessageBoxButtons.RetryCancel:
                    Hpos = (this.Width - (2 + nHelp) * buttonwidth) / (2); // Center buttons
                    button1.Text = CoreLoc.Translated.MsgBtnRetry;
                    button1.Left = Hpos;
                    button1.DialogResult = DialogResult.Retry;
                    button2.Text = CoreLoc.Translated.StrCancelAmp;
                    button2.Left = (Hpos += buttonwidth);
                    button2.DialogResult = DialogResult.Cancel;
                    button3.Visible = false;
                    buttonHelp.Left = (Hpos += buttonwidth);
                    break;
            }
        }

        private void SizeTextBox()
        {
            // Two extra lines of height are added as padding below the text.
            int linecount = this.textBoxMsg.Lines.Length + 2;
            using (Bitmap bitmap = new Bitmap(1, 1))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                // The text box is never narrower than 368, and it widens to the longest measured
                // line.
                int maxWidth = 368;

                foreach (string line in this.textBoxMsg.Lines)
                {
                    SizeF size = graphics.MeasureString(line, this.textBoxMsg.Font);
                    if (size.Width > maxWidth)
                    {
                        maxWidth = (int)size.Width;
                    }
                }

                // For example, 3 lines plus 2 at a font height of 15 gives a height of 75.
                this.textBoxMsg.Height = linecount * this.textBoxMsg.Font.Height;
                this.textBoxMsg.Width = maxWidth;
            }

            // The extra 96 leaves room below the text for the button row, and the 32 is the right
            // margin.
            this.Height = this.textBoxMsg.Height + this.textBoxMsg.Top + 96;
            this.Width = this.textBoxMsg.Width + this.textBoxMsg.Left + 32;
        }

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
            // 
            // textBoxMsg
            // 
            this.textBoxMsg.BackColor = System.Drawing.SystemColors.Control;
            this.textBoxMsg.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.textBoxMsg, "textBoxMsg");
            this.textBoxMsg.Name = "textBoxMsg";
            this.textBoxMsg.ReadOnly = true;
            this.textBoxMsg.TabStop = false;
            this.textBoxMsg.SizeChanged += new System.EventHandler(this.textBoxMsg_SizeChanged);
            // 
            // pictureBox
            // 
            resources.ApplyResources(this.pictureBox, "pictureBox");
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabStop = false;
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Magenta;
            this.imageList.Images.SetKeyName(0, "");
            this.imageList.Images.SetKeyName(1, "");
            this.imageList.Images.SetKeyName(2, "");
            this.imageList.Images.SetKeyName(3, "");
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button1.Name = "button1";
            // 
            // button2
            // 
            resources.ApplyResources(this.button2, "button2");
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button2.Name = "button2";
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button3
            // 
            resources.ApplyResources(this.button3, "button3");
            this.button3.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button3.Name = "button3";
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // buttonHelp
            // 
            resources.ApplyResources(this.buttonHelp, "buttonHelp");
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            // 
            // BBMsgBox
            // 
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
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(Util_HelpRequested);
            this.ShowInTaskbar = false;
            this.SizeChanged += new System.EventHandler(this.textBoxMsg_SizeChanged);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// This function should be called to show a help file (if one exists).
        /// </summary>
        /// <param name="pParent">This should be the active form. If not specified a dummy form will be created.</param>
        /// <param name="pHelpId">Help ID, used by the .hmp file</param>
        public void ShowHelp(Control pParent, int pHelpId)
        {
            try
            {
                if (m_sHelpFile != null)
                {
                    // With no parent a new Form is used as the owner. The id is passed as a topic
                    // id string.
                    Help.ShowHelp((pParent != null) ? pParent : new Form(), m_sHelpFile, HelpNavigator.TopicId, pHelpId.ToString());
                }
            }
            catch (Exception ex)
            {
                // Failures are logged when a log is set and are otherwise ignored, so showing help
                // never throws to the caller.
                m_LogFile?.Err("BBMsgBox.ShowHelp", null, ex);
            }
        }

        public void SetHelp(string helpFile)
        {
            m_sHelpFile = helpFile;
        }

        public bool HelpFileExists()
        {
            return m_sHelpFile != null;
        }

        private int m_iHelpID = 10;

        private System.ComponentModel.IContainer components;
        private TextBox textBoxMsg;
        private PictureBox pictureBox;
        private ImageList imageList;
        protected Button button1;
        protected Button button2;
        protected Button button3;
        protected Button buttonHelp;
        private bool m_bLoaded;

        private void Util_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            ShowHelp(this, m_iHelpID);
            // Marking the request handled stops F1 from also reaching the parent controls.
            hlpevent.Handled = true;
        }

        private void buttonHelp_Click(object sender, EventArgs e)
        {
            ShowHelp(this, m_iHelpID);
        }

        private void button3_Click(object sender, EventArgs e)
        {

        }

        private void button2_Click(object sender, EventArgs e)
        {

        }

        private void textBoxMsg_SizeChanged(object sender, EventArgs e)
        {
            // Before OnLoad this returns, so sizing done by MsgBoxHelper, which raises
            // SizeChanged, does not re-enter SizeTextBox. After load the second pass sets the same
            // sizes, so no further SizeChanged is raised.
            if (!m_bLoaded) { return; }

            SizeTextBox();
        }
    }
}
