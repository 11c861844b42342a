using System; using Mirilix.Core.Logger;
using System.Resources;
using System.Drawing;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;
using System.Runtime.InteropServices;
using Mirilix.Core.Utilities;
using Strings = Mirilix.Core.Utilities.Properties.Resources;
using Mirilix.Core.Utilities.Dependencies; using IWindow = Mirilix.Core.Utilities.GUI.IWindow; using IControl = Mirilix.Core.Utilities.GUI.IControl;

namespace Mirilix.Windows.Utilities
{
	/// <summary>
	/// Customized MessageBox to handle text longer that 255 characters and allow for Help
	/// </summary>
	internal class WinMsgBox : Form, IUIMsgBox, IWindow, IControl
	{
		#region Declarations

		//This member variables can be changed to re-target BBMsgBox to any dll
		protected ResourceManager m_oResourceManager;
		protected string m_sHelpFile;

		private string m_sTitle;
		private ILogger m_oLog;

		private bool m_bLoaded = false;

		/// <summary>
		/// Values match those of MessageBoxButtons (OK 0 through RetryCancel 5). Only the flag
		/// names in the resource text pick a member.
		/// </summary>
		protected enum BBMessageBoxButtons : int
		{
			AbortRetryIgnore = 2,
			OK = 0,
			OKCancel = 1,
			RetryCancel = 5,
			YesNo = 4,
			YesNoCancel = 3,
		}

		protected BBMessageBoxButtons m_mbb;
		protected MessageBoxIcon m_mbi;

		private System.ComponentModel.IContainer components;
		private TextBox textBoxMsg;
		private PictureBox pictureBox;
		private ImageList imageList;
		protected Button button1;
		protected Button button2;
		protected Button button3;
		protected Button buttonHelp;

		#endregion

		#region Win32

		[DllImport("user32.dll")]
		public static extern bool SetForegroundWindow(IntPtr hWnd);

		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		/// Topic used by F1 and by the Help button. It stays 10 until a message with a numeric
		/// prefix is shown.
		/// </summary>
		private int m_contextHelpId = 10;
		
		public WinMsgBox()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			m_bLoaded = false;
		}

		public WinMsgBox(string pResource, Assembly pAssembly, string pHelpFile)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			m_sTitle = null;
			m_oLog = null;
			m_sHelpFile = pHelpFile;
			m_bLoaded = false;

			//	Use resources used by calling module
			m_oResourceManager = new ResourceManager(pResource, pAssembly);

			// The Help button is shown only when a help file is given, and AdjustLayout reserves a
			// slot for it under the same condition.
			buttonHelp.Visible = (pHelpFile != null);
		}

		public WinMsgBox(string pResource, Assembly pAssembly, string pHelpFile, string pTitle, ILogger pLogFile)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			m_sTitle = pTitle;
			m_oLog = pLogFile;
			m_sHelpFile = pHelpFile;
			m_bLoaded = false;

			//	Use resources used by calling module
			m_oResourceManager = new ResourceManager(pResource, pAssembly);

			buttonHelp.Visible = (pHelpFile != null);
		}
		
		protected override void OnLoad(EventArgs e)
		{
			// Set before base.OnLoad so that size changes made by Load handlers already trigger a
			// relayout.
			m_bLoaded = true;
			base.OnLoad(e);
		}

		/// <summary>
		/// Title of message box dialog
		/// </summary>
		public string Title { get { return m_sTitle; } set { m_sTitle = value; } }

		/// <summary>
		/// Optional logging object to use with MsgBox.
		/// </summary>
		public ILogger Log { get { return m_oLog; } set { m_oLog = value; } }

		/// <summary>
		/// Resource text has the form "helpId+Flag+...+Message". Split stops at 10 parts, so a '+'
		/// inside the message survives only when nine parts come before it. "5+Error+a+b" shows
		/// just "b".
		/// </summary>
		static protected char[] s_Delimiters = new char[] { '+'};
		public string GetResourceString(string pErrorId, params string[] pParams)
		{
			if (null != m_oResourceManager)
			{
				// The key must exist. GetString returns null for a missing key and Split would
				// then throw.
				string sReturn = m_oResourceManager.GetString(pErrorId);
				string[] tokens = sReturn.Split(s_Delimiters, 10);
				if (tokens.Length >= 2)
				{
					StringBuilder message = new StringBuilder();
					// Literal "\n" escapes in the stored text become CRLF before formatting.
					// Braces that are not placeholders must be doubled, and a placeholder beyond
					// pParams throws FormatException.
					message.AppendFormat(tokens[tokens.Length-1].Replace("\\n", "\r\n"), pParams);
					// Runs again after formatting so that escapes passed in through pParams are
					// converted too. "\r\n" is replaced first, because replacing "\n" first would
					// leave a stray "\r".
					return message.ToString().Replace("\\r\\n", "\r\n").Replace("\\n", "\r\n");
				}
			}

			return null;
		}

		/// <summary>
		/// Displays a configurable messagebox based on string table resources that mixes in the MsgBox options in the Resource
		/// Params is a string array containing parameters in the typical overloaded format {0}, {1}... where 0 == pParams[0]
		/// </summary>
		/// <param name="pOwnerWindow">Window that owns the messageBox</param>
		/// <param name="pErrorId">Error resource key</param>
		public virtual BBDialogResult MsgBox(IWindow pOwner, string pErrorId)
		{
			// Passes one empty parameter, so a {0} in the text becomes empty instead of throwing.
			return MsgBox(pOwner, pErrorId, "");
		}

		/// <summary>
		/// Displays a configurable messagebox based on string table resources that mixes in the MsgBox options in the Resource
		/// Params is a string array containing parameters in the typical overloaded format {0}, {1}... where 0 == pParams[0]
		/// </summary>
		/// <param name="pOwnerWindow">Window that owns the messageBox</param>
		/// <param name="pErrorId">Error resource key</param>
		/// <param name="pParams">set of parameters to determine translation of key</param>
		public virtual BBDialogResult MsgBox(IWindow pOwnerWindow, string pErrorId, params string[] pParams)
		{
			// The owner must be null or implement IWin32Window, otherwise the cast throws.
			IWin32Window owner = (IWin32Window)pOwnerWindow;
			// With no usable owner window the dialog is kept on top and brought forward so it does
			// not open behind other windows.
			this.TopMost = (owner == null || owner.Handle == IntPtr.Zero);
			if (this.TopMost)
			{
				SetForegroundWindow(this.Handle);
			}

			// Reset on every call so flags from a previous message do not carry over. A text with
			// no flags gets OK and no icon.
			m_mbb = BBMessageBoxButtons.OK; 
			m_mbi = MessageBoxIcon.None;

			// Needs a resource constructor. With the default constructor m_oResourceManager is
			// null.
			string sReturn = m_oResourceManager.GetString(pErrorId);
			string[] tokens = (sReturn == null) ? new string[0] : sReturn.Split(s_Delimiters, 10);
			if (tokens.Length >= 2)
			{
				MsgBoxHelper(tokens, pParams);
				// Must come after MsgBoxHelper, because SetLayout there sets the form Width that
				// the buttons are centred in.
				AdjustLayout();
				
				if (owner == null)
					return (BBDialogResult)this.ShowDialog();
				else
					return (BBDialogResult)this.ShowDialog(owner);
			}

			// A missing id or text without a '+' is not shown, and the caller gets the zero value.
			return 0;
		}

		protected void MsgBoxHelper(string[] tokens, params string[] pParams)
		{
			//	Prefix of ErrorId is the context help id - stored in member var for future use
			try
			{
				// A non-numeric or empty prefix throws here and falls back to the default.
				m_contextHelpId = int.Parse(tokens[0]);
			}
			catch (Exception)
			{
				m_contextHelpId = 10; //	This hard coded number must match that default in the Help project
			}

			StringBuilder message = new StringBuilder();
			// A formatting error thrown here leaves MsgBox before anything is logged or shown.
			message.AppendFormat(tokens[tokens.Length-1].Replace("\\n", "\r\n"), pParams);

			//	Flags
			for (int i = 1; i < tokens.Length-1; i++)
			{
				// Only the tokens between the help id and the message are flags. Unknown ones are
				// ignored, and a later flag overrides an earlier one of the same kind, so
				// "Error+Warning" gives Warning.
				switch (tokens[i])
				{
					//	Icons
					case "Asterisk":
						m_mbi = MessageBoxIcon.Asterisk;
						break;

					case "Error":
						m_mbi = MessageBoxIcon.Stop;
						break;

					case "Exclamation":
						m_mbi = MessageBoxIcon.Exclamation;
						break;

					case "Hand":
						m_mbi = MessageBoxIcon.Hand;
						break;

					case "Information":
						m_mbi = MessageBoxIcon.Information;
						break;

					case "Question":
						m_mbi = MessageBoxIcon.Question;
						break;

					case "Stop":
						m_mbi = MessageBoxIcon.Stop;
						break;

					case "Warning":
						m_mbi = MessageBoxIcon.Warning;
						break;

					//	Buttons
					case "AbortRetryIgnore":
						m_mbb = BBMessageBoxButtons.AbortRetryIgnore;
						break;

					case "OK":
						m_mbb = BBMessageBoxButtons.OK;
						break;

					case "OKCancel":
						m_mbb = BBMessageBoxButtons.OKCancel;
						break;

					case "RetryCancel":
						m_mbb = BBMessageBoxButtons.RetryCancel;
						break;

					case "YesNo":
						m_mbb = BBMessageBoxButtons.YesNo;
						break;

					case "YesNoCancel":
						m_mbb = BBMessageBoxButtons.YesNoCancel;
						break;

					default:
						break;
				}
			}

			if (m_oLog != null)
			{
				// Error has the same value as Hand and Stop, and Warning the same as Exclamation.
				// So "Error", "Hand" and "Stop" log as errors, "Exclamation" and "Warning" as
				// warnings, and everything else as plain entries.
				switch (m_mbi)
				{
					case MessageBoxIcon.Error:
						m_oLog.Err("SDK.Util.MsgBox()", message.ToString(), null);
						break;
					
					case MessageBoxIcon.Warning:
						m_oLog.Warn("SDK.Util.MsgBox()", message.ToString());
						break;

					default:
						m_oLog.Log("SDK.Util.MsgBox()", message.ToString());
						break;
				}
			}

			textBoxMsg.Text = message.ToString().Replace("\\r\\n", "\r\n").Replace("\\n", "\r\n");

			// Set title and icon
			switch (m_mbi)
			{
				// Asterisk equals Information, Hand equals Error and Stop, and Exclamation equals
				// Warning, so these labels also catch those flags. Image indexes follow the
				// imageList order.
				case MessageBoxIcon.Asterisk:
					this.Text = "Information";
					pictureBox.Image = imageList.Images[0] as Image;
					break;

				case MessageBoxIcon.Hand:
					this.Text = "Error";
					pictureBox.Image = imageList.Images[1] as Image;
					break;

				case MessageBoxIcon.Question:
					this.Text = "Question";
					pictureBox.Image = imageList.Images[2] as Image;
					break;

				case MessageBoxIcon.Exclamation:
					this.Text = "Warning";
					pictureBox.Image = imageList.Images[3] as Image;
					break;

				default:
					this.Text = "Information";
					pictureBox.Image = null;
					break;
			}

			// finally apply the instance title if any was specified 
			// if null the text will define the context
			if (m_sTitle != null)
			{
				// Applied after the icon switch so a caller-supplied title always wins over the
				// derived one.
				this.Text = m_sTitle;
			}
					
			// Runs before m_bLoaded is set, so the SizeChanged handlers skip the changes it makes.
			SetLayout();
		}

		/// <summary>
		/// Specify what buttons to display
		/// </summary>
		private void AdjustLayout()
		{
			int nButtonPadding = 12;
			// Each button slot is the button width plus 12 px of padding.
			int nButtonWidth = button1.Width + nButtonPadding;

			// is there a help button?
			int nHelp = m_sHelpFile == null ? 0 : 1;

			// in international builds the text in the buttons might be longer
			if (Mirilix.Utilities.LocalizationUtil.IsInternational)
			{
				// Uses the widest of the four buttons, so every slot fits the longest localized
				// caption.
				nButtonWidth = Math.Max(button1.Width, Math.Max(button2.Width, Math.Max(button3.Width, buttonHelp.Width))) + nButtonPadding;
			}
		
			int nHorzPixel = 0;

			// do some layout magic
			button2.Visible = true;
			button3.Visible = true;
			switch (m_mbb)
			{
				case BBMessageBoxButtons.AbortRetryIgnore:
					// Example: Width 420, slot 87, OKCancel plus Help gives (420 - 3*87)/2 = 79,
					// with buttons at 79, 166 and 253. Integer division drops odd pixels.
					nHorzPixel = (this.Width - ((3+nHelp) * nButtonWidth)) / 2;
					button1.Text = Strings.MsgBtnAbort;
					button1.Left = nHorzPixel;
					button1.DialogResult = DialogResult.Abort;

					button2.Text = Strings.MsgBtnRetry;
					button2.Left = nHorzPixel += nButtonWidth;
					button2.DialogResult = DialogResult.Retry;

					button3.Text = Strings.MsgBtnIgnore;
					button3.Left = nHorzPixel += nButtonWidth;
					button3.DialogResult = DialogResult.Ignore;

					buttonHelp.Left = nHorzPixel += nButtonWidth;
					break;

				case BBMessageBoxButtons.OK:
					nHorzPixel = (this.Width - ((1+nHelp) * nButtonWidth)) / 2;
					button1.Text = Strings.MsgBtnOK;
					button1.Left = nHorzPixel;
					button1.DialogResult = DialogResult.OK;

					button2.Visible = false;
					button3.Visible = false;

					buttonHelp.Left = nHorzPixel += nButtonWidth;
					break;

				case BBMessageBoxButtons.OKCancel:
					nHorzPixel = (this.Width - ((2+nHelp) * nButtonWidth)) / 2;
					button1.Text = Strings.MsgBtnOK;
					button1.Left = nHorzPixel;
					button1.DialogResult = DialogResult.OK;

					button2.Text = Strings.MsgBtnCancel;
					button2.Left = nHorzPixel += nButtonWidth;
					button2.DialogResult = DialogResult.Cancel;

					button3.Visible = false;

					buttonHelp.Left = nHorzPixel += nButtonWidth;
					break;
							
				case BBMessageBoxButtons.RetryCancel:
					nHorzPixel = (this.Width - ((2+nHelp) * nButtonWidth)) / 2;
					button1.Text = Strings.MsgBtnRetry;
					button1.Left = nHorzPixel;
					button1.DialogResult = DialogResult.Retry;

					button2.Text = Strings.MsgBtnCancel;
					button2.Left = nHorzPixel += nButtonWidth;
					button2.DialogResult = DialogResult.Cancel;

					button3.Visible = false;

					buttonHelp.Left = nHorzPixel += nButtonWidth;
					break;

				case BBMessageBoxButtons.YesNo:
					nHorzPixel = (this.Width - ((2+nHelp) * nButtonWidth)) / 2;
					button1.Text = Strings.MsgBtnYes;
					button1.Left = nHorzPixel;
					button1.DialogResult = DialogResult.Yes;

					button2.Text = Strings.MsgBtnNo;
					button2.Left = nHorzPixel += nButtonWidth;
					button2.DialogResult = DialogResult.No;

					button3.Visible = false;

					buttonHelp.Left = nHorzPixel += nButtonWidth;
					break;

				case BBMessageBoxButtons.YesNoCancel:
					nHorzPixel = (this.Width - ((3+nHelp) * nButtonWidth)) / 2;
					button1.Text = Strings.MsgBtnYes;
					button1.Left = nHorzPixel;
					button1.DialogResult = DialogResult.Yes;

					button2.Text = Strings.MsgBtnNo;
					button2.Left = nHorzPixel += nButtonWidth;
					button2.DialogResult = DialogResult.No;

					button3.Text = Strings.MsgBtnCancel;
					button3.Left = nHorzPixel += nButtonWidth;
					button3.DialogResult = DialogResult.Cancel;

					buttonHelp.Left = nHorzPixel += nButtonWidth;
					break;
			}
		}

		private void SetLayout()
		{
			int nLines = textBoxMsg.Lines.Length;

			// this is a dummy image to use when calculating text size
			// (used to do text measurements outside of paint event)
			Image image = new Bitmap(1, 1);
			Graphics g = Graphics.FromImage(image);

			// default width
			int nWidth = 368;

			// Width starts at a 368 px minimum and grows to the widest measured line, truncated to
			// whole pixels.
			foreach (string str in textBoxMsg.Lines)
			{
				// find the size of this line of text
				SizeF size = g.MeasureString(str, textBoxMsg.Font);

				// if the longest line is wider than default width
				if (size.Width > nWidth)
				{
					// save the new width
					nWidth = (int) size.Width;
				}
			}

			g.Dispose();
			image.Dispose();

			// Allows one font height plus one pixel per line. Three lines at 13 px give 42.
			textBoxMsg.Height = nLines * (textBoxMsg.Font.Height + 1);
			textBoxMsg.Width = nWidth;
			this.Height = textBoxMsg.Height + textBoxMsg.Top + 84;
			this.Width = textBoxMsg.Width + textBoxMsg.Left + 32;
		}


		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WinMsgBox));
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
			this.textBoxMsg.SizeChanged += new System.EventHandler(this._ResizeForm);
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
			this.button2.Click += new System.EventHandler(this.OnClickButton2);
			// 
			// button3
			// 
			resources.ApplyResources(this.button3, "button3");
			this.button3.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button3.Name = "button3";
			this.button3.Click += new System.EventHandler(this.OnClickButton3);
			// 
			// buttonHelp
			// 
			resources.ApplyResources(this.buttonHelp, "buttonHelp");
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Click += new System.EventHandler(this.OnHelpButtonClick);
			// 
			// MsgBox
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
			this.SizeChanged += new System.EventHandler(this._ResizeForm);
			this.HelpRequested += new HelpEventHandler(this.OnHelpRequested);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		#region Help Methods

		/// <summary>
		/// Show help in the application-related file specified using the given parent control or a control in the parent chain
		/// </summary>
		public void ShowHelp(IControl pParentControl, int pHelpId)
		{
			Control oControl = (Control)pParentControl;

			try
			{
				if (m_sHelpFile != null)
				{
					// Without a parent control, a new Form is used as the owner of the help
					// window.
					Help.ShowHelp(oControl != null ? oControl : new Form(), m_sHelpFile, HelpNavigator.TopicId, pHelpId.ToString());
				}
			}
			catch (Exception e)
			{
				// Help failures are logged when a logger is set and otherwise ignored, and the
				// dialog stays open.
				if (m_oLog != null)
					m_oLog.Err("BBMsgBox.ShowHelp", null, e);
			}
		}

		/// <summary>
		/// F1 opens the same topic as the Help button.
		/// </summary>
		private void OnHelpRequested(object sender, HelpEventArgs args)
		{
			ShowHelp(this, m_contextHelpId);
			args.Handled = true;  //Prevents normal winforms help functionality from firing
		}

		private void OnHelpButtonClick(object sender, EventArgs e)
		{
			ShowHelp(this, m_contextHelpId);
		}
		
		#endregion

		#region Eventhandlers

		private void OnClickButton3(object sender, System.EventArgs e)
		{}

		private void OnClickButton2(object sender, System.EventArgs e)
		{}

		private void _ResizeForm(object sender, EventArgs e)
		{
			// Blocks relayout before the first show, when each size change made by SetLayout would
			// otherwise call it again. After load, the recomputed sizes match the ones just set.
			if (!m_bLoaded)
				return;
			SetLayout();
		}
		#endregion
	}
}
