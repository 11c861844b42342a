/*
 * A dockable panel that builds its optional tool strip and context menu either from an extender or
 * from its own overridable builders, and keeps their colors in step with the core's color-update
 * event. It also tracks the dock parent it sits in. Setting DockParent raises OnOpen or OnClose.
 * ShowTab asks the core to dock the tab when it has no parent, then makes it the parent's active,
 * visible tab. Settings and intercepted wheel input go to the extender when one is present, while
 * key events go to the core input manager.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Mirilix.Framework.Dock
{
	public class DockTab : UserControl, IUserSettings
	{
		/// <summary>
		/// Signature shared by OnOpen and OnClose, which pass the tab whose dock parent was just
		/// set or cleared.
		/// </summary>
		public delegate void DockTabEventHandler(DockTab pDockTab);
		public event DockTabEventHandler OnOpen;
		public event DockTabEventHandler OnClose;

		public delegate void DockTabHandler();
		public event DockTabHandler OnActivate;

		/// <summary>
		/// Null while the tab is undocked; IsDocked, IsShown, IsActive, ShowTab, HideTab and Alert
		/// all branch on it.
		/// </summary>
		private IDockParent m_oDockParent;
		private IDockTabHeader m_oHeader;
		/// <summary>
		/// When set, it supplies the tool strip and context menu in place of BuildToolStrip and
		/// BuildContextMenu, and receives the settings and any wheel input it intercepts.
		/// </summary>
		protected ADockTabExtender m_oExtender;
		protected Utilities.GUI.Support.ColorUtil.MirilixToolStrip m_oToolStrip;
		protected ContextMenuStrip m_oContextMenu;
		private string m_sKey;
		/// <summary>
		/// Only SetIndex changes this value and only the Index getter reads it; no other member of
		/// this class uses it.
		/// </summary>
		private int m_iIndex;
		private IContainer components;

		public DockTab()
		{
			InitializeComponent();
			m_oDockParent = null;
			// The core may be null, as checked here and in Dispose; the tab then gets no color
			// updates.
			if(Redline.Core != null)
				Redline.Core.OnColorUpdate += OnColorUpdate;
			m_iIndex = 0;

			// Wheel events on this control are routed through OnMouseWheelPassThru, which picks
			// the extender, the virtual OnMouseWheel or the input manager.
			MouseWheel += new MouseEventHandler(OnMouseWheelPassThru);
		}

		/// <summary>
		/// The header must be attached before DockParent is set for its orientation to follow the
		/// parent's dock style.
		/// </summary>
		public void AttachHeader(IDockTabHeader pHeader)
		{
			m_oHeader = pHeader;
		}

		protected virtual void OnColorUpdate()
		{
			// A transparent tool strip keeps its transparency; any other back color is replaced by
			// the panel background of the color table.
			if(m_oToolStrip != null && m_oToolStrip.BackColor != Color.Transparent)
				m_oToolStrip.BackColor = Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.PanelBackground;
			if(m_oContextMenu != null)
				Utilities.GUI.Support.ColorUtil.UpdateContextMenu(m_oContextMenu);
		}

		/// <summary>
		/// The tool strip and menu are built only when the core exists, so without a core no tool
		/// strip is added to Controls. The extender's own Initialize runs last, after its tool
		/// strip is in place.
		/// </summary>
		public virtual void Initialize(string pKey, string pText, ADockTabExtender pExtender)
		{
			m_sKey = pKey;

			Text = pText;
			m_oExtender = pExtender;

			if(Redline.Core != null)
			{
				if (m_oExtender != null)
				{
					m_oToolStrip = m_oExtender.BuildToolStrip();
					m_oContextMenu = m_oExtender.BuildContextMenu();
				}
				else
				{
					m_oToolStrip = BuildToolStrip();
					m_oContextMenu = BuildContextMenu();
				}
				if(m_oContextMenu != null)
					Utilities.GUI.Support.ColorUtil.UpdateContextMenu(m_oContextMenu);
			}

			if(m_oToolStrip != null)
			{
				if(m_oToolStrip.BackColor != Color.Transparent)
					m_oToolStrip.BackColor = Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.PanelBackground;
				Controls.Add(m_oToolStrip);
			}

			if (m_oExtender != null)
				m_oExtender.Initialize();
		}

		/// <summary>
		/// A tab that needs no extender is initialized with its key and text alone.
		/// </summary>
		public virtual void Initialize(string pKey, string pText)
		{
			Initialize(pKey, pText, null);
		}

		public Utilities.GUI.Support.ColorUtil.MirilixToolStrip ToolStrip
		{
			get
			{
				return m_oToolStrip;
			}
		}

		/// <summary>
		/// Called when the program switches between the viewer mode and the full mode; a tab with markup commands
		/// restricts them in the viewer mode.
		/// </summary>
		public virtual void SetViewMode(bool isViewMode)
		{
		}

		/// <summary>
		/// The default builders return null, so a tab with neither an extender nor an override gets
		/// no tool strip and no context menu.
		/// </summary>
		public virtual Utilities.GUI.Support.ColorUtil.MirilixToolStrip BuildToolStrip()
		{
			return null;
		}
		public virtual ContextMenuStrip BuildContextMenu()
		{
			return null;
		}

		/// <summary>
		/// Both overloads forward to the extender; with no extender nothing is read or written.
		/// </summary>
		public virtual void LoadUserSettings(XmlNode pXmlNode)
		{
			if (m_oExtender != null)
				m_oExtender.LoadUserSettings(pXmlNode);
		}
		public virtual void SaveUserSettings(XmlTextWriter pXmlTextWriter)
		{
			if (m_oExtender != null)
				m_oExtender.SaveUserSettings(pXmlTextWriter);
		}
		/// <summary>
		/// The same settings read from an XElement and written through an XmlWriter, the form the
		/// tabs registered with the preference manager are handed; both go to the forms above.
		/// </summary>
		public virtual void LoadUserSettings(System.Xml.Linq.XElement pXel)
		{
			// The XElement is read into a node of a scratch document so the XmlNode overload can
			// handle it.
			XmlDocument document = new XmlDocument();
			using (XmlReader reader = pXel.CreateReader())
			{
				LoadUserSettings(document.ReadNode(reader));
			}
		}
		public virtual void SaveUserSettings(XmlWriter pXmlWriter)
		{
			// Only an XmlTextWriter is forwarded; for any other XmlWriter nothing is written.
			if (pXmlWriter is XmlTextWriter xmlTextWriter)
				SaveUserSettings(xmlTextWriter);
		}

		/// <summary>
		/// The wheel device's arrival on the tab, press and turns, handed to the tab by the wheel
		/// manager and function; a tab that answers the wheel overrides them, any other tab lets them
		/// pass.
		/// </summary>
		public virtual void WheelEnter()
		{
		}
		public virtual void WheelPress()
		{
		}
		public virtual void WheelNext()
		{
		}
		public virtual void WheelPrevious()
		{
		}

		/// <summary>
		/// Side used by the parameterless ShowTab.
		/// </summary>
		public virtual DockSideEnu DefaultDockSide
		{
			get
			{
				return DockSideEnu.Left;
			}
		}

		public string Key
		{
			get
			{
				return m_sKey;
			}
		}

		//
		// Dock system implementations
		//
		public IDockParent DockParent
		{
			get
			{
				return m_oDockParent;
			}

			// Null means the tab left its parent and raises OnClose. A non-null parent sets the
			// header to Bottom orientation for a bottom-docked parent and Top for every other dock
			// style, then raises OnOpen. Assigning again raises the event again.
			set
			{
				m_oDockParent = value;
				if(m_oDockParent == null)
				{
					if(OnClose != null)
						OnClose(this);
				}
				else
				{
					if(m_oHeader != null)
						m_oHeader.Orientation = m_oDockParent.ParentDock == DockStyle.Bottom ? TabOrientation.Bottom : TabOrientation.Top;
					if(OnOpen != null)
						OnOpen(this);
				}
			}
		}

		public DockSideEnu DockSide
		{
			get
			{
				if(m_oDockParent != null && m_oDockParent is IDockParent)
				{
					IDockParent docker = m_oDockParent;
					return docker.DockSide;
				}
				else
					return DockSideEnu.None;
			}
		}

        public IDockTabHeader Header
        {
            get
            {
                return m_oHeader;
            }
        }

		public int Index
		{
			get { return m_iIndex; }
		}

		public void SetIndex(int pIndex)
		{
			m_iIndex = pIndex;
		}

		public bool IsShown
		{
			get
			{
				// True only when docked on a real side, not collapsed, visible and the active tab;
				// a tab docked behind another active tab in the same parent returns false.
				if(m_oDockParent == null || m_oDockParent.DockSide == DockSideEnu.None || m_oDockParent.Collapsed || !m_oDockParent.DockVisible || m_oDockParent.ActiveTab != this)
					return false;

				return true;
			}
		}

		public bool IsDocked
		{
			get
			{
				return m_oDockParent != null;
			}
		}

		public void ShowTab()
		{
			ShowTab(DefaultDockSide, true);
		}

		public void ShowTab(DockSideEnu pDockSide)
		{
			ShowTab(pDockSide, true);
		}

		/// <summary>
		/// AddDockTab is expected to set DockParent; if it is still null afterwards the method
		/// returns with nothing changed. Otherwise the tab becomes active, the parent is made
		/// visible and, if asked, uncollapsed.
		/// </summary>
		public void ShowTab(DockSideEnu pDockSide, bool pUncollapse)
		{
			if(m_oDockParent == null)
				Redline.Core.AddDockTab(this, pDockSide, false, pUncollapse);

			if(m_oDockParent == null)
				return;

			m_oDockParent.ActiveTab = this;

			if(!m_oDockParent.DockVisible)
				m_oDockParent.DockVisible = true;
			if(pUncollapse)
				m_oDockParent.UnCollapse();

		}

		public void HideTab()
		{
			// Does nothing when the tab is undocked.
			if(m_oDockParent != null)
				m_oDockParent.RemoveTab(this);
		}

		public bool IsActive()
		{
			if (m_oDockParent == null)
				return false;
			return m_oDockParent.ActiveTab == this;
		}

		// Intercept mouse wheel, so that we can pass it off to whatever DockTab is selected.
		void OnMouseWheelPassThru(object pSender, MouseEventArgs pEvent)
		{
			// Events come here from the control's own MouseWheel subscription. Outside the client
			// area, the wheel is handed to the core InputManager so another tab can take it.
			if (ClientRectangle.Contains(pEvent.Location))
			{
				if (m_oExtender != null && m_oExtender.InterceptMouseWheel)
					m_oExtender.OnMouseWheel(pSender, pEvent);
				else
					OnMouseWheel(pSender, pEvent);
			}
			else
				Redline.Core.InputManager.MouseWheel(this, pEvent);
		}

		/// <summary>
		/// Same dispatch as the inner branch of OnMouseWheelPassThru but without the client-area
		/// test, for callers that hand wheel input to this tab directly.
		/// </summary>
		public void ProcessMouseWheel(object sender, MouseEventArgs e)
		{
			if (m_oExtender != null && m_oExtender.InterceptMouseWheel)
				m_oExtender.OnMouseWheel(sender, e);
			else
				OnMouseWheel(sender, e);
		}

		public virtual void OnMouseWheel(object sender, MouseEventArgs e)
		{
		}

		/// <summary>
		/// The three key handlers are wired in InitializeComponent and pass each event to the core
		/// input manager unchanged.
		/// </summary>
		protected virtual void OnKeyDown(object pSender, KeyEventArgs pEvent)
		{
			Redline.Core.InputManager.KeyDown(pEvent);
		}
		protected virtual void OnKeyPress(object pSender, KeyPressEventArgs pEvent)
		{
			Redline.Core.InputManager.KeyPress(pEvent);
		}
		protected virtual void OnKeyUp(object pSender, KeyEventArgs pEvent)
		{
			Redline.Core.InputManager.KeyUp(pEvent);
		}

		/// <summary>
		/// Empty hooks a subclass can override for when its undocked form loses or gains
		/// activation.
		/// </summary>
		public virtual void OnUndockedFormDeactivate()
		{ }
		public virtual void OnUndockedFormActivate()
		{ }

		/// <summary>
		/// Raises OnActivate only if a handler is attached; no member of this class calls it.
		/// </summary>
		public void DoActivate()
		{
			if (OnActivate != null)
				OnActivate();
		}

		// Extender functions
		public ADockTabExtender Extender
		{
			get
			{
				return m_oExtender;
			}
		}

		//
		// ALERT!!!
		//
		public void Alert()
		{
			// Does nothing when undocked; otherwise the parent is told which tab to alert.
			if (m_oDockParent != null)
				m_oDockParent.Alert(this);
		}

		protected override void Dispose(bool disposing)
		{
			// Removing the handler stops the core's event from holding and calling a disposed tab.
			if (disposing && Redline.Core != null)
				Redline.Core.OnColorUpdate -= OnColorUpdate;
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// The key handlers are subscribed here, so subclasses get key routing by overriding
		/// OnKeyDown, OnKeyPress and OnKeyUp without subscribing themselves.
		/// </summary>
		private void InitializeComponent()
		{
			SuspendLayout();
			AutoScaleDimensions = new SizeF(8F, 16F);
			AutoScaleMode = AutoScaleMode.Font;
			Name = "DockTab";
			Size = new Size(266, 379);
			KeyUp += new KeyEventHandler(OnKeyUp);
			KeyPress += new KeyPressEventHandler(OnKeyPress);
			KeyDown += new KeyEventHandler(OnKeyDown);
			ResumeLayout(false);
		}
	}
}
