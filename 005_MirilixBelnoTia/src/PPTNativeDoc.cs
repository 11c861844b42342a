/*
 * Wraps one open PowerPoint presentation as a plugin document, so the host can list its slides,
 * store tagged data in it and turn chosen slides into pages of a PubDoc. OpenDoc or Initialize
 * must first attach a Presentation and create the page setup, because nearly every other member
 * reads m_oPresentation and m_oPageSetup. PlotLayoutToPubDoc does the main work. It maps "Slide N"
 * names to slide indexes, prints each run of consecutive slides to a temporary PostScript file,
 * and adds those files as pages. It then writes drawing info and, when enabled, copies hyperlinks,
 * bookmarks and document properties. TranslateCoordinates maps slide points onto the page for
 * those annotations.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml;
using System;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using SelviDex;
using Mirilix.Distillery;

using Mirilix.Distillery.PowerPoint;
using System.Reflection;
using System.Windows.Forms;
using Slide = Microsoft.Office.Interop.PowerPoint.Slide;
using TextRange = Microsoft.Office.Interop.PowerPoint.TextRange;
using Mirilix.Core.Utilities.Interop;
using Mirilix.Core.Utilities.GUI;
using Shape = Microsoft.Office.Interop.PowerPoint.Shape;
using Hyperlink = Microsoft.Office.Interop.PowerPoint.Hyperlink;
using Mirilix.Plugin.Localization;
using Mirilix.Core.SharedUtilities;
using ConversionSettings = Mirilix.DistilleryMS.ConversionSettings;

namespace Mirilix.BelnoTia
{
	/// <summary>
	/// Document adapter for a single Presentation. The plugin reference gives access to the
	/// PowerPoint application and its settings, and the presentation reference stays null until
	/// Initialize or OpenDoc sets it.
	/// </summary>
	public class PPTNativeDoc : ANativeDoc
	{
		private const string CLASS_NAME = "Mirilix.BelnoTia.PPTNativeDoc";
		PPTPlugin m_oPPTPlugin;
		Presentation m_oPresentation;
		/// <summary>
		/// Initialize sets this to true. OpenDoc checks it so that the document is initialized and
		/// added to the plugin's document list only on its first successful open.
		/// </summary>
		private bool m_bIsInitialized;
        /// <summary>
        /// Is2k compares the application's Version string with this exact text to decide between
        /// OpenOld and Open.
        /// </summary>
        private const string OFFICE2K = "9.0";

		public PPTNativeDoc(PPTPlugin pPlugin)
			: base(pPlugin)
		{
			m_oPPTPlugin = pPlugin;
			m_bIsInitialized = false;
		}

		public Presentation Presentation
		{
			get
			{
				return m_oPresentation;
			}
		}
		/// <summary>
		/// Path.GetExtension returns the extension with its leading period, for example ".pptx",
		/// and returns empty when the name has none, in which case the fallback without a period is
		/// used. Path.ChangeExtension in CreateTempPPTFile accepts either form.
		/// </summary>
		internal string PresentationFileExtension
		{
			get
			{
				string extension = Path.GetExtension(m_oPresentation.FullName);
				if (!string.IsNullOrEmpty(extension))
				{
					return extension;
				}
				return "pptx";
			}
		}
        /// <summary>
        /// Closes the presentation and drops the reference, so later members that check for null
        /// see no document. Errors are only logged, and the result is false in every case.
        /// </summary>
        public override bool CloseDoc(bool pSave)
		{
			try
			{
				m_oPresentation.Close();
				m_oPresentation = null;
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("Mirilix.BelnoTia.PPTNativeDocCloseDoc()", null, ex);
			}

			return false;
		}

        public override string CurrentPageType
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// The getter returns the first slide of the active window's selection, or the
		/// presentation's first slide when nothing is selected. When the window or selection cannot
		/// be read, the catch path also falls back to the first slide, so the result is "Slide 1"
		/// unless a different slide is selected.
		/// </summary>
		public override string CurrentSheetName
		{
			get
			{
				try
				{
					SlideRange oRange = m_oPPTPlugin.PPTApplication.ActiveWindow.Selection.SlideRange;

					Slide oSlide;
					if (oRange.Count > 0)
						oSlide = (Slide)oRange._Index(1);
					else
						oSlide = (Slide)m_oPresentation.Slides._Index(1);

					return string.Format("Slide {0}", oSlide.SlideIndex.ToString());
				}
				catch (Exception)
				{
					// This fallback is not guarded, so a presentation with no slides makes the
					// getter itself throw.
					Slide oSlide = (Slide)m_oPresentation.Slides._Index(1);
					return string.Format("Slide {0}", oSlide.SlideIndex.ToString());
				}
			}
			// The setter selects every slide whose Name equals the value and ignores any failure.
			set
			{
				try
				{
					foreach (Slide oSlide in m_oPresentation.Slides)
					{
						if (oSlide.Name == value)
						{
							oSlide.Select();
						}
					}
				}
				catch (Exception) { }
			}
		}
        public override bool ExeCmd(string pCmd, string pArgs)
		{
			return false;
		}
        /// <summary>
        /// Turns a sheet filter into a list of sheet names: the "all" cases list every slide,
        /// "*Current*" lists the current slide, and any other text is passed back as a single name.
        /// </summary>
        public override List<string> FilterSheets(string pSheetFilter)
		{
			List<string> oList = new List<string>();

			switch (pSheetFilter)
			{
				case "": //Do this just to be consistent if a user calls it directly
				case "All Slides by Name":
				case "All Slides":
				case null: //To allow for Persistent Options
					{
						// SheetCount is -1 when there is no presentation, so this loop does not
						// run and the list comes back empty.
						for (int ii = 0; ii < SheetCount; ii++)
						{
							oList.Add(GetSheetName(ii));
						}
					}
					break;
				case "*Current*":
					{
						oList.Add(CurrentSheetName);
					}
					break;
				// The filter is not checked against the slides; PlotLayoutToPubDoc simply skips
				// names that match no slide.
				default:
					{
						oList.Add(pSheetFilter);
					}
					break;
			}

			return oList;
		}

		public override string FullName
		{
			get
			{
				try
				{
					if (m_oPresentation != null)
						return m_oPresentation.FullName;
					else
						return null;
				}
				catch (Exception)
				{
					return null;
				}
			}
		}

        public override bool GetDoc(ref object pNativeApp, ref object pDoc)
		{
			return false;
		}

        public override bool GetPoint(out double pXpos, out double pYpos, string sLayout)
		{
			pXpos = 0.000;
			pYpos = 0.0;

			return false;
		}

        public override bool GetRectangle(out double pX1, out double pY1, out double pX2, out double pY2, string sLayout)
		{
			pX1 = 0.0;
			pY1 = 0.0;
			pX2 = 0.0;
			pY2 = 0.0;
			return false;
		}

        /// <summary>
        /// Converts a zero-based sheet number to a one-based slide name, so 0 gives "Slide 1".
        /// PlotLayoutToPubDoc matches these names against SlideIndex.
        /// </summary>
        public override string GetSheetName(int pSheetNum)
		{
			return string.Format("Slide {0}", (pSheetNum + 1).ToString());
		}

        /// <summary>
        /// Attaches the given object, which must be a Presentation or the cast throws and the
        /// result is false. It creates the page setup only once but reinitializes it against this
        /// document on every call, and it logs begin and end with the result.
        /// </summary>
        public override bool Initialize(object pCadDoc)
		{
			bool bResult = true;
			try
			{
				PushbuttonPub.log.Begin("Mirilix.BelnoTia.PPTNativeDocInitialize()");

				if (m_oPresentation != (Presentation)pCadDoc)
				{
					m_oPresentation = (Presentation)pCadDoc;
				}

				if (m_oPageSetup == null)
					m_oPageSetup = new PPTPageSetup(m_oPPTPlugin.UseDistillery);

				m_oPageSetup.Initialize(this);

				m_bIsInitialized = true;
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err(null, null, ex);
				bResult = false;
			}
			finally
			{
				PushbuttonPub.log.End(bResult.ToString());
			}

			return bResult;
		}

        public override bool IsActive
		{
			get
			{
				return false;
			}
		}

		public override string Name
		{
			get
			{
				try
				{
					if (m_oPresentation != null)
						return m_oPresentation.Name;
					else
						return null;
				}
				catch (Exception)
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Saves a copy of the presentation under the PubDoc's temporary file name with the
		/// presentation's own extension, and returns that path. The open presentation keeps its own
		/// path.
		/// </summary>
		internal string CreateTempPPTFile(PubDoc pubDoc)
		{
			var presentationFileExtension = PresentationFileExtension;
			if (string.IsNullOrEmpty(presentationFileExtension))
				throw new Exception("Unknown PPTNativeDoc format");


			var path = Path.ChangeExtension(pubDoc.GetTempPsFileName(), presentationFileExtension);
			m_oPresentation.SaveCopyAs(path);
			return path;
		}
		/// <summary>
		/// Builds a distillery conversion, rather than printing, from a saved copy of the
		/// presentation. The transfer flags come from the global conversion settings, the
		/// document's page setup is passed in, and the result is stored in pubDoc.DistilleryDocs.
		/// </summary>
		internal AddToPubDocResultEnu GenerateTempPdf(PubDoc pubDoc, JobOpts pJobOptions, IProgressCallback pProgressCallback)
		{
			var filename = pubDoc.GetTempPsFileName() + ".pdf";
			var pptFile = CreateTempPPTFile(pubDoc);
			var transferFileProperties = Plugin.GlobalConversionSettings.GetBool("TransferFileProperties");
			var transferHyperlinks = Plugin.GlobalConversionSettings.GetBool("TransferHyperlinks");
			var transferBookmarks = Plugin.GlobalConversionSettings.GetBool("TransferBookmarks");
			var settings = new ConversionSettings(m_oPlugin.GlobalConversionSettings.AppName, pJobOptions, m_oPageSetup as APageSetup, transferFileProperties, transferHyperlinks, false, transferBookmarks, false, false, false, 0);
			// The slide selection is made from the integer "WhatToPlot" setting, cast to the
			// distillery enum, together with the current slide name.
			var doc = new DistilleryPowerPointDoc(filename, pptFile, settings, new SlideSelection((Mirilix.Distillery.PowerPoint.WhatToSave)m_oPPTPlugin.GlobalConversionSettings.GetInt("WhatToPlot"), CurrentSheetName));
			doc.ApplyPageSizes();
			
			pubDoc.DistilleryDocs = new DistilleryDocuments(doc, null);
			// The temporary copy is deleted only after the document has been built and
			// ApplyPageSizes has returned. An exception before this point leaves the copy on disk.
			File.Delete(pptFile);
			return AddToPubDocResultEnu.pbAddToPubDocSuccessful;
		}

		/// <summary>
		/// Opens a file in the given PowerPoint application, registering the document with the
		/// plugin on its first open. It returns false when Open yields null or when any step
		/// throws, and the error is logged.
		/// </summary>
		public override bool OpenDoc(ref object pNativeApp, string pFileName)
		{
			try
			{
				// Set for the whole call and reset in the finally block, so the plugin can tell
				// that this open was started by the plugin itself.
				m_oPPTPlugin.IgnoreOpenEvent = true;

				Microsoft.Office.Interop.PowerPoint.Application oApp = (Microsoft.Office.Interop.PowerPoint.Application)pNativeApp;

				Microsoft.Office.Interop.PowerPoint.Presentation oPresentation = null;

				// Terrible hack, but we need to somehow pop up the password dialog since Office doesn't do it.
				ThreadPool.QueueUserWorkItem(e =>
				{
					// The background work item checks every 100 ms for a window with class
					// "NUIDialog" and title "Password" and brings it to the foreground, so a
					// password prompt raised by the Open call below is not hidden behind other
					// windows.
					var processes = System.Diagnostics.Process.GetProcessesByName("POWERPNT");
					foreach (var process in processes)
					{
						var ptr = User32.FindWindow("NUIDialog", "Password");
						while (ptr == IntPtr.Zero)
						{
							ptr = User32.FindWindow("NUIDialog", "Password");
							Thread.Sleep(100);
						}
						User32.SetForegroundWindow(ptr);
					}
				});

				// Both calls open the file read-only, not untitled and without a window.
				if (Is2k())
					oPresentation = oApp.Presentations.OpenOld(pFileName, MsoTriState.msoTrue, MsoTriState.msoFalse, MsoTriState.msoFalse);
				else
					oPresentation = oApp.Presentations.Open(pFileName, MsoTriState.msoTrue, MsoTriState.msoFalse, MsoTriState.msoFalse);

				if (oPresentation == null) { return false; }

				// Registration happens only once: the document is initialized, added to the
				// plugin's list, and the open and activate events are raised with the file name.
				if (!m_bIsInitialized)
				{
					Initialize(oPresentation);
					((List<ANativeDoc>)m_oPlugin.NativeDocList).Add(this);
					m_oPlugin.OnDocOpenStub(pFileName);
					m_oPlugin.OnDocActivateStub(pFileName);
				}

				return true;
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("Mirilix.BelnoTia.PPTNativeDocOpenDoc()", null, ex);
				return false;
			}
			finally
			{
				m_oPPTPlugin.IgnoreOpenEvent = false;
			}
		}

        public override AddToPubDocResultEnu PlotLayoutToPubDoc(PubDoc pPubDoc, string[] pSheets, JobOpts pJobOptions, bool pSilent, bool pPlotByView, System.Xml.XmlTextWriter pXw, string pOutFile)
		{
			return PlotLayoutToPubDoc(pPubDoc, pSheets, pJobOptions, pSilent, pPlotByView, pXw, pOutFile, null);
		}

		/// <summary>
		/// Reports whether the application counts as older than the versions that expose
		/// PrintOptions.Ranges. A version that parses to 14 or less counts as older, and so does a
		/// version string that does not parse.
		/// </summary>
		private bool BeforeVersion2013()
		{

			var isOlder = true;
			double intVersion = 0;

			if (double.TryParse(m_oPPTPlugin.PPTApplication.Version, System.Globalization.NumberStyles.Float, PushbuttonPub.NFI, out intVersion))
			{
				isOlder = intVersion <= 14;
			}

			return isOlder;
		}
		/// <summary>
		/// Prints the requested slides into the PubDoc and returns a result code. Cancellation
		/// through the progress callback returns pbUserCancelled, a missing native page setup
		/// returns pbNativePlotSettingsNotExist, and any exception is logged and returns
		/// pbAddPstoPubDocFailed. A page setup must already exist from Initialize.
		/// </summary>
		internal AddToPubDocResultEnu PlotLayoutToPubDoc(PubDoc pPubDoc, string[] pSheets, JobOpts pJobOptions, bool pSilent, bool pPlotByView, System.Xml.XmlTextWriter pXw, string pOutFile, IProgressCallback pProgressCallback)
		{
			AddToPubDocResultEnu intResult = AddToPubDocResultEnu.pbAddToPubDocSuccessful;

			try
			{
				PushbuttonPub.log.Begin("Mirilix.BelnoTia.PPTNativeDocPlotLayoutToPubDoc()");

				var slidesToPrint = new List<Tuple<int, int>>();

				// The user's print ranges are saved here so that they can be put back after the
				// PrintOut calls below, which change them.
				if (!BeforeVersion2013())
				{
					foreach (PrintRange o in m_oPresentation.PrintOptions.Ranges)
					{
						slidesToPrint.Add(new Tuple<int, int>(o.Start, o.End));
					}
				}

				PPTPageSetup oSetupInDoc = m_oPageSetup as PPTPageSetup;
				PPTPageSetup oPPTPageSetup = new PPTPageSetup(m_oPPTPlugin.UseDistillery);

				TransferFileProperties(pPubDoc);

				if (!oPPTPageSetup.Initialize(this, pbPageSetupTypeEnu.pbNativePageSetup))
				{
					intResult = AddToPubDocResultEnu.pbNativePlotSettingsNotExist;
					return intResult;
				}

				// The document's own page setup is used only when it is initialized and its
				// "UsePageSetup" flag is set. Otherwise the native setup read from PowerPoint just
				// above is used.
				if (!oSetupInDoc.IsInitiallized || !oSetupInDoc.GetBool("UsePageSetup"))
				{
					oSetupInDoc = oPPTPageSetup;
				}

				// The chosen setup is written to PowerPoint before printing, so PrintOut uses the
				// job's page settings.
				oSetupInDoc.SaveNativePageSetup(this, pJobOptions, false);
				pJobOptions.Save();

				double fltPageWidth = 0;
				double fltPageHeight = 0;
				int intRotate = 0;

				//PowerPoint dosen't like to print landscape when the PageSetup is portrait, this is a work around for that.
				oSetupInDoc.GetPageSize(this, out fltPageWidth, out fltPageHeight, out intRotate);

				//PowerPoint has an option to plot in the background, turn that off
				m_oPresentation.PrintOptions.PrintInBackground = MsoTriState.msoFalse;
				List<string> lstPlottedSheets = new List<string>(pSheets);
				List<int> lstPlottedSlidesIndex = new List<int>();

				int intResult2 = 0;
				int intSlideIndex = 0;
				int intOffSet = 0;
				int intPagesPlotted = 0;

				bool bTransferHyperLinks = m_oPlugin.GlobalConversionSettings.GetBool("TransferHyperlinks");
				bool bTransferBookmarks = m_oPlugin.GlobalConversionSettings.GetBool("TransferBookmarks");

				// Each slide is visited once, so duplicate names in pSheets still produce each
				// index at most once. Names that match no "Slide N" are dropped.
				foreach (Slide oSlide in m_oPresentation.Slides)
				{
					string curSheetName = "Slide " + oSlide.SlideIndex;

					if (lstPlottedSheets.Contains(curSheetName))
					{
						intSlideIndex = oSlide.SlideIndex;
						lstPlottedSlidesIndex.Add(intSlideIndex);
					}
				}

				// Sorting is required because the grouping below only detects runs of consecutive
				// indexes in ascending order.
				lstPlottedSlidesIndex.Sort();
                if (pProgressCallback != null)
                {
                    pProgressCallback.Increment(10);
                    if (pProgressCallback.IsAborting)
                    {
                        intResult = AddToPubDocResultEnu.pbUserCancelled;
                        return intResult;
                    }
                }

				// Both lists are rebuilt in sorted index order. lstPlottedSheets now holds the
				// slide Name values, and lstSheetNames holds the "Slide N" labels that are passed
				// to OnAddPageStub.
				lstPlottedSheets = new List<string>();
				List<string> lstSheetNames = new List<string>();

				for (int i = 0; i < lstPlottedSlidesIndex.Count; i++)
				{
					foreach (Slide oSlide in m_oPresentation.Slides)
					{
						if (oSlide.SlideIndex == lstPlottedSlidesIndex[i])
						{
							lstPlottedSheets.Add(oSlide.Name);
							lstSheetNames.Add("Slide " + oSlide.SlideIndex);
							break;
						}
					}
				}

				string strTempPSFile = pPubDoc.GetTempPsFileName() + ".ps";

				// Groups the sorted indexes into runs of consecutive slides and prints each run as
				// one PostScript file. For example, indexes 1, 2, 3 and 5 give one file with
				// slides 1 to 3 (three pages) and a second file with slide 5 (one page).
				if (lstPlottedSlidesIndex.Count > 0)
				{
					int intFirstSlideIndex = lstPlottedSlidesIndex[0];
					int intLastSlideIndex = lstPlottedSlidesIndex[0];
					for (int i = 1; i < lstPlottedSlidesIndex.Count; i++)
					{
						int intNextSlideIndex = lstPlottedSlidesIndex[i];

						if (intNextSlideIndex == intLastSlideIndex + 1)
						{
							intLastSlideIndex++;
						}
						else
						{
							// PrintOut takes slide numbers, which begin at FirstSlideNumber, so
							// the indexes are shifted by that value minus one. With
							// FirstSlideNumber 10, indexes 1 to 3 are printed as 10 to 12.
							intOffSet = m_oPresentation.PageSetup.FirstSlideNumber - 1;
							intFirstSlideIndex = intFirstSlideIndex + intOffSet;
							intLastSlideIndex = intLastSlideIndex + intOffSet;
							intPagesPlotted = (intLastSlideIndex - intFirstSlideIndex) + 1;
							System.Windows.Forms.Application.DoEvents();

							m_oPresentation.PrintOut(intFirstSlideIndex, intLastSlideIndex, strTempPSFile, 1, MsoTriState.msoFalse);

							// Result codes are combined with OR, so one nonzero code from any run
							// marks the whole job as failed at the check below.
							intResult2 |= pPubDoc.AddPage(strTempPSFile, intPagesPlotted, pJobOptions, 0);
							intFirstSlideIndex = intNextSlideIndex;
							intLastSlideIndex = intNextSlideIndex;
							// Each run needs its own temporary file name, because AddPage receives
							// the file path.
							strTempPSFile = pPubDoc.GetTempPsFileName() + ".ps";
						}
					}

					// The last run is still open when the loop ends, so it is shifted and printed
					// here. When only one slide is selected, this is the only print.
					intOffSet = m_oPresentation.PageSetup.FirstSlideNumber - 1;
					intFirstSlideIndex = intFirstSlideIndex + intOffSet;
					intLastSlideIndex = intLastSlideIndex + intOffSet;
					intPagesPlotted = (intLastSlideIndex - intFirstSlideIndex) + 1;
					System.Windows.Forms.Application.DoEvents();
					m_oPresentation.PrintOut(intFirstSlideIndex, intLastSlideIndex, strTempPSFile, 1, MsoTriState.msoFalse);
					intResult2 |= pPubDoc.AddPage(strTempPSFile, intPagesPlotted, pJobOptions, 0);

					try
					{
						// When not silent, the print state is restored. On newer versions the
						// ranges saved at the start are reapplied, and on older versions PrintOut
						// is called with zero slides and an empty file name.
						if (!pSilent)
						{
							if (BeforeVersion2013())
							{
								m_oPresentation.PrintOut(0, 0, "", 0, MsoTriState.msoFalse);
							}
							else
							{
								m_oPresentation.PrintOptions.Ranges.ClearAll();

								foreach (var item in slidesToPrint)
								{
									m_oPresentation.PrintOptions.Ranges.Add(item.Item1, item.Item2);
								}
							}
						}
					}
					catch
					{
						// We can't control how user updates PowerPoint, so this is a safety net
						// if this call doesn't work
					}
					if (pProgressCallback != null)
                    {
                        pProgressCallback.SetText(CoreLoc.Translated.ProgressDonePlotting);
                        if (pProgressCallback.IsAborting)
                        {
                            intResult = AddToPubDocResultEnu.pbUserCancelled;
                            return intResult;
                        }
                    }

					// When any AddPage call failed, the error is only logged: no drawing info or
					// annotations are written, and the method still returns success.
					if (intResult2 != 0)
					{
						PushbuttonPub.log.Err(null, "AddPage Failed With: " + intResult2, null);

					}
					else
					{
						// Hyperlinks and bookmarks are copied only when "OutputType" is 0. For
						// other output types, all annotations are cleared after the loop.
						var transferData = oSetupInDoc.GetInt("OutputType") == 0;
						// The page offset starts at one minus the number of sheets and rises by
						// one per sheet while every annotation is passed page 0. For three sheets
						// the offsets are -2, -1 and 0, and the offset is reset to 0 afterwards.
						var startPage = -lstPlottedSheets.Count + 1;
						pPubDoc.PageOffset = startPage;
						for (int i = 0; i < lstPlottedSheets.Count; i++)
						{
							if (pXw != null)
							{
								pXw.WriteStartElement("DrawingInfo");
								pXw.WriteStartElement("FileName");
								pXw.WriteString(Mirilix.Core.Utilities.WebUtil.BBUrlEncode(Path.GetFileName(pOutFile)));
								pXw.WriteEndElement();
								pXw.WriteStartElement("SheetName");
								pXw.WriteString(Mirilix.Core.Utilities.WebUtil.BBUrlEncode("Slide " + (i + 1)));
								pXw.WriteEndElement();
								pXw.WriteStartElement("SheetView");
								pXw.WriteString(Mirilix.Core.Utilities.WebUtil.BBUrlEncode(""));
								pXw.WriteEndElement();
								pXw.WriteStartElement("Width");
								// Page sizes are in points, so dividing by 72 gives inches. A
								// width of 792 points is written as "11.0".
								double dblWidth = fltPageWidth / 72.0;
								pXw.WriteString(dblWidth.ToString("0.0", PushbuttonPub.NFI));
								pXw.WriteEndElement();
								pXw.WriteStartElement("Height");
								double dblHeight = fltPageHeight / 72.0;
								pXw.WriteString(dblHeight.ToString("0.0", PushbuttonPub.NFI));
								pXw.WriteEndElement();
								pXw.WriteEndElement();
							}
                            if (pProgressCallback != null)
                            {
                                pProgressCallback.Increment(20);
                                if (pProgressCallback.IsAborting)
                                {
                                    intResult = AddToPubDocResultEnu.pbUserCancelled;
                                    return intResult;
                                }
                            }

                            if (transferData)
							{
								if (bTransferHyperLinks)
								{
									if (pProgressCallback != null)
                                    {
                                        pProgressCallback.SetText(CoreLoc.Translated.ProgressTransferringHyperlinks);
                                        if (pProgressCallback.IsAborting)
                                        {
                                            intResult = AddToPubDocResultEnu.pbUserCancelled;
                                            return intResult;
                                        }
                                    }

                                    TransferHyperlinks(pPubDoc, lstPlottedSlidesIndex[i], 0);
								}

								if (bTransferBookmarks)
								{
									if (pProgressCallback != null)
                                    {
                                        pProgressCallback.SetText(CoreLoc.Translated.ProgressTransferringBookmarks);
                                        if (pProgressCallback.IsAborting)
                                        {
                                            intResult = AddToPubDocResultEnu.pbUserCancelled;
                                            return intResult;
                                        }
                                    }

                                    TransferBookmarks(pPubDoc, lstPlottedSlidesIndex[i], 0);
								}
							}

							// The plugin's add-page event receives the "Slide N" label for the
							// actual slide. The SheetName written to the XML above, by contrast,
							// uses the position in the list plus one.
							m_oPlugin.OnAddPageStub(pPubDoc, lstSheetNames[i], pSilent);
							pPubDoc.PageOffset++;
						}

						pPubDoc.PageOffset = 0;
						if (!transferData)
						{
							pPubDoc.ClearAnnotations();
						}
					}
				}

				// The native setup read at the start is restored and saved back to PowerPoint
				// using a copy of the job options, and its settings are then reset.
				if (oPPTPageSetup.IsInitiallized)
				{
					oPPTPageSetup.Restore();
					oPPTPageSetup.SaveNativePageSetup(this, pJobOptions.Copy(), true);
					oPPTPageSetup.ResetSettings(this);
				}
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("", "", ex);
				intResult = AddToPubDocResultEnu.pbAddPstoPubDocFailed;
			}
			finally
			{
				PushbuttonPub.log.End();
			}

			return intResult;
		}

		/// <summary>
		/// Adds a bookmark named after the slide's title text that jumps to the given page. Slides
		/// without a title shape, without a text frame or with empty title text add nothing, and
		/// errors are logged.
		/// </summary>
		private void TransferBookmarks(PubDoc pPubDoc, int pSlideIndex, int pPage)
		{
			try
			{
				Slide oCurSlide = (Slide)m_oPresentation.Slides._Index(pSlideIndex);

				if (oCurSlide.Shapes != null)
				{
					if (oCurSlide.Shapes.Title != null)
					{
						Shape bmShape = oCurSlide.Shapes.Title;

						if (bmShape.HasTextFrame == MsoTriState.msoTrue)
						{
							string bmTitle = bmShape.TextFrame.TextRange.Text;
							if (bmTitle != null && bmTitle != "")
							{
								pPubDoc.AddJumpToPageBookmark(bmTitle, 0, 0, 0, pPage);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("Mirilix.BelnoTia.PPTNativeDocTransferBookmarks()", null, ex);
			}
		}

		/// <summary>
		/// Copies the hyperlinks of one slide and of its custom layout to the given page. Each
		/// link's rectangle is flipped from PowerPoint's top-down coordinates to bottom-up
		/// coordinates and then mapped onto the page. An exception stops the remaining links on
		/// that slide.
		/// </summary>
		private void TransferHyperlinks(PubDoc pPubDoc, int pSlideIndex, int pPage)
		{
			try
			{
				Slide oCurSlide = (Slide)m_oPresentation.Slides._Index(pSlideIndex);
				List<Hyperlink> oHyperLinkList = new List<Hyperlink>();
				
				foreach (Hyperlink oHyperlink in oCurSlide.Hyperlinks)
				{
					oHyperLinkList.Add(oHyperlink);
				}

				// Links placed on the slide's custom layout also appear on the slide, so they are
				// added too.
				foreach (Hyperlink oHyperlink in oCurSlide.CustomLayout.Hyperlinks)
				{
					oHyperLinkList.Add(oHyperlink);
				}

				foreach (Hyperlink oHyperlink in oHyperLinkList)
				{
					var hyperlinktype = oHyperlink.Type;
					var actionSetting = oHyperlink.Parent as ActionSetting;
					var hlsOffsetX = 0.0;
					var hlsOffsetY = 0.0;
					var hlWidth = 0.0;
					var hlHeight = 0.0;
					// Text-range links take the bounds of their text, and shape links take the
					// bounds of their shape. Any other link type keeps an all-zero rectangle.
					if (hyperlinktype == MsoHyperlinkType.msoHyperlinkRange)
					{
						var oShape = actionSetting.Parent as TextRange;
						hlsOffsetX = oShape.BoundLeft;
						// The bottom edge is the slide height minus top and height, and the top
						// edge is the slide height minus top. For example, with a slide height of
						// 540, a top of 100 and a height of 50, the link spans Y from 390 to 440.
						hlsOffsetY = m_oPresentation.PageSetup.SlideHeight - oShape.BoundTop - oShape.BoundHeight;
						hlWidth = oShape.BoundLeft + oShape.BoundWidth;
						hlHeight = m_oPresentation.PageSetup.SlideHeight - oShape.BoundTop;
					}
					else if (hyperlinktype == MsoHyperlinkType.msoHyperlinkShape)
					{
						var oShape = actionSetting.Parent as Shape;
						hlsOffsetX = oShape.Left;
						hlsOffsetY = m_oPresentation.PageSetup.SlideHeight - oShape.Top - oShape.Height;
						hlWidth = oShape.Left + oShape.Width;
						hlHeight = m_oPresentation.PageSetup.SlideHeight - oShape.Top;
					}

					var startX = 0.0;
					var startY = 0.0;
					var endX = 0.0;
					var endY = 0.0;

					// The corners are already flipped, so the translation is called without
					// offsets and applies only scaling and centring.
					TranslateCoordinatesHyperlinks(hlsOffsetX, hlsOffsetY, out startX, out startY);
					TranslateCoordinatesHyperlinks(hlWidth, hlHeight, out endX, out endY);

					// An external address takes priority. Otherwise the sub-address is resolved to
					// a page number, and links that resolve to 0 or less are dropped.
					if (oHyperlink.Address != null)
					{
						pPubDoc.AddHyperLink(pPage, startX, startY, endX, endY, oHyperlink.Address);
					}
					else if (oHyperlink.SubAddress != null)
					{
						int subAddress = GetPageFromSubAddress(oHyperlink.SubAddress);
						if (subAddress > 0)
						{
							pPubDoc.AddHyperlink(pPage, startX, startY, endX, endY, subAddress);
						}
					}
				}
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("Mirilix.BelnoTia.PPTNativeDocTransferHyperlinks()", null, ex);
			}
		}

		/// <summary>
		/// Returns the second comma-separated field as an integer, so "a,3,b" gives 3. A
		/// sub-address without a comma or with a non-numeric second field is logged and gives -1.
		/// </summary>
		private int GetPageFromSubAddress(string pSubAddress)
		{
			try
			{
				string[] oResult = pSubAddress.Split(',');

				return int.Parse(oResult[1]);
			}

			catch (Exception ex)
			{
				PushbuttonPub.log.Err("Mirilix.BelnoTia.PPTNativeDocGetPageFromSubAddress()", null, ex);
				return -1;
			}
		}

		/// <summary>
		/// Sets the title and author first, then copies custom properties only when
		/// "TransferFileProperties" is on, and copies built-in properties in every case.
		/// </summary>
		private void TransferFileProperties(PubDoc pPubDoc)
		{
			try
			{
				SetDocProperties(pPubDoc);
				if (m_oPlugin.GlobalConversionSettings.GetBool("TransferFileProperties"))
				{
					TransferFileProperties(m_oPresentation.CustomDocumentProperties, pPubDoc);
				}

				TransferFileProperties(m_oPresentation.BuiltInDocumentProperties, pPubDoc);
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("Mirilix.BelnoTia.PPTNativeDocTransferFileProperties()", null, ex);
			}
		}

		/// <summary>
		/// Reads a property collection through late binding, because the property objects are COM
		/// objects without typed wrappers here. It reads Count and then calls Item with each index
		/// from 1 to Count.
		/// </summary>
		private void TransferFileProperties(object pDocPropertiesObj, PubDoc pPubDoc)
		{
			var type = pDocPropertiesObj.GetType();

			var count = (int)type.InvokeMember("Count",
				BindingFlags.GetProperty,
				null,
				pDocPropertiesObj,
				null);

			for (int i = 0; i < count; i++)
			{
				try
				{
					var args = new Object[1];
					// The collection is indexed from 1, so the first item is Item(1).
					args[0] = i + 1;

					var property = type.InvokeMember("Item",
						BindingFlags.GetProperty,
						null,
						pDocPropertiesObj,
						args);

					var propertyType = property.GetType();

					// A value that is not a string makes this cast throw, so that property is
					// skipped by the catch below. Only properties whose name and value are both
					// non-empty strings are added.
					var pptPropertyValue = (string)propertyType.InvokeMember("Value",
						BindingFlags.GetProperty,
						null,
						property,
						null);

					var pptPropertyName = (string)propertyType.InvokeMember("Name",
						BindingFlags.GetProperty,
						null,
						property,
						null);

					if (pptPropertyName != null && pptPropertyName != "" && pptPropertyValue != null && pptPropertyValue != "")
					{
						var pptName = pptPropertyName;
						pPubDoc.AddCustomInfo(pptName, pptPropertyValue);
					}
				}
				catch (Exception)
				{
					//some properties don't exist, ex. Name and therefore through an exception. But we still want
					//to process the other properties. Therefore catch exception and continue the loop.
				}
			}
		}

		/// <summary>
		/// Reads the built-in Author and Title properties through late binding and passes them to
		/// the PubDoc, with the current time used for both dates, and adds a "Creator" entry with
		/// the application's name and version.
		/// </summary>
		private void SetDocProperties(PubDoc pPubDoc)
		{
			try
			{
				var defaultProperties = m_oPresentation.BuiltInDocumentProperties;
				var defaultPropertiesType = defaultProperties.GetType();

				var authorArgs = new Object[1];
				authorArgs[0] = "Author";

				var authorProperty = defaultPropertiesType.InvokeMember("Item",
					BindingFlags.GetProperty,
					null,
					defaultProperties,
					authorArgs);

				var authorPropertyType = authorProperty.GetType();

				var authorPropertyValue = (string)authorPropertyType.InvokeMember("Value",
					BindingFlags.GetProperty,
					null,
					authorProperty,
					null);

				var titleArgs = new Object[1];			
				titleArgs[0] = "Title";
				
				var titleProperty = defaultPropertiesType.InvokeMember("Item",
					BindingFlags.GetProperty,
					null,
					defaultProperties,
					titleArgs);
				
				var titlePropertyType = titleProperty.GetType();
				
				var titlePropertyValue = (string)titlePropertyType.InvokeMember("Value",
					BindingFlags.GetProperty,
					null,
					titleProperty,
					null);

				// An empty or missing title falls back to the file name of the presentation.
				if (titlePropertyValue == null || titlePropertyValue.Length == 0)
				{
					titlePropertyValue = Path.GetFileName(FullName);
				}
				pPubDoc.SetDocInfo(titlePropertyValue, authorPropertyValue, DateTime.Now, DateTime.Now);
				pPubDoc.AddCustomInfo("Creator", string.Format("{0} {1}", PushbuttonPub.APP_NAME, PushbuttonPub.Version));
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err(null, "Error Setting Properties!", ex);
			}
		}

        public override bool Refresh()
		{
			return false;
		}

        public override bool ReleaseDoc()
		{
			return false;
		}

		/// <summary>
		/// Stores the values as a single presentation tag named "BSI" plus the key, joined with 'þ'
		/// as the separator. For example, ["a","b"] is stored as "aþb". The result is false when no
		/// presentation is attached.
		/// </summary>
		public override bool SetNativeData(string pKey, string[] pData)
		{
			if (m_oPresentation != null)
			{
				var oStringBuilder = new StringBuilder();
				for (int ii = 0; ii < pData.Length; ii++)
				{
					oStringBuilder.Append(pData[ii]);
					if (ii != (pData.Length - 1))
						oStringBuilder.Append('þ');
				}
				m_oPresentation.Tags.Add("BSI" + pKey, oStringBuilder.ToString());
				return true;
			}
			return false;
		}

        /// <summary>
        /// Reverses SetNativeData. It searches the tags from index 1 to Count for the prefixed key
        /// and splits the value on the same separator, so "aþb" gives ["a","b"].
        /// </summary>
        public override string[] GetNativeData(string pKey)
		{
			try
			{
				if (m_oPresentation != null)
				{
					for (int ii = 1; ii <= m_oPresentation.Tags.Count; ii++)
					{
						string sTagKey = m_oPresentation.Tags.Name(ii);
						// The name comparison ignores case, so keys that differ only in case find
						// the same tag.
						if (sTagKey.ToLower() == ("BSI" + pKey).ToLower())
						{
							string sData = m_oPresentation.Tags.Value(ii);
							// An empty stored value gives null rather than an array with one empty
							// string. This means that saving an empty array, or [""], reads back
							// as null.
							if (sData == "")
								return null;
							var sData_split = sData.Split(new char[] { 'þ' });
							return sData_split;
						}
					}
					return null;
				}
				return null;
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Returns -1 when there is no presentation or when the count cannot be read. Callers that
		/// loop up to this value then do nothing.
		/// </summary>
		public override int SheetCount
		{
			get
			{
				try
				{
					if (m_oPresentation != null)
						return m_oPresentation.Slides.Count;
					else
						return -1;
				}
				catch (Exception)
				{
					return -1;
				}
			}
		}

		public override bool TranslateCoordinates(double pXpos, double pYpos, out double pX, out double pY)
		{
			return TranslateCoordinates(pXpos, pYpos, out pX, out pY, true);
		}

		private bool TranslateCoordinatesHyperlinks(double pXpos, double pYpos, out double pX, out double pY)
		{
			return TranslateCoordinates(pXpos, pYpos, out pX, out pY, false);
		}

        /// <summary>
        /// Maps a slide point to page coordinates. With offsets, it first flips Y so that it is
        /// measured from the bottom of the slide. With "FitToPage" set to 1, it scales by the
        /// smaller of the width and height ratios, and it always centres the scaled slide on the
        /// page.
        /// </summary>
        public override bool TranslateCoordinates(double pXpos, double pYpos, out double pX, out double pY, bool pWithOffsets)
		{
			PPTPageSetup pPageSetup = (PPTPageSetup)base.PageSetup;

			double fltSlideWidth = m_oPresentation.PageSetup.SlideWidth;
			double fltSlideHeight = m_oPresentation.PageSetup.SlideHeight;

			// Callers whose Y is already measured from the bottom, such as the hyperlink code,
			// pass false to avoid flipping it twice.
			if (pWithOffsets)
			{
				pYpos = fltSlideHeight - pYpos;
			}

			bool bFitToPage = pPageSetup.GetInt("FitToPage") == 1;

			double fltPageWidth;
			double fltPageHeight;
			int intRotate;
			pPageSetup.GetPageSize(this, out fltPageWidth, out fltPageHeight, out intRotate);

			double fltScale = 1.0;

			// For a 720 by 540 slide on a 792 by 612 page, the ratios are 1.1 and about 1.133. The
			// smaller one, 1.1, is chosen, so the scaled slide measures 792 by 594 and is offset
			// by 0 horizontally and by 9 vertically.
			if (bFitToPage)
			{
				double dblSlideRatio = fltPageWidth / fltSlideWidth;
				double dblPageRatio = fltPageHeight / fltSlideHeight;

				if (dblSlideRatio > dblPageRatio)
				{ // need to scale to fit in height of the page
					fltScale = dblPageRatio;
				}
				else
				{ // need to scale to fit in width of the page
					fltScale = dblSlideRatio;
				}
			}

			fltSlideWidth *= fltScale;
			fltSlideHeight *= fltScale;

			// Without fit-to-page the scale stays at 1, and the unscaled slide is centred on the
			// page, so the offsets are negative when the slide is larger than the page.
			pX = pXpos * fltScale + (fltPageWidth - fltSlideWidth) / 2;
			pY = pYpos * fltScale + (fltPageHeight - fltSlideHeight) / 2;
			return true;
		}

        public override PbWindowStateEnu WindowState
		{
			get
			{
				return PbWindowStateEnu.pbNorm;
			}
			set
			{
			}
		}

		/// <summary>
		/// Reads Version from the plugin's native application through late binding and compares it
		/// as a string with OFFICE2K. OpenDoc uses the result to choose between OpenOld and Open.
		/// </summary>
		internal bool Is2k()
		{
			var o = m_oPPTPlugin.NativeApp;
			return (string)o.GetType().InvokeMember("Version",
								BindingFlags.GetProperty,
								null,
								o,
								null) == OFFICE2K;
		}
	}
}
