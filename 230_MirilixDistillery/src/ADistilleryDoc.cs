using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

using Aspose.Pdf;

using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.GUI;
using Mirilix.DistilleryMS;



using Mirilix.Core.Utilities.Dependencies;
using SelviDex.Interfaces;
using Mirilix.Plugin.Localization;
using Mirilix.Core.Entitlement;
namespace Mirilix.Distillery
{
	/// <summary>
	/// Base for one source document: it converts to a temporary PDF at the path given to the
	/// constructor, queues attachments, stamps and signatures, and applies them together in
	/// DoPostprocessing.
	/// </summary>
	public abstract class ADistilleryDoc : IDistilleryDoc
	{
		#region Members
		/// <summary>
		/// Shared by every instance. Each constructor that opens the log adds one, and the finalizer
		/// of that instance takes one away. The log is closed only when the count reaches zero.
		/// </summary>
		public static int _log_reference_count = 0;
		protected static ILogger _log = new DiskLogger();
		internal static ILogger Log {
			get {
				return _log;
			}
		}

		private string _pathTempFile;
		protected ConversionSettings _settings;

		private bool _wasWrittenToTemp;
		private bool _countsLogReference = false;

		/// <summary>
		/// Pairs collected by subclasses. DoPostprocessing turns them into bookmarks under a
		/// "Hyperlinks" entry.
		/// </summary>
		protected List<Tuple<string, string>> _hyperlinksToBookmark = new List<Tuple<string, string>>();

		#region items to add after the file has been converted to a temp pdf
		private List<FileAttachmentItem> _fileAttachments;
		private List<StampItem> _stamps;
		private List<DigSigItem> _signatures;
		#endregion

		protected bool _hasImages = false;
		protected bool _hasExternalHyperlinks = false;
		#endregion Members

		#region Properties

		/// <summary>
		/// return the custom properties of this document to be transfered into the output PDF.  The base implementation
		/// returns an empty list
		/// </summary>
		protected virtual List<Tuple<string, string>> CustomProperties {
			get {
				List<Tuple<string, string>> props = new List<Tuple<string, string>>();
				return props;
			}
		}

		/// <summary>
		/// Written into the log header. Falls back to "No Version" if the assembly version cannot
		/// be read.
		/// </summary>
		private string Version {
			get {
				string sVersion = "No Version";
				try {
					sVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
				}
				catch (Exception) {
				}
				return sVersion;
			}
		}
		#endregion Properties

		#region Construct-destruct
		public ADistilleryDoc(string filepath, ConversionSettings conversionSettings) {
			_pathTempFile = filepath;
			_wasWrittenToTemp = false;
			_fileAttachments = null;
			_settings = conversionSettings;

			//open the distillery log
			try {
				// The shared log is closed and reopened on every construction, so each new
				// document reopens the same log file.
				_log.Close();
				UtilitiesFactory.Worker.OpenLog(Log, "Brewery2.log", UtilitiesFactory.Worker.GetBrand().BrewProducer + " dll:" + Version, false);
				System.Threading.Interlocked.Increment(ref _log_reference_count);
				_countsLogReference = true;
			}
			catch (Exception) {
			}
		}

		/// <summary>
		/// Finalizers run on the garbage collector's schedule, so the shared log stays open until
		/// the last counted instance has been collected.
		/// </summary>
		~ADistilleryDoc() {
			//close the distillery log
			try {
				if (_countsLogReference && System.Threading.Interlocked.Decrement(ref _log_reference_count) == 0) {
					_log.Close();
				}
			}
			catch (Exception) {
			}
		}
		#endregion Construct-destruct

		#region Methods

		public bool WasWrittenToTemp {
			get {
				return _wasWrittenToTemp;
			}
		}

		/// <summary>
		/// Writes only once. The flag is set only when WriteAsPdf returns true, so a failed write
		/// is tried again on the next call.
		/// </summary>
		public void WriteTemporaryFile() {
			if (!_wasWrittenToTemp) {
				if (WriteAsPdf(_pathTempFile)) {
					_wasWrittenToTemp = true;
				}
			}
		}

		public abstract bool WriteAsPdf(string pathDest);
		public abstract Document GenerateAsposePdf();

		protected virtual bool BlackAndWhite {
			get {
				return false;
			}
		}

		/// <summary>
		/// Write out the final pdf file
		/// </summary>
		public int DoSaveAs(IWin32Window owner, string fileName, string appName, bool readOpenInViewer, bool silent, bool applySecurity, bool finalize = true) {
			ConverterFileType fileType = Util.GetFileType(fileName);
			return this.DoSaveAs(owner, fileName, appName, readOpenInViewer, silent, applySecurity, finalize, fileType);
		}

		public int DoSaveAs(IWin32Window owner, string fileName, string appName, bool readOpenInViewer, bool silent, bool applySecurity, bool finalize, ConverterFileType fileType) {
			ProcessAndSaveDistillerDocOperation op = new ProcessAndSaveDistillerDocOperation(fileName, Log, this, _settings, readOpenInViewer, applySecurity, finalize, fileType);
			return op.Run(owner, silent);
		}

		/// <summary>
		/// A permissions password takes precedence over an owner password. When neither is set,
		/// this is an empty string.
		/// </summary>
		internal string Password {
			get {
				if (!string.IsNullOrEmpty(_settings.PermissionsPassword)) {
					return _settings.PermissionsPassword;
				}
				if (!string.IsNullOrEmpty(_settings.OwnerPassword)) {
					return _settings.OwnerPassword;
				}
				return "";
			}
		}

		#region post processing
		/// <summary>
		/// Add a file attachment to the final pdf file
		/// </summary>
		public virtual bool DoAddFileAttach(int page, double x, double y, string filename, bool hidden) {
			// The lists are created on first use. While a list is null, DoPostprocessing skips
			// that step.
			if (_fileAttachments == null) {
				_fileAttachments = new List<FileAttachmentItem>();
			}

			_fileAttachments.Add(new FileAttachmentItem(page, (float)x, (float)y, filename));
			return true;
		}

		/// <summary>
		/// Add a stamp to the final pdf file
		/// </summary>
		public virtual bool DoAddStamp(string pFileName, int page, float pX, float pY, float pOpacity, int pBlendMode, float pRotation, float pScale) {
			if (_stamps == null) {
				_stamps = new List<StampItem>();
			}
			_stamps.Add(new StampItem(pFileName, page, pX, pY, pOpacity, pBlendMode, pRotation, pScale));
			return true;
		}

		/// <summary>
		/// Add A digital signature to the final pdf file
		/// </summary>
		public virtual bool DoAddDigSig(int page, double x1, double y1, double x2, double y2, string name, string description) {
			if (_signatures == null) {
				_signatures = new List<DigSigItem>();
			}
			_signatures.Add(new DigSigItem(page, (float)x1, (float)y1, (float)x2, (float)y2, name, description));
			return true;
		}

		/// <summary>
		/// Add all the file attachments, stamps, and security to the final doc
		/// </summary>
		public virtual void DoPostprocessing(IProgressCallback callback) {
			// Write doc as PDF if it has not already been done
			if (!WasWrittenToTemp) {
				// PdfHelper opens the temporary file, so it must exist before this point.
				WriteTemporaryFile();
				if (!WasWrittenToTemp) {
					throw new Exception("The document could not be written to the temporary PDF file");
				}
			}

			var pdfHelper = new PdfHelper(_pathTempFile);

			pdfHelper.Open("");
			try {

				if (_fileAttachments != null) {
					foreach (FileAttachmentItem fai in _fileAttachments) {
						pdfHelper.AddFileAttachment(fai.Page, fai.X, fai.Y, fai.Filename, false);
					}
				}
				Util.ProgressBarInc(callback, 1);

				if (_stamps != null) {
					foreach (StampItem stampItem in _stamps) {
						pdfHelper.AddStamp(stampItem.FileName, stampItem.Page, stampItem.X, stampItem.Y, stampItem.Opacity, stampItem.BlendMode, stampItem.Rotation, stampItem.Scale);
					}
				}
				Util.ProgressBarInc(callback, 1);

				if (_signatures != null) {
					foreach (DigSigItem digSigItem in _signatures) {
						pdfHelper.AddDigSig(digSigItem.Page, digSigItem.X1, digSigItem.Y1, digSigItem.X2, digSigItem.Y2, digSigItem.Name, digSigItem.Description);
					}
				}
				Util.ProgressBarInc(callback, 1);

				if (_settings.PageSetup != null && _settings.PageSetup.PageSetupType != SelviDex.pbPageSetupTypeEnu.pbNoPageSetup) {
					// The orientation is read from the page setup's "PageOrientation" entry and
					// mapped by NativeToBBOrientation, which subclasses may override.
					pdfHelper.ResizePages(_settings.PageSetup, NativeToBBOrientation(((SelviDex.DataHash)_settings.PageSetup).GetInt("PageOrientation")));
				}
				Util.ProgressBarInc(callback, 1);

				if (_settings.TransferProperties) {
					pdfHelper.TransferCustomProperties(CustomProperties);
				}
				Util.ProgressBarInc(callback, 1);

				// Runs only when a subclass has set _hasImages.
				if (_hasImages) {
					pdfHelper.ConvertImages(_settings, BlackAndWhite);
					Util.ProgressBarInc(callback, 1);
				}

				pdfHelper.FixOutlineTitles();
				Util.ProgressBarInc(callback, 1);

				pdfHelper.AddHyperlinksAsBookmarks(_hyperlinksToBookmark, "Hyperlinks");
				Util.ProgressBarInc(callback, 1);

				if (_hasExternalHyperlinks) {
					pdfHelper.FixRelativePathHyperlinks();
					Util.ProgressBarInc(callback, 1);
				}

				// This runs after hyperlinks have been turned into bookmarks and relative paths
				// have been fixed.
				if (!_settings.TransferHyperlinks) {
					pdfHelper.ClearHyperlinks();
				}

				pdfHelper.Cleanse(_settings);
				Util.ProgressBarInc(callback, 1);

				// Encryption is the last change, so every earlier modification ends up in the
				// encrypted output.
				pdfHelper.Encrypt(_settings);
				Util.ProgressBarInc(callback, 1);
			}
			finally {
				// Runs in finally, so the file is closed even when a step throws.
				pdfHelper.Close(_settings.PDFVersion);
			}
		}

		/// <summary>
		/// Close
		/// </summary>
		public virtual void Close() {
		}

		/// <summary>
		/// The base throws. Only document types that can count pages override this.
		/// </summary>
		public virtual int NumPages {
			get { throw new System.NotImplementedException(); }
		}

		/// <summary>
		/// Get list of pages in order.
		/// </summary>
		public virtual List<string> Pages {
			get { throw new System.NotImplementedException(); }
		}

		#region post processing for some distillery types
		/// <summary>
		/// Add a file attachment to the final pdf file
		/// </summary>
		public virtual bool DoAddFileAttach(string pPageName, double pX, double pY, string pFileName, bool pIsHidden) {
			// The page-name overloads throw in the base and are overridden only by document types
			// that address pages by name.
			throw new Exception("Abstract distillery doc does not support adding a file attachment by pagename");
		}

		/// <summary>
		/// Add a stamp to the final pdf file
		/// </summary>
		public virtual bool DoAddStamp(string pFileName, string pPage, float pX, float pY, float pOpacity, int pBlendMode, float pRotation, float pScale) {
			throw new Exception("Abstract distillery doc does not support adding a stamp by pagename");
		}

		/// <summary>
		/// Add A digital signature to the final pdf file
		/// </summary>
		public virtual bool DoAddDigSig(string pageName, double x1, double y1, double x2, double y2, string name, string description) {
			throw new Exception("Abstract distillery doc does not support adding a digital signature by pagename");
		}
		#endregion post processing for some distillery types

		#endregion post processing

		public string TemporaryFilename {
			get { return _pathTempFile; }
		}

		/// <summary>
		/// Identity mapping by default. Subclasses override it when their native orientation values
		/// differ.
		/// </summary>
		protected virtual int NativeToBBOrientation(int orientation)
		{
			return orientation; // default for doc types
		}

		#endregion Methods

	}
}
