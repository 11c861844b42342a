/*
 * Runs a batch "Sign & Seal" pass over a set of documents and page ranges, adding a seal stamp, a
 * date and a digital signature to each document. RunSigning opens a progress dialog whose process
 * event calls DoRunSigning, which calls SignDoc once per document and merges the per-document
 * results for analytics. SignDoc stamps the seal and date page by page through ApplySeal and
 * ApplyDate, saves the document, then creates or finds signature fields and signs them through
 * ApplySignature. Failures are collected per document in _signErrors and shown in a summary once
 * the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Mirilix.Core.Application;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Interfaces;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Forms;
using DradeZa.Forms.Signature;
using DradeZa.Signature;
using DradeZa.Stamp;
using DradeZa.Util;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.BatchSign;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Support.Annotations.ComboBoxItems;
using Mirilix.Windows.View;

using AcroFormField = DradeZa.Forms.AcroFormField;
using ActionDateFormat = DradeZa.Forms.ActionFormatDate;
using Annotation = DradeZa.Annotations.Annotation;
using DradeZa.Fonts.RichText.Elements;
using BBSize = Mirilix.Core.Graphics.BBSize;
using FontRichText = DradeZa.Fonts.RichText.PDFRichText;
using Mirilix.Framework.Dialogs;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using DigitalSignatureType = Mirilix.Types.Core.Enums.DigitalSignatureType;

namespace Mirilix.Windows.Dialogs.BatchSign
{
	using Redline = Mirilix.Framework.Redline;

	public class BatchSignEngine
	{
		/// <summary>
		/// Sum of page counts over all documents, computed at the start of DoRunSigning; it is the
		/// denominator of the progress bar.
		/// </summary>
		private int _totalItems;
		/// <summary>
		/// Pages counted as done; SignDoc adds one per signed page and DoRunSigning resets it to
		/// the running page total after each document.
		/// </summary>
		private int _itemsProcessed;
		private readonly IBatchSignSettingsModel _settingsModel;
		private readonly IBatchSignStateModel _stateModel;
		/// <summary>
		/// Seal stamp set by RunSigning; ApplySeal opens it and uses its native size when no seal
		/// size is configured.
		/// </summary>
		private StampWrapper _seal;
		private readonly IEnumerable<IPageRangeDocItem> _documents;
		/// <summary>
		/// Set from the dialog's cancel event and read only between documents, so a document
		/// already being signed runs to its end.
		/// </summary>
		private bool _bUserProgressCancel;
		/// <summary>
		/// At most one error per document, because entries are added with Dictionary.Add keyed by
		/// the document item; shown in the summary dialog.
		/// </summary>
		private readonly Dictionary<IPageRangeDocItem, BatchSignErrorCode> _signErrors = new Dictionary<IPageRangeDocItem, BatchSignErrorCode>();
		private readonly IWinDMSManager _dmsManager;
		/// <summary>
		/// Resolved from the utilities factory on each access rather than cached.
		/// </summary>
		private static IAnalytics Analytics => UtilitiesFactory.Worker.GetAnalytics();

		/// <summary>
		/// Only stores its arguments; documents is enumerated several times (to count pages, to
		/// sign and to refresh), so it must yield the same items on each pass.
		/// </summary>
		public BatchSignEngine(IBatchSignSettingsModel pSettingsModel, IBatchSignStateModel pStateModel, IEnumerable<IPageRangeDocItem> documents, IWinDMSManager dmsManager)
		{
			_dmsManager = dmsManager;
			_settingsModel = pSettingsModel;
			_stateModel = pStateModel;
			_documents = documents;
		}

		/// <summary>
		/// Returns false only when the user cancelled; an exception is reported and the method
		/// still returns true unless cancel was pressed.
		/// </summary>
		public bool RunSigning(StampWrapper pSeal = null)
		{
			_seal = pSeal;
			try
			{
				// Canvas drawing stays suspended while the progress task runs and is restored in
				// the finally block even if the task throws.
				DocumentCanvas.SuspendDraw = true;
				try
				{
					var progressModel = new DialogProgressViewModel(Revu.Application.Title, true, 0, 100);
					progressModel.OnProgressProcess += DoRunSigning;
					progressModel.OnProgressCancel += ProgressCancel;

					progressModel.RunProgressTask();

					// Unsubscribes the handlers and queues the error summary; it is skipped when
					// RunProgressTask throws, because the catch below only reports.
					CleanUpProgress(progressModel);
				}
				finally
				{
					DocumentCanvas.SuspendDraw = false;
				}

				// Refreshes every document and its tabs after drawing resumes, so the new stamps,
				// dates and signatures become visible.
				foreach (var doc in _documents)
				{
					Redline.Core.RefreshDocumentAndTabs(doc.Document);
				}

				Redline.Core.DoDocumentContextPageSwitch();
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex, "RunSigning exception");
			}

			return !_bUserProgressCancel;
		}

		/// <summary>
		/// Handler for the dialog's process event: counts pages, signs each document in order and
		/// logs one analytics event set for the whole batch.
		/// </summary>
		private void DoRunSigning(DialogProgressViewModel pDialogProgress)
		{
			var documentResult = new SignSealResult();

			try
			{
				// Totals are recomputed on every run and errors cleared, so a reused engine starts
				// from zero.
				_totalItems = 0;
				foreach (var doc in _documents)
				{
					_totalItems += doc.Pages.Count;
				}
				_itemsProcessed = 0;
				_signErrors.Clear();

				UpdateProgress(pDialogProgress);

				var progressSoFar = 0;
				foreach (var doc in _documents)
				{
					if (_bUserProgressCancel)
						break;

					var pageResult = SignDoc(pDialogProgress, doc);

					UpdateDocumentResultsFromPageResults(pageResult, ref documentResult);

					// Progress is reset to the page total of finished documents, replacing any
					// per-page increments SignDoc made; for example, after documents of 3 and 5
					// pages it is 8 of the total.
					progressSoFar += doc.Pages.Count;
					_itemsProcessed = progressSoFar;
					UpdateProgress(pDialogProgress);
				}
			}
			finally
			{
				// Forced collection and finalizer wait after the batch, run even when signing
				// throws.
				GC.Collect();
				GC.WaitForPendingFinalizers();
			}

			// Not reached when the loop throws, because the finally block does not swallow the
			// exception.
			LogSignSealAnalytics(documentResult);
		}

		private void CleanUpProgress(DialogProgressViewModel pDialogProgress)
		{
			pDialogProgress.OnProgressProcess -= DoRunSigning;
			pDialogProgress.OnProgressCancel -= ProgressCancel;

			if (_signErrors.Count > 0)
			{
				// Queued on the application's invoker so the summary opens after the progress
				// dialog has finished.
				Revu.Application.GetInvoker().BeginInvoke(() =>
				{
					var viewModel = new BatchSignSummaryViewModel();
					viewModel.InitAndShow(_signErrors);
				});
			}
		}

		private void ProgressCancel(DialogProgressViewModel pDialogProgress)
		{
			_bUserProgressCancel = true;
		}

		private void UpdateProgress(DialogProgressViewModel pDialogProgress)
		{
			// Clamped because per-page signature progress can exceed the page total. For example,
			// 3 of 10 items gives Progress 30.
			_itemsProcessed = Math.Min(_itemsProcessed, _totalItems);
			pDialogProgress.Progress = _totalItems == 0 ? 0 : Math.Min(100, 100.0 * _itemsProcessed / _totalItems);
			pDialogProgress.Message = string.Format(CoreLoc.Translated.StrProcessingItem, _itemsProcessed, _totalItems);

			// Invoking an empty action at Background priority lets the dispatcher process pending
			// work, such as rendering the new progress values.
			Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() => { }));
		}

		/// <summary>
		/// Merges one document's result into the batch result: each true flag is OR-ed in and the
		/// signature type is overwritten by the latest document that applied one. For example,
		/// document A with a seal and document B with a date give a batch result with both flags
		/// set.
		/// </summary>
		private void UpdateDocumentResultsFromPageResults(SignSealResult pPageResult, ref SignSealResult pDocumentResult)
		{
			if (pPageResult.SealApplied)
			{
				pDocumentResult.SealApplied = true;
			}
			if (pPageResult.SealChangesPermitted)
			{
				pDocumentResult.SealChangesPermitted = true;
			}
			if (pPageResult.SignatureApplied != DigitalSignatureType.Invalid)
			{
				pDocumentResult.SignatureApplied = pPageResult.SignatureApplied;
			}
			if (pPageResult.DateApplied)
			{
				pDocumentResult.DateApplied = true;
			}
		}

		/// <summary>
		/// DigitalSignature counts as a plain signature and any other valid type as a certified
		/// one; SealChangesPermitted is tracked only when a seal was applied.
		/// </summary>
		private void LogSignSealAnalytics(SignSealResult pResult)
		{
			if (pResult.SignatureApplied == DigitalSignatureType.DigitalSignature)
			{
				Analytics.EventTrack(AnalyticsCategory.BatchTool, "SignatureApplied");
			}
			else if (pResult.SignatureApplied != DigitalSignatureType.Invalid)
			{
				Analytics.EventTrack(AnalyticsCategory.BatchTool, "CertifiedSignatureApplied");
			}
			if (pResult.SealApplied)
			{
				Analytics.EventTrack(AnalyticsCategory.BatchTool, "SealApplied");
				if (pResult.SealChangesPermitted)
				{
					Analytics.EventTrack(AnalyticsCategory.BatchTool, "SealChangesPermitted");
				}
			}
			if (pResult.DateApplied)
			{
				Analytics.EventTrack(AnalyticsCategory.BatchTool, "DateApplied");
			}
		}

		/// <summary>
		/// Signs one document in three phases: per-page seal and date inside one annotation batch,
		/// a save, then the signature step. Seal and date are requested when a seal path is set and
		/// AddDate is on; the noSeal and noDate flags record pages that had no usable placeholder.
		/// </summary>
		private SignSealResult SignDoc(DialogProgressViewModel pDialogProgress, IPageRangeDocItem pDocItem)
		{
			var doc = pDocItem.Document;
			BatchSignErrorCode error = BatchSignErrorCode.Success;
			var applySeal = !string.IsNullOrEmpty(_settingsModel.SealPath);
			var noSealPlaceholderFields = false;
			var sealSucceeded = false;
			var applyDate = _settingsModel.AddDate;
			var noDatePlaceholderFields = false;
			var dateSucceeded = false;

			Redline.Core.BatchAnnotationManager.Begin(doc, "Sign & Seal");

			try
			{
				foreach (var p in pDocItem.Pages)
				{
					var page = doc.Pages[p];
					// The preview item is chosen by exact page width and height, so pages of the
					// same size share one seal, date and signature position.
					var item = _stateModel.PreviewItems.Find(x => page.Width == x.PageWidth && page.Height == x.PageHeight);

					if (applySeal)
					{
						error = ApplySeal(page, item.SealPos);
					}

					// When no seal is requested, error is still Success from the previous step, so
					// sealSucceeded is set; the result therefore ANDs it with applySeal.
					if (error == BatchSignErrorCode.Success)
					{
						sealSucceeded = true;
					}
					else if (error == BatchSignErrorCode.ExceptionEncountered)
					{
						noSealPlaceholderFields = true;
						error = BatchSignErrorCode.Success;
					}

					// Any other seal error is recorded for the document and stops its page loop.
					if (error != BatchSignErrorCode.Success)
					{
						_signErrors.Add(pDocItem, error);
						break;
					}

					if (applyDate)
					{
						error = ApplyDate(page, item.DatePos);
					}

					if (error == BatchSignErrorCode.Success)
					{
						dateSucceeded = true;
					}
					else if (error == BatchSignErrorCode.ExceptionEncountered)
					{
						error = BatchSignErrorCode.Success;

						if (!dateSucceeded)
						{
							noDatePlaceholderFields = true;
						}
					}

					if (error != BatchSignErrorCode.Success)
					{
						_signErrors.Add(pDocItem, error);
						break;
					}
				}
			}
			finally
			{
				// Closes the annotation batch even if a seal or date step throws.
				Redline.Core.BatchAnnotationManager.End(doc);
			}

			// Seal and date changes are saved here, before the signature step, which passes
			// doc.LocalFileName to SignAs. A new document, or one whose file name has no
			// directory, is saved under the user's Personal folder.
			if (doc.IsDirty)
			{
				Redline.Core.GetInvoker().Invoke(() =>
				{
					if (doc.IsNew || string.IsNullOrEmpty(Path.GetDirectoryName(doc.FullFileName)))
					{
						doc.SaveAs(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), doc.FullFileName), Document.SaveTypeEnum.Publish, -1);
					}
					else
					{
						doc.Save(Document.SaveTypeEnum.Publish, -1);
					}
				});
			}

			var addedSignature = false;
			// Signing runs only when no seal or date error occurred and signatures are enabled in
			// the settings.
			if (error == BatchSignErrorCode.Success && _settingsModel.AddSignature)
			{
				ICollection<KeyValuePair<string, List<Page>>> signatureFields;
				// With BeforeSealDate, new signature fields are created at the preview positions;
				// otherwise the fields already chosen in the state model are signed.
				if (_settingsModel.SignaturePlacement == DigitalSignaturePlacement.BeforeSealDate)
				{
					// A certified document is refused before any field is created; the method
					// returns at once, skipping the signature step and Rebuild.
					if (pDocItem.Document.DocCatalog.PermsDocMDP != null && pDocItem.Document.DocCatalog.PermsDocMDP.IsCertification)
					{
						_signErrors.Add(pDocItem, BatchSignErrorCode.CertifiedSealSigError);

						return new SignSealResult()
						{
							SealApplied = applySeal && sealSucceeded,
							SignatureApplied = DigitalSignatureType.Invalid,
							SealChangesPermitted = _settingsModel.AllowSealRecovery,
							DateApplied = applyDate && dateSucceeded
						};
					}

					signatureFields = new Dictionary<string, List<Page>>();
					Redline.Core.BatchAnnotationManager.Begin(doc, CoreLoc.Translated.StrAddSignature);
					foreach (var p in pDocItem.Pages)
					{
						var page = doc.Pages[p];
						var item = _stateModel.PreviewItems.Find(x => page.Width == x.PageWidth && page.Height == x.PageHeight);
						var sigSize = _settingsModel.SignatureSize;
						// AppearanceOnly creates a single zero-sized field, on the first page in
						// the range only.
						if (_settingsModel.DigitalIDType == DigitalSignatureDigitalIDType.AppearanceOnly)
						{
							sigSize = new BBSize(0, 0);
						}
						var field = CreateSignatureField(doc, page, item.SignaturePos, sigSize);
						signatureFields.Add(new KeyValuePair<string, List<Page>>(field.NameFull, new List<Page> { page }));

						if (_settingsModel.DigitalIDType == DigitalSignatureDigitalIDType.AppearanceOnly)
						{
							break;
						}
					}
					Redline.Core.BatchAnnotationManager.End(doc);
				}
				else
				{
					signatureFields = _stateModel.ExistingSignatureFields;
				}

				try
				{
					Redline.Core.DoSuspendRefresh();
					foreach (var p in pDocItem.Pages)
					{
						var page = doc.Pages[p];
						var allDone = false;
						// Selects the fields whose page list has a page with this index in the
						// same document, matched by full file name.
						foreach (var fieldName in signatureFields.Where(pair => pair.Value.Any(x => x.Index == p && x.Document.FullFileName == pDocItem.Document.FullFileName)).Select(pair => pair.Key))
						{
							error = ApplySignature(page, fieldName);
							// The page is fetched from the document again after each signing, so
							// later lookups use its current page object.
							page = doc.Pages[p];
							if (error == BatchSignErrorCode.Success)
							{
								addedSignature = true;
								// Except for AppearanceOnly, signing continues with the next field
								// on the page; AppearanceOnly stops after the first success.
								if (_settingsModel.DigitalIDType != DigitalSignatureDigitalIDType.AppearanceOnly)
								{
									continue;
								}
								allDone = true;
							}
							else if (error == BatchSignErrorCode.ExceptionEncountered)
							{
								// The field was not on this page. If a seal or date was requested
								// and found its placeholders, the miss is cleared; otherwise
								// ExceptionEncountered is kept and may be recorded after the loop.
								if ((applySeal && !noSealPlaceholderFields) || (applyDate && !noDatePlaceholderFields))
								{
									error = BatchSignErrorCode.Success;
								}
								continue;
							}
							else
							{
								// Any other signing error is recorded and ends signing for the
								// whole document.
								_signErrors.Add(pDocItem, error);
								allDone = true;
							}

							break;
						}

						if (allDone)
						{
							break;
						}
						// Counts each page that did not end the loop; DoRunSigning replaces this
						// count after the document, and UpdateProgress clamps any overshoot.
						_itemsProcessed++;
						UpdateProgress(pDialogProgress);
					}

					// Recorded only when no field was signed anywhere, so a miss on some pages is
					// ignored once any signature succeeded.
					if (error == BatchSignErrorCode.ExceptionEncountered && addedSignature == false)
					{
						_signErrors.Add(pDocItem, error);
					}
				}
				finally
				{
					// Refresh is resumed asynchronously through the invoker, also when signing
					// throws.
					Redline.Core.GetInvoker().BeginInvoke(() => Redline.Core.DoResumeRefresh());
				}
			}
			else
			{
				if (error == BatchSignErrorCode.Success)
				{
					// Without a signature step, a missing seal or date placeholder is reported as
					// ExceptionEncountered for the document.
					if ((applySeal && noSealPlaceholderFields) || (applyDate && noDatePlaceholderFields))
					{
						error = BatchSignErrorCode.ExceptionEncountered;
						_signErrors.Add(pDocItem, error);
					}
				}
			}

			doc.Rebuild();

			// The batch result carries the configured signature type only if at least one field
			// was signed.
			var result = addedSignature ? _settingsModel.DigitalSignatureType : DigitalSignatureType.Invalid;

			return new SignSealResult()
			{
				SealApplied = applySeal && sealSucceeded,
				SignatureApplied = result,
				SealChangesPermitted = _settingsModel.AllowSealRecovery,
				DateApplied = applyDate && dateSucceeded
			};
		}

		/// <summary>
		/// Flattens just this one annotation; form fields and signatures are excluded, and
		/// pAllowRecovery is passed to the flatten options.
		/// </summary>
		private void FlattenAnnotation(Annotation pAnn, Page pPage, bool pAllowRecovery)
		{
			var selectedAnnsList = new List<Annotation>() { pAnn };
			var flattenOptions = new FlattenMarkupOptions(pPage.Document.Documents, pAllowRecovery)
			{
				FlattenFormFields = false,
				FlattenSignatures = false,
				FlattenFlag = true,
				SelectedAnnots = selectedAnnsList,
				MarkupSet = FlattenMarkupOptions.MarkupSetEnum.Selected
			};
			pPage.FlattenMarkups(flattenOptions, true, -1, false, null);
		}

		private BatchSignErrorCode ApplySeal(Page pPage, BBPoint pPosition)
		{
			// A certified document accepts a seal only when its certification permits markups.
			var certified = pPage.Document.DocCatalog.PermsDocMDP != null && pPage.Document.DocCatalog.PermsDocMDP.IsCertification;
			if (certified && pPage.Document.DocCatalog.PermsDocMDP.DigitalSignatureType != DradeZa.Forms.Signature.DigitalSignatureType.CertDocMDPFillFormFieldsAndMarkup)
			{
				return BatchSignErrorCode.CertifiedSealSigError;
			}

			// The seal must be opened before its size is read or it is stamped.
			_seal.Open(out _);

			// An empty configured size falls back to the stamp's own width and height.
			var sealSize = (BBSizeF)_settingsModel.SealSize;
			if (sealSize.IsEmpty)
			{
				sealSize = new BBSizeF(_seal.StampWidth, _seal.StampHeight);
			}

			const AnchorPosition anchorPosition = AnchorPosition.UpperLeft;
			const int rotation = 0;
			const float horizScaling = 1;
			const float vertScaling = 1;
			const GraphicsUtil.BlendModeEnum compositeMode = GraphicsUtil.BlendModeEnum.Normal;
			const bool enableTransparent = false;
			try
			{
				pPage.Annotations.Load();
				// The seal is placed upper-left anchored at the preview position, unrotated,
				// unscaled, with normal blending and no transparency.
				var appearance = new AnnotationBRXStamp.StampAppearance(sealSize, pPosition.X, pPosition.Y, rotation, horizScaling, vertScaling, anchorPosition, compositeMode);
				var newAnnot = AnnotationBRXStamp.ApplyStamp(pPage, _settingsModel.SealPath, appearance, enableTransparent, _seal);
				if (_settingsModel.FlattenSeal)
				{
					// A certified document that reaches here permits markups but not flattening,
					// so a flatten request returns CertifiedSealSigError.
					if (certified)
					{
						return BatchSignErrorCode.CertifiedSealSigError;
					}

					FlattenAnnotation(newAnnot, pPage, _settingsModel.AllowSealRecovery);
				}
				return BatchSignErrorCode.Success;
			}
			catch
			{
			}
			// Any exception while stamping or flattening becomes UnspecifiedError; ApplySeal never
			// returns ExceptionEncountered.
			return BatchSignErrorCode.UnspecifiedError;
		}

		/// <summary>
		/// Adds the current date inside one document transaction. AfterSealDate fills existing date
		/// fields; the other placement creates a free-text annotation. Exceptions cancel the
		/// transaction and return UnspecifiedError.
		/// </summary>
		private BatchSignErrorCode ApplyDate(Page pPage, BBPoint pPosition)
		{
			var doc = pPage.Document;
			doc.TransactionStart(CoreLoc.Translated.StrDate_2);
			try
			{
				if (_settingsModel.DatePlacement == DigitalSignaturePlacement.AfterSealDate)
				{
					var found = false;
					pPage.Annotations.Load();
					foreach (var annot in pPage.Annotations)
					{
						var textField = (annot as AnnotationWidget)?.FormField as AcroFormFieldText;
						// Fills only empty text fields with a date format category whose full name
						// is in ExistingDateFields, and every such field on the page is filled.
						if (textField != null && textField.GetFormatCategory() == AcroFormField.FormatCategory.Date && textField.Value == null && _settingsModel.ExistingDateFields.Contains(textField.NameFull))
						{
							found = true;
							textField.Widget.FontItem = FindFontItem(_settingsModel.FontFamily);
							textField.Widget.SetFontSizeRaw(_settingsModel.FontSize, true);
							textField.Widget.SetTextColor(_settingsModel.DateColor, true);
							textField.Justification = HorizontalAlignmentEnum.Center;
							textField.RichText.Body.VJustification = VerticalAlignmentEnum.Middle;
							textField.SetValue(DateTime.Now.ToString(_settingsModel.DateFormat));
							var fieldFormatAction = textField.ActionFieldFormat;
							var fieldKeyStrokeAction = textField.ActionFieldKeyStroke;
							// When the field has a date-format action, its format and keystroke
							// scripts are rewritten from the configured .NET format, so the
							// displayed and typed format match the value just set.
							var formatDate = ActionDateFormat.CreateFromAction(fieldFormatAction);
							if (formatDate != null)
							{
								formatDate.DateFormat = formatDate.ConvertFromDotNetFormatting(_settingsModel.DateFormat);
								var formatSrc = formatDate.ToString();
								var keyStrokeSrc = formatDate.ToStringKeyStroke();
								fieldFormatAction.EditJavaScriptCode(formatSrc);
								fieldKeyStrokeAction.EditJavaScriptCode(keyStrokeSrc);
							}
							textField.Widget.Edit();
							Redline.Core.GetInvoker().Invoke(() => textField.Widget.Rebuild());
						}
					}
					doc.TransactionEnd();
					// ExceptionEncountered here means no fillable date field was on this page;
					// SignDoc treats it as a missing placeholder.
					return found ? BatchSignErrorCode.Success : BatchSignErrorCode.ExceptionEncountered;
				}
				else
				{
					// Same certification rule as ApplySeal: a certified document accepts the date
					// only when its certification permits markups.
					var certified = pPage.Document.DocCatalog.PermsDocMDP != null && pPage.Document.DocCatalog.PermsDocMDP.IsCertification;
					if (certified && pPage.Document.DocCatalog.PermsDocMDP.DigitalSignatureType != DradeZa.Forms.Signature.DigitalSignatureType.CertDocMDPFillFormFieldsAndMarkup)
					{
						doc.TransactionCancel(true);
						return BatchSignErrorCode.CertifiedSealSigError;
					}

					var ann = pPage.Annotations.Add(AnnotationTypeEnu.FreeText) as AnnotationFreeText;
					float x = pPosition.X;
					float y = pPosition.Y;
					var width = _settingsModel.DateSize.Width;
					var height = _settingsModel.DateSize.Height;
					// Converts the preview position, measured from the top, into page coordinates
					// for each rotation. At rotation 0 with page height 792, Y 100 and date height
					// 30, y = 792 - (100 + 30) = 662. At 90 the coordinates and sizes swap; at 180
					// only x is mirrored.
					if (pPage.Rotate == 90)
					{
						x = pPosition.Y;
						y = pPosition.X;
						width = _settingsModel.DateSize.Height;
						height = _settingsModel.DateSize.Width;
					}
					else if (pPage.Rotate == 180)
					{
						x = pPage.Width - (pPosition.X + _settingsModel.DateSize.Width);
					}
					else if (pPage.Rotate == 270)
					{
						x = pPage.Height - (pPosition.Y + _settingsModel.DateSize.Height);
						y = pPage.Width - (pPosition.X + _settingsModel.DateSize.Width);
						width = _settingsModel.DateSize.Height;
						height = _settingsModel.DateSize.Width;
					}
					else
					{
						y = pPage.Height - (pPosition.Y + _settingsModel.DateSize.Height);
					}
					// If the free-text annotation could not be created, the transaction still ends
					// and Success is returned.
					if (ann != null)
					{
						ann.RectangleF = new BBRectangleF(x, y, width, height);
						ann.Subject = CoreLoc.Translated.StrDate_2;
						ann.InteriorColor = BBColor.Transparent;
						ann.BorderWidth = 0;
						ann.RichText.SetStyle(FontRichText.RichTextStyleSetEnu.Font, FindFontItem(_settingsModel.FontFamily));
						ann.RichText.SetStyle(FontRichText.RichTextStyleSetEnu.FontSize, _settingsModel.FontSize);
						ann.RichText.SetStyle(FontRichText.RichTextStyleSetEnu.TextColor, _settingsModel.DateColor);
						ann.RichText.SetStyle(FontRichText.RichTextStyleSetEnu.Justification, HorizontalAlignmentEnum.Center);
						ann.RichText.Body.VJustification = VerticalAlignmentEnum.Middle;
						ann.UpdateContentsFromRichText(DateTime.Now.ToString(_settingsModel.DateFormat));
						// Autosize is suspended so the annotation keeps the configured rectangle
						// instead of fitting its text.
						ann.SuspendAutosize();
						Redline.Core.GetInvoker().Invoke(() => ann.Rebuild());
						if (_settingsModel.FlattenDate)
						{
							// Flattening is refused on a certified document and the whole date
							// transaction is rolled back.
							if (certified)
							{
								doc.TransactionCancel(true);
								return BatchSignErrorCode.CertifiedSealSigError;
							}

							FlattenAnnotation(ann, pPage, _settingsModel.AllowMarkupRecoveryDate);
						}
					}
					doc.TransactionEnd();
					return BatchSignErrorCode.Success;
				}
			}
			catch
			{
				doc.TransactionCancel(true);
			}
			return BatchSignErrorCode.UnspecifiedError;
		}

		/// <summary>
		/// Looks in the Standard 14 families first, then system fonts, by exact family name;
		/// returns null when neither has it.
		/// </summary>
		private AFontItem FindFontItem(string pFamilyName)
		{
			var fontFamily = Revu.Application.AnnotationPropertyManager.FontFamiliesStandard14.FirstOrDefault(f => f.FamilyName == pFamilyName) ??
							 Revu.Application.AnnotationPropertyManager.FontFamiliesSystem.FirstOrDefault(f => f.FamilyName == pFamilyName);
			return fontFamily?.Lookup(false, false);
		}

		/// <summary>
		/// Signs the named signature field on the given page. A null or empty name signs nothing
		/// and returns Success. ExceptionEncountered means the field is not on this page, and any
		/// exception becomes UnspecifiedError.
		/// </summary>
		private BatchSignErrorCode ApplySignature(Page pPage, string? pSigName)
		{
			try
			{
				AcroFormFieldSignature sigField = null;
				var doc = pPage.Document;
				if (!string.IsNullOrEmpty(pSigName))
				{
					if (doc.DocCatalog.PermsDocMDP != null && doc.DocCatalog.PermsDocMDP.IsCertification)
					{
						// With AfterSealDate, a certified document can be signed only when its
						// certification permits form filling (and signing) or markups. BeforeSealDate
						// is always refused on a certified document.
						if (_settingsModel.SignaturePlacement == DigitalSignaturePlacement.AfterSealDate && doc.DocCatalog.PermsDocMDP.DigitalSignatureType != DradeZa.Forms.Signature.DigitalSignatureType.CertDocMDPFillFormFields && doc.DocCatalog.PermsDocMDP.DigitalSignatureType != DradeZa.Forms.Signature.DigitalSignatureType.CertDocMDPFillFormFieldsAndMarkup)
						{
							return BatchSignErrorCode.CertifiedSealSigError;
						}

						if (_settingsModel.SignaturePlacement == DigitalSignaturePlacement.BeforeSealDate)
						{
							return BatchSignErrorCode.CertifiedSealSigError;
						}
					}

					var found = false;
					pPage.Annotations.Load();
					// Only signature widgets are matched, by full field name; the first match is
					// used.
					foreach (var annot in pPage.Annotations)
					{
						var field = (annot as AnnotationWidget)?.FormField as AcroFormFieldSignature;
						if (field != null && pSigName == field.NameFull)
						{
							sigField = field;
							found = true;
							break;
						}
					}
					if (!found)
					{
						return BatchSignErrorCode.ExceptionEncountered;
					}
				}
				if (sigField != null)
				{
					// The signing runs on the invoker inside a hand-rebuild transaction that is
					// ended on success and cancelled on failure. Three callbacks report a revoked
					// certificate, an OCSP error and an unreachable OCSP server.
					doc.TransactionStart(CoreLoc.Translated.StrAddSignature, DocTransRebuildEnum.HandRebuild);
					var success = Redline.Core.GetInvoker().Invoke(() =>
					{
						if (sigField.SignAs(new WinSigner(_stateModel.DigitalID.Certificate, ShowRevokedSignatureError, ShowSignatureOCSPError, ShowSignatureOCSPConnectionFailure),
							_settingsModel.DigitalSignatureType, _stateModel.SignatureAppearance, doc.LocalFileName, _settingsModel.Location, _settingsModel.Reason, _settingsModel.ContactInfo, -1))
						{
							doc.TransactionEnd();
							return true;
						}

						doc.TransactionCancel(true);
						return false;
					});
					return success ? BatchSignErrorCode.Success : BatchSignErrorCode.UnspecifiedError;
				}
			}
			catch
			{
				return BatchSignErrorCode.UnspecifiedError;
			}
			return BatchSignErrorCode.Success;
		}

		private void ShowRevokedSignatureError()
		{
			var vm = new MessageBoxViewModel(CoreLoc.Translated.StrDigitalSignatures, null, CoreLoc.Translated.ErrStrSignatureCertRevoked, AlertIcons.Error, false, AlertButtons.Ok.ToDialogResults());
			vm.DialogService.ShowModal(vm);
		}

		private void ShowSignatureOCSPError()
		{
			// Shown through the show-again manager under its own key, so the user can suppress
			// repeats of this warning.
			Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK, DialogMessage.DialogMessageEnum.Warn, CoreLoc.Translated.WarnStrSignatureOCSPError, "SignatureOCSPWarning");
		}

		private void ShowSignatureOCSPConnectionFailure(string serverUrl)
		{
			Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK, DialogMessage.DialogMessageEnum.Warn, string.Format(CoreLoc.Translated.StrCouldntReachServer, serverUrl), "SignatureOCSPConnectionWarning");
		}

		/// <summary>
		/// With an appearance set, adds a signature widget on the page at the rotation-corrected
		/// rectangle, using the same conversion as ApplyDate, oriented like the page. Otherwise it
		/// adds a document signature field that gets no position.
		/// </summary>
		private AcroFormFieldSignature CreateSignatureField(Document pDoc, Page pPage, BBPoint pPosition, BBSize pSize)
		{
			if (_settingsModel.Appearance is not null)
			{
				var f = pDoc.DocCatalog.CreateAcroForm();
				// Validation is cancelled before the field is added and positioned.
				f.CancelValidation();

				var sigField = f.AddField(FormFieldTypeEnu.Signature, pPage) as AcroFormFieldSignature;
				if (sigField != null)
				{
					var pWidget = sigField.Widget;
					pWidget.Edit();

					float x = pPosition.X;
					float y = pPosition.Y;
					var width = pSize.Width;
					var height = pSize.Height;
					if (pPage.Rotate == 90)
					{
						x = pPosition.Y;
						y = pPosition.X;
						width = pSize.Height;
						height = pSize.Width;
					}
					else if (pPage.Rotate == 180)
					{
						x = pPage.Width - (pPosition.X + pSize.Width);
					}
					else if (pPage.Rotate == 270)
					{
						x = pPage.Height - (pPosition.Y + pSize.Height);
						y = pPage.Width - (pPosition.X + pSize.Width);
						width = pSize.Height;
						height = pSize.Width;
					}
					else
					{
						y = pPage.Height - (pPosition.Y + pSize.Height);
					}

					pWidget.RectangleF = new BBRectangleF(x, y, width, height);
					pWidget.Orientation = pPage.Rotate;
					pWidget.Rebuild();
				}
				return sigField;
			}
			// Used when no appearance is set; no position or size is applied to this field.
			return pDoc.DocCatalog.CreateAcroForm().AddDocumentSignatureField() as AcroFormFieldSignature;
		}
	}
}
