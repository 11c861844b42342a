/*
 * Provides two interaction modes for adding markups. AddMyToolChest places the item selected in
 * the "Tool Chest Classic" dock tab. On each mouse move it reloads a preview copy item and
 * recomputes X and Y scale factors from the embedded measure under the cursor, rescaling the
 * preview through the temp page only when those factors change. On left mouse up it checks
 * document restrictions and any markup size limit, stores the item's sequence and action in
 * fields, and pastes with one of two processors, sometimes through a scale check inside one batch.
 * AddNote creates a text note at the snapped click point inside a batch and opens its popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Fonts.RichText;
using DradeZa.Legend;
using DradeZa.Measurement;
using DradeZa.Remote;
using DradeZa.Security;
using DradeZa.Sequences;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.Add;
using Mirilix.Revu.ViewModel.Core.Measurements;
using Mirilix.Studio.Client.SDK;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.Measurement;
using Mirilix.Windows.Tabs.ToolChest;
using Mirilix.Windows.Tabs.ToolChest2;
using Mirilix.Windows.UI.Utilities;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix.Framework.Support.Annotations;

namespace Mirilix.Windows.View.Input.Add
{
	using Redline = Mirilix.Framework.Redline;
	/// <summary>
	/// Interaction mode for tool chest placement. The preview copy item and scale state live in
	/// fields that mouse moves rebuild and Reset clears.
	/// </summary>
	public class AddMyToolChest : AAddCopyItem
	{
		/// <summary>
		/// Horizontal factor for the preview and for placed markup. A value of 1 means unscaled,
		/// and SetCurrentScale falls back to 1 whenever the factors are not valid.
		/// </summary>
		private float m_fCurrentScalerX;

		private float m_fCurrentScalerY;

		/// <summary>
		/// True only while the view asks for markup scaling, a measure is found under the cursor
		/// and the resulting factors are valid. It gates the scaling done in ScaleCopyItem and
		/// GetPrimaryMarkup.
		/// </summary>
		private bool m_bHasScaler;

		/// <summary>
		/// Taken from the selected item in MouseUpLeft before pasting, so HasSequence and the paste
		/// processors see that item's sequence.
		/// </summary>
		private ToolChestSequence _tcs;

		/// <summary>
		/// Taken from the selected item in MouseUpLeft, so HasAction and
		/// AddSequencesForFreeTextAndAddActionItemsForPrimaryMarkups use that item's action.
		/// </summary>
		private ToolChestAction _tca;

		private readonly IShowMessage _messageManager;

		/// <summary>
		/// False when the dock tab is missing, is of another type or has no selection. Otherwise it
		/// follows the selected view's markup scale flag.
		/// </summary>
		private bool UsingScalableToolset
		{
			get
			{
				DockTabToolChest dockTabToolChest = Redline.Core.DockTabs["Tool Chest Classic"] as DockTabToolChest;
				if (dockTabToolChest != null)
				{
					ToolChestItem selectedItem = dockTabToolChest.SelectedItem;
					if (selectedItem != null)
					{
						return selectedItem.ToolChestView.DoMarkupScale;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Both factors must be finite and strictly greater than zero. For example, a measure whose
		/// conversion yields 0 or NaN fails this check, and SetCurrentScale then resets both
		/// factors to 1.
		/// </summary>
		private bool IsValidScale
		{
			get
			{
				if (!float.IsNaN(m_fCurrentScalerX) && !float.IsNaN(m_fCurrentScalerY) && !float.IsInfinity(m_fCurrentScalerX) && !float.IsInfinity(m_fCurrentScalerY) && m_fCurrentScalerX > 0f)
				{
					return m_fCurrentScalerY > 0f;
				}
				return false;
			}
		}

		public override string Message => CoreLoc.Translated.StrAddToolSetItemMsg;

		/// <summary>
		/// Viewport highlighting follows the measurement creation setting only while the selected
		/// item scales its markup.
		/// </summary>
		public override bool DrawViewportsInDrawBuffer
		{
			get
			{
				if (UsingScalableToolset)
				{
					return Redline.Core.RevuContextModel.MeasurementCreationContextModel.HighlightViewports;
				}
				return false;
			}
		}

		public AddMyToolChest(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey, IShowMessage messageManager)
			: base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
		{
			_messageManager = messageManager;
			// Sets both factors to 1 so the first SetCurrentScale compares against the unscaled
			// state.
			Reset();
		}

		public override void Reset()
		{
			base.Reset();
			// Clearing the cached item makes the next LoadBBCopyItem load it again from the
			// current selection.
			m_oCopyItem = null;
			m_fCurrentScalerX = 1f;
			m_fCurrentScalerY = 1f;
			m_bHasScaler = false;
		}

		public override void OnBeforeInteractionModeSwitch(AInteraction pNewMode, bool pPush)
		{
			// Runs only when this mode is the one being entered. Reset drops a stale preview, and
			// the simulated move lets LoadBBCopyItem build a new preview without waiting for real
			// mouse input.
			if (pNewMode == this)
			{
				Reset();
				base.InputManager.SimulateMouseMove();
			}
		}

		/// <summary>
		/// Runs on every mouse move and does nothing without a document context, a tool chest tab
		/// or a selection. When SetCurrentScale reports a change, it reloads the source item and
		/// scales that source, so factors are never stacked on an earlier scaling. An unchanged
		/// scale reuses the preview already built.
		/// </summary>
		private void LoadBBCopyItem(MouseEventArgs e)
		{
			DocumentCanvas activeDocumentCanvas = ActiveDocumentCanvas;
			DocumentContext documentContext = activeDocumentCanvas.DocumentContext;
			if (documentContext != null)
			{
				DockTabToolChest dockTabToolChest = Redline.Core.DockTabs["Tool Chest Classic"] as DockTabToolChest;
				if (dockTabToolChest != null)
				{
					ToolChestItem selectedItem = dockTabToolChest.SelectedItem;
					if (selectedItem != null)
					{
						// The snapped point in screen coordinates is used both for the measure
						// lookup and for tracking.
						BBPoint mousePoint = UnitsManager.GetSnapPointScreen(activeDocumentCanvas, e.Location.ToBB());
						// Loaded only the first time. Later moves keep the possibly scaled preview
						// unless the scale changes.
						if (m_oCopyItem == null)
						{
							m_oCopyItem = selectedItem.CopyItem;
							// A sequence's display item takes precedence over the plain copy item.
							if (selectedItem.Sequence != null && selectedItem.Sequence.DisplayCopyItem != null)
							{
								m_oCopyItem = selectedItem.Sequence.DisplayCopyItem;
							}
						}
						if (SetCurrentScale(documentContext, mousePoint, selectedItem))
						{
							m_oCopyItem = selectedItem.CopyItem;
							if (selectedItem.Sequence != null && selectedItem.Sequence.DisplayCopyItem != null)
							{
								m_oCopyItem = selectedItem.Sequence.DisplayCopyItem;
							}
							if (m_bHasScaler)
							{
								ScaleCopyItem();
							}
						}
						// Runs on every move, so the preview text stays in step with the sequence
						// display item even when no rescale happened.
						UpdateCopyItemSequenceContents(selectedItem);
						TrackCopyItem(e, mousePoint);
					}
				}
			}
		}

		/// <summary>
		/// Copies the text of the first free text annotation in the sequence's display item into
		/// the first free text annotation of the preview. It skips the copy when the sequence is
		/// missing or disabled, when either free text is absent, or when the texts already match.
		/// Otherwise the edit is wrapped in Edit and Rebuild.
		/// </summary>
		private void UpdateCopyItemSequenceContents(ToolChestItem tci)
		{
			if (tci.Sequence == null || !tci.Sequence.Enabled || tci.Sequence.DisplayCopyItem == null)
			{
				return;
			}
			AnnotationFreeText annotationFreeText = null;
			foreach (Annotation annotation in m_oCopyItem.Annotations)
			{
				annotationFreeText = annotation as AnnotationFreeText;
				if (annotationFreeText != null)
				{
					break;
				}
			}
			AnnotationFreeText annotationFreeText2 = null;
			foreach (Annotation annotation2 in tci.Sequence.DisplayCopyItem.Annotations)
			{
				annotationFreeText2 = annotation2 as AnnotationFreeText;
				if (annotationFreeText2 != null)
				{
					break;
				}
			}
			if (annotationFreeText != null && annotationFreeText2 != null && annotationFreeText.Contents != annotationFreeText2.Contents)
			{
				annotationFreeText.Edit();
				annotationFreeText.Contents = annotationFreeText2.Contents;
				annotationFreeText.Rebuild();
			}
		}

		/// <summary>
		/// Pastes the copy item onto the temp page to get live annotations and scales the primary
		/// markup. It then builds a new copy item from all pasted annotations around the box of
		/// their control points, and removes the primary markup from the temp page. It leaves
		/// m_oCopyItem unchanged if the paste fails, yields nothing or yields a first annotation
		/// that is not a markup.
		/// </summary>
		private void ScaleCopyItem()
		{
			if (!m_oCopyItem.PasteItem(Redline.Core.TempPage, null, BBPointF.Empty, insertionPointCentered: false, selectPastedItem: true, out var newAnnotations) || newAnnotations.Count <= 0)
			{
				return;
			}
			AnnotationMarkup annotationMarkup = newAnnotations[0] as AnnotationMarkup;
			if (annotationMarkup == null)
			{
				return;
			}
			AnnotationMarkup annotationMarkup2 = null;
			// For a grouped child the group parent is scaled, so the whole group scales as one. A
			// group parent or an ungrouped markup is used as it is.
			annotationMarkup2 = ((!annotationMarkup.IsGroupedParent) ? ((!annotationMarkup.IsGroupedChild) ? annotationMarkup : (annotationMarkup.GroupParent as AnnotationMarkup)) : annotationMarkup);
			if (m_bHasScaler)
			{
				annotationMarkup2.ScaleMarkup(m_fCurrentScalerX, m_fCurrentScalerY);
			}
			// The box is taken after scaling, so the new copy item is anchored to the scaled
			// geometry.
			BBRectangleF pmrcCurrentRot = Annotation.FindBoundingBoxControlPoints(newAnnotations);
			BBCopyItem bBCopyItem = new BBCopyItem();
			foreach (Annotation item in newAnnotations)
			{
				bBCopyItem.AddItem(item, pmrcCurrentRot);
			}
			m_oCopyItem = bBCopyItem;
			Redline.Core.TempPage.Annotations.Delete(annotationMarkup2);
		}

		/// <summary>
		/// Returns true when either factor differs from its previous value. For example, going from
		/// 1,1 to a measure giving 2,2 returns true, and the next move over the same measure
		/// compares 2,2 with 2,2 and returns false. Leaving the measure goes back to 1,1 and
		/// returns true again.
		/// </summary>
		private bool SetCurrentScale(DocumentContext dc, BBPoint pMousePoint, ToolChestItem pToolChestItem)
		{
			float fCurrentScalerX = m_fCurrentScalerX;
			float fCurrentScalerY = m_fCurrentScalerY;
			// The measure is looked up at the cursor's PDF point, so the factors depend on which
			// calibrated region lies under the cursor.
			Measure measure = dc.ActivePage.FindEmbeddedMeasure(dc.DocumentCanvas.ScreenToPDF(pMousePoint));
			if (pToolChestItem.ToolChestView.DoMarkupScale && measure != null)
			{
				m_bHasScaler = true;
				// Converts a unit length from the view's stored scale to the page measure, which
				// gives the factors directly.
				ConvertLength(1f, 1f, pToolChestItem.ToolChestView.MeasureScale, measure, out m_fCurrentScalerX, out m_fCurrentScalerY);
			}
			else
			{
				m_fCurrentScalerX = 1f;
				m_fCurrentScalerY = 1f;
				m_bHasScaler = false;
			}
			if (!IsValidScale)
			{
				m_fCurrentScalerX = 1f;
				m_fCurrentScalerY = 1f;
				m_bHasScaler = false;
			}
			if (fCurrentScalerX == m_fCurrentScalerX)
			{
				return fCurrentScalerY != m_fCurrentScalerY;
			}
			return true;
		}

		/// <summary>
		/// Works per axis. PDF length times the base unit conversion gives a base length;
		/// multiplying by target scale over base scale gives a target length, and dividing by the
		/// target unit conversion gives a world length. The destination measure's factors then undo
		/// those steps. For example, with all conversions at 1, source 1:100 and destination 1:50,
		/// the world length is 100 and the new length is 100 × 1/50 = 2.
		/// </summary>
		private void ConvertLength(float pPDFLengthX, float pPDFLengthY, Measure pSourceMeasure, Measure pDestMeasure, out float pNewLengthX, out float pNewLengthY)
		{
			float pBaseScaleX = 1f;
			float pBaseUnitConversionX = 1f;
			float pTargetScaleX = 1f;
			float pTargetUnitConversionX = 1f;
			float pBaseScaleY = 1f;
			float pBaseUnitConversionY = 1f;
			float pTargetScaleY = 1f;
			float pTargetUnitConversionY = 1f;
			// The conversion is done only if both measures parse.
			if (ParseMeasureNumbers(pSourceMeasure, out pBaseScaleX, out pBaseUnitConversionX, out pTargetScaleX, out pTargetUnitConversionX, out pBaseScaleY, out pBaseUnitConversionY, out pTargetScaleY, out pTargetUnitConversionY) && ParseMeasureNumbers(pDestMeasure, out var pBaseScaleX2, out var pBaseUnitConversionX2, out var pTargetScaleX2, out var pTargetUnitConversionX2, out var pBaseScaleY2, out var pBaseUnitConversionY2, out var pTargetScaleY2, out var pTargetUnitConversionY2))
			{
				float baseLengthX = pPDFLengthX * pBaseUnitConversionX;
				float targetLengthX = baseLengthX * (pTargetScaleX / pBaseScaleX);
				float worldLengthX = targetLengthX / pTargetUnitConversionX;
				float destTargetLengthX = worldLengthX * pTargetUnitConversionX2;
				pNewLengthX = destTargetLengthX * (pBaseScaleX2 / pTargetScaleX2) / pBaseUnitConversionX2;
				float baseLengthY = pPDFLengthY * pBaseUnitConversionY;
				float targetLengthY = baseLengthY * (pTargetScaleY / pBaseScaleY);
				float worldLengthY = targetLengthY / pTargetUnitConversionY;
				float destTargetLengthY = worldLengthY * pTargetUnitConversionY2;
				pNewLengthY = destTargetLengthY * (pBaseScaleY2 / pTargetScaleY2) / pBaseUnitConversionY2;
			}
			else
			{
				// If either measure fails to parse, the lengths pass through unchanged, which
				// gives a factor of 1 for unit input.
				pNewLengthX = pPDFLengthX;
				pNewLengthY = pPDFLengthY;
			}
		}

		/// <summary>
		/// Reads the scale numbers and the first unit's conversion for each axis, with every output
		/// starting at 1. Returns false when an X unit is missing or an X or Y scale string does
		/// not parse.
		/// </summary>
		private bool ParseMeasureNumbers(Measure pMeasure, out float pBaseScaleX, out float pBaseUnitConversionX, out float pTargetScaleX, out float pTargetUnitConversionX, out float pBaseScaleY, out float pBaseUnitConversionY, out float pTargetScaleY, out float pTargetUnitConversionY)
		{
			pBaseScaleX = 1f;
			pBaseUnitConversionX = 1f;
			pTargetScaleX = 1f;
			pTargetUnitConversionX = 1f;
			pBaseScaleY = 1f;
			pBaseUnitConversionY = 1f;
			pTargetScaleY = 1f;
			pTargetUnitConversionY = 1f;
			MeasureParser.ParseMeasure(pMeasure, out var xBaseUnit, out var xTargetUnit, out var outBaseScaleX, out var outTargetScaleX, out var yBaseUnit, out var yTargetUnit, out var outBaseScaleY, out var outTargetScaleY, out var outBasePrecision, out var _, out var _, out var _);
			if (xBaseUnit == null || xTargetUnit == null || !Measure.TryParseNumber(outBaseScaleX, out pBaseScaleX) || !Measure.TryParseNumber(outTargetScaleX, out pTargetScaleX))
			{
				return false;
			}
			pBaseUnitConversionX = xBaseUnit.FirstMeasureUnit.Conversion;
			pTargetUnitConversionX = xTargetUnit.FirstMeasureUnit.Conversion;
			if (yBaseUnit != null)
			{
				if (!Measure.TryParseNumber(outBaseScaleY, out pBaseScaleY) || !Measure.TryParseNumber(outTargetScaleY, out pTargetScaleY))
				{
					return false;
				}
				pBaseUnitConversionY = yBaseUnit.FirstMeasureUnit.Conversion;
				pTargetUnitConversionY = yTargetUnit.FirstMeasureUnit.Conversion;
			}
			else
			{
				// Without a Y base unit, Y reuses the X values, so a uniform measure gives equal X
				// and Y factors.
				pBaseScaleY = pBaseScaleX;
				pTargetScaleY = pTargetScaleX;
				pBaseUnitConversionY = pBaseUnitConversionX;
				pTargetUnitConversionY = pTargetUnitConversionX;
			}
			return true;
		}

		/// <summary>
		/// Both mouse move paths refresh the preview after the base handling.
		/// </summary>
		public override void MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
		{
			base.MouseMove(pDocumentCanvas, e, pAnnotation);
			LoadBBCopyItem(e);
		}

		public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			base.MouseMoveLeft(e, pAnnotation);
			LoadBBCopyItem(e);
		}

		/// <summary>
		/// Allows placement when the item or the document is null. On a Studio remote document it
		/// refuses an item that contains a stamp text box free text or a markup legend stamp, or
		/// that has an enabled action. Every other document allows all items.
		/// </summary>
		internal static bool ToolChestItemIsAllowedOnDocument(Document activeDocument, IToolSetItemModel pToolSetItem)
		{
			if (pToolSetItem == null)
			{
				return true;
			}
			if (activeDocument == null)
			{
				return true;
			}
			if (activeDocument.RemoteDocument is StudioRemoteDocument)
			{
				foreach (Annotation annotation in pToolSetItem.CopyItem.Annotations)
				{
					if (annotation is AnnotationFreeText && (annotation as AnnotationFreeText).FreeTextType == AnnotationFreeText.FreeTextTypeEnu.StampTextBox)
					{
						return false;
					}
					if (annotation is AnnotationBRXStamp && (annotation as AnnotationBRXStamp).IsMarkupLegend)
					{
						return false;
					}
				}
				if (pToolSetItem.ActionEnabled)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Returns without feedback when there is no document context, tool chest tab, selection or
		/// active page. A refused item or an oversized markup sends the input back to the default
		/// interaction.
		/// </summary>
		public override async void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			DocumentCanvas documentCanvas = ActiveDocumentCanvas;
			DocumentContext documentContext = documentCanvas.DocumentContext;
			if (documentContext == null)
			{
				return;
			}
			// The click is passed to the draw buffer before any of the checks below.
			documentCanvas.DrawBuffer.PageClick(e);
			m_oMousePoint = e.Location.ToBB();
			if (!(Redline.Core.DockTabs["Tool Chest Classic"] is DockTabToolChest dockTabToolChest))
			{
				return;
			}
			ToolChestItem selectedItem = dockTabToolChest.SelectedItem;
			if (selectedItem == null)
			{
				return;
			}
			Page activePage = documentContext.ActivePage;
			if (activePage == null)
			{
				return;
			}
			if (!ToolChestItemIsAllowedOnDocument(activePage.Document, selectedItem))
			{
				base.InputManager.SetDefaultInteraction();
				return;
			}
			// The item's own CopyItem is pasted, not the scaled preview. The paste processors
			// apply the current factors through GetPrimaryMarkup instead.
			BBCopyItem copyItem = selectedItem.CopyItem;
			List<Annotation> pNewAnnotations = copyItem.Annotations;
			StudioRemoteDocument studioRemoteDocument = documentContext.Document.RemoteDocument as StudioRemoteDocument;
			// Size is checked only on Studio documents that report a limit. A copy item larger
			// than the limit shows both sizes, formatted as byte sizes, in an error message.
			if (studioRemoteDocument != null && (studioRemoteDocument as ARemoteDocument).MarkupSizeLimit.HasValue)
			{
				long markupSize = copyItem.ComputeSize();
				ARemoteDocument aRemoteDocument = studioRemoteDocument;
				long? markupSizeLimit = aRemoteDocument.MarkupSizeLimit;
				if (markupSize > markupSizeLimit)
				{
					string sizeText = ServerConfiguration.FormatByteSize(markupSize);
					aRemoteDocument = studioRemoteDocument;
					markupSizeLimit = aRemoteDocument.MarkupSizeLimit;
					string limitText = ServerConfiguration.FormatByteSize(markupSizeLimit.Value);
					_messageManager.DoErrorMessage(string.Format(CoreLoc.Translated.ErrStudioMarkupLimitExceeded, sizeText, limitText));
					base.InputManager.SetDefaultInteraction();
					return;
				}
			}
			// The placement point is the click converted to PDF space and then snapped.
			BBPointF pdfPoint = documentCanvas.ScreenToPDF(m_oMousePoint);
			pdfPoint = UnitsManager.GetSnapPointPDF(documentCanvas, pdfPoint);
			System.Drawing.Image markupImage = null;
			string pUndoMessage = CoreLoc.Translated.StrPaste;
			// The undo label and image come from the first markup. Otherwise the generic paste
			// label is used with no image.
			if (pNewAnnotations.Count > 0 && pNewAnnotations[0] is AnnotationMarkup annotationMarkup)
			{
				markupImage = AnnotationImages.GetImage(annotationMarkup);
				pUndoMessage = CoreLoc.Translated.StrAdd + " " + annotationMarkup.DisplayText;
			}
			_tca = selectedItem.Action;
			_tcs = selectedItem.Sequence;
			// Pasted items are selected only outside sticky mode and only when no sequence is
			// enabled.
			bool pSelectPastedItem = !base.InputManager.StickyInterractionMode && !HasSequence;
			// An enabled action that is not yet active must be acquired first. If that fails,
			// nothing is pasted and this mode stays current.
			if (HasAction && !_tca.Active && !_tca.GetAction(activePage.Document, false))
			{
				return;
			}
			// Items with a sequence or action go through the sequence and action processor. All
			// other items go through the legend ID and measure processor. Either kind goes through
			// the scale check when the view scales or the annotations require a scale.
			if (HasSequence || HasAction)
			{
				if (selectedItem.ToolChestView.DoMarkupScale || MeasurementHelpers.DoAnnotationsRequireScale(selectedItem.Annotations))
				{
					if (!(await CheckScaleAndPasteMeasurement(documentContext, AddSequencesForFreeTextAndAddActionItemsForPrimaryMarkups, copyItem, activePage, pdfPoint, markupImage, pSelectPastedItem, selectedItem.ToolChestView.DoMarkupScale, e)))
					{
						return;
					}
				}
				else
				{
					copyItem.PasteItem(activePage, documentContext, pdfPoint, true, pUndoMessage, markupImage, pSelectPastedItem, false, AddSequencesForFreeTextAndAddActionItemsForPrimaryMarkups, out pNewAnnotations);
				}
			}
			else if (selectedItem.ToolChestView.DoMarkupScale || MeasurementHelpers.DoAnnotationsRequireScale(selectedItem.Annotations))
			{
				if (!(await CheckScaleAndPasteMeasurement(documentContext, AssignUniqueIDsToLegendsAndReformatMeasures, copyItem, activePage, pdfPoint, markupImage, pSelectPastedItem, selectedItem.ToolChestView.DoMarkupScale, e)))
				{
					return;
				}
			}
			else if (copyItem.PasteItem(activePage, documentContext, pdfPoint, true, pUndoMessage, markupImage, pSelectPastedItem, false, AssignUniqueIDsToLegendsAndReformatMeasures, out pNewAnnotations))
			{
				// The legend placement event is tracked only on this plain paste path.
				foreach (Annotation item in pNewAnnotations)
				{
					if (item is AnnotationBRXStamp stamp && stamp.IsMarkupLegend)
					{
						_analytics?.EventTrack(AnalyticsCategory.AnnotationToolMenu, "LegendPlacedFromToolchest");
					}
				}
			}
			((IRefreshView)Redline.Core).DoViewRefresh(activePage.Document, GraphicsUtil.RefreshFlags.RefreshPages);
			// The tab's drag state is cleared on every path that reaches this point.
			dockTabToolChest.ClearDrag();
		}

		/// <summary>
		/// When scaling is wanted and no measure lies under the cursor, asks the scale checker
		/// first and reloads the preview afterwards. It then pastes inside one batch and checks the
		/// scale on the pasted measures. Any exit with pasteSuccess false, including a declined
		/// check or an exception, cancels the batch and restores the default interaction. Success
		/// reformats and rebuilds each pasted annotation before ending the batch.
		/// </summary>
		private async Task<bool> CheckScaleAndPasteMeasurement(DocumentContext pDocumentContext, HandlerAnnotationList pSupplementalProcessor, BBCopyItem pCopyItem, Page pPage, BBPointF pPDFNewPosition, System.Drawing.Image pImageName, bool pSelectPastedItem, bool pUseScale, MouseEventArgs pMouseEventArgs)
		{
			bool pasteSuccess = false;
			Document pDocument = pDocumentContext.Document;
			List<Annotation> pasteResult = new List<Annotation>();
			try
			{
				Measure measure = pDocumentContext.ActivePage.FindEmbeddedMeasure(pDocumentContext.DocumentCanvas.ScreenToPDF(pMouseEventArgs.Location.ToBB()));
				if (pUseScale && measure == null)
				{
					if (!(await ((CheckScaleModel)ScaleCheckerFactory.CreateLimitedPagesWithoutViewportCheck(Redline.Core.RevuContextModel.ActiveDocumentContextModel, Redline.Core.RevuContextModel.ActiveScaleModel, true, base.InputManager)).CheckScale(false, false)))
					{
						return false;
					}
					// Recomputes the factors now that a scale may exist, so the processor called
					// during the paste scales by the new values.
					LoadBBCopyItem(pMouseEventArgs);
				}
				BatchAnnotationManager.Begin(pDocument, CoreLoc.Translated.StrPasteToolchestMeasurement);
				pasteSuccess = pCopyItem.PasteItem(pPage, pDocumentContext, pPDFNewPosition, true, CoreLoc.Translated.StrPaste, pImageName, pSelectPastedItem, false, pSupplementalProcessor, out pasteResult);
				if (pasteSuccess)
				{
					pasteSuccess = await CheckScaleHelpers.CheckScaleOnPastedMeasurements(pPage, pasteResult, Redline.Core.RevuContextModel.ActiveDocumentContextModel, Redline.Core.RevuContextModel.ActiveScaleModel, base.InputManager);
				}
			}
			finally
			{
				if (pasteSuccess)
				{
					foreach (Annotation item in pasteResult)
					{
						item.Edit();
						(item as AnnotationMarkup)?.ReformatMeasure();
						item.Rebuild();
					}
					BatchAnnotationManager.End(pDocument);
				}
				else
				{
					base.InputManager.SetDefaultInteraction();
					BatchAnnotationManager.Cancel(pDocument);
				}
			}
			return pasteSuccess;
		}

		/// <summary>
		/// Resolves the group's primary markup the same way ScaleCopyItem does and, while a scaler
		/// is active, scales it in place. It returns null when a grouped child's parent is not a
		/// markup.
		/// </summary>
		private AnnotationMarkup GetPrimaryMarkup(AnnotationMarkup pAnnMarkup)
		{
			AnnotationMarkup annotationMarkup = null;
			annotationMarkup = ((!pAnnMarkup.IsGroupedParent) ? ((!pAnnMarkup.IsGroupedChild) ? pAnnMarkup : (pAnnMarkup.GroupParent as AnnotationMarkup)) : pAnnMarkup);
			if (annotationMarkup != null && m_bHasScaler)
			{
				annotationMarkup.ScaleMarkup(m_fCurrentScalerX, m_fCurrentScalerY);
			}
			return annotationMarkup;
		}

		/// <summary>
		/// Processor for items without a sequence or action. A primary markup that is a legend gets
		/// a unique name ID, and every measure markup is reformatted with its correction factor
		/// cleared and no recalculation.
		/// </summary>
		private void AssignUniqueIDsToLegendsAndReformatMeasures(List<Annotation> pAnnots)
		{
			if (pAnnots.Count == 0)
			{
				return;
			}
			if (pAnnots[0] is AnnotationMarkup pAnnMarkup)
			{
				AnnotationMarkup primaryMarkup = GetPrimaryMarkup(pAnnMarkup);
				if (MarkupLegend.IsMarkupLegend(primaryMarkup))
				{
					MarkupLegend.GiveUniqueNameID(primaryMarkup as AnnotationBRXStamp);
				}
			}
			foreach (AnnotationMarkup item in pAnnots.OfType<AnnotationMarkup>().Where((AnnotationMarkup ann) => ann.IsMeasure))
			{
				item.Edit();
				item.ReformatMeasure(clearCorrectionFactor: true, recalculate: false);
				item.Rebuild();
			}
		}

		/// <summary>
		/// Processor for sequence and action items, acting only when the first pasted annotation is
		/// a markup. The sequence's free text is the primary markup itself or its first free text
		/// group child.
		/// </summary>
		private void AddSequencesForFreeTextAndAddActionItemsForPrimaryMarkups(List<Annotation> pAnnots)
		{
			if (pAnnots.Count == 0)
			{
				return;
			}
			Document activeDocument = Redline.Core.ActiveDocument;
			AnnotationMarkup pAnnMarkup = pAnnots[0] as AnnotationMarkup;
			if (pAnnMarkup == null)
			{
				return;
			}
			AnnotationMarkup primaryMarkup = GetPrimaryMarkup(pAnnMarkup);
			if (HasSequence)
			{
				AnnotationFreeText annotationFreeText = primaryMarkup as AnnotationFreeText;
				if (annotationFreeText == null)
				{
					foreach (AnnotationMarkup groupChild in primaryMarkup.GetGroupChildren())
					{
						annotationFreeText = groupChild as AnnotationFreeText;
						if (annotationFreeText != null)
						{
							break;
						}
					}
				}
				if (annotationFreeText != null)
				{
					BSISequences bSISequences = activeDocument.DocCatalog.CreateBSISequences();
					// The document's sequence instance is found by ID or created from the tool
					// chest sequence settings. The tool chest sequence is then updated from it
					// after the annotation is added.
					BSISequenceItem bSISequenceItem = bSISequences.FindInstance(_tcs.InstanceID);
					if (bSISequenceItem == null)
					{
						bSISequenceItem = bSISequences.CreateSequence(_tcs.Style, _tcs.Prefix, _tcs.Suffix, _tcs.Start, _tcs.Increment, _tcs.ResetMode, _tcs.Renumber, _tcs.ID, _tcs.InstanceID);
					}
					bSISequenceItem.Add(annotationFreeText);
					_tcs.Update(bSISequenceItem);
					_analytics.EventTrack(AnalyticsCategory.AnnotationToolMenu, "SequenceAdded");
				}
			}
			if (HasAction)
			{
				// The primary markup joins the action only if the document already has that action
				// instance.
				BSIActionItem bSIActionItem = activeDocument.DocCatalog.CreateBSIActions().FindInstance(_tca.InstanceID);
				if (bSIActionItem != null)
				{
					bSIActionItem.Add(primaryMarkup);
				}
			}
		}

		/// <summary>
		/// False until MouseUpLeft has taken a sequence from the selected item, and false while
		/// that sequence is disabled.
		/// </summary>
		private bool HasSequence
		{
			get
			{
				if (_tcs != null)
				{
					return _tcs.Enabled;
				}
				return false;
			}
		}

		/// <summary>
		/// False until MouseUpLeft has taken an action from the selected item, and false while that
		/// action is disabled.
		/// </summary>
		private bool HasAction
		{
			get
			{
				if (_tca != null)
				{
					return _tca.Enabled;
				}
				return false;
			}
		}
	}
	/// <summary>
	/// Interaction mode that adds a text note on a left click.
	/// </summary>
	public class AddNote : AInteraction, IAddAnnotation
	{
		public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
		{
			// Null flags deny commenting.
			if (pDocSecurityFlags == null)
			{
				return false;
			}
			return pDocSecurityFlags.CanComment;
		}

		public override bool AllowAnnotationSelection => false;

		public override Cursor Cursor => CursorManager.Note;

		public override string Message => CoreLoc.Translated.StrAddNoteMsg;

		public AddNote(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey)
			: base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
		{
		}

		public override bool IsMarkupIn3DContent(BBRectangleF pBBox)
		{
			return true;
		}

		public override bool IsMarkup => true;

		/// <summary>
		/// Creates the note at the snapped PDF click point from the temp annotation template. It
		/// sets the best font for the locale, applies dynamic defaults when they are enabled and
		/// shows the popup, then makes the note the active annotation.
		/// </summary>
		public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			DocumentCanvas documentCanvas = ActiveDocumentCanvas;
			DocumentContext documentContext = documentCanvas.DocumentContext;
			if (documentContext == null)
			{
				return;
			}
			BBPointF pMousePoint = UnitsManager.GetSnapPointPDF(documentCanvas, documentCanvas.ScreenToPDF(e.Location.ToBB()));
			AnnotationText annotationText = null;
			try
			{
				BatchAnnotationManager.Begin(documentContext.Document, "", documentContext.GetPagePosition());
				annotationText = documentContext.ActivePage.Annotations.Add(AnnotationTypeEnu.Text, Redline.Core.TempAnnotation as AnnotationText) as AnnotationText;
				annotationText.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.Font, Revu.Application.AnnotationPropertyManager.LookupBestFontForCurrentLocale(false));
				annotationText.PointF = pMousePoint;
				annotationText.Rebuild();
				if (Revu.Application.DynamicDefault)
				{
					Revu.Application.DefaultsManager.SetDefaultAnnotation(annotationText);
				}
				Revu.Application.ShowPopup(annotationText);
			}
			finally
			{
				// Runs even if creation throws, closing the batch opened above with a label and
				// image taken from the note.
				BatchAnnotationManager.End(documentContext.Document, string.Format(CoreLoc.Translated.StrAddX, annotationText.DisplayText), AnnotationImages.GetImage(annotationText));
			}
			documentContext.ActiveAnnotation = annotationText;
		}

		/// <summary>
		/// Recreates the temp text annotation on the temp page when CheckCleanTempAnnotation
		/// returns true. MouseDownLeft uses that temp annotation as its template.
		/// </summary>
		public void BuildTempAnnotation()
		{
			if (CheckCleanTempAnnotation<AnnotationText>())
			{
				Redline.Core.TempAnnotation = Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.Text, (Annotation)null);
				Redline.Core.TempAnnotation.Rebuild();
			}
		}

		public bool ShowTempAnnotationInProperties => true;
	}
}
