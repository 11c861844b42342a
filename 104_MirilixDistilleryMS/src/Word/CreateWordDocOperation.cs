/*
 * Converts a Word document to PDF as a progress-reporting operation and registers each resulting
 * page with the plugin. The shorter constructors fill unused arguments with null and chain to the
 * full one. PerformOperation takes the Word file either from the given path or from a temporary
 * copy of the native document. It reads the transfer flags from the plugin's global settings and
 * builds a DistilleryWordDoc. It attaches that document to the PubDoc, applies settings, and then
 * walks the pages. For each page it stamps the page, adds a page stub and advances the PubDoc's
 * PageOffset and the progress bar.
 */
using System.Collections.Generic;

using Mirilix.Core.Logger;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Plugin.Localization;
using SelviDex;
using SelviDex.Batch;

namespace Mirilix.DistilleryMS.Word
{
    public class CreateWordDocOperation : ADistilleryOperation
    {
        private PubDoc _pubDoc;
        private ANativeDoc _nativeDoc;
        private APlugin _plugin;
        private JobOpts _jobOptions;
        private PageRangeSetting _ranges;
        private string _wordDocFilename;
        private List<BatchStampModel> _batchStamps;
        private APageSetup _pageSetup;
        private WordAppSettings _wordAppSettings;

        /// <summary>
        /// Works from a Word file on disk with no native document. A null or empty file name here
        /// leads to a failure in PerformOperation, because the temp-file branch needs _nativeDoc.
        /// </summary>
        public CreateWordDocOperation(ILogger logger, PubDoc pubDoc, APlugin plugin, JobOpts jobOpts,
            PageRangeSetting ranges, string wordDoc, List<BatchStampModel> stamps, APageSetup setup)
          : this(logger, pubDoc, plugin, jobOpts, ranges, null, wordDoc, stamps, setup, null)
        {
        }

        public CreateWordDocOperation(ILogger logger, PubDoc pubDoc, APlugin plugin, JobOpts jobOpts,
            PageRangeSetting ranges, ANativeDoc doc, List<BatchStampModel> stamps, APageSetup setup)
            : this(logger, pubDoc, plugin, jobOpts, ranges, doc, null, stamps, setup, null)
        {

        }

        /// <summary>
        /// Has no stamps and no explicit page setup, so PageSetup falls back to the native
        /// document's setup.
        /// </summary>
        public CreateWordDocOperation(ILogger logger, PubDoc pubDoc, APlugin plugin, JobOpts jobOpts,
            PageRangeSetting ranges, ANativeDoc doc, WordAppSettings wordAppSettings)
            : this(logger, pubDoc, plugin, jobOpts, ranges, doc, null, null, null, wordAppSettings)
        {

        }

        public CreateWordDocOperation(ILogger logger, PubDoc pubDoc, APlugin plugin, JobOpts jobOpts,
            PageRangeSetting ranges, ANativeDoc doc, string wordDoc, List<BatchStampModel> stamps, APageSetup setup,
            WordAppSettings wordAppSettings)
            : base(logger, "Distillery.GenerateDistilleryDocOperation", CoreLoc.Translated.ProgressTitleCreatingPdf)
        {
            _pubDoc = pubDoc;
            _plugin = plugin;
            _jobOptions = jobOpts;
            _ranges = ranges;
            _nativeDoc = doc;
            _wordDocFilename = wordDoc;
            _batchStamps = stamps;
            _pageSetup = setup;
            _wordAppSettings = wordAppSettings;
        }

        public override string LogParams
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Progress is reported as a percentage, so StepTo values run from 0 to this 100.
        /// </summary>
        public override int NumOperationSteps
        {
            get { return 100; }
        }

        /// <summary>
        /// An explicitly supplied setup takes priority. Otherwise the native document's setup is
        /// used, and the result is null when neither exists.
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
            // With no Word file name, a temp copy is made from _nativeDoc, which must then be
            // non-null.
            var useTempWordDoc = string.IsNullOrEmpty(_wordDocFilename);
            var pathPdf = _pubDoc.GetTempPsFileName() + ".pdf";

            // Get word file name
            var pathWord = useTempWordDoc ? _nativeDoc.CreateTempFile(_pubDoc) : _wordDocFilename;

            // Retrieve the settings of the document
            var printMarkup = _plugin.GlobalConversionSettings.GetInt("PrintMarkup");
            var addBookmarks = _plugin.GlobalConversionSettings.GetBool("TransferBookmarks");
            var addWordBookmarks = _plugin.GlobalConversionSettings.GetBool("TransferWordBookmarks");
            var addWordHeadings = _plugin.GlobalConversionSettings.GetBool("TransferWordHeadings");
            var addHyperlinks = _plugin.GlobalConversionSettings.GetBool("TransferHyperlinks");
            var transferFormFields = _plugin.GlobalConversionSettings.GetBool("TransferFormFields");
            var transferFileProperties = _plugin.GlobalConversionSettings.GetBool("TransferFileProperties");
            // The setting is stored one lower than the level passed on, so a stored 2 gives a
            // maximum heading level of 3.
            var maxHeadingLevel = _plugin.GlobalConversionSettings.GetInt("BookmarksHeading") + 1;

            // Create Conversion Settings
            var conversionSettings = new ConversionSettings(_plugin.GlobalConversionSettings.AppName,
                _jobOptions, PageSetup, transferFileProperties, addHyperlinks, transferFormFields, addBookmarks, addWordBookmarks, addWordHeadings, false, maxHeadingLevel);

            // Create Document
            var distilleryDoc = new DistilleryWordDoc(pathPdf, pathWord, conversionSettings, _ranges, printMarkup, _nativeDoc?.FullName, _wordAppSettings);

            // Add DistilleryDoc
            if (_pubDoc.DistilleryDocs == null)
                _pubDoc.DistilleryDocs = new DistilleryDocuments(distilleryDoc);
            else
                _pubDoc.DistilleryDocs.AddDoc(distilleryDoc);

            // These four steps run before the temp Word file is deleted below, so they execute
            // while that file still exists on disk.
            distilleryDoc.ApplyWordSettings();
            distilleryDoc.ApplyPageSettings();
            distilleryDoc.AddContentControls();
            distilleryDoc.AddLegacyForms();

            if (useTempWordDoc == true)
            {
                // Only the temporary copy is removed; a Word file supplied by the caller is left
                // in place.
                Util.Delete(pathWord);
            }

            // And go!
            if (callback != null)
                callback.SetText(CoreLoc.Translated.ProgressTitleConvertingFile);

            // PageOffset serves as the zero-based index of the current page for stamps, and it is
            // bumped after each stub. With 4 pages, progress goes 25, 50, 75, 100.
            _pubDoc.PageOffset = 0;

            int numPages = distilleryDoc.NumPages;
            for (int i = 1; i <= numPages; ++i)
            {
                if (_batchStamps != null)
                {
                    _batchStamps.ForEach(stamp =>
                    {
                        // Stamp X and Y are multiplied by 72, while opacity and scale are
                        // percentages turned into fractions. For example, Opacity 50 becomes 0.5
                        // and Scale 100 becomes 1.0.
                        distilleryDoc.DoAddStamp(stamp.FileName, _pubDoc.PageOffset, (float)stamp.X * 72f, (float)stamp.Y * 72f, stamp.Opacity / 100f,
                            stamp.BlendMode, (float)stamp.Rotation, stamp.Scale / 100f);
                    });
                }

                // Each page stub is labelled with its one-based page number as text.
                _plugin.OnAddPageStub(_pubDoc, $"{i}", false);
                ++_pubDoc.PageOffset;

                if (callback != null)
                    callback.StepTo(100d * ((double)_pubDoc.PageOffset / (double)numPages));
            }

            return DistilleryResult.Success;
        }

        /// <summary>
        /// Nothing is prepared ahead of PerformOperation, and FinalizeOperation hands back the
        /// result unchanged.
        /// </summary>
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
