using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Framework.User;
using Mirilix.Utilities.GUI;
using Mirilix.Revu.Model.Core.KeyboardShortcuts;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.WinForms.Controls.Utilities;

namespace Mirilix.Windows.User
{
  using Redline = Mirilix.Framework.Redline;

  /// <summary>
  ///   Class which will create the find tools and commands search menu.
  /// </summary>
  public class FeatureSearch
  {
    /// <summary>
    ///   Gets analytics.
    /// </summary>
    private static IAnalytics _analytics
    {
      get
      {
        return UtilitiesFactory.Worker.GetAnalytics();
      }
    }

    /// <summary>
    ///   The unicode function mapping.
    /// </summary>
    /// <param name="virtualKeyCode">The virtual key code.</param>
    /// <param name="scanCode">The scan code.</param>
    /// <param name="keyboardState">The keyboard state.</param>
    /// <param name="receivingBuffer">The receiving buffer.</param>
    /// <param name="bufferSize">The buffer size.</param>
    /// <param name="flags">The flags.</param>
    /// <returns>Returns a value.</returns>
    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    public static extern int ToUnicode(uint virtualKeyCode, uint scanCode, byte[] keyboardState,
       StringBuilder receivingBuffer,
       int bufferSize, uint flags);

    /// <summary>
    ///   The list of all features and the menu item each maps to.
    /// </summary>
    private readonly List<FeatureListItem> _featureList;

    /// <summary>
    ///   The feature menu strings that appear more than once amongst all menus.
    /// </summary>
    private List<string> _duplicateMenuStrings;

    /// <summary>
    ///   The textbox used for the search box.
    /// </summary>
    private NorraReltripTextBox _searchBox;

    /// <summary>
    ///   The parent find tools and commands menu item.
    /// </summary>
    private ToolStripMenuItem _findToolsMenuItem;

    /// <summary>
    ///   If the box has opened for the first time.
    /// </summary>
    private bool _convertToSearchBox;

    /// <summary>
    ///   If the box has ever been typed in.
    /// </summary>
    private bool _typedInSearchBox;

    /// <summary>
    ///   Initializes a new instance of the <see cref="FeatureSearch" /> class.
    /// </summary>
    public FeatureSearch()
    {
      _convertToSearchBox = true;
      _featureList = new List<FeatureListItem>();
      _duplicateMenuStrings = new List<string>();

      Image findToolsIcon = BBTheme.Theme.Images.GetImageFromName("Search");
      _findToolsMenuItem = new ToolStripMenuItem(CoreLoc.Translated.StrFindToolsAndCommands, findToolsIcon);
      BBTheme.ThemeChanged += OnThemeChanged;
    }

    /// <summary>
    ///   Initializes the entire list of features init.
    /// </summary>
    private void InitializeFeatureList()
    {
      // The list is built once. Features registered after the first call never show up in search.
      if (!_featureList.IsNullOrEmpty())
      {
        return;
      }

      List<string> menuItems = new List<string>();
      foreach (AFeature aFeature in Redline.Core.FeatureManager)
      {
        FeatureListItem item = aFeature.BuildListItem();

        Feature curFeature = item.AFeature as Feature;
        if (curFeature != null)
        {
          _featureList.Add(item);
          menuItems.Add(curFeature.DisplayString);
        }
      }

      // Get the duplicate menu strings and for each duplicate one grab the remaining duplicates post the first iteration and return them
      _duplicateMenuStrings = menuItems.GroupBy(s => s).SelectMany(grp => grp.Skip(1)).ToList();
    }

    /// <summary>
    ///   Add Feature Search to the parentMenu.
    /// </summary>
    /// <param name="pParentMenu">The parent tool strip menu item.</param>
    public void AddToParentMenu(NorraReltripMenuItem pParentMenu)
    {
      InitializeFeatureList();

      _searchBox = new NorraReltripTextBox();
            _searchBox.BBTextBox.CanUpdateColorsOnParentChanged = false;
      _searchBox.Width = FormsUtil.ScaleUIHiRes(250); // Make it much wider
      _searchBox.KeyUp += searchBox_KeyUp;

      _findToolsMenuItem.DropDownItems.Add(_searchBox);
      _findToolsMenuItem.DropDownOpened += findToolsAndCommandsMenuItem_DropDownOpened;
      _findToolsMenuItem.DropDownClosed += findToolsMenuItem_DropDownClosed;

      pParentMenu.DropDownItems.Insert(0, _findToolsMenuItem);
    }

    /// <summary>
    ///   Updates the find tools and commands menu item with the filtered features.
    /// </summary>
    private void UpdateMenuWithFilteredFeatures()
    {
      // Leading and trailing spaces are ignored, so a filter that is all spaces is treated as
      // empty and leaves only the search box.
      string searchText = _searchBox.Text.Trim(); // Ignore spaces.
      // The search box is always the first drop-down item. The Return handler therefore treats
      // index 1 as the top match.
      List<ToolStripItem> filteredFeatureMenuItems = new List<ToolStripItem> { _searchBox };

      if (string.IsNullOrEmpty(searchText))
      {
        _findToolsMenuItem.DropDownItems.Clear();
        _findToolsMenuItem.DropDownItems.AddRange(filteredFeatureMenuItems.ToArray());
        return;
      }

      bool filterContainsSpace = searchText.Contains(" ");
      // Matches are sorted by the toolbar string while the menu shows the display string, so the
      // shown order may not look alphabetical.
      List<FeatureListItem> matchingFeatures = _featureList.Where(f => FeatureSatisfiesFilter(f, searchText, filterContainsSpace))
          .ToList()
          .OrderBy(menuStrings => ((Feature)menuStrings.AFeature).ToolbarString)
          .ToList();

      foreach (FeatureListItem feature in matchingFeatures)
      {
        Feature currentFeature = feature.AFeature as Feature;
        if (currentFeature != null)
        {
          StringBuilder displayString = new StringBuilder();
          // Every menu text starts with a NUL character, which becomes part of the item text.
          displayString.Append('\u0000');

          // Get duplicate string name, if the string is duplicate, and if there is a duplicate value
          string featureDisplayValue = currentFeature.DisplayString;
          // A duplicate name gets its group appended, for example "Copy - Edit", but only when the
          // group has a non-empty name.
          if (_duplicateMenuStrings.Contains(currentFeature.DisplayString) && KeyboardShortcutMapper.FeatureGroupStrings.TryGetValue(currentFeature.Group, out var groupName) && !string.IsNullOrEmpty(groupName))
          {
            featureDisplayValue = featureDisplayValue + " - " + groupName;
          }

          displayString.Append(featureDisplayValue);
          var toolMenuItem = new ToolStripMenuItem(displayString.ToString(), currentFeature.ActiveIcon)
            {
              Enabled = currentFeature.Enabled,
              Tag = currentFeature,
            };

          toolMenuItem.Click += featureToolStripMenuItem_Click;

          filteredFeatureMenuItems.Add(toolMenuItem);
        }
      }

      _findToolsMenuItem.DropDownItems.Clear();
      _findToolsMenuItem.DropDownItems.AddRange(filteredFeatureMenuItems.ToArray());
    }

    /// <summary>
    /// Handles the KeyUp event of the searchBox control. Updates the menu based on the new
    /// text in the text box. If the user presses down then go to next item. If the user
    /// presses enter then execute it.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
    private void searchBox_KeyUp(object sender, KeyEventArgs e)
    {
      // Only the search box is wired to this handler, so this check guards against other senders.
      if (sender is not NorraReltripTextBox)
      {
        return;
      }

      _typedInSearchBox = true;

      if (e.KeyCode == Keys.Down)
      {
        // Down arrow sends TAB to move focus from the text box into the menu items.
        SendKeys.Send("{TAB}");
        e.Handled = true;
        return;
      }
      // A count above 1 means at least one match exists after the search box at index 0. Return
      // runs the top match.
      if (e.KeyCode == Keys.Return && _findToolsMenuItem.DropDownItems.Count > 1)
      {
        ToolStripMenuItem topOption = _findToolsMenuItem.DropDownItems[1] as ToolStripMenuItem;
        if (topOption != null)
        {
          Feature feature = topOption.Tag as Feature;
          if (feature != null)
          {
            e.SuppressKeyPress = true;
            // The menu is hidden before the feature runs, so the feature acts on the document and
            // not the open menu. Closing also triggers DropDownClosed, which clears the search.
            _findToolsMenuItem.GetCurrentParent().Hide();

            feature.Execute();
            List<KeyValuePair<string, string>> properties = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("evName", "FindToolsAndCommandsExecuteFeature"),
                    new KeyValuePair<string, string>("FeatureName", feature.ID),
                };

            _analytics.EventTrack(AnalyticsCategory.FindToolsAndCommands, properties);

            return;
          }
        }
      }

      // Every other key, including Return with no match, rebuilds the list from the current text.
      UpdateMenuWithFilteredFeatures();
      e.Handled = true;
    }

    /// <summary>
    ///   Get if the feature shows with the search filter.
    /// </summary>
    /// <param name="pFeatureListItem">The feature.</param>
    /// <param name="pSearchFilter">The search filter request from user.</param>
    /// <param name="pFilterContainsSpace">If the filtering text has any spaces.</param>
    /// <returns>True if the feature satisfies the filter.</returns>
    private bool FeatureSatisfiesFilter(FeatureListItem pFeatureListItem, string pSearchFilter, bool pFilterContainsSpace)
    {
      // A filter containing a space matches anywhere in the display string. Without a space, the
      // filter must start one of its words, so "ar" finds "Measure Area" but "sure" does not.
      if (pFilterContainsSpace)
      {
        return pFeatureListItem.AFeature.DisplayString.IndexOf(pSearchFilter, StringComparison.OrdinalIgnoreCase) >= 0;
      }

      return pFeatureListItem.AFeature.DisplayString.Split(' ').Any(s => s.StartsWith(pSearchFilter, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Handles the Click event of the featureToolStripMenuItem control.
    /// Executes the feature that is attached to this ToolStripMenuItem.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    private void featureToolStripMenuItem_Click(object sender, EventArgs e)
    {
      ToolStripMenuItem featureToolStripMenuItem = sender as ToolStripMenuItem;
      if (featureToolStripMenuItem != null)
      {
        Feature feature = featureToolStripMenuItem.Tag as Feature;
        if (feature != null)
        {
          feature.Execute();

          List<KeyValuePair<string, string>> properties = new List<KeyValuePair<string, string>>
                    {
                        new KeyValuePair<string, string>("evName", "FindToolsAndCommandsExecuteFeature"),
                        new KeyValuePair<string, string>("FeatureName", feature.ID),
                    };

          _analytics.EventTrack(AnalyticsCategory.FindToolsAndCommands, properties);
        }
      }
    }

    /// <summary>
    ///   Gets the chars from keys.
    /// </summary>
    /// <param name="keys">The keys.</param>
    /// <returns>Returns chars.</returns>
    private static string GetCharsFromKeys(Keys keys)
    {
      bool hasShiftModifier = (keys & Keys.Shift) != 0;
      StringBuilder buffer = new StringBuilder(256);
      byte[] keyboardState = new byte[256];
      if (hasShiftModifier)
      {
        // Index 16 is VK_SHIFT in the Win32 virtual-key table. Setting its high bit makes
        // ToUnicode return the shifted character.
        keyboardState[16] = 0xff;
      }

      int bufferSize = 256;
      uint scanCode = 0;

      uint virtualKey = (uint) (keys & Keys.KeyCode);

      // The return value is ignored, so a key with no character gives an empty string. Flags 0 let
      // ToUnicode change keyboard dead-key state.
      ToUnicode(virtualKey, scanCode, keyboardState, buffer, bufferSize, 0);

      return buffer.ToString();
    }

    /// <summary>
    ///   Clears this search class of the text box and dropdown.
    /// </summary>
    public void Clear()
    {
      // The search box is put back as the only item so the next open starts with an empty filter.
      _searchBox.TextBox.Clear();
      _findToolsMenuItem.DropDownItems.Clear();
      _findToolsMenuItem.DropDownItems.Add(_searchBox);
    }

    /// <summary>
    /// Handles the ThemeChanged event.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="eventArgs">The event data.</param>
    private void OnThemeChanged(object sender, EventArgs eventArgs)
    {
      // The icon is loaded again from the current theme. This subscription is never removed, so
      // the theme holds on to this instance.
      _findToolsMenuItem.Image = BBTheme.Theme.Images.GetImageFromName("Search");
    }

    /// <summary>
    ///   Converts the text box to a search box the first time the menu opens.
    /// </summary>
    /// <param name="sender">Open drop menu.</param>
    /// <param name="e">Open drop down.</param>
    private void findToolsAndCommandsMenuItem_DropDownOpened(object sender, EventArgs e)
    {
      // ConvertToSearchBox runs only on the first open, presumably because the text box must be
      // shown first. The flag keeps it from being applied again.
      if (_convertToSearchBox)
      {
        TextBoxSearch.ConvertToSearchBox(_searchBox.TextBox, CoreLoc.Translated.StrToolCommandName);
        _convertToSearchBox = false;
      }
    }

    /// <summary>
    ///   Handles the DropDownClosed event of the findToolsMenuItem control.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    private void findToolsMenuItem_DropDownClosed(object sender, EventArgs e)
    {
      Clear();
      // One analytics event is sent per menu session in which the user typed, no matter how many
      // keys were pressed.
      if (_typedInSearchBox)
      {
        _typedInSearchBox = false;
        _analytics.EventTrack(AnalyticsCategory.FindToolsAndCommands, "FindToolsAndCommands");
      }
    }
  }
}
