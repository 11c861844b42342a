using System;
using DradeZa.Security;
using Mirilix.Framework.User;
using HelpResources = Mirilix.Core.Localization.Properties.Translated.Resources;

namespace Mirilix.Windows.User
{
	public partial class Features : AFeatures
	{
		/// <summary>
		/// Registers the Features for the "Document" menu: printing, sending and saving the open
		/// documents, new documents, and the page commands of the active document.
		/// </summary>
		/// <remarks>
		/// The page commands act on the pages selected in the thumbnails (the document context's
		/// selection) and insert at the first of them; with no selection they act on the active
		/// page.
		/// </remarks>
		private void RegisterDocument()
		{
			FeatureManager.Register(DocumentPrint, HelpResources.StrFeaturePrint, "Print", delegate
			{
				Revu.Print();
			});

			FeatureManager.Register(DocumentSaveAll, HelpResources.StrFeatureSaveAll, delegate
			{
				Revu.SaveAll();
			});

			// The selected pages of the active document (all of them when none is selected) go out
			// as an attachment.
			FeatureManager.Register(DocumentEmail, HelpResources.StrFeatureEmail, delegate
			{
				Revu.Email();
			});

			FeatureManager.Register(DocumentNew, HelpResources.StrFeatureNew, "NewFile", delegate
			{
				Revu.NewFileBlank();
			});

			FeatureManager.Register(DocumentNewPackage, HelpResources.StrFeaturePDFPackage, "PDFPackage", delegate
			{
				Revu.NewPDFPackage();
			});

			RegisterDocumentPageCommand(DocumentInsertBlankPage, HelpResources.StrFeatureInsertBlankPage, "InsertBlankPage", dc => Revu.DocumentInsertBlankPages(dc.GetSelectedPage()));
			RegisterDocumentPageCommand(DocumentInsertPages, HelpResources.StrFeatureInsertPages, "InsertPages", dc => Revu.DocumentInsertPages(dc.GetSelectedPage(), null));
			RegisterDocumentPageCommand(DocumentInsertLayeredPage, HelpResources.StrFeatureInsertLayeredPage, "LayeredPDF", dc => Revu.DocumentLayerPages(dc.GetSelectedPage(), null));
			RegisterDocumentPageCommand(DocumentInsertFromScanner, HelpResources.StrFeatureInsertFromScanner, "Scan", dc => Revu.DocumentInsertScannedPages(dc.GetSelectedPage()));
			RegisterDocumentPageCommand(DocumentReplacePages, HelpResources.StrFeatureReplacePages, null, dc => Revu.DocumentReplacePages(dc.GetSelectedPage(), null));
			RegisterDocumentPageCommand(DocumentExtractPages, HelpResources.StrFeatureExtractPages, null, dc => Revu.DocumentExtractPages(dc.GetSelectedPages()));
			RegisterDocumentPageCommand(DocumentDeletePages, HelpResources.StrFeatureDeletePages, null, dc => Revu.DocumentDeletePages(dc.GetSelectedPages()));
			RegisterDocumentPageCommand(DocumentCopyPages, HelpResources.StrFeatureCopyPages, null, dc => Revu.DocumentCopyPages(dc.GetSelectedPages()));
			RegisterDocumentPageCommand(DocumentCutPages, HelpResources.StrCutPagesTitle, null, dc => Revu.DocumentCutPages(dc.GetSelectedPages()));
			RegisterDocumentPageCommand(DocumentPastePages, HelpResources.StrFeaturePastePages, null, dc => Revu.DocumentPastePages(dc.GetSelectedPage()));
			RegisterDocumentPageCommand(DocumentSplit, HelpResources.StrFeatureSplitDocument, null, dc => Revu.SplitDocument(dc.ActivePage, dc.GetSelectedPages()));
			RegisterDocumentPageCommand(DocumentApplyStamp, HelpResources.StrFeatureApplyStamp, null, dc => Revu.DocumentApplyStamp(dc.ActivePage, dc.GetSelectedPages()));
			RegisterDocumentPageCommand(DocumentMarkupSpellingMistakes, HelpResources.StrFeatureMarkupSpellingMistakes, null, dc => Revu.DocumentMarkupSpellingMistakes(dc.ActivePage, dc.GetSelectedPages()));
			RegisterDocumentPageCommand(DocumentCreateHyperlinksFromURLs, HelpResources.StrFeatureCreateHyperlinksfromURLs, null, dc => Revu.DocumentCreateHyperlinksFromURLs(dc.ActivePage, dc.GetSelectedPages()));
			RegisterDocumentPageCommand(DocumentTranslateMarkups, HelpResources.StrFeatureTranslateMarkups, null, dc => Revu.DocumentTranslateMarkups(dc.ActivePage, dc.GetSelectedPages()));
			RegisterDocumentPageCommand(DocumentNumberPages, HelpResources.StrFeatureNumberPages, null, dc => Revu.DocumentPageNumbering(dc.ActivePage, dc.GetSelectedPages()));
			RegisterDocumentPageCommand(DocumentAutLabelPages, HelpResources.StrAutoLabelingPages, null, dc => Revu.DocumentAutoLabelPages(dc.ActivePage, dc.GetSelectedPages()));
			RegisterDocumentPageCommand(DocumentCreateBookmarks, HelpResources.StrFeatureCreateBookmarks, "BookmarksCreate", dc => Revu.DocumentCreateBookmarks(dc.ActivePage, dc.GetSelectedPages()));
			RegisterDocumentPageCommand(DocumentFormMigrateTypewrittenText, HelpResources.StrFeatureMigrateTypewrittenText, null, dc => Revu.DocumentMigrateTypewrittenText(dc.ActivePage, dc.GetSelectedPages()));
			RegisterDocumentPageCommand(DocumentCompare, HelpResources.StrFeatureCompareDocuments, null, dc => Revu.DocumentCompareDocuments(dc.ActivePageIndex, dc.GetSelectedPages(), false));
			RegisterDocumentPageCommand(DocumentCompareClassic, HelpResources.StrFeatureCompareDocuments, null, dc => Revu.DocumentCompareDocuments(dc.ActivePageIndex, dc.GetSelectedPages(), false, true));
			RegisterDocumentPageCommand(DocumentOverlayPages, HelpResources.StrOverlayPages2, null, dc => Revu.DocumentOverlayPages(dc.Document, dc.ActivePage, dc.GetSelectedPages()));

			FeatureManager.Register(DocumentBatchOverlayPages, HelpResources.StrFeatureBatchOverlayPages, delegate
			{
				Revu.DocumentBatchOverlayPages();
			});

			FeatureManager.Register(DocumentReduceFileSize, HelpResources.StrReduceFileSizeEllipsis, delegate
			{
				Revu.DocumentReduceFileSize();
			});

			// One document's security, or the batch form for many files.
			FeatureManager.Register(DocumentSecurity, HelpResources.StrFeatureDocumentSecurity, delegate
			{
				Revu.DocumentChangeSecurity(false);
			});

			FeatureManager.Register(DocumentBatchSecurity, HelpResources.StrFeatureDocumentSecurity, delegate
			{
				Revu.DocumentChangeSecurity(true);
			});

			FeatureManager.Register(RotateClockwise, HelpResources.StrFeatureRotateClockwise, delegate
			{
				FeatureRotateClockwise();
			});

			FeatureManager.Register(RotateCounterclockwise, HelpResources.StrFeatureRotateCounterclockwise, delegate
			{
				FeatureRotateCounterclockwise();
			});
		}

		/// <summary>
		/// Registers a command on the pages of the active document; it does nothing without one.
		/// </summary>
		private void RegisterDocumentPageCommand(string pKey, string pDisplayString, string pImageName, Action<DocumentContext> pCommand)
		{
			FeatureManager.Register(pKey, pDisplayString, pImageName, false, delegate
			{
				DocumentContext dc = Revu.ActiveDocumentContext;
				if (dc != null)
				{
					pCommand(dc);
				}
			});
		}

		/// <summary>
		/// Refreshes the "Document" features from the active document and its security flags:
		/// printing needs the print permission, the commands that add or remove pages the page
		/// assembly permission, extracting pages the extract permission, copying and cutting pages
		/// also the save-as-remote permission (as the thumbnails' copy and cut do), overlaying pages
		/// the edit permission, the commands that add markups the comment permission. Rotating needs
		/// only a document: without edit rights it turns the view. Pasting pages is refreshed with the
		/// other paste commands (RefreshPaste).
		/// </summary>
		private void RefreshDisplayDocument()
		{
			FeatureManager fm = FeatureManager;
			var doc = Revu.ActiveDocumentContext?.Document;
			bool hasDocument = doc != null;
			DocSecurityFlags flags = hasDocument ? doc.DocSecurityFlags : DocSecurityFlags.SECURITY_FLAGS_NONE;

			fm[DocumentPrint].CanEnable = hasDocument && flags.CanPrint;

			foreach (string key in new[] { DocumentSaveAll, DocumentEmail, DocumentCompare, DocumentCompareClassic,
				DocumentReduceFileSize, DocumentSecurity, RotateClockwise, RotateCounterclockwise })
			{
				fm[key].CanEnable = hasDocument;
			}

			foreach (string key in new[] { DocumentInsertBlankPage, DocumentInsertPages, DocumentInsertLayeredPage, DocumentInsertFromScanner,
				DocumentReplacePages, DocumentDeletePages, DocumentSplit, DocumentNumberPages, DocumentAutLabelPages,
				DocumentCreateBookmarks })
			{
				fm[key].CanEnable = hasDocument && flags.CanAssembleDocument;
			}

			fm[DocumentExtractPages].CanEnable = hasDocument && flags.CanExtract;
			fm[DocumentCopyPages].CanEnable = hasDocument && flags.CanExtract && flags.CanSaveAsRemote;
			fm[DocumentCutPages].CanEnable = hasDocument && flags.CanExtract && flags.CanSaveAsRemote && flags.CanAssembleDocument;
			fm[DocumentOverlayPages].CanEnable = hasDocument && flags.CanEdit;

			foreach (string key in new[] { DocumentApplyStamp, DocumentMarkupSpellingMistakes, DocumentCreateHyperlinksFromURLs,
				DocumentTranslateMarkups, DocumentFormMigrateTypewrittenText })
			{
				fm[key].CanEnable = hasDocument && flags.CanComment;
			}
		}
	}
}
