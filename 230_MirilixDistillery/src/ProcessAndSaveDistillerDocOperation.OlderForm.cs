using Aspose.Pdf;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Plugin.Localization;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Mirilix.Distillery
{
    /// <summary>
    /// Class used for saving/finalizing a pdf into a desired target.
    /// </summary>
    internal class ProcessAndSaveDistillerDocOperation : ADistilleryOperation
    {
        /// <summary>
        /// Progress step budget when the output is a PDF.
        /// </summary>
        private const int NUM_POST_PROCESSING_STEPS = 8;
        /// <summary>
        /// Matches the three ProgressBarInc calls made in ExportToNonPdf.
        /// </summary>
        private const int NUM_POST_PROCESSING_STEPS_EXPORT = 3;
        private ADistilleryDoc _doc;
        private bool _applySecurity;
        private bool _doFinalize;
        private bool _openInViewer;
        private string _targetFilename;
        private ConversionSettings _settings;
        private ConverterFileType _outputFormat;
        /** Since image files are created one PDF page at a time, we need to know how many output files there are */
        private int _numOutputFiles;

        /// <summary>
        /// When doFinalize is false, the result stays in the document's temporary file.
        /// FinalizeOperation then checks and opens that file instead of the target.
        /// </summary>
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
        /// Overriden operation step count.
        /// </summary>
        public override int NumOperationSteps
        {
            get { return _outputFormat == ConverterFileType.PDF ? NUM_POST_PROCESSING_STEPS : NUM_POST_PROCESSING_STEPS_EXPORT; }
        }

        /// <summary>
        /// Apply any post-processing to the temporary PDF and move the file to its final destination.
        /// </summary>
        public override DistilleryResult PerformOperation(IProgressCallback callback)
        {
            try
            {
                // Reset on every run. Only the image-export path raises it to the page count,
                // which DoesOutputExist and OpenInViewer then use.
                this._numOutputFiles = 1;

                // Non-PDF output skips the temp file, the license check, post-processing, the
                // permission check and the append mode. It exports straight to the target.
                if (this._outputFormat != ConverterFileType.PDF)
                    return this.ExportToNonPdf(callback);

                // We need to compile the doc to a temp file before post-processing so Aspose can open it
                if (!_doc.WasWrittenToTemp)
                    _doc.WriteTemporaryFile();

                if (!File.Exists(_doc.TemporaryFilename))
                {
                    Log.Log(null, "Temp file does not exist at " + _doc.TemporaryFilename);
                    return DistilleryResult.UnknownConversionError;
                }

                // Check license limits.
                if (_applySecurity)
                    Util.ValidateRegistration(Log);

                // Do post-processing
                Util.ProgressBarSetText(callback, CoreLoc.Translated.ProgressTitlePostprocessing);
                // Post-processing works on the temporary file. The target is not touched until the
                // permission check below passes.
                _doc.DoPostprocessing(callback);

                // Make sure we're allowed to write to the output file
                if (!Util.IsAccessPermittedToPdf(_doc.Password, _targetFilename, (_settings.AppendMode == ConverterAppendMode.Replace)))
                {
                    Log.Log(null, "Permission denied for file " + _targetFilename);
                    return DistilleryResult.PdfPermissionsError;
                }

                // Move the final results
                Util.ProgressBarSetText(callback, CoreLoc.Translated.ProgressTitleMovingFile);

                if (_doFinalize)
                {
                    // This is read before any delete, so a Replace still takes the plain-copy
                    // branch below after the old file is gone.
                    var exists = File.Exists(_targetFilename);

                    // Delete existing file for replace 
                    if (exists && (_settings.AppendMode == ConverterAppendMode.Replace))
                    {
                        // If the delete fails, the method returns before copying. The existing
                        // target and the temp file are both left as they are.
                        if (!Util.Delete(_targetFilename))
                        {
                            return DistilleryResult.UnableToOverwrite;
                        }
                    }

                    // A plain overwrite copy is used for Replace or when no target exists.
                    // Otherwise the temp file is merged before or after the existing target using
                    // the document password.
                    if (_settings.AppendMode == ConverterAppendMode.Replace || !exists)
                        File.Copy(_doc.TemporaryFilename, _targetFilename, true);
                    else if (!Util.AppendPrepend(_settings.AppendMode, _targetFilename, _doc.TemporaryFilename, _doc.Password))
                    {
                        // Append or prepend failed.
                        return DistilleryResult.ErrorFinalizingPdf;
                    }

                    // The return value is ignored, so failing to remove the temp file does not
                    // fail the operation.
                    Util.Delete(_doc.TemporaryFilename);
                }

                Util.ProgressBarSetText(callback, CoreLoc.Translated.ProgressTitleDone);

                return DistilleryResult.Success;
            }
            catch (DistilleryException e)
            {
                // A DistilleryException carries its own result code. Any other exception maps to
                // UnknownConversionError.
                Log.Err(null, null, e);
                return e.Result;
            }
            catch (Exception e)
            {
                Log.Err(null, null, e);
                return DistilleryResult.UnknownConversionError;
            }
            finally
            {
                // This runs on every exit, including the early returns above.
                Log.End();
            }
        }

        private DistilleryResult ExportToNonPdf(IProgressCallback callback)
        {
            Util.ProgressBarInc(callback, 1);
            using (var doc = this._doc.GenerateAsposePdf())
            {
                // Image formats write one file per page, so the page count decides how many files must
                // exist and which one is opened.
                if (Util.IsImageFormat(this._outputFormat))
                    this._numOutputFiles = doc.Pages.Count;

                Util.ProgressBarInc(callback, 1);
                var result = Util.ExportPdf(doc, _outputFormat, this._targetFilename, this._settings.ImageResolution);
                Util.ProgressBarInc(callback, 1);
                return result;
            }
        }

        public override string LogParams
        {
            get { return OperationName + " " + _targetFilename + ", " + _doc.TemporaryFilename + ", " + _doFinalize.ToString() + ", " + _settings.AppendMode.ToString(); }
        }

        /// <summary>
        /// Validates member variables before proceeding with the operation.
        /// </summary>
        /// <returns>Success if ready to execute.</returns>
        public override DistilleryResult InitializeOperation()
        {
            // Only null or empty is rejected here. Whether the path exists or can be written is
            // not checked.
            if (String.IsNullOrEmpty(_targetFilename))
                return Util.LogDistilleryError(Log, DistilleryResult.BadTargetFilename);

            return DistilleryResult.Success;
        }

        private bool DoesOutputExist(string filename)
        {
            if (!Util.IsImageFormat(this._outputFormat))
                return File.Exists(filename);

            // Since single-paged image files are created, we need to check all of the files.
            var filenames = Util.GetFilenamesForExportedImages(filename, this._numOutputFiles);
            // True only when every per-page image file exists. For example, 3 pages require all 3
            // generated names to be present.
            return filenames.Any(exportedImage => !File.Exists(exportedImage)) == false;
        }

        private DistilleryResult OpenInViewer(string filename)
        {
            try
            {
                using (var p = new Process())
                {
                    // For images, only the first page's file is opened. With the .NET Framework
                    // default of shell execute, the file opens in its associated application.
                    p.StartInfo.FileName = !Util.IsImageFormat(this._outputFormat) ? filename : Util.GetFilenamesForExportedImages(filename, this._numOutputFiles).First();
                    p.Start();
                }
            }
            catch (Exception)
            {
                // Any failure to start the viewer is reported as ErrorViewingPdf instead of being
                // thrown.
                return Util.LogDistilleryError(Log, DistilleryResult.ErrorViewingPdf);
            }

            return DistilleryResult.Success;
        }
        /// <summary>
        /// Finalize the command.  Make sure the file was properly finalized and open
        /// the file if desired.
        /// </summary>
        /// <param name="result">Result which we are checking to see if we're good to proceed to finalizing.</param>
        /// <returns>Success</returns>
        public override DistilleryResult FinalizeOperation(DistilleryResult result)
        {
            // Check the result for an error
            if (DistilleryException.IsError(result) || result == DistilleryResult.Canceled)
                return Util.LogDistilleryError(Log, result);

            // Check that the output file got created where it was supposed to.
            var validate = _doFinalize ? _targetFilename : _doc.TemporaryFilename;

            // An error or a cancel has already returned above, so only a reported success reaches
            // this existence check.
            if (!this.DoesOutputExist(validate))
                return Util.LogDistilleryError(Log, DistilleryResult.ErrorFinalizingPdf);

            // Finally, open the file
            if (_openInViewer)
                return OpenInViewer(validate);

            return DistilleryResult.Success;
        }
    }
}
