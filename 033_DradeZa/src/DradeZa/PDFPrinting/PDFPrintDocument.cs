/*
 * Prints one PDFPrintJob as a single GDI document. Print creates a printer device context, calls
 * StartDoc, then goes through the page slots of each sheet, drawing each slot in one of two ways.
 * One way renders into a white ARGB bitmap in vertical strips and copies the strips to the
 * printer. The other draws straight through a vector graphics object or a grid-flattened one. The
 * required call order is StartDoc, then StartPage on the first slot of a sheet, then EndPage after
 * the last slot or on stop, then EndDoc or AbortDoc, then DeleteDC. Pass counts are written onto
 * the shared print setup while drawing, and the Collate flag is restored at the end.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.DrawImage;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Properties;
using Mirilix.Utilities.Interop;

namespace DradeZa.PDFPrinting
{
	/// <summary>
	/// This class represents a single print job, including multiple copies. In other words, a PDFPrintJob object
	/// represents
	/// one STARTDOC and ENDDOC block.
	/// </summary>
	public class PDFPrintDocument
	{
		/// <summary>
		/// Supplies the print setup, the document and the page rendering callbacks used by Print.
		/// </summary>
		readonly PDFPrintJob printJob;

		/// <summary>
		/// Per-axis resolution cap, seeded from the PrintingMaxDPI preference.
		/// </summary>
		int maxResolution;

		/// <summary>
		/// Constructs a PDFPrintDocument object from a valid PDF Document and a valid Print Setup.
		/// </summary>
		/// <param name="pPDFPrintJob">The PDF Print Job.</param>
		public PDFPrintDocument(PDFPrintJob pPDFPrintJob)
		{
			printJob = pPDFPrintJob;
			maxResolution = PreferenceKeg.PrintingMaxDPI;
		}

		/// <summary>
		/// Gets or sets the maximum desired resolution for the printed document.
		/// </summary>
		public int MaxResolution
		{
			// The preference stays an upper bound: storing 1200 while the preference is 600 still
			// yields 600.
			get { return Math.Min(maxResolution, PreferenceKeg.PrintingMaxDPI); }
			set { maxResolution = value; }
		}

		/// <summary>
		/// Function that does the actual print based on this PDFPrintJob
		/// </summary>
		internal unsafe void Print()
		{
			// syncRoot is static, so only one Print runs at a time across every instance in the
			// process.
			lock (syncRoot)
			{
				bool pContinuePagePrint = true;
				bool pAttemptRetry = false;
				bool vectorDocument = false, imageDocument = false, gridDocument = false;
				// Per-axis resolution used to turn hundredths of an inch into device pixels (size
				// / 100 × resolution), not page extents.
				int pageWidth, pageHeight;

				int printPageLimit = 1;

				PDFPrintSetup pPrintSetup = printJob.PDFPrintSetup;
				// A print setup is a precondition; without one nothing is created or started.
				if (pPrintSetup == null)
				{
					throw new Exception(Resources.ErrMsgPDFPrintSetupCannotBeNull);
				}

				// work around for letting End_PDF take control of the collation setting for PS_JOB
				bool collate = true;
				// The saved value is written back in the outer finally, so the setup's Collate is
				// only cleared while this job runs.
				if (pPrintSetup.NumberOfCopies == 1)
				{
					collate = pPrintSetup.Collate;
					pPrintSetup.Collate = false;
				}

				// Create the Device Context
				IntPtr pPrintDC = GDI32.CreateDC("WINSPOOL", pPrintSetup.PrinterName, null, pPrintSetup.jac.iyz);

				// test if resetting DC is possible
				bool releaseDC = true;
				// The finally of this block deletes the DC and restores collation, even when
				// StartDoc fails or drawing throws.
				try
				{
					DevmodeWrapper.ᐁ(pPrintDC, pPrintSetup.PrinterName, printJob.Document);

					var di = new GDI32.DOCINFO {lpszDocName = pPrintSetup.JobName};

					//check data type for GDI+ printers
					if (pPrintSetup.Collate && pPrintSetup.NumberOfCopies > 1)
					{
						// setting datatype = null specifies the use of the default datatype not EMP
						// which is known to cause trouble spooling to Microsoft Single Pass and may
						// even stop the spool with out printing.
						di.lpszDatatype = null;
					}
					else
					{
						// PrintDataType.none leaves lpszDatatype unset, so the spooler default
						// applies.
						switch (pPrintSetup.PrintDataType)
						{
							case PrintDataType.none:
								break;
							case PrintDataType.raw:
								di.lpszDatatype = "raw";
								break;
							case PrintDataType.emf:
								di.lpszDatatype = "emf";
								break;
						}
					}

					if (pPrintSetup.PrintToFile)
					{
						di.lpszOutput = pPrintSetup.PrintToFileJobName;
					}

					// Determine if we can reset the DC
					bool resetDC = PreferenceKeg.PrintResetDC;
					if (resetDC)
					{
						// Reset is used only when the preference is on and the driver name,
						// compared in lower case, is not the shared fax driver.
						String driver = PDFPrintSetup.GetPrinterInfo2(pPrintSetup.PrinterName).pDriverName;
						resetDC = driver.ToLower() != "microsoft shared fax driver";
					}

					// begin print
					var pDocID = GDI32.StartDoc(pPrintDC, di);

					// was StartDoc successful?
					if (pDocID > 0)
					{
						try
						{
							// With multiple pages per sheet, each sheet holds
							// GetPagesPerSheetCount slots; otherwise exactly one.
							bool scaleMultiPagePerSheet =
								pPrintSetup.PageScaling.PageScale == PageScalingEnum.MultiplePagesPerSheet;
							printJob.BeginPrint();

							bool stopPrinting = false;
							// Each pass of this loop prints one sheet. It repeats only while the
							// render call reports both continue and retry as true; otherwise the
							// check after the slot loop breaks out.
							while (true)
							{
								int sheetPageIndex = 0;
								int totalPagePrintCount = 1;

								if (scaleMultiPagePerSheet)
								{
									totalPagePrintCount = pPrintSetup.GetPagesPerSheetCount();
								}

								// then iterate pages
								for (
									sheetPageIndex = 0;
									sheetPageIndex < totalPagePrintCount;
									sheetPageIndex++)
								{
									// leave loop if cancelled
									bool rePrintMemoryOverflow = false;

									// Cancellation is checked before each slot, so a cancel lands
									// between slots, never inside one.
									if (printJob.Cancel)
									{
										stopPrinting = true;
										break;
									}

									// get page
									int estimateBitLength;
									int buffSize;

									// The first argument is true only for the
									// ImageVectorGridFlattener engine.
									printJob.ᐁ(
										pPrintSetup.PrintEngineType == PrintEngineEnum.ImageVectorGridFlattener,
										out vectorDocument,
										out imageDocument,
										out estimateBitLength,
										out buffSize);

									// The engine overrides the job's flags. Vector clears all of
									// them, sending drawing down the direct vector path. Image
									// keeps the job's imageDocument. ImageVectorGridFlattener
									// keeps the job's vector and image flags and sets grid.
									switch (pPrintSetup.PrintEngineType)
									{
										case PrintEngineEnum.Vector:
											vectorDocument = false;
											gridDocument = false;
											imageDocument = false;
											break;
										case PrintEngineEnum.Image:
											vectorDocument = true;
											gridDocument = false;
											break;
										case PrintEngineEnum.GridFlattener:
											vectorDocument = true;
											gridDocument = true;
											imageDocument = false;
											break;
										case PrintEngineEnum.ImageVectorGridFlattener:
											gridDocument = true;
											break;
									}

									// The DC is reset once per sheet, on its first slot. The
									// returned handle replaces pPrintDC, so later calls, including
									// DeleteDC, use it.
									if (resetDC && sheetPageIndex == 0)
									{
										IntPtr resetPrintDC = GDI32.ResetDC(pPrintDC, pPrintSetup.jac.iyz);
										if (resetPrintDC == IntPtr.Zero)
										{
											MessageBox.Show(
												Resources.ErrMsgErrorCreatingPrintJob + Marshal.GetLastWin32Error());
											stopPrinting = true;
											break;
										}
										pPrintDC = resetPrintDC;
									}

									// get the graphics object from this DC
									var graphics = Graphics.FromHdc(pPrintDC, pPrintSetup.jac.ᐂ);

									try
									{
										graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
										int passCount = 1;

										// work around for drawing to teeth properly --------
										if ((pPrintSetup.jac.iFields & DevmodeWrapper.DevModeFields.DM_PRINTQUALITY) == 0 || (pPrintSetup.jac.iFields & DevmodeWrapper.DevModeFields.DM_YRESOLUTION) == 0 || pPrintSetup.jac.xResolution <= 0)
										{
											Size fSize = PDFPrintSetup.GetDeviceCapsResolution(pPrintDC);

											pageWidth = fSize.Width;
											pageHeight = fSize.Height;
										}
										else
										{
											pageWidth = pPrintSetup.jac.xResolution;
											pageHeight = pPrintSetup.jac.iYRes;

											if (pageHeight <= 0)
											{
												pageHeight = pageWidth;
											}
										}

										pageWidth = Math.Min(MaxResolution, pageWidth);
										pageHeight = Math.Min(MaxResolution, pageHeight);

										float w, h;
										try
										{
											// Example: 850 × 1100 hundredths at 300 dpi gives w =
											// 2550 and h = 3300. Landscape swaps them, and
											// 25-hundredth left and right margins remove 150
											// pixels from w.
											PageSize size = pPrintSetup.PageSize;
											w = (int) ((size.Width/100f)*pageWidth);
											h = (int) ((size.Height/100f)*pageHeight);
											if (pPrintSetup.Landscape)
											{
												float swap = w;
												w = h;
												h = swap;
											}


											MarginsF margins = pPrintSetup.Margins;
											w -= ((margins.Left + margins.Right)/100f)*pageWidth;
											h -= ((margins.Top + margins.Bottom)/100f)*pageHeight;
										}
										catch (Exception)
										{
											// If reading the page size or margins throws, the
											// visible clip bounds of the printer graphics are used
											// instead.
											RectangleF bounds = graphics.VisibleClipBounds;

											w = bounds.Width;
											h = graphics.VisibleClipBounds.Height;
											if (pPrintSetup.Landscape)
											{
												float swap = w;
												w = h;
												h = swap;
											}
										}

										// GDI calcuations (page size and or margins) may be problematic when
										// drawing to graphics exceeding page margins. The following attempts to 
										// remedy this by always sizing a GDI+ print page by the expected
										// area of the page w/o regard to GDI clipping area...
										float unadjustedPageWidth = w;
										float unadjustedPageHeight = h;

										if (pPrintSetup.PrintEngineType == PrintEngineEnum.ImageVectorGridFlattener)
										{
											// Forces the bitmap path when the job reports buffSize
											// above 8000 and estimateBitLength above 1000000.
											rePrintMemoryOverflow = (buffSize > 8000 && estimateBitLength > 1000000);
										}

										// StartPage runs only for the first slot. Short-circuiting
										// skips it for later slots, which draw on the same
										// physical page.
										if (sheetPageIndex != 0 || GDI32.StartPage(pPrintDC) > 0)
										{
											try
											{
												printJob.BeginPrint();
												graphics.Transform = new System.Drawing.Drawing2D.Matrix();

												// The bitmap path is taken on memory overflow, for
												// more than 8 slots per sheet, or for a vector
												// document that is an image, has no grid, or is
												// scaled multiple pages per sheet. Everything else
												// draws directly.
												if (rePrintMemoryOverflow || totalPagePrintCount > 8
													|| (vectorDocument && (imageDocument || !gridDocument || (scaleMultiPagePerSheet))))
												{
													RectangleF scalingPageBounds = RectangleF.Empty;

													if (scaleMultiPagePerSheet)
													{
														scalingPageBounds = printJob.ᐁ(sheetPageIndex);
														// Slot bounds are scaled by the same /100 ×
														// resolution factor as the page size.
														scalingPageBounds.X = (scalingPageBounds.X / 100) * pageWidth;
														scalingPageBounds.Y = (scalingPageBounds.Y / 100) * pageHeight;
														scalingPageBounds.Width = (scalingPageBounds.Width / 100) * pageWidth;
														scalingPageBounds.Height = (scalingPageBounds.Height / 100) * pageHeight;

														// Adding 360 before the modulo maps negative
														// rotations, for example -90 to 270. Quarter turns
														// swap w and h so the buffer matches the rotated
														// slot.
														switch ((pPrintSetup.RotateBy + 360) % 360)
														{
															case 90:
															case 270:
																w = scalingPageBounds.Height;
																h = scalingPageBounds.Width;
																break;
															default:
																w = scalingPageBounds.Width;
																h = scalingPageBounds.Height;
																break;
														}
													}

													passCount = 1;

													// The limit is ImageBandLimit MiB, at least 4, and
													// the band is ImageBandSize MiB, clamped to 2–16.
													// Example: 2550 × 3300 = 8,415,000 exceeds
													// 4,194,304. Divided by 2,097,152 that gives 4.01,
													// so passCount is 5.
													long limit = (long)Math.Max(4, Math.Min(int.MaxValue, pPrintSetup.ImageBandLimit))*1024*1024;
													int bandSize = Math.Max(2, Math.Min(16, pPrintSetup.ImageBandSize))*1024*1024;

													if ((h*w) > limit)
													{
														passCount = (int)Math.Ceiling((double)(h*w/bandSize));
													}

													// Pass counts are stored on the shared print setup,
													// next to PrintPagePass, which is set on each pass.
													pPrintSetup.PrintPagePassCount = passCount;
													pPrintSetup.PrintPagePassGridCount = 0;


													// The buffer is one strip of w / passCount pixels by
													// the full height h; for example, 2550 / 5 gives a
													// 510-pixel-wide strip.
													int partialHeight = (int)(w/passCount);
													var printImageBuffer = ADrawImage.ᐁ(null, null, partialHeight, (int)h, false, System.Drawing.Imaging.PixelFormat.Format32bppArgb, true);
													// The pixel array stays pinned only inside the fixed
													// block, so the bitmap wrapping its pointer must not
													// be used outside it.
													var pImageBits = printImageBuffer.LockBits();

													fixed (byte* pImage = pImageBits)
													{
														var pImageBitmap = printImageBuffer.GetBitmap(new IntPtr(pImage));

														// Device-pixel coordinates are scaled by 100 /
														// resolution into the printer graphics'
														// hundredth-of-an-inch units.
														graphics.ScaleTransform(100f/pageWidth, 100f/pageHeight);

														graphics.Clip.MakeEmpty();
														// Places the slot on the sheet according to the
														// rotation, with a 2-unit upward offset.
														if (scaleMultiPagePerSheet)
														{
															switch ((pPrintSetup.RotateBy + 360) % 360)
															{
																case 0:
																	graphics.TranslateTransform(scalingPageBounds.X, scalingPageBounds.Y - 2f);
																	break;
																case 90:
																	graphics.TranslateTransform(
																		unadjustedPageWidth - w - scalingPageBounds.Y,
																		scalingPageBounds.X - 2f);
																	break;
																case 180:
																	graphics.TranslateTransform(
																		unadjustedPageWidth - w - scalingPageBounds.X,
																		unadjustedPageHeight - h - scalingPageBounds.Y - 2f);
																	break;
																case 270:
																	graphics.TranslateTransform(
																		scalingPageBounds.Y,
																		unadjustedPageHeight - h - scalingPageBounds.X - 2f);
																	break;
															}
														}

														// Strips are drawn right to left. PrintPagePass
														// counts up from 0, so with 5 passes, pass 4 is
														// PrintPagePass 0.
														for (int pass = passCount - 1; pass >= 0; pass--)
														{
															// A fresh graphics object over the same bitmap is
															// cleared to white each pass, so the previous strip
															// never shows through.
															var pBufferGraphics = APDFGraphics.FromImage(pImageBitmap, APDFGraphicsType.Print);

															pBufferGraphics.Clear(Color.White);

															if (scaleMultiPagePerSheet)
															{
																switch ((pPrintSetup.RotateBy + 360) % 360)
																{
																	case 0:
																		// Each buffer offset is the negation of the sheet
																		// translation above, minus the 2-unit shift,
																		// bringing the slot's content to the buffer origin.
																		pBufferGraphics.TranslateTransform(-scalingPageBounds.X, -scalingPageBounds.Y);
																		break;
																	case 90:
																		pBufferGraphics.TranslateTransform(-unadjustedPageWidth + w + scalingPageBounds.Y, -scalingPageBounds.X);
																		break;
																	case 180:
																		pBufferGraphics.TranslateTransform(-unadjustedPageWidth + w + scalingPageBounds.X, -unadjustedPageHeight + h + scalingPageBounds.Y);
																		break;
																	case 270:
																		pBufferGraphics.TranslateTransform(-scalingPageBounds.Y, -unadjustedPageHeight + h + scalingPageBounds.X);
																		break;
																}
															}

															// Inverse of the printer scaling, so the rendered
															// content, in hundredths of an inch, lands in buffer
															// pixels.
															pBufferGraphics.ScaleTransform(pageWidth/100f, pageHeight/100f);

															pPrintSetup.PrintPagePass = passCount - pass - 1;

															// The translation is prepended to the scale, so
															// partialHeight × 100 / resolution becomes
															// partialHeight × pass pixels, exposing only this
															// strip.
															pBufferGraphics.TranslateTransform(-partialHeight*(100f/pageWidth)*pass, 0);

															pContinuePagePrint = printJob.ᐁ(
																pBufferGraphics,
																sheetPageIndex,
																out printPageLimit,
																out pAttemptRetry);

															// Copies the strip to x = partialHeight × pass, in
															// the same pixel coordinates that the printer
															// scaling maps to the page.
															graphics.DrawImage(
																pImageBitmap,
																partialHeight*pass,
																0,
																partialHeight,
																h);

															pBufferGraphics.Dispose();
														}
													}
												}
												else
												{
													APDFGraphics pBufferGraphics;
													// Grid flattening uses PrintGridSize, and
													// PrintPagePassGridCount receives the flattener's
													// PagesInTransaction.
													if (vectorDocument && gridDocument)
													{
														PDFUtil.Report.MsgSilent("Print Grid");
														pBufferGraphics = APDFGraphics.FromGraphicsFlattened(
															graphics,
															APDFGraphicsType.Print,
															pPrintSetup.PrintGridSize,
															w,
															h,
															pageWidth,
															pageHeight);

														pPrintSetup.PrintPagePassCount = 1;
														pPrintSetup.PrintPagePassGridCount = (int)((PDFGraphicsGDIFlattener)pBufferGraphics).PagesInTransaction();
													}
													else
													{
														PDFUtil.Report.MsgSilent("Print Vector");
														pPrintSetup.PrintPagePassCount = 1;
														pPrintSetup.PrintPagePassGridCount = 0;

														pBufferGraphics = APDFGraphics.FromGraphics(graphics, APDFGraphicsType.Print);
													}

													pPrintSetup.PrintPagePass = 0;

													pContinuePagePrint = printJob.ᐁ(
														pBufferGraphics,
														sheetPageIndex,
														out printPageLimit,
														out pAttemptRetry);
												}
											}
											finally
											{
												// Pairs with the single StartPage: the page ends
												// after the sheet's last slot, or early when the
												// render call reports either flag as false.
												if (sheetPageIndex == (totalPagePrintCount - 1) || (pContinuePagePrint != true || pAttemptRetry != true))
												{
													GDI32.EndPage(pPrintDC);
												}
											}
										}
									}
									finally
									{
										if (graphics != null)
										{
											graphics.Dispose();
										}
									}

									// Either flag being false ends the whole job, not just the
									// sheet.
									if (pContinuePagePrint != true || pAttemptRetry != true)
									{
										stopPrinting = true;
										break;
									}
								}
								// test if we can proceed, cancel, or retry with band mode
								if (stopPrinting || pContinuePagePrint != true || pAttemptRetry != true)
								{
									break;
								}
							}

							printJob.ᐁ();
						}
						finally
						{
							// Runs even if drawing throws: a cancelled job is aborted, and any
							// other job is ended normally.
							if (printJob.Cancel)
							{
								GDI32.AbortDoc(pPrintDC);
							}
							else
							{
								GDI32.EndDoc(pPrintDC);
							}
						}
					}
					else
					{
						// StartDoc failed, so no page is started and the last Win32 error is
						// appended to the message.
						MessageBox.Show(
							Resources.ErrMsgErrorCreatingPrintJob + Marshal.GetLastWin32Error());
					}
				}
				finally
				{
					// Deletes whichever handle is current, which may be the one returned by
					// ResetDC.
					if (releaseDC)
					{
						GDI32.DeleteDC(pPrintDC);
					}

					// return collation setting back to what was, this is mostly a side effect issue
					if (pPrintSetup.NumberOfCopies == 1)
					{
						pPrintSetup.Collate = collate;
					}
				}
			}
		}

		/// <summary>
		/// Syncronization object for and instance of this class.
		/// </summary>
		public static object syncRoot = new object();
	}
}
