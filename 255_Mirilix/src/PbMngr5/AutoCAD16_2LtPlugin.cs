/*
 * Adapts the LT plugin to a release whose menus live in a CUI file under a per-user roamable
 * folder, not in registry menu groups. Init reads the install location and product name from the
 * machine key, and the roamable root from the same path in the user hive. It stores that root for
 * AddMenus and DeleteMenus, so Init must succeed before either is called. AddMenus copies bitmaps
 * and the add-in CUI file into the root's Support subfolder and passes both CUI names to
 * AddCUIFile; DeleteMenus removes those files and calls RemoveCUIFile.
 */
using System;
using System.IO;
using Microsoft.Win32;

namespace Mirilix.PbMngr5
{
	public class AutoCAD16_2LtPlugin: AutoCADLtPlugin
	{
		/// <summary>
		/// Main CUI file name handed to AddCUIFile and RemoveCUIFile together with the add-in CUI
		/// file BB_LT_MENU_CUI.
		/// </summary>
		protected const string ACAD_MENU_CUI = "aclt.CUI";

		/// <summary>
		/// Set only by Init, from the user hive. "Support\\" is appended with no separator, so the
		/// stored value is expected to end in one.
		/// </summary>
		private string m_sRoamableRootFolder;

		public AutoCAD16_2LtPlugin(string pAutoCadKeyPath): base(pAutoCadKeyPath)
		{
		}

		public override bool Init()
		{
			RegistryKey key = null;
			try
			{
				FormPbMngr.log.Begin("AutoCAD16_2LtPlugin.Init");
				key = Registry.LocalMachine.OpenSubKey(this.m_sRegKeyPath);
				if (key != null)
				{
					// A missing Location value makes the Length check throw; the catch logs it and
					// Init returns false. The literal "$empty$" is treated like an empty location.
					m_sAppFolder = (string)key.GetValue("Location");
					if (m_sAppFolder.Length>0 && m_sAppFolder!="$empty$")
					{
						this.m_sProductName = (string)key.GetValue("ProductName");
						m_sDescription = "AutoCAD LT 2006.";
						key.Close();
						key = Registry.CurrentUser.OpenSubKey(this.m_sRegKeyPath);
						m_sRoamableRootFolder = (string) key.GetValue("RoamableRootFolder");
						key.Close();
						// Selection comes from CheckCUIFile on the roamable folder, not from
						// registry menu groups as in the base class.
						m_bSelected = CheckCUIFile(m_sRoamableRootFolder, BB_LT_MENU_CUI);
						m_bIsInitialized = true;
					}
					key.Close();
				}
			}
			catch (Exception ex)
			{
				FormPbMngr.log.Err(ex);
				if (key != null)
					key.Close();
			}
			finally
			{
				FormPbMngr.log.End(m_bIsInitialized.ToString());
			}

			return m_bIsInitialized;
		}
 
		public override bool  AddMenus()
		{
			try
			{
				FormPbMngr.log.Begin("AutoCAD16_2LtPlugin.AddMenus");
				RegistryKey key;
				// Both the user profile menus key and the machine key named by REG_KEY_ACAD_APP
				// must exist; otherwise nothing is copied and false is returned.
				key = Registry.CurrentUser.OpenSubKey(m_sRegKeyPath + MENU_PROFILE_PATH);
				if (key != null)
				{
					key.Close();
					key = Registry.LocalMachine.OpenSubKey(REG_KEY_ACAD_APP);
					if (key != null) 
					{
						string baseLocalFolder = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "Mirilix Software\\Pushbutton PDF\\AutoCAD");
						string srcMenuFolder = baseLocalFolder + "\\Menus\\";
						string menuDestFolder = m_sRoamableRootFolder + "Support\\";
						key.Close();

						// Existing copies are overwritten. If any copy fails, the catch logs it
						// and AddCUIFile is never reached.
						File.Copy(srcMenuFolder + BB_PDF_SM_BMP, menuDestFolder + BB_PDF_SM_BMP, true);
						File.Copy(srcMenuFolder + BB_PDF_LG_BMP, menuDestFolder + BB_PDF_LG_BMP, true);
						File.Copy(srcMenuFolder + BB_SET_SM_BMP, menuDestFolder + BB_SET_SM_BMP, true);
						File.Copy(srcMenuFolder + BB_SET_LG_BMP, menuDestFolder + BB_SET_LG_BMP, true);
						File.Copy(srcMenuFolder + BB_LT_MENU_CUI, menuDestFolder + BB_LT_MENU_CUI, true);
    

						// AddMenus reports whatever AddCUIFile returns.
						return AddCUIFile(m_sRoamableRootFolder, ACAD_MENU_CUI, BB_LT_MENU_CUI);	
					}
				}
			}
			catch (Exception ex)
			{
				FormPbMngr.log.Err(ex);
			}
			finally
			{
				FormPbMngr.log.End();
			}

			return false;
		}
		public override bool  DeleteMenus()
		{
			try
			{
				FormPbMngr.log.Begin("AutoCAD16LtPlugin.DeleteMenus");
				string menuDestFolder = m_sRoamableRootFolder + "Support\\";
				File.Delete(menuDestFolder + BB_PDF_SM_BMP);
				File.Delete(menuDestFolder + BB_PDF_LG_BMP);
				File.Delete(menuDestFolder + BB_SET_SM_BMP);
				File.Delete(menuDestFolder + BB_SET_LG_BMP);
				File.Delete(menuDestFolder + BB_LT_MENU_CUI);
				// The four older menu files are deleted in their own try, so a failure there does
				// not stop RemoveCUIFile.
				try
				{ 
					File.Delete(menuDestFolder + BB_LT_MENU_MNS);
					File.Delete(menuDestFolder + BB_LT_MENU_MNU);
					File.Delete(menuDestFolder + BB_LT_MENU_MNR);
					File.Delete(menuDestFolder + BB_LT_MENU_MNC);
				}
				catch (Exception)
				{}

				return RemoveCUIFile(m_sRoamableRootFolder, ACAD_MENU_CUI, BB_LT_MENU_CUI);	
			}
			catch (Exception ex)
			{
				FormPbMngr.log.Err(ex);
				return false;
			}
			finally
			{
				FormPbMngr.log.End();
			}
		}
	}
}
