/*
 * A message-box dialog derived from BBMsgBox that adds a check box the user can tick to ask not to
 * see the message again. MsgBox looks up the message entry by id in the resource manager, splits
 * it on the shared delimiters, passes the pieces and the caller's parameters to MsgBoxHelper, lays
 * out the buttons, then shows the dialog modally. Callers read DoNotShowAgain after the dialog
 * closes, and that read also clears the check box.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Mirilix.Core;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Utilities.Properties;


namespace Mirilix.Utilities.GUI
{
	public class BBMsgBoxShowAgain : BBMsgBox
	{
		#region Constructors

		public BBMsgBoxShowAgain()
		{
			// Each constructor runs the base constructor first, then InitializeComponent adds the
			// check box and brings it and the inherited buttons to the front.
			InitializeComponent();
		}

		public BBMsgBoxShowAgain(String pResource, Assembly pAssembly, String pHelpFile) : base (pResource, pAssembly, pHelpFile)
		{
			InitializeComponent();
		}

		public BBMsgBoxShowAgain(String pResource, Assembly pAssembly, String pHelpFile, String pTitle, ILogger pLogFile) : base (pResource, pAssembly, pHelpFile, pTitle, pLogFile)
		{
			InitializeComponent();
		}
		#endregion

		#region Public Methods
		public override DialogResult MsgBox(IWin32Window pOwner, String pErrorId)
		{
			// Forwards a single empty string as the parameter array, so the params overload never
			// receives a null array from this path.
			return MsgBox(pOwner, pErrorId, new String[]{""});
		}

		public override DialogResult MsgBox(IWin32Window pOwner, String pErrorId, params  String[] pParams)
		{
			// A non-null owner whose handle is zero counts as no owner, and short-circuiting keeps
			// Handle from being read on a null owner.
			TopMost = pOwner == null || pOwner.Handle == IntPtr.Zero;  // Only Top Most if the Owner is null
			// Buttons and icon are reset on every call so an earlier showing does not carry over;
			// SetupButtons lays out whatever m_mbb holds after MsgBoxHelper runs.
			this.m_mbb = BBMessageBoxButtons.OK;
			this.m_mbi = MessageBoxIcon.None;

			String strTemp = this.m_oResourceManager.GetString(pErrorId);
			// A missing resource gives an empty array; with a count of 10, Split yields at most 10
			// pieces, the last keeping any remaining text.
			string[] items = (strTemp == null) ? new string[0] : strTemp.Split(s_Delimiters, 10);
			
			// An entry with fewer than two pieces, such as a missing id or one without a
			// delimiter, returns DialogResult.None without showing anything.
			if (items.Length >= 2)
			{
				MsgBoxHelper(items, pParams);
				SetupButtons();
				return ShowDialog(pOwner);
			}
			else
			{
				return DialogResult.None;
			}
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Right-aligns the buttons in slots of button1's width plus 12, reserving one extra slot
		/// when a help file is set; 12 / 2 is integer 6. With Width 400, button width 75, OK and a
		/// help file: 400 - 6 - 2 * 87 = 220, so OK sits at 220 and help at 307.
		/// </summary>
		private void SetupButtons()
		{
			int buttonWidth = button1.Width + 12;
			int left = 0;
			int helpNull = (m_sHelpFile == null) ? 0 : 1;
			// Buttons 2 and 3 are made visible first and hidden per case, so a shorter layout from
			// an earlier call does not stick.
			this.button2.Visible = true;
			this.button3.Visible = true;

			switch (this.m_mbb)
			{
				case BBMessageBoxButtons.AbortRetryIgnore:
					{
						left = this.Width - 12 / 2 - (3 + helpNull) * buttonWidth;
						this.button1.Text = Resources.BBMB_AbortRetryIgnore1;
						this.button1.Left = left;
						this.button1.DialogResult = DialogResult.Abort;
						this.button2.Text = Resources.BBMB_Retry;
						this.button2.Left = left += buttonWidth;
						this.button2.DialogResult = DialogResult.Retry;
						this.button3.Text = Resources.BBMB_AbortRetryIgnore3;
						this.button3.Left = left += buttonWidth;
						this.button3.DialogResult = DialogResult.Ignore;
						// The help button takes the slot after the last button even without a help
						// file; its visibility is not changed here.
						this.buttonHelp.Left = left += buttonWidth;
					} break;
				case BBMessageBoxButtons.OK:
					{
						left = this.Width - 12 / 2 - (1 + helpNull) * buttonWidth;
						this.button1.Text = Resources.BBMB_OK;
						this.button1.Left = left;
						this.button1.DialogResult = DialogResult.OK;
						this.button2.Visible = false;
						this.button3.Visible = false;
						this.buttonHelp.Left = left += buttonWidth;
					} break;
				case BBMessageBoxButtons.OKCancel:
					{
						left = this.Width - 12 / 2 - (2 + helpNull) * buttonWidth;
						this.button1.Text = Resources.BBMB_OK;
						this.button1.Left = left;
						this.button1.DialogResult = DialogResult.OK;
						this.button2.Text = Resources.BBMB_Cancel;
						this.button2.Left = left += buttonWidth;
						this.button2.DialogResult = DialogResult.Cancel;
						this.button3.Visible = false;
						this.buttonHelp.Left = left += buttonWidth;
					} break;
				case BBMessageBoxButtons.RetryCancel:
					{
						left = this.Width - 12 / 2 - (2 + helpNull) * buttonWidth;
						this.button1.Text = Resources.BBMB_Retry;
						this.button1.Left = left;
						this.button1.DialogResult = DialogResult.Retry;
						this.button2.Text = Resources.BBMB_Cancel;
						this.button2.Left = left += buttonWidth;
						this.button2.DialogResult = DialogResult.Cancel;
						this.button3.Visible = false;
						this.buttonHelp.Left = left += buttonWidth;
					} break;
				case BBMessageBoxButtons.YesNo:
					{
						left = this.Width - 12 / 2 - (2 + helpNull) * buttonWidth;
						this.button1.Text = Resources.BBMB_Yes;
						this.button1.Left = left;
						this.button1.DialogResult = DialogResult.Yes;
						this.button2.Text = Resources.BBMB_No;
						this.button2.Left = left += buttonWidth;
						this.button2.DialogResult = DialogResult.No;
						this.button3.Visible = false;
						this.buttonHelp.Left = left += buttonWidth;
					} break;
				case BBMessageBoxButtons.YesNoCancel:
					{
						left = this.Width - 12 / 2 - (3 + helpNull) * buttonWidth;
						this.button1.Text = Resources.BBMB_Yes;
						this.button1.Left = left;
						this.button1.DialogResult = DialogResult.Yes;
						this.button2.Text = Resources.BBMB_No;
						this.button2.Left = left += buttonWidth;
						this.button2.DialogResult = DialogResult.No;
						this.button3.Text = Resources.BBMB_Cancel;
						this.button3.Left = left += buttonWidth;
						this.button3.DialogResult = DialogResult.Cancel;
						this.buttonHelp.Left = left += buttonWidth;
					} break;
			}
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Reading returns the check state and clears it, so a second read gives false until the
		/// user ticks the box again.
		/// </summary>
		public bool DoNotShowAgain
		{
			get
			{
				bool ret = checkBox1.Checked;
				checkBox1.Checked = false;

				return ret;
			}
		}
		#endregion
		
		#region Destructors
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The components container is disposed only on an explicit Dispose, not during
			// finalization.
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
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
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// checkBox1
			// 
			resources.ApplyResources(this.checkBox1, "checkBox1");
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.UseVisualStyleBackColor = true;
			// 
			// BBMsgBoxShowAgain
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.checkBox1);
			this.Name = "BBMsgBoxShowAgain";
			this.Controls.SetChildIndex(this.button1, 0);
			this.Controls.SetChildIndex(this.button2, 0);
			this.Controls.SetChildIndex(this.button3, 0);
			this.Controls.SetChildIndex(this.buttonHelp, 0);
			this.Controls.SetChildIndex(this.checkBox1, 0);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		#region Data Memebers
		private IContainer components;
		/// <summary>
		/// Created in InitializeComponent; its text, position and size come from the form's
		/// resources.
		/// </summary>
		private CheckBox checkBox1;

		#endregion
	}
}
