/*
 * Moves the tool chest selection across an ordered list of tool chest views, and handles the
 * panel's mouse, context menu and drag-autoscroll events. Selection can come from next and
 * previous keys, typed item numbers, points, items or flyouts. Point, item and flyout selection
 * all end in ProcessSelectedItem, which records the last item number and view. It then decides
 * whether to enter interactive mode from the active document's comment permission, the item's
 * allowance on the document and IsMipDocument; if not, it publishes temp annotations and refreshes
 * the Properties tab. SetInteractiveMode picks an input interaction from the item's display mode
 * and primary annotation type, while shared fields such as _lastRadialNum, _lastRadialView,
 * _lastTcvCollapsed, m_oDownPosition, m_iAutoScollBy and m_bContextSubMenuOpened carry state
 * between these calls.
 */
using System.Drawing;
using System.Windows.Forms;
using System;
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using DradeZa;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Tabs.ToolChest;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input.Add;
using DradeZa.Annotations;
using DockTabProperties = Mirilix.Redline.DockTabs.DockTabProperties;

namespace Mirilix.Windows.Tabs
{
    using Redline = Mirilix.Framework.Redline;
    using Mirilix.Framework.Dock;
    public partial class DockTabToolChest : DockTab
    {
        #region SelectItem Implementation

        /// <summary>
        /// User myToolChest shortcut: Select next item following the current selected myToolChest item
        /// </summary>
        public void SelectNextItem()
        {
            // When nothing is selected but an earlier selection was recorded with a number above
            // zero, ReselectItem gets the first chance. If it restores a selection, the method
            // returns at once, so the interaction switch and scroll recalculation below are
            // skipped for that keystroke.
            if (SelectedItem == null && _lastRadialView != null && _lastRadialNum > 0)
            {
                ReselectItem();
                if (SelectedItem != null) return;
            }

            // Without a selection the first entry of m_oToolChestViews is taken, so the list must
            // hold at least one view when this runs.
            ToolChestView tcv = (SelectedItem == null) ? m_oToolChestViews[0] : SelectedItem.ToolChestView;
            if (SelectedItem == null)
                SelectFirstItem();
            else if (tcv != null && SelectedItem.ItemNumber < tcv.ItemCount) //Just select the next item in the tcv
            {
                // Item numbers start at 1, so ItemNumber below ItemCount means items may follow in
                // this view. For item 3 of 5, the next unfiltered item after 3 is asked for, and a
                // negative answer (every later item filtered) moves on to the next view.
                int nextItem = tcv.GetNextNonFilteredItem(SelectedItem.ItemNumber);
                if (nextItem >= 0)
                    tcv.SelectItem(nextItem);
                else
                    SelectNextTcv();
            }
            else //Need to move on to the next tcv
                SelectNextTcv();

            // The recorded number and view are what ReselectItem and the early-return check above
            // use once the selection has been lost; they are updated only when navigation ended on
            // an item.
            if (SelectedItem != null)
            {
                _lastRadialNum = SelectedItem.ItemNumber;
                _lastRadialView = SelectedItem.ToolChestView;
            }

            // Only switch to interactive if the active document allows commenting.
            var activeDocument__ = Redline.Core.ActiveDocument;
            if (activeDocument__ != null && activeDocument__.DocSecurityFlags.CanComment)
                SetInteractiveMode();

            // Runs last so it sees the final selection, including a move into another view.
            RecalculateScroll();
        }

        /// <summary>
        /// User myToolChest shortcut: Select previous item following the current selected myToolChest item
        /// </summary>
        public void SelectPreviousItem()
        {
            // Mirrors SelectNextItem: a recorded earlier selection is restored first and, on
            // success, ends the call without switching interaction or recalculating scroll.
            if (SelectedItem == null && _lastRadialView != null && _lastRadialNum > 0)
            {
                ReselectItem();
                if (SelectedItem != null) return;
            }

            ToolChestView tcv = (SelectedItem == null) ? m_oToolChestViews[0] : SelectedItem.ToolChestView;
            if (SelectedItem == null)
                SelectFirstItem();
            else if (SelectedItem.ItemNumber > 1) //Select the previous item in the current tcv
            {
                // With 1-based numbers, item 1 has nothing before it, so it goes straight to
                // SelectPrevTcv; otherwise a negative result means every earlier item is filtered
                // and the previous view is tried.
                int prevItem = tcv.GetPrevNonFilteredItem(SelectedItem.ItemNumber);
                if (prevItem >= 0)
                    tcv.SelectItem(prevItem);
                else
                    SelectPrevTcv();
            }
            else
                SelectPrevTcv();

            // As in SelectNextItem, the last selection is recorded only if navigation actually
            // landed on an item.
            if (SelectedItem != null)
            {
                _lastRadialNum = SelectedItem.ItemNumber;
                _lastRadialView = SelectedItem.ToolChestView;
            }

            // Only switch to interactive if the active document allows commenting.
            var activeDocument__ = Redline.Core.ActiveDocument;
            if (activeDocument__ != null && activeDocument__.DocSecurityFlags.CanComment)
                SetInteractiveMode();

            RecalculateScroll();
        }

        /// <summary>
        /// Navigate to the next tcv, then select the first non-hidden item.
        /// </summary>
        private void SelectNextTcv()
        {
            // Called only with a selection present, since the current view comes from
            // SelectedItem. The scan starts just after the current view and stops at the first
            // view that is non-null, has items, is not hidden and is not entirely filtered; if
            // none qualifies, the selection stays where it was.
            ToolChestView tcvCurrent = SelectedItem.ToolChestView;
            for (int ii = m_oToolChestViews.IndexOf(tcvCurrent) + 1; ii < m_oToolChestViews.Count; ii++)
            {
                ToolChestView tcv = m_oToolChestViews[ii];
                if (tcv != null && tcv.ItemCount > 0 && !tcv.Hidden && !tcv.IsAllFiltered)
                {
                    // The view being left gets back the collapsed state recorded when navigation
                    // entered it, and is then deselected with -1.
                    tcvCurrent.Collapsed = _lastTcvCollapsed;
                    tcvCurrent.SelectItem(-1);
                    // Passing 0 asks for the first unfiltered item after position 0, which is the
                    // first item under 1-based numbering.
                    var iItemToSelect = tcv.GetNextNonFilteredItem(0);
                    tcv.SelectItem(iItemToSelect);
                    // Recorded after SelectItem, so it holds the new view's collapsed state once
                    // the item is selected; it is written back to this view when navigation leaves
                    // it.
                    _lastTcvCollapsed = tcv.Collapsed;
                    return;
                }
            }
        }

        /// <summary>
        /// Navigate to the previous tcv, then select the last non-hidden item.
        /// </summary>
        private void SelectPrevTcv()
        {
            // Same preconditions and stopping rule as SelectNextTcv, scanning backwards from the
            // view before the current one.
            ToolChestView tcvCurrent = SelectedItem.ToolChestView;
            for (int ii = m_oToolChestViews.IndexOf(SelectedItem.ToolChestView) - 1; ii >= 0; ii--)
            {
                ToolChestView tcv = m_oToolChestViews[ii];
                if (tcv != null && tcv.ItemCount > 0 && !tcv.Hidden && !tcv.IsAllFiltered)
                {
                    tcvCurrent.Collapsed = _lastTcvCollapsed;
                    tcvCurrent.SelectItem(-1);
                    // ItemCount + 1 lies just past the last 1-based item, so the search yields the
                    // last unfiltered item; for 5 items it starts from 6.
                    var iItemToSelect = tcv.GetPrevNonFilteredItem(tcv.ItemCount + 1);
                    tcv.SelectItem(iItemToSelect);
                    _lastTcvCollapsed = tcv.Collapsed;
                    return;
                }
            }
        }

        //Select the currently selected item
        public void SelectItem()
        {
            // Reapplies the current selection through the matching path. Flyout items are selected
            // at their flyout centre without temporary selection, other items at their location
            // with header selection, and no item by BBPoint.Empty.
            ToolChestItem item = SelectedItem;
            if (item != null && item.ToolChestView.IsFlyout)
                item.SelectItemFlyout(item.FlyoutLocationCenter, false);
            else if (item != null)
                SelectItem(item.Location, true);
            else
                SelectItem(BBPoint.Empty, true);
        }

        public void SelectItem(int pNum) //Select the item based on a number starting at 1 with increasing left to right, top to bottom
        {
            // Manage persistence of desired myToolChest selection behavior and multi-key selections like '12' for item 12.
            DateTime dtNow = DateTime.Now;
            // Keys typed less than 1200 ms apart are combined into one number: the previous number
            // is scaled by TOOLCHEST_REFRESH_INTERVAL and the new key added. A longer gap starts
            // over with pNum, and m_dLastTime is updated on every call.
            TimeSpan span = dtNow - m_dLastTime;
            m_dLastTime = dtNow;
            if (span.TotalMilliseconds < 1200)
                m_iLastNum = m_iLastNum * TOOLCHEST_REFRESH_INTERVAL + pNum;   // multi-key selections like '12'
            else
                m_iLastNum = pNum;

            // Only switch to interactive if the active document allows commenting.
            bool bInteractiveMode = true;
            var activeDocument = Redline.Core.ActiveDocument;
            if (activeDocument == null || !activeDocument.DocSecurityFlags.CanComment)
                bInteractiveMode = false;

            bool bExpanded = false;
            // Every numbered view is expanded and asked for the item, while views that are not
            // numbered are cleared with -1.
            foreach (ToolChestView tcv in m_oToolChestViews)
            {
                if (tcv.IsNumbered)
                {
                    // Remembering whether any view was collapsed lets SetSizes run once after the
                    // loop, and only when the layout changed.
                    if (tcv.Collapsed)
                        bExpanded = true;
                    tcv.Collapsed = false;
                    // When the combined number matches no item, the combination is dropped and the
                    // single key pNum is tried instead, so an earlier key cannot block selection
                    // of the one just pressed.
                    if (tcv.SelectItem(m_iLastNum) == null)
                    {
                        m_iLastNum = pNum;
                        tcv.SelectItem(m_iLastNum);
                    }
                    else
                    {
                        // A non-null result means the view made a selection, so SelectedItem is
                        // read here for the last-selection record.
                        _lastRadialNum = SelectedItem.ItemNumber;
                        _lastRadialView = SelectedItem.ToolChestView;
                    }
                }
                else
                    tcv.SelectItem(-1);
            }

            if (bExpanded)
                SetSizes();

            // Here interactive mode depends only on comment permission; whether the item is
            // allowed on the document is checked inside SetInteractiveMode instead.
            if (bInteractiveMode)
            {
                SetInteractiveMode();
            }

            // Repaints once, after all views have updated.
            RefreshDisplay();
        }

        public void SelectItem(BBPoint pPoint, bool pSelectHeader)
        {
            // Both shorter overloads pass true for pSetInteractiveMode, and this one also passes
            // false for pTemporarySelect.
            SelectItem(pPoint, pSelectHeader, false, true);
        }

        public void SelectItem(BBPoint pPoint, bool pSelectHeader, bool pTemporarySelect)
        {
            SelectItem(pPoint, pSelectHeader, pTemporarySelect, true);
        }

        //Select the item based on the point.
        internal ToolChestItem SelectItem(BBPoint pPoint, bool pSelectHeader, bool pTemporarySelect, bool pSetInteractiveMode)
        {
            // Views are asked in list order and the first to return an item keeps it. Every later
            // view is cleared with BBPoint.Empty, so a hit in one view deselects the views after
            // it.
            ToolChestItem ret = null;

            foreach (ToolChestView tcv in m_oToolChestViews)
            {
                if (ret == null)
                    ret = tcv.SelectItem(pPoint, pSelectHeader, pTemporarySelect);
                else
                    tcv.SelectItem(BBPoint.Empty, pSelectHeader, false);
            }

            // The lambda repeats this exact call with the same arguments; ProcessSelectedItem uses
            // it to redo the selection after resetting the interaction.
            Func<ToolChestItem> reselectorFunc = () => SelectItem(pPoint, pSelectHeader, pTemporarySelect, pSetInteractiveMode);

            return ProcessSelectedItem(pSetInteractiveMode, ret, reselectorFunc);
        }

        internal ToolChestItem SelectItem(ToolChestItem item)
        {
            // Only the item's own view is told; other views keep whatever selection they hold.
            item.ToolChestView.SelectItem(item);

            Func<ToolChestItem> reselectorFunc = () => SelectItem(item);

            return ProcessSelectedItem(true, item, reselectorFunc);
        }

        internal ToolChestItem SelectItemFlyout(ToolChestView pToolChestView, BBPoint pPoint, bool pTemporarySelect, bool pSetInteractiveMode)
        {
            var document = Redline.Core.ActiveDocument;
            // Interactive mode is turned off up front when there is no document or commenting is
            // not allowed; ProcessSelectedItem checks the same conditions again.
            if (document == null || !document.DocSecurityFlags.CanComment)
                pSetInteractiveMode = false;

            ToolChestItem ret = null;

            foreach (ToolChestView tcv_ in m_oToolChestViews)
            {
                // Only the requested view does a flyout selection, and only once; every other view
                // is cleared with an empty point, no header and no temporary selection.
                if (ret == null && tcv_ == pToolChestView)
                {
                    ret = tcv_.SelectItemFlyout(pPoint, pTemporarySelect);
                }
                else
                    tcv_.SelectItem(BBPoint.Empty, false, false);
            }

            Func<ToolChestItem> reselectorFunc =
                () => SelectItemFlyout(pToolChestView, pPoint, pTemporarySelect, pSetInteractiveMode);

            return ProcessSelectedItem(pSetInteractiveMode, ret, reselectorFunc);
        }

        private ToolChestItem ProcessSelectedItem(bool pSetInteractiveMode, ToolChestItem tci, Func<ToolChestItem> reselectorFunc)
        {
            Document doc = Redline.Core.ActiveDocument;
            // IsMipDocument documents never get interactive mode, as the test below shows.
            bool isMipDoc = (Redline.Core.ActiveDocument != null) && Redline.Core.ActiveDocument.IsMipDocument;

            if (SelectedItem != null)
            {
                _lastRadialNum = SelectedItem.ItemNumber;
                _lastRadialView = SelectedItem.ToolChestView;
            }

            // ToolChestItemIsAllowedOnDocument receives tci even when it is null here; its answer
            // decides both interactive mode and the retry below.
            bool tciSupportsActiveDoc =
                AddMyToolChest.ToolChestItemIsAllowedOnDocument(doc, tci);

            // Any of four conditions turns interactive mode off even when the caller asked for it:
            // no active document, no comment permission, an item not allowed on the document, or
            // an IsMipDocument document.
            if (doc == null || !doc.DocSecurityFlags.CanComment
                || !tciSupportsActiveDoc
                || isMipDoc)
            {
                pSetInteractiveMode = false;
            }

            if (pSetInteractiveMode)
            {
                SetInteractiveMode();
            }
            else
            {
                // Without interactive mode, the item's annotations go into Redline.Core's temp
                // slots. IsCloud9 items supply their list, other items their primary annotation,
                // and the slot is set to null when there is no item or it is unsupported or not
                // entitled.
                if (tci != null && tci.IsSupportedVersion && tci.IsEntitled)
                {
                    if (tci.IsCloud9)
                        Redline.Core.TempAnnotations = tci.Annotations;
                    else
                        Redline.Core.TempAnnotation = tci.PrimaryAnnotation;
                }
                else
                    Redline.Core.TempAnnotation = null;

                // If the item is not allowed and the MyToolChest interaction is active, the
                // default interaction is set and the whole selection runs again through
                // reselectorFunc. Its result is returned instead of tci, and the repeat re-enters
                // this branch only while the interaction key is still MyToolChest.
                if (!tciSupportsActiveDoc && _inputManager.CurrentInteraction.Key ==
                    "MyToolChest")
                {
                    _inputManager.SetDefaultInteraction();
                    return reselectorFunc();
                }

                // The Properties dock tab is refreshed after the temp annotation has changed.
                DockTabProperties dock = Redline.Core.DockTabs["Properties"] as DockTabProperties;
                dock.RefreshDisplay();
            }

            // SetSizes runs on both paths before tci is returned.
            SetSizes();
            return tci;
        }

        private void SetInteractiveMode()
        {
            ToolChestItem item = SelectedItem;

            // Called before any interaction change made in this method.
            _inputManager.SetSkipFocusOnInteractionChange();

            //Sets the interactive mode for the selected item.
            if (item != null && item.IsSupportedVersion && item.IsEntitled)
            {
                //Check if the pdf is accessible for this item
                Document doc = Redline.Core.ActiveDocument;
                bool tciSupportsActiveDoc =
                    AddMyToolChest.ToolChestItemIsAllowedOnDocument(doc, item);
                // An item not allowed on the active document returns here and leaves the current
                // interaction untouched. An unsupported or unentitled item instead falls back to
                // the default in the else branch.
                if (!tciSupportsActiveDoc)
                    return;

                // Only groups whose markup nesting reports empty end nodes have their temp group
                // and reply structure resolved before use.
                if (ToolChestItemGroupStructureNeedsRebuild(item))
                {
                    DradeZa.Annotations.AnnotationMarkup.ResolveTempGroupAndReplyStructure(item.Annotations);
                }

                // Drawing-mode items use the single MyToolChest interaction, while properties-mode
                // items pick one from the primary annotation's type.
                if (item.DisplayMode == ToolChestItemDisplayMode.drawing)
                    _inputManager.SetCurrentInteraction("MyToolChest");
                else
                {
                    // True only while the interaction is switched for a properties-mode item; it
                    // is cleared again after the switch.
                    m_bPropertiesJustSelected = true;

                    Annotation annotation = item.PrimaryAnnotation;

                    // The switch compares the full runtime type name, so subclasses of these
                    // annotation types fall through to the default lookup.
                    string type = annotation.GetType().ToString();
                    switch (type)
                    {
                        case "DradeZa.Annotations.AnnotationInk":
                            // Holds the interaction active before the switch, so Reset below acts
                            // on the old ink interaction.
                            var inkInteractionShouldChange = _inputManager.CurrentInteraction;
                            bool forceInteractionReset = false;

                            if ((annotation as AnnotationInk).Highlight)
                            {
                                // When the same ink interaction is already active, it is reset
                                // before being set again, and Init is called afterwards to force a
                                // restart. Switching between highlight and plain ink does no
                                // reset.
                                if (_inputManager.CurrentInteraction.Key ==
                                    "AddInkHighlight")
                                {
                                    forceInteractionReset = true;
                                    inkInteractionShouldChange.Reset();
                                }

                                _inputManager.SetCurrentInteraction("AddInkHighlight");
                            }
                            else
                            {
                                if (_inputManager.CurrentInteraction.Key ==
                                    "AddInk")
                                {
                                    // reset the interaction before switching so we ensure a hard reset to free the object
                                    // being held by the prev interaction (since we're switching to ink).
                                    forceInteractionReset = true;
                                    inkInteractionShouldChange.Reset();
                                }

                                _inputManager.SetCurrentInteraction("AddInk");
                            }

                            // Init runs on the interaction current after the switch, and only when
                            // a reset was done.
                            if (forceInteractionReset == true)
                                _inputManager.CurrentInteraction.Init();
                            break;
                        case "DradeZa.Annotations.AnnotationMeasureCount":
                            // An active Measure.Count interaction is likewise reset before being
                            // set again.
                            if (_inputManager.CurrentInteraction.Key == "Measure.Count")
                            {
                                _inputManager.CurrentInteraction.Reset();
                            }
                            _inputManager.SetCurrentInteraction("Measure.Count");
                            break;
                        case "DradeZa.Annotations.AnnotationBBImage":
                            _inputManager.SetCurrentInteraction("AddImageFromCopy");
                            // With m_oDownPosition empty, the scroll timer tick turns itself off
                            // if it runs while the scrollbar is visible.
                            m_oDownPosition = BBPoint.Empty;
                            m_oDragIconTo = BBPoint.Empty;
                            break;
                        default:
                            // The key comes from the application's DefaultsManager, and an
                            // AddCloud9Cloud result is replaced by AddCloud9Callout.
                            string sKey = Revu.Application.DefaultsManager.LookupInteractionModeFromAnnotation(annotation);
                            if (sKey == "AddCloud9Cloud")
                                sKey = "AddCloud9Callout";
                            _inputManager.SetCurrentInteraction(sKey);
                            break;
                    }


                    // After switching, any annotation active in the document context is cleared.
                    DocumentContext dc = Redline.Core.ActiveDocumentContext;
                    if (dc != null && dc.ActiveAnnotation != null)
                        dc.ActiveAnnotation = null;
                }

                // Cleared on every path through the supported branch; the early return above
                // happens before the flag is set.
                m_bPropertiesJustSelected = false;
            }
            else
            {
                // For a missing, unsupported or unentitled item, only the MyToolChest and
                // Measure.Count interactions drop back to the default; any other interaction
                // stays.
                if (_inputManager.CurrentInteraction.Key == "MyToolChest")
                {
                    _inputManager.SetDefaultInteraction();
                }
                else if (_inputManager.CurrentInteraction.Key == "Measure.Count")
                {
                    _inputManager.SetDefaultInteraction();
                }
            }
        }

        private bool ToolChestItemGroupStructureNeedsRebuild(ToolChestItem tci)
        {
            if (!tci.IsGroup)
                return false;

            // The chain yields null when the primary annotation is not AnnotationMarkup or has no
            // GroupNesting, and GetValueOrDefault turns that null into false.
            var hasEmptyEndNodes = tci.PrimaryAnnotation is AnnotationMarkup markup ? markup.GroupNesting?.HasEmptyEndNodes : null;

            if (hasEmptyEndNodes.GetValueOrDefault())
                return true;

            return false;
        }

        #endregion

        #region Mouse and Keyboard Event Handlers

        private void DockTabToolChest_MouseDown(object sender, MouseEventArgs e)
        {
            BBPoint pos = e.Location.ToBB();

            // An active tooltip is cleared and switched off before the press is handled.
            if (m_oToolTip.Active)
            {
                m_oToolTip.SetToolTip(this, null);
                m_oToolTip.Active = false;
            }

            //Edit the currently selected item
            ToolChestItemEditItem();

            // handle double click
            if (e.Button == MouseButtons.Left && e.Clicks == 2)
            {
                // A double click goes to DoubleClickItem and returns, skipping selection, the
                // context menu and the per-view press handling below.
                DoubleClickItem(e.Location, true, false);

                return;
            }

            ToolChestItem selectedItem = null;
            // Presses on the tool strip at the top are not used for selection. A left press
            // selects with header selection, and a right press selects with pTemporarySelect set.
            if (e.Location.Y > _toolStripMyTools.Height)
            {
                if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
                {
                    SelectItem(e.Location.ToBB(), e.Button == MouseButtons.Left, e.Button == MouseButtons.Right);
                    selectedItem = SelectedItem;
                    if (selectedItem != null)
                    {
                        // m_oDownPosition marks the start of a possible drag, and the stopwatch
                        // times how long the left button is held.
                        m_oDownPosition = e.Location.ToBB();
                        if (e.Button == MouseButtons.Left)
                        {
                            _mousePressedStopwatch.Restart();
                        }
                    }
                }
            }

            if (e.Button == MouseButtons.Right)
            {
                // A right press shows the item menu when it selected an item, in recents mode when
                // that item is in m_oViewRecentTools; otherwise the header menu opens at the
                // point.
                selectedItem = SelectedItem;
                if (selectedItem != null)
                    ShowContextMenu(this, selectedItem, e.Location, selectedItem.ToolChestView == m_oViewRecentTools);
                else
                    ShowContextMenuHeader(e.Location.ToBB());
            }

            // Every visible, not fully filtered view gets the press, and the item under the
            // pointer is marked pressed for the left button only. A view reporting a resizing
            // column clears the selection by selecting BBPoint.Empty with header.
            foreach (ToolChestView tcv in m_oToolChestViews)
            {
                if (!tcv.Hidden && !tcv.IsAllFiltered)
                {
                    ToolChestItem item = tcv.GetItem(pos);
                    if (item != null && e.Button == MouseButtons.Left)
                        item.IsPressed = true;
                    tcv.OnMouseDown(e, false);
                    if (tcv.HasResizingColumn())
                        SelectItem(BBPoint.Empty, true);
                }
            }
        }

        private void ShowContextMenuHeader(BBPoint pPoint)
        {
            // Only lockable views get the header menu. Lock is enabled while the view is not
            // LockedByMe, save and cancel only while it is, and the view is stored in Tag for the
            // menu handlers.
            ToolChestView tcv = FindToolChestView(pPoint);
            if (tcv != null && tcv.Lockable)
            {
                _toolStripMenuItemLockToolSet.Enabled = !((ToolChestView) tcv).LockedByMe;
                _toolStripMenuItemSaveToolSet.Enabled = ((ToolChestView) tcv).LockedByMe;
                _toolStripMenuItemCancelToolSetChanges.Enabled = ((ToolChestView) tcv).LockedByMe;
                _contextMenuStripHeader.Tag = tcv;
                _contextMenuStripHeader.Show(this, pPoint.ToGDI());
            }
        }

        internal void ShowContextMenu(Control pOwner, ToolChestItem pTci, Point pLocation, bool pRecents)
        {
            if (pTci != null)
            {
                // Update the MyToolChest context menu display mode controls.
                bool supportsToggle = pTci.SupportsToggleMode;
                // The toggle entries show only the opposite mode: drawing items offer
                // properties-only, and properties items offer drawing mode.
                if (supportsToggle)
                {
                    _propertiesOnlyNorraReltripMenuItem.Visible = pTci.DisplayMode == ToolChestItemDisplayMode.drawing;
                    _drawingModeNorraReltripMenuItem.Visible = pTci.DisplayMode == ToolChestItemDisplayMode.properties;
                    _toolStripMenuItemSeparator.Visible = true;
                }
                else
                {
                    _propertiesOnlyNorraReltripMenuItem.Visible = false;
                    _drawingModeNorraReltripMenuItem.Visible = false;
                    _toolStripMenuItemSeparator.Visible = false;
                }

                // A null annotation list also counts as a fixed-size stamp, so colour changing is
                // disabled. The loop below skips a null annotation list.
                bool isFixedSizeStamp = pTci.Annotations == null ||
                            ((pTci.Annotations.Count == 1) &&
                            (pTci.Annotations[0] is AnnotationBRXStamp) &&
                              (!String.IsNullOrEmpty((pTci.Annotations[0] as AnnotationBRXStamp).BRXFileName)));
                // Duplicate is disabled for recent items, and like most entries it needs a
                // supported, entitled item.
                _duplicateNorraReltripMenuItem.Enabled = !pRecents && pTci.IsSupportedVersion && pTci.IsEntitled;
                // Colour changing needs drawing mode and an item that is not a fixed-size stamp; a
                // single AnnotationBRXStamp with a BRXFileName counts as fixed-size.
                _changeColorsNorraReltripMenuItem.Enabled = (pTci.DisplayMode == ToolChestItemDisplayMode.drawing) && !isFixedSizeStamp && pTci.IsSupportedVersion && pTci.IsEntitled;

                Document document = Redline.Core.ActiveDocument;
                _paintFormatNorraReltripMenuItem.Enabled = document != null && document.DocSecurityFlags.CanComment &&
                                                          pTci.IsSupportedVersion && pTci.IsEntitled;

                // The sequence entries need at least one AnnotationFreeText in the item, drawing
                // mode and a non-recents item; the enable and reset entries depend only on the
                // item's Sequence.
                bool containsTextAnnots = false;
                if (pTci.Annotations != null)
                foreach (Annotation annot in pTci.Annotations)
                {
                    if (annot is AnnotationFreeText)
                    {
                        containsTextAnnots = true;
                        break;
                    }
                }
                bool sequenceOpsEnabled = containsTextAnnots && (pTci.DisplayMode == ToolChestItemDisplayMode.drawing) &&
                                            !pRecents && pTci.IsSupportedVersion && pTci.IsEntitled;
                _sequenceNorraReltripMenuItem.Enabled = sequenceOpsEnabled;
                _defineSequenceNorraReltripMenuItem.Enabled = sequenceOpsEnabled;
                _enabledSequenceNorraReltripMenuItem.Enabled = (pTci.Sequence != null);
                _enabledSequenceNorraReltripMenuItem.Checked = (pTci.Sequence != null && pTci.Sequence.Enabled);
                _resetSequenceNorraReltripMenuItem.Enabled = (pTci.Sequence != null && pTci.Sequence.Active);
                
                // Rebuild-in-document is offered only when the active document's sequence catalog
                // contains this item's sequence ID.
                bool sequencesExistInActiveDocument = false;
                if (pTci.Sequence != null)
                {
                    var ctx = Redline.Core.ActiveDocumentContext;
                    if (ctx != null)
                    {
                        var sequenceCatalog = ctx.Document.DocCatalog.BSISequences;
                        if (sequenceCatalog != null)
                            sequencesExistInActiveDocument = sequenceCatalog.ContainsSequences(pTci.Sequence.ID);
                    }
                }
                _rebuildSequencesInDocumentNorraReltripMenuItem.Enabled = sequencesExistInActiveDocument && pTci.IsSupportedVersion && pTci.IsEntitled;

                // The action entries follow the sequence rule without the text requirement, and
                // defining an action is also blocked while the application is in view mode.
                bool actionContextMenuItemsEnabled = (pTci.DisplayMode == ToolChestItemDisplayMode.drawing) &&
                                                     !pRecents && pTci.IsSupportedVersion && pTci.IsEntitled;
                _actionNorraReltripMenuItem.Enabled = actionContextMenuItemsEnabled;
                _defineActionNorraReltripMenuItem.Enabled = actionContextMenuItemsEnabled && !Revu.Application.IsInViewMode;
                _enabledActionNorraReltripMenuItem.Enabled = (pTci.Action != null);
                _enabledActionNorraReltripMenuItem.Checked = (pTci.Action != null && pTci.Action.Enabled);

                // For a usable non-recents item outside view mode, the layer entry names the
                // primary annotation's layer in quotes. Create-count is then enabled only for
                // non-count annotations with a document context and the Measurement.AdvancedTools
                // feature; without a primary annotation it keeps its previous state.
                if (pTci != null && !pRecents && pTci.IsSupportedVersion && pTci.IsEntitled && !Revu.Application.IsInViewMode)
                {
                    DocumentContext dc = Redline.Core.ActiveDocumentContext;
                    var primaryAnnot = pTci.PrimaryAnnotation;
                    if (primaryAnnot != null)
                    {
                        var layer = primaryAnnot.GetOptionalContentGroup();
                        if (layer != null)
                            _setLayerNorraReltripMenuItem.Text = CoreLoc.Translated.StrFeatureLayer + " '" + layer + "'";
                        else
                            _setLayerNorraReltripMenuItem.Text = CoreLoc.Translated.StrFeatureLayer;
                        _setLayerNorraReltripMenuItem.Enabled = true;
                        _createCountStripMenuItem.Visible = true;
                        _createCountStripMenuItem.Enabled = !(primaryAnnot is AnnotationMeasureCount) && dc != null && _entitlementService.IsFeatureEnabled("Measurement.AdvancedTools");
                    }
                    else
                    {
                        _setLayerNorraReltripMenuItem.Enabled = false;
                    }
                }
                else
                {
                    // Otherwise create-count is shown unless the item is in recents and is enabled
                    // by the feature check alone, while the layer entry is disabled.
                    _createCountStripMenuItem.Visible = !pRecents;
                    _createCountStripMenuItem.Enabled = _entitlementService.IsFeatureEnabled("Measurement.AdvancedTools");
                    _setLayerNorraReltripMenuItem.Enabled = false;
                }

                // The separator and the add-to entry appear only for recent items, and add-to also
                // needs toggle support.
                _toolStripSeparator1.Visible = pRecents && pTci.IsSupportedVersion && pTci.IsEntitled;
                _addToNorraReltripMenuItem.Visible = pRecents & supportsToggle && pTci.IsSupportedVersion && pTci.IsEntitled;
                _contextMenuStrip.Show(pOwner, pLocation);
            }
        }

        private void BBContextMenuStrip_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            try
            {
                // A close caused by an app focus change after a submenu was opened returns early,
                // but the finally block still runs ResetFlyoutContext.
                if (m_bContextSubMenuOpened && e.CloseReason == ToolStripDropDownCloseReason.AppFocusChange)
                    return;
                // Any close other than clicking an entry reselects with BBPoint.Empty, replacing
                // the right-click selection.
                if (e.CloseReason != ToolStripDropDownCloseReason.ItemClicked)
                {
                    SelectItem(BBPoint.Empty, true);
                }
            }
            finally
            {
                ResetFlyoutContext();
            }
        }

        internal void ResetFlyoutContext()
        {
            // A synthetic single left-button press is raised through OnMouseDown, with
            // TOOLCHEST_REFRESH_INTERVAL used for both coordinates. The submenu flag is then
            // cleared and every view's flyout is invalidated.
            OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1,
                TOOLCHEST_REFRESH_INTERVAL, TOOLCHEST_REFRESH_INTERVAL,
                0));
            m_bContextSubMenuOpened = false;
            foreach (ToolChestView tcv in m_oToolChestViews)
            {
                tcv.InvalidateFlyout();
            }
        }

        #endregion

        #region Helper Functions

        private void sequenceNorraReltripMenuItem_DropDownOpened(object sender, EventArgs e)
        {
            // Both submenu openers set the flag that BBContextMenuStrip_Closed checks before
            // ignoring focus-change closes.
            m_bContextSubMenuOpened = true;
        }

        private void actionNorraReltripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            m_bContextSubMenuOpened = true;
        }

        /// <summary>
        /// Clamps each coordinate into the rectangle independently: with X = 10 and Width = 100, a
        /// point at X = 150 becomes 110 and one at X = 5 becomes 10, while 60 is kept.
        /// </summary>
        private BBPoint KeepPointInRect(BBRectangle pRect, BBPoint pPoint)
        {
            BBPoint point = pPoint;
            if (pRect.X > point.X)
                point.X = pRect.X;
            else if (pRect.X + pRect.Width < point.X)
                point.X = pRect.X + pRect.Width;

            if (pRect.Y > point.Y)
                point.Y = pRect.Y;
            else if (pRect.Y + pRect.Height < point.Y)
                point.Y = pRect.Y + pRect.Height;
            return point;
        }
        #endregion

        #region TCV Navigation

        private void DockTabToolChest_MouseEnter(object sender, EventArgs e)
        {
            // Entering the panel while the MyToolChest interaction holds a selected item resets
            // that interaction and repaints the document canvas.
            if ((Redline.Core.ActiveDocument != null) &&
                (_inputManager.CurrentInteraction.Key == "MyToolChest")
                && (SelectedItem != null))
            {
                _inputManager.CurrentInteraction.Reset();
                Redline.Core.ActiveDocumentCanvas.Invalidate();
            }
        }

        private void DockTabToolChest_MouseLeave(object sender, EventArgs e)
        {
            // Leaving clears the hover item, forwards the leave to visible views, hides the
            // tooltip, restores the default cursor and repaints.
            if (_toolChestItemHover != null)
            {
                _toolChestItemHover.IsHoverOn = false;
                _toolChestItemHover = null;
            }
            foreach (ToolChestView tcv in m_oToolChestViews)
            {
                if (!tcv.Hidden && !tcv.IsAllFiltered)
                    tcv.OnDockTabMouseLeave(e);
            }

            HideToolTip();
            if (Cursor != Cursors.Default)
            {
                Cursor = Cursors.Default;
            }
            Invalidate();
        }

        // Smooth Scrolling of Toolchests while MyToolChest dragging
        private void m_oToolChestScrollTimer_Tick(object sender, EventArgs e)
        {
            // Each tick moves by m_iAutoScollBy, clamped to the scrollbar range; reaching either
            // limit turns the timer off.
            int current = vScrollBar.Value;
            current += m_iAutoScollBy;

            if (current < vScrollBar.Minimum)
            {
                current = vScrollBar.Minimum;
                m_oToolChestScrollTimer.Enabled = false;
            }
            else if (current > vScrollBar.Maximum)
            {
                current = vScrollBar.Maximum;
                m_oToolChestScrollTimer.Enabled = false;
            }

            // Scrolling applies only while the scrollbar is visible. The press position is shifted
            // by the scrolled distance so it stays over the same content: going from 40 to 52
            // moves it up by 12. With no press position, the timer stops.
            if (vScrollBar.Visible)
            {
                int last = m_iScrollPosition;
                vScrollBar.Value = current;
                m_iScrollPosition = vScrollBar.Value;
                SetSizes();
                if (!m_oDownPosition.IsEmpty)
                    m_oDownPosition.Y += last - m_iScrollPosition;
                if (m_oDownPosition.IsEmpty)
                    m_oToolChestScrollTimer.Enabled = false;
            }
        }

        internal void DragOverSelectLocation(Point pPoint)
        {
            if (m_bDragInside) // only scroll if in myToolChest area
            {
                // Inside the SCROLL_DMZ band at the top or bottom, the timer scrolls faster the
                // deeper the pointer is in the band. For example, 50 pixels in with SmallChange 2
                // gives (int)(50 / 25 * 2) * 3 = 12, negated at the top; elsewhere the timer
                // stops, and outside the drag area nothing changes.
                if (pPoint.Y < SCROLL_DMZ)
                {
                    m_oToolChestScrollTimer.Enabled = true;
                    m_iAutoScollBy = ((int)((((float)(SCROLL_DMZ - pPoint.Y)) / 25f) * -vScrollBar.SmallChange)) * 3;
                }
                else if ((Height - pPoint.Y) < SCROLL_DMZ)
                {
                    m_oToolChestScrollTimer.Enabled = true;
                    m_iAutoScollBy = ((int)((((float)(SCROLL_DMZ - (Height - pPoint.Y))) / 25f) * vScrollBar.SmallChange)) * 3;
                }
                else
                    m_oToolChestScrollTimer.Enabled = false;
            }
        }

        internal void ClearDrag()
        {
            // Refresh runs only when the drag flag was set.
            if (m_bDragInside)
            {
                m_bDragInside = false;
                Refresh();
            }
        }
        #endregion
    }
}
