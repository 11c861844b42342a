
/*
 * Holds the tool chest dock tab's item commands: inline editing of an item's subject, label or
 * rich-text contents; copying, duplicating and count-creation; context-menu and button handlers;
 * and scrolling, resizing and repaint helpers. A double-click opens a text box over one column and
 * records the item in m_oToolChestItemEdit. ToolChestItemEditItem later writes the typed text back
 * into the annotation and clears that state, and most other actions call it first. Every item
 * added to a view is also registered in _lookupTbl while m_oLookupSyncRoot is held. Layout is
 * rebuilt through SetSizes after any change to items, item size or scroll position.
 */
using DockTabProperties = Mirilix.Redline.DockTabs.DockTabProperties;
using Mirilix.Redline.Dialogs.ToolSet;

namespace Mirilix.Windows.Tabs
{
    using Redline = Mirilix.Framework.Redline;
    using Mirilix.Framework.Dock;
    using Mirilix.Framework.Dialogs;
    using Mirilix.Framework.Support.Annotations.RichText;
    using AnnotationProperty = DradeZa.Annotations.AnnotationPropertyEnu;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using Mirilix.Core.Application.Rendering;
    using Mirilix.Core.Application.Rendering.RenderServices;
    using Mirilix.Core.Graphics;
    using Mirilix.Core.Localization;
    using Mirilix.Core.Utilities;
    using Mirilix.Core.Utilities.Dependencies;
    using Mirilix.Core.Utilities.UI.Support;
    using DradeZa;
    using DradeZa.Annotations;
    using DradeZa.Measurement;
    using DradeZa.Util;
    using Mirilix.Revu.Model;
    using Mirilix.Revu.Model.Core.Measurements;
    using Mirilix.Types.Core.Measurements;
    using Mirilix.Windows.DMS;
    using Mirilix.Windows.Dialogs;
    using Mirilix.Windows.Dialogs.ToolSet;
    using Mirilix.Windows.Dock;
    using Mirilix.Windows.Support;
    using Mirilix.Windows.Tabs.FileManager;
    using Mirilix.Windows.Tabs.ToolChest;
    using Mirilix.Windows.UI.WinForms.Controls;
    using Mirilix.Windows.View;
    using Mirilix.Windows.View.Input;

    using Support;

    public partial class DockTabToolChest : DockTab
    {
        /// <summary>
        /// Static, so one instance is shared by every tool chest tab in the process.
        /// </summary>
        public static readonly SingleThreadTaskService DrawItemService = new SingleThreadTaskService();

        /// <summary>
        /// Created once when the type initializes and shared by all instances.
        /// </summary>
        public static RenderService RenderService { get; } = new RenderService();

        /// <summary>
        /// These layout constants are static and not readonly, so a change to any of them affects
        /// every instance.
        /// </summary>
        internal static int ROW_TITLE_WIDTH = 80;

        internal static float TITLE_FONT_SIZE = 6f;
        internal static float ROW_TITLE_HEIGHT = 8f;

        /// <summary>
        /// Scaled once, when the type initializes, through FormsUtil.ScaleUIHiRes; a later change
        /// to display scaling does not recompute it.
        /// </summary>
        internal static float FEATURE_BUTTON_SIZE = FormsUtil.ScaleUIHiRes(14);

        /// <summary>
        /// Commits the pending inline edit held in m_oToolChestItemEdit, then hides the edit box
        /// and clears the pending state. With no pending item, or one whose primary annotation is
        /// not markup, nothing is written back, but the box is still hidden and the field still
        /// cleared.
        /// </summary>
        private void ToolChestItemEditItem()
        {
            // An open rich-text popup is closed first, so only one editor stays active.
            if (DialogRichTextPopup.RichTextPopupVisible)
            {
                DialogRichTextPopup.ClosePopup();
            }

            // EditDetail records which column the text box was opened for: Subject or Label.
            if (m_oToolChestItemEdit != null && m_oToolChestItemEdit.PrimaryAnnotation is AnnotationMarkup)
            {
                switch (m_oToolChestItemEdit.EditDetail)
                {
                    case ToolChestItemEditDetailsEnum.Subject:
                        AnnotationMarkup oAnnotationMarkup = m_oToolChestItemEdit.PrimaryAnnotation as AnnotationMarkup;

                        // A grouped markup keeps its subject on its GroupNesting node, so both the
                        // node subject and the subject are set there instead of on the annotation.
                        if (oAnnotationMarkup.GroupNesting != null)
                        {
                            // Writes only when the text differs or no node subject exists yet, so
                            // an unchanged edit causes no rebuild.
                            if (oAnnotationMarkup.GroupNesting.NodeSubject == null || oAnnotationMarkup.GroupNesting.NodeSubject != m_oTextBoxEditLabel.Text)
                            {
                                oAnnotationMarkup.GroupNesting.NodeSubject = m_oTextBoxEditLabel.Text;
                                oAnnotationMarkup.GroupNesting.Subject = m_oTextBoxEditLabel.Text;
                                oAnnotationMarkup.Rebuild();

                                // After the parent is rebuilt, each child is given the parent
                                // again and rebuilt, so children pick up the new group subject.
                                foreach (AnnotationMarkup child in oAnnotationMarkup.GetGroupChildren())
                                {
                                    child.GroupParent = oAnnotationMarkup;
                                    child.Rebuild();
                                }
                            }
                        }
                        else if (oAnnotationMarkup.Subject != m_oTextBoxEditLabel.Text)
                        {
                            oAnnotationMarkup.Subject = m_oTextBoxEditLabel.Text;

                            oAnnotationMarkup.Rebuild();
                        }
                        break;
                    case ToolChestItemEditDetailsEnum.Label:
                        // The label is written only when the annotation's SupportedProperties
                        // include the Label flag and the text actually changed.
                        if ((((AnnotationMarkup)m_oToolChestItemEdit.PrimaryAnnotation).SupportedProperties & AnnotationProperty.Label) == AnnotationProperty.Label &&
                        (m_oToolChestItemEdit.PrimaryAnnotation as AnnotationMarkup).Label != m_oTextBoxEditLabel.Text)
                        {
                            (m_oToolChestItemEdit.PrimaryAnnotation as AnnotationMarkup).Label = m_oTextBoxEditLabel.Text;
                            m_oToolChestItemEdit.PrimaryAnnotation.Rebuild();

                            // When a temporary markup exists, it gets the same label and its
                            // measurement text is reformatted before rebuilding, so it shows the
                            // new label too.
                            if (Redline.Core.TempAnnotation is AnnotationMarkup oTempAnnotation)
                            {
                                oTempAnnotation.Label = m_oTextBoxEditLabel.Text;
                                oTempAnnotation.ReformatMeasure(false, false);
                                oTempAnnotation.Rebuild();
                            }

                            SetInteractiveMode();
                        }
                        break;
                }
                // Resetting EditDetail to None keeps a later call from committing the same edit
                // again.
                m_oToolChestItemEdit.EditDetail = ToolChestItemEditDetailsEnum.None;
            }
            if (m_oTextBoxEditLabel.Visible)
            {
                // Focus moves back to the control before the box is hidden, so keyboard input
                // returns to the tool chest.
                Focus();
                m_oTextBoxEditLabel.Hide();
            }
            m_oToolChestItemEdit = null;
        }

        /// <summary>
        /// Handles a double-click on the selected item. In a non-symbol view, and when not coming
        /// from a flyout, a markup item can be edited in place: column 1 edits the subject, column
        /// 2 the rich-text contents and column 3 the label. Each of those three columns returns
        /// even when the lock is refused. Any other column, no column, or a non-markup item falls
        /// through to toggling between drawing and properties display, if the item supports it.
        /// </summary>
        internal void DoubleClickItem(Point pLocation, bool pSelectItem, bool pFromFlyout)
        {
            ToolChestItem toolChestItem = this.SelectedItem;
            if (toolChestItem is null)
                return;

            ToolChestView toolChestView = toolChestItem.ToolChestView;
            if (!pFromFlyout && toolChestView != null && !toolChestView.ViewSymbol && toolChestItem.PrimaryAnnotation is AnnotationMarkup annotationMarkup)
            {
                // Commits any edit already open on another item before a new one is started.
                this.ToolChestItemEditItem();
                ToolChestColumn column = toolChestView.GetColumn(pLocation);
                if (column != null)
                {
                    switch (column.Index)
                    {
                        case 1:
                            // Editing goes ahead only if the view grants its lock; otherwise the
                            // double-click does nothing.
                            if (toolChestView.AskForLock())
                            {
                                this.m_oToolChestItemEdit = toolChestItem;
                                this.m_oToolChestItemEdit.EditDetail = ToolChestItemEditDetailsEnum.Subject;
                                this.m_oTextBoxEditLabel.Visible = true;
                                // Centers the box vertically within the item's select box: with a
                                // select-box height of 40 and a box height of 20, it sits 10
                                // pixels below the item's top.
                                this.m_oTextBoxEditLabel.Location = new Point(column.Start, toolChestItem.Location.Y + (toolChestItem.SelectBox.Height - this.m_oTextBoxEditLabel.Height) / 2);
                                this.m_oTextBoxEditLabel.Width = column.Width;

                                AnnotationMarkup oAnnotationMarkup = toolChestItem.PrimaryAnnotation as AnnotationMarkup;
                                // The box starts with DisplayText, and ToolChestItemEditItem
                                // compares the typed text against the subject on commit.
                                this.m_oTextBoxEditLabel.Text = oAnnotationMarkup.DisplayText;

                                m_oTextBoxEditLabel.SelectAll();
                                m_oTextBoxEditLabel.Focus();

                                Invalidate();
                            }
                            return;

                        case 2:
                            // Contents are edited only when the markup reports CanEditContents and
                            // the view lock is granted.
                            if (((AnnotationMarkup)toolChestItem.PrimaryAnnotation).CanEditContents && toolChestView.AskForLock())
                            {
                                // The popup opens from a timer tick, after this handler has
                                // returned, not directly inside the double-click handling.
                                var oTimer = new Timer()
                                {
                                    Interval = TOOLCHEST_REFRESH_INTERVAL
                                };

                                oTimer.Tick += (object sender, EventArgs e) =>
                                {
                                    Timer oTickTimer = sender as Timer;
                                    // Stopping the timer on its first tick makes the popup open
                                    // exactly once.
                                    oTickTimer.Stop();

                                    // The popup is anchored at the horizontal middle of the
                                    // column, using the same vertical offset as the edit box, and
                                    // converted to screen coordinates.
                                    Point pPosition = new Point(column.Start + column.Width / 2, toolChestItem.Location.Y + (toolChestItem.SelectBox.Height - this.m_oTextBoxEditLabel.Height) / 2);
                                    pPosition = PointToScreen(pPosition);
                                    // The display is refreshed only when the popup reports true.
                                    if (DialogRichTextPopup.ShowRichTextPopup(Redline.Core.ParentWindow, this, pPosition, toolChestItem.PrimaryAnnotation as AnnotationMarkup))
                                        Redline.Core.RefreshDisplay();
                                };
                                oTimer.Start();
                            }
                            return;

                        case 3:
                            if ((((AnnotationMarkup)toolChestItem.PrimaryAnnotation).SupportedProperties & AnnotationProperty.Label) == AnnotationProperty.Label &&
                                toolChestView.AskForLock())
                            {
                                this.m_oToolChestItemEdit = toolChestItem;
                                this.m_oToolChestItemEdit.EditDetail = ToolChestItemEditDetailsEnum.Label;
                                this.m_oTextBoxEditLabel.Visible = true;
                                this.m_oTextBoxEditLabel.Location = new Point(column.Start, toolChestItem.Location.Y + (toolChestItem.SelectBox.Height - this.m_oTextBoxEditLabel.Height) / 2);
                                this.m_oTextBoxEditLabel.Width = column.Width;

                                this.m_oTextBoxEditLabel.Text = (toolChestItem.PrimaryAnnotation as AnnotationMarkup).Label;

                                m_oTextBoxEditLabel.SelectAll();
                                m_oTextBoxEditLabel.Focus();

                                Invalidate();
                            }
                            return;
                    }
                }
            }

            // Each toggle records an analytics event naming the mode that was switched to.
            if (toolChestItem.SupportsToggleMode)
            {
                if (toolChestItem.DisplayMode == ToolChestItemDisplayMode.drawing)
                {
                    toolChestItem.DisplayMode = ToolChestItemDisplayMode.properties;
                    _analytics.EventTrack(AnalyticsCategory.ToolChestChat, "PropertyModeClicked");
                }
                else
                {
                    toolChestItem.DisplayMode = ToolChestItemDisplayMode.drawing;
                    _analytics.EventTrack(AnalyticsCategory.ToolChestChat, "DrawingModeClicked");
                }
                // With pSelectItem set, the item is reselected after its display mode changes.
                if (pSelectItem)
                {
                    SelectItem();
                }
            }
        }

        /// <summary>
        /// Clones the item selected in the recent-tools view into the view found under the
        /// translated My Tools name. Nothing happens when there is no selection, no such view, or
        /// AddItem refuses the copy. On success, the copy is announced, registered in the lookup
        /// table and, if requested, switched to properties mode before the layout is rebuilt.
        /// </summary>
        public void AddToMyToolChest(bool bForcePropertiesMode)
        {
            var myRecentTool = m_oViewRecentTools.SelectedItem;
            if (myRecentTool is null)
                return;

            var oMyTools = FindToolChestView(CoreLoc.Translated.StrMyTools);
            if (oMyTools is null)
                return;

            // A copy is added, so the recent-tools entry itself stays in its own view.
            var copy = myRecentTool.Clone(false, null);
            if (oMyTools.AddItem(copy))
            {
                oMyTools.DoToolChestItemAdded(copy);
                // Lookup-table changes are made under m_oLookupSyncRoot, just like RegisterItems.
                lock (m_oLookupSyncRoot)
                {
                    _lookupTbl.RegisterItems(copy);
                }

                if (bForcePropertiesMode)
                {
                    copy.DisplayMode = ToolChestItemDisplayMode.properties;
                }

                SetSizes();
            }
        }

        /// <summary>
        /// Turns the selected item into a count tool in the same view. The item is first flattened
        /// into a stamp through FlattenToolChestItem. The stamp is converted to a measure count and
        /// given a measure built from the default preset scale, precision and area and volume
        /// units, then wrapped in a new ToolChestItem. The new item is added in properties mode and
        /// registered in the lookup table.
        /// </summary>
        private void CreateCount()
        {
            ToolChestItem toolChestItem = this.SelectedItem;
            if (toolChestItem is null)
                return;

            ToolChestView toolChestView = toolChestItem.ToolChestView;
            if (toolChestView is null)
                return;

            BBCopyItem bbCopyItem = new BBCopyItem();
            BBCopyItem copyItem = FlattenToolChestItem();
            AnnotationMeasureCount annotationMeasureCounts = AnnotationMeasureCount.ConvertToMeasureCount(copyItem.PrimaryAnnotation);
            // The bounding rectangle is taken from the active document context and becomes the
            // count's extent inside the new copy item.
            BBRectangleF bBRectangleF = Redline.Core.ActiveDocumentContext.GetAnnotationRectWithGroup(annotationMeasureCounts);

            // A null conversion adds nothing, though the analytics event below is still recorded.
            if (annotationMeasureCounts != null)
            {
                var masMeasure = new Measure(Redline.Core.TempDocument);
                var measureDefinition = MeasureParser.MeasureDefinitionFromScale(DefaultPresetScales.DefaultScale, MeasureUnitHelper.DefaultPrecision);

                Measure.PopulateMeasure(masMeasure, measureDefinition, null, null, MeasureUnitHelper.DefaultAreaUnit, MeasureUnitHelper.DefaultVolumeUnit);
                masMeasure.Rebuild();

                annotationMeasureCounts.Measure = masMeasure;
                annotationMeasureCounts.Rebuild();

                bbCopyItem.AddItem(annotationMeasureCounts, bBRectangleF);

                ToolChestItem toolChestCountItem = new ToolChestItem(bbCopyItem, annotationMeasureCounts.NameID, toolChestView.Context, _dmsManager);

                // The announcement, display mode, registration and relayout happen only when the
                // view accepts the new item.
                if (toolChestView.AddItem(toolChestCountItem))
                {
                    toolChestView.DoToolChestItemAdded(toolChestCountItem);
                    toolChestCountItem.DisplayMode = ToolChestItemDisplayMode.properties;

                    lock (m_oLookupSyncRoot)
                    {
                        _lookupTbl.RegisterItems(toolChestCountItem);
                    }

                    SetSizes();
                }
            }

            _analytics.EventTrack(AnalyticsCategory.ToolChestStamping, "CustomCountDefined");
        }

        /// <summary>
        /// Renders the selected item into one snapshot stamp. The item is pasted onto the first
        /// page of a temporary document, the page boxes are set to the pasted annotation's
        /// rectangle and its markups are flattened. The page is then captured as a stamp that takes
        /// the subject and color of the first pasted annotation. Returns a new copy item holding
        /// that stamp on the active page, or null when there is no active document context or any
        /// step throws. The caller must make sure SelectedItem is not null.
        /// </summary>
        private BBCopyItem FlattenToolChestItem()
        {
            DradeZa.Document pDFDocument = null;
            try
            {
                int nPageIndex = -1;
                DocumentContext docCxt = Redline.Core.ActiveDocumentContext;
                if (docCxt is null)
                {
                    return null;
                }

                ToolChestItem toolChestItem = this.SelectedItem;
                BBCopyItem bbCopyItem = toolChestItem.CopyItem;

                pDFDocument = Redline.Core.Documents.CreateTempDocument("temp.pdf");
                DradeZa.Page page = pDFDocument.DocCatalog.Pages[0];
                var createdAnnotations = new System.Collections.Generic.List<Annotation>();
                // Pasting at the empty point places the item in page space; createdAnnotations
                // receives what was pasted, and only its first entry is used below.
                bbCopyItem.PasteItem(page, null, BBPointF.Empty, false, false, out createdAnnotations);

                BBRectangleF rectangle = docCxt.GetAnnotationRectWithGroup(createdAnnotations[0]);
                var flattenOption = new FlattenMarkupOptions(Redline.Core.Documents, false);
                // Every page box is set to the same rectangle, so the flattened page contains only
                // the pasted item's area.
                page.UpdatePageSetup(rectangle, rectangle, rectangle, rectangle, rectangle,
                    1.0f, 0.0f, BBPointF.Empty, false);
                page.FlattenMarkups(flattenOption, true, nPageIndex, false, null);

                var annotationBrxStamp = page.Annotations.Add(AnnotationTypeEnu.Stamp, null) as AnnotationBRXStamp;
                annotationBrxStamp.Snapshot = true;
                var list = new System.Collections.Generic.List<BBPointF>();
                list.AddRange(GraphicUtil.RectangleFToPointFArray(rectangle));
                // The rectangle's corner points are passed as the stamp's outline, together with
                // the page area to capture.
                annotationBrxStamp.SetPageAsStamp(page, rectangle, list, true, nPageIndex);
                annotationBrxStamp.Edit();
                annotationBrxStamp.Subject = (createdAnnotations[0] as AnnotationMarkup).Subject;
                annotationBrxStamp.Color = createdAnnotations[0].Color;
                annotationBrxStamp.Rebuild();

                var newToolChestItemRotate = new BBCopyItem(Redline.Core.ActivePage, rectangle);
                newToolChestItemRotate.AddItem(annotationBrxStamp, annotationBrxStamp.RectangleF);
                // Global resources are stored while the temporary document is still open, since it
                // is closed on the next line.
                newToolChestItemRotate.StoreGlobalResources();

                Redline.Core.Documents.Close(pDFDocument, true);

                return newToolChestItemRotate;
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                if (pDFDocument != null)
                {
                    Redline.Core.Documents.Close(pDFDocument, true);
                }
            }
            return null;
        }

        /// <summary>
        /// Sets LockedByMe on the view stored in the header context menu's Tag, then repaints the
        /// control.
        /// </summary>
        private void NorraReltripMenuItemLockToolSet_Click(object sender, EventArgs e)
        {
            if (_contextMenuStripHeader.Tag is ToolChestView toolChestView)
            {
                toolChestView.LockedByMe = true;
            }
            Refresh();
        }

        /// <summary>
        /// Clears LockedByMe on the view stored in the header menu's Tag, then repaints.
        /// </summary>
        private void NorraReltripMenuItemSaveToolSet_Click(object sender, EventArgs e)
        {
            if (_contextMenuStripHeader.Tag is ToolChestView toolChestView)
            {
                toolChestView.LockedByMe = false;
            }
            Refresh();
        }

        /// <summary>
        /// Discards the view's pending changes, then rebuilds the layout through SetSizes, since
        /// the item set may have changed.
        /// </summary>
        private void NorraReltripMenuItemCancelToolSetChanges_Click(object sender, EventArgs e)
        {
            if (_contextMenuStripHeader.Tag is ToolChestView toolChestView)
            {
                toolChestView.CancelChanges();
            }
            SetSizes();
        }

        /// <summary>
        /// The context-menu flag is raised for the whole action and cleared through BeginInvoke, so
        /// it stays set until queued UI messages after this handler have been processed.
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
                this.BeginInvoke(new Handler(this.ResetContextMenuActive));
            }
        }

        /// <summary>
        /// Clones the selected item into its own view at a point one and a half item widths to its
        /// right, on the same row: an item at X 100 with width 40 targets X 160. Only a clone the
        /// view accepts is announced and registered.
        /// </summary>
        private void duplicateNorraReltripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                m_bContextMenuActive = true;
                ToolChestItem toolChestItemEditItemInfo = this.SelectedItem;
                if (toolChestItemEditItemInfo != null) {
                    ToolChestView m_toolChestView = toolChestItemEditItemInfo.ToolChestView;

                    ToolChestItem toolChestItemclone = toolChestItemEditItemInfo.Clone(false, null);

                    if (m_toolChestView.AddItemTo(toolChestItemclone, new Point(toolChestItemEditItemInfo.Location.X + toolChestItemEditItemInfo.Size.Width * 3 / 2, toolChestItemEditItemInfo.Location.Y))) {
                        m_toolChestView.DoToolChestItemAdded(toolChestItemclone);
                        lock (m_oLookupSyncRoot)
                        {
                            _lookupTbl.RegisterItems(toolChestItemclone);
                        }
                    }
                }
            }
            finally
            {
                // Reselection and the queued flag reset run even when the clone or add throws.
                SelectItem(BBPoint.Empty, true);
                this.BeginInvoke(new Handler(this.ResetContextMenuActive));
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

        private void paintFormatNorraReltripMenuItem_Click(object sender, EventArgs e)
        {
            // Switches the input manager to the interaction registered under "FormatPainter".
            _inputManager.SetCurrentInteraction("FormatPainter");
        }

        /// <summary>
        /// Shares the delete handler's pattern: the context-menu flag is raised, then cleared later
        /// through BeginInvoke.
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
                this.BeginInvoke(new Handler(this.ResetContextMenuActive));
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
                this.BeginInvoke(new Handler(this.ResetContextMenuActive));
            }
        }

        /// <summary>
        /// Adds the selected recent tool to My Tools, keeping its current display mode.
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
        /// Same as the handler above, but the added copy is forced into properties mode.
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
        /// Escape clears the selection and restores the default interaction, and Delete removes the
        /// selected item; all other keys go to the base handler.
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
        /// The slider value is offset by ITEM_SIZE_RANGE to get the item size, and values outside
        /// ITEM_SIZE_MIN to ITEM_SIZE_MAX are ignored. An accepted size scrolls back to the top,
        /// since the old scroll offset no longer matches the new layout.
        /// </summary>
        private void BbSliderSize_ValueChanged(object sender, EventArgs e)
        {
            int iSize = (sender as BBSlider).Value + ITEM_SIZE_RANGE;
            if (iSize >= ITEM_SIZE_MIN && iSize <= ITEM_SIZE_MAX)
            {
                m_iItemSize = iSize;
                vScrollBar.Value = 0;
                m_iScrollPosition = 0;
                SetSizes();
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
        /// Asks for a layer name and puts every annotation of the selected item on that layer. The
        /// dialog starts with the current layer's name, and an unchanged name returns at once. A
        /// blank name shows an error, removes the primary annotation's layer and shows the dialog
        /// again. Cancelling leaves bOk true and ends the loop.
        /// </summary>
        private void setLayerNorraReltripMenuItem_Click(object sender, EventArgs e)
        {
            ToolChestItem tci = this.SelectedItem;
            if (tci != null)
            {
                DialogInputBox oDialog = new DialogInputBox(CoreLoc.Translated.StrFeatureLayer, CoreLoc.Translated.StrEnterLayerName, CoreLoc.Translated.StrFeatureLayer + CoreLoc.Regional.StrColon);
                var oAnnotation = tci.PrimaryAnnotation;
                if (oAnnotation != null)
                {
                    DradeZa.OptionalContent.IOCGroup oLayer = oAnnotation.GetOptionalContentGroup();
                    if (oLayer != null)
                    {
                        oDialog.Value = oLayer.ToString();
                    }

                    bool bOk = true;
                    do
                    {
                        bOk = true;
                        if (oDialog.ShowDialog(this) == DialogResult.OK)
                        {
                            if (oLayer != null && oLayer.ToString() == oDialog.Value)
                            {
                                // no change
                                return;
                            }
                            if (String.IsNullOrEmpty(oDialog.Value))
                            {
                                _messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrLayerNameCannotBeBlank);
                                oAnnotation.SetOptionalContentGroup(null);
                                bOk = false;
                            }
                            else
                            {
                                // The catalog's optional-content properties are set up before the
                                // group is created through them.
                                oAnnotation.Document.DocCatalog.CreateOCProperties();
                                oLayer = oAnnotation.Document.DocCatalog.OCProperties.CreateOCGroup(oDialog.Value, true, true, false, true);
                                foreach (var oItem in tci.Annotations)
                                {
                                    oItem.SetOptionalContentGroup(oLayer);
                                }
                            }
                        }
                    }
                    while (!bOk);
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
        /// Asks for confirmation, then empties the recent-tools view. Any selection in it is
        /// cleared first, and the layout is rebuilt.
        /// </summary>
        public void ClearRecent()
        {
            using var oDialogQuestion = new DialogQuestion();
            oDialogQuestion.SetupQuestion(
                CoreLoc.Translated.StrClearRecents,
                CoreLoc.Translated.StrAreYouSureYouWantToClearYourRecentTools,
                DialogQuestion.DialogQuestionEnum.Yes_No);

            if (oDialogQuestion.ShowDialog(Redline.Core.ParentWindow) == DialogResult.Yes)
            {
                if (m_oViewRecentTools.SelectedItem != null)
                {
                    SelectItem(BBPoint.Empty, true);
                }
                m_oViewRecentTools.ClearDeleteItems();
                SetSizes();
            }
        }

        private void NorraReltripButtonProperties_Click(object sender, EventArgs e)
        {
            // Shows the tab registered under "Properties" only when it is a DockTabProperties.
            if (Redline.Core.DockTabs["Properties"] is DockTabProperties oTab)
                oTab.ShowTab();
        }

        private void NorraReltripButtonManageToolSet_Click(object sender, EventArgs e)
        {
            // The dialog opens only if the input manager returns to the default interaction and
            // reports success.
            if (!_inputManager.SetDefaultInteractionAndClearInputFlags())
                return;

            using var oDialogManageToolSets = new DialogManageToolSets(_messageManager);
            oDialogManageToolSets.ShowDialog(Redline.Core.ParentWindow);
        }

        /// <summary>
        /// Registers a tool set's items in the shared lookup table while holding the same lock as
        /// the other lookup writers.
        /// </summary>
        internal void RegisterItems(ToolChestViewToolSet pToolChestViewToolSet)
        {
            lock (m_oLookupSyncRoot)
            {
                pToolChestViewToolSet.RegisterItems(_lookupTbl);
            }
        }

        /// <summary>
        /// Commits any open inline edit, then scrolls by the wheel delta, clamped to the range 0 to
        /// the scroll bar's Maximum. Scrolling up gives a positive delta and so a smaller position:
        /// from 50 with a delta of 120, the result -70 is clamped to 0.
        /// </summary>
        public override void OnMouseWheel(object sender, MouseEventArgs e)
        {
            ToolChestItemEditItem();
            int temp = m_iScrollPosition;

            // Up is negative
            // Down is positive
            m_iScrollPosition += -e.Delta;

            if (m_iScrollPosition < 0)
            {
                m_iScrollPosition = 0;
            }

            if (vScrollBar.Maximum < m_iScrollPosition)
            {
                m_iScrollPosition = vScrollBar.Maximum;
            }

            vScrollBar.Value = m_iScrollPosition;
            SetSizes();

            // A recorded press point is shifted by the scroll change, so it stays on the same
            // content: the position going from 50 to 0 moves it 50 pixels down.
            if (!m_oDownPosition.IsEmpty)
            {
                m_oDownPosition.Y = m_oDownPosition.Y + temp - m_iScrollPosition;
            }

            RefreshDisplay();
        }

        /// <summary>
        /// Takes the scroll bar's new value as the scroll position and rebuilds the layout for it.
        /// </summary>
        private void vScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            m_iScrollPosition = e.NewValue;
            SetSizes();
        }

        /// <summary>
        /// Rebuilds the layout only after the application has finished loading and the window
        /// handle exists. Invoke runs SetSizes on the control's UI thread and waits for it.
        /// Exceptions are reported instead of passed to the caller.
        /// </summary>
        internal void TryRefresh()
        {
            try
            {
                if (Revu.Application.LoadComplete && IsHandleCreated)
                {
                    this.Invoke(new Handler(SetSizes));
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }

        /// <summary>
        /// Focus returns to the control whenever the scroll bar's mouse capture changes, so key
        /// handling stays here.
        /// </summary>
        private void vScrollBar_MouseCaptureChanged(object sender, EventArgs e)
        {
            Focus();
        }

        /// <summary>
        /// Sends a synthetic mouse move at the current cursor position, but only when the cursor is
        /// inside the client area.
        /// </summary>
        internal void DoMouseMove()
        {
            var p = this.PointToClient(Cursor.Position);
            if (this.ClientRectangle.Contains(p))
                this.OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));
        }

        /// <summary>
        /// Lets other code in the assembly pass key events into the control's own handlers.
        /// </summary>
        internal void DoKeyDown(KeyEventArgs e)
        {
            this.OnKeyDown(e);
        }

        internal void DoKeyUp(KeyEventArgs e)
        {
            this.OnKeyUp(e);
        }

        /// <summary>
        /// Numbers every item of the view from 1 upward, in row order and then item order within
        /// each row: rows holding 2 and 3 items give numbers 1 to 5.
        /// </summary>
        private void SetToolsItemNumber(ToolChestView tcv)
        {
            List<ToolChestItem> li = new List<ToolChestItem>();

            foreach (ToolChestRow toolChestRow in tcv.Rows)
            {
                li.AddRange(toolChestRow.Items);
            }

            int i = 0;
            li.ForEach(x => x.SetItemNumber(++i));
        }

        public void InvalidateRectangle(Rectangle rectangle)
        {
            Invalidate(rectangle);
        }

        /// <summary>
        /// Hides the tool tip, then resets the tracked item, button and reset flag, so the next
        /// hover starts from a clean state.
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
            // The main drop-down is closed before the upload confirmation is shown.
            _mainToolChestDropDownButton.DropDown.Close();
            CloudToolsetService.Instance.ShowToolsetUploadConfirmation();
        }

        /// <summary>
        /// Repaints from any thread: a call from another thread is marshalled to the UI thread
        /// through Invoke.
        /// </summary>
        private void InvalidateOnUiThread(object sender, EventArgs args)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(Invalidate));
                return;
            }
            Invalidate();
        }

        /// <summary>
        /// Only records an analytics event; it changes no state.
        /// </summary>
        private void OnSearchApplied(object s, EventArgs e)
        {
            this._analytics.EventTrack(AnalyticsCategory.ToolChestChat, "SearchApplied");
        }
    }
}
