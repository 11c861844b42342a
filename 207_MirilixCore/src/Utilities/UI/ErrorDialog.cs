/*
 * Shows a modal dialog that behaves like a message box, with localized button captions, an
 * optional status picture and a collapsible box listing an exception chain. Each public Show
 * overload fills missing arguments with defaults and ends in the seven-argument overload. That
 * overload builds a dialog through the private constructor and shows it modally, switching to the
 * owner's UI thread when the owner is a Form. The constructor only stores the settings; the Load
 * handler turns them into layout, and the three button click handlers map the clicked button and
 * the stored button set to a DialogResult. A static icon is shared by all dialogs as the fallback
 * window icon.
 */
using Mirilix.Core.Localization;
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Text;

namespace Mirilix.Core.Utilities.UI
{
	/// <summary>
	/// ErrorDialog encapsulates this library dialog
	/// </summary>
	public class ErrorDialog : System.Windows.Forms.Form
	{
		#region Private Fields

		/// <summary>
		/// Window icon for every dialog created afterwards whose Show call passes no icon; it may
		/// itself stay null.
		/// </summary>
		static private System.Drawing.Icon m_sIcon = null;

		private System.Exception m_oError;
		private System.Windows.Forms.MessageBoxButtons m_eButtons;
		private System.Windows.Forms.MessageBoxIcon m_eIcon;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button button3;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.RichTextBox richTextBoxError;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Button buttonDetails;

		#endregion Private Fields

		#region Static Public Properties

		static public Icon IconStatic
		{
			get { return m_sIcon; }
			set { m_sIcon = value; }
		}

		#endregion

		#region Static Public Methods

		/// <summary>
		/// Overloads without a buttons or icon argument default to OKCancel and
		/// MessageBoxIcon.None, so both OK and Cancel appear and the picture box is hidden.
		/// </summary>
		static public DialogResult Show(string text)
		{
			return Show(null, text, null, null, MessageBoxButtons.OKCancel, MessageBoxIcon.None, null);
		}

		static public DialogResult Show(string text, string caption)
		{
			return Show(null, text, caption, null, MessageBoxButtons.OKCancel, MessageBoxIcon.None, null);
		}

		static public DialogResult Show(string text, string caption, System.Exception error)
		{
			return Show(null, text, caption, error, MessageBoxButtons.OKCancel, MessageBoxIcon.None, null);
		}

		static public DialogResult Show(string text, string caption, System.Exception error, MessageBoxButtons buttons)
		{
			return Show(null, text, caption, error, buttons, MessageBoxIcon.None, null);
		}

		static public DialogResult Show(string text, string caption, System.Exception error, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			return Show(null, text, caption, error, buttons, icon, null);
		}

		static public DialogResult Show(string text, string caption, System.Exception error, MessageBoxButtons buttons, MessageBoxIcon mbIcon, Icon icon)
		{
			return Show(null, text, caption, error, buttons, mbIcon, icon);
		}

		static public DialogResult Show(IWin32Window owner, string text)
		{
			return Show(owner, text, null, null, MessageBoxButtons.OKCancel, MessageBoxIcon.None, null);
		}

		static public DialogResult Show(IWin32Window owner, string text, string caption)
		{
			return Show(owner, text, caption, null, MessageBoxButtons.OKCancel, MessageBoxIcon.None, null);
		}

		static public DialogResult Show(IWin32Window owner, string text, string caption, System.Exception error)
		{
			return Show(owner, text, caption, error, MessageBoxButtons.OKCancel, MessageBoxIcon.None, null);
		}

		static public DialogResult Show(IWin32Window owner, string text, string caption, System.Exception error, MessageBoxButtons buttons)
		{
			return Show(owner, text, caption, error, buttons, MessageBoxIcon.None, null);
		}

		static public DialogResult Show(IWin32Window owner, string text, string caption, System.Exception error, MessageBoxButtons buttons, MessageBoxIcon mbIcon)
		{
			return Show(owner, text, caption, error, buttons, mbIcon, null);
		}

		/// <summary>
		/// A null or non-Form owner shows the dialog directly and disposes it here; a Form owner
		/// hands showing and disposal to ShowDialogX.
		/// </summary>
		static public DialogResult Show(IWin32Window owner, string text, string caption, System.Exception error, MessageBoxButtons buttons, MessageBoxIcon mbIcon, Icon icon)
		{
			ErrorDialog dlg = new ErrorDialog(text, caption, error, buttons, mbIcon, icon);
			if (owner is Form)
				return ShowDialogX(dlg, owner as Form);
			using (dlg)
				return dlg.ShowDialog(owner);
		}

		private delegate DialogResult ShowDialogXDelegate(Form window, Form parent);

		/// <summary>
		/// Off the parent's thread, Invoke blocks the caller until the dialog closes on the
		/// parent's thread, and the re-entered call's DialogResult comes back boxed as object,
		/// hence the cast.
		/// </summary>
		private static DialogResult ShowDialogX(Form window, Form parent)
		{
			// to correctly show dialogs on multi-monitor machines, we need to be able to set the parent
			// of the dialog to a form
			// but doing invokes from worker sub-threads on the main message-pump thread leads to a deadly embrace
			// when shutdown, which I cant figure out how to get around
			// ==> so we need to invoke if we are being called from another thread
			if (parent.InvokeRequired)
				return (DialogResult)parent.Invoke(new ShowDialogXDelegate(ShowDialogX), new object[] { window, parent });

			// Only the call running on the parent's thread reaches this line, so the dialog is
			// disposed once.
			using (window)
				return window.ShowDialog(parent);
		}

		#endregion Static Public Methods

		#region Private Constructors

		/// <summary>
		/// InitializeComponent must run before label1 is assigned, since it creates the controls; a
		/// null or empty caption or text is replaced later in Load.
		/// </summary>
		private ErrorDialog(string text, string caption, System.Exception error, MessageBoxButtons buttons, MessageBoxIcon mbIcon, Icon icon)
		{

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.Text = caption;
			label1.Text = text;
			m_oError = error;
			m_eButtons = buttons;
			m_eIcon = mbIcon;
			// Falls back to the shared static icon, which can be null.
			if (icon == null)
				this.Icon = m_sIcon;
			else
				this.Icon = icon;
		}

		#endregion Private Constructors

		#region Form Message Handlers

		/// <summary>
		/// Runs once when the dialog is first shown. The order matters: buttons are hidden before
		/// the visible ones shift right, and shifted before they are widened.
		/// </summary>
		private void ErrorDialog_Load(object sender, System.EventArgs e)
		{
			int oldButtonWidth, delta;

			// if no caption or text given, assume something generic
			if ((Text == null) || (Text.Length == 0))
				Text = CoreLoc.Translated.ErrMsg;
			if ((label1.Text == null) || (label1.Text.Length == 0))
				label1.Text = CoreLoc.Translated.ErrMsg;

			// switch image to sys icon
			switch (m_eIcon)
			{
				// Enum aliases share these values, so Hand and Stop show the error image and
				// Exclamation shows the warning image.
				case MessageBoxIcon.Error:
					pictureBox1.Image = Properties.Resources.error;
					break;
				case MessageBoxIcon.Warning:
					pictureBox1.Image = Properties.Resources.warning;
					break;
				case MessageBoxIcon.Question:
					pictureBox1.Image = Properties.Resources.question_generic;
					break;
				// Any other value, including None and Information, hides the picture and stretches
				// the label left over its space; e.g. picture at x 12 and label at x 60, width
				// 300, gives a label at x 12 with width 348.
				default:
					label1.Size = new Size(label1.Location.X - pictureBox1.Location.X + label1.Width, label1.Height);
					label1.Location = new Point(pictureBox1.Location.X, label1.Location.Y);
					pictureBox1.Hide();
					break;
			}

			// set button labels and visibility of buttons based on caller request
			switch (m_eButtons)
			{
				case MessageBoxButtons.OK:
					button1.Text = CoreLoc.Translated.StrOK;
					button2.Hide();
					button3.Hide();
					AcceptButton = button1;
					break;
				case MessageBoxButtons.OKCancel:
					button1.Text = CoreLoc.Translated.StrOK;
					button2.Text = CoreLoc.Translated.StrCancelAmp;
					button3.Hide();
					AcceptButton = button1;
					CancelButton = button2;
					break;
				// Only Escape is bound here, clicking button2 for Cancel; Enter has no default
				// button.
				case MessageBoxButtons.RetryCancel:
					button1.Text = CoreLoc.Translated.MsgBtnRetry;
					button2.Text = CoreLoc.Translated.StrCancelAmp;
					button3.Hide();
					CancelButton = button2;
					break;
				// All three buttons stay visible and neither AcceptButton nor CancelButton is set.
				// A button set not listed keeps the designer captions and all three buttons.
				case MessageBoxButtons.AbortRetryIgnore:
					button1.Text = CoreLoc.Translated.MsgBtnAbort;
					button2.Text = CoreLoc.Translated.MsgBtnRetry;
					button3.Text = CoreLoc.Translated.MsgBtnIgnore;
					break;
				case MessageBoxButtons.YesNo:
					button1.Text = CoreLoc.Translated.MsgBtnYes;
					button2.Text = CoreLoc.Translated.StrNoAmp;
					button3.Hide();
					AcceptButton = button1;
					CancelButton = button2;
					break;
				case MessageBoxButtons.YesNoCancel:
					button1.Text = CoreLoc.Translated.MsgBtnYes;
					button2.Text = CoreLoc.Translated.StrNoAmp;
					button3.Text = CoreLoc.Translated.StrCancelAmp;
					AcceptButton = button1;
					CancelButton = button3;
					break;
			}

			// re-justify the visible buttons on the bottom right of the dialog
			if (button3.Visible == false)
			{
				// Visible buttons move right into a hidden button's space by its width plus a
				// 6-pixel gap; e.g. with button3 width 75, button1 and button2 move 81 pixels, and
				// under OK button1 then moves again by button2's width plus 6.
				button2.Location = new Point(button2.Location.X + button3.Width + 6, button2.Location.Y);
				button1.Location = new Point(button1.Location.X + button3.Width + 6, button1.Location.Y);
			}
			if (button2.Visible == false)
			{
				button1.Location = new Point(button1.Location.X + button2.Width + 6, button1.Location.Y);
			}

			// size the buttons based on the localized size of their labels
			if (button3.Visible == true)
			{
				// A button whose text needs more room grows to the left: its Left and every button
				// left of it move by the same delta, so right edges stay put. E.g. width 75 and
				// preferred 90 gives delta 15, and all three buttons move 15 left. Working right
				// to left lets the shifts add up.
				oldButtonWidth = button3.Width;
				if (button3.PreferredSize.Width > oldButtonWidth)
				{
					button3.Width = button3.PreferredSize.Width;
					delta = button3.Width - oldButtonWidth;
					button3.Left -= delta;
					button2.Left -= delta;
					button1.Left -= delta;
				}
			}
			if (button2.Visible == true)
			{
				oldButtonWidth = button2.Width;
				if (button2.PreferredSize.Width > oldButtonWidth)
				{
					button2.Width = button2.PreferredSize.Width;
					delta = button2.Width - oldButtonWidth;
					button2.Left -= delta;
					button1.Left -= delta;
				}
			}
			oldButtonWidth = button1.Width;
			if (button1.PreferredSize.Width > oldButtonWidth)
			{
				button1.Width = button1.PreferredSize.Width;
				delta = button1.Width - oldButtonWidth;
				button1.Left -= delta;
			}

			// deal with the fact that we don't want the texbox visible first time
			int minSize = richTextBoxError.Height;
			// The details box starts hidden. Its height goes to the label, and the label is
			// anchored on all sides. The form then shrinks by that height, which the bottom anchor
			// takes back out of the label; e.g. a 120-pixel box makes the form 120 pixels shorter.
			// buttonDetails_Click reverses this.
			richTextBoxError.Hide();
			label1.Height += minSize;
			label1.Anchor = ((System.Windows.Forms.AnchorStyles)
			   (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
			Size = new System.Drawing.Size(Width, Height - minSize);
			// show exception info in details box
			if (m_oError != null)
			{
				// One block per exception: type name, message in parentheses, stack trace, then a
				// blank line, e.g. "IOException(Disk full) at ...". The outer exception comes
				// first, then each InnerException down to the innermost; a null stack trace
				// formats as empty.
				string sFormatHeaderEach = "{0}({1}) {2}\n\n";

				Exception ex = m_oError;
				StringBuilder sb = new StringBuilder();

				while (ex != null)
				{
					sb.AppendFormat(
						sFormatHeaderEach,
						ex.GetType().Name,
						ex.Message,
						ex.StackTrace);

					ex = ex.InnerException;
				}

				richTextBoxError.Text = sb.ToString();
			}
			// if no error supplied then remove option to get details
			else
			{
				// With no exception there is nothing to expand, so the border is fixed to stop
				// resizing and the details button is hidden.
				FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
				buttonDetails.Hide();
			}
		}

		/// <summary>
		/// button1 is visible in every set, so each listed set yields a result; Close then ends the
		/// dialog and ShowDialog returns that result.
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e)
		{
			switch (m_eButtons)
			{
				case MessageBoxButtons.OK:
					DialogResult = DialogResult.OK;
					break;
				case MessageBoxButtons.OKCancel:
					DialogResult = DialogResult.OK;
					break;
				case MessageBoxButtons.RetryCancel:
					DialogResult = DialogResult.Retry;
					break;
				case MessageBoxButtons.AbortRetryIgnore:
					DialogResult = DialogResult.Abort;
					break;
				case MessageBoxButtons.YesNo:
					DialogResult = DialogResult.Yes;
					break;
				case MessageBoxButtons.YesNoCancel:
					DialogResult = DialogResult.Yes;
					break;
			}
			Close();
		}

		/// <summary>
		/// There is no OK case because button2 is hidden in that set.
		/// </summary>
		private void button2_Click(object sender, System.EventArgs e)
		{
			switch (m_eButtons)
			{
				case MessageBoxButtons.OKCancel:
					DialogResult = DialogResult.Cancel;
					break;
				case MessageBoxButtons.RetryCancel:
					DialogResult = DialogResult.Cancel;
					break;
				case MessageBoxButtons.AbortRetryIgnore:
					DialogResult = DialogResult.Retry;
					break;
				case MessageBoxButtons.YesNo:
					DialogResult = DialogResult.No;
					break;
				case MessageBoxButtons.YesNoCancel:
					DialogResult = DialogResult.No;
					break;
			}
			Close();
		}

		/// <summary>
		/// button3 is visible only for AbortRetryIgnore and YesNoCancel; the other listed sets hide
		/// it and throw if it is ever clicked.
		/// </summary>
		private void button3_Click(object sender, System.EventArgs e)
		{
			switch (m_eButtons)
			{
				case MessageBoxButtons.OK:
					throw new System.InvalidOperationException();
				case MessageBoxButtons.OKCancel:
					throw new System.InvalidOperationException();
				case MessageBoxButtons.RetryCancel:
					throw new System.InvalidOperationException();
				case MessageBoxButtons.AbortRetryIgnore:
					DialogResult = DialogResult.Ignore;
					break;
				case MessageBoxButtons.YesNo:
					throw new System.InvalidOperationException();
				case MessageBoxButtons.YesNoCancel:
					DialogResult = DialogResult.Cancel;
					break;
			}
			Close();
		}

		/// <summary>
		/// Toggles the details box, using 100 pixels if the box height is 0. Hiding gives the box
		/// height to the label and anchors it to the bottom before the form shrinks. Showing grows
		/// the form while the label is still bottom-anchored, then releases the bottom anchor and
		/// shrinks the label, so the box appears in the freed strip.
		/// </summary>
		private void buttonDetails_Click(object sender, System.EventArgs e)
		{
			int size = richTextBoxError.Height;
			if (size == 0)
				size = 100;
			// hide
			if (richTextBoxError.Visible == true)
			{
				richTextBoxError.Hide();
				label1.Height += size;
				label1.Anchor = ((System.Windows.Forms.AnchorStyles)
				   (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
				Size = new System.Drawing.Size(Width, Height - size);
			}
			// show
			else
			{
				Size = new System.Drawing.Size(Width, Height + size);
				label1.Anchor = ((System.Windows.Forms.AnchorStyles)
				   (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
				label1.Height -= size;
				richTextBoxError.Show();
			}
		}

		#endregion Form Message Handlers

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ErrorDialog));
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.button3 = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.richTextBoxError = new System.Windows.Forms.RichTextBox();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.buttonDetails = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// button1
			// 
			resources.ApplyResources(this.button1, "button1");
			this.button1.Name = "button1";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button2
			// 
			resources.ApplyResources(this.button2, "button2");
			this.button2.Name = "button2";
			this.button2.UseVisualStyleBackColor = true;
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// button3
			// 
			resources.ApplyResources(this.button3, "button3");
			this.button3.Name = "button3";
			this.button3.UseVisualStyleBackColor = true;
			this.button3.Click += new System.EventHandler(this.button3_Click);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// richTextBoxError
			// 
			resources.ApplyResources(this.richTextBoxError, "richTextBoxError");
			this.richTextBoxError.Name = "richTextBoxError";
			this.richTextBoxError.ReadOnly = true;
			// 
			// pictureBox1
			// 
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// buttonDetails
			// 
			resources.ApplyResources(this.buttonDetails, "buttonDetails");
			this.buttonDetails.Name = "buttonDetails";
			this.buttonDetails.UseVisualStyleBackColor = true;
			this.buttonDetails.Click += new System.EventHandler(this.buttonDetails_Click);
			// 
			// ErrorDialog
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.buttonDetails);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.richTextBoxError);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.button3);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Name = "ErrorDialog";
			this.Load += new System.EventHandler(this.ErrorDialog_Load);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

	}
}
