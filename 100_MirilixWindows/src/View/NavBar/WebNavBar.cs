/*
 * Toolbar that drives whichever web document tab is active, with back, forward, home and favorites
 * menus, an address box, refresh/stop, find and a view switch. RefreshDisplay reads the active tab
 * from the application's view manager, caches it in currentWebDocumentTab and enables or disables
 * buttons to match; the click handlers then act on that cached tab. The favorites and home menus
 * are rebuilt from the WebFavoritesManager collections on load, on color changes and whenever the
 * manager raises its update events, all through AddListItemToFavoriteDropDown. bRefreshing tracks
 * whether the refresh button shows stop, and bSkipUpdatingUrl stops address writes made by
 * RefreshDisplay from navigating.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DradeZa.Util;
using Mirilix.Utilities.GUI.Support;
using static Mirilix.Utilities.GUI.Support.ColorUtil;
using Mirilix.Windows.Properties;
using Mirilix.Windows.View.DocumentTab;
using Mirilix.Windows.View.DocumentTab.WebTab;
using Mirilix.Windows.Web;

namespace Mirilix.Windows.View.NavBar
{
	public class WebNavBar : ANavBar
	{
		/// <summary>
		/// X offset of the address box inside the strip, which is the width used by the items to
		/// its left; set on load and after every resize, and subtracted when the address box is
		/// sized.
		/// </summary>
		private int widthOfFavoritesAndHome;

		/// <summary>
		/// Set only by RefreshDisplay; it is null when the active tab is not a web tab, and in that
		/// case RefreshDisplay disables the buttons whose handlers use it.
		/// </summary>
		private WebDocumentTab currentWebDocumentTab;

		/// <summary>
		/// True while the refresh button shows the cancel image; only ShowCancel and ShowRefresh
		/// change it, and while it is true the refresh click stops loading instead of reloading.
		/// </summary>
		private bool bRefreshing;

		/// <summary>
		/// True only while RefreshDisplay runs, so a SelectedIndexChanged raised by its address
		/// write does not navigate.
		/// </summary>
		private bool bSkipUpdatingUrl;

		private IContainer components;

		private MirilixToolStrip toolStrip;

		private ToolStripComboBox toolStripComboBoxAddress;

		private NorraReltripSplitButton toolStripSplitButtonHome;

		private ToolStripButton toolStripButtonBack;

		private ToolStripButton toolStripButtonForward;

		private ToolStripButton toolStripButtonRefresh;

		private ToolStripDropDownButton toolStripDropDownButtonFavorites;

		private NorraReltripSplitButton toolStripSplitButtonProfiles;

		private ToolStripButton toolStripButtonFind;

		private ToolStripButton toolStripButtonSwitch;

		/// <summary>
		/// This is the address box text, which can be typed but not yet navigated to.
		/// </summary>
		public string ActiveUrl => toolStripComboBoxAddress.Text;

		internal override ToolStripSplitButton ProfileButton
		{
			get
			{
				// In Reader mode there is no profile button, matching the constructor, which
				// removes it from the strip.
				if (Revu.Application.Reader)
				{
					return null;
				}
				return toolStripSplitButtonProfiles;
			}
		}

		public WebNavBar()
		{
			InitializeComponent();
			toolStrip.ImageScalingSize = FormsUtil.ImageScalingSize;
			toolStrip.Renderer = BB_RENDERER_TOOLBAR;
			toolStrip.OverflowButton.DropDown.BackColor = BB_COLOR_TABLE.Control;
			toolStrip.BackColor = System.Drawing.Color.Transparent;
			widthOfFavoritesAndHome = 0;
			bRefreshing = false;
			bSkipUpdatingUrl = false;
			if (Mirilix.Windows.Revu.Application != null)
			{
				Mirilix.Windows.Web.WebFavoritesManager webFavoritesManager = Mirilix.Windows.Revu.Application.WebFavoritesManager;
				webFavoritesManager.OnWebFavoritesUpdated += webFavoritesManager_OnWebFavoritesUpdated;
				webFavoritesManager.OnHomePagesUpdated += webFavoritesManager_OnHomePagesUpdated;
			}
			// Removing the profile button in Reader mode also matches toolStrip_Resize, which
			// leaves its width out of the address box calculation in that mode.
			if (Mirilix.Windows.Revu.Application != null && Mirilix.Windows.Revu.Application.Reader)
			{
				toolStrip.Items.Remove(toolStripSplitButtonProfiles);
			}
		}

		/// <exclude />
		protected internal override void OnColorUpdate()
		{
			// Both menus are rebuilt because each menu item takes BB_COLOR_TABLE.ForeColor only
			// when it is created.
			base.OnColorUpdate();
			toolStrip.OverflowButton.DropDown.BackColor = BB_COLOR_TABLE.Control;
			ColorUtil.UpdateDropDownButton(toolStripDropDownButtonFavorites);
			ColorUtil.UpdateSplitButton(toolStripSplitButtonHome);
			webFavoritesManager_OnWebFavoritesUpdated();
			webFavoritesManager_OnHomePagesUpdated();
		}

		private void WebNavBar_Load(object sender, System.EventArgs e)
		{
			Mirilix.Windows.Web.WebFavoritesManager webFavoritesManager = Mirilix.Windows.Revu.Application.WebFavoritesManager;
			// The manager's ImageList is attached before the menus are rebuilt, so the ImageKey
			// set on stored entries can resolve against it.
			toolStripSplitButtonHome.DropDown.ImageList = webFavoritesManager.ImageList;
			toolStripDropDownButtonFavorites.DropDown.ImageList = webFavoritesManager.ImageList;
			webFavoritesManager_OnWebFavoritesUpdated();
			webFavoritesManager_OnHomePagesUpdated();
			// The offset is read after the items are laid out and before RefreshDisplay, and
			// resizing depends on it.
			widthOfFavoritesAndHome = toolStripComboBoxAddress.Bounds.X;
			RefreshDisplay();
		}

		/// <seealso cref="M:Mirilix.Windows.View.NavBar.ANavBar.UpdateSizes" />
		public override void UpdateSizes()
		{
			Height = toolStrip.PreferredSize.Height;
		}

		/// <summary>
		/// Refreshes the display.
		/// </summary>
		internal override void RefreshDisplay()
		{
			base.RefreshDisplay();
			if (Mirilix.Windows.Revu.Application == null)
			{
				return;
			}
			try
			{
				// The flag is raised before the address can be written; the finally block clears
				// it on both the early return and the disabling path.
				bSkipUpdatingUrl = true;
				currentWebDocumentTab = Mirilix.Windows.Revu.Application.ActiveViewManager.ActiveTab as Mirilix.Windows.View.DocumentTab.WebTab.WebDocumentTab;
				if (currentWebDocumentTab != null)
				{
					toolStripButtonBack.Enabled = currentWebDocumentTab.CanGoBack;
					toolStripButtonForward.Enabled = currentWebDocumentTab.CanGoForward;
					toolStripSplitButtonHome.Enabled = true;
					toolStripDropDownButtonFavorites.Enabled = true;
					toolStripComboBoxAddress.Enabled = true;
					toolStripButtonRefresh.Enabled = true;
					toolStripButtonFind.Enabled = true;
					// The address is left alone while the box has focus, so text the user is
					// typing is not overwritten.
					if (!toolStripComboBoxAddress.Focused)
					{
						toolStripComboBoxAddress.Text = currentWebDocumentTab.PageURL;
					}
					return;
				}
				// With no web tab, every button that uses the tab is disabled; the profile and
				// switch buttons keep their state.
				toolStripButtonBack.Enabled = false;
				toolStripButtonForward.Enabled = false;
				toolStripSplitButtonHome.Enabled = false;
				toolStripDropDownButtonFavorites.Enabled = false;
				toolStripComboBoxAddress.Enabled = false;
				toolStripButtonRefresh.Enabled = false;
				toolStripButtonFind.Enabled = false;
			}
			finally
			{
				bSkipUpdatingUrl = false;
			}
		}

		/// <summary>
		/// Navigates the current web tab to the launched favorite.
		/// </summary>
		public void webFavoritesManager_OnWebFavoriteLaunched(string pFavorite)
		{
			currentWebDocumentTab.Navigate(pFavorite);
		}

		/// <summary>
		/// Fired when a change has been made to the WebFavoritesManager collection.
		/// Rebuild the toolstrip with the new items
		/// </summary>
		public void webFavoritesManager_OnWebFavoritesUpdated()
		{
			// The menu is cleared and rebuilt in this order: Add, Edit, a separator if either list
			// has entries, web favorites, a second separator only if both lists have entries, then
			// HTML favorites. For example, 3 web favorites and no HTML favorites give Add, Edit,
			// separator and 3 entries, 6 items in all.
			toolStripDropDownButtonFavorites.DropDownItems.Clear();
			Mirilix.Windows.Web.WebFavoritesManager webFavoritesManager = Mirilix.Windows.Revu.Application.WebFavoritesManager;
			bool flag = webFavoritesManager.WebFavorites.Count != 0;
			bool flag2 = webFavoritesManager.HtmlFavoritesCache.Count != 0;
			// Index 0 gives the Add entry and index 1 the Edit entry; stored entries use index 2.
			AddListItemToFavoriteDropDown(null, Mirilix.Windows.Properties.Resources.StrFavoritesAddFavorite, string.Empty, null, 0);
			AddListItemToFavoriteDropDown(null, Mirilix.Windows.Properties.Resources.StrFavoritesEditFavorite, string.Empty, null, 1);
			if (flag || flag2)
			{
				toolStripDropDownButtonFavorites.DropDownItems.Add(new ToolStripSeparator());
			}
			foreach (ListViewItem webFavorite in webFavoritesManager.WebFavorites)
			{
				AddListItemToFavoriteDropDown(webFavorite, webFavorite.Text, webFavorite.ToolTipText, webFavorite.ImageKey, 2);
			}
			if (flag && flag2)
			{
				toolStripDropDownButtonFavorites.DropDownItems.Add(new ToolStripSeparator());
			}
			foreach (ListViewItem htmlFavoritesCache in webFavoritesManager.HtmlFavoritesCache)
			{
				AddListItemToFavoriteDropDown(htmlFavoritesCache, htmlFavoritesCache.Text, htmlFavoritesCache.ToolTipText, htmlFavoritesCache.ImageKey, 2);
			}
		}

		/// <summary>
		/// Fired when a change has been made to the custom homepages collection.
		/// Rebuild the toolstrip with the new items
		/// </summary>
		public void webFavoritesManager_OnHomePagesUpdated()
		{
			// Same layout as the favorites menu: Add, Edit, an optional separator, custom home
			// pages, a separator only when both lists are non-empty, then default home pages.
			toolStripSplitButtonHome.DropDownItems.Clear();
			Mirilix.Windows.Web.WebFavoritesManager webFavoritesManager = Mirilix.Windows.Revu.Application.WebFavoritesManager;
			bool flag = webFavoritesManager.CustomHomePageCache.Count != 0;
			bool flag2 = webFavoritesManager.DefaultHomePageCache.Count != 0;
			AddListItemToFavoriteDropDown(null, Mirilix.Windows.Properties.Resources.StrFavoritesAddHomepage, string.Empty, null, 0, isHomePage: true);
			AddListItemToFavoriteDropDown(null, Mirilix.Windows.Properties.Resources.StrFavoritesEditHomepage, string.Empty, null, 1, isHomePage: true);
			if (flag || flag2)
			{
				toolStripSplitButtonHome.DropDownItems.Add(new ToolStripSeparator());
			}
			foreach (ListViewItem customHomePageCach in webFavoritesManager.CustomHomePageCache)
			{
				AddListItemToFavoriteDropDown(customHomePageCach, customHomePageCach.Text, customHomePageCach.ToolTipText, customHomePageCach.ImageKey, 2, isHomePage: true);
			}
			if (flag && flag2)
			{
				toolStripSplitButtonHome.DropDownItems.Add(new ToolStripSeparator());
			}
			foreach (ListViewItem defaultHomePageCach in webFavoritesManager.DefaultHomePageCache)
			{
				AddListItemToFavoriteDropDown(defaultHomePageCach, defaultHomePageCach.Text, defaultHomePageCach.ToolTipText, defaultHomePageCach.ImageKey, 2, isHomePage: true);
			}
		}

		/// <summary>
		/// specialCaseIndex chooses the item's role. 0 is the Add entry, with an icon and the home
		/// or favorite add handler chosen by isHomePage. 1 is Edit, with the same handler for both
		/// menus. 2 is a stored entry: its tooltip holds the text that toolStripMenuItemTag_Click
		/// navigates to, and Tag keeps the source ListViewItem. Any other value makes an item with
		/// no handler. isHomePage also picks the target menu.
		/// </summary>
		private void AddListItemToFavoriteDropDown(ListViewItem itemInfo, string itemName, string itemToolTip, string itemImageKey, int specialCaseIndex, bool isHomePage = false)
		{
			ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem(itemName);
			toolStripMenuItem.ForeColor = BB_COLOR_TABLE.ForeColor;
			switch (specialCaseIndex)
			{
			case 0:
				if (isHomePage)
				{
					toolStripMenuItem.Click += toolStripMenuItemHomeAdd_Click;
					toolStripMenuItem.Image = Resources.webtab_home;
				}
				else
				{
					toolStripMenuItem.Click += toolStripMenuItemAdd_Click;
					toolStripMenuItem.Image = Resources.webtab_favorite;
				}
				break;
			case 1:
				toolStripMenuItem.Click += toolStripMenuItemEdit_Click;
				break;
			case 2:
				toolStripMenuItem.Click += toolStripMenuItemTag_Click;
				toolStripMenuItem.ToolTipText = itemToolTip;
				// A null or empty key is skipped, so the item keeps no image key.
				if (itemImageKey != null && itemImageKey != "")
				{
					toolStripMenuItem.ImageKey = itemImageKey;
				}
				toolStripMenuItem.Tag = itemInfo;
				break;
			}
			if (isHomePage)
			{
				// If adding fails, the error is reported, the image key is cleared and the add is
				// tried once more; a second failure is not caught.
				try
				{
					toolStripSplitButtonHome.DropDownItems.Add(toolStripMenuItem);
				}
				catch (System.Exception ex)
				{
					PDFUtil.Report.Err(ex);
					toolStripMenuItem.ImageKey = "";
					toolStripSplitButtonHome.DropDownItems.Add(toolStripMenuItem);
				}
			}
			else
			{
				try
				{
					toolStripDropDownButtonFavorites.DropDownItems.Add(toolStripMenuItem);
				}
				catch (System.Exception ex2)
				{
					PDFUtil.Report.Err(ex2);
					toolStripMenuItem.ImageKey = "";
					toolStripDropDownButtonFavorites.DropDownItems.Add(toolStripMenuItem);
				}
			}
		}

		private void toolStripMenuItemHomeAdd_Click(object sender, System.EventArgs e)
		{
			// The entry is built from the cached tab's title, URL and favicon key.
			Mirilix.Windows.Revu.Application.WebFavoritesManager.AddCustomHomePage(currentWebDocumentTab.PageTitle, currentWebDocumentTab.PageURL, currentWebDocumentTab.ActiveFaviconKey, true);
		}

		private void toolStripMenuItemAdd_Click(object sender, System.EventArgs e)
		{
			Mirilix.Windows.Revu.Application.WebFavoritesManager.AddWebFavorite(currentWebDocumentTab.PageTitle, currentWebDocumentTab.PageURL, currentWebDocumentTab.ActiveFaviconKey);
		}

		private void toolStripMenuItemEdit_Click(object sender, System.EventArgs e)
		{
			Mirilix.Windows.Revu.Application.WebFavoritesManager.EditFavorites();
		}

		/// <summary>
		/// Handles stored entries. When the item has no Image, the tab's icon is updated from its
		/// ImageKey, or, when the key is empty, from the ListViewItem kept in Tag. The tab then
		/// navigates to the item's tooltip text. Any exception is reported and not rethrown.
		/// </summary>
		private void toolStripMenuItemTag_Click(object sender, System.EventArgs e)
		{
			try
			{
				System.Windows.Forms.ToolStripMenuItem toolStripMenuItem = sender as System.Windows.Forms.ToolStripMenuItem;
				if (toolStripMenuItem.Image == null)
				{
					if (toolStripMenuItem.ImageKey != "")
					{
						currentWebDocumentTab.UpdateWebViewerIcon(toolStripMenuItem.ImageKey, null);
					}
					else
					{
						currentWebDocumentTab.UpdateWebViewerIcon("", toolStripMenuItem.Tag as ListViewItem);
					}
				}
				currentWebDocumentTab.Navigate(toolStripMenuItem.ToolTipText);
			}
			catch (System.Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		/// <summary>
		/// The address box takes the width that is left. For example, a strip of 800, a profile
		/// button of 30 with margin 2, refresh, find and switch of 24 each with margin 2, an
		/// address margin of 2 and an offset of 120 give 800 - 32 - 78 - 2 - 120 = 568. The offset
		/// is then read again for the next resize.
		/// </summary>
		private void toolStrip_Resize(object sender, System.EventArgs e)
		{
			SuspendLayout();
			try
			{
				int num = 0;
				if (!Mirilix.Windows.Revu.Application.Reader)
				{
					num = toolStripSplitButtonProfiles.Width + toolStripSplitButtonProfiles.Margin.Horizontal;
				}
				toolStripComboBoxAddress.Width = toolStrip.Width - num - toolStripButtonRefresh.Width - toolStripButtonFind.Width - toolStripButtonSwitch.Width - toolStripButtonRefresh.Margin.Horizontal - toolStripButtonFind.Margin.Horizontal - toolStripButtonSwitch.Margin.Horizontal - toolStripComboBoxAddress.Margin.Horizontal - widthOfFavoritesAndHome;
				widthOfFavoritesAndHome = toolStripComboBoxAddress.Bounds.X;
			}
			finally
			{
				// Layout resumes in finally, so it runs even when the width calculation throws.
				ResumeLayout();
			}
		}

		private void toolStripProfiles_ButtonClick(object sender, EventArgs e)
		{
			base.DoProfileClick();
		}

		private void toolStripButtonBack_Click(object sender, System.EventArgs e)
		{
			currentWebDocumentTab.GoBack();
		}

		private void toolStripButtonForward_Click(object sender, System.EventArgs e)
		{
			currentWebDocumentTab.GoForward();
		}

		private void toolStripSplitButtonHome_ButtonClick(object sender, System.EventArgs e)
		{
			try
			{
				// The designer wires this to Click, so clicks on the arrow part are ignored here
				// and only open the menu.
				if (!toolStripSplitButtonHome.DropDownButtonPressed)
				{
					// A matching custom home page is navigated to directly; otherwise the tab's
					// own GoHome runs.
					if (IsCustomHomePageSelected())
					{
						currentWebDocumentTab.Navigate(currentWebDocumentTab.CustomHomePage);
					}
					else
					{
						currentWebDocumentTab.GoHome();
					}
				}
			}
			catch (System.Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		private void toolStripComboBoxAddress_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Only a user choice from the list navigates; changes made by RefreshDisplay are
			// skipped.
			if (!bSkipUpdatingUrl)
			{
				currentWebDocumentTab.Navigate(toolStripComboBoxAddress.Text);
			}
		}

		private void toolStripComboBoxAddress_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Any key press restores the refresh image.
			ShowRefresh();
			if (e.KeyCode == System.Windows.Forms.Keys.Return)
			{
				if (toolStripComboBoxAddress.Text.IndexOf(":") == 1)
				{
					toolStripComboBoxAddress.Text = toolStripComboBoxAddress.Text.Insert(0, "file:///");
				}
				else if (!toolStripComboBoxAddress.Text.Contains("."))
				{
					toolStripComboBoxAddress.Text = toolStripComboBoxAddress.Text.Insert(0, "www.") + ".com";
				}
				// The Enter key is suppressed so the box does not also handle it. The tab then
				// navigates, the URL is added to the list, and focus moves to the tab.
				e.SuppressKeyPress = true;
				currentWebDocumentTab.Navigate(toolStripComboBoxAddress.Text);
				TryAddUrlToItems();
				currentWebDocumentTab.DoFocus();
			}
		}

		private void toolStripButtonRefresh_Click(object sender, System.EventArgs e)
		{
			// While a page is loading, the button acts as stop.
			if (bRefreshing)
			{
				currentWebDocumentTab.Stop();
			}
			else
			{
				currentWebDocumentTab.Navigate(toolStripComboBoxAddress.Text);
				TryAddUrlToItems();
			}
		}

		private void toolStripButtonFind_Click(object sender, System.EventArgs e)
		{
			currentWebDocumentTab.Find();
		}

		private void toolStripSwitch_Click(object sender, System.EventArgs e)
		{
			// Both out values of Switch are discarded.
			Mirilix.Windows.Revu.Application.DockContainer.DocumentViewManager.Switch(out _, out _);
		}

		internal void ShowRefresh()
		{
			// The image is replaced only when the state actually changes.
			if (bRefreshing)
			{
				bRefreshing = false;
				toolStripButtonRefresh.Image = Resources.webtab_refresh;
			}
		}

		internal void ShowCancel()
		{
			if (!bRefreshing)
			{
				bRefreshing = true;
				toolStripButtonRefresh.Image = Resources.webtab_cancel;
			}
		}

		/// <summary>
		/// Returns true only when the tab's custom home page is non-empty and equals the
		/// ToolTipText of an entry in DefaultHomePageCache. A non-empty value with no match is
		/// cleared on the tab, so later home clicks go through GoHome.
		/// </summary>
		private bool IsCustomHomePageSelected()
		{
			if (currentWebDocumentTab.CustomHomePage != string.Empty)
			{
				foreach (ListViewItem htmlFavoritesCache in Mirilix.Windows.Revu.Application.WebFavoritesManager.DefaultHomePageCache)
				{
					if (htmlFavoritesCache.ToolTipText == currentWebDocumentTab.CustomHomePage)
					{
						return true;
					}
				}
				currentWebDocumentTab.SetCustomHomePage(string.Empty);
			}
			return false;
		}

		private void TryAddUrlToItems()
		{
			// The list is only appended to when the exact text is not already there, which keeps
			// it free of duplicates.
			if (!toolStripComboBoxAddress.Items.Contains(toolStripComboBoxAddress.Text))
			{
				toolStripComboBoxAddress.Items.Add(toolStripComboBoxAddress.Text);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the strip with back, forward, favorites, home and address on the left, and
		/// profiles, switch, find and refresh aligned right, then wires each handler. The favorites
		/// button gets no click handler and only opens its menu. The address box never overflows,
		/// so it stays visible while toolStrip_Resize sizes it.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WebNavBar));
			this.toolStrip = new Mirilix.Utilities.GUI.Support.ColorUtil.MirilixToolStrip();
			this.toolStripButtonBack = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonForward = new System.Windows.Forms.ToolStripButton();
			this.toolStripDropDownButtonFavorites = new System.Windows.Forms.ToolStripDropDownButton();
			this.toolStripSplitButtonHome = new Mirilix.Utilities.GUI.Support.NorraReltripSplitButton();
			this.toolStripComboBoxAddress = new System.Windows.Forms.ToolStripComboBox();
			this.toolStripSplitButtonProfiles = new Mirilix.Utilities.GUI.Support.NorraReltripSplitButton();
			this.toolStripButtonSwitch = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonFind = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonRefresh = new System.Windows.Forms.ToolStripButton();
			this.toolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStrip
			// 
			this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonBack,
            this.toolStripButtonForward,
            this.toolStripDropDownButtonFavorites,
            this.toolStripSplitButtonHome,
            this.toolStripComboBoxAddress,
            this.toolStripSplitButtonProfiles,
            this.toolStripButtonSwitch,
            this.toolStripButtonFind,
            this.toolStripButtonRefresh});
			resources.ApplyResources(this.toolStrip, "toolStrip");
			this.toolStrip.Name = "toolStrip";
			this.toolStrip.Resize += new System.EventHandler(this.toolStrip_Resize);
			// 
			// toolStripButtonBack
			// 
			this.toolStripButtonBack.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonBack.Image = global::Mirilix.Windows.Properties.Resources.nav_back;
			resources.ApplyResources(this.toolStripButtonBack, "toolStripButtonBack");
			this.toolStripButtonBack.Name = "toolStripButtonBack";
			this.toolStripButtonBack.Click += new System.EventHandler(this.toolStripButtonBack_Click);
			// 
			// toolStripButtonForward
			// 
			this.toolStripButtonForward.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonForward.Image = global::Mirilix.Windows.Properties.Resources.nav_forward;
			resources.ApplyResources(this.toolStripButtonForward, "toolStripButtonForward");
			this.toolStripButtonForward.Name = "toolStripButtonForward";
			this.toolStripButtonForward.Click += new System.EventHandler(this.toolStripButtonForward_Click);
			// 
			// toolStripDropDownButtonFavorites
			// 
			this.toolStripDropDownButtonFavorites.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripDropDownButtonFavorites.Image = global::Mirilix.Windows.Properties.Resources.webtab_favorite;
			resources.ApplyResources(this.toolStripDropDownButtonFavorites, "toolStripDropDownButtonFavorites");
			this.toolStripDropDownButtonFavorites.Name = "toolStripDropDownButtonFavorites";
			// 
			// toolStripSplitButtonHome
			// 
			this.toolStripSplitButtonHome.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripSplitButtonHome.Image = global::Mirilix.Windows.Properties.Resources.webtab_home;
			resources.ApplyResources(this.toolStripSplitButtonHome, "toolStripSplitButtonHome");
			this.toolStripSplitButtonHome.Name = "toolStripSplitButtonHome";
			this.toolStripSplitButtonHome.Click += new System.EventHandler(this.toolStripSplitButtonHome_ButtonClick);
			// 
			// toolStripComboBoxAddress
			// 
			resources.ApplyResources(this.toolStripComboBoxAddress, "toolStripComboBoxAddress");
			this.toolStripComboBoxAddress.Name = "toolStripComboBoxAddress";
			this.toolStripComboBoxAddress.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
			this.toolStripComboBoxAddress.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBoxAddress_SelectedIndexChanged);
			this.toolStripComboBoxAddress.KeyDown += new System.Windows.Forms.KeyEventHandler(this.toolStripComboBoxAddress_KeyDown);
			// 
			// toolStripSplitButtonProfiles
			// 
			this.toolStripSplitButtonProfiles.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.toolStripSplitButtonProfiles.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripSplitButtonProfiles.Image = global::Mirilix.Windows.Properties.Resources.profile;
			resources.ApplyResources(this.toolStripSplitButtonProfiles, "toolStripSplitButtonProfiles");
			this.toolStripSplitButtonProfiles.Name = "toolStripSplitButtonProfiles";
			this.toolStripSplitButtonProfiles.ButtonClick += new System.EventHandler(this.toolStripProfiles_ButtonClick);
			// 
			// toolStripButtonSwitch
			// 
			this.toolStripButtonSwitch.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.toolStripButtonSwitch.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonSwitch.Image = global::Mirilix.Windows.Properties.Resources.split_vertical;
			resources.ApplyResources(this.toolStripButtonSwitch, "toolStripButtonSwitch");
			this.toolStripButtonSwitch.Name = "toolStripButtonSwitch";
			this.toolStripButtonSwitch.Click += new System.EventHandler(this.toolStripSwitch_Click);
			// 
			// toolStripButtonFind
			// 
			this.toolStripButtonFind.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.toolStripButtonFind.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonFind.Image = global::Mirilix.Windows.Properties.Resources.search;
			resources.ApplyResources(this.toolStripButtonFind, "toolStripButtonFind");
			this.toolStripButtonFind.Name = "toolStripButtonFind";
			this.toolStripButtonFind.Click += new System.EventHandler(this.toolStripButtonFind_Click);
			// 
			// toolStripButtonRefresh
			// 
			this.toolStripButtonRefresh.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.toolStripButtonRefresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonRefresh.Image = global::Mirilix.Windows.Properties.Resources.webtab_refresh;
			resources.ApplyResources(this.toolStripButtonRefresh, "toolStripButtonRefresh");
			this.toolStripButtonRefresh.Name = "toolStripButtonRefresh";
			this.toolStripButtonRefresh.Click += new System.EventHandler(this.toolStripButtonRefresh_Click);
			// 
			// WebNavBar
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.toolStrip);
			this.Name = "WebNavBar";
			this.Load += new System.EventHandler(this.WebNavBar_Load);
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
