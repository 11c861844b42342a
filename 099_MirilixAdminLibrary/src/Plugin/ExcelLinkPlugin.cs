/*
 * Registers and removes an add-in in the Windows registry for one product year. The constructor
 * sets the year and Version before it calls Init. Init rebuilds the names and reads an INSTALL
 * marker under HKLM to get the initial selection. AddMenus and DeleteMenus write that marker, then
 * create or delete the add-in keys under the native path, the Wow6432Node path or both, chosen
 * from Version and the process bitness. Each runs once per m_bCanProcess grant and clears the flag
 * on success. DisablePreviousVersion reruns Init and DeleteMenus against the yearless key names,
 * then restores the year.
 */
using System;
using System.Text;
using Microsoft.Win32;
using System.Security.AccessControl;
using System.IO;
using System.Xml;
using Mirilix.Core.Registration;

namespace Mirilix.Admin.Library.Plugin
{
  public class ExcelLinkPlugin : MirilixPlugin
  {
    /// <summary>
    /// Add-in key name. RegKeyOffice inserts the year before its suffix, so each year gets its own
    /// key under the Addins path.
    /// </summary>
    private const string REG_KEY_OFFICE_EXCEL_LINK = "SelraTra.Addin";
    /// <summary>
    /// Value name of the marker under m_sPushbuttonPDFKey. AddMenus writes "1" and DeleteMenus
    /// writes "0"; Init reads it back as the initial selection.
    /// </summary>
    private const string KEY_MIRILIX_OFFICE = "INSTALL";
    private const string REG_MIRILIX_PBPLUS_PATH = @"Software\Mirilix Software\" + VERSION.MAJOR + @"\Pushbutton PDF";
    private const string KEY_MIRILIX_PBPLUS_PATH = "InstallFolder";
    private const string REG_KEY_INSTALL_FOLDER = @"Software\Mirilix Software\" + VERSION.MAJOR;
    /// <summary>
    /// Explicit Wow6432Node root that reaches the 32-bit registry view from a 64-bit process. The
    /// same path is passed as both the LM and the CU root.
    /// </summary>
    private const string REG_MICROSOFT_OFFICE_WOW32 = @"Software\Wow6432Node\Microsoft\Office";
    private const string KEY_MICROSOFT_OFFICE_PATH = "Path";
    /// <summary>
    /// Added to the base process list by UpdateProcessList and returned from GetProcessNames.
    /// </summary>
    private const string PROCESS_EXCEL = "excel";

    /// <summary>
    /// HKLM path that holds the INSTALL marker. It is built from m_sYear by UpdatePushbuttonPDFKey,
    /// so it must be rebuilt whenever the year changes.
    /// </summary>
    protected string m_sPushbuttonPDFKey;

    public float Version { get; set; }

    /// <summary>
    /// m_sYear and Version are assigned before Init because Init uses them for the marker key path
    /// and the version string. The year is appended only after Init, because Init resets the
    /// product name and description.
    /// </summary>
    public ExcelLinkPlugin(string pAutoCADKeyPath, float pVersion, string pYear)
        : base(pAutoCADKeyPath)
    {
      m_sPushbuttonPDFKey = string.Empty;

      m_sYear = pYear;
      Version = pVersion;

      Init();
      UpdateProcessList();

      // Side-by-side processing is allowed only from Version 15 upward, and the same threshold
      // decides whether the year appears in the names.
      m_bCanProcessSideBySide = (pVersion >= 15);

      if (pVersion >= 15)
      {
        AppendYear(ref m_sProductName);
        AppendYear(ref m_sDescription);
      }

      AdminManager.log.Log("Version:  " + Version.ToString("0.0"));
    }

    /// <summary>
    /// Virtual so a subclass can replace or extend the process names. The constructor calls it
    /// once, after Init.
    /// </summary>
    protected virtual void UpdateProcessList()
    {
      m_oProcessList.Add(PROCESS_EXCEL);
    }

    /// <summary>
    /// Virtual so a subclass can point the marker at another key path. It runs at the start of
    /// every Init and again after DisablePreviousVersion restores the year.
    /// </summary>
    protected virtual void UpdatePushbuttonPDFKey()
    {
      m_sPushbuttonPDFKey = @"Software\Mirilix Software\" + m_sYear + @"\Pushbutton PDF\Excel";
    }

    /// <summary>
    /// Resets the names and flags, then reads the marker. A missing key leaves m_bInitSelected
    /// false but still counts as initialized. Only an exception, which is logged, leaves
    /// m_bIsInitialized at its earlier value.
    /// </summary>
    public override bool Init()
    {
      try
      {
        AdminManager.log.Begin("ExcelLinkPlugin.Init");

        m_sProductName = "Microsoft Excel - Quantity Link";

        m_sDescription = "Microsoft Excel 2010 - 2016";

        m_sAppFolder = "";
        m_bInitSelected = false;

        m_sProductShortName = m_sProductName;
        m_sProductVersion = Version.ToString("0.0");

        UpdatePushbuttonPDFKey();

        // Opened read-only. Only the exact string "1" means installed; any other value, or no
        // value, reads as not selected.
        RegistryKey lKeyPushbuttonPDF = Registry.LocalMachine.OpenSubKey(m_sPushbuttonPDFKey);
        if (lKeyPushbuttonPDF != null)
        {
          m_bInitSelected = ((string)lKeyPushbuttonPDF.GetValue(ExcelLinkPlugin.KEY_MIRILIX_OFFICE) == "1");
          // When the key exists, the requested state starts out equal to the stored one, so Update
          // sees no pending change until Selected is set.
          m_bNewSelected = m_bInitSelected;
          lKeyPushbuttonPDF.Close();
        }
        m_bIsInitialized = true;
      }
      catch (Exception lExcept)
      {
        AdminManager.log.Err(null, null, lExcept);
      }
      finally
      {
        AdminManager.log.End(m_bIsInitialized.ToString());
      }

      return m_bIsInitialized;
    }

    /// <summary>
    /// Only PRODUCTCODE_OFFICE enables this plugin.
    /// </summary>
    public override bool SupportedLicenseCode(ProductCodeEnum pProductCode)
    {
      return (pProductCode == ProductCodeEnum.PRODUCTCODE_OFFICE); 
    }

    /// <summary>
    /// Accepts every flag combination, including zero, so the install flags never exclude this
    /// plugin.
    /// </summary>
    public override bool CheckInstallFlags(int pInstFlags)
    {
      return true;
    }

    private void DeleteFile(string pPath, string pFileName)
    {
      try
      {
        pFileName = Path.Combine(pPath, pFileName);

        if (File.Exists(pFileName))
        {
          File.SetAttributes(pFileName, FileAttributes.Normal);
          File.Delete(pFileName);
        }
      }
      catch (Exception)
      {
      }
    }

    //Installs an xml file that fixes .NET v1.1 assembly problems
    private void InstallXMLConfigFiles(string pRegPath)
    {
      try
      {
        RegistryKey lKeyOffice = Registry.LocalMachine.OpenSubKey(pRegPath);
        if (lKeyOffice != null)
        {
          string lOfficeInstallPath = (string)lKeyOffice.GetValue(KEY_MICROSOFT_OFFICE_PATH);
          lKeyOffice.Close();

          if (System.IO.Directory.Exists(lOfficeInstallPath))
          {
            DoInstallXMLConfigFiles(lOfficeInstallPath);
          }
        }
      }
      catch (Exception)
      {
      }

    }

    protected virtual void DoInstallXMLConfigFiles(string pInstallFolder)
    {
    }

    /// <summary>
    /// Writes &lt;app&gt;.EXE.CONFIG next to an existing &lt;app&gt;.EXE, declaring the running
    /// runtime as the supported runtime. An existing config is renamed to .BACKUP only if no backup
    /// exists yet; otherwise the config is overwritten with no second copy. Nothing happens when
    /// the executable is absent, and every error is swallowed.
    /// </summary>
    protected void InstallXMLConfigFilesPerApp(string pInstallFolder, string pAppName)
    {
      try
      {
        string lExecName = pAppName + ".EXE";
        string lConfigName = lExecName + ".CONFIG";

        string lPluginPath = Path.Combine(pInstallFolder, lExecName);
        string lConfigPath = Path.Combine(pInstallFolder, lConfigName);

        if (File.Exists(lPluginPath))
        {
          if (File.Exists(lConfigPath))
          {
            try
            {
              string lBackup = lConfigPath + ".BACKUP";
              if (!File.Exists(lBackup))
              {
                File.Move(lConfigPath, lBackup);
              }
            }
            catch
            {
            }
          }

          XmlTextWriter lWriter = new XmlTextWriter(lConfigPath, System.Text.Encoding.UTF8);
          lWriter.WriteStartDocument();
          lWriter.WriteStartElement("configuration");
          lWriter.WriteStartElement("startup");
          lWriter.WriteStartElement("supportedRuntime");

          StringBuilder lBuilder = new StringBuilder();
          // Builds "v" followed by major.minor.build of the runtime that executes this code, not
          // of the target application.
          lBuilder.Append('v');
          lBuilder.Append(Environment.Version.Major.ToString());
          lBuilder.Append('.');
          lBuilder.Append(Environment.Version.Minor.ToString());
          lBuilder.Append('.');
          lBuilder.Append(Environment.Version.Build.ToString());

          lWriter.WriteAttributeString("version", lBuilder.ToString());
          lWriter.WriteEndElement();
          lWriter.WriteEndElement();
          lWriter.WriteEndElement();
          lWriter.WriteEndDocument();
          
          lWriter.Close();
        }
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Returns false without changing anything unless m_bCanProcess is set, and clears the flag
    /// after success. On an exception the flag stays set, so a later call can retry.
    /// </summary>
    public override bool AddMenus()
    {
      if (!m_bCanProcess)
      {
        return false;
      }

      try
      {
        AdminManager.log.Begin("ExcelLinkPlugin.AddMenus");

        // CreateSubKey creates the marker key when it is absent, so the marker is written even on
        // a first install.
        RegistryKey lKeyPushbuttonPDF = Registry.LocalMachine.CreateSubKey(m_sPushbuttonPDFKey);
        if (lKeyPushbuttonPDF != null)
        {
          lKeyPushbuttonPDF.SetValue(ExcelLinkPlugin.KEY_MIRILIX_OFFICE, "1");
          lKeyPushbuttonPDF.Close();
        }

        // From Version 14 a 64-bit process writes both views: native under m_sRegKeyPathLM/CU, and
        // 32-bit under Wow6432Node. Below 14 a 64-bit process writes only the Wow6432Node view.
        // IntPtr.Size is 8 only in a 64-bit process, where the 32-bit view has to be named by
        // path.
        if (Version >= 14)
        {
          if (8 == IntPtr.Size)
          { //Add plugin key to 64Bit Applications.
            AddPluginKeyToOffice(m_sRegKeyPathLM, m_sRegKeyPathCU);

            //Add plugin key to 32Bit Applications.
            AddPluginKeyToOffice(REG_MICROSOFT_OFFICE_WOW32, REG_MICROSOFT_OFFICE_WOW32);
          }
          else
          {
            AddPluginKeyToOffice(m_sRegKeyPathLM, m_sRegKeyPathCU);
          }
        }
        else
        { //Add plugin key to 32Bit Applications.
          if (8 == IntPtr.Size)
          { //64 bit os
            AddPluginKeyToOffice(REG_MICROSOFT_OFFICE_WOW32, REG_MICROSOFT_OFFICE_WOW32);
          }
          else
          { //32 bit os
            AddPluginKeyToOffice(m_sRegKeyPathLM, m_sRegKeyPathCU);
          }
        }

        m_bCanProcess = false;

        return true;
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
    }

    /// <summary>
    /// When a year is set, it is inserted into the add-in name: "SelraTra.Addin" becomes
    /// "SelraTra2016.Addin" for the year 2016.
    /// </summary>
    private string RegKeyOffice(string pRegKeyOffice)
      {
          string lKeyOffice = pRegKeyOffice;
          if (!string.IsNullOrEmpty(m_sYear))
          {
              lKeyOffice = lKeyOffice.Replace(".Addin", m_sYear + ".Addin");
          }
          return lKeyOffice;
      }

    /// <summary>
    /// Appends the Addins subpath and the year-specific name to both roots. With no year, the name
    /// is REG_KEY_OFFICE_EXCEL_LINK unchanged. CreateSubKey failures, such as missing HKLM write
    /// access, propagate to the caller's catch.
    /// </summary>
    protected virtual void AddPluginKeyToOffice(string pAppAddinPathLM, string pAppAddinPathCU)
    {
      AdminManager.log.Begin("AddLiveLinkAddinKeyToExcel");

      string lAppAddinPathLM = string.Empty;
      string lAppAddinPathCU = string.Empty;
      RegistryKey lOfficeKey = null;

      string lRegKeyOffice = RegKeyOffice(ExcelLinkPlugin.REG_KEY_OFFICE_EXCEL_LINK);

      lAppAddinPathLM = pAppAddinPathLM + @"\Excel\Addins\" + lRegKeyOffice;
      lAppAddinPathCU = pAppAddinPathCU + @"\Excel\Addins\" + lRegKeyOffice;

      AdminManager.log.Log("LMPath: " + lAppAddinPathLM);
      AdminManager.log.Log("CUPath: " + lAppAddinPathCU);
      AdminManager.log.Log("");

      AdminManager.log.Begin("AddExcelLinkPluginKeyToOffice");

      // The per-user copy is deleted first, with no error if it is absent, so the machine-wide key
      // holds the only registration.
      Registry.CurrentUser.DeleteSubKey(lAppAddinPathCU, false);

      lOfficeKey = Registry.LocalMachine.CreateSubKey(lAppAddinPathLM);
      lOfficeKey.SetValue("CommandLineSafe", 0);
      lOfficeKey.SetValue("Description", "Mirilix Excel Live Link Add-In");
      lOfficeKey.SetValue("FriendlyName", "GalviTrocelLinkAddIn");
      lOfficeKey.SetValue("LoadBehavior", 3);
      lOfficeKey.Close();
    }

    /// <summary>
    /// Uses the same one-time gate as AddMenus. It returns false when the marker was already "0",
    /// but it still removes the keys and clears m_bCanProcess, so a repeated removal is reported
    /// and still cleans up.
    /// </summary>
    public override bool DeleteMenus()
    {
      if (!m_bCanProcess)
      {
        return false;
      }

      bool lRetVal = true;

      try
      {
        AdminManager.log.Begin("ExcelLinkPlugin.DeleteMenus");

        // CreateSubKey rather than OpenSubKey, so the marker key exists afterwards, holding "0",
        // even if it never existed. Convert.ToString turns a missing value into an empty string,
        // so only an explicit "0" counts as already removed.
        RegistryKey lKeyPushbuttonPDF = Registry.LocalMachine.CreateSubKey(m_sPushbuttonPDFKey);
        if (lKeyPushbuttonPDF != null)
        {
          string lDeleted = Convert.ToString(lKeyPushbuttonPDF.GetValue(ExcelLinkPlugin.KEY_MIRILIX_OFFICE));
          if (lDeleted == "0")
          {
            lRetVal = false;
          }
          lKeyPushbuttonPDF.SetValue(ExcelLinkPlugin.KEY_MIRILIX_OFFICE, "0");
          lKeyPushbuttonPDF.Close();
        }

        // Mirrors AddMenus: the same Version and bitness cases decide which registry views are
        // cleared.
        if (Version >= 14)
        {
          if (8 == IntPtr.Size)
          { //Delete plugin keys from 64Bit Applications.
            DeletePluginKeys(m_sRegKeyPathLM, m_sRegKeyPathCU);

            //Delete plugin keys from 32Bit Applications.
            DeletePluginKeys(REG_MICROSOFT_OFFICE_WOW32, REG_MICROSOFT_OFFICE_WOW32);
          }
          else
          {
            DeletePluginKeys(m_sRegKeyPathLM, m_sRegKeyPathCU);
          }
        }
        else
        { //Delete plugin keys from 32Bit Applications.
          if (8 == IntPtr.Size)
          { //64 bit os
            DeletePluginKeys(REG_MICROSOFT_OFFICE_WOW32, REG_MICROSOFT_OFFICE_WOW32);
          }
          else
          { //32 bit os
            DeletePluginKeys(m_sRegKeyPathLM, m_sRegKeyPathCU);
          }
        }

        m_bCanProcess = false;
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

      return lRetVal;
    }

    private void SetRegKeyDeletionRights(Microsoft.Win32.RegistryKey pKey)
    {
      try
      {
        string mode = Environment.UserDomainName + "\\" + Environment.UserName;
        RegistrySecurity rs = new RegistrySecurity();
        rs.AddAccessRule(new RegistryAccessRule(mode, RegistryRights.Delete, AccessControlType.Allow));
        pKey.SetAccessControl(rs);
      }
      catch (Exception lExcept)
      {
        AdminManager.log.Err("ExcelLinkPlugin.SetRegKeyDeletionRights", "Exception", lExcept);
      }
    }

    /// <summary>
    /// Removes the per-user and machine-wide add-in keys for the current year's name. The false
    /// argument makes a missing key a no-op. DeleteSubKey throws if the key has subkeys, and that
    /// exception ends up in DeleteMenus' catch.
    /// </summary>
    protected virtual void DeletePluginKeys(string pAppAddinPathLM, string pAppAddinPathCU)
    {
      string lAppAddinPathLM = string.Empty;
      string lAppAddinPathCU = string.Empty;

      string lRegKeyOffice = RegKeyOffice(ExcelLinkPlugin.REG_KEY_OFFICE_EXCEL_LINK);

      lAppAddinPathLM = pAppAddinPathLM + @"\Excel\Addins\" + lRegKeyOffice;
      lAppAddinPathCU = pAppAddinPathCU + @"\Excel\Addins\" + lRegKeyOffice;

      Registry.CurrentUser.DeleteSubKey(lAppAddinPathCU, false);
      Registry.LocalMachine.DeleteSubKey(lAppAddinPathLM, false);
    }

    public override void DisablePreviousVersion()
    {
      if (Version >= 15)
      { //Revu 2015 does not need this. Can only happen to 2012 and prior installations.
        return;
      }

      // Clearing the year makes Init, RegKeyOffice and UpdatePushbuttonPDFKey resolve the yearless
      // key names.
      string lYear = m_sYear;
      m_sYear = string.Empty; //lets reinitialize with the previous version (year.. 15).
      Init();
  
      if (m_bIsInitialized)
      {
        // DeleteMenus returns early when m_bCanProcess is false, so the flag is forced true and
        // then restored to the caller's value.
        bool lOldCanProcess = m_bCanProcess;
        m_bCanProcess = true;
        DeleteMenus();
        m_bCanProcess = lOldCanProcess;
      }
      // Restoring the year and rebuilding the marker path points later calls at the current year
      // again. The names and selection flags keep the values the yearless Init set.
      m_sYear = lYear;
      UpdatePushbuttonPDFKey();
    }
  }
}
