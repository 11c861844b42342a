using System;
using System.Linq;
using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace Mirilix.Utilities.Admin
{
	/// <summary>
	/// Interop with the vPDF Internet Explorer Plugin
	/// </summary>
	public static class IEPlugin2
	{
		#region Members
		private static string m_userName;
		public static bool IsUserSYSTEM { get {
			if (String.IsNullOrEmpty(m_userName)) {
				m_userName = Environment.UserName;
			}
			return m_userName == "SYSTEM"; } }
		#endregion

		/// <summary>
		/// This method only checks that the BCA IE plugin has been registered with Internet Explorer.
		/// </summary>
		/// <returns></returns>
		public static bool IsShimInstalled()
		{
			Guid PDFPluginCLSID = new Guid("{98143D56-C24E-4AE2-BFD3-DC686E6DEE68}");

			RegistryKey key = null;

			try
			{
				key = Registry.LocalMachine.OpenSubKey(String.Format(@"Software\{0}\Microsoft\Internet Explorer\Low Rights\ElevationPolicy\{1}", AdminSubManager.VENDOR, "{98143D56-C24E-4AE2-BFD3-DC686E6DEE68}"));
				return (key != null);
			}
			catch (Exception ex)
			{
				AdminSubManager.log.Err(null, null, ex);
				return false;
			}
			finally
			{
				if (key != null)
					key.Close();
			}
		}

		/// <summary>
		/// Checks the current state of the Shim for the BCA IE plugin 
		/// </summary>
		/// <returns>True if the Shim is enabled properly for the service user.</returns>
		public static bool IsShimEnabled()
		{
			string key = String.Format(@"Software\{0}\Microsoft\Internet Explorer\Low Rights\ElevationPolicy\{1}", AdminSubManager.VENDOR, AdminSubManager.IE_COM_GUID);

			bool valueExists = false;
			bool result = false;

			if (!IsUserSYSTEM) {
				// if someone is logged in check the shim in the HKCU regardless if the check for the shim in HKLM is valid or not.
				result = CheckShim(Registry.CurrentUser, key, AdminSubManager.IE_COM_GUID, AdminSubManager.IE_COM_GUID, out valueExists);
			}

			if (!valueExists) {
				// check the shim key in the HKLM path now since it does exist.
				result = CheckShim(Registry.LocalMachine, key, AdminSubManager.IE_COM_GUID, AdminSubManager.IE_COM_GUID, out valueExists);
			}

			// apply the shim state that was found.
			EnableShim(result);

			return result;
		}

		/// <summary>
		/// Enables the Shim for the BCA IE plugin
		/// </summary>
		public static void EnableShim(bool enable)
		{
			string[] sids = null;

			// clean out any older keys that will confuse the 64bit enabling stuff.
			if (IsUserSYSTEM)
			{
				try
				{
					sids = Registry.Users.GetSubKeyNames();

					foreach (string sid in sids)
					{
						try
						{
							RegistryKey userKey = Registry.Users.OpenSubKey(sid, true);

							if (enable)
							{
								RemoveIncorrectShimKey32(userKey);
							}

							userKey.Close();
						}
						catch (Exception ex)
						{
							AdminSubManager.log.Err("registry", null, ex);
						}
					}
				}
				catch (Exception ex)
				{
					AdminSubManager.log.Err("registry", null, ex);
				}



			}
			else
			{

				RemoveIncorrectShimKey32(Registry.CurrentUser);
			}


			string szRootPath = String.Format(@"Software\{0}\Microsoft\Internet Explorer\Low Rights\ElevationPolicy\{1}", AdminSubManager.VENDOR, AdminSubManager.IE_COM_GUID);

			if (enable)
			{
				if (IsUserSYSTEM)
				{
					try
					{
						foreach (string sid in sids)
						{
							try
							{
								RegistryKey sidKey = Registry.Users.OpenSubKey(sid, true);

								if (enable)
								{
									CreateShim(sidKey, szRootPath);
								}
								else
								{
									DeleteShim(sidKey, szRootPath);
								}

								sidKey.Close();
							}
							catch (Exception ex)
							{
								AdminSubManager.log.Err("registry", null, ex);
							}
						}
					}
					catch (Exception ex)
					{
						AdminSubManager.log.Err("registry", null, ex);
					}
				}
				else
				{
					CreateShim(Registry.CurrentUser, szRootPath);
				}

				CreateShim(Registry.LocalMachine, szRootPath);

				// now check the value for AppPath in the Local Machine hive, get its value
				// and set it in the HKCU hive for the current user.

				RegistryKey key = null;
				RegistryKey userKey = null;

				try
				{
					key = Registry.LocalMachine.OpenSubKey(szRootPath, false);

					if (key != null)
					{
						string appPath = (string)key.GetValue("AppPath");

						// don't set the value if its empty
						if (!String.IsNullOrEmpty(appPath))
						{
							if (IsUserSYSTEM)
							{
								try
								{
									foreach (string sid in sids)
									{
										userKey = Registry.Users.OpenSubKey(sid + @"\" + szRootPath, true);

										if (userKey != null)
										{
											// read the current HKCU value...
											Object oValue = userKey.GetValue("AppPath");

											// if that HKCU value is empty...
											if (String.IsNullOrEmpty((string)oValue))
											{
												// now set the value in HKCU with the HKLM value.
												userKey.SetValue("AppPath", appPath);
											}

											userKey.Close();
											userKey = null;
										}
									}
								}
								catch (Exception ex)
								{
									AdminSubManager.log.Err("registry", null, ex);
								}
							}
							else
							{
								userKey = Registry.CurrentUser.OpenSubKey(szRootPath, true);

								if (userKey != null)
								{
									// read the current HKCU value...
									Object oValue = userKey.GetValue("AppPath");

									// if that HKCU value is empty...
									if (String.IsNullOrEmpty((string)oValue))
									{
										// now set the value in HKCU with the HKLM value.
										userKey.SetValue("AppPath", appPath);
									}
								}
							}
						}
					}
				}
				catch (System.Exception ex)
				{
					AdminSubManager.log.Err("registry", null, ex);
				}
				finally
				{
					if (userKey != null)
						userKey.Close();

					if (key != null)
						key.Close();
				}
			}
			else
			{
				// clean up shims
				if (!IsUserSYSTEM)
				{
					DeleteShim(Registry.CurrentUser, szRootPath);
				}
				else if (sids != null)
				{
					foreach (string sid in sids)
					{
						DeleteShim(Registry.Users, sid + @"\" + szRootPath);
					}
				}

				DeleteShim(Registry.LocalMachine, szRootPath);
			}
		}

		#region Private Methods
		/// <summary>
		/// A helper function that marks the 32-bit elevation policy key in the hive passed, unless it is already marked.
		/// </summary>
		private static void RemoveIncorrectShimKey32(RegistryKey userKey)
		{
			RegistryKey elevationPolicyKey32 = null;

			try
			{
				elevationPolicyKey32 = userKey.OpenSubKey(@"Software\Wow6432Node\Microsoft\Internet Explorer\Low Rights\ElevationPolicy\{D954E546-B7DC-4240-9FFC-4C8C1245D327}", false);

				if (elevationPolicyKey32 != null)
				{
					foreach (string valueName in elevationPolicyKey32.GetValueNames())
					{
						if (valueName == "Mirilix")
						{
							// do not touch the key.
							return;
						}
					}
				}

				// if we don't find the marker value, write it

				RegistryKey writeKey = userKey.CreateSubKey(@"Software\Wow6432Node\Microsoft\Internet Explorer\Low Rights\ElevationPolicy\{D954E546-B7DC-4240-9FFC-4C8C1245D327}");

				if (writeKey != null)
				{
					// so it's not empty.
					writeKey.SetValue("Mirilix", new byte[] { }, RegistryValueKind.Binary);
					writeKey.Close();
				}

				return;
			}
			catch (System.Exception)
			{
			}
			finally
			{
				if (elevationPolicyKey32 != null)
					elevationPolicyKey32.Close();
			}

		}

		/// <summary>
		/// A helper function that checks that subkey in the registry key passed exists and that it has the correct values
		/// </summary>
		/// <param name="rootKey">Hive to check.</param>
		/// <param name="subKey">Subkey required</param>
		/// <param name="IEPluginGuidString">GUID of the require Shim</param>
		/// <returns></returns>
		private static bool CheckShim(RegistryKey rootKey, string subKey, string IEPluginGuidString, string valueName, out bool hasValue)
		{
			RegistryKey key = null;
			hasValue = false;

			try
			{
				key = rootKey.OpenSubKey(subKey);

				string shimValue = null;

				if (key != null)
				{
					shimValue = (string)key.GetValue(valueName);
				}

				// this will be false if the value doesn't exist.
				hasValue = (shimValue != null);
				if (key == null) return false;

				return IEPluginGuidString == ((string)key.GetValue(valueName));
			}
			catch (Exception)
			{
			}
			finally
			{
				if (key != null)
					key.Close();
			}

			return false;
		}

		/// <summary>
		/// helper function to create the key and values in the registry hive passed in.
		/// </summary>
		/// <param name="rootKey"></param>
		/// <param name="subKey"></param>
		/// <returns></returns>
		private static bool CreateShim(RegistryKey rootKey, string subKey)
		{
			RegistryKey key = null;

			try
			{
				key = rootKey.OpenSubKey(subKey, true);

				if (key == null)
				{
					key = rootKey.CreateSubKey(subKey);
				}

				if (key == null) // this will happen if we don't have permissions.
					return false;

				key.SetValue("Policy", "3"); // hard write this so we don't set any other values accidentally...

				// if the current value is not the plugin guid then back it up in AppPath.
				string oldValue = (string)key.GetValue(AdminSubManager.IE_COM_GUID);
				if ((!String.IsNullOrEmpty(oldValue)) && (AdminSubManager.IE_COM_GUID != oldValue))
				{
					key.SetValue("AppPath", oldValue);
				}

				// actually write the plugin tag here.
				key.SetValue(AdminSubManager.IE_COM_GUID, AdminSubManager.IE_COM_GUID);

				return true;
			}
			catch (Exception ex)
			{
				AdminSubManager.log.Err("registry", null, ex);
			}
			finally
			{
				if (key != null)
					key.Close();
			}

			return false;
		}

		/// <summary>
		/// helper function to delete the plugin values from a hive.
		/// </summary>
		/// <param name="rootKey"></param>
		/// <param name="subKey"></param>
		/// <returns></returns>
		private static bool DeleteShim(RegistryKey rootKey, string subKey)
		{
			RegistryKey key = null;

			try
			{
				key = rootKey.OpenSubKey(subKey, true);

				if (key == null) // the key is missing or we don't have permissions.
					return false;

				string sOldValueTest = String.Empty;
				object o = key.GetValue("AppPath");
				if (o != null)
				{
					sOldValueTest = (string)o;
				}

				string mirilixTest = (string)key.GetValue(AdminSubManager.IE_COM_GUID);
				if (AdminSubManager.IE_COM_GUID == mirilixTest)
				{
					// soft delete if there was an old value, otherwise hard delete.
					if (String.IsNullOrEmpty(sOldValueTest))
					{
						key.DeleteValue(AdminSubManager.IE_COM_GUID);
						key.DeleteValue("Policy");
					}
					else
					{
						key.SetValue(AdminSubManager.IE_COM_GUID, sOldValueTest);
					}

					key.DeleteValue("AppPath", false);
				}

				return true;
			}
			catch (Exception ex)
			{
				AdminSubManager.log.Err("registry", null, ex);
			}
			finally
			{
				if (key != null)
					key.Close();
			}

			return false;
		}
		#endregion
	}
}
