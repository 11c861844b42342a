using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.Xml;
using Mirilix.Redline.DockTabs;
using Mirilix.Redline.View;
using Mirilix.Utilities;
using Mirilix.Framework.Dock;
using Mirilix.Framework.Tabs;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.View;
using Mirilix.Core.Localization;


namespace Mirilix.Redline.Dock
{
	using Redline = Mirilix.Framework.Redline;

	/// <summary>
	/// Container hosting the document manager and the dock roots.
	/// </summary>
	public class DockContainer : System.Windows.Forms.UserControl, IRedlineControl, Mirilix.Framework.IUserSettings
	{
		/// <summary>
		/// Collection of static dock tabs.
		/// </summary>
		private List<DockTab> mTabs		= null;
		private List<FormDockDialog>	mDocks				= null;
		private DockTabDebug			mDebugTab			= null;
		private Redline					mRedline			= null;
		private DockRoot				mDockLeftRoot		= null; // dock position left
		private DockRoot				mDockRightRoot		= null; // dock position right
		private DockRoot				mDockBottomRoot		= null; // dock position bottom
		private Panel					mDocumentManager	= null; // holds the workspace
		private MainWorkspaceContainerControl	mWorkspace	= null;
		private bool					mLoaded				= false;
		private List<DockRoot>			mHiddenRoots		= null; // sides hidden by ToggleHidePanels


		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Constructor
		/// </summary>
		public DockContainer()
		{
			InitializeComponent();

			// set redline
			mRedline = null;

			// create data store
			mTabs = new List<DockTab>();
			mDocks = new List<FormDockDialog>();

			// designer
			mLoaded = false;
			SuspendLayout();

			////////////////////
			// Create Gadgets //
			////////////////////

			//
			// dock roots
			//
			mDockLeftRoot = new DockRoot();
			mDockRightRoot = new DockRoot();
			mDockBottomRoot = new DockRoot();

			//
			// document manager
			//
			mDocumentManager = new Panel();
			// Every resize of the document manager recomputes the slider limits of the dock roots,
			// so they track the space it currently has.
			mDocumentManager.Resize += new EventHandler(DockContainer_Load);
			mDocumentManager.MinimumSize = new Size(32, 32);

			//
			//	set bounds
			//
			mDockLeftRoot.Dock = DockStyle.Left;
			mDockRightRoot.Dock = DockStyle.Right;
			mDockBottomRoot.Dock = DockStyle.Bottom;
			mDocumentManager.Dock = DockStyle.Fill;

			// add these beauOtiful children
			Controls.Add(mDocumentManager);
			Controls.Add(mDockBottomRoot);
			Controls.Add(mDockRightRoot);
			// Added last, the left root is docked first and spans the full height. This order
			// matches BottomDockState.LeftFrontRightFront, the default of mBottomState.
			Controls.Add(mDockLeftRoot);

			//
			// identity
			//
			mDockLeftRoot.Identity	= "Left";
			mDockRightRoot.Identity	= "Right";
			mDockBottomRoot.Identity = "Bottom";

			//
			// the tabs come from the program's dock tab registry (Redline.DockTabs), which makes
			// each one on first use and places it here through AddDockTab
			//

			// separate reference to debug tab
			mDebugTab = new DockTabDebug();
			ResumeLayout(false);
		}

		/// <summary>
		/// ISetter of Redline.
		/// </summary>
		/// <param name="pRedline">object.</param>
		public void SetRedline(Redline pRedline)
		{
            mRedline = pRedline;
            // The roots, the document manager and every tab need mRedline before their own
            // SetRedline. CheckCloseForm and the event hooks below run only after all of them have
            // it.
            mRedline.PreferenceManager.Register("DockContainer", this, false);

            mDockLeftRoot.SetRedline(mRedline);
            mDockRightRoot.SetRedline(mRedline);
            mDockBottomRoot.SetRedline(mRedline);

			mDockLeftRoot.CheckCloseForm();
			mDockRightRoot.CheckCloseForm();
			mDockBottomRoot.CheckCloseForm();

			this.mDockLeftRoot.OnUncollapse += new DockRoot.DockPanelHandler(OnDockPanelUncollapse);
			this.mDockRightRoot.OnUncollapse += new DockRoot.DockPanelHandler(OnDockPanelUncollapse);
			this.mDockBottomRoot.OnUncollapse += new DockRoot.DockPanelHandler(OnDockPanelUncollapse);

			this.mDockLeftRoot.VisibleChanged += new EventHandler(DockRoot_VisibleChanged);
			this.mDockRightRoot.VisibleChanged += new EventHandler(DockRoot_VisibleChanged);
			this.mDockBottomRoot.VisibleChanged += new EventHandler(DockRoot_VisibleChanged);

			// The dock tab menus act on the tab held in the first menu's Tag: Right docks it on the
			// right side, Detach floats it.
			mRedline.mDockTabToolStripRight = new ToolStripMenuItem(CoreLoc.Translated.StrDirectionRight, null, OnDockTabMenuRight);
			mRedline.mDockTabToolStripDetach = new ToolStripMenuItem(CoreLoc.Translated.StrFeatureDetach, null, OnDockTabMenuDetach);
			mRedline.mDockTabContextMenu = new ContextMenuStrip();
			mRedline.mDockTabContextMenu.Items.AddRange(new ToolStripItem[] { mRedline.mDockTabToolStripRight, mRedline.mDockTabToolStripDetach });
			mRedline.mDockTabContextMenu2 = new ContextMenuStrip();
			mRedline.mDockTabContextMenu2.Items.AddRange(new ToolStripItem[] {
				new ToolStripMenuItem(CoreLoc.Translated.StrDirectionRight, null, OnDockTabMenuRight),
				new ToolStripMenuItem(CoreLoc.Translated.StrFeatureDetach, null, OnDockTabMenuDetach) });
		}

		/// <summary>
		/// ISetter of User Settings.
		/// </summary>
		/// <param name="pXmlNode">node.</param>
		public void LoadUserSettings(System.Xml.XmlNode pXmlNode)
		{
			// Child DockTab elements mark the older settings format. SaveUserSettings never writes
			// them, so a file saved once by this code loads through the branch below from then on.
			XmlNodeList oldDockTabNodes = pXmlNode.SelectNodes("DockTab");
			if (oldDockTabNodes != null && oldDockTabNodes.Count > 0)
			{
				LoadUserSettingsDeprecated(pXmlNode, oldDockTabNodes);
			}
			else
			{
				mDockLeftRoot.RemoveAll();
				mDockRightRoot.RemoveAll();
				mDockBottomRoot.RemoveAll();

				// Remove old float dock forms
				for (int i = mDocks.Count - 1; i >= 0; i--)
				{
					mDocks[i].Close();
				}
				mDocks.Clear();

				// Load float forms
				XmlNodeList floatForms = pXmlNode.SelectNodes("DockFloat");
				foreach (XmlNode node in floatForms)
				{
					// Each DockFloat element becomes a new dialog. It is hooked to
					// FormDock_FormClosed so that closing it removes it from mDocks, and it is not
					// shown here.
					FormDockDialog newDlog = new FormDockDialog();
					newDlog.SetRedline(mRedline);
					newDlog.FormClosed += FormDock_FormClosed;
					mDocks.Add(newDlog);
					newDlog.LoadUserSettings(node);
				}

				// Load docked form data
				XmlNodeList dockRoots = pXmlNode.SelectNodes("DockRoot");
				foreach (XmlNode node in dockRoots)
				{
					// The Name attribute value is read through its text child. Roots with names
					// other than Left, Right or Bottom are ignored.
					XmlNode rootName = node.Attributes.GetNamedItem("Name");
					string name = rootName.FirstChild.Value;
					switch (name)
					{
						case "Left":
							mDockLeftRoot.LoadUserSettings(node);
							break;
						case "Right":
							mDockRightRoot.LoadUserSettings(node);
							break;
						case "Bottom":
							mDockBottomRoot.LoadUserSettings(node);
							break;
					}
				}

				// Load "Stick to New Button" setting
				XmlNode stickyNode = pXmlNode.SelectSingleNode("BottomState");
				// A missing BottomState means 0, i.e. LeftFrontRightFront. The integer is cast to
				// the enum without a range check.
				int state = (stickyNode != null) ? int.Parse(stickyNode.FirstChild.Value) : 0;
				// Child order is only rebuilt when the state actually changes.
				if (this.mBottomState != (DockContainer.BottomDockState)state)
				{
					this.mBottomState = (DockContainer.BottomDockState)state;
					this.ChangeChildOrder();
				}

				XmlNode collapseNode = pXmlNode.SelectSingleNode("FlagsCollapsed");
				// Without a FlagsCollapsed element the panel starts collapsed.
				bool collapsed = (collapseNode != null) ? bool.Parse(collapseNode.FirstChild.Value) : true;
				mWorkspace.ActiveWorkspaceControl.DocumentView.FlagsCollapsed = collapsed;

				XmlNode widthNode = pXmlNode.SelectSingleNode("FlagsWidth");
				if (widthNode != null)
				{
					mWorkspace.ActiveWorkspaceControl.DocumentView.FlagsWidth = int.Parse(widthNode.FirstChild.Value);
				}

				// Before the main form has finished loading, sizing and showing are left out here.
				// OnLoad shows the floating dialogs once the control loads.
				if (mLoaded)
				{
					mDockLeftRoot.ResizeContainers();
					mDockRightRoot.ResizeContainers();
					mDockBottomRoot.ResizeContainers();
					foreach (FormDockDialog form in mDocks)
					{
						form.Show(this);
					}
				}
			}
		}

		/// <summary>
		/// Method to load deprecated user settings.
		/// </summary>
		/// <param name="pXmlNode">node.</param>
		public void LoadUserSettingsDeprecated(System.Xml.XmlNode pXmlNode, XmlNodeList pTabList)
		{
			// Remove old float dock forms
			for (int i = mDocks.Count - 1; i >= 0; i--)
			{
				mDocks[i].Close();
			}
			mDocks.Clear();

			// Load dock tab positions and visibilty
			foreach (XmlNode node in pTabList)
			{
				XmlNode nameNode = node.Attributes.GetNamedItem("Name");
				string tabName = nameNode.Value;
				foreach (DockTab tab in mTabs)
				{
					// Tabs are matched by their display Text, not Key. Only the first matching tab
					// is used (see the break below), and unknown names are skipped.
					if (tab.Text == tabName)
					{
						XmlNode childNode = node.SelectSingleNode("DockLocation");
						// A missing DockLocation hides the tab. Any value other than None, Left,
						// Right or Bottom is treated as the identity of a floating dialog.
						string loc = (childNode != null) ? childNode.FirstChild.Value : "None";
						switch (loc)
						{
							case "None":
								tab.HideTab();
								break;
							case "Left":
								AddDockTab(tab, DockSideEnu.Left, false);
								break;
							case "Right":
								AddDockTab(tab, DockSideEnu.Right, false);
								break;
							case "Bottom":
								AddDockTab(tab, DockSideEnu.Bottom, false);
								break;
							default:
								// Must be float
								FormDockDialog form = GetDockDialog(loc);
								// The first tab with a given float identity creates the dialog.
								// Later tabs with the same identity join that dialog's root.
								if (form == null)
								{
									// Create new one
									form = new FormDockDialog(tab, loc);
									form.SetRedline(mRedline);
									form.FormClosed += FormDock_FormClosed;
									mDocks.Add(form);
								}
								else
								{
									// Add there
									form.Root.AddTabDefault(tab, false);
								}
								break;
						}

						childNode = node.SelectSingleNode("Index");
						int index = (childNode != null) ? int.Parse(childNode.FirstChild.Value) : 0;
						tab.SetIndex(index);

						childNode = node.SelectSingleNode("Active");
						bool active = (childNode != null) ? bool.Parse(childNode.FirstChild.Value) : false;
						// Only a tab that ended up in a panel can become active. A hidden tab has
						// no DockParent.
						if (tab.DockParent != null && active)
						{
							tab.DockParent.ActiveTab = tab;
						}
						break;
					}
				}
			}

			// make all the tabs visible after everything gets
			// re-arragned
			mDockLeftRoot.CollapseOn();
			mDockRightRoot.CollapseOn();
			mDockBottomRoot.CollapseOn();

			// Load panel layout properties
			XmlNodeList dockPanels = pXmlNode.SelectNodes("DockPanel");
			foreach (XmlNode node in dockPanels)
			{
				string name = node.Attributes.GetNamedItem("Name").Value;
				XmlNode collapsedNode = node.SelectSingleNode("Collapsed");
				// An empty Collapsed element means expanded, and an empty Size element means 100.
				bool collapsed = (collapsedNode.FirstChild != null) ? bool.Parse(collapsedNode.FirstChild.Value) : false;
				XmlNode sizeNode = node.SelectSingleNode("Size");
				int size = (sizeNode.FirstChild != null) ? int.Parse(sizeNode.FirstChild.Value) : 100;

				switch (name)
				{
					case "Left":
						if (collapsed)
						{
						 	// A collapsed panel keeps its size as the size to restore when it is
						 	// expanded. An expanded panel gets it directly: width for Left and
						 	// Right, height for Bottom.
						 	mDockLeftRoot.Collapse();
							mDockLeftRoot.SetLastExpandSize(size);
						}
						else
						{
							mDockLeftRoot.UnCollapse();
							mDockLeftRoot.Width = size;
						}
						break;
					case "Right":
						if (collapsed)
						{
							mDockRightRoot.Collapse();
							mDockRightRoot.SetLastExpandSize(size);
						}
						else
						{
							mDockRightRoot.UnCollapse();
							mDockRightRoot.Width = size;
						}
						break;
					case "Bottom":
						if (collapsed)
						{
							mDockBottomRoot.Collapse();
							mDockBottomRoot.SetLastExpandSize(size);
						}
						else
						{
							mDockBottomRoot.UnCollapse();
							mDockBottomRoot.Height = size;
						}
						break;
				}
			}

			// Load float panels on screen
			XmlNode floatNode = pXmlNode.SelectSingleNode("FloatPanels");
			if (floatNode != null)
			{
				XmlNodeList floatPanels = floatNode.SelectNodes("FloatPanel");
				foreach (XmlNode node in floatPanels)
				{
					XmlNode nameNode;

					nameNode = node.SelectSingleNode("Name");
					// A FloatPanel without a Name matches no dialog and is ignored. Missing
					// coordinates and sizes default to 100.
					string name = (nameNode != null) ? nameNode.FirstChild.Value : "";
					nameNode = node.SelectSingleNode("X");
					int x = (nameNode != null) ? int.Parse(nameNode.FirstChild.Value) : 100;
					nameNode = node.SelectSingleNode("Y");
					int y = (nameNode != null) ? int.Parse(nameNode.FirstChild.Value) : 100;
					nameNode = node.SelectSingleNode("Width");
					int width = (nameNode != null) ? int.Parse(nameNode.FirstChild.Value) : 100;
					nameNode = node.SelectSingleNode("Height");
					int height = (nameNode != null) ? int.Parse(nameNode.FirstChild.Value) : 100;

					// Find dock dialog
					FormDockDialog form = GetDockDialog(name);
					if (form != null)
					{
						form.Location = new System.Drawing.Point(x, y);
						form.Width = width;
						form.Height = height;
					}
				}
			}

			// make all the tabs visible after everything gets re-arragned
			foreach (FormDockDialog form in this.mDocks)
			{
				form.Root.CollapseOn();
			}

			// without a window to float in, we can't obviously load
			if (mLoaded)
			{
				foreach (FormDockDialog form in mDocks)
				{
					form.Show(this);
				}
			}
		}

		/// <summary>
		/// ISetter of User Settings.
		/// </summary>
		/// <param name="pXmlTextWriter">writer.</param>
		public void SaveUserSettings(System.Xml.XmlTextWriter pXmlTextWriter)
		{
			// This writes the elements that the current branch of LoadUserSettings reads back.
			// BottomState is stored as the enum's integer value.
			mDockLeftRoot.SaveUserSettings(pXmlTextWriter);
			mDockRightRoot.SaveUserSettings(pXmlTextWriter);
			mDockBottomRoot.SaveUserSettings(pXmlTextWriter);
			pXmlTextWriter.WriteElementString("BottomState", ((int)mBottomState).ToString());
			pXmlTextWriter.WriteElementString("FlagsCollapsed", mWorkspace.ActiveWorkspaceControl.DocumentView.FlagsCollapsed.ToString());
			pXmlTextWriter.WriteElementString("FlagsWidth", mWorkspace.ActiveWorkspaceControl.DocumentView.FlagsWidth.ToString());
			foreach (FormDockDialog form in mDocks)
			{
				form.SaveUserSettings(pXmlTextWriter);
			}
		}

		/// <summary>
		/// Get dock side of tab.
		/// </summary>
		/// <param name="pTab">The tab.</param>
		/// <returns>The enum.</returns>
		internal DockSideEnu GetDockSide(DockTab pTab)
		{
			DockRoot root = pTab.DockParent as DockRoot;

			if (root == null)
				return DockSideEnu.None;

			// Roots are compared by reference. A tab in a floating dialog's root therefore reports
			// None, the same as a hidden tab.
			if ((object)root == (object)mDockLeftRoot)
			{
				return DockSideEnu.Left;
			}
			else if ((object)root == (object)mDockRightRoot)
			{
				return DockSideEnu.Right;
			}
			else if ((object)root == (object)mDockBottomRoot)
			{
				return DockSideEnu.Bottom;
			}
				
			return DockSideEnu.None;
		}

		/// <summary>
		/// Method to find dock
		/// </summary>
		/// <param name="pIdentity">identtiy.</param>
		/// <returns>The dialog.</returns>
		private FormDockDialog GetDockDialog(string pIdentity)
		{
			foreach (FormDockDialog dock in mDocks)
			{
				// The first dialog whose root identity matches wins. Null is returned when none
				// match.
				if(dock.Root.Identity == pIdentity)
					return dock;
			}

			return null;
		}

		/// <summary>
		/// Adds a dock tab.
		/// </summary>
		/// <param name="pDockTab">tab.</param>
		public void AddDockTab(DockTab pDockTab)
		{
			// The single-argument overload always docks on the left, at the default position.
			AddDockTab(pDockTab, DockSideEnu.Left, false);
		}

		/// <summary>
		/// Method to add dock tab
		/// </summary>
		/// <param name="pDockTab">tab.</param>
		/// <param name="pDockSide">side.</param>
		/// <param name="pFirst">first.</param>
		public void AddDockTab(DockTab pDockTab, DockSideEnu pDockSide, bool pFirst)
		{
			// mTabs never holds the same tab twice. Re-adding a known tab only moves it to the
			// requested side.
			if (this.mTabs.Contains(pDockTab) == false)
			{
				this.mTabs.Add(pDockTab);
			}

			// DockSideEnu.None (or any other side) registers the tab without placing it.
			switch (pDockSide)
			{
				case DockSideEnu.Left:
					mDockLeftRoot.AddTabDefault(pDockTab, pFirst);
					break;
				case DockSideEnu.Right:
					mDockRightRoot.AddTabDefault(pDockTab, pFirst);
					break;
				case DockSideEnu.Bottom:
					mDockBottomRoot.AddTabDefault(pDockTab, pFirst);
					break;
			}
		}

		/// <summary>
		/// Adds a dock tab; with pUncollapse the panel it lands in is uncollapsed.
		/// </summary>
		public void AddDockTab(DockTab pDockTab, DockSideEnu pDockSide, bool pFirst, bool pUncollapse)
		{
			AddDockTab(pDockTab, pDockSide, pFirst);
			if (pUncollapse && pDockTab.DockParent != null)
			{
				pDockTab.DockParent.UnCollapse();
			}
		}

		/// <summary>
		/// Switches every dock tab between the viewer mode and the full mode.
		/// </summary>
		public void SetViewMode(bool pViewMode)
		{
			foreach (DockTab tab in mTabs)
			{
				tab.SetViewMode(pViewMode);
			}
		}

		/// <summary>
		/// Whether the dock sides are hidden, leaving the whole container to the documents.
		/// </summary>
		public bool HidePanels
		{
			get { return mHiddenRoots != null; }
		}

		/// <summary>
		/// Hides the dock sides that are showing, or shows again the ones it hid.
		/// </summary>
		public void ToggleHidePanels()
		{
			if (mHiddenRoots == null)
			{
				mHiddenRoots = new List<DockRoot>();
				foreach (DockRoot root in new DockRoot[] { mDockLeftRoot, mDockRightRoot, mDockBottomRoot })
				{
					if (root.Visible)
					{
						mHiddenRoots.Add(root);
						root.Visible = false;
					}
				}
			}
			else
			{
				List<DockRoot> hiddenRoots = mHiddenRoots;
				mHiddenRoots = null;
				foreach (DockRoot root in hiddenRoots)
				{
					root.Visible = true;
				}
			}
		}

		/// <summary>
		/// One menu item for each dock tab the program registers; choosing one shows the tab, or hands its item to
		/// pHandler when one is given (the item's ShowHandler reads it from the menu item's Tag).
		/// </summary>
		public ToolStripMenuItem[] BuildDockTabMenuItemList(ADockTabs.DockTabItemHandler pHandler)
		{
			List<ToolStripMenuItem> items = new List<ToolStripMenuItem>();
			foreach (ADockTabs.DockTabItem dockTabItem in mRedline.DockTabs)
			{
				ToolStripMenuItem item = new ToolStripMenuItem(dockTabItem.Text, dockTabItem.Image, dockTabItem.ShowHandler);
				item.Tag = pHandler;
				items.Add(item);
			}
			return items.ToArray();
		}

		/// <summary>
		/// Method to detach tab.
		/// </summary>
		/// <param name="pDockTab">tab.</param>
		/// <param name="pPoint">point.</param>
		public void DetachDockTab(DockTab pDockTab, System.Drawing.Point pPoint)
		{
			// The new dialog is tracked in mDocks so it is saved, receives drag broadcasts and is
			// removed again on close.
			FormDockDialog form = new FormDockDialog(pDockTab);
			form.SetRedline(mRedline);
			form.FormClosed += FormDock_FormClosed;
			mDocks.Add(form);
			// The point is used as the form's location, so callers pass screen coordinates.
			// OnDragDrop passes DragEventArgs.X/Y, which are screen coordinates.
			form.Left = pPoint.X;
			form.Top = pPoint.Y;
			form.Show(this);
		}

		/// <summary>
		/// Where a document view undocked from the main window opens (Rectangle.Empty until one has been placed),
		/// and whether it opens maximized.
		/// </summary>
		public Rectangle DefaultUndockedViewPosition { get; set; }

		public bool DefaultUndockedMaximized { get; set; }

		/// <summary>
		/// ReadOnly property.
		/// </summary>
		public List<DockTab> DockTabs
		{
			get { return this.mTabs; }
		}

		/// <summary>
		/// ReadOnly property.
		/// </summary>
		public Redline Redline
		{
			get { return this.mRedline; }
		}

		/// <summary>
		/// ReadOnly property.
		/// </summary>
		public MainWorkspaceContainerControl DocumentViewManager
		{
			get
			{
				return mWorkspace;
			}
			set
			{
				mWorkspace = value;
				mDocumentManager.Controls.Add(mWorkspace);
			}
		}
        
		/// <summary>
		/// Locates a particular DockTab.
		/// </summary>
		/// <param name="pDockTabType">type of tab.</param>
		/// <returns></returns>
		public DockTab FindDockTab(Type pDockTabType)
		{
			foreach (DockTab tab in mTabs)
			{
				// The type must match exactly. A subclass of pDockTabType is not found.
				if (tab.GetType() == pDockTabType)
					return tab;
			}

			return null;
		}
        
        /// <summary>
        /// Locates a particular DockTab.
        /// </summary>
        /// <param name="pKey">key of tab.</param>
        /// <returns></returns>
        public DockTab FindDockTab(string pKey)
        {
            foreach (DockTab tab in mTabs)
            {
                if (tab.Key == pKey)
                    return tab;
            }

            return null;
        }
		/// <summary>
		/// Based on the current window size, fit the docking panels around the document manager.
		/// </summary>
		internal void ResizeDocumentManager()
		{
			// The setup pass sizes panels even when they are hidden. The panel layouts are then
			// updated for the new sizes.
			ResizeDocumentManager(true);

			mDockBottomRoot.UpdatePanelLayout();
			mDockLeftRoot.UpdatePanelLayout();
			mDockRightRoot.UpdatePanelLayout();

		}

		/// <summary>
		/// Delay call on parenting side panels.
		/// </summary>
		internal void DelaySidePanelParent()
		{
		    mDockBottomRoot.DelayParenting();
		    mDockLeftRoot.DelayParenting();
		    mDockRightRoot.DelayParenting();
		}

		/// <summary>
		/// Method to show options when RDocToolStrip is right clicked.
		/// </summary>
		/// <param name="pPoint">point.</param>
		internal void ShowOptionsStripLeft(System.Drawing.Point pPoint)
		{
			// Right and Detach are enabled only when the menu's Tag holds a DockTab.
			mRedline.mDockTabToolStripRight.Enabled = mRedline.mDockTabContextMenu.Tag is DockTab;
			mRedline.mDockTabToolStripDetach.Enabled = mRedline.mDockTabContextMenu.Tag is DockTab;
			
			mRedline.mDockTabContextMenu.Show(pPoint);
		}

		/// <summary>
		/// Method to show options when unpinned tab is right clicked.
		/// </summary>
		/// <param name="pPoint">point.</param>
		internal void ShowOptionsStripRight(System.Drawing.Point pPoint)
		{
			mRedline.mDockTabToolStripRight.Enabled = mRedline.mDockTabContextMenu.Tag is DockTab;
			mRedline.mDockTabToolStripDetach.Enabled = mRedline.mDockTabContextMenu.Tag is DockTab;

			mRedline.mDockTabContextMenu2.Show(pPoint);
		}

		private void OnDockTabMenuRight(object pSender, EventArgs pEventArgs)
		{
			DockTab tab = mRedline.mDockTabContextMenu.Tag as DockTab;
			if (tab != null)
				AddDockTab(tab, DockSideEnu.Right, false, true);
		}

		/// <summary>
		/// A tab that is not docked anywhere is not floated.
		/// </summary>
		private void OnDockTabMenuDetach(object pSender, EventArgs pEventArgs)
		{
			DockTab tab = mRedline.mDockTabContextMenu.Tag as DockTab;
			if (tab != null && tab.DockParent != null)
				DetachDockTab(tab, System.Windows.Forms.Cursor.Position);
		}

		/// <summary>
		/// Debug test.
		/// </summary>
		/// <returns>The tab.</returns>
		internal DockTabDebug Debug()
		{
			return this.mDebugTab;
		}


		#region "e v e n t    h a n d l e r s"

		/// <summary>
		/// Method on Form_Load.
		/// </summary>
		/// <param name="pSender">sender.</param>
		/// <param name="pEventArgs">args.</param>
		private void OnLoad(object pSender, System.EventArgs pEventArgs)
		{
			this.mLoaded = true;
			foreach (FormDockDialog form in mDocks)
			{
				form.Show(this);
			}
		}

		/// <summary>
		/// Method on drag enter.
		/// </summary>
		/// <param name="pSender">sender.</param>
		/// <param name="pEventArgs">args.</param>
		public void OnDragEnter(object pSender, System.Windows.Forms.DragEventArgs pEventArgs)
		{
			// A drag carrying exactly one format whose name resolves to a type derived directly
			// from DockTab is a tab drag. BaseType only looks one level up. Every other drag goes
			// to the main form.
			string[] dataFormats = pEventArgs.Data.GetFormats();
			if (dataFormats != null && dataFormats.Length == 1)
			{
				System.Type formatType = System.Type.GetType(dataFormats[0]);
				if (formatType != null && formatType.BaseType == typeof(DockTab))
				{
					pEventArgs.Effect = DragDropEffects.Move;
					return;
				}
			}
			mRedline.oForm_DragEnter(pSender, pEventArgs);
		}

		/// <summary>
		/// Method of when drag and drop occurs.
		/// </summary>
		/// <param name="pSender">sender.</param>
		/// <param name="pEventArgs">args.</param>
		public void OnDragDrop(object pSender, System.Windows.Forms.DragEventArgs pEventArgs)
		{
			string[] dataFormats = pEventArgs.Data.GetFormats();
			if (dataFormats != null && dataFormats.Length == 1)
			{
				System.Type formatType = System.Type.GetType(dataFormats[0]);
				if (formatType != null && formatType.BaseType == typeof(DockTab))
				{
					// Dropping a tab on the container floats it in a new dialog at the drop point.
					DockTab tab = (DockTab)pEventArgs.Data.GetData(formatType);
					this.DetachDockTab(tab, new System.Drawing.Point(pEventArgs.X, pEventArgs.Y));
					return;
				}
			}
			mRedline.Form1_DragDrop(pSender, pEventArgs);
		}

		/// <summary>
		/// Method on container resize
		/// </summary>
		/// <param name="pSender">sender.</param>
		/// <param name="pEventArgs">args.</param>
		private void OnResize(object pSender, EventArgs pEventArgs)
		{
			// FindForm is null between construction and parenting. A minimized form would report a
			// tiny size and shrink the panels, so resizing waits for a visible form.
			Form myForm = FindForm();

			// don't do anything during the initial set between Init and load
			if(myForm == null)
				return;

			if (!this.mLoaded || myForm.WindowState == FormWindowState.Minimized)
				return;

			// since the user may be resizing the top-level window
			// we need to rescale the docking panels
			ResizeDocumentManager(false);
		}

		/// <summary>
		/// Method to resize containers
		/// </summary>
		/// <param name="pSetup">set up.</param>
		private void ResizeDocumentManager(bool pSetup)
		{
			// these are the current sizes of the panels
			int leftWidth 	= mDockLeftRoot.Visible || pSetup ? mDockLeftRoot.Width : 0;
			int rightWidth	= mDockRightRoot.Visible || pSetup ? mDockRightRoot.Width : 0;
			int bottomHeight = mDockBottomRoot.Visible || pSetup ? mDockBottomRoot.Height : 0;

			// derive minims from here
			int minDocHeight = mDocumentManager.MinimumSize.Height;
			int minDocWidth = mDocumentManager.MinimumSize.Width;

			// start out with the current sizes
			int docWidth = mDocumentManager.Width;
			int docHeight = mDocumentManager.Height;
			
			// recalculate the docking panels based on their max size preferences
			// rather than any seams that might exist after a sloppy drag and drop
			if(pSetup)
			{
				// recompute what's left for the doc manager
				docWidth = Width - (leftWidth + rightWidth);
				docHeight = Height - bottomHeight;

				// at this point, make sure at least the default size is given
				// to the doc if any one of its dimensions remains at zero
				if(docWidth < minDocWidth)
				{
					docWidth = mDocumentManager.Width;
				}

				if(docHeight < minDocHeight)
				{
					docHeight = mDocumentManager.Height;
				}
			}

			// here is where we make sure the window isn't bigger than the available space
			if(leftWidth + rightWidth + docWidth > this.Width)
			{
				// Example: left 200 + right 200 + doc 400 against Width 754 gives needed 46. Both
				// panels exceed 32, so each gives 46/2+1 = 24, and 48 covers 46 when halves are
				// odd.
				int needed = leftWidth + rightWidth + docWidth - this.Width;

				// first try to take an even hand between the two
				if(leftWidth > minDocWidth && rightWidth > minDocWidth)
				{
					needed = (needed / 2) + 1;
				}

				if (mDockLeftRoot.Visible || pSetup)
				{
					// A panel only shrinks if it stays above the document minimum. Otherwise it
					// keeps its width and the overflow remains.
					if(mDockLeftRoot.Width - needed > minDocWidth)
						mDockLeftRoot.Width -= needed;
				}

				if (mDockRightRoot.Visible || pSetup)
				{
					if(mDockRightRoot.Width - needed > minDocWidth)
						mDockRightRoot.Width -= needed;
				}
			}

			if(bottomHeight + docHeight > this.Height)
			{
				int needed = bottomHeight + docHeight - this.Height;

				// first try to take an even hand between the two
				if(bottomHeight > minDocHeight)
				{
					// Here needed is halved with +1 whenever the bottom panel exceeds the minimum
					// height, even though it is the only panel shrunk.
					needed = (needed / 2) + 1;
				}
				
				if (mDockBottomRoot.Visible || pSetup)
				{
					if(mDockBottomRoot.Height - needed > minDocHeight)
						mDockBottomRoot.Height -= needed;
				}
			}
			
		}

		/// <summary>
		/// Method to close form.
		/// </summary>
		/// <param name="pSender">sender.</param>
		/// <param name="pEventArgs">args.</param>
		private void FormDock_FormClosed(object pSender, FormClosedEventArgs pEventArgs)
		{
			if (pSender is Mirilix.Redline.Dock.FormDockDialog)
			{
				FormDockDialog dock = (FormDockDialog)pSender;
				// Closed dialogs leave mDocks, so they are neither saved nor shown again.
				this.mDocks.Remove(dock);
			}
		}

		/// <summary>
		/// Method on document manager resize.
		/// </summary>
		/// <param name="pSender">sender</param>
		/// <param name="pEventArgs">args</param>
		private void DockContainer_Load(object pSender, System.EventArgs pEventArgs)
		{
			// Despite its name, this handler runs on the document manager's Resize.
			InitMinimums();
		}


		/// <summary>
		/// Method to set minimums
		/// </summary>
		private void InitMinimums()
		{
			// needed to give the document manager at least enough room
			// to stay visible and reasonable... likely a better conversion to
			// show this property when a user resizes the app
			int horzRoom = mDocumentManager.Width - mDocumentManager.MinimumSize.Width;
			this.mDockLeftRoot.SliderMax = this.mDockLeftRoot.Width + horzRoom;
			this.mDockRightRoot.SliderMax = this.mDockRightRoot.Width + horzRoom;

			int vertRoom = mDocumentManager.Height - mDocumentManager.MinimumSize.Height;
			this.mDockBottomRoot.SliderMax = this.mDockBottomRoot.Height + vertRoom;
		}

		/// <summary>
		/// Method on Dock Panel Uncollapse.
		/// </summary>
		internal void OnDockPanelUncollapse()
		{
			ResizeDocumentManager(false);
		}

		/// <summary>
		/// Method On Dock Root_VisibleChagne.
		/// </summary>
		/// <param name="pSender">sender.</param>
		/// <param name="pEventArgs">args.</param>
		private void DockRoot_VisibleChanged(object pSender, System.EventArgs pEventArgs)
		{
			ResizeDocumentManager(false);
		}
		#endregion

		/// <summary>
		/// The default matches the child order set up by the constructor. The numeric values are
		/// persisted as BottomState, so reordering the members changes saved layouts.
		/// </summary>
		BottomDockState mBottomState = BottomDockState.LeftFrontRightFront;
		internal enum BottomDockState
		{
			LeftFrontRightFront,
			LeftBackRightFront,
			LeftFrontRightBack,
			LeftBackRightBack
		}

		internal BottomDockState GetBottomDockState()
		{
			return mBottomState;
		}

		
		internal void NextStickState(bool next)
		{
			// next toggles the left panel between front and back, keeping the right side.
			// Otherwise the right side is toggled.
			if (next)
			{
				switch (mBottomState)
				{
					case BottomDockState.LeftFrontRightFront: mBottomState = BottomDockState.LeftBackRightFront; break;
					case BottomDockState.LeftBackRightFront: mBottomState = BottomDockState.LeftFrontRightFront; break;
					case BottomDockState.LeftFrontRightBack: mBottomState = BottomDockState.LeftBackRightBack; break;
					case BottomDockState.LeftBackRightBack: mBottomState = BottomDockState.LeftFrontRightBack; break;
				}
			}
			else
			{
				switch (mBottomState)
				{
					case BottomDockState.LeftFrontRightFront: mBottomState = BottomDockState.LeftFrontRightBack; break;
					case BottomDockState.LeftBackRightFront: mBottomState = BottomDockState.LeftBackRightBack; break;
					case BottomDockState.LeftFrontRightBack: mBottomState = BottomDockState.LeftFrontRightFront; break;
					case BottomDockState.LeftBackRightBack: mBottomState = BottomDockState.LeftBackRightFront; break;
				}
			}
			ChangeChildOrder();
		}

		private void ChangeChildOrder()
		{
			try
			{
				this.SuspendLayout();
				switch (mBottomState)
				{
					case BottomDockState.LeftFrontRightFront:
						this.Controls.SetChildIndex(this.mDockLeftRoot, 3);
						this.Controls.SetChildIndex(this.mDockRightRoot, 2);
						this.Controls.SetChildIndex(this.mDockBottomRoot, 1);
						break;
					case BottomDockState.LeftBackRightFront:
						this.Controls.SetChildIndex(this.mDockRightRoot, 3);
						this.Controls.SetChildIndex(this.mDockBottomRoot, 2);
						this.Controls.SetChildIndex(this.mDockLeftRoot, 1);
						break;
					case BottomDockState.LeftFrontRightBack:
						this.Controls.SetChildIndex(this.mDockLeftRoot, 3);
						this.Controls.SetChildIndex(this.mDockBottomRoot, 2);
						this.Controls.SetChildIndex(this.mDockRightRoot, 1);
						break;
					case BottomDockState.LeftBackRightBack:
						this.Controls.SetChildIndex(this.mDockBottomRoot, 3);
						this.Controls.SetChildIndex(this.mDockRightRoot, 2);
						this.Controls.SetChildIndex(this.mDockLeftRoot, 1);
						break;
				}
			}
			finally
			{
				// ResumeLayout in finally keeps layout from staying suspended if reordering
				// throws.
				this.ResumeLayout();
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// DockContainer
			// 
			this.AllowDrop = true;
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "DockContainer";
			this.Size = new System.Drawing.Size(754, 486);
			this.Load += new System.EventHandler(this.OnLoad);
			this.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnDragDrop);
			this.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnDragEnter);
			this.Resize += new System.EventHandler(this.OnResize);
			this.ResumeLayout(false);
		}
		#endregion
	}// end of class DockContainer
}
