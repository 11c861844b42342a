/*
 * Switches the server between interactive mode ("0") and basic ("1") or advanced ("2") service
 * modes, and loads the form's configuration files at startup. A mode change runs from the radio
 * buttons through ChangeMode into ChangeModeService or ChangeModeInteractive. These stop the
 * server through its Stop shortcut, swap the Start menu shortcuts, install or remove the main
 * service and each helper service executable, rewrite helper registry values and then start the
 * server again through a shortcut. Shared state includes m_sCurrentMode, the account fields
 * m_sSvcUser and m_sSvcPassword filled by getValidAccountInfo, and m_bAddedSeTcb, which tracks a
 * privilege granted for a short time. prepareSvcArgs must run after the account is known and
 * before installBBService(true), because it builds the installer arguments from those fields.
 */
using System;
using System.IO;
using Microsoft.Win32;
using System.Drawing;
using System.Security;
using System.Threading;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Collections;
using System.Diagnostics;
using FormUserPw = FENRATRA_Mode_Utility.FormUserPw;

namespace Server_Config_Tool 
{
	public partial class ServerConfigTool : System.Windows.Forms.Form 
	{
		#region ModeUtilityApi

		/// <summary>
		/// Sets up the current mode from scratch without stopping or removing anything first.
		/// Interactive mode gets the three direct-launch shortcuts. Service modes get the Stop and
		/// Start shortcuts, a prompt for a validated account, the main and helper services, and
		/// registry values. Cancelling the account prompt returns at once and skips the config
		/// upgrades below; an installer error is reported but the later steps still run.
		/// </summary>
		public void installMode()
		{
			if ( m_sCurrentMode == "0" )
			{
				createShortcut(m_sScStop,false);
				createShortcut(m_sScStartQuiet,false);
				createShortcut(m_sScStartDisplay,false);
			}
			else
			{
				// Only mode "2" asks getValidAccountInfo for the primary-token privilege and asks
				// createRegKeys for the advanced set of values.
				bool bAdv = (m_sCurrentMode == "2");

				createShortcut(m_sScStop,true);
				createShortcut(m_sScStart,true);

				if ( !getValidAccountInfo(bAdv) )
				{
					changeFailed("Problem validating service account.");
					return;
				}
				// Must follow account validation because the installer arguments embed m_sSvcUser
				// and m_sSvcPassword.
				prepareSvcArgs();

				int iError = installBBService(true);

				if ( iError != 0 )
				{
					changeFailed("Error installing Mirilixservice -- Code: " + iError.ToString());
				}

				installAllBbsx(true);
				createRegKeys(bAdv);
			}

			// For old basic configs, the .fdb file is copied from the server folder to the system
			// folder only when the source exists and the target does not, so an existing copy is
			// never overwritten. The config is then backed up and saved again whether or not the
			// copy happened.
			if ( ReadBasicConfig() && ServerConfigSerializationPrimatives.IsBasicConfigPreVersionThree )
			{
				string sOldFb = m_sConversionServerFolder + "\\BBConversionServer.fdb";
				string sNewFb = Environment.GetFolderPath(Environment.SpecialFolder.System) + "\\BBConversionServer.fdb";

				if ( File.Exists(sOldFb) && !File.Exists(sNewFb) )
				{
					try
					{
						File.Copy(sOldFb,sNewFb);
						// Set only after a successful copy; a failed copy is logged and leaves the
						// flag as loaded.
						basicConfig.firebirdV2Check = "true";
					}
					catch( Exception e )
					{
						log.Err("ModeUtility","installMode",e);
					}
				}

				BackupFile(m_sBasicConfigPath);
				ServerConfigSerializationPrimatives.Bridge.SaveBasicConfig(basicConfig,m_sBasicConfigPath);
			}

			// The watched-folder file is saved again only when it is an old version, passes the
			// design check and is marked dirty. ReadWatchedFolderConfig runs first and reloads
			// watched from disk.
			if ( ReadWatchedFolderConfig() && ServerConfigSerializationPrimatives.IsConfigPreVersionThreeFiveZero
				&& IsGoodWatchedFolderDesign() && m_bWatchedConfigDirty )
			{
				BackupFile(m_sWatchedDirectoryPath);
				ServerConfigSerializationPrimatives.Bridge.Save(watched,m_sWatchedDirectoryPath);
			}
		}

		/// <summary>
		/// Reverses installMode. The server is stopped while the Stop shortcut file still exists,
		/// before the shortcuts are deleted. In service modes it then removes the main and helper
		/// services and deletes the helper registry values; installer errors are reported without
		/// halting the rest.
		/// </summary>
		public void uninstallMode()
		{
			callServerShortcut(m_sScStop);
			removeShortcuts();

			if ( m_sCurrentMode != "0" )
			{
				int iError = installBBService(false);

				if ( iError != 0 )
				{
					changeFailed("Error uninstalling Mirilixservice -- Code: " + iError.ToString());
				}

				installAllBbsx(false);
				removeRegKeys();
			}
		}

		/// <summary>
		/// Interactive mode starts the server through the quiet shortcut; both service modes use
		/// the shared Start shortcut.
		/// </summary>
		public void launchServerOnly()
		{
			if ( m_sCurrentMode == "0" )
			{
				callServerShortcut(m_sScStartQuiet);
			}
			else
			{
				callServerShortcut(m_sScStart);
			}
		}

		/// <summary>
		/// pShortcut is used only in interactive mode; service modes always restart through
		/// m_sScStart. The 3000 ms pause comes after callServerShortcut has already waited up to 60
		/// s for the stop shortcut's own process.
		/// </summary>
		public void restartServerOnly(string pShortcut)
		{
			callServerShortcut(m_sScStop);
			Thread.Sleep(3000);

			if ( m_sCurrentMode == "0" )
			{
				callServerShortcut(pShortcut);
			}
			else
			{
				callServerShortcut(m_sScStart);
			}
		}

		/// <summary>
		/// Exposes the quiet-start shortcut path so callers can pass it to restartServerOnly.
		/// </summary>
		public string QUIET_START_SHORTCUT
		{
			get { return m_sScStartQuiet; }
		}

		#endregion

		/// <summary>
		/// Any mode string other than "0", "1" or "2" shows "Unknown".
		/// </summary>
		private void updateDisplay()
		{
			switch( m_sCurrentMode )
			{
				case "0":
					labelModeDisplay.Text = MODE_INTERACTIVE;
					break;
				case "1":
					labelModeDisplay.Text = MODE_BASIC_SERVICE;
					break;
				case "2":
					labelModeDisplay.Text = MODE_ADVANCED_SERVICE;
					break;
				default:
					labelModeDisplay.Text = "Unknown";
					break;
			}
		}

		/// <summary>
		/// Enables the other two choices and checks the current one; no button is disabled here.
		/// For an unknown mode no button changes.
		/// </summary>
		private void updateButtons()
		{
			switch( m_sCurrentMode )
			{
				case "0":
					radioButtonBasicSvc.Enabled = true;
					radioButtonAdvancedSvc.Enabled = true;
					radioButtonInteractive.Checked = true;
					break;

				case "1":
					radioButtonInteractive.Enabled = true;
					radioButtonAdvancedSvc.Enabled = true;
					radioButtonBasicSvc.Checked = true;
					break;

				case "2":
					radioButtonInteractive.Enabled = true;
					radioButtonBasicSvc.Enabled = true;
					radioButtonAdvancedSvc.Checked = true;
					break;
			}
		}

		/// <summary>
		/// Each of the three CheckedChanged handlers enables Apply only when its button becomes
		/// checked. Apply stays enabled if the user goes back to the current mode; ChangeMode then
		/// treats the choice as no change.
		/// </summary>
		private void radioButtonInteractive_CheckedChanged(object sender, System.EventArgs e)
		{
			if ( radioButtonInteractive.Checked )
			{
				buttonApply.Enabled = true;
			}
		}

		private void radioButtonBasicSvc_CheckedChanged(object sender, System.EventArgs e)
		{
			if ( radioButtonBasicSvc.Checked )
			{
				buttonApply.Enabled = true;
			}
		}

		private void radioButtonAdvancedSvc_CheckedChanged(object sender, System.EventArgs e)
		{
			if ( radioButtonAdvancedSvc.Checked )
			{
				buttonApply.Enabled = true;
			}
		}

		/// <summary>
		/// Returns false both when the selection equals the current mode and when the switch fails,
		/// so callers can't tell these apart. The new mode goes into m_sCurrentMode and the
		/// registry only after the switch succeeds. A failed registry write shows a message but
		/// still returns true.
		/// </summary>
		private bool ChangeMode()
		{
			string sNewMode;

			if ( radioButtonInteractive.Checked )
			{
				if ( m_sCurrentMode == "0" )
				{
					return false;
				}

				if ( !ChangeModeInteractive() )
				{
					return false;
				}

				sNewMode = "0";
			}
			else if ( radioButtonBasicSvc.Checked )
			{
				if ( m_sCurrentMode == "1" )
				{
					return false;
				}

				if ( !ChangeModeService(false) )
				{
					return false;
				}

				sNewMode = "1";
			}
			else if ( radioButtonAdvancedSvc.Checked )
			{
				if ( m_sCurrentMode == "2" )
				{
					return false;
				}

				if ( !ChangeModeService(true) )
				{
					return false;
				}

				sNewMode = "2";
			}
			else
			{
				return false;
			}

			m_sCurrentMode = sNewMode;

			// CreateSubKey opens the key with write access or creates it if it is missing, under
			// HKLM.
			RegistryKey oRegKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Mirilix Software\\Server");

			if ( oRegKey != null )
			{
				oRegKey.SetValue(SERVER_MODE,m_sCurrentMode);
				oRegKey.Close();
			}
			else
			{
				MessageBox.Show(this,"Error: Unable to write server Mode to registry!");
			}

			return true;
		}

		/// <summary>
		/// From interactive mode this does the full service setup, and it puts the interactive
		/// shortcuts back if account validation or the service install fails. From the other
		/// service mode the service already exists. Only the primary-token privilege is ensured
		/// (advanced only) and the registry values are rewritten before the restart.
		/// </summary>
		private bool ChangeModeService(bool pAdv)
		{
			callServerShortcut(m_sScStop);

			if ( m_sCurrentMode == "0" )
			{
				if ( !restoreShortcuts(true) )
				{
					changeFailed("Problem modifying Start Menu shortcuts.");
					return false;
				}

				if ( !getValidAccountInfo(pAdv) )
				{
					changeFailed("Problem validating service account.");
					restoreShortcuts(false);
					return false;
				}

				prepareSvcArgs();

				int iError = installBBService(true);

				if ( iError != 0 )
				{
					string sExplain = "\nYou may want to try again after logging out and back in.";
					changeFailed("Error installing Mirilixservice -- Code: " + iError.ToString() + sExplain);
					restoreShortcuts(false);
					return false;
				}

				installAllBbsx(true);
			}
			else
			{
				if ( pAdv )
				{
					// m_sSvcUser is null when no account was entered this session. The account is
					// then read from the installed service, and Path.GetFileName strips the
					// prefix, e.g. "HOST\svcuser" becomes "svcuser".
					if ( m_sSvcUser == null )
					{
						try
						{
							QueryService oQS = new QueryService();
							string sFull = oQS.getServiceAccount();
							m_sSvcUser = Path.GetFileName(sFull);
						}
						catch( Exception e )
						{
							log.Err(null,null,e);
							changeFailed("Problem reading username from Mirilixservice.  Try switching to Interactive mode first.");
							return false;
						}
					}

					bool bResult = checkPermission(m_sSvcUser,PERM_PRIMARY_TOKEN);

					// If checkPermission granted the current user act-as-OS, that grant is removed
					// right after the check whatever its result. The flag is cleared only if the
					// removal succeeds.
					if ( m_bAddedSeTcb )
					{
						if ( removePermission(Environment.UserName, PERM_ACT_OS) )
						{
							m_bAddedSeTcb = false;
						}
					}

					if ( !bResult )
					{
						return false;
					}
				}

				// Clears the old mode's values before createRegKeys, so values written only by the
				// other mode, such as SERVICE_HELPER_APP1 in basic mode, don't remain.
				removeRegKeys();
			}

			createRegKeys(pAdv);
			callServerShortcut(m_sScStart);

			return true;
		}

		/// <summary>
		/// Stops the server, swaps in the interactive shortcuts and removes the main service. On an
		/// installer error it puts the service shortcuts back and returns false, and the service
		/// stays installed. Helper services and registry values are removed only after success, and
		/// then the server starts quietly.
		/// </summary>
		private bool ChangeModeInteractive()
		{
			callServerShortcut(m_sScStop);

			if ( !restoreShortcuts(false) )
			{
				changeFailed("Problem modifying Start Menu shortcuts.");
				return false;
			}

			int iError = installBBService(false);

			if ( iError != 0 )
			{
				changeFailed("Error uninstalling Mirilixservice -- Code: " + iError.ToString());
				restoreShortcuts(true);
				return false;
			}

			installAllBbsx(false);
			removeRegKeys();
			callServerShortcut(m_sScStartQuiet);
			return true;
		}

		/// <summary>
		/// m_bAppRunning picks the message prefix; each failure is shown modally and also logged.
		/// </summary>
		private void changeFailed(string pDetails)
		{
			string sMsg;

			if ( m_bAppRunning )
			{
				sMsg = "There is a problem running the Server Manager Tool.  " + pDetails;
			}
			else
			{
				sMsg = "Attempt to set the server mode was unsuccessful.  " + pDetails;
			}

			MessageBox.Show(this,sMsg);
			log.Log(sMsg);
		}

		/// <summary>
		/// Deletes each batch file only if it is present, so nothing happens when they are already
		/// gone.
		/// </summary>
		private void removeBatchFiles()
		{
			if ( File.Exists(m_sStartQuietBat) )
			{
				File.Delete(m_sStartQuietBat);
			}

			if ( File.Exists(m_sStartDisplayBat) )
			{
				File.Delete(m_sStartDisplayBat);
			}
		}

		private void copyBatchFiles()
		{
		}

		/// <summary>
		/// Builds the .lnk through the WSH shell object and picks target and arguments by the file
		/// name of pShortcut, not by its folder. Success is judged by the file existing after Save;
		/// on failure the user is told and false is returned.
		/// </summary>
		private bool createShortcut(string pShortcut,bool pService)
		{
			IWshRuntimeLibrary.IWshShortcut oShortcut = (IWshRuntimeLibrary.IWshShortcut)m_oWshShell.CreateShortcut(pShortcut);
			string sFn = Path.GetFileName(pShortcut);

			switch( sFn )
			{
				case "Mirilix Server Stop.lnk":
				{
					// The Stop shortcut differs by mode: service mode runs m_sNetPath with
					// STOP_ARGS, and interactive mode runs BbServer.exe directly from the server
					// folder.
					if ( pService )
					{
						oShortcut.TargetPath = m_sNetPath;
						oShortcut.Arguments = STOP_ARGS;
					}
					else
					{
						oShortcut.TargetPath = m_sConversionServerFolder + "\\BbServer.exe";
						oShortcut.Arguments = STOP_INTERACTIVE_ARGS;
						oShortcut.WorkingDirectory = m_sConversionServerFolder;
					}

					oShortcut.IconLocation = m_sConversionServerFolder + "\\ServerShutdown.ico";
					oShortcut.Description = STOP_DESCRIPTION;
					break;
				}
				case "Mirilix Server Start.lnk":
				{
					// The Start shortcut is created only for service modes, so it always targets
					// m_sNetPath.
					oShortcut.TargetPath = m_sNetPath;
					oShortcut.Arguments = START_ARGS;
					oShortcut.IconLocation = m_sConversionServerFolder + "\\ServerQuiet.ico";
					oShortcut.Description = START_DESCRIPTION;
					break;
				}
				case "Mirilix Server Start - Quiet.lnk":
				{
					oShortcut.TargetPath = m_sConversionServerFolder + "\\BbServer.exe";
					oShortcut.Arguments = START_ARGS_QUIET;
					oShortcut.WorkingDirectory = m_sConversionServerFolder;
					oShortcut.IconLocation = m_sConversionServerFolder + "\\ServerQuiet.ico";
					oShortcut.Description = START_QUIET_DESCRIPTION;
					break;
				}
				case "Mirilix Server Start - Display.lnk":
				{
					oShortcut.TargetPath = m_sConversionServerFolder + "\\BbServer.exe";
					oShortcut.Arguments = START_ARGS_DISPLAY;
					oShortcut.WorkingDirectory = m_sConversionServerFolder;
					oShortcut.IconLocation = m_sConversionServerFolder + "\\ServerDisplay.ico";
					oShortcut.Description = START_DISPLAY_DESCRIPTION;
					break;
				}
			}

			oShortcut.Save();
			
			if ( !File.Exists(pShortcut) )
			{
				changeFailed("Unable to create new Start menu shortcuts.");
				return false;
			}

			return true;
		}

		/// <summary>
		/// Deletes whichever of the four shortcuts exist, whatever the mode.
		/// </summary>
		private void removeShortcuts()
		{
			if ( File.Exists(m_sScStop) )
			{
				File.Delete(m_sScStop);
			}

			if ( File.Exists(m_sScStart) )
			{
				File.Delete(m_sScStart);
			}

			if ( File.Exists(m_sScStartQuiet) )
			{
				File.Delete(m_sScStartQuiet);
			}

			if ( File.Exists(m_sScStartDisplay) )
			{
				File.Delete(m_sScStartDisplay);
			}
		}

		/// <summary>
		/// Launches the .lnk file itself as the process, which relies on shell execution, and waits
		/// up to 60 s for it to exit; a timeout is not reported. Exceptions, e.g. a missing
		/// shortcut, are logged and swallowed, so callers never learn whether the stop or start
		/// happened.
		/// </summary>
		private void callServerShortcut(string pShortcutPath)
		{
			Process oProc = new Process();
				
			try
			{
				oProc.StartInfo.FileName = pShortcutPath;
				oProc.StartInfo.CreateNoWindow = true;

				if ( oProc.Start() )
				{
					oProc.WaitForExit(60000);
				}
			}
			catch (Exception e)
			{
				log.Err(null,null,e);
			}
			finally
			{
				if ( oProc != null )
				{
					oProc.Close();
				}
			}
		}

		/// <summary>
		/// Always deletes all four shortcuts first, then writes the set for the requested mode:
		/// Stop and Start for service, and Stop, Quiet and Display for interactive. It stops at the
		/// first failure and leaves a partial set.
		/// </summary>
		private bool restoreShortcuts(bool pSvc)
		{
			removeShortcuts();

			if ( pSvc )
			{
				if ( !createShortcut(m_sScStop,true) )
				{
					return false;
				}
	
				if ( !createShortcut(m_sScStart,true) )
				{
					return false;
				}
			}
			else
			{
				if ( !createShortcut(m_sScStop,false) )
				{
					return false;
				}
	
				if ( !createShortcut(m_sScStartQuiet,false) )
				{
					return false;
				}

				if ( !createShortcut(m_sScStartDisplay,false) )
				{
					return false;
				}
			}
			
			return true;
		}

		/// <summary>
		/// Advanced mode registers the window-station helper as the helper app and the server and
		/// port monitor as program paths. Basic mode registers the server and port monitor directly
		/// as helper apps. If the key doesn't exist nothing is written, unlike ChangeMode, which
		/// creates it.
		/// </summary>
		private void createRegKeys(bool pAdv)
		{
			RegistryKey oRegKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Mirilix Software\\Server",true);
			if ( oRegKey != null )
			{
				if ( pAdv )
				{
					oRegKey.SetValue(SERVICE_HELPER_APP0,m_sOpenWinStationPath,RegistryValueKind.String);
					oRegKey.SetValue(SERVER_PROGRAM_PATH0,m_sBbServerPath,RegistryValueKind.String);
					oRegKey.SetValue(SERVER_PROGRAM_PATH1,m_sPortMonitorPath,RegistryValueKind.String);
				}
				else
				{
					oRegKey.SetValue(SERVICE_HELPER_APP0,m_sBbServerPath,RegistryValueKind.String);
					oRegKey.SetValue(SERVICE_HELPER_APP1,m_sPortMonitorPath,RegistryValueKind.String);
				}

				oRegKey.Close();
			}
		}

		/// <summary>
		/// Deletes all four values; the false argument stops missing values from throwing, so this
		/// works after either mode.
		/// </summary>
		private void removeRegKeys()
		{
			RegistryKey oRegKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Mirilix Software\\Server",true);
			if ( oRegKey != null )
			{
				oRegKey.DeleteValue(SERVICE_HELPER_APP0,false);
				oRegKey.DeleteValue(SERVICE_HELPER_APP1,false);
				oRegKey.DeleteValue(SERVER_PROGRAM_PATH0,false);
				oRegKey.DeleteValue(SERVER_PROGRAM_PATH1,false);
				oRegKey.Close();
			}
		}

		/// <summary>
		/// Sets the upgrade flag value to "1" only if the server key already exists.
		/// </summary>
		private void createUpgradedFirebirdRegKey()
		{
			RegistryKey oRegKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Mirilix Software\\Server",true);
			if ( oRegKey != null )
			{
				oRegKey.SetValue(SERVER_UPGRADED_FIREBIRD,"1",RegistryValueKind.String);
				oRegKey.Close();
			}
		}

		/// <summary>
		/// Uses the ADSI WinNT provider on the local machine. In the first block Children.Find
		/// throws when the name isn't found, so the swallowed exception is the normal path for a
		/// new name. The second block creates the user, sets the password and description, ORs the
		/// no-expiry flag into UserFlags, commits, and adds the user to the local Administrators
		/// group if that group is found. Any failure is logged and returns false.
		/// </summary>
		private bool createNewUser(string pUser,string pPw)
		{
			int ADS_UF_DONT_EXPIRE_PASSWD = 0x10000;
			string propertyName = "UserFlags";

			try
			{
				using ( DirectoryEntry dirEntry = new DirectoryEntry("WinNT://" + Environment.MachineName + ",computer") )
				using ( DirectoryEntry existUser = dirEntry.Children.Find(pUser) )
				{
					if ( existUser != null )
					{
						MessageBox.Show(this,"Username already exists!");
						return false;
					}
				}
			}
			catch
			{
				// We're ok.
			}

			try
			{
				using ( DirectoryEntry dirEntry = new DirectoryEntry("WinNT://" + Environment.MachineName + ",computer") )
				using ( DirectoryEntry newUser = dirEntry.Children.Add(pUser, "user") )
				{
					newUser.Invoke("SetPassword", new object[] {pPw} );
					newUser.Invoke("Put",new object[] {"Description", "Mirilix Service Account"} );
					if ( !newUser.Properties.Contains(propertyName) )
					{
						newUser.Properties[propertyName].Add(ADS_UF_DONT_EXPIRE_PASSWD);
					}
					else
					{
						int val = (int)newUser.Properties["UserFlags"].Value;
						newUser.Properties["UserFlags"].Value = val | ADS_UF_DONT_EXPIRE_PASSWD;
					}
					newUser.CommitChanges();

					// The group is looked up after CommitChanges, so the user exists before its
					// ADsPath is added.
					using ( DirectoryEntry grp = dirEntry.Children.Find("Administrators", "group") )
					{
						if( grp != null )
						{
							grp.Invoke("Add", new object[] {newUser.Path.ToString()} );
						}
					}
					return true;
				}
			}
			catch (Exception ex)
			{
				log.Err(null,null,ex);
				return false;
			}
		}				

		/// <summary>
		/// Shows the credentials dialog again until it yields a working account. OK checks existing
		/// credentials with checkUsername, Yes creates a new account, and any other result cancels
		/// and returns false. Each failure sets the dialog's Error text before it is shown again.
		/// In advanced mode the stored user must also get the primary-token privilege, and any
		/// act-as-OS grant this adds to the current user is then removed.
		/// </summary>
		private bool getValidAccountInfo(bool pAdv)
		{
			FormUserPw oFormUserPw = new FormUserPw();

			bool bValid = false;
			bool bCancel = false;

			while( !bValid )
			{
				DialogResult oResult = oFormUserPw.ShowDialog(this);
				
				if ( oResult == DialogResult.OK )
				{
					if ( checkUsername(oFormUserPw.Username,oFormUserPw.Password) )
					{
						bValid = true;
						m_sSvcUser = oFormUserPw.Username;
						m_sSvcPassword = oFormUserPw.Password;
					}
					else
					{
						oFormUserPw.Error = "Username and/or password incorrect. Please try again.";
					}
				}
				else if ( oResult == DialogResult.Yes )
				{
					if ( createNewUser(oFormUserPw.Username,oFormUserPw.Password) )
					{
						bValid = true;
						m_sSvcUser = oFormUserPw.Username;
						m_sSvcPassword = oFormUserPw.Password;
					}
					else
					{
						oFormUserPw.Error = "New account could not be created. Please try again.";
					}
				}
				else
				{
					bCancel = true;
					break;
				}
			}

			oFormUserPw.Dispose();

			if ( bCancel )
			{
				return false;
			}

			if ( pAdv )
			{
				bool bResult = checkPermission(m_sSvcUser,PERM_PRIMARY_TOKEN);

				if ( m_bAddedSeTcb )
				{
					if ( removePermission(Environment.UserName, PERM_ACT_OS) )
					{
						m_bAddedSeTcb = false;
					}
				}

				if ( !bResult )
				{
					return false;
				}
			}

			return true;
		}
		
		/// <summary>
		/// Runs the installer at m_sInstallUtilPath with the install or uninstall arguments and
		/// returns its exit code. The result is -1 if it could not start, threw, or didn't finish
		/// within 60 s, so the callers' non-zero check treats a timeout as failure.
		/// </summary>
		private int installBBService(bool pInstall)
		{
			int iError = -1;
			Process oProc = new Process();

			try
			{
				oProc.StartInfo.WorkingDirectory = Path.GetDirectoryName(m_sInstallUtilPath);
				oProc.StartInfo.FileName = m_sInstallUtilPath;
				oProc.StartInfo.CreateNoWindow = true;
		
				if ( pInstall )
				{
					oProc.StartInfo.Arguments = m_sInstallUtilArgs;
				}
				else
				{
					oProc.StartInfo.Arguments = m_sUninstallUtilArgs;
				}
				
				if ( oProc.Start() )
				{
					if ( oProc.WaitForExit(60000) )
					{
						iError = oProc.ExitCode;
					}
				}
			}
			catch (Exception e)
			{
				log.Err(null,null,e);
			}
			finally
			{
				if ( oProc != null )
				{
					oProc.Close();
				}
			}
		
			return iError;
		}

		private bool checkUsername(string pUser,string pPw)
		{
			int iBufLen = 4096;
			string sUserName = new string(' ', iBufLen);
			int iSuccess;

			if ( m_bWin2k )
			{
				iSuccess = SSPLogonUser(Environment.MachineName, pUser, pPw);
			}
			else
			{
				iSuccess = ValidUserNameAndPassword(Environment.MachineName + "\\" + pUser, pPw, sUserName, iBufLen);
			}

			if ( iSuccess == 0 )
				return false;

			return true;
		}

		/// <summary>
		/// A zero return from RemoveAccess means failure; any other value maps to true.
		/// </summary>
		private bool removePermission(string pUser, string pPerm)
		{
			int iBufLen = 1024;
			int iSuccess = RemoveAccess(pUser, iBufLen, pPerm);

			if ( iSuccess == 0 )
				return false;

			return true;
		}

		/// <summary>
		/// Adds pPerm to pUser when HasAccess returns zero. On Win2k, granting anything other than
		/// act-as-OS first ensures the current user has act-as-OS by recursing once with
		/// PERM_ACT_OS; that inner call skips this branch, so the recursion ends there.
		/// m_bAddedSeTcb is set only if the current user lacked the privilege before, so callers
		/// remove only what was added here.
		/// </summary>
		private bool checkPermission(string pUser,string pPerm)
		{
			int iBufLen = 1024;
			bool bAddedPriv = false;
			int iSuccess = HasAccess(pUser, iBufLen, pPerm);
	
			if ( iSuccess == 0 )
			{
				if ( m_bWin2k && pPerm != PERM_ACT_OS )
				{
					// If we're on Win2k and add primary token to a user, 
					// we need to give ourselves act on OS otherwise we can't 
					// validate the username.
					bool bHadTcb = HasAccess(Environment.UserName, iBufLen, PERM_ACT_OS) != 0;
					if ( !checkPermission(Environment.UserName, PERM_ACT_OS) )
						return false;
						
					if ( !bHadTcb )
						m_bAddedSeTcb = true;
				}
				
				iSuccess = AddAccess(pUser, iBufLen, pPerm, ref bAddedPriv);

				if ( iSuccess == 0 )
				{
					changeFailed(pPerm + " privilege could not be added.");
					return false;
				}
			}
			
			return true;
		}
		
		private void prepareSvcArgs()
		{
			string sUser = Environment.MachineName + "\\" + m_sSvcUser;

			if ( m_bLogInstallUtil )
			{
				m_sInstallUtilArgs = INSTALL_UTIL_PARAM1 + sUser + INSTALL_UTIL_PARAM2 + m_sSvcPassword + 
					INSTALL_UTIL_PARAM3_LOG + m_sConversionServerFolder + BBPRINTSVC;
			}
			else
			{
				m_sInstallUtilArgs = INSTALL_UTIL_PARAM1 + sUser + INSTALL_UTIL_PARAM2 + m_sSvcPassword + 
					INSTALL_UTIL_PARAM3 + m_sConversionServerFolder + BBPRINTSVC;
			}
		}
		
		private void installBbServiceX(string pServiceName,int pCount,bool pInstall)
		{
			Process oProc = new Process();

			try
			{
				oProc.StartInfo.WorkingDirectory = m_sConversionServerFolder;
				oProc.StartInfo.FileName = pServiceName + ".exe";
				oProc.StartInfo.CreateNoWindow = true;

				if ( pInstall )
				{
					oProc.StartInfo.Arguments = "-servicename=" + pServiceName + 
						" -displayname=" + pServiceName + 
						" -username=.\\" + m_sSvcUser + 
						" -password=\"" + m_sSvcPassword + "\"" + 
						" -count=" + pCount;
				}
				else
				{
					oProc.StartInfo.Arguments = "-servicename=" + pServiceName + 
						" -displayname=" + pServiceName + 
						" -username=xxx -password=xxx -count=0";
				}

				string sLogArgs = oProc.StartInfo.Arguments;

				if ( pInstall )
				{
					// Masks the password only in the logged copy by matching the exact quoted text
					// built above, e.g. ' -password="pw" -count=' becomes ' -password=***
					// -count='.
					sLogArgs = sLogArgs.Replace(" -password=\"" + m_sSvcPassword + "\" -count=", " -password=*** -count=");
				}
				
				log.Debug("bbsxInstall","commandline:  " + oProc.StartInfo.FileName + " " + sLogArgs);

				if ( oProc.Start() )
				{
					if ( oProc.WaitForExit(INSTALL_BBSX_TIMEOUT) )
					{
						int iExitCode = oProc.ExitCode;
					}
				}
			}
			catch (Exception e)
			{
				log.Err(null,null,e);
			}
			finally
			{
				if ( oProc != null )
				{
					oProc.Close();
				}
			}
		}
		
		/// <summary>
		/// Installs or removes nine helper services in a fixed order, each with its own instance
		/// count from m_oBbServiceCount; the counts are ignored on removal.
		/// </summary>
		private void installAllBbsx(bool pInstall)
		{
			installBbServiceX("BBServiceDWF",m_oBbServiceCount.Dwf,pInstall);
			installBbServiceX("BBServiceImage",m_oBbServiceCount.Image,pInstall);
			installBbServiceX("BBServiceMime",m_oBbServiceCount.Mime,pInstall);
			installBbServiceX("BBServicePostScript",m_oBbServiceCount.Postscript,pInstall);
			installBbServiceX("BBServiceAcad",m_oBbServiceCount.AutoCAD,pInstall);
			installBbServiceX("BBServiceExcel",m_oBbServiceCount.Excel,pInstall);
			installBbServiceX("BBServicePowerPoint",m_oBbServiceCount.Powerpoint,pInstall);
			installBbServiceX("BBServiceSolidWorks",m_oBbServiceCount.Solidworks,pInstall);
			installBbServiceX("BBServiceWord",m_oBbServiceCount.Word,pInstall);
		}

		/// <summary>
		/// Sets the flags, fills the lookup tables and combo boxes, and stores lowercase process
		/// names for matching. InitModeUtility runs last, after the controls exist. The DPI factor
		/// stays 1.0 until SetDpiScale runs during Load.
		/// </summary>
		public ServerConfigTool()
		{
			InitializeComponent();
			m_bRefreshing = false;
			m_bBaseChanged = false;
			m_bShowedPageSetupWarning = false;
			ClearDirtyFlags();
			InitListboxChoices();

			// Server process related objects:
			m_oServerProcesses = new List<Process>(); 
			m_oMatchingProcessNames = new List<string>();
			m_oMatchingProcessNames.AddRange(new string[] { "bbserver", "bbprintsvc", "portmonitor", "acad", 
				"sldworks", "winword", "excel", "powerpnt", "bbservicemime", "bbservicedwf", "bbserviceimage",
				"bbservicepostscript", "bbserviceacad", "bbservicesolidworks", "bbserviceword", "bbserviceexcel", "bbservicepowerpoint" } );
			m_oProcTimes = new Hashtable();	

			m_fDpiScaleFactor = 1.0F;

			InitModeUtility();
		}

		/// <summary>
		/// Each table maps a config key to display text, and its reverse maps the text back to the
		/// key, so display strings must be unique or the reverse Add throws. The key "[use
		/// default]" is lowercase while its display text keeps its case. "[Use default]" is
		/// inserted at index 0 of each combo box, before Load appends the page sizes.
		/// </summary>
		private void InitListboxChoices()
		{
			m_oFileTypes = new Hashtable();
			m_oFileTypes.Add("pdf","PDF");
			m_oFileTypes.Add("ps","Postscript");
			m_oFileTypes.Add("tif","TIFF");
			m_oFileTypes.Add("bmp","Bitmap");
			m_oFileTypes.Add("jpg","JPEG");
			m_oFileTypes.Add("png","PNG");
			m_oFileTypes.Add("gif","GIF");
			m_oFileTypes.Add("dwf","DWF");
			m_oFileTypes.Add("emf","EMF");
			m_oFileTypes.Add("wmf","WMF");
			m_oFileTypes.Add("psd","PSD");
			m_oFileTypes.Add("pcl","PCL-XL");

			m_oFileTypesReverse = new Hashtable();

			foreach( string sKey in m_oFileTypes.Keys )
			{
				m_oFileTypesReverse.Add(m_oFileTypes[sKey],sKey);
			}

			m_oColorDepths = new Hashtable();
			m_oColorDepths.Add("[Use default]".ToLower(),"[Use default]");
			m_oColorDepths.Add("mono","Monochrome (1 bit)");
			m_oColorDepths.Add("grey","Grayscale (8 bit)");
			m_oColorDepths.Add("16","16 Color (4 bit)");
			m_oColorDepths.Add("256","256 Color (8 bit)");
			m_oColorDepths.Add("24","True Color (24 bit)");

			m_oColorDepthsReverse = new Hashtable();

			foreach( string sKey in m_oColorDepths.Keys )
			{
				m_oColorDepthsReverse.Add(m_oColorDepths[sKey],sKey);
			}

			GetDpiListFromRegistry();

			comboBoxOverwriteOutput.Items.Add("[Use default]");
			comboBoxOverwriteOutput.Items.Add("On");
			comboBoxOverwriteOutput.Items.Add("Off");

			comboBoxBlendMode.Items.Insert(0,"[Use default]");
			comboBoxColorDepth.Items.Insert(0,"[Use default]");
			comboBoxOrientation.Items.Insert(0,"[Use default]");
			comboBoxPageSize.Items.Insert(0,"[Use default]");
			comboBoxScale.Items.Insert(0,"[Use default]");
		}

		/// <summary>
		/// Reads the mode state, then each required config. A missing file shows how to restore it
		/// from backup and closes the form, returning before the displays, timer and DPI code run;
		/// loadPluginConfig closes the form itself.
		/// </summary>
		private void ServerConfigTool_Load(object sender, System.EventArgs e)
		{
			LoadModeUtility();
			UpdateRestartDisplayVisibility();

			string sMsg;
			string sMsgSuffix = " file cannot be found in the Conversion Server folder.\nPlease copy a backup file (from the \"Config Backup\" folder) and rename the extension to .";
			string sMsgExtXML = "xml." ;
			string sMsgExtConf = "config." ;

			// Basic Config
			if( !ReadBasicConfig() )
			{
				sMsg = "The basicconfig.xml" + sMsgSuffix + sMsgExtXML;
				MessageBox.Show(this,sMsg);
				Close();
				return;
			}

			// Watched Directory
			if( !ReadWatchedFolderConfig() )
			{
				sMsg = "The watchedDirectory.xml" + sMsgSuffix + sMsgExtXML;
				MessageBox.Show(this,sMsg);
				Close();
				return;
			}

			// Autocad Config
			if ( !loadPluginConfig(ref acadConfig,BB_CONFIG_ACAD_XML,sMsgSuffix,sMsgExtConf) )
				return;

			// Excel Config
			if ( !loadPluginConfig(ref excelConfig,BB_CONFIG_EXCEL_XML,sMsgSuffix,sMsgExtConf) )
				return;

			// Powerpoint Config
			if ( !loadPluginConfig(ref powerpntConfig,BB_CONFIG_POWERPOINT_XML,sMsgSuffix,sMsgExtConf) )
				return;

			// Solidworks Config
			if ( !loadPluginConfig(ref sldworksConfig,BB_CONFIG_SOLIDWORKS_XML,sMsgSuffix,sMsgExtConf) )
				return;

			// Word Config
			if ( !loadPluginConfig(ref winwordConfig,BB_CONFIG_WORD_XML,sMsgSuffix,sMsgExtConf) )
				return;

			RefreshBaseWatched();
			RefreshInputsTreeviewDisplay(null);
			RefreshWatchedDisplay();
			RefreshGlobalDenyDisplay();
			RefreshGlobalAllowDisplay();
			RefreshBasicConfigDisplay();
			RefreshConvertersDisplay();

			List<string> colPaperSizes = ServerConfigData.GetPaperSizes();
			foreach( string sPaperSize in colPaperSizes )
			{
				comboBoxPageSize.Items.Add(sPaperSize);
			}

			timerProcessRefresh.Enabled = true;

			SetDpiScale();
			
			if ( m_bWin2k )
			{
				// Win2k buttons only have transparent backgrounds
				// where they're floating over transparent regions 
				// of the form.
				groupBoxBbLogo.BackColor = Color.Empty;

				// In XP image buttons
				// are set to DockStyle.Fill, but Win2k doesn't
				// transparent the undocked (actual) button size.
				pictureBoxBbLogo.Dock = DockStyle.None;

				// But without this location/size code, it goes off in one corner.
				pictureBoxBbLogo.Location = new Point(2,7);
				// The logo size scales with DPI, e.g. at 144 DPI the factor is 1.5, giving 292 by
				// 180 after truncation.
				int iWidth = (int)(195f * m_fDpiScaleFactor);
				int iHeight = (int)(120f * m_fDpiScaleFactor);
				pictureBoxBbLogo.Size = new Size(iWidth,iHeight);
			}

			buttonOK.Focus();
		}

		/// <summary>
		/// Rebuilds the path on each call and reloads watched. The first entry becomes curWatched,
		/// or AdjustForZeroWatchedFolders runs when the list is empty. A null result or null list
		/// still returns true; only an exception returns false.
		/// </summary>
		private bool ReadWatchedFolderConfig()
		{
			try
			{
				m_sWatchedDirectoryPath = m_sConversionServerFolder + "\\watchedDirectory.xml";

				watched = ServerConfigData.OuterWatchedDirectory.LoadWatchedDirectory(m_sWatchedDirectoryPath);

				if ( watched != null && watched.watchedDirs != null )
				{
					if ( watched.watchedDirs.Count > 0 )
					{
						curWatched = (ServerConfigData.WatchedDirectoryType)watched.watchedDirs[0];
					}
					else
					{
						AdjustForZeroWatchedFolders();
					}
				}

				return true;
			}
			catch( Exception e )
			{
				log.Err(null,null,e);
				return false;
			}
		}
		
		/// <summary>
		/// A null from the loader is the only failure signal. Each call reloads basicConfig from
		/// disk and replaces the in-memory object.
		/// </summary>
		private bool ReadBasicConfig()
		{
			m_sBasicConfigPath = m_sConversionServerFolder + "\\basicconfig.xml";

			basicConfig = ServerConfigSerializationPrimatives.Bridge.LoadBasicConfig(m_sBasicConfigPath);

			if ( basicConfig == null )
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Builds the same kind of message as the basic and watched checks, ending in ".config.";
		/// ref puts the loaded object into the caller's field.
		/// </summary>
		private bool loadPluginConfig(ref ServerConfigData.PluginConfigData pConfig, string pFilename, string pMsgSuffix, string pMsgExt)
		{
			string sFn = m_sConversionServerFolder + "\\" + pFilename;
			pConfig = ServerConfigSerializationPrimatives.Bridge.LoadPluginConfig(sFn);

			if ( pConfig == null )
			{
				string sMsg = string.Format("The {0}{1}{2}",pFilename,pMsgSuffix,pMsgExt);
				MessageBox.Show(this,sMsg);
				Close();
				return false;
			}

			return true;
		}

		private void SetDpiScale()
		{
			try
			{
				Graphics g = CreateGraphics();
				// The factor is horizontal DPI over 96, e.g. 120 DPI gives 1.25; any failure falls
				// back to 1.0.
				m_fDpiScaleFactor = g.DpiX/96f;
				g.Dispose();
			}
			catch
			{
				m_fDpiScaleFactor = 1.0F;
			}
		}

		private void pictureBoxBbLogo_Click(object sender, System.EventArgs e)
		{
			try
			{
				string sWhere = @"http://www.mirilix.example/serversupport";
				// Opens the support page through the shell's default handler; any failure is
				// ignored.
				Process.Start(sWhere);
			}
			catch
			{
				// Don't explode the app if no browser or Internet access.
			}
		}

	}
}
