using System;
using System.Windows.Forms;

using Mirilix.Properties;

namespace Mirilix.Framework.DMS.DMSDialogs
{
	/// <summary>
	/// A modal dialog used to get check in information from the user
	/// </summary>
	public partial class DialogGetCheckInToken : Form
	{
		/// <summary>
		/// The check in mode the user selected
		/// </summary>
		public CheckInMode CheckInMode { get; private set; }
		/// <summary>
		/// The comment the user entered
		/// </summary>
		public string Comment
		{
			get
			{
				return textBox1.Text;
			}
		}

		public DialogGetCheckInToken( int pFileCount )
		{
			InitializeComponent();

			// SetMessage called after construction replaces this file-count text.
			labelFileCount.Text = string.Format( Resources.StrXFilesWillBeCheckedOutBatch, pFileCount );
		}

		public void SetMessage( string pTitle, string pMessage )
		{
			Text = pTitle;
			labelFileCount.Text = pMessage;
		}

		void buttonCheckIn_Click( object sender, EventArgs e )
		{
			// CheckInMode stays at its default until one of these buttons is clicked. Cancel
			// leaves it untouched, so GetToken after Cancel carries that default.
			CheckInMode = CheckInMode.CheckIn;
			this.DialogResult = DialogResult.OK;
		}

		void buttonUpdateServerCopy_Click( object sender, EventArgs e )
		{
			CheckInMode = CheckInMode.UpdateServerCopy;
			this.DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Reads the live text box, so call this before the dialog is disposed.
		/// </summary>
		public DMSCheckInToken GetToken()
		{
			return new DMSCheckInToken( this.Comment, this.CheckInMode );
		}
	}
}
