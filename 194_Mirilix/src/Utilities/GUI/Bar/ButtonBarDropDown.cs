/*
 * A menu drop-down that takes the shared button-bar renderer, foreground colour and image scaling.
 * Its OnBeforeDropDown event fires only when a caller invokes DoBeforeDropDown.
 */
namespace Mirilix.Utilities.GUI.Bar
{
	using Mirilix.Utilities.GUI.Support;

	using System;
	using System.Windows.Forms;

	public class ButtonBarDropDown : ToolStripDropDownMenu
	{
		private EventHandler m_DoOnBeforeDropDown;
		public event EventHandler OnBeforeDropDown
		{
			add   { m_DoOnBeforeDropDown += value; }
			remove{ m_DoOnBeforeDropDown -= value; }
		}
		

		private bool m_bForceKeyCues;
		public ButtonBarDropDown()
		{
			this.ImageScalingSize = FormsUtil.ImageScalingSize;
			this.Renderer = ColorUtil.BB_RENDERER;
			this.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
			this.ForceKeyboardCues = false;
		}

		public void DoBeforeDropDown()
		{
			// Sends this control as sender with empty arguments and does nothing when no handler
			// is attached.
			if (m_DoOnBeforeDropDown != null)
				m_DoOnBeforeDropDown(this, EventArgs.Empty);
		}

		public bool ForceKeyboardCues
		{
			get { return m_bForceKeyCues; }
			set 
			{
				m_bForceKeyCues = value; 
			}
		}
	}
}
