/*
 * Installs and removes a PDF add-in, its ribbon partial menu, toolbar bitmaps and plotter PMP
 * files for a CAD host whose install and per-user settings are read from the registry through the
 * IBBRegistry wrapper. Init reads the host folder, product name and selection state from the
 * machine key. DoAddMenus and DoDeleteMenus then walk either every user's hive, when an admin runs
 * them for all users, or only the current user's, through OpenUserSubKey/CreateUserSubKey or
 * _registry.CurrentUser. For each user's roamable folder they write or delete the add-in's
 * registry entries, copy or delete support files and register or unregister the partial .cuix
 * through CUIInvoker. A separate static path copies PC3, PMP and DWF driver files to a chosen
 * folder on a progress form's worker, passing the destination and copy mode through two static
 * fields.
 */
using IBBRegistry = SelviDex.IBBRegistry; using IBBRegistryKey = SelviDex.IBBRegistryKey; using BBRegistryFactory = SelviDex.BBRegistryFactory; // the registry wrapper of 151 (SelviDex); Microsoft.Win32 (151), the core and the Brewery hold other IBBRegistry copies
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using Mirilix.Plugin.Localization;
using SelviDex;
using Mirilix.Core.Utilities.Dependencies;
using FormProgress = Mirilix.Windows.Utilities.UI.FormProgress; // 044's FormProgress (no Mirilix.Core.SharedUtilities.GUI stands)
using IProgressCallback = Mirilix.Core.Utilities.GUI.IProgressCallback;

namespace Mirilix.Admin.Library.Plugin
{
	/// <summary>
	/// Derived classes supply the host's registry key path, and optionally a year, for each
	/// release; this base holds the shared install, uninstall and file-copy steps they call.
	/// </summary>
	public abstract class AutoCADPlugin : MirilixPlugin
	{
		#region Constants

		/// <summary>
		/// Joined under the roaming ApplicationData folder by AutoCADMirilixPluginsPath.
		/// </summary>
		private const string AUTOCAD_APPLICATION_PLUGINS_PATH = @"Autodesk\ApplicationPlugins";
		private const string MIRILIX_SOFTWARE = @"Mirilix Software";

		/// <summary>
		/// Value names that UpdateRegDest copies from the machine ARX key into each user's key.
		/// </summary>
		private const string REG_KEY_ARX_LOADER = "LOADER";
		protected const string REG_KEY_ARX_DESCRIPTION = "DESCRIPTION";
		private const string REG_KEY_ARX_LOADCTRLS_KEY = "LOADCTRLS";
		private const string REG_KEY_ARX_MANAGED = "MANAGED";
		
		/// <summary>
		/// Evaluated once when the type is initialised, so the brand year is fixed for the process
		/// lifetime; it is opened as a subkey of the current user in GetPC3Folder and of the
		/// machine hive in RegKeyAcadApp.
		/// </summary>
		public static readonly string REG_KEY_ACAD_APP = @"Software\Mirilix Software\" + 
			UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\AutoCAD";

		/// <summary>
		/// Unlike REG_KEY_ACAD_APP, this string starts with a double backslash and the hive name,
		/// so its form differs from the relative subkey paths passed to OpenSubKey in this class.
		/// </summary>
		protected static readonly string REG_KEY_ARX_PATH = @"\\HKEY_LOCAL_MACHINE\Software\Mirilix Software\" + 
			UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\AutoCAD\ARX";
		
		/// <summary>
		/// Deleted from the user's key by UpdateRegDest on install; HandleRegKeySel reads it as a
		/// flag that is set only when it equals 1.
		/// </summary>
		private const string REG_KEY_ARX_REMOVE = "Remove";

		/// <summary>
		/// CopyFilesToAutocadPluginFolder copies these two DLLs from the ARX20 loader's folder; the
		/// add-in name also yields its satellite resource file name.
		/// </summary>
		private const string ACAD_20_ADDIN_NAME = "PbPDF for Acad 20 Addin.dll";
		private const string ACAD_20_TASKS_DLL_NAME = "PbPDF for Acad 20 Tasks.dll";

		private const string ARX_20 = "ARX20";

		protected const string MIRILIX_INTEROP_ACAD = "Mirilix.Interop.acad.dll";

		/// <summary>
		/// Combined with m_sRegKeyPathLM or m_sRegKeyPathCU and given a year suffix by
		/// RegKeyArxSubPath, e.g. \Applications\PushbuttonPDF2019; RemoveAcadAddinRegKey deletes
		/// the same PushbuttonPDF&lt;year&gt; name.
		/// </summary>
		protected const string REG_KEY_ARX_SUBPATH = @"\Applications\PushbuttonPDF";
		protected const string REG_KEY_ACAD_PROFILES = @"\Profiles";
		protected const int		REG_KEY_ARX_LOADCTRLS = 2;
		
		/// <summary>
		/// Appended to the per-user host key; GetMenuFile reads the MenuFile value from this key.
		/// </summary>
		protected const string GENERAL_CONFIG_PATH = @"\Profiles\<<Unnamed Profile>>\General Configuration";
		//Menu files
		protected const string BB_MENU_RIBBON_CUIX = "PbPDF.Ribbon10.cuix";
		protected const string BB_PDF_SM_BMP = "BbPdfSm.bmp";
		protected const string BB_PDF_LG_BMP = "BbPdfLg.bmp";
		protected const string BB_SET_SM_BMP = "BbSetSm.bmp";
		protected const string BB_SET_LG_BMP = "BbSetLg.bmp";
		protected const string BB_BAT_SM_BMP = "BbBatSm.bmp";
		protected const string BB_BAT_LG_BMP = "BbBatLg.bmp";
		protected const string BB_OLP_SM_BMP = "BbOLPSm.bmp";
		protected const string BB_OLP_LG_BMP = "BbOLPLg.bmp";
		protected const string BB_PDF_16_BMP = "BbPdf16.bmp";
		protected const string BB_SET_16_BMP = "BbSet16.bmp";
		protected const string BB_BAT_16_BMP = "BbBat16.bmp";
		protected const string BB_OLP_16_BMP = "BbOLP16.bmp";
		protected const string BB_PDF_16_PNG = "BbPdf16.png";
		protected const string BB_PDF_32_PNG = "BbPdf32.png";
		protected const string BB_SET_16_PNG = "BbSet16.png";
		protected const string BB_SET_32_PNG = "BbSet32.png";
		protected const string BB_BAT_16_PNG = "BbBat16.png";
		protected const string BB_BAT_32_PNG = "BbBat32.png";
		protected const string BB_OLP_16_PNG = "BbOLP16.png";

		protected const string BB_LT_MENU_CUI = "pbpdflt.cui";

		// Autocad Cui
		// Autocad
		protected const string ACAD_MENU_CUI = "acad.cuix";
		// Autocad Archetecture	//aca.cuix
		protected const string ACAD_ARCHITECTURE_CUI = "aca.cuix";
		// Autocad MEP
		protected const string ACAD_MEP_CUI = "mep.cuix";
		// PlantP3D
		protected const string ACAD_PLANT3D_CUI = "pnp.cuix";
		// Autocad Mechanical
		protected const string ACAD_MECHANICAL_CUI = "acadm.cuix";
		// Autocad Civil 3D
		protected const string	ACAD_CIVIL_3D = "c3d.cuix";
		
		protected const string BB_MENU_CUIX = "PbPDF.cuix";
		protected const string BB_MENU_CUI = "PbPDF.cui";
		protected const string BB_MENU_MNS = "PbPDF.mns";
		protected const string BB_MENU_MNU = "PbPDF.mnu";
		protected const string BB_MENU_MNC = "PbPDF.mnc";
		protected const string BB_MENU_MNR = "PbPDF.mnr";

		/// <summary>
		/// Subfolders of a roamable folder that hold main menu files: most are in Support, the
		/// mechanical one is in Acadm.
		/// </summary>
		protected const string ACAD_DEST_FOLDER_MENUS = "Support";
		protected const string ACAD_MECHANICAL_DEST_FOLDER_CUIX = "Acadm";
		protected const string BB_PMP_EXT = @"*.pmp";
		protected const string BB_PC3_EXT = @"*.pc3";
		/// <summary>
		/// Driver files that ProcessPMPFiles copies into, or deletes from, each profile's
		/// PrinterDescDir.
		/// </summary>
		protected const string BB_PSDRV_PMP = "Mirilix.pmp";
		protected const string BB_DWFDRV_PMP = "Mirilix DWF.pmp";
		/// <summary>
		/// ProcessAddCUIFile wraps the partial file name in these tags, and ProcessRemoveCUIFile
		/// searches for the name followed directly by the end tag.
		/// </summary>
		private const string PARTIAL_MENU_FILE_START_TAG = @"<PartialMenuFile>";
		private const string PARTIAL_MENU_FILE_END_TAG = @"</PartialMenuFile>";

		/// <summary>
		/// RemoveProfileEntry finds this attribute, then removes the enclosing element from the
		/// nearest preceding PROFILE_RIBBON_PANEL_BEGIN up to the first PROFILE_RIBBON_PANEL_END
		/// after the attribute.
		/// </summary>
		private const string PROFILE_RIBBON_PANEL_ID = @"SourceId=""MIRILIX.ID_PanelPanel1""";
		private const string		PROFILE_RIBBON_PANEL_BEGIN = @"<aw:RibbonPanel";
		private const string		PROFILE_RIBBON_PANEL_END = @">";

		/// <summary>
		/// Both constructors add this name to m_oProcessList.
		/// </summary>
		protected const string	ACAD_PROCESS_NAME = @"acad";
		#endregion

		#region Properties
		/// <summary>
		/// Destination folder and copy mode for the PC3 copy; CopyPC3FilesToFolder sets both before
		/// the worker starts, and DoProcessCopyPC3 clears the folder in its finally block, so
		/// overlapping copies would share them.
		/// </summary>
		private static string m_sCopyPC3Dest = null;

		private static CopyFilesEnum m_eCopy;

		private bool _forAllUsers = false;
		/// <summary>
		/// Setting true keeps true only when the logged-in user is an admin and otherwise falls
		/// back to false, so the all-user branches run only for admins; DoAddMenus and
		/// DoDeleteMenus set it at their start.
		/// </summary>
		private bool ForAllUsers
		{
			get { return _forAllUsers; }
			set
			{
				_forAllUsers = value;
				if(_forAllUsers)
				{
					_forAllUsers = Mirilix.Core.Utilities.EnvironmentUtil.IsLoggedInUserAdmin;
				}
			}
		}
		#endregion

		#region Statics
		/// <summary>
		/// With pDefault the ProgramData PC3 folder is returned unchanged; otherwise a PC3Path
		/// value under REG_KEY_ACAD_APP can replace it.
		/// </summary>
		public static string GetPC3Folder(bool pDefault)
		{
			string sPC3Path = Path.Combine(Mirilix.Core.Utilities.Win32Util.ProgramDataProductFolder, @"Pushbutton PDF\AutoCAD\PC3");
			if(!pDefault)
			{
				if(Mirilix.Core.Utilities.EnvironmentUtil.IsLoggedInUserAdmin)
				{
					// Each user's key is read with the running value as its default, so a user
					// without PC3Path keeps the earlier value and the last user that has the value
					// wins.
					List<IBBRegistryKey> list = OpenUserSubKey(REG_KEY_ACAD_APP, false);
					foreach(var regKey in list)
					{
						sPC3Path = DoGetRegValue(regKey, "PC3Path", sPC3Path);
					}
				}
				else
				{
					// Only the current user's key is read; a missing key or value keeps the
					// default folder.
					IBBRegistryKey regKey = BBRegistryFactory.GetRegistry().CurrentUser.OpenSubKey(REG_KEY_ACAD_APP);
					sPC3Path = DoGetRegValue(regKey, "PC3Path", sPC3Path);
				}
			}
			return sPC3Path;
		}

		/// <summary>
		/// Each file goes to m_sCopyPC3Dest plus its bare name. Merge copies only files the
		/// destination lacks; All deletes an existing file, ignoring a failed delete, and then
		/// copies with overwrite. The bar advances by 25 per call whatever the file count, even for
		/// an empty list.
		/// </summary>
		private static void CopyFiles(IProgressCallback callback, string[] files)
		{
			foreach(string file in files)
			{
				string sFileName;
				string sDestFile;
				switch(m_eCopy)
				{
				case CopyFilesEnum.Merge:
					sFileName = Path.GetFileName(file);
					sDestFile = m_sCopyPC3Dest + sFileName;
					if(!File.Exists(sDestFile))
					{
						FormProgress.SetText(callback, CoreLoc.Translated.ProgressCopyFiles + sFileName);
						File.Copy(file, m_sCopyPC3Dest + sFileName, true);
					}
					break;
				case CopyFilesEnum.All:
					sFileName = Path.GetFileName(file);
					sDestFile = m_sCopyPC3Dest + sFileName;
					try
					{
						if(File.Exists(sDestFile))
						{
							File.Delete(sDestFile);
						}
					}
					catch
					{
					}
					FormProgress.SetText(callback, CoreLoc.Translated.ProgressCopyFiles + sFileName);
					File.Copy(file, m_sCopyPC3Dest + sFileName, true);
					break;
				}
			}
			FormProgress.Inc(callback, 25);
		}

		/// <summary>
		/// Runs as the WaitCallback of FormProgress.ProgressShow, with the progress form passed as
		/// status. Result 0 means success and 2 means an exception; CopyPC3FilesToFolder tests for
		/// 0. With three CopyFiles calls the bar reaches 3 × 25 + 10 = 85 of the 100 set by Begin
		/// before End closes it.
		/// </summary>
		private static void DoProcessCopyPC3(object status)
		{
			Application.DoEvents();
			IProgressCallback callback = status as IProgressCallback;
			try
			{
				if(callback != null)
				{
					callback.Begin(0, 100);
				}
				string sSourceFolder = GetPC3Folder(true);
				// CopyFiles joins the folder and the file name by plain concatenation, so the
				// separator must be added here. For example "D:\Out" becomes "D:\Out\Mirilix
				// PS.pc3".
				m_sCopyPC3Dest += @"\";
				// Only three patterns are copied from the default folder: the PS PC3 files, the
				// single PMP driver file and every DWF file of any extension.
				string[] files = Directory.GetFiles(sSourceFolder, "Mirilix PS*.pc3");
				CopyFiles(callback, files);
				files = Directory.GetFiles(sSourceFolder, BB_PSDRV_PMP);
				CopyFiles(callback, files);
				files = Directory.GetFiles(sSourceFolder, "Mirilix DWF*.*");
				CopyFiles(callback, files);
				callback.Result = 0;
				FormProgress.Inc(callback, 10);
				Thread.Sleep(100);
			}
			catch(Exception ee)
			{
				callback.Result = 2;
				MessageBox.Show((FormProgress)callback, CoreLoc.Translated.ErrorCopyFiles + ee.Message, 
								CoreLoc.Translated.ErrorCopyFilesTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				AdminManager.log.Err("DoProcessCopyPC3", null, ee);
			}
			finally
			{
				m_sCopyPC3Dest = null;
				if(callback != null)
				{
					callback.End();
				}
			}
			Application.DoEvents();
		}

		/// <summary>
		/// Stores the destination and mode in the static fields the worker reads, shows the modal
		/// progress form that runs DoProcessCopyPC3, and returns true only when the form's Result
		/// is 0; failures to show the form are logged and give false.
		/// </summary>
		public static bool CopyPC3FilesToFolder(IWin32Window pOwner, string pDestFolder, CopyFilesEnum pCopy)
		{
			try
			{
				m_sCopyPC3Dest = pDestFolder;
				m_eCopy = pCopy;
				FormProgress progress = FormProgress.ProgressShow(pOwner, new WaitCallback(DoProcessCopyPC3), 
											CoreLoc.Translated.ProgressCopyPC3Files);
				Application.DoEvents();
				return progress.Result == 0;
			}
			catch(Exception ee)
			{
				AdminManager.log.Err("AutoCADPlugin.CopyPC3FilesToFolder", null, ee);
				return false;
			}
		}

		protected string defaultShortName = "AutoCAD";

		/// <summary>
		/// Main menu files looked for under each user's Support folder; DoAddMenus and
		/// DoDeleteMenus pass each one to CallProcessCUI, which skips any file that does not exist.
		/// </summary>
		protected List<string> _cuixFiles = new List<string>() { ACAD_CIVIL_3D, ACAD_PLANT3D_CUI, ACAD_MEP_CUI, ACAD_ARCHITECTURE_CUI, ACAD_MENU_CUI};

		/// <summary>
		/// Maps each derived plugin's class name to a version string.
		/// </summary>
		protected Dictionary<string, string> autoCADPluginSupport = new Dictionary<string, string>
					{
						{typeof(AutoCAD23Plugin).Name	, "18.1.0"}, 
						{typeof(AutoCAD231Plugin).Name	, "19.0.0"}, 
						{typeof(AutoCAD24Plugin).Name	, "19.1.20"}, 
						{typeof(AutoCAD241Plugin).Name	, "20.2.30"}, 
						{typeof(AutoCAD242Plugin).Name	, "20.2.80"}, 
						{typeof(AutoCAD243Plugin).Name	, "21.0.40"}, 
						{typeof(AutoCAD23LtPlugin).Name	, "16.1.0"}, 
						{typeof(AutoCAD24LtPlugin).Name	, "17.0.10"}, 
						{typeof(AutoCAD25LtPlugin).Name	, "19.1.20"}, 
						{typeof(AutoCAD28LtPlugin).Name	, "20.2.30"}, 
						{typeof(AutoCAD29LtPlugin).Name	, "20.2.80"}, 
						{typeof(AutoCAD30LtPlugin).Name	, "21.0.40"},
					};

		/// <summary>
		/// defaultShortName must be set before Init, because Init passes it to SetShortNameVersion;
		/// the process name is registered whatever Init returns.
		/// </summary>
		public AutoCADPlugin(string pAutoCadKeyPath, string theDefaultshortName = "AutoCAD"): base(pAutoCadKeyPath)
		{
			defaultShortName = theDefaultshortName;
			Init();
			m_oProcessList.Add(ACAD_PROCESS_NAME);
		}

		/// <summary>
		/// Same steps as the other constructor, with pYear also handed to the base constructor.
		/// </summary>
		public AutoCADPlugin(string pAutoCadKeyPath, string pYear, string theDefaultshortName = "AutoCAD"): 
			base(pAutoCadKeyPath, pYear)
		{
			defaultShortName = theDefaultshortName;
			Init();
			m_oProcessList.Add(ACAD_PROCESS_NAME);
		}

		/// <summary>
		/// Takes the last space-separated word before the first '-' in m_sProductName as the
		/// version, e.g. "CAD Map 2019 - English" gives "CAD Map 2019" and then "2019". A name part
		/// with no space leaves m_sProductVersion unchanged.
		/// </summary>
		protected void SetShortNameVersion(string theShortName)
		{
			m_sProductShortName = theShortName;
			// for 2016 version builds and above
			string[] productNames = m_sProductName.Split('-');
			// note: the Product name is former of: "AutoCAD 2016 - Russian" format, therefore, parse and remove the Language part of the name
			if(productNames.Length >= 1)
			{
				string[] productVersions = productNames[0].Trim().Split(' ');
				if(productVersions.Length >= 2)
				{
					m_sProductVersion = productVersions[productVersions.Length - 1]; // say "AutoCAD 2016" should take "2016"
				}
			}

		}

		/// <summary>
		/// Returns false without reading the registry when the pointer size is not 4 bytes, i.e. in
		/// a 64-bit process. The host counts as installed only when AcadLocation is non-empty and
		/// not the "$empty$" marker; then ProductName is read and the add-in is marked selected
		/// when the sub key's REGPATH equals RegKeyArxSubPath(). Exceptions are logged and the
		/// current m_bIsInitialized is returned.
		/// </summary>
		public override bool Init()
		{
			try
			{
				AdminManager.log.Begin("AutoCADPlugin.Init");
				if(IntPtr.Size != 4)
				{
					return false;
				}
				IBBRegistryKey regkey = _registry.LocalMachine.OpenSubKey(m_sRegKeyPathLM);
				m_sAppFolder = (string)regkey.GetValue("AcadLocation");

				string sArxSubPath = RegKeyArxSubPath();
				if(m_sAppFolder != null && m_sAppFolder.Length > 0 && m_sAppFolder != "$empty$")
				{
					m_sProductName = (string)regkey.GetValue("ProductName");
					m_sDescription = m_sProductName;

					SetShortNameVersion(defaultShortName);
		
					// try to get the selected registry key
					IBBRegistryKey regkey2 = _registry.LocalMachine.OpenSubKey(m_sRegKeyPathLM + sArxSubPath);
					if(regkey2 != null)
					{
						m_bInitSelected = (string)regkey2.GetValue("REGPATH") == sArxSubPath;
						m_bNewSelected = m_bInitSelected;
						regkey2.Close();
					}
					m_bIsInitialized = true;
				}
				regkey.Close();
			}
			catch(Exception ee)
			{
				AdminManager.log.Err(null, null, ee);
			}
			finally
			{
				AdminManager.log.End(m_bIsInitialized + "");
			}
			return m_bIsInitialized;
		}

		/// <summary>
		/// Tests the bit with value 2: flags 2 or 3 give true, 1 or 4 give false.
		/// </summary>
		public override bool CheckInstallFlags(int pInstFlags)
		{
			return (pInstFlags & 2) > 0;
		}
		#endregion

		#region Process Files Now

		/// <summary>
		/// Copies each named file from pSourcePath into pDestPath, or deletes it from pDestPath,
		/// one file at a time.
		/// </summary>
		protected void ProcessFilesNow(bool pDelete, string pSourcePath, string pDestPath, params string[]pFiles)
		{
			// Nothing happens when the destination is null, empty or missing; per-file errors are
			// logged and the loop moves on to the next file.
			if(pDestPath != null && pDestPath.Length > 0 && Directory.Exists(pDestPath))
			{
				foreach(string file in pFiles)
				{
					try
					{
						string sDestFile = Path.Combine(pDestPath, file);
						bool bExists = File.Exists(sDestFile);
						// A delete only happens for an existing file and a copy only for a missing
						// one, so an install never overwrites a PMP file already present.
						if(pDelete && bExists)
						{
							//make sure we only delete from the C Drive
							if(sDestFile.ToLower().StartsWith("c:"))
							{
								File.Delete(sDestFile);
							}
						}
						else if(!pDelete && !bExists)
						{
							string sSourceFile = Path.Combine(pSourcePath, file);
							File.Copy(sSourceFile, sDestFile);
						}
					}
					catch(Exception ee)
					{
						AdminManager.log.Err("AutoCADPlugin.ProcessPMPFiles", null, ee);
					}
				}
			}
		}
		
		/// <summary>
		/// The destination comes from the key's PrinterDescDir value; the key is closed here, so
		/// callers must not reuse it. A null key is skipped.
		/// </summary>
		private void ProcessFileNow(IBBRegistryKey pRegistryKey, bool pDelete, string pSourcePath, params string [] pFiles)
		{
			if(pRegistryKey != null)
			{
				string sDestPath = (string)pRegistryKey.GetValue("PrinterDescDir");
				pRegistryKey.Close();

				ProcessFilesNow(pDelete, pSourcePath, sDestPath, pFiles);
			}
		}
		
		/// <summary>
		/// For each profile name under the Profiles key it builds &lt;CU
		/// path&gt;\Profiles\&lt;name&gt;\General and applies the files to that profile's
		/// PrinterDescDir, in every user's hive when ForAllUsers holds. pRegKey is closed as soon
		/// as its subkey names are read.
		/// </summary>
		private void DoProcessPMPFiles(IBBRegistryKey pRegKey, string pDestPath, bool pDelete,
																				string pSourcePath, params string[] pFiles)
		{
			string sDestPath = pDestPath;
			string[] sUnnamedProfilePath = pRegKey.GetSubKeyNames();
			pRegKey.Close();
			
			foreach(string s in sUnnamedProfilePath)
			{
				string sSubKey = m_sRegKeyPathCU + REG_KEY_ACAD_PROFILES + @"\" + s + @"\General";

				if(ForAllUsers)
				{
					List<IBBRegistryKey> list = OpenUserSubKey(sSubKey, false);
					foreach(var regKey in list)
					{
						ProcessFileNow(regKey, pDelete, pSourcePath, pFiles);		
					}
				}
				else
				{
					IBBRegistryKey regkey = _registry.CurrentUser.OpenSubKey(sSubKey);
					ProcessFileNow(regkey, pDelete, pSourcePath, pFiles);
				}
			}
		}

		/// <summary>
		/// pDestPath is used only when a Profiles key cannot be opened; otherwise each profile's
		/// own PrinterDescDir decides the folder. With ForAllUsers and no user keys returned, the
		/// list is empty and no file is touched.
		/// </summary>
		protected void ProcessPMPFiles(bool pDelete, string pSourcePath, string pDestPath, params string[]pFiles)
		{
			try
			{
				string sDestPath = pDestPath;
				List<IBBRegistryKey> list = new List<IBBRegistryKey>();

				if(ForAllUsers)
				{
					list = OpenUserSubKey(m_sRegKeyPathCU + REG_KEY_ACAD_PROFILES, false);
				}
				else
				{
					IBBRegistryKey regkeyProfiles = _registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU + REG_KEY_ACAD_PROFILES);
					list.Add(regkeyProfiles);
				}
				
				foreach(var regKey in list)
				{
					if(regKey != null)
					{
						DoProcessPMPFiles(regKey, pDestPath, pDelete, pSourcePath, pFiles);
					}
					else
					{
						ProcessFilesNow(pDelete, pSourcePath, sDestPath, pFiles);
					}
				}
			}
			catch(Exception ee)
			{
				AdminManager.log.Err("AutoCADPlugin.ProcessPMPFiles", null, ee);
			}
		}

		#endregion
		#region Menus

		/// <summary>
		/// Starts from path\filename and, for each General Configuration key found, replaces it
		/// with that key's MenuFile value and forces a .CUI extension, e.g. a MenuFile of X\acad
		/// gives X\acad.CUI. With several users the last key found wins; each key is closed after
		/// reading.
		/// </summary>
		protected string GetMenuFile(string path, string filename)
		{
			string sCUIFile = Path.Combine(path, filename);
				
			try
			{
				List<IBBRegistryKey> list = new List<IBBRegistryKey>();
				
				if(ForAllUsers)
				{
					list = OpenUserSubKey(m_sRegKeyPathCU + GENERAL_CONFIG_PATH, false);
				}
				else
				{
					IBBRegistryKey reg = _registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU + GENERAL_CONFIG_PATH);
					list.Add(reg);
				}
				foreach(var regKey in list)
				{
					if(regKey != null)
					{
						sCUIFile = (string)regKey.GetValue("MenuFile", sCUIFile);
						regKey.Close();
						sCUIFile = Path.ChangeExtension(sCUIFile, ".CUI");
					}
				}
			}
			catch(Exception ee)
			{
				AdminManager.log.Err(null, null, ee);
			}
			return sCUIFile;
		}

		protected string GetProfileFile(string path, string filename)
		{
			string sCUIFile = Path.Combine(path, filename);
			return sCUIFile;
		}
		
		/// <summary>
		/// Returns true only when the resolved menu file exists and its UTF-8 text contains
		/// filename as a plain substring; any exception gives false.
		/// </summary>
		protected bool CheckCUIFile(string path, string filename)
		{
			try
			{
				string sCUIFile = GetMenuFile(path, filename);

				if(!File.Exists(sCUIFile))
				{
					return false;
				}
				
				StreamReader sr = new StreamReader(sCUIFile, Encoding.UTF8);
				string sCUIFileData = sr.ReadToEnd();
				sr.Close();
					
				if(sCUIFileData.IndexOf(filename) > -1)
				{
					return true;
				}
			}
			catch(Exception ee)
			{
				AdminManager.log.Err(null, null, ee);
			}
			return false;
		}

		/// <summary>
		/// The text is left unchanged when &lt;/CommonItems&gt; is absent. Otherwise the entry goes
		/// at the last newline before that tag, provided the newline lies after the opening
		/// &lt;CommonItems&gt;. For "&lt;CommonItems&gt;\n  &lt;A/&gt;\n&lt;/CommonItems&gt;" the
		/// insert point is the second '\n', so the new tag follows "&lt;A/&gt;" on its line and the
		/// closing tag keeps its own line.
		/// </summary>
		protected virtual void ProcessAddCUIFile(ref string pCUIFileData, string pBBCUIFile)
		{
			//insert our file just before the end of the file.
			int iCmdIndex = pCUIFileData.IndexOf(@"</CommonItems>");

			if(iCmdIndex > -1)
			{
				int iPfsIndex = pCUIFileData.LastIndexOf('\n', iCmdIndex);
				int iFirstIndex = pCUIFileData.LastIndexOf(@"<CommonItems>", iCmdIndex);
				//make sure we are on the same line
				if(iPfsIndex == -1 || iPfsIndex < iFirstIndex)
				{
					// With no newline between the tags, e.g. "<CommonItems></CommonItems>", the
					// entry is placed directly before the closing tag.
					iPfsIndex = iCmdIndex;
				}

				string sBBCUI = @"        " + PARTIAL_MENU_FILE_START_TAG + 
						pBBCUIFile + PARTIAL_MENU_FILE_END_TAG;

				pCUIFileData = pCUIFileData.Insert(iPfsIndex, sBBCUI);
				
			}
		}

		protected bool AddCUIFile(string path, string filename, string bbCuiFile)
		{
			try
			{
				string sCUIFile = GetMenuFile(path, filename);
					
				string sCUIBackUpFile = sCUIFile + "_BB.bak";

				if(!File.Exists(sCUIFile))
				{
					return false;
				}
				if(!File.Exists(sCUIBackUpFile))
				{
					File.Copy(sCUIFile, sCUIBackUpFile);
				}

				StreamReader sr = new StreamReader(sCUIFile, Encoding.UTF8);
				string sCUIFileData = sr.ReadToEnd();
				sr.Close();

				if(sCUIFileData.IndexOf(bbCuiFile) > -1)
				{
					return true;
				}

				ProcessAddCUIFile(ref sCUIFileData, bbCuiFile);

				StreamWriter sw = new StreamWriter(sCUIFile, false, Encoding.UTF8);
				sw.Write(sCUIFileData);
				sw.Close();
				return true;
			}
			catch(Exception ee)
			{
				AdminManager.log.Err(null, null, ee);
			}
			return false;
		}

		/// <summary>
		/// Searches case-insensitively for the name followed directly by the end tag, then for the
		/// nearest start tag before it; both must be found. Whitespace before the start tag is
		/// removed too, which takes out the indent ProcessAddCUIFile adds. Only the first match is
		/// removed.
		/// </summary>
		protected virtual void ProcessRemoveCUIFile(ref string pCUIFileData, string pBBCUIFile, bool pProcessAdd)
		{
			//strip out our contribution
			string sLookFor = pBBCUIFile + PARTIAL_MENU_FILE_END_TAG;
			int iCmdIndex = pCUIFileData.IndexOf(sLookFor, StringComparison.CurrentCultureIgnoreCase);

			if(iCmdIndex > -1)
			{
				int iStart = pCUIFileData.LastIndexOf(PARTIAL_MENU_FILE_START_TAG, iCmdIndex, 
														StringComparison.CurrentCultureIgnoreCase);
				if(iStart > -1)
				{
					//trim any white space leading the Start tag
					for(;iStart > 0 && char.IsWhiteSpace(pCUIFileData[iStart - 1]); iStart--)
					{
					}
					// The length runs from the moved start to the end of the name plus end tag,
					// e.g. iStart 10, iCmdIndex 40 and a 30-character sLookFor remove 60
					// characters.
					int iLength = iCmdIndex - iStart + sLookFor.Length;
					pCUIFileData = pCUIFileData.Remove(iStart, iLength);
				}
			}
		}

		/// <summary>
		/// Backs up once like AddCUIFile and rewrites the file even when nothing matched; returns
		/// true whenever the file exists and no exception occurs.
		/// </summary>
		protected bool RemoveCUIFile(string path, string filename, string bbCuiFile, bool pProcessAdd)
		{
			try
			{
				string sCUIFile = GetMenuFile(path, filename);
				
				string sCUIBackUpFile = sCUIFile + "_BB.bak";

				if(!File.Exists(sCUIFile))
				{
					return false;
				}

				if(!File.Exists(sCUIBackUpFile))
				{
					File.Copy(sCUIFile, sCUIBackUpFile);
				}

				StreamReader sr = new StreamReader(sCUIFile, Encoding.UTF8);
				string sCUIFileData = sr.ReadToEnd();
				sr.Close();
				
				ProcessRemoveCUIFile(ref sCUIFileData, bbCuiFile, pProcessAdd);
				StreamWriter sw = new StreamWriter(sCUIFile, false, Encoding.UTF8);
				sw.Write(sCUIFileData);
				sw.Close();
				return true;
			}
			catch(Exception ee)
			{
				AdminManager.log.Err(null, null, ee);
			}
			return false;
		}

		/// <summary>
		/// Returns true when the panel id is absent, and false when the file is missing or the
		/// panel's bounds cannot be found. The backup is made only once a removal is certain.
		/// </summary>
		protected bool RemoveProfileEntry(string path, string filename)
		{
			try
			{
				string sProfileFile = GetProfileFile(path, filename);

				string sProBackUpFile = sProfileFile + "_BB.bak";

				if(!File.Exists(sProfileFile))
				{
					return false;
				}

				StreamReader sr = new StreamReader(sProfileFile, Encoding.UTF8);
				string sProFileData = sr.ReadToEnd();
				sr.Close();
				
				int iCmdIndex = sProFileData.IndexOf(PROFILE_RIBBON_PANEL_ID);

				if(iCmdIndex == -1)
				{
					return true;
				}

				int iStart = sProFileData.LastIndexOf(PROFILE_RIBBON_PANEL_BEGIN, iCmdIndex);
				int iEnd = sProFileData.IndexOf(PROFILE_RIBBON_PANEL_END, iCmdIndex);

				if(iStart == -1 || iEnd == -1)
				{
					return false;
				}

				if(!File.Exists(sProBackUpFile))
				{
					File.Copy(sProfileFile, sProBackUpFile);
				}

				for( ; iStart > 0 && char.IsWhiteSpace(sProFileData[iStart - 1]); iStart--)
				{
				}
				// Removes from the first leading whitespace through the '>' inclusive, hence the
				// +1; e.g. iStart 100 and iEnd 180 remove 81 characters.
				sProFileData = sProFileData.Remove(iStart, iEnd - iStart + 1);

				StreamWriter sw = new StreamWriter(sProfileFile, false, Encoding.UTF8);
				sw.Write(sProFileData);
				sw.Close();
				return true;
			}
			catch(Exception ee)
			{
				AdminManager.log.Err(null, null, ee);
			}
			return false;
		}

		#endregion
		#region Protected Methods
		/// <summary>
		/// Returns an empty string for a null key. Both this and DoGetRegValue close the key they
		/// are given, so callers pass a freshly opened key and do not reuse it.
		/// </summary>
		private string GetRegValue(IBBRegistryKey pKey, string pValue)
		{
			string sRet = string.Empty;
			if(pKey != null)
			{
				sRet = (string)pKey.GetValue(pValue);
				pKey.Close();
			}
			return sRet;
		}

		/// <summary>
		/// pDefault is returned for a null key and handed to GetValue for a missing value.
		/// </summary>
		private static string DoGetRegValue(IBBRegistryKey pKey, string pValue, string pDefault)
		{
			string sRet = pDefault;
			if(pKey != null)
			{
				sRet = (string)pKey.GetValue(pValue, pDefault);
				pKey.Close();
			}
			return sRet;
		}

		/// <summary>
		/// Collects RoamableRootFolder from every user's host key, or only the current user's,
		/// skipping empty values. The result drives the per-folder loops in AddMenu, DoAddMenus and
		/// DoDeleteMenus. The all-user keys are closed only after every value has been read.
		/// </summary>
		protected List<string> GetAcadAppDataPaths()
		{
			List<string> acadAppDataPaths = new List<string>();
			
			if(ForAllUsers)
			{
				List<IBBRegistryKey> list = OpenUserSubKey(m_sRegKeyPathCU, false);

				foreach(var regKey in list)
				{
					string path = (string)regKey.GetValue("RoamableRootFolder");
					{
						if(!string.IsNullOrEmpty(path))
						{
							acadAppDataPaths.Add(path);
							AdminManager.log.Log("AutoCADPlugin.GetAcadAppDataPath key = " + regKey.Name);
							AdminManager.log.Log("AutoCADPlugin.GetAcadAppDataPath RoamableRootFolder = " + path);
							
						}
					}
				}
				foreach(var regKey in list)
				{
					regKey.Close();
				}
			}
			else
			{
				IBBRegistryKey regKey = _registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU);
				string sAcadAppDataPath = GetRegValue(regKey, "RoamableRootFolder");
				{
					if(!string.IsNullOrEmpty(sAcadAppDataPath))
					{
						acadAppDataPaths.Add(sAcadAppDataPath);
					}
				}
			}
			return acadAppDataPaths;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Leaves the ref arguments untouched for a null key. Otherwise it reads the loader and
		/// description and treats the remove value as true only when it equals 1, with a missing
		/// value read as 0; the key is closed here.
		/// </summary>
		protected void HandleRegKeySel(IBBRegistryKey pRegKeySel, 
									string pRegKeyLoader, string pRegKeyRemove,
									string pRegKeyDescription,
									ref string pLoader1, ref bool pRemove, 
									ref string pDescription)
		{
			if(pRegKeySel == null)
			{
				//nothing to do.
				return;
			}

			pLoader1 = (string)pRegKeySel.GetValue(pRegKeyLoader);
			pRemove = (int)pRegKeySel.GetValue(pRegKeyRemove, (object)0) == 1;
			pDescription = (string)pRegKeySel.GetValue(pRegKeyDescription);
			pRegKeySel.Close();
		}

		/// <summary>
		/// Builds %APPDATA%\Autodesk\ApplicationPlugins\Mirilix Software\&lt;year&gt;. Returns an
		/// empty string if the folder cannot be created; CopyFile then skips the copy.
		/// </summary>
		protected string AutoCADMirilixPluginsPath(bool pCreateDirectory)
		{
			string strAutoCADPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			strAutoCADPath = Path.Combine(strAutoCADPath, AUTOCAD_APPLICATION_PLUGINS_PATH);
			// A missing base folder is only logged; with pCreateDirectory, CreateDirectory later
			// makes every missing folder along the path.
			if(!Directory.Exists(strAutoCADPath))
			{
				AdminManager.log.Log(@"AutoCAD plugin folder not found: " + strAutoCADPath);
			}
			strAutoCADPath = Path.Combine(strAutoCADPath, MIRILIX_SOFTWARE);
			// Without a year, the files go directly under the Mirilix Software folder.
			if(!string.IsNullOrEmpty(m_sYear))
			{
				strAutoCADPath = Path.Combine(strAutoCADPath, m_sYear);
			}
			try
			{
				if(pCreateDirectory && !Directory.Exists(strAutoCADPath))
				{
					Directory.CreateDirectory(strAutoCADPath);
				}
			}
			catch(Exception ee)
			{
				AdminManager.log.Err(null, null, ee);
				strAutoCADPath = string.Empty;
			}
			return strAutoCADPath;
		}

		/// <summary>
		/// Returns false when the destination folder or the source file is missing; otherwise it
		/// overwrites any existing file. Copy errors propagate to the caller.
		/// </summary>
		protected bool CopyFile(string pFileName, string pSourcePath, string pDestPath)
		{
			if(string.IsNullOrEmpty(pDestPath) || !Directory.Exists(pDestPath))
			{
				return false;
			}
			string strSourceFile = Path.Combine(pSourcePath, pFileName);
			if(!File.Exists(strSourceFile))
			{
				AdminManager.log.Log(@"File Not Found: " + strSourceFile);
				return false;
			}
			string strDestFile = Path.Combine(pDestPath, pFileName);
			AdminManager.log.Log(@"Copy to " + strDestFile);
			File.Copy(strSourceFile, strDestFile, true);
			return true;
		}

		protected void CopyLocalizedFiles(string pAddinFileName, string pSourcePath, string pDestPath)
		{
			// because we donot know how many versions of resources we have, just iteratively copy all of 
			// resource folders like en, zh-CHS....ect then copy files into each folder.
			string[] langPaths = Directory.GetDirectories(pSourcePath);
			foreach(var langPath in langPaths)
			{
				string folder = Path.GetFileName(langPath);
				if(folder == "DWFTools")
				{
					// if the found folder is DWFTOOLS not the language branch
					continue;
				}

				// The satellite name comes from the add-in name, e.g. "PbPDF for Acad 20
				// Addin.dll" gives "PbPDF for Acad 20 Addin.resources.dll"; a language folder
				// without this file is skipped and no destination folder is made for it.
				string strResourceFileName = string.Format(@"{0}.resources.dll", Path.GetFileNameWithoutExtension(pAddinFileName));
				string sourceFile = Path.Combine(langPath, strResourceFileName);
				if(File.Exists(sourceFile))
				{
					string strDestPath = Path.Combine(pDestPath, folder);
					if(!Directory.Exists(strDestPath))
					{
						Directory.CreateDirectory(strDestPath);
					}

					// the resource language folder should be new create if not found package one.
					CopyFile(strResourceFileName, langPath, strDestPath);
				}
			}
		}

		/// <summary>
		/// Reads LOADER from the given machine key; the key must exist for the read to succeed.
		/// </summary>
		protected string GetAddinPath(string pArxPath)
		{
			IBBRegistryKey regkey = _registry.LocalMachine.OpenSubKey(pArxPath);
			string strAddinPath = (string)regkey.GetValue(REG_KEY_ARX_LOADER);
			regkey.Close();
			return strAddinPath;
		}

		/// <summary>
		/// Replaces the last segment of pArxPath with ARX20, e.g. X\ARX\Sel becomes X\ARX\ARX20. It
		/// then reads that key's LOADER and copies the add-in, its tasks DLL, the interop DLL and
		/// their satellites from the loader's folder to the per-user plugins folder. A path with no
		/// backslash after its first character returns at once; copy errors are logged, while
		/// registry lookup errors are not caught here.
		/// </summary>
		protected virtual void CopyFilesToAutocadPluginFolder(string pArxPath)
		{
			int startIdx = pArxPath.LastIndexOf(@"\");
			if(startIdx <= 0)
			{
				return;
			}
			string arxPath = pArxPath.Substring(0, startIdx + 1);
			arxPath += ARX_20;
			string strAddinPath = GetAddinPath(arxPath);
			string strAddinDir = Path.GetDirectoryName(strAddinPath);
			// which path is needed to copy add-in files into ?
			string strAutoCADAddinPluginPath = AutoCADMirilixPluginsPath(true);
			try
			{
				CopyFile(ACAD_20_ADDIN_NAME, strAddinDir, strAutoCADAddinPluginPath);
				CopyFile(ACAD_20_TASKS_DLL_NAME, strAddinDir, strAutoCADAddinPluginPath);
				CopyFile(MIRILIX_INTEROP_ACAD, strAddinDir, strAutoCADAddinPluginPath);

				CopyLocalizedFiles(ACAD_20_ADDIN_NAME, strAddinDir, strAutoCADAddinPluginPath);
			}
			catch(Exception ee)
			{
				AdminManager.log.Err(null, null, ee);
			}
		}

		/// <summary>
		/// Virtual so a derived plugin can write a different LOADER value; the base copies the
		/// value unchanged.
		/// </summary>
		protected virtual void UpdateLoaderRegKey(IBBRegistryKey pRegSrc, IBBRegistryKey pRegDest)
		{
			pRegDest.SetValue(REG_KEY_ARX_LOADER, pRegSrc.GetValue(REG_KEY_ARX_LOADER));
		}

		/// <summary>
		/// Copies DESCRIPTION, LOADCTRLS, LOADER and MANAGED from the machine ARX key and deletes
		/// any Remove value, so the entry loads again. regDest is closed here, while regSrc stays
		/// open for the caller's next user.
		/// </summary>
		private void UpdateRegDest(IBBRegistryKey regSrc, IBBRegistryKey regDest)
		{
			//update the regkeyArx to use our app folder
			regDest.SetValue(REG_KEY_ARX_DESCRIPTION, regSrc.GetValue(REG_KEY_ARX_DESCRIPTION));
			regDest.SetValue(REG_KEY_ARX_LOADCTRLS_KEY, regSrc.GetValue(REG_KEY_ARX_LOADCTRLS_KEY));
			UpdateLoaderRegKey(regSrc, regDest);
			regDest.SetValue(REG_KEY_ARX_MANAGED, regSrc.GetValue(REG_KEY_ARX_MANAGED));
			try
			{
				if(regDest.GetValue(REG_KEY_ARX_REMOVE) != null)
				{
					regDest.DeleteValue(REG_KEY_ARX_REMOVE);
				}
			}
			catch(Exception ee)
			{
				AdminManager.log.Err(null, null, ee);
			}
			regDest.Close();
		}

		/// <summary>
		/// Takes the parent of the product ProgramData folder and appends &lt;year&gt;\Pushbutton
		/// PDF\AutoCAD, e.g. parent P and year 2019 give P\2019\Pushbutton PDF\AutoCAD; AddMenu
		/// reads Menus and PC3 below it.
		/// </summary>
		protected string GetInstallFolder()
		{
			String sInstallPath = Directory.GetParent(Mirilix.Core.Utilities.Win32Util.ProgramDataProductFolder).FullName;
			sInstallPath = Path.Combine(sInstallPath, String.Format(@"{0}\Pushbutton PDF\AutoCAD", m_sYear));
			return sInstallPath;
		}

		/// <summary>
		/// pKey only gates the call: a null user key returns false, and otherwise the key is closed
		/// at once. The add-in is copied, then the machine ARX key is written into the user
		/// Applications key for every existing roamable folder, and menus, bitmaps and PMP files
		/// are placed per folder. The ARX key stays open across all users and is closed after the
		/// registry loop.
		/// </summary>
		private bool AddMenu(IBBRegistryKey pKey, string pArxPath)
		{
			if(pKey == null)
			{
				return false;
			}
			pKey.Close();
			CopyFilesToAutocadPluginFolder(pArxPath);
			IBBRegistryKey regkeyArxSel = _registry.LocalMachine.OpenSubKey(pArxPath);
			
			// get prefer folder of autocad
			List<string> acadAppDataPaths = GetAcadAppDataPaths();
			foreach(string sAcadAppDataPath in acadAppDataPaths)
			{
				AdminManager.log.Log("AutoCADPlugin.AddMenu AcadAppDataPath = " + sAcadAppDataPath);
				string sRegPath = RegKeyArxSubPath();

				if(!string.IsNullOrEmpty(sAcadAppDataPath) && Directory.Exists(sAcadAppDataPath))
				{
					if(ForAllUsers)
					{
						List<IBBRegistryKey> list = CreateUserSubKey(m_sRegKeyPathCU + sRegPath);
						foreach(var regKey in list)
						{
							UpdateRegDest(regkeyArxSel, regKey);
						}
					}
					else
					{
						IBBRegistryKey regkeyArxDest = _registry.CurrentUser.CreateSubKey(m_sRegKeyPathCU + sRegPath);
						UpdateRegDest(regkeyArxSel, regkeyArxDest);
					}
				}
			
			}
			//close the local machine
			regkeyArxSel.Close();

			// get bb install folder
			String sInstallPath = GetInstallFolder();

			// iterate through all the acad path and install menu file into proper place
			foreach(string sAcadAppDataPath in acadAppDataPaths)
			{
				// The roamable folder's last segment picks the menu language: deu, esp, fra, ita,
				// jpn and kor map to de, es, fr, it, ja and ko, and any other name uses the Menus
				// root. For example, ...\deu reads the ribbon from Menus\de\.
				string culture = new DirectoryInfo(sAcadAppDataPath).Name;
				string sMenusPath = sInstallPath + @"\Menus\";
				string sMenusCulture = string.Empty;

				switch(culture.ToLower())
				{
				case @"deu":
					culture = "de";
					break;
				case @"esp":
					culture = "es";
					break;
				case @"fra":
					culture = "fr";
					break;
				case @"ita":
					culture = "it";
					break;
				case @"jpn":
					culture = "ja";
					break;
				case @"kor":
					culture = "ko";
					break;
				default:
					culture = string.Empty;
					break;
				}

				// if the folder is not a kind them copy file in root folder, else copy in kind folder
				if(string.IsNullOrEmpty(culture))
				{
					sMenusCulture = sInstallPath + @"\Menus\";
				}
				else
				{
					sMenusCulture = sInstallPath + @"\Menus\" + culture + @"\";
				}
				string sSupportPath = sAcadAppDataPath + @"\Support\";
				string sPC3path = sInstallPath + @"\PC3\";
				string sPlotPath = sAcadAppDataPath + @"\Plotters\PMP Files\";
				// Bitmaps always come from the Menus root, not the culture folder, and the small
				// ones are saved under their 16 names in Support; only the ribbon cuix is taken
				// per culture, and it is saved as PbPDF.cuix.
				global::Mirilix.Plugin.Localization.Utilities.CopyLocalizedFile(sMenusPath + BB_PDF_SM_BMP, sSupportPath + BB_PDF_16_BMP, true);
				global::Mirilix.Plugin.Localization.Utilities.CopyLocalizedFile(sMenusPath + BB_PDF_LG_BMP, sSupportPath + BB_PDF_LG_BMP, true);
				global::Mirilix.Plugin.Localization.Utilities.CopyLocalizedFile(sMenusPath + BB_SET_SM_BMP, sSupportPath + BB_SET_16_BMP, true);
				global::Mirilix.Plugin.Localization.Utilities.CopyLocalizedFile(sMenusPath + BB_SET_LG_BMP, sSupportPath + BB_SET_LG_BMP, true);
				global::Mirilix.Plugin.Localization.Utilities.CopyLocalizedFile(sMenusPath + BB_BAT_SM_BMP, sSupportPath + BB_BAT_16_BMP, true);
				global::Mirilix.Plugin.Localization.Utilities.CopyLocalizedFile(sMenusPath + BB_BAT_LG_BMP, sSupportPath + BB_BAT_LG_BMP, true);
				global::Mirilix.Plugin.Localization.Utilities.CopyLocalizedFile(sMenusPath + BB_OLP_SM_BMP, sSupportPath + BB_OLP_16_BMP, true);

				global::Mirilix.Plugin.Localization.Utilities.CopyLocalizedFile(sMenusCulture + BB_MENU_RIBBON_CUIX, sSupportPath + BB_MENU_CUIX, true);
				AdminManager.log.Log("AutoCADPlugin.AddMenu copy " + sMenusCulture + @"PbPDF.Ribbon10.cuix to " + sSupportPath + BB_MENU_CUIX);
				
				// PMP files are copied from the PC3 install folder only where they are missing;
				// sPlotPath is the fallback used when the profiles key is absent.
				ProcessPMPFiles(false, sPC3path, sPlotPath, BB_PSDRV_PMP, BB_DWFDRV_PMP);
				
				//we only need these files during the install process
				File.Delete(sSupportPath + BB_MENU_MNR);
				File.Delete(sSupportPath + BB_MENU_MNC);
			}
			return true;
		}

		/// <summary>
		/// Runs only when AdminManager.RevuVersions holds exactly one entry. It then calls
		/// DoDeleteMenus for 2016 and 2017 with m_bIsRemovingSideBySidePluginMenus set, and
		/// restores the earlier flag value afterwards.
		/// </summary>
		private void RemovePreviousSideBySidePlugins()
		{
			if(AdminManager.RevuVersions.Count != 1)
			{
				//if there is more than one version done the work
				return;
			}
			List<string> yearsToCleanUp = new List<string>();
			yearsToCleanUp.Add(@"2016");
			yearsToCleanUp.Add(@"2017");
			
			bool bPrevSet = m_bIsRemovingSideBySidePluginMenus;
			m_bIsRemovingSideBySidePluginMenus = true;
			foreach(string sYear in yearsToCleanUp)
			{
				DoDeleteMenus(sYear);
			}

			m_bIsRemovingSideBySidePluginMenus = bPrevSet;
		}

		/// <summary>
		/// Cleans old side-by-side years first, then writes registry entries and files through
		/// AddMenu for each user key. Last, it registers PbPDF.cuix as a partial menu in every
		/// existing main menu file, including the one in the Acadm folder. Returns false only when
		/// an exception escapes; the individual steps log their own errors.
		/// </summary>
		protected bool DoAddMenus(string pArxPath)
		{
			try
			{
				AdminManager.log.Begin("AutoCADPlugin.AddMenus");
				// Asks for all users; the setter downgrades this to the current user for
				// non-admins.
				ForAllUsers = true;
				// remove the previous plugins any time before to add menu item
				RemovePreviousSideBySidePlugins();
				if(ForAllUsers)
				{
					List<IBBRegistryKey> regKeyCUList = OpenUserSubKey(m_sRegKeyPathCU, false);
					foreach(var regKeyCU in regKeyCUList)
					{
						// Each AddMenu call handles every roamable folder from
						// GetAcadAppDataPaths, not only the folder of regKeyCU's user.
						AddMenu(regKeyCU, pArxPath);
					}
				}
				else
				{
					IBBRegistryKey regkeyCU = _registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU);
					AddMenu(regkeyCU, pArxPath);
				}

				List<string> acadAppDataPaths = GetAcadAppDataPaths();
				foreach(string sAcadAppDataPath in acadAppDataPaths)
				{
					string pbPDFCUIX = Path.Combine(sAcadAppDataPath, ACAD_DEST_FOLDER_MENUS, BB_MENU_CUIX);

					_cuixFiles.ForEach(cuixFile => 
					{
						CallProcessCUI(sAcadAppDataPath, ACAD_DEST_FOLDER_MENUS, cuixFile, pbPDFCUIX, true);
					});

					CallProcessCUI(sAcadAppDataPath, ACAD_MECHANICAL_DEST_FOLDER_CUIX, ACAD_MECHANICAL_CUI, pbPDFCUIX, true);
				}
			}
			catch(Exception ee)
			{
				AdminManager.log.Err(null, null, ee);
				return false;
			}
			finally
			{
				AdminManager.log.End(null);
			}
			return true;
		}

		/// <summary>
		/// Deletes the PushbuttonPDF&lt;year&gt; subkey tree under the given Applications key if it
		/// exists, e.g. year 2017 removes PushbuttonPDF2017. Errors are logged, and a non-null
		/// pRegDest is closed either way.
		/// </summary>
		private void RemoveAcadAddinRegKey(IBBRegistryKey pRegDest, string year)
		{
			// remove the Add-index if the key is maintained by mirilix
			if(pRegDest != null)
			{
				try
				{
					string sToRemove = "PushbuttonPDF" + year;
					IBBRegistryKey regSubKey = pRegDest.OpenSubKey(sToRemove, false);
					if(regSubKey != null)
					{
						regSubKey.Close();
						pRegDest.DeleteSubKeyTree(sToRemove);//if this fails, so be it.
					}
				}
				catch(Exception ee)
				{
					AdminManager.log.Err(null, null, ee);
				}
				pRegDest.Close();
			}
		}

		/// <summary>
		/// With pYear empty it cleans the plugin's own year, while RemovePreviousSideBySidePlugins
		/// passes older years. It removes the registry entry, PMP files and partial menu
		/// registrations for every roamable folder. When the machine key is missing nothing is done
		/// and true is still returned; false only follows an exception.
		/// </summary>
		protected bool DoDeleteMenus(string pYear = "")
		{
			try
			{
				ForAllUsers = true;

				IBBRegistryKey regkeyLM = _registry.LocalMachine.OpenSubKey(m_sRegKeyPathLM);
				if(regkeyLM != null)
				{
					regkeyLM.Close();
					string sAppSubPath = @"\Applications";

					if(ForAllUsers)
					{
						List<IBBRegistryKey> regKeyAppList = CreateUserSubKey(m_sRegKeyPathCU + sAppSubPath);

						foreach(var regKeyApp1 in regKeyAppList)
						{
							RemoveAcadAddinRegKey(regKeyApp1, string.IsNullOrEmpty(pYear) ? m_sYear : pYear);
						}
					}
					else
					{
						IBBRegistryKey regkeyApp;
						// For the plugin's own year the key is created if missing; for another
						// year it is only opened writable, so a missing key arrives as null and is
						// skipped.
						if(string.IsNullOrEmpty(pYear))
						{
							//delete regular keys
							regkeyApp = _registry.CurrentUser.CreateSubKey(m_sRegKeyPathCU + sAppSubPath);
						}
						else
						{
							//delete provided year keys
							regkeyApp = _registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU + sAppSubPath, true);
						}
						RemoveAcadAddinRegKey(regkeyApp, string.IsNullOrEmpty(pYear) ? m_sYear : pYear);
					}

					List<string> acadAppDataPaths = GetAcadAppDataPaths();
					for(int n = 0; n < acadAppDataPaths.Count; ++n)
					{
						string sAcadAppDataPath = acadAppDataPaths[n];
						//ensure the path ends in the delimitter
						if(!sAcadAppDataPath.EndsWith(@"\"))
						{
							// For example, a folder R becomes R\, so the PMP path below is
							// R\Plotters\PMP Files\.
							sAcadAppDataPath += @"\";
						}
						string sPlotPathProf = sAcadAppDataPath + @"Plotters\PMP Files\";
						// The source path is read only when copying, so null is passed for this
						// delete pass.
						ProcessPMPFiles(true, null, sPlotPathProf, BB_PSDRV_PMP, BB_DWFDRV_PMP);

						string pbPDFCUIX = Path.Combine(sAcadAppDataPath, ACAD_DEST_FOLDER_MENUS, BB_MENU_CUIX);

						_cuixFiles.ForEach(cuixFile => 
						{
							CallProcessCUI(sAcadAppDataPath, ACAD_DEST_FOLDER_MENUS, cuixFile, pbPDFCUIX, false);
						});

						CallProcessCUI(sAcadAppDataPath, ACAD_MECHANICAL_DEST_FOLDER_CUIX, ACAD_MECHANICAL_CUI, pbPDFCUIX, false);
					}
					return true;
				}
			}
			catch(Exception ee)
			{
				AdminManager.log.Err(null, null, ee);
				return false;
			}
			finally
			{
				AdminManager.log.End(null);
			}

			return true;
		}

		private void CallProcessCUI(string acadAppDataPath, string cuixFileFolder, string cuixFileName, string pbPDFCuix, bool isInstalling)
		{
			string acadCuix = Path.Combine(acadAppDataPath, cuixFileFolder, cuixFileName);

			if(File.Exists(acadCuix))
			{
				ProcessCUI(acadCuix, pbPDFCuix, isInstalling);
			}
		}

		
		public void DoUninstallMenus(string acadCurrUserPath)
		{
			try
			{
				// a hack way to remove menu in all users folder
				string userFolderName = Environment.GetEnvironmentVariable("USERPROFILE");
				string fileToDeleteRelativeName = acadCurrUserPath.Replace(userFolderName, string.Empty);

				DirectoryInfo[] dirs = new DirectoryInfo(Environment.GetEnvironmentVariable("USERPROFILE")).Parent.GetDirectories();
				foreach(var dir in dirs)
				{
					string newPath = dir.FullName + fileToDeleteRelativeName + ACAD_DEST_FOLDER_MENUS;
					if(Directory.Exists(newPath))
					{
						File.Delete(Path.Combine(newPath, BB_PDF_16_BMP));
						File.Delete(Path.Combine(newPath, BB_PDF_LG_BMP));
						File.Delete(Path.Combine(newPath, BB_SET_16_BMP));
						File.Delete(Path.Combine(newPath, BB_SET_LG_BMP));
						File.Delete(Path.Combine(newPath, BB_BAT_16_BMP));
						File.Delete(Path.Combine(newPath, BB_BAT_LG_BMP));
						File.Delete(Path.Combine(newPath, BB_OLP_16_BMP));
						File.Delete(Path.Combine(newPath, BB_MENU_CUIX));
					}
				}
			}
			catch(Exception ee)
			{
				AdminManager.log.Err(null, null, ee);
			}
			finally
			{
				AdminManager.log.End(null);
			}
		}

		/// <summary>
		/// A plain suffix test, e.g. \Applications\PushbuttonPDF2019 matches year 2019; an empty
		/// m_sYear matches any string.
		/// </summary>
		protected bool IsYearMatch(string pRegKeyArxSubPath)
		{
			return pRegKeyArxSubPath.EndsWith(m_sYear);
		}

		/// <summary>
		/// Appends the year taken from pYear, or from m_sYear when pYear is empty, e.g. 2019 gives
		/// \Applications\PushbuttonPDF2019. The suffix is left off when no year is known or when
		/// the pYear argument itself is "2015".
		/// </summary>
		protected virtual string RegKeyArxSubPath(string pYear = "")
		{
			string sYear = string.IsNullOrEmpty(pYear) ? m_sYear : pYear;
			string sRet = REG_KEY_ARX_SUBPATH;
			if(!string.IsNullOrEmpty(sYear) && pYear != "2015")
			{
				sRet += sYear;
			}
			return sRet;
		}

		/// <summary>
		/// Passes the path to UpdateKeyPath by reference and opens whatever path results under the
		/// machine hive; the caller owns the returned key.
		/// </summary>
		protected IBBRegistryKey RegKeyAcadApp()
		{
			string sRegKeyPath = REG_KEY_ACAD_APP;
			UpdateKeyPath(ref sRegKeyPath);
			return _registry.LocalMachine.OpenSubKey(sRegKeyPath);
		}

		/// <summary>
		/// Reads the host's Location from the machine key and hands it to CUIInvoker to add or
		/// remove the partial menu. Returns false only when the machine key is missing; invoker
		/// errors are logged and still give true.
		/// </summary>
		protected bool ProcessCUI(string pAcadCUIFile, string pPartialCUIFile, bool pInstall)
		{
			AdminManager.log.Log(@"AutoCADPlugin.ProcessCUI");

			IBBRegistryKey regkeyLocation = _registry.LocalMachine.OpenSubKey(m_sRegKeyPathLM);

			if(regkeyLocation != null)
			{
				try
				{
					string sAcadLocation = (string)regkeyLocation.GetValue("Location");
					regkeyLocation.Close();

					CUIInvoker oCUIInvoker = new CUIInvoker();
					oCUIInvoker.InstallOrRemovePartialMenu(pInstall, sAcadLocation, pAcadCUIFile, pPartialCUIFile, false);
				}
				catch(Exception ee)
				{
					AdminManager.log.Err(null, null, ee);
				}
				return true;
			}
			return false;
		}

		#endregion
	}
}
