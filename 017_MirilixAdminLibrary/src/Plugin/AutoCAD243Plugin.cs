/*
 * Checks the machine-wide registry key for one release of the host application, then sets the
 * plugin's initial selection from per-user registry values, read from every user hive as SYSTEM
 * and from the current user otherwise. Init needs to run before UninstallMenus, which uses the
 * roamable folder Init keeps in m_sAcadCurrUserPath. AddMenus and DeleteMenus share m_bCanProcess:
 * the first to work clears it, after which the other returns true with no effect.
 * UpdateLoaderRegKey and CopyFilesToAutocadPluginFolder put the add-in files in place and aim the
 * loader value at them.
 */
using IBBRegistry = SelviDex.IBBRegistry; using IBBRegistryKey = SelviDex.IBBRegistryKey; using BBRegistryFactory = SelviDex.BBRegistryFactory; // the registry wrapper of 151 (SelviDex); Microsoft.Win32 (151), the core and the Brewery hold other IBBRegistry copies
using System;
using System.IO;
using System.Collections.Generic;
using Mirilix.Core.Utilities;
using SelviDex;

namespace Mirilix.Admin.Library.Plugin
{
	public class AutoCAD243Plugin : AutoCADPlugin
	{
		/// <summary>
		/// Files copied from the installer folder; ADDIN_NAME is the file the LOADER value names.
		/// </summary>
		private const string ADDIN_NAME = "PbPDF for Acad 243 Addin.dll";
		private const string AEC_ADDIN_NAME = "PbPDF for Acad 243 AECObjectHandler.dll";
		private const string ACAD_243_TASKS_DLL_NAME = "PbPDF for Acad 243 Tasks.dll";

		// Product Keys
		private const string REG_KEY_ARX243_PATH = "SOFTWARE\\Mirilix Software\\{0}\\Plugins\\AutoCAD\\ARX243";
		/// <summary>
		/// Value names read per user by HandleRegKeySel; UpdateLoaderRegKey writes LOADER.
		/// </summary>
		private const string REG_KEY_ARX243_LOADER = "LOADER";
		private const string REG_KEY_ARX243_REMOVE = "Remove";
		private const string REG_KEY_ACAD_LOCATION_VALUE = "AcadLocation";
		private const string REG_KEY_PRODUCT_NAME_VALUE = "ProductName";
		private const string REG_KEY_ROAMABLE_ROOT_FOLDER_VALUE = "RoamableRootFolder";

		/// <summary>
		/// Roamable root folder of the chosen user, assigned in Init; still null if Init stops
		/// earlier, in which case UninstallMenus passes null.
		/// </summary>
		string m_sAcadCurrUserPath;

        /// <summary>
        /// Both constructors enable side-by-side processing; the second also forwards a year to the
        /// base.
        /// </summary>
        public AutoCAD243Plugin(string pAutoCadKeyPath) : base(pAutoCadKeyPath, "AutoCAD")
		{
			m_bCanProcessSideBySide = true; 
		}

		public AutoCAD243Plugin(string pAutoCadKeyPath, string pYear) : base(pAutoCadKeyPath, pYear, "AutoCAD")
		{
			m_bCanProcessSideBySide = true; 
		}

		/// <summary>
		/// Gives false with no logging when this type has no autoCADPluginSupport entry or its
		/// release does not support m_sYear. Otherwise it returns m_bIsInitialized, which is set
		/// true here only after the install folder is found and the user keys are read without
		/// throwing.
		/// </summary>
		public override bool Init()
		{
			string sSupportedAutocadRelease;
			if (!autoCADPluginSupport.ContainsKey(typeof(AutoCAD243Plugin).Name))
				return false;

			sSupportedAutocadRelease = autoCADPluginSupport[typeof(AutoCAD243Plugin).Name];
			if(!IsPluginSupported(sSupportedAutocadRelease, m_sYear))
                return false;

			try
			{
				AdminManager.log.Begin(GetType().Name + ".Init");

				IBBRegistryKey reg = _registry.LocalMachine.OpenSubKey(m_sRegKeyPathLM);
				if (reg != null)
				{
					m_sAppFolder = (string)reg.GetValue(REG_KEY_ACAD_LOCATION_VALUE);
					// A missing, empty or "$empty$" AcadLocation means no install, so the
					// selection fields stay as they were.
					if (m_sAppFolder != null && m_sAppFolder.Length > 0 && m_sAppFolder != "$empty$")
					{
						m_sProductName = (string)reg.GetValue(REG_KEY_PRODUCT_NAME_VALUE);
						SetShortNameVersion(defaultShortName);
						AppendYear(ref m_sProductName);
						m_sDescription = m_sProductName;

						{
							IBBRegistryKey cregLoader;
							// When no user key supplies values, the empty loader fails File.Exists
							// below and the plugin starts unselected.
							string sLoader = "";
							bool bRemove = false;
							string sCurrAutocadPath = string.Empty;
                        
							string sArxKeySubPath = RegKeyArxSubPath("");
							if (EnvironmentUtil.IsUserSYSTEM)
							{
								// Every user key is handed to HandleRegKeySel with the same ref
								// variables, so the values remaining after the last key win.
								List<IBBRegistryKey> regKeys = OpenUserSubKey(m_sRegKeyPathCU + sArxKeySubPath, false);
								foreach (IBBRegistryKey regKey in regKeys)
									HandleRegKeySel(regKey, REG_KEY_ARX243_LOADER, REG_KEY_ARX243_REMOVE, REG_KEY_ARX_DESCRIPTION, ref sLoader, ref bRemove, ref sCurrAutocadPath);
							}
							else
							{
								cregLoader = _registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU + sArxKeySubPath);
								HandleRegKeySel(cregLoader, REG_KEY_ARX243_LOADER, REG_KEY_ARX243_REMOVE, REG_KEY_ARX_DESCRIPTION, ref sLoader, ref bRemove, ref sCurrAutocadPath);
							}

							if (EnvironmentUtil.IsUserSYSTEM)
							{
								List<IBBRegistryKey> regKeys = OpenUserSubKey(m_sRegKeyPathCU, false);
								bool bFound = false;
								foreach (IBBRegistryKey regKey in regKeys)
								{
									// The first user with a non-empty roamable folder wins. Every
									// key in the list is closed.
									if (!bFound)
									{
										m_sAcadCurrUserPath = (string)regKey.GetValue(REG_KEY_ROAMABLE_ROOT_FOLDER_VALUE);
										bFound = !string.IsNullOrEmpty(m_sAcadCurrUserPath);
									}

									regKey.Close();
								}
							}
							else
							{
								IBBRegistryKey cregUser = _registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU);
								if (cregUser != null)
								{
									m_sAcadCurrUserPath = (string)cregUser.GetValue(REG_KEY_ROAMABLE_ROOT_FOLDER_VALUE);
									cregUser.Close();
								}
							}

							// For roamable folder R the result is R\Support\PbPDF.cuix; a null
							// folder concatenates as empty, giving \Support\PbPDF.cuix.
							string sAcadCuiKey = m_sAcadCurrUserPath + "\\" + "Support\\PbPDF.cuix";

							// Selected only if the loader and .cuix files exist, no Remove mark
							// was read, the plugin is enabled and the sub-path matches the year;
							// short-circuiting makes IsYearMatch the last check evaluated.
							m_bInitSelected = File.Exists(sLoader) && !bRemove && File.Exists(sAcadCuiKey) && m_bIsEnabled && IsYearMatch(sArxKeySubPath);

							// With both flags equal, no selection change is pending at start.
							m_bNewSelected = m_bInitSelected;

							m_bIsInitialized = true;

							// Placed after the selection is computed, so the menus it may delete
							// do not change m_bInitSelected.
							CleanupRegistry(bRemove, sLoader);
						}
					}
					reg.Close();
				}
			}
			catch (Exception excp)
			{
				// The exception is logged, not rethrown; the method returns m_bIsInitialized
				// unchanged from that point.
				AdminManager.log.Err(null, null, excp);
			}
			finally
			{
				AdminManager.log.End(m_bIsInitialized.ToString());
			}

			return m_bIsInitialized;
		}

		/// <summary>
		/// Does not read pRegSrc; LOADER becomes AutoCADMirilixPluginsPath(false) combined with
		/// ADDIN_NAME, so folder P yields P\PbPDF for Acad 243 Addin.dll.
		/// </summary>
		protected override void UpdateLoaderRegKey(IBBRegistryKey pRegSrc, IBBRegistryKey pRegDest)
		{
			string value = AutoCADMirilixPluginsPath(false);
			value = Path.Combine(value, ADDIN_NAME);
			pRegDest.SetValue(REG_KEY_ARX243_LOADER, value);
		}

		public override bool AddMenus()
		{
			if (!m_bCanProcess) return true;

			AdminManager.log.Begin(GetType().Name + ".AddMenus");

			// With m_sYear "2020" this gives "SOFTWARE\Mirilix
			// Software\2020\Plugins\AutoCAD\ARX243" before UpdateKeyPath adjusts it.
			string regPath = string.Format(REG_KEY_ARX243_PATH, m_sYear);
			UpdateKeyPath(ref regPath);
			bool result = DoAddMenus(regPath);

			// Cleared no matter what DoAddMenus returned, so repeating the call does nothing.
			m_bCanProcess = false;

			return result;

		}

		/// <summary>
		/// Same once-only gate as AddMenus; DoDeleteMenus gets an empty path.
		/// </summary>
		public override bool DeleteMenus()
		{
			if (!m_bCanProcess) return true;

			AdminManager.log.Begin(GetType().Name + ".DeleteMenus");

			bool result = DoDeleteMenus("");
			m_bCanProcess = false;

			return result;
		}
        /// <summary>
        /// Takes the folder Init stored in m_sAcadCurrUserPath.
        /// </summary>
        public override void UninstallMenus()
		{
			DoUninstallMenus(m_sAcadCurrUserPath);
		}

		/// <summary>
		/// Acts only when a Remove mark was read and no loader path found. It calls DoDeleteMenus
		/// directly, outside the m_bCanProcess gate, holding m_bIsRemovingSideBySidePluginMenus
		/// true for the call and restoring its prior value afterwards.
		/// </summary>
		private void CleanupRegistry(bool pRemove, string pLoader)
		{
			if (pRemove && string.IsNullOrEmpty(pLoader))
			{
				bool bTemp = m_bIsRemovingSideBySidePluginMenus;
				m_bIsRemovingSideBySidePluginMenus = true;
				DoDeleteMenus("");
				m_bIsRemovingSideBySidePluginMenus = bTemp;
			}
		}

		/// <summary>
		/// Copies the add-in, object handler, tasks and MIRILIX_INTEROP_ACAD files from the
		/// directory of the add-in path derived from pArxPath, then the localized files for the
		/// add-in and object handler. The three path lookups are outside the try, so their
		/// exceptions reach the caller.
		/// </summary>
		protected override void CopyFilesToAutocadPluginFolder(string pArxPath)
        {
            string sAddinPath = GetAddinPath(pArxPath);
            string sInstallerPath = Path.GetDirectoryName(sAddinPath);
            string sAcadPluginPath = AutoCADMirilixPluginsPath(true);
            try
            {
                // copy the addin
                CopyFile(ADDIN_NAME, sInstallerPath, sAcadPluginPath);
                //Copy object Handler
                CopyFile(AEC_ADDIN_NAME, sInstallerPath, sAcadPluginPath);
                // copy the tasks as well
                CopyFile(ACAD_243_TASKS_DLL_NAME, sInstallerPath, sAcadPluginPath);

                // copy Mirilix.Interop.Acad
                CopyFile(MIRILIX_INTEROP_ACAD, sInstallerPath, sAcadPluginPath);

                // copy the localized dlls
                CopyLocalizedFiles(ADDIN_NAME, sInstallerPath, sAcadPluginPath);
                //Copy localized resources object Handler
                CopyLocalizedFiles(AEC_ADDIN_NAME, sInstallerPath, sAcadPluginPath);
            }
            catch (Exception excp)
            {
                // A failed copy is logged and stops the copies after it; nothing is rethrown.
                AdminManager.log.Err(null, null, excp);
            }
        }
	}
}
