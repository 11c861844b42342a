/*
 * Shows a modal message-box-style dialog with a caption, a text, an optional picture, one of the
 * standard button sets and, when an exception is given, a collapsible box with its details. Every
 * public Show overload fills in its missing arguments and forwards to the overload that takes an
 * owner and an icon; that overload builds the dialog, shows it modally and disposes it once it
 * closes. The Load handler finishes the layout from the fields set in the constructor. Each
 * button's click handler then turns the button's position into a DialogResult according to the
 * stored button set.
 */
using System;
using Mirilix.Core.Utilities;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;
using Mirilix.Core.Utilities.Properties;

namespace Mirilix.Windows.Utilities.UI
{
	/// <summary>
	/// Summary description for ErrorDialog.
	/// </summary>
	public class ErrorDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// Exception whose InnerException chain fills the details box on load; when it is null, the
		/// Details button is hidden and the border is fixed.
		/// </summary>
		private System.Exception m_oError;
		/// <summary>
		/// Read on load to label and place the buttons, and by every click handler to map the
		/// button's position to a result.
		/// </summary>
		private MessageBoxButtons m_eButtons;
		/// <summary>
		/// Hand (also Error and Stop), Exclamation (also Warning) and Question get a picture; any
		/// other value, None included, hides the picture and widens the label.
		/// </summary>
		private MessageBoxIcon m_eIcon;
		/// <summary>
		/// Shared by every instance and set through IconStatic; it becomes the window icon whenever
		/// a caller passes no icon.
		/// </summary>
		private static Icon m_sIcon;

		public static Icon IconStatic
		{
			get { return ErrorDialog.m_sIcon; }
			set { ErrorDialog.m_sIcon = value; }
		}

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button button3;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.RichTextBox richTextBoxError;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Button buttonDetails;

		/*
		 * Constructor
		 */

		private ErrorDialog( string text, string caption, Exception error, MessageBoxButtons buttons, MessageBoxIcon mbIcon, Icon icon )
		{
			// Must run first, because it creates label1 and the other controls that the next lines
			// write to.
			InitializeComponent();

			Text = caption;
			label1.Text = text;

			m_oError = error;
			m_eButtons = buttons;
			m_eIcon = mbIcon;

			if ( icon==null )
			{
				Icon = m_sIcon;
			}
			else
			{
				Icon = icon;
			}
		}

		public static DialogResult Show( string text )
		{
			// Overloads without a buttons argument default to OKCancel, not OK, and to no picture.
			return ErrorDialog.Show( (IWin32Window)null, text, (string)null, (Exception)null, MessageBoxButtons.OKCancel, MessageBoxIcon.None, (Icon)null );
		}

		public static DialogResult Show( string text, string caption )
		{
			return ErrorDialog.Show( (IWin32Window)null, text, caption, (Exception)null, MessageBoxButtons.OKCancel, MessageBoxIcon.None, (Icon)null );
		}

		public static DialogResult Show( string text, string caption, Exception error )
		{
			return ErrorDialog.Show( (IWin32Window)null, text, caption, error, MessageBoxButtons.OKCancel, MessageBoxIcon.None, (Icon)null );
		}

		public static DialogResult Show( string text, string caption, Exception error, MessageBoxButtons buttons )
		{
			return ErrorDialog.Show( (IWin32Window)null, text, caption, error, buttons, MessageBoxIcon.None, (Icon)null );
		}

		public static DialogResult Show( string text, string caption, Exception error, MessageBoxButtons buttons, MessageBoxIcon icon )
		{
			return ErrorDialog.Show( (IWin32Window)null, text, caption, error, buttons, icon, (Icon)null );
		}

		public static DialogResult Show( string text, string caption, Exception error, MessageBoxButtons buttons, MessageBoxIcon mbIcon, Icon icon )
		{
			return ErrorDialog.Show( (IWin32Window)null, text, caption, error, buttons, mbIcon, icon );
		}

		public static DialogResult Show( IWin32Window owner, string text )
		{
			return ErrorDialog.Show( owner, text, (string)null, (Exception)null, MessageBoxButtons.OKCancel, MessageBoxIcon.None, (Icon)null );
		}

		public static DialogResult Show( IWin32Window owner, string text, string caption )
		{
			return ErrorDialog.Show( owner, text, caption, (Exception)null, MessageBoxButtons.OKCancel, MessageBoxIcon.None, (Icon)null );
		}

		public static DialogResult Show( IWin32Window owner, string text, string caption, Exception error )
		{
			return ErrorDialog.Show( owner, text, caption, error, MessageBoxButtons.OKCancel, MessageBoxIcon.None, (Icon)null );
		}

		public static DialogResult Show( IWin32Window owner, string text, string caption, Exception error, MessageBoxButtons buttons )
		{
			return ErrorDialog.Show( owner, text, caption, error, buttons, MessageBoxIcon.None, (Icon)null );
		}

		public static DialogResult Show( IWin32Window owner, string text, string caption, Exception error, MessageBoxButtons buttons, MessageBoxIcon mbIcon )
		{
			return ErrorDialog.Show( owner, text, caption, error, buttons, mbIcon, (Icon)null );
		}

		/// <summary>
		/// The route every overload ends in; a null caption or text is replaced from resources in
		/// the Load handler.
		/// </summary>
		public static DialogResult Show( IWin32Window owner, string text, string caption, Exception error, MessageBoxButtons buttons, MessageBoxIcon mbIcon, Icon icon )
		{
			ErrorDialog x = new ErrorDialog( text, caption, error, buttons, mbIcon, icon );

			// A Form owner goes through ShowDialogX so the dialog opens on that form's thread; any
			// other owner, null included, is shown on the calling thread.
			if ( owner is System.Windows.Forms.Form )
			{
				return ShowDialogX( x, owner as Form );
			}
			else
			{
				// Disposing after ShowDialog returns makes each dialog instance usable for one
				// showing only.
				using ( x )
				{
					return x.ShowDialog( owner );
				}
			}
		}

		/// <summary>
		/// Matches ShowDialogX's signature so the method can call itself again through Invoke.
		/// </summary>
		private delegate DialogResult ShowDialogXDelegate( Form window, Form parent );

		private static DialogResult ShowDialogX( Form window, Form parent )
		{
			// When called from another thread, the call hands itself to the owner's thread and
			// blocks there until the dialog closes and its result comes back. The second call
			// finds InvokeRequired false and takes the using branch.
			if ( parent.InvokeRequired )
			{
				/*
				 * Form.ShowDialog() will try to get the owner's window
				 * handle if there is an owner.
				 */

				return  (DialogResult)parent.Invoke( new ShowDialogXDelegate( ShowDialogX ), new object[] { window, parent } ) ;
			}

			using ( window )
			{
				return window.ShowDialog( parent );
			}
		}

		private void ErrorDialog_Load(object sender, System.EventArgs e)
		{
			// The caption is null here when an overload passed a null caption.
			if ( this.Text==null || this.Text.Length==0 )
			{
				this.Text = Resources.ErrMsg;
			}

			if ( label1.Text==null || label1.Text.Length==0 )
			{
				label1.Text = Resources.ErrMsg;
			}

			switch ( m_eIcon )
			{
			default:
				// Moves the label's left edge onto the picture's and keeps its right edge: with
				// the picture at X 12 and the label at X 60 with width 300, the label becomes X 12
				// with width 348.
				label1.Size = new Size( label1.Location.X - pictureBox1.Location.X + label1.Width, label1.Height );
				label1.Location = new Point( pictureBox1.Location.X, label1.Location.Y );
				pictureBox1.Hide();
				break;
				
			case MessageBoxIcon.Hand:
				pictureBox1.Image = Resources.error;
				break;

			case MessageBoxIcon.Exclamation:
				pictureBox1.Image = Resources.warning;
				break;

			case MessageBoxIcon.Question:
				pictureBox1.Image = Resources.question_generic;
				break;
			}

			// The button set decides which of the three buttons show and what Enter and Esc press.
			switch ( m_eButtons )
			{
			case MessageBoxButtons.OK:
				button1.Text = Resources.MsgBtnOK;
				button2.Hide();
				button3.Hide();
				this.AcceptButton = button1;
				break;

			case MessageBoxButtons.OKCancel:
				button1.Text = Resources.MsgBtnOK;
				button2.Text = Resources.MsgBtnCancel;
				button3.Hide();
				this.AcceptButton = button1;
				this.CancelButton = button2;
				break;

			case MessageBoxButtons.RetryCancel:
				button1.Text = Resources.MsgBtnRetry;
				button2.Text = Resources.MsgBtnCancel;
				button3.Hide();
				this.CancelButton = button2;
				break;

			case MessageBoxButtons.AbortRetryIgnore:
				button1.Text = Resources.MsgBtnAbort;
				button2.Text = Resources.MsgBtnRetry;
				button3.Text = Resources.MsgBtnIgnore;
				break;

			case MessageBoxButtons.YesNo:
				button1.Text = Resources.MsgBtnYes;
				button2.Text = Resources.MsgBtnNo;
				button3.Hide();
				this.AcceptButton = button1;
				this.CancelButton = button2;
				break;

			case MessageBoxButtons.YesNoCancel:
				button1.Text = Resources.MsgBtnYes;
				button2.Text = Resources.MsgBtnNo;
				button3.Text = Resources.MsgBtnCancel;
				this.AcceptButton = button1;
				this.CancelButton = button3;
				break;
			}

			if ( !button3.Visible )
			{
				// button3 sits rightmost and button1 leftmost, so each hidden button's width plus
				// a 6-pixel gap is given to the buttons on its left. This keeps the visible ones
				// flush right.
				button2.Location = new Point( button2.Location.X + button3.Width + 6, button2.Location.Y );
				button1.Location = new Point( button1.Location.X + button3.Width + 6, button1.Location.Y );
			}

			if ( !button2.Visible )
			{
				button1.Location = new Point( button1.Location.X + button2.Width + 6, button1.Location.Y );
			}

			int nPreferred;
			int nMovement;

			// Grows a button to its preferred width towards the left and moves every button left
			// of it by the same amount. A width of 75 with a preferred width of 90 shifts button3,
			// button2 and button1 left by 15.
			if ( button3.Visible && ( nPreferred = button3.PreferredSize.Width ) > button3.Width )
			{
				nMovement = nPreferred - button3.Width;
				button3.Width = nPreferred;
				button3.Left -= nMovement;
				button2.Left -= nMovement;
				button1.Left -= nMovement;
			}

			if ( button2.Visible && ( nPreferred = button2.PreferredSize.Width ) > button2.Width )
			{
				nMovement = nPreferred - button2.Width;
				button2.Width = nPreferred;
				button2.Left -= nMovement;
				button1.Left -= nMovement;
			}

			if ( ( nPreferred = button1.PreferredSize.Width ) > button1.Width ) 
			{
				nMovement = nPreferred - button1.Width;
				button1.Width = nPreferred;
				button1.Left -= nMovement;
			}

			// we need the presence of the botton collapsed
			int nShift = richTextBoxError.Height;
			// The label takes the box's height and the form shrinks by as much; anchoring the
			// label on all sides lets it stretch again when the form grows.
			richTextBoxError.Hide();
			label1.Height += nShift;
			label1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			Size = new Size( Width, Height - nShift );

			if ( m_oError != null )
			{
				// Adds one block per exception, outermost first: type name, message in
				// parentheses, stack trace, blank line, for example "IOException(Disk full) at
				// ...".
				string szPattern = "{0}({1}) {2}\n\n";
				Exception eError = m_oError;
				StringBuilder sbTrace = new StringBuilder();
				for ( ; eError != null; eError = eError.InnerException )
				{
					sbTrace.AppendFormat( szPattern, eError.GetType().Name, eError.Message, eError.StackTrace );
				}
				richTextBoxError.Text = sbTrace.ToString();
			}
			else
			{
				// With no exception there is nothing to expand, so resizing is off and the Details
				// button goes.
				FormBorderStyle = FormBorderStyle.FixedDialog;
				buttonDetails.Hide();
			}
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			// button1 is the first button of every set, so each case has a result here.
			switch ( m_eButtons )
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

		private void button2_Click(object sender, System.EventArgs e)
		{
			// OK is missing because button2 is hidden for that set.
			switch ( m_eButtons )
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

		private void button3_Click(object sender, System.EventArgs e)
		{
			// button3 is shown only for AbortRetryIgnore and YesNoCancel; the other sets throw
			// here.
			switch ( m_eButtons )
			{
			case MessageBoxButtons.OK:
			case MessageBoxButtons.OKCancel:
			case MessageBoxButtons.YesNo:
			case MessageBoxButtons.RetryCancel:
				throw new InvalidOperationException();

			case MessageBoxButtons.AbortRetryIgnore:
				DialogResult = DialogResult.Ignore;
				break;

			case MessageBoxButtons.YesNoCancel:
				DialogResult = DialogResult.Cancel;
				break;
			}

			Close();
		}

		private void buttonDetails_Click(object sender, EventArgs e)
		{
			int nShift = richTextBoxError.Height;

			// our designer seems to get confused somehow once in a while
			if ( nShift==0 )
			{
				nShift = 100;
			}

			// The order matters: when expanding, the form grows first, then the label loses its
			// Bottom anchor so it no longer stretches, then it shrinks and the box appears.
			// Collapsing runs the same steps in reverse.
			if ( richTextBoxError.Visible )
			{
				richTextBoxError.Hide();
				label1.Height += nShift;
				label1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
				Size = new Size( Width, Height - nShift );
			}
			else
			{
				Size = new Size( Width, Height + nShift );
				label1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
				label1.Height -= nShift;
				richTextBoxError.Show();
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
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
