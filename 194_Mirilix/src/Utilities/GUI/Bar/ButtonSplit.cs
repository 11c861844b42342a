/*
 * Splits a drop-down button into a main area and an arrow strip along the right edge of the button
 * area, where the strip is DropDownTriangleWidth wide. A press in the strip toggles the drop-down,
 * a press elsewhere behaves like a plain button, and a release over the strip is ignored.
 * DropDownAlwaysEnabled keeps the strip, hot tracking, caption color and arrow color active while
 * the button is disabled. FullScreenTabletMode doubles the strip width and lays the button out
 * again.
 */
using System.Windows.Forms;
using System.Drawing;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Utilities.GUI.Bar
{
	/// <summary>
	/// Button with a separate drop down area on its right side.
	/// Clicking the arrow opens the drop down, clicking the rest acts as a normal button.
	/// </summary>
	public partial class ButtonSplit : ButtonDropDown
	{
		#region Members

		private bool m_bAlwaysDropDown;
        private bool m_bFullScreenTabletMode;

		#endregion

		#region c-tor

		public ButtonSplit(string pKey, string pText, Image pImage) : base(pKey, pText, pImage)
		{
			m_bAlwaysDropDown = false;
            m_bFullScreenTabletMode = false;
			iDropMinWidth = 0;
			iDropMinHeight = 0;
		}

		public ButtonSplit(string pKey, string pText, Image pImage, ButtonBarDropDown pDropDown)
			:
			base(pKey, pText, pImage, pDropDown)
		{
			m_bAlwaysDropDown = false;
            m_bFullScreenTabletMode = false;
			iDropMinWidth = 0;
		}

		#endregion

		#region Properties

		public bool DropDownAlwaysEnabled
		{
			get { return m_bAlwaysDropDown; }
			set { m_bAlwaysDropDown = value; }
		}

        public bool FullScreenTabletMode
        {
            get { return m_bFullScreenTabletMode; }
            set
            {
                bool changed = (m_bFullScreenTabletMode != value);
                m_bFullScreenTabletMode = value;
                if (changed)
                    ((ButtonNormal)this).UpdateLayout();
            }
        }

		protected override int DropDownTriangleWidth
		{
            get { return m_bFullScreenTabletMode ? FormsUtil.ScaleUIHiRes(20) : FormsUtil.ScaleUIHiRes(10); }
		}

		protected override int DropDownTriangleOffset
		{
            get { return FormsUtil.ScaleUIHiRes(4); }
		}

		protected override Color TriangleColor
		{
			get { return m_bEnabled || m_bAlwaysDropDown ? ColorUtil.BB_COLOR_TABLE.ForeColor : SystemColors.GrayText; }
		}

		public override bool AllowHotTrack
		{
			get { return base.AllowHotTrack || m_bAlwaysDropDown; }
		}

		protected override bool DrawTextAsEnabled
		{
			get { return base.DrawTextAsEnabled || m_bAlwaysDropDown; }
		}

		#endregion

		#region Button Actions

		internal override void DoMouseDown(Point pLocation)
		{
			if (!m_bEnabled && !m_bAlwaysDropDown)
				return;

			// Determine if clicked on part of button or drop down
			Rectangle rcItem = m_oParent.ButtonBar.GetButtonBounds(this);
            Rectangle oButtonRect, oImageRect, oTextRect;
			GetButtonLayout(rcItem.X, out oButtonRect, out oImageRect, out oTextRect);
			// For example, with the button area at X 100, width 46 and a strip of 10, a press at X
			// 137 or beyond opens the drop-down, while a press at X 136 belongs to the main area.
			if (pLocation.X > oButtonRect.X + oButtonRect.Width - DropDownTriangleWidth)
			{
				// The drop-down's Closing handler sets this flag when the click that closed it
				// landed on this button. Consuming the flag here stops that same click from
				// reopening the drop-down.
				if (m_bSkipNextClick)
				{
					m_bSkipNextClick = false;
					return;
				}
				ProcessDropDown(false);
			}
			else
			{
				// A stale skip flag is cleared here so that a later press on the arrow is not
				// swallowed.
				m_bSkipNextClick = false;
				// This goes to the handler above ButtonDropDown, skipping its DoMouseDown, which
				// would open the drop-down.
				BaseDoMouseDown(pLocation);
			}
		}

		internal override void DoMouseUp(Point pLocation)
		{
			if (!m_bEnabled && !m_bAlwaysDropDown)
				return;

			// Determine if clicked on part of button or drop down
			Rectangle rcItem = m_oParent.ButtonBar.GetButtonBounds(this);
            Rectangle oButtonRect, oImageRect, oTextRect;
			GetButtonLayout(rcItem.X, out oButtonRect, out oImageRect, out oTextRect);
			if (pLocation.X > oButtonRect.X + oButtonRect.Width - DropDownTriangleWidth)
				return; // released on triangle
			else
				BaseDoMouseUp(pLocation);
		}

		internal override Rectangle DropDownButtonRectangle
		{
			get
			{
				Rectangle oItem = m_oParent.ButtonBar.GetButtonBounds(this);
                Rectangle oButtonRect, oImageRect, oTextRect;
				GetButtonLayout(oItem.X, out oButtonRect, out oImageRect, out oTextRect);
				// The strip extends 2 pixels above and below the button area, matching the 2-pixel
				// inflate used when painting the background.
				Rectangle dropDownButtonRect = new Rectangle(
						oButtonRect.X + oButtonRect.Width - DropDownTriangleWidth,
						oButtonRect.Y - 2,
						DropDownTriangleWidth,
						oButtonRect.Height + 4);
				
				return dropDownButtonRect;
			}
		}

		#endregion
	}
}
