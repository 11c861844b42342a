using System.Windows.Forms;
using System.Drawing;
using Mirilix.Utilities.Interop;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Utilities.GUI
{
	/// <summary>
	/// A tool strip split button with an indicator to display check box like features (similar but different to ToolStripCheckedButton)
	/// </summary>
	public class ToolStripSplitButtonChecked : NorraReltripSplitButton
	{
		private bool isChecked;
		private CheckState checkState;

		/// <summary>
		/// Constructor
		/// </summary>
		public ToolStripSplitButtonChecked()
		{
			isChecked = false;
			checkState = CheckState.Unchecked;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public ToolStripSplitButtonChecked(Bitmap pBitmap)
			: base(pBitmap)
		{
			isChecked = false;
			checkState = CheckState.Unchecked;
		}

		/// <summary>
		/// Whether or not this button is checked
		/// </summary>
		public bool Checked
		{
			get
			{
				return isChecked;
			}
			set
			{
				// CheckState is always reset to Checked or Unchecked, even when Checked does not
				// change, so Indeterminate is dropped.
				checkState = value ? CheckState.Checked : CheckState.Unchecked;
				if (isChecked != value)
				{
					isChecked = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// How this button is checked
		/// </summary>
		public CheckState CheckState
		{
			get
			{
				return checkState;
			}
			set
			{
				// Both Indeterminate and Checked make Checked return true. Only a real state
				// change is applied.
				if (checkState != value)
				{
					checkState = value;
					switch (checkState)
					{
						case (CheckState.Checked):
						case (CheckState.Indeterminate):
							isChecked = true;
							break;

						case (CheckState.Unchecked):
							isChecked = false;
							break;
					}
					Invalidate();
				}
			}
		}
	}
}
