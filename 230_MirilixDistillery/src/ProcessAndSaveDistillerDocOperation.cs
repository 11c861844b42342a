/*
 * Turns a prepared distillery document into its final output as one distillery operation.
 * PerformOperation either exports to a non-PDF format through Aspose.Pdf, or takes the PDF path.
 * On that path it writes the document's temporary PDF, post-processes it and checks access to the
 * target. When finalizing, it then overwrites, copies or appends/prepends into the target and
 * deletes the temporary file. FinalizeOperation checks that the expected output exists and, if
 * requested, opens it in a viewer. Because it counts exported images from state that
 * PerformOperation sets, it must run afterwards.
 */
using System;
using System.IO;
using System.Linq;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.GUI;
using Mirilix.DistilleryMS;
using Mirilix.Plugin.Localization;

namespace Mirilix.Distillery
{
	internal class ProcessAndSaveDistillerDocOperation : ADistilleryOperation
	{
		private const int NUM_POST_PROCESSING_STEPS = 8;

		private const int NUM_POST_PROCESSING_STEPS_EXPORT = 3;

		private ADistilleryDoc _doc;

		private bool _applySecurity;

		private bool _doFinalize;

		private bool _openInViewer;

		private string _targetFilename;

		private ConversionSettings _settings;

		private ConverterFileType _outputFormat;

		/// <summary>
		/// How many files the output consists of. PerformOperation resets it to 1 and image exports
		/// set it to the page count; DoesOutputExist and OpenInViewer use it to build the image
		/// filenames.
		/// </summary>
		private int _numOutputFiles;

		/// <summary>
		/// Output format 0 takes the PDF path with 8 progress steps; any other format is an export
		/// with the 3 steps that ExportToNonPdf advances.
		/// </summary>
		public override int NumOperationSteps
		{
			get
			{
				if (_outputFormat != 0)
				{
					return 3;
				}
				return 8;
			}
		}

		public ProcessAndSaveDistillerDocOperation(string targetFilename, ILogger log, ADistilleryDoc doc, ConversionSettings settings, bool openInViewer, bool applySecurity, bool doFinalize, ConverterFileType fileType)
			: base(log, "Distillery.ProcessAndSaveDistillerDocOperation", CoreLoc.Translated.ProgressTitleFileProgress)
		{
			_targetFilename = targetFilename;
			_doc = doc;
			_settings = settings;
			_outputFormat = fileType;
			_applySecurity = applySecurity;
			_doFinalize = doFinalize;
			_openInViewer = openInViewer;
		}

		/// <summary>
		/// A DistilleryException returns its own result and any other exception returns
		/// UnknownConversionError; both are logged, and the log is ended in every case.
		/// </summary>
		public override DistilleryResult PerformOperation(IProgressCallback callback)
		{
			try
			{
				_numOutputFiles = 1;
				if (_outputFormat != 0)
				{
					return ExportToNonPdf(callback);
				}
				// The document is written to its temporary file only once; a missing temporary
				// file afterwards ends the operation with UnknownConversionError.
				if (!_doc.WasWrittenToTemp)
				{
					_doc.WriteTemporaryFile();
				}
				if (!File.Exists(_doc.TemporaryFilename))
				{
					Log.Log(null, "Temp file does not exist at " + _doc.TemporaryFilename);
					return DistilleryResult.UnknownConversionError;
				}
				// Registration is validated only when security is to be applied.
				if (_applySecurity)
				{
					Util.ValidateRegistration(Log);
				}
				Util.ProgressBarSetText(callback, CoreLoc.Translated.ProgressTitlePostprocessing);
				_doc.DoPostprocessing(callback);
				// The access check uses the document's password and whether the target is to be
				// overwritten; a refusal returns PdfPermissionsError before the target is touched.
				if (!Util.IsAccessPermittedToPdf(_doc.Password, _targetFilename, _settings.AppendMode == ConverterAppendMode.Overwrite))
				{
					Log.Log(null, "Permission denied for file " + _targetFilename);
					return DistilleryResult.PdfPermissionsError;
				}
				Util.ProgressBarSetText(callback, CoreLoc.Translated.ProgressTitleMovingFile);
				if (_doFinalize)
				{
					// In overwrite mode, an existing target is deleted first and a failed delete
					// returns UnableToOverwrite. The temporary file is then copied when
					// overwriting or when no target exists; otherwise it is appended or prepended
					// according to AppendMode. The temporary file is deleted only when one of
					// these steps succeeds.
					bool flag = File.Exists(_targetFilename);
					if (flag && _settings.AppendMode == ConverterAppendMode.Overwrite && !Util.Delete(_targetFilename))
					{
						return DistilleryResult.UnableToOverwrite;
					}
					if (_settings.AppendMode == ConverterAppendMode.Overwrite || !flag)
					{
						File.Copy(_doc.TemporaryFilename, _targetFilename, true);
					}
					else if (!Util.AppendPrepend(_settings.AppendMode, _targetFilename, _doc.TemporaryFilename, _doc.Password))
					{
						return DistilleryResult.ErrorFinalizingPdf;
					}
					Util.Delete(_doc.TemporaryFilename);
				}
				Util.ProgressBarSetText(callback, CoreLoc.Translated.ProgressTitleDone);
				return DistilleryResult.Success;
			}
			catch (DistilleryException ex)
			{
				Log.Err(null, null, ex);
				return ex.Result;
			}
			catch (Exception ex)
			{
				Log.Err(null, null, ex);
				return DistilleryResult.UnknownConversionError;
			}
			finally
			{
				Log.End();
			}
		}

		/// <summary>
		/// Advances progress once before generating, once after and once after exporting. The
		/// generated Aspose.Pdf document is disposed when the export finishes.
		/// </summary>
		private DistilleryResult ExportToNonPdf(IProgressCallback callback)
		{
			Util.ProgressBarInc(callback, 1);
			using (Aspose.Pdf.Document document = _doc.GenerateAsposePdf())
			{
				if (Util.IsImageFormat(_outputFormat))
				{
					_numOutputFiles = document.Pages.Count;
				}
				Util.ProgressBarInc(callback, 1);
				DistilleryResult result = Util.ExportPdf(document, _outputFormat, _targetFilename, _settings.ImageResolution, _settings.ColorDepth);
				Util.ProgressBarInc(callback, 1);
				return result;
			}
		}

		public override string LogParams => OperationName + " " + _targetFilename + ", " + _doc.TemporaryFilename + ", " + _doFinalize.ToString() + ", " + _settings.AppendMode.ToString();

		public override DistilleryResult InitializeOperation()
		{
			if (string.IsNullOrEmpty(_targetFilename))
			{
				return Util.LogDistilleryError(Log, DistilleryResult.BadTargetFilename);
			}
			return DistilleryResult.Success;
		}

		/// <summary>
		/// For image formats, this is true only when every expected exported image filename exists;
		/// otherwise the single output file must exist.
		/// </summary>
		private bool DoesOutputExist(string filename)
		{
			if (Util.IsImageFormat(_outputFormat))
			{
				return !Util.GetFilenamesForExportedImages(filename, _numOutputFiles).Any((string exportedImage) => !File.Exists(exportedImage));
			}
			return File.Exists(filename);
		}

		private DistilleryResult OpenInViewer(string filename)
		{
			try
			{
				// For image formats the first exported image is opened. A non-empty message from
				// the viewer is logged as an error but still returns Success.
				string text = (Util.IsImageFormat(_outputFormat) ? Util.GetFilenamesForExportedImages(filename, _numOutputFiles).First() : filename);
				string text2 = Util.OpenInViewer(false, text);
				if (!string.IsNullOrEmpty(text2))
				{
					Log.Err("ProcessAndSaveDistillerDocOperation.OpenInViewer", text2, null);
				}
			}
			catch (Exception ex)
			{
				Log.Err(ex);
				return Util.LogDistilleryError(Log, DistilleryResult.ErrorViewingPdf);
			}
			return DistilleryResult.Success;
		}

		/// <summary>
		/// Errors and cancellation are logged and returned unchanged. Otherwise the target counts
		/// as the output when finalizing, and the temporary file counts as the output when not.
		/// </summary>
		public override DistilleryResult FinalizeOperation(DistilleryResult result)
		{
			if (DistilleryException.IsError(result) || result == DistilleryResult.Canceled)
			{
				return Util.LogDistilleryError(Log, result);
			}
			string text = (_doFinalize ? _targetFilename : _doc.TemporaryFilename);
			if (!DoesOutputExist(text))
			{
				return Util.LogDistilleryError(Log, DistilleryResult.ErrorFinalizingPdf);
			}
			if (_openInViewer)
			{
				return OpenInViewer(text);
			}
			return DistilleryResult.Success;
		}
	}
}
