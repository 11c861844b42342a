/*
 * Converts a Word document into a distillery document for a PubDoc and then registers its pages
 * one by one. The source is either a file path or an ANativeDoc that is copied to a temporary
 * file, converted and then deleted. PerformOperation reads the plugin's global conversion settings
 * into a ConversionSettings and builds a DistilleryWordDoc from it and the page ranges. It
 * attaches that document to the PubDoc's DistilleryDocs, then walks its pages, applying every
 * batch stamp and calling the plugin's OnAddPageStub for each. PubDoc.PageOffset is shared state:
 * reset to 0 and advanced per page, it serves both as the page index for stamps and as the
 * progress count.
 */
using System.Collections.Generic;

using Mirilix.Core.Logger;
using Mirilix.Core.Utilities.GUI;
using Mirilix.DistilleryMS;
using Mirilix.Plugin.Localization;
using SelviDex;
using SelviDex.Batch;
using SelviDex.Interfaces;

namespace Mirilix.Distillery.Word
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
		private string _filenameBookmark;

		/// <summary>
		/// Value of the "PrintMarkup" setting that turns markup off; any other value makes the
		/// conversion include markup.
		/// </summary>
		private const int HIDE_MARKUP = 2;

		/// <summary>
		/// Takes the source as a file path and leaves _nativeDoc null.
		/// </summary>
		public CreateWordDocOperation(ILogger logger, PubDoc pubDoc, APlugin plugin, JobOpts jobOpts,
			PageRangeSetting ranges, string wordDoc = null, List<BatchStampModel> stamps = null,
			APageSetup setup = null, string inputWordFilename = "")
			: base(logger, "Distillery.GenerateDistilleryDocOperation",
				CoreLoc.Translated.ProgressTitleCreatingPdf)
		{
			_pubDoc = pubDoc;
			_plugin = plugin;
			_jobOptions = jobOpts;

			_ranges = ranges;
			_nativeDoc = null;
			_wordDocFilename = wordDoc;
			_batchStamps = stamps;
			_pageSetup = setup;
			_filenameBookmark = inputWordFilename;
		}

		/// <summary>
		/// Takes the source as an open ANativeDoc; clearing _wordDocFilename makes PerformOperation
		/// take the native path.
		/// </summary>
		public CreateWordDocOperation(ILogger logger, PubDoc pubDoc, APlugin plugin, JobOpts jobOpts,
			PageRangeSetting ranges, ANativeDoc doc,
			List<BatchStampModel> stamps = null, APageSetup setup = null, string inputWordFilename = "")
			: base(logger, "Distillery.GenerateDistilleryDocOperation",
				CoreLoc.Translated.ProgressTitleCreatingPdf)
		{
			_pubDoc = pubDoc;
			_plugin = plugin;
			_jobOptions = jobOpts;

			_ranges = ranges;
			_nativeDoc = doc;
			_wordDocFilename = null;
			_batchStamps = stamps;
			_pageSetup = setup;
			_filenameBookmark = inputWordFilename;
		}

		public override string LogParams
		{
			get { return string.Empty; }
		}

		public override int NumOperationSteps
		{
			// Matches the percentage scale passed to StepTo in PerformOperation.
			get { return 100; }
		}

		private APageSetup PageSetup
		{
			get
			{
				// An explicitly supplied page setup takes precedence over the native document's;
				// with neither, null goes into ConversionSettings.
				if (_pageSetup != null)
					return _pageSetup;

				if (_nativeDoc == null)
					return null;

				return _nativeDoc.PageSetup;
			}
		}

		public override DistilleryResult PerformOperation(IProgressCallback callback)
		{
			// An empty filename selects the native path, which writes a temp copy that this method
			// creates and later deletes.
			var useNative = string.IsNullOrEmpty(_wordDocFilename);
			var outputFilename = _pubDoc.GetTempPsFileName() + ".pdf";
			var docFilename = useNative ? _nativeDoc.CreateTempFile(_pubDoc) : _wordDocFilename;
			var printMarkup = _plugin.GlobalConversionSettings.GetInt("PrintMarkup");
			var transferBookmarks = _plugin.GlobalConversionSettings.GetBool("TransferBookmarks");
			var transferWordBookmarks = _plugin.GlobalConversionSettings.GetBool("TransferWordBookmarks");
			var transferWordHeadings = _plugin.GlobalConversionSettings.GetBool("TransferWordHeadings");
			var transferHyperlinks = _plugin.GlobalConversionSettings.GetBool("TransferHyperlinks");

			var transferFormFields = _plugin.GlobalConversionSettings.GetBool("TransferFormFields");

			var transferFileProperties = _plugin.GlobalConversionSettings.GetBool("TransferFileProperties");
			// The stored setting is raised by one before it is handed to ConversionSettings.
			var bookmarkHeadingLevel = _plugin.GlobalConversionSettings.GetInt("BookmarksHeading") + 1;
			var conversionSettings = new ConversionSettings(_plugin.GlobalConversionSettings.AppName,
				_jobOptions, PageSetup,
				transferFileProperties, transferHyperlinks, transferFormFields,
				transferBookmarks, transferWordBookmarks, transferWordHeadings, false, bookmarkHeadingLevel);

			DistilleryWordDoc distilleryDoc;
			try
			{
				distilleryDoc = new DistilleryWordDoc(outputFilename, docFilename, conversionSettings, _ranges, !(printMarkup == HIDE_MARKUP),
					_filenameBookmark, _nativeDoc?.FullName);
			}
			finally
			{
				if (useNative)
				{
					// The temp copy is deleted once DistilleryWordDoc has been built from it, also
					// when that fails, and only when this operation created it.
					Util.Delete(docFilename);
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
			// Restarting at 0 means the first page of this document is stamped with offset 0, the
			// second with 1, and so on.
			_pubDoc.PageOffset = 0;
			var numPages = distilleryDoc.NumPages;
			foreach (var pageRef in distilleryDoc.Pages)
			{
				if (_batchStamps != null)
				{
					_batchStamps.ForEach(stamp =>
					{
						distilleryDoc.DoAddStamp(stamp.FileName, _pubDoc.PageOffset, (float)stamp.X *
							// x is inches this convert to points
							72,
							(float)stamp.Y *
							// y is inches this convert to points
							72,
							(stamp.Opacity) / 100f, //percentage > 0 to 1 i.e 100% -> 1
							stamp.BlendMode,
							(float)stamp.Rotation,
							(stamp.Scale) / 100f //percentage > 0 to 1 i.e 100% -> 1
						);
					});
				}
				_plugin.OnAddPageStub(_pubDoc, pageRef, false);
				// Advancing after the stamps and the stub call keeps every stamp on the page
				// currently being registered.
				_pubDoc.PageOffset += 1;
				if (callback != null)
				{
					// With 4 pages the progress steps to 25, 50, 75 and 100; an empty document
					// skips the loop, so a numPages of 0 is never divided by.
					callback.StepTo(100.0 * _pubDoc.PageOffset / numPages);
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
