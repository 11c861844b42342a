/*
 * Joins the temporary PDFs that the documents of a batch have already written into one target
 * file, as the last step of a multi-document save. The documents are opened in order of their
 * temporary file path. An existing target is then either deleted or copied and placed before or
 * after them, according to the append mode. The joined result is saved with the configured PDF
 * version, every opened part is released and each source document is closed. FinalizeOperation
 * then checks that the output exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.GUI;
using SelviDex.Interfaces;
using Mirilix.Plugin.Localization;


namespace Mirilix.DistilleryMS
{
    /// <summary>
    /// This class encapsulates taking multiple ADistilleryDocs which are supposed to grouped together
    /// into one file, and then marries them back together.
    /// 
    /// Not all file types support being converted correctly to a single PDF, excel only
    /// supports a worksheet per PDF.
    /// </summary>
    class FinalizeBatchConversionOperation : ADistilleryOperation
    {
        private List<ADistilleryDoc> _distilleryDocs;
        private ConversionSettings _settings;
        private string _targetFilename;
        /// <summary>
        /// Derived from the extension of the target name and used only to decide how
        /// DoesOutputExist checks the result.
        /// </summary>
        private ConverterFileType _outputFileType;
        /// <summary>
        /// Fixed at 1, so an image-format target is expected to produce a single exported file
        /// name.
        /// </summary>
        private int _numOutputFiles;

        public FinalizeBatchConversionOperation(
            ILogger log,
            string targetFilename,
            List<ADistilleryDoc> distilleryDocs,
            ConversionSettings settings)
            : base(log, "Distillery.FinalizeBatchConversionOperation",
            CoreLoc.Translated.ProgressTitleFinalizingBatchConversion)
        {
            _distilleryDocs = distilleryDocs;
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
        /// One step for each document opened, one for concatenation and one for saving. For
        /// example, 3 documents give 5 steps. Opening an existing target does not advance the bar.
        /// </summary>
        public override int NumOperationSteps
        {
            get { return _distilleryDocs.Count() + 2; }
        }

        public override DistilleryResult PerformOperation(IProgressCallback callback)
        {
            // Sorting by temporary path, not by the order in which the documents were added, sets
            // the page order of the joined file.
            var pdfsToJoin = _distilleryDocs
                .OrderBy(doc => doc.TemporaryFilename)
                .Select(doc =>
                {
                    var pdf = new PdfHelper(doc.TemporaryFilename);
                    pdf.Open("");
                    Util.ProgressBarInc(callback);
                    return pdf;
                })
                .ToList();

            if (File.Exists(_targetFilename))
            {
                if (_settings.AppendMode == ConverterAppendMode.Overwrite)
                {
                    // If the delete fails, the method returns UnableToOverwrite at once and
                    // nothing is joined.
                    if (!Util.Delete(_targetFilename))
                    {
                        return DistilleryResult.UnableToOverwrite;
                    }
                }
                else
                {
                    //append to the document
                    // Joined from a temporary copy, as every part is: a part's file is still read
                    // while the join is saved over the target, and Release deletes it.
                    var existingCopy = Path.GetTempFileName();
                    File.Copy(_targetFilename, existingCopy, true);
                    var existingDoc = new PdfHelper(existingCopy);
                    existingDoc.Open("");
                    // Any append mode other than Overwrite and Prepend puts the existing pages
                    // after the new ones.
                    if (_settings.AppendMode == ConverterAppendMode.Prepend)
                    {
                        pdfsToJoin.Insert(0, existingDoc);
                    }
                    else
                    {
                        //append to the end of the doc
                        pdfsToJoin.Add(existingDoc);
                    }
                }
            }

            var docConcatenated = Util.ConcatenatePdfs(pdfsToJoin);
            Util.ProgressBarInc(callback);

            // Saved with the version from the settings, whatever version each part was closed with
            // during its own postprocessing.
            docConcatenated.Save(_settings.PDFVersion, _targetFilename);
            Util.ProgressBarInc(callback);

            foreach (var doc in pdfsToJoin)
            {
                doc.Release();
            }

            foreach (var doc in _distilleryDocs)
            {
                // ADistilleryDoc's own Close does nothing, so any cleanup here depends on the
                // document type's override.
                doc.Close();
            }

            return DistilleryResult.Success;
        }

        public override DistilleryResult InitializeOperation()
        {
            return DistilleryResult.Success;
        }

        /// <summary>
        /// True when the single PDF exists, or, for image formats, when every expected exported
        /// file exists.
        /// </summary>
        private bool DoesOutputExist(string filename)
        {
            if (!Util.IsImageFormat(_outputFileType))
            {
                return File.Exists(filename);
            }
            else
            {
                //write each file that should be written
                var filenames = Util.GetFilenamesForExportedImages(filename, _numOutputFiles);
                return !filenames.Any(exportedImage => !File.Exists(exportedImage));
            }
        }

        public override DistilleryResult FinalizeOperation(DistilleryResult result)
        {
            // Errors and cancellation are passed to Util.LogDistilleryError, and its return value
            // becomes the result of the operation.
            if (DistilleryException.IsError(result) || result == DistilleryResult.Canceled)
            {
                return Util.LogDistilleryError(Log, result);
            }

            // A success from PerformOperation is still turned into ErrorFinalizingPdf when the
            // output is not found.
            if (!DoesOutputExist(_targetFilename))
            {
                return Util.LogDistilleryError(Log, DistilleryResult.ErrorFinalizingPdf);
            }

            return DistilleryResult.Success;
        }
    }
}
