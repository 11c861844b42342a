/*
 * Places the tool chest's selected item on the active page with the mouse. On each move it loads a
 * copy of the item and tracks it under the snapped cursor. When the item's toolset enables markup
 * scale and the cursor is over a viewport with an embedded measure, it rescales that preview by
 * the ratio between the toolset's measure scale and the viewport's. A left click checks document
 * restrictions and size limits, then pastes either directly or through a scale-checking batch. A
 * post-paste callback then scales the primary markup and assigns legend IDs, reformats measures,
 * or attaches sequences and actions. The cached copy, the scale factors and the action and
 * sequence captured at click time are the state shared between these calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Measurement;
using DradeZa.Remote;
using DradeZa.Sequences;
using Mirilix.Revu.ViewModel.Core.Measurements;
using Mirilix.Types.Core.Measurements;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Core.Localization;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.Measurement;
using Mirilix.Windows.Tabs.ToolChest;
using Mirilix.Windows.Tabs.ToolChest2;
using Mirilix.Windows.UI;
using Mirilix.Core.Framework;
using DradeZa.Legend;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix.Framework.Support.Annotations;

namespace Mirilix.Windows.View.Input.Add
{
    using Redline = Mirilix.Framework.Redline;
    using PDF = DradeZa;
    /// <summary>
    /// This class may be used to better understand how AAddCopyItem classes work.
    /// AAddCopyItem is an abstract base class that supports common functionality relating to
    /// using BBCopyItems to draw annotations on to a DocumentCanvas.
    /// 
    /// AAddCopyItem classes implement AInteraction and as such can be assigned to the
    /// InputManager as the current interaction which will determine the actions performed
    /// when the DocumentCanvas is interacted with.
    /// </summary>
    public class AddToolSetItem : AAddCopyItem
    {
        #region Constructors

        /// <summary>
        /// The message sink is stored before Reset so it is available for the size-limit error in
        /// MouseUpLeft; Reset gives a new instance no cached copy and an identity scale.
        /// </summary>
        public AddToolSetItem(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey, IShowMessage messageManager) 
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            _messageManager = messageManager;
            Reset();
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Dropping m_oCopyItem forces the next LoadBBCopyItem to read the copy again from the
        /// selected tool chest item, and the scale returns to 1 by 1 with no scaler pending.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            m_oCopyItem = null;

            _currentScalerX = 1f;
            _currentScalerY = 1f;
            _hasScaler = false;
            _applyScale = false;
        }

        public override void OnBeforeInteractionModeSwitch(AInteraction pNewMode, bool pPush)
        {
            // Only when this interaction is the one becoming active is the state cleared; the
            // simulated move then rebuilds the preview at the current cursor instead of leaving a
            // stale one.
            if (pNewMode == this)
            {
                Reset();
                InputManager.SimulateMouseMove();
            }
        }

        public override void Init()
        {
            base.Init();

            var documentCanvas = Redline.Core.ActiveDocumentView?.DocumentCanvas;
            if (documentCanvas != null)
            {
                // Cursor.Position is in screen coordinates, so it is converted to canvas client
                // coordinates before the containment test; a cursor outside the canvas loads
                // nothing until a real move arrives.
                var cursorLocation = documentCanvas.PointToClient(Cursor.Position);
                if (documentCanvas.ClientRectangle.Contains(cursorLocation))
                {
                    // A synthetic event with no buttons and zero clicks carries only the cursor
                    // location, which is all LoadBBCopyItem reads.
                    LoadBBCopyItem(new MouseEventArgs(MouseButtons.None, 0, cursorLocation.X, cursorLocation.Y, 0));
                }
            }
        }

        public override string Message { get { return CoreLoc.Translated.StrAddToolSetItemMsg; } }

        /// <summary>
        /// Viewports are drawn only for a scalable toolset and only when the measurement creation
        /// context asks for highlighting, which shows where a rescaled preview would apply.
        /// </summary>
        public override bool DrawViewportsInDrawBuffer => UsingScalableToolset
            && Redline.Core.RevuContextModel.MeasurementCreationContextModel.HighlightViewports;

        #region Private Variables

        private bool UsingScalableToolset
        {
            // Any null along the chain, including no selected item, yields false.
            get => Revu.Application?.ToolSetManager?.DockTabToolChestViewModel?.SelectedItem?.ToolSetModel?.EnableMarkupScale ?? false;
        }

        private bool IsValidScale
        {
            get
            {
                // Rejects NaN, infinite, zero and negative factors, for example the infinity
                // ConvertLength produces when a destination measure parses with a target scale of
                // 0.
                return !float.IsNaN(this._currentScalerX) && !float.IsNaN(this._currentScalerY)
                       && !float.IsInfinity(this._currentScalerX) && !float.IsInfinity(this._currentScalerY)
                       && this._currentScalerX > 0 && this._currentScalerY > 0;
            }
        }

        #endregion

        /// <summary>
        /// Called in MouseMove so that a rectangle may be displayed on the DocumentCanvas around the
        /// currently selected markup.
        /// </summary>
        private void LoadBBCopyItem(MouseEventArgs e)
        {
            // get active documentCanvas
            DocumentCanvas documentCanvas = this.ActiveDocumentCanvas;

            // Get the current DocumentContext
            DocumentContext dc = documentCanvas.DocumentContext;
            // Without a document context there is no page to hit-test for viewports.
            if (dc == null) return;

            // The selection is read again on every move, so changing it in the tool chest takes
            // effect on the next mouse event.
            var oToolSetItem = Revu.Application?.ToolSetManager?.DockTabToolChestViewModel?.SelectedItem;

            if (oToolSetItem != null)
            {
                BBPoint snapPoint = this.UnitsManager.GetSnapPointScreen(documentCanvas, e.Location.ToBB());

                // The first load after Reset takes the item's copy, preferring the sequence's
                // display copy when the item has a sequence that provides one.
                if (m_oCopyItem == null)
                {
                    m_oCopyItem = oToolSetItem.CopyItem;
                    if (oToolSetItem.Sequence != null && oToolSetItem.Sequence.DisplayCopyItem != null)
                        m_oCopyItem = oToolSetItem.Sequence.DisplayCopyItem;
                }

                // When the scale changed since the last move, the copy is reloaded from the source
                // item before scaling, so scaling always starts from the unscaled original;
                // without the reload a factor of 2 applied on two successive changes would
                // compound to 4.
                if (SetCurrentScale(dc, snapPoint, oToolSetItem))
                {
                    m_oCopyItem = oToolSetItem.CopyItem;
                    if (oToolSetItem.Sequence != null && oToolSetItem.Sequence.DisplayCopyItem != null)
                        m_oCopyItem = oToolSetItem.Sequence.DisplayCopyItem;

                    // Leaving a viewport also counts as a change; then _hasScaler is false and the
                    // freshly reloaded, unscaled copy is kept.
                    if (_hasScaler)
                        ScaleCopyItem();
                }

                // This runs on every move, after any reload or rescale, so the preview text
                // follows the sequence even when the scale did not change.
                UpdateCopyItemSequenceContents(oToolSetItem);

                TrackCopyItem(e, snapPoint);
            }
        }

        /// <summary>
        /// Only for an enabled sequence: the first free-text annotation in the sequence's display
        /// copy supplies the contents for the first free-text annotation in the current copy; the
        /// write happens only when both exist and differ, between Edit and Rebuild.
        /// </summary>
        private void UpdateCopyItemSequenceContents(AToolSetItemModel pToolSetItem)
        {
            if (pToolSetItem.Sequence != null && pToolSetItem.Sequence.Enabled)
            {
                AnnotationFreeText copyItemFreeText = null;
                foreach (Annotation item in m_oCopyItem.Annotations)
                {
                    copyItemFreeText = item as AnnotationFreeText;
                    if (copyItemFreeText != null) break;
                }
                AnnotationFreeText seqItemFreeText = null;
                foreach (Annotation item in pToolSetItem.Sequence.DisplayCopyItem.Annotations)
                {
                    seqItemFreeText = item as AnnotationFreeText;
                    if (seqItemFreeText != null) break;
                }

                if ((copyItemFreeText != null) && (seqItemFreeText != null) && (copyItemFreeText.Contents != seqItemFreeText.Contents))
                {
                    copyItemFreeText.Edit();
                    copyItemFreeText.Contents = seqItemFreeText.Contents;
                    copyItemFreeText.Rebuild();
                }
            }
        }

        /// <summary>
        /// Builds a scaled copy by pasting the current copy onto the temporary page, scaling its
        /// primary markup, and wrapping all pasted annotations in a new BBCopyItem; if the paste
        /// fails or yields nothing, or the first pasted item is not a markup, m_oCopyItem is left
        /// as it was.
        /// </summary>
        private void ScaleCopyItem()
        {
            List<Annotation> pasteItems = new List<Annotation>();

            if (m_oCopyItem.PasteItem(Redline.Core.TempPage, null, BBPointF.Empty, false, true, out pasteItems) && pasteItems.Count > 0)
            {
                AnnotationMarkup pasteAnnotationMarkup = pasteItems[0] as AnnotationMarkup;

                if (pasteAnnotationMarkup != null)
                {
                    AnnotationMarkup primaryMarkup = null;

                    if (pasteAnnotationMarkup.IsGroupedParent)
                    {
                        primaryMarkup = pasteAnnotationMarkup;
                    }
                    else if (pasteAnnotationMarkup.IsGroupedChild)
                    {
                        // A grouped child whose parent is not an AnnotationMarkup falls back to
                        // the child itself, so primaryMarkup is never null here.
                        primaryMarkup = pasteAnnotationMarkup.GroupParent as AnnotationMarkup;
                        primaryMarkup ??= pasteAnnotationMarkup;
                    }
                    else
                    {
                        primaryMarkup = pasteAnnotationMarkup;
                    }

                    if (_hasScaler)
                    {
                        primaryMarkup.ScaleMarkup(_currentScalerX, _currentScalerY);
                    }

                    // Convert item to markupsequence group.
                    BBRectangleF dRect = Annotation.FindBoundingBoxControlPoints(pasteItems, null, false);
                    BBCopyItem newBBCopyItem = new BBCopyItem();
                    foreach (Annotation ann in pasteItems)
                    {
                        newBBCopyItem.AddItem(ann, dRect);
                    }
                    m_oCopyItem = newBBCopyItem;

                    // We need to delete the annotation because Paste item actually applies the annotation.
                    Redline.Core.TempPage.Annotations.Delete(primaryMarkup, false);
                }
            }
        }

        /// <summary>
        /// Recomputes the scale from the viewport under the mouse and returns true only if either
        /// factor differs from its value on entry; for example, entering a viewport that yields 0.5
        /// returns true, further moves inside it return false, and leaving it resets to 1 and
        /// returns true again.
        /// </summary>
        private bool SetCurrentScale(DocumentContext dc, BBPoint pMousePoint, AToolSetItemModel pToolSetItem)
        {
            float newScalerX = this._currentScalerX;
            float newScalerY = this._currentScalerY;

            // Check if point hits a viewport
            Measure viewportMeasure = dc.ActivePage.FindEmbeddedMeasure(dc.DocumentCanvas.ScreenToPDF(pMousePoint));

            // Both conditions are required: a toolset without markup scale is never rescaled, even
            // over a viewport.
            if (pToolSetItem.ToolSetModel.EnableMarkupScale && viewportMeasure != null)
            {
                _hasScaler = true;
                // Converting a length of 1 through both measures gives the scale factor directly,
                // as the PDF length one source unit occupies in the viewport.
                ConvertLength(1.0f, 1.0f, pToolSetItem.ToolSetModel.MeasureScale, viewportMeasure, out _currentScalerX, out _currentScalerY);
            }
            else
            {
                _currentScalerX = 1.0f;
                _currentScalerY = 1.0f;
                _hasScaler = false;
            }

            // An unusable result is treated like having no viewport, so the preview stays at its
            // original size.
            if (!IsValidScale)
            {
                _currentScalerX = 1.0f;
                _currentScalerY = 1.0f;
                _hasScaler = false;
            }

            // Exact float comparison is enough here because the factors are either the stored
            // values or freshly computed from the same measures.
            return !(newScalerX == _currentScalerX && newScalerY == _currentScalerY);
        }

        /// <summary>
        /// Converts a PDF length to a real-world length through the source measure, then back to a
        /// PDF length through the destination measure; if either measure fails to parse, the length
        /// passes through unchanged, which for an input of 1 means a factor of 1.
        /// </summary>
        private void ConvertLength(float pPDFLengthX, float pPDFLengthY, Measure pSourceMeasure, Measure pDestMeasure, out float pNewLengthX, out float pNewLengthY)
        {
            if (ParseMeasureNumbers(pSourceMeasure, out float baseScaleX, out float baseUnitConversionX, out float targetScaleX, out float targetUnitConversionX
                                    , out float baseScaleY, out float baseUnitConversionY, out float targetScaleY, out float targetUnitConversionY)
                && ParseMeasureNumbers(pDestMeasure, out float baseScaleDestinationX, out float baseUnitConversionDestinationX,
                                        out float targetScaleDestinationX, out float targetUnitConversionDestinationX
                                       , out float baseScaleDestinationY, out float baseUnitConversionDestinationY,
                                       out float targetScaleDestinationY, out float targetUnitConversionDestinationY))
            {
                // Example with equal unit conversions c on both sides: a source scale of 1 to 100
                // gives baseX = 1 * c * (100 / 1) / c = 100, and a destination of 1 to 50 gives
                // 100 * c * (1 / 50) / c = 2, so the markup is drawn twice as large.
                var baseX = pPDFLengthX * baseUnitConversionX * (targetScaleX / baseScaleX) / targetUnitConversionX;
                pNewLengthX = baseX * targetUnitConversionDestinationX * (baseScaleDestinationX / targetScaleDestinationX) / baseUnitConversionDestinationX;

                // When a measure has no Y axis, ParseMeasureNumbers copies the X values into Y, so
                // this yields the same factor as X.
                var baseY = pPDFLengthY * baseUnitConversionY * (targetScaleY / baseScaleY) / targetUnitConversionY;
                pNewLengthY = baseY * targetUnitConversionDestinationY * (baseScaleDestinationY / targetScaleDestinationY) /
                              baseUnitConversionDestinationY;
            }
            else
            {
                pNewLengthX = pPDFLengthX;
                pNewLengthY = pPDFLengthY;
            }
        }

        /// <summary>
        /// Reads the base and target scale numbers and the unit conversions of both axes from a
        /// measure; every output starts at 1 so that the values are defined even when false is
        /// returned.
        /// </summary>
        private bool ParseMeasureNumbers(
            Measure pMeasure,
            out float pBaseScaleX,
            out float pBaseUnitConversionX,
            out float pTargetScaleX,
            out float pTargetUnitConversionX,
            out float pBaseScaleY,
            out float pBaseUnitConversionY,
            out float pTargetScaleY,
            out float pTargetUnitConversionY
            )
        {
            pBaseScaleX = 1f;
            pBaseUnitConversionX = 1f;
            pTargetScaleX = 1f;
            pTargetUnitConversionX = 1f;
            pBaseScaleY = 1f;
            pBaseUnitConversionY = 1f;
            pTargetScaleY = 1f;
            pTargetUnitConversionY = 1f;

            MeasureUnit oXAxisBaseMeasureUnit, oXAxisTargetMeasureUnit, oYAxisBaseMeasureUnit, oYAxisTargetMeasureUnit;
            string strBaseScaleX, strTargetScaleX, strBaseScaleY, strTargetScaleY;
            APrecision precision;
            MeasureUnit volumeUnit = null;
            MeasureUnit angularUnit = null;
            MeasureUnit distanceUnit = null;

            MeasureParser.ParseMeasure(pMeasure, out oXAxisBaseMeasureUnit, out oXAxisTargetMeasureUnit, out strBaseScaleX, out strTargetScaleX,
               out oYAxisBaseMeasureUnit, out oYAxisTargetMeasureUnit, out strBaseScaleY, out strTargetScaleY, out precision, out distanceUnit, out angularUnit, out volumeUnit);
            // Fails when either X-axis unit is missing or either X scale string does not parse;
            // the conversions come from each unit's FirstMeasureUnit.
            if (oXAxisBaseMeasureUnit == null || oXAxisTargetMeasureUnit == null || !Measure.TryParseNumber(strBaseScaleX, out pBaseScaleX, true) || !Measure.TryParseNumber(strTargetScaleX, out pTargetScaleX, true))
            {
                return false;
            }

            pBaseUnitConversionX = oXAxisBaseMeasureUnit.FirstMeasureUnit.Conversion;
            pTargetUnitConversionX = oXAxisTargetMeasureUnit.FirstMeasureUnit.Conversion;

            // A Y-axis base unit means the measure has its own Y calibration, which must parse as
            // well.
            if (oYAxisBaseMeasureUnit != null)
            {
                if (!Measure.TryParseNumber(strBaseScaleY, out pBaseScaleY, true) || !Measure.TryParseNumber(strTargetScaleY, out pTargetScaleY, true))
                {
                    return false;
                }

                pBaseUnitConversionY = oYAxisBaseMeasureUnit.FirstMeasureUnit.Conversion; ;
                pTargetUnitConversionY = oYAxisTargetMeasureUnit.FirstMeasureUnit.Conversion; ;
            }
            else
            {
                // Without a Y axis the scale is the same on both axes, so Y mirrors every X value.
                pBaseScaleY = pBaseScaleX;
                pTargetScaleY = pTargetScaleX;
                pBaseUnitConversionY = pBaseUnitConversionX;
                pTargetUnitConversionY = pTargetUnitConversionX;
            }

            return true;
        }

        public override void MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
        {
            // Base handling runs first; the preview is then rebuilt for the new cursor location.
            base.MouseMove(pDocumentCanvas, e, pAnnotation);

            LoadBBCopyItem(e);
        }

        public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            // Same refresh as MouseMove, for the left-button move path.
            base.MouseMoveLeft(e, pAnnotation);

            LoadBBCopyItem(e);
        }

        /// <summary>
        /// Returns true for a null item or document; only documents backed by a
        /// StudioRemoteDocument are restricted, refusing items that contain a callout free text or
        /// a markup legend stamp, and items with an enabled action.
        /// </summary>
        internal static bool ToolChestItemIsAllowedOnDocument(PDF.Document activeDocument, IToolSetItemModel pToolSetItem)
        {
            if (pToolSetItem == null)
                return true;

            if (activeDocument == null)
                return true;

            if (activeDocument.RemoteDocument is StudioRemoteDocument)
            {
                foreach (Annotation pAnno in pToolSetItem.CopyItem.Annotations)
                {
                    if (pAnno is AnnotationFreeText && (pAnno as AnnotationFreeText).FreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCallout)
                        return false;
                    if (pAnno is AnnotationBRXStamp && (pAnno as AnnotationBRXStamp).IsMarkupLegend)
                        return false;
                }

                if (pToolSetItem.ActionEnabled)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Pastes the selected item at the snapped click point: checks context, selection, page,
        /// document restrictions and size limit, picks the copy and undo label, captures the action
        /// and sequence, then takes one of four paste paths and refreshes the draw buffer.
        /// </summary>
        public override async void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            // get active documentCanvas
            DocumentCanvas documentCanvas = this.ActiveDocumentCanvas;

            // Get the current DocumentContext
            DocumentContext dc = documentCanvas.DocumentContext;
            if (dc == null) return;

            // Handle Double Click to Zoom
            documentCanvas.DrawBuffer.PageClick(e);

            // Get the snap mouse point
            this.m_oMousePoint = e.Location.ToBB();

            //Get current ToolSetManager
            DockTabToolChestViewModel oToolSetManager = Revu.Application?.ToolSetManager?.DockTabToolChestViewModel;
            if (oToolSetManager == null)
                return;

            // Get the current selected copyItem
            AToolSetItemModel oToolSetItem = oToolSetManager.SelectedItem;
            if (oToolSetItem == null)
                return;

            //check for existing Tool Chest item object in active page
            Page page = dc.ActivePage;
            if (page == null)
                return;

            // A refused item also ends this interaction so the user is not left with a tool that
            // cannot be placed.
            if (!ToolChestItemIsAllowedOnDocument(page.Document, oToolSetItem))
            {
                this.InputManager.SetDefaultInteraction();
                return;
            }

            BBCopyItem pasteItem = oToolSetItem.CopyItem;

            // With a sequence, the cached preview copy is pasted instead of the raw item, because
            // it already carries the synced sequence text and any viewport scaling.
            if (oToolSetItem.Sequence != null && m_oCopyItem != null)
                pasteItem = m_oCopyItem;

            List<Annotation> newAnnotations = pasteItem.Annotations;

            // Only applies when the remote document sets a limit; a copy larger than it is
            // reported with both sizes formatted as byte sizes, and the interaction is dropped
            // without pasting.
            if (dc.Document.RemoteDocument is StudioRemoteDocument studioRemoteDoc && studioRemoteDoc.MarkupSizeLimit is not null)
            {
                var pasteSize = pasteItem.ComputeSize();
                if (pasteSize > studioRemoteDoc.MarkupSizeLimit)
                {
                    var pasteSizeStr = Mirilix.Studio.Client.SDK.ServerConfiguration.FormatByteSize(pasteSize);
                    var limitSizeStr = Mirilix.Studio.Client.SDK.ServerConfiguration.FormatByteSize(studioRemoteDoc.MarkupSizeLimit.Value);
                    _messageManager.DoErrorMessage(string.Format(CoreLoc.Translated.ErrStudioMarkupLimitExceeded, pasteSizeStr, limitSizeStr));
                    InputManager.SetDefaultInteraction();
                    return;
                }
            }


            // Paste the current copyItem into the DocumentCanvas
            //   - Flatten if the CopyItem is not in sticky mode
            BBPointF pPDFMousePoint = documentCanvas.ScreenToPDF(this.m_oMousePoint);
            // The click point is snapped again in PDF space after conversion, so the paste lands
            // on the same snap target the preview showed.
            pPDFMousePoint = UnitsManager.GetSnapPointPDF(documentCanvas, pPDFMousePoint);

            System.Drawing.Image pasteImageName = null;
            string undoMsg = CoreLoc.Translated.StrPaste;
            // The undo label and image default to a plain paste; when the first annotation is a
            // markup, they become "Add" plus its display text and that markup's image.
            if (newAnnotations.Count > 0)
            {
                var markup = newAnnotations[0] as AnnotationMarkup;
                if (markup != null)
                {
                    pasteImageName = AnnotationImages.GetImage(markup, false);
                    undoMsg = CoreLoc.Translated.StrAdd + " " + markup.DisplayText;
                }
            }

            // These are captured before any paste because the paste callbacks, through
            // HasSequence, HasAction and GetPrimaryMarkup, read them while the paste is in
            // progress.
            _tca = oToolSetItem.Action;
            _tcs = oToolSetItem.Sequence;
            // True only when neither sticky mode nor an enabled sequence is active.
            var flatten = !(this.InputManager.StickyInterractionMode || HasSequence);

            // An enabled action that is not yet active must first be obtained for the document; if
            // that fails nothing is pasted.
            if (HasAction && !_tca.Active)
            {
                if (!_tca.GetAction(page.Document, false))
                    return;
            }

            // Items with an enabled sequence or action use the callback that attaches them, and
            // other items use the one that assigns legend IDs and reformats measures; either goes
            // through the scale check when the toolset scales markups or the annotations need a
            // scale.
            if (HasSequence || HasAction)
            {
                if (oToolSetItem.ToolSetModel.EnableMarkupScale || MeasurementHelpers.DoAnnotationsRequireScale(oToolSetItem.Annotations))
                {
                    if (!(await this.CheckScaleAndPasteMeasurement(dc, AddSequencesForFreeTextAndAddActionItemsForPrimaryMarkups, pasteItem, page, pPDFMousePoint,
                            pasteImageName, flatten, oToolSetItem.ToolSetModel.EnableMarkupScale, e)))
                        return;
                }
                else
                {
                    pasteItem.PasteItem(page, dc, pPDFMousePoint, true, undoMsg, pasteImageName, flatten, false, AddSequencesForFreeTextAndAddActionItemsForPrimaryMarkups, out newAnnotations);
                }
            }
            else
            {
                if (oToolSetItem.ToolSetModel.EnableMarkupScale ||
                    MeasurementHelpers.DoAnnotationsRequireScale(oToolSetItem.Annotations))
                {
                    if (!(await this.CheckScaleAndPasteMeasurement(dc, AssignUniqueIDsToLegendsAndReformatMeasures, pasteItem, page, pPDFMousePoint, pasteImageName, flatten, oToolSetItem.ToolSetModel.EnableMarkupScale, e)))
                        return;
                }
                else if (pasteItem.PasteItem(page, dc, pPDFMousePoint, true, undoMsg, pasteImageName, flatten, false, AssignUniqueIDsToLegendsAndReformatMeasures, out newAnnotations))
                {
                    // Only the direct, unscaled paste path reports placed legends to analytics,
                    // once per legend stamp pasted.
                    foreach (var newAnn in newAnnotations)
                    {
                        if (newAnn is AnnotationBRXStamp stamp && stamp.IsMarkupLegend)
                        {
                            _analytics?.EventTrack(Core.Utilities.Dependencies.AnalyticsCategory.ToolChest, "LegendPlacedFromToolchest");
                        }
                    }
                }
            }

            ((IRefreshView)Redline.Core).DoViewRefresh(page.Document, GraphicsUtil.RefreshFlags.DrawBuffer);
        }

        /// <summary>
        /// Set on each click and read by the paste callbacks.
        /// </summary>
        private ToolChestAction _tca;
        private ToolChestSequence _tcs;
        /// <summary>
        /// Current scale factors: 1 by 1 when no viewport applies or the result was invalid.
        /// </summary>
        private float _currentScalerX;
        private float _currentScalerY;
        /// <summary>
        /// True only while a valid viewport scale is in effect.
        /// </summary>
        private bool _hasScaler;
        /// <summary>
        /// Set after a successful scale check so GetPrimaryMarkup scales the next primary markup
        /// even when a sequence is present; cleared once that scale is applied.
        /// </summary>
        private bool _applyScale;
        private readonly IShowMessage _messageManager;

        /// <summary>
        /// When scale is required but the click is not over a viewport, runs a scale check first
        /// and returns false if it fails. It then pastes inside a batch and checks the scale of the
        /// pasted measurements. The finally block commits the batch after reformatting each pasted
        /// annotation, or cancels it and returns to the default interaction on failure or an
        /// exception.
        /// </summary>
        private async Task<bool> CheckScaleAndPasteMeasurement(DocumentContext pDocumentContext, HandlerAnnotationList pSupplementalProcessor, BBCopyItem pCopyItem, Page pPage, BBPointF pPDFNewPosition,
           System.Drawing.Image pImageName, bool pSelectPastedItem, bool pUseScale, MouseEventArgs pMouseEventArgs)
        {
            bool pasteSuccess = false;
            var document = pDocumentContext.Document;
            var newAnnotations = new List<Annotation>();
            try
            {
                var viewportMeasure = pDocumentContext.ActivePage.FindEmbeddedMeasure(pDocumentContext.DocumentCanvas.ScreenToPDF(pMouseEventArgs.Location.ToBB()));
                if (pUseScale && (viewportMeasure == null))
                {
                    var viewModel = (CheckScaleModel)ScaleCheckerFactory.CreateLimitedPagesWithoutViewportCheck(Redline.Core.RevuContextModel.ActiveDocumentContextModel, Redline.Core.RevuContextModel.ActiveScaleModel, true, InputManager);
                    if (!(await viewModel.CheckScale(false, false)))
                    {
                        return false;
                    }

                    // Reloading after the check lets the preview and the pending scale reflect the
                    // newly established scale before the paste.
                    _applyScale = true;
                    LoadBBCopyItem(pMouseEventArgs);
                }

                BatchAnnotationManager.Begin(document, CoreLoc.Translated.StrPasteToolchestMeasurement);

                // Success is recomputed by the measurement scale check, so a paste that the check
                // rejects is cancelled together with its batch.
                pasteSuccess = pCopyItem.PasteItem(pPage, pDocumentContext, pPDFNewPosition, true, CoreLoc.Translated.StrPaste, pImageName, pSelectPastedItem, false, pSupplementalProcessor, out newAnnotations);

                if (pasteSuccess)
                {
                    pasteSuccess = await CheckScaleHelpers.CheckScaleOnPastedMeasurements(pPage, newAnnotations,
                        Redline.Core.RevuContextModel.ActiveDocumentContextModel, Redline.Core.RevuContextModel.ActiveScaleModel, InputManager);
                }
            }
            finally
            {
                if (pasteSuccess)
                {
                    foreach (var freeAnnotation in newAnnotations)
                    {
                        freeAnnotation.Edit();
                        (freeAnnotation as AnnotationMarkup)?.ReformatMeasure(false, true);
                        freeAnnotation.Rebuild();
                    }

                    BatchAnnotationManager.End(document);
                }
                else
                {
                    InputManager.SetDefaultInteraction();
                    BatchAnnotationManager.Cancel(document);
                }
            }

            return pasteSuccess;
        }

        /// <summary>
        /// Resolves the primary markup the same way ScaleCopyItem does and scales it when a scaler
        /// is active. With a sequence the pasted copy is the already scaled preview, so it is
        /// scaled here only right after a scale check, avoiding a second scaling.
        /// </summary>
        private AnnotationMarkup GetPrimaryMarkup(AnnotationMarkup pAnnMarkup)
        {
            AnnotationMarkup rml;
            if (pAnnMarkup.IsGroupedParent)
            {
                rml = pAnnMarkup;
            }
            else if (pAnnMarkup.IsGroupedChild)
            {
                rml = pAnnMarkup.GroupParent as AnnotationMarkup;
                rml ??= pAnnMarkup;
            }
            else
            {
                rml = pAnnMarkup;
            }

            if (rml != null && _hasScaler)
            {
                if ((_tcs == null || _applyScale))
                {
                    // scale markup if we have a valid scaler, and if there is no sequence or we just scaled it all together
                    rml.ScaleMarkup(_currentScalerX, _currentScalerY);
                    // Clearing the flag makes the post-check scaling happen once, not for every
                    // later paste.
                    _applyScale = false;
                }
            }

            return rml;
        }

        /// <summary>
        /// Runs after a non-sequence, non-action paste: the first annotation's primary markup is
        /// scaled if needed and, if it is a markup legend, given a unique name ID; then every
        /// pasted measure markup is reformatted between Edit and Rebuild.
        /// </summary>
        private void AssignUniqueIDsToLegendsAndReformatMeasures(List<Annotation> pAnnots)
        {
            if (pAnnots.Count == 0)
            {
                return;
            }

            if (pAnnots[0] is AnnotationMarkup markup)
            {
                var primaryMarkup = GetPrimaryMarkup(markup);

                if (DradeZa.Legend.MarkupLegend.IsMarkupLegend(primaryMarkup))
                {
                    MarkupLegend.GiveUniqueNameID(primaryMarkup as AnnotationBRXStamp);
                }
            }

            foreach (AnnotationMarkup annot in pAnnots.OfType<AnnotationMarkup>().Where(ann => ann.IsMeasure))
            {
                Annotation ann = annot;
                ann.Edit();
                ann.ReformatMeasure(true, false);
                ann.Rebuild();
            }
        }

        /// <summary>
        /// Runs after a paste of an item with an enabled sequence or action; nothing happens for an
        /// empty list or a non-markup first annotation, and the primary markup is scaled if needed.
        /// </summary>
        private void AddSequencesForFreeTextAndAddActionItemsForPrimaryMarkups(List<Annotation> pAnnots)
        {
            if (pAnnots.Count == 0)
            {
                return;
            }

            var document = Redline.Core.ActiveDocument;
            var pasteAnnotationMarkup = pAnnots[0] as AnnotationMarkup;
            if (pasteAnnotationMarkup == null)
            {
                return;
            }

            var primaryMarkup = GetPrimaryMarkup(pasteAnnotationMarkup);

            if (HasSequence)
            {
                // The free text is the primary markup itself or else its first free-text group
                // child; a markup with neither gets no sequence.
                var freeText = primaryMarkup as AnnotationFreeText;
                if (freeText == null)
                {
                    foreach (AnnotationMarkup groupChild in primaryMarkup.GetGroupChildren())
                    {
                        freeText = groupChild as AnnotationFreeText;
                        if (freeText != null)
                            break;
                    }
                }

                if (freeText != null)
                {
                    var sequences = document.DocCatalog.CreateBSISequences();
                    // The document's sequence instance is reused by InstanceID and created from
                    // the tool chest sequence's settings only if missing, so repeated placements
                    // number into one sequence.
                    var sequenceItem = sequences.FindInstance(_tcs.InstanceID);
                    if (sequenceItem == null)
                        sequenceItem = sequences.CreateSequence(_tcs.Style, _tcs.Prefix, _tcs.Suffix, _tcs.Start,
                                                                _tcs.Increment, _tcs.ResetMode, _tcs.Renumber, _tcs.ID, _tcs.InstanceID);

                    sequenceItem.Add(freeText);

                    // The tool chest sequence is updated from the document sequence after the add,
                    // keeping its state in step with the new entry.
                    _tcs.Update(sequenceItem);

                    _analytics.EventTrack(Core.Utilities.Dependencies.AnalyticsCategory.ToolChest, "SequenceAdded");
                }
            }

            if (HasAction)
            {
                var actions = document.DocCatalog.CreateBSIActions();
                var actionItem = actions.FindInstance(_tca.InstanceID);
                // An action instance that does not exist in the document is not created, and the
                // markup is then left without an action.
                if (actionItem != null)
                {
                    actionItem.Add(primaryMarkup);
                }
            }
        }

        /// <summary>
        /// True only for a captured sequence that is enabled.
        /// </summary>
        private bool HasSequence
        {
            get { return _tcs != null && _tcs.Enabled; }
        }

        private bool HasAction
        {
            // True only for a captured action that is enabled.
            get { return _tca != null && _tca.Enabled; }
        }

        #endregion Implementation
    }
}
