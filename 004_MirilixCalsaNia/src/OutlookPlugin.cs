/*
 * Converts Outlook mail items or whole folder trees into PDF files, or into a PDF package of
 * per-message PDFs, as a plugin built on APlugin. A run starts in one of the public ConvertToPDF
 * overloads. These call Init to reset the PubDoc, job options and mass-archive flag, resolve the
 * target filename and then hand off to TryConvertToPDF. That shows a modal progress dialog while
 * DoProcessPlotSheets runs on a thread-pool thread and marshals ConvertMailItems or ConvertFolders
 * back onto the dialog's thread. Each message is saved as a temporary Word document and plotted
 * through the shared OutlookNativeDoc, after which security, stamps and attachments are added. In
 * mass archiving, one PDF per message is written under a temp folder that mirrors the Outlook
 * folder path, PDFPackage gathers that folder into one package, and Reset clears the shared member
 * state after every run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using SelviDex;
using Mirilix.Core.Analytics;
using Mirilix.Core.Brand;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Cryptography;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Windows.Utilities.UI;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Security;
using PDF = DradeZa;
using Mirilix.Plugin.Localization;
using Outlook = Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Interop.Outlook;
using Word = Microsoft.Office.Interop.Word;
using Microsoft.Win32;
using Exception = System.Exception;
using TextBox = System.Windows.Forms.TextBox;
using Form = System.Windows.Forms.Form;

namespace Mirilix.CalsaNia
{
	public partial class OutlookPlugin : APlugin
	{
		//string constants:
		private const string TEMP_FOLDER = "Temp\\Mirilix Software\\";

		/// <summary>
		/// Used as the product name and as the fallback file or root folder name when no Outlook
		/// folder name applies.
		/// </summary>
		private const string DEFAULT_FILE_NAME = "Outlook";
		/// <summary>
		/// Prefix for the method names passed to error logging.
		/// </summary>
		private const string CLASS_NAME = "CyviVia.OutlookPlugin.";
#pragma warning disable 414
		#region Member data:
		// Object Declarations
		OutlookNativeDoc m_oOutlookNativeDoc = null;

		/// <summary>
		/// Outlook instance passed to Initialize; used for the active explorer, active window and
		/// version queries.
		/// </summary>
		Outlook.Application m_oOutlookApplication = null;
		#region Member data:
		// Object Declarations
		PubDoc m_oPubDoc = null;

		/// <summary>
		/// Copy of the job options taken by Init for each run; passed to page setup, plotting and
		/// the save-as dialog.
		/// </summary>
		JobOpts m_oJobOpts = null;

		/// <summary>
		/// Folder taken from the first queued object when a folder conversion begins; it takes
		/// precedence over the selected folder list and is cleared once used.
		/// </summary>
		private Outlook.Folder m_oRtClickSelectedFolder = null;

		/// <summary>
		/// Full Outlook folder paths chosen for folder conversion; when non-empty, PlotSheets runs
		/// ConvertFolders instead of ConvertMailItems.
		/// </summary>
		private List<string> m_foldersToConvert = new List<string>();

		/// <summary>
		/// Word instance that hosts the blank document given to the native doc and plots the saved
		/// messages; QuitApp shuts it down.
		/// </summary>
		private Word.Application m_oWordApplication = null;

		/// <summary>
		/// Owner window handle stored by Init and used for dialogs, saving and nested conversions.
		/// </summary>
		private IntPtr m_oOutlookHwnd = IntPtr.Zero;

		// string declarations
		private string m_sPDFFileName = string.Empty;

		/// <summary>
		/// Output path of the PDF package in mass-archive runs, and then also the source of the
		/// LastFolder setting.
		/// </summary>
		private string m_sPDFPackageFileName = string.Empty;

		/// <summary>
		/// Temp folder that receives the per-message PDFs in mass-archive runs; empty otherwise.
		/// </summary>
		private string m_sTempPDFPackageFolder = string.Empty;

		/// <summary>
		/// Outlook folder path of the messages being converted, cleaned of invalid characters; it
		/// is the subfolder under the temp package folder and decides which folder PDFPackage
		/// collects.
		/// </summary>
		private string m_sMailItemPath = string.Empty;

		/// <summary>
		/// Set to the default name when the selected folders come from more than one root, so that
		/// all their temp paths share one top folder.
		/// </summary>
		private string m_sMultiPstRootFolder = string.Empty;
		// bool declarations
		private bool m_bHasMessagesToConvert = false;

		/// <summary>
		/// True when each message is written to its own PDF and then packaged; this changes naming,
		/// fast-save and cancel handling.
		/// </summary>
		private bool m_bIsMassArchiving = false;

		/// <summary>
		/// Set by the progress dialog's cancel button and checked between messages.
		/// </summary>
		private bool m_bformProgressCancelClicked = false;

		// int declarations
		private int m_iMailItemsConverted = 0;

		/// <summary>
		/// Expected item count; used for progress percentages, the save dialog's cancel button and
		/// the single-item check in AddSecurity.
		/// </summary>
		private int m_iNumItemsToConvert = 0;

		// Item list to mass convert
		private Items m_oItemsToMassConvert = null;

		// Word declarations
		private Dictionary<string, string> m_oKeyworkMapping;

        // Save as results
        private PbSaveAsResultEnu m_SaveAsResult;

		/// <summary>
		/// Progress dialog callback saved by PlotSheets so that each plotted message can report
		/// progress.
		/// </summary>
		private IProgressCallback m_oIProgressCallback = null;

		// Return value used by plot methods
		private int m_iRetVal = 0;
#pragma warning restore
		#endregion Member data:

		/// <summary>
		/// Registry path built from the brand's product year; GetHelpFile reads it from the local
		/// machine hive.
		/// </summary>
		public static readonly string APP_REG_KEY = $"Software\\Mirilix Software\\{UtilitiesFactory.Worker.GetBrand().ProductYear}\\Plugins\\Office";

		/// <summary>
		/// Records that analytics were started in Initialize, so QuitApp only stops a session that
		/// was opened.
		/// </summary>
		private bool openedAnalytics;

#pragma warning restore 414
		#endregion Member data:

		#region Constructor:

		/// <summary>
		/// constructor
		/// </summary>		
		public OutlookPlugin()
		{
			//App is managed by dll now so set to null
			m_oOutlookNativeDoc = null;
			// Both stay null until Initialize receives the Outlook application and builds the
			// native doc, but a Word instance is started below, so constructing the plugin
			// launches Word.
			m_oOutlookApplication = null;

			//DOC LIBRARY STARTS
			m_oPubDoc = null;
			//DOC LIBRARY ENDS

			// Folder right-clicked
			m_oRtClickSelectedFolder = null;

			// Outlook Handle
			m_oOutlookHwnd = IntPtr.Zero;

			// Initialize strings

			// Name of the PDF from the selected Folder
			m_sPDFFileName = string.Empty;

			// Name of the PDF Package output file
			m_sPDFPackageFileName = string.Empty;

			// Path of the Temp PDF Package folder
			m_sTempPDFPackageFolder = string.Empty;

			// Path of the mail item in Explorer
			m_sMailItemPath = string.Empty;

			// Name of common MultiPST root folder
			m_sMultiPstRootFolder = string.Empty;

			// Initialize bools
			m_bHasMessagesToConvert = false;
			m_bIsMassArchiving = false;
			m_bformProgressCancelClicked = false;

			// Folders selected to convert
			m_foldersToConvert = new List<string>();

			// Initialize ints
			m_iMailItemsConverted = 0;
			m_iNumItemsToConvert = 0;

			// Item list to mass convert
			m_oItemsToMassConvert = null;

			// Word declarations
			m_oWordApplication = new Word.ApplicationClass();

			// Build stuff - initialize log:
			UtilitiesFactory.Worker.OpenLog(PushbuttonPub.log, "PbPlusOutlook.log", $"{CoreLoc.Translated.SubProductOutlook} v{PushbuttonPub.Version} dll:{Version()}");

			// Add supported default word document format
			m_oKeyworkMapping = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
			// The key matches regardless of case under the current culture, so "layouts" also maps
			// to "Pages".
			m_oKeyworkMapping.Add("Layouts", "Pages");
		}
		#endregion Constructor:

		#region public declarations

		/// <summary>
		/// A new list is built on each read, so a caller that changes it does not affect later
		/// reads.
		/// </summary>
		public override List<string> BatchSupportedWhatToPlot
		{
			get
			{
				var arrRetVal = new List<string>();
				arrRetVal.Add("*Current*");
				arrRetVal.Add("All Pages");
				arrRetVal.Add("All Pages by Name");

				return arrRetVal;
			}
		}

		#endregion public declarations

		#region Private declarations

		Mirilix.Core.Utilities.Interfaces.IAnalytics _analytics => UtilitiesFactory.Worker?.GetAnalytics();

		/// <summary>
		/// Sorts in place by the OutlookSortOrderIndex setting: 0 received time, 1 sender name, 2
		/// subject, 3 recipients, 4 size; any other value keeps the selection order.
		/// OutlookSortDescending then reverses the result, so index 4 with descending puts the
		/// largest message first.
		/// </summary>
		private void SortMailItems(List<MailItem> pMailItems)
		{
			int selectedSortOrder = m_oPushbuttonPub.Plugin.GlobalConversionSettings.GetInt("OutlookSortOrderIndex");

			if (selectedSortOrder == 0)
			{
				pMailItems.Sort((m1, m2) => m1.ReceivedTime.CompareTo(m2.ReceivedTime));
			}
			else if (selectedSortOrder == 1)
			{
				pMailItems.Sort((m1, m2) => m1.SenderName.CompareTo(m2.SenderName));
			}
			else if (selectedSortOrder == 2)
			{
				pMailItems.Sort((m1, m2) => m1.Subject.CompareTo(m2.Subject));
			}
			else if (selectedSortOrder == 3)
			{
				pMailItems.Sort((m1, m2) => m1.To.CompareTo(m2.To));
			}
			else if (selectedSortOrder == 4)
			{
				pMailItems.Sort((m1, m2) => m1.Size.CompareTo(m2.Size));
			}

			bool descending = m_oPushbuttonPub.Plugin.GlobalConversionSettings.GetBool("OutlookSortDescending");
			if (descending)
			{
				pMailItems.Reverse();
			}
		}

		/// <summary>
		/// Queues the item and, for the first item only, takes its parent folder's name as the mail
		/// item path; GetInvalidPathChars keeps backslash and colon, so only the other invalid
		/// characters become spaces.
		/// </summary>
		private void UpdateMailItemPath(MailItem pMailItem, List<MailItem> pMailItems)
		{
			pMailItems.Add(pMailItem);
			if (m_sMailItemPath == string.Empty)
			{
				Outlook.Folder parentFolder = (Folder)pMailItem.Parent;
				m_sMailItemPath = parentFolder.Name;
				RemoveInvalidChars(ref m_sMailItemPath, GetInvalidPathChars());
			}
		}

		/// <summary>
		/// When the active window is an inspector showing a mail item, only that open message is
		/// queued; otherwise every mail item in the explorer selection is queued and other item
		/// types are skipped. The items are sorted before AddObject so that the output order
		/// follows the sort settings.
		/// </summary>
		private void AddSelectedExplorerItems()
		{
			List<MailItem> pMailItems = new List<MailItem>();

			Explorer activeExplorer = m_oOutlookApplication.ActiveExplorer();
			Inspector inspector = null;

			if (m_oOutlookApplication.ActiveWindow() is Inspector)
			{
				inspector = m_oOutlookApplication.ActiveWindow() as Inspector;
			}

			// Ensure the explorer is not active
			if (inspector != null && inspector.CurrentItem != null && inspector.CurrentItem is MailItem)
			{
				UpdateMailItemPath((MailItem)inspector.CurrentItem, pMailItems);
			}
			else
			{
				foreach (object oSelection in activeExplorer.Selection)
				{
					if (oSelection != null && oSelection is MailItem)
					{
						UpdateMailItemPath((MailItem)oSelection, pMailItems);
					}
				}
			}

			SortMailItems(pMailItems);
			foreach (MailItem mailItem in pMailItems)
			{
				AddObject(mailItem);
			}
		}

		/// <summary>
		/// Creates the temp package folder for mass-archive runs and clears the stored path
		/// otherwise.
		/// </summary>
		private void UpdateMassArchiveFolder()
		{
			string tempPDFPackageFolder = string.Empty;
			if (m_bIsMassArchiving)
			{
				tempPDFPackageFolder = GetTempFolder();
				if (!Directory.Exists(tempPDFPackageFolder))
				{
					Directory.CreateDirectory(tempPDFPackageFolder);
				}
			}
			else
			{
				tempPDFPackageFolder = string.Empty;
			}

			m_sTempPDFPackageFolder = tempPDFPackageFolder;
		}

		/// <summary>
		/// Converts each queued mail item into its own PDF and then packages them. The queue is
		/// copied and emptied first because ConvertToPDF works on m_oObjects, which must hold only
		/// the current item on each pass.
		/// </summary>
		private void SelectedMailItemsToPDFPackage()
		{
			// Delete the saved objects before looping through them
			var foldersAndMailItemList = (ArrayList)m_oObjects.Clone();
			m_oObjects.Clear();

			// PB-25349
			// Only build pdf documents from the mailbox item and not folder, subfolder
			// Only convert mail items. Folders would have been saved into another pdf package.
			foreach (object oObject in foldersAndMailItemList)
			{
				if (oObject != null && oObject is Outlook.MailItem)
				{
					// Test for convertable message
					m_bHasMessagesToConvert = true;
					AddObject(oObject);
					try
					{
						ConvertToPDF(m_oOutlookHwnd, null, null, null, false);
					}
					catch (Exception ex)
					{
						// Reset clears the mail item path, so it is restored here; later items and
						// PDFPackage then still use the same temp subfolder.
						PushbuttonPub.log.Err(null, null, ex);
						var mailItemPath = m_sMailItemPath;
						Reset();
						m_sMailItemPath = mailItemPath;
					}
					finally
					{
						// Delete the saved objects so only the current mail item is processed
						m_oObjects.Clear();
					}

					// Cancel stops further items, but the PDFs already written are still packaged
					// below.
					if (m_bformProgressCancelClicked)
					{
						break;
					}
				}
			}

			PDFPackage();
		}

		/// <summary>
		/// One PDF is produced when SingleDigest is set or fewer than two items are queued, and it
		/// opens in the viewer only if the save succeeded; otherwise each item becomes its own PDF
		/// inside a package. The item count is set first because progress and AddSecurity read it.
		/// </summary>
		private void ConvertMailItems()
		{
			bool bSingleDigest = m_oPushbuttonPub.Plugin.GlobalConversionSettings.GetBool("SingleDigest");
			m_iNumItemsToConvert = m_oObjects.Count;
			if (bSingleDigest || m_oObjects.Count < 2)
			{
				ConvertToPDF(m_oOutlookHwnd, null, null, null, false);

				if (m_SaveAsResult == PbSaveAsResultEnu.SaveAsSuccessful)
				{
					OpenInViewer(m_sPDFFileName);
				}
			}
			else
			{
				SelectedMailItemsToPDFPackage();
			}
		}

		/// <summary>
		/// Runs the folder conversion and packages the temp output if it succeeded. On failure, the
		/// temp subfolder named after the session's first root folder is deleted with its contents.
		/// In both cases the folder list is cleared.
		/// </summary>
		private void ConvertFolders()
		{
			if (m_foldersToConvert.Count > 0)
			{
				PushbuttonPub.log.Log("ConvertFolders", m_foldersToConvert[0]);
			}
			// False means a conversion failed, cancel was clicked, or no mail item was found.
			bool bRetVal = ConvertFolders(m_foldersToConvert, m_oOutlookHwnd);
			if (bRetVal)
			{
				PDFPackage();
			}
			else
			{
				MAPIFolder rootFolder = m_oOutlookApplication.ActiveExplorer().Session.Folders.GetFirst();
				string pdfPackageFolder = System.IO.Path.Combine(m_sTempPDFPackageFolder, rootFolder.Name);
				if (Directory.Exists(pdfPackageFolder))
				{
					Directory.Delete(pdfPackageFolder, true);
				}
			}

			m_foldersToConvert.Clear();
		}

		/// <summary>
		/// Builds the default output path through GetPDFFileName, passing the mass-archive flag so
		/// that a package is named after the Outlook folder. When PromptForFileName is set, the
		/// save-as dialog is shown with that default and the settings are reloaded from their store
		/// afterwards.
		/// </summary>
		private string GetSaveAsFilename(string pOutlookFolder)
		{
			bool useDefaultFileName = m_oGlobalConversionSettings.GetBool("PromptForFileName");
			string returnSaveAsFilename = GetPDFFileName(m_oObjects, m_bIsMassArchiving, pOutlookFolder);
			if (useDefaultFileName)
			{
				returnSaveAsFilename = m_oPubDoc.ShowSaveAsEx(m_oOutlookHwnd, returnSaveAsFilename, "Outlook.plugin", "bbforcetitle", m_oJobOpts, true);
				m_oGlobalConversionSettings.Reload();
			}

			return returnSaveAsFilename;
		}

		#endregion Private declarations

		#region Public functions

		#region GLOBAL FUNCTIONS:

		public override pbPluginType PluginType
		{
			get
			{
				return pbPluginType.Outlook;
			}
		}

		/// <summary>
		/// Converts whatever is queued in m_oObjects into m_sPDFFileName. A fresh PubDoc is created
		/// on each call, and the user-entered password is carried over from the previous one. In
		/// mass-archive runs the filename is recomputed for each item from its subject. Returns
		/// false without plotting when no filename is set.
		/// </summary>
		public override bool ConvertToPDF(IntPtr pHwnd, XmlTextWriter pXw, string pOutputPath, string pOutputFilename, bool pPromtFileName)
		{
			PushbuttonPub.log.Log(null, "ConvertToPDF");
			var pUserEnteredPassword = m_oPubDoc.UserEnteredPassword;
			m_oPubDoc = new PubDoc(null);
			m_oPubDoc.UserEnteredPassword = pUserEnteredPassword;

			if (m_bIsMassArchiving)
			{
				m_sPDFFileName = GetPDFFileName(m_oObjects, false, string.Empty);
			}

			// Do not continue if pdf filename is empty
			if (string.IsNullOrEmpty(m_sPDFFileName))
			{
				return false;
			}

			PushbuttonPub.log.Log("ConvertToPDF", m_sPDFFileName);
			PlotSheets();
			return true;
		}

		// This is required for disable user interaction. The component must be called in its own thread.
		internal void DoProcessPlotSheets(object status)
		{
			// Runs on a thread-pool thread with the progress dialog as its state. If page setup
			// fails, the dialog is ended at once so the modal wait in DoConvertToPDF returns.
			// Otherwise the dialog gets a 0 to 100 range, the conversion runs, and End in the
			// finally block closes the dialog however the conversion ended. Exceptions are logged;
			// for non-SEH exceptions Result is set to 1.
			PushbuttonPub.log.Log("DoProcessPlotSheets", "");
			bool bRetVal = m_oOutlookNativeDoc.InitPageSetup(m_oJobOpts);
			if (!bRetVal)
			{
				PushbuttonPub.log.Log(null, "Failed Initializing Page Setup");
				(status as IProgressCallback)?.End();
				return;
			}

			IProgressCallback callback = status as IProgressCallback;
			try
			{
				if (callback != null)
				{
					callback.Begin(0, 100);
				}

				callback.Result = PlotSheets(callback);
				Thread.Sleep(100);
			}
			catch (System.Runtime.InteropServices.SEHException ex)
			{
				PushbuttonPub.log.Log(null, "SEHException.ErrorCode = " + ex.ErrorCode);
				PushbuttonPub.log.Log(null, "SEHException.Message = " + ex.Message);
				PushbuttonPub.log.Log(null, "SEHException.InnerException.Message = " + ex.InnerException?.Message);
				PushbuttonPub.log.Log(null, "SEHException.InnerException.ToString() = " + ex.ToString());
				PushbuttonPub.log.Err(CLASS_NAME + "DoProcessPlotSheets", null, ex);
			}
			catch (Exception ex)
			{
				callback.Result = 1;
				PushbuttonPub.log.Err(CLASS_NAME + "DoProcessPlotSheets", null, ex);
			}
			finally
			{
				if (callback != null)
				{
					callback.End();
				}
			}
		}

		/// <summary>
		/// The callback is the progress form, and Invoke runs the conversion on the thread that
		/// owns that form, blocking this worker until it finishes. Queued folders select
		/// ConvertFolders; an empty folder list selects ConvertMailItems.
		/// </summary>
		internal int PlotSheets(IProgressCallback callback)
		{
			PushbuttonPub.log.Log("PlotSheets(IProgressCallback)", "");

			m_oIProgressCallback = callback;

			// Start processing sheets
			Form form = (Form)m_oIProgressCallback;
			MethodInvoker invoker;
			if (m_foldersToConvert.Count == 0)
			{
				// Convert queued mail items
				invoker = new MethodInvoker(ConvertMailItems);
			}
			else
			{
				// Convert selected folders
				invoker = new MethodInvoker(ConvertFolders);
			}

			form.Invoke(invoker);

			return m_iRetVal;
		}

		/// <summary>
		/// Plots the queued items with the PromptForFileName setting.
		/// </summary>
		private void PlotSheets()
		{
			PushbuttonPub.log.Log("PlotSheets()", "");

			bool bUseDefaultFileName = m_oGlobalConversionSettings.GetBool("PromptForFileName");
			DoConvertToPDF(m_oObjects, bUseDefaultFileName);
		}

		#endregion GLOBAL FUNCTIONS:

		protected override ANativeDoc CreateNativeDoc()
		{
			return new OutlookNativeDoc(this);
		}

		/// <summary>
		/// Returns the native doc built in Initialize; it is null before that call and after a
		/// busy-Word failure.
		/// </summary>
		public override ANativeDoc GetActiveDoc()
		{
			return m_oOutlookNativeDoc;
		}

		/// <summary>
		/// Reads HelpFile from APP_REG_KEY under the local machine hive. Returns an empty string
		/// when the key is missing and null when only the value is missing.
		/// </summary>
		public override string GetHelpFile()
		{
			string retHelpFile = "";
			string regKey = APP_REG_KEY;
			RegistryKey OurKey = Registry.LocalMachine.OpenSubKey(regKey);
			if (OurKey != null)
			{
				retHelpFile = (string)OurKey.GetValue("HelpFile");
				OurKey.Close();
			}

			return retHelpFile;
		}

		/// <summary>
		/// The plugin exposes no layout list for Outlook.
		/// </summary>
		public override string[] GetPlotLayoutList(ANativeDoc pNativeDoc)
		{
			return null;
		}

		public override string GetProductName()
		{
			return DEFAULT_FILE_NAME;
		}

		/// <summary>
		/// Maps Outlook's Version string to a year: "12.0" to 2007, "14.0" to 2010, "15.0" to 2013,
		/// and "16.0" to 2016 or 2019 depending on the build. Unknown versions or a failing call
		/// give 0.
		/// </summary>
		public override int GetProductYear()
		{
			int productVersionYear = 0;

			try
			{
				var x = m_oOutlookApplication.GetType().InvokeMember("Version", BindingFlags.GetProperty, null, m_oOutlookApplication, null);
				switch (x)
				{
					case "12.0":
						productVersionYear = 2007;
						break;
					case "14.0":
						productVersionYear = 2010;
						break;
					case "15.0":
						productVersionYear = 2013;
						break;
					case "16.0":
					{
						double build = (Double)m_oOutlookApplication.GetType().InvokeMember("Build", BindingFlags.GetProperty, null, m_oOutlookApplication, null);

						// Version 16.0 is split by Build: 11901 or higher reports 2019, while a
						// build of 11000 reports 2016.
						if (build >= 11901)
						{
							productVersionYear = 2019;
						}
						else
						{
							productVersionYear = 2016;
						}

						break;
					}
				}
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err(ex);
			}

			return productVersionYear;
		}

		/// <summary>
		/// Returns text such as "Outlook 16.0", or an empty string on failure; Initialize sends it
		/// to analytics when it starts the session.
		/// </summary>
		private string GetOfficeVersion()
		{
			try
			{
				string versionString = (string)m_oOutlookApplication.GetType().InvokeMember("Version", BindingFlags.GetProperty, null, m_oOutlookApplication, null);
				return GetProductName() + " " + versionString;
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err(ex);
				return string.Empty;
			}
		}

		/// <summary>
		/// Word's major version decides first: above 12 gives true and below 12 gives false. Only
		/// at 12 is Outlook's own version read; it must also have major version 12 and a fourth
		/// component of at least 6423, so "12.0.6423.1000" passes and "12.0.6211.1000" fails.
		/// </summary>
		private bool Is2007SP2OrGreater()
		{
			//va bene per outlook
			var wordVersionString = (String)m_oWordApplication.GetType().InvokeMember("Version", BindingFlags.GetProperty, null, m_oWordApplication, null);
			var arr = wordVersionString.Split('.');

			var majorVer = int.Parse(arr[0]);
			if (majorVer > 12) return true;
			if (majorVer < 12) return false;
			//majorVer == 12
			var versionString = (String)m_oOutlookApplication.GetType().InvokeMember("Version", BindingFlags.GetProperty, null, m_oOutlookApplication, null);
			var arr2 = versionString.Split('.');

			majorVer = int.Parse(arr2[0]);
			if (majorVer != 12) return false;

			var patch = int.Parse(arr2[3]);
			return (patch >= 6423);
		}

		/// <summary>
		/// Stores the Outlook app, creates the conversion settings, adds TLS 1.1 and 1.2, starts
		/// analytics, and then builds the native doc once. The native doc is initialized with a new
		/// blank document from the Word instance. If Word rejects the call with the COM error
		/// caught below, the user is told Word is busy, the native doc is dropped and false is
		/// returned, so the next Initialize tries again.
		/// </summary>
		public override bool Initialize(object pNativeApp)
		{
			m_oOutlookApplication = pNativeApp as Outlook.Application;

			m_oGlobalConversionSettings = new OutlookConversionSettings();

			try
			{
				// The |= keeps any protocols that are already enabled; a failure is logged and
				// initialization continues.
				ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("Initialize", "Unable to set TLS 1.2", ex);
			}

			_analytics.Start(new[] { new KeyValuePair<string, string>("pluginVer", GetOfficeVersion()) });
			openedAnalytics = true;

			if (m_oOutlookNativeDoc == null)
			{
				try
				{
					m_oOutlookNativeDoc = CreateNativeDoc() as OutlookNativeDoc;
					// Create temporary document
					Microsoft.Office.Interop.Word.Documents oDocs = m_oWordApplication.Documents;
					Microsoft.Office.Interop.Word.Document oWordDoc;
					object oMissing = System.Reflection.Missing.Value;
					oWordDoc = oDocs.Add(ref oMissing, ref oMissing, ref oMissing, ref oMissing);
					m_oOutlookNativeDoc.Initialize(oWordDoc);
					m_oOutlookNativeDoc.Is2007SP2OrGreater = Is2007SP2OrGreater();
				}
				catch (System.Runtime.InteropServices.COMException e) when (e.HResult == -2147418111)
				{
					MessageBox.Show(CoreLoc.Translated.ErrConversionFailedWordWasBusy);
					m_oOutlookNativeDoc = null;
					return false;
				}
			}

			return true;
		}

		public override bool InitializeNoApp()
		{
			return false;
		}

		public override string PageDescriptor
		{
			get
			{
				return "Page";
			}
		}

		/// <summary>
		/// Releases the native doc first, stops analytics only if Initialize started it, and then
		/// quits Word with false for each Quit option so nothing is saved. The cast to _Application
		/// selects the Quit method rather than the event of the same name.
		/// </summary>
		public override void QuitApp()
		{
			//Let the doc release the appication
			m_oOutlookNativeDoc.ReleaseDoc();
			Object oMissing = System.Reflection.Missing.Value;
			Object oFalse = false;
			if (openedAnalytics)
			{
				_analytics.Stop();
			}

			((Microsoft.Office.Interop.Word._Application)m_oWordApplication).Quit(ref oFalse, ref oFalse, ref oFalse);
		}

		public override void ReleaseApp()
		{
			//let the doc release the application
		}

		public override bool ResetBatchEnabled()
		{
			m_bIsBatchEnabled = false;
			return true;
		}

		public override bool SetBatchEnabled()
		{
			m_bIsBatchEnabled = true;
			return true;
		}

		/// <summary>
		/// Empty: this plugin opens no files by extension.
		/// </summary>
		public override List<string> SupportedFileExtensions
		{
			get
			{
				var arrRetVal = new List<string>();
				return arrRetVal;
			}
		}

		public override List<string> SupportedFileTypes
		{
			get
			{
				var arrRetVal = new List<string>();
				return arrRetVal;
			}
		}

		/// <summary>
		/// Assembly version of this plugin, or "No Version" if it cannot be read; the constructor
		/// also writes it into the log header.
		/// </summary>
		public override string Version()
		{
			string retVersion = "No Version";
			try
			{
				var curentAssembly = Assembly.GetExecutingAssembly();
				retVersion = curentAssembly.GetName().Version.ToString();
			}
			catch (Exception)
			{
				// Get Default Version
			}
			return retVersion;
		}

		#endregion Public functions

		#region Internal functions

		/// <summary>
		/// Trims a path longer than 230 characters by removing the excess just before the final
		/// four characters, which keeps a four-character extension. For a 240-character path, 10
		/// characters starting at index 226 are removed, leaving 230.
		/// </summary>
		private void ConstrainFilenameLength(ref string pFileName)
		{
			if (pFileName.Length > 230)
			{
				var fileIndex = pFileName.Length - 4 - (pFileName.Length - 230);
				pFileName = pFileName.Remove(fileIndex, pFileName.Length - 230);
			}
		}

		// Remove all of our invalid characters from the buffer
		// File system characters are invalid
		// Some characters still causes exceptions in Ghostscript
		private char[] GetInvalidPathChars()
		{
			// Starts from the invalid file-name set but swaps backslash and colon for '*', which
			// is itself invalid. Full paths therefore keep their drive and separators while all
			// other invalid characters are still caught.
			var index = 0;
			var invalidChars = Path.GetInvalidFileNameChars();
			foreach (char c in invalidChars)
			{
				if (c == '\\' || c == ':')
				{
					invalidChars[index] = '*';
				}

				index++;
			}

			return invalidChars;
		}

		/// <summary>
		/// Replaces each character of the set with a space, but only when at least one of them
		/// occurs; with the file-name set, "Re: Q?" becomes "Re  Q ". A name with no such character
		/// is returned unchanged.
		/// </summary>
		private void RemoveInvalidChars(ref string pFileName, char[] pInvalidChars)
		{
			var returnFileName = pFileName;
			var invalidCharIndex = pFileName.IndexOfAny(pInvalidChars);
			if (invalidCharIndex > -1)
			{
				// Replace any invalid character with an space
				int index = 0;
				foreach (char invalidChar in pInvalidChars)
				{
					returnFileName = returnFileName.Replace(pInvalidChars[index++], ' ');
				}
			}

			pFileName = returnFileName;
		}

		/// <summary>
		/// Used when the .doc save throws: the message is switched to HTML body format for the
		/// save, and its original format is put back afterwards.
		/// </summary>
		private void SaveWithHTMLBodyFormat(MailItem pMailItem, string pHTMLFileName)
		{
			var bodyOriginalFormat = pMailItem.BodyFormat;
			pMailItem.BodyFormat = Outlook.OlBodyFormat.olFormatHTML;
			pMailItem.SaveAs(pHTMLFileName, Outlook.OlSaveAsType.olHTML);
			pMailItem.BodyFormat = bodyOriginalFormat;	// restore body format
		}

		/// <summary>
		/// Applies the encryption settings to a finished single PDF. It does nothing and returns
		/// true unless fast save is on and at most one item is being converted. Returns false when
		/// the PDF cannot be opened; otherwise the PDF is saved incrementally.
		/// </summary>
		private bool AddSecurity()
		{
			// Fast Save will create the security mid processing.
			if (!m_oOutlookNativeDoc.CanFastSave || m_iNumItemsToConvert > 1)
			{
				return true;
			}

			var pdfDocuments = new Documents(null);
			var resultEnu = Documents.DocumentOpenResultEnu.FileNotAccessible;
			var doc = pdfDocuments.Open(m_sPDFFileName, out resultEnu);

			// Exit if PDF document cannot be found
			if (doc == null || resultEnu != Documents.DocumentOpenResultEnu.Success)
			{
				return false;
			}

			SetDocSecurityPrivilegeFlags(doc);
			doc.SaveAs(m_sPDFFileName, Document.SaveTypeEnum.IncrimentalUpdate, 0);
			pdfDocuments.Close(doc, false, false, false);
			return true;
		}

		/// <summary>
		/// Stamps are added afterwards only in fast-save mode and only when the native doc holds
		/// StampsEx data; otherwise DoConvertToPDF adds page stubs itself before saving.
		/// </summary>
		private bool CanAddStamps()
		{
			//alway trying to add stamps if DISABLE_FAST_SAVE is off so we don't have to block on the main thread
			return m_oOutlookNativeDoc.CanFastSave && m_oOutlookNativeDoc.GetNativeData("StampsEx") != null;
		}

		/// <summary>
		/// The page count is taken from the opened PDF and given to the native doc before
		/// DoAddPageStubs runs.
		/// </summary>
		private void AddStamps(DradeZa.Document pdfDocument)
		{
			PushbuttonPub.log.Log("AddStamps", "Begin");
			if (!CanAddStamps())
			{
				return;
			}

			PushbuttonPub.log.Log("AddStamps", "CanAddStamps");
			// Prepend/Append stamps
			m_oOutlookNativeDoc.PageCount = pdfDocument.DocCatalog.Pages.Count;
			m_oOutlookNativeDoc.DoAddPageStubs(m_oPubDoc, false);
		}

		/// <summary>
		/// Attachments are considered only for a single queued item or when SingleDigest is off.
		/// The method then returns true as soon as one mail item has attachments; items checked
		/// before that are released when ReleaseMailItems is set.
		/// </summary>
		private bool CanAddAttachments(ArrayList pMailItems)
		{
			//if the single digest is not checked and we are attaching a mail item to the current folder without the
			//single digest box being checked, then we don't need to add attachments because the email gets hyperlinked in instead.
			bool attachmentsAllowed = m_oObjects.Count == 1 || !m_oPushbuttonPub.Plugin.GlobalConversionSettings.GetBool("SingleDigest");
			if (!attachmentsAllowed)
			{
				return false;
			}

			// Exclude Attachments if Release Mail Items is set
			bool bReleaseMailItems = m_oGlobalConversionSettings.GetBool("ReleaseMailItems");
			attachmentsAllowed = false;
			MailItem mailItem = null;
			foreach (object oObject in pMailItems)
			{
				if (oObject != null && oObject is MailItem)
				{
					mailItem = oObject as MailItem;
					// Attempt to add attachments and delete the temporary file
					if (mailItem.Attachments.Count > 0)
					{
						attachmentsAllowed = true;
						break;
					}

					// Release mail item while looping through the message collection
					if (bReleaseMailItems)
					{
						Marshal.ReleaseComObject(mailItem);
					}

					mailItem = null;
				}
			}

			return attachmentsAllowed;
		}

		/// <summary>
		/// Embeds the attachments of every mail item in the list into the open PDF, using
		/// pFolderPath as scratch space.
		/// </summary>
		private void DoAddAttachments(DradeZa.Document pdfDocument, ArrayList pMailItems, string pFolderPath)
		{
			PushbuttonPub.log.Log("DoAddAttachments", "Begin");

			// Add Attachments for all mail items
			foreach (object oObject in pMailItems)
			{
				if (oObject != null && oObject is MailItem)
				{
					var mailItem = oObject as MailItem;
					AddAttachments(pdfDocument, mailItem, pFolderPath);
				}
			}
		}

		/// <summary>
		/// Only attachments stored by value are exported. Each one is saved under its bare file
		/// name in pFolderPath, embedded in the PDF, linked from the first page and then deleted.
		/// If the target file already exists on disk, that attachment is skipped; if its path would
		/// fall outside the folder, it is logged and skipped.
		/// </summary>
		private void AddAttachments(DradeZa.Document pdfDocument, MailItem pMailItem, string pFolderPath)
		{
			if (pMailItem.Attachments.Count == 0)
			{
				return;
			}
			PushbuttonPub.log.Log("AddAttachments", "Begin");

			// Export the mail attachments to the temp folder
			foreach (Attachment attachment in pMailItem.Attachments)
			{
				if (attachment.Type == Outlook.OlAttachmentType.olByValue)
				{
					string destAttachmentFilename = Path.Combine(pFolderPath, Path.GetFileName(attachment.FileName));
					if (!IsInsideFolder(pFolderPath, destAttachmentFilename))
					{
						PushbuttonPub.log.Log("AddAttachments", "Skipped attachment: " + attachment.FileName);
						continue;
					}

					// Check if file does not exist. The same attachment can be shared by multiple messages.
					if (!File.Exists(destAttachmentFilename))
					{
						attachment.SaveAsFile(destAttachmentFilename);

						// Add embedded file
						pdfDocument.DocCatalog.AddFileAttachment(destAttachmentFilename);
						AddJavaScriptHyperLink(pdfDocument, attachment.FileName);

						// Delete file
						if (File.Exists(destAttachmentFilename))
						{
							File.Delete(destAttachmentFilename);
						}
					}
				}
			}
		}

		/// <summary>
		/// Both paths are made absolute, and the folder gets exactly one trailing separator so that
		/// "C:\Temp" does not match "C:\Temp2\a.txt". The file path must start with that prefix,
		/// ignoring case, and be longer than it, so the folder itself does not count.
		/// </summary>
		private static bool IsInsideFolder(string pFolderPath, string pFilePath)
		{
			var folder = Path.GetFullPath(pFolderPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			var filePath = Path.GetFullPath(pFilePath);
			return filePath.Length > folder.Length && filePath.StartsWith(folder, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Asks the native doc where the attachment's name appears, and adds nothing when no
		/// rectangle is returned. Otherwise a hyperlink annotation over that rectangle on the first
		/// page runs JavaScript that exports the embedded file of that name.
		/// </summary>
		private void AddJavaScriptHyperLink(DradeZa.Document pdfDocDest, string attachmentFileName)
		{
			RectangleF rectangle = new RectangleF();
			var returnValue = m_oOutlookNativeDoc.GetAttachmentHyperlinkRect(attachmentFileName, ref rectangle);
			if (!returnValue)
			{
				return;
			}

			var jsAction = DradeZa.Actions.AAction.CreateAction(pdfDocDest, DradeZa.Actions.AAction.ActionTypeEnu.JavaScript) as ActionJavaScript;
			var jsActionCode = "this.exportDataObject({cName:\"" + attachmentFileName + "\", nLaunch:2 });";
			jsAction.EditJavaScriptCode(jsActionCode);

			var page = pdfDocDest.DocCatalog.Pages[0];
			var attachmentHyperlink = page.Annotations.Add(DradeZa.Annotations.AnnotationTypeEnu.Hyperlink, null) as AnnotationHyperlink;
			attachmentHyperlink.ActionClick = jsAction;
			attachmentHyperlink.RectangleF = rectangle.ToBB();
			attachmentHyperlink.Rebuild();
		}

		/// <summary>
		/// A null subject becomes the localized "no subject" text when fast save is allowed, and an
		/// empty string otherwise.
		/// </summary>
		private string GetSubject(Outlook.MailItem mailItem)
		{
			var subject = mailItem.Subject;
			if (mailItem.Subject == null)
			{
				if (CanFastSave())
				{
					subject = CoreLoc.Translated.StrNoSubject;
				}
				else
				{
					subject = string.Empty;
				}
			}

			return subject;
		}

		/// <summary>
		/// Converts each queued mail item into the shared PubDoc and the output file. Each message
		/// is saved as a temporary .doc, plotted by the native doc with its progress value and
		/// folder name, and then the .doc is deleted. After the loop, security, page stubs and the
		/// final save are applied as fast save allows, then stamps and attachments are added to the
		/// saved file and the native doc is cleared. Nothing happens when no output filename is
		/// set.
		/// </summary>
		private void DoConvertToPDF(ArrayList mailItems, bool pPromtFileName)
		{
			var outputFileName = string.Empty;
			var originalSavedFilePath = string.Empty;
			var convertSuccess = false;
			var mailItemSubject = string.Empty;
			var tempFolderPath = GetTempFolder();
			double percentComplete = 0;
			int garbageCollectionThreshold = m_oGlobalConversionSettings.GetInt("GCThreshold");

			// Exit if output filename is empty
			if (string.IsNullOrEmpty(m_sPDFFileName))
			{
				return;
			}

			PushbuttonPub.log.Log("DoConvertToPDF", m_sPDFFileName);
			//conversion section
			foreach (object oObject in mailItems)
			{
				if (oObject != null && oObject is Outlook.MailItem)
				{
					var mailItem = oObject as Outlook.MailItem;
					mailItemSubject = GetSubject(mailItem);
					PushbuttonPub.log.Log(null, "Converting mail item: " + mailItemSubject);

					// Strip illegal characters from the saved filename
					outputFileName = mailItemSubject;
					RemoveInvalidChars(ref outputFileName, Path.GetInvalidFileNameChars());

					// Save the original mail item to a Word document
					originalSavedFilePath = m_oPubDoc.GetTempPsFileName() + ".doc";
					// The temp name is capped at 230 characters with its ".doc" extension kept.
					ConstrainFilenameLength(ref originalSavedFilePath);

					// Plot the Word Doc to the PDF Doc
					try
					{
						mailItem.SaveAs(originalSavedFilePath, Outlook.OlSaveAsType.olDoc);
					}
					catch (ArgumentException ex)
					{
						SaveWithHTMLBodyFormat(mailItem, originalSavedFilePath);
					}

					string convertedFilename = m_oPubDoc.GetTempPsFileName() + ".ps";

					// Progress is the share already converted, with a floor of 1: with 3 of 10
					// done it is 30, and the first item shows 1 rather than 0.
					percentComplete = Math.Max(100.0 * m_iMailItemsConverted / m_iNumItemsToConvert, 1);
					// The last segment of the mail item path plus a trailing backslash, so
					// "Mailbox\Inbox" gives "Inbox\"; an empty path passes an empty string.
					var fileName = Path.GetFileName((m_sMailItemPath));

					if (!string.IsNullOrEmpty(fileName))
					{
						fileName += "\\";
					}

					// Exceptions are handled within the method. Otherwise a false negative can result
					try
					{
						m_oOutlookNativeDoc.PlotLayoutToPubDocOutlook(
							m_oPubDoc, 
							originalSavedFilePath, 
							convertedFilename, 
							m_sPDFFileName, 
							mailItem, 
							m_oJobOpts,
							m_oWordApplication, 
							false, 
							m_oIProgressCallback, 
							percentComplete, 
							fileName);
					}
					catch (Exception ex)
					{
						_analytics?.HandledException(ex, "Error creating PDF from Outlook");
						PushbuttonPub.log.Err(null, null, ex);
					}

					// Counts attempts, including items whose plot threw, so progress keeps moving.
					m_iMailItemsConverted++;

					// Garbage collection hack
					if (garbageCollectionThreshold > 0 && m_iMailItemsConverted % garbageCollectionThreshold == 0)
					{
						// With a GCThreshold of 50, finalizers and a collection run after items
						// 50, 100 and 150; zero or a negative value turns this off.
						GC.WaitForPendingFinalizers();
						GC.Collect();
					}

					// Remove the temporary files
					try
					{
						if (File.Exists(originalSavedFilePath))
						{
							File.Delete(originalSavedFilePath);
						}
					}
					catch (Exception ex)
					{
						// Do nothing
					}

					// Mass archiving ignores cancel here; its outer loops check the flag between
					// items instead.
					if (!m_bIsMassArchiving && m_bformProgressCancelClicked)
					{
						break;
					}
				}
			}

			//make sure any remaining operations that are not single session converted get converted and stamps are added if necessary.
			//single session converted fast save files will get converted in one of the those two blocks on the next try.
			AddSecurity();
			// Without fast save, the page stubs and the final save both happen here; in fast-save
			// mode this method does neither.
			if (!m_oOutlookNativeDoc.CanFastSave)
			{
				m_oOutlookNativeDoc.DoAddPageStubs(m_oPubDoc, false);
            }

			if (!m_oOutlookNativeDoc.CanFastSave && !string.IsNullOrEmpty(m_sPDFFileName))
			{
				SaveAs(m_sPDFFileName);
			}

			// Perform AddStampsAndAttachments as a separate step after ConvertToPDF
			AddStampsAndAttachments(mailItems, tempFolderPath);
			// Clears the native doc so that the next conversion starts empty.
			m_oOutlookNativeDoc.Clear();
		}

		/// <summary>
		/// Reopens the saved PDF only when stamps or attachments apply, adds both, and saves it
		/// incrementally. Returns quietly if the file cannot be opened.
		/// </summary>
		private void AddStampsAndAttachments(ArrayList pMailItems, string pFolderPath)
		{
			PushbuttonPub.log.Log("AddStampsAndAttachments", "Begin");
			if (!CanAddStamps() && !CanAddAttachments(pMailItems))
			{
				return;
			}
			PushbuttonPub.log.Log("AddStampsAndAttachments", "Can AddStampsAndAttachments");

			var pdfDocuments = new Documents(null);
			var resultEnu = Documents.DocumentOpenResultEnu.FileNotAccessible;
			var doc = pdfDocuments.Open(m_sPDFFileName, out resultEnu);

			// Exit if PDF document cannot be found
			if (doc == null || resultEnu != Documents.DocumentOpenResultEnu.Success)
			{
				return;
			}

			AddStamps(doc);
			DoAddAttachments(doc, pMailItems, pFolderPath);

			doc.SaveAs(m_sPDFFileName, Document.SaveTypeEnum.IncrimentalUpdate, 0);
			pdfDocuments.Close(doc, false, false, false);
		}

		/// <summary>
		/// Cleans a path in two parts: the part up to the last backslash against invalid path
		/// characters, and the rest against invalid file-name characters. A value with no backslash
		/// is returned unchanged; "Mailbox\Re: a?" becomes "Mailbox\Re  a ".
		/// </summary>
		private void DoRemoveInvalidChars(ref string pPath)
		{
			var invalidPath = pPath;
			var index = invalidPath.LastIndexOf(@"\");
			if (index < 0)
			{
				return;
			}

			var newPath = invalidPath.Substring(0, index) + @"\";
			// Remove the invalid folder path characters
			RemoveInvalidChars(ref newPath, Path.GetInvalidPathChars());

			// Remove the invalid file name characters
			var startIndex = index + 1;
			var length = invalidPath.Length - index - 1;
			if (startIndex < invalidPath.Length && length > 0)
			{
				var fileName = invalidPath.Substring(startIndex, length);
				RemoveInvalidChars(ref fileName, Path.GetInvalidFileNameChars());
				newPath += fileName;
			}

			pPath = newPath;
		}

		/// <summary>
		/// Picks the folder first. In mass-archive item naming it is the temp package folder plus
		/// the mail item path; otherwise UseLastFolder chooses it ("0" Documents, "1" LastFolder,
		/// "2" ProjectsFolder), with Documents as the fallback when the result is empty. Several
		/// items, or pUseDefaultFileName, name the file after the cleaned Outlook folder, or
		/// "Outlook" when none is given. A single item is named after its cleaned subject, capped
		/// and made unique. The extension comes from DefaultFileType.
		/// </summary>
		private string GetPDFFileName(ArrayList pMailItems, bool pUseDefaultFileName, string pOutlookFolder)
		{
			var saveFolderPath = string.Empty;
			var customFolderPath = m_oGlobalConversionSettings.GetString("UseLastFolder");

			// Is mass archive selected
			if (m_bIsMassArchiving && !pUseDefaultFileName)
			{
				// Per-message PDFs go into the temp folder, under a subfolder that mirrors the
				// Outlook path.
				saveFolderPath = Path.Combine(m_sTempPDFPackageFolder, m_sMailItemPath);
			}
			else if (customFolderPath == "0")
			{
				saveFolderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
			}
			else if (customFolderPath == "1")
			{
				saveFolderPath = m_oGlobalConversionSettings.GetString("LastFolder");
			}
			else if (customFolderPath == "2")
			{
				saveFolderPath = m_oGlobalConversionSettings.GetString("ProjectsFolder");
			}

			// Default to personal folder, if the path is empty
			if (saveFolderPath.Length == 0)
			{
				saveFolderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
			}

			var docExtension = m_oGlobalConversionSettings.GetString("DefaultFileType");
			// The single-bar | evaluates both sides, but with two bools it gives the same result
			// as ||.
			if (pMailItems.Count > 1 | pUseDefaultFileName)
			{
				// Just use the product name for the file name
				var pOutlookFolderWithoutInvalidChars = pOutlookFolder;
				DoRemoveInvalidChars(ref pOutlookFolderWithoutInvalidChars);
				var defaultFileName = pOutlookFolder == string.Empty ? DEFAULT_FILE_NAME : pOutlookFolderWithoutInvalidChars;
				saveFolderPath += "\\" + defaultFileName + docExtension;
			}
			else
			{
				// Get the filename from the first mail item
				try
				{
					var oMail = pMailItems[0] as MailItem;
					if (oMail != null)
					{
						var subject = GetSubject(oMail);
						RemoveInvalidChars(ref subject, Path.GetInvalidFileNameChars());
						saveFolderPath += "\\" + subject + docExtension;
						RemoveInvalidChars(ref saveFolderPath, GetInvalidPathChars());
						ConstrainFilenameLength(ref saveFolderPath);
						// Ties are broken only in mass archiving, where two messages with equal
						// subjects would otherwise get the same path.
						BreakFilenameTies(ref saveFolderPath);
					}
				}
				catch
				{
					// Any failure, such as an empty list making index 0 invalid, yields an empty
					// name, which the callers treat as nothing to convert.
					return string.Empty;
				}
			}

			return saveFolderPath;
		}

		/// <summary>
		/// In mass archiving only, appends "(n)" until the name is free: if "Hi.pdf" and
		/// "Hi(1).pdf" exist, the result is "Hi(2).pdf". When the first name is free, the path is
		/// left untouched.
		/// </summary>
		private void BreakFilenameTies(ref string pFilePath)
		{
			if (!m_bIsMassArchiving)
			{
				return;
			}

			var uniquePath = pFilePath;
			var pathInfo = new FileInfo(pFilePath);
			var fileNoExtension = Path.GetFileNameWithoutExtension(pFilePath);
			var directory = pathInfo.DirectoryName;
			int tieBreaker = 0;

			// Test for existing filename. If the file exists, tack on an index to the existing file
			// For example: test.pdf, test(1).pdf, test(2).pdf
			while (pathInfo.Exists)
			{
				var extension = pathInfo.Extension;
				var tempPath = fileNoExtension + "(" + (++tieBreaker).ToString() + ")";
				uniquePath = Path.Combine(directory, tempPath + extension);
				pathInfo = new FileInfo(uniquePath);
				tempPath = string.Empty;
			}

			if (tieBreaker > 0)
			{
				pFilePath = uniquePath;
			}
		}

		/// <summary>
		/// Saves the PubDoc to the given file without appending. A cancel button is shown for
		/// multi-item runs, and the last flag is true when this is not a mass-archive run. Cancel
		/// and a missing viewer are checked first, each with its own handling. Any other negative
		/// result is logged with the converter's error and offers to show the log, while success
		/// runs OnSaveAsEndStub.
		/// </summary>
		private void SaveAs(string pPdfFileName)
		{
			m_SaveAsResult = PbSaveAsResultEnu.StartValue;
			if (!string.IsNullOrEmpty(pPdfFileName))
			{
				bool bAppend = (!m_bIsMassArchiving && !m_bformProgressCancelClicked);
                bAppend = false;

				bool bShowCancel = m_iNumItemsToConvert > 1;

                m_SaveAsResult = m_oPubDoc.SaveAsEx(m_oOutlookHwnd, pPdfFileName, "Outlook.plugin", bShowCancel, bAppend, !m_bIsMassArchiving);
			}

			if (m_SaveAsResult == PbSaveAsResultEnu.UserCancel)
			{
				PushbuttonPub.log.Log("", "User Cancelled");
				return;
			}

			if (m_SaveAsResult == PbSaveAsResultEnu.ViewerNotInstalled)
			{
				PushbuttonPub.log.Err(null, "Reader Not Installed", null);
				var sMsg = string.Format(CoreLoc.Translated.MSG_ERR_READER_NOT_INSTALLED, Path.GetExtension(pPdfFileName));
				PushbuttonPub.MsgBox(Hwnd, sMsg);
				return;
			}

			if (m_SaveAsResult < 0)
			{
				PushbuttonPub.log.Err(null, "ERROR SAVING OUTPUT FILE: " + (int)m_SaveAsResult + " : " + m_SaveAsResult.ToString() + ", " + m_oPubDoc.ConverterErrorDescription, null);
				var sMsg = string.Format(CoreLoc.Translated.MSG_ERR_UNKNOWN_ERROR_PbPlusforOutlookPlugin, string.Format(CoreLoc.Translated.ErrorUnknown, CoreLoc.Translated.SupportEmail));

				if (PushbuttonPub.MsgBox(Hwnd, sMsg) == DialogResult.Yes)
				{
					PushbuttonPub.ShowLog();
				}
			}
			else
			{
				OnSaveAsEndStub(pPdfFileName);
				PushbuttonPub.log.Log(null, "OUTPUT FILE SAVED");
			}
		}

		/// <summary>
		/// Uses the product temp folder under local application data when it exists, and local
		/// application data itself otherwise; both paths end in a backslash.
		/// </summary>
		private string GetTempFolder()
		{
			// Outlook uses the local application data folder for temporary data
			var tempFolder = Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + "\\";
			var tempFolderPath = tempFolder + TEMP_FOLDER;
			return Directory.Exists(tempFolderPath) ? tempFolderPath : tempFolder;
		}

		#endregion Internal functions

		#region Events

		public override bool VisibleGetPoint
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Normalizes numeric text boxes. For a PushbuttonTextBox, a parsable value is rewritten in
		/// standard form and stored in Data, and anything unparsable becomes "0" with 0.0 in Data.
		/// A plain TextBox is only reset on failure and otherwise keeps its text.
		/// </summary>
		public override void OnTextFormat(object sender)
		{
			if (sender is PushbuttonTextBox)
			{
				PushbuttonTextBox buttonTextBox = (PushbuttonTextBox)sender;
				try
				{
					double testDouble = double.Parse(buttonTextBox.Text);
					buttonTextBox.Text = testDouble.ToString();
					buttonTextBox.Data = testDouble;
				}
				catch (Exception excep)
				{
					buttonTextBox.Text = "0";
					buttonTextBox.Data = 0.0;
				}
			}
			else if (sender is TextBox)
			{
				TextBox textBox = (TextBox)sender;
				try
				{
					double testDouble = double.Parse(textBox.Text);
				}
				catch (Exception excep)
				{
					textBox.Text = "0";
				}
			}
		}

		/// <summary>
		/// Mass-archive loop for one folder. It derives the mail item path from the folder path,
		/// adding the multi-PST root in front when one is set, and then converts each mail item to
		/// its own PDF in turn, clearing the queue after each. Returns false when a conversion
		/// fails or cancel is clicked, which stops the callers' folder walk.
		/// </summary>
		private bool GetMailItems(Items pItems, string pFolderPath, IntPtr pHwnd)
		{
			PushbuttonPub.log.Log("GetMailItems", pFolderPath);
			var returnValue = true;
			bool bReleaseMailItems = m_oGlobalConversionSettings.GetBool("ReleaseMailItems");

            // Removes the leading double backslash of an Outlook folder path, so "\\Mailbox\Inbox"
            // becomes "Mailbox\Inbox".
            m_sMailItemPath = pFolderPath.Replace(@"\\", string.Empty);

			// MultiPST: Remove Root Folder when merge all PST option is No and the PST files name are
			// different
			if (m_sMultiPstRootFolder != string.Empty)
            {
				m_sMailItemPath = m_sMultiPstRootFolder + "\\" + m_sMailItemPath;
			}

			// NOTE: Hack to remove invalid chars
			DoRemoveInvalidChars(ref m_sMailItemPath);
			var message = "MailItemPath = " + m_sMailItemPath;
			PushbuttonPub.log.Log("GetMailItems", message);

			// This progress count includes non-mail items, which are logged and skipped below.
			m_iNumItemsToConvert = pItems.Count;
			m_oItemsToMassConvert = pItems;
			MailItem mailItem = null;

			// Attempt to convert every message
            foreach (object mailObject in pItems)
			{
				if (mailObject == null)
				{
					PushbuttonPub.log.Log("GetMailItems", "mailItem is null");
				}

				if (mailObject != null && mailObject is MailItem)
				{
					PushbuttonPub.log.Log("GetMailItems", "item is MailItem");
					mailItem = mailObject as MailItem;
					m_bHasMessagesToConvert = true;
					PushbuttonPub.log.Log("GetMailItems", "AddObject item");
					AddObject(mailObject);
					// Each item is converted alone, so ConvertToPDF recomputes the filename from
					// this item's subject inside the temp package folder.
					returnValue = ConvertToPDF(pHwnd, null, null, null, false);
					// Release mail item while looping through the message collection
					if (bReleaseMailItems)
					{
						Marshal.ReleaseComObject(mailItem);
					}

					mailItem = null;
					m_oObjects.Clear();

					// Exit the operation if the call is not successful
					if (returnValue)
					{
						// Even after a successful item, a clicked cancel ends the loop.
						returnValue = !m_bformProgressCancelClicked;
					}

					if (!returnValue)
						break;
				}
				 else
				{
					PushbuttonPub.log.Log("GetMailItems", "item is not MailItem");
				}
			}

			return returnValue;
		}

		/// <summary>
		/// Depth-first: the folder's own items come first, then each subfolder recursively,
		/// stopping at the first false. A null folder counts as success.
		/// </summary>
		private bool GetMailItemsFromRightClickFolder(Folder pFolder, IntPtr pHwnd)
		{
			PushbuttonPub.log.Log("GetMailItemsFromRightClickFolder", "Begin");
			var returnValue = true;

			if (pFolder == null)
			{
				return true;
			}

			// Get the mail items from the top-level folder
			returnValue = GetMailItems(pFolder.Items, pFolder.FolderPath, pHwnd);
			if (!returnValue)
			{
				return false;
			}

			// Get all mail items from subfolders
            foreach(Folder subFolder in pFolder.Folders)
			{
				returnValue = GetMailItemsFromRightClickFolder(subFolder, pHwnd);
				if (!returnValue)
				{
					break;
				}
			}

			bool bReleaseMailItems = m_oGlobalConversionSettings.GetBool("ReleaseMailItems");
			if (bReleaseMailItems)
			{
				Marshal.ReleaseComObject(pFolder);
			}

			return returnValue;
		}

		/// <summary>
		/// Walks the whole folder tree and converts only mail folders whose full path is in the
		/// selection. It still descends into every subfolder, so selected folders below unselected
		/// ones are found. Stops on the first false from either step.
		/// </summary>
		private bool GetMailItemsFromSelectedFolders(Folders pOutlookFolders, List<string> pFoldersToConvert, IntPtr pHwnd)
		{
			PushbuttonPub.log.Log("GetMailItemsFromSelectedFolders", "Begin");
			var returnValue = true;

            //iterate over all folders
            foreach (Folder outlookFolder in pOutlookFolders)
            {
                if (outlookFolder == null)
                {
                    PushbuttonPub.log.Log(null, "outlookFolder is null");
                    continue;
                }

                if (outlookFolder.FullFolderPath == null)
                {
                    PushbuttonPub.log.Log(null, "outlookFolder.FullFolderPath is null");
                }

                // FullFolderPath must match an entry in the selected list exactly.
                if (outlookFolder.DefaultItemType == OlItemType.olMailItem && pFoldersToConvert.Contains(outlookFolder.FullFolderPath))
                {
                    var oItems = outlookFolder.Items;
                    if (oItems == null)
                    {
                        PushbuttonPub.log.Log(null, "outlookFolder.Items is null");
                    }
                    PushbuttonPub.log.Log("GetMailItemsFromSelectedFolders", outlookFolder.FolderPath);

                    returnValue = GetMailItems(oItems, outlookFolder.FolderPath, pHwnd);
                    if (!returnValue)
                    {
                        break;
                    }
                }

                returnValue = GetMailItemsFromSelectedFolders(outlookFolder.Folders, pFoldersToConvert, pHwnd);
                if (!returnValue)
                {
                    break;
                }

                bool bReleaseMailItems = m_oGlobalConversionSettings.GetBool("ReleaseMailItems");
                if (bReleaseMailItems)
                {
                    Marshal.ReleaseComObject(outlookFolder);
                }
            }

			return returnValue;
		}

		/// <summary>
		/// Converts folders to a list of PDFs
		/// </summary>
		/// <returns>TRUE/FALSE can return without a message</returns>
		public bool ConvertFolders(List<string> pFoldersToConvert, System.IntPtr pHwnd)
		{
			// A right-clicked folder takes priority over the selected list and is cleared after
			// use. The null checks above only log. When the walk found no mail item, the user is
			// told and false is returned even if the walk itself succeeded.
			PushbuttonPub.log.Log("ConvertFolders(List, IntPtr)", "");

			if (pFoldersToConvert == null)
			{
				PushbuttonPub.log.Log(null, "FoldersToConvert is null.");
			}

			// Test for convertable messages
			m_bHasMessagesToConvert = false;

			if (m_oOutlookApplication == null)
			{
				PushbuttonPub.log.Log(null, "OutlookApplication is null.");
			}

			Outlook.Explorer explorer = m_oOutlookApplication.ActiveExplorer();
			if (explorer == null)
			{
				PushbuttonPub.log.Log(null, "ActiveExplorer is null.");
			}

			if (explorer.Session == null)
			{
				PushbuttonPub.log.Log(null, "explorer.Session is null.");
			}

			if (explorer.Session.Folders == null)
			{
				PushbuttonPub.log.Log(null, "explorer.Session.Folders is null.");
			}

			// The PDF document returns null if there are errors
			var bResultSuccess = false;

			if (m_oRtClickSelectedFolder != null)
			{
				bResultSuccess = GetMailItemsFromRightClickFolder(m_oRtClickSelectedFolder, pHwnd);
				m_oRtClickSelectedFolder = null;
			}
			else
			{
				bResultSuccess = GetMailItemsFromSelectedFolders(explorer.Session.Folders, pFoldersToConvert, pHwnd);
			}

			if (!m_bHasMessagesToConvert)
			{
				bResultSuccess = false;
				MessageBox.Show(CoreLoc.Translated.ErrNoMessagesSelected);
			}

			return bResultSuccess;
		}

		/// <summary>
		/// Prepares a run: empties the queue, stores the owner window, makes a fresh PubDoc and a
		/// copy of the job options, and sets the mass-archive flag and its temp folder. It then
		/// checks workstation registration and returns that result, so callers stop on false.
		/// </summary>
		private bool Init(IntPtr pHwnd, bool pIsMassArchiving)
		{
			m_oObjects.Clear();
			m_oOutlookHwnd = pHwnd;
			m_oPubDoc = new PubDoc(null);
			m_oJobOpts = m_oGlobalConversionSettings.GetJobOptsCopy();
			m_bIsMassArchiving = pIsMassArchiving;

			UpdateMassArchiveFolder();

			// AUTHORIZATION: Add product workstation authorization
			var bResult = PushbuttonPub.ShowRegister(pHwnd, PluginType, false, CoreLoc.Translated.SubProductOutlook);

			if (!bResult)
			{
				PushbuttonPub.log.Log(null, "Failed Registration Check");
			}

			return bResult;
		}

		/// <summary>
		/// FastSave off gives false and mass archiving gives true; otherwise SingleDigest must be
		/// off and AppendMode must be in overwrite mode.
		/// </summary>
		private bool CanFastSave()
		{
			// We can only save one at a time when append mode is on, the fast save setting is true, and the single session convert is false.
			// Always save one file at a time if we are mass archiving
			var bCanFastSave = m_oGlobalConversionSettings.GetBool("FastSave");
			if (!bCanFastSave)
			{
				return false;
			}

			// Ignore settings becasue of mass convert
			if (m_bIsMassArchiving)
			{
				return true;
			}

			var bSingleDigest = m_oPushbuttonPub.Plugin.GlobalConversionSettings.GetBool("SingleDigest");
			bCanFastSave = !bSingleDigest && this.IsOverwriteMode();
			return bCanFastSave;
		}

		/// <summary>
		/// Any failure is logged, reported to analytics and followed by Reset; the PubDoc's
		/// post-process data is cleared in every case.
		/// </summary>
		private void TryConvertToPDF(IntPtr pHwnd)
		{
			try
			{
				DoConvertToPDF(pHwnd);
			}
			catch(Exception ex)
			{
				_analytics?.HandledException(ex, "Error creating PDF from Outlook");
				PushbuttonPub.log.Err(null, null, ex);
				Reset();
			}
			finally
			{
				m_oPubDoc?.ClearPostProcessData();
			}
		}

		/// <summary>
		/// Sets fast save and single digest on the native doc; single digest also needs more than
		/// one queued item. The progress dialog is shown modally while DoProcessPlotSheets runs on
		/// the thread pool, so this call returns only after that method ends the dialog. The last
		/// folder is then stored and the state is reset.
		/// </summary>
		private void DoConvertToPDF(IntPtr pHwnd)
		{
			_analytics?.EventTrack(Mirilix.Core.Analytics.AnalyticsCategory.OfficeOutlook, "ConvertToPDF");
			// Add the member settings in the conversion data

			// Do not allow fast save when the CanFastSave returns false
			m_oOutlookNativeDoc.CanFastSave = CanFastSave();
			m_oOutlookNativeDoc.IsSingleDigest = m_oObjects.Count > 1 && m_oPushbuttonPub.Plugin.GlobalConversionSettings.GetBool("SingleDigest");
			FormProgress progressDialog = new FormProgress(CoreLoc.Translated.ProgressPlotProgress);
			progressDialog.AutoEllipsis = true;
			progressDialog.EnableTimer = false;

			progressDialog.AddCancelHandler(new EventHandler(formProgressCancelButton_Click));
			// The dialog is passed as the work item's state, so the worker can report progress to
			// it and end it.
			ThreadPool.QueueUserWorkItem(DoProcessPlotSheets, progressDialog);
            progressDialog.ShowDialog(new WinWrapper(pHwnd));

			// Store the latest folder after the conversion process.
			UpdateLastFolder();
			Reset();
		}

		/// <summary>
		/// Stores the directory of the package in mass-archive runs, or of the single PDF
		/// otherwise, as LastFolder.
		/// </summary>
		private void UpdateLastFolder()
		{
			string savedFilename = m_bIsMassArchiving ? m_sPDFPackageFileName : m_sPDFFileName;
			m_oGlobalConversionSettings.SetString("LastFolder", Path.GetDirectoryName(savedFilename));
			m_oGlobalConversionSettings.Update();
		}

		/// <summary>
		/// Mass archiving cannot append to an existing package: in append mode with an existing
		/// package file, the user gets an error and false is returned.
		/// </summary>
		private bool TestAppendFromPDFPackage()
		{
			// Issue an error messages if Mass Archive/Append mode/From PDF Package
			var result = true;
			if (m_bIsMassArchiving && !IsNewPDFPackage())
			{
				MessageBox.Show(CoreLoc.Translated.ErrAppendFromPDFPackage, CoreLoc.Translated.ErrAppendPrepend, MessageBoxButtons.OK, MessageBoxIcon.Error);
				result = false;
			}

			return result;
		}

		/// <summary>
		/// Stores the chosen name in the package field or the single-file field, depending on the
		/// mode; returns false when the name comes back empty.
		/// </summary>
		private bool UpdateTargetFileName(string pOutlookFolderName)
		{
			bool bRetVal = false;

			// Get the default saved filename
			if (m_bIsMassArchiving)
			{
				m_sPDFPackageFileName = GetSaveAsFilename(pOutlookFolderName);
				bRetVal = !string.IsNullOrEmpty(m_sPDFPackageFileName);
			}
			else
			{
				m_sPDFFileName = GetSaveAsFilename(pOutlookFolderName);
				bRetVal = !string.IsNullOrEmpty(m_sPDFFileName);
			}

			return bRetVal;
		}

		/// <summary>
		/// Only runs in mass-archive runs. Each selected path loses its leading double backslash
		/// and is cut at its first segment. For example, "\\Archive\Inbox" and "\\Personal\Sent"
		/// give different roots, so the common root becomes "Outlook". Paths that share one root
		/// leave it empty.
		/// </summary>
		private void UpdateMultiPstRootFolder()
		{
			m_sMultiPstRootFolder = string.Empty;
			if (!m_bIsMassArchiving)
			{
				return;
			}

			int i = 0;
			var itemFolder = string.Empty;
			var lastFolder = string.Empty;
			var folderPath = m_sMailItemPath.Substring(0, i);
			foreach (string mailItemFolder in m_foldersToConvert)
			{
				itemFolder = mailItemFolder.Replace(@"\\", string.Empty);
				i = itemFolder.IndexOf("\\");
				if (i > -1)
				{
					itemFolder = itemFolder.Substring(0, i);
				}

				if (lastFolder == String.Empty)
				{
					lastFolder = itemFolder;
				}
				else if (itemFolder != lastFolder)
				{
					m_sMultiPstRootFolder = DEFAULT_FILE_NAME;
					return;
				}
			}
		}

		// Convert the list of folders
		public override bool ConvertToPDF(IntPtr pHwnd, string[] pSelectedLayouts)
		{
			// A queued object here is taken as the right-clicked folder and removed from the
			// queue, so ConvertFolders walks it instead of the selected list.
			if (m_oObjects.Count > 0)
			{
				List<Folder> selectedFolders = new List<Folder>();
				m_oRtClickSelectedFolder = (Folder)m_oObjects[0];
				m_oObjects.Clear();
			}

			PushbuttonPub.log.Log(null, "ConvertToPDF");

			// Initialize
			if (!Init(pHwnd, true))
			{
				return false;
			}

			// Update the output filename
			PushbuttonPub.log.Log("ConvertToPDF", m_sString);
			// The package is named through GetSaveAsFilename from m_sString; an empty result ends
			// the call.
			m_sPDFPackageFileName = GetSaveAsFilename(m_sString);
			if (string.IsNullOrEmpty(m_sPDFPackageFileName))
			{
				return false;
			}

			var message = "PDFPackageFileName = " + m_sPDFPackageFileName;
			PushbuttonPub.log.Log("ConvertToPDF", message);

			// Store the outlook folders selected from the tree
			m_foldersToConvert = new List<string>(pSelectedLayouts);

			// Multi-PST can have all same root folder names
			UpdateMultiPstRootFolder();

			// Alert the user for trying to append when in mass archive mode
			if (!TestAppendFromPDFPackage())
			{
				return false;
			}

			// Convert the selected folders into PDFs
			TryConvertToPDF(pHwnd);
			return true;
		}

		/// <summary>
		/// Converts the explorer selection or an open message. Init, queueing, naming and the
		/// append check must all pass before conversion starts, and a failure after Init calls
		/// Reset.
		/// </summary>
		public override bool ConvertToPDF(IntPtr pHwnd)
		{
			//set up variables
			var bSingleDigest = m_oPushbuttonPub.Plugin.GlobalConversionSettings.GetBool("SingleDigest");

			//use currentFolder if the fast save mechanism is in use, else use the explorer
			var explorer = m_oOutlookApplication.ActiveExplorer();
			// Three selected messages with SingleDigest off make a mass-archive package; one
			// message, or SingleDigest on, gives a single PDF.
			var useCurrentFolder = !bSingleDigest && explorer != null && explorer.Selection.Count > 1;

			if (!Init(pHwnd, useCurrentFolder))
			{
				return false;
			}

			AddSelectedExplorerItems(); // adds explorer.Selection (mailboxes, mailItems, MailFolders)

			// The current explorer folder's name is the default package or file name.
			if (!UpdateTargetFileName(explorer?.CurrentFolder.Name))
			{
				Reset();
				return false;
			}

			if (!TestAppendFromPDFPackage())
			{
				Reset();
				return false;
			}

			// Save the PDF 
			TryConvertToPDF(pHwnd);
			return true;
		}

		/// <summary>
		/// Opens the file by starting a process on its path, unless OpenInViewer is "0" in the
		/// plugin's user key; a missing key or value keeps the default of opening.
		/// </summary>
		private void OpenInViewer(string pdfPackageFileName)
		{
			bool bOpenInViewer = true;

			RegistryKey encryptKey = Registry.CurrentUser.OpenSubKey("Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Brewery\\V45\\" + "Outlook.plugin");
			if (encryptKey != null)
			{
				var chkValue = (string)encryptKey.GetValue("OpenInViewer", "1");
				bOpenInViewer = chkValue != "0";
				encryptKey.Close();
			}

			if (bOpenInViewer)
			{
				System.Diagnostics.Process pdfPackageFile = new System.Diagnostics.Process();
				pdfPackageFile.StartInfo.FileName = pdfPackageFileName;
				pdfPackageFile.Start();
			}
		}

		/// <summary>
		/// AppendMode "0", or no AppendMode value, means overwrite. CreateSubKey creates the key
		/// when it is missing, so the lookup does not fail on a fresh profile.
		/// </summary>
		private bool IsOverwriteMode()
		{
			string chkValue = "0";
			RegistryKey pdfKey = Registry.CurrentUser.CreateSubKey("Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Brewery\\V45\\" + "Outlook.plugin");
			if (pdfKey != null)
			{
				chkValue = (string)pdfKey.GetValue("AppendMode", "0");
				pdfKey.Close();
			}

			return chkValue == "0" ? true : false;
		}

		/// <summary>
		/// A new package is made when overwriting, or when the package file does not exist yet.
		/// </summary>
		private bool IsNewPDFPackage()
		{
			bool isNewPDFPackage = IsOverwriteMode() || !File.Exists(m_sPDFPackageFileName);
			return isNewPDFPackage;
		}

		/// <summary>
		/// New packages are created in memory; otherwise the existing package file is opened so
		/// folders can be added to it.
		/// </summary>
		private DradeZa.Document GetPackageDoc(Documents pDocuments, bool pIsNewPDFPackage)
		{
			DradeZa.Document packageDoc = null;
			if (pIsNewPDFPackage)
			{
				packageDoc = pDocuments.CreateNewPackage();
			}
			else
			{
				Documents.DocumentOpenResultEnu resultEnu = Documents.DocumentOpenResultEnu.FileNotAccessible;
				packageDoc = pDocuments.Open(m_sPDFPackageFileName, true, out resultEnu, null, default(CancellationToken), true, false);
			}

			return packageDoc;
		}

		/// <summary>
		/// Adds permissions to pPrivilegesFlags from registry values, each of which is on when it
		/// is not "0". PrintQuality works the other way: "0", together with printing enabled, adds
		/// high-quality printing. Modify also adds commenting, and Sign adds form filling.
		/// </summary>
		private void UpdatePrivilegesFlags(RegistryKey pEncryptKey, ref PrivilegesFlags pPrivilegesFlags)
		{
			bool bEnablePrinting = ((string)pEncryptKey.GetValue("EnablePrinting", "0") != "0") ? true : false;
			bool bPrintingQuality = ((string)pEncryptKey.GetValue("PrintQuality", "0") == "0") ? true : false;
			bool bModify = ((string)pEncryptKey.GetValue("Modify", "0") != "0") ? true : false;
			bool bAnnotation = ((string)pEncryptKey.GetValue("Annotations", "0") != "0") ? true : false;
			bool bSigning = ((string)pEncryptKey.GetValue("Sign", "0") != "0") ? true : false;
			bool bAssembly = ((string)pEncryptKey.GetValue("Insert", "0") != "0") ? true : false;
			bool bExtract = ((string)pEncryptKey.GetValue("Copy", "0") != "0") ? true : false;
			bool bExtractAccessible = ((string)pEncryptKey.GetValue("CopyForAccess", "0") != "0") ? true : false;

			if (bExtract)
			{
				pPrivilegesFlags |= PrivilegesFlags.CopyFrom;
			}

			if (bExtractAccessible)
			{
				pPrivilegesFlags |= PrivilegesFlags.CopyFromWAccess;
			}

			if (bEnablePrinting)
			{
				pPrivilegesFlags |= PrivilegesFlags.PrintDoc;
			}

			if (bEnablePrinting & bPrintingQuality)
			{
				pPrivilegesFlags |= PrivilegesFlags.PrintDoc | PrivilegesFlags.PrintDocHigh;
			}

			if (bModify)
			{
				pPrivilegesFlags |= PrivilegesFlags.ModifyDoc | PrivilegesFlags.Commenting;
			}

			if (bAnnotation)
			{
				pPrivilegesFlags |= PrivilegesFlags.Commenting | PrivilegesFlags.FillFormFields;
			}

			if (bSigning)
			{
				pPrivilegesFlags |= PrivilegesFlags.FillFormFields;
			}

			if (bAssembly)
			{
				pPrivilegesFlags |= PrivilegesFlags.AssembleDoc;
			}
		}

		/// <summary>
		/// Reads the Encryption subkey, which CreateSubKey creates if it is missing, so values
		/// default to "0". When a permissions or owner password is enabled, the stored passwords
		/// are decrypted and RC4 security is set with the flags built below. When neither is
		/// enabled, the document is left untouched.
		/// </summary>
		private void SetDocSecurityPrivilegeFlags(PDF.Document doc)
		{
			var encryptKey = Registry.CurrentUser.CreateSubKey("Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Brewery\\V45\\" + "Outlook.plugin" + "\\Encryption");
			bool bPermissions = ((string)encryptKey.GetValue("Permissions", "0") != "0") ? true : false;
			bool bOwner = ((string)encryptKey.GetValue("Owner", "0") != "0") ? true : false;

			if (bPermissions | bOwner)
			{
				var permissionsPw = string.Empty;
				if (bPermissions)
				{
					permissionsPw = BBEncryption.Decrypt((string)encryptKey.GetValue("PermissionsPW", string.Empty));
				}

				var ownerPw = string.Empty;
				if (bOwner)
				{
					ownerPw = BBEncryption.Decrypt((string)encryptKey.GetValue("OwnerPW", string.Empty));
				}

				// UpdatePrivilegesFlags only adds bits to this starting value.
				var privilegesFlags = (PrivilegesFlags)4294963392;
				UpdatePrivilegesFlags(encryptKey, ref privilegesFlags);

				doc.SetSecurityPrivilegeFlags(PDF.Security.EncryptionLevelEnum.RC4, permissionsPw, ownerPw, privilegesFlags);
			}

			encryptKey.Close();
		}

		/// <summary>
		/// Builds the package from the temp per-message PDFs. It then sets security, saves with
		/// SaveAs when the package is new or Save when it is appended, deletes the temp folder
		/// recursively and opens the package in the viewer.
		/// </summary>
		private void PDFPackage()
		{
			var pdfDocuments = new Documents(null);

			// Check if we are creating a new PDF or appending to an existing one
			var newPDFPackage = IsNewPDFPackage();

			// Create a package document
			var packageDoc = GetPackageDoc(pdfDocuments, newPDFPackage);
			packageDoc.IsReadDescription = true;
			pdfDocuments.ActivateNewDocument(packageDoc);

			// Attach the files
			var packageCreator = new PackageCreator(packageDoc);

			var originFolder = string.Empty;
			if (m_oItemsToMassConvert != null)
			{
				// Take the outlook folder name of the first pdf package folder
				var index = m_sMailItemPath.IndexOf(@"\");
				// For folder runs, only the first segment is used, so "Mailbox\Inbox\Sub" collects
				// the whole temp "Mailbox" folder with every converted subfolder.
				var rootFolder = index < 0 ? m_sMailItemPath : m_sMailItemPath.Substring(0, index);
				originFolder = System.IO.Path.Combine(m_sTempPDFPackageFolder, rootFolder);
			}
			else
			{
				originFolder = Path.Combine(m_sTempPDFPackageFolder, m_sMailItemPath);
			}

			packageCreator.DoAddExistingFolder(originFolder);

			// Set the security for the package
			SetDocSecurityPrivilegeFlags(packageDoc);

			//save package
			if (newPDFPackage)
			{
				packageDoc.SaveAs(m_sPDFPackageFileName, Document.SaveTypeEnum.IncrimentalUpdate, 0);
			}
			else
			{
				packageDoc.Save(Document.SaveTypeEnum.IncrimentalUpdate, 0);
			}

			pdfDocuments.Close(packageDoc, false, false, false);

			// Remove the temporary folder and files
			Directory.Delete(originFolder, true); // FB 8239

			// Evaluated for open PDF document from a selection in conjunction with mass archive
			OpenInViewer(m_sPDFPackageFileName);
		}

		/// <summary>
		/// Clears the per-run counters, cancel flag, filenames and queues; the mass-archive flag,
		/// package filename and temp folder stay until the next Init.
		/// </summary>
		private void Reset()
		{
			// Reset all variables before converting the next selection of mail items
			m_iMailItemsConverted = 0;
			m_iNumItemsToConvert = 0;
			m_bformProgressCancelClicked = false;
			m_oItemsToMassConvert = null;

			// Clear strings
			m_sPDFFileName = string.Empty;
			m_sMailItemPath = string.Empty;
			m_sMultiPstRootFolder = string.Empty;

			// Clear the selection
			m_oObjects.Clear();
			m_foldersToConvert.Clear();
		}

		/// <summary>
		/// Only sets the flag that is checked between items, so the item in progress still
		/// finishes.
		/// </summary>
		private void formProgressCancelButton_Click(object sender, EventArgs e)
		{
			m_bformProgressCancelClicked = true;
		}

		#endregion Events
	}
}
