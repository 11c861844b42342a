using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Utilities.GUI.Bar
{
	/// <summary>
	/// Button that opens a ButtonBarDropDown below itself, drawing a down triangle to the right of
	/// the image.
	/// </summary>
	public class ButtonDropDown : ButtonNormal
	{
		#region Members

		private ButtonBarDropDown oButtonBarDropDown;
		private bool m_bManaged;
		protected bool m_bDropped;
		private bool m_bKeyboardInitiated;
		protected bool m_bSkipNextClick;
        private bool m_bShowDropDownArrow;

		#endregion

		#region c-tor

		public ButtonDropDown(string pKey, string pText, Image pImage)
			:
			base(pKey, pText, pImage)
		{
			// Create new empty drop down
			oButtonBarDropDown = new ButtonBarDropDown();
			oButtonBarDropDown.Closing += new ToolStripDropDownClosingEventHandler(DropDown_Closing);
			oButtonBarDropDown.Closed += new ToolStripDropDownClosedEventHandler(DropDown_Closed);

			// Only a drop-down created here is managed, so only that one gets recoloured in
			// DoColorUpdate.
			m_bManaged = true;
			m_bDropped = false;
			m_bKeyboardInitiated = false;
			m_bSkipNextClick = false;
            m_bShowDropDownArrow = true;
		}

		public ButtonDropDown(string pKey, string pText, Image pImage, ButtonBarDropDown pDropDown)
			:
			base(pKey, pText, pImage)
		{
			// drop down
			oButtonBarDropDown = pDropDown;
			oButtonBarDropDown.Closing += new ToolStripDropDownClosingEventHandler(DropDown_Closing);
			oButtonBarDropDown.Closed += new ToolStripDropDownClosedEventHandler(DropDown_Closed);
			m_bManaged = false;
			m_bDropped = false;
			m_bKeyboardInitiated = false;
			m_bSkipNextClick = false;
            m_bShowDropDownArrow = true;
		}

		#endregion

		#region Colors

		public override void DoColorUpdate()
		{
			if (m_bManaged)
				ColorUtil.UpdateContextMenu(oButtonBarDropDown);
		}

		#endregion

		#region Properties

		public bool IsDropedDown
		{
			get { return this.oButtonBarDropDown.Visible; }
		}

		public ButtonBarDropDown DropDown
		{
			get { return oButtonBarDropDown; }
		}

        public bool ShowDropDownArrow
        {
            get { return m_bShowDropDownArrow; }
            set { m_bShowDropDownArrow = value; }
        }

		#endregion

		#region Drop Down Events

		void DropDown_Closing(object sender, ToolStripDropDownClosingEventArgs e)
		{
			// Unfortunately closed is too late. If we close on items only, then the app
			// will still close the drop down, and then closed never gets run
			// So closing, we check that a button was clicked on
			if (m_bDropped && e.CloseReason == ToolStripDropDownCloseReason.AppClicked && m_oParent != null)
			{
				// Map to our local coordinates
				Point pClient = m_oParent.ButtonBar.PointToClient(Cursor.Position);
				AButtonItem oItem = m_oParent.ButtonBar.GetButtonFromPoint(pClient);

				// Clicked in our tool bar, set flag to avoid re-openning
				if (oItem == this)
					m_bSkipNextClick = true;
			}
		}

		void DropDown_Closed(object sender, ToolStripDropDownClosedEventArgs e)
		{

			// We are no longer drop down
			if (m_bDropped)
			{
				m_bDropped = false;
				m_bKeyboardInitiated = false;
				if (m_oParent != null)
					m_oParent.ButtonBar.Invalidate();
			}

			// Should the dock close?
			if (m_oParent != null)
			{
				ButtonBarDock oButtonBarDock = m_oParent.ButtonBar.Parent as ButtonBarDock;
				if (oButtonBarDock != null)
				{
					// A click inside the dock replays a click on the active tab; a click outside
					// closes the dock unless it lands on a group tab.
					if (e.CloseReason == ToolStripDropDownCloseReason.AppClicked)
					{
						// if click within the ButtonBarDock bounds, or within the active tab
						// trigger click, otherwise close
						if (oButtonBarDock.RectangleToScreen(new Rectangle(0, 0, oButtonBarDock.Width, oButtonBarDock.Height)).Contains(Cursor.Position))
						{
							oButtonBarDock.ButtonTabs.SimulateActiveTabClick();
						}
						else
						{
							ButtonTabs oButtonTabs = oButtonBarDock.ButtonTabs;
							bool bVisible;
							ButtonGroup oGroup = oButtonTabs.GetButtonGroupFromPoint(oButtonTabs.PointToClient(Cursor.Position), out bVisible);
							if (oGroup == null)
								oButtonBarDock.Close();
						}
					}
					else
					{
						oButtonBarDock.Close();
					}
				}
			}
		}

		#endregion

		#region Button Layout

		internal virtual Rectangle DropDownButtonRectangle
		{
			get
			{
				Rectangle oItem = m_oParent.ButtonBar.GetButtonBounds(this);
                Rectangle oButtonRect, oImageRect, oTextRect;
				GetButtonLayout(oItem.X, out oButtonRect, out oImageRect, out oTextRect);
                return oButtonRect;
			}
		}

		#endregion

		#region Painting

		/// <summary>
		/// Hides the base UpdateLayout for callers holding this type; ButtonSplit casts to
		/// ButtonNormal to reach the real layout.
		/// </summary>
		internal new bool UpdateLayout()
		{
			return m_bKeyboardInitiated;
		}

		protected override bool DrawActive
		{
			get { return m_bDropped; }
		}

		protected override int ButtonBasedWidth
		{
			// Extra width for the arrow is added only when the arrow is shown.
			get { return m_bShowDropDownArrow ? base.ButtonBasedWidth + DropDownTriangleOffset + DropDownTriangleWidth : base.ButtonBasedWidth; }
		}

		protected virtual int DropDownTriangleWidth
		{
			get { return (m_bShowDropDownArrow ? 8 : 0); }
		}

		protected virtual int DropDownTriangleOffset
		{
			get { return 0; }
		}

		protected virtual Color TriangleColor
		{
			get { return m_bEnabled ? ColorUtil.BB_COLOR_TABLE.ForeColor : SystemColors.GrayText; }
		}

		protected override bool DrawBackgroundDepressed
		{
			get { return m_bDropped || base.DrawBackgroundDepressed; }
		}

		internal override void Paint(Graphics pGraphics, int pX, bool pActive)
		{
			base.Paint(pGraphics, pX, pActive);

			if (m_bShowDropDownArrow && !m_bHidden)
			{
				int i_width = m_oSize.Width;
				int iButtonBasedWidth = ButtonBasedWidth;
				Rectangle rcImage = new Rectangle(new Point(pX + (i_width - iButtonBasedWidth) / 2, ButtonBar.ItemPadding), m_oImageSize);

				// draw triangle
				DrawingUtil.DrawTriangle(pGraphics, TriangleColor, TriangleDirectionEnu.Down, new Point(rcImage.Right + DropDownTriangleOffset + DropDownTriangleWidth / 2, rcImage.Y + rcImage.Height / 2 + 1), 3, true);
			}
		}

		internal override void DoMouseDown(Point pLocation)
		{
			// skip click, return:
			if (m_bSkipNextClick)
			{
				// Swallows exactly one mouse down after the menu was closed by clicking this
				// button.
				m_bSkipNextClick = false;
				return;
			}
			base.DoMouseDown(pLocation);

			Rectangle oItem = m_oParent.ButtonBar.GetButtonBounds(this);
			Rectangle oButton,
				rcImage, rcText;
			GetButtonLayout(oItem.X, out oButton, out rcImage, out rcText);

			// Opening the menu happens after the base mouse-down handling.
			if (m_bEnabled)
				ProcessDropDown(false);
		}

		protected void BaseDoMouseDown(Point pLocation)
		{
			base.DoMouseDown(pLocation);
		}

		protected void BaseDoMouseUp(Point pLocation)
		{
			base.DoMouseUp(pLocation);
		}
		#endregion

		public override bool ExecuteOnArrowDown
		{
			get { return true; }
		}

		protected override void DoExecute(ExecuteModeEnum pMode)
		{
			if (!m_bEnabled)
				return;

			// Keyboard execution opens the menu with keyboard cues instead of clicking.
			if (pMode == ExecuteModeEnum.Keyboard)
				ProcessDropDown(true);
			else
				base.DoExecute(pMode);
		}

		protected void ProcessDropDown(bool pKeyboard)
		{
			if (m_oParent != null)
			{
				// Toggle
				if (m_bDropped)
				{
					oButtonBarDropDown.Close();
				}
				else
				{
					// Gives the menu a chance to fill itself; nothing opens if it stays empty.
					oButtonBarDropDown.DoBeforeDropDown();
					if (oButtonBarDropDown.Items.Count > 0)
					{
						// Position
						Rectangle oItem = m_oParent.ButtonBar.GetButtonBounds(this);
                        Rectangle oButtonRect, oImageRect, oTextRect;
						GetButtonLayout(oItem.X, out oButtonRect, out oImageRect, out oTextRect);
                        // Extends the button rectangle so the menu appears 4 pixels below the
                        // image area.
                        oButtonRect.Height += 4; // drop underneath with gap of 4
						Rectangle rcDrop = m_oParent.ButtonBar.RectangleToScreen(oButtonRect);

						m_bDropped = true;
						m_bKeyboardInitiated = pKeyboard;

						if (m_oParent != null)
							m_oParent.ButtonBar.Invalidate();

						oButtonBarDropDown.ForceKeyboardCues = pKeyboard;

						// Get bounds, ensure onscreen
						Point pLocation = new Point(rcDrop.X - 2, rcDrop.Y + rcDrop.Height);
						Rectangle dropBounds = new Rectangle(pLocation, oButtonBarDropDown.Size);
						Screen oToolBarScreen = Screen.FromPoint(pLocation);
						Screen oDropDownScreen = Screen.FromRectangle(dropBounds);

						// Only when the menu would fall on another screen is it pulled back within
						// the toolbar's screen bounds.
						if (!oToolBarScreen.Equals(oDropDownScreen))
							dropBounds = FormsUtil.FitInRectangle(oToolBarScreen.Bounds, dropBounds);

						// Show (async method so we don't hold up the mouse click, which would close us)
						m_oParent.ButtonBar.BeginInvoke(
							(Action)delegate()
							{
                                // if the #Capture is made false or not called, when a SnippingTool window is 
                                // closed, it will somehow steal the mouse capture and won't give it back 
                                // properly til you click twice or so on the button, however when its made 
                                // false things work fine and a click is a click
								oButtonBarDropDown.Show(dropBounds.Location); 
                                oButtonBarDropDown.Capture = false;
							});
					}
				}
			}
		}

		protected override bool CloseDockOnClick
		{
			// While the menu is open, executing the button leaves the dock open.
			get { return !m_bDropped; }
		}
	}
}
