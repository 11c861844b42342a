/*
 * Renders the selected pages of a document to raster image files through the System.Drawing
 * encoders, with a modal progress dialog running the work. Convert and ConvertSilent fill the
 * shared fields (target file, DPI, colorspace, page list). They then switch optional content to
 * its Export override and attach the progress handlers before showing the dialog, whose process
 * callback (SaveImagesProgressFunc or OnDraw) writes the files. The worker calls GetBitmap once
 * per page; it draws the page or only its annotations and converts the pixel format. miPageIndex
 * and mfProgressDelta link the worker, the progress handlers and the title, while mCancel and
 * mErrMsg carry cancellation and failure back to the caller.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Drawing;
using DradeZa;
using DradeZa.Util;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.DrawImage;
using DradeZa.Annotations;
using DradeZa.PDFTypes;
using Mirilix.Framework.Dialogs;
using System.Windows.Forms;
using DradeZa.PDFGraphics.Rendering;
using System.Drawing.Imaging;
using Encoder = System.Drawing.Imaging.Encoder;
using DradeZa.OptionalContent;

namespace Mirilix.Framework.Printing
{
	/// <summary>
	/// Renders a DradeZa.Document to an image file.
	/// </summary>
	public class QuickImage
	{
		/// <summary>
		/// Fallback resolution when the preference is zero or less; GetBitmap scales 72-point page
		/// units by mDPI / 72, so a 612-point wide page becomes 1020 pixels at 120.
		/// </summary>
		private const int PRINT_DPI = 120;
		/// <summary>
		/// Layer id passed to every Page.Draw and DrawAnnotations call here; the progress handlers
		/// ignore events from any other layer, so drawing elsewhere does not move this bar.
		/// </summary>
		private static readonly int DRAW_LAYER = UniqueID.Get();
		private Document mpDoc = null;
		/// <summary>
		/// Zero-based indexes into DocCatalog.Pages in output order; a list given to the
		/// constructor is stored by reference.
		/// </summary>
		private List<int> mListSelected;
		private bool mUseRender;
		private bool mUseDim;
		private string mTiffDir;
		private string mFile;
		private int mDPI;
		/// <summary>
		/// Read by GetBitmap to choose the final pixel conversion; the workers may overwrite it
		/// during an export.
		/// </summary>
		private PreferenceKeg.ImageColorspace mColorspace;
		/// <summary>
		/// Numbering pattern handed to PDFUtil.GetFileNameFormat whenever each page gets its own
		/// file.
		/// </summary>
		private string mPageNumberingStr;
		/// <summary>
		/// For TIFF output, true writes all pages as frames of one file and false writes one file
		/// per page.
		/// </summary>
		private bool mMtpTiff;
		/// <summary>
		/// For 1-bit TIFF only: 1 selects CCITT4, 2 selects CCITT3 and any other value selects LZW.
		/// </summary>
		private int mMonochromeTiffCompression;
		private bool mExportImageOpenInViewer;
		private DialogProgress mProgress;
		private string mErrMsg;
		/// <summary>
		/// Share of the progress bar per page, 1 / page count; with four pages it is 0.25.
		/// </summary>
		private float mfProgressDelta;
		private int miPageCount;
		/// <summary>
		/// Position in mListSelected of the page being processed, advanced by the worker loops and
		/// read by GetBitmap, UpdateTitle and both progress handlers.
		/// </summary>
		private int miPageIndex;
		private bool mCancel;
		/// <summary>
		/// Per-page resolution and source image type for ConvertSilent, indexed like mListSelected,
		/// so each needs at least as many entries as there are selected pages.
		/// </summary>
		private List<int> miPageDPI;
		private List<DradeZa.PDFTypes.ImageTypeEnum> miPageTypes;
		/// <summary>
		/// Set by OnDraw to the names of the files written, or to null when the run was canceled.
		/// </summary>
		public List<string> OutFiles;
		/// <summary>
		/// Lets dialog.ShowDialog be passed to Control.Invoke so the error message opens on the UI
		/// thread.
		/// </summary>
		private delegate System.Windows.Forms.DialogResult ShowDialogHandler(System.Windows.Forms.IWin32Window pOwner);
		/// <summary>
		/// When subscribed, supplies the graphics GetBitmap draws on from the bitmap and DPI; the
		/// default point-to-pixel scaling is then skipped, so the handler must set it up.
		/// </summary>
		public event CreateGraphics OnCreateGraphics;

		/// <summary>
		/// Returns true if the use has canceled the conversion.
		/// </summary>
		public bool Canceled
		{
			get { return mCancel; }
		}

		/// <summary>
		/// Renders a DradeZa.Document to an image file.
		/// </summary>
		/// <param name="pDoc">The document to render and save to a file.</param>
		/// <param name="pSelectedPages">List of pages to render from pDoc. If null, renders all pages.</param>
		/// <param name="pRenderPages">Render the pages instead of just drawing the comments.</param>
		public QuickImage(Document pDoc, List<int> pSelectedPages, bool pRenderPages)
		{
			mpDoc = pDoc;
			mListSelected = pSelectedPages;
			mUseRender = pRenderPages;
			mTiffDir = null;
			mFile = null;
			mDPI = PRINT_DPI;
			mColorspace = PreferenceKeg.ImageColorspace.DetermineAutomatically;
			mProgress = null;
			mMonochromeTiffCompression = 0;
			mExportImageOpenInViewer = false;
			mfProgressDelta = 0f;
			miPageIndex = 0;
			mCancel = false;
			mPageNumberingStr = "";
			mMtpTiff = true;
			mUseDim = true;

			// no pages were specified, use all of them.
			if (mListSelected == null)
			{
				// With no selection, every page is taken in order; a three-page document gives [0,
				// 1, 2].
				miPageCount = mpDoc.DocCatalog.Pages.Count;
				mListSelected = new List<int>(miPageCount);
				for (int i = 0; i < this.miPageCount; i++)
					mListSelected.Add(i);
			}
		}

		/// <summary>
		/// Convert the document to an image.
		/// </summary>
		/// <param name="pFilename">Name of the new file.</param>
		public void Convert(string pFilename)
		{
			mCancel = false;
			mTiffDir = PreferenceKeg.TiffDir;
			mFile = pFilename;

			// An existing target is deleted before export; only an IOException (file in use) is
			// caught, which shows an error and returns without exporting.
			if (File.Exists(mFile))
			{
				try
				{

					File.Delete(mFile);
				}
				catch (IOException)
				{
					DialogMessage dialog = new DialogMessage(DialogMessage.DialogMessageEnum.Err);
					dialog.Statement = string.Format(Properties.Resources.ErrFileInUse, Path.GetFileName(mFile));
					dialog.ShowDialog(Redline.Core.ParentControl);
					return;
				}
			}

			// The output directory replaces the TiffDir preference read above and is written back
			// to the preference at the end.
			this.mTiffDir = Path.GetDirectoryName(this.mFile);

			// option values
			this.mDPI = PreferenceKeg.ExportImageDPI;
			// A non-positive DPI preference falls back to PRINT_DPI.
			if (this.mDPI <= 0)
			{
				this.mDPI = PRINT_DPI;
			}

			this.mPageNumberingStr = PreferenceKeg.ExportImagePageNumbering;
			this.mMtpTiff = PreferenceKeg.ExportCreateMultiPageTIFFs;
			this.mColorspace = PreferenceKeg.ExportImageColorspace;
			this.mMonochromeTiffCompression = PreferenceKeg.ExportImageMonochromeTiffCompression;
			this.mExportImageOpenInViewer = PreferenceKeg.ExportImageOpenInViewer;

			// The dialog runs SaveImagesProgressFunc as its process callback; its cancel callback
			// sets mCancel and aborts drawing.
			mProgress = new DialogProgress();
			mProgress.Abortable = false;
			mProgress.OnProgressProcess += new DialogProgress.ProgressProcess(SaveImagesProgressFunc);
			mProgress.OnProgressCancel += new DialogProgress.ProgressProcess(CancelProgressFunc);
			mProgress.Text = Properties.Resources.StrExportAsImageRendering;

			// Show progress, render the PDF to memory first.
			mpDoc.Documents.OnProgressDraw += new HandlerPageProgress(OnDrawProgress);
			// Load and draw progress from the document feed the bar only while the export runs;
			// both handlers are removed after the dialog closes.
			mpDoc.Documents.OnProgressLoad += new HandlerPageProgress(OnLoadProgress);
			{
				OCProperties ocProps = null;
				OCOverrideEnum eOldOCOverride = OCOverrideEnum.None;
				try
				{
					// Optional content is forced to its Export override while rendering; the
					// finally block restores the previous override even if showing the dialog
					// throws.
					ocProps = mpDoc.DocCatalog.OCProperties;
					if (ocProps != null)
					{
						eOldOCOverride = ocProps.Override;
						ocProps.Override = OCOverrideEnum.Export;
					}

					this.mErrMsg = null;
					// Blocks until the worker finishes; the worker catches its own exceptions and
					// leaves only the message in mErrMsg, which is reported here.
					mProgress.ShowDialog(Redline.Core.ParentControl);

					if (!string.IsNullOrEmpty(this.mErrMsg))
					{
						Control pParent = Redline.Core.ParentControl;
						DialogMessage dialog = new DialogMessage(DialogMessage.DialogMessageEnum.Err, Properties.Resources.StrUnknownError + "\r\n\r\n" + this.mErrMsg);
						// The error dialog is marshaled to the parent's thread when this call runs
						// elsewhere.
						if (pParent.InvokeRequired)
						{
							pParent.Invoke(new ShowDialogHandler(dialog.ShowDialog), pParent);
						}
						else
						{
							dialog.ShowDialog(pParent);
						}
					}
				}
				finally
				{
					if (ocProps != null)
					{
						ocProps.Override = eOldOCOverride;
					}
				}

				mpDoc.Documents.OnProgressLoad -= new HandlerPageProgress(OnLoadProgress);
				mpDoc.Documents.OnProgressDraw -= new HandlerPageProgress(OnDrawProgress);

				PreferenceKeg.TiffDir = this.mTiffDir;
			}
		}

		/// <summary>
		/// Convert the document to an image.
		/// </summary>
		/// <param name="pFilename">Name of the new file.</param>
		/// <param name="dpis">Resolution of each page.</param>
		/// <param name="imageTypes">Image type for each page. Available types are
		/// BitmapMono, BitmapColor, JPEG, JPEG2000. </param>
		public bool ConvertSilent(string pFilename, List<int> dpis, List<DradeZa.PDFTypes.ImageTypeEnum> imageTypes, string message, bool pDrawText)
		{
			// pDrawText is stored in mUseDim, which GetBitmap applies as DrawText when pages are
			// rendered.
			miPageDPI = dpis;
			miPageTypes = imageTypes;
			mUseDim = pDrawText;
			mCancel = false;
			mTiffDir = PreferenceKeg.TiffDir;
			mFile = pFilename;

			if (File.Exists(mFile))
			{
				try
				{

					File.Delete(mFile);
				}
				catch (IOException)
				{
					DialogMessage dialog = new DialogMessage(DialogMessage.DialogMessageEnum.Err);
					dialog.Statement = string.Format(Properties.Resources.ErrFileInUse, Path.GetFileName(mFile));
					dialog.ShowDialog(Redline.Core.ParentControl);
					return false;
				}
			}

			this.mTiffDir = Path.GetDirectoryName(this.mFile);

			// option values
			this.mDPI = 300;
			this.mPageNumberingStr = PreferenceKeg.ExportImagePageNumbering;
			this.mColorspace = PreferenceKeg.ImageColorspace.DetermineAutomatically;
			this.mMonochromeTiffCompression = PreferenceKeg.ExportImageMonochromeTiffCompression;
			// Opening in a viewer is turned off for this run and restored in the finally block.
			bool oldOpen = mExportImageOpenInViewer;
			mExportImageOpenInViewer = false;

			mProgress = new DialogProgress();
			mProgress.Message2 = message;
			mProgress.Abortable = false;
			// OnDraw replaces SaveImagesProgressFunc here, saving every page to its own file with
			// per-page type and DPI.
			mProgress.OnProgressProcess += new DialogProgress.ProgressProcess(OnDraw);
			mProgress.OnProgressCancel += new DialogProgress.ProgressProcess(CancelProgressFunc);
			mProgress.Text = Properties.Resources.StrExportAsImageRendering;

			// Show progress, render the PDF to memory first.
			mpDoc.Documents.OnProgressDraw += new HandlerPageProgress(OnDrawProgress);
			mpDoc.Documents.OnProgressLoad += new HandlerPageProgress(OnLoadProgress);
			{
				OCProperties ocProps = null;
				OCOverrideEnum eOldOCOverride = OCOverrideEnum.None;
				try
				{
					ocProps = mpDoc.DocCatalog.OCProperties;
					if (ocProps != null)
					{
						eOldOCOverride = ocProps.Override;
						ocProps.Override = OCOverrideEnum.Export;
					}

					this.mErrMsg = null;
					DialogResult result = mProgress.ShowDialog(Redline.Core.ParentControl);

					// A dialog closed with Cancel before its work completed counts as canceled,
					// even when CancelProgressFunc did not run.
					if (result == DialogResult.Cancel && !mProgress.Completed)
					{
						mCancel = true;
					}

					if (!string.IsNullOrEmpty(this.mErrMsg))
					{
						Control pParent = Redline.Core.ParentControl;
						DialogMessage dialog = new DialogMessage(DialogMessage.DialogMessageEnum.Err, Properties.Resources.StrUnknownError + "\r\n\r\n" + this.mErrMsg);
						if (pParent.InvokeRequired)
						{
							pParent.Invoke(new ShowDialogHandler(dialog.ShowDialog), pParent);
						}
						else
						{
							dialog.ShowDialog(pParent);
						}
					}
				}
				finally
				{
					mExportImageOpenInViewer = oldOpen;
					if (ocProps != null)
					{
						ocProps.Override = eOldOCOverride;
					}
				}

				mpDoc.Documents.OnProgressLoad -= new HandlerPageProgress(OnLoadProgress);
				mpDoc.Documents.OnProgressDraw -= new HandlerPageProgress(OnDrawProgress);
				// False on cancellation or a worker error, true otherwise.
				if (mCancel || !string.IsNullOrEmpty(this.mErrMsg))
					return false;
				return true;
			}
		}

		/// <summary>
		/// The progress event for loading. Updates the progress for the
		/// progress bar.
		/// </summary>
		/// <param name="pPage">Page that's loading.</param>
		/// <param name="pPercent">Percentage of the page loaded.</param>
		/// <param name="pLayer">Layer number drawn.</param>
		private void OnLoadProgress(Page pPage, float pPercent, int pLayer)
		{
			if (pLayer == DRAW_LAYER)
			{
				// Events arriving before the dialog window exists are dropped.
				if ((mProgress != null) && mProgress.IsHandleCreated)
				{
					if (mProgress.InvokeRequired)
					{
						// Re-runs this handler on the dialog's thread with the same arguments.
						mProgress.Invoke(new HandlerPageProgress(OnLoadProgress), new object[] { pPage, pPercent, pLayer });
					}
					else
					{
						// Loading fills the first 30% of the page's slice; page index 2 of 4 at
						// 50% loaded gives (2 + 0.15) × 0.25 = 0.5375.
						mProgress.Progress = (miPageIndex + pPercent * 0.3f) * mfProgressDelta;
					}
				}
			}
		}

		/// <summary>
		/// The progress event for drawing. Updates the progress for the
		/// progress bar.
		/// </summary>
		/// <param name="pPage">Page that's done drawing.</param>
		/// <param name="pPercent">Percentage of the page drawn.</param>
		/// <param name="pLayer">Layer number drawn.</param>
		private void OnDrawProgress(Page pPage, float pPercent, int pLayer)
		{
			if (pLayer == DRAW_LAYER)
			{
				if ((mProgress != null) && mProgress.IsHandleCreated)
				{
					if (mProgress.InvokeRequired)
					{
						mProgress.Invoke(new HandlerPageProgress(OnDrawProgress), new object[] { pPage, pPercent, pLayer });
					}
					else
					{
						// Drawing fills the remaining 70%; page index 2 of 4 at 50% drawn gives (2
						// + 0.3 + 0.35) × 0.25 = 0.6625.
						mProgress.Progress = (miPageIndex + 0.3f + pPercent * 0.7f) * mfProgressDelta;
					}
				}
			}
		}

		/// <summary>
		/// Function to render and save the image to disk.
		/// </summary>
		/// <param name="progress">Dialog showing the progress.</param>
		private unsafe void SaveImagesProgressFunc(DialogProgress progress)
		{
			// The page count is taken from the selection; an empty selection writes nothing.
			if ((miPageCount = mListSelected.Count) == 0) return;

			mfProgressDelta = 1f / (miPageCount);

			SaveAsType saveAsType = SaveAsType.TIFF;
			string saveTypeName = "Tiff";

			// An unrecognized extension keeps the TIFF defaults.
			switch (Path.GetExtension(mFile).ToLower())
			{
				case ".bmp":
					saveAsType = SaveAsType.BMP;
					saveTypeName = "Bitmap";
					break;
				case ".png":
					saveAsType = SaveAsType.PNG;
					saveTypeName = "PNG";
					break;
				case ".gif":
					saveAsType = SaveAsType.GIF;
					saveTypeName = "GIF";
					break;
				case ".tif":
				case ".tiff":
					saveAsType = SaveAsType.TIFF;
					saveTypeName = "Tiff";
					break;
				case ".jpg":
				case ".jpe":
				case ".jpeg":
				case ".jfif":
					saveAsType = SaveAsType.JPEG;
					saveTypeName = "jpeg";
					break;
			}

			// Show in progress
			if (progress.InvokeRequired)
			{
				progress.Invoke(new System.Windows.Forms.MethodInvoker(() => { progress.Progress = 0; }));
				progress.Invoke(new System.Windows.Forms.MethodInvoker(() => { progress.Message = string.Format(Properties.Resources.StrSavingFileAsImage, saveTypeName); }));
			}
			else
			{
				progress.Progress = 0;
				progress.Message = string.Format(Properties.Resources.StrSavingFileAsImage, saveTypeName);
			}

			try
			{
				// The document's priority lock is held for all rendering and released in the
				// finally block.
				mpDoc.PriorityLockEnter(1f, true);
				ImageCodecInfo info = null;
				// Format defaults for the colorspace choice below: BMP, GIF and JPEG use 24 bits
				// and PNG and TIFF 32; depth is the monochrome bit depth, 8 for JPEG and 1
				// otherwise.
				int colorDepth = 32;
				int depth = 1;
				string mimeType;
				switch (saveAsType)
				{
					case SaveAsType.BMP:
						mimeType = "image/bmp";
						colorDepth = 24;
						break;
					case SaveAsType.GIF:
						mimeType = "image/gif";
						colorDepth = 24;
						break;
					case SaveAsType.JPEG:
						mimeType = "image/jpeg";
						colorDepth = 24;
						depth = 8;
						break;
					case SaveAsType.PNG:
						mimeType = "image/png";
						break;
					case SaveAsType.TIFF:
					default:
						mimeType = "image/tiff";
						break;
				}
				// The first encoder with a matching MIME type is used; info stays null if none
				// matches.
				foreach (ImageCodecInfo encoder in ImageCodecInfo.GetImageEncoders())
				{
					if (encoder.MimeType == mimeType)
					{
						info = encoder;
						break;
					}
				}
				Encoder enc = Encoder.SaveFlag;
				int bitDepth = 24;
				// Rendered pages use 24 bits under automatic or true color; annotation-only export
				// keeps colorDepth, so automatic PNG stays 32 bits and GetBitmap keeps transparent
				// ARGB, while a 24-bit result switches mColorspace to TrueColor for later
				// conversion.
				switch (mColorspace)
				{
					case PreferenceKeg.ImageColorspace.DetermineAutomatically:
						bitDepth = mUseRender ? 24 : colorDepth;
						if (bitDepth == 24)
						{
							mColorspace = PreferenceKeg.ImageColorspace.TrueColor;
						}
						break;
					case PreferenceKeg.ImageColorspace.TrueColor:
						bitDepth = mUseRender ? 24 : colorDepth;
						break;
					case PreferenceKeg.ImageColorspace.Grayscale8bit:
					case PreferenceKeg.ImageColorspace.Color8bit:
						bitDepth = (8);
						break;
					case PreferenceKeg.ImageColorspace.Monochrome:
						bitDepth = (depth);
						break;
				}
				Bitmap image = null;
				DradeZa.PDFGraphics.DrawImage.ADrawImage nimage = null;
				List<string> outFileNames = new List<string>();

				if (saveAsType == SaveAsType.TIFF)
				{
					// Parameter layout is color depth, then compression only for 1 bit, then the
					// save flag; encoderParamIndex ends on the save-flag slot, which later steps
					// overwrite.
					EncoderParameters encoderParams = new EncoderParameters(bitDepth == 1 ? 3 : 2);
					int encoderParamIndex = 0;

					encoderParams.Param[encoderParamIndex++] = new EncoderParameter(Encoder.ColorDepth, (long)bitDepth);
					if (bitDepth == 1)
					{
						switch (mMonochromeTiffCompression)
						{
							case 1:
								encoderParams.Param[encoderParamIndex++] = new EncoderParameter(Encoder.Compression, (long)EncoderValue.CompressionCCITT4);
								break;
							case 2:
								encoderParams.Param[encoderParamIndex++] = new EncoderParameter(Encoder.Compression, (long)EncoderValue.CompressionCCITT3);
								break;
							default:
								encoderParams.Param[encoderParamIndex++] = new EncoderParameter(Encoder.Compression, (long)EncoderValue.CompressionLZW);
								break;
						}
					}
					encoderParams.Param[encoderParamIndex] = new EncoderParameter(enc, (long)EncoderValue.MultiFrame);
					if (mMtpTiff)
					{
						// Multi-frame TIFF: the first page is saved with MultiFrame, later pages
						// are appended with FrameDimensionPage, and Flush closes the file.
						nimage = GetBitmap(mpDoc.DocCatalog.Pages[mListSelected[0]], saveAsType);
						// The buffer is pinned while the Bitmap wraps it, so the Bitmap is
						// disposed inside the fixed block before UnlockBits.
						fixed (byte* bits = nimage.LockBits())
						{
							image = nimage.GetBitmap((IntPtr)bits);
							image.SetResolution(mDPI, mDPI);
							image.Save(mFile, info, encoderParams);

							// Starts at 1 because the first selected page is already the first
							// frame; miPageIndex also drives the progress and the title.
							for (miPageIndex = 1; miPageIndex < miPageCount; miPageIndex++)
							{
								// Canceling stops adding frames; the file is still flushed and is
								// deleted further down because mCancel is set.
								if (mCancel) break;

								DradeZa.PDFGraphics.DrawImage.ADrawImage subNimage = GetBitmap(mpDoc.DocCatalog.Pages[mListSelected[miPageIndex]], saveAsType);
								fixed (byte* subBits = subNimage.LockBits())
								{
									Bitmap subImage = subNimage.GetBitmap((IntPtr)subBits);
									subImage.SetResolution(mDPI, mDPI);
									if (mCancel) break;

									encoderParams.Param[encoderParamIndex] = new EncoderParameter(enc, (long)EncoderValue.FrameDimensionPage);
									image.SaveAdd(subImage, encoderParams);
								}
								subNimage.UnlockBits();
								subNimage.Dispose();
								subNimage = null;
							}

							encoderParams.Param[encoderParamIndex] = new EncoderParameter(enc, (long)EncoderValue.Flush);
							image.SaveAdd(encoderParams);
							image.Dispose();
							outFileNames.Add(mFile);
						}
						nimage.UnlockBits();
						nimage.Dispose();
					}
					else
					{
						// Separate TIFF files per page, named from mFile, the numbering pattern
						// and the page position.
						for (miPageIndex = 0; miPageIndex < miPageCount; miPageIndex++)
						{
							nimage = GetBitmap(mpDoc.DocCatalog.Pages[mListSelected[miPageIndex]], saveAsType);
							fixed (byte* bits = nimage.LockBits())
							{
								if (mCancel) break;

								image = nimage.GetBitmap((IntPtr)bits);
								image.SetResolution(mDPI, mDPI);

								// Make name file name
								string fileName = PDFUtil.GetFileNameFormat(mFile, mPageNumberingStr, mListSelected, miPageIndex);
								image.Save(fileName, info, encoderParams);
								image.Dispose();
								outFileNames.Add(fileName);
							}
							// Forces collection after each page so the large page bitmaps are
							// released before the next is rendered.
							GC.Collect();

							if (mCancel) break;

							nimage.UnlockBits();
							nimage.Dispose();
						}
					}
				}
				else
				{
					// Non-TIFF formats get only the color depth parameter and always one file per
					// page.
					EncoderParameters encoderParams = new EncoderParameters(1);
					encoderParams.Param[0] = new EncoderParameter(Encoder.ColorDepth, (long)bitDepth);

					for (miPageIndex = 0; miPageIndex < miPageCount; miPageIndex++)
					{
						nimage = GetBitmap(mpDoc.DocCatalog.Pages[mListSelected[miPageIndex]], saveAsType);
						fixed (byte* bits = nimage.LockBits())
						{
							if (mCancel) break;

							image = nimage.GetBitmap((IntPtr)bits);
							image.SetResolution(mDPI, mDPI);

							// Make name file name
							string fileName = PDFUtil.GetFileNameFormat(mFile, mPageNumberingStr, mListSelected, miPageIndex);
							image.Save(fileName, info, encoderParams);
							image.Dispose();
							outFileNames.Add(fileName);
						}
						GC.Collect();

						if (mCancel) break;

						nimage.UnlockBits();
						nimage.Dispose();
					}
				}

				// Change progress
				if (progress.InvokeRequired)
				{
					progress.Invoke(new System.Windows.Forms.MethodInvoker(() => { progress.Message = Properties.Resources.StrDone; }));
				}
				else
				{
					progress.Message = Properties.Resources.StrDone;
				}

				// Unless canceled, the first existing output opens in the shell's default program
				// when the preference asks for it; after a cancel every written output is deleted.
				bool bOpened = false;
				foreach (string s in outFileNames)
				{
					if (File.Exists(s))
					{
						if (!mCancel)
						{
							if (mExportImageOpenInViewer && !bOpened)
							{
								bOpened = true;
								System.Diagnostics.ProcessStartInfo pProcess = new System.Diagnostics.ProcessStartInfo(s);
								System.Diagnostics.Process.Start(pProcess);
							}
						}
						else File.Delete(s);
					}
				}
			}
			catch (Exception ex)
			{
				// Failures are logged and their message kept for the caller, which shows it after
				// the dialog closes; nothing is rethrown.
				PDFUtil.Report.Err(ex);
				this.mErrMsg = ex.Message;
			}
			finally
			{
				mpDoc.PriorityLockExit(1f);
			}
		}

		private unsafe void OnDraw(DialogProgress progress)
		{
			// The message shown says Tiff for the whole run, since it is set before the per-page
			// format is chosen.
			if ((miPageCount = mListSelected.Count) == 0) return;

			mfProgressDelta = 1f / (miPageCount);

			SaveAsType saveAsType = SaveAsType.TIFF;
			string saveTypeName = "Tiff";
			
			// Show in progress
			if (progress.InvokeRequired)
			{
				progress.Invoke(new System.Windows.Forms.MethodInvoker(() => { progress.Progress = 0; }));
				progress.Invoke(new System.Windows.Forms.MethodInvoker(() => { progress.Message = string.Format(Properties.Resources.StrSavingFileAsImage, saveTypeName); }));
			}
			else
			{
				progress.Progress = 0;
				progress.Message = string.Format(Properties.Resources.StrSavingFileAsImage, saveTypeName);
			}

			try
			{
				mpDoc.PriorityLockEnter(1f, true);
				ImageCodecInfo info = null;
				string mimeType;
				Encoder enc = Encoder.SaveFlag;
				int bitDepth = 24;
				DradeZa.PDFGraphics.DrawImage.ADrawImage nimage = null;
				Bitmap image = null;
				List<string> outFileNames = new List<string>();
				string fileNameTemp = string.Empty;
				
				for (miPageIndex = 0; miPageIndex < miPageCount; miPageIndex++)
				{
					// JPEG and JPEG2000 pages are saved as JPEG; every other type is saved as
					// TIFF.
					switch (miPageTypes[miPageIndex])
					{
						case ImageTypeEnum.JPEG2000:
						case ImageTypeEnum.JPEG:
							saveAsType = SaveAsType.JPEG;
							saveTypeName = "jpeg";
							break;
						default:
							saveAsType = SaveAsType.TIFF;
							saveTypeName = "Tiff";
							break;
					}
					switch (saveAsType)
					{
						case SaveAsType.JPEG:
							mimeType = "image/jpeg";
							break;
						case SaveAsType.TIFF:
						default:
							mimeType = "image/tiff";
							break;
					}
					foreach (ImageCodecInfo encoder in ImageCodecInfo.GetImageEncoders())
					{
						if (encoder.MimeType == mimeType)
						{
							info = encoder;
							break;
						}
					}
					EncoderParameters encoderParams = null;
					if (saveAsType == SaveAsType.JPEG)
					{
						encoderParams = new EncoderParameters(1);
						bitDepth = 24;
						encoderParams.Param[0] = new EncoderParameter(Encoder.ColorDepth, (long)bitDepth);
					}
					else
					{
						// BitmapMono gets three parameters (1-bit depth, CCITT4, MultiFrame);
						// other TIFF pages get 24-bit depth and MultiFrame.
						int encoderParamIndex = miPageTypes[miPageIndex] == ImageTypeEnum.BitmapMono ? 3 : 2;
						encoderParams = new EncoderParameters(encoderParamIndex);
						bitDepth = 24;
						if (encoderParamIndex == 3)
						{
							bitDepth = 1;
							encoderParams.Param[1] = new EncoderParameter(Encoder.Compression, (long)EncoderValue.CompressionCCITT4);
						}
						encoderParams.Param[0] = new EncoderParameter(Encoder.ColorDepth, (long)bitDepth);
						encoderParams.Param[encoderParamIndex - 1] = new EncoderParameter(enc, (long)EncoderValue.MultiFrame);
					}
					// Sets the conversion GetBitmap applies: monochrome for BitmapMono, 24-bit
					// color otherwise.
					if (miPageTypes[miPageIndex] == ImageTypeEnum.BitmapMono)
					{
						mColorspace = PreferenceKeg.ImageColorspace.Monochrome;
					}
					else
					{
						mColorspace = PreferenceKeg.ImageColorspace.TrueColor;
					}

					// With mFile "out", page position 0 saved as JPEG becomes "out_page0.jpg"
					// before the numbering pattern is applied.
					fileNameTemp = mFile + "_page" + miPageIndex;
					if (saveAsType == SaveAsType.JPEG) fileNameTemp += ".jpg";
					else fileNameTemp += ".tif";

					// Set before GetBitmap because the bitmap size and scale are derived from
					// mDPI.
					mDPI = miPageDPI[miPageIndex];
					// Drawn without the page background, with text drawing controlled by mUseDim.
					nimage = GetBitmap(mpDoc.DocCatalog.Pages[mListSelected[miPageIndex]], saveAsType, false, mUseDim);
					fixed (byte* bits = nimage.LockBits())
					{
						if (mCancel) break;

						image = nimage.GetBitmap((IntPtr)bits);
						image.SetResolution(mDPI, mDPI);

						// Make name file name
						string fileName = PDFUtil.GetFileNameFormat(fileNameTemp, mPageNumberingStr, mListSelected, miPageIndex);
						image.Save(fileName, info, encoderParams);
						image.Dispose();
						outFileNames.Add(fileName);
					}
					GC.Collect();

					if (mCancel) break;

					nimage.UnlockBits();
					nimage.Dispose();
				}

				// Change progress
				if (progress.InvokeRequired)
				{
					progress.Invoke(new System.Windows.Forms.MethodInvoker(() => { progress.Message = Properties.Resources.StrDone; }));
				}
				else
				{
					progress.Message = Properties.Resources.StrDone;
				}

				// After a cancel OutFiles is null and every file written so far is removed.
				OutFiles = outFileNames;
				if (mCancel)
				{
					OutFiles = null;
					foreach (string s in outFileNames)
						if (File.Exists(s)) File.Delete(s);
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
				this.mErrMsg = ex.Message;
			}
			finally
			{
				mpDoc.PriorityLockExit(1f);
			}
		}
		
		/// <summary>
		/// Cancels the conversion.
		/// </summary>
		/// <param name="pProgress"></param>
		private void CancelProgressFunc(DialogProgress pProgress)
		{
			// Aborts drawing on every page of the document, not only the selected ones, so a page
			// being drawn can stop early; the Cancel result closes the dialog.
			mCancel = true;
			Pages pages = mpDoc.DocCatalog.Pages;
			foreach (Page pPage in pages)
			{
				pPage.AbortDrawing(true);
			}
			pProgress.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		}

		/// <summary>
		/// Gets the bitmap associated with the page based on the save as options provided.
		/// </summary>
		/// <param name="pPage"></param>
		/// <param name="pSaveAs"></param>
		/// <returns></returns>
		private DradeZa.PDFGraphics.DrawImage.ADrawImage GetBitmap(Page pPage, SaveAsType pSaveAs)
		{
			// Draws with the page background.
			return GetBitmap(pPage, pSaveAs, true, mUseDim);
		}

		private unsafe DradeZa.PDFGraphics.DrawImage.ADrawImage GetBitmap(Page pPage, SaveAsType pSaveAs, bool pBackground, bool dim)
		{
			DradeZa.PDFGraphics.DrawImage.ADrawImage image = null;
			try
			{
				UpdateTitle();

				// Pixel size is points / 72 × DPI, truncated; a 792-point page at 300 DPI is 3300
				// pixels high. An ArgumentException here or later is rethrown as the DPI error
				// message.
				image = DradeZa.PDFGraphics.DrawImage.ADrawImage.Create(null, null, (int)(pPage.Width / 72f * (float)mDPI), (int)(pPage.Height / 72f * (float)mDPI), false, PixelFormat.Format32bppArgb, false);
				fixed (byte* bits = image.LockBits())
				{
					Bitmap bitmap = image.GetBitmap((IntPtr)bits);
					bitmap.SetResolution(mDPI, mDPI);
					DradeZa.PDFGraphics.Rendering.APDFGraphics graphics = null;

					if (this.OnCreateGraphics != null)
					{
						graphics = this.OnCreateGraphics(bitmap, mDPI);
					}
					else
					{
						graphics = DradeZa.PDFGraphics.Rendering.APDFGraphics.FromImage(bitmap, APDFGraphicsType.Normal);
						graphics.IsPresentation = true;
						// Maps 72-point page units onto pixels at the chosen DPI.
						graphics.ScaleTransform(mDPI / 72f, mDPI / 72f);
					}

					mProgress.Progress = miPageIndex * mfProgressDelta;

					// Static flag turning off annotation dimming while this page draws; the
					// finally block always clears it.
					DradeZa.Annotations.Annotation.FORCE_NODIMMING = true;
					// Full rendering draws the page with text per dim; otherwise PNG and TIFF
					// start transparent, other formats white, and only annotations are drawn.
					if (mUseRender)
					{
						DrawParams drawPrefs = DrawParams.Page(false, false, false);
						drawPrefs.DrawText = dim;
						pPage.Draw(graphics, new RectangleF(), DRAW_LAYER, 0, 1f, 1f, true, pBackground, false, false, drawPrefs, false);
					}
					else
					{
						switch (pSaveAs)
						{
							case SaveAsType.PNG:
							case SaveAsType.TIFF:
								graphics.Clear(System.Drawing.Color.Transparent);
								break;
							default:
								graphics.Clear(System.Drawing.Color.White);
								break;
						}
						pPage.DrawAnnotations(graphics, new RectangleF(), DRAW_LAYER, 0, 1f, 1f);
					}
					graphics.Dispose();
					bitmap.Dispose();
				}
				// TrueColor yields 24-bit RGB, both 8-bit choices go through grayscale conversion,
				// Monochrome goes to 1 bit, and automatic keeps 32-bit ARGB.
				switch (mColorspace)
				{
					case PreferenceKeg.ImageColorspace.TrueColor:
						image.ConvertPixelFormat(PixelFormat.Format24bppRgb);
						break;
					case PreferenceKeg.ImageColorspace.Color8bit:
					case PreferenceKeg.ImageColorspace.Grayscale8bit:
						image.ConvertToGrayscale();
						break;
					case PreferenceKeg.ImageColorspace.Monochrome:
						image.ConvertToMonochrome();
						break;
					default:
						break;
				}

				this.mProgress.Progress = (miPageIndex + 1) * mfProgressDelta;
			}
			catch (ArgumentException)
			{
				throw new Exception(Properties.Resources.StrExportAsImageDPIError);
			}
			finally
			{
				DradeZa.Annotations.Annotation.FORCE_NODIMMING = false;
				// The page is unloaded after each render, also on failure, to free its memory.
				pPage.UnloadPage(false);
			}

			return image;
		}

		/// <summary>
		/// Updates the title of the progress bar dialog.
		/// </summary>
		private void UpdateTitle()
		{
			// Builds the text from the saving resource, the 1-based page position, the "of"
			// resource and the total; position 2 of 10 shows page 3 of 10.
			System.Text.StringBuilder message = new System.Text.StringBuilder();
			message.Append(Properties.Resources.StrSavingPage);
			message.Append(' ');
			message.Append(miPageIndex + 1);
			message.Append(' ');
			message.Append(Properties.Resources.StrOf);
			message.Append(' ');
			message.Append(miPageCount);
			mProgress.Message = message.ToString();
		}
	}
}
