/*
 * Navigation toolbar for web document tabs. RefreshDisplay caches the active tab in m_oWebTab when
 * it is a WebDocumentTab and enables or disables the buttons to match; the click and key handlers
 * then act on that cached tab. The Favorites and Home drop-down menus are rebuilt from the
 * Redline's WebFavoritesManager when it raises its update events and when colors change. The
 * refresh button switches between reload and stop through bIsStopState. SetRedline must run before
 * the Load event, because the load handler reads m_oRedline.WebFavoritesManager.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Mirilix.Redline.Properties;

using Mirilix.Redline.View.DocumentTab;
using Mirilix.Redline.View.DocumentTab.WebTab;

using DradeZa.Util;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Redline.Support.Web;

namespace Mirilix.Redline.View.NavBar
{
    using MirilixToolStrip = Mirilix.Utilities.GUI.Support.ColorUtil.MirilixToolStrip;
	public partial class WebNavBar : ANavBar
	{
		/// <summary>
		/// Applies the shared toolbar renderer and overflow color. The stop state starts off, so
		/// the refresh button begins as reload.
		/// </summary>
		public WebNavBar()
		{
			InitializeComponent();

            m_oToolStrip.Renderer = ColorUtil.BB_RENDERER_TOOLBAR;
            m_oToolStrip.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;

			m_iLastComboBoxPosition = 0;
			bIsStopState = false;
        }

        #region ANavBar Members

        #region UpdateColors

        /// <summary>
        /// This event will occur when the color settings are modified, any updates to this UserControl based
        /// on color modification should occur here, not in the constructor.
        /// </summary>
        protected internal override void OnColorUpdate()
        {
            // Each image is picked again from USE_ALTERNATE_ICONS. The refresh image also depends
            // on bIsStopState, so a pending stop icon survives a color change. Both menus are
            // rebuilt at the end because ToolStripLinkToItem fixes each item's fore color and icon
            // when it creates the item.
            base.OnColorUpdate();
            m_oToolStrip.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;

			ColorUtil.UpdateDropDownButton(toolStripDropDownButtonFavorites);
			ColorUtil.UpdateSplitButton(toolStripSplitButtonHome);
			
			// Buttons which have different images for normal/inverted.
			toolStripButtonBack.Image = (ColorUtil.USE_ALTERNATE_ICONS ? Resources.back_44x : Resources.back);
			toolStripButtonForward.Image = (ColorUtil.USE_ALTERNATE_ICONS ? Resources.forward_44x : Resources.forward);
			toolStripDropDownButtonFavorites.Image = (ColorUtil.USE_ALTERNATE_ICONS ? Resources.New_favorites_44x : Resources.favorites);
			toolStripSplitButtonHome.Image = (ColorUtil.USE_ALTERNATE_ICONS ? Resources.home_44x : Resources.home);
			toolStripButtonRefresh.Image = bIsStopState ? (ColorUtil.USE_ALTERNATE_ICONS ? Resources.close_44x : Resources.close) : (ColorUtil.USE_ALTERNATE_ICONS ? Resources.reload_44x : Resources.history);
			
			// Buttons which might not be visible already have the proper colors at this point, so we can set only the display settings
			RefreshDisplay();
			
			webFavoritesManager_OnWebFavoritesUpdated();
			webFavoritesManager_OnHomePagesUpdated();
		}
		
		#endregion UpdateColors
		
		/// <summary>
		/// Hooks both menu rebuilds to the favorites manager, so later changes to favorites or home
		/// pages refill the drop-downs.
		/// </summary>
		public override void SetRedline(Redline pRedline)
		{
			base.SetRedline(pRedline);
			
			// Favorites
			WebFavoritesManager favManager = m_oRedline.WebFavoritesManager;
			favManager.OnWebFavoritesUpdated += new WebFavoritesManager.WebFavoriteHandler(webFavoritesManager_OnWebFavoritesUpdated);
			favManager.OnHomePagesUpdated += new WebFavoritesManager.WebFavoriteHandler(webFavoritesManager_OnHomePagesUpdated);
		}

		/// <summary>
		/// The image lists are assigned before the menus are built, so ImageKey values on link
		/// items can resolve. The combo box's current X is also stored, because OnToolStripResize
		/// subtracts it.
		/// </summary>
		private void WebNavbar_Loaded(object sender, EventArgs e)
		{
			WebFavoritesManager favManager = m_oRedline.WebFavoritesManager;
			toolStripSplitButtonHome.DropDown.ImageList = favManager.LargeImageList;
			toolStripDropDownButtonFavorites.DropDown.ImageList = favManager.LargeImageList;

			webFavoritesManager_OnWebFavoritesUpdated();
			webFavoritesManager_OnHomePagesUpdated();

			// Store the original width of the combo box
			m_iLastComboBoxPosition = toolStripComboBoxAddress.Bounds.X;

			RefreshDisplay();
		}

		public override void UpdateSizes()
		{
			// Matches the toolbar's preferred height so the bar fits its single tool strip.
			Height = m_oToolStrip.PreferredSize.Height;
		}

		public string ActiveUrl
		{
			// Returns the typed text in the address box, which can differ from the tab's real URL
			// until navigation happens.
			get { return toolStripComboBoxAddress.Text; }
		}

		internal override ToolStripSplitButton ProfileButton
		{
			get { return toolStripSplitButtonProfiles; }
		}

		#endregion

		#region Member Methods

		/// <summary>
		/// This is the only place m_oWebTab is set. The 'as' cast makes it null for any non-web
		/// tab, and then every navigation control is disabled; the profile and switch buttons are
		/// left unchanged. On a web tab, the address box is overwritten with the tab's URL,
		/// discarding any unsent typing.
		/// </summary>
		internal override void RefreshDisplay()
		{
			base.RefreshDisplay();

			if (m_oRedline == null)
			{
				return;
			}

			m_oWebTab = m_oRedline.ActiveViewManager.ActiveTab as WebDocumentTab;

			if (m_oWebTab != null)
			{
				toolStripButtonBack.Enabled = m_oWebTab.CanGoBack;
				toolStripButtonForward.Enabled = m_oWebTab.CanGoForward;
				toolStripSplitButtonHome.Enabled = true;
				toolStripDropDownButtonFavorites.Enabled = true;
				toolStripComboBoxAddress.Enabled = true;
				toolStripButtonRefresh.Enabled = true;
				toolStripButtonFind.Enabled = true;

				toolStripComboBoxAddress.Text = m_oWebTab.ActiveUrl;
			}
			else
			{
				toolStripButtonBack.Enabled = false;
				toolStripButtonForward.Enabled = false;
				toolStripSplitButtonHome.Enabled = false;
				toolStripDropDownButtonFavorites.Enabled = false;
				toolStripComboBoxAddress.Enabled = false;
				toolStripButtonRefresh.Enabled = false;
				toolStripButtonFind.Enabled = false;
			}
		}

		public void webFavoritesManager_OnWebFavoriteLaunched(string pFavorite)
		{
			// Uses the tab cached by the last RefreshDisplay.
			m_oWebTab.NavigateTo(pFavorite);
		}

		/// <summary>
		/// Builds the menu as an add item, an organize item, a separator when either list has
		/// entries, the favorites, a separator only when both lists have entries, then the
		/// companies. For example, two favorites and no companies give add, organize, separator,
		/// favorite, favorite.
		/// </summary>
		public void webFavoritesManager_OnWebFavoritesUpdated()
		{
			toolStripDropDownButtonFavorites.DropDownItems.Clear();
			WebFavoritesManager oFavoritesManager = m_oRedline.WebFavoritesManager;

			bool bHasFavorites = oFavoritesManager.LinkList.Count != 0;
			bool bHasCompanies = oFavoritesManager.CompaniesList.Count != 0;

			// Setup the company hyperlink
			ToolStripLinkToItem(null, Resources.StringCompanies, string.Empty, null, 0, false);
			ToolStripLinkToItem(null, Resources.StringFavorites, string.Empty, null, 1, false);

			if (bHasFavorites || bHasCompanies)
			{
				toolStripDropDownButtonFavorites.DropDownItems.Add(new ToolStripSeparator());
			}

			foreach (ListViewItem oListViewItem in oFavoritesManager.LinkList)
			{
				ToolStripLinkToItem(oListViewItem, oListViewItem.Text, oListViewItem.ToolTipText, oListViewItem.ImageKey, 2, false);
			}

			if (bHasFavorites)
			{
				if (bHasCompanies)
				{
					toolStripDropDownButtonFavorites.DropDownItems.Add(new ToolStripSeparator());
				}
			} 

			foreach (ListViewItem oListViewItem in oFavoritesManager.CompaniesList)
			{
				ToolStripLinkToItem(oListViewItem, oListViewItem.Text, oListViewItem.ToolTipText, oListViewItem.ImageKey, 2, false);
			}
        }

		/// <summary>
		/// Same layout as the favorites menu, with home pages in place of favorites and recent
		/// pages in place of companies.
		/// </summary>
		public void webFavoritesManager_OnHomePagesUpdated()
		{
			toolStripSplitButtonHome.DropDownItems.Clear();

            WebFavoritesManager oFavoritesManager = m_oRedline.WebFavoritesManager;

			bool bHasHomePages = oFavoritesManager.HomePageHistoryList.Count != 0;
			bool bHasRecentPages = oFavoritesManager.RecentHistoryList.Count != 0;

			// Setup the hyperlinks
			ToolStripLinkToItem(null, Resources.StringHomePages, string.Empty, null, 0, true);
			ToolStripLinkToItem(null, Resources.StringRecentPages, string.Empty, null, 1, true);

			if (bHasHomePages || bHasRecentPages)
			{
				toolStripSplitButtonHome.DropDownItems.Add(new ToolStripSeparator());
			}

			foreach (ListViewItem oListViewItem in oFavoritesManager.HomePageHistoryList)
			{
				ToolStripLinkToItem(oListViewItem, oListViewItem.Text, oListViewItem.ToolTipText, oListViewItem.ImageKey, 2, true);
			}

			if (bHasHomePages)
			{
				if (bHasRecentPages)
				{
					toolStripSplitButtonHome.DropDownItems.Add(new ToolStripSeparator());
				}
			}

			foreach (ListViewItem oListViewItem in oFavoritesManager.RecentHistoryList)
			{
				ToolStripLinkToItem(oListViewItem, oListViewItem.Text, oListViewItem.ToolTipText, oListViewItem.ImageKey, 2, true);
			}
		}

		/// <summary>
		/// Style 0 makes an add-current-page item whose handler and icon depend on the target menu,
		/// style 1 makes an organize item, and style 2 makes a link item carrying the tooltip,
		/// image key and its list item in Tag. Any other style adds a plain item with no handler.
		/// The flag picks the Home menu when true and Favorites otherwise.
		/// </summary>
		private void ToolStripLinkToItem(ListViewItem pListViewCounterpart, string pDisplayText, string pToolTip, string pImageKey, int pStyle, bool pToolStripSplitButtonHome)
		{
			ToolStripMenuItem oItem = new ToolStripMenuItem(pDisplayText);
            oItem.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;

			switch (pStyle)
			{
				case 0: // Add link
					if (pToolStripSplitButtonHome)
					{
						oItem.Click += new EventHandler(AddLinkToHome);
						oItem.Image = (ColorUtil.USE_ALTERNATE_ICONS ? Resources.home_44x : Resources.home);
					}
					else
					{
						oItem.Click += new EventHandler(AddLinkToFavorites);
						oItem.Image = (ColorUtil.USE_ALTERNATE_ICONS ? Resources.New_favorites_44x : Resources.favorites);
					}
					break;
				case 1: // Organize link
					oItem.Click += new EventHandler(organizeLink_Click);			
					break;
				case 2: // Favorite link 
					oItem.Click += new EventHandler(debug_Click);
					oItem.ToolTipText = pToolTip;

					// An empty or null key leaves the item without an image key.
					if (pImageKey != null && pImageKey != "")
					{
						oItem.ImageKey = pImageKey;
					}

					oItem.Tag = pListViewCounterpart;
					break;
				default:
					break;
			}

			if (pToolStripSplitButtonHome)
			{
				try
				{
					// If adding fails, the error is reported and the item is added again with its
					// image key cleared.
					toolStripSplitButtonHome.DropDownItems.Add(oItem);
				}
				catch (Exception ex)
				{
					PDFUtil.Report.Err(ex);
					oItem.ImageKey = "";
					toolStripSplitButtonHome.DropDownItems.Add(oItem);
				}
			}
			else
			{
				try
				{
					toolStripDropDownButtonFavorites.DropDownItems.Add(oItem);
				}
				catch (Exception ex)
				{
					PDFUtil.Report.Err(ex);
					oItem.ImageKey = "";
					toolStripDropDownButtonFavorites.DropDownItems.Add(oItem);
				}
			}
		}

		private void AddLinkToHome(object sender, EventArgs e)
		{
			// Differs from AddLinkToFavorites only by the trailing true passed to
			// AddWebPageToHistory.
			m_oRedline.WebFavoritesManager.AddWebPageToHistory(m_oWebTab.ActiveUrl, m_oWebTab.ActiveTitle, m_oWebTab.ActiveIcon, true);
		}

		private void AddLinkToFavorites(object sender, EventArgs e)
		{
			m_oRedline.WebFavoritesManager.AddWebPageToHistory(m_oWebTab.ActiveUrl, m_oWebTab.ActiveTitle, m_oWebTab.ActiveIcon);
		}

		private void organizeLink_Click(object sender, EventArgs e)
		{
			m_oRedline.WebFavoritesManager.OrganizeFavorites();
		}

		/// <summary>
		/// Handles style 2 link items. When an item has no Image, it first navigates with the
		/// ImageKey if that is non-empty, or otherwise with an empty URL and the Tag list item; in
		/// every case it then navigates to the ToolTipText. Any exception, including one from a
		/// null sender, is reported.
		/// </summary>
		private void debug_Click(object sender, EventArgs e)
		{
			try
			{
				ToolStripMenuItem oSelected = sender as ToolStripMenuItem;

				if (oSelected.Image == null)
				{
					if (oSelected.ImageKey != "")
					{
						m_oWebTab.NavigateTo(oSelected.ImageKey, null);
					}
					else
					{
						m_oWebTab.NavigateTo("", (ListViewItem)oSelected.Tag);
					}
				}

				m_oWebTab.NavigateTo(oSelected.ToolTipText);
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		/// <summary>
		/// The address box width is the strip width minus the four right-aligned items, their
		/// margins, the box's own margin and its left X. For example, a strip of 800 with items of
		/// 32, 24, 24 and 24, margins of 2 on each of the five, and X of 100 gives 800 − 104 − 10 −
		/// 100 = 586.
		/// </summary>
		private void OnToolStripResize(object sender, EventArgs e)
		{
			SuspendLayout();

			try
			{
			toolStripComboBoxAddress.Width = m_oToolStrip.Width - toolStripSplitButtonProfiles.Width -
				toolStripButtonRefresh.Width - toolStripButtonFind.Width - toolStripButtonSwitch.Width -
				toolStripSplitButtonProfiles.Margin.Horizontal -
				toolStripButtonRefresh.Margin.Horizontal -
				toolStripButtonFind.Margin.Horizontal -
				toolStripButtonSwitch.Margin.Horizontal -
				toolStripComboBoxAddress.Margin.Horizontal -
				m_iLastComboBoxPosition;

			m_iLastComboBoxPosition = toolStripComboBoxAddress.Bounds.X;
		}
			finally
			{
				ResumeLayout();
		}
		}

		private void OnProfileClick(object sender, EventArgs e)
		{
			DoProfileClick();
		}

		private void toolStripButtonBack_Click(object sender, EventArgs e)
		{
			m_oWebTab.DoBack();
		}

		private void toolStripButtonForward_Click(object sender, EventArgs e)
		{
			m_oWebTab.DoForward();
		}

		/// <summary>
		/// Clicks on the arrow part of the split button only open the menu. The main part goes to
		/// the tab's custom home page when that page is still valid, and otherwise refreshes the
		/// tab.
		/// </summary>
		private void toolStripSplitButtonHome_Click(object sender, EventArgs e)
		{
			try
			{
				if (toolStripSplitButtonHome.DropDownButtonPressed == false)
				{
					if (TabControlsCustomHomePage())
					{
						m_oWebTab.NavigateTo(m_oWebTab.CustomHomePage);
					}
					else
					{
						m_oWebTab.Refresh();
					}
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		private void toolStripComboBoxAddress_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Picking a remembered address navigates to it at once.
			m_oWebTab.NavigateTo(toolStripComboBoxAddress.Text);
		}

		private void toolStripComboBoxAddress_KeyDown(object sender, KeyEventArgs e)
		{
			ResetStopState();

			if (e.KeyCode == Keys.Return)
			{
				// Show www in front and .com in the back if it's not a file
				if (toolStripComboBoxAddress.Text.IndexOf(":") == 1)
				{
					toolStripComboBoxAddress.Text = toolStripComboBoxAddress.Text.Insert(0, "file:///");
				}
				else if (!toolStripComboBoxAddress.Text.Contains("."))
				{
					toolStripComboBoxAddress.Text = toolStripComboBoxAddress.Text.Insert(0, "www.") + ".com";
				}

				e.SuppressKeyPress = true;

				m_oWebTab.NavigateTo(toolStripComboBoxAddress.Text);

				AddAddressToComboBox();

				m_oWebTab.DoFocus();
			}
		}

		private void toolStripButtonRefresh_Click(object sender, EventArgs e)
		{
			// In stop state the button halts loading; otherwise it reloads the typed address and
			// remembers it.
			if (bIsStopState)
			{
				m_oWebTab.Stop();
			}
			else
			{
			m_oWebTab.NavigateTo(toolStripComboBoxAddress.Text);
			AddAddressToComboBox();
			}
		}

		private void toolStripButtonFind_Click(object sender, EventArgs e)
		{
			m_oWebTab.FindTextOnWebPage();
		}

		private void toolStripButtonSwitch_Click(object sender, EventArgs e)
		{
			m_oRedline.ActiveViewManager.CodeInvoker.Switch();
		}

		/// <summary>
		/// The guard makes repeated calls do nothing, so the image is set only on an actual change.
		/// </summary>
		internal void ResetStopState()
		{
			if (bIsStopState)
			{
				bIsStopState = false;
				toolStripButtonRefresh.Image = (ColorUtil.USE_ALTERNATE_ICONS ? Resources.reload_44x : Resources.history);
            }
        }

		/// <summary>
		/// Mirror of ResetStopState: it switches the refresh button to the stop image only when the
		/// stop state is not already set.
		/// </summary>
		internal void ToStopState()
		{
			if (!bIsStopState)
			{
				bIsStopState = true;
				toolStripButtonRefresh.Image = (ColorUtil.USE_ALTERNATE_ICONS ? Resources.close_44x : Resources.close);
			}
		}

		/// <summary>
		/// Returns true only when the custom home page is non-empty and matches the tooltip of some
		/// recent-history item. A non-empty page that is not found is cleared as a side effect, so
		/// later Home clicks go straight to refresh.
		/// </summary>
		private bool TabControlsCustomHomePage()
		{
			if (m_oWebTab.CustomHomePage != String.Empty)
			{
				// Loop the history list to determine if it is
				bool bFound = false;

				foreach (ListViewItem oItem in m_oRedline.WebFavoritesManager.RecentHistoryList)
				{
					if (oItem.ToolTipText == m_oWebTab.CustomHomePage)
					{
						bFound = true;
						break;
					}
				}

				if (bFound)
				{
					return true;
					}
				else
				{
					m_oWebTab.SetCustomHomePage(String.Empty);
			}
		}

			return false;
		}

		/// <summary>
		/// Adds the text only when no equal entry exists. String comparison is case-sensitive, so
		/// "Example.com" and "example.com" are both kept.
		/// </summary>
		private void AddAddressToComboBox()
		{
			// Add to the history combobox
			if (!toolStripComboBoxAddress.Items.Contains(toolStripComboBoxAddress.Text))
			{
				// Add to our combo box
				toolStripComboBoxAddress.Items.Add(toolStripComboBoxAddress.Text);
			}
		}

		#endregion
	}
}
