/*
 * Connects a Revit document to a publishing pipeline that turns views and sheets into pages of an
 * output document. A caller first runs Initialize with the Revit Document, which builds the page
 * setup and reloads saved view choices from a ".bvl" XML settings file. FilterSheets or those
 * saved choices then fill the list of views that sheet names are resolved against.
 * PlotLayoutToPubDocStub runs the public PlotLayoutToPubDoc on a form's thread; it walks the sheet
 * names and prints each view to a temporary PostScript file through a temporary print setting,
 * then adds that file as a page. The user's own print setting is captured before the loop and put
 * back after every sheet and again at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Mirilix.WelvoDor.Properties;
using System.Xml.Serialization;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities;
using Mirilix.Brewery;

using pb = SelviDex.PushbuttonPub;
using sdk = SelviDex;
using System.IO;
using System.Xml;
using Mirilix.Windows.Utilities;

namespace Mirilix.WelvoDor
{
	/// <summary>
	/// Wraps one Revit Document. The view list, the progress callback and the captured native print
	/// setting are state shared by the filter, plot and cleanup methods below.
	/// </summary>
	public class RevitNativeDoc : sdk.ANativeDoc
	{
		/// <summary>
		/// Filter value for FilterSheets. It is handled by that method's default branch, which also
		/// takes any unrecognised string.
		/// </summary>
		public const string CURRENT_VIEW_OR_SHEET = "Current View/Sheet";
		public const string ALL_SHEETS = "All Sheets";
		public const string ALL_SHEETS_WITH_VIEWS = "All Sheets with Views";
		/// <summary>
		/// Key under which saved view type selections are read from the settings file.
		/// </summary>
		public const string SELECTED_VIEW_TYPES = "SelectedViewTypes";
		/// <summary>
		/// Key of the saved view names. The stored values use the GetNameFromView format, such as
		/// "FloorPlan: Level 1".
		/// </summary>
		public const string SELECTED_VIEW_NAMES = "SelectedViewNames";

		private const string CLASS_NAME = "WelvoDor.RevitNativeDoc.";
		private RevitPlugin m_oRevitPlugin = null;
		/// <summary>
		/// Set once OnDocClose has notified the plugin, so the notice fires at most once per
		/// document. Initialize clears it when it is given a different document.
		/// </summary>
		private bool m_bOnClosed = false;
		/// <summary>
		/// Progress window set by PlotLayoutToPubDocStub. When it is null, the plot loop shows no
		/// progress and skips the DoEvents calls tied to it.
		/// </summary>
		private IProgressCallback m_oCallback = null;
		/// <summary>
		/// The print setting that was current before plotting began. Each sheet plot restores it,
		/// and so does the end of the loop.
		/// </summary>
		private IPrintSetting m_oNativePrintSettings = null;
		/// <summary>
		/// True while SubmitPrint runs, so that ResetViewsToPlot cannot clear the view list that
		/// the sheet lookup depends on.
		/// </summary>
		private bool m_bPrinting = false;

		protected int m_iU3DProcessingType = 0;
		protected string m_sU3DFileName;

		private Document m_oRevitDoc = null;
		public Document RevitDoc
		{
			get{ return m_oRevitDoc;}
		}

		/// <summary>
		/// Views that sheet names are resolved against during a plot. FilterSheets rebuilds this
		/// list and GetViewByName searches it.
		/// </summary>
		List<View> m_ViewsToPlot = null;
		public List<View> ViewsToPlot
		{
			get { return m_ViewsToPlot; }
			set { m_ViewsToPlot = value; }
		}

		string[] m_ViewNamesToPlot = null;
		public string[] ViewNamesToPlot
		{
			get { return m_ViewNamesToPlot; }
			set { m_ViewNamesToPlot = value; }
		}

		/// <summary>
		/// Views matched from the saved names by LoadSavedViewsToPlotData, with sheets first and
		/// other views after them.
		/// </summary>
		List<View> m_ViewsToPlotCustom = null;
		public List<View> ViewsToPlotCustom
		{
			get { return m_ViewsToPlotCustom; }
			set { m_ViewsToPlotCustom = value; }
		}

		string[] m_ViewNamesToPlotCustom = null;
		public string[] ViewNamesToPlotCustom
		{
			get { return m_ViewNamesToPlotCustom; }
			set { m_ViewNamesToPlotCustom = value; }
		}

		string[] m_SelectedViewTypes = null;
		public string[] SelectedViewTypes
		{
			get { return m_SelectedViewTypes; }
			set { m_SelectedViewTypes = value; }
		}

		public void ResetCallback()
		{
			m_oCallback = null;
		}

		public void ResetViewsToPlot()
		{
			// A reset request is ignored while a print is in progress.
			if (m_bPrinting)
				return;

			m_ViewsToPlot = null;
			m_ViewNamesToPlot = null;
		}

		/// <summary>
		/// The plugin must be a RevitPlugin or the cast throws. The document stays null until
		/// Initialize runs, and the page setup type starts as custom.
		/// </summary>
		public RevitNativeDoc(sdk.APlugin pPlugin)
			: base(pPlugin)
		{
			pb.log.Debug("WelvoDor.RevitNativeDoc.RevitNativeDoc()", null);
			m_oRevitPlugin = (RevitPlugin)pPlugin;

			m_SelectedPageSetupType = sdk.pbPageSetupTypeEnu.ptCustom;
			m_oRevitDoc = null;
			m_bOnClosed = false;

			m_oCallback = null;

			// This subscription lets PlotLayoutToPubDocStub reach the public plot method through
			// the event and a form's Invoke.
			PlotLayoutToPubDocEvent += new PlotLayoutToPubDocDelegate(this.PlotLayoutToPubDoc);
		}

		internal delegate sdk.AddToPubDocResultEnu PlotLayoutToPubDocDelegate(sdk.PubDoc pubDoc, string[] pSheetNames, sdk.JobOpts pJobOptions, bool Silent, bool PlotByView, XmlTextWriter pXw, string pOutputFile);
		internal event PlotLayoutToPubDocDelegate PlotLayoutToPubDocEvent;

		/// <summary>
		/// Try to get the best path for the document
		/// </summary>
		/// <param name="revitDocument"></param>
		/// <returns></returns>
		public static String GetTheDocName(Document revitDocument)
		{
			String docName = String.Empty;

			if (revitDocument != null)
			{
				try
				{
					// A saved model gives its full path. An unsaved model has an empty PathName,
					// so its title is used instead; any exception yields an empty name.
					docName = revitDocument.PathName;
					if (docName.Length == 0)
					{
						docName = revitDocument.Title;
					}
				}
				catch (Exception)
				{
					docName = String.Empty;
				}
			}

			return docName;
		}

		/// <summary>
		/// Objects using this interface call this method after the class is constructed.
		/// </summary>
		/// <param name="pCadDoc">the main document that will be processed</param>
		/// <returns></returns>
		public override bool Initialize(object pCadDoc)
		{
			bool retVal = true;

			try
			{
				pb.log.Begin("WelvoDor.RevitNativeDoc.Initialize()");

				// This is a reference comparison, so only a different document resets the close
				// flag; initializing the same document again keeps it.
				if (m_oRevitDoc != pCadDoc)
				{
					m_bOnClosed = false;
					m_oRevitDoc = (Document)pCadDoc;
				}
				// The page setup is built once and then re-initialized against this object on
				// every call.
				if (m_oPageSetup == null)
				{
					m_oPageSetup = new RevitPageSetup();
				}
				m_oPageSetup.Initialize(this);
				// Any exception from the page setup or the saved data makes Initialize log it and
				// return false.
				LoadSavedViewsToPlotData();
			}
			catch (Exception e)
			{
				pb.log.Err(null, null, e);
				retVal = false;
			}
			finally
			{
				pb.log.End(retVal.ToString());
			}

			return retVal;
		}

		protected void LoadSavedViewsToPlotData()
		{
			// Both custom lists are cleared first, so a model without saved names ends with null
			// lists rather than stale ones.
			m_ViewsToPlotCustom = null;
			m_ViewNamesToPlotCustom = null;
			// The saved view types are taken from the file as they are and are not checked against
			// the document.
			m_SelectedViewTypes = GetNativeData(SELECTED_VIEW_TYPES);
			m_ViewNamesToPlotCustom = GetNativeData(SELECTED_VIEW_NAMES);


			// Without saved names there is nothing to match, but the view types loaded above are
			// still kept.
			if (m_ViewNamesToPlotCustom == null)
				return;

			// Collects only the saved names that matched a printable view. Names of views that no
			// longer match drop out when the list is written back at the end.
			ArrayList alCorrectedViewNames = new ArrayList();

			// get all viewsheets
			FilteredElementCollector shtCollector = new FilteredElementCollector(m_oRevitDoc);
			// Sheets are matched before other views, which fixes the order of the custom list:
			// every matched sheet comes first, then every matched view.
			shtCollector.OfClass(typeof(ViewSheet));
			IList<Element> viewSheetList = shtCollector.ToElements();
			foreach (Element elem in viewSheetList)
			{
				if (elem is ViewSheet)
				{
					View view = (View)elem;
					if (view.CanBePrinted)
					{
						string viewName = GetNameFromView(view);
						// The break stops at the first equal saved name, so a view is added once
						// even if its name was saved twice. Two views that share a name are both
						// added.
						foreach (string s in m_ViewNamesToPlotCustom)
						{
							if (s == viewName)
							{
								if (m_ViewsToPlotCustom == null)
									m_ViewsToPlotCustom = new List<View>();
								m_ViewsToPlotCustom.Add(view);
								alCorrectedViewNames.Add(s);
								break;
							}
						}
					}
				}
			}

			// get all views
			FilteredElementCollector viewCollector = new FilteredElementCollector(m_oRevitDoc);
			viewCollector.OfClass(typeof(View));
			IList<Element> viewList = viewCollector.ToElements();
			foreach (Element elem in viewList)
			{
				// Sheets were handled above and are skipped here, because the View collector also
				// returns ViewSheet elements and would add them twice.
				if (elem is View && !(elem is ViewSheet))
				{
					View view = (View)elem;
					if (view.CanBePrinted)
					{
						string viewName = GetNameFromView(view);
						foreach (string s in m_ViewNamesToPlotCustom)
						{
							if (s == viewName)
							{
								if (m_ViewsToPlotCustom == null)
									m_ViewsToPlotCustom = new List<View>();
								m_ViewsToPlotCustom.Add(view);
								alCorrectedViewNames.Add(s);
								break;
							}
						}
					}
				}
			}

			// Example: saved names "DrawingSheet: A1 - Plan" and "FloorPlan: Gone", where only the
			// first view still exists, leave a one-element array.
			m_ViewNamesToPlotCustom = (string[])alCorrectedViewNames.ToArray(typeof(string));
		}

		/// <summary>
		/// Fills both the returned list and m_ViewsToPlot with every printable sheet. Sheets are
		/// keyed by sheet number here, not in the GetNameFromView form.
		/// </summary>
		protected List<string> GetAllSheetNames()
		{
			List<string> sheetNames = new List<string>();
			m_ViewsToPlot = new List<View>();

			FilteredElementCollector collector = new FilteredElementCollector(m_oRevitDoc);
			collector.OfClass(typeof(ViewSheet));
			IList<Element> elementList = collector.ToElements();
			foreach (Element elem in elementList)
			{
				if (elem is ViewSheet)
				{
					ViewSheet vSheet = (ViewSheet)elem;
					if (vSheet.CanBePrinted)
					{
						sheetNames.Add(vSheet.SheetNumber);
						m_ViewsToPlot.Add(vSheet);
					}
				}
			}

			return sheetNames;
		}

		/// <summary>
		/// Works like GetAllSheetNames, but each printable sheet is followed by the views placed on
		/// it, given by plain view name. The returned list and m_ViewsToPlot stay index-aligned.
		/// </summary>
		protected List<string> GetAllSheetWithViewsNames()
		{
			List<string> viewNames = new List<string>();
			m_ViewsToPlot = new List<View>();

			FilteredElementCollector collector = new FilteredElementCollector(m_oRevitDoc);
			collector.OfClass(typeof(ViewSheet));
			IList<Element> elementList = collector.ToElements();
			foreach (Element elem in elementList)
			{
				if (elem is ViewSheet)
				{
					ViewSheet vSheet = (ViewSheet)elem;
					if (vSheet.CanBePrinted)
					{
						viewNames.Add(vSheet.SheetNumber);
						m_ViewsToPlot.Add(vSheet);

						if (vSheet.Views != null)
						{
							foreach (View v in vSheet.Views)
							{
								viewNames.Add(v.Name);
								m_ViewsToPlot.Add(v);
							}
						}
					}
				}
			}

			return viewNames;
		}

		public override List<string> FilterSheets(string pSheetFilter)
		{
			List<string> sheetNames = new List<string>();

			// Every call replaces m_ViewsToPlot as a side effect. The one exception is the default
			// branch when there is no active view, which leaves the old list in place.
			switch (pSheetFilter)
			{
				case ALL_SHEETS:
					sheetNames = GetAllSheetNames();
					break;

				case ALL_SHEETS_WITH_VIEWS:
					sheetNames = GetAllSheetWithViewsNames();
					break;

				// Any other filter value, including CURRENT_VIEW_OR_SHEET, plots only the active
				// view. A sheet is named by its sheet number and any other view by its name.
				default:
					if (m_oRevitDoc.ActiveView == null) //no active view, return empty list
						return sheetNames;

					m_ViewsToPlot = new List<View>();
					m_ViewsToPlot.Add(m_oRevitDoc.ActiveView);
					string s = m_oRevitDoc.ActiveView.Name;
					if (m_oRevitDoc.ActiveView is ViewSheet)
						s = ((ViewSheet)m_oRevitDoc.ActiveView).SheetNumber;
					sheetNames.Add(s);
					break;
			}


			return sheetNames;
		}

		/// <summary>
		/// This takes the given native coords to AutoCAD units (1/72 inch).
		/// We do this because some of our algorithms assume that coords returned
		/// by public methods on this class are in 1/72 inch
		/// </summary>
		/// <param name="pXpos"></param>
		/// <param name="pYpos"></param>
		/// <param name="pX"></param>
		/// <param name="pY"></param>
		/// <returns></returns>
		public override bool TranslateCoordinates(double pXpos, double pYpos,
												  out double pX, out double pY)
		{
			// Metric documents are taken as millimetres and converted through inches: 25.4 mm ×
			// 0.0393700787 = 1 inch, and × 72 gives 72 points. Otherwise the value is taken as
			// inches, so 2 becomes 144.
			if (Unit() == "mm")
			{
				pX = pXpos * 0.0393700787 * 72;
				pY = pYpos * 0.0393700787 * 72;
			}
			else
			{
				pX = pXpos * 72;
				pY = pYpos * 72;
			}

			return true;
		}

		/// <summary>
		/// A null pData removes the key, and if the key was not stored, nothing is written at all.
		/// Unsaved models use a file named after the title in the program-data page-setup folder.
		/// The method returns false after an exception has been logged.
		/// </summary>
		private bool SetNativeData2XML(string pKey, string[] pData)
		{
			string path = m_oRevitDoc.PathName;
			try
			{
				// An unsaved model has no path, so the settings file is named after the title in a
				// page-setup folder. In both cases ".bvl" is appended.
				if (string.IsNullOrEmpty(path))
				{
					path = GetTempXMLFileName(m_oRevitDoc.Title);
					if (string.IsNullOrEmpty(path))
						return false;
				}

				path += ".bvl";
				XmlSerializer serializer = new XmlSerializer(typeof(BBParameters));
				BBParameters parameters = new BBParameters();

				// The whole file is read, changed for one key and rewritten, so other keys
				// survive. A missing file starts from an empty parameter set.
				if (File.Exists(path))
				{
					using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
					{
						parameters = (BBParameters)serializer.Deserialize(stream);
					}
				}

				BBParameter param = parameters.GetParameter(pKey);
				if (param == null)
				{
					if (pData == null)
						return true;

					param = new BBParameter(pKey);
					parameters.Items.Add(param);
				}

				if (pData == null)
				{
					parameters.Items.Remove(param);
				}
				else
				{
					// The caller's array is copied into a new list, so later changes to that array
					// do not reach the stored data.
					List<string> dataList = null;
					if (pData != null)
					{
						dataList = new List<string>();
						foreach (string s in pData)
						{
							dataList.Add(s);
						}
					}

					param.Data = dataList;
				}

				// StreamWriter creates or overwrites the file. An IO failure, such as a missing
				// folder, ends in the catch and a false return.
				using (TextWriter tw = new StreamWriter(path))
				{
					serializer.Serialize(tw, parameters);
				}
			}
			catch (Exception e)
			{
				pb.log.Err("WelvoDor.RevitNativeDoc.SetNativeData2XML()", "Failure On Key: " + pKey, e);
				return false;
			}

			return true;
		}

		/// <summary>
		/// API method for storing data in a settings file beside the Revit document
		/// </summary>
		/// <param name="pKey">the key for storing or retrieving data</param>
		/// <param name="pData">the array of data for the given key</param>
		/// <returns>true or false for success or failure</returns>
		public override bool SetNativeData(string pKey, string[] pData)
		{
			return SetNativeData2XML(pKey, pData);
		}

		/// <summary>
		/// Builds the settings path for an unsaved model: the program-data product folder, then a
		/// fixed page-setup subfolder, then the project title. The caller appends the extension.
		/// </summary>
		public string GetTempXMLFileName(string projectName)
		{
			string tempXmlFileName = string.Empty;
			string tempFolder = Win32Util.ProgramDataProductFolder + @"\Pushbutton PDF\Page Setup";

			tempXmlFileName = tempFolder + @"\" + projectName;

			return tempXmlFileName;
		}

		/// <summary>
		/// Uses the same path rules as SetNativeData2XML. It returns null when the file or the key
		/// is absent, and also when reading fails, after logging the failure.
		/// </summary>
		private string[] GetNativeDataFromXML(string pKey)
		{
			string[] sRetVal = null;
			try
			{
				string path = m_oRevitDoc.PathName;
				if (string.IsNullOrEmpty(path))
				{
					path = GetTempXMLFileName(m_oRevitDoc.Title);
					if (string.IsNullOrEmpty(path))
						return null;
				}

				path += ".bvl";
				XmlSerializer serializer = new XmlSerializer(typeof(BBParameters));
				BBParameters parameters = new BBParameters();

				if (File.Exists(path))
				{
					using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
					{
						parameters = (BBParameters)serializer.Deserialize(stream);
					}
				}

				BBParameter param = parameters.GetParameter(pKey);
				if (param != null)
				{
					sRetVal = param.Data.ToArray();
				}
			}
			catch (Exception e)
			{
				pb.log.Err("WelvoDor.RevitNativeDoc.GetNativeDataFromXML()", "Failure On Key: " + pKey, e);
			}

			return sRetVal;
		}

		/// <summary>
		/// API method for retrieving the saved data for the given key
		/// </summary>
		/// <param name="pKey">the key of the data to be retrieved</param>
		/// <returns>retrievedData</returns>
		public override string[] GetNativeData(string pKey)
		{
			return GetNativeDataFromXML(pKey);
		}

		/// <summary>
		/// Always returns the origin.
		/// </summary>
		/// <param name="pXpos"></param>
		/// <param name="pYpos"></param>
		/// <param name="pLayout"></param>
		/// <returns></returns>
		public override bool GetPoint(out double pXpos, out double pYpos, string pLayout)
		{
			pXpos = 0.0;
			pYpos = 0.0;
			return true;
		}

		/// <summary>
		/// Always returns an empty rectangle at the origin.
		/// </summary>
		/// <param name="pX1"></param>
		/// <param name="pY1"></param>
		/// <param name="pX2"></param>
		/// <param name="pY2"></param>
		/// <param name="pLayout"></param>
		/// <returns></returns>
		public override bool GetRectangle(out double pX1, out double pY1,
										  out double pX2, out double pY2, string pLayout)
		{
			pX1 = 0.0;
			pX2 = 0.0;
			pY1 = 0.0;
			pY2 = 0.0;
			return true;
		}

		/// <summary>
		/// Tell the application to update its display.
		/// </summary>
		/// <returns></returns>
		public override bool Refresh()
		{
			return true;
		}

		/// <summary>
		/// Open the document, given path and name.
		/// </summary>
		/// <param name="pNativeApp">the native application object (Revit, etc)</param>
		/// <param name="pFileName">the file to be opened</param>
		/// <returns>true false for success or failure</returns>
		public override bool OpenDoc(ref object pNativeApp, string pFileName)
		{
			/////
			/////  Opening a Revit document not yet supported.
			/////
			bool pbRetVal = false;
			return pbRetVal;
		}

		private void SetDocProperties(sdk.PubDoc pPubDoc)
		{
			// The Creator entry is added before the setting check, so it appears even when file
			// properties are not transferred.
			pPubDoc.AddCustomInfo("Creator", pb.APP_NAME + " " + pb.GetVersionNumber(m_oPlugin.ProductCodes[0]));

			sdk.AConversionSettings zSetts = m_oRevitPlugin.GlobalConversionSettings;
			if (zSetts.GetBool("TransferFileProperties") == false)
				return;

			// For an unsaved model PathName is empty, so the document name passed on is empty as
			// well.
			string docName = Path.GetFileName(m_oRevitDoc.PathName);
			String userName = Environment.UserName;

			// Creation and modification times are both set to the moment of plotting.
			pPubDoc.SetDocInfo(docName, userName, DateTime.Now, DateTime.Now);

			ProjectInfo oProjectInfo = m_oRevitDoc.ProjectInformation;
			if (oProjectInfo == null)
				return;

			pPubDoc.AddCustomInfo("Client", oProjectInfo.ClientName);
			pPubDoc.AddCustomInfo("Project", oProjectInfo.Name);
			pPubDoc.AddCustomInfo("Project Issue Date", oProjectInfo.IssueDate);
			pPubDoc.AddCustomInfo("Project Status", oProjectInfo.Status);
			pPubDoc.AddCustomInfo("Project Address", oProjectInfo.Address);
			pPubDoc.AddCustomInfo("Project Number", oProjectInfo.Number);
		}

		/// <summary>
		/// Plot the contents of the given drawing's layout to PS and adds it
		/// to the output pdf doc
		/// </summary>
		/// <param name="pubDoc"></param>
		/// <param name="pSheetNames"> the list of layouts to be converted to pdfDoc</param>
		/// <param name="pJobOptions">an object that has the config information for the job</param>
		/// <param name="pSilent"></param>
		/// <param name="pPlotByView"></param>
		/// <param name="pXw"></param>
		/// <param name="pOutFile"></param>
		/// <returns></returns>
		public override sdk.AddToPubDocResultEnu
			PlotLayoutToPubDoc(sdk.PubDoc pubDoc, string[] pSheetNames, sdk.JobOpts pJobOptions,
								 bool pSilent, bool pPlotByView, XmlTextWriter pXw,
								 string pOutFile)
		{
			// A result of zero means success; the loop below stops on the first nonzero result.
			sdk.AddToPubDocResultEnu retVal = 0;

			SetDocProperties(pubDoc);

			Document revitDoc = RevitDoc;

			PrintManager printMgr = null;

			printMgr = revitDoc.PrintManager;
			// The publishing printer driver is selected before the first sheet, and only after the
			// current setting was captured so it can be restored.
			String defPrinter = sdk.PushbuttonPub.GetPrinterName();

			m_oNativePrintSettings = printMgr.PrintSetup.CurrentPrintSetting;

			printMgr.SelectNewPrintDriver(defPrinter);

			retVal = 0;

			if (pSheetNames != null && pSheetNames.Length > 0)
			{
				int sheetCount = 1;
				int sheetMax = pSheetNames.Length;
				// Progress advances by 100/(n+1) per sheet, so the bar never reaches 100 inside
				// the loop. With 3 sheets each step is 25, and the bar shows 0, 25 and 50 before
				// the sheets in turn.
				double ratio = 100.0 / ((double)sheetMax + 1);
				double ratioLimit = 0;

				foreach (string sheet in pSheetNames)
				{
					if (m_oCallback != null)
						m_oCallback.StepTo(ratioLimit);

					string sheetName = LocalizeSheetName(sheet);
					// Long names are cut to 25 characters plus "..." for the progress text only.
					// The full name is still passed to the plot.
					if (sheetName.Length > 25)
					{
						sheetName = sheetName.Substring(0, 25) + "...";
					}

					if (m_oCallback != null)
						m_oCallback.SetText(String.Format(Resources.StrProcessingXofY, sheetName, sheetCount, sheetMax));

					// DoEvents keeps the progress window responsive and lets an abort click
					// register before IsAborting is read.
					if (m_oCallback != null)
						System.Windows.Forms.Application.DoEvents();
					retVal = PlotLayoutToPubDoc(pubDoc, sheet, pJobOptions, pSilent, pPlotByView, pXw);

					if(retVal != 0)
						break;
					if (m_oCallback != null)
						System.Windows.Forms.Application.DoEvents();

					if (m_oCallback != null)
					{
						// Abort is checked only between sheets, so the sheet in progress always
						// finishes first.
						if (m_oCallback.IsAborting)
						{
							retVal = (sdk.AddToPubDocResultEnu)(AddToExcelPdfResultEnu.ResShAbortUser);
							break;
						}

						ratioLimit += ratio;
						System.Windows.Forms.Application.DoEvents();
					}

					sheetCount++;
				} //foreach (string sheet in pSheetNames)
			}

			// Cleanup runs whether the loop finished, failed or was aborted, since every early
			// exit from the loop is a break.
			printMgr = revitDoc.PrintManager;

			// The native setting is restored after an error or a user abort too.
			try
			{
				// The current print setting is changed inside a transaction. Failures here are
				// swallowed so that the plot result is still returned.
				using (Transaction t = new Transaction(revitDoc))
				{
					if (t.Start("Save native settings") == TransactionStatus.Started)
					{
						printMgr.PrintSetup.CurrentPrintSetting = m_oNativePrintSettings;
					}
					t.Commit();
				}
			}
			catch (Exception)
			{
			}
			return retVal;
		}

		/// <summary>
		/// Close and save the Revit document being worked with
		/// </summary>
		/// <param name="pSave">true or false to save document</param>
		/// <returns>true or false for success or failure</returns>
		public override bool CloseDoc(bool pSave)
		{
			// The error path assigns false before returning, so the finally block logs the real
			// outcome.
			bool returnVal = true;
			try
			{
				pb.log.Begin("WelvoDor.RevitNativeDoc.CloseDoc()");

				if (m_oRevitDoc != null)
				{
					m_oRevitDoc.Close(pSave);
				}
			}
			catch (Exception e)
			{
				pb.log.Err(null, null, e);
				return returnVal = false;
			}
			finally
			{
				pb.log.End(returnVal.ToString());
			}

			return true;
		}

		/// <summary>
		/// Retrieves the number of sheets in the native object
		/// </summary>
		/// <returns>count integer</returns>
		public override int SheetCount
		{
			get
			{
				// A WhatToPlot of 0 counts as a single sheet. Values 1, 3 and 4 count the plugin's
				// list of sheets to plot, and any other value gives 0.
				sdk.AConversionSettings convSet = m_oRevitPlugin.GlobalConversionSettings;
				int whatToPlot = convSet.GetInt("WhatToPlot");

				if (whatToPlot == 0)
					return 1;

				switch (whatToPlot)
				{
					case 1:
					case 3:
					case 4:
						string[] selectedViewNames = m_oRevitPlugin.GetSheetsToPlot();
						if (selectedViewNames == null || selectedViewNames.Length == 0)
							return 0;
						return selectedViewNames.Length;
				}

				return 0;
			}
		}

		/// <summary>
		/// Gets the name of the sheet with the specified index number.
		/// </summary>
		/// <param name="pSheetNum">the integer sheet number</param>
		/// <returns>the sheet name</returns>
		public override string GetSheetName(int pSheetNum)
		{
			// An empty list or an out-of-range index gives an empty string instead of throwing.
			string[] selectedViewNames = m_oRevitPlugin.GetSheetsToPlot();
			if (selectedViewNames == null || selectedViewNames.Length == 0)
				return string.Empty;

			int itemCount = selectedViewNames.Length;
			if (pSheetNum < 0 || pSheetNum >= itemCount)
				return string.Empty;

			string sheetName = selectedViewNames[pSheetNum];
			sheetName = LocalizeSheetName(sheetName);
			return sheetName;
		}

		/// <summary>
		/// Replaces a leading enum view type name, such as "FloorPlan:", with its localized
		/// resource text. This turns names built by GetNameFromView into display names.
		/// </summary>
		public string LocalizeSheetName(string sheetName)
		{
			string localizedName = sheetName;

			string[] viewTypeNames = Enum.GetNames(typeof(ViewType));
			if (viewTypeNames == null)
				return localizedName;

			foreach (string name in viewTypeNames)
			{
				string checkTypeName = name + ":";
				// Only a match at position 0 triggers the change, but Replace then rewrites every
				// occurrence of that prefix in the string.
				int index = localizedName.IndexOf(checkTypeName);
				if (index == 0)
				{
					string typeName = GetViewTypeNameLocalized(name);
					localizedName = localizedName.Replace(checkTypeName, typeName + ":");
				}
			}

			return localizedName;
		}

		/// <summary>
		/// Finds the first sheet whose "number - name" text appears anywhere in the given ID and
		/// returns its number, or an empty string if no sheet matches.
		/// </summary>
		public string GetSheetNumber(string sheetID)
		{
			string sheetNumber = string.Empty;

			FilteredElementCollector collector = new FilteredElementCollector(m_oRevitDoc);
			collector.OfClass(typeof(ViewSheet));
			IList<Element> elementList = collector.ToElements();
			foreach (Element elem in elementList)
			{
				if (elem is ViewSheet)
				{
					ViewSheet vSheet = (ViewSheet)elem;
					int index = sheetID.IndexOf(vSheet.SheetNumber + " - " + vSheet.ViewName);
					if (index != -1)
					{
						sheetNumber = vSheet.SheetNumber;
						return sheetNumber;
					}
				}
			}
			return sheetNumber;
		}

		/// <summary>
		/// Builds the lookup key used for saved names and by GetViewByName, with the unlocalized
		/// enum name. A sheet gives "DrawingSheet: A101 - Ground" and another view gives
		/// "FloorPlan: Level 1".
		/// </summary>
		public string GetNameFromView(View view)
		{
			string viewTypeName = string.Empty;

			string viewName = GetViewTypeName(view.ViewType);
			viewTypeName = viewName;

			if (view is ViewSheet)
			{
				viewTypeName += ": " + ((ViewSheet)view).SheetNumber + " - " + view.ViewName;
			}
			else
			{
				viewTypeName += ": " + view.ViewName;
			}

			return viewTypeName;
		}

		/// <summary>
		/// Uses the same format as GetNameFromView but with the localized type name. Its output
		/// serves page labels and messages, while lookups use the unlocalized form.
		/// </summary>
		public string GetNameFromViewLocalized(View view)
		{
			string viewTypeName = string.Empty;

			string viewName = GetViewTypeNameLocalized(view.ViewType);
			viewTypeName = viewName;

			if (view is ViewSheet)
			{
				viewTypeName += ": " + ((ViewSheet)view).SheetNumber + " - " + view.ViewName;
			}
			else
			{
				viewTypeName += ": " + view.ViewName;
			}

			return viewTypeName;
		}

		/// <summary>
		/// Gets the localized name of the active view; setting it has no effect
		/// </summary>
		public override string CurrentSheetName
		{
			get
			{
				try
				{
					// A missing active view raises an exception here, which is logged and turns
					// into an empty name.
					return GetNameFromViewLocalized(m_oRevitDoc.ActiveView);
				}
				catch (Exception e)
				{
					pb.log.Err("WelvoDor.RevitNativeDoc.CurrentSheetName", "GET", e);
					return "";
				}
			}
			set
			{
			}
		}

		/// <summary>
		/// the full name of the active document
		/// </summary>
		public override string FullName
		{
			get
			{
				String docName = GetTheDocName(m_oRevitDoc);
				return docName;
			}
		}

		/// <summary>
		/// get the name of the active document
		/// </summary>
		public override string Name
		{
			get
			{
				return m_oRevitDoc.Title;
			}
		}

		/// <summary>
		/// Determines if the object has a document to work with
		/// </summary>
		public override bool IsActive
		{
			get
			{
				return m_oRevitDoc != null;
			}
		}
		/// <summary>
		/// A callback when the Revit document is closing
		/// </summary>
		internal void OnDocClose()
		{
			// Guards against repeated close events, so the plugin hears about this document once.
			if (m_bOnClosed == false)
			{
				m_bOnClosed = true;
				m_oPlugin.OnDocCloseStub(this.FullName);
			}
		}

		private PrintSetting GetPrintSettings(string printSettingsName)
		{
			return GetPrintSettings(printSettingsName, null);
		}

		/// <summary>
		/// Searches the document's print settings linearly by exact name; the first match wins and
		/// null means none exists. A null document argument means this object's document.
		/// </summary>
		private PrintSetting GetPrintSettings(string printSettingsName, Document revitDoc)
		{
			if (revitDoc == null)
				revitDoc = RevitDoc;

			PrintSetting printSettings = null;
			ICollection<ElementId> ids = revitDoc.GetPrintSettingIds();
			foreach (ElementId id in ids)
			{
				Element elem = revitDoc.GetElement(id);
				PrintSetting ps = elem as PrintSetting;
				if (ps.Name == printSettingsName)
				{
					printSettings = ps;
					break;
				}
			}
			return printSettings;
		}

		/// <summary>
		/// Compares the name against GetNameFromView of each candidate, so it must be in that
		/// format. Returns null when the list was never built or no view matches.
		/// </summary>
		private View GetViewByName(string viewName)
		{
			View view = null;

			if (m_ViewsToPlot == null)
				return null;

			foreach (View v in m_ViewsToPlot)
			{
				string name = GetNameFromView(v);
				if (name == viewName)
				{
					view = v;
					break;
				}
			}

			return view;
		}

		public string GetViewTypeName(ViewType viewType)
		{
			string viewTypeName = string.Empty;

			viewTypeName = Enum.GetName(typeof(ViewType), viewType);

			return viewTypeName;
		}

		public string GetViewTypeNameLocalized(ViewType viewType)
		{
			string viewTypeName = string.Empty;

			viewTypeName = Enum.GetName(typeof(ViewType), viewType);

			return GetViewTypeNameLocalized(viewTypeName);
		}

		/// <summary>
		/// Maps the listed enum names to resource strings. Any name not listed is returned
		/// unchanged.
		/// </summary>
		public string GetViewTypeNameLocalized(string viewType)
		{
			string viewTypeName = string.Empty;
			switch (viewType)
			{
				case "DrawingSheet":
					viewTypeName = Resources.vtDrawingSheet;
					break;
				case "ThreeD":
					viewTypeName = Resources.vtThreeD;
					break;
				case "FloorPlan":
					viewTypeName = Resources.vtFloorPlan;
					break;
				case "CeilingPlan":
					viewTypeName = Resources.vtCeilingPlan;
					break;
				case "Elevation":
					viewTypeName = Resources.vtElevation;
					break;
				case "Schedule":
					viewTypeName = Resources.vtSchedule;
					break;
				case "Report":
					viewTypeName = Resources.vtReport;
					break;
				case "DraftingView":
					viewTypeName = Resources.vtDraftingView;
					break;
				case "Legend":
					viewTypeName = Resources.vtLegend;
					break;
				case "EngineeringPlan":
					viewTypeName = Resources.vtEngineeringPlan;
					break;
				case "AreaPlan":
					viewTypeName = Resources.vtAreaPlan;
					break;
				case "Section":
					viewTypeName = Resources.vtSection;
					break;
				case "Detail":
					viewTypeName = Resources.vtDetail;
					break;
				case "CostReport":
					viewTypeName = Resources.vtCostReport;
					break;
				case "LoadsReport":
					viewTypeName = Resources.vtLoadsReport;
					break;
				case "PresureLossReport":
					viewTypeName = Resources.vtPresureLossReport;
					break;
				case "ColumnSchedule":
					viewTypeName = Resources.vtColumnSchedule;
					break;
				case "PanelSchedule":
					viewTypeName = Resources.vtPanelSchedule;
					break;
				case "Walkthrough":
					viewTypeName = Resources.vtWalkthrough;
					break;
				case "Rendering":
					viewTypeName = Resources.vtRendering;
					break;
				default:
					viewTypeName = viewType;
					break;
			}
			return viewTypeName;
		}

		public sdk.AddToPubDocResultEnu
			PlotLayoutToPubDocStub(sdk.PubDoc pubDoc,
									string[] pSheetNames,
									sdk.JobOpts pJobOptions,
									bool Silent,
									bool PlotByView,
									XmlTextWriter pXw,
									string pOutputFile,
									Form pCallback)
		{
			// The form must implement IProgressCallback or the cast throws. The callback stays set
			// after the plot until ResetCallback is called.
			m_oCallback = (IProgressCallback)pCallback;
			// Form.Invoke runs the event's handlers on the form's thread and returns the last
			// handler's boxed result, which is cast back to the result enum.
			sdk.AddToPubDocResultEnu retVal = (sdk.AddToPubDocResultEnu)pCallback.Invoke(PlotLayoutToPubDocEvent,
												new Object[] {
                                    pubDoc, pSheetNames, pJobOptions, Silent, PlotByView, pXw, pOutputFile });
			return retVal;
		}

		public string Unit()
		{
			// Any display unit system other than metric, and also a missing document, is treated
			// as inches.
			if (m_oRevitDoc != null && m_oRevitDoc.DisplayUnitSystem == DisplayUnit.METRIC)
				return "mm";
			else
				return "''";
		}

		private void SetSheetNativeSize(PrintManager printManager, ViewSheet sheetToPrint, sdk.JobOpts pJobOptions)
		{
			if (sheetToPrint == null)
				return;

			// A value of -1 marks a size that was not found. With a null sheet or no matching
			// title block, nothing is changed.
			double sheetWidth = -1;
			double sheetHeight = -1;

			GetSheetSize(sheetToPrint, ref sheetWidth, ref sheetHeight);

			RevitPageSetup revitPageSetup = (RevitPageSetup)m_oPageSetup;

			if (sheetWidth != -1 && sheetHeight != -1)
			{
				// Sizes are truncated to integers before the media lookup. An empty media name
				// leaves the paper size as the page setup set it.
				string mediaType = revitPageSetup.MediaFromPaperSize((int)sheetWidth, (int)sheetHeight);
				if (!string.IsNullOrEmpty(mediaType))
					revitPageSetup.SetPaperSize(printManager, mediaType, (int)sheetWidth, (int)sheetHeight, pJobOptions);
			}
		}

		/// <summary>
		/// DPI to restore after a reduced-resolution print. The value 600 is used if a restore runs
		/// before any reduction has read the driver's own value.
		/// </summary>
		private int m_oldDPI = 600;

		/// <summary>
		/// With reduce false it restores the saved DPI. With reduce true it lowers the driver DPI
		/// to the configured value, but only for views with 3D content, and returns true when the
		/// caller must restore it later.
		/// </summary>
		private bool Reduce3DContentDPI(View viewToPrint, bool reduce)
		{
			SystemPrinter oSysPrinter = new SystemPrinter();
			if (reduce == false)
			{
				oSysPrinter.SetDriverName("MirilixPSDriver");
				oSysPrinter.SetDPI(m_oldDPI);
				return true;
			}

			bool contains3D = Contains3DData(viewToPrint);
			if (contains3D == false)
				return false;

			oSysPrinter.SetDriverName("MirilixPSDriver");

			// The driver's current DPI is saved just before it is lowered, so the restore puts
			// back the value that was in use.
			m_oldDPI = oSysPrinter.GetDPI();

			sdk.AConversionSettings zSetts = m_oRevitPlugin.GlobalConversionSettings;
			int dpi = zSetts.GetInt("Reduce3DContentDPI");
			oSysPrinter.SetDPI(dpi);

			return true;
		}

		/// <summary>
		/// A view counts as 3D when it is a 3D view or a rendering, or when it is a sheet that
		/// holds such a view.
		/// </summary>
		bool Contains3DData(View view)
		{
			if (view is View3D)
				return true;

			if (view is ViewSheet)
			{
				ViewSheet sheet = (ViewSheet)view;
				if (sheet.Views == null)
					return false;
				foreach (View v in sheet.Views)
				{
					if (v is View3D || v.ViewType == ViewType.Rendering)
						return true;
				}
			}

			// A rendering view passed in directly is caught here, after the sheet check.
			if (view.ViewType == ViewType.Rendering)
				return true;

			return false;
		}

		//! This function cannot be assumed that a layout can be printed. Callers must make sure of this.
		private sdk.AddToPubDocResultEnu
			PlotLayoutToPubDoc(sdk.PubDoc pubDoc,
								string pSheetName,
								sdk.JobOpts pJobOptionsX,
								bool Silent,
								bool PlotByView,
								XmlTextWriter pXw)
		{
			// The job options are copied so that page setup changes for this sheet do not carry
			// into the next one.
			sdk.JobOpts jobOptions = pJobOptionsX.Copy();

			sdk.AddToPubDocResultEnu ret = 0;
			Document revitDoc = RevitDoc;

			View viewToPrint = null;

			// Empty names and unknown views both return success, so the caller's loop carries on
			// with the next sheet. Unknown views are also reported to the plugin under their
			// localized name.
			if (String.IsNullOrEmpty(pSheetName))
				return ret;

			viewToPrint = GetViewByName(pSheetName);

			if(viewToPrint == null)
			{
				string name = LocalizeSheetName(pSheetName);
				((RevitPlugin)m_oPlugin).AddNotFoundView(name);
				pb.log.Err(null, "Sheet not found: " + pSheetName, null);
				return ret;
			}

			sdk.AConversionSettings zSetts = m_oRevitPlugin.GlobalConversionSettings;

			PrintManager printMgr = null;

			printMgr = revitDoc.PrintManager;
			RevitPageSetup revitPageSetup = (RevitPageSetup)m_oPageSetup;

			// Each sheet starts from the user's setting, so the temporary setting built below is
			// based on it and not on the previous sheet's changes.
			if (printMgr.PrintSetup.CurrentPrintSetting != m_oNativePrintSettings)
			{
				printMgr.PrintSetup.CurrentPrintSetting = m_oNativePrintSettings;
			}

			PrintSetting printSettings = null;
			// A BBCustomSettings setting left over from an earlier sheet is deleted first, because
			// SaveAs below creates it anew.
			string customPrintSettings = "BBCustomSettings";
			printSettings = GetPrintSettings(customPrintSettings);
			if (printSettings != null)
			{
				using (Transaction t = new Transaction(revitDoc))
				{
					if (t.Start("Save customPrint settings") == TransactionStatus.Started)
					{
						printMgr.PrintSetup.CurrentPrintSetting = printSettings;
						printMgr.PrintSetup.Delete();
						printMgr = revitDoc.PrintManager;
						printMgr.PrintSetup.CurrentPrintSetting = m_oNativePrintSettings;
					}
					t.Commit();
				}
			}

			// Sets a non-public PrintManager field through reflection so that the print output
			// goes to a file.
			FieldInfo field = typeof(PrintManager).GetField("m_bPrintToFile", BindingFlags.NonPublic | BindingFlags.Instance);
			field.SetValue(printMgr, true); //configure settings to print to file

			//Set Custom Page Parameters 
			revitPageSetup.SetPageSetup(printMgr, jobOptions, m_oRevitDoc);

			// The native sheet size from the title block is applied only to sheets under a custom
			// page setup.
			if (viewToPrint is ViewSheet && revitPageSetup.PageSetupType == sdk.pbPageSetupTypeEnu.ptCustom)
			{
				SetSheetNativeSize(printMgr, (ViewSheet)viewToPrint, jobOptions);
			}

			//Save a customSetting 
			using (Transaction t = new Transaction(revitDoc))
			{
				// The adjusted setup is saved under a fixed name and made current, because
				// SubmitPrint prints with the current setting. It is deleted again after printing.
				if (t.Start("Save custom settings") == TransactionStatus.Started)
				{
					bool saved = printMgr.PrintSetup.SaveAs("BBCustomSettings");
					printSettings = GetPrintSettings("BBCustomSettings");
					printMgr.PrintSetup.CurrentPrintSetting = printSettings;
				}
				t.Commit();
			}

			// The print range is switched to the current view only, and the previous range is
			// restored after printing.
			PrintRange prevRange = printMgr.PrintRange;
			printMgr.PrintRange = PrintRange.Current;

			Application.DoEvents();

			// Each page goes to a fresh temporary PostScript file from the output document, which
			// AddPage later reads.
			string setupPath = pubDoc.GetTempPsFileName() + ".ps";

			printMgr.PrintToFileName = setupPath;

			// Records whether the DPI was actually lowered, so it is restored only in that case.
			bool resetDPI = false;
			if (zSetts.GetBool("Reduce3DContent") == true)
				resetDPI = Reduce3DContentDPI(viewToPrint, true);

			m_bPrinting = true;
			bool printFailed = false;

			try
			{
				bool result = printMgr.SubmitPrint(viewToPrint);
				m_bPrinting = false;
			}
			catch (AccessViolationException AVe)
			{
				// An access violation is treated as fatal. The temporary setting is deleted, the
				// native setting and DPI are restored, the user is told to restart Revit, and an
				// exception result stops the caller's loop.
				using (Transaction transCancel = new Transaction(revitDoc))
				{
					if (transCancel.Start("Deleting setup") == TransactionStatus.Started)
					{
						bool canceled = printMgr.PrintSetup.Delete();
					}
					transCancel.Commit();
				}

				try
				{
					if (m_oNativePrintSettings != null)
					{
						using (Transaction t = new Transaction(revitDoc))
						{
							if (t.Start("Save native print settings to current") == TransactionStatus.Started)
							{
								printMgr = revitDoc.PrintManager;
								printMgr.PrintSetup.CurrentPrintSetting = m_oNativePrintSettings;
							}
							t.Commit();
						}
					}
				}
				catch (Exception e2)
				{
					pb.log.Err(null, "Exception: " + e2.Message + "\n\n while processing " + pSheetName, null);
				}

				if (resetDPI == true)
					Reduce3DContentDPI(viewToPrint, false);

				m_bPrinting = false;
				pb.log.Err(null, "SubmitPrint failed with AccessViolationException: " + AVe.Message + "\n\n while processing " + pSheetName, null);
				string s = "System exception while processing " + pSheetName + ".\n\nPossible cause: the media size too large for 3D plotting.\nThe Revit Application must be restarted!";
				MessageBox.Show(s, "Access violation exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return (sdk.AddToPubDocResultEnu)(AddToExcelPdfResultEnu.ResShExceptionError);
			}
			catch (Exception e)
			{
				// Other print errors are only logged here. The cleanup below still runs, and the
				// method then returns the temp-file error.
				m_bPrinting = false;
				printFailed = true;
				pb.log.Err(null, "SubmitPrint failed: " + e.Message, null);
			}

			if (resetDPI == true)
				Reduce3DContentDPI(viewToPrint, false);

			// The temporary setting is removed after every print, whether it succeeded or not.
			using (Transaction t = new Transaction(revitDoc))
			{
				if (t.Start("Deleting setup again") == TransactionStatus.Started)
				{
					bool canceled = printMgr.PrintSetup.Delete();
				}
				t.Commit();
			}

			try
			{
				if (m_oNativePrintSettings != null)
				{
					using (Transaction t = new Transaction(revitDoc))
					{
						if (t.Start("Save native print settings to current again") == TransactionStatus.Started)
						{
							printMgr = revitDoc.PrintManager;
							printMgr.PrintSetup.CurrentPrintSetting = m_oNativePrintSettings;
						}
						t.Commit();
					}
				}
			}
			catch (Exception e2)
			{
				pb.log.Err(null, "Exception: " + e2.Message + "\n\n while processing " + pSheetName, null);
			}
			
			printMgr.PrintRange = prevRange;
			m_bPrinting = false;
			// A failed print stops here, before AddPage would read the temporary file.
			if (printFailed)
				return (sdk.AddToPubDocResultEnu)(AddToExcelPdfResultEnu.ResShUnableToProduceTempPsFile);

			Application.DoEvents();

			int newindex = 0;

			// With LayoutAsPageLabel set, the page is labelled with the localized view name.
			if (zSetts.GetBool("LayoutAsPageLabel") == true)
			{
				string viewname = GetNameFromViewLocalized(viewToPrint);
				newindex = pubDoc.AddPage(setupPath, 1, jobOptions, 0, viewname);
			}
			else
				newindex = pubDoc.AddPage(setupPath, 1, jobOptions, 0);

			// AddPage returns 0 on success. Any other code is logged and reported as the temp-file
			// error.
			if (newindex != 0)
			{
				pb.log.Err(null, "Add postscript to pubdoc failed with code: " + newindex, null);
				return (sdk.AddToPubDocResultEnu)(AddToExcelPdfResultEnu.ResShUnableToProduceTempPsFile);
			}

			string name = GetNameFromViewLocalized(viewToPrint);
			// The plugin is told that the page was added, under the localized view name.
			m_oPlugin.OnAddPageStub(pubDoc, name, Silent, null);

			Application.DoEvents();
			return ret;
		}

		/// <summary>
		/// Reads the size from the title block whose sheet number matches. If several blocks match,
		/// the last one wins, and -1 is left when none matches.
		/// </summary>
		private void GetSheetSize(ViewSheet sheet, ref double width, ref double height)
		{
			width = height = -1;

			FilteredElementCollector collector = new FilteredElementCollector(m_oRevitDoc);
			collector.OfCategory(BuiltInCategory.OST_TitleBlocks);
			collector.OfClass(typeof(FamilyInstance));

			foreach (FamilyInstance tBlock in collector)
			{
				Parameter param = tBlock.get_Parameter(BuiltInParameter.SHEET_NUMBER); //sheet number
				string sheetNumber = param.AsString();
				if (sheetNumber != sheet.SheetNumber)
					continue;

				param = tBlock.get_Parameter(BuiltInParameter.SHEET_WIDTH);
				string str = param.AsValueString();
				width = param.AsDouble(); //for some reason AsValueString returns string 33' 9", so we have to convert that to mm
				// Revit stores lengths internally in feet, so the value is multiplied by 12 to get
				// inches before the millimetre step rounds to the nearest whole number.
				width = width * 12;
				width = (int)(width * 25.4 + 0.5) * 10; //convert to mm

				param = tBlock.get_Parameter(BuiltInParameter.SHEET_HEIGHT);
				str = param.AsValueString();
				height = param.AsDouble(); //for some reason AsValueString returns string 33' 9", so we have to convert that to mm
				height = height * 12;
				height = (int)(height * 25.4 + 0.5) * 10; //convert to mm
			}
		}
	}
}
