/*
 * Converts an Excel workbook into PDF pages for a distillery publishing job. A constructor takes
 * either a workbook path or a native document object. PerformOperation first makes sure the
 * BBPrint process in the current session responds, and restarts it from a registry-located install
 * folder if it does not. It then builds conversion settings from the plugin's global flags,
 * registers a DistilleryExcelDoc on the shared PubDoc and walks its pages. For each page it
 * applies any batch stamps, hands the page to the plugin and advances PubDoc.PageOffset, which
 * also drives progress.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Plugin.Localization;
using SelviDex;
using SelviDex.Batch;
using SelviDex.Interfaces;
using Microsoft.Office.Interop.Excel;
using Word=Microsoft.Office.Interop.Word;

namespace Mirilix.DistilleryMS.Excel
{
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
        /// Path-based constructor: the named file is converted directly and no native document is
        /// kept, so PageSetup can only come from the setup argument.
        /// </summary>
        public CreateExcelDocOperation(ILogger logger, PubDoc pubDoc, APlugin plugin, JobOpts jobOpts, string filename, SheetSelection selection = null, APageSetup setup = null, List<BatchStampModel> stamps = null, Microsoft.Office.Interop.Excel.Application excelApplication = null) : base(logger, "Distillery.CreateExcelDocOperation", CoreLoc.Translated.ProgressTitleCreatingPdf)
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
        /// Document-based constructor: the workbook path stays null, so PerformOperation asks the
        /// native document for a temp file, and fileName is passed through to DistilleryExcelDoc.
        /// </summary>
        public CreateExcelDocOperation(ILogger logger, PubDoc pubDoc, APlugin plugin, JobOpts jobOpts, ANativeDoc doc, SheetSelection selection=null, APageSetup setup = null, List<BatchStampModel> stamps = null, string fileName = null) : base(logger, "Distillery.CreateExcelDocOperation", CoreLoc.Translated.ProgressTitleCreatingPdf)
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
            get { return string.Empty; }
        }
        public override int NumOperationSteps => 100;

        /// <summary>
        /// An explicit setup wins, then the native document's setup, and null results when neither
        /// exists.
        /// </summary>
        private APageSetup PageSetup
        {
            get
            {
                if (_pageSetup != null)
                    return _pageSetup;

                if (_nativeDoc == null)
                    return null;

                return _nativeDoc.PageSetup;
            }
        }


        public override DistilleryResult PerformOperation(IProgressCallback callback)
        {
            // A failed restart is only logged, and conversion goes on regardless.
            if (!IsPrinterResponding())
            {
                if (!PrinterRestart())
                    Log.Log("Distillery.CreateExcelDocOperation", "Unable to communicate with printer Mirilix PDF");
            }

            // The output PDF name reuses PubDoc's temp PostScript name with ".pdf" appended.
            var tempFilename = _pubDoc.GetTempPsFileName() + ".pdf";

            // With the document constructor the path is null, so _nativeDoc must be non-null here.
            string filename = _excelDocFilename ?? _nativeDoc.CreateTempFile(_pubDoc);

            bool transferDocInfo = _plugin.GlobalConversionSettings.GetBool("TransferFileProperties");
            bool transferHyperlinks = _plugin.GlobalConversionSettings.GetBool("TransferHyperlinks");
            bool transferFormFields = _plugin.GlobalConversionSettings.GetBool("TransferFormFields");
            bool transferHyperlinkBookmarks = _plugin.GlobalConversionSettings.GetBool("TransferHyperlinkBookmarks");
            bool transferBookmarks = _plugin.GlobalConversionSettings.GetBool("TransferBookmarks");

            var conversionSettings = new ConversionSettings(_plugin.GlobalConversionSettings.AppName, _jobOptions, PageSetup, transferDocInfo, transferHyperlinks, transferFormFields, transferBookmarks, false, false, transferHyperlinkBookmarks, 0);
            var distilleryDoc = new DistilleryExcelDoc(tempFilename, filename, conversionSettings, _selection, _fileName);


            // The first converted document creates the collection, and later operations on the
            // same PubDoc append to it.
            if (_pubDoc.DistilleryDocs == null)
                _pubDoc.DistilleryDocs = new DistilleryDocuments(distilleryDoc);
            else
                _pubDoc.DistilleryDocs.AddDoc(distilleryDoc);

            if (callback != null)
                callback.SetText(CoreLoc.Translated.ProgressTitleConvertingFile);

            // Resetting to zero makes stamp placement and progress count from this document's
            // first page.
            _pubDoc.PageOffset = 0;

            var numPages = distilleryDoc.NumPages;
            foreach (var page in distilleryDoc.Pages)
            {
                if (_batchStamps != null)
                {
                    // Stamp X and Y are multiplied by 72 to give points from inches, and opacity
                    // and scale are divided by 100, so an opacity of 50 becomes 0.5. Every stamp
                    // is added at the current PageOffset.
                    _batchStamps.ForEach(stamp => distilleryDoc.DoAddStamp(stamp.FileName, _pubDoc.PageOffset, (float)stamp.X * 72f, (float)stamp.Y * 72f, (stamp.Opacity / 100f), stamp.BlendMode, stamp.Rotation, (stamp.Scale / 100f)));
                }
                _plugin.OnAddPageStub(_pubDoc, page, false);
                _pubDoc.PageOffset++;

                // For page 3 of 12 the step is 100 * 3/12 = 25, which fits NumOperationSteps of
                // 100. With zero pages the loop never runs, so no division by zero occurs.
                if (callback != null)
                    callback.StepTo(100*((double)_pubDoc.PageOffset/(double)numPages));
            }

            return DistilleryResult.Success;
        }

        public override DistilleryResult InitializeOperation()
        {
            return DistilleryResult.Success;
        }


        public override DistilleryResult FinalizeOperation(DistilleryResult result)
        {
            // No cleanup here
            return result;
        }

        private bool PrinterRestart()
        {
            var registry = BBRegistryFactory.GetRegistry();

            // The registry key path embeds the brand's product year.
            var key = "Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Brewery\\V45";

            try
            {
                var localMachine = registry.LocalMachine;
                IBBRegistryKey regKey = localMachine.OpenSubKey(key);
                if (regKey != null)
                {
                    // A missing InstallFolder value yields just "\BBPrint.exe". If that start
                    // fails, the catch returns false.
                    var path = regKey.GetValue("InstallFolder")?.ToString() + "\\BBPrint.exe";

                    regKey.Close();

                    var process = new Process()
                    {
                        StartInfo = { FileName = path, Arguments = "-r" }
                    };
                    process.Start();
                    // Responding is read immediately after Start, and that value is the result.
                    return process.Responding;
                }
            }
            catch (Exception)
            {
                return false;
            }
            // A missing registry key also reports failure.
            return false;
        }

        private bool IsPrinterResponding()
        {
            try
            {
                int currentSessionId;
                using (var currentProcess = Process.GetCurrentProcess())
                    currentSessionId = currentProcess.SessionId;

                // Only BBPrint processes in this process's session count, and the first match's
                // Responding state is returned.
                var processes = Process.GetProcessesByName("BBPrint");
                try
                {
                    foreach (var process in processes)
                    {
                        if (process.ProcessName == "BBPrint" && process.SessionId == currentSessionId)
                        {
                            return process.Responding;
                        }
                    }
                }
                finally
                {
                    // Every handle is disposed, including on the early return inside the loop.
                    foreach (var process in processes)
                        process.Dispose();
                }
            }
            catch (Exception)
            {
                // Any exception counts as not responding, which triggers a restart attempt.
                return false;
            }

            return false;
        }

    }
}
