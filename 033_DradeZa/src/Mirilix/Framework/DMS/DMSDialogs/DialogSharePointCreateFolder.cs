/*
 * Asks for a new folder name, keeping OK disabled while the box is empty and dropping typed
 * characters that Windows forbids in file names.
 */
using System;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs;
using Mirilix.Properties;

namespace Mirilix.Framework.DMS.DMSDialogs
{
	public partial class DialogSharePointCreateFolder : Dialog
	{
		public DialogSharePointCreateFolder()
		{
			InitializeComponent();
			// Runs the handler once so OK starts disabled for the empty box.
			textBoxInfo_TextChanged( this, EventArgs.Empty );
		}

		public string NewFolderName
		{
			get
			{
				return this.textBoxNewFolder.Text;
			}
		}

		private void textBoxInfo_TextChanged( object sender, EventArgs e )
		{
			if ( String.IsNullOrEmpty( this.textBoxNewFolder.Text ) )
			{
				buttonOK.Enabled = false;
			}
			else
			{
				buttonOK.Enabled = true;
			}
		}

		/// <summary>
		/// Marking the key as handled keeps the character out of the text box.
		/// </summary>
		private void textBoxNewFolder_KeyPress( object sender, KeyPressEventArgs e )
		{
			switch ( e.KeyChar )
			{
				case '\\':
				case '/':
				case '<':
				case '>':
				case '"':
				case '|':
				case '?':
				case '*':
				case ':':
					// Swallows characters that are not allowed in Windows file names.
					e.Handled = true;
					break;
				default:
					e.Handled = false;
					break;
			}
		}
	}
}
