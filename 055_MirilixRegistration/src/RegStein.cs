using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.Threading;
using Mirilix;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI;
using Mirilix.Core.Utilities.UI;
using Demeanor;
using Microsoft.Win32;
using Mirilix.Registration.KeyCoder;
using Mirilix.Registration.Properties;

namespace Mirilix.Registration
{
	public class RegStein
	{
		// Singleton classes for UI, registry, and process
		static FormAuthManual2			sFormAuthManual		= null;
		static FormSoftwareAuthorize2	sFormSoftAuth		= null;
		static FormFinishReg2			sFormFinish			= null;
		static FormRegistration2		sFormReg			= null;
		static ProcessUnregister		sPcsUnregister		= null;
		static ProcessWebAuth			sPcsWebAuth			= null;
		static ProcessUpdateVersion		sPcsUpdateVersion	= null;

		// Other members
		static bool						sTopMost			= false;
		private List<DataLicense>		mLicenseList		= null;
		private bool					mBootSection		= false;
		private bool					mIsPlugin			= false;
		static public event RegEventHandler OnMarkedExpired;
		static bool						sLagerIsNew			= false;
		static Lager					sLog				= null;
		static BBMsgBox					sBBMsgBox			= null;

		/// <summary>
		/// sTopMost is static, so constructing any instance resets it for all of them.
		/// </summary>
		public RegStein(bool pBootSection=false, bool pIsPlugin=false)
		{
			mLicenseList = null;
			sTopMost = false;
			mBootSection = pBootSection;
			mIsPlugin = pIsPlugin;
		}

		/// <summary>
		/// Only a log this class opened itself is closed. A log supplied through SetLog is left to
		/// its owner.
		/// </summary>
		~RegStein()
		{
			try
			{
				if (sLagerIsNew && sLog != null)
				{
					sLog.Close();
				}
				sLagerIsNew = false;
			}
			catch (Exception)
			{
				// Can't let that exception escape, Finalizers are not allowed to exit with an exception
			}
		}

		static RegStein()
		{
			sBBMsgBox = new BBMsgBox(StringEncryptor.ᐁ("ᒫᓕᓞᓎᓋᓎᓊᓖᒗᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒻᓎᓐᒻᓎᓜᓘᓞᓛᓌᓎ"), Assembly.GetExecutingAssembly(), DataLicense.CommonInstallPath + StringEncryptor.ᐁ("ᓅᒫᓕᓞᓎᓋᓎᓊᓖᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᓌᓑᓖ"), Resources.WindowTitle, null);
		}

		internal static Lager getLog()
		{
			// A log that is no longer available is replaced, and the new one is marked as owned so
			// that it gets closed later.
			if (sLog == null || !sLog.IsAvailable())
			{
				sLog = new Lager();
				sLog.Open(StringEncryptor.ᐁ("ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᓕᓘᓐ"), StringEncryptor.ᐁ("ᒫᓕᓞᓎᓋᓎᓊᓖᒉᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒉᓟᒛᒉᒉᓍᓕᓕᒣ") + getVersionNumber(), StringEncryptor.ᐁ("ᒷᒪ"));
				sLagerIsNew = true;
			}
			return sLog;
		}

		internal static string getVersionNumber()
		{
			// The resource value is kept when the assembly version cannot be read.
			string version = Resources.VersionNumber;
			try
			{
				Assembly a = Assembly.GetExecutingAssembly();
				version = a.GetName().Version.ToString();
			}
			catch (Exception)
			{
			}
			return version;
		}

		/// <summary>
		/// Days between usage pings, from the machine-wide setting; 7 when it is not set.
		/// </summary>
		internal static string GetPingInterval()
		{
			string interval = "7";
			try
			{
				RegistryKey key = Registry.LocalMachine.OpenSubKey("Software\\Mirilix Software\\Mirilix Revu");
				if (key != null)
				{
					string value = (string) key.GetValue("pinginterval");
					key.Close();
					if (!string.IsNullOrEmpty(value))
					{
						interval = value;
					}
				}
			}
			catch (Exception e)
			{
				getLog().Err("RegStein.GetPingInterval", null, e);
			}
			return interval;
		}

		// message box for registration
		internal static DialogResult BBMsgBox(IWin32Window pOwner, string pMessage)
		{
			// Cancel is returned when the message box could not be created in the static
			// constructor.
			if (sBBMsgBox != null)
			{
				return sBBMsgBox.MsgBox(pOwner, pMessage);
			}
			return DialogResult.Cancel;
		}

		internal static DialogResult BBMsgBox(IWin32Window pOwner, string pMessage, string pButtonText)
		{
			if (sBBMsgBox != null)
			{
				return sBBMsgBox.MsgBox(pOwner, string.Format(pMessage, pButtonText));
			}
			return DialogResult.Cancel;
		}

		internal static void BBMsgBoxShowHelp(Control pControl, int pHelpId)
		{
			sBBMsgBox.ShowHelp(pControl, pHelpId);
		}

		internal static FormAuthManual2 genFormAuthManual()
		{
			if (sFormAuthManual == null)
			{
				sFormAuthManual = new FormAuthManual2();
			}
			// These settings are applied on every call, not only on creation, because sTopMost can
			// change between calls while the form object is reused.
			sFormAuthManual.TopMost = sTopMost;						// Don't want to confuse user by alt-tabbing to it
			sFormAuthManual.ShowInTaskbar = sTopMost;						// Don't want to confuse user by alt-tabbing to it
			sFormAuthManual.MinimizeBox = sTopMost;						// Don't want to confuse user by alt-tabbing to it
			return sFormAuthManual;
		}

		internal static FormSoftwareAuthorize2 genFormSoftAuth()
		{
			if (sFormSoftAuth == null)
			{
				sFormSoftAuth = new FormSoftwareAuthorize2();
			}
			sFormSoftAuth.TopMost = sTopMost;						// Don't want to confuse user by alt-tabbing to it
			sFormSoftAuth.ShowInTaskbar = sTopMost;						// Don't want to confuse user by alt-tabbing to it
			sFormSoftAuth.MinimizeBox = sTopMost;						// Don't want to confuse user by alt-tabbing to it
			return sFormSoftAuth;
		}

		internal static FormFinishReg2 genFormFinish()
		{
			if (sFormFinish == null)
			{
				sFormFinish = new FormFinishReg2();
			}
			sFormFinish.TopMost = sTopMost;						// Don't want to confuse user by alt-tabbing to it
			sFormFinish.ShowInTaskbar = sTopMost;						// Don't want to confuse user by alt-tabbing to it
			sFormFinish.MinimizeBox = sTopMost;						// Don't want to confuse user by alt-tabbing to it
			return sFormFinish;
		}

		internal static FormRegistration2 genFormReg()
		{
			if (sFormReg == null)
			{
				sFormReg = new FormRegistration2();
			}
			sFormReg.TopMost = sTopMost;						// Don't want to confuse user by alt-tabbing to it
			sFormReg.ShowInTaskbar = sTopMost;						// Don't want to confuse user by alt-tabbing to it
			sFormReg.MinimizeBox = sTopMost;						// Don't want to confuse user by alt-tabbing to it
			return sFormReg;
		}

		internal static ProcessUnregister genPcsUnregister()
		{
			if (sPcsUnregister == null)
			{
				sPcsUnregister = new ProcessUnregister();
			}
			return sPcsUnregister;
		}

		internal static ProcessUpdateVersion genPcsUpdateVersion()
		{
			if (sPcsUpdateVersion == null)
			{
				sPcsUpdateVersion = new ProcessUpdateVersion();
			}
			return sPcsUpdateVersion;
		}

		internal static ProcessWebAuth genPcsWebAuth()
		{
			if (sPcsWebAuth == null)
			{
				sPcsWebAuth = new ProcessWebAuth();
			}
			return sPcsWebAuth;
		}

		/// <summary>
		/// A zero handle means there is no real owner window. The dialogs are then made topmost and
		/// shown in the taskbar so the user can find them. With an owner they stay hidden from
		/// alt-tab.
		/// </summary>
		private void setTopMost(IWin32Window pOwner)
		{
			if (pOwner.Handle == IntPtr.Zero)
			{
				sTopMost = true;
			}
			else
			{
				sTopMost = false;
			}
		}

		private bool readLicenseFile(int pProductCode)
		{
			 bool filter = false;
			 int[] pn = new int[1];
			 pn[0] = pProductCode;
			// The single-code form passes no owner and no filter, so it only compares the file and
			// never starts web authorization.
			return readLicenseFile(null, filter, pn);
		}

		/// <summary>
		/// This builds a new mLicenseList containing one entry for each code whose file name is
		/// found and accepted by kb. Codes without a file are skipped, so the list can be shorter
		/// than pProductCodes or empty. If the mutex cannot be taken, mLicenseList is left as it
		/// was.
		/// </summary>
		private bool readLicenseFile(IWin32Window pOwner, bool pFilter, int[] pProductCodes)
		{
			RegSteinMutex mutex = new RegSteinMutex();
			if (mutex.Acquire(3))
			{
				try
				{
					mLicenseList = new List<DataLicense>();

					// Read product data from registry. New style is resilient so read them first
					// Don't leave out a product if the license file has been deleted
					for (int i = 0; i < pProductCodes.Length; i++)
					{
						DataLicense reg = new DataLicense(false);
						string fileName = reg.QueryRegistration(pProductCodes[i]);
						if (fileName != null && fileName.Length > 0 && reg.ReadRegistrationFile(fileName))
						{
							int result = 0;
							DataLicense fileLicense = new DataLicense(false);
							// With pFilter set, which is what callers pass when opening or
							// registering, the copy read from the file is compared with the stored
							// one. An unreadable file, or one for which ᐁ() is lower, is
							// reprocessed and may trigger web authorization.
							if (pFilter)
							{
								bool success = fileLicense.ReadRegistrationPList(reg.RegistryKeyPath);
								// Process new license if downloaded file is earlier than original or if it can't be read
								if (!success || fileLicense.DataVersion < reg.DataVersion)
								{
									string serialNum = fileLicense.UserKey;
									string productKey = fileLicense.KeyPart1;
									string partNum = fileLicense.KeyPart2;
									string authKey = fileLicense.DLQString;
									reg.ClearOldKeys();
									// The file values are captured before reg.ClearOldKeys(), and reg is
									// re-authorized with them only if the file was read and both
									// calls accept them. Otherwise only kd runs.
									if (success && reg.SetKeys(serialNum, productKey, partNum) && reg.SetComputerKey(authKey))
									{
										reg.SuspendTrial = false;
										reg.ClearOldKeys();
										genPcsWebAuth().ProcessShow(pOwner, reg, true);
									}
									else
									{
										reg.ClearOldKeys();
									}
								}
								else
								{
									// Now that we have chosen one use the data from the file which is more up to date
									// Note: We don't write it back because we may not have a code for that product
									reg.ReadRegistrationPList(reg.RegistryKeyPath);
									reg.WriteRegistrationFile(fileName);
								}
							}
							else
							{
								// Without the filter, the file is compared with the stored data.
								// Any nonzero result, including -10 when the file cannot be read,
								// is passed to reg.ᐁ together with whether this is not a plugin.
								if (fileLicense.ReadRegistrationPList(reg.RegistryKeyPath))
								{
									result = reg.DatesEqual(fileLicense);
								}
								else
								{
									result = -10;	// SONIC file mismatch error
								}
								if (result != 0)
								{
									reg.SetOverTrialDays(result, !mIsPlugin);
								}
							}
							// A license that fails the checks is still added to the list, so
							// callers always see one entry for each code that has a file.
							reg.ManageTimer(pFilter);
							mLicenseList.Add(reg);
						}
					}
				}
				catch (Exception e)
				{
					getLog().Err(StringEncryptor.ᐁ("ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒻᓎᓐᒼᓝᓎᓒᓗᒗᒵᓘᓊᓍᒭᓊᓝᓊᒵᓒᓌᓎᓗᓜᓎ"), null, e);
				}
				finally
				{
					mutex.Release();
				}
			}
			return (mLicenseList.Count > 0);
		}

		private bool clearAll()
		{
			// setTopMost will be called after us.  It evaluates handle==null.
			sTopMost = false;

			// Take them all down
			sFormFinish = null;
			sFormAuthManual = null;
			sFormSoftAuth = null;
			sFormReg = null;
			sPcsUnregister = null;
			sPcsWebAuth = null;

			// Maintaining strong ref to data isn't good either
			mLicenseList = null;

			return true;
		}

		private bool pShow(IWin32Window pOwner, bool pOpening, int[] pProductCodes, bool pStopIfAbort, bool pForceDisplay)
		{
            try
            {
                DialogResult result = DialogResult.Cancel;
                // An empty code list shows a message but does not stop. readLicenseFile then finds
                // nothing, and the missing-file message follows. A null list throws inside
                // readLicenseFile, is logged there, and ends up on the same path.
                if (pProductCodes == null || pProductCodes.Length == 0)
                {
                    BBMsgBox(pOwner, StringEncryptor.ᐁ("ᓀᒪᒻᒷᓈᒷᒸᓈᒹᒻᒸᒭᒾᒬᒽᒬᒸᒭᒮ"));
                }
                if (!readLicenseFile(pOwner, pOpening, pProductCodes))
                {
                    BBMsgBox(pOwner, StringEncryptor.ᐁ("ᓀᒪᒻᒷᓈᒵᒲᒬᒮᒷᒬᒮᓈᒯᒲᒵᒮᓈᒶᒲᒼᒼᒲᒷᒰ"));
                }
                else
                {
                    int bestIndex = -1;

                    List<DataLicense> licenseListCopy = new List<DataLicense>();
                    {
                        RegSteinMutex mutex = new RegSteinMutex();
                        if (mutex.Acquire(3))
                        {
                            try
                            {
                                // Find the expired trial with the most time remaining.
                                int bestRemainIndex = 0;
                                int bestRemainValue = 0;
                                // In the first pass, bestIndex becomes 0 as soon as the list has
                                // any entry. The loop also records the index with the largest ᐅ()
                                // value; a tie keeps the earlier index.
                                for (int i = 0; i < mLicenseList.Count; ++i)
                                {
                                    DataLicense lic = mLicenseList[i];
                                    lic.CheckCorruptFlag(!mIsPlugin);
                                    if (bestIndex == -1)
                                    {
                                        bestIndex = i;
                                    }
                                    if (pStopIfAbort)
                                    {
                                        lic.SuspendTrial = true;
                                    }
                                    if (lic.TrialDaysLeft > bestRemainValue)
                                    {
                                        bestRemainIndex = i;
                                        bestRemainValue = lic.TrialDaysLeft;
                                    }
                                }

                                // Look for StandardPerpetual option, else revert to current trial
                                bool trialSeen = false;
                                // In the second pass, the first license reporting ᐇ() is taken. A
                                // later one replaces it only if it also reports ᐋ(), and the first
                                // license with both ends the search. For example, with flags
                                // [none, ᐇ, ᐇ+ᐋ], index 2 is chosen; with [none, ᐇ, ᐇ], index 1 is
                                // chosen.
                                for (int i = 0; i < mLicenseList.Count; ++i)
                                {
                                    DataLicense lic = mLicenseList[i];
                                    if (lic.Registered)
                                    {
                                        if (!trialSeen)
                                        {
                                            bestIndex = i;
                                        }
                                        if (lic.WebAuthMode)
                                        {
                                            bestIndex = i;
                                            break;
                                        }
                                        trialSeen = true;
                                    }
                                }
                                if (bestIndex == -1)
                                {
                                    bestIndex = bestRemainIndex;
                                }
                            }
                            catch (Exception e)
                            {
                                getLog().Err(StringEncryptor.ᐁ("ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒻᓎᓐᒼᓝᓎᓒᓗᒗᒹᓛᓘᓌᓎᓜᓜᒯᓘᓛᓖᓜ"), null, e);
                            }
                            finally
                            {
                                // The copy is filled in finally, so the dialogs get every license
                                // that was read even if the selection loops threw.
                                licenseListCopy.AddRange(mLicenseList);
                                mutex.Release();
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }

                    // For a license with both flags, ProcessPing runs with the not-expired
                    // arguments before any dialog is shown.
                    if (licenseListCopy[bestIndex].Registered && licenseListCopy[bestIndex].WebAuthMode)
                    {
                        noTrialExpired(licenseListCopy[bestIndex]);
                    }

                    // Auto-start authorization if it is a stand-alone license
                    bool newSN = (licenseListCopy[bestIndex].Registered && licenseListCopy[bestIndex].WebAuthMode == false);
                    // The screen shown on each pass comes from the chosen license's current state.
                    // A form can change that state, so Retry moves through the flow, for example
                    // from authorization back to registration, until a result other than Retry is
                    // returned.
                    do
                    {
                        switch (licenseListCopy[bestIndex].CheckForScreen)
                        {
                            case DataLicenseScreens.REGISTRATION:
                                result = genFormReg().ShowDialog(pOwner, licenseListCopy, ref bestIndex, pForceDisplay);
                                // BUG 3821782:  Software already registered; show up-to-date page if are product update code and serial number is still good
                                if (result == DialogResult.Retry)
                                {
                                    // Retry becomes OK only when opening, when the index is still
                                    // in range after the form may have changed it, and when the
                                    // serial has the checked prefix and jz() returns true. In
                                    // every other case Retry repeats the loop.
                                    if (pOpening && licenseListCopy != null && bestIndex >= 0 && bestIndex < licenseListCopy.Count &&
                                        !string.IsNullOrEmpty(licenseListCopy[bestIndex].UserKey) && licenseListCopy[bestIndex].UserKey.StartsWith(StringEncryptor.ᐁ("ᒢᒠ")) && licenseListCopy[bestIndex].WriteRegistration())
                                    {
                                        result = DialogResult.OK;
                                    }
                                }
                                break;
                            case DataLicenseScreens.AUTHORIZATION:
                                result = genFormSoftAuth().ShowDialog(pOwner, licenseListCopy[bestIndex]);
                                // Retry should send you back one screen
                                if (newSN && result == DialogResult.Retry)
                                {
                                    licenseListCopy[bestIndex].SuspendTrial = false;
                                }
                                newSN = false;
                                break;
                            case DataLicenseScreens.MANUAL_AUTH:
                                result = genFormAuthManual().DoIt(pOwner, licenseListCopy[bestIndex]);
                                break;
                            case DataLicenseScreens.WEB_AUTH:
                                result = genPcsWebAuth().ProcessShow(pOwner, licenseListCopy[bestIndex], true);
                                break;
                            case DataLicenseScreens.FINISH_REG:
                                result = genFormFinish().ShowDialog(pOwner, licenseListCopy[bestIndex], pStopIfAbort);
                                break;
                            default:
                                result = DialogResult.Cancel;
                                break;
                        }
                    } while (result == DialogResult.Retry);
                }
                // clearAll drops every cached form and process, so the next call builds fresh ones
                // and the licenses read here can be freed.
                clearAll();		// We were doing almost clear at end of last statement but
                // some of the tests (like 7.05, 16807) perform an action after the registration with no chance
                // for the licenses etc to get freed.
                bool show = (result == DialogResult.OK);
                return show;
            }
            catch (Exception e)
            {
                getLog().Err(StringEncryptor.ᐁ("ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒻᓎᓐᒼᓝᓎᓒᓗᒗᒹᓛᓘᓌᓎᓜᓜᒯᓘᓛᓖᓜ"), null, e);
                return false;
            }
        }

		/// <summary>
		/// Show product registration UI if it is not already registered. (HWND version, deprecated)
		/// </summary>
		/// <param name="pHwnd">Parent window</param>
		/// <param name="pOpening">True if instantiating the product, false if switching products</param>
		/// <param name="pProductCodes">ProductCode of the current product. Not empty.</param>
		/// <param name="pForceDisplay">Force the display of the license</param>
		/// <returns>True if process continues, false if we should abort</returns>
		public bool ShowInProcess(IntPtr pHwnd, bool pOpening, int[] pProductCodes, bool pForceDisplay)
		{
			return ShowInProcess(new WinWrapper(pHwnd), pOpening, pProductCodes, pForceDisplay);
		}

		/// <summary>
		/// Show product registration UI if it is not already registered.
		/// </summary>
		/// <param name='pOwner'>Parent window</param>
		/// <param name='pOpening'>True if instantiating the product, false if switching products</param>
		/// <param name='pProductCodes'>ProductCode of the current product. Not empty.</param>
		/// <param name='pForceDisplay'>Force the display of the license</param>
		/// <returns>True if process continues, false if we should abort</returns>
		public bool ShowInProcess(IWin32Window pOwner, bool pOpening, int[] pProductCodes, bool pForceDisplay)
		{
			try
			{
				setTopMost(pOwner);
				return pShow(pOwner, pOpening, pProductCodes, false, pForceDisplay);
			}
			catch (Exception e)
			{
				getLog().Err(StringEncryptor.ᐁ("ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒻᓎᓐᒼᓝᓎᓒᓗᒗᒼᓑᓘᓠᒲᓗᒹᓛᓘᓌᓎᓜᓜ"), null, e);
				return false;
			}
		}

		/// <summary>
		/// Show UI that tells user to abort an unregister becaue of networked concurrent product in use
		/// </summary>
		/// <param name="pHwnd">Parent window</param>
		/// <param name="pProductCode">ProductCode of the current product. Not empty.</param>
		/// <param name="pStopUnregisterOnAbort">If pressed, stop unregistration</param>
		/// <returns></returns>
		public bool Unregister(IntPtr pHwnd, int pProductCode, bool pStopUnregisterOnAbort)
		{
			return Unregister(new WinWrapper(pHwnd), pProductCode, pStopUnregisterOnAbort);
		}

		/// <summary>
		/// Show UI that tells user to abort an unregister becaue of networked concurrent product in use
		/// </summary>
		/// <param name="pOwner">Parent window</param>
		/// <param name="pProductCode">ProductCode of the current product. Not empty.</param>
		/// <param name="pStopUnregisterOnAbort">If pressed, stop unregistration</param>
		/// <returns></returns>
		public bool Unregister(IWin32Window pOwner, int pProductCode, bool pStopUnregisterOnAbort)
		{
			bool success = false;
			RegSteinMutex mutex = new RegSteinMutex();
			try
			{
				setTopMost(pOwner);

				if (!mutex.Acquire(3))
				{
					return false;
				}

				if (!readLicenseFile(pProductCode))
				{
					BBMsgBox(pOwner, StringEncryptor.ᐁ("ᓀᒪᒻᒷᓈᒵᒲᒬᒮᒷᒬᒮᓈᒯᒲᒵᒮᓈᒶᒲᒼᒼᒲᒷᒰ"));
				}
				else
				{
					// Only one code was read, so the first entry is the license for pProductCode.
					success = genPcsUnregister().ProcessShow(pOwner, mLicenseList[0], pStopUnregisterOnAbort, true) == DialogResult.OK;
					if (success == false)
					{
						if (pStopUnregisterOnAbort)
						{
							// The abort message is shown only when the caller asked that an abort
							// stop the unregistration.
							BBMsgBox(pOwner, StringEncryptor.ᐁ("ᒮᒻᒻᓈᒵᒲᒬᒮᒷᒬᒮᓈᒯᒪᒲᒵᒮᒭᓈᒽᒸᓈᒾᒷᒻᒮᒰᒲᒼᒽᒮᒻ"));
						}
					}
				}
				clearAll();
			}
			catch (Exception e)
			{
				getLog().Err(StringEncryptor.ᐁ("ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒻᓎᓐᒼᓝᓎᓒᓗᒗᒾᓗᓛᓎᓐᓒᓜᓝᓎᓛ"), null, e);
				success = false;
			}
			finally
			{
				mutex.Release();
			}
			return success;
		}

		/// <summary>
		/// Show product update UI
		/// </summary>
		/// <param name="pHwnd">Parent window</param>
		/// <param name="pProductCode">ProductCode of the current product. Not empty.</param>
		/// <returns></returns>
		public bool UpdateVersion(IntPtr pHwnd, int pProductCode)
		{
			return UpdateVersion(new WinWrapper(pHwnd), pProductCode);
		}

		/// <summary>
		/// Show product update UI
		/// </summary>
		/// <param name="pOwner">Parent window</param>
		/// <param name="pProductCode">ProductCode of the current product. Not empty.</param>
		/// <returns></returns>
		public bool UpdateVersion(IWin32Window pOwner, int pProductCode)
		{
			bool success = false;
			RegSteinMutex mutex = new RegSteinMutex();
			try
			{
				setTopMost(pOwner);

				if (!mutex.Acquire(3))
				{
					return false;
				}

				if (!readLicenseFile(pProductCode))
				{
					BBMsgBox(pOwner, StringEncryptor.ᐁ("ᓀᒪᒻᒷᓈᒵᒲᒬᒮᒷᒬᒮᓈᒯᒲᒵᒮᓈᒶᒲᒼᒼᒲᒷᒰ"));
				}
				else
				{
					success = genPcsUpdateVersion().ProcessShow(pOwner, mLicenseList[0], true) == DialogResult.OK;
				}
				clearAll();
			}
			catch (Exception e)
			{
				getLog().Err(StringEncryptor.ᐁ("ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒻᓎᓐᒼᓝᓎᓒᓗᒗᒾᓙᓍᓊᓝᓎᒿᓎᓛᓜᓒᓘᓗ"), null, e);
				success = false;
			}
			finally
			{
				mutex.Release();
			}
			return success;
		}

		/// <summary>
		/// Return true if product is registered (not expired) and not network concurrent. Does not read
		/// new license file and does not ping network concurrent.
		/// </summary>
		/// <param name="pProductCode">Product code to look for</param>
		/// <returns></returns>
		public bool IsRegistered(int pProductCode)
		{
			int[] pn = new int[1];
			pn[0] = pProductCode;
			return IsRegistered(pn);
		}

		/// <summary>
		/// Return the first product found is registered (not expired) and not network concurrent.
		/// Does not read new license file and does not ping network concurrent.
		/// </summary>
		/// <param name="pProductCode">Ordered list of product codes to look for</param>
		/// <returns></returns>
		public bool IsRegistered(int[] pProductCode)
		{
			RegSteinMutex mutex = new RegSteinMutex();
			if (mutex.Acquire(3))
			{
				try
				{
					// The first code whose license reports ᐋ() gives true. Licenses without it are
					// reset to the registration screen, and the loop moves on to the next code.
					foreach (int code in pProductCode)
					{
						if (readLicenseFile(code))
						{
							mLicenseList[0].CheckCorruptFlag(!mIsPlugin);
							if (!mLicenseList[0].WebAuthMode)
							{
								// This one looks good, assume there is no need to toggle
								mLicenseList[0].CheckForScreen = DataLicenseScreens.REGISTRATION;
								mLicenseList[0].ShowFinish = false;
							}
							else
							{
								return true;
							}
						}
					}
				}
				catch (Exception e)
				{
					getLog().Err(StringEncryptor.ᐁ("ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒻᓎᓐᒼᓝᓎᓒᓗᒗᒲᓜᒻᓎᓐᓒᓜᓝᓎᓛᓎᓍ"), null, e);
				}
				finally
				{
					mutex.Release();
				}
			}
			return false;
		}

		/// <summary>
		/// Build friendly version.
		/// Return true if product is registered (not expired) and not network concurrent. Does not read
		/// new license file and does not ping network concurrent.
		/// </summary>
		/// <param name="pProductCode">Product code to look for</param>
		/// <returns></returns>
		public bool ProcessIsRegistered(int pProductCode)
		{
			int[] pn = new int[1];
			pn[0] = pProductCode;
			return ProcessIsRegistered(pn);
		}

		/// <summary>
		/// Build friendly version.
		/// Return the first product found is registered (not expired) and not network concurrent.
		/// Does not read new license file and does not ping network concurrent.
		/// </summary>
		/// <param name="pProductCodes">Ordered list of product codes to look for</param>
		/// <returns></returns>
		public bool ProcessIsRegistered(int[] pProductCodes)
		{
			RegSteinMutex mutex = new RegSteinMutex();
			if (mutex.Acquire(3))
			{
				try
				{
					foreach (int code in pProductCodes)
					{
						if (readLicenseFile(code))
						{
							mLicenseList[0].CheckCorruptFlag(!mIsPlugin);
							if (!mLicenseList[0].WebAuthMode)
							{
								// This one looks good, assume there is no need to toggle
								mLicenseList[0].CheckForScreen = DataLicenseScreens.REGISTRATION;
								mLicenseList[0].ShowFinish = false;
								// Beyond the flag checked above, this variant also accepts a
								// license with a positive ᐅ() whose ᐁ check passes.
								if (mLicenseList[0].TrialDaysLeft > 0 && mLicenseList[0].CheckTimeChange(!mIsPlugin))
								{
									return true;
								}
							}
							else
							{
								// Before returning true, ProcessPing runs with the boot-section
								// flag.
								markTrialExpired(mLicenseList[0]);
								return true;
							}
						}
					}
				}
				catch (Exception e)
				{
					getLog().Err(StringEncryptor.ᐁ("ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒻᓎᓐᒼᓝᓎᓒᓗᒗᒹᓛᓘᓌᓎᓜᓜᒲᓜᒻᓎᓐᓒᓜᓝᓎᓛᓎᓍ"), null, e);
				}
				finally
				{
					mutex.Release();
				}
			}
			return false;
		}

		/// <summary>
		/// Return the version number as entered by the purchaser at activation time
		/// Does not read new license file and does not ping network concurrent.
		/// </summary>
		/// <param name="pProductCode">Product code to look for</param>
		/// <returns></returns>
		public string GetVersionNumber(int pProductCode)
		{
			RegSteinMutex mutex = new RegSteinMutex();
			if (mutex.Acquire(3))
			{
				try
				{
					if (readLicenseFile(pProductCode))
					{
						return mLicenseList[0].KeyPart1;
					}
				}
				catch (Exception e)
				{
					getLog().Err(StringEncryptor.ᐁ("ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒻᓎᓐᒼᓝᓎᓒᓗᒗᒰᓎᓝᒿᓎᓛᓜᓒᓘᓗᒷᓞᓖᓋᓎᓛ"), null, e);
					// On error a fixed error string is returned. When the mutex cannot be taken
					// the result is an empty string instead.
					return StringEncryptor.ᐁ("ᒮᒻᒻᒸᒻ");
				}
				finally
				{
					mutex.Release();
				}
			}
			return StringEncryptor.ᐁ("");
		}

		/// <summary>
		/// Return the serial number as generated at activation time
		/// Does not read new license file and does not ping network concurrent.
		/// </summary>
		/// <param name="pProductCode">Product code to look for</param>
		/// <returns></returns>
		public string GetSerialNumber(int pProductCode)
		{
			int[] pn = new int[1];
			pn[0] = pProductCode;
			return GetSerialNumber(pn);
		}

		/// <summary>
		/// Return the serial number as generated at activation time
		/// Does not read new license file and does not ping network concurrent.
		/// </summary>
		/// <param name="pProductCodes">Ordered list of product codes to look for</param>
		/// <returns></returns>
		public string GetSerialNumber(int[] pProductCodes)
		{
			RegSteinMutex mutex = new RegSteinMutex();
			if (mutex.Acquire(3))
			{
				try
				{
					foreach (int code in pProductCodes)
					{
						// Codes are tried in order, and a license with an empty serial makes the
						// search continue with the next code.
						if (readLicenseFile(code))
						{
							String serialNum = mLicenseList[0].UserKey;
							if (serialNum != null && serialNum.Length > 0)
							{
								return serialNum;
							}
						}
					}
				}
				catch (Exception e)
				{
					getLog().Err(StringEncryptor.ᐁ("ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒻᓎᓐᒼᓝᓎᓒᓗᒗᒰᓎᓝᒼᓎᓛᓒᓊᓕᒷᓞᓖᓋᓎᓛ"), null, e);
					// On error the value comes from resources. Without the mutex, or when no code
					// has a serial, the result is empty.
					return Resources.SerialNumberError;
				}
				finally
				{
					mutex.Release();
				}
			}
			return StringEncryptor.ᐁ("");
		}

		public EnumLicenseStatus LicenseExists(int pProductCode)
		{
			// The result has three steps: no license when nothing can be read or on error; exists
			// when a file is read; registered only when ᐋ() also holds.
			EnumLicenseStatus licenseExists = EnumLicenseStatus.ELS_NO_LICENSE;
			RegSteinMutex mutex = new RegSteinMutex();
			if (mutex.Acquire(3))
			{
				try
				{
					if (readLicenseFile(pProductCode))
					{
						licenseExists = EnumLicenseStatus.ELS_LICENSE_EXISTS;
						mLicenseList[0].CheckCorruptFlag(!mIsPlugin);
						if (!mLicenseList[0].WebAuthMode)
						{
							// This one looks good, assume there is no need to toggle
							mLicenseList[0].CheckForScreen = DataLicenseScreens.REGISTRATION;
							mLicenseList[0].ShowFinish = false;
						}
						else
						{
							markTrialExpired(mLicenseList[0]);
							licenseExists = EnumLicenseStatus.ELS_LICENSE_REGISTERED;
						}
					}
				}
				catch (Exception e)
				{
					getLog().Err(StringEncryptor.ᐁ("ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒻᓎᓐᒼᓝᓎᓒᓗᒗᒵᓒᓌᓎᓗᓜᓎᒮᓡᓒᓜᓝᓜ"), null, e);
					licenseExists = EnumLicenseStatus.ELS_NO_LICENSE;
				}
				finally
				{
					mutex.Release();
				}
			}
			return licenseExists;
		}

		/// <summary>
		/// Push license and unlock the network concurrent license, if any
		/// </summary>
		/// <returns>True if successful</returns>
		public bool PushLicense(IWin32Window pOwner, int[] pProductCodes)
		{
			RegSteinMutex mutex = new RegSteinMutex();
			if (mutex.Acquire(3))
			{
				try
				{
					if (readLicenseFile(pOwner, true, pProductCodes))
					{
						// kp is called with true whatever mIsPlugin is, unlike the status queries.
						mLicenseList[0].CheckCorruptFlag(true);
						mLicenseList[0].WriteRegistration();
						return true;
					}
				}
				catch (Exception e)
				{
					getLog().Err(StringEncryptor.ᐁ("ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒻᓎᓐᒼᓝᓎᓒᓗᒗᒹᓞᓜᓑᒵᓒᓌᓎᓗᓜᓎ"), null, e);
				}
				finally
				{
					mutex.Release();
				}
			}
			return false;
		}

		/// <summary>
		/// Unregister silently - UpdateVersion may not want to look like an uninstall
		/// </summary>
		/// <param name="pHwnd">Parent window</param>
		/// <param name="pProductCode"></param>
		/// <returns></returns>
		public bool UnregisterSilent(IntPtr pHwnd, int pProductCode)
		{
			return UnregisterSilent(new WinWrapper(pHwnd), pProductCode);
		}

		/// <summary>
		/// Unregister silently - UpdateVersion may not want to look like an uninstall
		/// </summary>
		/// <param name="pOwner">Parent window</param>
		/// <param name="pProductCode"></param>
		/// <returns></returns>
		public bool UnregisterSilent(IWin32Window pOwner, int pProductCode)
		{
			// Need to unlock the mutex before calling ProcessShow otherwise it blocks
			bool success = false;
			RegSteinMutex mutex = new RegSteinMutex();
			if (mutex.Acquire(3))
			{
				try
				{
					if (readLicenseFile(pProductCode))
					{
						DataLicense lic = mLicenseList[0];
						// The mutex is released before the unregister process is shown and taken
						// again in the inner finally. The outer finally then releases it once,
						// which balances this acquire.
						mutex.Release();
						try
						{
							success = genPcsUnregister().ProcessShow(pOwner, lic, false, false) == DialogResult.OK;
						}
						finally
						{
							mutex.Acquire(3);
						}
					}
					// Success is left unchanged on this path, and clearAll runs only after the
					// mutex has been taken again.
					clearAll();
				}
				catch (Exception e)
				{
					getLog().Err(StringEncryptor.ᐁ("ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒻᓎᓐᒼᓝᓎᓒᓗᒗᒾᓗᓛᓎᓐᓒᓜᓝᓎᓛᒼᓒᓕᓎᓗᓝ"), null, e);
					success = false;
				}
				finally
				{
					mutex.Release();
				}
			}
			return success;
		}

		/// <summary>
		/// Silently Register the copy of the ProductCode using an http request. All free products will succeed.
		/// </summary>
		/// <param name="pHwnd">Parent window</param>
		/// <param name="pSerialNumber">Serial number for ProductCode</param>
		/// <param name="pProductKey">Product key for ProductCode (use null to bypass)</param>
		/// <param name="pProductCode">ProductCode of the current product. Not empty</param>
		/// <returns></returns>
		public bool RegisterSilent(IntPtr pHwnd, string pSerialNumber, string pProductKey, int pProductCode)
		{
			return RegisterSilent(new WinWrapper(pHwnd), pSerialNumber, pProductKey, pProductCode);
		}

		/// <summary>
		/// Silently Register the copy of the ProductCode using an http request. All free products will succeed.
		/// </summary>
		/// <param name="pOwner">Parent window</param>
		/// <param name="pSerialNumber">Serial number for ProductCode</param>
		/// <param name="pProductKey">Product key for ProductCode (use null to bypass)</param>
		/// <param name="pProductCode">ProductCode of the current product. Not empty</param>
		/// <returns></returns>
		public bool RegisterSilent(IWin32Window pOwner, string pSerialNumber, string pProductKey, int pProductCode)
		{
			return RegisterSilentCodes(pOwner, pSerialNumber, pProductKey, new int[] { pProductCode }, true);
		}

		/// <summary>
		/// Silently Register the copy of the ProductCode using an http request. All free products will succeed.
		/// </summary>
		/// <param name="pHwnd">Parent window</param>
		/// <param name="pSerialNumber">Serial number for ProductCode</param>
		/// <param name="pProductKey">Product key for ProductCode (use null to bypass)</param>
		/// <param name="pProductCodes">ProductCode of the current product. Not empty</param>
		/// <param name="pAuthorize">Authorize the product (else just validate the serial number)</param>
		/// <returns></returns>
		public bool RegisterSilentCodes(IntPtr pHwnd, string pSerialNumber, string pProductKey, int[] pProductCodes, bool pAuthorize)
		{
			return RegisterSilentCodes(new WinWrapper(pHwnd), pSerialNumber, pProductKey, pProductCodes, pAuthorize);
		}

		/// <summary>
		/// Silently Register the copy of the ProductCode using an http request. All free products will succeed.
		/// </summary>
		/// <param name="pOwner">Parent window</param>
		/// <param name="pSerialNumber">Serial number for ProductCode</param>
		/// <param name="pProductKey">Product key for ProductCode (use null to bypass)</param>
		/// <param name="pProductCodes">ProductCode of the current product. Not empty</param>
		/// <param name="pAuthorize">Authorize the product (else just validate the serial number)</param>
		/// <returns></returns>
		public bool RegisterSilentCodes(IWin32Window pOwner, string pSerialNumber, string pProductKey, int[] pProductCodes, bool pAuthorize)
		{
			// In the event the web service cannot be reached during silent registration and silent product update, 
			// we would make the call sleep for 5 seconds before returning. This is because we have run into problems where quick back
			// to back calls to the silent registration routine causes Revu / other products to get into a bad state mostly because the
			// web service request returns immediately for invalid serial numbers.
			bool success = false;
			RegSteinMutex mutex = new RegSteinMutex();
			if (mutex.Acquire(3))
			{
				try
				{
					setTopMost(pOwner);

					string serNum = pSerialNumber;
					string prodKey = pProductKey;
					string versionNum = StringEncryptor.ᐁ("");
					string partNum = StringEncryptor.ᐁ("");
					// Only a 13-character key is split. For "ABCDE-1234567" the version is "ABCDE"
					// and the part number is "1234567"; the character at index 5 is skipped. Any
					// other length, or null, leaves both values empty.
					if (prodKey != null && prodKey.Length == 13)
					{
						versionNum = prodKey.Substring(0, 5);
						partNum = prodKey.Substring(6, 7);
					}

					if (readLicenseFile(pOwner, true, pProductCodes))
					{
						// The list is copied because the mutex is released inside the loop, and
						// the loop must not depend on mLicenseList staying the same meanwhile.
						List<DataLicense> licenseListCopy = new List<DataLicense>(mLicenseList);
						foreach (DataLicense license in licenseListCopy)
						{
							license.CheckCorruptFlag(true);
							license.SetKeys(serNum, versionNum, partNum);
							// Only licenses reporting ᐇ() are authorized or marked here. The
							// others just receive the serial, version and part numbers.
							if (license.Registered)
							{
								if (pAuthorize && !string.IsNullOrEmpty(serNum) && !serNum.StartsWith(StringEncryptor.ᐁ("ᒢᒠ")))
								{
									// We ask for override and we only get one chance (every call reinstates the server code)
									// we unlock the mutex to prevent a deadlock when pScript tries to call us to get version number etc
									mutex.Release();
									try
									{
										genPcsWebAuth().ProcessShow(pOwner, license, false);
									}
									finally
									{
										mutex.Acquire(3);
									}
									// This branch counts as success only if the license reports
									// ᐋ() after authorization. The first such license ends the
									// loop, so later licenses are left untouched.
									if (license.WebAuthMode)
									{
										success = true;
										break;
									}
								}
								else
								{
									// When not authorizing, or when the serial carries the prefix
									// checked above, the license is only moved to the
									// authorization screen. The attempt counts as success without
									// contacting the web service.
									license.CheckForScreen = DataLicenseScreens.AUTHORIZATION;
									license.WriteRegistration();
									success = true;
								}
								if (license.WebAuthMode)
								{
									noTrialExpired(license);
								}
							}
						}
					}
					clearAll();
					if (success == false)
					{
						// This sleep runs only on failure and only after clearAll. A quick failure
						// therefore still holds the caller for five seconds, and it does so while
						// the mutex is held.
						System.Threading.Thread.Sleep(5000);
					}
				}
				catch (Exception e)
				{
					getLog().Err(StringEncryptor.ᐁ("ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒻᓎᓐᒼᓝᓎᓒᓗᒗᒻᓎᓐᓒᓜᓝᓎᓛᒼᓒᓕᓎᓗᓝ"), null, e);
					success = false;
				}
				finally
				{
					mutex.Release();
				}
			}
			return success;
		}

		/// <summary>
		/// Turn every license in ProductCode list (or all if list is empty) into an expired trial
		/// for testing purposes
		/// </summary>
		/// <returns></returns>
		public bool ExpireTrial(int[] pProductCodes)
		{
			bool success = false;
			RegSteinMutex mutex = new RegSteinMutex();
			if (mutex.Acquire(3))
			{
				try
				{
					if (readLicenseFile(null, true, pProductCodes))
					{
						// Every license that was read is passed to ᐁ(2, true). The return value is
						// success, which this path leaves unchanged.
						List<DataLicense> licenseListCopy = new List<DataLicense>(mLicenseList);
						foreach (DataLicense license in licenseListCopy)
						{
							license.SetOverTrialDays(2, true);
						}
					}
				}
				catch (Exception e)
				{
					getLog().Err(StringEncryptor.ᐁ("ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒻᓎᓐᒼᓝᓎᓒᓗᒗᒮᓡᓙᓒᓛᓎᒽᓛᓒᓊᓕ"), null, e);
					success = false;
				}
				finally
				{
					mutex.Release();
				}
			}
			return success;
		}

		/// <summary>
		/// Use with PScript5.dll only
		/// Run-time Lager object from RevuLaunch
		/// </summary>
		/// <param name="pLog"></param>
		public void SetLog(object pLog)
		{
			try
			{
				if (sLagerIsNew && sLog != null)
				{
					sLog.Close();
				}
				sLagerIsNew = false;
				// The caller's log is kept with sLagerIsNew cleared, so neither the finalizer nor
				// a later SetLog closes it. A non-Lager argument throws and is ignored, but only
				// after any log created here has already been closed.
				sLog = (Lager) pLog;
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Order product codes and see which, if any products are registered. Return the index into
		/// productCodeOrder that is registered or the pPrimaryCode value if nothing is registered.
		/// </summary>
		/// <param name="pPrimaryCode"></param>
		/// <param name="pProductCodeOrder"></param>
		/// <returns></returns>
		public int FindBestCode(int pPrimaryCode, int[] pProductCodeOrder)
		{
			EnumLicenseStatus dummy;
			return FindBestCode(pPrimaryCode, pProductCodeOrder, out dummy);
		}

		/// <summary>
		/// The search order is: primary registered, then each other code in order if registered,
		/// then primary existing, then the first other code existing, and finally pPrimaryCode with
		/// ELS_NO_LICENSE. For example, with primary 5 existing only and order [3,5] where 3 has no
		/// license, the result is 5 with ELS_LICENSE_EXISTS.
		/// </summary>
		public int FindBestCode(int pPrimaryCode, int[] pProductCodeOrder, out EnumLicenseStatus pStatus)
		{
			pStatus = EnumLicenseStatus.ELS_NO_LICENSE;
			RegSteinMutex mutex = new RegSteinMutex();
			if (mutex.Acquire(3))
			{
				try
				{
					// Init
					EnumLicenseStatus primary = EnumLicenseStatus.ELS_NO_LICENSE;
					EnumLicenseStatus[] licenseType = new EnumLicenseStatus[pProductCodeOrder.Length];

					// Things are behaving more reliably when we check primary license every time, even when
					// swtiching from app to app
					if (pPrimaryCode != 0)
					{
						// LicenseExists takes the mutex again while this method holds it.
						primary = LicenseExists(pPrimaryCode);
						if (primary == EnumLicenseStatus.ELS_LICENSE_REGISTERED)
						{
							pStatus = EnumLicenseStatus.ELS_LICENSE_REGISTERED;
							return pPrimaryCode;
						}
					}

					// Loop for a registration match
					int i;
					for (i = 0; i < pProductCodeOrder.Length; ++i)
					{
						// The primary code is not read a second time; its earlier status is reused
						// in its slot.
						if (pProductCodeOrder[i] != pPrimaryCode)
						{
							licenseType[i] = LicenseExists(pProductCodeOrder[i]);
							if (licenseType[i] == EnumLicenseStatus.ELS_LICENSE_REGISTERED)
							{
								pStatus = licenseType[i];
								return pProductCodeOrder[i];
							}
						}
						else
						{
							licenseType[i] = primary;
						}
					}

					if (primary == EnumLicenseStatus.ELS_LICENSE_EXISTS)
					{
						pStatus = primary;
						return pPrimaryCode;
					}

					// At least we can tell user he's got an expired trial
					for (i = 0; i < pProductCodeOrder.Length; ++i)
					{
						if (licenseType[i] == EnumLicenseStatus.ELS_LICENSE_EXISTS)
						{
							pStatus = licenseType[i];
							return pProductCodeOrder[i];
						}
					}

					// If we get here nothing is registered or there is no license from the list provided,
					// giving up
					return pPrimaryCode;

				}
				catch (Exception e)
				{
					getLog().Err(StringEncryptor.ᐁ("ᒲᓗᓒᓝᒻᓎᓐᒼᓝᓎᓒᓗ"), StringEncryptor.ᐁ(""), e);
					return pPrimaryCode;
				}
				finally
				{
					mutex.Release();
				}
			}
			return pPrimaryCode;
		}

		/// <summary>
		/// Return the build friendly name.
		/// </summary>
		/// <param name="pProductCode">Product code to look for</param>
		/// <returns>Product name</returns>
		public string GetProductName(int pProductCode)
		{
			RegSteinMutex mutex = new RegSteinMutex();
			if (mutex.Acquire(3))
			{
				try
				{
					if (readLicenseFile(pProductCode))
					{
						return mLicenseList[0].ProductName;
					}
				}
				catch (Exception e)
				{
					getLog().Err(StringEncryptor.ᐁ("ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒻᓎᓐᒼᓝᓎᓒᓗᒗᒰᓎᓝᒹᓛᓘᓍᓞᓌᓝᒷᓊᓖᓎ"), null, e);
				}
				finally
				{
					mutex.Release();
				}
			}
			// This fallback name is returned when the mutex is not taken, no license is read, or
			// an error occurs.
			return StringEncryptor.ᐁ("ᒫᓕᓞᓎᓋᓎᓊᓖᒉᒼᓘᓏᓝᓠᓊᓛᓎᒕᒉᒲᓗᓌᒗ");
		}

		/// <summary>
		/// Return the build friendly name, version number, and serial number.
		/// </summary>
		/// <param name="pProductCode">Product code to look for</param>
		/// <param name="pProductName">Registry Product Name</param>
		/// <param name="pVersionNumber">Version Number User Entered When Licensing</param>
		/// <param name="pSerialNumber">Serial Number Generated At Licensing Time</param>
		/// <returns></returns>
		public void GetInfo(int pProductCode, out string pProductName, out string pVersionNumber, out string pSerialNumber)
		{
			RegSteinMutex mutex = new RegSteinMutex();
			if (mutex.Acquire(3))
			{
				try
				{
					if (readLicenseFile(pProductCode))
					{
						pProductName = mLicenseList[0].ProductName;
						pVersionNumber = mLicenseList[0].KeyPart1;
						pSerialNumber = mLicenseList[0].UserKey;
						return;
					}
				}
				catch (Exception e)
				{
					getLog().Err(StringEncryptor.ᐁ("ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒻᓎᓐᒼᓝᓎᓒᓗᒗᒰᓎᓝᒲᓗᓏᓘ"), null, e);
				}
				finally
				{
					mutex.Release();
				}
			}
			// All three outputs are assigned on every path that does not return early, as out
			// parameters require.
			pProductName = StringEncryptor.ᐁ("ᒫᓕᓞᓎᓋᓎᓊᓖᒉᒼᓘᓏᓝᓠᓊᓛᓎᒕᒉᒲᓗᓌᒗ");
			pVersionNumber = StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛ");
			pSerialNumber = StringEncryptor.ᐁ("");
		}

		/// <summary>
		/// Return one of the product codes we obfuscate, -1 on error
		/// </summary>
		/// <returns></returns>
		public int GetProductCode(int pVersion, string pSerialNumber, string pProductCode)
		{
			RegSteinMutex mutex = new RegSteinMutex();
			try
			{
				// Every call waits half a second before it even tries the mutex, including calls
				// that then fail with -1.
				System.Threading.Thread.Sleep(500);

				if (!mutex.Acquire(3))
				{
					return -1;
				}
				Mirilix.Registration.KeyCoder.ProductKey productKey = new Mirilix.Registration.KeyCoder.ProductKey();
				productKey.Load(pProductCode);
				// -1 is returned both on error and when the mutex cannot be taken. Otherwise the
				// value is whatever the key coder returns.
				return productKey.DisplayCode(pVersion, pSerialNumber);
			}
			catch (Exception e)
			{
				getLog().Err(StringEncryptor.ᐁ("ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒻᓎᓐᒼᓝᓎᓒᓗᒗᒰᓎᓝᒹᓛᓘᓍᓞᓌᓝᒬᓘᓍᓎ"), null, e);
				return -1;
			}
			finally
			{
				mutex.Release();
			}
		}

		/// <summary>
		/// A registered status maps the best code directly. Otherwise the edition comes from a
		/// machine-wide registry value, and a missing key, a value that is not an int, or an
		/// unlisted number all leave Unknown.
		/// </summary>
		public EditionEnum FindEdition(ProductCodeEnum pBestCode, EnumLicenseStatus pStatus)
		{
			EditionEnum edition;
			if (pStatus == EnumLicenseStatus.ELS_LICENSE_REGISTERED)
			{
				switch (pBestCode)
				{
					case ProductCodeEnum.Standard:
						return EditionEnum.Standard;
					case ProductCodeEnum.Pro:
						return EditionEnum.CAD;
					case ProductCodeEnum.Extreme:
						return EditionEnum.Extreme;
					// These are unique to Q 3.0.  The license is the same, but the install is different.
					case ProductCodeEnum.Server:
						return EditionEnum.Q;
					case ProductCodeEnum.ServerNode:
						return EditionEnum.Q;
					case ProductCodeEnum.Reader:
						return EditionEnum.Vu;
					default:
						return EditionEnum.Unknown;
				}
			}

			// Scope out the prospect
			edition = EditionEnum.Unknown;

			try
			{
				RegistryKey rKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(StringEncryptor.ᐁ("ᒼᓘᓏᓝᓠᓊᓛᓎᓅᒫᓕᓞᓎᓋᓎᓊᓖᒉᒼᓘᓏᓝᓠᓊᓛᓎ"));
				if (rKey != null)
				{
					// The cast succeeds only for a stored DWORD. A missing value or any other type
					// throws, and the catch below turns that into Unknown.
					int i = (int) rKey.GetValue(StringEncryptor.ᐁ("ᒮᓍᓒᓝᓒᓘᓗ"));
					rKey.Close();

					switch (i)
					{
						case 0:
							edition = EditionEnum.Standard;
							break;
						case 1:
							edition = EditionEnum.CAD;
							break;
						case 2:
							edition = EditionEnum.Extreme;
							break;
						case 98:
							edition = EditionEnum.Vu;
							break;
						case 99:
							edition = EditionEnum.Q;
							break;
					}
				}
			}
			catch
			{
 				// Ignore Exception
			}

			return edition;
		}

		/// <summary>
		/// Check if the license is still valid. This only works for network concurrent. If a product is checked out and 
		/// still running on a remote machine, this will kill it. If a product is checked in, and the doman has
		/// changed to a new licenser, this will update the device ID and allow normal usage (although we don't
		/// actually use the device ID).
		/// </summary>
		/// <param name="pProductCodes">Product codes to look for</param>
		/// <returns></returns>
		public bool Ping(int[] pProductCodes)
		{
			RegSteinMutex mutex = new RegSteinMutex();
			if (mutex.Acquire(3))
			{
				try
				{
					foreach (int code in pProductCodes)
					{
						if (readLicenseFile(code))
						{
							mLicenseList[0].CheckCorruptFlag(!mIsPlugin);
							// Only licenses reporting ᐋ() are pinged. The first one ends the loop
							// with true.
							if (mLicenseList[0].WebAuthMode)
							{
								markTrialExpired(mLicenseList[0]);
								return true;
							}
						}
					}
				}
				catch (Exception e)
				{
					getLog().Err(StringEncryptor.ᐁ("ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒻᓎᓐᒼᓝᓎᓒᓗᒗᒹᓛᓘᓌᓎᓜᓜᒲᓜᒻᓎᓐᓒᓜᓝᓎᓛᓎᓍ"), null, e);
				}
				finally
				{
					mutex.Release();
				}
			}
			return false;
		}

		/// <summary>
		/// This markTrialExpired has two purposes:
		///   1) calls pingConcurrent - doesn't do anything unless we are network concurrent
		///   2) if expired trial, calls markTrialExpired, and inner call to
		///      setLastUsedPhysicalComputerPath - sets path or zero length string if
		///      expired trial - affects TP3 only
		/// </summary>
		/// <param name="pLicense"></param>
		private void markTrialExpired(DataLicense pLicense)
		{
			// This passes the boot-section flag and false; noTrialExpired always passes false and
			// true.
			ProcessPing.Process(pLicense, mBootSection, false);
		}

		private void noTrialExpired(DataLicense pLicense)
		{
			ProcessPing.Process(pLicense, false, true);
		}

		internal static void OnRegEventMarkedExpired()
		{
			// OnMarkedExpired is static, so handlers from every instance are raised, and nothing
			// happens when none are attached.
			if (OnMarkedExpired != null)
			{
				OnMarkedExpired();
			}
		}
		/// <summary>
		/// Custom delegate is declared here
		/// </summary>
		public delegate void RegEventHandler();
	}
}
