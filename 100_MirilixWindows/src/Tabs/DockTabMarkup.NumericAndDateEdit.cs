/*
 * Edits cells of the markup tree view in place by laying hidden "phantom" controls (numeric
 * up-down, date-time picker, editable combo box, drop-down list) over the cell being edited, and
 * also handles replies, color changes and analytics events for markups. Each Edit method checks
 * the document's comment permission and the annotation's lock and read-only state, ends the other
 * open editors, stores the cell in the shared _editNode and _editColumn, places the overlay and
 * shows it. The matching End method reads the overlay, writes the value back only when it differs,
 * then clears the shared cell and hides the overlay. Annotation changes are wrapped in
 * BatchAnnotationManager Begin/End pairs per document, followed by a redraw request.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Application;
using Mirilix.Core.Utilities;
using Mirilix.Core.Localization;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dialogs.PagesManagement;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Tabs.Markup;
using Mirilix.Windows.Tabs.PropertyPanels.Multi;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView;
using Mirilix.Windows.View;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Security;
using DradeZa.Columns;
using DradeZa.Fonts.RichText;
using DradeZa.Legend;
using Mirilix.Types.Core.Measurements;
using Mirilix.Types.Core.Enums;
using Mirilix.Core.Utilities.Dependencies;

// ReSharper disable once CheckNamespace
namespace Mirilix.Windows.Tabs
{
    public partial class DockTabMarkup : DockTab
    {
        /// <summary>
        /// Repositions only the overlays that are currently showing, so a visible text, combo or
        /// drop-down editor stays over its cell after the tree view moves; the numeric and date
        /// overlays are not repositioned here.
        /// </summary>
        private void TLViewOnVorHScroll()
        {
            if (_phantomTextBox.Visible)
                ResizeTextBox();

            if (_phantomComboBox.Visible)
                ResizeComboBox();

            if (_phantomDropDown.Visible)
                ResizeDropDown();
        }


        /// <summary>
        /// Timer tick that opens a color dialog for the annotation list carried in the timer's Tag.
        /// A single stamp with the color processing feature enabled gets the stamp color processing
        /// dialog and the method returns there; every other case, including a single stamp with the
        /// feature off, gets the multi-annotation color changer. The view is redrawn only when a
        /// dialog returns OK.
        /// </summary>
        private void ShowMultiAnnotationColorChangerTick(object sender, EventArgs e)
        {
            var timer = sender as Timer;
            // The timer is stopped before any modal dialog opens, because a modal dialog keeps
            // pumping messages and the timer would otherwise tick again and open a second dialog.
            timer.Stop();
            List<Annotation> pAnnotations = timer.Tag as List<Annotation>;

            if (pAnnotations != null)
            {
                // check special case pdftpbb-18244
                if ((pAnnotations.Count == 1 && pAnnotations[0] is AnnotationBRXStamp stamp) &&
                     EntitlementService.IsFeatureEnabled("ContentManagmenet.ColorProcessing"))
                {
                    if (stamp is AnnotationBRXStamp annotationStamp)
                    {
                        DialogColorProcessing2 dialog = new DialogColorProcessing2();

                        // When Init returns false the dialog is never shown, but it is still
                        // disposed and the method still returns without falling through to the
                        // general color changer.
                        if (dialog.Init(annotationStamp))
                        {
                            if (dialog.ShowDialog(Revu.Application.ParentWindow) == DialogResult.OK)
                            {
                                // The stamp is rebuilt before the refresh so the redraw shows the
                                // changed stamp.
                                annotationStamp.Rebuild();

                                ((IRefreshView)Redline.Core).DoViewRefresh(pAnnotations[0].Document, GraphicsUtil.RefreshFlags.Redraw);
                            }
                        }

                        dialog.Dispose();
                        return;
                    }
                }

                // General path: several annotations, a single non-stamp annotation, or the color
                // processing feature turned off.
                DialogMultiAnnotationColorChanger dialogColorChanger = new DialogMultiAnnotationColorChanger(pAnnotations, _messageManager);

                if (dialogColorChanger.ShowDialog(Redline.Core.ParentWindow) == DialogResult.OK)
                {
                    // The document comes from the first annotation; an empty list would pass a
                    // null document to the refresh.
                    Document document = (pAnnotations != null && pAnnotations.Count > 0) ? pAnnotations[0].Document : null;

                    ((IRefreshView)Redline.Core).DoViewRefresh(document, GraphicsUtil.RefreshFlags.Redraw);
                }
                // Reached whatever the dialog returned, so the dialog is disposed on both OK and
                // cancel.
                dialogColorChanger.Dispose();
            }
        }

        /// <summary>
        /// Applies the picked color to the markup on _colorNode and to every markup of its group
        /// inside one batch. Markups whose color comes from session state history are skipped, and
        /// after the loop one error message is shown no matter how many were skipped. With no color
        /// node or a non-markup tag nothing happens.
        /// </summary>
        private void OnColorSelection(Color pColor)
        {
            if (_colorNode != null)
            {
                AnnotationMarkup annotationMarkup = _colorNode.Tag as AnnotationMarkup;
                if (annotationMarkup != null)
                {
                    // PDFTPBB-12726  - This change prevents the color from being set when a markup has a custom color
                    // from session, which prevents session's color from being redone. 
                    // PDFTPBB-14394 - also show an error message to user.
                    Redline.Core.BatchAnnotationManager.Begin(annotationMarkup.Document, CoreLoc.Translated.StrEditMarkups);
                    try
                    {                    
                        // The whole group is recolored, not only the markup on the clicked node.
                        List<AnnotationMarkup> markups = annotationMarkup.GetGroupMarkups();
                        var cantChangeColorsAnnotation = false;
                        foreach (AnnotationMarkup curentMarkup in markups)
                        {
                            // A skipped markup does not stop the rest of the group from changing;
                            // it only raises the flag checked after the loop.
                            if (curentMarkup.HasSessionStateHistoryColor)
                            {
                                cantChangeColorsAnnotation = true;
                                continue;
                            }

                            // Free text other than balloons gets the color as a rich-text style;
                            // balloons fall through to the Color property like other markups.
                            if (curentMarkup is AnnotationFreeText && (curentMarkup as AnnotationFreeText).FreeTextType != AnnotationFreeText.FreeTextTypeEnu.Balloon)
                            {
                                AnnotationFreeText annotation = curentMarkup as AnnotationFreeText;
                                // Each change is bracketed by Edit before and Rebuild after, the
                                // same pattern used for every annotation change in this class.
                                annotation.Edit();
                                annotation.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.SetColor, pColor.ToBBColor());
                                annotation.Rebuild();
                            }
                            else
                            {
                                curentMarkup.Edit();
                                curentMarkup.Color = pColor.ToBBColor();
                                curentMarkup.Rebuild();

                                // Markups on the legend also need to be updated.
                                MarkupLegend legend;
                                // Only a markup that is a legend markup and whose legend is found
                                // by its NameID gets its legend stamp rebuilt.
                                if (MarkupLegend.IsMarkupLegend(curentMarkup)
                                    && curentMarkup.Document.LegendCollection.TryGetLegend(curentMarkup.NameID, out legend))
                                {
                                    legend.RebuildStamp();
                                }
                            }
                        }
                        if (cantChangeColorsAnnotation)
                        {
                            _messageManager.DoErrorMessage(CoreLoc.Translated.CantChangeAnnotationColorWhenItHasACustomStatusInASession);
                        }

                    }
                    finally
                    {
                        // End sits in finally so the batch is closed even if a markup throws; the
                        // refresh after it runs only when the loop completes.
                        Redline.Core.BatchAnnotationManager.End(annotationMarkup.Document);
                    }

                    ((IRefreshView)Redline.Core).DoViewRefresh(annotationMarkup.Document, GraphicsUtil.RefreshFlags.Redraw);
                }
            }
        }

        /// <summary>
        /// Adds a reply to the selected markups. Two passes build selectedNodes: the first takes
        /// rows whose GroupTag is a grouped parent and records the parent and all its children in
        /// annosConsidered; the second adds the remaining rows whose Tag markup was not yet
        /// recorded. Example: selecting a group parent row and one of its child rows yields one
        /// node, the parent, so the single-selection path runs. With no markup rows selected
        /// neither branch runs and nothing changes.
        /// </summary>
        public void ReplyTo()
        {
            TLView view = TLView;

            // Find markup annotations that are actually selected (i.e. not the child in an aggregate parent)
            List<TLNode> rootNodes = view.SelectedNodes;
            // Rows chosen to receive a reply, at most one per markup or group.
            List<TLNode> selectedNodes = new List<TLNode>(); 
            // Markups already covered, either by their own row or through their group parent.
            List<AnnotationMarkup> annosConsidered = new List<AnnotationMarkup>();
            foreach (TLNode node in rootNodes)
            {
                if (node.GroupTag!=null)
                {
                    AnnotationMarkup markup = node.GroupTag as AnnotationMarkup;
                    if (markup!=null&&markup.IsGroupedParent&&!annosConsidered.Contains(markup))
                    {
                        annosConsidered.Add(markup);
                        if(!selectedNodes.Contains(node))
                            selectedNodes.Add(node);
                        foreach(AnnotationMarkup child in markup.GetGroupChildren())
                        {
                            if (!annosConsidered.Contains(child))
                                annosConsidered.Add(child);
                        }
                    }
                }
            }
            // Second pass: plain markup rows, skipping children of a group parent already taken in
            // the first pass.
            foreach (TLNode node in rootNodes)
            {
                AnnotationMarkup markup = node.Tag as AnnotationMarkup;
                if (markup!=null&&!annosConsidered.Contains(markup)&&!selectedNodes.Contains(node))
                {
                    annosConsidered.Add(markup);
                    selectedNodes.Add(node);
                }
            }

            // Display the UI for single and multiple selection.
            if (selectedNodes.Count == 1)
            {
                TLNode firstSelectedNode = selectedNodes[0];
                AnnotationMarkup firstAnnotationMarkup;
                // A grouped parent's markup is found on GroupTag; any other row carries it on Tag.
                if (firstSelectedNode.GroupTag != null)
                {
                        firstAnnotationMarkup = firstSelectedNode.GroupTag as AnnotationMarkup;
                }
                else
                {
                    firstAnnotationMarkup = firstSelectedNode.Tag as AnnotationMarkup;
                }
                // AddReplyTo returns the new text annotation, and the synchronous add must finish
                // before FindNode, or the tree would not yet contain the reply row.
                AnnotationText annotationText = firstAnnotationMarkup.AddReplyTo();
                ProcessAnnotationAddSynchronous(); // guarantee that the new AnnotationText is added properly.

                TLNode toEditNode = FindNode(annotationText);
                // Checking Tag against the new annotation confirms the found row is the reply
                // itself before it is edited.
                if (toEditNode != null && toEditNode.Tag == annotationText)
                {
                    // Every ancestor is expanded so the reply row is visible before it is scrolled
                    // to and selected.
                    TLNode parent = toEditNode.Parent;
                    while (parent != null && parent != null)
                    {
                        parent.Collapsed = false;
                        parent = parent.Parent;
                    }
                    view.ScrollToNode(toEditNode, true); //RTC-8350 - need to scroll to the node before we edit it so the bounds are correct
                    view.SelectedNode = toEditNode;

                    // When the comments column is not present, the reply row is only selected and
                    // no editor opens.
                    ATLSubItem commentsSubItem = toEditNode.GetSubItem(ColumnComments);
                    if (commentsSubItem != null)
                    {
                        EditRichTextBox(commentsSubItem);
                    }
                }
            }
            else if (selectedNodes.Count > 1)
            {
                // Multi-selection, use a multi-line text box to set the Reply To.
                DialogMultilineInputBox dialogMultiLine = new DialogMultilineInputBox(
                    CoreLoc.Translated.StrFeatureReply,
                    string.Format(CoreLoc.Translated.StrEnterReplyTextForTheSelectedMarkup, selectedNodes.Count));
                // Cancelling the dialog leaves every markup untouched.
                if (dialogMultiLine.ShowDialog(Redline.Core.ParentWindow) == DialogResult.OK)
                {
                    try
                    {
                        // All replies go into one batch opened on the current document context's
                        // document.
                        Redline.Core.BatchAnnotationManager.Begin(DocumentContext.Document, CoreLoc.Translated.StrFeatureReply);

                        foreach (TLNode node in selectedNodes)
                        {
                            // As in the single-selection branch, a grouped parent's markup is on GroupTag.
                            AnnotationMarkup annotation = (node.GroupTag as AnnotationMarkup) ?? (node.Tag as AnnotationMarkup);
                            // Every selected markup receives a reply with the same text typed in
                            // the dialog.
                            AnnotationText text = annotation.AddReplyTo() as AnnotationText;
                            text.Edit();
                            text.Contents = dialogMultiLine.Value;
                            text.Rebuild();

                            // Runs inside the loop so the FindNode call just below sees the tree
                            // with this reply added.
                            ProcessAnnotationAddSynchronous(); // guarantee that the new AnnotationText is added properly.

                            // Expands the replied-to row and its ancestors so its new reply is
                            // visible; a markup whose row is not found is skipped.
                            TLNode toExpandNode = FindNode(annotation);
                            if (toExpandNode != null)
                            {
                                toExpandNode.Collapsed = false;
                                TLNode parent = toExpandNode.Parent;

                                while (parent != null && parent != null)
                                {
                                    parent.Collapsed = false;
                                    parent = parent.Parent;
                                }
                            }

                            //RTC-8350 - we also need to scroll to the right place on multiple items
                        }
                    }
                    finally
                    {
                        Redline.Core.BatchAnnotationManager.End(DocumentContext.Document);
                    }
                    // Scrolling waits until the batch is closed and then goes to the first
                    // selected row.
                    view.ScrollToNode(selectedNodes[0], true);
                }
            }
        }


        /// <summary>
        /// Opens the numeric overlay on a number cell and returns true when it is shown. It refuses
        /// without a document context, on a read-only cell, without comment permission, or when the
        /// row's annotation is missing, locked or read-only. Minimum and Maximum come from the cell
        /// or fall back to the decimal extremes, and the value, 0 when the cell is empty, is
        /// clamped into them because NumericUpDown.Value throws outside that range. Example: Min 1,
        /// Max 10 and an empty cell give 0, clamped to 1.
        /// </summary>
        private bool EditNumericUpDown(TLSubItemNumber pSubItemNumber)
        {
            View.DocumentContext docContext = DocumentContext;
            if (docContext == null)
                return false;

            DocSecurityFlags permissions = docContext.Document.DocSecurityFlags;
            TLNode node = pSubItemNumber.Parent;
            if (pSubItemNumber.ReadOnly == false && permissions.CanComment)
            {
                Annotation markupData = node.Tag as Annotation;
                if (markupData != null && markupData.Locked == false && markupData.ReadOnly == false)
                {
                    // Passing false commits the other editors' pending values rather than
                    // discarding them.
                    EndTextEdit(false);
                    EndComboEdit(false);
                    EndDropDownEdit(false);
                    EndDateTimeEdit(false);

                    try
                    {
                        // Turn off events so that tlView_EditingCanceled doesn't fire
                        DisableEvents = true;

                        // The cell must be stored before ResizeNumericUpDown, which finds the cell
                        // through _editNode and _editColumn.
                        _editNode = node;
                        _editColumn = pSubItemNumber.Index;

                        ResizeNumericUpDown();

                        if (pSubItemNumber.HasMin)
                            _phantomNumericUpDown.Minimum = pSubItemNumber.Min;
                        else
                            _phantomNumericUpDown.Minimum = decimal.MinValue;

                        if (pSubItemNumber.HasMax)
                            _phantomNumericUpDown.Maximum = pSubItemNumber.Max;
                        else
                            _phantomNumericUpDown.Maximum = decimal.MaxValue;

                        decimal valueConv = pSubItemNumber.Value ?? 0;
                        if (valueConv < _phantomNumericUpDown.Minimum)
                            valueConv = _phantomNumericUpDown.Minimum;
                        if (valueConv > _phantomNumericUpDown.Maximum)
                            valueConv = _phantomNumericUpDown.Maximum;

                        // Precision is set before the value so the overlay shows the cell's number
                        // of decimals.
                        _phantomNumericUpDown.DecimalPlaces = pSubItemNumber.Precision;
                        _phantomNumericUpDown.Value = valueConv;

                        _phantomNumericUpDown.Visible = true;
                        _phantomNumericUpDown.Focus();
                        // The whole text is selected so typing replaces the old number.
                        _phantomNumericUpDown.Select(0, _phantomNumericUpDown.Text.Length);
                        return true;
                    }
                    finally
                    {
                        // Events are turned back on in finally, both after the successful return
                        // and after an exception.
                        DisableEvents = false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Places the numeric overlay over the current cell, with the cell's Y shifted down by the
        /// toolstrip height. The Max keeps the overlay's top on the cell's top when the control
        /// ends up taller than the cell and aligns its bottom with the cell's bottom when it ends
        /// up shorter. Example: cell Y 40, toolstrip 25, cell height 20: a 23-high control gives
        /// max(65, 62) = 65, an 18-high control gives max(65, 67) = 67.
        /// </summary>
        private void ResizeNumericUpDown()
        {
            if (_editNode != null)
            {
                TLSubItemNumber clTLSubItemNumber = _editNode.GetSubItem(_editColumn) as TLSubItemNumber;
                if (clTLSubItemNumber != null)
                {
                    _phantomNumericUpDown.Width = clTLSubItemNumber.Width;
                    _phantomNumericUpDown.Height = clTLSubItemNumber.Height;
                    
                    Point pntLocation = clTLSubItemNumber.Location;
                    var pntY = Math.Max(
                        pntLocation.Y + ToolStrip.Height,
                        pntLocation.Y + ToolStrip.Height + clTLSubItemNumber.Height - _phantomNumericUpDown.Height);

                    _phantomNumericUpDown.Location = new Point(clTLSubItemNumber.Location.X, pntY);
                }
            }
        }

        /// <summary>
        /// Closes the numeric overlay; pForced true discards the value. For a user-defined numeric
        /// column the value is encoded and written to BSIColumnData at the column's DisplayOrder
        /// only when it differs from the stored string; the slope column goes through
        /// NumericUpDownToValue; other columns write nothing. The type test on the sub-item keeps
        /// this method from writing a cell that belongs to another editor, since all editors share
        /// _editNode and _editColumn.
        /// </summary>
        private void EndNumericUpDownEdit(bool pForced)
        {
            if (_editNode != null && (pForced == false))
            {
                TLSubItemNumber clCTLSubItemNumber = _editNode.GetSubItem(_editColumn) as TLSubItemNumber;
                if (clCTLSubItemNumber != null)
                {
                    AnnotationMarkup clAnnMarkup = clCTLSubItemNumber.Parent.Tag as AnnotationMarkup;
                    if (clAnnMarkup != null)
                    {
                        TLColumn column = clCTLSubItemNumber.Column;
                        if (column is TLColumnUserDefined)
                        {
                            TLColumnUserDefined clTLColumnUserDefined = clCTLSubItemNumber.Column as TLColumnUserDefined;
                            BSIColumnItemNumeric clBSIColumnItemNumeric = clTLColumnUserDefined.ColumnItem as BSIColumnItemNumeric;
                            if (clBSIColumnItemNumeric != null)
                            {
                                int curColumnDisplayOrder = clTLColumnUserDefined.DisplayOrder;
                                string stringData = clBSIColumnItemNumeric.EncodeNumberForPDF(_phantomNumericUpDown.Value);
                                bool bNumberAlreadySet = false;
                                List<string> strList = clAnnMarkup.BSIColumnData;
                                if (strList != null)
                                {
                                    // A DisplayOrder past the end of the list counts as not yet
                                    // set, so the value is written.
                                    if (curColumnDisplayOrder < strList.Count)
                                    {
                                        bNumberAlreadySet = strList[curColumnDisplayOrder] == stringData;
                                    }
                                }
                                if (!bNumberAlreadySet)
                                {
                                    SetColumnMarkupData(clAnnMarkup, CoreLoc.Translated.StrEditCustomColumn, curColumnDisplayOrder, stringData);
                                }
                            }
                        }
                        else if (column == ColumnSlope)
                        {
                            NumericUpDownToValue(clAnnMarkup.Slope, clAnnMarkup, clCTLSubItemNumber, CoreLoc.Translated.StrEditSlope);
                        }
                    }
                }
            }

            // The shared cell is cleared even when it belonged to another editor type, which is
            // why callers end the editor that owns the cell before the others.
            _editNode = null;
            _editColumn = -1;

            _phantomNumericUpDown.Visible = false;
        }

        /// <summary>
        /// Applies the overlay's value to the markup's group unless it equals pCurrentValue after
        /// both are rounded to the overlay's decimal places. Example: with 2 decimals, a current
        /// 0.333 and an entered 0.33 both round to 0.33, so no batch is opened. The transaction
        /// string also selects the property: only StrEditSlope sets Slope, while every call
        /// reformats and rebuilds each markup of the group.
        /// </summary>
        private void NumericUpDownToValue(float pCurrentValue, AnnotationMarkup pAnnMarkup, TLSubItemNumber pSubItemNumber, string pStrTransaction)
        {
            if (Math.Round(_phantomNumericUpDown.Value, _phantomNumericUpDown.DecimalPlaces) == Math.Round((decimal)pCurrentValue, _phantomNumericUpDown.DecimalPlaces)) return;

            try
            {
                Redline.Core.BatchAnnotationManager.Begin(pAnnMarkup.Document, pStrTransaction);

                foreach (AnnotationMarkup markup in pAnnMarkup.GetGroupMarkups())
                {
                    markup.Edit();

                    if (pStrTransaction == CoreLoc.Translated.StrEditSlope)
                    {
                        // The cap is looked up per markup because members of a group can have
                        // different slope types; a value above it is stored as the cap.
                        decimal slopeTypeMax = MeasureUnitHelper.GetSlopeTypeMax(markup.SlopeType);
                        float         slopeValueToSet = _phantomNumericUpDown.Value > slopeTypeMax ? 
                            (float)decimal.ToDouble(slopeTypeMax) : (float)decimal.ToDouble(_phantomNumericUpDown.Value) ;
                        //PDFTPBB-12995 - We need to round to the sigfigs we want the slope value to contain before setting the 
                        // slope to the current markup. This returns a slope value that can be properly converted from
                        // a float to a decimal value without issue. This is only necessary for slope because the slope 
                        // property in it's current form returns an imprecise rounded float.
                        slopeValueToSet = (float)Math.Round(slopeValueToSet , _phantomNumericUpDown.DecimalPlaces);
                        // Logging runs before the assignment because LogSlopeAnalytics compares
                        // against the markup's current Slope.
                        LogSlopeAnalytics(markup, slopeValueToSet);
                        markup.Slope = slopeValueToSet;
                    }

                    markup.ReformatMeasure(false,false);

                    //RTC-17252 - we need to  rebuild under an edit to make sure that undo is correct
                    //  this was added the the fix for taking a rebuild out from all the refreshes
                    markup.Rebuild();
                }
            }
            finally
            {
                // The batch is closed and the view refreshed in finally, so both happen even if a
                // markup throws.
                Redline.Core.BatchAnnotationManager.End(pAnnMarkup.Document);

                ((IRefreshView)Redline.Core).DoViewRefresh(pAnnMarkup.Document, GraphicsUtil.RefreshFlags.Redraw);
            }
        }

        /// <summary>
        /// Builds a DecimalValue from the cell's scaled value and precision. The display unit is
        /// looked up first among target units, then area units, then volume units, and the first
        /// match wins; when none matches, a null unit is passed.
        /// </summary>
        private DecimalValue CreateDecimalValue(TLSubItemMeasure tlSubItemMeasure)
        {
            float value = tlSubItemMeasure.ScaledValue;
            string       displayUnit = tlSubItemMeasure.Units;
            MeasureUnit matchingUnit = MeasureUnitHelper.FindMatchingUnit(displayUnit, MeasureUnitHelper.TargetMeasureUnits) ??
                                       MeasureUnitHelper.FindMatchingUnit(displayUnit, MeasureUnitHelper.AreaMeasureUnits) ??
                                       MeasureUnitHelper.FindMatchingUnit(displayUnit, MeasureUnitHelper.VolumeMeasureUnits);
            int sigFigs = tlSubItemMeasure.Precision;
            return new DecimalValue(value, matchingUnit, sigFigs);
        }

        /// <summary>
        /// Sends a depth analytics event when the depth changes by more than 0.01. It compares
        /// against the markup's current Depth, so it has to run before the new depth is stored.
        /// Diameter is tested before line, so a markup matching both counts as diameter; types
        /// matching neither diameter, line nor count send nothing.
        /// </summary>
        private void LogDepthAnalytics(AnnotationMarkup pAnnotation, float pNewDepth)
        {
            const float minMargin = 0.01f;
            // Example: a change from 2.000 to 2.005 is within 0.01 and sends nothing.
            var areSame = Math.Abs(pAnnotation.Depth - pNewDepth) <= 0.01;
            if (!areSame)
            {
                AnalyticsCategory eventCategory =
                    pAnnotation is AnnotationMeasureDiameter ? AnalyticsCategory.Diameter :
                    pAnnotation is AnnotationLine ? AnalyticsCategory.Linear :
                    pAnnotation is AnnotationMeasureCount ? AnalyticsCategory.Count :
                    AnalyticsCategory.Unknown;

                if (eventCategory is AnalyticsCategory.Unknown) { return; }

                if (eventCategory is AnalyticsCategory.Count)
                {
                    // Grouped count children send nothing.
                    if (pAnnotation.GroupParent != null)
                        return;

                    AnnotationMeasureCount count = pAnnotation as AnnotationMeasureCount;

                    // Both tests read the count's current depth: a depth of 0, or a LengthStageing
                    // count whose depth is within 0.01 of 8, sends nothing.
                    bool isPartialCount = count.Depth == 0f;
                    bool wasDiffDefaultDepth = count.CountStyle == MeasureCountStyleEnum.LengthStageing &&
                                               Math.Abs(count.Depth - 8) < minMargin;
                    if (isPartialCount || wasDiffDefaultDepth)
                        return; //PDFTPBB-9448 We do not want to log if we do a partial count having or if we change count type at depth 8 
                }
                Analytics.EventTrack(eventCategory, "DepthValueApplied");
            }
        }

        /// <summary>
        /// Sends a slope analytics event when the slope changes by more than 0.01, compared against
        /// the markup's current Slope. Only area measurements whose intent is
        /// MeasureIntentPolygonAcad are tracked; every other markup returns without an event.
        /// </summary>
        private void LogSlopeAnalytics(AnnotationMarkup pAnnotation, float newSlope)
        {
            var areSame = Math.Abs(pAnnotation.Slope - newSlope) <= 0.01;
            if (!areSame)
            {
                AnnotationMeasureArea areaMarkup = pAnnotation as AnnotationMeasureArea;
                if (areaMarkup == null)
                    return;
                
                var isAreaMarkup = areaMarkup.MeasureIntent == PolygonMeasureIntentEnum.MeasureIntentPolygonAcad;
                AnalyticsCategory eventCategory =  isAreaMarkup ? AnalyticsCategory.Area : AnalyticsCategory.Unknown;

                if (eventCategory is AnalyticsCategory.Unknown)
                    return;
                
                Analytics.EventTrack(eventCategory, "SlopeValueApplied");
            }
        }

        /// <summary>
        /// ValidateTextInBox runs first so End reads the number still being typed rather than the
        /// last committed Value.
        /// </summary>
        private void PhantomNumericUpDownLeave(object sender, EventArgs e)
        {
            // Check for the incomplete text case.
            _phantomNumericUpDown.ValidateTextInBox();
            EndNumericUpDownEdit(false);
        }

        /// <summary>
        /// Enter only hides the overlay; the commit happens in the Leave handler, since hiding the
        /// focused control moves focus away.
        /// </summary>
        private void PhantomNumericUpDownKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // stop the control from processing in keydown
                // Stops annoying 'beep' sound when pressing Enter in keydown events.
                e.SuppressKeyPress = true;
                _phantomNumericUpDown.Visible = false;
            }
        }

        /// <summary>
        /// Opens the date-time overlay on a date cell, with the same guards and pre-ending of other
        /// editors as the numeric overlay, and returns true when it is shown. A non-empty cell
        /// format becomes the picker's custom format, and a format containing "mm" switches the
        /// picker to up-down buttons instead of the calendar. Example: "HH:mm" shows up-down
        /// buttons, while "MM/dd/yyyy" does not, since the test is case-sensitive.
        /// </summary>
        private bool EditDateTime(TLSubItemDate pSubItemDate)
        {
            View.DocumentContext docContext = DocumentContext;
            if (docContext == null)
                return false;

            DocSecurityFlags permissions = docContext.Document.DocSecurityFlags;
            TLNode node = pSubItemDate.Parent;
            if (pSubItemDate.ReadOnly == false && permissions.CanComment)
            {
                Annotation markupData = node.Tag as Annotation;
                if (markupData != null && markupData.Locked == false && markupData.ReadOnly == false)
                {
                    EndTextEdit(false);
                    EndComboEdit(false);
                    EndDropDownEdit(false);
                    EndNumericUpDownEdit(false);

                    try
                    {
                        // Turn off events so that tlView_EditingCanceled doesn't fire
                        DisableEvents = true;

                        _editNode = node;
                        _editColumn = pSubItemDate.Index;

                        ResizeDateTime();
                        string strFormat = pSubItemDate.Format;

                        if (!string.IsNullOrEmpty(strFormat))
                        {
                            bool bShowUpDown = strFormat.Contains("mm");
                            _phantomDateTimePicker.CustomFormat = strFormat;
                            _phantomDateTimePicker.ShowUpDown = bShowUpDown;
                        }

                        // DateTime.MinValue counts as no date, and the picker keeps whatever value
                        // it already had.
                        if (pSubItemDate.DateTime != DateTime.MinValue)
                        {
                            _phantomDateTimePicker.Value = pSubItemDate.DateTime;
                        }

                        _phantomDateTimePicker.Visible = true;
                        _phantomDateTimePicker.Focus();
                        return true;
                    }
                    finally
                    {
                        DisableEvents = false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Places the date overlay over the current cell with the same toolstrip offset and top or
        /// bottom alignment as ResizeNumericUpDown.
        /// </summary>
        private void ResizeDateTime()
        {
            if (_editNode != null)
            {
                TLSubItemDate tlSubItemDate = _editNode.GetSubItem(_editColumn) as TLSubItemDate;
                if (tlSubItemDate != null)
                {

                    _phantomDateTimePicker.Width = tlSubItemDate.Width;
                    _phantomDateTimePicker.Height = tlSubItemDate.Height;

                    Point pntLocation = tlSubItemDate.Location;

                    var pntY = Math.Max(
                        pntLocation.Y + ToolStrip.Height,
                        pntLocation.Y + ToolStrip.Height + tlSubItemDate.Height - _phantomDateTimePicker.Height);

                    _phantomDateTimePicker.Location = new Point(tlSubItemDate.Location.X, pntY);
                }
            }
        }

        /// <summary>
        /// Closes the date overlay; pForced true discards the value. Only a user-defined date
        /// column is written: the picked date is encoded and stored at the column's DisplayOrder
        /// when it differs from the stored string, or when that index lies past the end of the
        /// list. The shared cell is always cleared and the overlay hidden.
        /// </summary>
        private void EndDateTimeEdit(bool pForced)
        {
            if (_editNode != null && (pForced == false))
            {
                TLSubItemDate tlSubItemDate = _editNode.GetSubItem(_editColumn) as TLSubItemDate;
                if (tlSubItemDate != null)
                {
                    AnnotationMarkup annMarkup = tlSubItemDate.Parent.Tag as AnnotationMarkup;
                    if (annMarkup != null)
                    {
                        TLColumnUserDefined tlColumnUserDefined = tlSubItemDate.Column as TLColumnUserDefined;
                        if (tlColumnUserDefined != null && tlColumnUserDefined.ColumnItem is BSIColumnItemDate)
                        {
                            var displayOrder = tlColumnUserDefined.DisplayOrder;
                            string stringData = BSIColumnItemDate.EncodeDate(_phantomDateTimePicker.Value);
                            bool bDateTimeAlreadySet = false;
                            List<string> strList = annMarkup.BSIColumnData;
                            if (strList != null)
                            {
                                if (displayOrder < strList.Count)
                                {
                                    bDateTimeAlreadySet = strList[displayOrder] == stringData;
                                }
                            }
                            if (!bDateTimeAlreadySet)
                            {
                                // The stamp is rebuilt only when the markup's label refers to this
                                // column's serialization key, so label text showing the date gets
                                // regenerated.
                                bool dependentValuesChanged = annMarkup.LabelReferencesColumn(tlColumnUserDefined.ColumnItem.SerializationKey);
                                SetColumnMarkupData(annMarkup, CoreLoc.Translated.StrEditCustomColumn, displayOrder, stringData, rebuildStamp: dependentValuesChanged);
                            }
                        }
                    }
                }
            }

            _editNode = null;
            _editColumn = -1;

            _phantomDateTimePicker.Visible = false;
        }

        /// <summary>
        /// Leave and CloseUp both commit. Whichever fires second finds _editNode cleared and only
        /// hides the control again, so the value is written once.
        /// </summary>
        private void PhantomDateTimePickerLeave(object sender, EventArgs e)
        {
            EndDateTimeEdit(false);
        }

        /// <summary>
        /// Closing the calendar commits the picked date at once, without waiting for focus to
        /// leave.
        /// </summary>
        private void PhantomDateTimePickerCloseUp(object sender, EventArgs e)
        {
            EndDateTimeEdit(false);
        }

        /// <summary>
        /// Opens a list editor on a combo cell and returns true when it is shown. Cells that allow
        /// custom text get the editable combo box; the others get the drop-down list, which opens
        /// immediately. The guards match the other Edit methods, and every other editor is ended
        /// before the shared cell is replaced.
        /// </summary>
        private bool EditComboBox(TLSubItemCombobox pSubItemComboBox)
        {
            View.DocumentContext docContext = DocumentContext;
            if (docContext == null)
                return false;

            DocSecurityFlags permissions = docContext.Document.DocSecurityFlags;
            TLNode node = pSubItemComboBox.Parent;
            if (pSubItemComboBox.ReadOnly == false && permissions.CanComment)
            {
                Annotation markupData = node.Tag as Annotation;
                if (markupData != null && markupData.Locked == false && markupData.ReadOnly == false)
                {
                    // Typed combo text is committed first, while _editNode still names its cell.
                    if (_phantomComboBox.Visible)
                        EndComboEdit(false);

                    EndTextEdit(false);
                    EndNumericUpDownEdit(false);
                    EndDateTimeEdit(false);

                    // The other list editor is closed here; the one about to be used is refilled
                    // below.
                    if (pSubItemComboBox.AllowCustomText)
                        EndDropDownEdit(false);
                    else
                        EndComboEdit(false);

                    try
                    {
                        // Turn off events so that tlView_EditingCanceled doesn't fire
                        DisableEvents = true;

                        _editNode = node;
                        _editColumn = pSubItemComboBox.Index;

                        if (pSubItemComboBox.AllowCustomText)
                        {
                            ResizeComboBox();
                            // Items are cleared and refilled on each edit because one overlay
                            // serves every combo cell.
                            _phantomComboBox.Items.Clear();
                            _phantomComboBox.Items.AddRange(pSubItemComboBox.Items);
                            _phantomComboBox.SelectedItem = pSubItemComboBox.SelectedItem;
                            // Text is set after SelectedItem so the cell's own text shows even
                            // when it is custom text not among the items.
                            _phantomComboBox.Text = pSubItemComboBox.Text;
                            _phantomComboBox.Visible = true;
                            _phantomComboBox.Focus();
                        }
                        else
                        {
                            ResizeDropDown();
                            _phantomDropDown.Items.Clear();
                            _phantomDropDown.Items.AddRange(pSubItemComboBox.Items);
                            _phantomDropDown.SelectedItem = pSubItemComboBox.SelectedItem;
                            _phantomDropDown.Text = pSubItemComboBox.Text;
                            _phantomDropDown.Visible = true;

                            //RTC-15932 - Highlights all the items and opens the combo on a single click edit instead of double
                            _phantomDropDown.DroppedDown = true;
                        }
                        // Returns with the overlay visible; the finally block still turns events
                        // back on.
                        return true;
                    }
                    finally
                    {
                        DisableEvents = false;
                    }
                }
            }
            return false;
        }
    }
}
