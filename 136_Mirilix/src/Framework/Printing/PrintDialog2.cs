/*
 * Runs a modal print dialog for one or more PDF documents, and prints them when the dialog returns
 * OK. The working setup, fPDFPrintSetup, comes from the static last-used clone or from the default
 * printer plus stored preferences. RefreshDisplay copies that setup into every control, and each
 * control handler writes its value back into the setup and then calls RefreshDisplay again. Every
 * refresh restarts a timer whose handler renders the current page into the preview on a
 * thread-pool thread, under LockPreview, skipping the render when a cache of page, file, size and
 * setup still matches. Init must succeed before ShowDialog. On OK, PrintDocuments clones the setup
 * for each document item and drives PDFPrintJob objects inside a RenderProgressDialog.
 */
using System;
using Mirilix.Core.Application.Rendering.PDFPrinting;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Timers;
using System.Threading;

using Mirilix.Core.Utilities;
using Mirilix.Core.Graphics;
using Mirilix.Windows.PDF.PDFPrinting;
using DradeZa.PDFGraphicsWin.GDI;
using DradeZa;
using DradeZa.Util;
using DradeZa.OptionalContent;
using DradeZa.PDFPrinting;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Framework.View;
using Mirilix.Framework.Dialogs.PagesManagement;
using Mirilix.Framework.Dependencies;
using Mirilix.Properties;
using DradeZa.JavaScript;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI.Support;
using PageSize = Mirilix.Core.Application.Rendering.PDFPrinting.PageSize;
using LocalizationUtil = Mirilix.Utilities.LocalizationUtil;

namespace Mirilix.Framework.Printing
{
	/// <summary>
	/// win32 print/export to pdf dialog.
	/// </summary>
	public class PrintDialog2 : DialogPageManBase
	{
		#region Private Properties/Fields

		/// <summary>
		/// Delay in milliseconds between the last refresh and the preview render. Each
		/// RefreshDisplay restarts the timer, so rapid edits cause a single render once input
		/// pauses for 250 ms.
		/// </summary>
		private const int POST_WORK_WAITING_TIME = 250;

		/// <summary>
		/// Folder the print-to-file save dialog opens in. It is loaded from preferences, replaced
		/// by the folder of each file the user picks, and written back by PDFPrintSetupWrite.
		/// </summary>
		private string fDefaultPrintToFileDir = null;
		/// <summary>
		/// The setup every control edits. While it is null, most handlers return early.
		/// ButtonCancelClick and PrintDocuments set it to null, so later UI events change nothing.
		/// </summary>
		private PDFPrintSetup fPDFPrintSetup = null;
		/// <summary>
		/// When true, PDFPrintSetupInitDefault leaves fPDFPrintSetup as it is. ShowDialog clears it
		/// on entry and sets it after a Retry that picked a view rectangle.
		/// </summary>
		private bool fPreventRecursion = false;
		/// <summary>
		/// Reentrancy guard that is true while RefreshDisplay writes controls. The change events
		/// those writes raise then return without writing back into the setup or refreshing again.
		/// </summary>
		private bool fBusyRefreshingDisplay = false;
		/// <summary>
		/// State of the select-all sequence for numeric and text fields: 0 is idle, 1 follows
		/// Enter, and 2 follows the first MouseUp that re-selected the text. At 2, later clicks
		/// place the caret normally.
		/// </summary>
		private int fPreventRecursionNumberHack = 0;
		/// <summary>
		/// Preview control size captured at the end of each RefreshDisplay. The timer thread reads
		/// this copy instead of the control, and an empty size skips rendering.
		/// </summary>
		private Size static_size = Size.Empty;
		/// <summary>
		/// Dialog width forced in ShowDialog when the primary screen's working area is at least
		/// this wide.
		/// </summary>
		private int fOriginalWidth = 902;
		/// <summary>
		/// Smaller width used instead when the screen DPI height is exactly 96.
		/// </summary>
		private int fOriginalWidthStandardDPI = 720;

		/// <summary>
		/// Job index shared by the preview job and every print job. Progress handlers ignore events
		/// carrying any other index, so progress from other renderings of the same documents is not
		/// shown here.
		/// </summary>
		private static readonly int sDisplayJobIndex = DradeZa.UniqueID.Get();

		/// <summary>
		/// Raises Elapsed on a thread-pool thread, not on the UI thread. RefreshTimer_Elapsed stops
		/// it at once, so each start produces at most one render.
		/// </summary>
		private System.Timers.Timer fRefreshTimer;
		/// <summary>
		/// Clone of the setup behind the last preview that drew completely. Together with the next
		/// three fields it is the cache key that lets RefreshTimer_Elapsed skip an unchanged
		/// preview.
		/// </summary>
		private PDFPrintSetup fPreviewPDFPrintSetup = null;
		/// <summary>
		/// -1 matches no page index, so setting it forces the next timer tick to redraw.
		/// </summary>
		private int fPreviewPageIndex = -1;
		private string fPreviewFileName = null;
		private Size fPreviewSize = Size.Empty;
		/// <summary>
		/// Held by the timer handler for the whole render. A second tick loops on TryEnter,
		/// aborting the document's drawing every 10 ms until the first render releases the lock.
		/// </summary>
		private object LockPreview = new Object();

		/// <summary>
		/// Progress window of the current print run. It is non-null only inside PrintDocuments; the
		/// load, draw and flatten handlers do nothing while it is null.
		/// </summary>
		private RenderProgressDialog fProgressDialog = null;
		/// <summary>
		/// Share of the whole progress bar that one page owns: 1 divided by the total page count of
		/// all jobs, set in ProcessPrintJob. With 4 pages in total, each page spans 0.25.
		/// </summary>
		private float fProgressIncrement = 1f;
		/// <summary>
		/// Pages in the jobs already finished. It is added to a page's position in its own job to
		/// find where that page's progress slice starts.
		/// </summary>
		private int fProgressPageOffset = 0;

		/// <summary>
		/// Narrowest width of the page text box. It is static and is lowered in PrintDialog2_Load
		/// when the navigation bar would not fit, so later dialogs start from the lowered width.
		/// </summary>
		private static int sMinimumSizeForLock = 300;
		/// <summary>
		/// Static flag shared by every instance. While it is set, ShowDialog returns
		/// DialogResult.None without showing anything.
		/// </summary>
		private static bool fRunning = false;
		/// <summary>
		/// Clone saved by Apply or OK. The next PDFPrintSetupInitDefault clones it instead of
		/// reading the default printer, and the JavaScript entry points write the previous engine
		/// type back into it.
		/// </summary>
		private static Mirilix.Core.Application.Rendering.PDFPrinting.PDFPrintSetup psLastUsedPrintSetup = null;
		/// <summary>
		/// Records that ShowDialog restored a maximized form to normal in order to set its width;
		/// OnShown maximizes it again.
		/// </summary>
		private bool fMaximized = false;

		/// <summary>
		/// Lets RefreshDisplay queue itself onto the UI thread with BeginInvoke.
		/// </summary>
		private delegate void RefreshDisplayDelegate();
		#endregion Private Properties/Fields

		#region Constructor/Destructor and Init

		/// <summary>
		/// Construtor.
		/// </summary>
		public PrintDialog2()
		{
			// Every state field is reset before InitializeComponent runs. With fPDFPrintSetup
			// null, change handlers raised while the combos are filled return early.
			fProgressIncrement = 1f;
			fProgressPageOffset = 0;
			fPreventRecursionNumberHack = 0;
			fPDFPrintSetup = null;
			fProgressDialog = null;
			fPreviewPDFPrintSetup = null;
			fPreviewPageIndex = -1;
			fPreviewFileName = null;
			fPreviewSize = Size.Empty;
			fPreventRecursion = false;
			fBusyRefreshingDisplay = false;
			fDefaultPrintToFileDir = null;
			static_size = Size.Empty;
			InitializeComponent();

			// init sub select.
			comboBoxSubset.Items.Add(Resources.StrAll);
			comboBoxSubset.Items.Add(Resources.StrOdd);
			comboBoxSubset.Items.Add(Resources.StrEven);
			// comboBoxSubset_SelectedIndexChanged casts the index straight to
			// PageRangeDocItem.PageRangeFilterEnum, and RefreshDisplay casts back, so this item
			// order must match that enum.
			comboBoxSubset.SelectedIndex = 0;

			// The order of these items must match the switch in RefreshDisplay, which maps each
			// PageScalingEnum value to a fixed index from 0 to 6.
			comboBoxPageScaling.Items.Add(new PageScalingContainer(PageScalingEnum.None));
			comboBoxPageScaling.Items.Add(new PageScalingContainer(PageScalingEnum.ShrinkLargeImagesToMargins));
			comboBoxPageScaling.Items.Add(new PageScalingContainer(PageScalingEnum.ShrinkLargeImages));
			comboBoxPageScaling.Items.Add(new PageScalingContainer(PageScalingEnum.CustomScalePages));
			comboBoxPageScaling.Items.Add(new PageScalingContainer(PageScalingEnum.CropOrLeaveCenter));
			comboBoxPageScaling.Items.Add(new PageScalingContainer(PageScalingEnum.CropOrCenter));
			comboBoxPageScaling.Items.Add(new PageScalingContainer(PageScalingEnum.MultiplePagesPerSheet));
			// Index 2 is ShrinkLargeImages, the same entry RefreshDisplay falls back to for
			// scaling values it does not list.
			comboBoxPageScaling.SelectedIndex = 2;

			toolStripNavigation.BackColor = SystemColors.Control;
			toolStripNavigation.Renderer = new Mirilix.Utilities.GUI.Support.FormsUtil.NorraReltripRenderer();

			//set up the refresh timer
			fRefreshTimer = new System.Timers.Timer(POST_WORK_WAITING_TIME);
			// The timer starts disabled. AbortMonitor at the end of a RefreshDisplay gives it its
			// first start.
			fRefreshTimer.Enabled = false;
			fRefreshTimer.Elapsed += new ElapsedEventHandler(RefreshTimer_Elapsed);

			// Widens the label until its right edge sits at groupBoxPageHandling's right edge
			// minus that group box's right margin.
			labelPagesOf.Width += groupBoxPageHandling.Right - (groupBoxPageHandling.Margin.Right) - labelPagesOf.Right;

			// A different window icon is used when Redline.Core.Container.Reader is true.
			if (Redline.Core != null && Redline.Core.Container.Reader == true)
			{
				Icon = Resources.Vu;
			} 
			
		}

		/// <summary>
		/// Show the form.
		/// </summary>
		/// <param name="owner"></param>
		/// <returns></returns>
		public new DialogResult ShowDialog(IWin32Window owner)
		{
			// This method hides Form.ShowDialog with new instead of overriding it, so a call made
			// through a base-type reference skips all of this logic. Exceptions are reported and
			// returned as Abort.
			try
			{
				// Only one dialog may run at a time. A nested call falls through to the None
				// return below.
				if (fRunning == false)
				{
					OCProperties ocProps = null;
					OCOverrideEnum previousOCOverride = OCOverrideEnum.None;
					try
					{
						fRunning = true;

						// Optional content is switched to its print state while the dialog and the
						// print run, so the preview and the output use print visibility. The
						// finally block restores the previous override.
						ocProps = CurrentDocItem.Document.DocCatalog.OCProperties;
						if (ocProps != null)
						{
							previousOCOverride = ocProps.Override;
							ocProps.Override = OCOverrideEnum.Print;
						}

						//reset the view rect avail for printing in case the preview windows sizes have been changed. 
						fPreventRecursion = false;

						DialogResult ret = System.Windows.Forms.DialogResult.None;

						// A Retry result, set by buttonGetWindow_Click, closes the modal form. The
						// loop then lets the user pick a rectangle in the document view and shows
						// the dialog again.
						do
						{
							try
							{
								//this is a hack to work around the fact that there is no easy way to get dialogs 
								//bounded by the visible area of the monitor.
								int screenWidth = Screen.PrimaryScreen.WorkingArea.Width;

								// At 96 DPI the width is 720 instead of 902.
								bool standard_dpi = FormsUtil.ScreenDPI.Height == 96;
								int original_width = standard_dpi ? fOriginalWidthStandardDPI : fOriginalWidth;

								// The width is forced only when the screen can hold it; narrower
								// screens keep the designer width.
								if (screenWidth >= original_width)
								{
									this.Width = original_width;
									toolStripTextBoxPage.Width = sMinimumSizeForLock;
								}
								// A maximized form ignores Width, so it is restored to normal here
								// and maximized again in OnShown.
								if (this.WindowState == FormWindowState.Maximized)
								{
									this.WindowState = FormWindowState.Normal;

									fMaximized = true;
								}
							}
							catch (Exception e)
							{
								PDFUtil.Report.Err(e);
							}

							ret = base.ShowDialog(owner);

							DradeZa.Page viewPage;
							BBRectangleF r;
							// The range changes only when GetRectangle returns a page and a
							// rectangle. On any other Retry the loop shows the dialog again with
							// the old range.
							if ((ret == System.Windows.Forms.DialogResult.Retry) && (Redline.Core.GetRectangle(true, out viewPage, out r)))
							{
								//show View rect
								fPreventRecursion = true;

								// The picked rectangle is stored on the current item. If the
								// rectangle lies in another document, the item is first reset to
								// that document and then moved to the picked page.
								CurrentDocItem.WindowRect = r;
								if (viewPage.Document != CurrentDocItem.Document)
								{
									CurrentDocItem.Reset(viewPage.Document, null, viewPage.Index);
								}
								CurrentDocItem.CurrentPageIndex = viewPage.Index;
							}
						}
						while (ret == DialogResult.Retry);

						// Printing happens after the modal loop ends, using whatever setup is left
						// in fPDFPrintSetup.
						if (ret == System.Windows.Forms.DialogResult.OK)
						{
							PrintDocuments(owner);
						}

						return ret;
					}
					finally
					{
						// Runs on every exit, including exceptions thrown by PrintDocuments. It
						// clears the one-dialog flag, restores optional content and cleans up.
						fRunning = false;
						if (ocProps != null) { ocProps.Override = previousOCOverride; }

						CleanUp();
					}
				}
				// Reached only while another instance is running.
				return DialogResult.None;
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
				return DialogResult.Abort;
			}
		}

		protected override void OnShown(System.EventArgs e)
		{
			if (fMaximized)
			{
				//the minimum screen width will be satisfied. so we can 
				//recuperate the maximized state.
				this.WindowState = FormWindowState.Maximized;
				fMaximized = false;
			}

			base.OnShown(e);
		}

		/// <summary>
		/// Init the dialog object with parameters.
		/// </summary>
		/// <param name="pDocument">The document to print.</param>
		/// <param name="pActivePage">The current document.</param>
		/// <param name="pSelectedPages">The selected pages.</param>
		/// <param name="pDimPageContent">Start by dimming the content of the page.</param>
		/// <returns>Success.</returns>
		public bool Init(Document pDocument, int pActivePage, List<int> pSelectedPages, bool pDimPageContent)
		{
			// All five range types are allowed. When the base Init fails, CleanUp runs and false
			// is returned before any setup is loaded.
			if (base.Init(pDocument, pActivePage, pSelectedPages, PageRangeEnum.CurrentView | PageRangeEnum.AllPages | PageRangeEnum.SelectedPages | PageRangeEnum.FilteredPages | PageRangeEnum.CurrentPage) == false)
			{
				CleanUp();
				return false;
			}
			// The setup must exist before its fields are set below. If no installed printer can be
			// loaded, PDFPrintSetupInitDefault cancels and closes the dialog.
			PDFPrintSetupInitDefault();

			// Every dialog starts with document and markups and a single copy, whatever the stored
			// setup held.
			fPDFPrintSetup.PrintContent = PrintContentEnum.DocumentAndMarkups;
			fPDFPrintSetup.NumberOfCopies = 1;

			// Document progress events drive the progress bar in the preview box.
			// PrintDialog_FormClosing removes these same six handlers.
			Redline.Core.Documents.OnProgressLoad += SetExportProgressLoad;
			Redline.Core.Documents.OnProgressDraw += SetExportProgressDraw;
			Redline.Core.Documents.OnProgressReset += SetExportProgressReset;

			//This hooks the batch document load to the export dialog progress bar
			TmpDocuments.OnProgressLoad += SetExportProgressLoad;
			TmpDocuments.OnProgressDraw += SetExportProgressDraw;
			TmpDocuments.OnProgressReset += SetExportProgressReset;

			// When the print-current-page preference is set, a dialog that would print all pages
			// starts with comboBoxPages on index 1.
			if (WinPreferences.Keg.PrintCurrentPage == true && CurrentDocItem.PageRangeType == PageRangeEnum.AllPages)
			{
				comboBoxPages.SelectedIndex = 1;
			}
				return true;
		}

		public override bool Init(List<PageRangeDocItem> pPageRangeDocItems)
		{
			// Follows the same steps as the single-document Init, but for a prepared list of page
			// range items.
			if (base.Init(pPageRangeDocItems) == false)
			{
				CleanUp();
				return false;
			}
			PDFPrintSetupInitDefault();

			fPDFPrintSetup.PrintContent = PrintContentEnum.DocumentAndMarkups;
			fPDFPrintSetup.NumberOfCopies = 1;

			Redline.Core.Documents.OnProgressLoad += SetExportProgressLoad;
			Redline.Core.Documents.OnProgressDraw += SetExportProgressDraw;
			Redline.Core.Documents.OnProgressReset += SetExportProgressReset;

			//This hooks the batch document load to the export dialog progress bar
			TmpDocuments.OnProgressLoad += SetExportProgressLoad;
			TmpDocuments.OnProgressDraw += SetExportProgressDraw;
			TmpDocuments.OnProgressReset += SetExportProgressReset;

			if (WinPreferences.Keg.PrintCurrentPage == true && CurrentDocItem.PageRangeType == PageRangeEnum.AllPages)
			{
				comboBoxPages.SelectedIndex = 1;
			}
				return true;
		 
		}

		#endregion Constructor/Destructor and Init

		#region Private/Protected Methods


		/// <summary>
		/// Adds nothing to the base behaviour; layout work happens in PrintDialog2_Load, which
		/// handles the Load event.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
		}

		#region Document Security Related

		/// <summary>
		/// Documents whose security flags deny printing fail this check.
		/// </summary>
		protected override bool SecurityCheck(Document pDoc)
		{
			return pDoc.DocSecurityFlags.CanPrint;
		}

		protected override bool AllowProcessingLockedFiles
		{
			get
			{
				return true;
			}
		}

		#endregion Document Security Related

		#region JavaScript interaction

		/// <summary>
		/// Applies print parameters from a JavaScript call, then prints at once or shows the
		/// dialog. Page numbers arrive zero-based but the range text is one-based, so FirstPage 2
		/// and LastPage 4 become "3-5". FirstPage without LastPage selects that one page as the
		/// current-page range, and FirstPage -1 selects all pages.
		/// </summary>
		public DialogResult JSShowDialog(IWin32Window owner, JSPrintParams pJSPrintParams)
		{
			//if no supplied printer, we want user printer name
			if (string.IsNullOrEmpty(pJSPrintParams.PrinterName) == false)
			{
				fPDFPrintSetup.PrinterName = pJSPrintParams.PrinterName;
			}

			if (pJSPrintParams.FirstPage > -1)
			{
				if (pJSPrintParams.LastPage > -1)
				{
					CurrentDocItem.CurrentPageIndex = pJSPrintParams.FirstPage;
					CurrentDocItem.SelectedPagesText = (pJSPrintParams.FirstPage + 1).ToString() + "-" + (pJSPrintParams.LastPage + 1).ToString();
					CurrentDocItem.PageRangeType = PageRangeEnum.SelectedPages;
				}
				else
				{
					CurrentDocItem.CurrentPageIndex = pJSPrintParams.FirstPage;
					CurrentDocItem.StartPageSet(pJSPrintParams.FirstPage + 1, false);
					CurrentDocItem.EndPageSet(pJSPrintParams.FirstPage + 1, true);
					CurrentDocItem.PageRangeType = PageRangeEnum.CurrentPage;
				}
			}
			else
			{
				CurrentDocItem.PageRangeType = PageRangeEnum.AllPages;
			}

			if (pJSPrintParams.ReversePages == true)
			{
				CurrentDocItem.PageReverse = true;
			}

			//for whatever reason javascript likes asking for colorspace so we are just making it printAsImage
			PrintEngineEnum prevPrintEngineType = fPDFPrintSetup.PrintEngineType;
			// The image engine is set on the working setup. The finally block copies the engine
			// type from before this call into psLastUsedPrintSetup, if one exists.
			if (pJSPrintParams.PrintAsImage == true)
			{
				fPDFPrintSetup.PrintEngineType = PrintEngineEnum.Image;
			}

			// Gray and mono color overrides are both mapped to dimmed page content.
			if (pJSPrintParams.ColorOverride == JSPrintParams.ColorOverridesEnum.gray || pJSPrintParams.ColorOverride == JSPrintParams.ColorOverridesEnum.mono)
			{
				fPDFPrintSetup.DimPageContent = true;
			}

			//print to file
			if (String.IsNullOrEmpty(pJSPrintParams.FileName) == false)
			{
				fPDFPrintSetup.PrintToFile = true;
				fPDFPrintSetup.PrintToFileJobName = pJSPrintParams.FileName;
			}

			// fit maps to shrinking to the margins and shrink maps to shrinking large pages; any
			// other handling value turns scaling off.
			switch (pJSPrintParams.PageHandling)
			{
				case JSPrintParams.HandlingEnum.fit:
					fPDFPrintSetup.PageScaling.PageScale = PageScalingEnum.ShrinkLargeImagesToMargins;
					break;
				case JSPrintParams.HandlingEnum.shrink:
					fPDFPrintSetup.PageScaling.PageScale = PageScalingEnum.ShrinkLargeImages;
					break;
				default:
					fPDFPrintSetup.PageScaling.PageScale = PageScalingEnum.None;
					break;
			}

			// Any subset other than even or odd resets the filter to all pages.
			switch (pJSPrintParams.PageSubset)
			{
				case JSPrintParams.SubsetsEnum.even:
					CurrentDocItem.PageRangeFilter = PageRangeDocItem.PageRangeFilterEnum.Even;
					break;
				case JSPrintParams.SubsetsEnum.odd:
					CurrentDocItem.PageRangeFilter = PageRangeDocItem.PageRangeFilterEnum.Odd;
					break;
				default:
					CurrentDocItem.PageRangeFilter = PageRangeDocItem.PageRangeFilterEnum.All;
					break;
			}

			try
			{
				//javascript interactive level
				switch (pJSPrintParams.Interactive)
				{
					// Silent mode refreshes first so the setup's Pages and PrintRange are copied
					// from the current item. It then prints without a modal loop and reports OK
					// whatever the outcome.
					case JSPrintParams.InteractionLevelEnum.silent:
						//refresh so the preview is updated
						RefreshDisplay();
						this.PrintDocuments(owner);
						return DialogResult.OK;
					default:
						return this.ShowDialog(owner);
				}
			}
			finally
			{
				if (psLastUsedPrintSetup != null)
				{
					psLastUsedPrintSetup.PrintEngineType = prevPrintEngineType;
				}
			}
		}

		/// <summary>
		/// Positional form of the JavaScript print call. pbUI false prints at once and true shows
		/// the dialog. The range mapping matches the other overload, and the range text is also
		/// kept as SelectedPagesTextDefault.
		/// </summary>
		public DialogResult JSShowDialog(IWin32Window owner, bool pbUI, int pnStart, int pnEnd, bool pbSilent, bool pbShrinkToFit, bool pbPrintAsImage, bool pbReverse, bool pbAnnotations)
		{
			//must also work with old printParams on the stack
			if (pnStart > -1)
			{
				if (pnEnd > -1)
				{
					CurrentDocItem.CurrentPageIndex = pnStart;
					CurrentDocItem.SelectedPagesText = (pnStart + 1).ToString() + "-" + (pnEnd + 1).ToString();
					CurrentDocItem.SelectedPagesTextDefault = CurrentDocItem.SelectedPagesText;
					CurrentDocItem.PageRangeType = PageRangeEnum.SelectedPages;
				}
				else
				{
					CurrentDocItem.CurrentPageIndex = pnStart;
					CurrentDocItem.StartPageSet(pnStart + 1, false);
					CurrentDocItem.EndPageSet(pnStart + 1, true);
					CurrentDocItem.PageRangeType = PageRangeEnum.CurrentPage;
				}
			}
			else
			{
				CurrentDocItem.PageRangeType = PageRangeEnum.AllPages;
			}

			// Shrink-to-fit selects ShrinkLargeImages. When the flag is false, the scaling already
			// in the setup is kept.
			if (pbShrinkToFit == true)
			{
				fPDFPrintSetup.PageScaling.PageScale = PageScalingEnum.ShrinkLargeImages;
			}

			//for whatever reason javascript likes asking for colorspace so we are just making it printAsImage
			PrintEngineEnum prevPrintEngineType = fPDFPrintSetup.PrintEngineType;
			if (pbPrintAsImage == true)
			{
				fPDFPrintSetup.PrintEngineType = PrintEngineEnum.Image;
			}

			if (pbReverse == true)
			{
				CurrentDocItem.PageReverse = true;
			}

			try
			{
				if (!pbUI)
				{
					//refresh so the preview is updated
					RefreshDisplay();
					this.PrintDocuments(owner);
					return DialogResult.OK;
				}
				else
				{
					return this.ShowDialog(owner);
				}
			}
			finally
			{
				if (psLastUsedPrintSetup != null)
				{
					psLastUsedPrintSetup.PrintEngineType = prevPrintEngineType;
				}
			}
		}

		#endregion JavaScript interaction

		/// <summary>
		/// Disposes a progress dialog that is still open, then lets the base class clean up.
		/// </summary>
		protected override void CleanUp()
		{
			//clean up the dialog in case it has not been closed
			if (fProgressDialog != null)
			{
				fProgressDialog.Dispose();
			}
			base.CleanUp();
		}

		#region Common API setters/getters

		/// <summary>
		/// Fills fPDFPrintSetup, trying sources in order. First comes the static last-used clone,
		/// or else the default printer with app preferences applied. An InvalidOperationException
		/// there falls back to the default printer without preferences. Any other failure tries
		/// each installed printer in alphabetical order and keeps the first that loads. If none
		/// loads, the dialog is cancelled and closed.
		/// </summary>
		private void PDFPrintSetupInitDefault()
		{  
			if (!fPreventRecursion)
			{
				try
				{
					try
					{
						if (psLastUsedPrintSetup == null)
						{
							fPDFPrintSetup = PDFPrintSetup.FromDefaultPrinter();
							PDFPrintSetupInitOverrideWithAppDefaults(fPDFPrintSetup);
						}
						else
						{
							fPDFPrintSetup = psLastUsedPrintSetup.Clone();
						}
						// Refills the printer combo if the setup's printer is not already listed
						// in it.
						PrinterListInit(fPDFPrintSetup);
					}
					catch (InvalidOperationException)
					{
						fPDFPrintSetup = PDFPrintSetup.FromDefaultPrinter();
						PrinterListInit(fPDFPrintSetup);
					}
				}
				catch (Exception e)
				{
					Redline.Core.DoErrorMessage(Resources.StrDefaultPrinterCouldNotBeInit);
					PDFUtil.Report.Err(e);

					//get the first available printer
					System.Drawing.Printing.PrinterSettings.StringCollection printers = System.Drawing.Printing.PrinterSettings.InstalledPrinters;

					// The installed printers are copied from the StringCollection into a list so
					// they can be sorted.
					List<string> printer_settings = new List<string>();

					for (int i = printers.Count, j = 0; j < i; j++)
					{
						printer_settings.Add(printers[j]);
					}
					//sort alphabetical
					printer_settings.Sort(delegate (string c1, string c2) { return c1.CompareTo(c2); });

					// Each name gets its own try, so a printer that throws is skipped. The first
					// printer that loads returns from the method.
					foreach (string name in printer_settings)
					{
						try
						{
							fPDFPrintSetup = PDFPrintSetup.FromName(name);
							PrinterListInit(fPDFPrintSetup);
							return;
						}
						catch
						{
							//errors are silently ignored, the next printer is tried
						}
					}
					// No installed printer could be loaded, so an error is shown and the dialog
					// closes with Cancel.
					Redline.Core.DoErrorMessage(Resources.StrNoPrintersWhereFound);

					DialogResult = DialogResult.Cancel;
					Close();
				}
			}
		}

		//PDFPrintSetup has been read from the selected printer with defaults set by
		//PDFPrintSetup.FromDefaultPrinter(). Here we overwrite per-printer defaults with current application settings
		private void PDFPrintSetupInitOverrideWithAppDefaults(PDFPrintSetup pSetup)
		{
			// Each value read here has a matching write in PDFPrintSetupWrite, so a new preference
			// needs a change in both methods.
			fDefaultPrintToFileDir = WinPreferences.Keg.PrintToFileDir;
			
			pSetup.CustomScale = WinPreferences.Keg.PrintCustomScale;
			// The stored integer is cast directly to AutoRotationEnum, so stored values must stay
			// in step with that enum.
			pSetup.AutoRotate = (PDFPrintSetup.AutoRotationEnum) WinPreferences.Keg.PrintAutoRotate;
			pSetup.Center = WinPreferences.Keg.PrintCenter;
			pSetup.AutoPaperSize = WinPreferences.Keg.PrintAutoPaperSize;
			pSetup.AllowFilteredAnnotationDim = WinPreferences.Keg.PrintAllowAnnotDim;
			pSetup.PrintSpaces = WinPreferences.Keg.PrintSpaces;

			// Engine settings are stored per printer name, so they are read only after PrinterName
			// is set.
			PrintSetupEngineRead(pSetup);
			pSetup.UseLegacyPrintSettings = WinPreferences.Keg.PrintUseLegacyPrintSettings;

			// A new scaling container is built from the stored integer scaling type.
			pSetup.PageScaling = new PageScalingContainer((PageScalingEnum)WinPreferences.Keg.PrintScalingType);

			pSetup.RotateBy = WinPreferences.Keg.PrintRotation;
			pSetup.XOffset = WinPreferences.Keg.PrintOffsetX;
			pSetup.YOffset = WinPreferences.Keg.PrintOffsetY;

			//Pages to sheet
			pSetup.PagesPerSheet = WinPreferences.Keg.PrintPagesPerSheet;
			pSetup.PagesPerSheetWidth = WinPreferences.Keg.PrintPagesPerSheetWidth;
			pSetup.PagesPerSheetHeight = WinPreferences.Keg.PrintPagesPerSheetHeight;
			pSetup.PagesPerSheetLayout = WinPreferences.Keg.PrintPagesPerSheetLayout;
			pSetup.PagesPerSheetPrintBorder = WinPreferences.Keg.PrintPagesPerSheetPrintBorder;
		}

		/// <summary>
		/// Saves the setup to WinPreferences.Keg, mirroring
		/// PDFPrintSetupInitOverrideWithAppDefaults value for value. Engine values go under the
		/// setup's current printer name.
		/// </summary>
		private void PDFPrintSetupWrite(PDFPrintSetup pSetup)
		{
			PrintSetupEngineWrite(pSetup);

			WinPreferences.Keg.PrintUseLegacyPrintSettings = pSetup.UseLegacyPrintSettings;

			// The print-to-file folder comes from the dialog's own field, not from the setup.
			WinPreferences.Keg.PrintToFileDir = fDefaultPrintToFileDir;

			WinPreferences.Keg.PrintCustomScale = pSetup.CustomScale;
			WinPreferences.Keg.PrintAutoRotate = (int) pSetup.AutoRotate;
			WinPreferences.Keg.PrintCenter = pSetup.Center;
			WinPreferences.Keg.PrintAutoPaperSize = pSetup.AutoPaperSize;
			WinPreferences.Keg.PrintAllowAnnotDim = pSetup.AllowFilteredAnnotationDim;
			WinPreferences.Keg.PrintSpaces = pSetup.PrintSpaces;
			WinPreferences.Keg.PrintScalingType = (int) pSetup.PageScaling.PageScale;

			WinPreferences.Keg.PrintRotation = pSetup.RotateBy;
			WinPreferences.Keg.PrintOffsetX = pSetup.XOffset;
			WinPreferences.Keg.PrintOffsetY = pSetup.YOffset;

			//Pages to sheet
			WinPreferences.Keg.PrintPagesPerSheet = pSetup.PagesPerSheet;
			WinPreferences.Keg.PrintPagesPerSheetWidth = pSetup.PagesPerSheetWidth;
			WinPreferences.Keg.PrintPagesPerSheetHeight = pSetup.PagesPerSheetHeight;
			WinPreferences.Keg.PrintPagesPerSheetLayout = pSetup.PagesPerSheetLayout;
			WinPreferences.Keg.PrintPagesPerSheetPrintBorder = pSetup.PagesPerSheetPrintBorder;
		}

		/// <summary>
		/// Reads the engine settings stored under the setup's printer name. The engine type is kept
		/// as a string and parsed back into PrintEngineEnum. A value above ImageVectorGridFlattener
		/// is lowered to it, and a missing or unparsable value also becomes
		/// ImageVectorGridFlattener.
		/// </summary>
		private void PrintSetupEngineRead(PDFPrintSetup pSetup)
		{
			string printer = pSetup.PrinterName;

			try
			{
				string print_engine = WinPreferences.Keg.PrintEngineTypeGet(printer);
				// Enum.Parse throws on null or on an unknown name, and that lands in the catch
				// below.
				pSetup.PrintEngineType = (PrintEngineEnum)(Enum.Parse(typeof(PrintEngineEnum), print_engine));
				// The comparison uses the enum's underlying numbers, so the cap depends on the
				// declaration order of PrintEngineEnum.
				if (pSetup.PrintEngineType > PrintEngineEnum.ImageVectorGridFlattener)
				{
					//PrintEngineEnum.ImageVectorGridFlattener is the highest level that can be used here
					pSetup.PrintEngineType = PrintEngineEnum.ImageVectorGridFlattener;
				}
			}
			catch
			{
				pSetup.PrintEngineType = PrintEngineEnum.ImageVectorGridFlattener;
			}
			pSetup.PrintDataType = WinPreferences.Keg.PrintDataTypeGet(printer);
			pSetup.UseLegacyPrintSettings = WinPreferences.Keg.PrintUseLegacyPrintSettings;

			pSetup.ImageBandLimit = WinPreferences.Keg.PrintImageBandLimitGet(printer);
			pSetup.ImageBandSize = WinPreferences.Keg.PrintImageBandSizeGet(printer);
			pSetup.PrintRasterLevel = WinPreferences.Keg.PrintRasterLevelGet(printer);
			pSetup.PrintGridSize = WinPreferences.Keg.PrintGridSizeGet(printer);
		}

		/// <summary>
		/// Writes the same per-printer values that PrintSetupEngineRead reads, storing the engine
		/// type as its enum name.
		/// </summary>
		private void PrintSetupEngineWrite(PDFPrintSetup pSetup)
		{
			string printer = pSetup.PrinterName;
			WinPreferences.Keg.PrintEngineTypeSet(printer, pSetup.PrintEngineType.ToString());
			WinPreferences.Keg.PrintDataTypeSet(printer, pSetup.PrintDataType);

			WinPreferences.Keg.PrintImageBandLimitSet(printer, pSetup.ImageBandLimit);
			WinPreferences.Keg.PrintImageBandSizeSet(printer, pSetup.ImageBandSize);
			WinPreferences.Keg.PrintRasterLevelSet(printer, pSetup.PrintRasterLevel);
			WinPreferences.Keg.PrintGridSizeSet(printer, pSetup.PrintGridSize);
		}

		/// <summary>
		/// Rebuilds comboBoxPrinter from the installed printers, sorted by name, but only when the
		/// setup's printer is missing from it. If the printer is still absent after the rebuild,
		/// the setup switches to the system default printer.
		/// </summary>
		private void PrinterListInit(PDFPrintSetup pSetup)
		{
			if (!comboBoxPrinter.Items.Contains(pSetup.PrinterName))
			{
				comboBoxPrinter.Items.Clear();

				System.Drawing.Printing.PrinterSettings.StringCollection printers = System.Drawing.Printing.PrinterSettings.InstalledPrinters;
				List<string> printer_settings = new List<string>();
				for (int i = printers.Count, j = 0; j < i; j++)
				{
					printer_settings.Add(printers[j]);
				}
				printer_settings.Sort();
				comboBoxPrinter.Items.AddRange(printer_settings.ToArray());

				if (comboBoxPrinter.Items.Contains(pSetup.PrinterName))
				{
					comboBoxPrinter.Text = pSetup.PrinterName;
					return;
				}

				//fall back to the system default printer
				System.Drawing.Printing.PrintDocument printDocument = new System.Drawing.Printing.PrintDocument();
				// A new PrintDocument starts on the system default printer, and that printer's
				// name becomes the setup's printer. Selecting it in the combo is left to
				// RefreshDisplay.
				pSetup.PrinterName = printDocument.PrinterSettings.PrinterName;
			}
		}

		#endregion Common API setters/getters

		#region API UI related

		/// <summary>
		/// Copies fPDFPrintSetup and CurrentDocItem into every control, then restarts the preview
		/// timer. Calls from other threads are queued to the UI thread. Nothing happens during
		/// another refresh or before both a setup and an item exist.
		/// </summary>
		protected override void RefreshDisplay()
		{

            // A call from the timer thread is queued with BeginInvoke and returns at once, so the
            // caller never waits for the refresh.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new RefreshDisplayDelegate(RefreshDisplay));
                return;
            }

            if (!fBusyRefreshingDisplay && (fPDFPrintSetup != null) && (CurrentDocItem != null))
			{
				try
				{
					// The busy flag is set before any control is written, so change events raised
					// below return early. The finally block clears it even if a step throws.
					this.SuspendLayout();
					fBusyRefreshingDisplay = true;
					base.RefreshDisplay();
					DradeZa.Page page = CurrentDocItem.CurrentPage;
					DocumentContext docCtx = Redline.Core.ActiveDocumentContext;

					fPDFPrintSetup.Pages = CurrentDocItem.Pages;
					// PageRangeEnum is cast to PageRangeFlags, so the numeric values of the two
					// enums must agree.
					fPDFPrintSetup.PrintRange = (Mirilix.Types.Core.Enums.PageRangeFlags)CurrentDocItem.PageRangeType;
					if (fPDFPrintSetup.PrintRange == Mirilix.Types.Core.Enums.PageRangeFlags.CurrentView)
					{
						//attempt to find a pdf view?
						if ((docCtx != null) && (docCtx.Document == CurrentDocItem.Document))
						{
							int curr = docCtx.ActivePageIndex;
							// For the current-view range, the item's page list is cleared and only
							// the view's active page index is added to the setup's list.
							CurrentDocItem.Pages.Clear();
							fPDFPrintSetup.Pages.Add(curr);

							// An empty stored rectangle means none was picked with
							// buttonGetWindow, so the canvas's current view rectangle is used.
							if (CurrentDocItem.WindowRect.IsEmpty)
							{
								BBRectangleF r = Redline.Core.ActiveDocumentCanvas.PDFPageViewRectangle;
								fPDFPrintSetup.PDFPageView = r;
							}
							else
							{
								fPDFPrintSetup.PDFPageView = CurrentDocItem.WindowRect;
							}
						}
					}
					else
					{
						// Every other range prints whole pages, so no view rectangle is kept.
						fPDFPrintSetup.PDFPageView = BBRectangleF.Empty;
					}

					//printer stuff
					if (comboBoxPrinter.Items.Contains(fPDFPrintSetup.PrinterName))
					{
						comboBoxPrinter.SelectedIndex = comboBoxPrinter.Items.IndexOf(fPDFPrintSetup.PrinterName);
					}
					else
					{
						comboBoxPrinter.SelectedIndex = 0;
					}

					string status;
					string pType;
					PDFPrintSetup.GetStatusAndType(fPDFPrintSetup.PrinterName, out status, out pType);
					labelStatusDisplay.Text = status;
					labelTypeDisplay.Text = pType;

					checkBoxPrintToFile.Checked = fPDFPrintSetup.PrintToFile;

					//paper
					bool b = fPDFPrintSetup.AutoPaperSize;
					checkBoxAutoPaperSize.Checked = b;

					fPDFPrintSetup.ProcessAutoSettings(page);
					radioButtonLandscape.Enabled = !b;
					radioButtonLandscape.Checked = fPDFPrintSetup.Landscape;
					radioButtonPortrait.Enabled = !b;
					radioButtonPortrait.Checked = !radioButtonLandscape.Checked;

					comboBoxPaperSize.Enabled = !b;
					// Paper sizes are loaded only while the list is empty. The printer and
					// properties handlers clear the list to force a reload for the new printer.
					if (comboBoxPaperSize.Items.Count == 0)
					{
						List<PageSize> l = fPDFPrintSetup.AvailablePageSizes;
						l.Sort();
						comboBoxPaperSize.Items.Clear();
						comboBoxPaperSize.Items.AddRange(l.ToArray());
					}

					// The size is first selected by item equality. Failing that, a listed size
					// with the same Width and Height is chosen. If none matches, or the setup has
					// no size, the setup takes the first listed size, and the combo shows it after
					// the next refresh.
					PageSize pagesize = fPDFPrintSetup.PageSize;
					comboBoxPaperSize.SelectedItem = pagesize;

					//select a page size that has equal dimensions
					if ((comboBoxPaperSize.SelectedItem == null) && (comboBoxPaperSize.Items.Count > 0))
					{
						bool found = false;
						if (pagesize != null)
						{
							foreach (PageSize ps in comboBoxPaperSize.Items)
							{
								if ((ps.Width == pagesize.Width) && (ps.Height == pagesize.Height))
								{
									found = true;
									comboBoxPaperSize.SelectedItem = ps;
									break;
								}
							}
						}
						if ((pagesize == null) || (found == false))
						{
							fPDFPrintSetup.PageSize = comboBoxPaperSize.Items[0] as PageSize;
						}
					}

					//Redline.Core.ActiveDocumentContext non null in some job creation cases
					bool fromview = (docCtx != null) && (docCtx.Document == CurrentDocItem.Document);
					radioButtonCurrentView.Enabled = fromview;
					buttonGetWindow.Enabled = fromview;

					List<int> l2 = CurrentDocItem.Pages;
					// Text longer than 40 characters is cut after the last comma at or before
					// index 40, an ellipsis is added, and the full text goes in the tooltip. If
					// that comma is at index 37, the first 38 characters are kept. With no comma,
					// LastIndexOf returns -1 and only "..." remains.
					string sr = FormsUtil.ParsePageListToRanges(l2, Resources.StrPageRange, ")");
					if (sr.Length > 40)
					{
						fToolTip.SetToolTip(linkLabelPageRange, sr);
						int j = sr.LastIndexOf(',', 40);
						sr = sr.Substring(0, j + 1) + "...";
					}
					else
					{
						fToolTip.SetToolTip(linkLabelPageRange, null);
					}
					linkLabelPageRange.Text = sr;

					// The group box title is shortened the same way, using the StrPageRangeNoBatch
					// format and no tooltip.
					string sr2 = FormsUtil.ParsePageListToRanges(l2, Resources.StrPageRangeNoBatch, ")");
					if (sr2.Length > 40)
					{
						int j = sr2.LastIndexOf(',', 40);
						sr2 = sr2.Substring(0, j + 1) + "...";
					}

					groupBoxPrintRange.Text = sr2; 


					checkBoxReversePages.Checked = CurrentDocItem.PageReverse;
					// The filter enum is cast straight to a combo index, which relies on the item
					// order set in the constructor.
					comboBoxSubset.SelectedIndex = (int)CurrentDocItem.PageRangeFilter;


					// Maximum is set before Value. Collate is offered only for more than one copy
					// and only when the printer can collate.
					numericUpDownCopies.Maximum = fPDFPrintSetup.MaxCopies;
					numericUpDownCopies.Value = fPDFPrintSetup.NumberOfCopies;
					checkBoxCollate.Enabled = (fPDFPrintSetup.NumberOfCopies > 1) && fPDFPrintSetup.CanCollate;
					checkBoxCollate.Checked = fPDFPrintSetup.Collate;

					//page handling
					bool cv = false;	// clip visible flag

					// Maps the scaling mode to the combo index used in the constructor's item
					// order. Unlisted values fall into index 2, ShrinkLargeImages. Only custom
					// scaling enables the scale field.
					switch (fPDFPrintSetup.PageScaling.PageScale)
					{
						case PageScalingEnum.None:
							comboBoxPageScaling.SelectedIndex = 0;
							break;
						case PageScalingEnum.ShrinkLargeImagesToMargins:
							comboBoxPageScaling.SelectedIndex = 1;
							break;
						case PageScalingEnum.ShrinkLargeImages:
						default:
							comboBoxPageScaling.SelectedIndex = 2;
							break;
						case PageScalingEnum.CustomScalePages:
							comboBoxPageScaling.SelectedIndex = 3;
							cv = true;
							break;
						case PageScalingEnum.CropOrLeaveCenter:
							comboBoxPageScaling.SelectedIndex = 4;
							break;
						case PageScalingEnum.CropOrCenter:
							comboBoxPageScaling.SelectedIndex = 5;
							break;
						case PageScalingEnum.MultiplePagesPerSheet:
							comboBoxPageScaling.SelectedIndex = 6;
							break;
					}

					// In pages-per-sheet mode the multi-page panel replaces the center check box
					// and the offset fields.
					bool pps = (fPDFPrintSetup.PageScaling.PageScale == PageScalingEnum.MultiplePagesPerSheet);
					panelMultiplePagesPerSheet.Visible = pps;
					checkBoxCenter.Visible = !pps;
					numericUpDownOffsetX.Visible = !pps;
					numericUpDownOffsetY.Visible = !pps;

					// Enum values are used directly as combo indexes, so the combo items loaded
					// from resources must stay in enum order.
					comboBoxPagesPerSheet.SelectedIndex = (int)fPDFPrintSetup.PagesPerSheet;
					textBoxPagesPerWidth.Text = fPDFPrintSetup.PagesPerSheetWidth.ToString();
					textBoxPagesPerHeight.Text = fPDFPrintSetup.PagesPerSheetHeight.ToString();
					comboBoxPagesLayout.SelectedIndex = (int)fPDFPrintSetup.PagesPerSheetLayout;
					checkBoxPagesPerSheetPrintBorder.Checked = fPDFPrintSetup.PagesPerSheetPrintBorder;

					if (fPDFPrintSetup.PagesPerSheet == PagesPerSheetEnum.Custom)
					{
						labelPagesPerPageBy.Enabled = true;
						textBoxPagesPerWidth.Enabled = true;
						textBoxPagesPerHeight.Enabled = true;
					}
					else
					{
						labelPagesPerPageBy.Enabled = false;
						textBoxPagesPerWidth.Enabled = false;
						textBoxPagesPerHeight.Enabled = false;
					}

					labelCustomScale.Enabled = cv;
					numericUpDownCustomScale.Enabled = cv;
					labelScalePercent.Enabled = cv;

					// CustomScale is a factor, while the field shows a percentage, so 1.25 shows
					// as 125. The field accepts values from 1 to 10000.
					numericUpDownCustomScale.Value = (decimal)(fPDFPrintSetup.CustomScale * 100);

					//rotate
					switch (fPDFPrintSetup.AutoRotate)
					{
						case PDFPrintSetup.AutoRotationEnum.None:
							// RotateBy is normalised before the lookup, so -90 becomes 270 and
							// selects index 0. An angle that is not a multiple of 90 leaves the
							// selection unchanged. Indexes 0 to 3 mean 270, 0, 90 and 180,
							// matching comboBoxRotate_SelectedIndexChanged.
							switch ((fPDFPrintSetup.RotateBy + 360)%360)
							{
								case 0:
									comboBoxRotate.SelectedIndex = 1;
									break;
								case 90:
									comboBoxRotate.SelectedIndex = 2;
									break;
								case 180:
									comboBoxRotate.SelectedIndex = 3;
									break;
								case 270:
									comboBoxRotate.SelectedIndex = 0;
									break;
								default:
									break;
							}

							break;
						case PDFPrintSetup.AutoRotationEnum.AutoRotateNeg90:
							comboBoxRotate.SelectedIndex = 4;
							break;
						case PDFPrintSetup.AutoRotationEnum.AutoRotate90:
							comboBoxRotate.SelectedIndex = 5;
							break;
					}

					//offset
					bool c = fPDFPrintSetup.Center;
					checkBoxCenter.Checked = c;
					numericUpDownOffsetX.Enabled = !c;
					numericUpDownOffsetY.Enabled = !c;

					numericUpDownOffsetX.Value = (decimal)(fPDFPrintSetup.XOffset / 72f);
					numericUpDownOffsetY.Value = (decimal)(fPDFPrintSetup.YOffset / 72f);

					//page handling - advanced
					checkBoxDimPageContent.Checked = fPDFPrintSetup.DimPageContent;
					comboBoxPrintContent.SelectedIndex = (int)fPDFPrintSetup.PrintContent;
					checkBoxAllowFilteredAnnotationsDim.Checked = fPDFPrintSetup.AllowFilteredAnnotationDim;
					checkBoxPrintSpaces.Checked = fPDFPrintSetup.PrintSpaces;

                    //preview
                    // Group box title is Preview followed by the file name in brackets
                    StringBuilder sb = new StringBuilder();
                    // The preview title is the file name shortened by
                    // FormsUtil.TruncatedEllipsesString to fit groupBoxPreview at the current
                    // scale.
                    string name = System.IO.Path.GetFileName(CurrentDocItem.FileName);
                    sb.Append(Resources.StrPreview);
                    sb.Append(" (");
                    sb.Append(FormsUtil.TruncatedEllipsesString(name, groupBoxPreview, Redline.BaseScaleX, 64));
                    sb.Append(")");			
					groupBoxPreview.Text = sb.ToString();
					sb.Length = 0;

					// The size label prefers the setup of the last drawn preview, so it describes
					// what is on screen. PageSize values are divided by 100 and multiplied by 72
					// before unit conversion: a Width of 850 gives 612 points.
					PageSize ps1 = fPreviewPDFPrintSetup != null ? fPreviewPDFPrintSetup.PageSize : fPDFPrintSetup.PageSize;
					if (ps1 != null)
					{
						float dx = Redline.Core.UnitsManager.ConvertPointsToUnits(ps1.Width/100f*72f);
						float dy = Redline.Core.UnitsManager.ConvertPointsToUnits(ps1.Height/100f*72f);

						sb.Append(dx.ToString("0.00"));
						sb.Append("  x  ");
						sb.Append(dy.ToString("0.00"));
						sb.Append(' ');
						sb.Append(APreferences.UnitsEnuToString(APreferences.Keg.ApplicationUnits));

						labelPageSize.Text = sb.ToString();
					}
					else
					{
						labelPageSize.Text = "0 x 0"; 
					}

					// A zoom value is shown only once a preview has been drawn.
					if (fPreviewPDFPrintSetup != null)
					{
						labelZoomValue.Text = fPreviewPDFPrintSetup.DrawScalePercent + "%";
					}
					else
					{
						labelZoomValue.Text = "";
					}

					int cpi = CurrentDocItem.CurrentPageIndex;

					// In pages-per-sheet mode navigation moves by sheet. With 4 pages per sheet,
					// 10 pages and current index 5, the current sheet is 5/4 = 1 and the last is
					// 9/4 = 2, so Next is enabled; Prev is enabled on any sheet above 0.
					if (fPDFPrintSetup.PageScaling.PageScale == PageScalingEnum.MultiplePagesPerSheet)
					{
						int ppssc = fPDFPrintSetup.GetPagesPerSheetCount();
						toolStripButtonNext.Enabled = (((cpi / ppssc) < ((l2.Count-1) / ppssc)));
						toolStripButtonPrev.Enabled = (((cpi / ppssc) > 0));
					}
					else
					{
						toolStripButtonNext.Enabled = (cpi < (l2.Count - 1));
						toolStripButtonPrev.Enabled = (cpi > 0);
					}
					// First and Last also stay enabled when another document item lies before or
					// after this one.
					toolStripButtonFirst.Enabled = toolStripButtonPrev.Enabled || DocItemListCanGoPrevious;
					toolStripButtonLast.Enabled = toolStripButtonNext.Enabled || DocItemListCanGoNext;

					sb.Length = 0;
					// The page box shows the page label, the document page number in brackets when
					// it differs from the label, and then the position within the print range.
					// Label "iv" on the fourth page, printed second of 7, reads "iv [4] (2 of 7)",
					// with StrOf supplying the word. A null label shows the number alone.
					string label = (page != null) ? page.PageLabel(false) : "";
					int tcp = fPDFPrintSetup.Pages.Count;
					int invRange = CurrentDocItem.Document.DocCatalog.Pages.Count;
					string index = ((page != null) ? (page.Index + 1) : 1).ToString();
					if (label != null)
					{
						sb.Append(label);
						if (label != index)
						{
							sb.Append(" [");
							sb.Append(index);
							sb.Append(']');
						}
					}
					else
					{
						sb.Append(index);
					}
					sb.Append(" (");
					sb.Append(CurrentDocItem.CurrentPageIndex+1);
					sb.Append(' ');
					sb.Append(Resources.StrOf);
					sb.Append(' ');
					sb.Append(tcp);
					sb.Append(')');
					toolStripTextBoxPage.Text = sb.ToString();

					//Adjust pagenav width to accomodate large page numbers
					Size s = TextRenderer.MeasureText(toolStripTextBoxPage.Text, toolStripTextBoxPage.Font);
					// The page box grows to fit its text and shrinks back, never below
					// sMinimumSizeForLock. The navigation panel follows the toolstrip's preferred
					// width each time.
					if (s.Width > toolStripTextBoxPage.Width)
					{
						//update the page display
						toolStripTextBoxPage.Width = s.Width;

						//update the toolstrip
						panelNavigation.Width = toolStripNavigation.PreferredSize.Width;
					}
					else if (s.Width < toolStripTextBoxPage.Width)
					{
						toolStripTextBoxPage.Width = Math.Max(sMinimumSizeForLock, s.Width);
						panelNavigation.Width = toolStripNavigation.PreferredSize.Width;
					}

					// The preview size is captured here on the UI thread for the timer thread to
					// read.
					static_size = printPreview.Size;

					// Aborts any preview drawing in progress and restarts the timer, so the
					// preview redraws 250 ms after the last refresh.
					AbortMonitor();
				}
				finally
				{
					this.ResumeLayout();
					fBusyRefreshingDisplay = false;
				}
			}
		}

		#endregion API UI related

		#region Preview refreshing


		private void RefreshTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			//stop the timer
			fRefreshTimer.Stop();

			// Renders the preview on the timer thread. It first takes LockPreview, aborting the
			// document's drawing until the lock is free. It then clones the setup and redraws only
			// when the page, file, preview size or setup differs from the cache. Exceptions are
			// swallowed, so a failed render leaves the old bitmap in place.
			try
			{
				try
				{
					//try to get the lock
					while (!Monitor.TryEnter(LockPreview))
					{
						//abort any current drawing
						CurrentDocItem.Document.PriorityLockAbort(1f, false);

						//stall for a bit to let the drawing operation abort
						Thread.Sleep(10);
					}

					// Returning here still passes through the outer finally, which releases the
					// lock taken above.
					if ((fPDFPrintSetup == null) || (CurrentDocItem == null))
					{
						return;
					}

					// Working on a clone keeps UI edits from changing the setup during the render,
					// and after a successful draw the clone becomes part of the cache key.
					PDFPrintSetup printsetup = fPDFPrintSetup.Clone();
					DradeZa.Page page = CurrentDocItem.CurrentPage;
					List<int> pages = CurrentDocItem.Pages;
					Size size = static_size;

					if ((size.IsEmpty == true) || (printsetup == null) || (page == null))
					{
						return;
					}

					// Any single difference forces a new render, and a null cached setup means
					// nothing has been drawn yet.
					if ((fPreviewPDFPrintSetup == null) ||
						(page.Index != fPreviewPageIndex) ||
						(page.Document.FileName != fPreviewFileName) ||
						(fPreviewSize.Equals(size) == false) ||
						(fPreviewPDFPrintSetup.Equals(printsetup) == false)
						)
					{
						// A new job is created for each render, carrying the shared job index so
						// the in-dialog progress bar reacts to it.
						PDFPrintJob job = new PDFPrintJob(new Mirilix.Core.Application.Rendering.RenderServices.RenderService(), sDisplayJobIndex, page.Document, null, printsetup);

						//resize the image to something that can fit into the preview box
						Size maxSize = new Size(size.Width - 4, size.Height - 4);

						// The image must fit inside the preview less 2 pixels on each side, and
						// GetImageSize picks the job's size within that bound.
						Size adjustedsize = job.GetImageSize(maxSize);

						PDFBitmapGDI pdfimage = new PDFBitmapGDI(adjustedsize.Width, adjustedsize.Height, PDFPixelFormat.Format24bppRgb);
						APDFGraphics g = APDFGraphics.FromImage(pdfimage, APDFGraphicsType.Normal);
						g.ResetTransform();
						g.ResetClip();
						g.Clear(BBColor.Transparent);

						bool drawn = false;
						Rectangle rect = new Rectangle(0, 0, adjustedsize.Width, adjustedsize.Height);
						//for pages per sheet preview, first show the first few pages
						int numprintjobs = 1;
						// Outside pages-per-sheet mode one pass draws the current page. A page
						// missing from the list gives IndexOf -1, which is clamped to 0.
						int pagenums = Math.Max(pages.IndexOf(page.Index), 0);
						// For pages per sheet, drawing starts at the first page of the current
						// sheet and covers up to one sheet. With 4 per sheet, 10 pages and the
						// current page at position 9, the sheet starts at 8 and min(4, 10 - 8) = 2
						// pages are drawn.
						if (printsetup.PageScaling.PageScale == PageScalingEnum.MultiplePagesPerSheet)
						{
							int ppssc = printsetup.GetPagesPerSheetCount();
							int pagenums_m_ppssc = pages.IndexOf(page.Index);
							pagenums = pagenums_m_ppssc - (pagenums_m_ppssc % ppssc);
							numprintjobs = Math.Min(ppssc, pages.Count-pagenums);
						}
						// Each pass draws one page into slot i of the same image, and the last
						// pass is flagged. Intermediate states are shown as bitmap clones because
						// drawing continues on the original; the final pass passes the bitmap
						// itself.
						for (int i = 0; i < numprintjobs; i++)
						{
							g.SmoothingMode = PDFSmoothingMode.AntiAlias;
							g.InterpolationMode = PDFInterpolationMode.HighQualityBicubic;
							g.PixelOffsetMode = PDFPixelOffsetMode.Half;

							job.BeginPrint();
							// Draw returns a task, and .Result blocks this thread until it
							// completes. A false result stops the loop and leaves the cache
							// unchanged.
							drawn = job.Draw((DradeZa.PDFGraphicsWin.PDFGraphicsGDI)g, pages[pagenums+i], rect, i, i == (numprintjobs - 1)).Result;
							if (drawn == false)
							{
								break;
							}
							if (i < (numprintjobs - 1))
							{
								printPreview.SetPreviewBitmap(pdfimage.Bitmap.Clone() as Bitmap);
							}
							else
							{
								printPreview.SetPreviewBitmap(pdfimage.Bitmap);
							}
						}

						// The cache is updated only after a complete draw. RefreshDisplay then
						// updates the labels, and its AbortMonitor restarts the timer; the next
						// tick finds the cache matching and draws nothing.
						if (drawn == true)
						{
							fPreviewPageIndex = page.Index;
							fPreviewFileName = page.Document.FileName;
							fPreviewPDFPrintSetup = printsetup;
							fPreviewSize = size;

							RefreshDisplay();
						}
					}
				}
				catch (Exception)
				{
				}
			}
			finally
			{
				// Releases the preview lock on every exit from the render.
				Monitor.Exit(LockPreview);
			}
		}

		/// <summary>
		/// Clearing the cached page index makes the next tick redraw even when nothing else
		/// changed.
		/// </summary>
		private void PrintPreview_DoubleClick(object sender, EventArgs e)
		{
			fPreviewPageIndex = -1;
			RefreshDisplay();
		}

		#endregion Preview refreshing

		#region Print methods


		/// <summary>
		/// Writes the progress dialog's two text lines. The first is document n of m with the file
		/// name. The second is the page's one-based position within its job's page list: list
		/// position 2 of 5 reads "3 of 5".
		/// </summary>
		private void PrintProgress(RenderProgressDialog pRPDialog, DradeZa.Page pPage, string pStage)
		{
			List<int> pages = pRPDialog.CurrentJob.PDFPrintSetup.Pages;

			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append(Resources.StrPrintingDocument);
			sb.Append(' ');
			sb.Append(pRPDialog.JobIndex + 1);
			sb.Append(' ');
			sb.Append(Resources.StrOf);
			sb.Append(' ');
			sb.Append(pRPDialog.JobCount);
			sb.Append(" (");
			sb.Append(Path.GetFileName(pRPDialog.CurrentJob.Document.FileName));
			sb.Append(')');
			pRPDialog.SetTextMain1(sb.ToString());

			sb.Length = 0;
			sb.Append(Resources.StrPage);
			sb.Append(' ');
			sb.Append(pages.IndexOf(pPage.Index) + 1);
			sb.Append(' ');
			sb.Append(Resources.StrOf);
			sb.Append(' ');
			sb.Append(pages.Count);
			pRPDialog.SetTextMain2(sb.ToString());

			pRPDialog.SetTextStage(pStage);
		}

		/// <summary>
		/// The load stage fills the first tenth of a page's slice. The overall fraction is (0.1 *
		/// progress + offset) * increment: with 4 pages in total, the second page half loaded gives
		/// (0.05 + 1) * 0.25 = 0.2625.
		/// </summary>
		private void PrintLoadProgress(DradeZa.Page p, float progress, int index)
		{
			RenderProgressDialog dialog = this.fProgressDialog;
			if ((dialog != null) && (index == sDisplayJobIndex))
			{
				//get the print setup
				PDFPrintSetup setup = dialog.CurrentJob.PDFPrintSetup;

				int offset = fProgressPageOffset + setup.Pages.IndexOf(p.Index);
				// DoEvents lets the form process pending window messages during the progress
				// callback.
				dialog.SetProgressPercent(((0.1f * progress + offset) * fProgressIncrement));

				PrintProgress(dialog, p, Resources.StrLoading);
                Application.DoEvents();
			}
		}

		/// <summary>
		/// The draw stage starts at 10% of a page's slice. It reaches 60% when grid passes follow
		/// (gridsize &gt; 0) and 100% otherwise, split evenly over PrintPagePassCount passes. With
		/// one pass, no grid, progress 0.5 and pass 0: 0.9 * 0.5 + 0.1 = 0.55 of the slice.
		/// </summary>
		private void PrintDrawProgress(DradeZa.Page p, float progress, int index)
		{
			RenderProgressDialog dialog = this.fProgressDialog;
			if ((dialog != null) && (index == sDisplayJobIndex))
			{
				//get the print setup
				PDFPrintSetup setup = dialog.CurrentJob.PDFPrintSetup;
				if (setup == null)
				{
					return;
				}

				int passcount = setup.PrintPagePass;
				float printpagepassweight = 1f/setup.PrintPagePassCount;

				//gridsize can be 0 so save it and check it
				int gridsize = setup.PrintPagePassGridCount;

				// ProcessPrintJob starts each job with a pass count of 1 and a grid count of 0, so
				// a print run begins in the second branch.
				int offset = fProgressPageOffset + setup.Pages.IndexOf(p.Index);
				if (gridsize > 0)
				{
					//half for rendering (done by the doc.draw), from 10% to 50% of a page
					dialog.SetProgressPercent(((0.5f * printpagepassweight * (progress + passcount)) + 0.1f + offset) * fProgressIncrement);
				}
				else
				{
					//otherwise, this is all there is to do, from 10% to 100% of a page
					dialog.SetProgressPercent(((0.9f * printpagepassweight * (progress + passcount)) + 0.1f + offset) * fProgressIncrement);
				}
				PrintProgress(dialog, p, Resources.StrPrinting);
                Application.DoEvents();
			}
		}

		/// <summary>
		/// The flatten stage fills 60% to 100% of a page's slice, (0.4 * progress + 0.6 + offset) *
		/// increment. It begins exactly where the grid case of the draw stage ends.
		/// </summary>
		private void PrintFlattenProgress(DradeZa.Page p, float progress, int index)
		{
			//if the user closed the window, don't do anything
			RenderProgressDialog dialog = this.fProgressDialog;
			if ((dialog != null) && (index == sDisplayJobIndex))
			{
				PDFPrintSetup setup = dialog.CurrentJob.PDFPrintSetup;
				int offset = fProgressPageOffset + setup.Pages.IndexOf(p.Index);
				dialog.SetProgressPercent(((0.4f * progress + 0.6f + offset) * fProgressIncrement));

				PrintProgress(dialog, p, Resources.StrFlattening);
				Application.DoEvents();
			}
		}

		/// <summary>
		/// Builds one PDFPrintJob per document item from a clone of the setup, using the item's
		/// pages and file name. When printing to file, it asks for an output file first. It then
		/// hooks progress events on each distinct document collection, runs the jobs modally in a
		/// RenderProgressDialog and unhooks them afterwards.
		/// </summary>
		private void PrintDocuments(IWin32Window owner)
		{
			SaveFileDialog fileDlg = null;
			// One save dialog is shared by all items, so each item's prompt opens in the folder
			// chosen for the previous one.
			if (fPDFPrintSetup.PrintToFile == true)
			{
				fileDlg = new SaveFileDialog();
				fileDlg.RestoreDirectory = true;
				fileDlg.Filter = Resources.StrFilterPrintToFile;
			}

			//Add all the print jobs into an array of print jobs
			List<Documents> origDocs = new List<Documents>();
			List<PDFPrintJob> printJobs = new List<PDFPrintJob>();

			foreach (PageRangeDocItem docItem in this.DocItemList)
			{
				PDFPrintSetup thisSetup = fPDFPrintSetup.Clone();
				thisSetup.Pages = docItem.Pages;
				thisSetup.JobName = Path.GetFileName(docItem.FileName);

				if (thisSetup.PrintToFile == true)
				{
					string filename = null;
					// Asks again until the chosen file either does not exist or can be opened
					// exclusively for reading and writing. Cancelling the save dialog sets
					// DialogResult to None and abandons the whole print before any job starts.
					while (true)
					{ //keep showing the dialog until they enter something valid
						if (fDefaultPrintToFileDir != null)
						{
							fileDlg.InitialDirectory = fDefaultPrintToFileDir;
						}
						// Suggests the document's name with a .prn extension, so plan.pdf becomes
						// plan.prn.
						fileDlg.FileName = Path.GetFileName(Path.ChangeExtension(docItem.FileName, ".prn"));

						if (fileDlg.ShowDialog() == DialogResult.OK)
						{
							filename = fileDlg.FileName;
						}
						else
						{
							DialogResult = DialogResult.None;
							return;
						}

						// The chosen folder becomes the start folder for the next prompt and is
						// saved to preferences by the next Apply.
						fDefaultPrintToFileDir = Path.GetDirectoryName(filename);

						//File name is valid & not locked, save is all the way through!
						if (File.Exists(filename) == false) { break; }

						try 
						{
							// Opening with FileShare.None fails while another process holds the
							// file, which keeps the loop asking.
							FileStream fs = File.Open(filename, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
							fs.Close();
							break;
						}
						catch (Exception)
						{
							// File is in use 
							MessageBox.Show(filename + " " + Resources.StrIsLockedByAnotherProgramUnableToSave);
						}
					}

					thisSetup.PrintToFileJobName = filename;
				}

				// Document collections are gathered without duplicates, so each one gets a single
				// set of progress handlers.
				if (!origDocs.Contains(docItem.Document.Documents))
				{
					origDocs.Add(docItem.Document.Documents);
				}

				printJobs.Add(new PDFPrintJob(new Mirilix.Core.Application.Rendering.RenderServices.RenderService(), sDisplayJobIndex, docItem.Document, null, thisSetup));
			}

			try
			{
				// create progress dialog
				fProgressDialog = new RenderProgressDialog(printJobs);

				fProgressDialog.SetTitle(Resources.StrPrintProgress);
				fProgressDialog.SetTextMain1(Resources.StrPrintingDocument);
				fProgressDialog.SetTextMain2(Resources.StrPage);
				// From here each job works only with its own clone.
				fPDFPrintSetup = null;

                //NOTE: hack around paints
                Application.DoEvents();

				// Work runs ProcessPrintJob, and Canceling aborts every job along with its page
				// drawing.
				fProgressDialog.Work += new RenderProgressDialog.WorkHandler(ProcessPrintJob);
				fProgressDialog.Canceling += new CancelEventHandler(bwResults_Canceling);

				foreach (Documents d in origDocs)
				{
					d.OnProgressDraw += new HandlerPageProgress(PrintDrawProgress);
					d.OnProgressLoad += new HandlerPageProgress(PrintLoadProgress);
					d.OnProgressFlatten += new HandlerPageProgress(PrintFlattenProgress);
				}

				// Blocks until ProcessPrintJob closes the dialog or the user cancels it.
				fProgressDialog.ShowDialog(owner);
			
				// Removing a newly created delegate works because delegate equality compares the
				// target and method, not the instance.
				foreach (Documents d in origDocs)
				{
					d.OnProgressFlatten -= new HandlerPageProgress(PrintFlattenProgress);
					d.OnProgressLoad -= new HandlerPageProgress(PrintLoadProgress);
					d.OnProgressDraw -= new HandlerPageProgress(PrintDrawProgress);
				}
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
			finally
			{
				// The progress handlers check this field for null, so clearing it stops updates to
				// the closed dialog.
				fProgressDialog = null;
			}


		}

		/// <summary>
		/// Runs the jobs handed out by sender.NextJob one after another. The total page count sets
		/// fProgressIncrement: jobs of 2, 3 and 5 pages give 1/10 per page. Each finished job's
		/// page count is added to fProgressPageOffset, a cancelled job ends the loop, and the
		/// dialog is closed on its own thread.
		/// </summary>
		private void ProcessPrintJob(RenderProgressDialog sender)
		{
			try
			{
				int jobCount = 0;
				foreach (PDFPrintJob job in sender.Jobs)
				{
					jobCount += job.PDFPrintSetup.Pages.Count;
				}
				// With zero pages the increment stays at 1, avoiding a division by zero.
				fProgressIncrement = ((jobCount > 0) ? 1f/jobCount : 1f);
				sender.SetProgressPercent(0);

				PDFPrintJob nextjob = null;
				fProgressPageOffset = 0;
				while ((nextjob = sender.NextJob) != null)
				{
					// Each job starts as a single pass with no grid passes, and the draw progress
					// formula reads both values.
					nextjob.PDFPrintSetup.PrintPagePassCount = 1;
					nextjob.PDFPrintSetup.PrintPagePassGridCount = 0;
					if (nextjob.IsCancelled == true)
					{
						break;												
					}

					nextjob.Print(Redline.Core.GetInvoker());

					if (nextjob.IsCancelled == true)
					{
						break;
					}

					fProgressPageOffset += nextjob.PDFPrintSetup.Pages.Count;
				}

				sender.SetTextStage(Resources.StrDone);
				if (sender.InvokeRequired)
				{
					// Close must run on the dialog's thread, so it is invoked there when this
					// method runs on another one.
					sender.Invoke(new MethodInvoker(sender.Close));
				}
				else
				{
					sender.Close();
				}
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
		}

		private void bwResults_Canceling(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// abort all print jobs and their page drawing
            RenderProgressDialog dialog = sender as RenderProgressDialog;
			// Cancels each job and aborts drawing on every page of that job's document, not only
			// on the pages being printed.
			foreach (PDFPrintJob job in dialog.Jobs)
			{
				job.Cancel();
				DradeZa.Pages ps = job.Document.DocCatalog.Pages;
				foreach (DradeZa.Page p in ps)
				{
					p.AbortDrawing(true);
				}
			}
		}

		#endregion Print methods

		#region UI Event handlers


		#region user actions

		/// <summary>
		/// Resets the layout values of the setup to the preference defaults. Printer, paper size,
		/// copies, print-to-file and engine settings are left unchanged, and nothing is saved until
		/// Apply or OK.
		/// </summary>
		private void ToolStripButtonDefaultsClick(object sender, EventArgs e)
		{
			fDefaultPrintToFileDir = WinPreferences.Keg.PrintToFileDir_Default;
			fPDFPrintSetup.CustomScale = WinPreferences.Keg.PrintCustomScale_Default;
			fPDFPrintSetup.AutoRotate = (PDFPrintSetup.AutoRotationEnum) WinPreferences.Keg.PrintAutoRotate_Default;
			fPDFPrintSetup.Center = WinPreferences.Keg.PrintCenter_Default;
			fPDFPrintSetup.AutoPaperSize = WinPreferences.Keg.PrintAutoPaperSize_Default;
			fPDFPrintSetup.AllowFilteredAnnotationDim = WinPreferences.Keg.PrintAllowAnnotDim_Default;
			fPDFPrintSetup.PageScaling = new PageScalingContainer((PageScalingEnum)WinPreferences.Keg.PrintScalingType_Default);
			fPDFPrintSetup.RotateBy = WinPreferences.Keg.PrintRotation_Default;
			fPDFPrintSetup.XOffset = WinPreferences.Keg.PrintOffsetX_Default;
			fPDFPrintSetup.YOffset = WinPreferences.Keg.PrintOffsetY_Default;
			fPDFPrintSetup.PagesPerSheet = WinPreferences.Keg.PrintPagesPerSheet_Default;
			fPDFPrintSetup.PagesPerSheetWidth = WinPreferences.Keg.PrintPagesPerSheetWidth_Default;
			fPDFPrintSetup.PagesPerSheetHeight = WinPreferences.Keg.PrintPagesPerSheetHeight_Default;
			fPDFPrintSetup.PagesPerSheetLayout = WinPreferences.Keg.PrintPagesPerSheetLayout_Default;
			fPDFPrintSetup.PagesPerSheetPrintBorder = WinPreferences.Keg.PrintPagesPerSheetPrintBorder_Default;
			fPDFPrintSetup.PrintSpaces = WinPreferences.Keg.PrintSpaces_Default;
			PrinterListInit(fPDFPrintSetup);

			RefreshDisplay();
		}

		/// <summary>
		/// Subset and reverse order can be edited only while the selected-pages range is chosen.
		/// </summary>
		private void radioButtonSelectedPages_CheckedChanged(object sender, System.EventArgs e)
		{
			bool val = radioButtonSelectedPages.Checked;
			labelSubset.Enabled = val;
			comboBoxSubset.Enabled = val;
			checkBoxReversePages.Enabled = val;
		}

		#endregion user actions

		#region Printer Event Handlers

		/// <summary>
		/// Switching printers reloads that printer's stored engine settings and clears the paper
		/// sizes, so RefreshDisplay lists the new printer's sizes.
		/// </summary>
		private void ComboBoxPrinterSelectedIndexChanged(object sender, EventArgs e)
		{
			// Ignores selection changes caused by RefreshDisplay itself, or by a list that is
			// empty or being rebuilt.
			if (fBusyRefreshingDisplay || (fPDFPrintSetup == null) || (comboBoxPrinter.SelectedIndex < 0))
			{
				return;
			}

			if (fPDFPrintSetup.PrinterName != comboBoxPrinter.Text)
			{
				fPDFPrintSetup.PrinterName = comboBoxPrinter.Text;
				comboBoxPaperSize.Items.Clear();
				PrintSetupEngineRead(fPDFPrintSetup);
				RefreshDisplay();
				this.ResumeLayout();
			}
		}

		/// <summary>
		/// Opens the printer's properties dialog. On OK, the printer list and cached paper sizes
		/// are cleared and rebuilt from the printer. Errors are reported silently, and the display
		/// refreshes either way.
		/// </summary>
		private void ButtonPropertiesClick(object sender, EventArgs e)
		{
			if (fBusyRefreshingDisplay || (fPDFPrintSetup == null))
			{
				return;
			}

			try
			{
				if (fPDFPrintSetup.AdvancedProperties(Handle) == DialogResult.OK)
				{
					comboBoxPrinter.Items.Clear();
					fPDFPrintSetup.PageSizeCacheReset();
					PrinterListInit(fPDFPrintSetup);
					comboBoxPaperSize.Items.Clear();
				}
			}
			catch (Exception f)
			{
				PDFUtil.Report.ErrSilent(f);
			}

			RefreshDisplay();
		}

		private void CheckBoxPrintToFileCheckedChanged(object sender, EventArgs e)
		{
			if (fBusyRefreshingDisplay || (fPDFPrintSetup == null)) { return; }

			fPDFPrintSetup.PrintToFile = checkBoxPrintToFile.Checked;

			RefreshDisplay();
		}

		private void CheckBoxPrintBlackAndWhiteCheckedChanged(object sender, EventArgs e)
		{
			if (fBusyRefreshingDisplay || (fPDFPrintSetup == null)) { return; }

			fPDFPrintSetup.PrintBlackAndWhite = checkBoxPrintBlackAndWhite.Checked;

			RefreshDisplay();
		}

		private void CheckBoxAutoPaperSizeCheckedChanged(object sender, EventArgs e)
		{
			if (fBusyRefreshingDisplay || (fPDFPrintSetup == null)) { return; }

			fPDFPrintSetup.AutoPaperSize = checkBoxAutoPaperSize.Checked;
			// Turning automatic size on clears the chosen size to PageSize.NONE.
			if (fPDFPrintSetup.AutoPaperSize == true)
			{
				fPDFPrintSetup.PageSize = PageSize.NONE;
			}

			RefreshDisplay();
		}

		private void comboBoxPaperSize_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (fBusyRefreshingDisplay || (fPDFPrintSetup == null)) { return; }

			if (comboBoxPaperSize.SelectedIndex > -1)
			{
				fPDFPrintSetup.PageSize = comboBoxPaperSize.SelectedItem as PageSize;
			}

			RefreshDisplay();
		}

		private void RadioButtonPrinterOrientationCheckChanged(Object sender, EventArgs e)
		{
			if (fBusyRefreshingDisplay || (fPDFPrintSetup == null)) { return; }

			// Both radio buttons share this handler, and Landscape is set whenever Portrait is not
			// checked.
			fPDFPrintSetup.Landscape = !radioButtonPortrait.Checked;

			RefreshDisplay();
		}

		#endregion Printer Event Handlers

		#region Page handling Event Handlers

		//page range and order
		private void checkBoxReversePages_CheckedChanged(object sender, EventArgs e)
		{
			if (fBusyRefreshingDisplay || (CurrentDocItem == null)) { return; }

			CurrentDocItem.PageReverse = checkBoxReversePages.Checked;

			RefreshDisplay();
		}

		/// <summary>
		/// Setting DialogResult on a modal form closes it. ShowDialog sees Retry, lets the user
		/// pick a rectangle in the view, and shows the dialog again.
		/// </summary>
		private void buttonGetWindow_Click(object sender, EventArgs e)
		{
			if (fBusyRefreshingDisplay || (CurrentDocItem == null)) { return; }

			CurrentDocItem.PageRangeType = PageRangeEnum.CurrentView;

			//needed for showdialog to not return directly.
			this.DialogResult = DialogResult.Retry;

			RefreshDisplay();
		}

		private void comboBoxSubset_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (fBusyRefreshingDisplay || (CurrentDocItem == null)) { return; }

			// The combo index is cast directly to the filter enum.
			CurrentDocItem.PageRangeFilter = (PageRangeDocItem.PageRangeFilterEnum)(comboBoxSubset.SelectedIndex);

			RefreshDisplay();
		}


		//printer handling - page handling
		private void numericUpDownCopies_ValueChanged(object sender, EventArgs e)
		{
			if (fBusyRefreshingDisplay || (fPDFPrintSetup == null)) { return; }

			// The copies value is converted to short.
			fPDFPrintSetup.NumberOfCopies = (short)numericUpDownCopies.Value;

			RefreshDisplay();
		}
		private void checkBoxCollate_CheckedChanged(object sender, EventArgs e)
		{
			if (fBusyRefreshingDisplay || (fPDFPrintSetup == null)) { return; }

			fPDFPrintSetup.Collate = checkBoxCollate.Checked;

			RefreshDisplay();
		}

		/// <summary>
		/// Also rereads the custom scale field, so a typed value is applied along with the mode. A
		/// null selection falls back to the first entry, no scaling.
		/// </summary>
		private void comboBoxPageScaling_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (fBusyRefreshingDisplay || (fPDFPrintSetup == null)) { return; }

			fPDFPrintSetup.PageScaling = (PageScalingContainer)comboBoxPageScaling.SelectedItem;
			if (fPDFPrintSetup.PageScaling == null)
			{
				fPDFPrintSetup.PageScaling = (PageScalingContainer)comboBoxPageScaling.Items[0];
			}
			
			fPDFPrintSetup.CustomScale = (float)(((float)numericUpDownCustomScale.Value) / 100.0);
            RefreshDisplay();
		}

		private void comboBoxPagesPerSheet_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (fBusyRefreshingDisplay || (fPDFPrintSetup == null)) { return; }

			fPDFPrintSetup.PagesPerSheet = (PagesPerSheetEnum)(comboBoxPagesPerSheet.SelectedIndex);

			RefreshDisplay();
		}

		/// <summary>
		/// Accepts only whole numbers from 1 to 99. Empty text returns without a refresh, so the
		/// box can be cleared while typing. Any other invalid text still triggers a refresh, which
		/// writes the kept value back into the box.
		/// </summary>
		private void textBoxPagesPerWidth_TextChanged(object sender, EventArgs e)
		{
			if (fBusyRefreshingDisplay || (fPDFPrintSetup == null)) { return; }
			if (String.IsNullOrEmpty(textBoxPagesPerWidth.Text) == true) {return;}
			int w = 0;
			if (int.TryParse(textBoxPagesPerWidth.Text, out w) == true)
			{
				if ((w > 0) && (w < 100))
				{
					fPDFPrintSetup.PagesPerSheetWidth = w;
				}
			}
			RefreshDisplay();
		}
		/// <summary>
		/// Same rules as the width box, applied to the number of pages down a sheet.
		/// </summary>
		private void textBoxPagesPerHeight_TextChanged(object sender, EventArgs e)
		{
			if (fBusyRefreshingDisplay || (fPDFPrintSetup == null)) { return; }
			if (String.IsNullOrEmpty(textBoxPagesPerHeight.Text) == true) {return;}

			int h = 0;
			if (int.TryParse(textBoxPagesPerHeight.Text, out h) == true)
			{
				if ((h > 0) && (h < 100))
				{
					fPDFPrintSetup.PagesPerSheetHeight = h;
				}
			}
			RefreshDisplay();
		}
		private void comboBoxPagesLayout_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (fBusyRefreshingDisplay || (fPDFPrintSetup == null)) { return; }

			fPDFPrintSetup.PagesPerSheetLayout = (PagesPerSheetLayoutEnum)(comboBoxPagesLayout.SelectedIndex);
			RefreshDisplay();
		}
		private void checkBoxPagesPerSheetPrintBorder_CheckedChanged(object sender, EventArgs e)
		{
			if (fBusyRefreshingDisplay || (fPDFPrintSetup == null)) { return; }
			fPDFPrintSetup.PagesPerSheetPrintBorder = checkBoxPagesPerSheetPrintBorder.Checked;
			RefreshDisplay();
		}

		/// <summary>
		/// Indexes 0 to 3 set a fixed angle and turn auto rotation off. Indexes 4 and 5 choose an
		/// auto rotation and keep the previous RotateBy. Any other index acts as index 1, no
		/// rotation.
		/// </summary>
		private void comboBoxRotate_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (fBusyRefreshingDisplay || (fPDFPrintSetup == null)) { return; }

			switch (comboBoxRotate.SelectedIndex)
			{
				case 0:
					fPDFPrintSetup.RotateBy = 270;
					fPDFPrintSetup.AutoRotate = PDFPrintSetup.AutoRotationEnum.None;
					break;
				default:
				case 1:
					fPDFPrintSetup.RotateBy = 0;
					fPDFPrintSetup.AutoRotate = PDFPrintSetup.AutoRotationEnum.None;
					break;
				case 2:
					fPDFPrintSetup.RotateBy = 90;
					fPDFPrintSetup.AutoRotate = PDFPrintSetup.AutoRotationEnum.None;
					break;
				case 3:
					fPDFPrintSetup.RotateBy = 180;
					fPDFPrintSetup.AutoRotate = PDFPrintSetup.AutoRotationEnum.None;
					break;
				case 4:
					fPDFPrintSetup.AutoRotate = PDFPrintSetup.AutoRotationEnum.AutoRotateNeg90;
					break;
				case 5:
					fPDFPrintSetup.AutoRotate = PDFPrintSetup.AutoRotationEnum.AutoRotate90;
					break;
			}

			RefreshDisplay();
		}

		/// <summary>
		/// Also reads both offset fields and converts inches to points, so 0.5 becomes 36. The
		/// offset fields' Leave and Enter-key handlers reuse this handler to commit their values.
		/// </summary>
		private void checkBoxCenter_CheckedChanged(object sender, EventArgs e)
		{
			if (fBusyRefreshingDisplay || (fPDFPrintSetup == null)) { return; }

			fPDFPrintSetup.Center = checkBoxCenter.Checked;
			fPDFPrintSetup.XOffset = ((float)numericUpDownOffsetX.Value) * 72f;
			fPDFPrintSetup.YOffset = ((float)numericUpDownOffsetY.Value) * 72f;

			RefreshDisplay();
		}
		private void numericUpDownOffsetX_ValueChanged(object sender, EventArgs e)
		{
			if (fBusyRefreshingDisplay || (fPDFPrintSetup == null)) { return; }

			fPDFPrintSetup.XOffset = ((float)numericUpDownOffsetX.Value) * 72f;

			RefreshDisplay();
		}
		private void numericUpDownOffsetY_ValueChanged(object sender, EventArgs e)
		{
			if (fBusyRefreshingDisplay || (fPDFPrintSetup == null)) { return; }

			fPDFPrintSetup.YOffset = ((float)numericUpDownOffsetY.Value) * 72f;

			RefreshDisplay();
		}

		//advanced page handling
		private void checkBoxDimPageContent_CheckedChanged(object sender, EventArgs e)
		{
			if (fBusyRefreshingDisplay || (fPDFPrintSetup == null)) { return; }

			fPDFPrintSetup.DimPageContent = checkBoxDimPageContent.Checked;

			RefreshDisplay();
		}

		private void comboBoxPrintContent_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (fBusyRefreshingDisplay || (fPDFPrintSetup == null)) { return; }

			fPDFPrintSetup.PrintContent = (PrintContentEnum)(comboBoxPrintContent.SelectedIndex);

			RefreshDisplay();
		}

		private void checkBoxAllowFilteredAnnotationsDim_CheckedChanged(object sender, EventArgs e)
		{
			if (fBusyRefreshingDisplay || (fPDFPrintSetup == null)) { return; }

			fPDFPrintSetup.AllowFilteredAnnotationDim = checkBoxAllowFilteredAnnotationsDim.Checked;

			RefreshDisplay();
		}

		private void numericUpDownCustomScale_ValueChanged(object sender, EventArgs e)
		{
			if (fBusyRefreshingDisplay || (fPDFPrintSetup == null)) { return; }

			fPDFPrintSetup.CustomScale = (float)(((float)numericUpDownCustomScale.Value) / 100.0);

			RefreshDisplay();
		}

		#region NumericEdit and TextBox select-all code

		#region Enter messages

		/// <summary>
		/// Selects the whole text on focus so typing replaces the value. The MouseUp handler
		/// repeats the selection once, because a click that gives focus leaves the caret where the
		/// mouse was released.
		/// </summary>
		private void numericUpDown_Enter(object sender, EventArgs e)
		{
			fPreventRecursionNumberHack = 1;
			if (sender is TextBox)
			{
				(sender as TextBox).SelectAll();
			}
			else if (sender is NumericUpDown)
			{
				(sender as NumericUpDown).Select(0, 10);
			}
			else if (sender is ToolStripTextBox)
			{
				(sender as ToolStripTextBox).SelectAll();
			}
		}

		#endregion Enter messages

		#region Leave messages

		/// <summary>
		/// Leaving the page box looks its text up with FindPageIndex. If that page is in the print
		/// range, the item moves to it, and RefreshDisplay rewrites the box either way. Leaving a
		/// numeric field commits its value through the matching change handler.
		/// </summary>
		private void numericUpDown_Leave(object sender, EventArgs e)
		{
			if (sender is ToolStripTextBox)
			{
				//access doc item page list directly for speed
				int ind = CurrentDocItem.Document.DocCatalog.Pages.FindPageIndex(toolStripTextBoxPage.Text);
				// The stored value is the page's position in the print range, not its document
				// index: a page with index 8 at range position 2 sets 2.
				if ((ind != -1) && (fPDFPrintSetup.Pages.Contains(ind)))
				{
					//update page value, select and redraw
					CurrentDocItem.CurrentPageIndex = fPDFPrintSetup.Pages.IndexOf(ind);
				}

				RefreshDisplay();
				return;
			}

			if (sender == numericUpDownCustomScale)
			{
				//rescan the custom scale
				comboBoxPageScaling_SelectedIndexChanged(sender, e);
			}
			else if ((sender == numericUpDownOffsetX) || (sender == numericUpDownOffsetY))
			{
				checkBoxCenter_CheckedChanged(sender, e);
			}

			fPreventRecursionNumberHack = 0;
		}
		#endregion Leave messages

		#region KeyPress messages

		/// <summary>
		/// Lets through digits, backspace (8), the dot and the minus sign. Pressing Enter applies
		/// both offsets through checkBoxCenter_CheckedChanged.
		/// </summary>
		private void numericUpDownOffset_KeyPress(object sender, KeyPressEventArgs e)
		{
			e.Handled =
				!(((e.KeyChar >= '0') && (e.KeyChar <= '9')) ||
				 (e.KeyChar == 8) || (e.KeyChar == '.') ||
				 (e.KeyChar == '-')  // allow negative offset
				 );

			//also handle enter
			if (e.KeyChar == '\r')
			{
				checkBoxCenter_CheckedChanged(sender, e);
			}
		}

		/// <summary>
		/// The custom scale accepts only digits and backspace, and Enter applies it through the
		/// page scaling handler.
		/// </summary>
		private void numericUpDownScale_KeyPress(object sender, KeyPressEventArgs e)
		{
			e.Handled =
				!(((e.KeyChar >= '0') && (e.KeyChar <= '9')) ||
				 (e.KeyChar == 8));

			//also handle enter
			if (e.KeyChar == '\r')
			{
				comboBoxPageScaling_SelectedIndexChanged(sender, e);
			}
		}
		#endregion KeyPress messages

		#region MouseUp messages

		/// <summary>
		/// Only the first mouse release after focus re-selects the text; moving to state 2 leaves
		/// later clicks alone.
		/// </summary>
		private void numericUpDown_MouseUp(object sender, MouseEventArgs e)
		{
			if (fPreventRecursionNumberHack == 1)
			{
				if (sender is TextBox)
				{
					(sender as TextBox).SelectAll();
				}
				else if (sender is ToolStripTextBox)
				{
					(sender as ToolStripTextBox).SelectAll();
				}
				else if (sender is NumericUpDown)
				{
					(sender as NumericUpDown).Select(0, 10);
				}
				fPreventRecursionNumberHack = 2;
			}
		}
		#endregion MouseUp messages

		#endregion NumericEdit and TextBox select-all code

		#region Navigation bar event listeners
		//navigation bar
		private void ToolStripButtonFirstClick(object sender, EventArgs e)
		{
			// When DocItemPrevious returns false, the first page of the current item is shown
			// instead.
			if (DocItemPrevious() == false) { CurrentDocItem.CurrentPageIndex = 0; }
			RefreshDisplay();
		}

		/// <summary>
		/// In pages-per-sheet mode Prev steps back a sheet's worth of positions, never below 0, so
		/// position 6 with 4 per sheet goes to 2.
		/// </summary>
		private void ToolStripButtonPrevClick(object sender, EventArgs e)
		{
			if (CurrentDocItem.CurrentPageIndex > 0)
			{
				if (fPDFPrintSetup.PageScaling.PageScale == PageScalingEnum.MultiplePagesPerSheet)
				{
					int ppssc = fPDFPrintSetup.GetPagesPerSheetCount();
					CurrentDocItem.CurrentPageIndex = Math.Max(0, CurrentDocItem.CurrentPageIndex-ppssc);
				}
				else
				{
					CurrentDocItem.CurrentPageIndex -= 1;
				}
				RefreshDisplay();
			}
		}

		/// <summary>
		/// In pages-per-sheet mode Next steps forward a sheet's worth but stops at the last
		/// position: with 4 per sheet and 10 pages, position 8 goes to 9.
		/// </summary>
		private void ToolStripButtonNextClick(object sender, EventArgs e)
		{
			if (CurrentDocItem.CurrentPageIndex < (CurrentDocItem.Pages.Count - 1))
			{
				if (fPDFPrintSetup.PageScaling.PageScale == PageScalingEnum.MultiplePagesPerSheet)
				{
					int ppssc = fPDFPrintSetup.GetPagesPerSheetCount();
					CurrentDocItem.CurrentPageIndex = Math.Min(CurrentDocItem.Pages.Count-1, CurrentDocItem.CurrentPageIndex + ppssc);
				}
				else
				{
					CurrentDocItem.CurrentPageIndex += 1;
				}
				RefreshDisplay();
			}
		}

		/// <summary>
		/// When DocItemNext returns false, the last page of the current item is shown instead.
		/// </summary>
		private void ToolStripButtonLastClick(object sender, EventArgs e)
		{
			if (DocItemNext() == false)
			{
				if (CurrentDocItem.CurrentPageIndex < (CurrentDocItem.Pages.Count - 1))
				{
					CurrentDocItem.CurrentPageIndex = CurrentDocItem.Pages.Count - 1;
				}
			}
			RefreshDisplay();
		}
		#endregion Navigation bar event listeners


		#endregion Page handling Event Handlers

		#region Event actions

		/// <summary>
		/// The display is refreshed only when ShowPageRange returns true. ButtonAddFilesClick calls
		/// it with true as the first flag, this handler with false.
		/// </summary>
		private void linkLabelPageRange_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (ShowPageRange(this, false, true))
			{
				RefreshDisplay();
			}
		}

		private void ButtonAddFilesClick(object sender, EventArgs e)
		{
			if (ShowPageRange(this, true, true))
			{
				RefreshDisplay();
			}
		}

		/// <summary>
		/// Each resize clears all four cache fields. RefreshDisplay then captures the new preview
		/// size and restarts the timer.
		/// </summary>
		private void Dialog_SizeChanged(object sender, EventArgs e)
		{
			//invalidate the preview so it is redrawn at the new size
			fPreviewPageIndex = -1;
			fPreviewFileName = null;
			fPreviewPDFPrintSetup = null;
			fPreviewSize = Size.Empty;
			RefreshDisplay();
		}

        /// <summary>
        /// Adjusts the layout once on load. It shrinks the page box until the navigation bar fits
        /// and lowers the static minimum to match. For localized text it widens OK and moves OK and
        /// Apply. At high DPI it widens the form when Apply overlaps the page range link. When
        /// Cancel extends past the client area, it moves or narrows the main controls by that
        /// overflow.
        /// </summary>
        private void PrintDialog2_Load(object sender, EventArgs e)
        {
			//shrink the page box if the navigation bar does not fit
			if (toolStripNavigation.PreferredSize.Width > panelNavigation.Width)
			{
				// If the bar prefers 300 pixels but the panel is 260 wide, the page box loses 40
				// pixels.
				toolStripTextBoxPage.Size = new Size(toolStripTextBoxPage.Width - (toolStripNavigation.PreferredSize.Width - panelNavigation.Width), toolStripTextBoxPage.Height);
				sMinimumSizeForLock = toolStripTextBoxPage.Width;
			}

			if (LocalizationUtil.IsInternational)
			{
				int width = buttonOK.PreferredSize.Width;
				if (width > buttonOK.Width)
				{
					buttonOK.Width = width;
				}
				// Buttons are placed from right to left starting at Cancel, using their margins as
				// the gaps.
				buttonOK.Left = buttonCancel.Left - (buttonOK.Width + buttonOK.Margin.Right + buttonCancel.Margin.Left);
				buttonApply.Left = buttonOK.Left - (buttonApply.Width + buttonApply.Margin.Right + buttonOK.Margin.Left);
			}

			// Above 144 DPI the form grows by the overlap between Apply and the link, less 6
			// pixels.
			if ((FormsUtil.ScreenDPI.Height > 144) && (buttonApply.Left < linkLabelPageRange.Right))
			{
				int grow = linkLabelPageRange.Right - (buttonApply.Left + 6);
				this.Width += grow;
			}

			int clientRight = this.ClientRectangle.Right;
			if (buttonCancel.Right > clientRight)
			{
				// The offset is negative: with Cancel's right edge at 1000 and the client right at
				// 980, it is 980 - 1012 = -32. Anchors are cleared while moving so the layout
				// engine does not shift the controls again, then restored.
				int offset = clientRight - (buttonCancel.Right + 12);

				groupBoxPrinter.Anchor = AnchorStyles.None;
				groupBoxPreview.Anchor = AnchorStyles.None;
				groupBoxPaperSize.Anchor = AnchorStyles.None;
				groupBoxPrintRange.Anchor = AnchorStyles.None;
				groupBoxPageHandling.Anchor = AnchorStyles.None;
				buttonApply.Anchor = AnchorStyles.None;
				buttonOK.Anchor = AnchorStyles.None;
				buttonCancel.Anchor = AnchorStyles.None;
				radioButtonCurrentView.Anchor = AnchorStyles.None;
				radioButtonSelectedPages.Anchor = AnchorStyles.None;
				comboBoxPages.Anchor = AnchorStyles.None;

				groupBoxPrinter.Width += offset;
				groupBoxPreview.Width += offset;
				groupBoxPaperSize.Left += offset;
				groupBoxPrintRange.Left += offset;
				groupBoxPageHandling.Left += offset;
				buttonApply.Left += offset;
				buttonOK.Left += offset;
				buttonCancel.Left += offset;
				radioButtonCurrentView.Left += offset;
				radioButtonSelectedPages.Left += offset;
				comboBoxPages.Left += offset;

				groupBoxPrinter.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
				groupBoxPreview.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
				groupBoxPaperSize.Anchor = AnchorStyles.Top | AnchorStyles.Right;
				groupBoxPrintRange.Anchor = AnchorStyles.Top | AnchorStyles.Right;
				groupBoxPageHandling.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
				buttonApply.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
				buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
				buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
				radioButtonCurrentView.Anchor = AnchorStyles.Top | AnchorStyles.Right;
				radioButtonSelectedPages.Anchor = AnchorStyles.Top | AnchorStyles.Right;
				comboBoxPages.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			}

			// Auto settings are computed only once a setup exists and a printer is selected.
			if (fBusyRefreshingDisplay || (fPDFPrintSetup == null) || (comboBoxPrinter.SelectedIndex < 0))
			{
				return;
			}

			fPDFPrintSetup.UpdateAutoSettings();
			RefreshDisplay();
        }

        /// <summary>
        /// Detaches the six progress handlers added by Init, then stops the preview and clears it.
        /// </summary>
        private void PrintDialog_FormClosing(object sender, FormClosingEventArgs e)
		{
			Redline.Core.Documents.OnProgressLoad -= SetExportProgressLoad;
			Redline.Core.Documents.OnProgressDraw -= SetExportProgressDraw;
			Redline.Core.Documents.OnProgressReset -= SetExportProgressReset;

			TmpDocuments.OnProgressLoad -= SetExportProgressLoad;
			TmpDocuments.OnProgressDraw -= SetExportProgressDraw;
			TmpDocuments.OnProgressReset -= SetExportProgressReset;

			AbortPreview();
		}

		/// <summary>
		/// A reset hides the bar and sets it back to zero.
		/// </summary>
		private void ExportProgressResetUI(Document pDoc, float pPercent, int pIndex)
		{
			if (progressBar.Visible)
			{
				progressBar.Visible = false;
			}
			progressBar.Value = 0;
		}

		/// <summary>
		/// Progress events may arrive on rendering threads. Only events carrying this dialog's job
		/// index are queued to the UI thread, and only once the window handle exists, since
		/// BeginInvoke needs it.
		/// </summary>
		private void SetExportProgressReset(Document pDoc, float pPercent, int pIndex)
		{
			if ((pIndex == sDisplayJobIndex) && (this.IsHandleCreated))
			{
				this.BeginInvoke(new HandlerDocumentProgress(ExportProgressResetUI), pDoc, pPercent, pIndex);
			}
		}

		private void ExportProgressDrawUI(Page pPage, float pPercent, int pIndex)
		{
			if (!progressBar.Visible)
			{
				progressBar.Visible = true;
			}
			// pPercent is a fraction from 0 to 1 scaled to the bar's maximum, so 0.4 with a
			// maximum of 100 gives 40.
			progressBar.Value = (int)(pPercent * progressBar.Maximum);
		}

		private void SetExportProgressDraw(Page pPage, float pPercent, int pIndex)
		{
			if ((pIndex == sDisplayJobIndex) && (this.IsHandleCreated))
			{
				this.BeginInvoke(new HandlerPageProgress(ExportProgressDrawUI), pPage, pPercent, pIndex);
			}
		}

		private void ExportProgressLoadUI(Page pPage, float pPercent, int pIndex)
		{
			if (!progressBar.Visible)
			{
				progressBar.Visible = true;
			}
			progressBar.Value = (int)(pPercent * progressBar.Maximum);
		}

		private void SetExportProgressLoad(Page pPage, float pPercent, int pIndex)
		{
			if ((pIndex == sDisplayJobIndex) && (this.IsHandleCreated))
			{
				this.BeginInvoke(new HandlerPageProgress(ExportProgressLoadUI), pPage, pPercent, pIndex);
			}
		}
		#endregion Event actions

		#endregion UI Event handlers

		#region Preview Management

		/// <summary>
		/// Stops the timer and aborts drawing of the current page. The timer restarts only when the
		/// item has a document and a current page, so without a page the preview is never rendered.
		/// </summary>
		private void AbortMonitor()
		{
			fRefreshTimer.Stop();
			if ((CurrentDocItem != null) && (CurrentDocItem.Document != null) && (CurrentDocItem.CurrentPage != null))
			{
				CurrentDocItem.Document.PriorityLockAbort(1f, false);
				CurrentDocItem.CurrentPage.AbortDrawing(true);
				fRefreshTimer.Start();
			}
		}

		/// <summary>
		/// Stops the timer without restarting it, aborts drawing, and clears the preview bitmap
		/// while the form closes.
		/// </summary>
		private void AbortPreview()
		{
			fRefreshTimer.Stop();
			if (CurrentDocItem != null && CurrentDocItem.Document != null)
			{
				CurrentDocItem.Document.PriorityLockAbort(1f, false);
				if (CurrentDocItem.Document.DocCatalog != null && CurrentDocItem.CurrentPage != null)
				{
					CurrentDocItem.CurrentPage.AbortDrawing(true);
				}
			}

			//clear the preview
			printPreview.SetPreviewBitmap(null);
		}

		#endregion Preview Management

		#endregion Private/Protected Methods

		#region Show Advanced
		/// <summary>
		/// Rereads the printer's stored engine settings into the setup before the advanced dialog
		/// edits them. OK writes them to preferences immediately, without waiting for Apply.
		/// </summary>
		private void ButtonAdvancedClick(object sender, EventArgs e)
		{
			PrintSetupEngineRead(fPDFPrintSetup);

			PrintAdvancedDialog pd = new PrintAdvancedDialog();
			if (pd.ProcessShow(this, fPDFPrintSetup) == DialogResult.OK)
			{
				PrintSetupEngineWrite(fPDFPrintSetup);
			}
		}

		/// <summary>
		/// Saves the setup to preferences and keeps a clone as the static last-used setup. The
		/// print-current-page preference is updated only when the range is not a custom selection.
		/// </summary>
		void ButtonApplyClick(object sender, System.EventArgs e)
		{
			if (fPDFPrintSetup != null)
			{
				PDFPrintSetupWrite(fPDFPrintSetup);
				psLastUsedPrintSetup = fPDFPrintSetup.Clone();
			}
			if (CurrentDocItem.PageRangeType != PageRangeEnum.SelectedPages)
			{
				WinPreferences.Keg.PrintCurrentPage = (CurrentDocItem.PageRangeType == PageRangeEnum.CurrentPage);
			}
		}

		/// <summary>
		/// Enter in the page box, the range combo or a numeric field also triggers OK. Then focus
		/// moves to the next enabled tab stop, which commits the field through its Leave handler,
		/// and DialogResult None keeps the dialog open. Otherwise secure documents are refused for
		/// printers that disallow secure printing, and the dialog applies its settings and closes.
		/// </summary>
		private void ButtonOKClick(object sender, System.EventArgs e)
		{
			try
			{
				if (this.ActiveControl == toolStripTextBoxPage.TextBox ||
					this.ActiveControl == comboBoxPages ||
					this.ActiveControl == numericUpDownCustomScale ||
					this.ActiveControl == numericUpDownOffsetX ||
					this.ActiveControl == numericUpDownOffsetY)
				{
					//pressing enter in the numeric edit fields moves to the next control
					Control nextControl = this.ActiveControl;
					while (nextControl == this.ActiveControl || !nextControl.Enabled || !nextControl.TabStop)
					{
						nextControl = this.GetNextControl(nextControl, true);
					}
					nextControl.Focus();
					this.DialogResult = DialogResult.None;
				}
				else
				{
					// See if documents have specific printing restrictions that we cannot disable.
					bool dhs = false;
					// The first document with security is enough to require the printer check.
					foreach (PageRangeDocItem pRangeDocItem in DocItemList)
					{
						if (pRangeDocItem.Document.HasSecurity)
						{
							dhs = true;
							break; // One is all we need
						}
					}
					//check if security is within the printer's capabilities
					if (dhs && !PDFPrintSetup.IsSecurePrintingAllowd(fPDFPrintSetup.PrinterName))
					{
						this.DialogResult = DialogResult.None;
						Redline.Core.DoErrorMessage(Resources.ErrMsgSecureDocumentsCannotBePrinted);
						return;
					}

					ButtonApplyClick(sender, e);
					Close();
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.ErrSilent(ex);				
			}			
		}

		/// <summary>
		/// Clearing fPDFPrintSetup discards the edits and makes every later handler return early.
		/// The dialog closes in finally, even after an error.
		/// </summary>
		void ButtonCancelClick(object sender, System.EventArgs e)
		{
			try
			{
				this.DialogResult = DialogResult.Cancel;

				//ignore changes in the Printer Dialog
				fPDFPrintSetup = null;

				// abort the preview thread
				if (CurrentDocItem.Document != null)
				{
					CurrentDocItem.Document.PriorityLockAbort(1f, false);
				}
			}
			catch (Exception f)
			{
				PDFUtil.Report.ErrSilent(f);				
			}
			finally
			{
				Close();
			}

		}		

		#endregion

		private void checkBoxPrintSpaces_CheckedChanged(object sender, System.EventArgs e)
		{
			if (fBusyRefreshingDisplay || (fPDFPrintSetup == null)) { return; }

			fPDFPrintSetup.PrintSpaces = checkBoxPrintSpaces.Checked;

			RefreshDisplay();
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Holds components such as the tooltip; Dispose releases them together.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox groupBoxPrinter;
		private System.Windows.Forms.Label labelTypeDisplay;
		private System.Windows.Forms.Label labelStatusDisplay;
		private System.Windows.Forms.Label labelType;
		private System.Windows.Forms.Label labelStatus;
		private System.Windows.Forms.CheckBox checkBoxPrintBlackAndWhite;
		private System.Windows.Forms.CheckBox checkBoxPrintToFile;
		private System.Windows.Forms.Button buttonProperties;
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.ComboBox comboBoxPrinter;
		private System.Windows.Forms.GroupBox groupBoxPaperSize;
		private System.Windows.Forms.ComboBox comboBoxPaperSize;
		private System.Windows.Forms.RadioButton radioButtonLandscape;
		private System.Windows.Forms.RadioButton radioButtonPortrait;
		private System.Windows.Forms.Label labelPaperSize;
		private System.Windows.Forms.CheckBox checkBoxAutoPaperSize;
		private System.Windows.Forms.GroupBox groupBoxPreview;
		private System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.Panel panelNavigation;
		private Mirilix.Utilities.GUI.Support.ColorUtil.MirilixToolStripDialog toolStripNavigation;
		private System.Windows.Forms.ToolStripButton toolStripButtonFirst;
		private System.Windows.Forms.ToolStripButton toolStripButtonPrev;
		private System.Windows.Forms.ToolStripTextBox toolStripTextBoxPage;
		private System.Windows.Forms.ToolStripButton toolStripButtonNext;
		private System.Windows.Forms.ToolStripButton toolStripButtonLast;
		public System.Windows.Forms.Label labelPageSize;
		private System.Windows.Forms.Label labelZoomValue;
		private System.Windows.Forms.GroupBox groupBoxPrintRange;
		private System.Windows.Forms.Button buttonGetWindow;
		private System.Windows.Forms.CheckBox checkBoxReversePages;
		private System.Windows.Forms.ComboBox comboBoxSubset;
		private System.Windows.Forms.Label labelSubset;
		private System.Windows.Forms.GroupBox groupBoxPageHandling;
		private System.Windows.Forms.CheckBox checkBoxDimPageContent;
		private System.Windows.Forms.Label labelScalePercent;
		private System.Windows.Forms.Label labelCustomScale;
		private System.Windows.Forms.CheckBox checkBoxCollate;
		private System.Windows.Forms.NumericUpDown numericUpDownCopies;
		private System.Windows.Forms.ComboBox comboBoxPageScaling;
		private System.Windows.Forms.Label labelPageScaling;
		private System.Windows.Forms.Label labelCopies;
		private System.Windows.Forms.CheckBox checkBoxAllowFilteredAnnotationsDim;
		private System.Windows.Forms.Button buttonAdvanced;
		private System.Windows.Forms.CheckBox checkBoxCenter;
		private System.Windows.Forms.Label labelYOffset;
		private System.Windows.Forms.Label labelXOffset;
		private System.Windows.Forms.ComboBox comboBoxRotate;
		private System.Windows.Forms.Button buttonAddFiles;
		private System.Windows.Forms.LinkLabel linkLabelPageRange;
		private System.Windows.Forms.Button buttonApply;
		private System.Windows.Forms.ToolTip fToolTip;
		private PrintPreview printPreview;
		private System.Windows.Forms.Label labelRotation;
		private System.Windows.Forms.NumericUpDown numericUpDownOffsetY;
		private System.Windows.Forms.NumericUpDown numericUpDownOffsetX;
		private System.Windows.Forms.NumericUpDown numericUpDownCustomScale;
		private System.Windows.Forms.Button buttonDefaults;
		private System.Windows.Forms.Label labelPrintData;
		private System.Windows.Forms.ComboBox comboBoxPrintContent;
		private System.Windows.Forms.Panel panelMultiplePagesPerSheet;
		private System.Windows.Forms.CheckBox checkBoxPagesPerSheetPrintBorder;
		private System.Windows.Forms.ComboBox comboBoxPagesLayout;
		private System.Windows.Forms.Label labelPageLayout;
		private System.Windows.Forms.TextBox textBoxPagesPerWidth;
		private System.Windows.Forms.Label labelPagesPerPageBy;
		private System.Windows.Forms.TextBox textBoxPagesPerHeight;
		private System.Windows.Forms.ComboBox comboBoxPagesPerSheet;
		private System.Windows.Forms.Label labelPagesPerSheet;
		private System.Windows.Forms.CheckBox checkBoxPrintSpaces;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates the controls, applies their resource text and layout, and attaches most change
		/// handlers. The constructor calls it before filling the subset and scaling combos.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrintDialog2));
			this.groupBoxPrinter = new System.Windows.Forms.GroupBox();
			this.labelTypeDisplay = new System.Windows.Forms.Label();
			this.labelStatusDisplay = new System.Windows.Forms.Label();
			this.labelType = new System.Windows.Forms.Label();
			this.labelStatus = new System.Windows.Forms.Label();
			this.checkBoxPrintBlackAndWhite = new System.Windows.Forms.CheckBox();
			this.checkBoxPrintToFile = new System.Windows.Forms.CheckBox();
			this.buttonProperties = new System.Windows.Forms.Button();
			this.labelName = new System.Windows.Forms.Label();
			this.comboBoxPrinter = new System.Windows.Forms.ComboBox();
			this.groupBoxPaperSize = new System.Windows.Forms.GroupBox();
			this.comboBoxPaperSize = new System.Windows.Forms.ComboBox();
			this.radioButtonLandscape = new System.Windows.Forms.RadioButton();
			this.radioButtonPortrait = new System.Windows.Forms.RadioButton();
			this.labelPaperSize = new System.Windows.Forms.Label();
			this.checkBoxAutoPaperSize = new System.Windows.Forms.CheckBox();
			this.groupBoxPreview = new System.Windows.Forms.GroupBox();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.panelNavigation = new System.Windows.Forms.Panel();
			this.toolStripNavigation = new Mirilix.Utilities.GUI.Support.ColorUtil.MirilixToolStripDialog();
			this.toolStripButtonFirst = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonPrev = new System.Windows.Forms.ToolStripButton();
			this.toolStripTextBoxPage = new System.Windows.Forms.ToolStripTextBox();
			this.toolStripButtonNext = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonLast = new System.Windows.Forms.ToolStripButton();
			this.labelPageSize = new System.Windows.Forms.Label();
			this.labelZoomValue = new System.Windows.Forms.Label();
			this.printPreview = new PrintPreview();
			this.linkLabelPageRange = new System.Windows.Forms.LinkLabel();
			this.groupBoxPrintRange = new System.Windows.Forms.GroupBox();
			this.buttonGetWindow = new System.Windows.Forms.Button();
			this.comboBoxSubset = new System.Windows.Forms.ComboBox();
			this.labelSubset = new System.Windows.Forms.Label();
			this.checkBoxReversePages = new System.Windows.Forms.CheckBox();
			this.groupBoxPageHandling = new System.Windows.Forms.GroupBox();
			this.panelMultiplePagesPerSheet = new System.Windows.Forms.Panel();
			this.checkBoxPagesPerSheetPrintBorder = new System.Windows.Forms.CheckBox();
			this.comboBoxPagesLayout = new System.Windows.Forms.ComboBox();
			this.labelPageLayout = new System.Windows.Forms.Label();
			this.textBoxPagesPerWidth = new System.Windows.Forms.TextBox();
			this.textBoxPagesPerHeight = new System.Windows.Forms.TextBox();
			this.comboBoxPagesPerSheet = new System.Windows.Forms.ComboBox();
			this.labelPagesPerSheet = new System.Windows.Forms.Label();
			this.labelPagesPerPageBy = new System.Windows.Forms.Label();
			this.labelPrintData = new System.Windows.Forms.Label();
			this.comboBoxPrintContent = new System.Windows.Forms.ComboBox();
			this.numericUpDownOffsetY = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownOffsetX = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownCustomScale = new System.Windows.Forms.NumericUpDown();
			this.labelRotation = new System.Windows.Forms.Label();
			this.labelYOffset = new System.Windows.Forms.Label();
			this.labelXOffset = new System.Windows.Forms.Label();
			this.comboBoxRotate = new System.Windows.Forms.ComboBox();
			this.checkBoxCenter = new System.Windows.Forms.CheckBox();
			this.checkBoxDimPageContent = new System.Windows.Forms.CheckBox();
			this.labelScalePercent = new System.Windows.Forms.Label();
			this.labelCustomScale = new System.Windows.Forms.Label();
			this.checkBoxCollate = new System.Windows.Forms.CheckBox();
			this.numericUpDownCopies = new System.Windows.Forms.NumericUpDown();
			this.comboBoxPageScaling = new System.Windows.Forms.ComboBox();
			this.labelPageScaling = new System.Windows.Forms.Label();
			this.labelCopies = new System.Windows.Forms.Label();
			this.checkBoxAllowFilteredAnnotationsDim = new System.Windows.Forms.CheckBox();
			this.buttonAdvanced = new System.Windows.Forms.Button();
			this.buttonAddFiles = new System.Windows.Forms.Button();
			this.buttonApply = new System.Windows.Forms.Button();
			this.fToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.buttonDefaults = new System.Windows.Forms.Button();
			this.checkBoxPrintSpaces = new System.Windows.Forms.CheckBox();
			this.groupBoxPrinter.SuspendLayout();
			this.groupBoxPaperSize.SuspendLayout();
			this.groupBoxPreview.SuspendLayout();
			this.panelNavigation.SuspendLayout();
			this.toolStripNavigation.SuspendLayout();
			this.groupBoxPrintRange.SuspendLayout();
			this.groupBoxPageHandling.SuspendLayout();
			this.panelMultiplePagesPerSheet.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownOffsetY)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownOffsetX)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownCustomScale)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownCopies)).BeginInit();
			this.SuspendLayout();
			// 
			// radioButtonSelectedPages
			// 
			resources.ApplyResources(this.radioButtonSelectedPages, "radioButtonSelectedPages");
			this.radioButtonSelectedPages.CheckedChanged += new System.EventHandler(this.radioButtonSelectedPages_CheckedChanged);
			// 
			// radioButtonCurrentView
			// 
			resources.ApplyResources(this.radioButtonCurrentView, "radioButtonCurrentView");
			// 
			// labelPagesOf
			// 
			resources.ApplyResources(this.labelPagesOf, "labelPagesOf");
			// 
			// comboBoxPages
			// 
			resources.ApplyResources(this.comboBoxPages, "comboBoxPages");
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Click += new System.EventHandler(this.ButtonOKClick);
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.Click += new System.EventHandler(this.ButtonCancelClick);
			// 
			// groupBoxPrinter
			// 
			resources.ApplyResources(this.groupBoxPrinter, "groupBoxPrinter");
			this.groupBoxPrinter.Controls.Add(this.labelTypeDisplay);
			this.groupBoxPrinter.Controls.Add(this.labelStatusDisplay);
			this.groupBoxPrinter.Controls.Add(this.labelType);
			this.groupBoxPrinter.Controls.Add(this.labelStatus);
			this.groupBoxPrinter.Controls.Add(this.checkBoxPrintBlackAndWhite);
			this.groupBoxPrinter.Controls.Add(this.checkBoxPrintToFile);
			this.groupBoxPrinter.Controls.Add(this.buttonProperties);
			this.groupBoxPrinter.Controls.Add(this.labelName);
			this.groupBoxPrinter.Controls.Add(this.comboBoxPrinter);
			this.groupBoxPrinter.Name = "groupBoxPrinter";
			this.groupBoxPrinter.TabStop = false;
			// 
			// labelTypeDisplay
			// 
			resources.ApplyResources(this.labelTypeDisplay, "labelTypeDisplay");
			this.labelTypeDisplay.Name = "labelTypeDisplay";
			// 
			// labelStatusDisplay
			// 
			resources.ApplyResources(this.labelStatusDisplay, "labelStatusDisplay");
			this.labelStatusDisplay.Name = "labelStatusDisplay";
			// 
			// labelType
			// 
			resources.ApplyResources(this.labelType, "labelType");
			this.labelType.Name = "labelType";
			// 
			// labelStatus
			// 
			resources.ApplyResources(this.labelStatus, "labelStatus");
			this.labelStatus.Name = "labelStatus";
			// 
			// checkBoxPrintBlackAndWhite
			// 
			resources.ApplyResources(this.checkBoxPrintBlackAndWhite, "checkBoxPrintBlackAndWhite");
			this.checkBoxPrintBlackAndWhite.Name = "checkBoxPrintBlackAndWhite";
			this.checkBoxPrintBlackAndWhite.CheckedChanged += new System.EventHandler(this.CheckBoxPrintBlackAndWhiteCheckedChanged);
			// 
			// checkBoxPrintToFile
			// 
			resources.ApplyResources(this.checkBoxPrintToFile, "checkBoxPrintToFile");
			this.checkBoxPrintToFile.Name = "checkBoxPrintToFile";
			this.checkBoxPrintToFile.CheckedChanged += new System.EventHandler(this.CheckBoxPrintToFileCheckedChanged);
			// 
			// buttonProperties
			// 
			resources.ApplyResources(this.buttonProperties, "buttonProperties");
			this.buttonProperties.Name = "buttonProperties";
			this.buttonProperties.Click += new System.EventHandler(this.ButtonPropertiesClick);
			// 
			// labelName
			// 
			resources.ApplyResources(this.labelName, "labelName");
			this.labelName.Name = "labelName";
			// 
			// comboBoxPrinter
			// 
			resources.ApplyResources(this.comboBoxPrinter, "comboBoxPrinter");
			this.comboBoxPrinter.Cursor = System.Windows.Forms.Cursors.Default;
			this.comboBoxPrinter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPrinter.FormattingEnabled = true;
			this.comboBoxPrinter.Name = "comboBoxPrinter";
			this.comboBoxPrinter.SelectedIndexChanged += new System.EventHandler(this.ComboBoxPrinterSelectedIndexChanged);
			// 
			// groupBoxPaperSize
			// 
			resources.ApplyResources(this.groupBoxPaperSize, "groupBoxPaperSize");
			this.groupBoxPaperSize.Controls.Add(this.comboBoxPaperSize);
			this.groupBoxPaperSize.Controls.Add(this.radioButtonLandscape);
			this.groupBoxPaperSize.Controls.Add(this.radioButtonPortrait);
			this.groupBoxPaperSize.Controls.Add(this.labelPaperSize);
			this.groupBoxPaperSize.Controls.Add(this.checkBoxAutoPaperSize);
			this.groupBoxPaperSize.Name = "groupBoxPaperSize";
			this.groupBoxPaperSize.TabStop = false;
			// 
			// comboBoxPaperSize
			// 
			this.comboBoxPaperSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPaperSize.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxPaperSize, "comboBoxPaperSize");
			this.comboBoxPaperSize.Name = "comboBoxPaperSize";
			this.comboBoxPaperSize.SelectedIndexChanged += new System.EventHandler(this.comboBoxPaperSize_SelectedIndexChanged);
			// 
			// radioButtonLandscape
			// 
			resources.ApplyResources(this.radioButtonLandscape, "radioButtonLandscape");
			this.radioButtonLandscape.Name = "radioButtonLandscape";
			this.radioButtonLandscape.TabStop = true;
			this.radioButtonLandscape.UseVisualStyleBackColor = true;
			this.radioButtonLandscape.CheckedChanged += new System.EventHandler(this.RadioButtonPrinterOrientationCheckChanged);
			// 
			// radioButtonPortrait
			// 
			resources.ApplyResources(this.radioButtonPortrait, "radioButtonPortrait");
			this.radioButtonPortrait.Name = "radioButtonPortrait";
			this.radioButtonPortrait.TabStop = true;
			this.radioButtonPortrait.UseVisualStyleBackColor = true;
			this.radioButtonPortrait.CheckedChanged += new System.EventHandler(this.RadioButtonPrinterOrientationCheckChanged);
			// 
			// labelPaperSize
			// 
			resources.ApplyResources(this.labelPaperSize, "labelPaperSize");
			this.labelPaperSize.Name = "labelPaperSize";
			// 
			// checkBoxAutoPaperSize
			// 
			resources.ApplyResources(this.checkBoxAutoPaperSize, "checkBoxAutoPaperSize");
			this.checkBoxAutoPaperSize.Name = "checkBoxAutoPaperSize";
			this.checkBoxAutoPaperSize.UseVisualStyleBackColor = true;
			this.checkBoxAutoPaperSize.CheckedChanged += new System.EventHandler(this.CheckBoxAutoPaperSizeCheckedChanged);
			// 
			// groupBoxPreview
			// 
			resources.ApplyResources(this.groupBoxPreview, "groupBoxPreview");
			this.groupBoxPreview.Controls.Add(this.progressBar);
			this.groupBoxPreview.Controls.Add(this.panelNavigation);
			this.groupBoxPreview.Controls.Add(this.labelPageSize);
			this.groupBoxPreview.Controls.Add(this.labelZoomValue);
			this.groupBoxPreview.Controls.Add(this.printPreview);
			this.groupBoxPreview.Name = "groupBoxPreview";
			this.groupBoxPreview.TabStop = false;
			// 
			// progressBar
			// 
			resources.ApplyResources(this.progressBar, "progressBar");
			this.progressBar.Name = "progressBar";
			this.progressBar.Step = 1;
			this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
			// 
			// panelNavigation
			// 
			resources.ApplyResources(this.panelNavigation, "panelNavigation");
			this.panelNavigation.Controls.Add(this.toolStripNavigation);
			this.panelNavigation.Name = "panelNavigation";
			// 
			// toolStripNavigation
			// 
			resources.ApplyResources(this.toolStripNavigation, "toolStripNavigation");
			this.toolStripNavigation.GripMargin = new System.Windows.Forms.Padding(1);
			this.toolStripNavigation.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStripNavigation.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolStripButtonFirst,
			this.toolStripButtonPrev,
			this.toolStripTextBoxPage,
			this.toolStripButtonNext,
			this.toolStripButtonLast});
			this.toolStripNavigation.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
			this.toolStripNavigation.Name = "toolStripNavigation";
			this.toolStripNavigation.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			// 
			// toolStripButtonFirst
			// 
			this.toolStripButtonFirst.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonFirst.Image = Resources.nav_begin;
			resources.ApplyResources(this.toolStripButtonFirst, "toolStripButtonFirst");
			this.toolStripButtonFirst.Name = "toolStripButtonFirst";
			this.toolStripButtonFirst.Click += new System.EventHandler(this.ToolStripButtonFirstClick);
			// 
			// toolStripButtonPrev
			// 
			this.toolStripButtonPrev.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonPrev.Image = Resources.nav_previous;
			resources.ApplyResources(this.toolStripButtonPrev, "toolStripButtonPrev");
			this.toolStripButtonPrev.Name = "toolStripButtonPrev";
			this.toolStripButtonPrev.Click += new System.EventHandler(this.ToolStripButtonPrevClick);
			// 
			// toolStripTextBoxPage
			// 
			resources.ApplyResources(this.toolStripTextBoxPage, "toolStripTextBoxPage");
			this.toolStripTextBoxPage.Name = "toolStripTextBoxPage";
			this.toolStripTextBoxPage.Enter += new System.EventHandler(this.numericUpDown_Enter);
			this.toolStripTextBoxPage.Leave += new System.EventHandler(this.numericUpDown_Leave);
			this.toolStripTextBoxPage.MouseUp += new System.Windows.Forms.MouseEventHandler(this.numericUpDown_MouseUp);
			// 
			// toolStripButtonNext
			// 
			this.toolStripButtonNext.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonNext.Image = Resources.nav_next;
			resources.ApplyResources(this.toolStripButtonNext, "toolStripButtonNext");
			this.toolStripButtonNext.Name = "toolStripButtonNext";
			this.toolStripButtonNext.Click += new System.EventHandler(this.ToolStripButtonNextClick);
			// 
			// toolStripButtonLast
			// 
			this.toolStripButtonLast.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonLast.Image = Resources.nav_end;
			resources.ApplyResources(this.toolStripButtonLast, "toolStripButtonLast");
			this.toolStripButtonLast.Name = "toolStripButtonLast";
			this.toolStripButtonLast.Click += new System.EventHandler(this.ToolStripButtonLastClick);
			// 
			// labelPageSize
			// 
			resources.ApplyResources(this.labelPageSize, "labelPageSize");
			this.labelPageSize.Name = "labelPageSize";
			// 
			// labelZoomValue
			// 
			resources.ApplyResources(this.labelZoomValue, "labelZoomValue");
			this.labelZoomValue.Name = "labelZoomValue";
			// 
			// printPreview
			// 
			resources.ApplyResources(this.printPreview, "printPreview");
			this.printPreview.Name = "printPreview";
			this.printPreview.DoubleClick += new System.EventHandler(this.PrintPreview_DoubleClick);
			// 
			// linkLabelPageRange
			// 
			resources.ApplyResources(this.linkLabelPageRange, "linkLabelPageRange");
			this.linkLabelPageRange.Name = "linkLabelPageRange";
			this.linkLabelPageRange.TabStop = true;
			this.linkLabelPageRange.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelPageRange_LinkClicked);
			// 
			// groupBoxPrintRange
			// 
			resources.ApplyResources(this.groupBoxPrintRange, "groupBoxPrintRange");
			this.groupBoxPrintRange.Controls.Add(this.buttonGetWindow);
			this.groupBoxPrintRange.Controls.Add(this.comboBoxSubset);
			this.groupBoxPrintRange.Controls.Add(this.labelSubset);
			this.groupBoxPrintRange.Controls.Add(this.checkBoxReversePages);
			this.groupBoxPrintRange.Name = "groupBoxPrintRange";
			this.groupBoxPrintRange.TabStop = false;
			// 
			// buttonGetWindow
			// 
			resources.ApplyResources(this.buttonGetWindow, "buttonGetWindow");
			this.buttonGetWindow.Name = "buttonGetWindow";
			this.buttonGetWindow.UseVisualStyleBackColor = true;
			this.buttonGetWindow.Click += new System.EventHandler(this.buttonGetWindow_Click);
			// 
			// comboBoxSubset
			// 
			this.comboBoxSubset.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxSubset.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxSubset, "comboBoxSubset");
			this.comboBoxSubset.Name = "comboBoxSubset";
			this.comboBoxSubset.SelectedIndexChanged += new System.EventHandler(this.comboBoxSubset_SelectedIndexChanged);
			// 
			// labelSubset
			// 
			resources.ApplyResources(this.labelSubset, "labelSubset");
			this.labelSubset.Name = "labelSubset";
			// 
			// checkBoxReversePages
			// 
			resources.ApplyResources(this.checkBoxReversePages, "checkBoxReversePages");
			this.checkBoxReversePages.Name = "checkBoxReversePages";
			this.checkBoxReversePages.CheckedChanged += new System.EventHandler(this.checkBoxReversePages_CheckedChanged);
			// 
			// groupBoxPageHandling
			// 
			resources.ApplyResources(this.groupBoxPageHandling, "groupBoxPageHandling");
			this.groupBoxPageHandling.Controls.Add(this.checkBoxPrintSpaces);
			this.groupBoxPageHandling.Controls.Add(this.panelMultiplePagesPerSheet);
			this.groupBoxPageHandling.Controls.Add(this.labelPrintData);
			this.groupBoxPageHandling.Controls.Add(this.comboBoxPrintContent);
			this.groupBoxPageHandling.Controls.Add(this.numericUpDownOffsetY);
			this.groupBoxPageHandling.Controls.Add(this.numericUpDownOffsetX);
			this.groupBoxPageHandling.Controls.Add(this.numericUpDownCustomScale);
			this.groupBoxPageHandling.Controls.Add(this.labelRotation);
			this.groupBoxPageHandling.Controls.Add(this.labelYOffset);
			this.groupBoxPageHandling.Controls.Add(this.labelXOffset);
			this.groupBoxPageHandling.Controls.Add(this.comboBoxRotate);
			this.groupBoxPageHandling.Controls.Add(this.checkBoxCenter);
			this.groupBoxPageHandling.Controls.Add(this.checkBoxDimPageContent);
			this.groupBoxPageHandling.Controls.Add(this.labelScalePercent);
			this.groupBoxPageHandling.Controls.Add(this.labelCustomScale);
			this.groupBoxPageHandling.Controls.Add(this.checkBoxCollate);
			this.groupBoxPageHandling.Controls.Add(this.numericUpDownCopies);
			this.groupBoxPageHandling.Controls.Add(this.comboBoxPageScaling);
			this.groupBoxPageHandling.Controls.Add(this.labelPageScaling);
			this.groupBoxPageHandling.Controls.Add(this.labelCopies);
			this.groupBoxPageHandling.Controls.Add(this.checkBoxAllowFilteredAnnotationsDim);
			this.groupBoxPageHandling.Name = "groupBoxPageHandling";
			this.groupBoxPageHandling.TabStop = false;
			// 
			// panelMultiplePagesPerSheet
			// 
			this.panelMultiplePagesPerSheet.Controls.Add(this.checkBoxPagesPerSheetPrintBorder);
			this.panelMultiplePagesPerSheet.Controls.Add(this.comboBoxPagesLayout);
			this.panelMultiplePagesPerSheet.Controls.Add(this.labelPageLayout);
			this.panelMultiplePagesPerSheet.Controls.Add(this.textBoxPagesPerWidth);
			this.panelMultiplePagesPerSheet.Controls.Add(this.textBoxPagesPerHeight);
			this.panelMultiplePagesPerSheet.Controls.Add(this.comboBoxPagesPerSheet);
			this.panelMultiplePagesPerSheet.Controls.Add(this.labelPagesPerSheet);
			this.panelMultiplePagesPerSheet.Controls.Add(this.labelPagesPerPageBy);
			resources.ApplyResources(this.panelMultiplePagesPerSheet, "panelMultiplePagesPerSheet");
			this.panelMultiplePagesPerSheet.Name = "panelMultiplePagesPerSheet";
			// 
			// checkBoxPagesPerSheetPrintBorder
			// 
			resources.ApplyResources(this.checkBoxPagesPerSheetPrintBorder, "checkBoxPagesPerSheetPrintBorder");
			this.checkBoxPagesPerSheetPrintBorder.Name = "checkBoxPagesPerSheetPrintBorder";
			this.checkBoxPagesPerSheetPrintBorder.UseVisualStyleBackColor = true;
			this.checkBoxPagesPerSheetPrintBorder.CheckedChanged += new System.EventHandler(this.checkBoxPagesPerSheetPrintBorder_CheckedChanged);
			// 
			// comboBoxPagesLayout
			// 
			this.comboBoxPagesLayout.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPagesLayout.FormattingEnabled = true;
			this.comboBoxPagesLayout.Items.AddRange(new object[] {
			resources.GetString("comboBoxPagesLayout.Items"),
			resources.GetString("comboBoxPagesLayout.Items1"),
			resources.GetString("comboBoxPagesLayout.Items2"),
			resources.GetString("comboBoxPagesLayout.Items3")});
			resources.ApplyResources(this.comboBoxPagesLayout, "comboBoxPagesLayout");
			this.comboBoxPagesLayout.Name = "comboBoxPagesLayout";
			this.comboBoxPagesLayout.SelectedIndexChanged += new System.EventHandler(this.comboBoxPagesLayout_SelectedIndexChanged);
			// 
			// labelPageLayout
			// 
			resources.ApplyResources(this.labelPageLayout, "labelPageLayout");
			this.labelPageLayout.Name = "labelPageLayout";
			// 
			// textBoxPagesPerWidth
			// 
			resources.ApplyResources(this.textBoxPagesPerWidth, "textBoxPagesPerWidth");
			this.textBoxPagesPerWidth.Name = "textBoxPagesPerWidth";
			this.textBoxPagesPerWidth.TextChanged += new System.EventHandler(this.textBoxPagesPerWidth_TextChanged);
			// 
			// textBoxPagesPerHeight
			// 
			resources.ApplyResources(this.textBoxPagesPerHeight, "textBoxPagesPerHeight");
			this.textBoxPagesPerHeight.Name = "textBoxPagesPerHeight";
			this.textBoxPagesPerHeight.TextChanged += new System.EventHandler(this.textBoxPagesPerHeight_TextChanged);
			// 
			// comboBoxPagesPerSheet
			// 
			this.comboBoxPagesPerSheet.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPagesPerSheet.FormattingEnabled = true;
			this.comboBoxPagesPerSheet.Items.AddRange(new object[] {
			resources.GetString("comboBoxPagesPerSheet.Items"),
			resources.GetString("comboBoxPagesPerSheet.Items1"),
			resources.GetString("comboBoxPagesPerSheet.Items2"),
			resources.GetString("comboBoxPagesPerSheet.Items3"),
			resources.GetString("comboBoxPagesPerSheet.Items4"),
			resources.GetString("comboBoxPagesPerSheet.Items5"),
			resources.GetString("comboBoxPagesPerSheet.Items6"),
			resources.GetString("comboBoxPagesPerSheet.Items7"),
			resources.GetString("comboBoxPagesPerSheet.Items8"),
			resources.GetString("comboBoxPagesPerSheet.Items9"),
			resources.GetString("comboBoxPagesPerSheet.Items10"),
			resources.GetString("comboBoxPagesPerSheet.Items11"),
			resources.GetString("comboBoxPagesPerSheet.Items12"),
			resources.GetString("comboBoxPagesPerSheet.Items13"),
			resources.GetString("comboBoxPagesPerSheet.Items14")});
			resources.ApplyResources(this.comboBoxPagesPerSheet, "comboBoxPagesPerSheet");
			this.comboBoxPagesPerSheet.Name = "comboBoxPagesPerSheet";
			this.comboBoxPagesPerSheet.SelectedIndexChanged += new System.EventHandler(this.comboBoxPagesPerSheet_SelectedIndexChanged);
			// 
			// labelPagesPerSheet
			// 
			resources.ApplyResources(this.labelPagesPerSheet, "labelPagesPerSheet");
			this.labelPagesPerSheet.Name = "labelPagesPerSheet";
			// 
			// labelPagesPerPageBy
			// 
			resources.ApplyResources(this.labelPagesPerPageBy, "labelPagesPerPageBy");
			this.labelPagesPerPageBy.Name = "labelPagesPerPageBy";
			// 
			// labelPrintData
			// 
			resources.ApplyResources(this.labelPrintData, "labelPrintData");
			this.labelPrintData.Name = "labelPrintData";
			// 
			// comboBoxPrintContent
			// 
			this.comboBoxPrintContent.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPrintContent.FormattingEnabled = true;
			this.comboBoxPrintContent.Items.AddRange(new object[] {
			resources.GetString("comboBoxPrintContent.Items"),
			resources.GetString("comboBoxPrintContent.Items1"),
			resources.GetString("comboBoxPrintContent.Items2")});
			resources.ApplyResources(this.comboBoxPrintContent, "comboBoxPrintContent");
			this.comboBoxPrintContent.Name = "comboBoxPrintContent";
			this.comboBoxPrintContent.SelectedIndexChanged += new System.EventHandler(this.comboBoxPrintContent_SelectedIndexChanged);
			// 
			// numericUpDownOffsetY
			// 
			this.numericUpDownOffsetY.DecimalPlaces = 3;
			resources.ApplyResources(this.numericUpDownOffsetY, "numericUpDownOffsetY");
			this.numericUpDownOffsetY.Increment = new decimal(new int[] {
			25,
			0,
			0,
			131072});
			this.numericUpDownOffsetY.Maximum = new decimal(new int[] {
			200,
			0,
			0,
			0});
			this.numericUpDownOffsetY.Minimum = new decimal(new int[] {
			200,
			0,
			0,
			-2147483648});
			this.numericUpDownOffsetY.Name = "numericUpDownOffsetY";
			this.numericUpDownOffsetY.ValueChanged += new System.EventHandler(this.numericUpDownOffsetY_ValueChanged);
			this.numericUpDownOffsetY.Enter += new System.EventHandler(this.numericUpDown_Enter);
			this.numericUpDownOffsetY.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.numericUpDownOffset_KeyPress);
			this.numericUpDownOffsetY.Leave += new System.EventHandler(this.numericUpDown_Leave);
			this.numericUpDownOffsetY.MouseUp += new System.Windows.Forms.MouseEventHandler(this.numericUpDown_MouseUp);
			// 
			// numericUpDownOffsetX
			// 
			this.numericUpDownOffsetX.DecimalPlaces = 3;
			resources.ApplyResources(this.numericUpDownOffsetX, "numericUpDownOffsetX");
			this.numericUpDownOffsetX.Increment = new decimal(new int[] {
			25,
			0,
			0,
			131072});
			this.numericUpDownOffsetX.Maximum = new decimal(new int[] {
			200,
			0,
			0,
			0});
			this.numericUpDownOffsetX.Minimum = new decimal(new int[] {
			200,
			0,
			0,
			-2147483648});
			this.numericUpDownOffsetX.Name = "numericUpDownOffsetX";
			this.numericUpDownOffsetX.ValueChanged += new System.EventHandler(this.numericUpDownOffsetX_ValueChanged);
			this.numericUpDownOffsetX.Enter += new System.EventHandler(this.numericUpDown_Enter);
			this.numericUpDownOffsetX.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.numericUpDownOffset_KeyPress);
			this.numericUpDownOffsetX.Leave += new System.EventHandler(this.numericUpDown_Leave);
			this.numericUpDownOffsetX.MouseUp += new System.Windows.Forms.MouseEventHandler(this.numericUpDown_MouseUp);
			// 
			// numericUpDownCustomScale
			// 
			resources.ApplyResources(this.numericUpDownCustomScale, "numericUpDownCustomScale");
			this.numericUpDownCustomScale.Increment = new decimal(new int[] {
			5,
			0,
			0,
			0});
			this.numericUpDownCustomScale.Maximum = new decimal(new int[] {
			10000,
			0,
			0,
			0});
			this.numericUpDownCustomScale.Minimum = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this.numericUpDownCustomScale.Name = "numericUpDownCustomScale";
			this.numericUpDownCustomScale.Value = new decimal(new int[] {
			100,
			0,
			0,
			0});
			this.numericUpDownCustomScale.ValueChanged += new System.EventHandler(this.numericUpDownCustomScale_ValueChanged);
			this.numericUpDownCustomScale.Enter += new System.EventHandler(this.numericUpDown_Enter);
			this.numericUpDownCustomScale.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.numericUpDownScale_KeyPress);
			this.numericUpDownCustomScale.Leave += new System.EventHandler(this.numericUpDown_Leave);
			this.numericUpDownCustomScale.MouseUp += new System.Windows.Forms.MouseEventHandler(this.numericUpDown_MouseUp);
			// 
			// labelRotation
			// 
			resources.ApplyResources(this.labelRotation, "labelRotation");
			this.labelRotation.Name = "labelRotation";
			// 
			// labelYOffset
			// 
			resources.ApplyResources(this.labelYOffset, "labelYOffset");
			this.labelYOffset.Name = "labelYOffset";
			// 
			// labelXOffset
			// 
			resources.ApplyResources(this.labelXOffset, "labelXOffset");
			this.labelXOffset.Name = "labelXOffset";
			// 
			// comboBoxRotate
			// 
			this.comboBoxRotate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxRotate.FormattingEnabled = true;
			this.comboBoxRotate.Items.AddRange(new object[] {
			resources.GetString("comboBoxRotate.Items"),
			resources.GetString("comboBoxRotate.Items1"),
			resources.GetString("comboBoxRotate.Items2"),
			resources.GetString("comboBoxRotate.Items3"),
			resources.GetString("comboBoxRotate.Items4"),
			resources.GetString("comboBoxRotate.Items5")});
			resources.ApplyResources(this.comboBoxRotate, "comboBoxRotate");
			this.comboBoxRotate.Name = "comboBoxRotate";
			this.comboBoxRotate.SelectedIndexChanged += new System.EventHandler(this.comboBoxRotate_SelectedIndexChanged);
			// 
			// checkBoxCenter
			// 
			this.checkBoxCenter.Checked = true;
			this.checkBoxCenter.CheckState = System.Windows.Forms.CheckState.Checked;
			resources.ApplyResources(this.checkBoxCenter, "checkBoxCenter");
			this.checkBoxCenter.Name = "checkBoxCenter";
			this.checkBoxCenter.UseVisualStyleBackColor = true;
			this.checkBoxCenter.CheckedChanged += new System.EventHandler(this.checkBoxCenter_CheckedChanged);
			// 
			// checkBoxDimPageContent
			// 
			resources.ApplyResources(this.checkBoxDimPageContent, "checkBoxDimPageContent");
			this.checkBoxDimPageContent.Name = "checkBoxDimPageContent";
			this.checkBoxDimPageContent.UseVisualStyleBackColor = true;
			this.checkBoxDimPageContent.CheckedChanged += new System.EventHandler(this.checkBoxDimPageContent_CheckedChanged);
			// 
			// labelScalePercent
			// 
			resources.ApplyResources(this.labelScalePercent, "labelScalePercent");
			this.labelScalePercent.Name = "labelScalePercent";
			// 
			// labelCustomScale
			// 
			resources.ApplyResources(this.labelCustomScale, "labelCustomScale");
			this.labelCustomScale.Name = "labelCustomScale";
			// 
			// checkBoxCollate
			// 
			resources.ApplyResources(this.checkBoxCollate, "checkBoxCollate");
			this.checkBoxCollate.Name = "checkBoxCollate";
			this.checkBoxCollate.CheckedChanged += new System.EventHandler(this.checkBoxCollate_CheckedChanged);
			// 
			// numericUpDownCopies
			// 
			resources.ApplyResources(this.numericUpDownCopies, "numericUpDownCopies");
			this.numericUpDownCopies.Minimum = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this.numericUpDownCopies.Name = "numericUpDownCopies";
			this.numericUpDownCopies.Value = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this.numericUpDownCopies.ValueChanged += new System.EventHandler(this.numericUpDownCopies_ValueChanged);
			// 
			// comboBoxPageScaling
			// 
			this.comboBoxPageScaling.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPageScaling.DropDownWidth = 188;
			this.comboBoxPageScaling.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxPageScaling, "comboBoxPageScaling");
			this.comboBoxPageScaling.Name = "comboBoxPageScaling";
			this.comboBoxPageScaling.SelectedIndexChanged += new System.EventHandler(this.comboBoxPageScaling_SelectedIndexChanged);
			// 
			// labelPageScaling
			// 
			resources.ApplyResources(this.labelPageScaling, "labelPageScaling");
			this.labelPageScaling.Name = "labelPageScaling";
			// 
			// labelCopies
			// 
			resources.ApplyResources(this.labelCopies, "labelCopies");
			this.labelCopies.Name = "labelCopies";
			// 
			// checkBoxAllowFilteredAnnotationsDim
			// 
			resources.ApplyResources(this.checkBoxAllowFilteredAnnotationsDim, "checkBoxAllowFilteredAnnotationsDim");
			this.checkBoxAllowFilteredAnnotationsDim.Name = "checkBoxAllowFilteredAnnotationsDim";
			this.checkBoxAllowFilteredAnnotationsDim.UseVisualStyleBackColor = true;
			this.checkBoxAllowFilteredAnnotationsDim.CheckedChanged += new System.EventHandler(this.checkBoxAllowFilteredAnnotationsDim_CheckedChanged);
			// 
			// buttonAdvanced
			// 
			resources.ApplyResources(this.buttonAdvanced, "buttonAdvanced");
			this.buttonAdvanced.Name = "buttonAdvanced";
			this.buttonAdvanced.Click += new System.EventHandler(this.ButtonAdvancedClick);
			// 
			// buttonAddFiles
			// 
			resources.ApplyResources(this.buttonAddFiles, "buttonAddFiles");
			this.buttonAddFiles.Name = "buttonAddFiles";
			this.buttonAddFiles.UseVisualStyleBackColor = true;
			this.buttonAddFiles.Click += new System.EventHandler(this.ButtonAddFilesClick);
			// 
			// buttonApply
			// 
			resources.ApplyResources(this.buttonApply, "buttonApply");
			this.buttonApply.Name = "buttonApply";
			this.buttonApply.UseVisualStyleBackColor = true;
			this.buttonApply.Click += new System.EventHandler(this.ButtonApplyClick);
			// 
			// buttonDefaults
			// 
			resources.ApplyResources(this.buttonDefaults, "buttonDefaults");
			this.buttonDefaults.Name = "buttonDefaults";
			this.buttonDefaults.UseVisualStyleBackColor = true;
			this.buttonDefaults.Click += new System.EventHandler(this.ToolStripButtonDefaultsClick);
			// 
			// checkBoxPrintSpaces
			// 
			resources.ApplyResources(this.checkBoxPrintSpaces, "checkBoxPrintSpaces");
			this.checkBoxPrintSpaces.Name = "checkBoxPrintSpaces";
			this.checkBoxPrintSpaces.UseVisualStyleBackColor = true;
			this.checkBoxPrintSpaces.CheckedChanged += new System.EventHandler(this.checkBoxPrintSpaces_CheckedChanged);
			// 
			// PrintDialog2
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.buttonApply);
			this.Controls.Add(this.buttonDefaults);
			this.Controls.Add(this.linkLabelPageRange);
			this.Controls.Add(this.buttonAddFiles);
			this.Controls.Add(this.buttonAdvanced);
			this.Controls.Add(this.groupBoxPreview);
			this.Controls.Add(this.groupBoxPageHandling);
			this.Controls.Add(this.groupBoxPaperSize);
			this.Controls.Add(this.groupBoxPrintRange);
			this.Controls.Add(this.groupBoxPrinter);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
			this.MaximizeBox = true;
			this.Name = "PrintDialog2";
			this.ShowIcon = true;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PrintDialog_FormClosing);
			this.Load += new System.EventHandler(this.PrintDialog2_Load);
			this.SizeChanged += new System.EventHandler(this.Dialog_SizeChanged);
			this.Controls.SetChildIndex(this.labelPages, 0);
			this.Controls.SetChildIndex(this.groupBoxPrinter, 0);
			this.Controls.SetChildIndex(this.groupBoxPrintRange, 0);
			this.Controls.SetChildIndex(this.groupBoxPaperSize, 0);
			this.Controls.SetChildIndex(this.groupBoxPageHandling, 0);
			this.Controls.SetChildIndex(this.groupBoxPreview, 0);
			this.Controls.SetChildIndex(this.buttonAdvanced, 0);
			this.Controls.SetChildIndex(this.buttonAddFiles, 0);
			this.Controls.SetChildIndex(this.radioButtonSelectedPages, 0);
			this.Controls.SetChildIndex(this.buttonOK, 0);
			this.Controls.SetChildIndex(this.buttonCancel, 0);
			this.Controls.SetChildIndex(this.radioButtonCurrentView, 0);
			this.Controls.SetChildIndex(this.linkLabelPageRange, 0);
			this.Controls.SetChildIndex(this.buttonDefaults, 0);
			this.Controls.SetChildIndex(this.buttonApply, 0);
			this.Controls.SetChildIndex(this.labelPagesOf, 0);
			this.Controls.SetChildIndex(this.comboBoxPages, 0);
			this.groupBoxPrinter.ResumeLayout(false);
			this.groupBoxPaperSize.ResumeLayout(false);
			this.groupBoxPreview.ResumeLayout(false);
			this.panelNavigation.ResumeLayout(false);
			this.panelNavigation.PerformLayout();
			this.toolStripNavigation.ResumeLayout(false);
			this.toolStripNavigation.PerformLayout();
			this.groupBoxPrintRange.ResumeLayout(false);
			this.groupBoxPageHandling.ResumeLayout(false);
			this.groupBoxPageHandling.PerformLayout();
			this.panelMultiplePagesPerSheet.ResumeLayout(false);
			this.panelMultiplePagesPerSheet.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownOffsetY)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownOffsetX)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownCustomScale)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownCopies)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion Windows Form Designer generated code
	}
}
