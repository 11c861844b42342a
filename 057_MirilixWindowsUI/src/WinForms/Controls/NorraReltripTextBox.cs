using System.Windows.Forms;

namespace Mirilix.Windows.UI.WinForms.Controls
{
	/// <summary>
	/// Toolstrip text box, used for BB toolstrips: it hosts a themed BBTextBox; Text, focus and the key and text
	/// events are the hosted box's.
	/// </summary>
	public class NorraReltripTextBox : ToolStripControlHost
	{
		public NorraReltripTextBox()
			: base(new BBTextBox())
		{
		}

		/// <summary>
		/// The themed box the item hosts.
		/// </summary>
		public BBTextBox BBTextBox
		{
			get { return (BBTextBox)Control; }
		}

		/// <summary>
		/// The plain text box inside the themed box.
		/// </summary>
		public TextBox TextBox
		{
			get { return BBTextBox.TextBox; }
		}

		/// <summary>
		/// Room the item leaves free at its right end (where the dock's tab mover stands over the
		/// tool strip).
		/// </summary>
		public int RightMargin
		{
			get { return Margin.Right; }
			set { Margin = new Padding(Margin.Left, Margin.Top, value, Margin.Bottom); }
		}
	}
}
