/*
 * Draws a row of tabs, one per visible group of an attached ButtonBar, and turns mouse, keyboard
 * and context-menu input into changes of the active group. Hit tests walk the visible groups from
 * left to right, adding up TabSize widths, and treat a 21-pixel strip at the right edge as the
 * collapser. Setting Collapsed clones the bar once into a ButtonBarDock popup, and _GetButtonBar
 * then sends every lookup to that clone. AttachBar has to run before members that use m_ButtonBar
 * directly. Display changes close the popup, and Dispose removes the system event handler.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.Interop;
using Mirilix.Utilities.Properties;
using Microsoft.Win32;
using Mirilix.Core.Utilities.Interop;

namespace Mirilix.Utilities.GUI.Bar
{
	public partial class ButtonTabs : UserControl, IMenuBar, INonClientCapable
	{
		private Action m_ReleaseFocus;
		private ButtonBar.ButtonBarHandler m_OnButtonBarCloned;
		private KeyEventHandler m_OnKeyDownExtra;
		private KeyEventHandler m_OnKeyUpExtra;
		private KeyPressEventHandler m_OnKeyPressExtra;
		private ButtonBar m_ButtonBar;
		/// <summary>
		/// Group under the pointer, drawn hot; it is never the active group and is null when there
		/// is none.
		/// </summary>
		private ButtonGroup m_MouseOver;
		/// <summary>
		/// Group most recently activated by a click. Expanding restores it as the active group.
		/// </summary>
		private ButtonGroup m_pushedDown;
		private Control m_gradControl;
		private Control m_lastGradControl;
		/// <summary>
		/// Bottom gradient control that was in use before collapsing. Collapsed puts it back when
		/// it expands.
		/// </summary>
		private Control m_savedGradControl;
		private bool m_IsCollapsed;
		private bool m_MouseOverClose;
		private ButtonBarDock m_DockWindow;
		private ContextMenuStrip m_context;
		private ToolStripSeparator m_contextMenuItemSep;
		private ToolStripMenuItem m_contextMenuPinItem;
		private bool m_bExtendMenuControl;
		private bool m_bKeyboardActive;
		private bool m_bKeyboardActivated;
		/// <summary>
		/// True while the bar context menu is open. _MenuClosed clears it, and so do the focus-loss
		/// handlers.
		/// </summary>
		private bool m_bContextVisible;
		private IContainer components;

		/// <summary>
		/// Scratch buffer with one entry per virtual key, filled by GetKeyboardState before each
		/// ToUnicode call. Because it is static, all instances share it.
		/// </summary>
		private static readonly byte[] m_abKeyState = new byte[256];

		/// <summary>
		/// Used with BeginInvoke so the refresh runs after the current message has been handled.
		/// </summary>
		private delegate void RefreshCallback();

		/// <summary>
		/// The events store their handlers in fields so this class can invoke them directly.
		/// </summary>
		public event Action OnReleaseFocus
		{
			add { m_ReleaseFocus += value; }
			remove { m_ReleaseFocus -= value; }
		}

		public event ButtonBar.ButtonBarHandler OnButtonBarCloned
		{
			add { m_OnButtonBarCloned += value; }
			remove { m_OnButtonBarCloned -= value; }
		}

		public event KeyEventHandler OnKeyDownExtra
		{
			add { m_OnKeyDownExtra += value; }
			remove { m_OnKeyDownExtra -= value; }
		}

		public event KeyEventHandler OnKeyUpExtra
		{
			add { m_OnKeyUpExtra += value; }
			remove { m_OnKeyUpExtra -= value; }
		}

		public event KeyPressEventHandler OnKeyPressExtra
		{
			add { m_OnKeyPressExtra += value; }
			remove { m_OnKeyPressExtra -= value; }
		}

		public ButtonTabs()
		{
			InitializeComponent();

			DoubleBuffered = true;
			Font = SystemInformation.MenuFont;
			AutoScaleMode = AutoScaleMode.None;
			m_ButtonBar = null;
			m_MouseOver = null;
			m_pushedDown = null;
			m_IsCollapsed = false;
			m_MouseOverClose = false;

			m_gradControl = null;
			m_lastGradControl = null;
			m_context = null;
			m_contextMenuItemSep = null;
			m_contextMenuPinItem = null;
			m_contextX = 0;
			m_bExtendMenuControl = true;

			m_bKeyboardActive = false;
			m_bKeyboardActivated = false;
			m_bContextVisible = false;

			// The handler is attached to a static system event. Dispose removes it; otherwise the
			// static event would keep this control reachable.
			SystemEvents.DisplaySettingsChanged += OnDisplaySettingsChanged;
		}

		/// <summary>
		/// Closes the collapsed popup when display settings change, giving AppFocusChange as the
		/// reason.
		/// </summary>
		public void OnDisplaySettingsChanged(object pSender, EventArgs pEventArgs)
		{
			if (m_DockWindow != null)
				m_DockWindow.Close(ToolStripDropDownCloseReason.AppFocusChange);
		}

		/// <summary>
		/// Sets the top and bottom controls the gradient spans. Collapsed swaps the bottom one
		/// between the main bar and the popup bar.
		/// </summary>
		public void AttachGradientControls(Control pTop, Control pBottom)
		{
			m_gradControl = pTop;
			m_lastGradControl = pBottom;
		}

		public void DoColorUpdate()
		{
			if (m_context != null)
				ColorUtil.UpdateContextMenu(m_context);
		}


		/// <summary>
		/// This empty override stops parent scaling from resizing or moving the control.
		/// </summary>
		protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
		{}

		/// <summary>
		/// The width adds up TabSize for every group, hidden ones included, and the height comes
		/// from the bar. For example, tabs 60, 80 and 70 wide give a width of 210. With no bar
		/// attached the result is Size.Empty.
		/// </summary>
		public override Size GetPreferredSize(Size proposedSize)
		{
			if (m_ButtonBar != null)
			{
				int height = m_ButtonBar.PreferredTabRowHeight;
				int width = 0;

				//all we want is the width
				for (int i = 0; i < m_ButtonBar.Count; i++)
				{
					ButtonGroup group = m_ButtonBar[i];
					Size tabsize = group.TabSize;
					width += tabsize.Width;
				}

				return new Size(width, height);
			}

			return Size.Empty;
		}

		public void AttachBar(ButtonBar pButtonBar)
		{
			// The same handlers are attached to the clone in Collapsed, so keys and right-clicks
			// behave the same on both bars.
			m_ButtonBar = pButtonBar;
			//hook up required events
			m_ButtonBar.MouseUp += _HandleMouseRightClick;
			m_ButtonBar.KeyDown += ButtonBar_KeyDown;
			m_ButtonBar.KeyUp += ButtonBar_KeyUp;
			m_ButtonBar.KeyPress += ButtonBar_KeyPress;
			m_ButtonBar.PreviewKeyDown += ButtonBar_PreviewKeyDown;
			m_ButtonBar.LostFocus += ButtonBar_LostFocus;
		}

		private void _HandleMouseRightClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				// The sender may be the main bar or its clone, and the menu opens over whichever
				// one was clicked.
				ButtonBar bar = sender as ButtonBar;
				_ShowContextMenu(bar, e.X, e.Y);
			}
		}

		/// <summary>
		/// Simulates a click on the active tab.
		/// </summary>
		public void SimulateActiveTabClick()
		{
			// Builds a synthetic left click at the centre of the active visible tab. For example,
			// with visible tabs 50 and 70 wide and the second one active, x is 50, so clickX is 50
			// + 35 = 85.
			ButtonBar bar = _GetButtonBar();
			if (bar == null)
			{
				return;
			}

			int x = 0;
			for (int i = 0; i < bar.Count; i++)
			{
				ButtonGroup group = bar[i];
				if (group.Visible)
				{
					Size tabsize = group.TabSize;
					if (group == bar.Active)
					{
						int clickX = x + (tabsize.Width / 2);
						int clickY = Height / 2;

						// The point lies on the tab that is already active and Clicks is 1, so
						// OnMouseDown changes no group; it raises MouseDown, and the popup is
						// focused next.
						OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, clickX, clickY, 0));
						//we need to focus our collapser window after the click
						if (m_DockWindow.Visible)
						{
							m_DockWindow.Focus();
						}

						return;
					}
					else
					{
						x += tabsize.Width;
					}
				}
			}
		}

		private ButtonBar _GetButtonBar()
		{
			// While collapsed, hit tests, menus and mnemonics use the cloned bar inside the popup.
			// The Collapsed setter creates m_DockWindow before it sets m_IsCollapsed to true.
			if (!m_IsCollapsed)
				return m_ButtonBar;
			else
				return m_DockWindow.ButtonBar;
		}

		/// <summary>
		/// Both bars get the same settings so the clone matches the main bar.
		/// </summary>
		public void UpdateButtonSizes(bool pFullScreen, int newSize)
		{
			m_ButtonBar.FullScreen = pFullScreen;
			m_ButtonBar.ChangeImageSize(newSize);
			if (m_DockWindow != null)
			{
				m_DockWindow.ButtonBar.FullScreen = pFullScreen;
				m_DockWindow.ButtonBar.ChangeImageSize(newSize);
			}
		}

		public bool Collapsed
		{
			get { return m_IsCollapsed; }
			set
			{
				// The setter does nothing when the value is unchanged.
				if (m_IsCollapsed != value)
				{
					m_IsCollapsed = value;
					if (m_IsCollapsed)
					{
						if (m_DockWindow == null)
						{
							// The clone is created only on the first collapse; later collapses
							// reuse it through the else branch.
							ButtonBar insideBar = m_ButtonBar.Clone();
							//need a new gradient in the window!
							insideBar.AttachGradientControls(this, insideBar);
							insideBar.Dock = DockStyle.None;
							insideBar.ReAttachGroups();

							insideBar.MouseUp += _HandleMouseRightClick;
							insideBar.PreviewKeyDown += ButtonBar_PreviewKeyDown;
							insideBar.KeyDown += ButtonBar_KeyDown;
							insideBar.KeyUp += ButtonBar_KeyUp;
							insideBar.KeyPress += ButtonBar_KeyPress;
							insideBar.LostFocus += ButtonBar_LostFocus;

							// The OnButtonBarCloned subscribers can attach their own handlers to
							// the clone, because cloning carries over only the handlers attached
							// here.
							m_DockWindow = new ButtonBarDock(this, insideBar);
							//need to reset handlers!
							if (m_OnButtonBarCloned != null)
							{
								m_OnButtonBarCloned(insideBar);
							}
						}
						else
						{
							ButtonBar dblBar = m_DockWindow.ButtonBar;
							// Both branches call ReAttachGroups on the bar that will show the
							// groups next.
							dblBar.ReAttachGroups();
						}

						// The current bottom gradient control is saved before it is replaced, so
						// that expanding can restore it.
						m_savedGradControl = m_lastGradControl;
						AttachGradientControls(this, m_DockWindow.ButtonBar);

						//cancel navigation
						m_MouseOver = null;
						// With Active cleared, the main bar shows no selected tab until a click
						// opens the popup.
						m_ButtonBar.Active = null;
						m_ButtonBar.SetCollapsed(true);
					}
					else
					{
						m_MouseOver = null;
						m_ButtonBar.ReAttachGroups();

						// An empty bar skips this so that index 0 is never read. Otherwise the
						// last clicked group becomes active, or the first group when none was
						// clicked.
						if (m_ButtonBar.Count > 0)
						{
							if (m_pushedDown != null)
							{
								m_ButtonBar.Active = m_pushedDown;
							}
							else
								m_ButtonBar.Active = m_ButtonBar[0];
						}

						AttachGradientControls(this, m_savedGradControl);
						m_ButtonBar.SetCollapsed(false);

						if (m_DockWindow != null && m_DockWindow.Visible)
						{
							m_DockWindow.Close();
						}
					}

					// BeginInvoke needs a window handle. The whole form is refreshed when the
					// control sits on one; otherwise only this control is refreshed.
					if (IsHandleCreated)
					{
						//do this twice for good measure.
						Form form = FindForm();
						if (form != null)
							BeginInvoke(new RefreshCallback(form.Refresh));
						else
							BeginInvoke(new RefreshCallback(Refresh));

						Invalidate();
					}
				}
			}
		}

		public bool ShowText
		{
			get { return m_ButtonBar.ShouldShowCaptions(); }
			set
			{
				// The second argument is true for the bar currently in use: the main bar when
				// expanded and the popup bar when collapsed.
				m_ButtonBar.SetShowText(value, !Collapsed);
				if (m_DockWindow != null)
				{
					m_DockWindow.ButtonBar.SetShowText(value, Collapsed);
				}
			}
		}

		public ButtonGroup GetButtonGroupFromPoint(Point pLocation, out bool pIsCollapser)
		{
			// pIsCollapser is reset first, so it is false on every early return.
			pIsCollapser = false;
			ButtonBar bar = _GetButtonBar();
			if (bar == null)
			{
				return null;
			}

			if (pLocation.Y < 0 || pLocation.Y > Height)
			{
				return null;
			}

			int x = 0;

			for (int i = 0; i < bar.Count; i++)
			{
				ButtonGroup group = bar[i];
				if (group.Visible)
				{
					Size tabSize = group.TabSize;
					// With visible tabs 60 and 80 wide, X = 100 skips the first tab (x becomes 60)
					// and returns the second, because 100 < 140. Negative X values fall in the
					// first tab.
					if (pLocation.X < x + tabSize.Width)
						return group;
					else
						x += tabSize.Width;

				}
			}

			// The collapser zone is the rightmost 21 pixels (16 + 5). It counts only when it
			// starts after the last tab. With Width 300, ndx is 279, so X = 290 hits the
			// collapser.
			int ndx = Width - 16 - 5;
			if (ndx > x && pLocation.X > ndx)
			{
				pIsCollapser = true;
			}

			return null;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			bool isCollapser;
			ButtonGroup group = GetButtonGroupFromPoint(e.Location, out isCollapser);
			var bar = _GetButtonBar();
			// The active tab is never drawn hot. The control repaints only when the hot group or
			// the collapser state changes.
			if (group == bar.Active)
			{
				group = null;
			}

			if (m_MouseOver != group)
			{
				m_MouseOver = group;
				Invalidate();
			}

			if (isCollapser != m_MouseOverClose)
			{
				m_MouseOverClose = isCollapser;
				Invalidate();
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);

			if (e.Button == MouseButtons.Left)
			{
				bool isCollapser;
				ButtonGroup group = GetButtonGroupFromPoint(e.Location, out isCollapser);
				var bar = _GetButtonBar();
				// A left click on an inactive tab activates it and records it in m_pushedDown.
				// OnReleaseFocus is raised only after Active has changed.
				if ((group != bar.Active) && (group != null))
				{
					m_MouseOver = null;
					bar.Active = group;
					m_pushedDown = group;
					//need to call this after the button is active.
					if (m_ReleaseFocus != null)
					{
						m_ReleaseFocus();
					}

					if (m_IsCollapsed)
					{
						if (m_DockWindow.Visible)
						{
							m_DockWindow.Focus();
						}
						else
						{
							// When the popup is hidden, it is closed first, sized to the main
							// bar's width, shown at the bar's origin and given focus without
							// holding mouse capture.
							m_DockWindow.Close(ToolStripDropDownCloseReason.AppFocusChange);
							m_DockWindow.ButtonBar.Width = m_ButtonBar.Width;
							m_DockWindow.Show(m_ButtonBar, 0, 0);
							m_DockWindow.Capture = false;
							m_DockWindow.Focus();
						}
					}

					Invalidate();
				}
				else if ((group == bar.Active) && (group != null) && e.Clicks == 2)
				{
					Collapsed = !m_IsCollapsed;
				}
				else if (isCollapser)
				{
					Collapsed = !m_IsCollapsed;
				}
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);

			if (m_MouseOver != null)
			{
				m_MouseOver = null;
				Invalidate();
			}

			if (m_MouseOverClose)
			{
				m_MouseOverClose = false;
				Invalidate();
			}
		}

		/// <summary>
		/// TopBorderWndProc sees each message first. When it returns true, the message counts as
		/// handled and the base handler is skipped.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			bool ret = FormActivationBase.TopBorderWndProc(this, ref m);
			if (!ret)
			{
				base.WndProc(ref m);
			}
		}

		public bool ExtendMenuControl
		{
			get { return true; }
		}

		public Control MenuControl
		{
			get { return this; }
		}

		internal bool IsContextMenuOpen()
		{
			return m_bContextVisible;
		}

		#region Bar Context

		private void _ShowContextMenu(Control pInvoker, int pX, int pY)
		{
			// The menu is built on first use. It lists the groups present at that moment, followed
			// by a separator, the pin item, a separator, Float and Show Text. Group check marks
			// are refreshed every time the menu opens.
			if (m_context == null)
			{
				m_context = FormsUtil.BuildContextMenu();
				m_context.Closed += _MenuClosed;
				foreach (ButtonGroup group in m_ButtonBar)
				{
					ToolStripMenuItem item = new ToolStripMenuItem(group.Title);
					item.Tag = group;
					item.Click += _ContextMenuItemClicked;
					m_context.Items.Add(item);
				}

				m_contextMenuItemSep = new ToolStripSeparator();
				m_contextMenuPinItem = new ToolStripMenuItem(Resources.TB_PIN_BAR_TEXT, Resources.PIN);

				m_context.Items.Add(m_contextMenuItemSep);
				m_context.Items.Add(m_contextMenuPinItem);
				m_context.Items.Add(new ToolStripSeparator());
				m_context.Items.Add(Resources.BAR_CONTEXT_FLOAT, null, _OnFloat);
				m_context.Items.Add(Resources.BAR_CONTEXT_SHOW_TEXT, null, _OnShowText);
			}

			foreach (ToolStripItem item in m_context.Items)
			{
				ToolStripMenuItem menuItem = item as ToolStripMenuItem;
				if (menuItem != null)
				{
					ButtonGroup group = menuItem.Tag as ButtonGroup;
					if (group != null)
						menuItem.Checked = group.Visible;
				}
			}

			// The pin pair is present exactly when Items[count - 5] is m_contextMenuItemSep. For
			// example, with 4 groups there are 9 items and the separator sits at index 4. After
			// removal there are 7 items, and reinserting at 7 - 3 and 7 - 2 puts it back at
			// indexes 4 and 5.
			int itemCount = m_context.Items.Count;

			AButtonItem item2 = _GetButtonBar().GetButtonFromPoint(pX, pY);
			if (item2 != null && ToolStripMenuItemPinnable.CanPin(item2.Key))
			{
				m_contextMenuPinItem.DropDown = ToolStripMenuItemPinnable.GetPinDropDown(item2.Key);
				if (itemCount < 5 || m_context.Items[itemCount - 5] != m_contextMenuItemSep)
				{
					m_context.Items.Insert(itemCount - 3, m_contextMenuItemSep);
					m_context.Items.Insert(itemCount - 2, m_contextMenuPinItem);
					itemCount += 2;
				}
			}
			else
			{
				m_contextMenuPinItem.DropDown = null;
				if (itemCount >= 5 && m_context.Items[itemCount - 5] == m_contextMenuItemSep)
				{
					m_context.Items.Remove(m_contextMenuItemSep);
					m_context.Items.Remove(m_contextMenuPinItem);
					itemCount -= 2;
				}
			}

			((ToolStripMenuItem)m_context.Items[itemCount - 2]).Checked = Collapsed;
			((ToolStripMenuItem)m_context.Items[itemCount - 1]).Checked = ShowText;
			// itemCount follows every insert and removal, so the last two items stay Float and
			// Show Text; their checks are set from Collapsed and ShowText. SetKeepHot(true) here
			// is undone by _MenuClosed.
			m_bContextVisible = true;
			_GetButtonBar().SetKeepHot(true);
			m_context.Show(pInvoker, pX, pY);
		}

		private void _ContextMenuItemClicked(object sender, EventArgs e)
		{
			ToolStripMenuItem item = sender as ToolStripMenuItem;
			if (item != null)
			{
				ButtonGroup group = item.Tag as ButtonGroup;
				if (group != null)
				{
					// Hiding the active group or the last clicked group clears those references,
					// so neither points at a hidden tab. Only the main bar's Active is changed
					// here.
					group.Visible = !group.Visible;
					if (group == m_ButtonBar.Active && !group.Visible)
					{
						m_ButtonBar.Active = null;
					}
					if (group == m_pushedDown && !group.Visible)
					{
						m_pushedDown = null;
					}
					Invalidate();
				}
			}
		}

		private void _MenuClosed(object sender, ToolStripDropDownClosedEventArgs e)
		{
			m_bContextVisible = false;
			_GetButtonBar().SetKeepHot(false);
			_GetButtonBar().ClearHotItem();

			//we need to refocus the window if we're collapsed in case of an item that *needs* focus.
			if (m_IsCollapsed)
			{
				// A click inside the popup replays a click on the active tab. A click on the main
				// bar closes the popup unless it lands on a tab. Any other close reason also
				// closes the popup.
				if (e.CloseReason == ToolStripDropDownCloseReason.AppClicked)
				{
					if (m_DockWindow.RectangleToScreen(new Rectangle(0, 0, m_DockWindow.Width, m_DockWindow.Height)).Contains(Cursor.Position))
					{
						//simulate the full click
						SimulateActiveTabClick();
					}
					else //else we're on the main bar, if we arent collapsing then we must be tabbing somewhere, kill our collapse.
					{
						bool b;
						if (GetButtonGroupFromPoint(PointToClient(Cursor.Position), out b) == null)
						{
							m_DockWindow.Close();
						}
					}
				}
				else
				{
					m_DockWindow.Close();
				}
			}
		}

		private void _OnFloat(object sender, EventArgs e)
		{
			Collapsed = !m_IsCollapsed;
		}

		private void _OnShowText(object sender, EventArgs e)
		{
			ShowText = !ShowText;
		}

		#endregion

		/// <summary>
		/// Uses the same tab walk as GetButtonGroupFromPoint, but with screen coordinates. It
		/// returns true only in the empty strip between the last tab and the collapser zone; tabs,
		/// the collapser zone and points outside the control's height give false.
		/// </summary>
		public bool IsNonClient(int pX, int pY)
		{
			Point p = PointToClient(new Point(pX, pY));
			// capture if not over a button
			if (p.Y < 0 || p.Y > Height)
			{
				return false;
			}

			ButtonBar bar = _GetButtonBar();

			int x = 0;

			for (int i = 0; i < bar.Count; i++)
			{
				ButtonGroup group = bar[i];
				if (group.Visible)
				{
					Size tabSize = group.TabSize;
					if (p.X < x + tabSize.Width)
						return false;
					else
						x += tabSize.Width;

				}
			}

			int ndx = Width - 16 - 5;
			if (p.X > ndx)
			{
				// capture, we're in the collapser buttons
				return false;
			}

			return true;
		}

		public bool ManualkeyboardAccelerators
		{
			get { return true; }
		}

		/// <summary>
		/// Alt is stripped, and the key is translated with the current keyboard state. A result of
		/// 1 means ToUnicode produced exactly one character; any other result gives null. An
		/// uppercase character, such as one typed with Shift held, gives null.
		/// </summary>
		private ButtonGroup _ValidateMemonics(Keys pKey)
		{
			if ((pKey & Keys.Alt) == Keys.Alt)
			{
				pKey ^= Keys.Alt;
			}
			if (pKey == Keys.None)
			{
				return null;
			}

			Array.Clear(m_abKeyState, 0, 256);
			User32.GetKeyboardState(m_abKeyState);

			string character = null;

			StringBuilder sb = new StringBuilder(2);
			int ret = User32.ToUnicode((uint) pKey, 0, m_abKeyState, sb, 2, (uint) 0);
			if (ret == 1)						// 1 character returned
			{
				character = sb.ToString();
				if (Char.IsUpper(character, 0))
					return null;

				character = character.ToUpper();

				ButtonBar bar = _GetButtonBar();
				foreach (ButtonGroup group in bar)
				{
					// A doubled ampersand is a literal and the search moves on to the next one.
					// The first single ampersand marks the mnemonic, and if it does not match,
					// that title stops. For example, in "Save && &Load" the ampersand at 5 is
					// followed by one at 6, so the search finds 8 and matches L.
					int loc = group.Title.IndexOf('&');
					while (loc >= 0)
					{
						int curLoc = loc + 1;
						if (curLoc >= group.Title.Length)
						{
							break;
						}

						string accelerator = group.Title.Substring(curLoc, 1);
						if (accelerator == "&")
						{
							loc = group.Title.IndexOf('&', curLoc + 1);
						}
						else if (accelerator.ToUpper() == character)
						{
							return group;
						}
						else
						{
							// not an accelerator, bail
							break;
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Applies the same translation and ampersand rules to the ButtonNormal items of one group
		/// and skips other item types. A null group or an empty key gives null.
		/// </summary>
		private AButtonItem _ValidateMemonics(ButtonGroup pGroup, Keys pKey)
		{
			if ((pKey & Keys.Alt) == Keys.Alt)
			{
				pKey ^= Keys.Alt;
			}
			if (pKey == Keys.None)
			{
				return null;
			}
			if (pGroup == null)
			{
				return null;
			}

			Array.Clear(m_abKeyState, 0, 256);
			User32.GetKeyboardState(m_abKeyState);

			string character = null;

			StringBuilder sb = new StringBuilder(2);
			int ret = User32.ToUnicode((uint) pKey, 0, m_abKeyState, sb, 2, (uint) 0);
			if (ret == 1)						// 1 character returned
			{
				character = sb.ToString();
				if (Char.IsUpper(character, 0))
					return null;

				character = character.ToUpper();

				foreach (AButtonItem i in pGroup)
				{
					ButtonNormal item = i as ButtonNormal;
					if (item != null)
					{
						int loc = item.Text.IndexOf('&');
						while (loc >= 0)
						{
							int curLoc = loc + 1;
							if (curLoc >= item.Text.Length)
							{
								break;
							}

							string accelerator = item.Text.Substring(curLoc, 1);
							if (accelerator == "&")
							{
								loc = item.Text.IndexOf('&', curLoc + 1);
							}
							else if (accelerator.ToUpper() == character)
							{
								return item;
							}
							else
							{
								// not an accelerator, bail
								break;
							}
						}
					}
				}
			}

			return null;
		}

		#region Keyboard Message

		protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
		{
			base.OnPreviewKeyDown(e);
			// Arrow keys are marked as input keys so they reach KeyDown instead of moving focus
			// between controls. The bars get the same treatment below.
			switch (e.KeyCode)
			{
				case Keys.Left:
				case Keys.Up:
				case Keys.Right:
				case Keys.Down:
				{
					e.IsInputKey = true;
					break;
				}
			}
		}

		private void ButtonBar_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Left:
				case Keys.Up:
				case Keys.Right:
				case Keys.Down:
				{
					e.IsInputKey = true;
					break;
				}
			}
		}

		private void ButtonBar_LostFocus(object sender, EventArgs e)
		{
			ButtonBar bar = _GetButtonBar();
			// The bar that lost focus is undropped. Keyboard mode is reset only when focus did not
			// move to this control.
			bar.SetDropped(false);
			if (!Focused)
			{
				m_bKeyboardActive = m_bKeyboardActivated = m_bContextVisible = false;
				Invalidate();
			}
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			// Keyboard mode stays on while the main bar has focus, or when focus moved into the
			// visible collapsed popup.
			if (!m_ButtonBar.Focused)
			{
				// test if we really lost focus or only transferred to the child bar (this)
				if (m_IsCollapsed && m_DockWindow != null && m_DockWindow.Visible)
				{
					return;
				}

				m_bKeyboardActive = m_bKeyboardActivated = m_bContextVisible = false;
				Invalidate();
			}
		}

		#endregion


		public bool SolidMenuColor
		{
			get { return false; }
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The popup and the menu are created lazily, so either can still be null here.
				SystemEvents.DisplaySettingsChanged -= OnDisplaySettingsChanged;
				if (m_DockWindow != null)
					m_DockWindow.Dispose();
				if (m_context != null)
					m_context.Dispose();
			}
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The constructor runs after this and replaces Font scaling with AutoScaleMode.None.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			AutoScaleMode = AutoScaleMode.Font;
		}
	}
}
