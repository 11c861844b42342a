/*
 * Drives one GDI print job for a PDFPrintJob. It creates a printer DC from the setup's DEVMODE,
 * starts the document, and loops over physical sheets and over the logical pages placed on each.
 * Per logical page it queries page settings, maps the print engine onto transparency flags, and
 * works out resolution and printable size in device pixels. It then renders either into white
 * bitmap slices drawn onto the page, or straight to the printer Graphics, directly or through a
 * flattening grid. The document is ended or aborted, and the DC deleted, in finally blocks.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Interop;
using DradeZa;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphicsWin;
using DradeZa.PDFGraphicsWin.GDI;
using DradeZa.PDFPrinting;
using DradeZa.Util;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Threading.Tasks;


namespace Mirilix.Core.Application.Rendering.PDFPrinting {
	/// <summary>
	/// Represents a single printed document page. This page is printed one page at a time and it allows the proccessing of documents line-by-line
	/// and does not require the full rendered image of a page to be stored in memory or on disk. This is the piece that "actually" communicates
	/// with the printer and finally sends pages to the printer spool.
	/// </summary>
	public class PDFPrintDocument {
		/// <summary>
		/// Band settings are given in units of 1024 * 1024 and are scaled by this into pixel
		/// counts, after clamping the limit to at least 4 and the size to 2 through 16.
		/// </summary>
		private const int MAGABITE = 1024 * 1024;
		private const int MAX_BAND_LIMIT = int.MaxValue;
		private const int MIN_BAND_LIMIT = 4;
		private const int MAX_BAND_SIZE = 16;
		private const int MIN_BAND_SIZE = 2;

		private PDFPrintJob m_oPDFPrintJob;
		private PDFPrintSetup m_oPDFPrintSetup;
		private int m_iMaxResolution;

		/// <summary>
		/// Constructor that takes a print job.
		/// </summary>
		/// <param name="pPDFPrintJob">Valid print job.</param>
		public PDFPrintDocument(PDFPrintJob pPDFPrintJob) {
			m_oPDFPrintJob = pPDFPrintJob;
			m_iMaxResolution = WinPreferences.Keg.PrintingMaxDPI;
		}

		/// <summary>
		/// A workaround to support preferences (fixed in 2012)
		/// </summary>
		public int MaxResolution {
			set {
				m_iMaxResolution = value;
			}
			get {
				// The cap never exceeds the current PrintingMaxDPI preference, so setting 1200
				// with a preference of 600 returns 600.
				return Math.Min(m_iMaxResolution, WinPreferences.Keg.PrintingMaxDPI);
			}
		}

		
		internal async Task Print(CancellationToken cancel) {
			bool bSuccess = true;
			bool bHasMorePages = false;
			bool bTransparencyCanPrint = false;
			bool bImageOnly = false;
			bool bFlattenTransparency = false;

			m_oPDFPrintSetup = m_oPDFPrintJob.PDFPrintSetup;
			if (m_oPDFPrintSetup == null) {
				throw new Exception(CoreLoc.Translated.ErrMsgPDFPrintSetupCannotBeNull);
			}

			bool bDriverCollate = true;
			// With a single copy the Collate flag is cleared for the job, and its earlier value is
			// restored in the outer finally.
			if (m_oPDFPrintSetup.NumberOfCopies == 1) {
				bDriverCollate = m_oPDFPrintSetup.Collate;
				m_oPDFPrintSetup.Collate = false;
			}

			IntPtr hdc = GDI32.CreateDCW("WINSPOOL", m_oPDFPrintSetup.PrinterName, null, m_oPDFPrintSetup.m_oDevmode.m_pDevModePtr);
			bool bDeleteDC = true;
			try {
				DevmodeWrapper.PrintGetDeviceCaps(m_oPDFPrintSetup.PrinterName, m_oPDFPrintJob.Document);

				//Set document info 
				GDI32.DOCINFO oDOCINFO = new GDI32.DOCINFO();
				oDOCINFO.lpszDocName = m_oPDFPrintSetup.JobName;

				//Always force Normal Graphics Engine to print RAW when printing multiple copies
				if (m_oPDFPrintSetup.Collate && m_oPDFPrintSetup.NumberOfCopies > 1) {
					oDOCINFO.lpszDatatype = null;
				}
				else {
					switch (m_oPDFPrintSetup.PrintDataType) {
						case PrintDataType.RAW_EMF:
							oDOCINFO.lpszDatatype = null;
							break;
						case PrintDataType.RAW:
							oDOCINFO.lpszDatatype = "raw";
							break;
					}
				}

				if (m_oPDFPrintSetup.PrintToFile) {
					oDOCINFO.lpszOutput = m_oPDFPrintSetup.PrintToFileJobName;
				}

				bool bCanResetDC = WinPreferences.Keg.PrintResetDC;
				if (bCanResetDC) {
					var printerInfo = PDFPrintSetup.GetPrinterInfo2(m_oPDFPrintSetup.PrinterName);
					string driverName = printerInfo.pDriverName;
					bCanResetDC = driverName.ToLower() != "microsoft shared fax driver"; //microsoft shared fax driver freezes after 2nd page without this
				}

				int printJobNumber = -1;
				try {
					// StartDoc returns a positive job number on success. An exception here is
					// logged silently and leaves -1, which leads to the error message instead of
					// printing.
					printJobNumber = (int)AppDomainHelper.Invoke(typeof(GDI32), "StartDoc", hdc, oDOCINFO);
				}
				catch (Exception ex) {
					PDFUtil.Report.ErrSilent(ex);
				}

				if (printJobNumber > 0) {
					try {
						bool isMultipagePer = m_oPDFPrintSetup.PageScaling.PageScale == PageScalingEnum.MultiplePagesPerSheet;
						m_oPDFPrintJob.BeginPrint();

						//for each of the pages in the given range.
						bool bDone = false;
						// Each pass fills one physical sheet; the inner loop runs once per logical
						// page on it, which is once unless multiple pages per sheet is selected.
						while (!bDone) {
							int multiPageIndex = 0, multiPageCount = 1;
							if (isMultipagePer) {
								multiPageCount = m_oPDFPrintSetup.GetPagesPerSheetCount();
							}

							for (multiPageIndex = 0; multiPageIndex < multiPageCount; multiPageIndex++) {
								bool bForceImage = false;

								if (m_oPDFPrintJob.IsCancelled) {
									bDone = true;
									break;
								}

								// The engine overrides these settings. Flattened always reaches
								// the bitmap path, since transparency is allowed but not
								// flattened. FlattenedWithTransparency uses bitmaps only for
								// multiple pages per sheet and the flattening grid otherwise.
								PDFPrintJob.QueryPageSettingsResults settings = await m_oPDFPrintJob.QueryPageSettings();
								bTransparencyCanPrint = settings.Transparency;
								bImageOnly = settings.ForceImagePrinting;
								long totalImageSize = settings.TotalImageSize;
								int totalImageCount = settings.TotalImageCount;
								
								//switch the print engine flags based on the selected engine
								switch (m_oPDFPrintSetup.PrintEngineType)
								{
									case PrintEngineEnum.BitmapOnly:
										bTransparencyCanPrint = false;
										bFlattenTransparency = false;
										bImageOnly = false;
										break;

									case PrintEngineEnum.Flattened:
										bTransparencyCanPrint = true;
										bFlattenTransparency = false;
										break;

									case PrintEngineEnum.FlattenedWithTransparency:
										bTransparencyCanPrint = true;
										bFlattenTransparency = true;
										bImageOnly = false;
										break;

									case PrintEngineEnum.Normal:
										bFlattenTransparency = true;
										break;
								}

								// ResetDC runs only before a sheet's first logical page, ahead of
								// StartPage; its returned handle replaces hdc for the rest of the
								// job, and a zero handle stops printing.
								if (bCanResetDC && multiPageIndex == 0) {
									IntPtr hdcReset = GDI32.ResetDCW(hdc, m_oPDFPrintSetup.m_oDevmode.m_pDevModePtr);
									if (hdcReset == IntPtr.Zero) {
										MessageBox.Show(CoreLoc.Translated.ErrMsgErrorCreatingPrintJob + Marshal.GetLastWin32Error());
										bDone = true;
										break;
									}
									hdc = hdcReset;
								}

								using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHdc(hdc, m_oPDFPrintSetup.m_oDevmode.m_hPrinter)) {

									g.InterpolationMode = InterpolationMode.NearestNeighbor;
									int count = 1;

									int horzRes, vertRes;
									// The DEVMODE resolution is used only when its quality and
									// Y-resolution fields are both marked and X is positive;
									// otherwise the DC's device caps supply it.
									if ((m_oPDFPrintSetup.m_oDevmode.iFields & DevmodeWrapper.DevModeFields.DM_PRINTQUALITY) == 0 ||
										(m_oPDFPrintSetup.m_oDevmode.iFields & DevmodeWrapper.DevModeFields.DM_YRESOLUTION) == 0 ||
										m_oPDFPrintSetup.m_oDevmode.xResolution <= 0) {
										Size deviceRes = PDFPrintSetup.GetDeviceCapsResolution(hdc);
										horzRes = deviceRes.Width;
										vertRes = deviceRes.Height;
									}
									else {
										horzRes = m_oPDFPrintSetup.m_oDevmode.xResolution;
										vertRes = m_oPDFPrintSetup.m_oDevmode.iYRes;
										if (vertRes <= 0)
											vertRes = horzRes;
									}

									horzRes = Math.Min(MaxResolution, horzRes);
									vertRes = Math.Min(MaxResolution, vertRes);



									//CALCULATE PUBLIC SIZE AND MARGINS
									float width, height;
									try {
										PageSize pageSize = m_oPDFPrintSetup.PageSize;
										// Hundredths of an inch times dpi / 100 gives device
										// pixels. A width of 850 at 600 dpi is 5100, and margins
										// of 25 + 25 remove 300, leaving 4800. Landscape swaps
										// before margins are taken off.
										width = (int)((pageSize.Width / 100f) * horzRes);
										height = (int)((pageSize.Height / 100f) * vertRes);

										if (m_oPDFPrintSetup.Landscape) {
											float swap = width;
											width = height;
											height = swap;
										}

										MarginsF margins = m_oPDFPrintSetup.Margins; //100ths of an inch
										width -= ((margins.Left + margins.Right) / 100f) * (horzRes); 
										height -= ((margins.Top + margins.Bottom) / 100f) * (vertRes);
									}
									catch (Exception) {
										width = g.VisibleClipBounds.Width;
										height = g.VisibleClipBounds.Height;
										if (m_oPDFPrintSetup.Landscape) {
											float swap = width;
											width = height;
											height = swap;
										}
									} //ABSOLUTE SIZE

									// These keep the full printable size, because width and height
									// are later replaced by one cell's size for multiple pages per
									// sheet.
									float pageWidth = width;
									float pageHeight = height;

									//PROCESS PAGE
									if (m_oPDFPrintSetup.PrintEngineType == PrintEngineEnum.Normal) {
										bForceImage = totalImageCount > 8000 && totalImageSize > 1000000;
									}

									// Later logical pages skip StartPage through the short-circuit
									// and draw onto the sheet already open.
									if (multiPageIndex != 0 || GDI32.StartPage(hdc) > 0) {
										try {
											m_oPDFPrintJob.BeginPrint();
											g.Transform = new Matrix();
											PDFGraphicsGDI printGraphics;
											if (bForceImage || multiPageCount > 8 || (bTransparencyCanPrint && (bImageOnly || !bFlattenTransparency || isMultipagePer))) {
												//Slice Image
												BBRectangleF multiPageRect = BBRectangleF.Empty;
												if (isMultipagePer) {
													// The cell rectangle arrives in hundredths of an
													// inch and is converted to device pixels; at 90 or
													// 270 degrees the cell's width and height are
													// swapped.
													multiPageRect = m_oPDFPrintJob.PrintPageRect(multiPageIndex);

													multiPageRect.X = (multiPageRect.X / 100f) * horzRes;
													multiPageRect.Y = (multiPageRect.Y / 100f) * vertRes;
													multiPageRect.Width = (multiPageRect.Width / 100f) * horzRes;
													multiPageRect.Height = (multiPageRect.Height / 100f) * vertRes;

													switch ((m_oPDFPrintSetup.RotateBy + 360) % 360) {
														case 90:
														case 270:
															width = multiPageRect.Height;
															height = multiPageRect.Width;
															break;

														default:
															width = multiPageRect.Width;
															height = multiPageRect.Height;
															break;
													}
												}

												count = 1;

												// An area over the band limit is split into vertical
												// slices of about BAND_SIZE pixels. For example,
												// 4800 x 6000 = 28,800,000 exceeds 4 * 1,048,576,
												// and a band size of 2 gives ceil(28,800,000 /
												// 2,097,152) = 14 slices.
												long BAND_LIMIT = (long)Math.Max(MIN_BAND_LIMIT, Math.Min(MAX_BAND_LIMIT, m_oPDFPrintSetup.ImageBandLimit)) * MAGABITE;
												int BAND_SIZE = Math.Max(MIN_BAND_SIZE, Math.Min(MAX_BAND_SIZE, m_oPDFPrintSetup.ImageBandSize)) * MAGABITE;
												if (height * width > BAND_LIMIT) {
													count = (int)Math.Ceiling((double)((height * width) / BAND_SIZE));
												}
												m_oPDFPrintSetup.PrintPagePassCount = count;
												m_oPDFPrintSetup.PrintPagePassGridCount = 0;

												// One full-height bitmap a single slice wide is
												// reused for every slice.
												int iSliceWidth = (int) (width / count);
												PDFBitmapGDI pdfBmpGDI = new PDFBitmapGDI(iSliceWidth, (int)height, PDFPixelFormat.RGB);
												try {

												// Scaling by 100 / dpi lets device-pixel
												// coordinates, such as the cell offset and slice
												// positions, be used directly on the printer
												// Graphics.
												g.ScaleTransform(100f / horzRes, 100f / vertRes);
												g.Clip.MakeEmpty();

												if (isMultipagePer) {
													switch ((m_oPDFPrintSetup.RotateBy + 360) % 360) {
														case 0:
															g.TranslateTransform(multiPageRect.X, multiPageRect.Y - 2);
															break;

														case 90:
															g.TranslateTransform(pageWidth - width - multiPageRect.Y, multiPageRect.X - 2);
															break;

														case 180:
															g.TranslateTransform(pageWidth - width - multiPageRect.X, pageHeight - height - multiPageRect.Y - 2);
															break;

														case 270:
															g.TranslateTransform(multiPageRect.Y, pageHeight - height - multiPageRect.X - 2);
															break;
													}
												}

												// Slices run from x = count - 1 down to 0 while
												// PrintPagePass counts up from 0, and cancellation
												// stops between slices.
												for (int x = count - 1; x >= 0 && !cancel.IsCancellationRequested; x--) {
													printGraphics = APDFGraphics.FromImage(pdfBmpGDI) as PDFGraphicsGDI;
													try {
													printGraphics.Clear(BBColor.White);

													if (isMultipagePer) {
														// Each rotation case reverses the translation set on
														// the printer Graphics for the same case.
														switch ((m_oPDFPrintSetup.RotateBy + 360) % 360) {
															case 0:
																printGraphics.TranslateTransform(-multiPageRect.X, -multiPageRect.Y);
																break;

															case 90:
																printGraphics.TranslateTransform(-pageWidth + width + multiPageRect.Y, -multiPageRect.X);
																break;

															case 180:
																printGraphics.TranslateTransform(-pageWidth + width + multiPageRect.X, -pageHeight + height + multiPageRect.Y);
																break;

															case 270:
																printGraphics.TranslateTransform(-multiPageRect.Y, -pageHeight + height + multiPageRect.X);
																break;
														}
													}

													printGraphics.ScaleTransform(horzRes / 100f, vertRes / 100f);
													m_oPDFPrintSetup.PrintPagePass = count - x - 1;
													// This shifts the content left by the slice's offset
													// in hundredths of an inch: a 342-pixel slice at 600
													// dpi with x = 2 shifts by 342 * (100 / 600) * 2 =
													// 114.
													printGraphics.TranslateTransform(-iSliceWidth * (100f / horzRes) * x, 0);
													PDFPrintJob.PrintPageResult result = await m_oPDFPrintJob.PrintPage(printGraphics, multiPageIndex);
													bSuccess = result.Success;
													bHasMorePages = result.HasMorePages;
													g.DrawImage(pdfBmpGDI.Bitmap, iSliceWidth * x, 0, iSliceWidth, height);
													}
													finally {
														printGraphics.Dispose();
													}
												}
												}
												finally {
													pdfBmpGDI.Bitmap.Dispose();
												}
											}
											else {
												if (bFlattenTransparency && bTransparencyCanPrint) {
													PDFUtil.Report.Msg("Print Grid");
													// The flattener's grid region count is stored on the
													// setup with a single pass.
													printGraphics = PDFGraphicsGDIFlattener.FromGraphicsFlattened(g, APDFGraphicsType.EmfPlusDual, m_oPDFPrintSetup.PrintGridSize, width, height, horzRes, vertRes) as PDFGraphicsGDI;
													m_oPDFPrintSetup.PrintPagePassCount = 1;
													m_oPDFPrintSetup.PrintPagePassGridCount = (printGraphics as PDFGraphicsGDIFlattener).GridRegionCount;
												}
												else {
													PDFUtil.Report.Msg("Print Vector");
													m_oPDFPrintSetup.PrintPagePassCount = 1;
													m_oPDFPrintSetup.PrintPagePassGridCount = 0;
													printGraphics = new PDFGraphicsGDI(g, APDFGraphicsType.EmfPlusDual);
												}
												m_oPDFPrintSetup.PrintPagePass = 0;

												PDFPrintJob.PrintPageResult res = await m_oPDFPrintJob.PrintPage(printGraphics, multiPageIndex);
												bSuccess = res.Success;
												bHasMorePages = res.HasMorePages;
											}
										}
										finally { //determine if we have rendered all the pages in this one page.  
											// The sheet is closed after its last cell, or early on
											// failure or when no pages remain. Being in finally,
											// this also runs when rendering throws.
											if (multiPageIndex == multiPageCount - 1 || !bSuccess || !bHasMorePages) {
												GDI32.EndPage(hdc);
											}
										}
									}
								}
								if (!bSuccess || !bHasMorePages) {
									bDone = true;
									break;
								}
							}
						}
						// Only a normal loop exit reaches EndPrint; an exception skips it but
						// still reaches EndDoc or AbortDoc.
						m_oPDFPrintJob.EndPrint();
						PDFUtil.Report.Msg(String.Format("Print job \"{0}\" completed.", printJobNumber));
					}
					finally {
						// A cancelled job is aborted so the spooler discards it; otherwise the
						// document is ended.
						if (m_oPDFPrintJob.IsCancelled) {
							GDI32.AbortDoc(hdc);
						}
						else {
							GDI32.EndDoc(hdc);
						}
					}
				}
				else {
					MessageBox.Show(CoreLoc.Translated.ErrMsgErrorCreatingPrintJob + Marshal.GetLastWin32Error());
				}
			}
			finally	{
				if (bDeleteDC) {
					GDI32.DeleteDC(hdc);
				}
				if (m_oPDFPrintSetup.NumberOfCopies == 1) {
					m_oPDFPrintSetup.Collate = bDriverCollate;
				}
			}
		}

		public static object syncRoot = new object();
	}
}
