using SelviDex.GUI.Express;
using SelviDex.Batch;
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Management;
using System.Security.Principal;
using System.Windows.Forms;
using Mirilix.Core.Utilities;
using Mirilix.Plugin.Localization;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using Mirilix.Core.Utilities.Interop;
using System.Diagnostics;
using Mirilix.Core.Utilities.Plugin;
using ComplexFileData = SelviDex.ComplexFileData;
using IScaleConverter = SelviDex.IScaleConverter;
using DefaultScaleConverter = SelviDex.DefaultScaleConverter;
using Mirilix.Core.Utilities.Dependencies;
using LayoutKey = Mirilix.Core.Utilities.Plugin.LayoutKey; // both 207 (Mirilix.Core.Utilities) and 035 (.Plugin) declare it: the plug-in one

namespace SelviDex
{
	public abstract class APlugin:MarshalByRefObject
	{
		#region Fields
		private const string REVU_SUB_FOLDER = "Revu";
		private static readonly string ADDIN_YEAR = Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().ProductYear;
		public static readonly string REG_KEY_MIRILIX = $"Software\\Mirilix Software\\{Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().ProductYear}";
		protected static readonly string PLUGINS_PLUGIN_REG_KEY = $"Software\\Mirilix Software\\{ADDIN_YEAR}\\Plugins\\Plugins";
		private static readonly string BREWERY_REG_KEY = $"Software\\Mirilix Software\\{Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().ProductYear}\\Brewery\\V45";
		private static readonly string REVU_INSTALL_KEY = $"Software\\Mirilix Software\\{ADDIN_YEAR}";
		private const string INSTALL_FOLDER = "InstallFolder";
		private const string BB_PRINT_MON_EXE = "BBPrint.exe";
		private const string CLASS_NAME = "APlugin.";
		protected PushbuttonPub m_oPushbuttonPub = null;
		protected List<ANativeDoc> m_oNativeDocs = null;
		protected AConversionSettings m_oGlobalConversionSettings = null;
		protected Object m_oNativeApp = null;
		protected ANativeDoc m_oSubActiveDoc = null;
		protected bool m_bIsBatchEnabled = false;
		protected int m_iProcessID = -1;
		protected ArrayList m_oObjects = null;
		protected string m_sString = String.Empty;

		// No longer used but provided for backwards compatibility
		// These objects can over-ride the Global Setting supplied by the plug-in
		private APageSetup m_oPageSetup = null;

		private epbPluginMode m_ePluginMode;

		public static string ActiveViewName;
		#endregion
		#region Class Initializaiton
		internal static bool IsPluginInstalled(string pAppKey) {
			APlugin objPlugin = null;
			try {
				PushbuttonPub.log.Begin($"{"SDK"}.{"APlugin"}.IsPluginINstalled()");
				Assembly objAssembly = null;
				using IBBRegistryKey subKeyObj = BBRegistryFactory.GetRegistry().LocalMachine.OpenSubKey(PLUGINS_PLUGIN_REG_KEY);
				if (subKeyObj != null) {
					// A registered path that fails to load raises an exception, which is logged
					// and gives false. A missing value gives null.
					objAssembly = Assembly.LoadFrom((string)subKeyObj.GetValue(pAppKey));
				}
				return (objAssembly != null);
			}
			catch (Exception ex) {
				PushbuttonPub.log.Err(null, null, ex);
			}
			finally {
				// objPlugin is never assigned here, so the logged result is always "False"
				// whatever is returned.
				PushbuttonPub.log.End((objPlugin != null).ToString());
			}
			return false;
		}
		/// <summary>
		/// Tests to see if the class name ends with the autocad version
		/// </summary>
		private static bool IsCorrectVersion(string version, string className) {
			// An empty version always matches, so any class name passes.
			return (String.IsNullOrEmpty(version) || className.EndsWith(version));
		}

		/// <summary>
		/// Determines if the Type inherits from Core.APlugin.
		/// </summary>
		private static bool InheritsFromAPlugin(Type t) {
			// The walk starts at the base type, so APlugin itself does not count. Both direct and
			// indirect subclasses do.
			Type curType = t.BaseType;
			while (curType != null) {
				if (curType == typeof(APlugin)) {
					return true;
				}
				curType = curType.BaseType;
			}
			return false;
		}

		/// <summary>
		/// Gets the appropriate tempFolder Pushbutton plugins uses
		/// </summary>
		private static string GetTempFolder() {
			string userAppData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + @"\";
			// A per-user Temp\Mirilix Software folder under local app data is preferred.
			// Otherwise local app data itself is used.
			string bbAppData = userAppData + @"Temp\" + "Mirilix Software" + @"\"; ;
			if (Directory.Exists(bbAppData)) {
				return bbAppData;
			}
			else {
				return userAppData;
			}
		}

		/// <summary>
		/// Creates an instance of the Plugin
		/// </summary>
		/// <param name="pAppKey">The AppKey is used to determine the Plugin</param>
		/// <param name="pNativeApp">This is the CFBApp object passed to the Plugin Manager</param>
		/// <param name="pNoApp">Determines if the initialize function was called</param>
		internal static APlugin CreatePlugin(PushbuttonPub pPushbuttonPub, string pAppKey, object pNativeApp, bool pNoApp) {
			APlugin objPlugin = null;
			Assembly objAssembly = null;
			try {
				LogCallStack("CreatePlugin");

				PushbuttonPub.log.Begin($"{ "SDK"}.{"APlugin"}.CreatePlugin()");
				using (IBBRegistryKey subKeyObj = BBRegistryFactory.GetRegistry().LocalMachine.OpenSubKey(PLUGINS_PLUGIN_REG_KEY)) {
					if (subKeyObj != null) {
						string pluginPath = (string)subKeyObj.GetValue(pAppKey);
						objAssembly = Assembly.LoadFrom(pluginPath);
					}
				}

				// only load AutoCAD 2012..whose app key is the Revision number
				// and any plugin that does not have a revision explictly defined
				// AutoCAD 2005 -> 17.0 AutoCAD 2012 -> 18.1

				if (objAssembly != null) {
					string acadVersion = string.Empty;
					// "AutoCAD18" gives the version "18". Any other key leaves the version empty.
					if (pAppKey.StartsWith("AutoCAD")) {
						acadVersion = pAppKey.Replace("AutoCAD", "");
					}
					Type pluginType = typeof(APlugin);
					foreach (Type t in objAssembly.GetTypes()) {
						// Without a version, or with a non-numeric one, only the first type
						// deriving from APlugin is used. A non-numeric version after "AutoCAD"
						// matches no type, so no plugin is created.
						if (String.IsNullOrEmpty(acadVersion)) {
							// For plug-ins that do not specify a version, 
							// if the Type inherits from APlugin then assume that is the plugin.
							if (InheritsFromAPlugin(t)) {
								objPlugin = CreatePluginInstance(pPushbuttonPub, objPlugin, t);
								break;
							}

						}
						else {
							int ver = -1;
							if (int.TryParse(acadVersion, out ver)) {
								// For numeric app keys above 16 the plugin class name must end
								// with the version text, so one assembly can hold a class per host
								// version. At 16 or below, the first APlugin subclass found is
								// taken.
								if (ver > 16) // Above this version the plugin class name must end with the version
								{
									if (InheritsFromAPlugin(t) && IsCorrectVersion(acadVersion, t.Name)) {
										objPlugin = CreatePluginInstance(pPushbuttonPub, objPlugin, t);
										break;
									}
								}
								else {
									if (InheritsFromAPlugin(t)) {
										objPlugin = CreatePluginInstance(pPushbuttonPub, objPlugin, t);
										break;
									}
								}
							}
						}
					}
				}
				if (objPlugin != null) {
					if (!pNoApp) {
						// Initialize runs before the printer check. A plugin that fails to
						// initialize, or lacks the PDF printer when it does not use the
						// distillery, is dropped and null is returned.
						if (!objPlugin.Initialize(pNativeApp)) {
							objPlugin = null;
						}
						else if (!objPlugin.UseDistillery && !CheckPDFPrinter()) {
							MessageBox.Show(Mirilix.Plugin.Localization.CoreLoc.Translated.ErrStrCouldNotInstallPrinter);
							LaunchAdmin();
							objPlugin = null;
						}
					}
					else {
						objPlugin.InitializeNoApp();
					}
				}
			}
			catch (Exception ex) {
				PushbuttonPub.log.Err(null, null, ex);
				objPlugin = null;

				// On any failure the loaded assembly is unregistered from COM, and finalizers and
				// a collection are forced before returning null.
				if (objAssembly != null) {
					RegistrationServices regSrv = new RegistrationServices();
					regSrv.UnregisterAssembly(objAssembly);
				}

				GC.WaitForPendingFinalizers();
				GC.Collect();
			}
			finally {
				PushbuttonPub.log.End((objPlugin != null).ToString());
			}
			return objPlugin;
		}

		public static void LaunchAdmin(string pArguments=null, bool pWaitForExit=false, bool pRequireElevation=false)
		{
			var path = default(string);
			IntPtr hKey;

			// A 32-bit process asks for the 64-bit registry view so the install key is read from
			// the native hive rather than the redirected 32-bit one. A 64-bit process already sees
			// the native view.
			AdvApi32.SAREnum sar = (IntPtr.Size == 4 ? AdvApi32.SAREnum.KEY_READ | AdvApi32.SAREnum.KEY_WOW64_64KEY : AdvApi32.SAREnum.KEY_READ);
			int iRet = AdvApi32.RegOpenKeyEx(AdvApi32.HkeyLocalMachine, REG_KEY_MIRILIX, 0, sar, out hKey);
			if (iRet == 0 && hKey != IntPtr.Zero)
			{
				uint dwType = 0;
				int dwSize = -1;
				// The first query passes a null buffer only to learn the value's size in bytes;
				// the second query fills a buffer of exactly that size.
				AdvApi32.RegQueryValueEx(hKey, "InstallFolder", 0, ref dwType, IntPtr.Zero, ref dwSize);
				// Allocates memory for the buffer that stores the value string.
				IntPtr hResult = Marshal.AllocHGlobal(dwSize);
				// Obtains the value string.
				AdvApi32.RegQueryValueEx(hKey, "InstallFolder", 0, ref dwType, hResult, ref dwSize);
				// The executable path is built from the InstallFolder value, so an empty value
				// still yields a relative path ending in the admin executable.
				path = Marshal.PtrToStringAuto(hResult) + @"\Pushbutton PDF\PbMngr5.exe";
				Marshal.FreeHGlobal(hResult);

				AdvApi32.RegCloseKey(hKey);
			}

			if (string.IsNullOrEmpty(path) == false)
			{
				ProcessStartInfo info = new ProcessStartInfo(path, pArguments);

				if (pRequireElevation)
				{
					var principal = new System.Security.Principal.WindowsPrincipal(WindowsIdentity.GetCurrent());
					bool hasAdministrativeRight = principal.IsInRole(WindowsBuiltInRole.Administrator);

					if (!hasAdministrativeRight)
					{
						info.UseShellExecute = true;
						info.Verb = "runas";
					}
				}

				Process process = Process.Start(info);
				if (pWaitForExit)
				{
					process.WaitForExit();
				}
			}
		}

		private static bool CheckPDFPrinter() {
			bool bReturnVal = false;
			// The printer is looked up by exact, case-sensitive name against the brand's printer
			// name.
			var printerName = Enumerable.Cast<string>(PrinterSettings.InstalledPrinters).FirstOrDefault(p => p == Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().PrinterName);
			if (string.IsNullOrEmpty(printerName))
			{
				//printer cannot be found or a valid printer driver is not installed
				try
				{
					//call dll repair and wait for it to return.
					LaunchAdmin("/sbsrepair", true, true);
				}
				catch (System.ComponentModel.Win32Exception ex)
				{
					//the user may cancel the workflow
				}
				printerName = Enumerable.Cast<string>(PrinterSettings.InstalledPrinters).FirstOrDefault(p => p == Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().PrinterName);
				if (string.IsNullOrEmpty(printerName))
				{
					PushbuttonPub.log.Err($"{"SDK"}.{"APlugin"}.CheckPDFPrinter()", "Cannot Install Printer", null);
					bReturnVal = false;
				}
				else
				{
					bReturnVal = true;
				}
			}
			else
			{
				bReturnVal = true;
			}
			if (bReturnVal)
				CheckPrintMonitor(null);
			return bReturnVal;
		}

		public static bool CheckPrintMonitor(string pKey)
		{
			if (string.IsNullOrEmpty(pKey))
				pKey = BREWERY_REG_KEY;
			var bReturnVal = false;
			try
			{
				//do not run the monitor if an instance of the monitor is already being run by the current user
				var bRunInstance = true;
				// GetProcessesByName expects a name without the ".exe" extension.
				var printMonitors = Process.GetProcessesByName(BB_PRINT_MON_EXE.Replace(".exe", ""));
				if (printMonitors != null)
				{
					foreach (var process in printMonitors)
					{
						// Monitors owned by other users on the same machine do not count. Only a
						// monitor under the current identity stops a second launch.
						if (GetProcessOwner(process.Id) == WindowsIdentity.GetCurrent().Name)
						{
							bRunInstance = false;
							break;
						}
					}
				}
				if (bRunInstance)
				{
					IBBRegistryKey subKeyObj = BBRegistryFactory.GetRegistry().LocalMachine.OpenSubKey(pKey);
					if (subKeyObj != null)
					{
						string InstallFolder = (string)subKeyObj.GetValue("InstallFolder");
						subKeyObj.Close();

						string fileName = Path.Combine(InstallFolder, BB_PRINT_MON_EXE);
						Process process = new Process();
						process.StartInfo.FileName = fileName;
						process.StartInfo.Arguments = "-r";
						process.Start();
						// The method returns true only when a new monitor was started. It returns
						// false when one was already running for this user, even though a monitor
						// is present.
						bReturnVal = true;
					}
				}
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("APlugin.CheckPrintMonitor", null, ex);
				bReturnVal = false;
			}
			return bReturnVal;
		}

		private static APlugin CreatePluginInstance(PushbuttonPub pPushbuttonPub, APlugin objPlugin, Type t) {
			// The type must have a public parameterless constructor, or Activator throws and
			// CreatePlugin catches it.
			objPlugin = (APlugin)Activator.CreateInstance(t);
			objPlugin.m_oPushbuttonPub = pPushbuttonPub;
			return objPlugin;
		}

		public static void LogCallStack(string pCallingFunctionName) {
			try {
				PushbuttonPub.log.Debug(pCallingFunctionName, "Current Thread Name: " + System.Threading.Thread.CurrentThread.Name);
			}
			catch {
			}

		}

		/// <summary>
		/// Default Constructor
		/// </summary>
		public APlugin() {
			// by default the ProcessID is -1.
			m_iProcessID = -1;

			// By default we do not enable batch processing. got to be enabled by plugins
			m_bIsBatchEnabled = false;
			m_bInterfaceLocked = false;
			m_Owner = new WinWrapper(IntPtr.Zero);
			m_oSubActiveDoc = null;

			m_ePluginMode = epbPluginMode.NORMAL;

			m_oNativeDocs = new List<ANativeDoc>();
			// Background documents are keyed by file name, ignoring case, so paths that differ
			// only in case refer to the same entry.
			m_oBackgroundDocuments = new Dictionary<string, ANativeDoc>(StringComparer.InvariantCultureIgnoreCase);
			m_oObjects = new ArrayList();
			m_sString = string.Empty;

			System.AppDomain currentDomain = System.AppDomain.CurrentDomain;
			// Each instance adds its own resolve handler to the domain, and none is removed here.
			currentDomain.AssemblyResolve += new ResolveEventHandler(LoadAssembly);

			//spin off a separate system32 folder for loading dependencies
			var system32Path = Win32Util.SetAlternateSystem32DllFolder();
			if (!string.IsNullOrWhiteSpace(system32Path))
			{
				PushbuttonPub.log.Log($"{ "SDK"}.{"APlugin"}()", system32Path);
			}
		}

		#endregion //Class Initialization

		#region Virtual Functions
		public epbPluginMode PluginMode
		{
			get { return m_ePluginMode; }
			set { m_ePluginMode = value; }
		}

		public PushbuttonPub PushbuttonPub
		{
			get { return m_oPushbuttonPub; }
		}

		public virtual bool ConvertToPDF(IntPtr pHwnd, string[] pSelectedLayouts)
		{
			return false;
		}

		/// <summary>
		/// Returns a value that indicates what to convert
		/// </summary>
		public virtual int WhatToPlot
		{
			get { return -1; }
		}

		public virtual void ReleaseApp() { }

		/// <summary>
		/// This property is useful when Plugins uses some co-operative way to start each other.
		/// For Example; when Pushbutton PDF 2004 gets shutdown which inturn shuts down running copy of AutoCAD, Plugin manager gets restarted automatically.
		/// Plugin manager uses this property to track differnces between old and new process.
		/// </summary>
		public int ProcessID
		{
			get { return m_iProcessID; }
		}

		public virtual string[] UnSupportedLanguages
		{
			get
			{
				return new string[0];
			}
		}

		public virtual Dictionary<LayoutKey, int> LayoutToPageMapping
		{
			get
			{
				return m_oLayoutToPageMapping;
			}
			set
			{
				m_oLayoutToPageMapping = value;
			}
		}

		private Dictionary<LayoutKey, int> m_oLayoutToPageMapping;


		public virtual Dictionary<String, String> KeywordMapping
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// use the distillery instead
		/// </summary>
		public virtual bool UseDistillery
		{
			get
			{
				return false;
			}
		}

		// UseAspose and GetUseAspose: 221's WordPlugin overrides both (it reads the switch from its
		// registry value in GetUseAspose) and Batch/BatchCommandManagerRedux.cs reads them before it
		// plots. Aspose is a paid conversion library not used here, so a plug-in that does not read the
		// switch keeps it off.
		public virtual bool UseAspose { get; set; }

		public virtual void GetUseAspose()
		{
		}

		public string LookupKeyword(string feature)
		{
			var result = String.Empty;
			// A missing feature, or no mapping at all, leaves an empty string. A failed
			// TryGetValue sets the result to null.
			if (KeywordMapping != null)
				KeywordMapping.TryGetValue(feature, out result);
			return result;
		}

		/// <summary>
		/// Override this list to report the supported file types
		/// </summary>
		public virtual List<SupportedFileType> GetSupportedFileTypes()
		{
			return null;
		}

		/// <summary>
		/// Returns if the specified features are enabled or disabled
		/// </summary>
		public virtual bool FeatureStatus(string feature)
		{
			return false;
		}

		public virtual List<String> FilterSheets(string pFileName, string pSheetFilter)
		{
			throw new NotImplementedException();
		}

		public virtual string FileOrigin
		{
			get
			{
				return "File";
			}
		}

		public virtual string PluginVersion
		{
			get
			{
				return String.Empty;
			}
		}

		/// <summary>
		/// Some Plugins can not open file for reading file info..
		/// AutoCAD for example can not open file if it is closed..
		/// For such plugin it may block user to Select files which are closed..
		/// This property is required by Mirilix Distiller so that it can work around
		/// such limitation of Plugins.
		/// </summary>
		public virtual bool NeedToOpenFileForInfo
		{
			get { return true; }
		}

		public virtual List<String> GetApplicationPageSetups(string pFileName)
		{
			return new List<String>();
		}

		public List<ANativeDoc> SelectedFiles
		{
			get { return m_oSelectedFiles; }
			set { m_oSelectedFiles = value; }
		}
		private List<ANativeDoc> m_oSelectedFiles;

		/// <summary>
		/// Returns the call page set
		/// </summary>
		public virtual IDataHash GetPageSetup(string pFileName, string pPageSetup,
												pbPageSetupTypeEnu pPageSetupType)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// no longer used.
		/// </summary>
		public APageSetup PageSetup
		{
			get { return m_oPageSetup; }
		}

		/// <summary>
		/// No longer used
		/// </summary>
		public virtual void SyncPageSetup(ANativeDoc pNativeDoc)
		{
			m_oPageSetup = pNativeDoc.PageSetup;
		}

		public virtual APageSetup GetPageSetupByFilename(string pFileName)
		{
			throw new NotImplementedException();
		}

		private Dictionary<String, ANativeDoc> m_oBackgroundDocuments;
		public Dictionary<string, ANativeDoc> BackgroundDocuments
		{
			get { return m_oBackgroundDocuments; }
		}

		public virtual void CloseBackgroundDocuments()
		{
			// The keys are copied first because removing entries while enumerating the dictionary
			// would throw.
			String[] oKeys = new string[m_oBackgroundDocuments.Count];
			m_oBackgroundDocuments.Keys.CopyTo(oKeys, 0);
			foreach (string fileName in oKeys)
			{
				// Each document is disposed before its entry is removed, so no disposed document
				// stays reachable through the dictionary.
				ANativeDoc oNativeDoc = (ANativeDoc)m_oBackgroundDocuments[fileName];
				oNativeDoc.Dispose();
				m_oBackgroundDocuments.Remove(fileName);
			}
		}

		public virtual bool CloseBackgroundDocument(string pFileName)
		{
			ANativeDoc oNativeDoc = null;
			if (m_oBackgroundDocuments.TryGetValue(pFileName, out oNativeDoc))
			{
				oNativeDoc.Dispose();
				m_oBackgroundDocuments.Remove(pFileName);
				return true;
			}
			return false;
		}

		public virtual ANativeDoc GetBackgroundDocument(string pFileName)
		{
			throw new NotImplementedException();
		}

		public ANativeDoc OpenDoc(string pFileName)
		{
			return OpenDoc(pFileName, false);
		}

		public ANativeDoc OpenDoc(string pFileName, bool pViewOnly)
		{
			try
			{
				ANativeDoc oNativeDoc = CreateNativeDoc();
				if (oNativeDoc != null)
				{
					if (oNativeDoc.OpenDoc(ref m_oNativeApp, pFileName, pViewOnly))
					{
						return oNativeDoc;
					}
				}
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err($"{"SDK"}.{"APlugin"}.OpenDoc()", pFileName, ex);
			}
			return null;
		}

		public virtual ANativeDoc GetDoc(ref Object Doc)
		{
			return null;
		}

		public virtual ANativeDoc GetDocByName(string pFileName,
			bool pEnableBackgroundDocument = false)
		{
			try
			{
				if (m_oNativeDocs != null)
				{
					// Names are compared case-insensitively by lowering both sides. An empty or
					// null pFileName is logged and gives null.
					pFileName = pFileName.ToLower();
					// The list is walked backwards so that removing a document whose FullName
					// throws does not skip the next entry.
					for (int i = m_oNativeDocs.Count - 1; i >= 0; i--)
					{
						ANativeDoc oNativeDoc = (ANativeDoc)m_oNativeDocs[i];
						try
						{
							string fileName = oNativeDoc.FullName.ToLower();
							if (fileName == pFileName)
							{
								return oNativeDoc;
							}
						}
						catch
						{
							// A document that can no longer report its name is treated as closed
							// and dropped from the list.
							m_oNativeDocs.Remove(oNativeDoc);
						}
					}
				}
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err($"{"SDK"}.{"APlugin"}.GetDocByName()", pFileName, ex);
			}
			return null;
		}

		internal void CloseAllDocuments()
		{
			try
			{
				if (m_oNativeDocs != null)
				{
					// Documents are closed without saving. A failure on one does not stop the
					// rest.
					for (int i = m_oNativeDocs.Count - 1; i >= 0; i--)
					{
						ANativeDoc oNativeDoc = (ANativeDoc)m_oNativeDocs[i];
						try
						{
							oNativeDoc.CloseDoc(false);
						}
						catch
						{
						}
					}
				}
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err($"{"SDK"}.{"APlugin"}.CloseAllDocuments()", null, ex);
			}
		}

		public IDataHash IntersectedGlobalSettings { get; set; }

		public IPageSetupDataHash IntersectedPageSetup { get; set; }
		#endregion //Virtual Functions
		#region Public Members
		public void SetSubActiveDoc(ANativeDoc pNativeDoc)
		{
			m_oSubActiveDoc = pNativeDoc;
		}

		internal void Delete(int pIndex)
		{
			m_oNativeDocs.RemoveAt(pIndex);
		}

		public AConversionSettings GlobalConversionSettings
		{
			get { return m_oGlobalConversionSettings == null ? null : m_oGlobalConversionSettings; }
		}

		public Object NativeApp
		{
			get { return m_oNativeApp; }
		}

		public Object NativeDocList
		{
			get { return m_oNativeDocs; }
		}

		public virtual List<String> GetUnsavedFileList()
		{
			return null;
		}

		public bool IsBatchEnabled
		{
			get { return m_bIsBatchEnabled; }
		}

		public virtual IntPtr Hwnd
		{
			get { return m_Owner.Handle; }
			set { m_Owner = new WinWrapper(value); }
		}

		public void AddObject(Object pObject)
		{
			m_oObjects.Add(pObject);
		}

		public String Str
		{
			set { m_sString = value; }
		}

		public void BluePrintPDF(IntPtr pHwnd)
		{
			try
			{
				// When another operation holds the interface lock, the user has already been told
				// through a message box, so this returns silently.
				if (GetInterfaceLocked(pHwnd))
				{
					return;
				}

				string fullname = GetActiveDoc().FullName;

				// A document with no directory in its full name has never been saved, so
				// publishing is refused.
				if (System.IO.Path.GetDirectoryName(fullname).Length == 0)
				{
					PushbuttonPub.MsgBox(pHwnd, Mirilix.Plugin.Localization.CoreLoc.Translated.MSG_ERR_FILE_NOT_SAVED);
					return;
				}

				WinWrapper wrapper = new WinWrapper(pHwnd);
				GalviTropressForm formGetInputs = new GalviTropressForm(this);

				if (formGetInputs.ShowDialog(wrapper) == DialogResult.OK)
				{
					// Start failing cancels the order with true. A failed conversion cancels with
					// false, and a successful one submits.
					if (formGetInputs.Start(pHwnd, 1))
					{
						bool isSuccess = false;

						XmlTextWriter xw = formGetInputs.XmlDataFile;
						// When the form does not process files, the order is submitted without any
						// conversion.
						if (formGetInputs.ProcessFiles)
						{
							isSuccess = ConvertToPDF(pHwnd, xw, formGetInputs.OrderTempDir, null, false);
						}

						if (formGetInputs.ProcessFiles)
						{
							if (isSuccess)
							{
								formGetInputs.Submit(pHwnd);
							}
							else
							{
								formGetInputs.Cancel(pHwnd, false);
							}
						}
						else
						{
							formGetInputs.Submit(pHwnd);
						}
					}
					else
					{
						formGetInputs.Cancel(pHwnd, true);
					}
				}
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("APlugin.OnlinePrintToPDF", null, ex);
			}
		}

		public virtual bool HandleImportedPageSetup(string origin)
		{
			return false;
		}

		public virtual bool IsComplexFileType(string extension)
		{
			return false;
		}

		public virtual List<ComplexFileData> ProcessComplexFileType(string filename)
		{
			return new List<ComplexFileData>();
		}

		public virtual List<string> AvailablePageScales
		{
			get
			{
				return new List<string>();
			}
		}

		public virtual IScaleConverter ScaleConverter
		{
			get
			{
				return new DefaultScaleConverter();
			}
		}

		public virtual bool SupportsViewOnly
		{
			get
			{
				return false;
			}
		}

		private WinWrapper m_Owner;
		internal WinWrapper Owner
		{
			get
			{
				return m_Owner;
			}
			set
			{
				m_Owner = value;
			}
		}
		#endregion //Public Methods
		#region Events and Delegates
		/// <summary>
		/// Raises OnAddPage event
		/// </summary>
		public virtual void OnAddPageStub(PubDoc pPubDoc,
			string pSheetName, bool pSilent, bool? prefixSheets = null)
		{
			if (OnAddPage != null)
			{
				OnAddPage(pPubDoc, pSheetName, pSilent, prefixSheets);
			}
		}

		/// <summary>
		/// Raises OnSaveAsBegin event
		/// </summary>
		public virtual void OnSaveAsBeginStub(string pFileName)
		{
			if (OnSaveAsBegin != null)
			{
				OnSaveAsBegin(pFileName);
			}
		}
		/// <summary>
		/// Raises OnSaveAsNotify event
		/// </summary>
		public virtual void OnSaveAsNotifyStub(PubDoc pPubDoc)
		{
			if (OnSaveAsNotify != null)
			{
				OnSaveAsNotify(pPubDoc);
			}
		}

		public virtual void OnSaveAsEndStub(string pFileName)
		{
			if (OnSaveAsEnd != null)
			{
				OnSaveAsEnd(pFileName);
			}
		}

		public virtual void OnBatchBeginStub()
		{
			if (OnBatchBegin != null)
			{
				OnBatchBegin();
			}
		}

		public virtual void OnBatchEndStub()
		{
			if (OnBatchEnd != null)
			{
				OnBatchEnd();
			}
		}

		public virtual void OnDocOpenStub(String pFileName)
		{
			if (OnDocOpen != null)
			{
				OnDocOpen(pFileName);
			}
		}

		public virtual void OnDocActivateStub(String pFileName)
		{
			if (OnDocActivate != null)
			{
				OnDocActivate(pFileName);
			}
		}

		public virtual void OnDocSaveStub(String pFileName)
		{
			if (OnDocSave != null)
			{
				OnDocSave(pFileName);
			}
		}

		public virtual void OnDocCloseStub(string pFileName)
		{
			if (OnDocClose != null)
			{
				OnDocClose(pFileName);
			}
		}

		protected virtual void OnSelectionViewChangeStub()
		{
			if (OnViewSelectionChange != null)
			{
				OnViewSelectionChange();
			}
		}

		public virtual void OnTextFormat(object sender)
		{ }

		public virtual string DefaultUnit()
		{
			return "";
		}

        #endregion // Events and Delegates
        #region Events
        public virtual bool EnableGetPoint
		{
			get { return true; }
		}

		public virtual bool VisibleGetPoint
		{
			get { return true; }
		}

		public event OnAddPageDelegate OnAddPage;

		public event OnSaveAsBeginDelegate OnSaveAsBegin;

		public event OnSaveAsNotifyDelegate OnSaveAsNotify;

		public event OnSaveAsEndDelegate OnSaveAsEnd;

		public event OnBatchBeginDelegate OnBatchBegin;

		public event OnBatchEndDelegate OnBatchEnd;

		public event OnDocEventDelegate OnDocOpen;

		public event OnDocEventDelegate OnDocActivate;

		public event OnDocEventDelegate OnDocSave;

		public event OnDocEventDelegate OnDocClose;

		public event OnViewSelectionChangeDelegate OnViewSelectionChange;

		#endregion //Events
		#region Virtual Functions
		virtual public void AddDistilleryDoc(String filename, String pages, List<BatchStampModel> stamps, String settings, JobOpts jobOpts = null, bool isFilenameBookmarks = false)
		{
			throw new System.NotImplementedException();
		}

		virtual public void AddDistilleryDoc(ANativeDoc doc, String pages, List<BatchStampModel> stamps, String settings, JobOpts jobOptions = null, bool isFilenameBookmarks = false)
		{
			throw new System.NotImplementedException();
		}

		virtual public void InitializeDistillery(PubDoc pubDoc, String filename, JobOpts jobOpts)
		{
			throw new System.NotImplementedException();
		}

		virtual public String DoShowSaveAs(IntPtr hwnd, string initialDirectory, ref JobOpts jo)
		{
			throw new System.NotImplementedException();
		}

		public abstract bool Initialize(object pNativeApp);

		/// <summary>
		///  method that gets called when the plugin manager gets a plugin loaded.
		///  the plugin should initialize any object that is used afterwards
		/// </summary>
		public abstract bool InitializeNoApp();
		
		#endregion //Virtual Methods
		#region Abstract Methods and Properties

		#region Abstract Methods and Properties
		public abstract pbPluginType PluginType { get; }

		public abstract bool ConvertToPDF(IntPtr pHwnd);

		/// <summary>
		/// Converts to PDF using the Sheet Set provided and returns data
		/// </summary>
		public abstract bool ConvertToPDF(IntPtr pHwnd, XmlTextWriter pXw,
			string pOutputPath, string pOutputFilename, bool pPromtFileName);

		public abstract string Version();

		public abstract void QuitApp();

		protected abstract ANativeDoc CreateNativeDoc();

		public abstract ANativeDoc GetActiveDoc();

		public abstract string GetHelpFile();

		public abstract bool SetBatchEnabled();

		public abstract bool ResetBatchEnabled();

		public abstract string GetProductName();

		public abstract int GetProductYear();

		public abstract List<String> SupportedFileTypes
		{
			get;
		}

		public abstract List<String> SupportedFileExtensions { get; }

		public abstract String[] GetPlotLayoutList(ANativeDoc pNativeDoc);

		public virtual String ActiveUnit()
		{
			return string.Empty;
		}

		public abstract List<String> BatchSupportedWhatToPlot
		{
			get;
		}

		public abstract string PageDescriptor
		{
			get;
		}

		public virtual string DefaultPage
		{
			get
			{
				return String.Empty;
			}
		}
		#endregion //Abstract Methods and Properties
		#endregion //Abstract Methods and Properties
		#region Interface Locker
		private bool m_bInterfaceLocked;
		public bool GetInterfaceLocked(IntPtr pHwnd)
		{
			string text = CoreLoc.Translated.MsgPleaseCompleteOperationBeforeProceeding;

			// The message box is shown on every query while the lock is held, so callers should
			// query only when about to act.
			if (m_bInterfaceLocked)
			{
				MessageBox.Show(new WinWrapper(pHwnd), text);
			}

			return m_bInterfaceLocked;
		}
		public void SetInterfaceLocked(bool pValue)
		{
			m_bInterfaceLocked = pValue;
		}
		#endregion //Interface Lokcer

		#region GetPoint
		/// <summary>
		/// Clears point event handlers on the user interface
		/// </summary>
		public virtual void ClearPageHandler()
		{
		}
		#endregion //GetPoint

		#region SelectViewsDialog
		/// <summary>
		/// Shows the "select views" plug-in dialog window if it implements a dialog window.
		/// </summary>
		public virtual void ShowSelectViewsDialog()
		{
		}

		/// <summary>
		/// Clears the "selected views" added by pressing cntrl while clicking layout tabs in AutoCAD
		/// </summary>
		public virtual void ClearSelectedViews()
		{
		}
		#endregion //SelectViewsDialog
		#region Private Methods

		private Assembly LoadAssembly(object sender, ResolveEventArgs args)
		{
			Assembly assemb = null;
			if (args != null && !string.IsNullOrEmpty(args.Name))
			{
				var strings = args.Name.Split(',');
				if (strings != null && strings.Length > 0)
				{
					// Only the simple name before the first comma is used, so version and key
					// parts of the requested identity are ignored when loading from the Revu
					// folder.
					var fileNamePlusExtension = strings[0] + ".dll";

					try
					{
						string revuPath;
						using (IBBRegistryKey subKeyObj = BBRegistryFactory.GetRegistry().LocalMachine.OpenSubKey(REVU_INSTALL_KEY))
						{
							// A missing install key makes subKeyObj null. The exception is logged and
							// null is returned, which leaves resolution to other handlers.
							revuPath = Path.Combine(string.Format("{0}", subKeyObj.GetValue(INSTALL_FOLDER)), REVU_SUB_FOLDER);
						}

						var fileFullPath = Path.Combine(revuPath, fileNamePlusExtension);
						assemb = File.Exists(fileFullPath) ? Assembly.LoadFrom(fileFullPath) : null;
					}
					catch (Exception ex)
					{
						PushbuttonPub.log.Err(null, null, ex);
					}
				}
			}
			return assemb;
		}

		/// <summary>
		/// Gets the owner of the process (i.e. Admin)
		/// </summary>
		private static string GetProcessOwner(int processId)
		{
			try
			{
				// The owner is matched through WMI by process ID. A failure or missing owner gives
				// "NO OWNER", which never equals a real account name.
				string query = "Select * From Win32_Process Where ProcessID = " + processId;
				using ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
				using ManagementObjectCollection processList = searcher.Get();

				foreach (ManagementObject obj in processList)
				{
					string[] argList = new string[] { string.Empty, string.Empty };
					// GetOwner fills the argument array in place with user then domain. A return
					// value of 0 means success.
					int returnVal = Convert.ToInt32(obj.InvokeMethod("GetOwner", argList));
					if (returnVal == 0)
					{
						// return DOMAIN\user
						return argList[1] + "\\" + argList[0];
					}
				}
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("SDK.APlugin.GetProcessOwner(int processId)", "Error in getting process owner.", ex);
			}

			// This sentinel is compared against the current user's name, so it must not be a valid
			// account name.
			return "NO OWNER";
		}

		#endregion //Private Methods
	}

	public class ApplicationPageSetup
	{
		public string Filename { get; set; }
		public string PageSetupName { get; set; }
		public string[] CustomSettings { get; set; }
	}
}
