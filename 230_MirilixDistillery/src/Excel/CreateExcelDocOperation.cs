/*
 * Converts one Excel workbook into a distillery document and registers it on the publication
 * document. The workbook comes either from a file path or from a native document that is written
 * to a temp file first. After conversion the operation walks the sheet names to add batch stamps,
 * create page stubs and report progress. The page offset on the publication document is reset to
 * zero and advanced once per sheet, so each sheet's stamps and stub use that running index.
 */
using System.Collections.Generic;

using Mirilix.DistilleryMS;
using SelviDex.Interfaces;

namespace Mirilix.Distillery.Excel
{
	using System;
	using Mirilix.Core.Logger;
	using Mirilix.Core.Utilities.GUI;
	using SelviDex;
	using SelviDex.Batch;
	using Mirilix.Plugin.Localization;

	// Aspose conversion of Excel files to PDF
	public class CreateExcelDocOperation : ADistilleryOperation
	{
		private PubDoc _pubDoc;
		private ANativeDoc _nativeDoc;
		private APlugin _plugin;
		private JobOpts _jobOptions;
		private string _excelDocFilename;
		private string _fileName;

		private APageSetup _pageSetup;
		private SheetSelection _selection;

		private List<BatchStampModel> _batchStamps;


		/// <summary>
		/// Path form: the workbook is read from the given file, and that file is left in place
		/// after conversion.
		/// </summary>
		public CreateExcelDocOperation(ILogger logger,
			PubDoc pubDoc,
			APlugin plugin,
			JobOpts jobOpts,
			string filename,
			SheetSelection selection = null,
			APageSetup setup = null,
			List<BatchStampModel> stamps = null)
			: base(logger, "Distillery.CreateExcelDocOperation", CoreLoc.Translated.ProgressTitleCreatingPdf)
		{
			_pubDoc = pubDoc;
			_plugin = plugin;
			_jobOptions = jobOpts;
			_excelDocFilename = filename;
			_nativeDoc = null;
			_pageSetup = setup;
			_selection = selection;
			_batchStamps = stamps;
		}


		/// <summary>
		/// Native-document form: no path is stored, so PerformOperation writes the document to a
		/// temp file and deletes it afterwards; fileName is only handed on to the Excel document.
		/// </summary>
		public CreateExcelDocOperation(ILogger logger,
			PubDoc pubDoc,
			APlugin plugin,
			JobOpts jobOpts,
			ANativeDoc doc,
			SheetSelection selection = null,
			APageSetup setup = null,
			List<BatchStampModel> stamps = null,
			string fileName = null)
			: base(logger, "Distillery.CreateExcelDocOperation", CoreLoc.Translated.ProgressTitleCreatingPdf)
		{
			_pubDoc = pubDoc;
			_plugin = plugin;
			_jobOptions = jobOpts;
			_excelDocFilename = null;
			_fileName = fileName;
			_nativeDoc = doc;
			_pageSetup = setup;
			_selection = selection;
			_batchStamps = stamps;
		}

		public override string LogParams
		{
			get { return String.Empty; }
		}

		/// <summary>
		/// Matches the 0 to 100 scale that PerformOperation passes to StepTo.
		/// </summary>
		public override int NumOperationSteps
		{
			get { return 100; }
		}

		/// <summary>
		/// An explicit page setup wins; otherwise the native document's is used, and with neither
		/// the result is null.
		/// </summary>
		private APageSetup PageSetup
		{
			get
			{
				if (_pageSetup != null) return _pageSetup;
				if (_nativeDoc == null) return null;
				return _nativeDoc.PageSetup;
			}
		}

		public override DistilleryResult PerformOperation(IProgressCallback callback)
		{
			// An empty path means the input came from the native document, so the temp copy it
			// writes must be removed.
			bool deleteInputFile = String.IsNullOrEmpty(_excelDocFilename);

			string pdfPath = _pubDoc.GetTempPsFileName() + ".pdf";
			string inFile = deleteInputFile ? _nativeDoc.CreateTempFile(_pubDoc) : _excelDocFilename;

			// Aspose conversion of Excel files to PDF
			bool transferFileProperties = _plugin.GlobalConversionSettings.GetBool("TransferFileProperties");
			bool transferHyperlinks = _plugin.GlobalConversionSettings.GetBool("TransferHyperlinks");
			bool transferFormFields = _plugin.GlobalConversionSettings.GetBool("TransferFormFields");
			bool transferFormHyperlinks = _plugin.GlobalConversionSettings.GetBool("TransferHyperlinkBookmarks");
			bool transferBookmarks = _plugin.GlobalConversionSettings.GetBool("TransferBookmarks");

			var settings = new ConversionSettings(
				_plugin.GlobalConversionSettings.AppName,
				_jobOptions,
				PageSetup,
				transferFileProperties,
				transferHyperlinks,
				transferFormFields,
				transferBookmarks,
				false,
				false,
				transferFormHyperlinks,
				0);

			DistilleryExcelDoc distilleryDoc;
			// The finally block deletes the temp input even when loading the workbook or applying
			// page sizes throws.
			try
			{
				distilleryDoc = new DistilleryExcelDoc(pdfPath, inFile, settings, _selection, _fileName);

				distilleryDoc.ApplyPageSizes();
			}
			finally
			{
				if (deleteInputFile)
				{
					Util.Delete(inFile);
				}
			}

			// The first converted document creates the collection, and later ones are appended to
			// it.
			if (_pubDoc.DistilleryDocs == null)
			{
				_pubDoc.DistilleryDocs = new DistilleryDocuments(distilleryDoc, null);
			}
			else
			{
				_pubDoc.DistilleryDocs.AddDoc(distilleryDoc);
			}

			if (callback != null)
			{
				callback.SetText(CoreLoc.Translated.ProgressTitleConvertingFile);
			}


			_pubDoc.PageOffset = 0;

			// NumPages and Pages both come from the workbook's worksheet list, so the loop runs
			// once per sheet and the last step reaches 100; with no sheets the loop is skipped and
			// no division happens.
			int numPages = distilleryDoc.NumPages;
			foreach (string sheetName in distilleryDoc.Pages)
			{
				if (_batchStamps != null)
				{
					// Each stamp goes on the page at the current offset. X and Y are multiplied by
					// 72 to give points, while opacity and scale are percentages, so X = 1.5,
					// Opacity = 50 and Scale = 200 become 108, 0.5 and 2.
					_batchStamps.ForEach(stamp =>
						distilleryDoc.DoAddStamp(stamp.FileName,
							_pubDoc.PageOffset,
							(float)stamp.X*72f, // This will always need to be calculated as interp points
							(float)stamp.Y*72f,
							stamp.Opacity/100f,
							stamp.BlendMode,
							(float)stamp.Rotation,
							stamp.Scale/100f));
				}

				_plugin.OnAddPageStub(_pubDoc, sheetName, false);
				++_pubDoc.PageOffset;

				if (callback != null)
				{
					// With four sheets, for example, the progress steps are 25, 50, 75 and 100.
					callback.StepTo(100.0*_pubDoc.PageOffset/numPages);
				}
			}

			return DistilleryResult.Success;
		}

		public override DistilleryResult InitializeOperation()
		{
			return DistilleryResult.Success;
		}

		public override DistilleryResult FinalizeOperation(DistilleryResult result)
		{
			return result;
		}
	}
}
