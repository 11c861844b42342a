/*
 * Manages add-in menus for an LT edition that loads menus listed as numbered Group values in the
 * registry menus key of one profile. Init reads install data from the machine key and sets the
 * selection by scanning those groups. AddMenus copies bitmaps and menu source files into the
 * application's Support folder and writes a new Group value tagged with a marker prefix;
 * DeleteMenus removes the files and the first tagged value. RegMenuSelected and DeleteRegMenu test
 * for the same literal prefix that AddRegMenu writes, so all three must change together.
 */
using System;
using Microsoft.Win32;
using System.IO;

namespace Mirilix.PbMngr5
{
	public class AutoCADLtPlugin: AutoCADPlugin
	{
		/// <summary>
		/// Appended to m_sRegKeyPath and opened in the user hive; other profiles are neither read
		/// nor changed.
		/// </summary>
		protected const string MENU_PROFILE_PATH = "\\Profiles\\<<Unnamed Profile>>\\Menus";

		/// <summary>
		/// MNS and MNU are copied on install; MNR and MNC are only deleted, inside a try that
		/// ignores failure.
		/// </summary>
		protected const string BB_LT_MENU_MNS = "PbPDFLt.mns";
		protected const string BB_LT_MENU_MNU = "PbPDFLt.mnu";
		protected const string BB_LT_MENU_MNC = "PbPDFLt.mnc";
		protected const string BB_LT_MENU_MNR = "PbPDFLt.mnr";

		protected const string ACAD_MENU_MNS = "aclt.mns";
		protected const string ACAD_MENU_MNU = "aclt.mnu";
		protected const string ACAD_MENU_MNR = "aclt.mnr";
		protected const string ACAD_MENU_MNC = "aclt.mnc";

		public AutoCADLtPlugin (string pAutoCADKeyPath): base(pAutoCADKeyPath)
		{
			// Replaces whatever process names the base constructor added, leaving only this one.
			m_oProcessList.Clear();
			m_oProcessList.Add("aclt");
		}

		public override bool Init()
		{
			RegistryKey key = null;
			try
			{
				FormPbMngr.log.Begin("AutoCADLtPlugin.Init");
				key = Registry.LocalMachine.OpenSubKey(this.m_sRegKeyPath);
				if (key != null)
				{
					m_sAppFolder = (string)key.GetValue("Location");
					// A missing Location value throws at Length; the catch logs it and Init
					// returns m_bIsInitialized unchanged.
					if (m_sAppFolder.Length>0 && m_sAppFolder!="$empty$")
					{
						this.m_sProductName = (string)key.GetValue("ProductName");
						m_sDescription = "AutoCAD LT 2002.";
						key.Close();
						// Selection reflects whether a marker-tagged Group value already exists in
						// the profile.
						m_bSelected = RegMenuSelected();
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

		public override bool SupportedLicenseCode(int pProductCode) 
		{
			// Five codes are accepted; the literals 102 and 204 are matched as they stand.
			return pProductCode == MirilixPlugin.PRODUCT_CODE_PRO ||
				   pProductCode == MirilixPlugin.PRODUCT_CODE_SW ||
				   pProductCode == 102 ||
				   pProductCode == 204 ||
				   pProductCode == MirilixPlugin.PRODUCT_CODE_SERVER;
		}

		public override bool CheckInstallFlags(int pInstFlags)
		{
			// Only the bit with value 4 counts. For example, flags 5 (4+1) pass and flags 3 do
			// not.
			return (pInstFlags & 4) > 0;
		}

		public override bool  AddMenus()
		{
			try
			{
				FormPbMngr.log.Begin("AutoCADLtPlugin.AddMenus");
				RegistryKey key;
				string baseLocalFolder = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "Mirilix Software\\Pushbutton PDF\\AutoCAD");
				string srcMenuFolder = baseLocalFolder + "\\Menus\\";

				// Without the profile menus key, nothing is copied and false is returned.
				key = Registry.CurrentUser.OpenSubKey(m_sRegKeyPath + MENU_PROFILE_PATH);
				if (key != null)
				{
					key.Close();
		
					// Files go under m_sAppFolder, which only Init sets, so Init must succeed
					// first.
					string menuDestFolder = m_sAppFolder + "\\Support\\";

					File.Copy(srcMenuFolder + BB_PDF_SM_BMP, menuDestFolder + BB_PDF_SM_BMP, true);
					File.Copy(srcMenuFolder + BB_PDF_LG_BMP, menuDestFolder + BB_PDF_LG_BMP, true);
					File.Copy(srcMenuFolder + BB_SET_SM_BMP, menuDestFolder + BB_SET_SM_BMP, true);
					File.Copy(srcMenuFolder + BB_SET_LG_BMP, menuDestFolder + BB_SET_LG_BMP, true);
					File.Copy(srcMenuFolder + BB_LT_MENU_MNS, menuDestFolder + BB_LT_MENU_MNS, true);
					File.Copy(srcMenuFolder + BB_LT_MENU_MNU, menuDestFolder + BB_LT_MENU_MNU, true);
    
					// AddRegMenu logs and swallows its own errors, so the result re-reads the
					// registry to confirm the group was written.
					AddRegMenu(menuDestFolder);
					return RegMenuSelected();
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
				FormPbMngr.log.Begin("AutoCADLtPlugin.DeleteMenus");
				string menuDestFolder = m_sAppFolder + "\\Support\\";
				File.Delete(menuDestFolder + BB_PDF_SM_BMP);
				File.Delete(menuDestFolder + BB_PDF_LG_BMP);
				File.Delete(menuDestFolder + BB_SET_SM_BMP);
				File.Delete(menuDestFolder + BB_SET_LG_BMP);
				File.Delete(menuDestFolder + BB_LT_MENU_MNS);
				File.Delete(menuDestFolder + BB_LT_MENU_MNU);
				try
				{ 
					File.Delete(menuDestFolder + BB_LT_MENU_MNR);
					File.Delete(menuDestFolder + BB_LT_MENU_MNC);
				}
				catch (Exception)
				{}
				// True is returned even if no tagged group was found, because DeleteRegMenu
				// reports nothing back.
				DeleteRegMenu();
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
			return true;
		}

		protected bool RegMenuSelected()
		{
			RegistryKey key;
			try
			{
				// A missing key or a non-string Group value throws here or below; the catch logs
				// it and the result is false.
				key = Registry.CurrentUser.OpenSubKey(m_sRegKeyPath + MENU_PROFILE_PATH);
				string[] Names;
 
				Names = key.GetValueNames();
				foreach(string n in Names)
				{
					if (n.StartsWith("Group"))
					{
						string val  = (string)key.GetValue(n);
						// The "MIRILIX" prefix marks the entry written by AddRegMenu, so any
						// group value starting with it counts as installed.
						if (val.StartsWith("MIRILIX")) 
						{
							key.Close();
							return true;
						}
					}
				}
				key.Close();
			}
			catch (Exception ex)
			{
				FormPbMngr.log.Err(ex);
			}
			return false;
		}

		protected void AddRegMenu(string pMenuDestFolder)
		{
			RegistryKey key = null;
			try
			{
				int index = 1;
				key = Registry.CurrentUser.OpenSubKey(m_sRegKeyPath + MENU_PROFILE_PATH, true);
				string[] Names;
 
				Names = key.GetValueNames();
				foreach(string n in Names)
				{
					if (n.StartsWith("Group"))
					{
						// The index becomes one past the highest existing GroupN; for example,
						// Group1 and Group3 give Group4. A name such as "Groups" or a bare "Group"
						// fails int.Parse, the catch logs it, and no value is written.
						int pos = int.Parse(n.Substring(5).Trim());
						if (pos>=index)
						{
							index = pos+1;
						}
					}
				}	
				// The value is the marker, a space, then the folder and menu name without
				// extension, e.g. "MIRILIX C:\...\Support\PbPDFLt".
				key.SetValue("Group" + index, "MIRILIX " + pMenuDestFolder + Path.GetFileNameWithoutExtension(BB_LT_MENU_MNS));
				key.Close();
			}
			catch (Exception ex)
			{
				FormPbMngr.log.Err(ex);
				if (key != null)
				{
					key.Close();
				}
			}
		}
		protected void DeleteRegMenu()
		{
			try
			{
				string name = null;
				RegistryKey key;
				// Opened writable because DeleteValue needs write access.
				key = Registry.CurrentUser.OpenSubKey(m_sRegKeyPath + MENU_PROFILE_PATH, true);
				string[] names;
				string val;
				 
				names = key.GetValueNames();
				foreach(string n in names)
				{
					if (n.StartsWith("Group"))
					{
						val  = (string)key.GetValue(n);
						if (val.StartsWith("MIRILIX")) 
						{
							name = n;
							// Only the first matching entry is removed; a second "MIRILIX" group
							// would remain.
							break;
						}
					}
				}	
				if (name != null) 
				{
					key.DeleteValue(name);
				}
				key.Close();
			}
			catch (Exception ex)
			{
				FormPbMngr.log.Err(ex);
			}
		}

	}
}
