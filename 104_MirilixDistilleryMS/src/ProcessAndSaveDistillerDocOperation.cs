/*
 * Writes a distillery document to disk as one step in an operation sequence. InitializeOperation
 * rejects a missing target name. PerformOperation makes sure a temporary file exists, can validate
 * registration, and runs post-processing. It then checks access to the target and, when
 * finalizing, copies or appends the temp file into the target. FinalizeOperation checks that the
 * output exists and can open it in a viewer. It reads _numOutputFiles, which PerformOperation
 * sets, so it must run after PerformOperation, or the count is still 0.
 */
using System;
using System.IO;
using System.Linq;
using Mirilix.Core.Logger;

namespace Mirilix.DistilleryMS
{
    using Mirilix.Core.Utilities;

    class ProcessAndSaveDistillerDocOperation : ADistilleryOperation
    {
        private ADistilleryDoc _doc;
        private bool _applySecurity;
        private bool _doFinalize;
        private bool _openInViewer;
        private string _targetFilename;
        private ConversionSettings _settings;
        private ConverterFileType _outputFormat;
        /// <summary>
        /// The number of exported files to expect. It is set to 1 on every run, and
        /// FinalizeOperation uses it to build image file names.
        /// </summary>
        private int _numOutputFiles;

        const int NUM_POST_PROCESSING_STEPS = 8;
        const int NUM_POST_PROCESSING_STEPS_EXPORT = 3;

        public ProcessAndSaveDistillerDocOperation(string targetFilename, ILogger log,
            ADistilleryDoc doc, ConversionSettings settings,
            bool openInViewer, bool applySecurity,
            bool doFinalize, ConverterFileType fileType)
            : base(log, "Distillery.ProcessAndSaveDistillerDocOperation", Mirilix.Plugin.Localization.CoreLoc.Translated.ProgressTitleFileProgress)
        {
            this._targetFilename = targetFilename;
            this._doc = doc;
            this._settings = settings;
            this._outputFormat = fileType;
            this._applySecurity = applySecurity;
            this._doFinalize = doFinalize;
            this._openInViewer = openInViewer;
        }

        /// <summary>
        /// Sizes the progress steps: 8 for PDF output and 3 for any other format.
        /// </summary>
        public override int NumOperationSteps
        {
            get
            {
                return this._outputFormat != ConverterFileType.PDF
                    ? NUM_POST_PROCESSING_STEPS_EXPORT
                    : NUM_POST_PROCESSING_STEPS;
            }
        }

        /// <summary>
        /// Failures come back as result codes, not exceptions. A DistilleryException returns its
        /// own Result and any other exception returns UnknownConversionError. Log.End runs on every
        /// exit path.
        /// </summary>
        public override DistilleryResult PerformOperation(
            Mirilix.Core.Utilities.GUI.IProgressCallback callback)
        {
            try
            {
                _numOutputFiles = 1;

                // Post-processing and copying both work on the temporary file, so it is written
                // first if needed.
                if (!_doc.WasWrittenToTemp)
                {
                    _doc.WriteTemporaryFile();
                }

                string password = _doc.Password;

                if (!File.Exists(_doc.TemporaryFilename))
                {
                    Log.Log(null, "Temp file does not exist at " + _doc.TemporaryFilename);
                    return DistilleryResult.UnknownConversionError;
                }

                // Before we do anything else, check security.
                if (_applySecurity)
                {
                    Util.ValidateRegistration(Log);
                }

                Util.ProgressBarSetText(callback, Mirilix.Plugin.Localization.CoreLoc.Translated.ProgressTitlePostprocessing);
                _doc.DoPostprocessing(callback);

                // Checked after post-processing, using the document's password and whether the
                // mode is Overwrite.
                if (!Util.IsAccessPermittedToPdf(_doc.Password, _targetFilename, _settings.AppendMode == ConverterAppendMode.Overwrite))
                {
                    Log.Log(null, "Permission denied for file " + _targetFilename);
                    return DistilleryResult.PdfPermissionsError;
                }

                Util.ProgressBarSetText(callback, Mirilix.Plugin.Localization.CoreLoc.Translated.ProgressTitleMovingFile);
                if (_doFinalize)
                {
                    // Three cases. If the target exists and the mode is Overwrite, it is deleted
                    // and then replaced by the temp file, and a failed delete returns
                    // UnableToOverwrite. If the mode is Overwrite or the target is absent, the
                    // temp file is copied over it. Otherwise the target exists in an append or
                    // prepend mode, and AppendPrepend merges the temp file into it.
                    bool appendFile = File.Exists(_targetFilename);

                    if (appendFile && _settings.AppendMode == ConverterAppendMode.Overwrite)
                    {
                        if (!Util.Delete(_targetFilename))
                        {
                            return DistilleryResult.UnableToOverwrite;
                        }
                        File.Copy(_doc.TemporaryFilename, _targetFilename, true);
                    }
                    else if (_settings.AppendMode == ConverterAppendMode.Overwrite || !appendFile)
                    {
                        File.Copy(_doc.TemporaryFilename, _targetFilename, true);
                    }
                    else if (!Util.AppendPrepend(_settings.AppendMode, _targetFilename, _doc.TemporaryFilename, _doc.Password))
                    {
                        return DistilleryResult.ErrorFinalizingPdf;
                    }

                    // The document is closed before its temp file is deleted. The delete's result
                    // is ignored, so a leftover temp file does not fail the step. Without
                    // finalization the temp file is kept and becomes the output FinalizeOperation
                    // checks.
                    _doc.Close();
                    Util.Delete(_doc.TemporaryFilename);
                }

                Util.ProgressBarSetText(callback, Mirilix.Plugin.Localization.CoreLoc.Translated.ProgressTitleDone);
                return DistilleryResult.Success;
            }
            catch (DistilleryException distilleryException)
            {
                Log.Err(null, null, distilleryException);
                return distilleryException.Result;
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
        /// The log line joins the operation name, target, temp name, finalize flag and append mode,
        /// separated by commas.
        /// </summary>
        public override string LogParams
        {
            get
            {
                return OperationName + " " + this._targetFilename + ", " +
                    this._doc.TemporaryFilename + ", " + this._doFinalize.ToString() + ", " +
                    this._settings.AppendMode.ToString();
            }
        }

        public override DistilleryResult InitializeOperation()
        {
            // A null or empty name is rejected; a name of only whitespace passes.
            if (String.IsNullOrEmpty(_targetFilename))
            {
                return Util.LogDistilleryError(Log, DistilleryResult.BadTargetFilename);
            }

            return DistilleryResult.Success;
        }

        /// <summary>
        /// For image formats the output counts as present only if every expected exported file
        /// exists. An empty name list therefore counts as present.
        /// </summary>
        private bool DoesOutputExist(string filename)
        {
            if (!Util.IsImageFormat(this._outputFormat))
            {
                return File.Exists(filename);
            }

            // workaround for one output pdf containing multiple images
            return !Util.GetFilenamesForExportedImages(filename, _numOutputFiles)
              .Any(exportedImage => !File.Exists(exportedImage));
        }

        /// <summary>
        /// Errors and Canceled pass through after logging. A success is checked again against the
        /// file system before it is reported.
        /// </summary>
        public override DistilleryResult FinalizeOperation(DistilleryResult result)
        {
            // Just log the error and keep that to return as the final result,
            // since the operation finished before we called FinalizeOperation()
            if (DistilleryException.IsError(result) || result == DistilleryResult.Canceled)
            {
                return Util.LogDistilleryError(Log, result);
            }

            // The output is the target after finalization and the temp file otherwise.
            var outputPath = _doFinalize ? _targetFilename : _doc.TemporaryFilename;
            if (!DoesOutputExist(outputPath))
            {
                return Util.LogDistilleryError(Log, DistilleryResult.ErrorFinalizingPdf);
            }

            if (_openInViewer)
            {
                // For image exports only the first exported file is opened. The viewer's result
                // becomes the operation's result.
                var pathToOpen = Util.IsImageFormat(this._outputFormat)
                    ? Util.GetFilenamesForExportedImages(outputPath, _numOutputFiles)[0]
                    : outputPath;

                return Util.OpenInViewer(Log, pathToOpen);
            }

            return DistilleryResult.Success;
        }
    }
}
