/*
 * Shows a modal message box whose help topic, icon, buttons and text all come from one
 * '+'-delimited string, such as a resource entry. MsgBox splits that string, and MsgBoxHelper
 * reads the first token as a help topic id, the middle tokens as icon and button tags and the last
 * token as the text. MsgBoxHelper then logs the text by severity and sizes the form to it, after
 * which SetupButtonsToDisplay labels the buttons and centres them on that width before the dialog
 * is shown. GetResourceString reads the same format from a ResourceManager but returns only the
 * formatted text. F1 and the Help button open the help file at the parsed topic id.
 */
using System; using Mirilix.Core.Logger;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using Mirilix.Core.Utilities.Properties;
using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.Windows.Utilities.UI
{
    /// <summary>
    /// Session - message box.
    /// </summary>
    public class BBMsgBox : Form
    {
        #region Components
        /// <summary>
        /// Tag words recognised in the middle tokens of a message. MsgBoxHelper matches them
        /// exactly and case-sensitively, and a token that matches none of its cases is ignored.
        /// </summary>
        private const string ASTERISK = "Asterisk";
        private const string ERROR = "Error";
        private const string EXCLAMATION = "Exclamation";
        private const string HAND = "Hand";
        private const string INFORMATION = "Information";
        private const string QUESTION = "Question";
        private const string STOP = "Stop";
        private const string WARNING = "Warning";
        private const string ABORT_RETRY_IGNORE = "AbortRetryIgnore";
        private const string OK = "OK";
        private const string OK_CANCEL = "OKCancel";
        private const string RETRY_CANCEL = "RetryCancel";
        private const string YES_NO = "YesNo";
        private const string YES_NO_CANCEL = "YesNoCancel";
        private const string YES_NO_ALL = "YesNoAll";
        /// <summary>
        /// P/Invoke into user32. MsgBox calls it only when the box has no usable owner, to bring
        /// the box in front of other windows.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);
        /// <summary>
        /// Enum types of buttons.
        /// </summary>
        protected enum BBMessageBoxButtons
        {
            /// <summary>
            /// Numbered as in System.Windows.Forms.MessageBoxButtons. SetupButtonsToDisplay has a
            /// layout case for each of these six values.
            /// </summary>
            AbortRetryIgnore = 2,
            OK = 0,
            OKCancel = 1,
            RetryCancel = 5,
            YesNo = 4,
            YesNoCancel = 3,
        }
        /// <summary>
        /// True if OnLoad was executed.
        /// </summary>
        private bool m_bLoaded;

        /// <summary>
        /// Help topic id of the message being displayed.
        /// </summary>
        private int m_iHelpID = 10;
		/// <summary>
        /// Resource manager used to look up message ids.
        /// </summary>
        protected System.Resources.ResourceManager m_oResourceManager;
        /// <summary>
        /// THe URL used to lookup the help file.
        /// </summary>
        protected string m_sHelpFile;

        /// <summary>
        /// The message box title.
        /// </summary>
        private string m_sTitle;
        /// <summary>
        /// Logger used to record displayed messages.
        /// </summary>
        private ILogger m_LogFile;
        /// <summary>
        /// Field string constant containing the delimiters used to parse the message tags.
        /// </summary>
        protected static char[] s_Delimiters = new char[] { '+' };
        /// <summary>
        /// Message box buttons to display.
        /// </summary>
        protected BBMessageBoxButtons m_mbb;
        /// <summary>
        /// Message box type, icon to display.
        /// </summary>
        protected MessageBoxIcon m_mbi;

        private System.ComponentModel.IContainer components;
        private TextBox textBoxMsg;
        private PictureBox pictureBox;
        private ImageList imageList;
        /// <summary>
        /// button1 to button3 are relabelled, repositioned and given new DialogResult values for
        /// every message, so their designer text and results are only starting values.
        /// </summary>
        protected Button button1;
        protected Button button2;
        protected Button button3;
        protected Button buttonHelp;

        #endregion
        #region Constructors   

        public BBMsgBox()
        {
            // InitializeComponent has to run first because it creates the controls. This
            // constructor leaves the resource manager and help file null, so GetResourceString
            // returns null and ShowHelp does nothing.
            InitializeComponent();
            m_bLoaded = false;
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pResource">the name of the the resources file excluding the extension</param>
        /// <param name="pAssembly">The reference to the assembly containing the resource file</param>
        /// <param name="pHelpFile">Either URL to the help file or Null if none</param>
        public BBMsgBox(string pResource, System.Reflection.Assembly pAssembly, string pHelpFile)
        {
            InitializeComponent();
            m_sTitle = null;
            m_LogFile = null;
            m_sHelpFile = pHelpFile;
            m_bLoaded = false;
            // Load resource manager from file
            m_oResourceManager = new System.Resources.ResourceManager(pResource, pAssembly);
            // The Help button is shown only when a help file was given. SetupButtonsToDisplay
            // reserves a layout slot for it under the same condition.
            this.buttonHelp.Visible = (pHelpFile != null);
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pResource">the name of the the resources file excluding the extension</param>
        /// <param name="pAssembly">The reference to the assembly containing the resource file</param>
        /// <param name="pHelpFile">Either URL to the help file or Null if none</param>
        public BBMsgBox(string pResource, System.Reflection.Assembly pAssembly, string pHelpFile, string pTitle, ILogger pLogFile)
        {
            InitializeComponent();
            // A non-null title replaces the icon-based caption, and a null logger turns logging
            // off. Both can also be changed later through Title and Log.
            m_sTitle = pTitle;
            m_LogFile = pLogFile;
            m_sHelpFile = pHelpFile;
            m_bLoaded = false;
            // Load resource manager from file
            m_oResourceManager = new System.Resources.ResourceManager(pResource, pAssembly);
            this.buttonHelp.Visible = (pHelpFile != null);
        }

        #endregion
        #region Methods

        protected override void OnLoad(EventArgs e)
        {
            // From here on, size changes of the form or the text box re-run SizeTextBox. Before
            // load they are ignored, so the designer sizing done in InitializeComponent does not
            // trigger it.
            m_bLoaded = true;
            base.OnLoad(e);
        }
        /// <summary>
        /// Title for the Message Box.
        /// </summary>
        public string Title
        {
            get { return m_sTitle; }
            // Both properties are read while a message is being prepared, so a change takes effect
            // on the next MsgBox call.
            set { m_sTitle = value; }
        }
        /// <summary>
        /// The logger.
        /// </summary>
        public ILogger Log
        {
            get { return m_LogFile; }
            set { m_LogFile = value; }
        }
        /// <summary>
        /// Returns the string from the resource file based on the Resource id. 
        /// </summary>
        /// <param name="pErrorId">Resource id</param>
        /// <returns>String from resource file or null if one is not found</returns>
        public string GetResourceString(string pErrorId, params string[] pParams)
        {
            // Returns null when there is no resource manager, when the id is missing, or when the
            // entry contains no '+'.
            if (m_oResourceManager != null)
            {
                string sResource = m_oResourceManager.GetString(pErrorId);
                if (sResource == null) return null;
                // The split stops at 10 parts, so any '+' after the ninth delimiter stays inside
                // the text. For example, "12+Error+Could not open {0}" gives three tokens, and
                // with the parameter "a.txt" the result is "Could not open a.txt". The help id and
                // tags are dropped.
                string[] oTokens = sResource.Split(s_Delimiters, 10);
                if (oTokens.Length >= 2)
                {
                    StringBuilder oBuilder = new StringBuilder();
                    // Literal backslash-n sequences in the resource become line breaks before
                    // formatting. Braces are format placeholders, so a placeholder index beyond
                    // pParams makes AppendFormat throw FormatException.
                    oBuilder.AppendFormat(oTokens[oTokens.Length - 1].Replace("\\n", "\r\n"), pParams);
                    // This second conversion also catches escape sequences that arrived inside the
                    // parameters.
                    return oBuilder.ToString().Replace("\\r\\n", "\r\n").Replace("\\n", "\r\n");
                }
            }
            return null;
        }
        /// <summary>
        /// MessageBox - Display a message box
        /// </summary>
        public virtual System.Windows.Forms.DialogResult MsgBox(System.Windows.Forms.IWin32Window pOwner, string pMsg)
        {
            // Topmost only when there is no owner or the owner has no window handle. Reading
            // this.Handle creates the form's handle so that it can be brought to the front.
            TopMost = pOwner == null || pOwner.Handle == System.IntPtr.Zero;
            if (TopMost)
            {
                SetForegroundWindow(this.Handle);
            }
            // Reset on every call so that tags from an earlier message do not carry over to this
            // one.
            m_mbb = BBMessageBoxButtons.OK;
            m_mbi = MessageBoxIcon.None;
            // For example, "42+Warning+YesNo+Overwrite the file?" gives help id 42, the Warning
            // icon, the YesNo buttons and the text. Unlike GetResourceString, this path does not
            // fill in {0} placeholders.
            string[] oTokens = pMsg.Split(s_Delimiters, 10);
            // A string without any '+' shows nothing and returns DialogResult.None.
            if (oTokens.Length >= 2)
            {
                // The order matters: MsgBoxHelper resizes the form to the text, and
                // SetupButtonsToDisplay then centres the buttons using the resulting Width.
                MsgBoxHelper(oTokens);
                SetupButtonsToDisplay();
                if (pOwner != null) return ShowDialog(pOwner);
                return ShowDialog();
            }
            return System.Windows.Forms.DialogResult.None;
        }
        protected void MsgBoxHelper(string[] tokens)
        {
            try
            {
                // A first token that is not a number falls back to help topic 10, which is also
                // the field's starting value.
                m_iHelpID = Int32.Parse(tokens[0]);
            }
            catch (Exception)
            {
                m_iHelpID = 10;
            }
            StringBuilder messageBuilder = new StringBuilder(tokens[tokens.Length - 1].Replace("\\n", "\r\n"));
            // Only the middle tokens are read as tags, and a later tag of the same kind wins. For
            // example, "1+Error+Warning+YesNo+text" ends with the Warning icon and YesNo buttons.
            for (int i = 1; i < tokens.Length - 1; ++i)
            {
                switch (tokens[i])
                {
                    case ASTERISK: m_mbi = MessageBoxIcon.Asterisk; break;
                    case ERROR: m_mbi = MessageBoxIcon.Error; break;
                    case EXCLAMATION: m_mbi = MessageBoxIcon.Exclamation; break;
                    case HAND: m_mbi = MessageBoxIcon.Hand; break;
                    case INFORMATION: m_mbi = MessageBoxIcon.Information; break;
                    case QUESTION: m_mbi = MessageBoxIcon.Question; break;
                    case STOP: m_mbi = MessageBoxIcon.Stop; break;
                    case WARNING: m_mbi = MessageBoxIcon.Warning; break;
                    case ABORT_RETRY_IGNORE: m_mbb = BBMessageBoxButtons.AbortRetryIgnore; break;
                    case OK: m_mbb = BBMessageBoxButtons.OK; break;
                    case OK_CANCEL: m_mbb = BBMessageBoxButtons.OKCancel; break;
                    case RETRY_CANCEL: m_mbb = BBMessageBoxButtons.RetryCancel; break;
                    case YES_NO: m_mbb = BBMessageBoxButtons.YesNo; break;
                    case YES_NO_CANCEL: m_mbb = BBMessageBoxButtons.YesNoCancel; break;
                }
            }
            // Log the message if exists
            if (m_LogFile != null)
            {
                // In MessageBoxIcon, Hand and Stop share Error's value, Exclamation shares
                // Warning's and Asterisk shares Information's. Every recognised icon tag therefore
                // reaches one of these cases.
                switch (m_mbi)
                {
                    case MessageBoxIcon.Error:
                        // Error messages are passed to Err with a null exception argument.
                        // Warnings go to Warn, and everything else goes to Log.
                        m_LogFile.Err("SDK.Util.MsgBox()", messageBuilder.ToString(), null);
                        break;
                    case MessageBoxIcon.Warning:
                        m_LogFile.Warn("SDK.Util.MsgBox()", messageBuilder.ToString());
                        break;
                    case MessageBoxIcon.None:
                    case MessageBoxIcon.Question:
                    case MessageBoxIcon.Information:
                        m_LogFile.Log("SDK.Util.MsgBox()", messageBuilder.ToString());
                        break;
                }
            }
            textBoxMsg.Text = messageBuilder.ToString().Replace("\\r\\n", "\r\n").Replace("\\n", "\r\n");
            // Picks the caption and the image. The image list is indexed 0 Information, 1 Error, 2
            // Question and 3 Warning, by the aliased icon values. With no icon tag, the caption is
            // "Information" and no image is shown.
            switch (m_mbi)
            {
                case MessageBoxIcon.Information:
                    Text = INFORMATION;
                    pictureBox.Image = imageList.Images[0];
                    break;
                case MessageBoxIcon.Error:
                    Text = ERROR;
                    pictureBox.Image = imageList.Images[1];
                    break;
                case MessageBoxIcon.Question:
                    Text = QUESTION;
                    pictureBox.Image = imageList.Images[2];
                    break;
                case MessageBoxIcon.Warning:
                    Text = WARNING;
                    pictureBox.Image = imageList.Images[3];
                    break;
                default:
                    Text = INFORMATION;
                    pictureBox.Image = null;
                    break;
            }
            if (m_sTitle != null) Text = m_sTitle;
            // Called directly because the SizeChanged handler does nothing until the form has
            // loaded.
            SizeTextBox();
        }
        
        private void SetupButtonsToDisplay()
        {
            int buttonSpacing = 12;
            // Every button slot is as wide as the widest of the four buttons plus 12 pixels of
            // spacing.
            int buttonWidth = Math.Max(button1.Width, Math.Max(button2.Width, Math.Max(button3.Width, buttonHelp.Width)));
            buttonWidth += buttonSpacing;
            int left = 0;
            // The Help button takes one extra slot, to the right of the others, whenever a help
            // file exists.
            int cButtons = ((m_sHelpFile == null) ? 0 : 1); //Started with 1 for the help button only shown if exists

            // Visibility is reset here because an earlier OK or two-button layout may have hidden
            // these buttons.
            button2.Visible = true;
            button3.Visible = true;
            switch (m_mbb)
            {
                case BBMessageBoxButtons.AbortRetryIgnore:
                    // For example, with a form Width of 400, a slot width of 87 and a help file,
                    // AbortRetryIgnore needs 4 slots. The first button then starts at (400 − 348)
                    // / 2 = 26, and the others follow at 113, 200 and 287.
                    left = (this.Width - (3 + cButtons) * buttonWidth) / 2;
                    button1.Text = Resources.MsgBtnAbort;
                    button1.Left = left;
                    button1.DialogResult = System.Windows.Forms.DialogResult.Abort;
                    button2.Text = Resources.MsgBtnRetry;
                    button2.Left = (left += buttonWidth);
                    button2.DialogResult = System.Windows.Forms.DialogResult.Retry;
                    button3.Text = Resources.MsgBtnIgnore;
                    button3.Left = (left += buttonWidth);
                    button3.DialogResult = System.Windows.Forms.DialogResult.Ignore;
                    // Each case puts the Help button in the slot after the last visible button.
                    // Whether it is visible is decided only in the constructor.
                    buttonHelp.Left = (left += buttonWidth);
                    break;
                case BBMessageBoxButtons.OK:
                    left = (this.Width - (1 + cButtons) * buttonWidth) / 2;
                    button1.Text = Resources.MsgBtnOK;
                    button1.Left = left;
                    button1.DialogResult = System.Windows.Forms.DialogResult.OK;
                    button2.Visible = false;
                    button3.Visible = false;
                    buttonHelp.Left = (left += buttonWidth);
                    break;
                case BBMessageBoxButtons.OKCancel:
                    left = (this.Width - (2 + cButtons) * buttonWidth) / 2;
                    button1.Text = Resources.MsgBtnOK;
                    button1.Left = left;
                    button1.DialogResult = System.Windows.Forms.DialogResult.OK;
                    button2.Text = Resources.MsgBtnCancel;
                    button2.Left = (left += buttonWidth);
                    button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                    button3.Visible = false;
                    buttonHelp.Left = (left += buttonWidth);
                    break;
                case BBMessageBoxButtons.RetryCancel:
                    left = (this.Width - (2 + cButtons) * buttonWidth) / 2;
                    button1.Text = Resources.MsgBtnRetry;
                    button1.Left = left;
                    button1.DialogResult = System.Windows.Forms.DialogResult.Retry;
                    button2.Text = Resources.MsgBtnCancel;
                    button2.Left = (left += buttonWidth);
                    button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                    button3.Visible = false;
                    buttonHelp.Left = (left += buttonWidth);
                    break;
                case BBMessageBoxButtons.YesNo:
                    left = (this.Width - (2 + cButtons) * buttonWidth) / 2;
                    button1.Text = Resources.MsgBtnYes;
                    button1.Left = left;
                    button1.DialogResult = System.Windows.Forms.DialogResult.Yes;
                    button2.Text = Resources.MsgBtnNo;
                    button2.Left = (left += buttonWidth);
                    button2.DialogResult = System.Windows.Forms.DialogResult.No;
                    button3.Visible = false;
                    buttonHelp.Left = (left += buttonWidth);
                    break;
                case BBMessageBoxButtons.YesNoCancel:
                    left = (this.Width - (3 + cButtons) * buttonWidth) / 2;
                    button1.Text = Resources.MsgBtnYes;
                    button1.Left = left;
                    button1.DialogResult = System.Windows.Forms.DialogResult.Yes;
                    button2.Text = Resources.MsgBtnNo;
                    button2.Left = (left += buttonWidth);
                    button2.DialogResult = System.Windows.Forms.DialogResult.No;
                    button3.Text = Resources.MsgBtnCancel;
                    button3.Left = (left += buttonWidth);
                    button3.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                    buttonHelp.Left = (left += buttonWidth);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// private function used to set the height and width of the text box.
        /// </summary>
        private void SizeTextBox()
        {
            // OK Approach to resize works by iterating through each line... in retrospect a better way to do it would measure the string
            // with the font size and calculate the size of the text area that way.
            int newTextWidth;
            int numLines = textBoxMsg.Lines.Length;
            Graphics g;
            // A 1×1 bitmap exists only to obtain a Graphics object for MeasureString. Both objects
            // are disposed once measuring is done.
            Bitmap bmp = new Bitmap(1, 1);
            g = Graphics.FromImage(bmp);
            // The text box is at least 368 pixels wide and grows to the widest measured line.
            newTextWidth = 368;
            SizeF elementSize;
            foreach (string line in textBoxMsg.Lines)
            {
                elementSize = g.MeasureString(line, textBoxMsg.Font);
                if (elementSize.Width > newTextWidth)
                    newTextWidth = (int)elementSize.Width;
            }
            g.Dispose();
            bmp.Dispose();

            //Note that since the autosize is false i have to increase the height to the number of lines.
            textBoxMsg.Height = numLines * (textBoxMsg.Font.Height + 1);
            textBoxMsg.Width = newTextWidth;
            // The text box height is one Font.Height plus 1 per line; for example, 3 lines with a
            // font height of 13 give 42 pixels. The form then adds the text box offset plus fixed
            // margins of 84 pixels vertically and 32 horizontally.
            this.Height = textBoxMsg.Height + textBoxMsg.Top + 84;
            this.Width = textBoxMsg.Width + textBoxMsg.Left + 32;

        }
        #endregion
        #region Components
        /// <summary>
        /// Designer setup. It creates the controls and applies their localised layout from the
        /// form's resources. It routes SizeChanged from both the text box and the form to
        /// textBoxMsg_SizeChanged, and F1 help requests to Util_HelpRequested.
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
            this.ShowInTaskbar = false;
            this.SizeChanged += new System.EventHandler(this.textBoxMsg_SizeChanged);
            this.HelpRequested += new HelpEventHandler(this.Util_HelpRequested);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Does nothing when there is no help file. Otherwise it opens the file at the topic id,
        /// passed as a string, and uses a new Form as parent when none is given. Any exception is
        /// caught and sent to the logger, if there is one.
        /// </summary>
        public void ShowHelp(Control pParent, int pHelpId)
        {
            try
            {
                if (m_sHelpFile != null)
                {
                    Help.ShowHelp(pParent != null ? pParent : new Form(), m_sHelpFile, HelpNavigator.TopicId, pHelpId.ToString());
                }
            }
            catch (Exception oExcept)
            {
                if (m_LogFile != null)
                    m_LogFile.Err("BBMsgBox.ShowHelp", null, oExcept);
            }
        }
        /// <summary>
        /// Marking the request handled stops F1 from also reaching parent controls.
        /// </summary>
        private void Util_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            ShowHelp(this, m_iHelpID);
            hlpevent.Handled = true;
        }

        #endregion
        #region Events
        /// <summary>
        /// Opens the same topic that F1 would, taken from the first token of the message being
        /// shown.
        /// </summary>
        private void buttonHelp_Click(object sender, EventArgs e)
        {
            ShowHelp(this, m_iHelpID);
        }
        /// <summary>
        /// The dialog closes through the DialogResult set in SetupButtonsToDisplay, so this handler
        /// needs no code.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
        }
        private void button2_Click(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Resize the controls based on the textbox size.
        /// </summary>
        private void textBoxMsg_SizeChanged(object sender, EventArgs e)
        {
            // After load, SizeTextBox's own size assignments raise SizeChanged again and re-enter
            // here. The sizes depend only on the text and font, so the re-entry assigns the same
            // values again.
            if (!m_bLoaded) return;
            SizeTextBox();
        }
        #endregion       
    }
}
