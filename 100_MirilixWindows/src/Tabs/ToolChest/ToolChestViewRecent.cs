/*
 * Keeps the tool chest's recent-tools view: one row of recently used tool items, newest first,
 * capped by the ToolSetRecentsMaxRecents preference. AddItem inserts each new item at the front of
 * that row, chooses properties display mode for some single annotations, and rebuilds the flyout
 * dropdown when one exists. Draw adds an arrow button under the header whenever a row is narrower
 * than its items. Mouse events reach that button before the base view sees them, and a click on it
 * opens or closes the flyout. The settings menu writes to shared preferences (properties mode,
 * maximum count) and delegates adding and clearing to the owning dock tab.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Tabs.FileManager;
using Mirilix.Windows.UI;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.View.Input.Edit;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Util;
using Mirilix.Windows.View;

namespace Mirilix.Windows.Tabs.ToolChest
{
    using DockSideEnu = Mirilix.Framework.Dock.DockSideEnu;

    public class ToolChestViewRecent : ToolChestView
    {
        /// <summary>
        /// Row that receives every recent item; AddItem inserts only into this row.
        /// </summary>
        ToolChestRow m_oTCRRecents;
        /// <summary>
        /// Arrow button that opens the flyout when items are cut off; Draw sets its image and
        /// position for the dock side on each paint.
        /// </summary>
        protected RectangularItemButton m_oRecentsOverflowButton;

        public ToolChestViewRecent(DockTabToolChest pDockTabToolChest, string pTitle, IList<ToolChestColumn> pColumns,
            InputManager inputManager, IWinDMSManager dmsManager)
            : base(pDockTabToolChest, pTitle, "Recent Tools", pColumns, inputManager, dmsManager)
        {
            m_oTCRRecents = new ToolChestRow(this, string.Empty, true);
            m_oRows.Add(m_oTCRRecents);
            m_oRecentsOverflowButton = new RectangularItemButton("RightArrow", CoreLoc.Translated.StrOverflow, OnRecentsOverflowClick, 50, 20);
            // Status is set to Success at construction, so the view counts as loaded from the
            // start.
            m_eLoadStatus = ToolSetLoadStatus.Success;
        }

        /// <summary>
        /// Always true, which marks this view as the recents view.
        /// </summary>
        public override bool IsRecents
        {
            get
            {
                return true;
            }
        }

        internal override bool AddItem(ToolChestItem pToolChestItem)
        {
            Annotation firstAnnot = pToolChestItem.PrimaryAnnotation;
            bool blnReturnVal;
            // Checked once here because both the first condition and the properties-mode condition
            // use it.
            bool cloud9 = EditCloud9.IsCloud9Markup(pToolChestItem.CopyItem.CopyItemItems.ConvertAll(x => x.Annotation), _inputManager);

            // All three branches insert at index 0 with duplicate checking off and the preference
            // cap, so the newest item always comes first; they differ only in DisplayMode. For
            // example, an item of three annotations that are not Cloud9 markup goes in unchanged,
            // while a single AnnotationLine with properties mode on is shown as properties.
            if (pToolChestItem.CopyItem.CopyItemItems.Count > 1 && !cloud9)
            {
                blnReturnVal = m_oTCRRecents.InsertItem(0, pToolChestItem, pCheckIfExists: false, pMaxIcons: APreferences.Keg.ToolSetRecentsMaxRecents);              
            }
            else if (APreferences.Keg.ToolSetRecentsProperiesMode && (firstAnnot is AnnotationInk ||
                     firstAnnot is AnnotationLine || firstAnnot is AnnotationShapeBase || firstAnnot is AnnotationRedact || cloud9) && !(firstAnnot is AnnotationBBImage))
            {
                // AnnotationBBImage is left out by the condition above even when it matches one of
                // the other listed types.
                pToolChestItem.DisplayMode = ToolChestItemDisplayMode.properties;
                blnReturnVal = m_oTCRRecents.InsertItem(0, pToolChestItem, pCheckIfExists: false, pMaxIcons: APreferences.Keg.ToolSetRecentsMaxRecents);
            }
            else
            {
                blnReturnVal = m_oTCRRecents.InsertItem(0, pToolChestItem, pCheckIfExists: false, pMaxIcons: APreferences.Keg.ToolSetRecentsMaxRecents);
            }
            // Rebuilds the flyout with the current item size, spacing and workspace height, so the
            // dropdown shows the new item.
            if (m_oToolSetFlyoutDropDown != null)
            {
                MainWorkspaceContainerControl pfrm = Revu.Application.MainWorkspaceContainerControl;
                ((ToolSetFlyoutDropDown)m_oToolSetFlyoutDropDown).SetToolChestView(this, m_iItemSize, m_iItemSpacing, pfrm.Height);
                if (m_oToolStripDropDownButtonFlyout != null)
                    m_oToolStripDropDownButtonFlyout.DropDown = m_oToolSetFlyoutDropDown;
            }
            return blnReturnVal;
        }

        public override void Draw(Graphics g, Font pHeaderFont, BBRectangle pDrawBounds)
        {
            base.Draw(g, pHeaderFont, pDrawBounds);
            // The arrow is drawn only when some items are hidden and the view is expanded;
            // otherwise nothing beyond the base drawing appears.
            if (RowHidesItems(m_oRows) && !m_bCollapsed)
            {
                Point overFlowButtonLocation;
                // Docked on the right, the arrow sits at the left edge and points left; on any
                // other side it sits at the right edge and points right.
                if (m_oDockTabToolChest.DockSide == DockSideEnu.Right)
                {
                    m_oRecentsOverflowButton.ImageName = "LeftArrow";
                    // Y is one header height below the point where the settings button is centred
                    // in the header. For example, header Y 0, height 24 and a 16-pixel settings
                    // button give 0 + 4 + 24 = 28.
                    overFlowButtonLocation = new Point(0, m_oHeaderBox.Y + ((m_oHeaderBox.Height - m_oSettingsButton.Height) / 2) + m_oHeaderBox.Height);
                    // A filled background goes under the button so that row items painted beneath
                    // it do not show through.
                    using (SolidBrush buttonBrush = new SolidBrush(ExtendedGraphics.CalculateColorBlend(BBTheme.Theme.UIForegroundColor, BBTheme.Theme.ItemFocusedColor, 0)))
                        g.FillRectangle(buttonBrush, new Rectangle(overFlowButtonLocation.X, overFlowButtonLocation.Y, m_oRecentsOverflowButton.Width, m_oRecentsOverflowButton.Height));
                    m_oRecentsOverflowButton.Draw(g, overFlowButtonLocation);
                }
                else
                {
                    m_oRecentsOverflowButton.ImageName = "RightArrow";
                    // X right-aligns the button with the header width.
                    overFlowButtonLocation = new Point(m_oHeaderBox.Width - m_oOverflowButton.Width,
                                                   m_oHeaderBox.Y + ((m_oHeaderBox.Height - m_oSettingsButton.Height) / 2) + m_oHeaderBox.Height);
                    using (SolidBrush buttonBrush = new SolidBrush(ExtendedGraphics.CalculateColorBlend(BBTheme.Theme.UIForegroundColor, BBTheme.Theme.ItemFocusedColor, 0)))
                        g.FillRectangle(buttonBrush, new Rectangle(overFlowButtonLocation.X, overFlowButtonLocation.Y, m_oRecentsOverflowButton.Width, m_oRecentsOverflowButton.Height));
                    m_oRecentsOverflowButton.Draw(g, overFlowButtonLocation);
                }                     
            }
        }

        public override void OnMouseDown(MouseEventArgs e, bool invalidate = false)
        {
            // ORs in the button's result, so invalidate stays true if the caller asked for it or
            // the button's pressed state changed; the base then handles the event as usual.
            invalidate |= m_oRecentsOverflowButton.CheckMouseDown(null, e);
            base.OnMouseDown(e, invalidate);
        }

        public override void OnMouseMove(MouseEventArgs e, bool invalidate = false)
        {
            // Hover changes on the arrow button also trigger a repaint.
            invalidate |= m_oRecentsOverflowButton.CheckOverChanged(null, e.Location);
            base.OnMouseMove(e, invalidate);
        }

        public override void OnMouseUp(MouseEventArgs e, bool invalidate = false)
        {
            // Release is checked here too, which is where the button's click handler can fire.
            invalidate |= m_oRecentsOverflowButton.CheckMouseUp(null, e);
            base.OnMouseUp(e, invalidate);
        }

        /// <summary>
        /// Returns true as soon as any row's width is less than the width its items need; an empty
        /// list gives false.
        /// </summary>
        protected bool RowHidesItems(List<ToolChestRow> rows)
        {
            foreach (var row in rows)
            {
                if (row.Width < row.ItemsWidth)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The menu is built again on every click, so check marks and enabled states match the
        /// preferences at that moment.
        /// </summary>
        public override void OnSettingsClick(object sender, MouseEventArgs e, int pScrollOffset)
        {
            var toolStripMenuItemList = new List<ToolStripItem>();

            var propertiesModeToolStripItem = new NorraReltripMenuItem(CoreLoc.Translated.StrPropertiesMode, null, MenuItemSimplePropertiesMode);
            if (APreferences.Keg.ToolSetRecentsProperiesMode)
            {
                propertiesModeToolStripItem.Checked = true;
            }
            toolStripMenuItemList.Add(propertiesModeToolStripItem);
            toolStripMenuItemList.Add(new NorraReltripSeparator());
            var toolStripItem = new NorraReltripMenuItem(CoreLoc.Translated.StrAddToMyTools, "ToolsAdd", MenuItemAddToMyTools);
            // Disabled when nothing is selected.
            toolStripItem.Enabled = this.SelectedItem != null;
            toolStripMenuItemList.Add(toolStripItem);
            toolStripMenuItemList.Add(new NorraReltripSeparator());

            int iMaxRecentsCount = APreferences.Keg.ToolSetRecentsMaxRecents;
            var toolStripMenuItemList2 = new List<ToolStripMenuItem>();
            // Each count option stores its number in Tag, and MenuItemMaxRecents reads it back
            // from there; if the preference holds some other value, no option is checked.
            ToolStripMenuItem toolStripMenuItem1 = new NorraReltripMenuItem("12", null, MenuItemMaxRecents);
            toolStripMenuItem1.Tag = 12;
            toolStripMenuItem1.Checked = iMaxRecentsCount == 12;
            toolStripMenuItemList2.Add(toolStripMenuItem1);
            ToolStripMenuItem toolStripMenuItem2 = new NorraReltripMenuItem("18", null, MenuItemMaxRecents);
            toolStripMenuItem2.Tag = 18;
            toolStripMenuItem2.Checked = iMaxRecentsCount == 18;
            toolStripMenuItemList2.Add(toolStripMenuItem2);
            ToolStripMenuItem toolStripMenuItem3 = new NorraReltripMenuItem("24", null, MenuItemMaxRecents);
            toolStripMenuItem3.Tag = 24;
            toolStripMenuItem3.Checked = iMaxRecentsCount == 24;
            toolStripMenuItemList2.Add(toolStripMenuItem3);
            ToolStripMenuItem toolStripMenuItem4 = new NorraReltripMenuItem("30", null, MenuItemMaxRecents);
            toolStripMenuItem4.Tag = 30;
            toolStripMenuItem4.Checked = iMaxRecentsCount == 30;
            toolStripMenuItemList2.Add(toolStripMenuItem4);
            toolStripMenuItemList.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrMaximumRecents, null, toolStripMenuItemList2.ToArray()));

            toolStripMenuItemList.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrClearRecents, "Trash", MenuItemClearRecents));
            toolStripMenuItemList.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrFeatureHide, null, MenuItemHide));

            // Each click replaces the previous menu instance; ContextMenu_Closed is attached to
            // the new one.
            m_oContextMenu = new BBContextMenuStrip();
            m_oContextMenu.Items.AddRange(toolStripMenuItemList.ToArray());
            m_oContextMenu.Closed += ContextMenu_Closed;
            // Opens just below the settings button, with Y corrected by the current scroll offset.
            m_oContextMenu.Show(m_oDockTabToolChest, new Point(m_oSettingsButton.Bounds.Left, m_oSettingsButton.Bounds.Bottom - pScrollOffset));
        }

        /// <summary>
        /// Works as a toggle: a visible flyout is closed, otherwise it is shown with the current
        /// collapsed state; the tab is then repainted so the arrow state is redrawn.
        /// </summary>
        public virtual void OnRecentsOverflowClick(object sender, MouseEventArgs e, int pScrollOffset)
        {
            if (m_oToolSetFlyoutDropDown != null && m_oToolSetFlyoutDropDown.Visible)
            {
                m_oToolSetFlyoutDropDown.Close(ToolStripDropDownCloseReason.AppFocusChange);
            }
            else
            {
                ShowFlyout(m_bCollapsed);
            }
            m_oDockTabToolChest.Invalidate();
        }

        void MenuItemSimplePropertiesMode(object sender, EventArgs e)
        {
            ToolStripMenuItem menu = sender as ToolStripMenuItem;
            if (menu != null)
            {
                // Checked still holds the state from when the menu was built, so its inverse is
                // the new setting: a checked item (mode on) turns the mode off.
                APreferences.Keg.ToolSetRecentsProperiesMode = !menu.Checked;
            }
        }

        void MenuItemAddToMyTools(object sender, EventArgs e)
        {
            m_oDockTabToolChest.AddToMyToolChest(false);
        }

        void MenuItemMaxRecents(object sender, EventArgs e)
        {
            try
            {
                var oTSMI = sender as ToolStripMenuItem;
                if (oTSMI != null && oTSMI.Tag != null)
                {
                    // A non-null Tag is cast straight to int, which holds for the count items
                    // built in OnSettingsClick.
                    APreferences.Keg.ToolSetRecentsMaxRecents = (int)oTSMI.Tag;
                }
                // The cap is applied to the first row even when the Tag was missing, using
                // whatever the preference now holds; any exception is reported and not rethrown.
                m_oRows[0].CheckMax(APreferences.Keg.ToolSetRecentsMaxRecents);
            }
            catch (Exception oExc)
            {
                PDFUtil.Report.Err(oExc);
            }
        }

        void MenuItemClearRecents(object sender, EventArgs e)
        {
            // Clearing is done by the dock tab, not by this view.
            m_oDockTabToolChest.ClearRecent();
        }

        public override string IconImageName
        {
            get
            {
                // Image name for the view's icon.
                return "RecentTools";
            }
        }
    }
}
