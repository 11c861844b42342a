using System.Windows.Forms;

namespace Mirilix.Tab
{
	/// <summary>
	/// Text box for passwords that blocks pasting and the context menu.
	/// </summary>
	public class PasswordTextBox : 	System.Windows.Forms.TextBox
	{
		/// <summary>
		/// Creates a new password text box
		/// </summary>
		public PasswordTextBox() : 
			base()
		{
		}

		/// <summary>
		/// Filters window messages so the context menu and paste are ignored
		/// </summary>
		/// <param name="m"></param>
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			// Message 123 is the context-menu request and 770 is paste; breaking without calling
			// the base handler drops them, while every other message must reach the base class or
			// the box stops working.
			switch(m.Msg)
			{
				// Disable context menu
				case 123:
					break;
					
				// Disable Paste opperation
				case 770:
					break;

				default:
					 base.WndProc(ref m);
					break;
			}
		}
	}
}
