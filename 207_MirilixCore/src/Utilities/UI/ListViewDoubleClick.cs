/*
 * Keeps a double-click from checking items in a check-box list view when DoubleClickDoesCheck is
 * false. A reflected NM_DBLCLK notification sets a flag. The next LVM_HITTEST reaching the control
 * is answered with -1, meaning no item, without passing it to the base handler, and the flag is
 * cleared.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Mirilix.Core.Utilities.Interop;

namespace Mirilix.Core.Utilities.UI
{
	public class ListViewDoubleClick : ListView
	{
		private const int LVM_HITTEST = 0x1012;

		bool m_bInDoubleClick = false;

		private void OnWmReflectNotify(ref Message m)
		{
			if (this.DoubleClickDoesCheck == false && this.CheckBoxes)
			{
				User32.NMHDR nmhdr = (User32.NMHDR)Marshal.PtrToStructure(m.LParam, typeof(User32.NMHDR));
				if (nmhdr.code == User32.NM_DBLCLK)
				{
					m_bInDoubleClick = true;
				}
			}
		}


		protected override void WndProc(ref Message m)
		{
			switch(m.Msg)
			{
				case LVM_HITTEST:
					if (m_bInDoubleClick == true)
					{
						m_bInDoubleClick = false;
						m.Result = new System.IntPtr(-1);
						return;
					}
					break;
				case User32.WM_REFLECT+User32.WM_NOTIFY:
					OnWmReflectNotify(ref m);
					break;
			}
			base.WndProc (ref m);
		}

		#region DoubleClickDoesCheck Property

		/// <summary>
		/// Defaults to true, matching the DefaultValue attribute, so double-click keeps checking
		/// items until this is set false.
		/// </summary>
		bool m_bDoubleClickDoesCheck = true;
		[Browsable(true),Description("If true, double clicking will check the item."), Category("Behavior"), DefaultValue(true)]

		public bool DoubleClickDoesCheck 
		{
			get { return m_bDoubleClickDoesCheck; }
			set { m_bDoubleClickDoesCheck = value; }
		}

		#endregion
	}
}
