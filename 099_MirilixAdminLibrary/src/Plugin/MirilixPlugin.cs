/*
 * Abstract base for installable plugins. It keeps two selection flags: m_bInitSelected holds the
 * state found on disk, and m_bNewSelected holds the state requested through Selected or the list
 * box. Update applies any difference by calling the subclass's AddMenus or DeleteMenus. m_sYear
 * ties a plugin to one product year and feeds the year helpers, name suffixes and key paths.
 * Static and protected helpers open, create or delete the same subkey in every HKEY_USERS hive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using ICSharpCode.SharpZipLib.Zip;
using Mirilix.Core.Registration;
using System.Diagnostics;

namespace Mirilix.Admin.Library.Plugin
{
  public abstract class MirilixPlugin
  {
    /// <summary>
    /// Each install flag is a distinct power of two, meant to be combined with OR and tested with
    /// AND, as CheckInstallFlags does.
    /// </summary>
    public const int INSTALL_FLAG_OFFICE = 1;
    public const int INSTALL_FLAG_AUTOCAD = 2;
    public const int INSTALL_FLAG_AUTOCADLT = 4;
    public const int INSTALL_FLAG_SOLIDWORKS = 8;
    public const int INSTALL_FLAG_REVIT = 16;
    public const int INSTALL_FLAG_IE = 32;
    public const int INSTALL_FLAG_PROJECTWISE = 64;
    public const int INSTALL_FLAG_OUTLOOK = 128;
    public const int INSTALL_FLAG_SKETCHUP = 256;
    public const int INSTALL_FLAG_INVENTOR = 512;
    /// <summary>
    /// Adding distinct bits gives the same result as OR-ing them: 1 + 2 + 4 + ... + 512 = 1023,
    /// with every flag set.
    /// </summary>
    public const int INSTALL_FLAG_All = INSTALL_FLAG_OFFICE + INSTALL_FLAG_AUTOCAD + INSTALL_FLAG_AUTOCADLT +
                                        INSTALL_FLAG_SOLIDWORKS + INSTALL_FLAG_REVIT + INSTALL_FLAG_IE +
                                        INSTALL_FLAG_PROJECTWISE + INSTALL_FLAG_OUTLOOK + INSTALL_FLAG_SKETCHUP + INSTALL_FLAG_INVENTOR;

    /// <summary>
    /// Machine-wide registry root from the constructor. It stays null for plugins that pass null.
    /// </summary>
    protected string m_sRegKeyPathLM;
    /// <summary>
    /// The same path, lowercased, with \wow6432node removed when present.
    /// </summary>
    protected string m_sRegKeyPathCU;
    protected string m_sProductName;

    protected string m_sDescription;
    protected string m_sProductShortName;
    protected string m_sProductVersion;

    protected string m_sAppFolder;

    /// <summary>
    /// Product year as a string. When empty, CheckYear accepts any year and Year reports 2015.
    /// </summary>
    protected string m_sYear;
    /// <summary>
    /// Requested state. It differs from m_bInitSelected while a change is pending.
    /// </summary>
    protected bool m_bNewSelected;
    /// <summary>
    /// State read from disk by Init. It is updated when Update succeeds or MarkStateChanged is
    /// called.
    /// </summary>
    protected bool m_bInitSelected;
    protected bool m_bIsInitialized;
    protected bool m_bIsEnabled;
    protected bool m_bIsRemovingSideBySidePluginMenus;
    /// <summary>
    /// Gate that subclasses such as ExcelLinkPlugin check in AddMenus and DeleteMenus.
    /// EnableLatestRemainingVersion forces it true around its own call.
    /// </summary>
    protected bool m_bCanProcess;
    protected bool m_bCanProcessSideBySide;
    /// <summary>
    /// Index of this plugin's item in the list box, set by AddTo.
    /// </summary>
    protected int m_index;
    protected List<string> m_oProcessList;

    public abstract bool Init();
    public abstract bool AddMenus();
    public abstract bool DeleteMenus();

    public abstract bool SupportedLicenseCode(ProductCodeEnum pProductCode);

    public abstract bool CheckInstallFlags(int pInstFlags);

    /// <summary>
    /// InitCommon clears m_sYear, so the year must be assigned after it.
    /// </summary>
    public MirilixPlugin(string pRegKeyPath, string pYear)
    {
      InitCommon(pRegKeyPath);

      m_sYear = pYear;
    }

    public MirilixPlugin(string pRegKeyPath)
    {
      InitCommon(pRegKeyPath);
    }

    private void InitCommon(string pRegKeyPath)
    {
      m_oProcessList = new List<string>();

      m_sRegKeyPathLM = "";
      m_sRegKeyPathCU = "";
      m_sProductName = "";      
      m_sAppFolder = "";
      m_sYear = string.Empty;
      m_bInitSelected = false;
      m_bNewSelected = false;
      m_bIsInitialized = false;
      m_bIsEnabled = true;
      m_bIsRemovingSideBySidePluginMenus = false;
      m_bCanProcess = true;
      m_bCanProcessSideBySide = false;
      m_index = 0;
      m_sProductShortName = "";
      m_sProductVersion = "0";

      m_sRegKeyPathLM = pRegKeyPath;
      m_sRegKeyPathCU = pRegKeyPath;

      // Example: "Software\Wow6432Node\App" gives the CU path "software\app". The whole string is
      // lowercased, which registry lookups accept because key names are case-insensitive.
      if (m_sRegKeyPathCU != null  && m_sRegKeyPathCU.IndexOf("\\wow6432node", StringComparison.CurrentCultureIgnoreCase) > -1)
      {
        m_sRegKeyPathCU = m_sRegKeyPathCU.ToLower().Replace("\\wow6432node", "");
      }

      m_sDescription = "";
    }

    public virtual void UninstallMenus()
    {

    }

    public virtual bool CheckYear(string pYear)
		{
      if (string.IsNullOrEmpty(m_sYear))
      {//General purpose plugins like IE, Projectwise, Sketchup, should return true as they should not care which year of Revu is being installed.
        return true;
      }

      return (pYear == m_sYear);
		}

		/// <summary>
		/// Points the plugin at the given year and, if Init succeeds, re-adds its menus with
		/// m_bCanProcess forced true so a subclass gate cannot skip the call. The AddMenus result
		/// is not checked. Nothing happens when the year is already current.
		/// </summary>
		public virtual void EnableLatestRemainingVersion(string pLatestRemainingVersion)
    {
      if (m_sYear != pLatestRemainingVersion)
      {
        m_sYear = pLatestRemainingVersion;
        Init();

        if (m_bIsInitialized)
        {
          bool lOldCanProcess = m_bCanProcess;
          m_bCanProcess = true;
          AddMenus();
          m_bCanProcess = lOldCanProcess;
        }
      }
    }

    public virtual void DisablePreviousVersion()
    {
    }


    /// <summary>
    /// With no year, file major versions up to 15 match. Otherwise major + 2000 must equal m_sYear,
    /// e.g. major 16 gives "2016". A missing file returns false.
    /// </summary>
    protected bool CheckVersion(string pPluginPath)
		{
			if (!File.Exists(pPluginPath))
			{
				return false;
			}

			bool lSameYear = false;

			//There's always a before release and after release. Appending 15 to this means we support Revu 2015 and prior.
			//If a new version comes, it'll look for only 2016 or after.
			FileVersionInfo lPbp = FileVersionInfo.GetVersionInfo(pPluginPath);
			Int32 lPbpMajor = lPbp.FileMajorPart;

			if (string.IsNullOrEmpty(m_sYear))
			{
				lSameYear = (lPbpMajor <= 15);
			}
			else
			{
				lPbpMajor += 2000;
				lSameYear = (m_sYear == lPbpMajor.ToString());
			}

			return lSameYear;
		}

		public bool Selected
    {
      get { return m_bNewSelected; }
      set { m_bNewSelected = value; }
    }

    public bool isInitSelected
    {
      get { return m_bInitSelected; }
    }

    public bool IsInitialized
    {
      get { return m_bIsInitialized; }
    }

    /// <summary>
    /// Disabling also deselects; enabling leaves the selection unchanged.
    /// </summary>
    public bool IsEnabled
    {
      get { return m_bIsEnabled; }
      set 
      { 
        m_bIsEnabled = value;

        if (!value)
        {
          m_bNewSelected = value;
        }
      }
    }

    public bool IsRemovingSideBySidePluginMenus
    {
      get { return m_bIsRemovingSideBySidePluginMenus; }
      set { m_bIsRemovingSideBySidePluginMenus = value; }
    }

    public bool CanProcess
    {
      get { return m_bCanProcess; }
      set { m_bCanProcess = value; }
    }

    public bool CanProcessSideBySide
    {
      get { return m_bCanProcessSideBySide; }
    }

    public string ProductName
    {
      get { return m_sProductName; }
      set { m_sProductName = value; }
    }

    public string ProductShortName
    {
      get { return m_sProductShortName; }
    }

    public string ProductVersion
    {
      get { return m_sProductVersion; }
    }

    public string Description
    {
      get { return m_sDescription; }
    }

    /// <summary>
    /// Removes the suffix that AppendYear adds, giving back the base description. Without a year
    /// the description is returned unchanged.
    /// </summary>
    public string DescriptionWithoutYear
    {
      get
      {
        string lDescription = m_sDescription;

        if (!string.IsNullOrEmpty(m_sYear))
        {
          string lYearDescripition = " - Revu " + m_sYear;
          lDescription = m_sDescription.Replace(lYearDescripition, string.Empty);
        }
        
        return lDescription;
      }
    }

		/// <summary>
		/// Adds only initialized plugins. The item index is kept in m_index, and the check mark
		/// shows the requested state.
		/// </summary>
		public virtual void AddTo(CheckedListBox pList)
		{
			if (pList != null && m_bIsInitialized)
			{
				m_index = pList.Items.Add(m_sProductName);
				pList.SetItemChecked(m_index, m_bNewSelected);
			}
		}

    /// <summary>
    /// The on-disk state is marked as matching only after AddMenus or DeleteMenus succeeds. If
    /// that call fails, the change stays pending and is retried on the next Update.
    /// </summary>
    public virtual bool Update()
    {
      try
      {
        AdminManager.log.Begin("MirilixPlugin.Update");

        // When there is no pending change, the method returns false, the same as a failure.
        if (m_bInitSelected != m_bNewSelected)
        {
          bool bResult = m_bNewSelected ? AddMenus() : DeleteMenus();
          if (bResult)
            m_bInitSelected = m_bNewSelected;
          return bResult;
        }
      }
      catch (Exception lExcept)
      {
        AdminManager.log.Err(null, null, lExcept);
        return false;
      }
      finally
      {
        AdminManager.log.End();
      }

      return false;
    }

    /// <summary>
    /// With pCheckUpdated, returns the list only while a change is pending, and null otherwise. The
    /// internal list itself is returned, so a caller that modifies it changes this plugin's list.
    /// </summary>
    public List<string> GetProcessNames(bool pCheckUpdated)
    {
      try
      {
        if (pCheckUpdated)
        {
          if (m_bInitSelected != m_bNewSelected)
          {
            return m_oProcessList;
          }
          else
          {
            return null;
          }
        }

        return m_oProcessList;
      }
      catch (Exception lExcept)
      {
        AdminManager.log.Err("MirilixPlugin.GetProcessNames", null, lExcept);
      }

      return null;
    }

    /// <summary>
    /// Appends all text of File2 to File1, creating File1 if it is absent. Any I/O error is logged
    /// and the method returns false.
    /// </summary>
    public bool FileAppend(string File1, string File2)
    {
      try
      {
        AdminManager.log.Begin("MirilixPlugin.FileAppend");

        using (StreamWriter lSWriter = File.AppendText(File1))
        using (StreamReader lSReader = new StreamReader(File.OpenRead(File2)))
        {
          lSWriter.Write(lSReader.ReadToEnd());
        }
      }
      catch (Exception lExcept)
      {
        AdminManager.log.Err(null, null, lExcept);
        return false;
      }
      finally
      {
        AdminManager.log.End();
      }

      return true;
    }


    public string GetCurrentUserAppDataPath()
    {
      return System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
    }

    //gets all the secondary users and opens the given sub path indicated by pSubPath
    internal static List<RegistryKey> OpenUserSubKey(string pSubPath, bool pWriteable = false)
    {
      // Each returned key stays open and the caller must close it. Hives without pSubPath are
      // skipped, and a null or empty path returns an empty list.
      List<RegistryKey> lKeys = new List<RegistryKey>();

      if (string.IsNullOrEmpty(pSubPath))
      {
        return lKeys;
      }

      RegistryKey lSubKey = null;
      string[] lKeyNames = Registry.Users.GetSubKeyNames();
      foreach (string lKeyName in lKeyNames)
      {
        RegistryKey lTemp = Registry.Users.OpenSubKey(lKeyName,pWriteable);
        if (lTemp != null)
        {
          lSubKey = lTemp.OpenSubKey(pSubPath, pWriteable);

          if (lSubKey != null)
          {
            lKeys.Add(lSubKey);
          }
          lTemp.Close();
        }
      }

      return lKeys;
    }

    //gets all the secondary users and creates the given sub path indicated by pSubPath
    protected List<RegistryKey> CreateUserSubKey(string pSubKeyPath)
    {
      // Opens every hive for writing and creates or opens pSubKeyPath in each one. The returned
      // keys are open and the caller must close them.
      List<RegistryKey> lKeys = new List<RegistryKey>();
      RegistryKey lSubKey = null;
      string[] lKeyNames = Registry.Users.GetSubKeyNames();
      foreach (string lKeyName in lKeyNames)
      {
        RegistryKey lTemp = Registry.Users.OpenSubKey(lKeyName, true);
        if (lTemp != null)
        {
          lSubKey = lTemp.CreateSubKey(pSubKeyPath);
          lTemp.Close();
          lKeys.Add(lSubKey);
        }
      }

      return lKeys;
    }

    //delete the sub key path from all the secondary users.
    protected void DeleteUserSubKey(string pSubKeyPath)
    {
      // The false argument makes a hive without the subkey a no-op instead of an error.
      string[] lKeyNames = Registry.Users.GetSubKeyNames();
      foreach (string lKeyName in lKeyNames)
      {
        RegistryKey lKeyTemp = Registry.Users.OpenSubKey(lKeyName, true);
        if (lKeyTemp != null)
        {
          lKeyTemp.DeleteSubKey(pSubKeyPath, false);
          lKeyTemp.Close();
        }
      }
    }

    /// <summary>
    /// Appends a fixed separator and the year. DescriptionWithoutYear removes the same suffix. With
    /// no year the string is left unchanged.
    /// </summary>
    protected void AppendYear(ref string pStr)
    {
      if (!string.IsNullOrEmpty(m_sYear))
      {
        pStr = pStr + " - Revu " + m_sYear;
      }
    }

    /// <summary>
    /// An empty year gives false. Otherwise the year must parse as an integer, e.g. "2016" gives
    /// true and "2015" gives false; non-numeric text throws.
    /// </summary>
    protected bool Is2016OrAfter()
    {
      bool lIs2016OrAfter = false;

      if (!string.IsNullOrEmpty(m_sYear))
      {
        int lICSYear = Convert.ToInt32(m_sYear);
        lIs2016OrAfter = (lICSYear > 2015);
      }

      return lIs2016OrAfter;
    }

    /// <summary>
    /// Applies only to years after 2015. It inserts \&lt;year&gt; before the literal segment, e.g.
    /// Software\X\&lt;segment&gt; with year 2016 becomes Software\X\2016\&lt;segment&gt;.
    /// </summary>
    protected void UpdateKeyPath(ref string pKeyPath)
    {
      if (Is2016OrAfter())
      {
        pKeyPath = pKeyPath.Replace(@"\Pushbutton PDF", @"\" + m_sYear + @"\Pushbutton PDF");
      }
    }

    protected int ProductYear()
    {
      return Convert.ToInt32(VERSION.MAJOR);
    }

		/// <summary>
		/// Accepts the requested state as applied without calling AddMenus or DeleteMenus.
		/// </summary>
		public void MarkStateChanged()
		{
      m_bInitSelected = m_bNewSelected;
    }

		public bool StateChanged()
    {
      return (m_bInitSelected != m_bNewSelected);
    }

    /// <summary>
    /// 2015 when no year is set; otherwise the parsed year, and non-numeric text throws.
    /// </summary>
    public int Year
    {
      get 
      {
				int lYear = 2015;

        if (!string.IsNullOrEmpty(m_sYear))
        {
          lYear = Convert.ToInt32(m_sYear);
        }
        return lYear;
      }
    }

    public string PluginProductYear
    {
      get { return m_sYear; }
    }
  }
}
