/*
 * Merges a batch of temporary PDFs into the target file. PerformOperation loads every temporary
 * PDF. For non-PDF output it exports the concatenation. For PDF output it applies the append mode
 * against any existing target, concatenates, saves in the requested version and deletes the
 * temporaries. FinalizeOperation then checks that the expected output files exist.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using Aspose.Pdf;

using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.GUI;
using Mirilix.DistilleryMS;
using Mirilix.Plugin.Localization;

namespace Mirilix.Distillery
{
	class FinalizeBatchConversionOperation : ADistilleryOperation
	{
		List<string> _tempPdfFilenames;
		ConversionSettings _settings;
		string _targetFilename;
		ConverterFileType _outputFileType;
		int _numOutputFiles;

		public FinalizeBatchConversionOperation(ILogger log, string targetFilename, List<string> tempPdfs, ConversionSettings settings)
			: base(log, "Distillery.FinalizeBatchConversionOperation", CoreLoc.Translated.ProgressTitleFinalizingBatchConversion)
		{
			_tempPdfFilenames = tempPdfs;
			_settings = settings;
			_targetFilename = targetFilename;
			_outputFileType = Util.GetFileType(targetFilename);
			_numOutputFiles = 1;
		}

		public override string LogParams
		{
			get { return ""; }
		}

		/// <summary>
		/// One step per loaded temporary PDF plus two for concatenation and save or export; three
		/// temporary files give 5 steps.
		/// </summary>
		public override int NumOperationSteps
		{
			get
			{
				return _tempPdfFilenames.Count() + 2;
			}
		}

		public override DistilleryResult PerformOperation(IProgressCallback callback)
		{
			// ToList loads every file now and advances the progress bar once per file before any
			// output work.
			List<Document> pdfs = _tempPdfFilenames.Select(filename =>
			{
				var ret = new Aspose.Pdf.Document(filename);
				Util.ProgressBarInc(callback, 1);
				return ret;
			}).ToList();

			if (_outputFileType != ConverterFileType.PDF)
				return ExportToNonPdf(callback, pdfs);

			if (File.Exists(_targetFilename))
			{
				if (_settings.AppendMode == ConverterAppendMode.Overwrite)
				{
					// If the delete fails, the loaded documents are disposed and the temporary
					// files are left in place.
					if (!Util.Delete(_targetFilename))
					{
						pdfs.ForEach(pdf => pdf.Dispose());
						return DistilleryResult.UnableToOverwrite;
					}
				}
				else
				{
					var existing = new Document(_targetFilename);
					// Prepend puts the existing target's pages first; any other mode that is not
					// Overwrite puts them after the new pages. The existing document joins the
					// list and is disposed with the others.
					if (_settings.AppendMode == ConverterAppendMode.Prepend)
					{
						pdfs.Insert(0, existing);
					}
					else
					{
						pdfs.Add(existing);
					}
				}
			}

			Document concatDoc = Util.ConcatenatePdfs(pdfs);
			Util.ProgressBarInc(callback, 1);

			SavePdf(concatDoc, _settings.PDFVersion, _targetFilename);
			concatDoc.Dispose();
			pdfs.ForEach(pdf => pdf.Dispose());
			Util.ProgressBarInc(callback, 1);

			foreach (string filename in _tempPdfFilenames)
			{
				Util.Delete(filename);
			}
			return DistilleryResult.Success;
		}

		private DistilleryResult ExportToNonPdf(IProgressCallback callback, List<Document> docs)
		{
			Document concatDoc = Util.ConcatenatePdfs(docs);
			Util.ProgressBarInc(callback, 1);

			Util.ExportPdf(concatDoc, _outputFileType, _targetFilename, _settings.ImageResolution,  ConverterColorDepth.c24BitColor);
			// Image formats yield one file per page, so the page count is kept for
			// DoesOutputExist; 4 pages means 4 exported names are checked.
			if (Util.IsImageFormat(_outputFileType))
				_numOutputFiles = concatDoc.Pages.Count;

			concatDoc.Dispose();
			docs.ForEach(doc => doc.Dispose());
			foreach (string filename in _tempPdfFilenames)
			{
				Util.Delete(filename);
			}

			Util.ProgressBarInc(callback, 1);
			return DistilleryResult.Success;
		}

		private static void SavePdf(Document doc, Mirilix.DistilleryMS.PDFVersion version, string filename)
		{
			// For PDF 1.7 and PDF/A-1b the document is converted in place before saving, and
			// ConvertErrorAction.Delete drops objects that cannot conform. A false result becomes
			// a DistilleryException; other versions are saved unconverted.
			if (version == Mirilix.DistilleryMS.PDFVersion.v1_7 || version == Mirilix.DistilleryMS.PDFVersion.vA_1b)
			{
				bool isPdfA1B = (version == Mirilix.DistilleryMS.PDFVersion.vA_1b);
				PdfFormat format = isPdfA1B ? PdfFormat.PDF_A_1B : PdfFormat.v_1_7;
				System.IO.Stream memStream = new System.IO.MemoryStream();

				if (!doc.Convert(memStream, format,Aspose.Pdf.ConvertErrorAction.Delete))
					throw new DistilleryException(  isPdfA1B ? DistilleryResult.CannotCreatePDFA : DistilleryResult.ErrorPdfVersionConversion);
			}

			doc.Save(filename);
		}

		public override DistilleryResult InitializeOperation()
		{
			return DistilleryResult.Success;
		}

		private bool DoesOutputExist(string filename)
		{
			if (!Util.IsImageFormat(_outputFileType))
				return File.Exists(filename);

			return !Util.GetFilenamesForExportedImages(filename, _numOutputFiles)
				.Any(exportedImage => !File.Exists(exportedImage));
		}

		public override DistilleryResult FinalizeOperation(DistilleryResult result)
		{
			// Errors and cancellation are logged and returned unchanged; only a successful run
			// goes on to the output check.
			if (DistilleryException.IsError(result) || result == DistilleryResult.Canceled)
				return Util.LogDistilleryError(Log, result);

			if (!DoesOutputExist(_targetFilename))
				return Util.LogDistilleryError(Log, DistilleryResult.ErrorFinalizingPdf);

			return DistilleryResult.Success;
		}
	}
}
