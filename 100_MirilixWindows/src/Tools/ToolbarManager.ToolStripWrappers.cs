using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.UI.Support;
using DradeZa;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Entitlement;
using Mirilix.Windows.Popover;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Dock;
using Mirilix.Redline.Dock;

namespace Mirilix.Windows.Tools;

using Redline = Mirilix.Framework.Redline;

public partial class ToolbarManager
{
    private class ToolbarComparer : IComparer<Toolbar>
    {
        /// <summary>
        /// Orders toolbars top-to-bottom, then left-to-right, by the current location of their
        /// strips.
        /// </summary>
        public int Compare(Toolbar pToolbar1, Toolbar pToolbar2)
        {
            ToolStrip toolStrip = pToolbar1.ToolStrip;
            ToolStrip toolStrip2 = pToolbar2.ToolStrip;
            int y = toolStrip.Location.Y;
            int y2 = toolStrip2.Location.Y;
            if (y < y2)
            {
                return -1;
            }
            if (y > y2)
            {
                return 1;
            }
            int x = toolStrip.Location.X;
            int x2 = toolStrip2.Location.X;
            if (x < x2)
            {
                return -1;
            }
            if (x > x2)
            {
                return 1;
            }
            return 0;
        }
    }

    private class ToolStripPanelWrapper
    {
        private ToolStripPanel m_oPanel;

        private Dictionary<int, ToolStripRowWrapper> m_oRowHash;

        public ToolStripPanelWrapper(ToolStripPanel pPanel)
        {
            m_oPanel = pPanel;
            m_oRowHash = new Dictionary<int, ToolStripRowWrapper>();
        }

        public void LoadFromSelf()
        {
            foreach (Control control in m_oPanel.Controls)
            {
                // Menu and status strips stay where they are; only ordinary tool strips are
                // regrouped.
                if (control is ToolStrip && !(control is MenuStrip) && !(control is StatusStrip))
                {
                    ToolStrip toolStrip = control as ToolStrip;
                    Add(toolStrip, toolStrip.Location, toolStrip.Visible);
                }
            }
        }

        public void Add(ToolStrip pToolStrip, Point pLocation, bool pVisible)
        {
            // Strips are grouped into rows by their exact Y on horizontal panels and exact X on
            // vertical ones. Strips whose coordinates differ by even one pixel end up in separate
            // rows. Fill and None panels put everything in row 0.
            int key = 0;
            switch (m_oPanel.Dock)
            {
                case DockStyle.Bottom:
                case DockStyle.Top:
                    key = pLocation.Y;
                    break;
                case DockStyle.Left:
                case DockStyle.Right:
                    key = pLocation.X;
                    break;
            }
            if (!m_oRowHash.TryGetValue(key, out var value))
            {
                value = new ToolStripRowWrapper(key);
                m_oRowHash.Add(key, value);
            }
            value.Add(new ToolStripWrapper(pToolStrip, pLocation, pVisible));
        }

        /// <summary>
        /// Lays the collected strips back into the panel row by row. Rows go in ascending offset
        /// order, and strips within a row go top-to-bottom, then left-to-right. Hidden strips are
        /// not joined; they only get a location and a side tag. For a Fill or None panel, only
        /// visibility is applied and nothing is placed.
        /// </summary>
        public void Join(bool pAllowYOffsetUpdating, bool pMigrateFromMenuBar)
        {
            List<ToolStripRowWrapper> list = new List<ToolStripRowWrapper>(m_oRowHash.Values);
            list.Sort(new ToolStripRowWrapperComparer());
            int rowIndex = 0;
            int nextRowOffset = -1;
            int offsetShift = 0;
            if (pMigrateFromMenuBar && m_oPanel.Dock == DockStyle.Top)
            {
                int minOffset = int.MaxValue;
                foreach (ToolStripRowWrapper item in list)
                {
                    if (item.Offset < minOffset)
                    {
                        minOffset = item.Offset;
                    }
                }
                // When migrating from the menu bar on a top panel, all offsets are shifted so the
                // smallest one becomes zero. That closes the gap the menu bar used to fill. With
                // offsets 24 and 49, the shift is -24.
                offsetShift = -minOffset;
            }
            foreach (ToolStripRowWrapper item2 in list)
            {
                item2.Sort();
                List<ToolStripWrapper> toolStrips = item2.ToolStrips;
                // Starting position within a row. It is replaced by the panel's row margin for
                // every dock side except Fill and None.
                int position = 3;
                // Each row is pushed down by its index plus one, so rows that were stored at close
                // offsets stay apart. For example, the third row stored at 50 is requested at 50 +
                // 2 + 1 = 53 before snapping.
                int rowOffset = item2.Offset + rowIndex + 1;
                switch (m_oPanel.Dock)
                {
                    case DockStyle.Bottom:
                        position = m_oPanel.RowMargin.Left;
                        break;
                    case DockStyle.Top:
                        position = m_oPanel.RowMargin.Left;
                        rowOffset += offsetShift;
                        break;
                    case DockStyle.Left:
                    case DockStyle.Right:
                        position = m_oPanel.RowMargin.Top;
                        break;
                }
                if (nextRowOffset == -1)
                {
                    nextRowOffset = rowOffset;
                }
                if (pAllowYOffsetUpdating)
                {
                    // With offset updating on, the stored offset is ignored. Each row starts where
                    // the previous one ended, advanced by the first strip's height (or width on a
                    // vertical panel).
                    rowOffset = nextRowOffset;
                }
                for (int i = 0; i < toolStrips.Count; i++)
                {
                    ToolStrip toolStrip = toolStrips[i].ToolStrip;
                    if (toolStrip.Visible != toolStrips[i].Visible)
                    {
                        toolStrip.Visible = toolStrips[i].Visible;
                    }
                    switch (m_oPanel.Dock)
                    {
                        case DockStyle.Bottom:
                        case DockStyle.Top:
                            if (m_oPanel.Rows.Length != 0)
                            {
                                int height = m_oPanel.Rows[0].Bounds.Height;
                                // Snaps the row offset to a whole number of row heights so strips
                                // land on a real row. For example, with a 25 px row, an offset of
                                // 38 becomes round(1.52) * 25 = 50. The float is widened to
                                // double, so Math.Round rounds exact halves to even: 12.5 / 25 =
                                // 0.5 gives 0.
                                rowOffset = (int)Math.Round((float)rowOffset / (float)height) * height;
                            }
                            if (toolStrip.Visible)
                            {
                                m_oPanel.Join(toolStrip, position, rowOffset);
                                position += toolStrip.Width;
                            }
                            else
                            {
                                toolStrip.Location = new Point(position, rowOffset);
                                // Records which side a hidden strip belongs to, so it can be
                                // docked there again when shown.
                                toolStrip.Tag = ((m_oPanel.Dock != DockStyle.Top) ? BOTTOM_TAG : TOP_TAG);
                            }
                            break;
                        case DockStyle.Left:
                        case DockStyle.Right:
                            if (toolStrip.Visible)
                            {
                                // On a vertical panel the row offset is the X coordinate and the
                                // running position is Y, so the arguments are swapped compared
                                // with the horizontal case.
                                m_oPanel.Join(toolStrip, rowOffset, position);
                                position += toolStrip.Height;
                            }
                            else
                            {
                                toolStrip.Location = new Point(rowOffset, position);
                                toolStrip.Tag = ((m_oPanel.Dock != DockStyle.Left) ? RIGHT_TAG : LEFT_TAG);
                            }
                            break;
                    }
                }
                if (pAllowYOffsetUpdating && toolStrips.Count > 0)
                {
                    switch (m_oPanel.Dock)
                    {
                        case DockStyle.Bottom:
                        case DockStyle.Top:
                            nextRowOffset += toolStrips[0].ToolStrip.Height;
                            break;
                        case DockStyle.Left:
                        case DockStyle.Right:
                            nextRowOffset += toolStrips[0].ToolStrip.Width;
                            break;
                    }
                }
                rowIndex++;
            }
        }
    }

    private class ToolStripRowWrapper
    {
        private int m_iOffset;

        private List<ToolStripWrapper> m_oToolStrips;

        public List<ToolStripWrapper> ToolStrips => m_oToolStrips;

        public int Offset => m_iOffset;

        public ToolStripRowWrapper(int pOffset)
        {
            m_iOffset = pOffset;
            m_oToolStrips = new List<ToolStripWrapper>();
        }

        public void Add(ToolStripWrapper pToolStrip)
        {
            m_oToolStrips.Add(pToolStrip);
        }

        public void Sort()
        {
            m_oToolStrips.Sort(new ToolStripWrapperComparer());
        }
    }

    private class ToolStripRowWrapperComparer : IComparer<ToolStripRowWrapper>
    {
        public int Compare(ToolStripRowWrapper x, ToolStripRowWrapper y)
        {
            int offset = x.Offset;
            int offset2 = y.Offset;
            if (offset < offset2)
            {
                return -1;
            }
            if (offset > offset2)
            {
                return 1;
            }
            return 0;
        }
    }

    private class ToolStripWrapper
    {
        private ToolStrip m_oToolStrip;

        private Point m_oLocation;

        private bool m_bVisible;

        public ToolStrip ToolStrip => m_oToolStrip;

        public Point Location => m_oLocation;

        public bool Visible => m_bVisible;

        public ToolStripWrapper(ToolStrip pToolStrip, Point pLocation, bool pVisible)
        {
            m_oToolStrip = pToolStrip;
            m_oLocation = pLocation;
            m_bVisible = pVisible;
        }
    }

    private class ToolStripWrapperComparer : IComparer<ToolStripWrapper>
    {
        public int Compare(ToolStripWrapper x, ToolStripWrapper y)
        {
            int y2 = x.Location.Y;
            int y3 = y.Location.Y;
            if (y2 < y3)
            {
                return -1;
            }
            if (y2 > y3)
            {
                return 1;
            }
            int x2 = x.Location.X;
            int x3 = y.Location.X;
            if (x2 < x3)
            {
                return -1;
            }
            if (x2 > x3)
            {
                return 1;
            }
            return 0;
        }
    }

#if REPEATED_DECLARATION
    public const string CATEGORY_EDIT = "Edit";

    private Dictionary<ToolbarButtonEnu, ToolStripDropDownButton> m_oToolStripDropDownButtons;

    private NorraReltripSplitToggleButton _ToggleSyncSplitButton;

    private readonly IWinDMSManager _dmsManager;

    public PopoverViewModel Popover { get; set; }
#endif

    private void SetupToggleSyncButton()
    {
        _ToggleSyncSplitButton = new NorraReltripSplitToggleButton(CoreLoc.Translated.StrFeatureToggleSync, "SynchronizeViews", "");
        _ToggleSyncSplitButton.ButtonClick += delegate
        {
            Revu.Application.ToggleSync();
        };
        _ToggleSyncSplitButton.DropDown.ImageScalingSize = FormsUtil.ImageScalingSize;
        _ToggleSyncSplitButton.DropDownItems.AddRange(new NorraReltripMenuItem[2]
        {
        new NorraReltripMenuItem(CoreLoc.Translated.StrDocument, delegate
        {
            // Changing the sync mode refreshes every view so it takes effect at once.
            APreferences.Keg.SynchronizeViewsMode = APreferences.SynchronizeViewsModeEnum.Document;
            Redline.Core.DoViewRefresh();
        }),
        new NorraReltripMenuItem(CoreLoc.Translated.StrPage, delegate
        {
            APreferences.Keg.SynchronizeViewsMode = APreferences.SynchronizeViewsModeEnum.Page;
            Redline.Core.DoViewRefresh();
        })
        });
        // The category is the same value as CATEGORY_EDIT.
        InitializeItem("Edit", _ToggleSyncSplitButton, "Toggle.Sync", CoreLoc.Translated.StrFeatureToggleSync);
    }

    private void RefreshDocSyncButton()
    {
        // Must run after SetupToggleSyncButton. It relies on the drop-down order built there: item
        // 0 is Document and item 1 is Page.
        _ToggleSyncSplitButton.Checked = APreferences.Keg.SynchronizeViews;
        if (_ToggleSyncSplitButton.DropDownItems[0] is NorraReltripMenuItem norraReltripMenuItem)
        {
            norraReltripMenuItem.Checked = APreferences.Keg.SynchronizeViewsMode == APreferences.SynchronizeViewsModeEnum.Document;
        }
        if (_ToggleSyncSplitButton.DropDownItems[1] is NorraReltripMenuItem norraReltripMenuItem2)
        {
            norraReltripMenuItem2.Checked = APreferences.Keg.SynchronizeViewsMode == APreferences.SynchronizeViewsModeEnum.Page;
        }
    }

    public class ToolBarMenuItem
    {
        public Toolbar Toolbar;

        public EventHandler EventHandler;

        public bool IsChecked { get; set; }

        public string FeatureKey { get; set; }
    }

    private static readonly string LOCK_PDFA = "PDFA";

    private static readonly string UNLOCK = "Unlock";

    private static readonly string LOCK_RED = "LockRed";

    private static readonly string LOCK_BLUE = "LockBlue";

    private static readonly string LOCK = "Lock";

    private void ComboBoxDMS_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (sender is BBDropDown bBDropDown)
        {
            // A selected item that is not an ADMSConfig clears the active configuration.
            // Redline.Core may not exist yet, so the refresh is optional.
            _dmsManager.ActiveDMSConfig = bBDropDown.SelectedItem as ADMSConfig;
            Redline.Core?.RefreshDisplay();
        }
    }

    public void UpdateColorPalettes()
    {
        // Does nothing until the drop-down button map has been built. Buttons other than fill,
        // line and text colour are ignored.
        if (m_oToolStripDropDownButtons == null)
        {
            return;
        }
        foreach (KeyValuePair<ToolbarButtonEnu, ToolStripDropDownButton> oToolStripDropDownButton in m_oToolStripDropDownButtons)
        {
            switch (oToolStripDropDownButton.Key)
            {
                case ToolbarButtonEnu.FillColor:
                    UpdateColorsIfChanged(oToolStripDropDownButton.Value, ColorSources.Fill, allowTransparent: true);
                    break;
                case ToolbarButtonEnu.LineColor:
                    UpdateColorsIfChanged(oToolStripDropDownButton.Value, ColorSources.Line, allowTransparent: false);
                    break;
                case ToolbarButtonEnu.TextColor:
                    UpdateColorsIfChanged(oToolStripDropDownButton.Value, ColorSources.Text, allowTransparent: false);
                    break;
            }
        }
    }

    private void UpdateColorsIfChanged(ToolStripDropDownButton button, IEnumerable<System.Windows.Media.Color> colorSource, bool allowTransparent)
    {
        // The drop-down is replaced only when the palette kind changes: a null source means the
        // default palette, a non-null one means a custom palette. Otherwise the existing picker
        // and its state are kept.
        if (button.DropDown is BBColorPickerDropDown bBColorPickerDropDown && ((bBColorPickerDropDown.HasCustomPalette && colorSource == null) || (!bBColorPickerDropDown.HasCustomPalette && colorSource != null)))
        {
            button.DropDown = new BBColorPickerDropDown(colorSource)
            {
                AllowTransparent = allowTransparent,
                ShowEyeDropper = true
            };
        }
    }

    public Rectangle GetDarkModeButtonBounds()
    {
        Rectangle result = default(Rectangle);
        AToolbarItem navbarRightButtons = GetNavbarRightButtons("View.InvertColors");
        if (navbarRightButtons != null && navbarRightButtons.TItems.Any())
        {
            // Picks the first item whose on-screen bounds are not on the zero X or Y line. A zero
            // coordinate is taken to mean the item is not laid out on screen.
            KeyValuePair<Toolbar, ToolStripItem> keyValuePair = navbarRightButtons.TItems.FirstOrDefault((KeyValuePair<Toolbar, ToolStripItem> x) => x.Value?.AccessibilityObject?.Bounds.X != 0 && x.Value?.AccessibilityObject?.Bounds.Y != 0);
            AccessibleObject accessibleObject = keyValuePair.Value?.AccessibilityObject;
            if (accessibleObject != null)
            {
                result = accessibleObject.Bounds;
            }
        }
        return result;
    }

    public Rectangle GetMarkupListButtonBounds()
    {
        Rectangle result = default(Rectangle);
        DockTab dockTab = Redline.Core.DockTabs["Markups"];
        if (dockTab != null && dockTab.Key == "Markups" && dockTab.AccessibilityObject != null)
        {
            DockTabHeader dockTabHeader = dockTab.Header as DockTabHeader;
            // A header that is hidden from the user yields empty bounds, so the popover is not
            // shown.
            if (!dockTabHeader.IsControlVisibleToUser())
            {
                return result;
            }
            result = dockTabHeader.AccessibilityObject.Bounds;
        }
        return result;
    }

    public void UserClickedFeatureWithDisabledPopoverFeatureFlag(PopoverViewModel.PopoverType popoverType)
    {
        this.Popover?.UserClickedFeatureWithDisabledPopoverFeatureFlag(popoverType);
    }

    public void ClosePopoverWhenUserClicksFeature(PopoverViewModel.PopoverType popoverType)
    {
        // Only closes when the clicked feature is the one the popover describes.
        if (this.Popover != null && popoverType == this.Popover.PopoverFeatureType)
        {
            this.Popover.ClosePopoverWhenUserClicksFeature();
        }
    }

    public void UpdatePopoverPosition(Rectangle rectangle)
    {
        this.Popover?.UpdatePopoverPosition(rectangle);
    }

    public void ClosePopover(PopoverViewModel.PopoverType type = PopoverViewModel.PopoverType.All)
    {
        // The default All closes whatever popover is visible. A specific type closes it only if
        // that popover is showing.
        if (this.Popover != null && this.Popover.IsVisible && (type == PopoverViewModel.PopoverType.All || type == this.Popover.PopoverFeatureType))
        {
            this.Popover.ClosePopoverByRevu();
        }
    }

    /// <summary>
    /// Reads Popover without a null check, so Popover must be set before this is called. The same
    /// holds for ShowPopover.
    /// </summary>
    public bool PopoverIsDisplayed()
    {
        bool result = false;
        if (this.Popover.IsVisible)
        {
            result = true;
        }
        return result;
    }

    public void ShowDarkModePopover()
    {
        Rectangle darkModeButtonBounds = GetDarkModeButtonBounds();
        ShowPopover(isVisible: true, CoreLoc.Translated.StrEyeStrain, CoreLoc.Translated.StrDarkModeDescription, CoreLoc.Regional.StrDarkModeSupportUrl, darkModeButtonBounds, PopoverViewModel.PopoverType.DarkMode, PopoverViewModel.PopoverTriangleType.TopOrBottom);
    }

    public void ShowMarkupsListPopover()
    {
        Rectangle markupListButtonBounds = GetMarkupListButtonBounds();
        ShowPopover(isVisible: true, CoreLoc.Translated.StrManageYourMarkups, CoreLoc.Translated.StrMarkupListDescription, CoreLoc.Regional.StrMarkupListSupportUrl, markupListButtonBounds, PopoverViewModel.PopoverType.MarkupList, PopoverViewModel.PopoverTriangleType.LeftOrRight);
    }

    public void ShowPopover(bool isVisible, string popoverTitle, string bodyText, string urlLink, Rectangle rectangle, PopoverViewModel.PopoverType popoverType, PopoverViewModel.PopoverTriangleType popoverTriangleType)
    {
        // Each popover type is shown only once, tracked by the type's name.
        if (!this.Popover.TryGetPopoverShownState(popoverType.ToString()))
        {
            // Empty bounds mean no anchor button was found on screen, so the popover is not
            // placed.
            if (rectangle.X == 0 && rectangle.Y == 0)
            {
                return;
            }
            int? getUndockedContainerCount = Revu.Application.MainWorkspaceContainerControl.GetUndockedContainerCount;
            // No popover is shown while any workspace container is undocked. A null count does not
            // block it.
            if (getUndockedContainerCount.GetValueOrDefault() >= 1 && getUndockedContainerCount.HasValue)
            {
                return;
            }
            // Closes any other visible popover first, so at most one is open.
            ClosePopover();
            this.Popover.UpdatePopover(isVisible, popoverTitle, bodyText, urlLink, rectangle, popoverType, popoverTriangleType);
            ((Mirilix.Revu.ViewModel.Core.ViewModel)this.Popover).DialogService.Show(this.Popover);
        }
    }
}
