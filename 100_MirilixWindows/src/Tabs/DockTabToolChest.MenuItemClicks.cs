/*
 * Handles user interaction in the tool chest docked tab: context-menu and button clicks, keyboard,
 * mouse wheel and scroll bar input, and in-place editing of an item's subject, contents or label.
 * A double-click either opens an editor over a column of the item row or toggles the item between
 * drawing and properties display. An open edit is held in m_oToolChestItemEdit with its
 * EditDetail, and ToolChestItemEditDetails commits it later. Items that are cloned or newly built
 * are added to a view, registered in the lookup table under m_oLookupSyncRoot, and the layout is
 * then recomputed with SetSizes. Many menu handlers set m_bContextMenuActive and queue
 * ResetContextMenuActive with BeginInvoke, and many reset the selection in a finally block so this
 * still happens when the action throws.
 */
using Mirilix.Core.Application;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Application.Rendering.RenderServices;
using Mirilix.Core.Brand;
using Mirilix.Core.Framework;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.BBReversibleAction;
using Mirilix.Core.Utilities.DelayedResult;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Utilities.UI;
using Mirilix.Core.Utilities.UI.Interfaces;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Core.Utilities.UI.Support.Interfaces;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Annotations.ToolChest;
using DradeZa.Environment;
using DradeZa.Events.Arguments;
using DradeZa.Measurement;
using DradeZa.OptionalContent;
using DradeZa.Util;
using Mirilix.Revu.Model.Core.Measurements;
using Mirilix.Revu.Model.PDF;
using Mirilix.Revu.Model.PDF.Scripting;
using Mirilix.Revu.Model.PDF.Tools.ToolHosts;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Types.Core.Annotations;
using Mirilix.Types.Core.Measurements;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dialogs.ToolSet;
using Mirilix.Windows.DragDrop;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Progress;
using Mirilix.Windows.Support;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Support.Annotations.RichText;
using Mirilix.Windows.Tabs.CloudFolder;
using Mirilix.Windows.Tabs.FileManager;
using Mirilix.Windows.Tabs.ToolChest;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

namespace Mirilix.Windows.Tabs
{
    public partial class DockTabToolChest : DockTab
    {
        /// <summary>
        /// Static, so one task service is shared by every instance of this tab.
        /// </summary>
        public static readonly SingleThreadTaskService DrawItemService = new SingleThreadTaskService();
        /// <summary>
        /// Static and created once, when the type is first used, then shared by every instance.
        /// </summary>
        public static RenderService RenderService { get; } = new RenderService();
        internal static int ROW_TITLE_WIDTH = 80;
        internal static float TITLE_FONT_SIZE = 6f;
        internal static float ROW_TITLE_HEIGHT = 8f;
        /// <summary>
        /// Scaled once by FormsUtil.ScaleUIHiRes(14) during static initialization, not on each use.
        /// </summary>
        internal static float FEATURE_BUTTON_SIZE = FormsUtil.ScaleUIHiRes(14);

        /// <summary>
        /// Can be raised from any thread. Off the UI thread, Invoke runs Invalidate on the
        /// control's thread and waits for it, and the early return keeps it from running a second
        /// time here.
        /// </summary>
        private void OnInvalidateRequested(object sender, EventArgs args)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(Invalidate));
                return;
            }
            Invalidate();
        }

        /// <summary>
        /// Records an analytics event only; the search itself is not touched here.
        /// </summary>
        private void OnSearchApplied(object s, EventArgs e)
        {
            _analytics.EventTrack(AnalyticsCategory.PropertiesPaletteAnalytics, "SearchApplied");
        }

        /// <summary>
        /// Commits the pending in-place edit, if any, and then tears down the editor. The rich text
        /// popup is closed first. The subject or label is written only when the text box text
        /// differs from the current value, and each write is followed by a Rebuild. EditDetail is
        /// reset to None, the text box is hidden and m_oToolChestItemEdit is cleared. With no
        /// pending edit, a call only hides the box if it is showing and clears the field, so
        /// callers such as DoubleClickItem and OnMouseWheel can call it at any time.
        /// </summary>
        private void ToolChestItemEditItem()
        {
            if (DialogRichTextPopup.RichTextPopupVisible)
            {
                DialogRichTextPopup.ClosePopup();
            }

            if (m_oToolChestItemEdit != null && m_oToolChestItemEdit.PrimaryAnnotation is AnnotationMarkup)
            {
                switch (m_oToolChestItemEdit.EditDetail)
                {
                    case ToolChestItemEditDetailsEnum.Subject:
                        {
                            var m = m_oToolChestItemEdit.PrimaryAnnotation as AnnotationMarkup;
                            // Grouped markup keeps its subject on GroupNesting, so both
                            // NodeSubject and Subject are set there instead of on the markup
                            // itself.
                            if (m.GroupNesting != null)
                            {
                                if (m.GroupNesting.NodeSubject == null || m.GroupNesting.NodeSubject != m_oTextBoxEditLabel.Text)
                                {
                                    m.GroupNesting.NodeSubject = m_oTextBoxEditLabel.Text;
                                    m.GroupNesting.Subject = m_oTextBoxEditLabel.Text;
                                    m.Rebuild();

                                    // After the parent rebuilds, each child is pointed at it again
                                    // through GroupParent and rebuilt.
                                    foreach (AnnotationMarkup mmChild in m.GetGroupChildren())
                                    {
                                        mmChild.GroupParent = m;
                                        mmChild.Rebuild();
                                    }
                                }
                            }
                            else
                            {
                                if (m.Subject != m_oTextBoxEditLabel.Text)
                                {
                                    m.Subject = m_oTextBoxEditLabel.Text;
                                    m.Rebuild();
                                }
                            }
                            break;
                        }
                    case ToolChestItemEditDetailsEnum.Label:
                        {
                            // Flag test on the SupportedProperties bits: masking with Label leaves
                            // Label only when that bit is set, so markup without label support is
                            // left unchanged.
                            if (((AnnotationMarkupSupportedPropertiesEnum)(m_oToolChestItemEdit.PrimaryAnnotation as AnnotationMarkup).SupportedProperties & AnnotationMarkupSupportedPropertiesEnum.Label) == AnnotationMarkupSupportedPropertiesEnum.Label)
                            {
                                if ((m_oToolChestItemEdit.PrimaryAnnotation as AnnotationMarkup).Label != m_oTextBoxEditLabel.Text)
                                {
                                    (m_oToolChestItemEdit.PrimaryAnnotation as AnnotationMarkup).Label = m_oTextBoxEditLabel.Text;
                                    m_oToolChestItemEdit.PrimaryAnnotation.Rebuild();

                                    // The temporary annotation, when it is markup, gets the same
                                    // label, is reformatted and rebuilt, and then the interactive
                                    // mode is set again.
                                    AnnotationMarkup tempMarkup = Redline.Core.TempAnnotation as AnnotationMarkup;
                                    if (tempMarkup != null)
                                    {
                                        tempMarkup.Label = m_oTextBoxEditLabel.Text;
                                        tempMarkup.ReformatMeasure(false, false);
                                        tempMarkup.Rebuild();
                                    }
                                    SetInteractiveMode();
                                }
                            }

                            break;
                        }
                }
                // Reset here, and only for markup items. The field itself is cleared below for
                // every item.
                m_oToolChestItemEdit.EditDetail = ToolChestItemEditDetailsEnum.None;
            }

            if (m_oTextBoxEditLabel.Visible)
            {
                // Focus moves to the tab before the text box is hidden.
                Focus();
                m_oTextBoxEditLabel.Hide();
            }
            m_oToolChestItemEdit = null;
        }

        /// <summary>
        /// Handles a double-click on the selected item. Column editing is offered only when the
        /// call does not come from the flyout, the view exists and is not in symbol view, and the
        /// primary annotation is markup. Any earlier edit is committed first. Column 1 edits the
        /// subject, column 2 opens the rich text contents popup and column 3 edits the label. Each
        /// of these cases returns even when the lock or the property check fails, so such a
        /// double-click never toggles the display mode. A double-click on any other column, or
        /// outside every column, falls through to the mode toggle.
        /// </summary>
        internal void DoubleClickItem(Point pLocation, bool pSelectItem, bool pFromFlyout)
        {
            ToolChestItem tci = SelectedItem;
            if (tci != null)
            {
                ToolChestView tcv = tci.ToolChestView;
                if (!pFromFlyout && tcv != null && !tcv.ViewSymbol && tci.PrimaryAnnotation is AnnotationMarkup)
                {
                    ToolChestItemEditItem();

                    ToolChestColumn tccFound = tcv.GetColumn(pLocation);
                    if (tccFound != null)
                    {
                        switch (tccFound.Index)
                        {
                            case 1:
                                // Editing starts only if the view grants its lock.
                                if (tcv.AskForLock())
                                {
                                    m_oToolChestItemEdit = tci;
                                    m_oToolChestItemEdit.EditDetail = ToolChestItemEditDetailsEnum.Subject;

                                    m_oTextBoxEditLabel.Visible = true;
                                    // Centres the box vertically in the row: the item Y plus half
                                    // the difference between the select box height and the text
                                    // box height. For example, a 40-pixel select box and a
                                    // 20-pixel text box give item Y + 10.
                                    m_oTextBoxEditLabel.Location = new Point(tccFound.Start, tci.Location.Y + (tci.SelectBox.Height - m_oTextBoxEditLabel.Height) / 2);
                                    m_oTextBoxEditLabel.Width = tccFound.Width;

                                    var am = tci.PrimaryAnnotation as AnnotationMarkup;
                                    // The box is filled from DisplayText, while the commit
                                    // compares the text against Subject or NodeSubject.
                                    m_oTextBoxEditLabel.Text = am.DisplayText;
                                    m_oTextBoxEditLabel.SelectAll();

                                    m_oTextBoxEditLabel.Focus();
                                    Invalidate();
                                }
                                return;
                            case 2:
                                if ((tci.PrimaryAnnotation as AnnotationMarkup).CanEditContents && tcv.AskForLock())
                                {
                                    // The popup is opened from a timer tick rather than directly.
                                    // The handler stops its own timer on the first tick, so the
                                    // popup opens once per double-click.
                                    Timer t = new Timer() { Interval = TOOLCHEST_REFRESH_INTERVAL };
                                    t.Tick += (object sender, EventArgs e) =>
                                    {
                                        (sender as Timer).Stop();
                                        // Anchors the popup at the column's horizontal centre, at
                                        // the same vertical offset as the text box, and converts
                                        // that point to screen coordinates for the popup.
                                        Point pScreenLoc = new Point(tccFound.Start + tccFound.Width / 2, tci.Location.Y + (tci.SelectBox.Height - m_oTextBoxEditLabel.Height) / 2);
                                        pScreenLoc = PointToScreen(pScreenLoc);

                                        // The display is refreshed only when the popup reports
                                        // true.
                                        if (DialogRichTextPopup.ShowRichTextPopup(Redline.Core.ParentWindow, this, pScreenLoc, tci.PrimaryAnnotation as AnnotationMarkup))
                                        {
                                            Redline.Core.RefreshDisplay();
                                        }
                                    };
                                    t.Start();
                                }
                                return;
                            case 3:
                                // Same Label flag test as in the commit path, so the label editor
                                // opens only for markup that supports labels.
                                if (((AnnotationMarkupSupportedPropertiesEnum)(tci.PrimaryAnnotation as AnnotationMarkup).SupportedProperties & AnnotationMarkupSupportedPropertiesEnum.Label) == AnnotationMarkupSupportedPropertiesEnum.Label)
                                {
                                    if (tcv.AskForLock())
                                    {
                                        m_oToolChestItemEdit = tci;
                                        m_oToolChestItemEdit.EditDetail = ToolChestItemEditDetailsEnum.Label;

                                        m_oTextBoxEditLabel.Visible = true;
                                        m_oTextBoxEditLabel.Location = new Point(tccFound.Start, tci.Location.Y + (tci.SelectBox.Height - m_oTextBoxEditLabel.Height) / 2);
                                        m_oTextBoxEditLabel.Width = tccFound.Width;

                                        m_oTextBoxEditLabel.Text = (tci.PrimaryAnnotation as AnnotationMarkup).Label;
                                        m_oTextBoxEditLabel.SelectAll();
                                        m_oTextBoxEditLabel.Focus();
                                        Invalidate();
                                    }
                                }
                                return;
                        }
                    }
                }

                // Any display mode other than drawing becomes drawing, and drawing becomes
                // properties. Each switch records its own analytics event.
                if (tci.SupportsToggleMode)
                {
                    if (tci.DisplayMode == ToolChestItemDisplayMode.drawing)
                    {
                        tci.DisplayMode = ToolChestItemDisplayMode.properties;
                        _analytics.EventTrack(AnalyticsCategory.PropertiesPaletteAnalytics, "PropertyModeClicked");
                    }
                    else
                    {
                        tci.DisplayMode = ToolChestItemDisplayMode.drawing;
                        _analytics.EventTrack(AnalyticsCategory.PropertiesPaletteAnalytics, "DrawingModeClicked");
                    }

                    if (pSelectItem)
                    {
                        // This is the parameterless SelectItem overload, which differs from the
                        // SelectItem(BBPoint.Empty, ...) calls in the menu handlers.
                        SelectItem();
                    }
                }
            }
        }

        /// <summary>
        /// Copies the selected recent tool into the view whose name matches the translated My Tools
        /// string. The source is cloned, so the recent item stays in its list. The item-added
        /// notification, lookup registration, optional switch to properties mode and relayout run
        /// only when AddItem accepts the clone. Otherwise the clone is dropped and nothing changes.
        /// The menu handlers pass true or false for bForcePropertiesMode.
        /// </summary>
        public void AddToMyToolChest(bool bForcePropertiesMode)
        {
            ToolChestItem tci = m_oViewRecentTools.SelectedItem;
            if (tci != null)
            {
                ToolChestView myTools = FindToolChestView(CoreLoc.Translated.StrMyTools);
                if (myTools != null)
                {
                    tci = tci.Clone(false, null);
                    if (myTools.AddItem(tci))
                    {
                        myTools.DoToolChestItemAdded(tci);
                        lock (m_oLookupSyncRoot)
                        {
                            _lookupTbl.RegisterItems(tci);
                        }
                        if (bForcePropertiesMode)
                        {
                            tci.DisplayMode = ToolChestItemDisplayMode.properties;
                        }
                        SetSizes();
                    }
                }
            }
        }

        /// <summary>
        /// Builds a count tool from the selected item and adds it to the same view. The item is
        /// first flattened into a stamp and then converted to a measure count. The count gets a
        /// measure built from the default preset scale, precision and area and volume units, and is
        /// wrapped in a new copy item. The new tool starts in properties mode. The analytics event
        /// is recorded whenever flattening succeeds, even if conversion or AddItem does not.
        /// </summary>
        private void CreateCount()
        {
            ToolChestItem tci = SelectedItem;
            if (tci != null)
            {
                ToolChestView myTools = tci.ToolChestView;
                if (myTools != null)
                {
                    var item = new BBCopyItem(null);

                    BBCopyItem flattenedItem = FlattenToolChestItem();
                    if (flattenedItem == null)
                    {
                        // Flattening failed or there was no active document context, so the method
                        // stops before conversion and records no analytics.
                        return;
                    }
                    AnnotationMeasureCount amc = AnnotationMeasureCount.ConvertToMeasureCount(flattenedItem.PrimaryAnnotation);
                    BBRectangleF annotRect = Redline.Core.ActiveDocumentContext.GetAnnotationRectWithGroup(amc);

                    if (amc != null)
                    {
                        Measure m = new Measure(Redline.Core.TempDocument);
                        MeasureDefinition d = MeasureParser.MeasureDefinitionFromScale(DefaultPresetScales.DefaultScale, MeasureUnitHelper.DefaultPrecision);
                        Measure.PopulateMeasure(m, d, null, null, MeasureUnitHelper.DefaultAreaUnit, MeasureUnitHelper.DefaultVolumeUnit);
                        // The measure is rebuilt before it is attached, and the count is rebuilt
                        // after receiving it.
                        m.Rebuild();
                        amc.Measure = m;
                        amc.Rebuild();

                        item.AddItem(amc, annotRect);
                        ToolChestItem new_tci = new ToolChestItem(item, amc.NameID, myTools.Context, _dmsManager);
                        if (myTools.AddItem(new_tci))
                        {
                            myTools.DoToolChestItemAdded(new_tci);
                            new_tci.DisplayMode = ToolChestItemDisplayMode.properties;

                            // Same lock as every other lookup table registration in this tab, so
                            // updates to _lookupTbl do not interleave.
                            lock (m_oLookupSyncRoot)
                            {
                                _lookupTbl.RegisterItems(new_tci);
                            }

                            SetSizes();
                        }
                    }
                    _analytics.EventTrack(AnalyticsCategory.CountMeasurements, "CustomCountDefined");
                }
            }
        }

        [SuppressMessage("BB_RULES", "BBRULE_CS_CATCH_BLOCK_SHOULD_REPORT_ERROR",
            Justification = "Legacy: Refactoring Prism part1")]
        private BBCopyItem FlattenToolChestItem()
        {
            Document tempDocFlattened = null;
            try
            {
                // -1 is passed as the page argument to both FlattenMarkups and SetPageAsStamp.
                int page = -1;
                DocumentContext documentContext = Redline.Core.ActiveDocumentContext;

                if (documentContext == null)
                {
                    return null;
                }
                ToolChestItem tci = SelectedItem;
                tempDocFlattened = Redline.Core.Documents.CreateTempDocument("temp.pdf");
                Page p = tempDocFlattened.DocCatalog.Pages[0];
                tci.CopyItem.PasteItem(p, null, BBPointF.Empty, false, false, out List<Annotation> a);

                // Only the first pasted annotation sets the rectangle, subject and colour.
                BBRectangleF annotRect = documentContext.GetAnnotationRectWithGroup(a[0]);
                FlattenMarkupOptions options = new FlattenMarkupOptions(Redline.Core.Documents, false);

                // Setting every page box to the same rectangle makes the page exactly the bounds
                // of the pasted annotation, so the snapshot covers only that area.
                p.UpdatePageSetup(annotRect, annotRect, annotRect, annotRect, annotRect, 1.0f, 0.0f, BBPointF.Empty, false);
                p.FlattenMarkups(options, true, page, false, null);

                AnnotationBRXStamp stamp = p.Annotations.Add(AnnotationTypeEnu.BRXStamp) as AnnotationBRXStamp;
                stamp.Snapshot = true;
                List<BBPointF> points = new List<BBPointF>();
                points.AddRange(GraphicUtil.RectangleFToPointFArray(annotRect));
                stamp.SetPageAsStamp(p, annotRect, points, true, page, true);
                stamp.Edit();
                stamp.Subject = (a[0] as AnnotationMarkup).Subject;
                stamp.Color = a[0].Color;
                stamp.Rebuild();

                BBCopyItem flattenedItem = new BBCopyItem(Redline.Core.ActivePage, annotRect, null);
                flattenedItem.AddItem(stamp, stamp.RectangleF);
                // Global resources are stored while the temporary document the stamp was built in
                // is still open. The document is closed only afterwards.
                flattenedItem.StoreGlobalResources();

                Redline.Core.Documents.Close(tempDocFlattened, true, false, false);

                return flattenedItem;
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                if (tempDocFlattened != null)
                {
                    Redline.Core.Documents.Close(tempDocFlattened, true, false, false);
                }
            }
            return null;
        }

        /// <summary>
        /// Acts on the view stored in the header context menu's Tag. The tab is refreshed even when
        /// the Tag holds no view.
        /// </summary>
        private void NorraReltripMenuItemLockToolSet_Click(object sender, EventArgs e)
        {
            ToolChestView tcv = _contextMenuStripHeader.Tag as ToolChestView;
            if (tcv != null)
            {
                tcv.LockedByMe = true;
            }
            Refresh();
        }

        /// <summary>
        /// The save command here only clears LockedByMe on the header's view and repaints.
        /// </summary>
        private void NorraReltripMenuItemSaveToolSet_Click(object sender, EventArgs e)
        {
            ToolChestView tcv = _contextMenuStripHeader.Tag as ToolChestView;
            if (tcv != null)
            {
                tcv.LockedByMe = false;
            }
            Refresh();
        }

        /// <summary>
        /// SetSizes is used instead of Refresh, so the layout is recomputed after the view discards
        /// its changes.
        /// </summary>
        private void NorraReltripMenuItemCancelToolSetChanges_Click(object sender, EventArgs e)
        {
            ToolChestView tcv = _contextMenuStripHeader.Tag as ToolChestView;
            if (tcv != null)
            {
                tcv.CancelChanges();
            }
            SetSizes();
        }

        /// <summary>
        /// m_bContextMenuActive stays true while the delete runs. The reset is queued with
        /// BeginInvoke, so it runs after the current message is handled rather than inside this
        /// handler.
        /// </summary>
        private void deleteNorraReltripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                m_bContextMenuActive = true;
                DeleteItem();
            }
            finally
            {
                BeginInvoke(new Handler(ResetContextMenuActive));
            }
        }

        /// <summary>
        /// The clone is placed to the right of the original, at X plus 1.5 times its width, on the
        /// same Y. For example, an item at X 100 that is 40 wide puts the copy at X 160. It is
        /// registered for lookup only if the view accepts that position.
        /// </summary>
        private void duplicateNorraReltripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                m_bContextMenuActive = true;
                ToolChestItem tci = SelectedItem;
                if (tci != null)
                {
                    ToolChestView tcv = tci.ToolChestView;
                    ToolChestItem newItem = tci.Clone(false, null);
                    if (tcv.AddItemTo(newItem, new Point(tci.Location.X + (int)(tci.Size.Width * 1.5f), tci.Location.Y)))
                    {
                        tcv.DoToolChestItemAdded(newItem);
                        lock (m_oLookupSyncRoot)
                        {
                            _lookupTbl.RegisterItems(newItem);
                        }
                    }
                }
            }
            finally
            {
                SelectItem(BBPoint.Empty, true);
                BeginInvoke(new Handler(ResetContextMenuActive));
            }
        }

        private void changeColorsNorraReltripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                ChangeColors();
            }
            finally
            {
                SelectItem(BBPoint.Empty, true);
            }
        }

        /// <summary>
        /// Switches the input manager to the interaction named after the FormatPainter type. No
        /// selection reset follows.
        /// </summary>
        private void paintFormatNorraReltripMenuItem_Click(object sender, EventArgs e)
        {
            _inputManager.SetCurrentInteraction(nameof(FormatPainter));
        }

        /// <summary>
        /// Same pattern as delete: the flag is set while the mode changes, the selection is reset,
        /// and the flag is cleared later through BeginInvoke.
        /// </summary>
        private void propertiesOnlyNorraReltripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                m_bContextMenuActive = true;
                SetPropertiesOnlyMode();
            }
            finally
            {
                SelectItem(BBPoint.Empty, true);
                BeginInvoke(new Handler(ResetContextMenuActive));
            }
        }

        private void drawingModeNorraReltripMenuItem_Click(object sender, EventArgs e)
        {

            try
            {
                m_bContextMenuActive = true;
                SetDrawingMode();
            }
            finally
            {
                SelectItem(BBPoint.Empty, true);
                BeginInvoke(new Handler(ResetContextMenuActive));
            }
        }

        /// <summary>
        /// Adds the recent tool and keeps its current display mode.
        /// </summary>
        private void addToMyToolChestNorraReltripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                AddToMyToolChest(false);
            }
            finally
            {
                SelectItem(BBPoint.Empty, true);
            }
        }

        /// <summary>
        /// Adds the recent tool and forces it into properties mode.
        /// </summary>
        private void addToNorraReltripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                AddToMyToolChest(true);
            }
            finally
            {
                SelectItem(BBPoint.Empty, true);
            }
        }

        private void createCountToolStripItem_Click(object sender, EventArgs e)
        {
            try
            {
                CreateCount();
            }
            finally
            {
                SelectItem(BBPoint.Empty, true);
            }
        }

        /// <summary>
        /// Escape clears the selection with false, rather than the true used by the menu handlers,
        /// and restores the default interaction. Delete removes the selected item. Every other key
        /// goes to the base handler.
        /// </summary>
        protected override void OnKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Escape:
                    SelectItem(BBPoint.Empty, false);
                    _inputManager.SetDefaultInteraction();
                    break;
                case Keys.Delete:
                    DeleteItem();
                    break;
                default:
                    base.OnKeyDown(sender, e);
                    break;
            }
        }

        /// <summary>
        /// The slider value is offset by ITEM_SIZE_RANGE. The size is applied only when the result
        /// is between ITEM_SIZE_MIN and ITEM_SIZE_MAX inclusive, and values outside that range are
        /// ignored. A new size also scrolls back to the top, because earlier offsets no longer
        /// match the new layout.
        /// </summary>
        private void BbSliderSize_ValueChanged(object sender, EventArgs e)
        {
            int size = (sender as BBSlider).Value + ITEM_SIZE_RANGE;
            if (size >= ITEM_SIZE_MIN && size <= ITEM_SIZE_MAX)
            {
                m_iItemSize = size;
                vScrollBar.Value = 0;
                m_iScrollPosition = 0;
                SetSizes();
            }
        }

        /// <summary>
        /// Read-only view of the size set by the slider.
        /// </summary>
        public int ItemSize
        {
            get
            {
                return m_iItemSize;
            }
        }

        private void NorraReltripButtonDelete_Click(object sender, EventArgs e)
        {
            DeleteItem();
        }

        private void defineSequenceNorraReltripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                ShowSequenceDialog();
            }
            finally
            {
                SelectItem(BBPoint.Empty, true);
            }
        }

        private void resetSequenceNorraReltripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                SequenceReset();
            }
            finally
            {
                SelectItem(BBPoint.Empty, true);
            }
        }

        private void rebuildSequencesInDocumentNorraReltripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                SequencesRebuildInDocument();
            }
            finally
            {
                SelectItem(BBPoint.Empty, true);
            }
        }

        private void enabledSequenceNorraReltripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                SequenceToggleEnabled();
            }
            finally
            {
                SelectItem(BBPoint.Empty, true);
            }
        }

        private void defineActionNorraReltripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                ShowActionDialog();
            }
            finally
            {
                SelectItem(BBPoint.Empty, true);
            }
        }

        /// <summary>
        /// Asks for a layer name for the selected item, with the item's current group, if any,
        /// filled in. OK with an unchanged name returns without changes, and Cancel leaves the
        /// loop. A blank name shows an error, clears the primary annotation's layer, and shows the
        /// dialog again. A non-blank name creates the group and assigns it to each annotation of
        /// the item, not just the primary one.
        /// </summary>
        private void setLayerNorraReltripMenuItem_Click(object sender, EventArgs e)
        {
            ToolChestItem tci = SelectedItem;
            if (tci != null)
            {
                var vm = new InputBoxViewModel(CoreLoc.Translated.StrFeatureLayer,
                    CoreLoc.Translated.StrEnterLayerName,
                    CoreLoc.Translated.StrFeatureLayer + CoreLoc.Regional.StrColon);

                Annotation primary = tci.PrimaryAnnotation;
                if (primary != null)
                {
                    IOCGroup currentGroup = primary.GetOptionalContentGroup();

                    if (currentGroup != null)
                    {
                        vm.Value = currentGroup.ToString();
                    }

                    bool revisit = true;
                    do
                    {
                        // revisit is set to true at the start of every pass, and only the
                        // blank-name branch sets it to false. That branch is therefore the only
                        // path that repeats the dialog.
                        revisit = true;

                        var result = vm.DialogService.ShowModal(vm);

                        if (result == BBDialogResult.OK)
                        {
                            if (currentGroup != null && currentGroup.ToString() == vm.Value)
                            {
                                return;
                            }

                            if (string.IsNullOrEmpty(vm.Value))
                            {
                                _messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrLayerNameCannotBeBlank);
                                primary.SetOptionalContentGroup(null);

                                revisit = false;
                            }
                            else
                            {
                                // The document's optional content properties are created before
                                // OCProperties is used on the next line.
                                primary.Document.DocCatalog.CreateOCProperties();
                                IOCGroup group = primary.Document.DocCatalog.OCProperties.CreateOCGroup(vm.Value, true, true, false, true);
                                foreach (Annotation annot in tci.Annotations)
                                {
                                    annot.SetOptionalContentGroup(group);
                                }
                            }
                        }
                    } while (!revisit);
                }
            }
        }

        private void enabledActionNorraReltripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                ActionToggleEnabled();
            }
            finally
            {
                SelectItem(BBPoint.Empty, true);
            }
        }

        /// <summary>
        /// Clears the recent tools list after a Yes/No confirmation. The dialog is disposed before
        /// its result is checked, which is fine because the result is already held in a local. Any
        /// selection in the recent list is cleared before its items are deleted, and the layout is
        /// then recomputed.
        /// </summary>
        public void ClearRecent()
        {
            DialogQuestion d = new DialogQuestion();

            d.SetupQuestion(CoreLoc.Translated.StrClearRecents, CoreLoc.Translated.StrAreYouSureYouWantToClearYourRecentTools,
                            DialogQuestion.DialogQuestionEnum.Yes_No);
            DialogResult result = d.ShowDialog(Redline.Core.ParentWindow);
            d.Dispose();
            if (result == DialogResult.Yes)
            {
                if (m_oViewRecentTools.SelectedItem != null)
                {
                    SelectItem(BBPoint.Empty, true);
                }
                m_oViewRecentTools.ClearDeleteItems();
                SetSizes();
            }
        }

        /// <summary>
        /// Looks up the dock tab registered as Properties. If it is missing or of another type,
        /// nothing happens.
        /// </summary>
        private void NorraReltripButtonProperties_Click(object sender, EventArgs e)
        {
            DockTabProperties d = Redline.Core.DockTabs["Properties"] as DockTabProperties;
            if (d != null)
            {
                d.ShowTab();
            }
        }

        private void NorraReltripButtonManageToolSet_Click(object sender, EventArgs e)
        {
            // The dialog opens only if the input manager can return to the default interaction and
            // clear its input flags.
            if (!_inputManager.SetDefaultInteractionAndClearInputFlags())
            {
                return;
            }

            DialogManageToolSets d = new DialogManageToolSets(_messageManager);
            d.ShowDialog(Redline.Core.ParentWindow);
            d.Dispose();
        }

        /// <summary>
        /// Lets a tool set register its own items in the shared lookup table, under the same lock
        /// as every other registration.
        /// </summary>
        internal void RegisterItems(ToolChestViewToolSet pToolChestViewToolSet)
        {
            lock (m_oLookupSyncRoot)
            {
                pToolChestViewToolSet.RegisterItems(_lookupTbl);
            }
        }

        /// <summary>
        /// WinForms reports Delta as positive when the wheel turns forward. Negating it moves the
        /// position toward the top, and the result is clamped to the range 0 to the scroll bar
        /// Maximum. For example, from position 0 a forward notch of 120 gives -120, which is
        /// clamped to 0, and a backward notch gives 120. Any open in-place edit is committed first.
        /// </summary>
        public override void OnMouseWheel(object sender, MouseEventArgs e)
        {
            ToolChestItemEditItem();  // Cannot edit item location while in edit

            int differentialScroll = m_iScrollPosition;
            m_iScrollPosition += -e.Delta;
            if (m_iScrollPosition < 0)
            {
                m_iScrollPosition = 0;
            }
            if (vScrollBar.Maximum < m_iScrollPosition)
            {
                //By testing, we can still set position even when Value > vScrollBar.Maximum
                //But this will give no effect, so we should set to maximum manually.
                m_iScrollPosition = vScrollBar.Maximum;
            }
            vScrollBar.Value = m_iScrollPosition;
            SetSizes();

            if (!m_oDownPosition.IsEmpty)
            {
                // Shifts the stored press point by the old position minus the new one, so it stays
                // on the same content. Scrolling from 0 to 120 moves it up by 120.
                m_oDownPosition.Y = m_oDownPosition.Y + differentialScroll - m_iScrollPosition;
            }

            RefreshDisplay();
        }

        /// <summary>
        /// Takes the new position directly from the event and relays out. The wheel path above adds
        /// clamping and moves the press point, which this path does not.
        /// </summary>
        private void vScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            m_iScrollPosition = e.NewValue;
            SetSizes();
        }

        /// <summary>
        /// Recomputes the layout only once the application has finished loading and the window
        /// handle exists. Invoke blocks the caller until SetSizes has run on the UI thread. Any
        /// exception is reported and not rethrown.
        /// </summary>
        internal void TryRefresh()
        {
            try
            {
                if (Revu.Application.LoadComplete && IsHandleCreated)
                {
                    Invoke(new Handler(SetSizes));
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        private void vScrollBar_MouseCaptureChanged(object sender, EventArgs e)
        {
            Focus(); // Otherwise Focus will return to the Document List and mis-manage the manipulation of the Eraser Tool.
        }

        /// <summary>
        /// Cursor.Position is in screen coordinates, so it is converted to client coordinates
        /// before the containment test.
        /// </summary>
        internal void DoMouseMove()
        {
            // This is a hack to get around the Form losing Focus between tabs and its specific child controls.
            // This was made as it doesn't really matter precisely which child control had the Focus, just that the Tool Chest Form has the Focus.

            Point ptFirstTryHack = PointToClient(Cursor.Position); // We need to double-check because the OnMouse Move might not happen in CmdManage's Form otherwise.

            if (this.ClientRectangle.Contains(ptFirstTryHack))
            {
                // A synthetic move with no buttons is forwarded only when the cursor point lies
                // inside the client area.
                this.OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, ptFirstTryHack.X, ptFirstTryHack.Y, 0));
            }
        }

        /// <summary>
        /// Calls the single-argument OnKeyDown overload, which is separate from the two-argument
        /// override above.
        /// </summary>
        internal void DoKeyDown(KeyEventArgs e)
        {
            // This is a hack to get around the Form losing Focus between tabs and its specific child controls.
            // This was made as it doesn't really matter precisely which child control had the Focus, just that the Tool Chest Form has the Focus.            
            OnKeyDown(e);
        }

        internal void DoKeyUp(KeyEventArgs e)
        {
            // This is a hack to get around the Form losing Focus between tabs and its specific child controls.
            // This was made as it doesn't really matter precisely which child control had the Focus, just that the Tool Chest Form has the Focus.
            OnKeyUp(e);
        }

        /// <summary>
        /// Numbers the view's items from 1 upward, rows in order and items in order within each
        /// row. For example, rows holding 3 and 2 items get 1 to 3 and then 4 to 5. An empty view
        /// numbers nothing.
        /// </summary>
        private void SetToolsItemNumber(ToolChestView tcv)
        {
            List<ToolChestItem> l = new List<ToolChestItem>();

            foreach (ToolChestRow tcr in tcv.Rows)
            {
                l.AddRange(tcr.Items);
            }

            int number = 0;
            foreach (ToolChestItem tci in l)
            {
                tci.SetItemNumber(++number);
            }
        }

        #region IPageTip Members

        /// <summary>
        /// Invalidates only the given rectangle, not the whole tab.
        /// </summary>
        public void InvalidateRectangle(Rectangle rectangle)
        {
            Invalidate(rectangle);
        }
        #endregion

        /// <summary>
        /// Hides the tooltip, removes its text and deactivates it, then clears the tracked item,
        /// the tracked button and the reset flag, so the next hover starts with no tooltip state.
        /// </summary>
        private void HideToolTip()
        {
            m_oToolTip.Hide(this);
            m_oToolTip.SetToolTip(this, null);
            m_oToolTip.Active = false;

            m_oToolTipTCI = null;
            m_oToolTipItemButton = null;
            m_bToolTipResetButton = false;
        }

        private void NorraReltripButtonShowCloudToolsetOptIn(object sender, EventArgs e)
        {
            // The main tool chest drop-down is closed before the upload confirmation is shown.
            _mainToolChestDropDownButton.DropDown.Close();
            CloudToolsetService.Instance.ShowToolsetUploadConfirmation();
        }
    }
}
