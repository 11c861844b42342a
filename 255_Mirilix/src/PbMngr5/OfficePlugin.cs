/*
 * Installs and removes an add-in for three host applications by writing registration keys under
 * m_sRegKeyPath. A machine-hive INSTALL value records the choice: AddMenus sets it to "1",
 * DeleteMenus to "0", and Init reads it back as the selection. AddMenus creates the three add-in
 * keys, removes earlier registrations and uninstall keys, deletes files of an earlier add-in, and
 * rewrites each application's config file. DeleteMenus removes the add-in keys and creates
 * uninstall keys in their place, so the two calls swap one key set for the other.
 */
using System;
using Microsoft.Win32;
using System.IO;

namespace Mirilix.PbMngr5
{
	public class OfficePlugin : MirilixPlugin
	{
		/// <summary>
		/// Init runs here, after the base constructor, and the three process names are added to
		/// whatever list the base left.
		/// </summary>
		public OfficePlugin (string pAutoCADKeyPath): base(pAutoCADKeyPath)
		{
			Init();
			m_oProcessList.Add("winword");
			m_oProcessList.Add("excel");
			m_oProcessList.Add("powerpnt");
		}

		public override bool Init()
		{
			try
			{
				FormPbMngr.log.Begin("OfficePlugin.Init");
				// Name, description and folder are fixed; only the selection depends on the
				// registry.
				m_sProductName = "Microsoft Office";
				m_sDescription = "Microsoft Office 2000, XP, 2003.";
				m_sAppFolder = "";
				m_bSelected = false;
				RegistryKey key;
				key = Registry.LocalMachine.OpenSubKey("Software\\Mirilix Software\\Pushbutton PDF\\Office");
				if (key != null)
				{
					// A missing key leaves the plugin unselected but still initialized. Any value
					// other than "1" also counts as unselected.
					m_bSelected = ((string)key.GetValue("INSTALL")=="1");
					key.Close();
				}
				m_bIsInitialized = true;
			}
			catch (Exception ex)
			{
				FormPbMngr.log.Err(ex);
			}
			finally
			{
				FormPbMngr.log.End(m_bIsInitialized.ToString());
			}
			return m_bIsInitialized;
		}

		public override bool SupportedLicenseCode(int pProductCode) 
		{
			return pProductCode == MirilixPlugin.PRODUCT_CODE_PRO ||
				   pProductCode == MirilixPlugin.PRODUCT_CODE_SW ||
				   pProductCode == 102 ||
				   pProductCode == 204 ||
				   pProductCode == MirilixPlugin.PRODUCT_CODE_SERVER;
		}

		public override bool CheckInstallFlags(int pInstFlags)
		{
			// Only the bit with value 1 counts. For example, flags 5 pass and flags 4 do not.
			return (pInstFlags & 1) > 0;
		}

		private void DeleteFile(string pFolder, string pFileName) 
		{ 
			try
			{
				string fileName = Path.Combine(pFolder, pFileName);
				if (File.Exists(fileName))
				{
					// Attributes are reset first because File.Delete fails on a read-only file.
					// Any error is ignored and the file stays.
					File.SetAttributes(fileName, FileAttributes.Normal); 
					File.Delete(fileName);
				}
			}
			catch (Exception)
			{}
		}

		private void UnregisterOffice() 
		{
			// Each of the three install-root keys is handled on its own, and its errors are
			// swallowed, so a missing one does not stop the others.
			UnregisterOffice("Software\\Microsoft\\Office\\9.0\\Common\\InstallRoot");
			UnregisterOffice("Software\\Microsoft\\Office\\10.0\\Common\\InstallRoot");
			UnregisterOffice("Software\\Microsoft\\Office\\11.0\\Common\\InstallRoot");
		}

		private void UnregisterOffice(string subKey)
		{
			try
			{
				RegistryKey key = Registry.LocalMachine.OpenSubKey(subKey);
				if (key != null)
				{
					// A missing Path value gives null, and Directory.Exists(null) returns false,
					// so nothing is written for that key.
					string path = (string)key.GetValue("Path");
					key.Close();
					if (Directory.Exists(path))
					{
						UnregisterOfficeComponent(path, "WINWORD");
						UnregisterOfficeComponent(path, "EXCEL");
						UnregisterOfficeComponent(path, "POWERPNT");
					}
				}			
			} 
			catch (Exception)
			{
			}
		}

		private void UnregisterOfficeComponent(string pPath, string pAppName) 
		{ 
			try
			{     
				string exeFileName = pAppName + ".EXE";
				string configFileName = exeFileName + ".CONFIG";
				string exeFile = Path.Combine(pPath, exeFileName);
				string configFile = Path.Combine(pPath, configFileName);

				// Nothing happens unless the executable is in that folder. Its config is named
				// after it, for example EXCEL.EXE.CONFIG.
				if (File.Exists(exeFile)) 
				{
					if (File.Exists(configFile))
					{
						try
						{
							string backupFile = configFile + ".BACKUP";
							// An existing config is kept by renaming it. If the rename fails, the
							// error is ignored and the write below replaces the file.
							File.Move(configFile, backupFile);
						}
						catch {}
					}		
					// The file holds a configuration element containing startup and then
					// supportedRuntime. The three WriteEndElement calls close them innermost
					// first.
					System.Xml.XmlTextWriter configWriter = new System.Xml.XmlTextWriter(configFile,System.Text.Encoding.UTF8);                    
                    configWriter.WriteStartDocument(); 
                    configWriter.WriteStartElement("configuration");
                    configWriter.WriteStartElement("startup");
                    configWriter.WriteStartElement("supportedRuntime"); 
					System.Text.StringBuilder sb = new System.Text.StringBuilder(); 
					sb.Append('v');
					sb.Append(System.Environment.Version.Major.ToString());
					sb.Append('.');
					sb.Append(System.Environment.Version.Minor.ToString());
					sb.Append('.');
					sb.Append(System.Environment.Version.Build.ToString());
					configWriter.WriteAttributeString("version", sb.ToString());
                    configWriter.WriteEndElement();
                    configWriter.WriteEndElement(); 
                    configWriter.WriteEndElement(); 
                    configWriter.WriteEndDocument();
					configWriter.Close(); 
				} 
			} 
			catch (Exception)
			{
			} 
		}

		private void DeleteOfficePlugin() 
		{
			try
			{
				RegistryKey key;
				key = Registry.LocalMachine.OpenSubKey("Software\\Mirilix Software\\Pushbutton PDF");
				if (key != null)
				{
					// A missing InstallFolder makes Path.Combine throw; the catch ignores it and
					// nothing is deleted.
					string installFolder = (string)key.GetValue("InstallFolder");
					key.Close();
					string bp1InstallFolder = Path.Combine(installFolder, "MSOffice");
					string bp1InstallFolder2 = Path.Combine(installFolder, "AutoCAD\\MSOffice");
					string bp1InstallFolder3 = Path.Combine(installFolder, "Solidworks\\MSOffice");

					// Named files are removed one by one with attributes reset. Each folder is
					// then deleted recursively along with whatever remains in it.
					DeleteFile(bp1InstallFolder, "MirilixOfficeAddin.dll");
					DeleteFile(bp1InstallFolder, "mirilix1.bmp");
					DeleteFile(bp1InstallFolder, "mirilix2.bmp");

					DeleteFile(bp1InstallFolder2, "MirilixOfficeAddin.dll");
					DeleteFile(bp1InstallFolder2, "mirilix1.bmp");
					DeleteFile(bp1InstallFolder2, "mirilix2.bmp");

					DeleteFile(bp1InstallFolder3, "MirilixOfficeAddin.dll");
					DeleteFile(bp1InstallFolder3, "mirilix1.bmp");
					DeleteFile(bp1InstallFolder3, "mirilix2.bmp");
					
					if (Directory.Exists(bp1InstallFolder)) 
					{
						Directory.Delete(bp1InstallFolder, true);
					}
					if (Directory.Exists(bp1InstallFolder2)) 
					{
						Directory.Delete(bp1InstallFolder2, true);
					}
					if (Directory.Exists(bp1InstallFolder3)) 
					{
						Directory.Delete(bp1InstallFolder3, true);
					}
				}
			}
			catch (Exception)
			{
			}
		}

        public override bool AddMenus()
		{
			try
			{
				FormPbMngr.log.Begin("OfficePlugin.AddMenus");
				RegistryKey key;
				string keyPath;
				// CreateSubKey opens the key if it already exists, so INSTALL is overwritten on
				// each run.
				key = Registry.LocalMachine.CreateSubKey("Software\\Mirilix Software\\Pushbutton PDF\\Office");
				if (key != null)
				{
					key.SetValue("INSTALL", "1"); 
					key.Close();
				}

				keyPath = m_sRegKeyPath + "\\Excel\\Addins\\SyneZa.Addin";
				// For each application, a per-user key at the same path is removed first, then the
				// key is created in the machine hive. DeleteSubKey with false does not throw when
				// the key is absent.
				Registry.CurrentUser.DeleteSubKey(keyPath, false);
				key = Registry.LocalMachine.CreateSubKey(keyPath);
				// The same four values are written for all three applications.
				key.SetValue("CommandLineSafe", 0); 
				key.SetValue("Description", "Mirilix PDF Office Add-In"); 
				key.SetValue("FriendlyName", "MirilixOfficeAddIn"); 
				key.SetValue("LoadBehavior", 3); 
				key.Close();

				keyPath = m_sRegKeyPath + "\\PowerPoint\\Addins\\BelnoTia.Addin";
				Registry.CurrentUser.DeleteSubKey(keyPath, false);
				key = Registry.LocalMachine.CreateSubKey(keyPath);
				key.SetValue("CommandLineSafe", 0); 
				key.SetValue("Description", "Mirilix PDF Office Add-In"); 
				key.SetValue("FriendlyName", "MirilixOfficeAddIn"); 
				key.SetValue("LoadBehavior", 3); 
				key.Close();

				keyPath = m_sRegKeyPath + "\\Word\\Addins\\MireVia.Addin";
				Registry.CurrentUser.DeleteSubKey(keyPath, false);
				key = Registry.LocalMachine.CreateSubKey(keyPath);
				key.SetValue("CommandLineSafe", 0); 
				key.SetValue("Description", "Mirilix PDF Office Add-In"); 
				key.SetValue("FriendlyName", "MirilixOfficeAddIn"); 
				key.SetValue("LoadBehavior", 3); 
				key.Close();

				// Delete old plugin registration ////////////////////////////////////////////////
				keyPath = m_sRegKeyPath + "\\Excel\\Addins\\MirilixOfficeAddIn.Connect";
				Registry.CurrentUser.DeleteSubKey(keyPath, false);
				Registry.LocalMachine.DeleteSubKey(keyPath, false);
				keyPath = m_sRegKeyPath + "\\PowerPoint\\Addins\\MirilixOfficeAddIn.Connect";
				Registry.CurrentUser.DeleteSubKey(keyPath, false);
				Registry.LocalMachine.DeleteSubKey(keyPath, false);
				keyPath = m_sRegKeyPath + "\\Word\\Addins\\MirilixOfficeAddIn.Connect";
				Registry.CurrentUser.DeleteSubKey(keyPath, false);
				Registry.LocalMachine.DeleteSubKey(keyPath, false);

				// Delete uninstall help ////////////////////////////////////////////////////////
				keyPath = m_sRegKeyPath + "\\Excel\\Addins\\Mirilix.Office.Uninstall";
				Registry.CurrentUser.DeleteSubKey(keyPath, false);
				Registry.LocalMachine.DeleteSubKey(keyPath, false);
				keyPath = m_sRegKeyPath + "\\PowerPoint\\Addins\\Mirilix.Office.Uninstall";
				Registry.CurrentUser.DeleteSubKey(keyPath, false);
				Registry.LocalMachine.DeleteSubKey(keyPath, false);
				keyPath = m_sRegKeyPath + "\\Word\\Addins\\Mirilix.Office.Uninstall";
				Registry.CurrentUser.DeleteSubKey(keyPath, false);
				Registry.LocalMachine.DeleteSubKey(keyPath, false);
				// File removal and config rewrites come last and swallow their own errors, so
				// AddMenus still returns true if they fail. A registry failure earlier returns
				// false and skips them.
				DeleteOfficePlugin();
				UnregisterOffice();

				return true;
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
		public override bool  DeleteMenus()
		{
			try
			{
				FormPbMngr.log.Begin("OfficePlugin.DeleteMenus");
				RegistryKey key;
				string keyPath;
				key = Registry.LocalMachine.CreateSubKey("Software\\Mirilix Software\\Pushbutton PDF\\Office");
				if (key != null)
				{
					// With INSTALL set to "0", a later Init reports the plugin as unselected.
					key.SetValue("INSTALL", "0"); 
					key.Close();
				}

				// Delete plugin registration ////////////////////////////////////////////////
				keyPath = m_sRegKeyPath + "\\Excel\\Addins\\SyneZa.Addin";
				// Each add-in key is removed from both hives, so no copy remains in either.
				Registry.CurrentUser.DeleteSubKey(keyPath, false);
				Registry.LocalMachine.DeleteSubKey(keyPath, false);
				
				keyPath = m_sRegKeyPath + "\\PowerPoint\\Addins\\BelnoTia.Addin";
				Registry.CurrentUser.DeleteSubKey(keyPath, false);
				Registry.LocalMachine.DeleteSubKey(keyPath, false);
				
				keyPath = m_sRegKeyPath + "\\Word\\Addins\\MireVia.Addin";
				Registry.CurrentUser.DeleteSubKey(keyPath, false);
				Registry.LocalMachine.DeleteSubKey(keyPath, false);

				// Register uninstall help /////////////////////////////////////////////////////
				keyPath = m_sRegKeyPath + "\\Excel\\Addins\\Mirilix.Office.Uninstall";
				// Each uninstall key is created only in the machine hive, with the same four
				// values the add-in keys had; AddMenus deletes these again.
				Registry.CurrentUser.DeleteSubKey(keyPath, false);
		
				key = Registry.LocalMachine.CreateSubKey(keyPath);
				key.SetValue("CommandLineSafe", 0); 
				key.SetValue("Description", "Mirilix PDF Office Add-In"); 
				key.SetValue("FriendlyName", "MirilixOfficeAddIn"); 
				key.SetValue("LoadBehavior", 3); 
				key.Close();
				
				keyPath = m_sRegKeyPath + "\\PowerPoint\\Addins\\Mirilix.Office.Uninstall";
				Registry.CurrentUser.DeleteSubKey(keyPath, false);
		
				key = Registry.LocalMachine.CreateSubKey(keyPath);
				key.SetValue("CommandLineSafe", 0); 
				key.SetValue("Description", "Mirilix PDF Office Add-In"); 
				key.SetValue("FriendlyName", "MirilixOfficeAddIn"); 
				key.SetValue("LoadBehavior", 3); 
				key.Close();
				
				keyPath = m_sRegKeyPath + "\\Word\\Addins\\Mirilix.Office.Uninstall";
				Registry.CurrentUser.DeleteSubKey(keyPath, false);
		
				key = Registry.LocalMachine.CreateSubKey(keyPath);
				key.SetValue("CommandLineSafe", 0); 
				key.SetValue("Description", "Mirilix PDF Office Add-In"); 
				key.SetValue("FriendlyName", "MirilixOfficeAddIn"); 
				key.SetValue("LoadBehavior", 3); 
				key.Close();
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
	}
}
