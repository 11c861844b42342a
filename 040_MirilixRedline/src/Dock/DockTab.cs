/*
 * Provides a base for dockable panel controls, where each tab owns a header control that holds its
 * caption and image and turns header mouse input into activation, a context menu or a
 * drag-and-drop move. SetRedline must run before dragging, the context menu, or key and wheel
 * forwarding, because it fills the Redline, DockContainer and DocumentManager references those
 * paths use. Assigning DockParent refreshes the dock side and raises OnOpen or OnClose. Key input,
 * and wheel input outside the client area, is passed to the active view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml;

namespace Mirilix.Redline.Dock
{
	public abstract class DockTab : UserControl, IRedlineControl
	{
		protected DockTabHeader m_oDockTabHeader;

		protected Redline m_oRedline;

		protected DockContainer m_oDockContainer;

		protected Mirilix.Redline.View.DocumentManager m_oDocumentManager;

		/// <summary>
		/// True from a left-button press on the header until release, a drag start or another
		/// button's press.
		/// </summary>
		private bool m_bMouseDown;

		private DockPanel m_oDockParent;

		/// <summary>
		/// Holds None until a parent is assigned after SetRedline; refreshed on every DockParent
		/// assignment.
		/// </summary>
		private DockSideEnu m_eDockSide;

		/// <summary>
		/// Press location in header coordinates, used as the baseline for the drag threshold.
		/// </summary>
		private Point m_oMouseDownPoint;

		private int m_iIndex;

		private IContainer components;

		/// <summary>
		/// The caption lives on the header control, so setting Text changes what the tab header
		/// displays.
		/// </summary>
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override string Text
		{
			get
			{
				return this.m_oDockTabHeader.Text;
			}
			set
			{
				this.m_oDockTabHeader.Text = value;
			}
		}

		public virtual DockSideEnu DefaultDockSide
		{
			get
			{
				return DockSideEnu.Left;
			}
		}

		public DockSideEnu DockSide
		{
			get
			{
				return this.m_eDockSide;
			}
		}

		public DockContainer DockContainer
		{
			get
			{
				return this.m_oDockContainer;
			}
		}

		public DockTabHeader Header
		{
			get
			{
				return this.m_oDockTabHeader;
			}
		}

		public System.Drawing.Image Image
		{
			get
			{
				return this.m_oDockTabHeader.Image;
			}
		}

		public int Index
		{
			get
			{
				return this.m_iIndex;
			}
		}

		public virtual Keys KeyboardShortcut
		{
			get
			{
				return Keys.None;
			}
		}

		public abstract string Key
		{
			get;
		}

		public DockPanel DockParent
		{
			get
			{
				return this.m_oDockParent;
			}
			set
			{
				// The parent is stored before GetDockSide runs, so the container can compute the
				// side for the new parent; before SetRedline the side keeps its old value.
				this.m_oDockParent = value;
				if (this.m_oRedline != null)
				{
					this.m_eDockSide = this.m_oRedline.DockContainer.GetDockSide(this);
				}
				if (this.m_oDockParent == null)
				{
					if (this.m_oCloseHandler != null)
					{
						this.m_oCloseHandler(this);
						return;
					}
				}
				else
				{
					// A root docked at Bottom gives orientation 1; Left, Right, Top or any other
					// dock style gives 0.
					this.m_oDockTabHeader.Orientation = (DockTabHeader.TabOrientation)(this.m_oDockParent.Root.Dock == DockStyle.Bottom ? 1 : 0);
					if (this.m_oOpenHandler != null)
					{
						this.m_oOpenHandler(this);
						return;
					}
				}
			}
		}

		public bool IsShown
		{
			get
			{
				// A DockSide of None short-circuits first; otherwise DockParent is dereferenced,
				// so a tab is reported shown only when docked, its root panel is expanded and
				// visible, and it is that panel's active tab.
				if (this.DockSide == DockSideEnu.None || this.m_oDockParent.Root.IsCollapsed() || !this.m_oDockParent.Root.Visible || this.m_oDockParent.ActiveTab != this)
				{
					return false;
				}
				return true;
			}
		}

		private DockTab.OpenEventHandler m_oOpenHandler;

		public event DockTab.OpenEventHandler OnOpen
		{
			// Synchronized accessors lock on the instance, so concurrent subscriptions to the
			// delegate field don't overwrite each other.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.m_oOpenHandler += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.m_oOpenHandler -= value;
			}
		}

		private DockTab.OpenEventHandler m_oCloseHandler;

		public event DockTab.OpenEventHandler OnClose
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.m_oCloseHandler += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.m_oCloseHandler -= value;
			}
		}

		private DockTab.DockTabHandler m_oActivateHandler;

		public event DockTab.DockTabHandler OnActivate
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.m_oActivateHandler += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.m_oActivateHandler -= value;
			}
		}

		public DockTab()
		{
			this.InitializeComponent();
			this.m_oDockContainer = null;
			this.m_oDocumentManager = null;
			this.m_oRedline = null;
			this.m_oDockParent = null;
			// The header is built with this tab as its owner, and its mouse events below drive
			// clicking, dragging and the context menu.
			this.m_oDockTabHeader = new DockTabHeader(this);
			this.m_eDockSide = DockSideEnu.None;
			this.m_oMouseDownPoint = Point.Empty;
			this.m_iIndex = 0;
			this.m_oDockTabHeader.Click += new EventHandler(this.OnHeaderClick);
			this.m_oDockTabHeader.MouseDown += new MouseEventHandler(this.OnHeaderMouseDown);
			this.m_oDockTabHeader.MouseMove += new MouseEventHandler(this.OnHeaderMouseMove);
			this.m_oDockTabHeader.MouseUp += new MouseEventHandler(this.OnHeaderMouseUp);
			this.MouseWheel += new MouseEventHandler(this.OnDockTabMouseWheel);
		}

		private void OnHeaderClick(object sender, EventArgs e)
		{
			this.m_oDockTabHeader.ShowReleased();
		}

		public void ShowTab(DockSideEnu pDockSide)
		{
			if (this.m_oDockParent != null)
			{
				this.m_oDockParent.ActiveTab = this;
			}
			else
			{
				// The lines after this dereference m_oDockParent, so they rely on AddDockTab
				// having assigned DockParent.
				this.m_oDockContainer.AddDockTab(this, pDockSide, true);
			}
			if (!this.m_oDockParent.Root.Visible)
			{
				this.m_oDockParent.Root.Visible = true;
			}
			this.m_oDockParent.Root.UnCollapse();
		}

		public void ShowTab()
		{
			// Uses Left only when the tab isn't yet hosted; a hosted tab is just activated where
			// it is.
			this.ShowTab(DockSideEnu.Left);
		}

		public void HideTab()
		{
			if (this.m_oDockParent != null)
			{
				// Does nothing for a tab that has no parent panel.
				this.m_oDockParent.RemoveTab(this, true);
			}
		}

		public bool IsActive()
		{
			if (this.m_oDockParent == null)
			{
				return false;
			}
			return this.m_oDockParent.ActiveTab == this;
		}

		protected virtual void Initialize()
		{
		}

		private void OnHeaderMouseUp(object sender, MouseEventArgs e)
		{
			this.m_bMouseDown = false;
			this.m_oMouseDownPoint = Point.Empty;
		}

		private void OnHeaderMouseMove(object sender, MouseEventArgs e)
		{
			// Dragging starts once the summed X and Y distance exceeds 10 pixels, e.g. a press at
			// (5,5) and a move to (12,9) gives 7+4=11. BeginDrag and EndDrag bracket the
			// DoDragDrop call, and clearing the flag afterwards stops later moves from starting
			// another drag.
			if (this.m_bMouseDown && Math.Abs(e.X - this.m_oMouseDownPoint.X) + Math.Abs(e.Y - this.m_oMouseDownPoint.Y) > 10)
			{
				this.m_oDockContainer.BeginDrag();
				this.m_oDockTabHeader.DoDragDrop(this, DragDropEffects.Move);
				this.m_oDockContainer.EndDrag();
				this.m_bMouseDown = false;
			}
		}

		private void OnHeaderMouseDown(object sender, MouseEventArgs e)
		{
			switch (e.Button)
			{
				case MouseButtons.Left:
				{
					this.m_bMouseDown = true;
					this.m_oMouseDownPoint = e.Location;
					this.m_oDockTabHeader.ShowPressed();
					return;
				}
				case MouseButtons.Right:
				{
					// The menu's Tag names this tab so menu commands know their target; the tab is
					// shown first and kept pressed until ShowTabContextMenu returns.
					this.m_oDockContainer.Redline.TabContextMenu.Tag = this;
					this.ShowTab();
					this.m_oDockTabHeader.ShowPressed();
					this.m_oDockContainer.ShowTabContextMenu(this.m_oDockTabHeader.PointToScreen(e.Location));
					this.m_oDockTabHeader.ShowReleased();
					return;
				}
				default:
				{
					// Any other button cancels a pending drag.
					this.m_bMouseDown = false;
					return;
				}
			}
		}

		private void OnDockTabMouseWheel(object sender, MouseEventArgs e)
		{
			// Wheel input inside the tab's client area goes to the overridable handler; any other
			// wheel input is passed to the active view.
			if (this.ClientRectangle.Contains(e.Location))
			{
				this.OnMouseWheel(sender, e);
				return;
			}
			this.m_oRedline.GetActiveView().MouseWheel(this, e);
		}

		/// <summary>
		/// Wired in InitializeComponent; subclasses override these key hooks to handle keys instead
		/// of the active view.
		/// </summary>
		protected virtual void OnKeyDown(object sender, KeyEventArgs e)
		{
			this.m_oRedline.GetActiveView().KeyDown(e);
		}

		protected virtual void OnKeyPress(object sender, KeyPressEventArgs e)
		{
			this.m_oRedline.GetActiveView().KeyPress(e);
		}

		protected virtual void OnKeyUp(object sender, KeyEventArgs e)
		{
			this.m_oRedline.GetActiveView().KeyUp(e);
		}

		internal void RaiseActivate()
		{
			// Raises nothing when no handler is subscribed.
			if (this.m_oActivateHandler != null)
			{
				this.m_oActivateHandler();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		protected internal virtual void OnMouseWheel(object sender, MouseEventArgs e)
		{
		}

		internal virtual void OnUndockedFormActivate()
		{
		}

		internal virtual void OnUndockedFormDeactivate()
		{
		}

		public virtual void LoadUserSettings(XmlNode pXmlNode)
		{
		}

		public virtual void SaveUserSettings(XmlTextWriter pXmlTextWriter)
		{
		}

		public virtual void SetRedline(Redline pRedline)
		{
			this.m_oRedline = pRedline;
			// The container comes from the Redline and the document manager from the container,
			// and Initialize runs last, so overrides see all three references set.
			this.m_oDockContainer = this.m_oRedline.DockContainer;
			this.m_oDocumentManager = this.m_oDockContainer.DocumentManager;
			this.Initialize();
		}

		internal void SetIndex(int pIndex)
		{
			// This is the value DockTabComparer sorts by.
			this.m_iIndex = pIndex;
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleDimensions = new SizeF(8f, 16f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Name = "DockTab";
			this.Size = new Size(266, 379);
			this.KeyUp += new KeyEventHandler(this.OnKeyUp);
			this.KeyPress += new KeyPressEventHandler(this.OnKeyPress);
			this.KeyDown += new KeyEventHandler(this.OnKeyDown);
			this.ResumeLayout(false);
		}

		internal class DockTabComparer : IComparer<DockTab>
		{
			public DockTabComparer()
			{
			}

			public int Compare(DockTab pDockTab1, DockTab pDockTab2)
			{
				// Orders tabs by ascending Index, e.g. a tab with Index 2 sorts before one with 5,
				// and equal indexes compare as 0.
				return pDockTab1.Index.CompareTo(pDockTab2.Index);
			}
		}

		/// <summary>
		/// Serves both OnOpen and OnClose, passing the tab whose parent changed.
		/// </summary>
		public delegate void OpenEventHandler(DockTab pDockTab);

		public delegate void DockTabHandler();
	}
}
