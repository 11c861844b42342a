using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DradeZa;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI.Bar;

namespace Mirilix.Framework.User
{
  /// <summary>
  /// Represents a set of <see cref="Feature"/> objects user would be allowed to execute. Automatically builds menus
  /// items, buttons, etc. from the items provided.
  /// </summary>
  public class FeatureGroup : AFeature
  {
    #region Variables

    private string[] m_aElements;
    private int[] m_aSeparatorLocations;
    private List<ButtonDropDown> m_aDropDowns;

    #endregion

    /// <summary>
    /// A group is never locked, and it holds only member feature IDs; each ID is resolved through
    /// the FeatureManager at build time, so members added or locked later are reflected in menus
    /// built afterwards.
    /// </summary>
    internal FeatureGroup(string pID, string pDisplayString, Bitmap pIcon, Bitmap pIconDark, params string[] pFeatures) : base(pID, pDisplayString, false, pIcon, pIconDark)
    {
      m_aElements = pFeatures;
      m_aSeparatorLocations = null;
    }

    /// <summary>
    /// Returns a <see cref="ButtonBarDropDown"/> preconfigured for use in the ribbon bar and added to this <see
    /// cref="FeatureGroup"/>'s element list.
    /// </summary>
    public ButtonBarDropDown BuildBarDropDown()
    {
      return BuildBarDropDown(null, false);
    }

    /// <summary>
    /// Returns a <see cref="ButtonBarDropDown"/> preconfigured for use in the ribbon bar and added to this <see
    /// cref="FeatureGroup"/>'s element list.
    /// </summary>
    /// <param name="pParameter">An object that should be passed as a parameter when the feature is invoked by way of
    /// the resulting drop down menu item.</param>
    /// <param name="pAllowInvisible">A flag indicating whether or not the drop down menu item should be
    /// visible.</param>
    public ButtonBarDropDown BuildBarDropDown(object pParameter, bool pAllowInvisible)
    {
      // With no member IDs the result is an empty drop-down rather than null. This drop-down is
      // not stored, so later SetEnabled and SetChecked calls do not reach it.
      ButtonBarDropDown buttonBarDropDown = new ButtonBarDropDown();
      if (m_aElements != null)
      {
        FeatureManager fm = Redline.Core.FeatureManager;
        List<ToolStripItem> items = new List<ToolStripItem>();
        for (int i = 0; i < m_aElements.Length; i++)
        {
          // A separator position is a member index, and the separator goes before that member. For
          // positions {2} and members A, B, C the order is A, B, separator, C. The check runs
          // before the lock test, so a separator stays in place even when the member after it is
          // locked.
          if (m_aSeparatorLocations != null && Array.IndexOf(m_aSeparatorLocations, i) >= 0)
            items.Add(new ToolStripSeparator());
          string id = m_aElements[i];
          // Each ID must name a registered feature, because the result is used with no null check.
          Feature ft = fm[id];
          // Locked members are left out of the menu entirely, not shown disabled.
          if (!ft.Locked)
          {
            // Each call builds a fresh menu item registered with the member feature, so every
            // drop-down owns separate items.
            ToolStripMenuItem item = pAllowInvisible ? ft.BuildMenuItemAllowInvisible(pParameter) : ft.BuildMenuItem(pParameter);
            items.Add(item);
          }
        }
        buttonBarDropDown.Items.AddRange(items.ToArray());
      }
      return buttonBarDropDown;
    }

    /// <summary>
    /// Returns a <see cref="ButtonDropDown"/> preconfigured for use in the application's ribbon bar and added to this
    /// <see cref="FeatureGroup"/>'s element list.
    /// </summary>
    /// <param name="pLargeImage">An <see cref="Image"/> representing the <see cref="Feature"/> on a button.</param>
    public ButtonDropDown BuildBarButtonDropDown(Image pLargeImage)
    {
      return BuildBarButtonDropDown(DisplayString, null, false, pLargeImage);
    }

    /// <summary>
    /// Returns a <see cref="ButtonDropDown"/> preconfigured for use in the application's ribbon bar and added to this
    /// <see cref="FeatureGroup"/>'s element list.
    /// </summary>
    /// <param name="pLargeImage">An <see cref="Image"/> representing the <see cref="Feature"/> on a button.</param>
    /// <param name="pParameter">An object that should be passed as a parameter when the feature is invoked by way of
    /// the resulting drop down menu item.</param>
    /// <param name="pAllowInvisible">A flag indicating whether or not the drop down menu item should be
    /// visible.</param>
    public ButtonDropDown BuildBarButtonDropDown(string pDisplayString, object pParameter, bool pAllowInvisible, Image pLargeImage)
    {
      // Only drop-downs built by this method are tracked, and only these follow later enabled and
      // check changes.
      if (m_aDropDowns == null)
        m_aDropDowns = new List<ButtonDropDown>();
      ButtonDropDown item = new ButtonDropDown(m_sID, pDisplayString, (Image)pLargeImage);
      if (m_aElements != null)
      {
        FeatureManager fm = Redline.Core.FeatureManager;
        List<ToolStripItem> items = new List<ToolStripItem>();
        for (int i = 0; i < m_aElements.Length; i++)
        {
          if (m_aSeparatorLocations != null && Array.IndexOf(m_aSeparatorLocations, i) >= 0)
            items.Add(new ToolStripSeparator());
          string id = m_aElements[i];
          Feature ft = fm[id];
          if (!ft.Locked)
          {
            ToolStripMenuItem menuItem = pAllowInvisible ? ft.BuildMenuItemAllowInvisible(pParameter) : ft.BuildMenuItem(pParameter);
            items.Add(menuItem);
          }
        }
        item.DropDown.Items.AddRange(items.ToArray());
      }
      m_aDropDowns.Add(item);
      // A new drop-down copies the group's current disabled state; its check state stays at the
      // default until the next change.
      if (!m_bEnabled)
        item.Enabled = false;
      return item;
    }

    protected override ToolStripMenuItem BuildMenuItem(string pDisplayString, object pParameter, bool pAllowInvisible)
    {
      // The base item becomes a submenu that holds one entry for each unlocked member, in the same
      // order and with the same separator rules as the ribbon drop-downs.
      ToolStripMenuItem rMenuItem = base.BuildMenuItem(pDisplayString, pParameter, pAllowInvisible);
      if (m_aElements != null)
      {
        FeatureManager fm = Redline.Core.FeatureManager;
        List<ToolStripItem> items = new List<ToolStripItem>();
        for (int i = 0; i < m_aElements.Length; i++)
        {
          if (m_aSeparatorLocations != null && Array.IndexOf(m_aSeparatorLocations, i) >= 0)
            items.Add(new ToolStripSeparator());
          string id = m_aElements[i];
          Feature ft = fm[id];
          if (!ft.Locked)
          {
            ToolStripMenuItem item = pAllowInvisible ? ft.BuildMenuItemAllowInvisible(pParameter) : ft.BuildMenuItem(pParameter);
            items.Add(item);
          }
        }
        rMenuItem.DropDownItems.AddRange(items.ToArray());
      }
      return rMenuItem;
    }

    /// <summary>
    /// Replaces any earlier positions; passing nothing stores an empty array, so no separators are
    /// added. Only menus built afterwards use the new positions.
    /// </summary>
    public void SetSeparatorLocations(params int[] pLocations)
    {
      m_aSeparatorLocations = pLocations;
    }

    public override bool Free(ToolStripItem pItem)
    {
      // Members are released only when the base class owned the item; the submenu is then cleared
      // so the released entries are not left behind.
      if (base.Free(pItem))
      {
        ToolStripMenuItem item = pItem as ToolStripMenuItem;
        if (item != null && m_aElements != null)
        {
          FeatureManager fm = Redline.Core.FeatureManager;
          int j = 0;
          for (int i = 0; i < m_aElements.Length; i++)
          {
            while (j < item.DropDownItems.Count && item.DropDownItems[j] is ToolStripSeparator)
              j++;
            if (j < item.DropDownItems.Count && fm[m_aElements[i]].Free(item.DropDownItems[j]))
              j++;
          }
          item.DropDownItems.Clear();
        }
        return true;
      }
      return false;
    }

    protected internal override void SetEnabled(bool pEnabled)
    {
      // Enabling or disabling the group also changes every member feature, which updates the
      // members' own buttons and menu items wherever they appear.
      base.SetEnabled(pEnabled);
      if (m_aElements != null)
      {
        FeatureManager fm = Redline.Core.FeatureManager;
        foreach (string id in m_aElements)
          fm[id].Enabled = pEnabled;
      }
      if (m_aDropDowns != null)
      {
        foreach (ButtonDropDown dropDown in m_aDropDowns)
          dropDown.Enabled = pEnabled;
      }
    }

    /// <summary>
    /// Check state is not passed on to members; only the group's tracked drop-downs show it.
    /// </summary>
    protected override void SetChecked(bool pChecked)
    {
      base.SetChecked(pChecked);
      if (m_aDropDowns != null)
      {
        foreach (ButtonDropDown dropDown in m_aDropDowns)
          dropDown.Checked = pChecked;
      }
    }

    protected override void SetCheckState(CheckState pCheckState)
    {
      base.SetCheckState(pCheckState);
      if (m_aDropDowns != null)
      {
        foreach (ButtonDropDown dropDown in m_aDropDowns)
          dropDown.CheckState = pCheckState;
      }
    }
  }
}
