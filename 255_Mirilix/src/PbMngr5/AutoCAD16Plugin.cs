/*
 * Registers and removes an AutoCAD R16 add-in for the current user through the registry and
 * per-user support files. The constructor takes a version segment from the product registry path.
 * Init reads the install location and product name from the machine key. It marks the add-in
 * selected when the user's ARX LOADER value matches the reference value under the vendor machine
 * key. AddMenus copies the loader values, menu and bitmap files into the user's roaming folder and
 * hands plotter files to ProcessPMPFiles, and DeleteMenus undoes this; each public step is
 * bracketed by log Begin and End calls.
 */
using Microsoft.Win32;
using System;
using System.IO;

namespace Mirilix.PbMngr5
{    public class AutoCAD16Plugin : AutoCADPlugin
    {
		private string wsVerNumber;
		public AutoCAD16Plugin(string pAutoCadKeyPath) : base(pAutoCadKeyPath) 
        {
			try
			{				
				// The fourth path segment is taken as the version, so "A\B\C\R16.2\D" gives
				// "R16.2".
				string[] split=pAutoCadKeyPath.Split(new char[] {'\\'});
				if (split != null && split.Length>3)
				{
					this.wsVerNumber=split[3];
				}
				// Any segment not starting with "R16", such as "R15.0", is replaced by "R16.0". If
				// the path has four or fewer segments, the field is still unset here, and the
				// resulting exception is caught and logged below.
				if (!this.wsVerNumber.StartsWith("R16"))
				{
					this.wsVerNumber="R16.0";
				}				
			}
			catch (Exception e)
			{
				FormPbMngr.log.Err("AutoCAD16Plugin.AutoCAD16Plugin", null, e);
			}
        }
        public override bool Init()
        {
            RegistryKey oKey = null;
            try
            {
				FormPbMngr.log.Begin("AutoCAD16Plugin.Init");
                oKey = Registry.LocalMachine.OpenSubKey(m_sRegKeyPath);
                if (null != oKey)
                {
                    this.m_sAppFolder = (String)oKey.GetValue("AcadLocation");                    
					// "$empty$" is treated like a blank location, so neither the product name nor
					// the initialized flag is set.
					if (m_sAppFolder.Length > 0 && m_sAppFolder != "$empty$")
					{
						this.m_sProductName = (String)oKey.GetValue("ProductName");
						this.m_sDescription = this.m_sProductName;

						RegistryKey oSubKey;
						// Both start empty, so when neither key exists they compare equal and the
						// add-in counts as selected.
						string asLibArxDefined = "";
						string asLibArxRef = "";
						
						// get the loader values from each location
						oSubKey = Registry.CurrentUser.OpenSubKey(m_sRegKeyPath + REG_KEY_ARX_SUBPATH);
                        if (null != oSubKey)
                        {                        
                            asLibArxDefined = (String)oSubKey.GetValue("LOADER");
                            oSubKey.Close();
                        }
						oSubKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Mirilix Software\Pushbutton PDF\AutoCAD\ARX16");
                        if (null != oSubKey)
                        {                        
                            asLibArxRef = (String)oSubKey.GetValue("LOADER");
                            oSubKey.Close();
                        }

						// String equality compares the LOADER values by content, so the add-in
						// counts as selected only when the user entry matches the reference entry.
						this.m_bSelected = (asLibArxDefined == asLibArxRef);
                        this.m_bIsInitialized = true;
					}
                    oKey.Close();
                }
            }
            catch (Exception e)
            {
                FormPbMngr.log.Err((string)null, (string)null, e);
                if (oKey != null)
                    oKey.Close();
            }
			finally
			{
				// The result is logged as "True" or "False" on every exit path, including after an
				// exception.
				FormPbMngr.log.End(m_bIsInitialized.ToString());
			}            
            return m_bIsInitialized;
        }
		public override bool SupportedLicenseCode(int pProductCode)
		{
			// Only these two product codes are accepted.
			return pProductCode == 102 || pProductCode == PRODUCT_CODE_SERVER;
		}
		/// <summary>
		/// Returns an empty string when the user's product key is absent.
		/// </summary>
		private string GetAppDataFolder() 
		{
			RegistryKey oKey = Registry.CurrentUser.OpenSubKey(this.m_sRegKeyPath);
			string sRetVal = "";
			if (null != oKey)
			{
				sRetVal = (String)oKey.GetValue("RoamableRootFolder");
				oKey.Close();
			}
			return sRetVal;
		}
        public override bool AddMenus()
        {			
            try
            {				
				FormPbMngr.log.Begin("AutoCAD16Plugin.AddMenus");
				
				
				// The user key is only checked for existence and is closed at once; nothing below
				// reads from it.
				RegistryKey oKey = Registry.CurrentUser.OpenSubKey(this.m_sRegKeyPath);
                if (null != oKey)
                {
					oKey.Close();

					//check the autoload setting in the machine registry, copy it to the user's registry
					// This copies the loader entries from the machine key into the user's key, so
					// the next Init sees matching LOADER values. If the machine key is missing,
					// oLMKey is null and the method returns false after logging.
					using (RegistryKey oLMKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Mirilix Software\Pushbutton PDF\AutoCAD\ARX16"))
					using (RegistryKey oCUKey = Registry.CurrentUser.CreateSubKey(m_sRegKeyPath + REG_KEY_ARX_SUBPATH))
					{
						oCUKey.SetValue("DESCRIPTION", oLMKey.GetValue("DESCRIPTION"));
						oCUKey.SetValue("LOADCTRLS", oLMKey.GetValue("LOADCTRLS"));
						oCUKey.SetValue("LOADER", oLMKey.GetValue("LOADER"));
					}
					

					// Files come from the shared application-data folder and go under the user's
					// roaming root from GetAppDataFolder.
					string  fromPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Mirilix Software\Pushbutton PDF\AutoCAD\");
					string  toPath		= GetAppDataFolder();


					string sFromSupportPath		= fromPath + @"Menus\";
					string sToSupportPath		= toPath + @"\Support\";
					string sFromPlotterPath		= fromPath + @"PC3\";
					string sToPlotterPath		= toPath + @"\Plotters\PMP Files\";


					// Existing files are overwritten. A missing source file throws, which skips
					// every later step and makes the method return false.
					File.Copy(sFromSupportPath + BB_PDF_SM_BMP, sToSupportPath + BB_PDF_SM_BMP, true);
					File.Copy(sFromSupportPath + BB_PDF_LG_BMP, sToSupportPath + BB_PDF_LG_BMP, true);
					File.Copy(sFromSupportPath + BB_SET_SM_BMP, sToSupportPath + BB_SET_SM_BMP, true);
					File.Copy(sFromSupportPath + BB_SET_LG_BMP, sToSupportPath + BB_SET_LG_BMP, true);
					File.Copy(sFromSupportPath + BB_BAT_SM_BMP, sToSupportPath + BB_BAT_SM_BMP, true);
					File.Copy(sFromSupportPath + BB_BAT_LG_BMP, sToSupportPath + BB_BAT_LG_BMP, true);
					File.Copy(sFromSupportPath + BB_OLP_SM_BMP, sToSupportPath + BB_OLP_SM_BMP, true);
					File.Copy(sFromSupportPath + BB_OLP_LG_BMP, sToSupportPath + BB_OLP_LG_BMP, true);
			
					File.Copy(sFromSupportPath + BB_MENU_MNS, sToSupportPath + BB_MENU_MNS, true);
					File.Copy(sFromSupportPath + BB_MENU_MNU, sToSupportPath + BB_MENU_MNU, true);

					//Handle the PMP files
					bool copyOnly = false;
					// Here the call gets a real source folder and copyOnly false; DeleteMenus
					// passes a null source and true.
					ProcessPMPFiles(copyOnly,sFromPlotterPath,sToPlotterPath,
						(new string[] {BB_PDFDRV_PMP, BB_PSDRV_PMP, BB_DWFDRV_PMP}));

					// File.Delete does not throw for an absent file, so these succeed on a first
					// install.
					File.Delete(sToSupportPath + BB_MENU_MNR);
					File.Delete(sToSupportPath + BB_MENU_MNC);
                }
            }
            catch (Exception e)
            {
                FormPbMngr.log.Err((string)null, (string)null, e);
                return false;
            }
			finally
			{
				FormPbMngr.log.End(null);
			}
            return true;
        }
        public override bool DeleteMenus()
        {
            try
            {
                FormPbMngr.log.Begin("AutoCAD16Plugin.DeleteMenus");
                // Unlike AddMenus, this checks the machine key rather than the user key before
                // proceeding.
                RegistryKey oKey = Registry.LocalMachine.OpenSubKey(this.m_sRegKeyPath);
                if (null != oKey)
                {
                    oKey.Close();
										
					// Passing false means a missing ARX subkey is not an error.
					Registry.CurrentUser.DeleteSubKey(m_sRegKeyPath + REG_KEY_ARX_SUBPATH, false);

					string  toPath		= GetAppDataFolder();
						
					// The root is normalized to end in a backslash, so the subpaths below omit a
					// leading one.
					if(!toPath.EndsWith(@"\")) 
						toPath += @"\";

					string sSupportPath = toPath + @"Support\";
					string sPlotterPath = toPath + @"Plotters\PMP Files\";

					File.Delete(sSupportPath + BB_PDF_SM_BMP);
					File.Delete(sSupportPath + BB_PDF_LG_BMP);
					File.Delete(sSupportPath + BB_SET_SM_BMP);
					File.Delete(sSupportPath + BB_SET_LG_BMP);
					File.Delete(sSupportPath + BB_BAT_SM_BMP);
					File.Delete(sSupportPath + BB_BAT_LG_BMP);
					File.Delete(sSupportPath + BB_OLP_SM_BMP);
					File.Delete(sSupportPath + BB_OLP_LG_BMP);

					// The CUI file is only removed here; AddMenus never copies it.
					if (File.Exists(sSupportPath + BB_MENU_CUI))
					{
						File.Delete(sSupportPath + BB_MENU_CUI);
					}
					File.Delete(sSupportPath + BB_MENU_MNS);
					File.Delete(sSupportPath + BB_MENU_MNU);
					File.Delete(sSupportPath + BB_MENU_MNR);
					File.Delete(sSupportPath + BB_MENU_MNC);
					
					//Handle the PMP files
					bool copyOnly = true;
					// No source folder is given, and copyOnly is true for the removal pass.
					ProcessPMPFiles(copyOnly,null,sPlotterPath,
						(new string[] {BB_PDFDRV_PMP, BB_PSDRV_PMP, BB_DWFDRV_PMP}));
                }
            }
            catch (Exception e)
            {                
                FormPbMngr.log.Err((string)null, (string)null, e);
                // Any failure aborts the remaining deletions; files and the subkey removed before
                // it stay removed.
                return false;
            }
			finally
			{
				FormPbMngr.log.End(null);
			}
            return true;
        }
    }
}
